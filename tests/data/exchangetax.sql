-- Exchange fees (ExchangeTax.aspx): a user of segment 3 (no group there), an exchange, currency, group, accounts and scrip to choose, and saved fees (ids 400, 401).
DELETE FROM Config_ExchangeFee WHERE ExchangeFee_ID BETWEEN 400 AND 499 OR ExchangeFee_ExchangeID BETWEEN 400 AND 499;
DELETE FROM tbl_master_user WHERE user_id = 400;
DELETE FROM tbl_master_segment WHERE seg_id = 3;
DELETE FROM Master_Exchange WHERE Exchange_ID BETWEEN 400 AND 499;
DELETE FROM Master_Currency WHERE Currency_ID BETWEEN 400 AND 499;
DELETE FROM Master_Products WHERE Products_ID BETWEEN 400 AND 499;
DELETE FROM Master_ChargeGroup WHERE ChargeGroup_Code = 'G400';
DELETE FROM Master_MainAccount WHERE MainAccount_AccountCode = 'A400';
DELETE FROM Master_SubAccount WHERE SubAccount_Code = 'S400';
INSERT INTO tbl_master_user VALUES (400, 'Fee Clerk', 'fees3', 'uZ/fIpAIcSSaKdrN0LHCMg==:sqS/kVxkHE1g5fcoJEubxhKWF+4/465yvPuDjANy/+Q=', 1, 'F', 'COR0000001', '2026-2027', '3', '3', '3', '2026234N', '1');
INSERT INTO tbl_master_segment VALUES (3, 'NSE-FO');
INSERT INTO Master_Exchange (Exchange_ID, Exchange_Name, Exchange_ShortName) VALUES (400, 'Fee Test Exchange', 'FTX'), (401, 'Second Test Exchange', 'STX');
INSERT INTO Master_Currency (Currency_ID, Currency_Name, Currency_AlphaCode) VALUES (400, 'Indian Rupee', 'INR');
INSERT INTO Master_Products (Products_ID, Products_Name, Products_ShortName) VALUES (400, 'Fee Test Scrip', 'FTS');
INSERT INTO Master_ChargeGroup (ChargeGroup_Code, ChargeGroup_Name, ChargeGroup_Type) VALUES ('G400', 'Fee Group', 2);
INSERT INTO Master_MainAccount (MainAccount_AccountCode, MainAccount_Name) VALUES ('A400', 'Exchange Fees Payable');
INSERT INTO Master_SubAccount (SubAccount_Code, SubAccount_Name) VALUES ('S400', 'Fee Test Exchange Fees');
INSERT INTO Config_ExchangeFee (ExchangeFee_ID, ExchangeFee_CompanyID, ExchangeFee_SegmentID, ExchangeFee_GroupCode, ExchangeFee_BillNarration,
  ExchangeFee_MainAccount, ExchangeFee_SubAccount, ExchangeFee_ProductType, ExchangeFee_ProductID, ExchangeFee_ExchangeID, ExchangeFee_TradeType,
  ExchangeFee_TranType, ExchangeFee_Rate, ExchangeFee_RateType, ExchangeFee_CalculateOn, ExchangeFee_Decimals, ExchangeFee_RoundOff,
  ExchangeFee_MinPerUnit, ExchangeFee_MaxPerUnit, ExchangeFee_MinPerTrade, ExchangeFee_MaxPerTrade, ExchangeFee_ChargeCurrency,
  ExchangeFee_STApplicable, ExchangeFee_DateFrom, ExchangeFee_CreateUser, ExchangeFee_CreateTime, ExchangeFee_ModifyUser)
VALUES (400, 'COR0000001', 1, 'G400', 'Exchange fee', 'A400', 'S400', 2, 400, 400, 1, 2, 0.035, 2, 4, 2, 1, 0.01, 5, 0, 0, 400, 1, '2026-04-01', 1, '2026-04-01', 0),
  (401, 'COR0000001', 1, '', '', '', '', 1, 0, 400, 0, 0, 1.5, 1, 2, 0, 0, 0, 0, 10, 250, 400, 0, '2026-05-01', 1, '2026-05-01', 0);
