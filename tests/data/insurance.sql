-- Insurance business test data (InsuranceTests): users 300 (this financial year) and 301 (2024-2025) of branches 300 and 301;
-- policies 0926000030x: 301 listed, 302 of branch 302 and 303 of another company hidden, 304 to delete, 305 to issue.
DELETE FROM tbl_trans_InsDetail WHERE trn_transNo IN (SELECT trn_TransNo FROM tbl_trans_InsMain WHERE trn_Branch BETWEEN 300 AND 399);
DELETE FROM tbl_trans_InsMain WHERE trn_Branch BETWEEN 300 AND 399;
DELETE FROM tbl_master_user WHERE user_id BETWEEN 300 AND 399;
DELETE FROM tbl_trans_access WHERE acc_userGroupId = 300;
DELETE FROM tbl_master_branch WHERE branch_id BETWEEN 300 AND 399;
DELETE FROM tbl_master_contact WHERE cnt_internalId IN ('CL0000301', 'CL0000302', 'EM0000301');
DELETE FROM tbl_master_products WHERE prds_internalId = 'PR0000301';
DELETE FROM tbl_master_productBrokingCode WHERE pbc_productId = 'PR0000301';
DELETE FROM tbl_master_insurerName WHERE insu_internalId = 'IN0000301';
DELETE FROM tbl_master_contactFamilyRelationship WHERE femrel_id = 301;
DELETE FROM tbl_master_bank WHERE bnk_id IN ('BK301', 'BK302');
DELETE FROM tbl_trans_contactBankDetails WHERE cbd_cntId = 'CL0000301';
INSERT INTO tbl_master_user VALUES
  (300, 'Insurance Tester', 'ins300', 'ZNMT+z3OB8NgiG9LcDq5yg==:YGxy5HYgCdUxd5Iv3gJ6euTmUSFFF6HOGlukfkxJ2jE=', 300, 'F', 'COR0000001',
   CASE WHEN extract(month FROM now()) > 3 THEN extract(year FROM now()) || '-' || extract(year FROM now()) + 1
        ELSE extract(year FROM now()) - 1 || '-' || extract(year FROM now()) END, '1', '1', '1', '2026234N', '300,301'),
  (301, 'Insurance Past Year', 'ins301', '7QKvLA7fIJ6Jv+mE4QVTOQ==:qDsw+NkeMNYSHCoqGQahzWWo4/dSsYZa6lWNlEqcqx0=', 300, 'F', 'COR0000001', '2024-2025', '1', '1', '1', '2026234N', '300,301');
INSERT INTO tbl_trans_access VALUES (300, 3);
INSERT INTO tbl_master_branch VALUES (300, 'Ins Branch A'), (301, 'Ins Branch B'), (302, 'Ins Branch C');
INSERT INTO tbl_master_contact (cnt_internalId, cnt_firstName, cnt_middleName, cnt_lastName, cnt_ucc, cnt_shortName, cnt_branchid) VALUES
  ('CL0000301', 'Asha', NULL, 'Rao', 'INS301', 'AR301', 300), ('CL0000302', 'Vikram', NULL, 'Das', 'INS302', 'VD302', 301),
  ('EM0000301', 'Sunil', NULL, 'Pal', 'EMP301', 'SP301', 300);
INSERT INTO tbl_master_products VALUES ('PR0000301', 'Ins Life Plan 301');
INSERT INTO tbl_master_productBrokingCode VALUES ('PR0000301', 'BRK301A'), ('PR0000301', 'BRK301B');
INSERT INTO tbl_master_insurerName VALUES ('IN0000301', 'Ins Life Insurer 301');
INSERT INTO tbl_master_contactFamilyRelationship VALUES (301, 'Nominee Rao');
INSERT INTO tbl_master_bank VALUES ('BK301', 'Ins Bank One', 'Park Street', '700000301'), ('BK302', 'Ins Bank Two', 'Salt Lake', '700000302');
INSERT INTO tbl_trans_contactBankDetails VALUES ('CL0000301', 'BK301', '301-001'), ('CL0000301', 'BK302', '301-002');
INSERT INTO tbl_trans_InsMain (trn_TransNo, trn_FinancialYear, trn_Company, trn_TransDate, trn_ContactId, trn_Branch, trn_AppNo, trn_Scheme,
  trn_PolicyNo, trn_PremiumAmt, trn_sumAssured, trn_transMode, trn_PPT, trn_PolicyTerm, trn_PaymentMode, trn_SubPayMode, trn_Telecaller,
  trn_Status, trn_Proposer, trn_Nominee, trn_Bank, trn_SubsequentBankCode, trn_SchemeCompany, trn_BrokingCode, trn_TaxAmount, trn_NetAmount,
  trn_DeliveryMode, trn_BusinessClass, CreateDate, CreateUser) VALUES
  ('09260000301', '2026-2027', 'COR0000001', '2026-09-10', 'CL0000301', 300, 'APP301', 'PR0000301', 'POL301', 5000, 1200000, 3, 10, '20', 0, 0,
   'EM0000301', 0, 'CL0000301', 301, 'BK301', 'BK302', 'IN0000301', 'BRK301A', 0, 5000, 0, 0, '2026-09-10', 300),
  ('09260000302', '2026-2027', 'COR0000001', '2026-09-11', 'CL0000302', 302, 'APP302', 'PR0000301', 'POL302', 3000, 300000, 3, 5, '5', 2, 2,
   NULL, 0, NULL, NULL, '', '', NULL, NULL, 0, 3000, 0, 0, '2026-09-11', 300),
  ('09260000303', '2026-2027', 'COR0000302', '2026-09-12', 'CL0000302', 301, 'APP303', 'PR0000301', 'POL303', 3000, 300000, 3, 5, '5', 2, 2,
   NULL, 0, NULL, NULL, '', '', NULL, NULL, 0, 3000, 0, 0, '2026-09-12', 300),
  ('09260000304', '2026-2027', 'COR0000001', '2026-09-13', 'CL0000302', 301, 'APP304', 'PR0000301', 'POL304', 2000, 200000, 3, 2, '2', 2, 2,
   NULL, 0, NULL, NULL, '', '', NULL, NULL, 0, 2000, 0, 0, '2026-09-13', 300),
  ('09260000305', '2026-2027', 'COR0000001', '2026-09-14', 'CL0000301', 300, 'APP305', 'PR0000301', 'POL305', 1000, 100000, 1, 1, '1', 2, 2,
   NULL, 0, NULL, NULL, '', '', NULL, NULL, 0, 1000, 0, 0, '2026-09-14', 300);
-- Policy 304: two instalments; policy 305: quarterly, the first paid, none dated yet.
INSERT INTO tbl_trans_InsDetail (trn_FinancialYear, trn_transNo, trn_PayMode, trn_PreminumAmt, trn_Status, trn_PaymentAmt) VALUES
  ('2026-2027', '09260000304', 2, 2000, 0, 2000), ('2026-2027', '09260000304', 2, 2000, 0, NULL),
  ('2026-2027', '09260000305', 2, 1000, 0, 1000), ('2026-2027', '09260000305', 2, 1000, 0, NULL),
  ('2026-2027', '09260000305', 2, 1000, 0, NULL), ('2026-2027', '09260000305', 2, 1000, 0, NULL);
