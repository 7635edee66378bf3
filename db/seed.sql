-- The least data to sign in and open every page. admin's password (admin) is kept as its hash (see user_password in schema.sql).

INSERT INTO tbl_master_user VALUES
  (1, 'Administrator', 'admin', 'F6CVgP1T2UoQOmqfBU4lug==:iBNoSY9CHDAIo0PV+K3BRETgAzgU+qQ6/UkFu14cfsQ=', 1, 'F', 'COR0000001', '2026-2027', '1', '1', '1', '2026234N', '1');
INSERT INTO tbl_master_menu VALUES
  (1, 'IFS Trading Entities', '/Areas/IncomeTax/Admin/views/management_IFS_TradingEntities.aspx'),
  (2, 'STT Register', '/ERP.OMS.Management.Activities/management/frm_sttregister_iframe.aspx'),
  (3, 'Insurance Business', '/PrilevikSQL_2018_06_12/management/frm_TransInsuranceWithIframe.aspx'),
  (4, 'Exchange Fees', '/Reports/Management/ExchangeTax.aspx'),
  (5, 'Brokerage Detail', '/braraLia/Management/BrokerageDetail.aspx'),
  (6, 'F&O Portfolio Performance', '/temp/source/reports/PortfolioPerformanceFO.aspx');
INSERT INTO tbl_trans_access SELECT 1, mnu_id FROM tbl_master_menu;

-- STT register (frm_sttregister_iframe.aspx): the session's last settlement 2026234N
INSERT INTO master_settlements VALUES (1, '2026234', 'N', '2026-12-09');

-- Exchange fees (ExchangeTax.aspx): the session's company and segment
INSERT INTO tbl_master_company (cmp_internalId, cmp_Name) VALUES ('COR0000001', 'Demo Securities Ltd');
INSERT INTO tbl_master_segment (seg_id, seg_name) VALUES (1, 'NSE-CM');

-- Brokerage detail (BrokerageDetail.aspx): the brokerage that Login.aspx links to (?id=ADD/500/NSE-CM) and its customer
INSERT INTO Config_BrokerageMain VALUES (500, 'CL0000500', 'C', 500, 2, 2, 2);
INSERT INTO tbl_master_contact (cnt_internalId, cnt_firstName, cnt_middleName, cnt_lastName, cnt_ucc) VALUES ('CL0000500', 'Demo', '', 'Client', 'UCC500');
