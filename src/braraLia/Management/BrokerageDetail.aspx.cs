/*
 * Drives a pop-up page that adds or edits one brokerage-detail rule under a brokerage main record.
 * Page_Load runs ShowForm on the first request. ShowForm reads the "id" query string. An id
 * containing "ADD" prepares an empty form. Otherwise the id is parsed as a detail row number, and
 * the form is filled from Config_BrokerageDetail. In both cases the dropdown contents are chosen
 * by the segment text ("CM", "SPOT", "COMM", other). Session["KeyVal"] carries 0 for add or the
 * row id for edit to btnSave_Click, which either logs and updates the row with a built SET clause
 * or calls the BrokerageDetailInsert procedure. Three DevExpress callbacks send a product-lookup
 * string back to client script.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DataAccessLayer;

public partial class management_BrokerageDetail : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Detail row id parsed from the query string in edit mode; it stays 0 when no id was parsed.
    /// </summary>
    int ID;
    /// <summary>
    /// Customer or charge-group display row loaded in add mode; element [0,0] is shown in lblname.
    /// </summary>
    string[,] c1;
    /// <summary>
    /// Same display value as c1 but loaded in edit mode from the detail's main record.
    /// </summary>
    string[,] k1;
    /// <summary>
    /// Flat amount parsed from txtflatamt on update; an empty box gives 0.
    /// </summary>
    decimal flatrate;
    decimal rate;
    decimal maxamt;
    decimal minamt;
    /// <summary>
    /// Amount from txtactamt on update; it defaults to 0 like the other decimals.
    /// </summary>
    decimal actamt;
    string tt;
    /// <summary>
    /// Holds the success script registered after an insert.
    /// </summary>
    string yy;
    string d1;
    /// <summary>
    /// Stored or chosen market-segment code. For commodity-exchange segments it holds the
    /// cmbExchange value instead of a ddlmarketseg code.
    /// </summary>
    string marketseg;
    string brokeragefor;
    string instrument;
    string brokeragetype;
    string transtype;
    /// <summary>
    /// Calculate-on code; "2" switches the maximum "per" value to come from ddlpremium on both load
    /// and save.
    /// </summary>
    string calculate;
    string flatper;
    string minper;
    string maxper;
    /// <summary>
    /// Slab code for the update; it is empty when the "-Select-" placeholder is chosen.
    /// </summary>
    string brokerageslab;
    string createdate;
    string createuser;
    string lastmodifyuser;
    string modifydate;
    /// <summary>
    /// Product id taken from the part of txtproductid_hidden before the first '~'; an empty result
    /// becomes "0".
    /// </summary>
    string proid;
    /// <summary>
    /// Second-to-last '/' part of the query id during insert, sent as the main id.
    /// </summary>
    string ar2;
    string ar1;
    /// <summary>
    /// Data access object built from the DBConnectionDefault app setting; every lookup, update and
    /// log copy on this page goes through it.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    GenericMethod OGenericMethod = new GenericMethod();

    /// <summary>
    /// Builds the keystroke handler for the product search box from the current dropdown
    /// selections. The ajax query string comes from GetAssetsOrDerivative.
    /// </summary>
    private void CallAssetOrDerivative()
    {
        // Throws if the session has no ExchangeSegmentID, so the page assumes a segment was chosen
        // before it opened.
        int ExchangeSegmentID = Convert.ToInt32(Session["ExchangeSegmentID"].ToString());

        // Segments 18, 22, 23, 25–27, 29–49 and 52–58 use a specific exchange from cmbExchange.
        // Example: segment 30 with combo value 5 gives 5; segment 1 gives 0 without reading the
        // combo.
        int ParamSpecificExchange = (ExchangeSegmentID == 18 || ExchangeSegmentID == 22 || ExchangeSegmentID == 23 ||
                            ExchangeSegmentID == 25 || ExchangeSegmentID == 26 || ExchangeSegmentID == 27 || ExchangeSegmentID == 29 || ExchangeSegmentID == 30 ||
            ExchangeSegmentID == 31 || ExchangeSegmentID == 32 || ExchangeSegmentID == 33 || ExchangeSegmentID == 34 || ExchangeSegmentID == 35 || ExchangeSegmentID == 36 ||
            ExchangeSegmentID == 37 || ExchangeSegmentID == 38 || ExchangeSegmentID == 39 || ExchangeSegmentID == 40 || ExchangeSegmentID == 41 || ExchangeSegmentID == 42 ||
            ExchangeSegmentID == 43 || ExchangeSegmentID == 44 || ExchangeSegmentID == 45 || ExchangeSegmentID == 46 || ExchangeSegmentID == 47 || ExchangeSegmentID == 48 ||
            ExchangeSegmentID == 49 || ExchangeSegmentID == 52 || ExchangeSegmentID == 53 || ExchangeSegmentID == 54 || ExchangeSegmentID == 55 || ExchangeSegmentID == 56 ||
            ExchangeSegmentID == 57 || ExchangeSegmentID == 58) ? Convert.ToInt32(cmbExchange.SelectedItem.Value.ToString()) : 0;

        // The instrument value "0" means no instrument filter, so an empty string is passed on.
        string ParamInstrumentType = ((ddlinstrumenttype.SelectedItem.Value).ToString() != "0") ? (ddlinstrumenttype.SelectedItem.Value).ToString() : string.Empty;

        // For the listed segments the code is "A" when brokerage-for is "3" and "D" otherwise.
        // Segments outside the list get "D" regardless of the selection.
        string ParamBrokerageFor = ((ExchangeSegmentID == 3 || ExchangeSegmentID == 6 || ExchangeSegmentID == 8 || ExchangeSegmentID == 13 || ExchangeSegmentID == 14 || ExchangeSegmentID == 7 ||
            ExchangeSegmentID == 9 || ExchangeSegmentID == 10 || ExchangeSegmentID == 11 || ExchangeSegmentID == 12 || ExchangeSegmentID == 17 || ExchangeSegmentID == 18 || ExchangeSegmentID == 22 || ExchangeSegmentID == 23 || ExchangeSegmentID == 24 ||
            ExchangeSegmentID == 25 || ExchangeSegmentID == 26 || ExchangeSegmentID == 27 || ExchangeSegmentID == 29 || ExchangeSegmentID == 30 || ExchangeSegmentID == 31 || ExchangeSegmentID == 32 ||
            ExchangeSegmentID == 33 || ExchangeSegmentID == 34 || ExchangeSegmentID == 35 || ExchangeSegmentID == 36 || ExchangeSegmentID == 37 || ExchangeSegmentID == 38 || ExchangeSegmentID == 39 ||
            ExchangeSegmentID == 40 || ExchangeSegmentID == 41 || ExchangeSegmentID == 42 || ExchangeSegmentID == 43 || ExchangeSegmentID == 44 || ExchangeSegmentID == 45 || ExchangeSegmentID == 46 ||
            ExchangeSegmentID == 47 || ExchangeSegmentID == 48 || ExchangeSegmentID == 49 || ExchangeSegmentID == 50 || ExchangeSegmentID == 51 || ExchangeSegmentID == 52 || ExchangeSegmentID == 53 || ExchangeSegmentID == 54 ||
            ExchangeSegmentID == 55 || ExchangeSegmentID == 56 || ExchangeSegmentID == 57 || ExchangeSegmentID == 58 || ExchangeSegmentID == 2 || ExchangeSegmentID == 5 || ExchangeSegmentID == 20) ?
            (((ddlbrokeragefor.SelectedItem.Value).ToString() == "3") ? "A" : "D") : "D");

        // The lookup string is placed inside single quotes of a JavaScript call, so
        // CallGenericAjax receives it as its query argument on every keyup.
        txtproductid.Attributes.Add("onkeyup", "CallGenericAjax(this,'GenericAjaxList',event,'" + OGenericMethod.GetAssetsOrDerivative(ParamBrokerageFor, ExchangeSegmentID, ParamSpecificExchange, ParamInstrumentType) + "')");
    }
    /// <summary>
    /// Same derivation as the parameterless overload, but it takes its inputs from the callback
    /// parameters and returns the lookup string. The three DevExpress callbacks use it to refresh
    /// the product search when a dropdown changes.
    /// </summary>
    private string CallAssetOrDerivative(string ParamSpecificExchange, string InstrumentType, string BrokerageFor)
    {
        // Session segment is re-read on every callback; a missing value throws before any
        // parameter is used.
        int ExchangeSegmentID = Convert.ToInt32(Session["ExchangeSegmentID"].ToString());

        // For segments in the commodity-exchange list the passed exchange text must be numeric, or
        // Convert.ToInt32 throws. Other segments ignore the argument and use 0.
        int ParamSpecificExchangetemp = (ExchangeSegmentID == 18 || ExchangeSegmentID == 22 || ExchangeSegmentID == 23 ||
                            ExchangeSegmentID == 25 || ExchangeSegmentID == 26 || ExchangeSegmentID == 27 || ExchangeSegmentID == 29 || ExchangeSegmentID == 30 ||
            ExchangeSegmentID == 31 || ExchangeSegmentID == 32 || ExchangeSegmentID == 33 || ExchangeSegmentID == 34 || ExchangeSegmentID == 35 || ExchangeSegmentID == 36 ||
            ExchangeSegmentID == 37 || ExchangeSegmentID == 38 || ExchangeSegmentID == 39 || ExchangeSegmentID == 40 || ExchangeSegmentID == 41 || ExchangeSegmentID == 42 ||
            ExchangeSegmentID == 43 || ExchangeSegmentID == 44 || ExchangeSegmentID == 45 || ExchangeSegmentID == 46 || ExchangeSegmentID == 47 || ExchangeSegmentID == 48 ||
            ExchangeSegmentID == 49 || ExchangeSegmentID == 52 || ExchangeSegmentID == 53 || ExchangeSegmentID == 54 || ExchangeSegmentID == 55 || ExchangeSegmentID == 56 ||
            ExchangeSegmentID == 57 || ExchangeSegmentID == 58) ? Convert.ToInt32(ParamSpecificExchange) : 0;

        // The instrument code is already mapped by the caller, for example "FUT" or "OPTSTK".
        string ParamInstrumentType = InstrumentType;

        // This segment list also contains 21. Brokerage-for "3" gives "A" and any other value
        // gives "D".
        string ParamBrokerageFor = ((ExchangeSegmentID == 3 || ExchangeSegmentID == 6 || ExchangeSegmentID == 8 || ExchangeSegmentID == 13 || ExchangeSegmentID == 14 || ExchangeSegmentID == 7 ||
            ExchangeSegmentID == 9 || ExchangeSegmentID == 10 || ExchangeSegmentID == 11 || ExchangeSegmentID == 12 || ExchangeSegmentID == 17 || ExchangeSegmentID == 18 || ExchangeSegmentID == 21 || ExchangeSegmentID == 22 || ExchangeSegmentID == 23 || ExchangeSegmentID == 24 ||
            ExchangeSegmentID == 25 || ExchangeSegmentID == 26 || ExchangeSegmentID == 27 || ExchangeSegmentID == 29 || ExchangeSegmentID == 30 || ExchangeSegmentID == 31 || ExchangeSegmentID == 32 ||
            ExchangeSegmentID == 33 || ExchangeSegmentID == 34 || ExchangeSegmentID == 35 || ExchangeSegmentID == 36 || ExchangeSegmentID == 37 || ExchangeSegmentID == 38 || ExchangeSegmentID == 39 ||
            ExchangeSegmentID == 40 || ExchangeSegmentID == 41 || ExchangeSegmentID == 42 || ExchangeSegmentID == 43 || ExchangeSegmentID == 44 || ExchangeSegmentID == 45 || ExchangeSegmentID == 46 ||
            ExchangeSegmentID == 47 || ExchangeSegmentID == 48 || ExchangeSegmentID == 49 || ExchangeSegmentID == 50 || ExchangeSegmentID == 51 || ExchangeSegmentID == 52 || ExchangeSegmentID == 53 || ExchangeSegmentID == 54 ||
            ExchangeSegmentID == 55 || ExchangeSegmentID == 56 || ExchangeSegmentID == 57 || ExchangeSegmentID == 58 || ExchangeSegmentID == 2 || ExchangeSegmentID == 5 || ExchangeSegmentID == 20) ?
            ((BrokerageFor == "3") ? "A" : "D") : "D");

        // Passes the derived values in the order the lookup helper takes them: brokerage-for code,
        // segment, specific exchange, instrument type.
        return OGenericMethod.GetAssetsOrDerivative(ParamBrokerageFor, ExchangeSegmentID, ParamSpecificExchangetemp, ParamInstrumentType);
    }

    /// <summary>
    /// Sets row visibility on every request, then on the first request builds the dropdowns and
    /// fills the form. Postbacks rely on view state to keep the lists and selections.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The FinMinPerLot row is shown for segments 2, 5 and 20 and hidden for all other
        // segments. This runs outside the IsPostBack check, so it is reapplied on every postback.
        if (Session["ExchangeSegmentID"].ToString() == "2" || Session["ExchangeSegmentID"].ToString() == "5" || Session["ExchangeSegmentID"].ToString() == "20")
        {
            tr_FinMinPerLot.Visible = true;
        }
        else
        {
            tr_FinMinPerLot.Visible = false;
        }

        // List binding and form filling happen once. Redoing them on a save postback would reset
        // the user's selections before btnSave_Click reads them.
        if (!IsPostBack)
        {
            // The same commodity-exchange segment list used elsewhere on the page. Only these
            // segments get cmbExchange filled with exchanges.
            if (Session["ExchangeSegmentID"].ToString() == "18" || Session["ExchangeSegmentID"].ToString() == "22" || Session["ExchangeSegmentID"].ToString() == "23" ||
                Session["ExchangeSegmentID"].ToString() == "25" || Session["ExchangeSegmentID"].ToString() == "26" || Session["ExchangeSegmentID"].ToString() == "27" || Session["ExchangeSegmentID"].ToString() == "29" || Session["ExchangeSegmentID"].ToString() == "30" ||
            Session["ExchangeSegmentID"].ToString() == "31" || Session["ExchangeSegmentID"].ToString() == "32" || Session["ExchangeSegmentID"].ToString() == "33" || Session["ExchangeSegmentID"].ToString() == "34" || Session["ExchangeSegmentID"].ToString() == "35" || Session["ExchangeSegmentID"].ToString() == "36" ||
            Session["ExchangeSegmentID"].ToString() == "37" || Session["ExchangeSegmentID"].ToString() == "38" || Session["ExchangeSegmentID"].ToString() == "39" || Session["ExchangeSegmentID"].ToString() == "40" || Session["ExchangeSegmentID"].ToString() == "41" || Session["ExchangeSegmentID"].ToString() == "42" ||
            Session["ExchangeSegmentID"].ToString() == "43" || Session["ExchangeSegmentID"].ToString() == "44" || Session["ExchangeSegmentID"].ToString() == "45" || Session["ExchangeSegmentID"].ToString() == "46" || Session["ExchangeSegmentID"].ToString() == "47" || Session["ExchangeSegmentID"].ToString() == "48" ||
            Session["ExchangeSegmentID"].ToString() == "49" || Session["ExchangeSegmentID"].ToString() == "52" || Session["ExchangeSegmentID"].ToString() == "53" || Session["ExchangeSegmentID"].ToString() == "54" || Session["ExchangeSegmentID"].ToString() == "55" || Session["ExchangeSegmentID"].ToString() == "56" ||
            Session["ExchangeSegmentID"].ToString() == "57" || Session["ExchangeSegmentID"].ToString() == "58")
            {
                INMX();
            }

            // Client scripts enable or disable related fields as the rate, flat amount and actual
            // amount are typed.
            txtrate.Attributes.Add("onkeyup", "disablerate()");
            ddlflatper.Attributes.Add("onchange", "disableflatrate()");
            txtflatamt.Attributes.Add("onkeyup", "disablefield()");

            txtactamt.Attributes.Add("onkeyup", "disablefield()");

            // Distinct slab codes serve as both text and value of the slab list.
            DataTable slabtable = oDBEngine.GetDataTable("Master_BrokerageSlab", " distinct BrokerageSlab_Code as Code,BrokerageSlab_Code", null);
            ddlbrokerageslab.DataTextField = "BrokerageSlab_Code";
            ddlbrokerageslab.DataValueField = "Code";
            ddlbrokerageslab.DataSource = slabtable;
            ddlbrokerageslab.DataBind();
            // The "-Select-" placeholder is inserted after binding so it sits at index 0. Both
            // save paths compare its text to detect that no slab was chosen.
            ddlbrokerageslab.Items.Insert(0, new ListItem("-Select-"));
            ddlbrokerageslab.SelectedIndex = 0;


            // Runs after the slab list is bound, because edit mode sets ddlbrokerageslab.Text to
            // the stored slab code.
            ShowForm();


        }



    }
    /// <summary>
    /// Chooses add or edit mode from the "id" query string. It fills the segment-specific dropdown
    /// lists and, in edit mode, selects the stored values. It also sets Session["KeyVal"], which
    /// btnSave_Click uses to pick insert or update.
    /// </summary>
    protected void ShowForm()
    {
        // A missing "id" throws here, so the page needs an id in both modes.
        string st = Request.QueryString["id"].ToString();
        if (st.Contains("ADD") == true)
        {
            // Registers the client Page_Load('1') under key "hi". Edit mode registers either '1'
            // or '2' under the same key.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "hi", "<script>Page_Load('1');</script>");
            string[] sty = Request.QueryString["id"].ToString().Split('/');
            // The second-to-last '/' part is the BrokerageMain_ID. With five parts, index 3 is
            // used. The insert path on save reads the same position.
            string brkmainid = sty[sty.Length - 2];


            // Fetches the main record's brokerage, market and net decimal counts; single quotes in
            // the id are doubled before they go into the filter.
            string[,] dt = oDBEngine.GetFieldValue("Config_BrokerageMain", "BrokerageMain_BrkgDecimals,BrokerageMain_MktDecimals,BrokerageMain_NetDecimals", "BrokerageMain_ID='" + brkmainid.Replace("'", "''") + "'", 3);
            int brkdecimal, mktdecimal, netdecimal, minvalue;
            brkdecimal = Convert.ToInt32(dt[0, 0]);
            mktdecimal = Convert.ToInt32(dt[0, 1]);
            netdecimal = Convert.ToInt32(dt[0, 2]);

            // Despite its name, minvalue ends up as the largest of the three counts. Example:
            // brokerage 2, market 4, net 3 fails the first test, and then 4 ≥ 3 gives 4.
            if (brkdecimal >= mktdecimal)
            {
                if (brkdecimal >= netdecimal)
                    minvalue = brkdecimal;
                else
                    minvalue = netdecimal;
            }
            else
            {
                if (mktdecimal >= netdecimal)
                    minvalue = mktdecimal;
                else
                    minvalue = netdecimal;
            }

            // Each extra decimal place removes one integer digit from the masks of the four amount
            // boxes, keeping 18 digits in total. 0 gives 18 integer digits and no fixed decimals,
            // 2 gives 16 and 2, and anything above 5 gives 12 and 6. The rate box is left unmasked
            // here.
            if (minvalue == 0)
            {
                txtflatamt.MaskSettings.Mask = "<0..999999999999999999g>.<00..>";
                txtmaxamt.MaskSettings.Mask = "<0..999999999999999999g>.<00..>";
                txtminamt.MaskSettings.Mask = "<0..999999999999999999g>.<00..>";
                txtactamt.MaskSettings.Mask = "<0..999999999999999999g>.<00..>";

            }
            else if (minvalue == 1)
            {
                txtflatamt.MaskSettings.Mask = "<0..99999999999999999g>.<00..9>";
                txtmaxamt.MaskSettings.Mask = "<0..99999999999999999g>.<00..9>";
                txtminamt.MaskSettings.Mask = "<0..99999999999999999g>.<00..9>";
                txtactamt.MaskSettings.Mask = "<0..99999999999999999g>.<00..9>";

            }
            else if (minvalue == 2)
            {
                txtflatamt.MaskSettings.Mask = "<0..9999999999999999g>.<00..99>";
                txtmaxamt.MaskSettings.Mask = "<0..9999999999999999g>.<00..99>";
                txtminamt.MaskSettings.Mask = "<0..9999999999999999g>.<00..99>";
                txtactamt.MaskSettings.Mask = "<0..9999999999999999g>.<00..99>";
            }
            else if (minvalue == 3)
            {
                txtflatamt.MaskSettings.Mask = "<0..999999999999999g>.<00..999>";
                txtmaxamt.MaskSettings.Mask = "<0..999999999999999g>.<00..999>";
                txtminamt.MaskSettings.Mask = "<0..999999999999999g>.<00..999>";
                txtactamt.MaskSettings.Mask = "<0..999999999999999g>.<00..999>";
            }
            else if (minvalue == 4)
            {
                txtflatamt.MaskSettings.Mask = "<0..99999999999999g>.<00..9999>";
                txtmaxamt.MaskSettings.Mask = "<0..99999999999999g>.<00..9999>";
                txtminamt.MaskSettings.Mask = "<0..99999999999999g>.<00..9999>";
                txtactamt.MaskSettings.Mask = "<0..99999999999999g>.<00..9999>";
            }
            else if (minvalue == 5)
            {
                txtflatamt.MaskSettings.Mask = "<0..9999999999999g>.<00..99999>";
                txtmaxamt.MaskSettings.Mask = "<0..9999999999999g>.<00..99999>";
                txtminamt.MaskSettings.Mask = "<0..9999999999999g>.<00..99999>";
                txtactamt.MaskSettings.Mask = "<0..9999999999999g>.<00..99999>";
            }
            else
            {
                txtflatamt.MaskSettings.Mask = "<0..999999999999g>.<00..999999>";
                txtmaxamt.MaskSettings.Mask = "<0..999999999999g>.<00..999999>";
                txtminamt.MaskSettings.Mask = "<0..999999999999g>.<00..999999>";
                txtactamt.MaskSettings.Mask = "<0..999999999999g>.<00..999999>";

            }

            string[] idtype = Request.QueryString["id"].ToString().Split('/');
            //for customer brokerage for 
            string[,] customerdt = oDBEngine.GetFieldValue("Config_BrokerageMain", "BrokerageMain_CustomerID,BrokerageMain_Type", "BrokerageMain_ID='" + idtype[1].Replace("'", "''") + "'", 2);
            // A type containing "G" means the main record belongs to a charge group with type '1'.
            // Any other type is looked up as a contact. Either way the display text ends in
            // "[code]".
            if (customerdt[0, 1].Trim().Contains("G"))
            {
                c1 = oDBEngine.GetFieldValue("Master_ChargeGroup", "(isnull(ChargeGroup_Name,''))+'[' + ChargeGroup_Code+']'as d", "ChargeGroup_Code='" + customerdt[0, 0] + "' and ChargeGroup_Type='1'", 1);
            }
            else
            {
                c1 = oDBEngine.GetFieldValue("tbl_master_contact contact", "(isnull(contact.cnt_firstName,'') +' '+isnull(contact.cnt_middleName,'')+' '+isnull(contact.cnt_lastName,''))+'['+isnull(contact.cnt_UCC,'')+']' as Name", "cnt_internalId='" + customerdt[0, 0] + "'", 1);
            }


            // The raw segment text goes to a hidden field so client script can branch on the
            // segment.
            hddnSeg.Value = idtype[2];
            // The branches are tested in order CM, SPOT, COMM, then everything else. A segment
            // text containing "CM" never reaches the COMM test.
            if (idtype[2].Contains("CM") == true)
            {
                #region CommonSegment
                #region Calculate On
                // Only two calculation bases apply to CM: 1 Market Price and 4 Trade Value.
                string[,] calculateon = new string[2, 2];
                calculateon[0, 0] = "1";
                calculateon[0, 1] = "Market Price";
                calculateon[1, 0] = "4";
                calculateon[1, 1] = "Trade Value";
                oDBEngine.AddDataToDropDownListToAspx(calculateon, ddlcalculateon, false);
                ddlcalculateon.SelectedIndex = 0;
                #endregion

                #region Instrument Type
                // Cash-market instrument codes run 1–5; the save paths store the chosen value.
                string[,] transtype = new string[5, 2];
                transtype[0, 0] = "1";
                transtype[0, 1] = "All";
                transtype[1, 0] = "2";
                transtype[1, 1] = "Equity";
                transtype[2, 0] = "3";
                transtype[2, 1] = "Bonds";
                transtype[3, 0] = "4";
                transtype[3, 1] = "Debt";
                transtype[4, 0] = "5";
                transtype[4, 1] = "ETFs";


                oDBEngine.AddDataToDropDownListToAspx(transtype, ddlinstrumenttype, false);
                ddlinstrumenttype.SelectedIndex = 0;



                #endregion


                #region Brokerage Type
                // CM offers Delivery (1) and Square-Off (2). The selection for this list is set
                // near the end of the branch.
                string[,] brokeragetype = new string[2, 2];
                brokeragetype[0, 0] = "1";
                brokeragetype[0, 1] = "Delivery";
                brokeragetype[1, 0] = "2";
                brokeragetype[1, 1] = "Square-Off";

                oDBEngine.AddDataToDropDownListToAspx(brokeragetype, ddlbrokeragetype, false);
                ddlbrokeragefor.SelectedIndex = 0;
                #endregion

                #region Brokerage For
                string[,] brokeragefor = new string[2, 2];
                brokeragefor[0, 0] = "1";
                brokeragefor[0, 1] = "All";
                brokeragefor[1, 0] = "2";
                brokeragefor[1, 1] = "Specific Instrument";

                oDBEngine.AddDataToDropDownListToAspx(brokeragefor, ddlbrokeragefor, false);
                ddlbrokeragefor.SelectedIndex = 0;
                #endregion

                #region Trading Trans Type
                // The full transaction-type list with values 1–14. Index 2 is preselected, which
                // is "Both" (value 3).
                string[,] tptrans = new string[14, 2];
                tptrans[0, 0] = "1";
                tptrans[0, 1] = "Purchase";
                tptrans[1, 0] = "2";
                tptrans[1, 1] = "Sale";
                tptrans[2, 0] = "3";
                tptrans[2, 1] = "Both";
                tptrans[3, 0] = "4";
                tptrans[3, 1] = "FirstLeg";
                tptrans[4, 0] = "5";
                tptrans[4, 1] = "SecondLeg";
                tptrans[5, 0] = "6";
                tptrans[5, 1] = "HigherLeg";
                tptrans[6, 0] = "7";
                tptrans[6, 1] = "LowerLeg";
                tptrans[7, 0] = "8";
                tptrans[7, 1] = "Daily";
                tptrans[8, 0] = "9";
                tptrans[8, 1] = "DailySecond";
                tptrans[9, 0] = "10";
                tptrans[9, 1] = "Carry-Buy";
                tptrans[10, 0] = "11";
                tptrans[10, 1] = "Carry-Sell";
                tptrans[11, 0] = "12";
                tptrans[11, 1] = "Open";
                tptrans[12, 0] = "13";
                tptrans[12, 1] = "Close";
                tptrans[13, 0] = "14";
                tptrans[13, 1] = "Close-Today";

                oDBEngine.AddDataToDropDownListToAspx(tptrans, ddltransttype, false);
                ddltransttype.SelectedIndex = 2;
                #endregion
                #endregion
                // CM locks all three "per" dropdowns; the defaults set after the branch leave them
                // at "Unit".
                ddlmarketseg.SelectedIndex = 0;
                ddlbrokeragetype.SelectedIndex = 0;
                ddlflatper.Enabled = false;
                ddlminper.Enabled = false;
                ddlmaxper.Enabled = false;
            }


            else if (idtype[2].Contains("SPOT") == true)
            {


                #region Common Segment
                #region Market Segment
                // SPOT has a single market segment, "All" with value 1.
                string[,] mktseg = new string[2, 2];

                mktseg[0, 0] = "1";
                mktseg[0, 1] = "All";
                oDBEngine.AddDataToDropDownListToAspx(mktseg, ddlmarketseg, false);
                ddlmarketseg.SelectedIndex = 0;
                #endregion

                #region Calculate On
                string[,] calculateon = new string[2, 2];
                calculateon[0, 0] = "1";
                calculateon[0, 1] = "Market Price";
                calculateon[1, 0] = "4";
                calculateon[1, 1] = "Trade Value";
                oDBEngine.AddDataToDropDownListToAspx(calculateon, ddlcalculateon, false);
                ddlcalculateon.SelectedIndex = 0;
                #endregion

                #region Instrument Type
                // Only the "All" instrument type applies to SPOT.
                string[,] transtype = new string[2, 2];
                transtype[0, 0] = "1";
                transtype[0, 1] = "All";


                oDBEngine.AddDataToDropDownListToAspx(transtype, ddlinstrumenttype, false);
                ddlinstrumenttype.SelectedIndex = 0;




                #endregion


                #region Brokerage Type
                // SPOT adds "Delivery CloseValue" (6) to the Delivery and Square-Off choices.
                string[,] brokeragetype = new string[3, 2];
                brokeragetype[0, 0] = "1";
                brokeragetype[0, 1] = "Delivery";
                brokeragetype[1, 0] = "2";
                brokeragetype[1, 1] = "Square-Off";
                brokeragetype[2, 0] = "6";
                brokeragetype[2, 1] = "Delivery CloseValue";
                oDBEngine.AddDataToDropDownListToAspx(brokeragetype, ddlbrokeragetype, false);
                #endregion
                ddlbrokeragetype.SelectedIndex = 0;

                #region Brokerage For
                string[,] brokeragefor = new string[2, 2];
                brokeragefor[0, 0] = "1";
                brokeragefor[0, 1] = "All";


                oDBEngine.AddDataToDropDownListToAspx(brokeragefor, ddlbrokeragefor, false);
                ddlbrokeragefor.SelectedIndex = 0;
                #endregion

                #region Trading Trans Type
                // SPOT fixes the transaction type to "Both" (value 3).
                string[,] tptrans = new string[2, 2];

                tptrans[0, 0] = "3";
                tptrans[0, 1] = "Both";
                oDBEngine.AddDataToDropDownListToAspx(tptrans, ddltransttype, false);
                ddltransttype.SelectedIndex = 0;
                #endregion
                #endregion
                ddlflatper.Enabled = false;
                ddlminper.Enabled = false;
                ddlmaxper.Enabled = false;
            }
            else if (idtype[2].Contains("COMM") == true)
            {
                #region Common For COMM,INMX and INFX Segment

                #region Instrument Type
                // Commodity segments filter only by All (1), All Futures (10) or All Options (11).
                string[,] transtype1 = new string[3, 2];
                transtype1[0, 0] = "1";
                transtype1[0, 1] = "All";
                transtype1[1, 0] = "10";
                transtype1[1, 1] = "All Futures";
                transtype1[2, 0] = "11";
                transtype1[2, 1] = "All Options";

                oDBEngine.AddDataToDropDownListToAspx(transtype1, ddlinstrumenttype, false);
                ddlinstrumenttype.SelectedIndex = 0;
                // These selections apply to lists this branch does not rebind, so the items come
                // from the page's own definitions.
                ddlbrokeragefor.SelectedIndex = 0;
                ddlbrokeragetype.SelectedIndex = 1;
                ddltransttype.SelectedIndex = 2;
                ddlcalculateon.SelectedIndex = 0;
                #endregion
                #endregion

                #region For CommonCOMM Segment

                // Hides the two cells named tddllm and tdm for commodity segments.
                tddllm.Style["display"] = "none";
                tdm.Style["display"] = "none";

                #endregion
            }

            #region COMMON For Option Right Now Used For COMM,INMX,INFX
            else
            {
                #region ADD BROKERAGE TYPE
                // Derivative segments start at Square-Off (2) and add Exercise, Assignment, Final
                // Settlement and Delivery CloseValue; Delivery (1) is not offered.
                string[,] brkg = new string[5, 2];
                brkg[0, 0] = "2";
                brkg[0, 1] = "Square-Off";
                brkg[1, 0] = "3";
                brkg[1, 1] = "Exercise";
                brkg[2, 0] = "4";
                brkg[2, 1] = "Assignment";
                brkg[3, 0] = "5";
                brkg[3, 1] = "Final Settlement";
                brkg[4, 0] = "6";
                brkg[4, 1] = "Delivery CloseValue";

                oDBEngine.AddDataToDropDownListToAspx(brkg, ddlbrokeragetype, false);
                ddlbrokeragetype.SelectedIndex = 0;

                #endregion

                #region ADD INSTRUMENT TYPE
                // Derivative instrument codes are 1 and 6–11. The product callback maps their
                // texts to codes such as FUTSTK and OPTIDX.
                string[,] transtype = new string[7, 2];
                transtype[0, 0] = "1";
                transtype[0, 1] = "All";
                transtype[1, 0] = "6";
                transtype[1, 1] = "Equity Futures";
                transtype[2, 0] = "7";
                transtype[2, 1] = "Equity Options";
                transtype[3, 0] = "8";
                transtype[3, 1] = "Index Futures";
                transtype[4, 0] = "9";
                transtype[4, 1] = "Index Options";
                transtype[5, 0] = "10";
                transtype[5, 1] = "All Futures";
                transtype[6, 0] = "11";
                transtype[6, 1] = "All Options";


                oDBEngine.AddDataToDropDownListToAspx(transtype, ddlinstrumenttype, false);
                ddlinstrumenttype.SelectedIndex = 0;


                #endregion

                #region For COMMON COMM Segment

                tddllm.Style["display"] = "none";
                tdm.Style["display"] = "none";

                #endregion
                #region for COMMON All
                ddlbrokeragefor.SelectedIndex = 0;
                ddltransttype.SelectedIndex = 2;
                ddlcalculateon.SelectedIndex = 0;


                #endregion
            }
            #endregion COMMON Option

            // Shows the customer or charge-group label loaded before the segment branches.
            lblname.Text = c1[0, 0];


            // A KeyVal of 0 makes btnSave_Click take the insert path.
            System.Web.HttpContext.Current.Session["KeyVal"] = 0;
            // New rules default all three "per" dropdowns to "Unit".
            ddlminper.Text = "Unit";
            ddlmaxper.Text = "Unit";
            ddlflatper.Text = "Unit";




        }
        else
        {
            string[,] detail;


            // In edit mode the id must be a plain integer; int.Parse throws on anything else.
            if (Request.QueryString["id"] != null)
            {


                ID = int.Parse(Request.QueryString["id"]);




                // A nonzero KeyVal makes btnSave_Click update this row instead of inserting.
                System.Web.HttpContext.Current.Session["KeyVal"] = ID;


            }
            // Both branches run the same query.
            if (ID != 0)
            {
                // Column order fixes the indexes used below: 0 market segment, 1 brokerage-for, 2
                // instrument, 3 product, 4 brokerage type, 5 transaction type, 6 calculate-on, 7
                // flat rate, 8 flat per, 9 rate, 10 min amount, 11 min per, 12 max amount, 13 max
                // per, 14 slab, 15 FinMinPerLot, 16 actual amount.
                detail = oDBEngine.GetFieldValue("Config_BrokerageDetail", "BrokerageDetail_MktSegment,BrokerageDetail_BrkgFor,BrokerageDetail_InstrType,BrokerageDetail_ProductID,BrokerageDetail_BrkgType,BrokerageDetail_TranType,BrokerageDetail_CalculateOn,BrokerageDetail_FlatRate,BrokerageDetail_FlatPer,BrokerageDetail_Rate,BrokerageDetail_MinAmount,BrokerageDetail_MinPer,BrokerageDetail_MaxAmount,BrokerageDetail_MaxPer,BrokerageDetail_SlabCode,BrokerageDetail_FinMinPerLot,BrokerageDetail_ActAmount", "BrokerageDetail_ID=" + ID, 17);
            }
            else
            {
                detail = oDBEngine.GetFieldValue("Config_BrokerageDetail", "BrokerageDetail_MktSegment,BrokerageDetail_BrkgFor,BrokerageDetail_InstrType,BrokerageDetail_ProductID,BrokerageDetail_BrkgType,BrokerageDetail_TranType,BrokerageDetail_CalculateOn,BrokerageDetail_FlatRate,BrokerageDetail_FlatPer,BrokerageDetail_Rate,BrokerageDetail_MinAmount,BrokerageDetail_MinPer,BrokerageDetail_MaxAmount,BrokerageDetail_MaxPer,BrokerageDetail_SlabCode,BrokerageDetail_FinMinPerLot,BrokerageDetail_ActAmount", "BrokerageDetail_ID=" + ID, 17);
            }


            // Cast<string>() flattens the two-dimensional result in row order, so maindata[0] is
            // the first row's main id.
            string[] maindata = oDBEngine.GetFieldValue("Config_BrokerageDetail", "BrokerageDetail_MainID", "BrokerageDetail_ID=" + ID, 1).Cast<string>().ToArray();


            // The main record's segment id links to tbl_master_companyExchange through
            // exch_internalId.
            string[,] brkmain = oDBEngine.GetFieldValue("Config_BrokerageMain", "BrokerageMain_SegmentID", "BrokerageMain_ID='" + maindata[0] + "'", 1);

            // Builds the segment text as "exchange short name-segment id", for example "X-CM".
            // That text drives the same CM, SPOT and COMM branching used in add mode.
            string[,] exchseg = oDBEngine.GetFieldValue("tbl_master_companyExchange", "(select exh_shortName from [tbl_master_exchange] where exh_cntId=exch_exchId)+'-'+exch_segmentId as ID ", "exch_internalId=" + brkmain[0, 0], 1);

            //for customer brokerage for 
            string[,] customerdt = oDBEngine.GetFieldValue("Config_BrokerageMain", "BrokerageMain_CustomerID,BrokerageMain_Type", "BrokerageMain_ID='" + maindata[0] + "'", 2);
            // Same customer or charge-group choice as in add mode. The contact's first name is
            // trimmed here before joining.
            if (customerdt[0, 1].Trim().Contains("G"))
            {
                k1 = oDBEngine.GetFieldValue("Master_ChargeGroup", "(isnull(ChargeGroup_Name,''))+'[' + ChargeGroup_Code+']'as d", "ChargeGroup_Code='" + customerdt[0, 0] + "' and ChargeGroup_Type='1'", 1);
            }
            else
            {
                k1 = oDBEngine.GetFieldValue("tbl_master_contact contact", "(isnull(Ltrim(Rtrim(contact.cnt_firstName)),'') +' '+isnull(contact.cnt_middleName,'')+' '+isnull(contact.cnt_lastName,''))+'['+isnull(contact.cnt_UCC,'')+']' as Name", "cnt_internalId='" + customerdt[0, 0] + "'", 1);
            }




            // The segment text here comes from the database rather than the query string.
            hddnSeg.Value = exchseg[0, 0];
            if (exchseg[0, 0].Contains("CM") == true)
            {
                #region for COMMON CM
                ddlflatper.Enabled = false;
                ddlminper.Enabled = false;
                ddlmaxper.Enabled = false;

                #region Calculate On
                // The array has three rows, but only two calculation bases are filled, matching
                // the add-mode list.
                string[,] id3 = new string[3, 2];
                id3[0, 0] = "1";
                id3[0, 1] = "Market Price";
                id3[1, 0] = "4";
                id3[1, 1] = "Trade Value";
                oDBEngine.AddDataToDropDownListToAspx(id3, ddlcalculateon, false);
                ddlcalculateon.SelectedIndex = 0;

                #endregion

                #region Instrument Type
                string[,] transtype = new string[5, 2];
                transtype[0, 0] = "1";
                transtype[0, 1] = "All";
                transtype[1, 0] = "2";
                transtype[1, 1] = "Equity";
                transtype[2, 0] = "3";
                transtype[2, 1] = "Bonds";
                transtype[3, 0] = "4";
                transtype[3, 1] = "Debt";
                transtype[4, 0] = "5";
                transtype[4, 1] = "ETFs";


                oDBEngine.AddDataToDropDownListToAspx(transtype, ddlinstrumenttype, false);
                ddlinstrumenttype.SelectedIndex = 0;


                // Stored instrument codes 1–5 select the matching text. Any other code sets the
                // text to "0".
                instrument = detail[0, 2];



                // Selection is by display text, so these strings must match the item texts bound
                // just above.
                if (instrument == "1")
                {
                    ddlinstrumenttype.Text = "All";
                }
                else if (instrument == "2")
                {
                    ddlinstrumenttype.Text = "Equity";
                }
                else if (instrument == "3")
                {
                    ddlinstrumenttype.Text = "Bonds";
                }
                else if (instrument == "4")
                {
                    ddlinstrumenttype.Text = "Debt";
                }
                else if (instrument == "5")
                {
                    ddlinstrumenttype.Text = "ETFs";

                }
                else
                    ddlinstrumenttype.Text = "0";

                #endregion

                #region Brokerage Type
                string[,] brokeragetype = new string[2, 2];
                brokeragetype[0, 0] = "1";
                brokeragetype[0, 1] = "Delivery";
                brokeragetype[1, 0] = "2";
                brokeragetype[1, 1] = "Square-Off";

                oDBEngine.AddDataToDropDownListToAspx(brokeragetype, ddlbrokeragetype, false);
                #endregion
                // Starts at Delivery; the stored brokerage type is applied later from detail[0,4].
                ddlbrokeragetype.SelectedIndex = 0;
                #region Brokerage For
                string[,] brokeragefor = new string[2, 2];
                brokeragefor[0, 0] = "1";
                brokeragefor[0, 1] = "All";
                brokeragefor[1, 0] = "2";
                brokeragefor[1, 1] = "Specific Instrument";

                oDBEngine.AddDataToDropDownListToAspx(brokeragefor, ddlbrokeragefor, false);
                ddlbrokeragefor.SelectedIndex = 0;
                #endregion
                #endregion


            }
            else if (exchseg[0, 0].Contains("SPOT") == true)
            {
                #region for COMMON SPOT
                #region Market Segment
                // SPOT lists carry the same reduced items as in add mode.
                string[,] mktseg = new string[2, 2];

                mktseg[0, 0] = "1";
                mktseg[0, 1] = "All";
                oDBEngine.AddDataToDropDownListToAspx(mktseg, ddlmarketseg, false);
                ddlmarketseg.SelectedIndex = 0;
                #endregion

                #region Calculate On
                string[,] calculateon = new string[2, 2];
                calculateon[0, 0] = "1";
                calculateon[0, 1] = "Market Price";
                calculateon[1, 0] = "4";
                calculateon[1, 1] = "Trade Value";
                oDBEngine.AddDataToDropDownListToAspx(calculateon, ddlcalculateon, false);
                ddlcalculateon.SelectedIndex = 0;
                #endregion

                #region Instrument Type
                string[,] transtype = new string[2, 2];
                transtype[0, 0] = "1";
                transtype[0, 1] = "All";


                oDBEngine.AddDataToDropDownListToAspx(transtype, ddlinstrumenttype, false);
                // Only code 1 is mapped for SPOT; any other stored code leaves the combo as bound.
                instrument = detail[0, 2];
                if (instrument == "1")
                {
                    ddlinstrumenttype.Text = "All";
                }

                #endregion


                #region Brokerage Type
                string[,] brokeragetype = new string[3, 2];
                brokeragetype[0, 0] = "1";
                brokeragetype[0, 1] = "Delivery";
                brokeragetype[1, 0] = "2";
                brokeragetype[1, 1] = "Square-Off";
                brokeragetype[2, 0] = "6";
                brokeragetype[2, 1] = "Delivery CloseValue";

                // No index is set here; the stored type selects the item by text later.
                oDBEngine.AddDataToDropDownListToAspx(brokeragetype, ddlbrokeragetype, false);
                #endregion

                #region Brokerage For
                string[,] brokeragefor = new string[2, 2];
                brokeragefor[0, 0] = "1";
                brokeragefor[0, 1] = "All";


                oDBEngine.AddDataToDropDownListToAspx(brokeragefor, ddlbrokeragefor, false);
                ddlbrokeragefor.SelectedIndex = 0;
                #endregion

                #region Trading Trans Type
                string[,] tptrans = new string[2, 2];

                tptrans[0, 0] = "3";
                tptrans[0, 1] = "Both";
                oDBEngine.AddDataToDropDownListToAspx(tptrans, ddltransttype, false);
                ddltransttype.SelectedIndex = 0;
                #endregion

                ddlflatper.Enabled = false;
                ddlminper.Enabled = false;
                ddlmaxper.Enabled = false;
                #endregion
            }
            else if (exchseg[0, 0].Contains("COMM") == true)
            {
                // For these exchange codes the market-segment column holds an exchange id, which
                // is how btnSave_Click stores cmbExchange for the matching segments. A stored id
                // with no matching combo item falls back to "ALL".
                if (exchseg[0, 0].Contains("INMX") || exchseg[0, 0].Contains("INFX") || exchseg[0, 0].Contains("INSX") || exchseg[0, 0].Contains("INBX") || exchseg[0, 0].Contains("INAX") || exchseg[0, 0].Contains("INEX") || exchseg[0, 0].Contains("INPX") || exchseg[0, 0].Contains("INUX") || exchseg[0, 0].Contains("INGX") || exchseg[0, 0].Contains("CME") || exchseg[0, 0].Contains("CBOT") || exchseg[0, 0].Contains("NYMEX") || exchseg[0, 0].Contains("COMEX")
                    || exchseg[0, 0].Contains("CMED") || exchseg[0, 0].Contains("SGX") || exchseg[0, 0].Contains("INOX") || exchseg[0, 0].Contains("IINX") || exchseg[0, 0].Contains("IFSC") || exchseg[0, 0].Contains("IACX") || exchseg[0, 0].Contains("HGNH") || exchseg[0, 0].Contains("NHUA") || exchseg[0, 0].Contains("OCBC") || exchseg[0, 0].Contains("STRA")
                    || exchseg[0, 0].Contains("ARBE") || exchseg[0, 0].Contains("ARBM") || exchseg[0, 0].Contains("IIBX") || exchseg[0, 0].Contains("INKX") || exchseg[0, 0].Contains("INQX") || exchseg[0, 0].Contains("INWX") || exchseg[0, 0].Contains("INRX") || exchseg[0, 0].Contains("IBPX") || exchseg[0, 0].Contains("STONX") || exchseg[0, 0].Contains("APM"))
                {

                    // Looks up the item by value so the combo shows the exchange name rather than
                    // the stored number.
                    ListEditItem myListItem = cmbExchange.Items.FindByValue(detail[0, 0]);
                    if (myListItem != null)
                        cmbExchange.Text = myListItem.Text;
                    else
                        cmbExchange.Text = "ALL";


                }
                #region For COMMON COMM Segment
                #region Instrument Type
                // Rebuilds the commodity instrument list and hides the tddllm and tdm cells, as in
                // add mode.
                string[,] transtype2 = new string[3, 2];
                transtype2[0, 0] = "1";
                transtype2[0, 1] = "All";
                transtype2[1, 0] = "10";
                transtype2[1, 1] = "All Futures";
                transtype2[2, 0] = "11";
                transtype2[2, 1] = "All Options";


                oDBEngine.AddDataToDropDownListToAspx(transtype2, ddlinstrumenttype, false);
                ddlinstrumenttype.SelectedIndex = 0;
                tddllm.Style["display"] = "none";
                tdm.Style["display"] = "none";

                // Stored codes 1, 10 and 11 select their texts; any other code sets "0".
                instrument = detail[0, 2];

                if (instrument == "1")
                {
                    ddlinstrumenttype.Text = "All";
                }
                else if (instrument == "10")
                {
                    ddlinstrumenttype.Text = "All Futures";
                }
                else if (instrument == "11")
                {
                    ddlinstrumenttype.Text = "All Options";
                }
                else
                    ddlinstrumenttype.Text = "0";




                #endregion
                #endregion
            }
            #region COMMON For Option



            else
            {
                #region Brokerage Type
                // The derivative brokerage-type list mirrors the add-mode list for the same
                // segments.
                string[,] mode = new string[5, 2];
                mode[0, 0] = "2";
                mode[0, 1] = "Square-Off";
                mode[1, 0] = "3";
                mode[1, 1] = "Exercise";
                mode[2, 0] = "4";
                mode[2, 1] = "Assignment";
                mode[3, 0] = "5";
                mode[3, 1] = "Final Settlement";
                mode[4, 0] = "6";
                mode[4, 1] = "Delivery CloseValue";
                oDBEngine.AddDataToDropDownListToAspx(mode, ddlbrokeragetype, false);
                ddlbrokeragetype.SelectedIndex = 0;
                #endregion



                #region Instrument Type
                // Seven derivative instrument types. The stored code is mapped to text below so
                // the combo selects by text.
                string[,] transtype = new string[7, 2];
                transtype[0, 0] = "1";
                transtype[0, 1] = "All";
                transtype[1, 0] = "6";
                transtype[1, 1] = "Equity Futures";
                transtype[2, 0] = "7";
                transtype[2, 1] = "Equity Options";
                transtype[3, 0] = "8";
                transtype[3, 1] = "Index Futures";
                transtype[4, 0] = "9";
                transtype[4, 1] = "Index Options";
                transtype[5, 0] = "10";
                transtype[5, 1] = "All Futures";
                transtype[6, 0] = "11";
                transtype[6, 1] = "All Options";

                oDBEngine.AddDataToDropDownListToAspx(transtype, ddlinstrumenttype, false);
                tddllm.Style["display"] = "none";
                tdm.Style["display"] = "none";
                instrument = detail[0, 2];

                if (instrument == "1")
                {
                    ddlinstrumenttype.Text = "All";
                }
                else if (instrument == "6")
                {
                    ddlinstrumenttype.Text = "Equity Futures";
                }
                else if (instrument == "7")
                {
                    ddlinstrumenttype.Text = "Equity Options";
                }
                else if (instrument == "8")
                {
                    ddlinstrumenttype.Text = "Index Futures";
                }
                else if (instrument == "9")
                {
                    ddlinstrumenttype.Text = "Index Options";
                }
                else if (instrument == "10")
                {
                    ddlinstrumenttype.Text = "All Futures";
                }
                else if (instrument == "11")
                {
                    ddlinstrumenttype.Text = "All Options";
                }
                else
                    ddlinstrumenttype.Text = "0";


                #endregion
            }

            #endregion
            // The label is set after the branches, so every segment shows the customer or
            // charge-group name.
            lblname.Text = k1[0, 0];

            // Market-segment codes 1–6 map to fixed texts, and any other value sets "0". For
            // commodity exchanges the stored value is an exchange id, so ddlmarketseg usually
            // falls to "0" or to a coincidental match.
            marketseg = detail[0, 0];

            if (marketseg == "1")
            {
                ddlmarketseg.Text = "All";
            }
            else if (marketseg == "2")
            {
                ddlmarketseg.Text = "Rolling";
            }
            else if (marketseg == "3")
            {
                ddlmarketseg.Text = "T2T";
            }
            else if (marketseg == "4")
            {
                ddlmarketseg.Text = "Physical [F&O Sgmnt]";
            }
            else if (marketseg == "5")
            {
                ddlmarketseg.Text = "SLBM Segment";
            }
            else if (marketseg == "6")
            {
                ddlmarketseg.Text = "Auction";
            }
            else
                ddlmarketseg.Text = "0";

            // Brokerage-for is selected by stored value rather than by text, unlike the other
            // dropdowns.
            ddlbrokeragefor.Value = detail[0, 1];



            // The product label and box are visible when the rule names a specific product (id
            // other than "0") and hidden for rules that cover everything.
            if (detail[0, 3] != "0")
            {
                tdlblpro.Style["display"] = "";
                tdpro.Style["display"] = "";
            }
            else
            {
                tdlblpro.Style["display"] = "none";
                tdpro.Style["display"] = "none";
            }



            // The three strings are the table list, the column list and the filter passed to
            // GetFieldValue. An empty filter means no product lookup.
            String qry1 = "", qry2 = "", qry3 = "";


            // Brokerage-for "2" looks up an instrument. The table depends on the segment text,
            // tested in order COMM, FO, CM. The stored product id is matched against the trimmed
            // series id.
            if (detail[0, 1].ToString() == "2")
            {
                if (exchseg[0, 0].Contains("COMM"))
                {
                    qry1 = "master_commodity";
                    // Commodity display joins ticker, identifier, series, strike rounded to two
                    // decimals, and effective date in format 113.
                    qry2 = "ltrim(rtrim(Commodity_ProductSeriesID)) as Commodity_ProductSeriesID,(ltrim(rtrim(isnull(Commodity_TickerSymbol,'')))+'  '+ltrim(rtrim(isnull(Commodity_Identifier,'')))+'  '+ltrim(rtrim(isnull(Commodity_TickerSeries,'')))+'  '+cast(cast(isnull(Commodity_StrikePrice,0.00) as numeric(16,2)) as varchar)+'  '+convert(varchar(11),Commodity_EffectiveDate,113)) as Commodity_Product";
                    qry3 = "ltrim(rtrim(Commodity_ProductSeriesID))='" + detail[0, 3] + "'";
                }
                else if (exchseg[0, 0].Contains("FO"))
                {
                    qry1 = "Master_Equity";
                    // The F&O display uses the same layout from Master_Equity, with expiry taken
                    // from Equity_EffectUntil.
                    qry2 = "ltrim(rtrim(Equity_SeriesID)) as Equity_SeriesID ,(ltrim(rtrim(isnull(Equity_TickerSymbol,'')))+'  '+ltrim(rtrim(isnull(Equity_FOIdentifier,'')))+'  '+ltrim(rtrim(isnull(Equity_Series,'')))+'  '+cast(cast(isnull(Equity_StrikePrice,0.00) as numeric(16,2)) as varchar)+'  '+convert(varchar(11),Equity_EffectUntil,113)) as Equity_Product";
                    qry3 = "ltrim(rtrim(Equity_SeriesID))='" + detail[0, 3] + "'";
                }
                else if (exchseg[0, 0].Contains("CM"))
                {
                    qry1 = "Master_Equity";

                    // The display text depends on the equity's own exchange segment. Segment 1
                    // shows ticker and series, 4 or 15 show ticker and ticker code, and 2 or 5 add
                    // the expiry date in format 106.
                    qry2 = @"ltrim(rtrim(Equity_SeriesID)) as Equity_SeriesID,Case 
                                    When Equity_ExchSegmentID=1 Then ltrim(rtrim(Equity_TickerSymbol))+' '+ltrim(rtrim(Equity_Series))+' '
                                    When (Equity_ExchSegmentID=4 Or Equity_ExchSegmentID=15) Then ltrim(rtrim(Equity_TickerSymbol))+' '+ltrim(rtrim(Equity_TickerCode))+' '
                                    When (Equity_ExchSegmentID=2 Or Equity_ExchSegmentID=5) Then ltrim(rtrim(Equity_TickerSymbol))+' '+ltrim(rtrim(Equity_Series))+'  '+isnull(ltrim(rtrim(Convert(Varchar,Equity_EffectUntil,106))),'')+' '+isnull(ltrim(rtrim(Equity_TickerSymbol)),'')
                                    When (Equity_ExchSegmentID=2 Or Equity_ExchSegmentID=5) Then ltrim(rtrim(Equity_TickerSymbol))+' '+ltrim(rtrim(Equity_Series))+'  '+isnull(ltrim(rtrim(Convert(Varchar,Equity_EffectUntil,106))),'')+' '+isnull(ltrim(rtrim(Equity_TickerSymbol)),'')
                                    Else ltrim(rtrim(Equity_TickerSymbol))
                                End as dd ";
                    qry3 = "Equity_SeriesID='" + detail[0, 3] + "'";
                }

            }
            else if (detail[0, 1].ToString() == "3")
            {
                qry1 = "Master_Products mp,Master_ProductTypes mpt";
                qry2 = "mp.Products_ID,ltrim(rtrim(mp.Products_Name)) +'['+ ltrim(rtrim(mpt.ProductType_Name)) +']' as dd ";
                qry3 = "mpt.ProductType_ID=mp.Products_ProductTypeID and mp.Products_ID='" + detail[0, 3] + "'";
            }



            // The lookup runs only when one of the branches built a filter. Other brokerage-for
            // codes, or a "2" with an unmatched segment, leave the product boxes empty.
            if (qry3 != "")
            {
                // Column 0 (the id) goes to the hidden box that the save paths split on '~'.
                // Column 1 is the visible text.
                string[,] pro = oDBEngine.GetFieldValue(qry1, qry2, qry3, 2);
                txtproductid_hidden.Text = pro[0, 0];
                txtproductid.Text = pro[0, 1];
            }

            // Stored brokerage types 1–6 are mapped to the texts used in the lists above, and any
            // other code gives "0".
            brokeragetype = detail[0, 4];

            if (brokeragetype == "1")
            {
                ddlbrokeragetype.Text = "Delivery";
            }
            else if (brokeragetype == "2")
            {
                ddlbrokeragetype.Text = "Square-Off";
            }
            else if (brokeragetype == "3")
            {
                ddlbrokeragetype.Text = "Exercise";
            }
            else if (brokeragetype == "4")
            {
                ddlbrokeragetype.Text = "Assignment";
            }
            else if (brokeragetype == "5")
            {
                ddlbrokeragetype.Text = "Final Settlement";
            }
            else if (brokeragetype == "6")
            {
                ddlbrokeragetype.Text = "Delivery CloseValue";
            }
            else
                ddlbrokeragetype.Text = "0";


            // Stored transaction types 1–14 map to the same texts as the 14-item list; unknown
            // codes give "0".
            transtype = detail[0, 5];



            if (transtype == "1")
            {
                ddltransttype.Text = "Purchase";
            }
            else if (transtype == "2")
            {
                ddltransttype.Text = "Sale";
            }
            else if (transtype == "3")
            {
                ddltransttype.Text = "Both";
            }
            else if (transtype == "4")
            {
                ddltransttype.Text = "FirstLeg";
            }
            else if (transtype == "5")
            {
                ddltransttype.Text = "SecondLeg";
            }
            else if (transtype == "6")
            {
                ddltransttype.Text = "HigherLeg";
            }
            else if (transtype == "7")
            {
                ddltransttype.Text = "LowerLeg";
            }
            else if (transtype == "8")
            {
                ddltransttype.Text = "Daily";
            }
            else if (transtype == "9")
            {
                ddltransttype.Text = "DailySecond";
            }
            else if (transtype == "10")
            {
                ddltransttype.Text = "Carry-Buy";
            }
            else if (transtype == "11")
            {
                ddltransttype.Text = "Carry-Sell";
            }
            else if (transtype == "12")
            {
                ddltransttype.Text = "Open";
            }
            else if (transtype == "13")
            {
                ddltransttype.Text = "Close";
            }

            else if (transtype == "14")
            {
                ddltransttype.Text = "Close-Today";
            }
            else
                ddltransttype.Text = "0";

            // Per-codes are 1 for Unit and 2 for Lot. Other values leave the dropdown text
            // unchanged.
            minper = detail[0, 11];
            if (minper == "1")
            {
                ddlminper.Text = "Unit";
            }
            else if (minper == "2")
            {
                ddlminper.Text = "Lot";
            }

            // Codes 2, 3, 5 and 6 appear here although the CM and SPOT lists bind only 1 and 4.
            // Selecting by text therefore has no item to match for those codes in those segments.
            calculate = detail[0, 6];

            if (calculate == "1")
            {
                ddlcalculateon.Text = "Market Price";
            }
            else if (calculate == "2")
            {
                ddlcalculateon.Text = "Market+Strike";
            }
            else if (calculate == "3")
            {
                ddlcalculateon.Text = "Strike";
            }
            else if (calculate == "4")
            {
                ddlcalculateon.Text = "Trade Value";
            }
            else if (calculate == "5")
            {
                ddlcalculateon.Text = "Spot";
            }
            else if (calculate == "6")
            {
                ddlcalculateon.Text = "Difference";
            }
            else
                ddlcalculateon.Text = "0";



            maxper = detail[0, 13];
            if (maxper == "1")
            {
                ddlmaxper.Text = "Unit";
            }
            else if (maxper == "2")
            {
                ddlmaxper.Text = "Lot";
            }
            txtFinMinPerLott.Value = detail[0, 15];
            // With calculate-on "2" the stored max-per code belongs to ddlpremium. ddlmaxper is
            // forced to "Unit" and the client starts in mode '2'. The save paths read the premium
            // dropdown back under the same condition.
            if (calculate == "2")
            {
                ddlmaxper.Text = "Unit";
                ddlpremium.SelectedValue = maxper;
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "hi", "<script>Page_Load('2');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "hi", "<script>Page_Load('1');</script>");
            }


            // Amounts and rate are written back as the stored text, so the masks set in add mode
            // do not apply to this mode.
            txtflatamt.Text = detail[0, 7];
            flatper = detail[0, 8];



            if (flatper == "1")
            {
                ddlflatper.Text = "Unit";
            }
            else if (flatper == "2")
            {
                ddlflatper.Text = "Lot";
            }
            txtrate.Text = detail[0, 9];
            txtminamt.Text = detail[0, 10];
            txtmaxamt.Text = detail[0, 12];
            // The slab is selected by its code text; an empty code does not match any bound item.
            ddlbrokerageslab.Text = detail[0, 14];
            txtactamt.Text = detail[0, 16];

            // CM rules are forced to per-Unit after loading, overriding any Lot stored in columns
            // 8, 11 or 13.
            if (exchseg[0, 0].Contains("CM") == true)
            {
                ddlflatper.Enabled = false;
                ddlminper.Enabled = false;
                ddlmaxper.Enabled = false;
                ddlminper.Text = "Unit";
                ddlmaxper.Text = "Unit";
                ddlflatper.Text = "Unit";
            }

        }

    }
    /// <summary>
    /// Saves the form once client-side validation has set the hidden indicator. A nonzero
    /// Session["KeyVal"] updates that row after copying it to the log table; 0 inserts through
    /// BrokerageDetailInsert. Both paths end by registering script that closes the pop-up.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        #region Check Whether Validation Succesful or Not
        // Client script must write "Successful" into this hidden field; any other value returns
        // without a message or save.
        string ValidateIndicator = hdn_ValidateIndicator.Value;
        if (ValidateIndicator != "Successful")
            return;
        #endregion

        // Converts the session user id only to fail early when it is not numeric.
        int id = Convert.ToInt32(HttpContext.Current.Session["userid"].ToString());


        createuser = HttpContext.Current.Session["userid"].ToString();
        // KeyVal comes from ShowForm on the first request. If the session lost it, int.Parse on a
        // null ToString throws here.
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
            // Modify time comes from the database server clock through oDBEngine.GetDate, not from
            // the web server.
            modifydate = oDBEngine.GetDate().ToString();
        }
        else
        {
            modifydate = "";
        }

        if (int.Parse(HttpContext.Current.Session["KeyVal"].ToString()) != 0)
        {

            // For the commodity-exchange segments the market-segment column stores the chosen
            // cmbExchange value, such as 0 for "ALL". Other segments store the ddlmarketseg code.
            if (Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 18 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 22 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 23 ||
            Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 25 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 26 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 27 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 29 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 30
                || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 31 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 32 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 33 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 34 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 35 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 36
                || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 37 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 38 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 39 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 40 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 41 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 42
                || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 43 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 44 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 45 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 46 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 47 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 48
                || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 49 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 52 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 53 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 54 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 55 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 56
                || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 57 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 58)
            {
                marketseg = (cmbExchange.SelectedItem.Value).ToString();
            }
            else
            {
                // A value of "0" is treated as "nothing chosen" and stored as 0.
                if ((ddlmarketseg.Value).ToString().Trim() != "0")
                    marketseg = (ddlmarketseg.SelectedItem.Value).ToString();
                else
                    marketseg = "0";

            }

            #region Brokerage For
            if ((ddlbrokeragefor.Value).ToString().Trim() != "0")
                brokeragefor = (ddlbrokeragefor.SelectedItem.Value).ToString();
            else
                brokeragefor = "0";
           
            #endregion
            if ((ddlinstrumenttype.Value).ToString().Trim() != "0")
                instrument = (ddlinstrumenttype.SelectedItem.Value).ToString();
            else
                instrument = "0";

            // The hidden box holds "id~…"; only the part before the first '~' is kept. Example:
            // "123~X" gives "123".
            if (txtproductid.Text != "0")
                proid = txtproductid_hidden.Text.ToString().Split('~')[0];
            else
                proid = "0";
            if ((ddlbrokeragetype.Value).ToString().Trim() != "0")
                brokeragetype = (ddlbrokeragetype.SelectedItem.Value).ToString();
            else
                brokeragetype = "0";

            if ((ddlbrokeragetype.Value).ToString().Trim() != "0")
                brokeragetype = (ddlbrokeragetype.SelectedItem.Value).ToString();
            else
                brokeragetype = "0";

            if ((ddltransttype.Value).ToString().Trim() != "0")
                transtype = (ddltransttype.SelectedItem.Value).ToString();
            else
                transtype = "0";


            // A null selection stores 0, which matches none of the calculate-on codes.
            if (ddlcalculateon.SelectedItem != null)
                calculate = (ddlcalculateon.SelectedItem.Value).ToString();
            else
                calculate = "0";

            // Empty boxes become 0. Non-numeric text makes Convert.ToDecimal throw, and this
            // update path has no catch.
            if (txtflatamt.Text != "")
                flatrate = Convert.ToDecimal(txtflatamt.Text.ToString());
            else
                flatrate = Convert.ToDecimal("0");

            if (ddlflatper.SelectedItem.Text != null)
                flatper = (ddlflatper.SelectedItem.Value).ToString();
            else
                flatper = "0";

            if (txtrate.Text != "")
                rate = Convert.ToDecimal(txtrate.Text.ToString());
            else
                rate = Convert.ToDecimal("0");

            if (txtmaxamt.Text != "")
                maxamt = Convert.ToDecimal(txtmaxamt.Text.ToString());
            else
                maxamt = Convert.ToDecimal("0");

            if (txtactamt.Text != "")
                actamt = Convert.ToDecimal(txtactamt.Text.ToString());
            else
                actamt = Convert.ToDecimal("0");

            if (txtminamt.Text != "")
                minamt = Convert.ToDecimal(txtminamt.Text.ToString());
            else
                minamt = Convert.ToDecimal("0");

            // Mirrors the load logic: calculate-on "2" takes max-per from ddlpremium instead of
            // ddlmaxper.
            if (calculate == "2")
                maxper = (ddlpremium.SelectedItem.Value).ToString();
            else if (ddlmaxper.SelectedItem.Text != null)
                maxper = (ddlmaxper.SelectedItem.Value).ToString();
            else
                maxper = "0";

            if (ddlminper.SelectedItem.Text != null)
                minper = (ddlminper.SelectedItem.Value).ToString();
            else
                minper = "0";
            // The placeholder text leaves the slab code empty in the update.
            if (ddlbrokerageslab.SelectedItem.Text != "-Select-")
            {
                brokerageslab = ddlbrokerageslab.SelectedItem.Value.ToString();
            }
            else
                brokerageslab = "";

            if (proid == "")
                proid = "0";
            // A null value is replaced by the character '0'; otherwise the trimmed text of the
            // same control is written back before it is used.
            if (txtFinMinPerLott.Value == null)
                txtFinMinPerLott.Value = '0';
            else
                txtFinMinPerLott.Value = txtFinMinPerLott.Text.ToString().Trim();
            // Builds the SET clause by hand. Numeric fields go in unquoted, and text fields are
            // quoted with single quotes doubled. CreateUser is also overwritten with the current
            // user, and ModifyUser and ModifyDateTime hold the user and server time set above.
            string us2 = "BrokerageDetail_MktSegment=" + marketseg + ",BrokerageDetail_BrkgFor=" + brokeragefor + ",BrokerageDetail_InstrType=" + instrument + ",BrokerageDetail_ProductID='" +

                proid.Replace("'", "''") +
           "',BrokerageDetail_BrkgType= " + brokeragetype + ",BrokerageDetail_TranType=" + transtype + ",BrokerageDetail_CalculateOn=" + calculate + ",BrokerageDetail_FlatRate=" + flatrate +
            ",BrokerageDetail_FlatPer=" + flatper +
           ",BrokerageDetail_Rate=" + rate + ",BrokerageDetail_MinAmount=" + minamt + ",BrokerageDetail_MinPer=" + minper + ",BrokerageDetail_MaxAmount=" + maxamt + ",BrokerageDetail_ActAmount=" + actamt + ",BrokerageDetail_MaxPer=" + maxper +
            ",BrokerageDetail_SlabCode='" + brokerageslab.Replace("'", "''") + "',BrokerageDetail_CreateUser=" + createuser + ",BrokerageDetail_ModifyUser=" + lastmodifyuser +
            ",BrokerageDetail_ModifyDateTime='" + modifydate + "',BrokerageDetail_FinMinPerLot='" + txtFinMinPerLott.Value.ToString().Replace("'", "''") + "'";
            // Copies the current row into the log table with status 'U' before the update, so the
            // log keeps the values being replaced. The "*,'U'" select depends on the source
            // table's column order matching the log's column list.
            oDBEngine.InsertDataFromAnotherTable("Config_BrokerageDetail_Log(BrokerageDetail_ID, BrokerageDetail_MainID, BrokerageDetail_MktSegment, BrokerageDetail_BrkgFor, BrokerageDetail_InstrType, BrokerageDetail_ProductID, BrokerageDetail_BrkgType, BrokerageDetail_TranType, BrokerageDetail_CalculateOn, BrokerageDetail_FlatRate,BrokerageDetail_FlatPer,BrokerageDetail_Rate,BrokerageDetail_MinAmount,BrokerageDetail_MinPer,BrokerageDetail_MaxAmount,BrokerageDetail_ActAmount,BrokerageDetail_MaxPer,BrokerageDetail_SlabCode,BrokerageDetail_CreateUser,BrokerageDetail_CreateDateTime,BrokerageDetail_ModifyUser,BrokerageDetail_ModifyDateTime,BrokerageDetail_FinMinPerLot,BrokerageDetail_status)", " Config_BrokerageDetail", "*,'U'", " BrokerageDetail_ID='" + HttpContext.Current.Session["KeyVal"].ToString() + "'");
            // Applies the SET clause to the row whose id is held in KeyVal.
            oDBEngine.SetFieldValue("Config_BrokerageDetail", us2, " BrokerageDetail_ID='" + HttpContext.Current.Session["KeyVal"].ToString() + "'");
            // "id/0/1" is passed to the opener's PopulateGrid, presumably so the grid reloads
            // around the edited row.
            string ui = HttpContext.Current.Session["KeyVal"].ToString() + "/0/1";
            string sa = "";

            // The opener's grid refresh and window.close run from one script. A second script
            // alerts and closes parent.editwin, so both pop-up styles are covered.
            sa = "<script language='javascript'>window.opener.PopulateGrid('" + ui + "');window.close();</script>";
            ClientScript.RegisterStartupScript(this.GetType(), "JScript", sa);
            string uu = "";
            uu = "alert('Successfully Saved'); parent.editwin.close();";
            ScriptManager.RegisterStartupScript(this, typeof(Page), this.UniqueID, uu, true);
        }
        else
        {
            // Declared outside the try so the finally block can dispose it even if opening or
            // executing fails.
            SqlConnection connection1 = null;
            try
            {
                // The main id is the second-to-last '/' part of the query id, the same position
                // ShowForm used to read the decimals.
                string[] data = Request.QueryString["id"].ToString().Split('/');
                ar2 = data[data.Length - 2];
                ar1 = data[data.Length - 1];
                // The create time uses the database clock and is also stored in Session["cdate"].
                DateTime date = oDBEngine.GetDate();


                createdate = (date.ToString());
                Session["cdate"] = createdate;

                // Reads the same DBConnectionDefault setting as oDBEngine, but through a separate
                // connection opened for the stored procedure.
                string connectionString1 = System.Configuration.ConfigurationSettings.AppSettings["DBConnectionDefault"];
                connection1 = new SqlConnection(connectionString1);
                connection1.Open();
                SqlCommand myCommand1 = new SqlCommand("BrokerageDetailInsert", connection1);
                myCommand1.CommandType = CommandType.StoredProcedure;
                // @RT reports the procedure's check result and @dID the new detail id; both are
                // added to the command after the inputs.
                SqlParameter _result = new SqlParameter("@RT", SqlDbType.Int);
                _result.Direction = ParameterDirection.Output;
                SqlParameter _resultDueID = new SqlParameter("@dID", SqlDbType.BigInt);
                _resultDueID.Direction = ParameterDirection.Output;


                // A non-numeric main id throws here, and the catch below turns that into a "Not
                // Saved" alert.
                myCommand1.Parameters.AddWithValue("@BrokerageDetail_MainID", Convert.ToInt32(ar2));
                // ddlmarketseg wins when it has a selection. Otherwise commodity-exchange segments
                // send the cmbExchange value, and the rest send an empty string.
                if (ddlmarketseg.SelectedItem != null)
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MktSegment", ddlmarketseg.SelectedItem.Value);
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MktSegment", (Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 18 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 22 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 23 ||
            Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 25 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 26 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 27 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 29 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 30
                || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 31 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 32 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 33 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 34 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 35 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 36
                || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 37 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 38 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 39 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 40 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 41 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 42
                || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 43 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 44 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 45 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 46 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 47 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 48
                || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 49 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 52 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 53 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 54 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 55 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 56
                || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 57 || Convert.ToInt32(Session["ExchangeSegmentID"].ToString()) == 58) ? cmbExchange.SelectedItem.Value : "");
                // Missing selections are sent as empty strings for the procedure to interpret.
                if (ddlbrokeragefor.SelectedItem != null)
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_BrkgFor", ddlbrokeragefor.SelectedItem.Value);
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_BrkgFor", "");
                if (ddlinstrumenttype.SelectedItem != null)
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_InstrType", ddlinstrumenttype.SelectedItem.Value);
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_InstrType", "");
                if (ddlbrokeragetype.SelectedItem != null)
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_BrkgType", ddlbrokeragetype.SelectedItem.Value);
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_BrkgType", "");
                if (ddltransttype.SelectedItem != null)
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_TranType", ddltransttype.SelectedItem.Value);
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_TranType", "");
                if (ddlcalculateon.SelectedItem != null)
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_CalculateOn", ddlcalculateon.SelectedItem.Value);
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_CalculateOn", "");
                if (ddlminper.SelectedItem != null)
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MinPer", ddlminper.SelectedItem.Value);
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MinPer", "");

                // Same premium rule as the update path: calculate-on "2" sends ddlpremium's value
                // as max-per.
                if ((ddlcalculateon.SelectedItem.Value).ToString() == "2")
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MaxPer", ddlpremium.SelectedItem.Value);
                }
                else if (ddlmaxper.SelectedItem != null)
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MaxPer", ddlmaxper.SelectedItem.Value);
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MaxPer", "");

                if (ddlflatper.SelectedItem != null)
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_FlatPer", ddlflatper.SelectedItem.Value);
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_FlatPer", "");


                // Empty amount boxes are sent as decimal 0; non-numeric text throws and is
                // reported by the catch.
                if (txtrate.Text != "")
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_Rate", Convert.ToDecimal(txtrate.Text));
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_Rate", Convert.ToDecimal("0"));
                if (txtminamt.Text != "")
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MinAmount", Convert.ToDecimal(txtminamt.Text));
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MinAmount", Convert.ToDecimal("0"));
                if (txtmaxamt.Text != "")
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MaxAmount", Convert.ToDecimal(txtmaxamt.Text));
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_MaxAmount", Convert.ToDecimal("0"));

                if (txtactamt.Text != "")
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_ActAmount", Convert.ToDecimal(txtactamt.Text));
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_ActAmount", Convert.ToDecimal("0"));

                if (txtflatamt.Text != "")
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_FlatRate", Convert.ToDecimal(txtflatamt.Text));
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_FlatRate", Convert.ToDecimal("0"));



                // Sends the id part of the hidden product box whenever the visible box has text,
                // and "0" when it is empty.
                if (txtproductid.Text != "")
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_ProductID", txtproductid_hidden.Text.ToString().Split('~')[0]);
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_ProductID", "0");

                // No selection and the "-Select-" placeholder both send a single space as the slab
                // code.
                if (ddlbrokerageslab.SelectedItem == null)
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_SlabCode", " ");
                else if (ddlbrokerageslab.SelectedItem.Text != "-Select-")
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_SlabCode", ddlbrokerageslab.SelectedItem.Value);
                else if (ddlbrokerageslab.SelectedItem.Text == "-Select-")
                {
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_SlabCode", " ");
                }
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_SlabCode", "");

                myCommand1.Parameters.AddWithValue("@BrokerageDetail_CreateUser", createuser);
                myCommand1.Parameters.AddWithValue("@BrokerageDetail_CreateDateTime", createdate);
                // In this path KeyVal is 0, so the modify user is the empty string set earlier.
                myCommand1.Parameters.AddWithValue("@BrokerageDetail_ModifyUser", lastmodifyuser);
                // A null FinMinPerLot sends "0"; otherwise the control's value is passed as is.
                if (txtFinMinPerLott.Value == null)
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_FinMinPerLot", "0");
                else
                    myCommand1.Parameters.AddWithValue("@BrokerageDetail_FinMinPerLot", txtFinMinPerLott.Value);


                myCommand1.Parameters.Add(_result);
                myCommand1.Parameters.Add(_resultDueID);
                myCommand1.ExecuteNonQuery();

                // Reads the outputs only after ExecuteNonQuery, when the procedure has filled
                // them.
                tt = _resultDueID.Value.ToString();
                d1 = _result.Value.ToString();
                // @RT 0 means the same combination already exists, and 1 means an instrument-type
                // clash. Other values show no extra message.
                if (d1 == "0")
                {
                    ScriptManager.RegisterStartupScript(this, typeof(Page), this.UniqueID, "alert('Same Combination Alredy Exists');", true);
                }
                else if (d1 == "1")
                {
                    ScriptManager.RegisterStartupScript(this, typeof(Page), this.UniqueID, "alert('Same Inst Type');", true);
                }

                yy = "";

                // The success script is registered after either clash alert, using the same type
                // and key.
                yy = "alert('Successfully Saved'); parent.editwin.close();";
                ScriptManager.RegisterStartupScript(this, typeof(Page), this.UniqueID, yy, true);


            }
            catch (Exception ex)
            {
                // The exception text is JavaScript-encoded so quotes in it cannot break the alert
                // string.
                ScriptManager.RegisterStartupScript(this, typeof(Page), this.UniqueID, "alert('Not Saved: " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
            }
            finally
            {
                // Disposing closes the connection whether the procedure succeeded or threw.
                if (connection1 != null)
                    connection1.Dispose();
            }
        }
    }
    /// <summary>
    /// Fills cmbExchange with commodity exchanges and puts "ALL" with value 0 first. That 0 is what
    /// the update path stores as the market segment for "all exchanges", and edit mode shows "ALL"
    /// when no item matches.
    /// </summary>
    private void INMX()
    {
        DataTable dt = new DataTable();
        // Selects exchanges flagged as commodity and leaves out the listed exchange ids.
        dt = oDBEngine.GetDataTable("Master_Exchange", "Exchange_ID ExchangeID,LTRIM(Rtrim(Exchange_ShortName)) ExchangeName", "Exchange_IsCommodity='Y' And Exchange_ID not in (14,54,56,60,61,62,64,72,73,78,80,83,84,85,86,87,88,90,94,95,98,99,100,105,106,109,110)");

        // When no exchange matches, the combo is left unbound and has no "ALL" item.
        if (dt.Rows.Count > 0)
        {
            cmbExchange.DataSource = dt;
            cmbExchange.TextField = "ExchangeName";
            cmbExchange.ValueField = "ExchangeID";
            cmbExchange.DataBind();
            cmbExchange.Items.Insert(0, new ListEditItem("ALL", 0));
            cmbExchange.SelectedIndex = 0;
        }

    }
    /// <summary>
    /// Parameter format is "instrument text~exchange~brokerage-for". Text containing "Future" maps
    /// to FUT, "Option" to OPT, "Equity" to EQ, and anything else to NA. Example: "Equity Futures"
    /// gives FUT, because the Future test comes first.
    /// </summary>
    protected void ddlbrokeragefor_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string strSplitCommand = e.Parameter;
        string[] strspilt = strSplitCommand.Split('~');
        string strData = string.Empty;

        int ExchangeSegmentID = Convert.ToInt32(Session["ExchangeSegmentID"].ToString());

        string strInstType = string.Empty;
        if (strspilt[0].Contains("Future"))
            strInstType = "FUT";
        else if (strspilt[0].Contains("Option"))
            strInstType = "OPT";
        else if (strspilt[0].Contains("Equity"))
            strInstType = "EQ";
        else
            strInstType = "NA";
        // For segments outside the commodity-exchange list the passed exchange is replaced by "0",
        // so CallAssetOrDerivative does not convert it.
        string strSpecificExchange = (ExchangeSegmentID == 18 || ExchangeSegmentID == 22 || ExchangeSegmentID == 23 ||
            ExchangeSegmentID == 25 || ExchangeSegmentID == 26 || ExchangeSegmentID == 27 || ExchangeSegmentID == 29 || ExchangeSegmentID == 30 ||
            ExchangeSegmentID == 31 || ExchangeSegmentID == 32 || ExchangeSegmentID == 33 || ExchangeSegmentID == 34 || ExchangeSegmentID == 35 || ExchangeSegmentID == 36 ||
            ExchangeSegmentID == 37 || ExchangeSegmentID == 38 || ExchangeSegmentID == 39 || ExchangeSegmentID == 40 || ExchangeSegmentID == 41 || ExchangeSegmentID == 42 ||
            ExchangeSegmentID == 43 || ExchangeSegmentID == 44 || ExchangeSegmentID == 45 || ExchangeSegmentID == 46 || ExchangeSegmentID == 47 || ExchangeSegmentID == 48 ||
            ExchangeSegmentID == 49 || ExchangeSegmentID == 52 || ExchangeSegmentID == 53 || ExchangeSegmentID == 54 || ExchangeSegmentID == 55 || ExchangeSegmentID == 56 ||
            ExchangeSegmentID == 57 || ExchangeSegmentID == 58) ? strspilt[1] : "0";
        string strBFor = strspilt[2];
        strData = CallAssetOrDerivative(strSpecificExchange, strInstType, strBFor);

        // Returns "brokerage-for|lookup" to client script. Escaped quotes are turned back into
        // plain quotes because the value is no longer embedded in a quoted attribute.
        ddlbrokeragefor.JSProperties["cpBrokerageFor"] = strBFor + '|' + strData.Replace("\\'", "'");
    }
    /// <summary>
    /// Parameter format is "instrument text~instrument value~exchange~brokerage-for". The specific
    /// names are tested first: "Equity Futures" gives FUTSTK and "Index Options" gives OPTIDX.
    /// After them come All Futures/Options, then plain "Equity" as EQ, and anything else as NA.
    /// </summary>
    protected void ddlinstrumenttype_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string strSplitCommand = e.Parameter;
        string[] strspilt = strSplitCommand.Split('~');
        string strData = string.Empty;

        int ExchangeSegmentID = Convert.ToInt32(Session["ExchangeSegmentID"].ToString());

        string strInstType = string.Empty;
        if (strspilt[0].Contains("Equity Futures"))
            strInstType = "FUTSTK";
        else if (strspilt[0].Contains("Equity Options"))
            strInstType = "OPTSTK";
        else if (strspilt[0].Contains("Index Futures"))
            strInstType = "FUTIDX";
        else if (strspilt[0].Contains("Index Options"))
            strInstType = "OPTIDX";
        else if (strspilt[0].Contains("All Futures"))
            strInstType = "FUT";
        else if (strspilt[0].Contains("All Options"))
            strInstType = "OPT";
        else if (strspilt[0].Contains("Equity"))
            strInstType = "EQ";
        else
            strInstType = "NA";
        // The instrument value is echoed back unchanged so client script can restore the
        // selection.
        string strinst = strspilt[1];
        string strSpecificExchange = (ExchangeSegmentID == 18 || ExchangeSegmentID == 22 || ExchangeSegmentID == 23 ||
            ExchangeSegmentID == 25 || ExchangeSegmentID == 26 || ExchangeSegmentID == 27 || ExchangeSegmentID == 29 || ExchangeSegmentID == 30 ||
            ExchangeSegmentID == 31 || ExchangeSegmentID == 32 || ExchangeSegmentID == 33 || ExchangeSegmentID == 34 || ExchangeSegmentID == 35 || ExchangeSegmentID == 36 ||
            ExchangeSegmentID == 37 || ExchangeSegmentID == 38 || ExchangeSegmentID == 39 || ExchangeSegmentID == 40 || ExchangeSegmentID == 41 || ExchangeSegmentID == 42 ||
            ExchangeSegmentID == 43 || ExchangeSegmentID == 44 || ExchangeSegmentID == 45 || ExchangeSegmentID == 46 || ExchangeSegmentID == 47 || ExchangeSegmentID == 48 ||
            ExchangeSegmentID == 49 || ExchangeSegmentID == 52 || ExchangeSegmentID == 53 || ExchangeSegmentID == 54 || ExchangeSegmentID == 55 || ExchangeSegmentID == 56 ||
            ExchangeSegmentID == 57 || ExchangeSegmentID == 58) ? strspilt[2] : "0";

        string strBFor = strspilt[3];
        strData = CallAssetOrDerivative(strSpecificExchange, strInstType, strBFor);

        // Uses '~' as the separator, while the brokerage-for callback uses '|'; client script must
        // split each reply accordingly.
        ddlinstrumenttype.JSProperties["cpInstrumentType"] = strinst + '~' + strData.Replace("\\'", "'");
    }


    /// <summary>
    /// Same parsing as the brokerage-for callback ("instrument text~exchange~brokerage-for"). It
    /// replies with the effective exchange, which is "0" outside the commodity-exchange segments,
    /// and the refreshed lookup string.
    /// </summary>
    protected void cmbExchange_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        string strSplitCommand = e.Parameter;
        string[] strspilt = strSplitCommand.Split('~');
        int ExchangeSegmentID = Convert.ToInt32(Session["ExchangeSegmentID"].ToString());
        string strData = string.Empty;

        string strInstType = string.Empty;
        if (strspilt[0].Contains("Future"))
            strInstType = "FUT";
        else if (strspilt[0].Contains("Option"))
            strInstType = "OPT";
        else if (strspilt[0].Contains("Equity"))
            strInstType = "EQ";
        else
            strInstType = "NA";
        string strSpecificExchange = (ExchangeSegmentID == 18 || ExchangeSegmentID == 22 || ExchangeSegmentID == 23 ||
            ExchangeSegmentID == 25 || ExchangeSegmentID == 26 || ExchangeSegmentID == 27 || ExchangeSegmentID == 29 || ExchangeSegmentID == 30 ||
            ExchangeSegmentID == 31 || ExchangeSegmentID == 32 || ExchangeSegmentID == 33 || ExchangeSegmentID == 34 || ExchangeSegmentID == 35 || ExchangeSegmentID == 36 ||
            ExchangeSegmentID == 37 || ExchangeSegmentID == 38 || ExchangeSegmentID == 39 || ExchangeSegmentID == 40 || ExchangeSegmentID == 41 || ExchangeSegmentID == 42 ||
            ExchangeSegmentID == 43 || ExchangeSegmentID == 44 || ExchangeSegmentID == 45 || ExchangeSegmentID == 46 || ExchangeSegmentID == 47 || ExchangeSegmentID == 48 ||
            ExchangeSegmentID == 49 || ExchangeSegmentID == 52 || ExchangeSegmentID == 53 || ExchangeSegmentID == 54 || ExchangeSegmentID == 55 || ExchangeSegmentID == 56 ||
            ExchangeSegmentID == 57 || ExchangeSegmentID == 58) ? strspilt[1] : "0";
        string strBFor = strspilt[2];
        strData = CallAssetOrDerivative(strSpecificExchange, strInstType, strBFor);

        // The client receives "exchange~lookup" in cpSpecificExchange, with escaped quotes turned
        // back into plain quotes.
        cmbExchange.JSProperties["cpSpecificExchange"] = strSpecificExchange + '~' + strData.Replace("\\'", "'");
    }


}
