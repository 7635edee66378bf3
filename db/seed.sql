-- The least data to sign in and open every page.

INSERT INTO tbl_master_user VALUES
  (1, 'Administrator', 'admin', 'admin', 1, 'F', 'COR0000001', '2026-2027', '1', '1', '1', '2026234N', '1');
INSERT INTO tbl_master_menu VALUES
  (1, 'IFS Trading Entities', '/Areas/IncomeTax/Admin/views/management_IFS_TradingEntities.aspx'),
  (2, 'STT Register', '/ERP.OMS.Management.Activities/management/frm_sttregister_iframe.aspx'),
  (3, 'Insurance Business', '/PrilevikSQL_2018_06_12/management/frm_TransInsuranceWithIframe.aspx'),
  (4, 'Exchange Fees', '/Reports/Management/ExchangeTax.aspx'),
  (5, 'Brokerage Detail', '/braraLia/Management/BrokerageDetail.aspx'),
  (6, 'F&O Portfolio Performance', '/temp/source/reports/PortfolioPerformanceFO.aspx');
INSERT INTO tbl_trans_access SELECT 1, mnu_id FROM tbl_master_menu;

-- Exchange fees (ExchangeTax.aspx): the session's company and segment
INSERT INTO tbl_master_company (cmp_internalId, cmp_Name)
  SELECT 'COR0000001', 'Demo Securities Ltd' WHERE NOT EXISTS (SELECT 1 FROM tbl_master_company WHERE cmp_internalId = 'COR0000001');
INSERT INTO tbl_master_segment (seg_id, seg_name)
  SELECT 1, 'NSE-CM' WHERE NOT EXISTS (SELECT 1 FROM tbl_master_segment WHERE seg_id = 1);
