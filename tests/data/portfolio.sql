-- F&O portfolio performance (PortfolioPerformanceTests): an F&O user of branches 600 and 601, three clients, the group type
-- 'FO Desk', two expiries at the end of this month, trades of the last ten days and yesterday's closing prices (ids 600-699).
DELETE FROM tbl_master_user WHERE user_id = 600;
DELETE FROM tbl_trans_access WHERE acc_userGroupId = 600;
DELETE FROM tbl_master_branch WHERE branch_id IN (600, 601);
DELETE FROM tbl_master_contact WHERE cnt_internalId BETWEEN 'CL0000600' AND 'CL0000699';
DELETE FROM tbl_master_contactdpdetails WHERE dpd_cntID BETWEEN 'CL0000600' AND 'CL0000699';
DELETE FROM tbl_master_groupmaster WHERE gpm_id IN (600, 601);
DELETE FROM tbl_trans_group WHERE grp_contactId BETWEEN 'CL0000600' AND 'CL0000699';
DELETE FROM master_equity WHERE Equity_SeriesID BETWEEN 600 AND 699;
DELETE FROM Trans_FOTrades WHERE FOTrade_SeriesID BETWEEN 600 AND 699;
DELETE FROM Trans_FOClosingRates WHERE FOClose_SeriesID BETWEEN 600 AND 699;

INSERT INTO tbl_master_user VALUES
  (600, 'FO Dealer', 'fo600', '+HvXTxT1z8l+YRfkHhhSHw==:bGZaQ/Oi3bY6f9QQ7XvHG3ZpRR5GOkSIx12jh2v3+kY=', 600, 'F', 'COR0000001', '2026-2027', '2', '2', '2', '2026234N', '600,601');
INSERT INTO tbl_trans_access VALUES (600, 6);
INSERT INTO tbl_master_branch (branch_id, branch_description) VALUES (600, 'FO Branch A'), (601, 'FO Branch B');
INSERT INTO tbl_master_contact (cnt_internalId, cnt_firstName, cnt_middleName, cnt_lastName, cnt_UCC, cnt_branchid) VALUES
  ('CL0000601', 'Anil', '', 'Kumar', 'FO601', 600), ('CL0000602', 'Bina', '', 'Shah', 'FO602', 600),
  ('CL0000603', 'Chetan', '', 'Rao', 'FO603', 601);
INSERT INTO tbl_master_contactdpdetails (dpd_cntID, dpd_POA) VALUES ('CL0000601', 1), ('CL0000602', 0);
INSERT INTO tbl_master_groupmaster (gpm_id, gpm_Description, gpm_Type) VALUES (600, 'North Desk', 'FO Desk'), (601, 'South Desk', 'FO Desk');
INSERT INTO tbl_trans_group (grp_contactId, grp_groupMaster) VALUES ('CL0000601', 600), ('CL0000602', 601), ('CL0000603', 601);
-- series: 600 NIFTY future, 601 NIFTY 24000 call, 602 RELIANCE future (last day of the month), 603 NIFTY future a week before
INSERT INTO master_equity (Equity_SeriesID, Equity_ProductID, Equity_TickerSymbol, Equity_Series, Equity_StrikePrice, Equity_EffectUntil)
SELECT s, p, sym, ser, k, date_trunc('month', current_date) + interval '1 month - 1 day' - d * interval '1 day'
FROM (VALUES (600, 600, 'NIFTY', 'FUTIDX', 0, 0), (601, 600, 'NIFTY', 'OPTIDX CE', 24000, 0), (602, 601, 'RELIANCE', 'FUTSTK', 0, 0),
             (603, 600, 'NIFTY', 'FUTIDX', 0, 7)) v(s, p, sym, ser, k, d);
INSERT INTO Trans_FOTrades (FOTrade_CompanyID, FOTrade_SegmentID, FOTrade_CustomerID, FOTrade_SeriesID, FOTrade_Date, FOTrade_Quantity, FOTrade_Price)
SELECT 'COR0000001', 2, c, s, current_date - d, q, p
FROM (VALUES ('CL0000601', 600, 10, 100, 200), ('CL0000601', 600, 3, 50, 230), ('CL0000601', 600, 2, -120, 250),
             ('CL0000601', 601, 2, 20, 10), ('CL0000601', 602, 1, -10, 1500), ('CL0000602', 602, 4, 5, 1400),
             ('CL0000602', 602, 1, -5, 1450), ('CL0000603', 600, 5, 10, 210)) v(c, s, d, q, p);
INSERT INTO Trans_FOClosingRates SELECT s, current_date - 1, p, a
FROM (VALUES (600, 240, 24100), (601, 12, 24100), (602, 1490, 1492)) v(s, p, a);
