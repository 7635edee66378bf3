-- STT register test data (SttRegisterTests): settlement 2026234 of 9 Dec 2026, company COR0000001, segment 1.
-- Exchange: CL0000201 126.00, CL0000202 80.00 (CL0000204 no STT, CL0000201 again on another day); provisional: 126.00, 78.00, CL0000203 10.00.
DELETE FROM Trans_Sttax WHERE Sttax_CustomerID BETWEEN 'CL0000200' AND 'CL0000299';
DELETE FROM Trans_SttaxSummary WHERE SttaxSummary_ID BETWEEN 200 AND 299;
DELETE FROM tbl_master_contact WHERE cnt_internalId BETWEEN 'CL0000200' AND 'CL0000299';
INSERT INTO tbl_master_contact (cnt_internalId, cnt_firstName, cnt_middleName, cnt_lastName) VALUES
  ('CL0000201', 'Ravi', 'Kumar', 'Shah'), ('CL0000202', 'Meena', NULL, 'Iyer'),
  ('CL0000203', 'Arjun', NULL, 'Mehta'), ('CL0000204', 'Zero', NULL, 'Tax');
INSERT INTO Trans_SttaxSummary VALUES
  (201, 'COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Exch', 'CL0000201', 'RKS201', '2026234', 'N', 'C201', 125.5, 0.5, 126),
  (202, 'COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Exch', 'CL0000202', 'MI202', '2026234', 'N', 'C202', 80.25, -0.25, 80),
  (203, 'COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Prov', 'CL0000201', 'RKS201', '2026234', 'N', 'C201', 125.5, 0.5, 126),
  (204, 'COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Prov', 'CL0000202', 'MI202', '2026234', 'N', 'C202', 78, 0, 78),
  (205, 'COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Prov', 'CL0000203', 'AM203', '2026234', 'N', 'C203', 10, 0, 10),
  (206, 'COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Exch', 'CL0000204', 'ZT204', '2026234', 'N', 'C204', 0, 0, 0),
  (207, 'COR0000001', 1, 1, '2026-2027', '2026-12-08', 'Exch', 'CL0000201', 'RKS201', '2026234', 'N', 'C201', 999, 0, 999);
INSERT INTO Trans_Sttax (Sttax_CompanyID, Sttax_SegmentID, Sttax_BranchID, Sttax_FinYear, Sttax_STTDate, Sttax_Type, Sttax_CustomerID,
  Sttax_SettlementNumber, Sttax_SettlementType, Sttax_SecuritySymbol, Sttax_SecuritySeries, Sttax_SecurityCode,
  Sttax_DeliveryBuyQuantity, Sttax_DeliveryBuyValue, Sttax_AverageRate, Sttax_DeliveryBuyStt, Sttax_DeliverySaleQuantity, Sttax_DeliverySaleValue,
  Sttax_DeliverySaleStt, Sttax_DifferenceSaleQuantity, Sttax_DifferenceSaleValue, Sttax_DifferenceStt, Sttax_TotalStt) VALUES
  ('COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Exch', 'CL0000201', '2026234', 'N', 'INFY', 'EQ', '500209', 100, 100050, 1000.5, 100.05, 0, 0, 0, 0, 0, 0, 100.05),
  ('COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Exch', 'CL0000201', '2026234', 'N', 'TCS', 'EQ', '532540', 0, 0, 509, 0, 0, 0, 0, 50, 25450, 25.45, 25.45),
  ('COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Exch', 'CL0000201', '2026234', 'N', 'WIPRO', 'EQ', '507685', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0),
  ('COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Exch', 'CL0000202', '2026234', 'N', 'RELIANCE', 'EQ', '500325', 0, 0, 2675, 0, 30, 80250, 80.25, 0, 0, 0, 80.25),
  ('COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Prov', 'CL0000201', '2026234', 'N', 'INFY', 'EQ', '500209', 100, 100050, 1000.5, 100.05, 0, 0, 0, 0, 0, 0, 100.05),
  ('COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Prov', 'CL0000201', '2026234', 'N', 'TCS', 'EQ', '532540', 0, 0, 509, 0, 0, 0, 0, 50, 25450, 25.45, 25.45),
  ('COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Prov', 'CL0000202', '2026234', 'N', 'RELIANCE', 'EQ', '500325', 0, 0, 2600, 0, 30, 78000, 78, 0, 0, 0, 78),
  ('COR0000001', 1, 1, '2026-2027', '2026-12-09', 'Prov', 'CL0000203', '2026234', 'N', 'SBIN', 'EQ', '500112', 10, 10000, 1000, 10, 0, 0, 0, 0, 0, 0, 10);
