/*
 * Loads one exchange-fee configuration row into the form and saves the form back to the database.
 * On the first request, an id containing "ADD" prepares a blank entry; any other id reads the
 * stored row and fills the DevExpress and WebForms controls, using lookup helpers to show each
 * stored ID or code as "Name[Code]" with the raw value kept in a hidden control. Session["KeyVal"]
 * carries the mode from load to save: 0 means Button1_Click runs a duplicate check and then
 * ExchangeFee_Insert, and any other value is the row ID passed to ExchangeFee_Update. The rate
 * type decides whether per-unit or per-trade limits are sent, and the other group is sent as zero.
 * A client callback channel and startup scripts link the page to client functions such as
 * CallServer, OnTaxChangedFromPage and winclose.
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

public partial class management_ExchangeTax : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
{
    /// <summary>
    /// Holds the DateFrom values of existing rows that share the new entry's key fields.
    /// Button1_Click replaces it with a fresh table just before the duplicate check fills it.
    /// </summary>
    DataTable DT = new DataTable();
    /// <summary>
    /// Built from the DBConnectionDefault app setting. Its GetFieldValue calls return a string grid
    /// indexed [row, column], and the callers in this page read only row 0.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Used here only to supply the edit format string for both date pickers.
    /// </summary>
    Converter objConverter = new Converter();
    /// <summary>
    /// Row ID parsed from the query string in ShowForm. It stays 0 in ADD mode, because only the
    /// edit branch assigns it.
    /// </summary>
    int ID;
    /// <summary>
    /// Reply text built by RaiseCallbackEvent; ASP.NET then reads it through GetCallbackResult
    /// within the same callback request.
    /// </summary>
    string data;
    string ar2;
    string ar1;
    string e1;
    string[,] r1;
    /// <summary>
    /// These are static, so the quoted ID list last stored by RaiseCallbackEvent is shared by every
    /// request to this page class in the application domain, not kept per user or session.
    /// </summary>
    static string Clients;
    static string Script;
    /// <summary>
    /// Audit values set in Button1_Click just before a stored procedure call. createdate and
    /// modifydate hold oDBEngine.GetDate() converted to text, and lastmodifyuser stays empty on
    /// insert.
    /// </summary>
    private string createdate;
    private string createuser;
    private string lastmodifyuser;
    private string modifydate;
    private string group;
    private string segment;
    private decimal edurate = 0;
    private decimal highedurate = 0;
    private decimal taxrate = 0;
    private decimal swachhbharat = 0;
    private decimal kisanbharat = 0;
    /// <summary>
    /// Needs Session["userlastsegment"] on every request; if it is missing, the ToString calls
    /// below throw before the page renders.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Defaults are applied only on the first request, so on postbacks the values the user
        // entered survive through view state.
        if (!IsPostBack)
        {
            // Runs the client-side Page_Load function once the browser has rendered the form.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Js", "<script language='JavaScript'>Page_Load();</script>");
            ddlRateType.SelectedIndex = 0;
            dtFrom.EditFormatString = objConverter.GetDateFormat("Date");
            dtTo.EditFormatString = objConverter.GetDateFormat("Date");
            // Both dates default to today. ShowForm runs after this, so in edit mode it overwrites
            // dtFrom with the stored DateFrom, or clears it when that value is empty.
            dtFrom.Value = DateTime.Today;
            dtTo.Value = DateTime.Today;
            // Fills the controls for either ADD or edit mode and sets Session["KeyVal"], which
            // Button1_Click depends on to choose between insert and update.
            ShowForm();
            txtGroup.Focus();
            // Each keystroke in the group box calls the client CallAjax function with the
            // 'GroupHrchyCH' key, which suggests group names from the browser.
            txtGroup.Attributes.Add("onkeyup", "CallAjax(this,'GroupHrchyCH',event)");
            e1 = (Session["userlastsegment"].ToString());
            // Segment "3" turns off both the group box and its label; any other segment value
            // turns them on.
            if (Session["userlastsegment"].ToString() == "3")
            {
                txtGroup.Enabled = false;
                lbl6.Enabled = false;
            }
            else
            {
                txtGroup.Enabled = true;
                lbl6.Enabled = true;
            }
        }
        // Registered on every request, not just the first, so the client CallServer function still
        // exists after postbacks. The string from GetCallbackResult is passed to the client
        // ReceiveServerData function.
        string cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", "context");
        String callbackScript = "function CallServer(arg, context)" + "{ " + cbReference + ";}";
        Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CallServer", callbackScript, true);
        // Copies the session segment into a hidden field on every request so client script can
        // read it.
        hdType.Value = Session["userlastsegment"].ToString();
        // The click runs textValidation first. If that function returns false, the browser cancels
        // the postback and Button1_Click never runs.
        Button1.Attributes.Add("Onclick", "Javascript:return textValidation();");
    }
    /// <summary>
    /// Chooses the form mode from the "id" query value and fills the controls to match. It requires
    /// "id" in the query string, because calling ToString on a missing value throws.
    /// </summary>
    private void ShowForm()
    {
        string fxid = Request.QueryString["id"].ToString();

        string[,] NameSegment;
        // The match is case-sensitive and looks for "ADD" anywhere in the value, so "ADD" selects
        // new mode and "add" falls through to int.Parse and throws.
        if (Request.QueryString["id"].Contains("ADD"))
        {
            // In ADD mode the company comes from Session["LastCompany"]. Both combos are then
            // locked in the browser so the new row stays tied to the session's company and
            // segment.
            ddlcmpname.Value = Session["LastCompany"].ToString();
            // Looks up the display name for the session's segment ID. SqlText doubles any single
            // quote so the value stays inside the quoted literal.
            NameSegment = oDBEngine.GetFieldValue("tbl_master_segment", "seg_name", " seg_id='" + SqlText(HttpContext.Current.Session["userlastsegment"].ToString()) + "'", 1);
            // The code treats "n" in the first cell as "no name found" and leaves the segment
            // combo as it was.
            if (NameSegment[0, 0] != "n")
            {
                ddlsegment.Text = NameSegment[0, 0];
            }
            ddlcmpname.ClientEnabled = false;
            ddlsegment.ClientEnabled = false;
            ddlcmpname.SelectedIndex.Equals(0);
            // KeyVal 0 tells Button1_Click to take the duplicate-check and insert path.
            HttpContext.Current.Session["KeyVal"] = 0;
        }
        else
        {
            // In edit mode the start date cannot be changed.
            dtFrom.Enabled = false;
            if (Request.QueryString["id"] != null)
            {
                // For an id of "15", ID becomes 15 and Session["KeyVal"] becomes 15, so the next
                // save updates row 15. A non-numeric id such as "15a" makes int.Parse throw a
                // FormatException.
                ID = int.Parse(Request.QueryString["id"]);
                HttpContext.Current.Session["KeyVal"] = ID;
            }
            string[,] dtDetails;
            if (ID != 0)
            {
                // The 24 columns land in dtDetails[0, n] in this order: 0 company, 1 segment, 2
                // group code, 3 narration, 4 main account, 5 sub account, 6 product type, 7
                // product ID, 8 exchange ID, 9 trade type, 10 transaction type, 11 rate, 12 rate
                // type, 13 calculate-on, 14 decimals, 15 round-off, 16 min per unit, 17 max per
                // unit, 18 currency, 19 tax-applicable flag, 20 DateFrom, 21 DateTo, 22 min per
                // trade, 23 max per trade.
                dtDetails = oDBEngine.GetFieldValue(" Config_ExchangeFee ", " [ExchangeFee_CompanyID],[ExchangeFee_SegmentID],[ExchangeFee_GroupCode],[ExchangeFee_BillNarration],[ExchangeFee_MainAccount],[ExchangeFee_SubAccount],[ExchangeFee_ProductType],[ExchangeFee_ProductID],[ExchangeFee_ExchangeID],[ExchangeFee_TradeType],[ExchangeFee_TranType],[ExchangeFee_Rate],[ExchangeFee_RateType] ,[ExchangeFee_CalculateOn] ,[ExchangeFee_Decimals],[ExchangeFee_RoundOff],[ExchangeFee_MinPerUnit],[ExchangeFee_MaxPerUnit],[ExchangeFee_ChargeCurrency],[ExchangeFee_STApplicable],[ExchangeFee_DateFrom] ,[ExchangeFee_DateTo],[ExchangeFee_MinPerTrade],[ExchangeFee_MaxPerTrade]", " ExchangeFee_ID=" + ID, 24);
            }
            else
            {
                dtDetails = oDBEngine.GetFieldValue(" Config_ServTax ", " ServTax_CompanyID, ServTax_ExchangeSegmentID,ServTax_DateFrom,ServTax_Rate,ServTax_EduCess, ServTax_HgrEduCess, ServTax_ChargeTo, ServTax_GnAcCodeRealised, ServTax_SbAcCodeRealised, ServTax_GnAcCodeUnRealised, ServTax_SbAcCodeUnRealised,ServTax_ChargeGroupID,ServTax_SBC,ServTax_KKC ", " ExchangeFee_ID=" + ID, 21);
            }

            ddlsegment.ClientEnabled = false;
            ddlcmpname.Value = dtDetails[0, 0];
            // The segment ID is trimmed before being set, so stored padding does not stop the
            // combo from matching an item value.
            ddlsegment.Value = dtDetails[0, 1].Trim();
            ddlcmpname.ClientEnabled = false;
            
            // An empty or all-space group code leaves the group box blank and does not run the
            // charge-group lookup.
            if (dtDetails[0, 2].ToString().Trim() == "")
            {
                txtGroup.Text = "";
            }
            else
            {
                // Builds the display text in SQL as name plus the code in brackets, limited to
                // charge groups of type '2'. Name "Retail" with code "G01" gives "Retail[G01]",
                // while the hidden box gets the raw "G01" that the save reads back.
                r1 = oDBEngine.GetFieldValue("Master_ChargeGroup", "(isnull(ChargeGroup_Name,''))+'[' + ChargeGroup_Code+']'as d", "ChargeGroup_Type='2'and ChargeGroup_Code='" + SqlText(dtDetails[0, 2]) + "'", 1);
                txtGroup.Text = r1[0, 0];
                txtGroup_hidden.Text = dtDetails[0, 2];
            }
            TxtNarration.Text = dtDetails[0, 3];
            // A stored main-account code is resolved through GetMainAccount into "Name[Code]" plus
            // the hidden code. An empty code clears both boxes so no old value is saved again.
            if (Convert.ToString(dtDetails[0, 4]).Trim() != "")
            {
                GetMainAccount(dtDetails[0, 4].ToString().Trim());
            }
            else
            {
                TxtMainAccount.Text = "";
                TxtMainAccount_hidden.Text = "";
            }
            if (Convert.ToString(dtDetails[0, 5]).Trim() != "")
            {
                GetSubAccount(dtDetails[0, 5].ToString().Trim());
            }
            else
            {
                TxtSubAccount.Text = "";
                TxtSubAccount_hidden.Text = "";
            }
            // Setting SelectedValue throws if the stored product type matches no list item.
            ddlProductType.SelectedValue = dtDetails[0, 6];
            // Product ID "0" means the fee covers all scrips. Any other value marks a specific
            // scrip and loads its name through GetProduct.
            if (Convert.ToString(dtDetails[0, 7]) != "0")
            {
                radScripSelected.Checked = true;
                GetProduct(dtDetails[0, 7].ToString().Trim());
                // Both branches register under the key "JScript21", so only one Scrip call reaches
                // the browser: 'b' for a specific scrip, 'a' for all.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript21", "<script>Scrip('b');</script>");
            }
            else
            {
                radScripAll.Checked = true;
                TxtProduct_hidden.Text = "";
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript21", "<script>Scrip('a');</script>");
            }
            // Exchange ID "0" is the stored "none" value and clears the exchange boxes; the save
            // later rejects an empty exchange.
            if (Convert.ToString(dtDetails[0, 8]).Trim() != "0")
            {
                GetExchange(Convert.ToString(dtDetails[0, 8]).Trim());
            }
            else
            {
                TxtExchange.Text = "";
                TxtExchange_hidden.Text = "";
            }
            DdlTradeType.SelectedValue = dtDetails[0, 9];
            ddlTransactionType.SelectedValue = dtDetails[0, 10];
            TxtFeeRate.Text = dtDetails[0, 11];
            ddlRateType.Value = dtDetails[0, 12].ToString();
            // Rate type "2" keeps its calculate-on value in ddlcalculatedOn1, and any other type
            // uses ddlcalculatedOn. Button1_Click reads the same two combos the same way. The
            // client OnTaxChangedFromPage call receives the matching type.
            if (dtDetails[0, 12].ToString() == "2")
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript2199", "<script>OnTaxChangedFromPage('2');</script>");
                ddlcalculatedOn1.SelectedValue = dtDetails[0, 13].ToString();
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript21999", "<script>OnTaxChangedFromPage('1');</script>");
                ddlcalculatedOn.SelectedValue = dtDetails[0, 13].ToString();

            }
            // Decimals, round-off and the per-unit limits are loaded whatever the rate type; on
            // save they are sent only when the rate type is not "1".
            DdlDecimalPoint.SelectedValue = dtDetails[0, 14].ToString();
            DdlroundPattern.SelectedValue = dtDetails[0, 15].ToString();
            TxtMinAmount.Text = dtDetails[0, 16].ToString();
            TxtMaxAmount.Text = dtDetails[0, 17].ToString();
            // Currency ID "0" clears the currency boxes, which Button1_Click then reports as
            // "Please Select Currency."
            if (Convert.ToString(dtDetails[0, 18]).Trim() != "0")
            {
                GetCurrency(dtDetails[0, 18].ToString().Trim());
            }
            else
            {
                TxtCurrency.Text = "";
                TxtCurrency_hidden.Text = "";
            }
            ddlTaxApplicable.SelectedValue = dtDetails[0, 19].ToString();
            // An empty DateFrom leaves the picker empty. Otherwise the text is parsed with
            // Convert.ToDateTime under the server's current culture.
            if (dtDetails[0, 20] != "")
            {
                dtFrom.Value = Convert.ToDateTime(dtDetails[0, 20]);
            }
            else
            {
                dtFrom.Value = null;
            }
            // The per-trade limits are read from columns 22 and 23 only in the ID != 0 branch.
            if (ID != 0)
            {
                TxtMinTradeAmount.Text = dtDetails[0, 22].ToString();
                TxtMaxTradeAmount.Text = dtDetails[0, 23].ToString();
            }

        }
    }


    /// <summary>
    /// Saves the form. Exchange and currency are checked first, then Session["KeyVal"] chooses
    /// between updating that row and inserting a new one after a duplicate check. Either path ends
    /// with the client winclose script on success, or an alert when an exception occurs.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        // The check looks at the visible text, not the hidden ID, so the alert fires only when the
        // box is completely empty.
        if (TxtExchange.Text.Length == 0)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Please Select Exchange.');", true);
            // The postback re-renders the page, so OnTaxChangedFromPage is registered again with
            // the selected rate type, just as ShowForm does on first load.
            if (ddlRateType.SelectedItem.Value == "1")
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript21999", "<script>OnTaxChangedFromPage('1');</script>");
            }
            else if (ddlRateType.SelectedItem.Value == "2")
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript2199", "<script>OnTaxChangedFromPage('2');</script>");
            }

            // Returns before any database work; nothing is saved.
            TxtExchange.Focus(); return;
        }

        if (TxtCurrency.Text.Length == 0)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Please Select Currency.');", true);
            if (ddlRateType.SelectedItem.Value == "1")
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript21999", "<script>OnTaxChangedFromPage('1');</script>");
            }
            else if (ddlRateType.SelectedItem.Value == "2")
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript2199", "<script>OnTaxChangedFromPage('2');</script>");
            }


            TxtCurrency.Focus(); return;
        }

        // Session["userid"] must be an integer string. This conversion sits outside both try
        // blocks, so bad data throws here instead of showing the "Not Saved" alert.
        int Id = Convert.ToInt32(HttpContext.Current.Session["userid"].ToString());

        createuser = HttpContext.Current.Session["userid"].ToString();
        // Any non-zero KeyVal marks an update and sets the modifying user; on insert the user
        // stays empty and later becomes "0".
        if (int.Parse(HttpContext.Current.Session["KeyVal"].ToString()) != 0)
        {
            lastmodifyuser = HttpContext.Current.Session["userid"].ToString();
        }
        else
        {
            lastmodifyuser = "";
        }
        if (int.Parse(HttpContext.Current.Session["KeyVal"].ToString()) != 0)
        {
            // The modify date is the database server's time as text, not the web server's clock.
            modifydate = oDBEngine.GetDate().ToString();
        }
        else
        {
            modifydate = "";
        }
        if (int.Parse(HttpContext.Current.Session["KeyVal"].ToString()) != 0)
        {
            // Any exception inside, such as a FormatException from Convert.ToDecimal on a fee text
            // like "1,2x", is caught and shown as a "Not Saved" alert. In that case winclose is
            // never registered and the window stays open.
            try
            {
                string chkUpdate = "";

                ddlsegment.Enabled = true;
                string connectionStringDefault = System.Configuration.ConfigurationSettings.AppSettings["DBConnectionDefault"];
                // The using blocks dispose the command and the connection even when
                // ExecuteNonQuery throws.
                using (SqlConnection myConnection = new SqlConnection(connectionStringDefault))
                {
                    myConnection.Open();

                    using (SqlCommand myCommand = new SqlCommand("ExchangeFee_Update", myConnection))
                    {
                        myCommand.CommandType = CommandType.StoredProcedure;
                        
                        // Every parameter below falls back to "" or "0" when its control is empty
                        // or has no selection, so the procedure always receives its full parameter
                        // set.
                        if (ddlcmpname.SelectedItem != null)
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_CompanyID", ddlcmpname.SelectedItem.Value);
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_CompanyID", "");
                        }
                        
                        if (ddlsegment.Items.Count != 0)
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_SegmentID", ddlsegment.SelectedItem.Value);
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_SegmentID", "");
                        }
                        
                        if (txtGroup_hidden.Text != "")
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_GroupCode", txtGroup_hidden.Text.ToString());
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_GroupCode", "");
                        }
                        
                        if (TxtNarration.Text.Trim() != "")
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_BillNarration", TxtNarration.Text.Trim().ToString());
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_BillNarration", "");
                        }
                        
                        if (TxtMainAccount_hidden.Text.Trim() != "")
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_MainAccount", TxtMainAccount_hidden.Text.Trim().ToString());
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_MainAccount", "");
                        }

                        if (TxtSubAccount_hidden.Text.Trim() != "")
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_SubAccount", TxtSubAccount_hidden.Text.Trim().ToString());
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_SubAccount", "");
                        }
                        
                        if (ddlProductType.SelectedItem != null)
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_ProductType", ddlProductType.SelectedItem.Value);
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_ProductType", "");
                        }

                        // The product ID follows the same rule as the insert path and its
                        // duplicate check: "All" or an empty hidden product both send "0".
                        if (radScripAll.Checked)
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_ProductID", "0");
                        }
                        else if (Convert.ToString(TxtProduct_hidden.Text).Trim() != "")
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_ProductID", TxtProduct_hidden.Text);
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_ProductID", "0");
                        }
                        
                        if (TxtExchange_hidden.Text.Trim() != "")
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_ExchangeID", TxtExchange_hidden.Text.Trim());
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_ExchangeID", "0");
                        }
                        
                        if (DdlTradeType.SelectedItem != null)
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_TradeType", DdlTradeType.SelectedItem.Value);
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_TradeType", "0");  
                        }

                        if (ddlTransactionType.SelectedItem != null)
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_TranType", ddlTransactionType.SelectedItem.Value);
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_TranType", "0");
                        }

                        // The fee rate is parsed with the server's current culture; "1.25" becomes
                        // 1.25m where the decimal separator is a period.
                        if (TxtFeeRate.Text != "")
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_Rate", Convert.ToDecimal(TxtFeeRate.Text.ToString()));
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_Rate", Convert.ToDecimal("0"));
                        }

                        if (ddlRateType.SelectedItem != null)
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_RateType", ddlRateType.SelectedItem.Value);
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_RateType", "0");
                        }
                        
                        // Rate type "1" sends the calculate-on value from ddlcalculatedOn plus the
                        // min and max per-trade amounts, with decimals, round-off and per-unit
                        // limits forced to 0. Any other type sends ddlcalculatedOn1, the decimals,
                        // round-off and per-unit limits, and zero per-trade limits. For example,
                        // type "2" with TxtMinAmount "0.50" sends MinPerUnit 0.50 and MinPerTrade
                        // 0.
                        if (ddlRateType.SelectedItem.Value == "1")
                        {
                            if (ddlcalculatedOn.SelectedItem != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_CalculateOn", ddlcalculatedOn.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_CalculateOn", "0");
                            }

                            myCommand.Parameters.AddWithValue("@ExchangeFee_Decimals", Convert.ToInt32("0"));
                            myCommand.Parameters.AddWithValue("@ExchangeFee_RoundOff", Convert.ToInt32("0"));
                            myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerUnit", Convert.ToDecimal("0"));
                            myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerUnit", Convert.ToDecimal("0"));

                            if (TxtMinTradeAmount.Text.Trim() != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerTrade", Convert.ToDecimal(TxtMinTradeAmount.Text.Trim().ToString()));
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerTrade", Convert.ToDecimal("0"));
                            }

                            if (TxtMaxTradeAmount.Text.Trim() != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerTrade", Convert.ToDecimal(TxtMaxTradeAmount.Text.Trim().ToString()));
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerTrade", Convert.ToDecimal("0"));
                            }
                        }
                        else
                        {
                            if (ddlcalculatedOn1.SelectedItem != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_CalculateOn", ddlcalculatedOn1.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_CalculateOn", "0");
                            }

                            if (DdlDecimalPoint.SelectedItem != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_Decimals", DdlDecimalPoint.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_Decimals", "0");
                            }
                            
                            if (DdlroundPattern.SelectedItem != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_RoundOff", DdlroundPattern.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_RoundOff", "0");
                            }

                            if (TxtMinAmount.Text.Trim() != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerUnit", Convert.ToDecimal(TxtMinAmount.Text.Trim().ToString()));
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerUnit", Convert.ToDecimal("0"));
                            }

                            if (TxtMaxAmount.Text.Trim() != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerUnit", Convert.ToDecimal(TxtMaxAmount.Text.Trim().ToString()));
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerUnit", Convert.ToDecimal("0"));
                            }

                            myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerTrade", Convert.ToDecimal("0"));
                            myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerTrade", Convert.ToDecimal("0"));
                        }

                        if (TxtCurrency_hidden.Text.Trim() != "")
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_ChargeCurrency", TxtCurrency_hidden.Text.Trim());
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_ChargeCurrency", "0");
                        }

                        if (ddlTaxApplicable.SelectedItem != null)
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_STApplicable", ddlTaxApplicable.SelectedItem.Value);
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_STApplicable", "0");
                        }

                        // An empty picker sends an empty string in place of a date.
                        if (dtFrom.Value != null)
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_DateFrom", dtFrom.Value);
                        }
                        else
                        {
                            myCommand.Parameters.AddWithValue("@ExchangeFee_DateFrom", "");
                        }
                        // In this update path lastmodifyuser was set from Session["userid"], so
                        // the "0" fallback applies only if that session value is empty.
                        if (lastmodifyuser == "")
                        {
                            lastmodifyuser = "0";
                        }

                        myCommand.Parameters.AddWithValue("@ExchangeFee_ModifyUser", Convert.ToInt32(lastmodifyuser));
                        myCommand.Parameters.AddWithValue("@ExchangeFee_ModifyDate", modifydate);
                        // The row being updated comes from the session, not the request, so it is
                        // whichever row ShowForm last loaded in this session.
                        myCommand.Parameters.AddWithValue("@ExchangeFee_ID", HttpContext.Current.Session["KeyVal"].ToString());

                        myCommand.ExecuteNonQuery();
                        // winclose is registered only after ExecuteNonQuery returns without error.
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript2", "<script>winclose();</script>");

                    }

                }
            }
            catch (Exception ex)
            {
                // JavaScriptStringEncode escapes quotes and line breaks in the exception message
                // so the alert string literal stays intact.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Not Saved: " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
            }
        }
        else
        {
            // Insert path: before inserting, looks for an existing row with the same key fields
            // and the same start date, and inserts only when none is found.
            try
            {
                string chk = "";
                // Code For Check  Duplicate Record Start
                string prod = "";
                // Uses the same rule as the ProductID parameter, so the check compares against the
                // value that would be stored.
                if (radScripAll.Checked)
                {
                    prod = "0";
                }
                else if (Convert.ToString(TxtProduct_hidden.Text).Trim() != "")
                {
                    prod = TxtProduct_hidden.Text;
                }
                else
                {
                    prod = "0";
                }
                DT = new DataTable();
                // Parameterised lookup of DateFrom for rows sharing segment, company, group,
                // product type, exchange, trade type, transaction type and product. Company and
                // segment come from the session here. Fill opens and closes the connection itself.
                using (SqlConnection checkConnection = new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionDefault"]))
                using (SqlDataAdapter checkAdapter = new SqlDataAdapter("select ExchangeFee_DateFrom from Config_ExchangeFee where ExchangeFee_SegmentID=@SegmentID and ExchangeFee_CompanyID=@CompanyID and ExchangeFee_GroupCode=@GroupCode and ExchangeFee_ProductType=@ProductType and ExchangeFee_ExchangeID=@ExchangeID and ExchangeFee_TradeType =@TradeType and ExchangeFee_TranType =@TranType and ExchangeFee_ProductId =@ProductId ", checkConnection))
                {
                    checkAdapter.SelectCommand.Parameters.AddWithValue("@SegmentID", Session["Usersegid"].ToString());
                    checkAdapter.SelectCommand.Parameters.AddWithValue("@CompanyID", Session["LastCompany"].ToString());
                    checkAdapter.SelectCommand.Parameters.AddWithValue("@GroupCode", txtGroup_hidden.Text.ToString());
                    checkAdapter.SelectCommand.Parameters.AddWithValue("@ProductType", ddlProductType.SelectedValue.ToString());
                    checkAdapter.SelectCommand.Parameters.AddWithValue("@ExchangeID", TxtExchange_hidden.Text.Trim().ToString());
                    checkAdapter.SelectCommand.Parameters.AddWithValue("@TradeType", DdlTradeType.SelectedValue.ToString());
                    checkAdapter.SelectCommand.Parameters.AddWithValue("@TranType", ddlTransactionType.SelectedValue.ToString());
                    checkAdapter.SelectCommand.Parameters.AddWithValue("@ProductId", prod);
                    checkAdapter.Fill(DT);
                }
               
                for (int j = 0; j < DT.Rows.Count; j++)
                {
                    // Compares both dates as text in the current culture's default format. A
                    // stored DateFrom and a picker value for the same date and time produce the
                    // same string, which counts as a duplicate; the same date with a different
                    // time does not.
                    if (DT.Rows[j]["ExchangeFee_DateFrom"].ToString() == Convert.ToString(dtFrom.Value).ToString())
                    {
                        chk = "checked";

                        // The client ALERT function runs, and OnTaxChangedFromPage is registered
                        // again so the rate-type fields render as before the postback.
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript21", "<script>ALERT('');</script>");
                        if (ddlRateType.SelectedItem.Value.ToString() == "2")
                        {
                            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript2176", "<script>OnTaxChangedFromPage('2');</script>");
                        }
                        else
                        {
                            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript2156", "<script>OnTaxChangedFromPage('1');</script>");
                        }
                        // One match is enough; chk set to "checked" skips the insert below.
                        break;
                    }
                }
                // Code For Check  Duplicate Record End
                if (chk != "checked")
                {
                    // Runs only when no duplicate was found.
                    ddlsegment.Enabled = true;

                    // The create time comes from the database server and is also kept in
                    // Session["cdate"].
                    createdate = oDBEngine.GetDate().ToString();
                    Session["cdate"] = createdate;

                    string connectionStringDefault = System.Configuration.ConfigurationSettings.AppSettings["DBConnectionDefault"];
                    using (SqlConnection myConnection = new SqlConnection(connectionStringDefault))
                    {
                        myConnection.Open();
                        // Builds the same field parameters, fallbacks and rate-type split as the
                        // update path, then adds the create user and create time in place of the
                        // modify date and row ID.
                        using (SqlCommand myCommand = new SqlCommand("ExchangeFee_Insert", myConnection))
                        {
                            myCommand.CommandType = CommandType.StoredProcedure;
                            
                            if (ddlcmpname.SelectedItem != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_CompanyID", ddlcmpname.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_CompanyID", "");
                            }
                            
                            if (ddlsegment.Items.Count != 0)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_SegmentID", ddlsegment.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_SegmentID", "");
                            }
                            
                            if (txtGroup_hidden.Text != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_GroupCode", txtGroup_hidden.Text.ToString());
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_GroupCode", "");
                            }                            

                            if (TxtNarration.Text.Trim() != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_BillNarration", TxtNarration.Text.Trim().ToString());
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_BillNarration", "");
                            }
                            
                            if (TxtMainAccount_hidden.Text.Trim() != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MainAccount", TxtMainAccount_hidden.Text.Trim().ToString());
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MainAccount", "");
                            }

                            if (TxtSubAccount_hidden.Text.Trim() != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_SubAccount", TxtSubAccount_hidden.Text.Trim().ToString());
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_SubAccount", "");
                            }
                            
                            if (ddlProductType.SelectedItem != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_ProductType", ddlProductType.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_ProductType", "");
                            }

                            if (radScripAll.Checked)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_ProductID", "0");
                            }
                            else if (Convert.ToString(TxtProduct_hidden.Text).Trim() != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_ProductID", TxtProduct_hidden.Text);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_ProductID", "0");
                            }

                            if (TxtExchange_hidden.Text.Trim() != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_ExchangeID", TxtExchange_hidden.Text.Trim());
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_ExchangeID", "0");
                            }
                            
                            if (DdlTradeType.SelectedItem != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_TradeType", DdlTradeType.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_TradeType", "0");
                            }

                            if (ddlTransactionType.SelectedItem != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_TranType", ddlTransactionType.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_TranType", "0");
                            }

                            if (TxtFeeRate.Text != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_Rate", Convert.ToDecimal(TxtFeeRate.Text.ToString()));
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_Rate", Convert.ToDecimal("0"));
                            }                            
                            
                            if (ddlRateType.SelectedItem != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_RateType", ddlRateType.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_RateType", "0");
                            }

                            // Same split as in the update path: type "1" sends per-trade limits
                            // and zero per-unit fields; any other type sends per-unit fields and
                            // zero per-trade limits.
                            if (ddlRateType.SelectedItem.Value == "1")
                            {
                                if (ddlcalculatedOn.SelectedItem != null)
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_CalculateOn", ddlcalculatedOn.SelectedItem.Value);
                                }
                                else
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_CalculateOn", "0");
                                }

                                myCommand.Parameters.AddWithValue("@ExchangeFee_Decimals", Convert.ToInt32("0"));
                                myCommand.Parameters.AddWithValue("@ExchangeFee_RoundOff", Convert.ToInt32("0"));
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerUnit", Convert.ToDecimal("0"));
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerUnit", Convert.ToDecimal("0"));

                                if (TxtMinTradeAmount.Text.Trim() != "")
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerTrade", Convert.ToDecimal(TxtMinTradeAmount.Text.Trim().ToString()));
                                }
                                else
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerTrade", Convert.ToDecimal("0"));
                                }

                                if (TxtMaxTradeAmount.Text.Trim() != "")
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerTrade", Convert.ToDecimal(TxtMaxTradeAmount.Text.Trim().ToString()));
                                }
                                else
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerTrade", Convert.ToDecimal("0"));
                                }
                            }
                            else
                            {
                                if (ddlcalculatedOn1.SelectedItem != null)
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_CalculateOn", ddlcalculatedOn1.SelectedItem.Value);
                                }
                                else
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_CalculateOn", "0");
                                }

                                if (DdlDecimalPoint.SelectedItem != null)
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_Decimals", DdlDecimalPoint.SelectedItem.Value);
                                }
                                else
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_Decimals", "0");
                                }
                                
                                if (DdlroundPattern.SelectedItem != null)
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_RoundOff", DdlroundPattern.SelectedItem.Value);
                                }
                                else
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_RoundOff", "0");
                                }

                                if (TxtMinAmount.Text.Trim() != "")
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerUnit", Convert.ToDecimal(TxtMinAmount.Text.Trim().ToString()));
                                }
                                else
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerUnit", Convert.ToDecimal("0"));
                                }

                                if (TxtMaxAmount.Text.Trim() != "")
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerUnit", Convert.ToDecimal(TxtMaxAmount.Text.Trim().ToString()));
                                }
                                else
                                {
                                    myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerUnit", Convert.ToDecimal("0"));
                                }

                                myCommand.Parameters.AddWithValue("@ExchangeFee_MinPerTrade", Convert.ToDecimal("0"));
                                myCommand.Parameters.AddWithValue("@ExchangeFee_MaxPerTrade", Convert.ToDecimal("0"));
                            }
                            
                            if (TxtCurrency_hidden.Text.Trim() != "")
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_ChargeCurrency", TxtCurrency_hidden.Text.Trim());
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_ChargeCurrency", "0");
                            }

                            if (ddlTaxApplicable.SelectedItem != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_STApplicable", ddlTaxApplicable.SelectedItem.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_STApplicable", "0");
                            }

                            if (dtFrom.Value != null)
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_DateFrom", dtFrom.Value);
                            }
                            else
                            {
                                myCommand.Parameters.AddWithValue("@ExchangeFee_DateFrom", "");
                            }
                            // Create user and create time are sent as strings: the session user ID
                            // and the database time as text.
                            myCommand.Parameters.AddWithValue("@ExchangeFee_CreateUser", createuser);
                            myCommand.Parameters.AddWithValue("@ExchangeFee_CreateTime", createdate);

                            // lastmodifyuser is always empty on insert, so ModifyUser is stored as
                            // 0.
                            if (lastmodifyuser == "")
                            {
                                lastmodifyuser = "0";
                            }
                            myCommand.Parameters.AddWithValue("@ExchangeFee_ModifyUser", Convert.ToInt32(lastmodifyuser));

                            myCommand.ExecuteNonQuery();
                            // winclose runs in the browser only after a successful insert; a
                            // duplicate or an exception leaves the window open.
                            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript2", "<script>winclose();</script>");
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Uses the same alert key as the validation alerts; those paths return early, so
                // only one alert is registered per postback.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Not Saved: " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
            }
        }
    }

    /// <summary>
    /// Parses an argument shaped "Kind~id;name,id;name". For "Clients~A1;Alpha,B2;Beta" it stores
    /// "'A1','B2'" in the static Clients field and sets the reply to "Clients~A1;Alpha,B2;Beta". An
    /// argument without "~", or any item without ";", throws IndexOutOfRangeException.
    /// </summary>
    void System.Web.UI.ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
    {
        string str = eventArgument.ToString();
        string[] strValue;
        string[] broker;
        strValue = str.Split(Convert.ToChar("~"));
        broker = strValue[1].Split(Convert.ToChar(","));
        string ClientConc;
        string ClientData;
        string[] fname;
        ClientConc = "";
        ClientData = "";
        // ClientConc collects quoted IDs separated by commas. ClientData rebuilds each "id;name"
        // pair in the original order.
        for (int k = 0; k < broker.Length; k++)
        {
            fname = broker[k].Split(Convert.ToChar(";"));
            if (ClientConc == "")
            {
                ClientConc = "'" + fname[0] + "'";
                ClientData = fname[0] + ";" + fname[1];
            }
            else
            {
                ClientConc = ClientConc + ",'" + fname[0] + "'";
                ClientData = ClientData + "," + fname[0];
                ClientData = ClientData + ";" + fname[1];
            }
        }
        // Only "Clients" and "Scrips" set a reply; any other kind leaves data at its default null,
        // which GetCallbackResult then returns.
        if (strValue[0] == "Clients")
        {
            Clients = ClientConc;
            data = "Clients~" + ClientData;
            return;
        }
        if (strValue[0] == "Scrips")
        {
            Script = ClientConc;
            data = "Scrips~" + ClientData;
            return;
        }

    }
    /// <summary>
    /// ASP.NET calls this after RaiseCallbackEvent in the same request, so it returns the reply
    /// that method just built.
    /// </summary>
    string System.Web.UI.ICallbackEventHandler.GetCallbackResult()
    {
        return data;
    }

    /// <summary>
    /// Rebuilds the calculate-on choices whenever the rate type changes on a postback.
    /// </summary>
    protected void ddlRateType_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindCombo();
    }

    /// <summary>
    /// Clears ddlcalculatedOn and refills it for the selected rate type. Type "1" gives Lots (1)
    /// and Price Units (2), type "2" gives Market-Value (3) and Unit-Price (4), and any other type
    /// leaves the list empty.
    /// </summary>
    public void BindCombo()
    {
        ddlcalculatedOn.Items.Clear();

        switch (ddlRateType.SelectedItem.Value.ToString().Trim())
        {
            case "1":
                ddlcalculatedOn.Items.Add(new System.Web.UI.WebControls.ListItem("Lots", "1"));
                ddlcalculatedOn.Items.Add(new System.Web.UI.WebControls.ListItem("Price Units", "2"));
                break;
            case "2":
                ddlcalculatedOn.Items.Add(new System.Web.UI.WebControls.ListItem("Market-Value", "3"));
                ddlcalculatedOn.Items.Add(new System.Web.UI.WebControls.ListItem("Unit-Price", "4"));
                break;
            default:
                break;
        }
        // Registered through ScriptManager so that HideAfterReload also runs after a partial-page
        // postback.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "jscript47", "HideAfterReload();", true);
    }


    /// <summary>
    /// Makes text fit inside a single-quoted SQL literal: null becomes "", and each ' is doubled,
    /// so "a'b" becomes "a''b".
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? "" : value.Replace("'", "''");
    }

    /// <summary>
    /// Shows an exchange as "Name[ShortName]" and keeps Exchange_ID in the hidden box that the save
    /// sends. Both branches run the same lookup, and row 0 must exist or the indexing throws.
    /// </summary>
    private void GetExchange(string id)
    {
        string[,] opdata;
        if (id != "")
        {
            opdata = oDBEngine.GetFieldValue(" Master_Exchange ", " [Exchange_Name],Exchange_ShortName,Exchange_ID", " Exchange_ID='" + SqlText(id) + "'", 3);
            TxtExchange.Text = opdata[0, 0].ToString() + "[" + opdata[0, 1].ToString() + "]";
            TxtExchange_hidden.Text = opdata[0, 2].ToString();
        }
        else
        {
            opdata = oDBEngine.GetFieldValue(" Master_Exchange ", " [Exchange_Name],Exchange_ShortName,Exchange_ID", " Exchange_ID='" + SqlText(id) + "'", 3);
            TxtExchange.Text = opdata[0, 0].ToString() + "[" + opdata[0, 1].ToString() + "]";
            TxtExchange_hidden.Text = opdata[0, 2].ToString();
        }
    }
    /// <summary>
    /// Shows a currency as "Name[AlphaCode]" and keeps Currency_ID in the hidden box that
    /// Button1_Click checks and sends.
    /// </summary>
    private void GetCurrency(string id)
    {
        string[,] opdata;
        if (id != "")
        {
            // The alpha code is trimmed in SQL, so padded codes still display as "Name[ABC]" with
            // no spaces inside the brackets.
            opdata = oDBEngine.GetFieldValue(" Master_Currency ", " [Currency_Name],ltrim(rtrim(Currency_AlphaCode)) Currency_AlphaCode,Currency_ID", " Currency_ID='" + SqlText(id) + "'", 3);
            TxtCurrency.Text = opdata[0, 0].ToString() + "[" + opdata[0, 1].ToString() + "]";
            TxtCurrency_hidden.Text = opdata[0, 2].ToString();
        }
        else
        {
            opdata = oDBEngine.GetFieldValue(" Master_Currency ", " [Currency_Name],ltrim(rtrim(Currency_AlphaCode)) Currency_AlphaCode,Currency_ID", " Currency_ID='" + SqlText(id) + "'", 3);
            TxtCurrency.Text = opdata[0, 0].ToString() + "[" + opdata[0, 1].ToString() + "]";
            TxtCurrency_hidden.Text = opdata[0, 2].ToString();
        }
    }
    /// <summary>
    /// Shows a main account as "Name[AccountCode]". The code is selected twice so the hidden box
    /// gets the bare code that the save sends as ExchangeFee_MainAccount.
    /// </summary>
    private void GetMainAccount(string id)
    {
        string[,] opdata;
        if (id != "")
        {
            opdata = oDBEngine.GetFieldValue(" Master_MainAccount ", " [MainAccount_Name],MainAccount_AccountCode,MainAccount_AccountCode", " MainAccount_AccountCode='" + SqlText(id) + "'", 3);
            TxtMainAccount.Text = opdata[0, 0].ToString() + "[" + opdata[0, 1].ToString() + "]";
            TxtMainAccount_hidden.Text = opdata[0, 2].ToString();
        }
        else
        {
            opdata = oDBEngine.GetFieldValue(" Master_MainAccount ", " [MainAccount_Name],MainAccount_AccountCode,MainAccount_AccountCode", " MainAccount_AccountCode='" + SqlText(id) + "'", 3);
            TxtMainAccount.Text = opdata[0, 0].ToString() + "[" + opdata[0, 1].ToString() + "]";
            TxtMainAccount_hidden.Text = opdata[0, 2].ToString();
        }
    }
    /// <summary>
    /// For a non-empty code, shows a sub-account as "Name[Code]" and puts the bare SubAccount_Code
    /// in the hidden box. ShowForm calls it only with a non-empty trimmed code.
    /// </summary>
    private void GetSubAccount(string id)
    {
        string[,] opdata;
        if (id != "")
        {
            opdata = oDBEngine.GetFieldValue(" Master_SubAccount ", " [SubAccount_Name],SubAccount_Code,SubAccount_Code", " SubAccount_Code='" + SqlText(id) + "'", 3);
            TxtSubAccount.Text = opdata[0, 0].ToString() + "[" + opdata[0, 1].ToString() + "]";
            TxtSubAccount_hidden.Text = opdata[0, 2].ToString();
        }
        else
        {
            opdata = oDBEngine.GetFieldValue(" Master_MainAccount ", " [MainAccount_Name],MainAccount_AccountCode,MainAccount_AccountCode", " MainAccount_AccountCode='" + SqlText(id) + "'", 3);
            TxtSubAccount.Text = opdata[0, 0].ToString() + "[" + opdata[0, 1].ToString() + "]";
            TxtSubAccount_hidden.Text = opdata[0, 2].ToString();
        }
    }
    /// <summary>
    /// For a non-empty ID, shows a product as "Name[ShortName]" and keeps Products_ID in the hidden
    /// box. ShowForm calls it only when the stored product ID is not "0".
    /// </summary>
    private void GetProduct(string id)
    {
        string[,] opdata;
        if (id != "")
        {
            opdata = oDBEngine.GetFieldValue(" Master_Products ", " [Products_Name],Products_ShortName,Products_ID", " Products_ID='" + SqlText(id) + "'", 3);
            TxtProduct.Text = opdata[0, 0].ToString() + "[" + opdata[0, 1].ToString() + "]";
            TxtProduct_hidden.Text = opdata[0, 2].ToString();
        }
        else
        {
            opdata = oDBEngine.GetFieldValue(" Master_Products ", " [Products_Name],Products_ShortNameCode,Products_ID", " Products_ID='" + SqlText(id) + "'", 3);
            TxtProduct.Text = opdata[0, 0].ToString() + "[" + opdata[0, 1].ToString() + "]";
            TxtProduct_hidden.Text = opdata[0, 2].ToString();
        }
    }
}
