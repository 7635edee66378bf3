-- Brokerage detail (BrokerageDetail.aspx): a CM client brokerage (500, in db/seed.sql), an F&O group brokerage (501) and a commodity one (502),
-- their segments, exchanges, series and slabs, two saved details, and users on the F&O (2) and commodity (18) segments.
DELETE FROM Config_BrokerageDetail_Log WHERE BrokerageDetail_MainID BETWEEN 500 AND 599;
DELETE FROM Config_BrokerageDetail WHERE BrokerageDetail_MainID BETWEEN 500 AND 599;
DELETE FROM Config_BrokerageMain WHERE BrokerageMain_ID BETWEEN 501 AND 599;
DELETE FROM tbl_master_user WHERE user_id IN (501, 502);
DELETE FROM tbl_trans_access WHERE acc_userGroupId = 500;
DELETE FROM tbl_master_contact WHERE cnt_internalId = 'CL0000502';
DELETE FROM Master_ChargeGroup WHERE ChargeGroup_Code = 'CG501';
DELETE FROM tbl_master_companyExchange WHERE exch_internalId BETWEEN 500 AND 599;
DELETE FROM tbl_master_exchange WHERE exh_cntId IN ('EXC0000500', 'EXC0000502');
DELETE FROM Master_Exchange WHERE Exchange_ID BETWEEN 500 AND 599;
DELETE FROM Master_BrokerageSlab WHERE BrokerageSlab_Code LIKE 'SLB5%';
DELETE FROM Master_Equity WHERE Equity_SeriesID BETWEEN 500 AND 599;
DELETE FROM master_commodity WHERE Commodity_ProductSeriesID BETWEEN 500 AND 599;
DELETE FROM Master_Products WHERE Products_ID BETWEEN 500 AND 599;
DELETE FROM Master_ProductTypes WHERE ProductType_ID BETWEEN 500 AND 599;

INSERT INTO tbl_master_user VALUES
  (501, 'Derivatives Desk', 'brkfo', 'XcwwrptKze1OoU48IKnpRQ==:rhHqylCNodPzZ794sAl0Uhsmtgia6i9/jnBO3JzA8wM=', 500, 'F', 'COR0000001', '2026-2027', '2', '2', '2', '2026234N', '1'),
  (502, 'Commodity Desk', 'brkcom', 't3XBD00zvtL/n2X9YpHRtw==:0neh926g26NfHDxJpyg7y4ZOt/NWElFzcNC0ZQEjWuA=', 500, 'F', 'COR0000001', '2026-2027', '18', '18', '18', '2026234N', '1');
INSERT INTO tbl_trans_access VALUES (500, 5);
INSERT INTO Config_BrokerageMain VALUES (501, 'CG501', 'G', 501, 4, 1, 3), (502, 'CL0000502', 'C', 502, 0, 0, 0);
INSERT INTO tbl_master_contact (cnt_internalId, cnt_firstName, cnt_middleName, cnt_lastName, cnt_ucc) VALUES ('CL0000502', 'Metal', '', 'Trader', 'UCC502');
INSERT INTO Master_ChargeGroup (ChargeGroup_Code, ChargeGroup_Name, ChargeGroup_Type) VALUES ('CG501', 'Retail Group', 1);
INSERT INTO tbl_master_companyExchange (exch_internalId, exch_exchId, exch_segmentId) VALUES
  (500, 'EXC0000500', 'CM'), (501, 'EXC0000500', 'FO'), (502, 'EXC0000502', 'COMM');
INSERT INTO tbl_master_exchange (exh_cntId, exh_shortName) VALUES ('EXC0000500', 'NSE'), ('EXC0000502', 'INMX');
INSERT INTO Master_Exchange (Exchange_ID, Exchange_Name, Exchange_ShortName, Exchange_IsCommodity) VALUES
  (501, 'Metal Exchange 501', 'MX501', 'Y'), (502, 'Agri Exchange 502', 'AX502', 'Y'), (503, 'Stock Exchange 503', 'SX503', 'N');
INSERT INTO Master_BrokerageSlab VALUES ('SLB501'), ('SLB502');
INSERT INTO Master_Equity (Equity_SeriesID, Equity_ExchSegmentID, Equity_TickerSymbol, Equity_Series, Equity_FOIdentifier) VALUES
  (501, 1, 'INFY', 'EQ', NULL), (502, 2, 'NIFTY', 'XX', 'FUTIDX');
INSERT INTO Master_ProductTypes VALUES (501, 'Bullion');
INSERT INTO Master_Products (Products_ID, Products_Name, Products_ProductTypeID) VALUES (501, 'Gold', 501);
-- 510: a rate for one CM share; 511: CM square-off of all instruments, against which new details are checked; 512: F&O assignment of an asset,
-- without a market segment (0) as the page saves it for F&O.
INSERT INTO Config_BrokerageDetail VALUES
  (510, 500, 1, 2, 2, '501', 1, 3, 1, 0, 1, 0.5, 1, 1, 100, 0, 1, 'SLB502', 1, '2026-12-01', NULL, NULL, 0),
  (511, 500, 1, 1, 1, '0', 2, 3, 4, 0, 1, 0.1, 0, 1, 0, 0, 1, ' ', 1, '2026-12-01', NULL, NULL, 0),
  (512, 501, 0, 3, 1, '501', 4, 3, 1, 0, 2, 0.02, 0, 1, 0, 0, 1, ' ', 1, '2026-12-01', NULL, NULL, 2.5);
