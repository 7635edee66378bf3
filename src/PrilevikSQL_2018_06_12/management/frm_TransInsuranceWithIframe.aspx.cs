/*
 * Lists, loads, creates, edits and deletes life-insurance transactions, backed by a main table
 * (tbl_trans_InsMain) and a per-instalment detail table (tbl_trans_InsDetail). The grid is rebound
 * from the main table on every request, and its custom callback handles delete and filter
 * commands. ASPxCallbackPanel1 receives "~"-separated commands: "Edit" fills the form, "AddNew"
 * resets it, and "SaveNew" and "SaveOld" write to the database. Session["KeyVal"] records the
 * outcome of each command and reaches the browser as cpLast. Session["KeyVal_InternalID"] keeps
 * the status read at edit time, so SaveOld can tell whether the user changed it.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxCallbackPanel;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxGridView.Export;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

public partial class management_frm_TransInsuranceWithIframe : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Shared by every handler for all reads and writes; the connection string comes from the
    /// DBConnectionDefault app setting.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Supplies the date edit format and the signed number formatting used in grid cells.
    /// </summary>
    Converter objConverter = new Converter();
    /// <summary>
    /// Runs before any control is built: passes the full request URL to the page-access check, so
    /// that check happens ahead of Page_Load and every callback.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        string sPath = System.Web.HttpContext.Current.Request.Url.ToString();
        oDBEngine.Call_CheckPageaccessebility(sPath);
    }
    /// <summary>
    /// Rebinds the grid on every request, including postbacks and callbacks, so its data source is
    /// always set. On the first request only, it also resets the session edit state, wires up the
    /// client-side search and amount scripts, and limits the date editors to the session's
    /// financial year.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        FillGridData();
        if (!IsPostBack)
        {
            // Starts in "new" mode with no remembered status; the Edit command later overwrites
            // both keys.
            Session["KeyVal_InternalID"] = "";
            Session["KeyVal"] = "n";
            // Each search box calls a client script as the user types; the second argument names
            // the lookup the script uses.
            txtApplicant.Attributes.Add("onkeyup", "show_Detail(this,'ContactName',event,'contact')");
            txtProposer.Attributes.Add("onkeyup", "show_List(this,'AllDataContact',event)");
            txtNominee.Attributes.Add("onkeyup", "show_Family(this,'AllFamily',event)");
            txtDeliveryBy.Attributes.Add("onkeyup", "showDeliveryBy(this,'t',event)");
            txtInsurerCompany.Attributes.Add("onkeyup", "InsurerCompany(this,'getCompanyByLetters',event,'Insurance-Life')");
            txtScheme.Attributes.Add("onkeyup", "show_Scheme(this,'SchemeDetail_new',event,'Scheme')");
            txtTeleCaller.Attributes.Add("onkeyup", "showEmployee(this,'SearchByEmployees',event)");
            txtFOS.Attributes.Add("onkeyup", "showEmployee(this,'SearchByEmployees',event)");
            txtReferal.Attributes.Add("onkeyup", "showEmployee(this,'SearchByEmployeesReferal',event)");
            txtSubBroaker.Attributes.Add("onkeyup", "showEmployee(this,'SearchByEmployeesSubBrokerFranchise',event)");
            // Leaving the premium or tax box makes the client recompute the net amount.
            txtPremAmt.Attributes.Add("onblur", "netAmount()");
            txtTaxAmt.Attributes.Add("onblur", "netAmount()");
            txtAllbank.Attributes.Add("onkeyup", "CallList(this,'bankdetailsByAny',event)");
            txtSubAllbank.Attributes.Add("onkeyup", "CallList(this,'bankdetailsByAny',event)");

            // LastFinYear must contain a "-"; otherwise Fin_Date[1] is out of range. A value of
            // "A-B" limits the dates to 31 March of year A through 31 March of year B, in
            // month/day/year form.
            string[] Fin_Date = Session["LastFinYear"].ToString().Split('-');
            string ValidFrom = "3/31/" + Fin_Date[0];
            string ValidTo = "3/31/" + Fin_Date[1];


            FillGridData();
            // Every editor except DeliveryDate gets the financial-year limits; LapseDate and
            // DeliveryDate also get the date format.
            TranDate.EditFormatString = objConverter.GetDateFormat("Date");
            TranDate.MinDate = Convert.ToDateTime(ValidFrom);
            TranDate.MaxDate = Convert.ToDateTime(ValidTo);
            InstDt.EditFormatString = objConverter.GetDateFormat("Date");
            InstDt.MinDate = Convert.ToDateTime(ValidFrom);
            InstDt.MaxDate = Convert.ToDateTime(ValidTo);
            ReceiveDate.EditFormatString = objConverter.GetDateFormat("Date");
            ReceiveDate.MinDate = Convert.ToDateTime(ValidFrom);
            ReceiveDate.MaxDate = Convert.ToDateTime(ValidTo);
            IssueDate.EditFormatString = objConverter.GetDateFormat("Date");
            IssueDate.MinDate = Convert.ToDateTime(ValidFrom);
            IssueDate.MaxDate = Convert.ToDateTime(ValidTo);
            LapseDate.EditFormatString = objConverter.GetDateFormat("Date");
            LapseDate.MinDate = Convert.ToDateTime(ValidFrom);
            LapseDate.MaxDate = Convert.ToDateTime(ValidTo);
            CreditExpiry.EditFormatString = objConverter.GetDateFormat("Date");
            CreditExpiry.MinDate = Convert.ToDateTime(ValidFrom);
            CreditExpiry.MaxDate = Convert.ToDateTime(ValidTo);
            LoginDate.EditFormatString = objConverter.GetDateFormat("Date");
            LoginDate.MinDate = Convert.ToDateTime(ValidFrom);
            LoginDate.MaxDate = Convert.ToDateTime(ValidTo);
            LapseDate.EditFormatString = objConverter.GetDateFormat("Date");
            DeliveryDate.EditFormatString = objConverter.GetDateFormat("Date");
            // Calls the client Page_Load and height functions once the page has rendered.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "jscript", "<script language='JavaScript'> Page_Load();height();</script>");
        }
    }
    /// <summary>
    /// Reads each transaction joined to its contact, branch and product, and binds the result to
    /// grdInsurance.
    /// </summary>
    public void FillGridData()
    {
        // The numeric trn_Status (0–6) and trn_transMode (0–3, with anything else shown as
        // "Annualy") become text in SQL. Rows are limited to the branch list held in the session
        // and to the session's company, newest creation first.
        System.Data.DataTable dt_Add = oDBEngine.GetDataTable("tbl_trans_InsMain INNER JOIN  tbl_master_contact ON tbl_trans_InsMain.trn_ContactId = tbl_master_contact.cnt_internalId INNER JOIN    tbl_master_branch ON tbl_trans_InsMain.trn_Branch = tbl_master_branch.branch_Id INNER JOIN    tbl_master_products ON tbl_trans_InsMain.trn_Scheme = tbl_master_products.prds_internalId  "
                                                            , " tbl_trans_InsMain.trn_TransNo AS Id, ISNULL(tbl_master_contact.cnt_firstName, ' ') + ' ' + ISNULL(tbl_master_contact.cnt_middleName, '') + ' '" 
                                                            + " + ISNULL(tbl_master_contact.cnt_lastName, '') AS Name, tbl_master_branch.branch_description AS Branch, cast(tbl_trans_InsMain.trn_TransDate as datetime) AS TransDate, tbl_trans_InsMain.trn_sumAssured AS InsuredAmt, "
                                                            + "  tbl_trans_InsMain.trn_PremiumAmt AS PremiumAmt, tbl_trans_InsMain.trn_AppNo AS AppNo, tbl_trans_InsMain.trn_PolicyNo AS PolicyNo, "
                                                            + "  tbl_master_products.prds_description AS Products, cast(tbl_trans_InsMain.trn_IssueDate as datetime) AS IssueDate , "
                                                            + " CASE isnull(tbl_trans_InsMain.trn_Status, 0) "
                                                            + " WHEN 0 THEN 'Business in Hand' WHEN 1 THEN 'Cancelled' WHEN 2 THEN 'Canclled from inception' WHEN 3 THEN 'Cheque Bounce' WHEN 4 THEN 'Issue' WHEN 5 "
                                                            + "  THEN 'Lapsed' WHEN 6 THEN 'Login' END AS Status, "
                                                            + "  CASE tbl_trans_InsMain.trn_transMode WHEN 0 THEN 'Monthly' WHEN 1 THEN 'Quaterly' WHEN 2 THEN 'Half Yearly' WHEN 3 THEN 'Yearly' ELSE 'Annualy' "
                                                            + "  END AS Mode ",
                                                            " RTRIM(tbl_trans_InsMain.trn_Branch) IN (" + System.Web.HttpContext.Current.Session["userbranchHierarchy"].ToString() + ") And "
                                                            + " tbl_trans_insmain.trn_company = '" + Session["LastCompany"].ToString() + "'", " cast(tbl_trans_InsMain.CreateDate as datetime) desc");


        grdInsurance.DataSource = dt_Add.DefaultView;
        grdInsurance.DataBind();

    }
    /// <summary>
    /// Parameters take the form "Command~Argument". "Delete~transNo" removes a transaction,
    /// "Show~s" turns on the filter row and "Show~All" clears the filter. In every case the grid is
    /// then rebound and resized.
    /// </summary>
    protected void grdInsurance_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        if (e.Parameters != null)
        {
            string[] strSplitCommand = e.Parameters.Split('~');
            if (strSplitCommand[0] == "Delete")
            {
                // Detail rows are deleted before the main row, so no instalment is left pointing
                // at a transaction that no longer exists.
                oDBEngine.DeleteValue(" tbl_trans_InsDetail", " trn_TransNo='" + SqlText(strSplitCommand[1]) + "'");
                oDBEngine.DeleteValue(" tbl_trans_InsMain", " trn_TransNo='" + SqlText(strSplitCommand[1]) + "'");
            }
            else if (strSplitCommand[0] == "Show")
            {
                // Any Show argument other than "s" or "All" changes nothing but still rebinds.
                if (strSplitCommand[1].ToString() == "s")
                {
                    grdInsurance.Settings.ShowFilterRow = true;
                }
                else if (strSplitCommand[1].ToString() == "All")
                {
                    grdInsurance.FilterExpression = string.Empty;
                }
            }
        }
        // Rebinds after the command so a deleted row disappears in the same callback response.
        FillGridData();
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Jscript", "<script language='JavaScript'>height();</script>");
    }
   /// <summary>
   /// Dispatches on the first "~" part of the parameter: Edit and SaveOld expect the transaction
   /// number as the second part; AddNew and SaveNew use none. Each branch leaves a value in
   /// Session["KeyVal"] for cpLast.
   /// </summary>
   protected void ASPxCallbackPanel1_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
   {
        DataTable dt = new DataTable();
        string[] ParamCheck = e.Parameter.Split('~');
        if (ParamCheck[0] == "Edit") 
        {
            // Loads one transaction with display names resolved by subqueries. Proposer is looked
            // up in the contact master first; when no contact has that id, the id is cast to int
            // and read from the family-relationship table. Bank columns are joined as "bank !
            // branch ! MICR".
            dt = oDBEngine.GetDataTable(" tbl_trans_InsMain "
                                         , " tbl_trans_InsMain.trn_Branch,tbl_trans_InsMain.trn_ContactId,"
                                         + "(select ISNULL(tbl_master_contact.cnt_firstName, '') + ' ' + ISNULL(tbl_master_contact.cnt_middleName, '') "
                                         + "  + ' ' + RTRIM(ISNULL(tbl_master_contact.cnt_lastName, ''))+ ' [' + ISNULL(tbl_master_contact.cnt_ucc, '')+']' "
                                         + "  from tbl_master_contact where cnt_internalID=tbl_trans_InsMain.trn_ContactId) AS AppName, "
                                         + "  tbl_trans_InsMain.trn_Telecaller,(select ISNULL(tbl_master_contact.cnt_firstName, '') + ' ' + ISNULL(tbl_master_contact.cnt_middleName, '') "
                                         + "  + ' ' + RTRIM(ISNULL(tbl_master_contact.cnt_lastName, ''))+ ' [' + ISNULL(tbl_master_contact.cnt_ucc, '')+']' "
                                         + "  from tbl_master_contact where cnt_internalID=tbl_trans_InsMain.trn_Telecaller) AS TeleCallerName, "
                                         + "  tbl_trans_InsMain.trn_TransDate,tbl_trans_InsMain.trn_AppNo, tbl_trans_InsMain.trn_PolicyNo, "
                                         + " tbl_trans_InsMain.trn_Scheme"
                                         + ",(select prds_description from tbl_master_products where prds_internalId=tbl_trans_InsMain.trn_Scheme) AS product"
                                         + ", tbl_trans_InsMain.trn_PaymentMode,tbl_trans_InsMain.trn_transMode,tbl_trans_InsMain.trn_RecDate, "
                                         + " tbl_trans_InsMain.trn_sumAssured, tbl_trans_InsMain.trn_PremiumAmt,tbl_trans_InsMain.trn_IssueDate, "
                                         + " tbl_trans_InsMain.trn_PPT, tbl_trans_InsMain.trn_PolicyTerm,tbl_trans_InsMain.trn_Fos "
                                         + " ,( select (contact.cnt_firstName +' '+RTRIM(ISNULL(contact.cnt_middleName,''))+' '+RTRIM(contact.cnt_lastName) "
                                         + " +'['+contact.cnt_shortName+']') from tbl_master_contact contact where cnt_internalID= tbl_trans_InsMain.trn_Fos) as FOSName "
                                         + " , tbl_trans_InsMain.trn_Bank,tbl_trans_InsMain.trn_FirstAmount,tbl_trans_InsMain.trn_Referal "
                                         + ", ( select (contact.cnt_firstName +' '+contact.cnt_middleName+' '+contact.cnt_lastName +'['+contact.cnt_shortName+']') "
                                         + " from tbl_master_contact contact where cnt_internalID= tbl_trans_InsMain.trn_Referal) as ReferalName, tbl_trans_InsMain.trn_SubBroker "
                                         + " ,( select (contact.cnt_firstName +' '+RTRIM(ISNULL(contact.cnt_middleName,''))+' '+contact.cnt_lastName +'['+contact.cnt_shortName+']') "
                                         + " from tbl_master_contact contact where cnt_internalID= tbl_trans_InsMain.trn_SubBroker) as SubBrokerName, "
                                         + " tbl_trans_InsMain.trn_InstrNumber,tbl_trans_InsMain.trn_SubsequentBankCode,tbl_trans_InsMain.trn_ChqDate, "
                                         + " tbl_trans_InsMain.trn_SubPayMode,trn_CreditCardNo,tbl_trans_InsMain.trn_creditcardexpiry,trn_Status "
                                         + "  ,tbl_trans_InsMain.trn_lapseddate,trn_LapseReason,tbl_trans_InsMain.trn_Notes,tbl_trans_InsMain.trn_FreeLookupPeriod,trn_Logindate"
                                         + " ,trn_Proposer,trn_Nominee,trn_BrokingCode,trn_TaxAmount,trn_NetAmount, (case when (select count(*) from tbl_master_contact where "
                                         + "cnt_internalID=tbl_trans_InsMain.trn_Proposer) =0 then "
                                         + "(select femrel_memberName from tbl_master_contactFamilyRelationship where femrel_id=cast(RTRIM(tbl_trans_InsMain.trn_Proposer) as int) )"
                                         + "else (select Top 1 ISNULL(tbl_master_contact.cnt_firstName, '') + ' ' + RTRIM(ISNULL(tbl_master_contact.cnt_middleName, '')) "
                                         + "+ ' ' + ISNULL(tbl_master_contact.cnt_lastName, '')+ ' [' + ISNULL(tbl_master_contact.cnt_ucc, '')+']' "
                                         + "  from tbl_master_contact where cnt_internalID=tbl_trans_InsMain.trn_Proposer) end) AS proposer "
                                         + " ,(select femrel_memberName from tbl_master_contactFamilyRelationship where femrel_id=tbl_trans_InsMain.trn_Nominee) as nominee,trn_SchemeCompany "
                                         + " ,(select insu_nameOfCompany from tbl_master_insurerName where insu_internalId=trn_SchemeCompany) as insurerComp "
                                         + " ,trn_DeliveryMode,trn_DeliveredBy,( select (contact.cnt_firstName +' '+RTRIM(ISNULL(contact.cnt_middleName,''))"
                                         + "+' '+RTRIM(contact.cnt_lastName) "
                                         + "+'['+contact.cnt_shortName+']') from tbl_master_contact contact where cnt_internalID= tbl_trans_InsMain.trn_DeliveredBy) "
                                         + "as DeliveredBy,trn_DeliveryDate,trn_DeliveryReference,trn_BusinessClass, "
                                         + "(select top 1 bnk_bankname + ' ! ' + bnk_branchname + ' ! ' + bnk_micrno from tbl_master_bank where bnk_id=tbl_trans_InsMain.trn_Bank ) as AllBank, "
                                         + "(select top 1 bnk_bankname + ' ! ' + bnk_branchname + ' ! ' + bnk_micrno from tbl_master_bank where bnk_id=tbl_trans_InsMain.trn_SubsequentBankCode ) as SubAllBank "
                                         , " trn_TransNo='" + SqlText(ParamCheck[1]) + "'");

            // An unknown transaction number leaves the form and Session["KeyVal"] unchanged.
            if (dt.Rows.Count > 0)
            {

                string strAppName = dt.Rows[0]["trn_ContactId"].ToString();

                // Bank, broking-code and branch lists are rebound from the contact and scheme ids
                // before values are selected, because a selection only takes effect once the items
                // exist. Both bank combos share dsgrdClientbank, so one parameter change feeds
                // both.
                dsgrdClientbank.SelectParameters[0].DefaultValue = strAppName;
                drpAppBank.Items.Clear();
                drpAppBank.DataBind();

                cmbSubSequentBank.Items.Clear();
                cmbSubSequentBank.DataBind();

                BrokingCode.SelectParameters[0].DefaultValue = dt.Rows[0]["trn_Scheme"].ToString();
                cmbBrokingCode.Items.Clear();
                cmbBrokingCode.DataBind();

                Branch.SelectParameters[0].DefaultValue = dt.Rows[0]["trn_ContactId"].ToString();
                drpBranch.Items.Clear();
                drpBranch.DataBind();
                drpBranch.Value = dt.Rows[0]["trn_Branch"].ToString();

                txtApplicant.Text = dt.Rows[0]["AppName"].ToString();
                txtApplicant_hidden.Text = dt.Rows[0]["trn_ContactId"].ToString();
                txtTeleCaller.Text = dt.Rows[0]["TeleCallerName"].ToString();
                txtTeleCaller_hidden.Text = dt.Rows[0]["trn_Telecaller"].ToString();
                // Date editors are set only when the column has text; an empty or null date keeps
                // the editor's current value.
                if (dt.Rows[0]["trn_TransDate"] != null && dt.Rows[0]["trn_TransDate"].ToString().Trim() != "")
                {
                    TranDate.Value = Convert.ToDateTime(dt.Rows[0]["trn_TransDate"].ToString());
                }
                txtAppNo.Text = dt.Rows[0]["trn_AppNo"].ToString();
                txtPolicyNo.Text = dt.Rows[0]["trn_PolicyNo"].ToString();
                txtScheme.Text = dt.Rows[0]["product"].ToString();
                txtScheme_hidden.Text = dt.Rows[0]["trn_Scheme"].ToString();
                // With payment mode "1", the first bank comes from the free-text bank search box;
                // otherwise it stays with the drpAppBank list bound above.
                drpPayMode.SelectedValue = dt.Rows[0]["trn_PaymentMode"].ToString();

                if (dt.Rows[0]["trn_PaymentMode"].ToString() == "1")
                {
                    txtAllbank.Text = dt.Rows[0]["AllBank"].ToString();
                    txtAllbank_hidden.Text = dt.Rows[0]["trn_Bank"].ToString();
                }
                drpTranMode.SelectedValue = dt.Rows[0]["trn_transMode"].ToString();
                if (dt.Rows[0]["trn_RecDate"]!=null && dt.Rows[0]["trn_RecDate"].ToString().Trim()!="")
                {
                   
                    ReceiveDate.Value = Convert.ToDateTime(dt.Rows[0]["trn_RecDate"].ToString());
                }


                txtSumAssured.Text = dt.Rows[0]["trn_sumAssured"].ToString();
                txtPremAmt.Text = dt.Rows[0]["trn_PremiumAmt"].ToString();
                if (dt.Rows[0]["trn_IssueDate"] != null && dt.Rows[0]["trn_IssueDate"].ToString() != "")
                {
                    IssueDate.Value = Convert.ToDateTime(dt.Rows[0]["trn_IssueDate"].ToString());
                }

                txtTerms.Text = dt.Rows[0]["trn_PPT"].ToString();
                txtPolicyTerm.Text = dt.Rows[0]["trn_PolicyTerm"].ToString();
                txtFOS.Text = dt.Rows[0]["FOSName"].ToString();
                txtFOS_hidden.Text = dt.Rows[0]["trn_Fos"].ToString();
                txtChqAmt.Text = dt.Rows[0]["trn_FirstAmount"].ToString();
                txtReferal.Text = dt.Rows[0]["ReferalName"].ToString();
                txtReferal_hidden.Text = dt.Rows[0]["trn_Referal"].ToString();
                txtSubBroaker.Text = dt.Rows[0]["SubBrokerName"].ToString();
                txtSubBroaker_hidden.Text = dt.Rows[0]["trn_SubBroker"].ToString();
                txtChqNo.Text = dt.Rows[0]["trn_InstrNumber"].ToString();
                if (dt.Rows[0]["trn_ChqDate"] != null && dt.Rows[0]["trn_ChqDate"].ToString().Trim()!="")
                {
                    InstDt.Value = Convert.ToDateTime(dt.Rows[0]["trn_ChqDate"].ToString());
                }
                drpSubSeqPayMode.SelectedValue = dt.Rows[0]["trn_SubPayMode"].ToString();

                if (dt.Rows[0]["trn_SubPayMode"].ToString() == "1")
                {
                    txtSubAllbank.Text = dt.Rows[0]["SubAllBank"].ToString();
                    txtSubAllbank_hidden.Text = dt.Rows[0]["trn_SubsequentBankCode"].ToString();
                }

                txtCreditCardNo.Text = dt.Rows[0]["trn_CreditCardNo"].ToString();
                if (dt.Rows[0]["trn_creditcardexpiry"] != null && dt.Rows[0]["trn_creditcardexpiry"].ToString() != "")
                {
                    CreditExpiry.Value = Convert.ToDateTime(dt.Rows[0]["trn_creditcardexpiry"].ToString());
                }
                // The loaded status is kept in session so SaveOld can compare it with the status
                // submitted later.
                drpPolicyStatus.SelectedValue = dt.Rows[0]["trn_Status"].ToString().Trim();
                Session["KeyVal_InternalID"] = dt.Rows[0]["trn_Status"].ToString().Trim();

                if (dt.Rows[0]["trn_lapseddate"] != null && dt.Rows[0]["trn_lapseddate"].ToString() != "")
                {
                    LapseDate.Value = Convert.ToDateTime(dt.Rows[0]["trn_lapseddate"].ToString());
                }

                txtLapsedReason.Text = dt.Rows[0]["trn_LapseReason"].ToString();
                txtNotes.Text = dt.Rows[0]["trn_Notes"].ToString();
                if (dt.Rows[0]["trn_FreeLookupPeriod"] != null)
                {
                    txtFreeLookupPeriod.Text = dt.Rows[0]["trn_FreeLookupPeriod"].ToString();
                }
                if (dt.Rows[0]["trn_Logindate"] != null && dt.Rows[0]["trn_Logindate"].ToString().Trim() != "")
                {
                    LoginDate.Value = Convert.ToDateTime(dt.Rows[0]["trn_Logindate"].ToString());
                }
                txtProposer.Text = dt.Rows[0]["proposer"].ToString();
                txtProposer_hidden.Text = dt.Rows[0]["trn_Proposer"].ToString();
                txtNominee.Text = dt.Rows[0]["nominee"].ToString();
                txtNominee_hidden.Text = dt.Rows[0]["trn_Nominee"].ToString();
                txtTaxAmt.Text = dt.Rows[0]["trn_TaxAmount"].ToString();
                txtNetAmount.Text = dt.Rows[0]["trn_NetAmount"].ToString();

                txtInsurerCompany.Text = dt.Rows[0]["insurerComp"].ToString();
                txtInsurerCompany_hidden.Text = dt.Rows[0]["trn_SchemeCompany"].ToString();
                cmbDeliverMode.SelectedValue = dt.Rows[0]["trn_DeliveryMode"].ToString();
                txtDeliveryBy.Text = dt.Rows[0]["DeliveredBy"].ToString();
                txtDeliveryBy_hidden.Text = dt.Rows[0]["trn_DeliveredBy"].ToString();
                if (dt.Rows[0]["trn_DeliveryDate"] != null && dt.Rows[0]["trn_DeliveryDate"].ToString().Trim() != "")
                {
                    DeliveryDate.Value = Convert.ToDateTime(dt.Rows[0]["trn_DeliveryDate"].ToString());
                }
                txtDeliveryreference.Text = dt.Rows[0]["trn_DeliveryReference"].ToString();
                cmbbusinessClass.SelectedValue = dt.Rows[0]["trn_BusinessClass"].ToString();
                // Sends the stored bank, subsequent bank and broking codes to the client in
                // cpLast, e.g. "Edit~B1~B2~K7", with each part taken from its column.
                Session["KeyVal"] = "Edit~" + dt.Rows[0]["trn_Bank"].ToString().Trim() + "~" + dt.Rows[0]["trn_SubsequentBankCode"].ToString().Trim() + "~" + dt.Rows[0]["trn_BrokingCode"].ToString();
            }
        }
        else if (ParamCheck[0] == "AddNew")
        {
            // Empties the form and returns to "new" mode.
            clearField();
            Session["KeyVal"] = "n";
        }
        else if (ParamCheck[0] == "SaveNew")
        {
            // Maps the transaction mode to instalments per year and months between instalments:
            // monthly gives 12 and 1, quarterly 4 and 3, half-yearly 2 and 6, yearly 1 and 12, and
            // mode 4 gives 1 and 1. Any other value leaves both at 0, so no detail rows are
            // created.
            int InstalmentsPerYear = 0, MonthsPerInstalment = 0;
            string trn_No = "", trn_FinYear = "";
            switch (int.Parse(drpTranMode.SelectedValue.Trim()))
            {
                case 0:
                    InstalmentsPerYear = 12;
                    MonthsPerInstalment = 1;
                    break;
                case 1:
                    InstalmentsPerYear = 4;
                    MonthsPerInstalment = 3;
                    break;
                case 2:
                    InstalmentsPerYear = 2;
                    MonthsPerInstalment = 6;
                    break;
                case 3:
                    InstalmentsPerYear = 1;
                    MonthsPerInstalment = 12;
                    break;
                case 4:
                    InstalmentsPerYear = 1;
                    MonthsPerInstalment = 1;
                    break;

            }
            // Finds the highest transaction number whose first four characters are the two-digit
            // month and two-digit year of TranDate. The serial has a fixed width, so descending
            // text order matches numeric order.
            dt = oDBEngine.GetDataTable("tbl_trans_InsMain", "TOP 1 trn_TransNo", " trn_TransNo LIKE'"
            + string.Format("{0:00}", Convert.ToDateTime(TranDate.Value.ToString()).Month) + Convert.ToDateTime(TranDate.Value.ToString()).Year.ToString().Substring(2) + "%'", "  trn_TransNo DESC");
            int SrlNo = 0;
            if (dt.Rows.Count > 0)
            {
                // Strips the four-character month/year prefix. For "06180000042", Substring(4)
                // gives 42, so the new serial is 43 and the new number is "06180000043"; when the
                // month has no rows yet, the serial starts at 1.
                SrlNo = Convert.ToInt32(dt.Rows[0][0].ToString().Substring(4));
                SrlNo++;
            }
            else
            {
                SrlNo = 1;
            }

            trn_No = string.Format("{0:00}", Convert.ToDateTime(TranDate.Value.ToString()).Month) + Convert.ToDateTime(TranDate.Value.ToString()).Year.ToString().Substring(2) + string.Format("{0:0000000}", SrlNo);
            trn_FinYear = Session["LastFinYear"].ToString();
            string strFieldName = "";
            string strFieldValue = "";
            // These fixed columns always form the start of the insert. Optional columns are
            // appended as matching name/value pairs, so both strings must grow in step.
            strFieldName = "trn_FinancialYear, trn_Company, trn_TransDate, trn_TransNo, trn_ContactId, trn_Branch, trn_AppNo, trn_Scheme, " +
                            " trn_PolicyNo, trn_PremiumAmt, trn_sumAssured, trn_transMode, trn_PPT, trn_PolicyTerm, trn_PaymentMode, trn_InstrNumber, trn_FirstAmount, trn_SubPayMode, trn_Fos, trn_Referal, trn_Telecaller, trn_AnnualPremium, trn_ChqDate, trn_Notes,trn_SubBroker,trn_CreditCardNo,trn_LapseReason,trn_Status,CreateDate,CreateUser,trn_Proposer";
            // Annual premium is premium times instalments per year, e.g. 1000 quarterly gives
            // 4000. The premium text must parse as a decimal or the save throws before anything is
            // inserted.
            strFieldValue = "'" + trn_FinYear + "','" + Session["LastCompany"].ToString() + "','" + TranDate.Value + "','" + trn_No + "','" + SqlText(txtApplicant_hidden.Text) + "','" + SqlText(drpBranch.Value) + "','" + SqlText(txtAppNo.Text) + "','"
                            + SqlText(txtScheme_hidden.Text) + "','" + SqlText(txtPolicyNo.Text) + "','" + txtPremAmt.Text + "','" + SqlText(txtSumAssured.Text) + "','" + drpTranMode.SelectedValue + "','" +
                            SqlText(txtTerms.Text) + "','" + SqlText(txtPolicyTerm.Text) + "','" + drpPayMode.SelectedValue + "','" + SqlText(txtChqNo.Text) + "','" + SqlText(txtChqAmt.Text) + "','" + drpSubSeqPayMode.SelectedValue + "','" +
                            SqlText(txtFOS_hidden.Text) + "','" + SqlText(txtReferal_hidden.Text) + "','" + SqlText(txtTeleCaller_hidden.Text) + "','" + (Convert.ToDecimal(txtPremAmt.Text) * InstalmentsPerYear).ToString() + "','" + InstDt.Value +
                            "','" + SqlText(txtNotes.Text) + "','" + SqlText(txtSubBroaker_hidden.Text) + "','" + SqlText(txtCreditCardNo.Text) + "','" + SqlText(txtLapsedReason.Text) + "','" + drpPolicyStatus.SelectedValue + "','" + 
                            oDBEngine.GetDate().ToString() + "','" + Session["userid"].ToString() + "','" + SqlText(txtProposer_hidden.Text) + "'";
            
            if (txtNominee_hidden.Text != "")
            {
                strFieldName += " , trn_Nominee";
                strFieldValue += ",'" + SqlText(txtNominee_hidden.Text) + "'";
            }

            // trn_Bank is always written, from the bank search box when payment mode is "1" and
            // from drpAppBank otherwise. The subsequent bank follows the same rule using the
            // subsequent payment mode.
            if (drpPayMode.SelectedValue == "1")
            {
                strFieldName += " , trn_Bank";
                strFieldValue += ",'" + SqlText(txtAllbank_hidden.Text) + "'";
            }
            else
            {
                strFieldName += " , trn_Bank";
                strFieldValue += ",'" + SqlText(drpAppBank.Value) + "'";
            }
            if (drpSubSeqPayMode.SelectedValue == "1")
            {
                strFieldName += " , trn_SubsequentBankCode";
                strFieldValue += ",'" + SqlText(txtSubAllbank_hidden.Text) + "'";
            }
            else
            {
                strFieldName += " , trn_SubsequentBankCode";
                strFieldValue += ",'" + SqlText(cmbSubSequentBank.Value) + "'";
            }
            if (txtInsurerCompany_hidden.Text != "")
            {
                strFieldName += " , trn_SchemeCompany";
                strFieldValue += ",'" + SqlText(txtInsurerCompany_hidden.Text) + "'";
            }
            // The broking code is written only when a value is selected in the combo.
            if (cmbBrokingCode.Value != null)
            {
                strFieldName += " , trn_BrokingCode";
                strFieldValue += ",'" + SqlText(cmbBrokingCode.Value.ToString()) + "'";
            }
            strFieldName += " ,trn_TaxAmount,trn_NetAmount"; ;
            // Net amount is premium minus tax, e.g. 1000 − 100 gives 900. Both boxes must hold
            // decimals.
            decimal TotalAmount = decimal.Parse(txtPremAmt.Text) - decimal.Parse(txtTaxAmt.Text);
            strFieldValue += ",'" + txtTaxAmt.Text + "','" + TotalAmount.ToString() + "'"; ;
            if (CreditExpiry.Value != null)
            {
                strFieldName += " ,trn_CreditCardExpiry";
                strFieldValue += ",'" + CreditExpiry.Value.ToString() + "'";
            }
            // Each status writes only its own extra columns: 4 (Issue) writes the free-look period
            // plus the issue date if one is set, 1 or 2 the receive date, 5 the lapse date, and 6
            // the login date.
            if (drpPolicyStatus.SelectedValue == "4")
            {
                strFieldName += " ,trn_FreeLookupPeriod";
                strFieldValue += ",'" + SqlText(txtFreeLookupPeriod.Text.Trim()) + "'";
                if (IssueDate.Value != null)
                {
                    strFieldName += ", trn_IssueDate";
                    strFieldValue += ",'" + IssueDate.Value.ToString() + "'";
                }
            }
            else if ((drpPolicyStatus.SelectedValue == "1" || drpPolicyStatus.SelectedValue == "2") && ReceiveDate.Value != null)
            {
                strFieldName += " , trn_RecDate";
                strFieldValue += ",'" + ReceiveDate.Value.ToString() + "'";
            }
            else if (drpPolicyStatus.SelectedValue == "5")
            {
                if (LapseDate.Value != null)
                {
                    strFieldName += " ,trn_LapsedDate";
                    strFieldValue += ",'" + LapseDate.Value.ToString() + "'";
                }
            }
            else if (drpPolicyStatus.SelectedValue == "6" && LoginDate.Value != null)
            {
                strFieldName += " ,trn_Logindate ";
                strFieldValue += ",'" + LoginDate.Value.ToString() + "'";
            }
            // A delivery-by value of "No Record Found" is treated the same as empty and is not
            // written.
            strFieldName += " ,trn_DeliveryMode ";
            strFieldValue += ",'" + cmbDeliverMode.SelectedItem.Value + "'";
            if (txtDeliveryBy_hidden.Text != "" && txtDeliveryBy_hidden.Text != "No Record Found")
            {
                strFieldName += " ,trn_DeliveredBy ";
                strFieldValue += ",'" + SqlText(txtDeliveryBy_hidden.Text) + "'";
            }
            if (DeliveryDate.Value != null)
            {
                strFieldName += " ,trn_DeliveryDate ";
                strFieldValue += ",'" + DeliveryDate.Value.ToString() + "'";
            }
            strFieldName += " ,trn_DeliveryReference,trn_BusinessClass ";
            strFieldValue += ",'" + SqlText(txtDeliveryreference.Text) + "','"+cmbbusinessClass.SelectedValue+"'";
            // Instalment rows are written only when the main insert reports at least one affected
            // row.
            int Result = oDBEngine.InsurtFieldValue("tbl_trans_InsMain", strFieldName, strFieldValue);
            if (Result > 0)
            {
                int PaidTerms = 0;
                try
                {
                    // The number of instalments already paid is the first amount divided by the
                    // premium, truncated. For example, 2500 / 1000 gives 2, so rows 0 and 1 are
                    // written as paid. A zero premium or unparsable text leaves it at 0.
                    PaidTerms = (int)(Convert.ToDecimal(txtChqAmt.Text) / Convert.ToDecimal(txtPremAmt.Text));
                }
                catch { }

                // Creates policy-paying-term × instalments-per-year rows; 10 terms paid quarterly
                // gives 40 rows.
                for (int i = 0; i < Convert.ToInt32(txtTerms.Text) * InstalmentsPerYear; i++)
                {
                    string PaymentDt = "";
                    if (IssueDate.Value != null)
                    {
                        // Row i is due MonthsPerInstalment × i months after the issue date; for
                        // quarterly, row 3 falls 9 months later. Without an issue date, no payment
                        // date is written.
                        PaymentDt = Convert.ToDateTime(IssueDate.Value.ToString()).AddMonths(MonthsPerInstalment * i).ToShortDateString();
                    }

                    // Paid rows carry the first payment's mode, bank, cheque number and dates, and
                    // take the issue date as their payment date.
                    if (PaidTerms > i)
                    {
                        strFieldName = "trn_FinancialYear, trn_transNo, trn_PayMode, trn_PreminumAmt,trn_Bank, trn_ChequeNo, trn_ChequeDate,trn_instDate,trn_Status,trn_PaymentAmt,trn_payRecDate,CreateDate,CreateUser";
                        strFieldValue = "'" + trn_FinYear + "','" + trn_No + "','" + drpPayMode.SelectedValue + "','" + txtPremAmt.Text + "','" + SqlText(drpPayMode.SelectedValue == "1" ? txtAllbank_hidden.Text : drpAppBank.Value) + "','" + SqlText(txtChqNo.Text) + "','" + InstDt.Value + "',"
                                             + "'" + ReceiveDate.Value + "','" + drpPolicyStatus.SelectedValue + "','" + txtPremAmt.Text + "','" + ReceiveDate.Value
                                             + "','" + oDBEngine.GetDate().ToString() + "','" + Session["userid"].ToString() + "'";
                        if (IssueDate.Value != null)
                        {
                            strFieldName += ", trn_PaymentDate";
                            strFieldValue += ",'" + IssueDate.Value.ToString() + "'";
                        }

                        Result = oDBEngine.InsurtFieldValue("tbl_trans_InsDetail", strFieldName, strFieldValue);
                    }
                    else if (Convert.ToInt32(drpSubSeqPayMode.SelectedValue) == 3 || Convert.ToInt32(drpSubSeqPayMode.SelectedValue) == 4)
                    {
                        // Rows beyond the paid count record the subsequent payment mode and the
                        // scheduled due date. Modes 3 and 4 write exactly the same columns as the
                        // final branch.
                        strFieldName = "trn_FinancialYear, trn_transNo, trn_PayMode, trn_PreminumAmt,trn_Status,CreateDate,CreateUser";
                        strFieldValue = "'" + trn_FinYear + "','" + trn_No + "','" + drpSubSeqPayMode.SelectedValue + "','" + txtPremAmt.Text + "','" + drpPolicyStatus.SelectedValue
                                            + "','" + oDBEngine.GetDate().ToString() + "','" + Session["userid"].ToString() + "'";

                        if (PaymentDt != "")
                        {
                            strFieldName += ", trn_PaymentDate";
                            strFieldValue += ",'" + PaymentDt + "'";
                        }
                        Result = oDBEngine.InsurtFieldValue("tbl_trans_InsDetail", strFieldName, strFieldValue);
                    }
                    else
                    {
                        strFieldName = "trn_FinancialYear, trn_transNo, trn_PayMode, trn_PreminumAmt,trn_Status,CreateDate,CreateUser";
                        strFieldValue = "'" + trn_FinYear + "','" + trn_No + "','" + drpSubSeqPayMode.SelectedValue + "','" + txtPremAmt.Text + "','" + drpPolicyStatus.SelectedValue
                                            + "','" + oDBEngine.GetDate().ToString() + "','" + Session["userid"].ToString() + "'";

                        if (PaymentDt != "")
                        {
                            strFieldName += ", trn_PaymentDate";
                            strFieldValue += ",'" + PaymentDt + "'";
                        }

                        Result = oDBEngine.InsurtFieldValue("tbl_trans_InsDetail", strFieldName, strFieldValue);
                    }
                }
            }
            // After a save attempt, the page goes back to "new" mode whether or not the insert
            // succeeded.
            Session["KeyVal"] = "n";


        }
        else if (ParamCheck[0] == "SaveOld")
        {

            // Only status, status dates, delivery, application number, policy number and business
            // class are updated here; other edited fields are not written. Session["KeyVal"] ends
            // as "EditSave~Y" when the status changed and "EditSave~N" otherwise.
            int MonthsPerInstalment = 0, UpResult = 0;
            // Compares the submitted status with the one remembered by Edit; a differing value
            // takes the status-change path.
            if (Session["KeyVal_InternalID"].ToString() != drpPolicyStatus.SelectedValue)
            {
                // The stored issue date is read before the update. A status-4 save may write the
                // issue date in the same update, and the back-fill below still needs to know it
                // was empty before.
                string stIssueDate = oDBEngine.GetFieldValue("tbl_trans_InsMain", " trn_IssueDate ", " trn_TransNo='" + SqlText(ParamCheck[1]) + "'", 1)[0, 0];
                string Updatefield = " trn_status=" + drpPolicyStatus.SelectedValue;
                if (drpPolicyStatus.SelectedValue == "4")
                {
                    Updatefield += " ,trn_FreeLookupPeriod='" + SqlText(txtFreeLookupPeriod.Text.Trim()) + "'";
                    Updatefield += ", trn_IssueDate='" + IssueDate.Value + "'";
                }
                else if ((drpPolicyStatus.SelectedValue == "1" || drpPolicyStatus.SelectedValue == "2") && ReceiveDate.Value != null)
                {
                    Updatefield += " , trn_RecDate='" + ReceiveDate.Value.ToString() + "'";
                }
                else if (drpPolicyStatus.SelectedValue == "5")
                {
                    if (LapseDate.Value != null)
                    {
                        Updatefield += " ,trn_LapsedDate='" + LapseDate.Value.ToString() + "'";
                    }
                }
                else if (drpPolicyStatus.SelectedValue == "6" && LoginDate.Value != null)
                {
                    Updatefield += " ,trn_Logindate ='" + LoginDate.Value.ToString() + "'";
                }
                // The new status is copied to detail rows using this assignment; wField decides
                // which rows receive it.
                string DateField = "trn_status=" + drpPolicyStatus.SelectedValue;
                string wField = " trn_transNo='" + SqlText(ParamCheck[1]) + "'";
                // Modification stamps and the instalment spacing are set only when an issue date
                // is being supplied for the first time, which is also the only case that
                // back-fills payment dates.
                if (stIssueDate == "" && IssueDate.Value != null)
                {
                    Updatefield += ",LastModifyDate=getdate(),LastModifyUser=" + System.Web.HttpContext.Current.Session["userid"].ToString();
                    switch (int.Parse(drpTranMode.SelectedValue.Trim()))
                    {
                        case 0:
                            MonthsPerInstalment = 1;
                            break;
                        case 1:
                            MonthsPerInstalment = 3;
                            break;
                        case 2:
                            MonthsPerInstalment = 6;
                            break;
                        case 3:
                            MonthsPerInstalment = 12;
                            break;
                        case 4:
                            MonthsPerInstalment = 1;
                            break;

                    }
                }
                Updatefield += " ,trn_DeliveryMode='" + cmbDeliverMode.SelectedItem.Value + "' ";
                if (txtDeliveryBy_hidden.Text != "" && txtDeliveryBy_hidden.Text != "No Record Found")
                {
                    Updatefield += " ,trn_DeliveredBy='" + SqlText(txtDeliveryBy_hidden.Text) + "' ";
                }
                else
                {
                    Updatefield += " ,trn_DeliveredBy=NULL ";
                }
                if (DeliveryDate.Value != null)
                {
                    Updatefield += " ,trn_DeliveryDate='" + DeliveryDate.Value + "' ";
                }
                else
                {
                    Updatefield += " ,trn_DeliveryDate=NULL ";
                }
                Updatefield += " ,trn_DeliveryReference='" + SqlText(txtDeliveryreference.Text) + "' ";
                Updatefield += " ,trn_AppNo='" + SqlText(txtAppNo.Text) + "' ";
                Updatefield += " ,trn_PolicyNo='" + SqlText(txtPolicyNo.Text) + "' ";
                Updatefield += " ,trn_BusinessClass='" + cmbbusinessClass.SelectedValue +"'";
                int result = oDBEngine.SetFieldValue(" tbl_trans_InsMain ", Updatefield, " trn_TransNo='" + SqlText(ParamCheck[1]) + "'");
                // Status 1 (Cancelled) or 5 (Lapsed) updates only detail rows with no payment
                // amount, so paid instalments keep their old status; every other status updates
                // all rows of the transaction.
                if (drpPolicyStatus.SelectedValue == "2" || drpPolicyStatus.SelectedValue == "3")
                {
                    wField = " trn_transNo='" + SqlText(ParamCheck[1]) + "'";
                }
                else if (drpPolicyStatus.SelectedValue == "1" || drpPolicyStatus.SelectedValue == "5")
                {
                    wField = " trn_PaymentAmt is null and trn_transNo='" + SqlText(ParamCheck[1]) + "'";
                }
                // Detail rows change only when the main row update reported at least one affected
                // row.
                if (result > 0)
                {
                    UpResult = oDBEngine.SetFieldValue(" tbl_trans_InsDetail ", DateField, wField);
                    if (stIssueDate == "" && IssueDate.Value != null)
                    {
                        // Reads three columns per detail row. The code treats "n" in the first
                        // cell as no rows, and Length / 3 as the row count.
                        string[,] ayData = oDBEngine.GetFieldValue(" tbl_trans_InsDetail ", " trn_Id,trn_PaymentDate,trn_PaymentAmt ", "trn_transNo='" + SqlText(ParamCheck[1]) + "'", 3);
                        if (ayData[0, 0] != "n")
                        {
                            // Only rows without a payment date are filled: paid rows get the issue
                            // date, and unpaid row i gets issue date plus MonthsPerInstalment × i
                            // months. The index i counts the returned rows in the order the read
                            // gives them.
                            for (int i = 0; i < ayData.Length / 3; i++)
                            {
                                if (ayData[i, 1] == "")
                                {
                                    if (ayData[i, 2] != "")
                                    {
                                        oDBEngine.SetFieldValue(" tbl_trans_InsDetail ", " trn_PaymentDate='" + IssueDate.Value.ToString() + "'", " trn_Id=" + ayData[i, 0]);
                                    }
                                    else
                                    {
                                        oDBEngine.SetFieldValue(" tbl_trans_InsDetail ", " trn_PaymentDate='" + Convert.ToDateTime(IssueDate.Value.ToString()).AddMonths(MonthsPerInstalment * i).ToShortDateString() + "'", " trn_Id=" + ayData[i, 0]);
                                    }
                                }                                
                            }
                        }                        
                    }
                }
                Session["KeyVal"] = "EditSave~Y";
            }
            else
            {
                // Status unchanged: the issue date is written only if the stored one is empty, and
                // then missing payment dates are back-filled the same way as above.
                string stIssueDate = oDBEngine.GetFieldValue("tbl_trans_InsMain", " trn_IssueDate ", " trn_TransNo='" + SqlText(ParamCheck[1]) + "'", 1)[0, 0];
                if (stIssueDate == "" && IssueDate.Value != null)
                {
                    UpResult = oDBEngine.SetFieldValue(" tbl_trans_InsMain ", " trn_IssueDate='" + IssueDate.Value.ToString() + "'", " trn_TransNo='" + SqlText(ParamCheck[1]) + "'");
                    if (UpResult > 0)
                    {
                        switch (int.Parse(drpTranMode.SelectedValue.Trim()))
                        {
                            case 0:
                                MonthsPerInstalment = 1;
                                break;
                            case 1:
                                MonthsPerInstalment = 3;
                                break;
                            case 2:
                                MonthsPerInstalment = 6;
                                break;
                            case 3:
                                MonthsPerInstalment = 12;
                                break;
                            case 4:
                                MonthsPerInstalment = 1;
                                break;

                        }
                        string[,] ayData = oDBEngine.GetFieldValue(" tbl_trans_InsDetail ", " trn_Id,trn_PaymentDate,trn_PaymentAmt ", "trn_transNo='" + SqlText(ParamCheck[1]) + "'", 3);
                        if (ayData[0, 0] != "n")
                        {

                            for (int i = 0; i < ayData.Length / 3; i++)
                            {

                                if (ayData[i, 1] == "")
                                {
                                    if (ayData[i, 2] != "")
                                    {
                                        oDBEngine.SetFieldValue(" tbl_trans_InsDetail ", " trn_PaymentDate='" + (Convert.ToDateTime(IssueDate.Value.ToString()).ToShortDateString()) + "'", " trn_Id=" + ayData[i, 0]);
                                    }
                                    else
                                    {
                                        oDBEngine.SetFieldValue(" tbl_trans_InsDetail ", " trn_PaymentDate='" + Convert.ToDateTime(IssueDate.Value.ToString()).AddMonths(MonthsPerInstalment * i).ToShortDateString() + "'", " trn_Id=" + ayData[i, 0]);
                                    }
                                }
                            }
                        }
                    }
                }
                // Delivery, application number, policy number and business class are always
                // rewritten. Delivered-by and delivery date become NULL when their inputs are
                // empty.
                string Updatefield = " trn_DeliveryMode='" + cmbDeliverMode.SelectedItem.Value + "' ";
                Updatefield += txtDeliveryBy_hidden.Text != "" && txtDeliveryBy_hidden.Text != "No Record Found" ? " ,trn_DeliveredBy='" + SqlText(txtDeliveryBy_hidden.Text) + "' " : " ,trn_DeliveredBy=NULL ";
                Updatefield += DeliveryDate.Value != null ? " ,trn_DeliveryDate='" + DeliveryDate.Value + "' " : " ,trn_DeliveryDate=NULL ";
                Updatefield += " ,trn_DeliveryReference='" + SqlText(txtDeliveryreference.Text) + "' ";
                Updatefield += " ,trn_AppNo='" + SqlText(txtAppNo.Text) + "' ";
                Updatefield += " ,trn_PolicyNo='" + SqlText(txtPolicyNo.Text) + "' ";
                Updatefield += " ,trn_BusinessClass='" + cmbbusinessClass.SelectedValue + "'";
                oDBEngine.SetFieldValue(" tbl_trans_InsMain ", Updatefield, " trn_TransNo='" + SqlText(ParamCheck[1]) + "'");
                Session["KeyVal"] = "EditSave~N";
            }
        }

   }
    /// <summary>
    /// Resets every input for a new entry. Drop-down lists go back to their first item, combos that
    /// are bound per contact or product are emptied, and tax starts at "0" so the net amount can be
    /// computed.
    /// </summary>
    private void clearField()
    {
        drpBranch.SelectedIndex = 0;
        txtApplicant.Text = "";
        txtApplicant_hidden.Text = "";
        txtTeleCaller.Text = "";
        txtTeleCaller_hidden.Text = "";
        // Date editors first get a fixed literal; the transaction, receive and instrument dates
        // are then overwritten by the financial-year logic below.
        TranDate.Value = "01-01-0100";
        txtAppNo.Text = "";
        txtPolicyNo.Text = "";
        txtScheme.Text = "";
        txtScheme_hidden.Text = "";
        drpPayMode.SelectedIndex = 0;
        drpTranMode.SelectedIndex = 0;
        ReceiveDate.Value = "01-01-0100";
        txtSumAssured.Text = "";
        txtPremAmt.Text = "";
        IssueDate.Value = "01-01-0100";
        txtTerms.Text = "";
        txtPolicyTerm.Text = "";
        txtFOS.Text = "";
        txtFOS_hidden.Text = "";
        drpAppBank.Items.Clear();
        drpAppBank.Text = "";
        txtChqAmt.Text = "";
        txtReferal.Text = "";
        txtReferal_hidden.Text = "";
        txtSubBroaker.Text = "";
        txtSubBroaker_hidden.Text = "";
        txtChqNo.Text = "";
        cmbSubSequentBank.Items.Clear();
        cmbSubSequentBank.Text = "";
        InstDt.Value = "01-01-0100";
        drpSubSeqPayMode.SelectedIndex = 0;
        txtCreditCardNo.Text = "";
        CreditExpiry.Value = "01-01-0100";
        drpPolicyStatus.SelectedIndex = 0;
        LapseDate.Value = "01-01-0100";
        txtLapsedReason.Text = "";
        txtNotes.Text = "";
        txtProposer.Text = "";
        txtNominee.Text = "";
        txtTaxAmt.Text = "0";
        txtNetAmount.Text = "";
        string finyear = "";
        // Builds the current financial year from the database date. A month after March in year Y
        // gives "Y-(Y+1)", and January to March gives "(Y-1)-Y".
        if (Convert.ToInt32(oDBEngine.GetDate().Month) > 3)
        {
            finyear = Convert.ToInt32(oDBEngine.GetDate().Year) + "-" + (Convert.ToInt32(oDBEngine.GetDate().Year) + 1);
        }
        else
        {
            finyear = (Convert.ToInt32(oDBEngine.GetDate().Year) - 1) + "-" + Convert.ToInt32(oDBEngine.GetDate().Year);
        }
        // When the session works in the current financial year, the dates default to today;
        // otherwise they default to 31 March of the session year's second part, which is the last
        // day its range allows.
        if (finyear == Session["LastFinYear"].ToString().Trim())
        {
            TranDate.Value = oDBEngine.GetDate();
            ReceiveDate.Value = oDBEngine.GetDate();
            InstDt.Value = oDBEngine.GetDate();
        }
        else
        {
            TranDate.Value = Convert.ToDateTime("3/31/" + Session["LastFinYear"].ToString().Split('-')[1]);
            ReceiveDate.Value = Convert.ToDateTime("3/31/" + Session["LastFinYear"].ToString().Split('-')[1]);
            InstDt.Value = Convert.ToDateTime("3/31/" + Session["LastFinYear"].ToString().Split('-')[1]);
        }
        cmbDeliverMode.SelectedIndex = 0;
        txtDeliveryBy.Text = "";
        txtDeliveryBy_hidden.Text = "";
        DeliveryDate.Value = "01-01-0100";
        txtDeliveryreference.Text = "";
        txtInsurerCompany.Text = "";
        cmbBrokingCode.Items.Clear();
        cmbBrokingCode.Text = "";
        txtAllbank.Text = "";
        txtAllbank_hidden.Text = "";
        txtSubAllbank.Text = "";
        txtSubAllbank_hidden.Text = "";
    }    
    /// <summary>
    /// Rebinds the first-payment bank list for the contact id sent by the client. This changes the
    /// dsgrdClientbank parameter that cmbSubSequentBank also reads.
    /// </summary>
    protected void drpAppBank_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string ContactId = e.Parameter.ToString();
        dsgrdClientbank.SelectParameters[0].DefaultValue = ContactId;
        drpAppBank.Items.Clear();
        drpAppBank.DataBind();
    }
    /// <summary>
    /// Rebinds the broking codes for the product id sent by the client.
    /// </summary>
    protected void cmbBrokingCode_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string ProductId = e.Parameter.ToString();
        BrokingCode.SelectParameters[0].DefaultValue = ProductId;
        cmbBrokingCode.Items.Clear();
        cmbBrokingCode.DataBind();
    }
    /// <summary>
    /// Rebinds the subsequent-payment bank list for the given contact id through the same data
    /// source as drpAppBank.
    /// </summary>
    protected void cmbSubSequentBank_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string ContactId = e.Parameter.ToString();
        dsgrdClientbank.SelectParameters[0].DefaultValue = ContactId;       
        cmbSubSequentBank.Items.Clear();
        cmbSubSequentBank.DataBind();
    }
    /// <summary>
    /// Sends the current Session["KeyVal"] to the client as cpLast after each panel callback; it
    /// throws if that session entry is missing.
    /// </summary>
    protected void ASPxCallbackPanel1_CustomJSProperties(object sender, DevExpress.Web.ASPxClasses.CustomJSPropertiesEventArgs e)
    {
        e.Properties["cpLast"] = Session["KeyVal"].ToString();
    }
    /// <summary>
    /// Sends a constant cpBank value to the client with each callback response of this combo.
    /// </summary>
    protected void cmbSubSequentBank_CustomJSProperties(object sender, DevExpress.Web.ASPxClasses.CustomJSPropertiesEventArgs e)
    {
        e.Properties["cpBank"] = 'a';
    }
    protected void drpAppBank_CustomJSProperties(object sender, DevExpress.Web.ASPxClasses.CustomJSPropertiesEventArgs e)
    {
        e.Properties["cpBank"] = 'a';
    }
    /// <summary>
    /// Shows insured and premium amounts through the converter's signed formatting; the cell value
    /// must parse as a decimal.
    /// </summary>
    protected void grdInsurance_HtmlDataCellPrepared(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewTableDataCellEventArgs e)
    {
        if (e.DataColumn.FieldName == "InsuredAmt")
        {
            e.Cell.Text = objConverter.getFormattedvaluewithoriginalsign(decimal.Parse(e.CellValue.ToString()));
        }
        if (e.DataColumn.FieldName == "PremiumAmt")
        {
            e.Cell.Text = objConverter.getFormattedvaluewithoriginalsign(decimal.Parse(e.CellValue.ToString()));
        }

    }
    /// <summary>
    /// Rebinds the branches for the given contact id and selects the first one, so a branch is
    /// chosen as soon as the applicant changes.
    /// </summary>
    protected void drpBranch_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string ContactId = e.Parameter.ToString();
        Branch.SelectParameters[0].DefaultValue = ContactId;
        drpBranch.Items.Clear();
        drpBranch.DataBind();
        drpBranch.SelectedIndex = 0;
    }
    /// <summary>
    /// Doubles every single quote so the value can sit inside a quoted SQL literal; for example,
    /// a'b becomes a''b. A null value becomes an empty string.
    /// </summary>
    private static string SqlText(object value)
    {
        return value == null ? "" : value.ToString().Replace("'", "''");
    }
}
