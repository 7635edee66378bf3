-- Tables of the ERP database (PostgreSQL, loaded by stubs/SqlServer/db.sh after stubs/SqlServer/tsql.sql); names spelled as the pages spell them, unquoted.

-- Sign-in (Login.aspx) and page access (DBEngine.Call_CheckPageaccessebility)
CREATE TABLE tbl_master_user (
  user_id int PRIMARY KEY,
  user_name varchar(100),
  user_loginId varchar(50),
  user_password varchar(100),    -- PBKDF2-HMAC-SHA256 (100000 rounds) of the password: base64 salt:hash (Login.aspx.cs)
  user_group int,
  User_EntryProfile varchar(10),
  user_lastCompany varchar(10),
  user_lastFinYear varchar(9),
  user_segId varchar(10),
  user_lastSegment varchar(10),
  user_exchangeSegmentId varchar(10),
  user_lastSettNo varchar(8),
  user_branchHierarchy varchar(200)
);
CREATE TABLE tbl_master_menu (
  mnu_id int PRIMARY KEY,
  mnu_menuName varchar(100),
  mnu_menuLink varchar(300)
);
CREATE TABLE tbl_trans_access (
  acc_userGroupId int,
  acc_menuId int
);

-- Tables that several pages read
CREATE TABLE tbl_master_contact (
  cnt_internalId varchar(10), cnt_firstName varchar(100), cnt_middleName varchar(100), cnt_lastName varchar(100),
  cnt_UCC varchar(20), cnt_shortName varchar(50), cnt_branchid int
);
CREATE TABLE tbl_master_branch (branch_id int, branch_description varchar(100));
CREATE TABLE tbl_master_company (cmp_internalId varchar(10), cmp_Name varchar(100));
CREATE TABLE tbl_master_segment (seg_id int, seg_name varchar(50));
CREATE TABLE Master_ChargeGroup (ChargeGroup_Code varchar(20), ChargeGroup_Name varchar(100), ChargeGroup_Type int);
CREATE TABLE Master_Exchange (Exchange_ID int, Exchange_Name varchar(100), Exchange_ShortName varchar(20), Exchange_IsCommodity char(1));
CREATE TABLE Master_Products (Products_ID int, Products_Name varchar(100), Products_ShortName varchar(50), Products_ProductTypeID int);
CREATE TABLE Master_Equity (
  Equity_SeriesID int, Equity_ProductID int, Equity_ExchSegmentID int, Equity_TickerSymbol varchar(50), Equity_TickerCode varchar(20),
  Equity_Series varchar(20), Equity_FOIdentifier varchar(20), Equity_StrikePrice numeric(18,4), Equity_EffectUntil datetime
);

-- IFS trading entities (management_IFS_TradingEntities.aspx)
CREATE TABLE Master_IFSTradingEntity (
  IFSENTITY_ID int PRIMARY KEY,
  IFSENTITY_NAME varchar(100)
);

-- STT register (frm_sttregister_iframe.aspx)
CREATE TABLE master_settlements (
  Settlements_ExchangeSegmentID int,
  Settlements_Number varchar(7),
  Settlements_TypeSuffix varchar(1),
  Settlements_StartDateTime datetime
);
CREATE TABLE Trans_SttaxSummary (
  SttaxSummary_ID int PRIMARY KEY,
  SttaxSummary_CompanyID varchar(10),
  SttaxSummary_SegmentID int,
  SttaxSummary_BranchID int,
  SttaxSummary_FinYear varchar(9),
  SttaxSummary_STTDate datetime,
  SttaxSummary_Type varchar(4),
  SttaxSummary_CustomerID varchar(10),
  SttaxSummary_CustomerUcc varchar(20),
  SttaxSummary_SettlementNumber varchar(7),
  SttaxSummary_SettlementType varchar(1),
  SttaxSummary_CntrNo varchar(20),
  SttaxSummary_TotalSTT numeric(18,4),
  SttaxSummary_RoundOffAmount numeric(18,4),
  SttaxSummary_NetSTT numeric(18,4)
);
CREATE TABLE Trans_Sttax (
  Sttax_CompanyID varchar(10),
  Sttax_SegmentID int,
  Sttax_BranchID int,
  Sttax_FinYear varchar(9),
  Sttax_STTDate datetime,
  Sttax_Type varchar(4),
  Sttax_CustomerID varchar(10),
  Sttax_SettlementNumber varchar(7),
  Sttax_SettlementType varchar(1),
  Sttax_SecuritySymbol varchar(20),
  Sttax_SecuritySeries varchar(2),
  Sttax_SecurityCode varchar(20),
  Sttax_DeliveryBuyQuantity numeric(18,6),
  Sttax_DeliveryBuyValue numeric(18,4),
  Sttax_AverageRate numeric(18,4),
  Sttax_DeliveryBuyStt numeric(18,4),
  Sttax_DeliverySaleQuantity numeric(18,6),
  Sttax_DeliverySaleValue numeric(18,4),
  Sttax_DeliverySaleStt numeric(18,4),
  Sttax_DifferenceSaleQuantity numeric(18,6),
  Sttax_DifferenceSaleValue numeric(18,4),
  Sttax_DifferenceStt numeric(18,4),
  Sttax_TotalStt numeric(18,4)
);

-- Exchange fees (ExchangeTax.aspx)
CREATE TABLE Config_ExchangeFee (
  ExchangeFee_ID serial PRIMARY KEY,
  ExchangeFee_CompanyID varchar(10), ExchangeFee_SegmentID int, ExchangeFee_GroupCode varchar(20),
  ExchangeFee_BillNarration varchar(200), ExchangeFee_MainAccount varchar(20), ExchangeFee_SubAccount varchar(20),
  ExchangeFee_ProductType int, ExchangeFee_ProductID int, ExchangeFee_ExchangeID int,
  ExchangeFee_TradeType int, ExchangeFee_TranType int, ExchangeFee_Rate numeric(18,4),
  ExchangeFee_RateType int, ExchangeFee_CalculateOn int, ExchangeFee_Decimals int, ExchangeFee_RoundOff int,
  ExchangeFee_MinPerUnit numeric(18,4), ExchangeFee_MaxPerUnit numeric(18,4),
  ExchangeFee_MinPerTrade numeric(18,4), ExchangeFee_MaxPerTrade numeric(18,4),
  ExchangeFee_ChargeCurrency int, ExchangeFee_STApplicable int,
  ExchangeFee_DateFrom datetime, ExchangeFee_DateTo datetime,
  ExchangeFee_CreateUser int, ExchangeFee_CreateTime datetime, ExchangeFee_ModifyUser int, ExchangeFee_ModifyDate datetime
);
CREATE TABLE Config_ServTax (
  ExchangeFee_ID int, ServTax_CompanyID varchar(10), ServTax_ExchangeSegmentID int, ServTax_DateFrom datetime,
  ServTax_Rate numeric(18,4), ServTax_EduCess numeric(18,4), ServTax_HgrEduCess numeric(18,4), ServTax_ChargeTo varchar(10),
  ServTax_GnAcCodeRealised varchar(20), ServTax_SbAcCodeRealised varchar(20), ServTax_GnAcCodeUnRealised varchar(20),
  ServTax_SbAcCodeUnRealised varchar(20), ServTax_ChargeGroupID varchar(20), ServTax_SBC numeric(18,4), ServTax_KKC numeric(18,4)
);
CREATE TABLE Master_Currency (Currency_ID int, Currency_Name varchar(50), Currency_AlphaCode varchar(3));
CREATE TABLE Master_MainAccount (MainAccount_AccountCode varchar(20), MainAccount_Name varchar(100));
CREATE TABLE Master_SubAccount (SubAccount_Code varchar(20), SubAccount_Name varchar(100));

-- Insurance business (frm_TransInsuranceWithIframe.aspx)
CREATE TABLE tbl_master_products (prds_internalId varchar(10), prds_description varchar(100));
CREATE TABLE tbl_master_insurerName (insu_internalId varchar(10), insu_nameOfCompany varchar(100));
CREATE TABLE tbl_master_contactFamilyRelationship (femrel_id int, femrel_memberName varchar(100));
CREATE TABLE tbl_master_bank (bnk_id varchar(10), bnk_bankName varchar(100), bnk_branchName varchar(100), bnk_micrno varchar(20));
CREATE TABLE tbl_trans_contactBankDetails (cbd_cntId varchar(10), cbd_bankCode varchar(10), cbd_accountNumber varchar(30));
CREATE TABLE tbl_master_productBrokingCode (pbc_productId varchar(10), pbc_code varchar(30));
CREATE TABLE tbl_trans_InsMain (
  trn_TransNo varchar(20) PRIMARY KEY,
  trn_FinancialYear varchar(9),
  trn_Company varchar(10),
  trn_TransDate datetime,
  trn_ContactId varchar(10),
  trn_Branch int,
  trn_AppNo varchar(50),
  trn_Scheme varchar(10),
  trn_PolicyNo varchar(50),
  trn_PremiumAmt numeric(18,2),
  trn_sumAssured numeric(18,2),
  trn_transMode int,
  trn_PPT int,
  trn_PolicyTerm varchar(10),
  trn_PaymentMode int,
  trn_InstrNumber varchar(30),
  trn_FirstAmount varchar(20),
  trn_SubPayMode int,
  trn_Fos varchar(10),
  trn_Referal varchar(10),
  trn_Telecaller varchar(10),
  trn_AnnualPremium numeric(18,2),
  trn_ChqDate datetime,
  trn_Notes varchar(500),
  trn_SubBroker varchar(10),
  trn_CreditCardNo varchar(30),
  trn_CreditCardExpiry datetime,
  trn_LapseReason varchar(200),
  trn_Status int,
  trn_Proposer varchar(10),
  trn_Nominee int,
  trn_Bank varchar(10),
  trn_SubsequentBankCode varchar(10),
  trn_SchemeCompany varchar(10),
  trn_BrokingCode varchar(30),
  trn_TaxAmount numeric(18,2),
  trn_NetAmount numeric(18,2),
  trn_FreeLookupPeriod varchar(10),
  trn_IssueDate datetime,
  trn_RecDate datetime,
  trn_LapsedDate datetime,
  trn_Logindate datetime,
  trn_DeliveryMode int,
  trn_DeliveredBy varchar(10),
  trn_DeliveryDate datetime,
  trn_DeliveryReference varchar(100),
  trn_BusinessClass int,
  CreateDate datetime,
  CreateUser int,
  LastModifyDate datetime,
  LastModifyUser int
);
CREATE TABLE tbl_trans_InsDetail (
  trn_Id serial PRIMARY KEY,
  trn_FinancialYear varchar(9),
  trn_transNo varchar(20),
  trn_PayMode int,
  trn_PreminumAmt numeric(18,2),
  trn_Bank varchar(10),
  trn_ChequeNo varchar(30),
  trn_ChequeDate datetime,
  trn_instDate datetime,
  trn_Status int,
  trn_PaymentAmt numeric(18,2),
  trn_payRecDate datetime,
  trn_PaymentDate datetime,
  CreateDate datetime,
  CreateUser int
);

-- Brokerage detail (BrokerageDetail.aspx)
CREATE TABLE Config_BrokerageMain (
  BrokerageMain_ID int PRIMARY KEY, BrokerageMain_CustomerID varchar(20), BrokerageMain_Type varchar(10), BrokerageMain_SegmentID int,
  BrokerageMain_BrkgDecimals int, BrokerageMain_MktDecimals int, BrokerageMain_NetDecimals int
);
-- Column order matters: the log is filled with "select *,'U'" from the detail.
CREATE TABLE Config_BrokerageDetail (
  BrokerageDetail_ID serial PRIMARY KEY, BrokerageDetail_MainID int, BrokerageDetail_MktSegment int, BrokerageDetail_BrkgFor int,
  BrokerageDetail_InstrType int, BrokerageDetail_ProductID varchar(20), BrokerageDetail_BrkgType int, BrokerageDetail_TranType int,
  BrokerageDetail_CalculateOn int, BrokerageDetail_FlatRate numeric(18,4), BrokerageDetail_FlatPer int, BrokerageDetail_Rate numeric(18,4),
  BrokerageDetail_MinAmount numeric(18,4), BrokerageDetail_MinPer int, BrokerageDetail_MaxAmount numeric(18,4),
  BrokerageDetail_ActAmount numeric(18,4), BrokerageDetail_MaxPer int, BrokerageDetail_SlabCode varchar(20),
  BrokerageDetail_CreateUser int, BrokerageDetail_CreateDateTime datetime, BrokerageDetail_ModifyUser int,
  BrokerageDetail_ModifyDateTime datetime, BrokerageDetail_FinMinPerLot numeric(18,4)
);
CREATE TABLE Config_BrokerageDetail_Log (LIKE Config_BrokerageDetail);
ALTER TABLE Config_BrokerageDetail_Log ADD COLUMN BrokerageDetail_status char(1);
CREATE TABLE Master_BrokerageSlab (BrokerageSlab_Code varchar(20));
CREATE TABLE tbl_master_companyExchange (exch_internalId int, exch_exchId varchar(10), exch_segmentId varchar(10));
CREATE TABLE tbl_master_exchange (exh_cntId varchar(10), exh_shortName varchar(20));
CREATE TABLE master_commodity (
  Commodity_ProductSeriesID int, Commodity_ExchangeSegmentID int, Commodity_ExchangeID int, Commodity_TickerSymbol varchar(50),
  Commodity_Identifier varchar(20), Commodity_TickerSeries varchar(20), Commodity_StrikePrice numeric(18,4), Commodity_EffectiveDate datetime
);
CREATE TABLE Master_ProductTypes (ProductType_ID int, ProductType_Name varchar(50));

-- F&O portfolio performance (PortfolioPerformanceFO.aspx): groups, DP details, F&O trades and closing prices
CREATE TABLE tbl_master_contactdpdetails (dpd_cntID varchar(10), dpd_POA int);
CREATE TABLE tbl_master_groupmaster (gpm_id int, gpm_Description varchar(100), gpm_Type varchar(50));
CREATE TABLE tbl_trans_group (grp_contactId varchar(10), grp_groupMaster int);
-- a trade's quantity is signed: bought > 0, sold < 0
CREATE TABLE Trans_FOTrades (
  FOTrade_CompanyID varchar(10),
  FOTrade_SegmentID int,
  FOTrade_CustomerID varchar(10),
  FOTrade_SeriesID int,
  FOTrade_Date datetime,
  FOTrade_Quantity int,
  FOTrade_Price numeric(18,4)
);
-- a series' closing price and its asset's on a day
CREATE TABLE Trans_FOClosingRates (
  FOClose_SeriesID int,
  FOClose_Date datetime,
  FOClose_Price numeric(18,4),
  FOClose_AssetPrice numeric(18,4)
);
