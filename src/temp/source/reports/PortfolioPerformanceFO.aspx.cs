/*
 * Runs the F&O portfolio performance report page. The browser sends its client, group, branch,
 * product and expiry choices through an ASP.NET client callback, and the server keeps them in
 * session. On Show or Print, fn_Client turns the radio-button choices into a quoted client id
 * list, and procedure passes that list with the other filters to the Sp_PerformanceReportFO stored
 * procedure, caching the DataSet in ViewState under "dataset". The Show path fills the group and
 * client dropdowns from that cached result and renders one client at a time as an HTML table, with
 * CurrentPage and LastPage in ViewState stepping through the clients. The Print path binds the
 * first result table to a Crystal report and streams it as a PDF, while group navigation reuses
 * the cached result without querying again.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using BusinessLogicLayer;
using DevExpress.Web;
using System.Data.SqlClient;
using CrystalDecisions.CrystalReports.Engine;

public partial class Reports_PortfolioPerformanceFO : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    /// <summary>
    /// Shared helper for date edit formats, date text for the titles and logo loading, used by
    /// date, htmltable, export and btnprint_Click.
    /// </summary>
    Converter oconverter = new Converter();
    /// <summary>
    /// Query helper built from the DBConnectionDefault application setting; procedure opens its own
    /// SqlConnection from the same setting to call the stored procedure.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Working DataSet. Most methods overwrite it with the copy held in ViewState["dataset"] before
    /// reading, so the instance created here matters only to procedure, which resets and fills it.
    /// </summary>
    DataSet ds = new DataSet();
    /// <summary>
    /// Distinct GRPID/GRPNAME pairs taken from the first result table to feed cmbgroup.
    /// </summary>
    DataTable dtgroupcontactid = new DataTable();
    /// <summary>
    /// Distinct CUSTOMERID/CLIENTNAME pairs of the current group; ddlbandforClient also saves it in
    /// ViewState["clients"] so paging post-backs can read it back.
    /// </summary>
    DataTable Distinctclient = new DataTable();
    ExcelFile objExcel = new ExcelFile();
    // The choices of the client callback, kept in the user's session for the post-backs that follow.
    private string Clients { get { return (string)Session["PortfolioPerformanceFO.Clients"]; } set { Session["PortfolioPerformanceFO.Clients"] = value; } }
    /// <summary>
    /// Holds group ids exactly as the callback sent them, comma separated and unquoted; QuoteList
    /// adds the quotes when fn_Client builds its SQL.
    /// </summary>
    private string Group { get { return (string)Session["PortfolioPerformanceFO.Group"]; } set { Session["PortfolioPerformanceFO.Group"] = value; } }
    /// <summary>
    /// Branch ids, stored unquoted like Group and quoted by QuoteList before they go into
    /// cnt_branchid in(...).
    /// </summary>
    private string Branch { get { return (string)Session["PortfolioPerformanceFO.Branch"]; } set { Session["PortfolioPerformanceFO.Branch"] = value; } }
    int pageindex;
    private string Expiry { get { return (string)Session["PortfolioPerformanceFO.Expiry"]; } set { Session["PortfolioPerformanceFO.Expiry"] = value; } }
    private string Product { get { return (string)Session["PortfolioPerformanceFO.Product"]; } set { Session["PortfolioPerformanceFO.Product"] = value; } }
    /// <summary>
    /// Reply text built by RaiseCallbackEvent and returned by GetCallbackResult within the same
    /// callback request; it stays null when the callback kind is not recognised.
    /// </summary>
    string data;

    #region PageLoad
    /// <summary>
    /// Runs on every request, including callbacks. A missing session user id only queues the
    /// client-side SignOff() script; the rest of the method still runs.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
        }
        // First load only: forgets client, group and branch choices left in the session by an
        // earlier visit, queues the client Page_Load() script and seeds the date editors.
        if (!IsPostBack)
        {
            Clients = null;
            Group = null;
            Branch = null;
            Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript", "<script language='javascript'>Page_Load();</script>");
            date();
        }
        // Registers a CallServer(arg, context) JavaScript function on every request, so the page
        // can start callbacks that reach RaiseCallbackEvent, with ReceiveServerData receiving the
        // string from GetCallbackResult.
        string callref = Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", "context");
        string callbackScript = "function CallServer(arg, context){ " + callref + ";}";
        Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CallServer", callbackScript, true);
    }
    #endregion

    /// <summary>
    /// Zero-based index of the client shown in cmbclient, kept in ViewState so the paging buttons
    /// survive post-backs; it returns 0 when unset. The stored value is read back through
    /// Convert.ToInt16, so it has to lie between -32768 and 32767.
    /// </summary>
    public int CurrentPage
    {
        get
        {
            if (this.ViewState["CurrentPage"] == null)
                return 0;
            else
                return Convert.ToInt16((this.ViewState["CurrentPage"]).ToString());
        }

        set
        { this.ViewState["CurrentPage"] = value; }
    }
    /// <summary>
    /// Index of the last client of the current group, that is client count minus one: 0 for a
    /// single client and -1 when the group has none. It defaults to 0 when ViewState holds nothing.
    /// </summary>
    public int LastPage
    {
        get
        {
            if (this.ViewState["LastPage"] == null)
                return 0;
            else
                return Convert.ToInt16((this.ViewState["LastPage"]).ToString());
        }

        set
        { this.ViewState["LastPage"] = value; }
    }
    #region Callback Function
    /// <summary>
    /// Parses a callback argument of the form Kind~key;label,key;label and stores the keys in the
    /// matching session property. For Clients and Expiry each key is cut at its first '-' and
    /// wrapped in quotes, with embedded quotes doubled; other kinds keep the keys raw. Example:
    /// Clients~CL1-A;One,CL2-B;Two stores 'CL1','CL2' in Clients and replies
    /// Clients~'CL1';One,'CL2';Two.
    /// </summary>
    void ICallbackEventHandler.RaiseCallbackEvent(String eventArgument)
    {
        String strvalue = eventArgument.ToString();

        // values[0] is the kind and values[1] the item list. An argument without '~' fails with an
        // index error on the next line, and so does any item lacking a ';' further down.
        string[] values = strvalue.Split('~');

        string[] strSplitval = (values[1]).Split(',');
        string tables = "", tableswithkeyvalue = "";
        for (int j = 0; j < strSplitval.Length; j++)
        {
            // Product, Group, Branch or any other kind: the key before ';' is used as it stands,
            // and the label after it is kept only for the echo.
            if (values[0] != "Clients" && values[0] != "Expiry")
            {
                string[] strtable = strSplitval[j].Split(';');
                if (tables == "")
                {
                    // The first item starts both lists and later items are appended after a comma,
                    // so neither list has a leading separator; for Product~P1;A,P2;B, tables ends
                    // as P1,P2.
                    tables = strtable[0];
                    tableswithkeyvalue = strtable[0] + ";" + strtable[1];
                }
                else
                {
                    tables = tables + "," + strtable[0];
                    tableswithkeyvalue = tableswithkeyvalue + "," + strtable[0] + ";" + strtable[1];
                }
            }
            else
            {
                // Only the text before the first '-' of the key is kept, so CL1-A becomes CL1; a
                // key without '-' is kept whole.
                string[] strClientnum = strSplitval[j].Split(';');

                string[] res = strClientnum[0].Split('-');
                if (tables == "")
                {
                    // The quoted and escaped form goes into the list later used inside SQL IN
                    // clauses, while the echo list keeps the quoted but unescaped key for the
                    // browser.
                    tables = "'" + res[0].Replace("'", "''") + "'";
                    tableswithkeyvalue = "'" + res[0] + "';" + strClientnum[1];
                }
                else
                {
                    tables = tables + ",'" + res[0].Replace("'", "''") + "'";
                    tableswithkeyvalue = tableswithkeyvalue + ",'" + res[0] + "';" + strClientnum[1];
                }
            }
        }

        // Dispatch on the kind. Clients, Expiry and Product echo key;label pairs back to the
        // browser, Group and Branch echo only the key list, and any other kind leaves data null
        // and stores nothing.
        if (values[0] == "Clients")
        {
            Clients = tables;
            data = "Clients~" + tableswithkeyvalue;
        }
        else if (values[0] == "Expiry")
        {
            Expiry = tables;
            data = "Expiry~" + tableswithkeyvalue;
        }
        else if (values[0] == "Product")
        {
            Product = tables;
            data = "Product~" + tableswithkeyvalue;
        }
        else if (values[0] == "Group")
        {
            Group = tables;
            data = "Group~" + tables;
        }

        else if (values[0] == "Branch")
        {
            Branch = tables;
            data = "Branch~" + tables;

        }
    }

    /// <summary>
    /// Returns the reply prepared by RaiseCallbackEvent; ASP.NET calls it after RaiseCallbackEvent
    /// in the same request, so data is already set.
    /// </summary>
    string ICallbackEventHandler.GetCallbackResult()
    {

        return data;
    }

    #endregion
    #region date
    /// <summary>
    /// Sets the edit format of the three date editors and seeds their defaults. The range editors
    /// take the two latest distinct equity_effectuntil dates of the current year up to the current
    /// month: dtto gets the latest, and dtfrom the day after the one before it. With fewer than two
    /// such dates the range editors keep the values they already had. dtfor gets the date returned
    /// by GetDate.
    /// </summary>
    private void date()
    {
        dtfor.EditFormatString = oconverter.GetDateFormat("Date");
        dtfrom.EditFormatString = oconverter.GetDateFormat("Date");
        dtto.EditFormatString = oconverter.GetDateFormat("Date");
        DataTable dt_asondate = new DataTable();
        dt_asondate = oDBEngine.GetDataTable("master_equity", " DISTINCT top 2 equity_effectuntil", "  month(equity_effectuntil)<=month(getdate()) and year(equity_effectuntil)=year(getdate())", " equity_effectuntil desc");


        if (dt_asondate.Rows.Count == 2)
        {
            // Rebuilding the date from year, month and day drops the time of day before one day is
            // added, so a second-latest value at 16:30 on a month's 14th gives dtfrom at 00:00 on
            // the 15th.
            dtfrom.Value = new DateTime(Convert.ToDateTime(dt_asondate.Rows[1][0].ToString()).Year, Convert.ToDateTime(dt_asondate.Rows[1][0].ToString()).Month, Convert.ToDateTime(dt_asondate.Rows[1][0].ToString()).Day).AddDays(1);
            dtto.Value = System.Convert.ToDateTime(dt_asondate.Rows[0][0].ToString());
        }

        // GetDateTimeFormats returns the database date in every standard format; the third entry
        // is parsed back into a DateTime for dtfor.
        string[] date = oDBEngine.GetDate().GetDateTimeFormats();
        dtfor.Value = System.Convert.ToDateTime(date[2]);
    }
    #endregion
    /// <summary>
    /// Fills the group type dropdown when group mode ("1") is chosen and no group ids have yet come
    /// from the callback; once Group holds ids the list is left as it is.
    /// </summary>
    protected void btnhide_Click(object sender, EventArgs e)
    {
        if (ddlGroup.SelectedItem.Value.ToString() == "1" && Group == null)
        {
            BindGroup();
        }
    }

    // Quotes each item of a comma separated id list for use inside an SQL IN clause.
    private static string QuoteList(string list)
    {
        // A null list stays null, so a caller gets no quotes at all when nothing was chosen.
        if (list == null)
            return null;
        // Each item is wrapped in quotes with embedded quotes doubled: G1,G2 becomes 'G1','G2' and
        // O'X becomes 'O''X'. An empty string yields a single pair of quotes.
        string[] items = list.Split(',');
        for (int k = 0; k < items.Length; k++)
        {
            items[k] = "'" + items[k].Replace("'", "''") + "'";
        }
        return string.Join(",", items);
    }

    /// <summary>
    /// Rebuilds Clients from the database when either the all-clients or the POA-clients radio
    /// button is checked; otherwise Clients keeps the quoted list the callback stored. Both modes
    /// share four cases: all clients of a group type, of chosen groups, of the user's branch
    /// hierarchy, or of chosen branches. The POA mode adds the condition that the contact appears
    /// in tbl_master_contactdpdetails with dpd_POA=1. Only contacts whose internal id starts with
    /// CL are taken, and the result is a quoted list such as 'CL1','CL2', or null when nothing
    /// matches.
    /// </summary>
    private void fn_Client()
    {
        if (rdbClientALL.Checked)
        {
            // Starting from null means the first id found is written without a leading comma, and
            // an empty result leaves Clients null.
            Clients = null;
            // Group mode: clients are found through their membership rows in tbl_trans_group.
            if (ddlGroup.SelectedItem.Value.ToString() == "1")
            {
                // Every group of the chosen group type. The placeholder entry with value "0" means
                // no type was chosen, and Clients then stays null.
                if (rdddlgrouptypeAll.Checked)
                {
                    if (ddlgrouptype.SelectedItem.Value.ToString() != "0")
                    {
                        DataTable dt = new DataTable();
                        // The group type text is matched against gpm_type with its single quotes
                        // doubled.
                        dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in(select grp_contactid from tbl_trans_group where  grp_groupmaster in(select gpm_id from tbl_master_groupmaster where gpm_type='" + ddlgrouptype.SelectedItem.Text.ToString().Replace("'", "''") + "'))");
                        if (dt.Rows.Count > 0)
                        {
                            // Each id is appended in quotes, so rows CL1 and CL2 give 'CL1','CL2'.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (Clients == null)
                                {
                                    Clients = "'" + dt.Rows[i][0].ToString() + "'";
                                }
                                else
                                {
                                    Clients = Clients + ",'" + dt.Rows[i][0].ToString() + "'";
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Only the groups chosen through the callback; their raw ids are quoted by
                    // QuoteList.
                    DataTable dt = new DataTable();
                    dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in(select grp_contactid from tbl_trans_group where grp_groupmaster in(" + QuoteList(Group) + "))");
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (Clients == null)
                            {
                                Clients = "'" + dt.Rows[i][0].ToString() + "'";
                            }
                            else
                            {
                                Clients = Clients + ",'" + dt.Rows[i][0].ToString() + "'";
                            }
                        }
                    }
                }
            }
            else if (rdbranchAll.Checked)
            {
                // Branch mode, all branches: the ids come from the session value
                // userbranchHierarchy, which is inserted into the SQL text as it stands.
                DataTable dt = new DataTable();
                dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%'  and cnt_branchid in(" + Session["userbranchHierarchy"].ToString() + ")");
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (Clients == null)
                        {
                            Clients = "'" + dt.Rows[i][0].ToString() + "'";
                        }
                        else
                        {
                            Clients = Clients + ",'" + dt.Rows[i][0].ToString() + "'";
                        }
                    }
                }
            }
            else
            {
                // Branch mode with branches chosen through the callback, quoted by QuoteList.
                DataTable dt = new DataTable();
                dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_branchid in(" + QuoteList(Branch) + ")");
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (Clients == null)
                        {
                            Clients = "'" + dt.Rows[i][0].ToString() + "'";
                        }
                        else
                        {
                            Clients = Clients + ",'" + dt.Rows[i][0].ToString() + "'";
                        }
                    }
                }
            }
        }

        else if (radPOAClient.Checked)
        {
            // POA mode mirrors the four cases above with the extra dpd_POA=1 filter, and it too
            // starts from null.
            Clients = null;
            if (ddlGroup.SelectedItem.Value.ToString() == "1")
            {
                if (rdddlgrouptypeAll.Checked)
                {
                    if (ddlgrouptype.SelectedItem.Value.ToString() != "0")
                    {
                        DataTable dt = new DataTable();
                        // Same group-type lookup as the all-clients mode, narrowed to contacts
                        // listed with dpd_POA=1.
                        dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_internalid in(select grp_contactid from tbl_trans_group where  grp_groupmaster in(select gpm_id from tbl_master_groupmaster where gpm_type='" + ddlgrouptype.SelectedItem.Text.ToString().Replace("'", "''") + "'))");
                        if (dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (Clients == null)
                                {
                                    Clients = "'" + dt.Rows[i][0].ToString() + "'";
                                }
                                else
                                {
                                    Clients = Clients + ",'" + dt.Rows[i][0].ToString() + "'";
                                }
                            }
                        }
                    }
                }
                else
                {
                    DataTable dt = new DataTable();
                    // Chosen groups, narrowed to contacts listed with dpd_POA=1.
                    dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_internalid in(select grp_contactid from tbl_trans_group where grp_groupmaster in(" + QuoteList(Group) + "))");
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (Clients == null)
                            {
                                Clients = "'" + dt.Rows[i][0].ToString() + "'";
                            }
                            else
                            {
                                Clients = Clients + ",'" + dt.Rows[i][0].ToString() + "'";
                            }
                        }
                    }
                }
            }
            else if (rdbranchAll.Checked)
            {
                DataTable dt = new DataTable();
                // Branch hierarchy from the session, narrowed to contacts listed with dpd_POA=1.
                dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%'  and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_branchid in(" + Session["userbranchHierarchy"].ToString() + ")");
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (Clients == null)
                        {
                            Clients = "'" + dt.Rows[i][0].ToString() + "'";
                        }
                        else
                        {
                            Clients = Clients + ",'" + dt.Rows[i][0].ToString() + "'";
                        }
                    }
                }
            }
            else
            {
                DataTable dt = new DataTable();
                // Chosen branches, narrowed to contacts listed with dpd_POA=1.
                dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_branchid in(" + QuoteList(Branch) + ")");
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (Clients == null)
                        {
                            Clients = "'" + dt.Rows[i][0].ToString() + "'";
                        }
                        else
                        {
                            Clients = Clients + ",'" + dt.Rows[i][0].ToString() + "'";
                        }
                    }
                }

            }
        }
    }

    // Get Group name from GroupType.
    public void BindGroup()
    {
        // Clearing first keeps repeated calls from stacking items. Each distinct gpm_Type is both
        // text and value, and the placeholder with value "0" sits at index 0 whether or not any
        // types exist; fn_Client reads that value as no type chosen.
        ddlgrouptype.Items.Clear();
        DataTable dt = oDBEngine.GetDataTable("tbl_master_groupmaster", "distinct gpm_Type", null);
        if (dt.Rows.Count > 0)
        {
            ddlgrouptype.DataSource = dt;
            ddlgrouptype.DataTextField = "gpm_Type";
            ddlgrouptype.DataValueField = "gpm_Type";
            ddlgrouptype.DataBind();
            ddlgrouptype.Items.Insert(0, new ListItem("Select GroupType", "0"));
            dt.Dispose();
        }
        else
        {

            ddlgrouptype.Items.Insert(0, new ListItem("Select GroupType", "0"));
        }
    }

    // Show Button
    protected void btnshow_Click(object sender, EventArgs e)
    {
        // procedure stores its result in ViewState, which is why ds is read back from there right
        // after.
        procedure();
        ds = (DataSet)ViewState["dataset"];
        if (ds != null && ds.Tables[0].Rows.Count > 0)
        {
            // Binding happens only when the first result table has rows. Paging restarts at the
            // first client, and cmbgroup is filled before the client list because ddlbandforClient
            // reads cmbgroup's selected item.
            CurrentPage = 0;
            ddlbandforgroup();
            ddlbandforClient();
        }
    }

    // Procedure Call for Show Button & Print Button
    private void procedure()
    {
        // fn_Client must run first so Clients holds the final quoted client list passed as
        // @clients.
        fn_Client();
        String schemeType = null;

        // Each checked instrument type adds a prefix match on EQUITY_SERIES; with values X and Y
        // checked, schemeType becomes (EQUITY_SERIES LIKE  'X%' or EQUITY_SERIES LIKE 'Y%' ) once
        // the closing bracket is added.
        foreach (ListItem item in chkinstrutype.Items)
        {
            if (item.Selected)
            {
                if (schemeType == null)
                {
                    schemeType = "(EQUITY_SERIES LIKE  '" + item.Value + "%'";
                }
                else
                {
                    schemeType = schemeType + " or EQUITY_SERIES LIKE '" + item.Value + "%'";
                }
            }
        }
        // The stored procedure is called only when at least one instrument type is checked.
        if (schemeType != null)
        {
            schemeType = schemeType + " )";
            // The connection is disposed in the finally block; SqlDataAdapter.Fill opens and
            // closes a closed connection by itself.
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]);
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection;
                cmd.CommandText = "[Sp_PerformanceReportFO]";
                cmd.CommandType = CommandType.StoredProcedure;
                // Company and segment come from the session, and usersegid must parse as an
                // integer.
                cmd.Parameters.AddWithValue("@companyid", Session["LastCompany"].ToString());
                cmd.Parameters.AddWithValue("@segment", Convert.ToInt32(Session["usersegid"].ToString()));
                // Date mode "0" reports a single date: @fromdate gets the text NA and @todate the
                // dtfor value. Any other mode sends the dtfrom to dtto range.
                if (ddldate.SelectedItem.Value.ToString() == "0")
                {
                    cmd.Parameters.AddWithValue("@fromdate", "NA");
                    cmd.Parameters.AddWithValue("@todate", dtfor.Value);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@fromdate", dtfrom.Value);
                    cmd.Parameters.AddWithValue("@todate", dtto.Value);
                }
                cmd.Parameters.AddWithValue("@clients", Clients);
                cmd.Parameters.AddWithValue("@MasterSegment", HttpContext.Current.Session["ExchangeSegmentID"].ToString());
                // ALL turns off the product filter; otherwise the raw Product key list from the
                // callback is sent.
                if (rdbunderlyingall.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@Seriesid", "ALL");
                }
                else
                {
                    cmd.Parameters.AddWithValue("@Seriesid", Product);
                }
                // ALL turns off the expiry filter; otherwise the quoted Expiry list from the
                // callback is sent.
                if (rdbExpiryAll.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@Expiry", "ALL");
                }
                else
                {
                    cmd.Parameters.AddWithValue("@Expiry", Expiry);
                }
                // Branch grouping sends the literal BRANCH, and group grouping sends the chosen
                // group type's text, trimmed.
                if (ddlGroup.SelectedItem.Value.ToString() == "0")
                {
                    cmd.Parameters.AddWithValue("@grptype", "BRANCH");
                }
                else
                {
                    cmd.Parameters.AddWithValue("@grptype", ddlgrouptype.SelectedItem.Text.ToString().Trim());
                }
                cmd.Parameters.AddWithValue("@mtmcalbasis", ddlmtmcalbasis.SelectedItem.Value.ToString().Trim());
                cmd.Parameters.AddWithValue("@rpttype", ddlrpttype.SelectedItem.Value.ToString().Trim());
                cmd.Parameters.AddWithValue("@instrutype", schemeType);
                // Screen output sends SHOW and anything else PRINT. btnprint_Click reruns this
                // method, so the flag follows the radio button checked when Print is pressed.
                if (rbScreen.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@PRINTCHK", "SHOW");
                }
                else
                {
                    cmd.Parameters.AddWithValue("@PRINTCHK", "PRINT");
                }

                if (ChkDISTRIBUTION.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@CHKDISTRIBUTION", "CHK");
                }
                else
                {
                    cmd.Parameters.AddWithValue("@CHKDISTRIBUTION", "UNCHK");
                }
                SqlDataAdapter sda = new SqlDataAdapter();
                sda.SelectCommand = cmd;
                // CommandTimeout 0 lets the procedure run without a time limit.
                cmd.CommandTimeout = 0;
                // Reset drops the tables and schema of any earlier fill before Fill adds new ones,
                // so Tables[0] is this run's first result set.
                ds.Reset();
                sda.Fill(ds);
                sda.Dispose();
                // The DataSet is cached in ViewState so paging and group navigation can reuse it
                // on later post-backs without querying again; it travels to the browser and back
                // with the page.
                ViewState["dataset"] = ds;
                // An empty first table triggers NORECORD(1) in the browser. The empty DataSet is
                // still cached, and btnshow_Click then skips binding.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "NORECORD3", "NORECORD(1);", true);
                }
            }
            finally
            {
                if (sqlConnection != null) ((IDisposable)sqlConnection).Dispose();
            }
        }
        else
        {
            // NORECORD(2) runs in the browser when no instrument type was checked.
            // ViewState["dataset"] is not touched here, so it keeps any result stored by an
            // earlier run.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "NORECORD3", "NORECORD(2);", true);
        }
    }

    // DDL binding Group.
    private void ddlbandforgroup()
    {
        // DataView.ToTable(true, ...) keeps one row per distinct GRPID/GRPNAME pair, in order of
        // first appearance. With no rows cmbgroup keeps its earlier items.
        ds = (DataSet)ViewState["dataset"];
        DataView dv = new DataView(ds.Tables[0]);
        dtgroupcontactid = dv.ToTable(true, new string[2] { "GRPID", "GRPNAME" });
        if (dtgroupcontactid.Rows.Count > 0)
        {
            cmbgroup.DataSource = dtgroupcontactid;
            cmbgroup.DataValueField = "GRPID";
            cmbgroup.DataTextField = "GRPNAME";
            cmbgroup.DataBind();
        }
    }

    // DDL binding Client.
    private void ddlbandforClient()
    {
        // Filtering through DefaultView sets RowFilter on the table's shared default view;
        // htmltable and export set their own filter on that same view before reading it.
        ds = (DataSet)ViewState["dataset"];
        DataView dv = new DataView();
        dv = ds.Tables[0].DefaultView;
        // Restricts the rows to the selected group, for example GRPID='G1', so the distinct client
        // list below covers that group only.
        dv.RowFilter = "GRPID='" + cmbgroup.SelectedItem.Value + "'";
        DataTable dt = new DataTable();
        dt = dv.ToTable();


        DataView view = new DataView(dt);
        // One row per distinct CUSTOMERID/CLIENTNAME pair, in order of first appearance within the
        // group.
        Distinctclient = view.ToTable(true, new string[2] { "CUSTOMERID", "CLIENTNAME" });

        if (Distinctclient.Rows.Count > 0)
        {
            cmbclient.DataSource = Distinctclient;
            cmbclient.DataValueField = "CUSTOMERID";
            cmbclient.DataTextField = "CLIENTNAME";
            cmbclient.DataBind();
        }
        // Caching the list lets bind_Details and the paging buttons work on later post-backs.
        // LastPage becomes count minus one, so three clients give LastPage 2 and no clients give
        // -1.
        ViewState["clients"] = Distinctclient;
        LastPage = Distinctclient.Rows.Count - 1;
        // Every group change restarts at its first client and renders it at once.
        CurrentPage = 0;
        bind_Details();
    }

    // Pagination for Client.
    private void bind_Details()
    {
        // cmbclient's selected index doubles as the page number: page n shows the client at index
        // n of the cached list.
        Distinctclient = (DataTable)ViewState["clients"];
        cmbclient.SelectedIndex = CurrentPage;
        // The counter shows a one-based position, so CurrentPage 2 in a list of 5 clients gives 3
        // of 5 Record. With no clients (LastPage -1) the text is left as it was.
        if (LastPage > -1)
        {
            listRecord.Text = (CurrentPage + 1) + " of " + Distinctclient.Rows.Count.ToString() + " Record.";

        }
        // htmltable renders the selected client; then the client Display() script runs and the
        // paging buttons are shown, hidden, enabled or disabled for the new position.
        htmltable();
        ScriptManager.RegisterStartupScript(this, this.GetType(), "Display", "Display();", true);
        ShowHidePreviousNext_of_Clients();
    }
    #region Click Events
    /// <summary>
    /// With one client (LastPage 0) or none (-1), all four buttons are hidden. Otherwise First and
    /// Previous are disabled on the first client, Next and Last on the last, and all four are
    /// enabled in between. When LastPage is 0 the final branch enables the hidden buttons.
    /// </summary>
    private void ShowHidePreviousNext_of_Clients()
    {
        if (LastPage == 0 || LastPage == -1)
        {
            ASPxFirst.Style["Display"] = "none";
            ASPxPrevious.Style["Display"] = "none";
            ASPxNext.Style["Display"] = "none";
            ASPxLast.Style["Display"] = "none";
        }
        else
        {
            ASPxFirst.Style["Display"] = "Display";
            ASPxPrevious.Style["Display"] = "Display";
            ASPxNext.Style["Display"] = "Display";
            ASPxLast.Style["Display"] = "Display";
        }
        if ((CurrentPage == LastPage) && (LastPage != 0))
        {
            ASPxFirst.Enabled = true;
            ASPxPrevious.Enabled = true;
            ASPxNext.Enabled = false;
            ASPxLast.Enabled = false;
        }
        else if ((CurrentPage == 0) && (LastPage != 0))
        {
            ASPxFirst.Enabled = false;
            ASPxPrevious.Enabled = false;
            ASPxNext.Enabled = true;
            ASPxLast.Enabled = true;
        }
        else
        {
            ASPxFirst.Enabled = true;
            ASPxPrevious.Enabled = true;
            ASPxNext.Enabled = true;
            ASPxLast.Enabled = true;
        }
    }
    #endregion
    /// <summary>
    /// Each paging handler resets hiddencount to "0" before rendering. First and Last jump without
    /// checks.
    /// </summary>
    protected void ASPxFirst_Click(object sender, EventArgs e)
    {
        hiddencount.Value = "0";
        CurrentPage = 0;
        bind_Details();
    }
    /// <summary>
    /// Previous and Next move only while the new index stays within 0 to LastPage, so clicks at
    /// either end do nothing.
    /// </summary>
    protected void ASPxPrevious_Click(object sender, EventArgs e)
    {
        if (CurrentPage > 0)
        {
            hiddencount.Value = "0";
            CurrentPage -= 1;
            bind_Details();
        }
    }
    protected void ASPxNext_Click(object sender, EventArgs e)
    {
        if (CurrentPage < LastPage)
        {
            hiddencount.Value = "0";
            CurrentPage += 1;
            bind_Details();
        }
    }
    protected void ASPxLast_Click(object sender, EventArgs e)
    {
        hiddencount.Value = "0";
        CurrentPage = LastPage;
        bind_Details();
    }

    // Binding Details
    private void htmltable()
    {
        // Renders the client selected in cmbclient from the cached first result table. A title
        // goes into DIVdisplayPERIOD, and a detail table goes into the display control with one
        // row per position, a subtotal after each run of rows with the same MASTERPRODUCTID, then
        // client and branch/group totals. The selected client must have at least one row, since
        // UCC, the last subtotal and both totals are read from its first and last rows.
        ds = (DataSet)ViewState["dataset"];
        string header = string.Empty, display = string.Empty;
        // The column count of the result table is used only as the colspan of the title and
        // client-name rows.
        int dscol = ds.Tables[0].Columns.Count;

        // In group mode the group type text is added in brackets, so group mode with type X over a
        // single date reads <grouping> Wise [X]Report For <date>; branch mode has no bracket part.
        string groupHeader = null;
        if (ddlGroup.SelectedItem.Value.ToString() == "1")
        {
            groupHeader = "[" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "]";
        }
        if (ddldate.SelectedItem.Value.ToString() == "0")
        {
            groupHeader = ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise " + groupHeader + "Report For " + oconverter.ArrangeDate2(dtfor.Value.ToString());
        }
        else
        {
            groupHeader = ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise " + groupHeader + "Report Period " + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " - " + oconverter.ArrangeDate2(dtto.Value.ToString());
        }
        // Convert.ToChar(34) is the double-quote character, so this writes border="1" and
        // class="gridcellleft".
        header = "<table width=\"100%\" border=" + Convert.ToChar(34) + 1 + Convert.ToChar(34) + " cellpadding=" + 0 + " cellspacing=" + 0 + " class=" + Convert.ToChar(34) + "gridcellleft" + Convert.ToChar(34) + ">";

        header = header + "<tr><td align=\"left\" colspan=" + dscol + " style=\"color:Blue;\">" + groupHeader + "</td></tr></table>";
        display = "<table width=\"100%\" border=" + Convert.ToChar(34) + 1 + Convert.ToChar(34) + " cellpadding=" + 0 + " cellspacing=" + 0 + " class=" + Convert.ToChar(34) + "gridcellleft" + Convert.ToChar(34) + ">";


        DataView dv_client = new DataView();
        dv_client = ds.Tables[0].DefaultView;
        // Sets the shared default view's filter to the selected client's CUSTOMERID; the rest of
        // the method reads the copy made by ToTable.
        dv_client.RowFilter = "CUSTOMERID='" + cmbclient.SelectedItem.Value + "'";
        DataTable dt_clientdetails = new DataTable();
        dt_clientdetails = dv_client.ToTable();

        display += "<tr style=\"background-color:lavender ;text-align:left\">";
        // Rows[0] must exist here; a client with no rows in the first table throws when its UCC is
        // read.
        display += "<td align=\"left\" colspan=" + dscol + ">Client Name :&nbsp;<b>" + cmbclient.SelectedItem.Text.ToString().Trim() + "</b>[ <b>" + dt_clientdetails.Rows[0]["UCC"].ToString() + " </b> ]</td></tr>";
        // Header columns: four fixed, B/F Qty only in period mode ("1"), five fixed, then Close
        // Price, MTM and Total P/L once each for basis "1" (instrument) or "2" (asset) and twice
        // for any other basis, then Exposure. Basis "1" in single-date mode thus gives 13 columns,
        // and both bases in period mode give 17.
        display += "<tr style=\"background-color: #DBEEF3;\">";
        display += "<td align=\"center\" ><b>Asset</b></td>";
        display += "<td align=\"center\" ><b>Instr. </br> Type</b></td>";
        display += "<td align=\"center\" ><b>Expiry </br> Date</b></td>";
        display += "<td align=\"center\"><b>Strike </br> Price</b></td>";

        if (ddldate.SelectedItem.Value.ToString() == "1")
        {
            display += "<td align=\"center\"><b>B/F Qty</b></td>";
        }
        display += "<td align=\"center\"><b>Buy </br> Qty</b></td>";
        display += "<td align=\"center\"><b>Sell </br> Qty</b></td>";
        display += "<td align=\"center\"><b>Booked </br> P/L</b></td>";
        display += "<td align=\"center\"><b>C/F  Qty</b></td>";
        display += "<td align=\"center\"><b>Avg. </br> Cost </br> (Residual)</b></td>";
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            display += "<td align=\"center\"><b>Close </br> Price </br> (Instrmnt)</b></td>";
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            display += "<td align=\"center\"><b>Close </br> Price </br> (Asset)</b></td>";
        }
        else
        {
            display += "<td align=\"center\"><b>Close </br> Price </br> (Instrmnt)</b></td>";
            display += "<td align=\"center\"><b>Close </br> Price </br> (Asset)</b></td>";
        }
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            display += "<td align=\"center\"><b>MTM </br>(Instr.</br> Close)</b></td>";
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            display += "<td align=\"center\"><b>MTM </br>(Asset. </br> Close)</b></td>";
        }
        else
        {
            display += "<td align=\"center\"><b>MTM </br>(Instr.</br> Close)</b></td>";
            display += "<td align=\"center\"><b>MTM </br>(Asset.</br> Close)</b></td>";
        }
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            display += "<td align=\"center\"><b>Total </br> P/L </br> (Instr.</br> Close)</b></td>";
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            display += "<td align=\"center\"><b>Total </br> P/L </br> (Asset.</br> Close)</b></td>";
        }
        else
        {
            display += "<td align=\"center\"><b>Total </br> P/L </br> (Instr.</br> Close)</b></td>";
            display += "<td align=\"center\"><b>Total </br> P/L </br> (Asset.</br> Close)</b></td>";
        }
        display += "<td align=\"center\"><b>Exposure</b></td>";

        display += "</tr>";


        // rowcol counts every rendered row to alternate colours through GetRowColor, and assetname
        // holds the previous row's MASTERPRODUCTID. A subtotal is emitted whenever MASTERPRODUCTID
        // differs from the previous row, so rows of one product must be adjacent to share a single
        // subtotal.
        int rowcol = 0;
        String assetname = null;
        int i = 0;
        // i is declared outside the loop because the closing subtotal after the loop reads Rows[i
        // - 1], the last row.
        for (; i < dt_clientdetails.Rows.Count; i++)
        {
            // A change of product after the first row closes the previous product with a subtotal
            // row built from the previous row's MASTERPRODUCTID_* columns. Its cells line up with
            // the header: colspan 6 covers the first six columns, an extra blank keeps the count
            // right when B/F Qty is shown, Booked P/L follows, colspan 2 spans C/F Qty and Avg.
            // Cost, blanks fill the Close Price columns, then the MTM, Total P/L and Exposure
            // values follow.
            if (assetname != null && assetname != dt_clientdetails.Rows[i]["MASTERPRODUCTID"].ToString())
            {
                rowcol++;

                // Row ids carry the row number and its colour, such as tr_id3&White, and a click
                // passes that id to the page's heightlight script.
                display += "<tr id=\"tr_id" + rowcol + "&" + GetRowColor(rowcol) + "\" onclick=heightlight(this.id) style=\"background-color: " + GetRowColor(rowcol) + " ;text-align:center\">";
                display += "<td align=\"left\" colspan=6>&nbsp;</td>";//col 6

                if (ddldate.SelectedItem.Value.ToString() == "1")
                {
                    display += "<td align=\"left\" >&nbsp;</td>";//col 7
                }

                // A null value renders as a blank left-aligned cell; the same pattern repeats for
                // every data cell below.
                if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_BOOKEDPL"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_BOOKEDPL"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
                display += "<td align=\"left\" colspan=2 >&nbsp;</td>";

                // For one basis a single blank covers the Close Price column before the MTM value;
                // for both bases a colspan 2 blank covers both Close Price columns before the two
                // MTM values.
                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                    if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != System.DBNull.Value)
                    {
                        display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString() + "</td>";
                    }
                    else
                    {
                        display += "<td align=\"right\" >&nbsp;</td>";
                    }
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                    if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"] != System.DBNull.Value)
                    {
                        display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString() + "</td>";
                    }
                    else
                    {
                        display += "<td align=\"left\" >&nbsp;</td>";
                    }
                }
                else
                {
                    display += "<td align=\"left\" colspan=2>&nbsp;</td>";
                    if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != System.DBNull.Value)
                    {
                        display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString() + "</td>";
                    }
                    else
                    {
                        display += "<td align=\"left\" >&nbsp;</td>";
                    }
                    if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"] != System.DBNull.Value)
                    {
                        display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString() + "</td>";
                    }
                    else
                    {
                        display += "<td align=\"left\" >&nbsp;</td>";
                    }
                }

                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                    {
                        display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString() + "</td>";
                    }
                    else
                    {
                        display += "<td align=\"left\" >&nbsp;</td>";
                    }
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
                    {
                        display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString() + "</td>";
                    }
                    else
                    {
                        display += "<td align=\"left\" >&nbsp;</td>";
                    }
                }
                else
                {
                    if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                    {
                        display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString() + "</td>";
                    }
                    else
                    {
                        display += "<td align=\"left\" >&nbsp;</td>";
                    }
                    if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
                    {
                        display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString() + "</td>";
                    }
                    else
                    {
                        display += "<td align=\"left\" >&nbsp;</td>";
                    }
                }
                if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_EXPOSURE"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_EXPOSURE"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }

                display += "</tr>";
            }

            // Detail row for the current position, numbered after any subtotal row just written so
            // colours keep alternating.
            rowcol++;
            display += "<tr id=\"tr_id" + rowcol + "&" + GetRowColor(rowcol) + "\" onclick=heightlight(this.id) style=\"background-color: " + GetRowColor(rowcol) + " ;text-align:center\">";

            // The TICKERSYMBOL is shown only on the first row of each product; following rows of
            // the same product leave the Asset cell blank.
            if (assetname != dt_clientdetails.Rows[i]["MASTERPRODUCTID"].ToString())
            {
                if (dt_clientdetails.Rows[i]["TICKERSYMBOL"] != System.DBNull.Value)
                {
                    display += "<td align=\"left\" style=\"font-size:xx-small;color:#348017\" >" + dt_clientdetails.Rows[i]["TICKERSYMBOL"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }

            // Updated after the Asset cell so that the comparisons above always see the previous
            // row's product.
            assetname = dt_clientdetails.Rows[i]["MASTERPRODUCTID"].ToString();
            if (dt_clientdetails.Rows[i]["SERIES"] != System.DBNull.Value)
            {
                display += "<td align=\"left\" style=\"nowrap=nowrap;width:8%;font-size:xx-small;\">" + dt_clientdetails.Rows[i]["SERIES"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }

            if (dt_clientdetails.Rows[i]["EXPIRY"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["EXPIRY"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
            if (dt_clientdetails.Rows[i]["STRIKEPRICE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["STRIKEPRICE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }

            // B/F Qty appears only in period mode, matching the header.
            if (ddldate.SelectedItem.Value.ToString() == "1")
            {
                if (dt_clientdetails.Rows[i]["BFQTY"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["BFQTY"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            if (dt_clientdetails.Rows[i]["BUYQTY"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["BUYQTY"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
            if (dt_clientdetails.Rows[i]["SELLQTY"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["SELLQTY"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }

            if (dt_clientdetails.Rows[i]["BOOKEDPL"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["BOOKEDPL"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }

            if (dt_clientdetails.Rows[i]["CFQTY"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["CFQTY"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
            if (dt_clientdetails.Rows[i]["AVGCOSTRESEDUAL"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["AVGCOSTRESEDUAL"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }

            // Close price, MTM and Total P/L cells follow the same basis rule as the header: the
            // instrument or asset column alone for "1" or "2", both columns for any other value.
            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                if (dt_clientdetails.Rows[i]["CLOSEPRICEINSTRU"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["CLOSEPRICEINSTRU"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                if (dt_clientdetails.Rows[i]["CLOSEPRICEASSET"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["CLOSEPRICEASSET"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            else
            {
                if (dt_clientdetails.Rows[i]["CLOSEPRICEINSTRU"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["CLOSEPRICEINSTRU"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
                if (dt_clientdetails.Rows[i]["CLOSEPRICEASSET"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["CLOSEPRICEASSET"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                if (dt_clientdetails.Rows[i]["MTMINSTRUCLOSE"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["MTMINSTRUCLOSE"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                if (dt_clientdetails.Rows[i]["MTMASSETCLOSE"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["MTMASSETCLOSE"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            else
            {
                if (dt_clientdetails.Rows[i]["MTMINSTRUCLOSE"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["MTMINSTRUCLOSE"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
                if (dt_clientdetails.Rows[i]["MTMASSETCLOSE"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["MTMASSETCLOSE"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                if (dt_clientdetails.Rows[i]["TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["TOTALPLINSTRUCLOSE"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                if (dt_clientdetails.Rows[i]["TOTALPLASSETCLOSE"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["TOTALPLASSETCLOSE"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            else
            {
                if (dt_clientdetails.Rows[i]["TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["TOTALPLINSTRUCLOSE"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
                if (dt_clientdetails.Rows[i]["TOTALPLASSETCLOSE"] != System.DBNull.Value)
                {
                    display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["TOTALPLASSETCLOSE"].ToString() + "</td>";
                }
                else
                {
                    display += "<td align=\"left\" >&nbsp;</td>";
                }
            }
            // Column lookup by name in a DataRow ignores case when the name is unique, so Exposure
            // and EXPOSURE reach the same column.
            if (dt_clientdetails.Rows[i]["Exposure"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i]["EXPOSURE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }

            display += "</tr>";
        }
        // After the loop i equals the row count, so Rows[i - 1] is the last row and supplies the
        // closing subtotal of the final product.
        rowcol++;
        display += "<tr id=\"tr_id" + rowcol + "&" + GetRowColor(rowcol) + "\" onclick=heightlight(this.id) style=\"background-color: " + GetRowColor(rowcol) + " ;text-align:center\">";
        display += "<td align=\"left\" colspan=6>&nbsp;</td>";//col 6
        if (ddldate.SelectedItem.Value.ToString() == "1")
        {
            display += "<td align=\"left\" >&nbsp;</td>";//col 7
        }

        if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_BOOKEDPL"] != System.DBNull.Value)
        {
            display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_BOOKEDPL"].ToString() + "</td>";
        }
        else
        {
            display += "<td align=\"left\" >&nbsp;</td>";
        }
        display += "<td align=\"left\" colspan=2 >&nbsp;</td>";

        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            display += "<td align=\"left\" >&nbsp;</td>";
            if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            display += "<td align=\"left\" >&nbsp;</td>";
            if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else
        {
            display += "<td align=\"left\" colspan=2>&nbsp;</td>";
            if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
            if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else
        {
            if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
            if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        if (dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_EXPOSURE"] != System.DBNull.Value)
        {
            display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[i - 1]["MASTERPRODUCTID_EXPOSURE"].ToString() + "</td>";
        }
        else
        {
            display += "<td align=\"left\" >&nbsp;</td>";
        }
        display += "</tr>";


        // Client Total row: the CUSTOMERID_* columns are read from the selected client's first row
        // only, laid out like the product subtotals.
        rowcol++;

        display += "<tr id=\"tr_id" + rowcol + "&" + GetRowColor(rowcol) + "\" onclick=heightlight(this.id) style=\"background-color: " + GetRowColor(rowcol) + " ;text-align:center\">";
        display += "<td align=\"left\" colspan=6><B>Client Total :</B></td>";//col 6
        if (ddldate.SelectedItem.Value.ToString() == "1")
        {
            display += "<td align=\"left\" >&nbsp;</td>";//col 7
        }
        if (dt_clientdetails.Rows[0]["CUSTOMERID_BOOKEDPL"] != System.DBNull.Value)
        {
            display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["CUSTOMERID_BOOKEDPL"].ToString() + "</td>";
        }
        else
        {
            display += "<td align=\"left\" >&nbsp;</td>";
        }

        display += "<td align=\"left\" colspan=2 >&nbsp;</td>";

        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            display += "<td align=\"left\" >&nbsp;</td>";
            if (dt_clientdetails.Rows[0]["CUSTOMERID_MTMINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["CUSTOMERID_MTMINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            display += "<td align=\"left\" >&nbsp;</td>";
            if (dt_clientdetails.Rows[0]["CUSTOMERID_MTMASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["CUSTOMERID_MTMASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else
        {
            display += "<td align=\"left\" colspan=2 >&nbsp;</td>";
            if (dt_clientdetails.Rows[0]["CUSTOMERID_MTMINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["CUSTOMERID_MTMINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
            if (dt_clientdetails.Rows[0]["CUSTOMERID_MTMASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["CUSTOMERID_MTMASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            if (dt_clientdetails.Rows[0]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            if (dt_clientdetails.Rows[0]["CUSTOMERID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else
        {
            if (dt_clientdetails.Rows[0]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
            if (dt_clientdetails.Rows[0]["CUSTOMERID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        if (dt_clientdetails.Rows[0]["CUSTOMERID_EXPOSURE"] != System.DBNull.Value)
        {
            display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["CUSTOMERID_EXPOSURE"].ToString() + "</td>";
        }
        else
        {
            display += "<td align=\"left\" >&nbsp;</td>";
        }
        display += "</tr>";


        // Branch/Group Total row: the GROUP_* columns, also read from the selected client's first
        // row.
        rowcol++;
        display += "<tr id=\"tr_id" + rowcol + "&" + GetRowColor(rowcol) + "\" onclick=heightlight(this.id) style=\"background-color: " + GetRowColor(rowcol) + " ;text-align:center\">";
        display += "<td align=\"left\" colspan=6><B>Branch/Group Total :</B></td>";//col 6
        if (ddldate.SelectedItem.Value.ToString() == "1")
        {
            display += "<td align=\"left\" >&nbsp;</td>";//col 7
        }
        if (dt_clientdetails.Rows[0]["GROUP_BOOKEDPL"] != System.DBNull.Value)
        {
            display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["GROUP_BOOKEDPL"].ToString() + "</td>";
        }
        else
        {
            display += "<td align=\"left\" >&nbsp;</td>";
        }

        display += "<td align=\"left\" colspan=2 >&nbsp;</td>";

        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            display += "<td align=\"left\" >&nbsp;</td>";
            if (dt_clientdetails.Rows[0]["GROUP_MTMINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["GROUP_MTMINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            display += "<td align=\"left\" >&nbsp;</td>";
            if (dt_clientdetails.Rows[0]["GROUP_MTMASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["GROUP_MTMASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else
        {
            display += "<td align=\"left\" colspan=2>&nbsp;</td>";
            if (dt_clientdetails.Rows[0]["GROUP_MTMINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["GROUP_MTMINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
            if (dt_clientdetails.Rows[0]["GROUP_MTMASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["GROUP_MTMASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            if (dt_clientdetails.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            if (dt_clientdetails.Rows[0]["GROUP_TOTALPLASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["GROUP_TOTALPLASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        else
        {
            if (dt_clientdetails.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
            if (dt_clientdetails.Rows[0]["GROUP_TOTALPLASSETCLOSE"] != System.DBNull.Value)
            {
                display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["GROUP_TOTALPLASSETCLOSE"].ToString() + "</td>";
            }
            else
            {
                display += "<td align=\"left\" >&nbsp;</td>";
            }
        }
        if (dt_clientdetails.Rows[0]["GROUP_EXPOSURE"] != System.DBNull.Value)
        {
            display += "<td align=\"right\" style=\"font-size:xx-small;\">" + dt_clientdetails.Rows[0]["GROUP_EXPOSURE"].ToString() + "</td>";
        }
        else
        {
            display += "<td align=\"left\" >&nbsp;</td>";
        }
        display += "</tr>";

        // The local display string hides the page control of the same name, so this.display is
        // needed to reach the control.
        DIVdisplayPERIOD.InnerHtml = header;
        this.display.InnerHtml = display;
    }
    /// <summary>
    /// Even numbers give the tinted colour #fff0f5 and odd numbers White; the post-increment
    /// changes only the local copy after the test, so i=2 still counts as even.
    /// </summary>
    protected string GetRowColor(int i)
    {
        if (i++ % 2 == 0)
        {
            return "#fff0f5";
        }
        return "White";
    }
    #region Navigation [Group-wise and Client-wise]
    /// <summary>
    /// Moves through cmbgroup by command name: First, Next, Prev and Last adjust the selected
    /// index, while any other name is parsed as an integer into pageindex and leaves the index
    /// unchanged; a non-numeric name throws. The index is then kept within 0 to count minus one,
    /// and reaching or passing either end queues DisableC('N') or DisableC('P') in the browser.
    /// </summary>
    protected void NavigationLinkC_Click(object sender, CommandEventArgs e)
    {
        hiddencount.Value = "0";
        int selectindex = cmbgroup.SelectedIndex;
        int sum = cmbgroup.Items.Count;
        switch (e.CommandName)
        {
            case "First":
                selectindex = 0;
                break;
            case "Next":
                selectindex++;
                break;
            case "Prev":
                selectindex--;
                break;
            case "Last":
                selectindex = sum - 1;
                break;
            default:
                pageindex = int.Parse(e.CommandName.ToString());
                break;
        }
        // With 4 groups, Next from index 3 gives 4, which is set back to 3 and disables next;
        // First gives 0, which falls into the second branch and disables previous.
        if (selectindex >= sum)
        {
            selectindex = sum - 1;

            ScriptManager.RegisterStartupScript(this, this.GetType(), "hide", "DisableC('N');", true);
        }
        else if (selectindex <= 0)
        {
            selectindex = 0;
            ScriptManager.RegisterStartupScript(this, this.GetType(), "hide", "DisableC('P');", true);
        }
        cmbgroup.SelectedIndex = selectindex;


        // ddlbandforClient rebuilds the client list for the new group, resets CurrentPage to 0 and
        // already renders; the bind_Details call after it renders the same first client again.
        ddlbandforClient();
        bind_Details();
    }

    #endregion
    /// <summary>
    /// Reruns the query with the current filters, then prints the first result table through the
    /// portfoliorpt.rpt Crystal report as a PDF attachment named Portfolio Performance Report. A
    /// null cached DataSet ends the method without output.
    /// </summary>
    protected void btnprint_Click(object sender, EventArgs e)
    {
        procedure();

        ds = (DataSet)ViewState["dataset"];
        if (ds == null)
            return;

        ReportDocument rptdcmt = new ReportDocument();
        // Adds a byte-array Image column for the report; it stays empty unless the logo is loaded
        // below.
        ds.Tables[0].Columns.Add("Image", System.Type.GetType("System.Byte[]"));
        byte[] binrayContent;

        // The logo is embedded only when CHKLOGOPRINT is unchecked. If getLogoImage returns
        // anything but 1, an alert is queued and the report prints without the logo.
        if (CHKLOGOPRINT.Checked == false)
        {

            int ret = oconverter.getLogoImage(HttpContext.Current.Server.MapPath("..\\images\\logo.bmp"), out binrayContent);

            if (ret != 1)
            {
                ScriptManager.RegisterStartupScript(
                           HttpContext.Current.Handler as Page,
                           HttpContext.Current.GetType(),
                           "logo",
                           "alert('Logo not Found.');",
                           true);
            }
            else
            {
                // The same logo bytes are copied into every row of the first table.
                for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                {
                    ds.Tables[0].Rows[i]["Image"] = binrayContent;
                }
            }
        }

        string files = string.Empty;
        files = HttpContext.Current.Server.MapPath("..\\Reports\\portfoliorpt.rpt");


        rptdcmt.Load(files);
        rptdcmt.SetDataSource(ds.Tables[0]);
        try
        {
            // ExportToHttpResponse writes the PDF to the current response as an attachment. The
            // finally block disposes the report document and runs a garbage collection whether or
            // not the export succeeds.
            rptdcmt.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, HttpContext.Current.Response, true, "Portfolio Performance Report");
        }
        finally
        {
            rptdcmt.Dispose();
            GC.Collect();
        }
    }

    /// <summary>
    /// Builds a flat table from the cached result. Each group in cmbgroup gets a heading row, and
    /// each of that group's clients gets a name row, its positions from the second result table
    /// with asset headings and instrument and asset totals, and a closing block of totals and
    /// charges. cmbclient is rebound to each group's clients in turn, so afterwards it holds the
    /// clients of the last group that had any. Header and footer tables with the company name,
    /// report title and end marker are built at the end.
    /// </summary>
    private void export()
    {
        ds = (DataSet)ViewState["dataset"];
        DataTable dtExport = new DataTable();
        dtExport.Clear();

        // Columns follow the on-screen header: B/F Qty only in period mode, and one or two Close
        // Price, MTM and Total P/L columns depending on the basis.
        dtExport.Columns.Add("Asset", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Instr. Type", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Expiry", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Strike", System.Type.GetType("System.String"));
        if (ddldate.SelectedItem.Value.ToString() == "1")
        {
            dtExport.Columns.Add("B/F Qty", System.Type.GetType("System.String"));
        }
        dtExport.Columns.Add("Buy Qty", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Sell Qty", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Booked P/L", System.Type.GetType("System.String"));
        dtExport.Columns.Add("C/F Qty", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Avg.Cost (Residual)", System.Type.GetType("System.String"));
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            dtExport.Columns.Add("Close Price (Instrmnt)", System.Type.GetType("System.String"));
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            dtExport.Columns.Add("Close Price (Asset)", System.Type.GetType("System.String"));
        }
        else
        {
            dtExport.Columns.Add("Close Price (Instr)", System.Type.GetType("System.String"));
            dtExport.Columns.Add("Close Price (Asset)", System.Type.GetType("System.String"));
        }
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            dtExport.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            dtExport.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
        }
        else
        {
            dtExport.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
            dtExport.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
        }
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            dtExport.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            dtExport.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
        }
        else
        {
            dtExport.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
            dtExport.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
        }
        dtExport.Columns.Add("Exposure", System.Type.GetType("System.String"));
        int i, j;
        for (j = 0; j < cmbgroup.Items.Count; j++)
        {
            // Group heading row, written as <grouping> Name:<group name> in the Instr. Type
            // column.
            DataRow dr_wise = dtExport.NewRow();
            dr_wise["Instr. Type"] = (ddlGroup.SelectedItem.Text.ToString().Trim() + " Name:" + cmbgroup.Items[j].Text.ToString().Trim());
            dr_wise["Expiry"] = "Test";
            dtExport.Rows.Add(dr_wise);


            // The group's rows are picked from the first result table only to get its distinct
            // clients; the positions come from Tables[1], filtered per client below.
            ds = (DataSet)ViewState["dataset"];
            DataView dv = new DataView();
            dv = ds.Tables[0].DefaultView;
            dv.RowFilter = "GRPID='" + cmbgroup.Items[j].Value + "'";
            DataTable dt = new DataTable();
            dt = dv.ToTable();


            DataView view = new DataView(dt);
            Distinctclient = new DataTable();
            Distinctclient = view.ToTable(true, new string[2] { "CUSTOMERID", "CLIENTNAME" });
            // cmbclient is cleared and rebound only when the group has clients; otherwise it keeps
            // the previous group's clients, and those are listed again.
            if (Distinctclient.Rows.Count > 0)
            {
                cmbclient.Items.Clear();
                cmbclient.DataSource = Distinctclient;
                cmbclient.DataValueField = "CUSTOMERID";
                cmbclient.DataTextField = "CLIENTNAME";
                cmbclient.DataBind();
            }


            for (i = 0; i < cmbclient.Items.Count; i++)
            {
                DataRow dr_client = dtExport.NewRow();
                dr_client["Instr. Type"] = ("Client Name:" + cmbclient.Items[i].Text.ToString().Trim());
                dr_client["Expiry"] = "Test";
                dtExport.Rows.Add(dr_client);

                DataView dv_client = new DataView();
                dv_client = ds.Tables[1].DefaultView;
                dv_client.RowFilter = "CUSTOMERID='" + cmbclient.Items[i].Value + "'";
                DataTable dt_clientdetails = new DataTable();
                dt_clientdetails = dv_client.ToTable();

                // Three trackers drive the sub-headings: assetname holds the previous
                // TICKERSYMBOL, ticker the previous MASTERPRODUCTID and assetlogic the previous
                // INSTRUTYPE. All start null for each client.
                String assetname = null;
                String ticker = null;
                String assetlogic = null;

                int n;
                for (n = 0; n < dt_clientdetails.Rows.Count; n++)
                {
                    // After the first row, a change of instrument type within the same symbol, or
                    // a change of symbol, inserts an Instrument Total row from the previous row's
                    // ISTRUTOTAL. With rows (A,X), (A,Y), (B,X) as symbol and type, row 2 adds the
                    // total for A/X, and row 3 adds the total for A/Y, an Asset Total if the
                    // product id changed, and an Asset : B heading.
                    if (assetname != null)
                    {
                        if (assetname == dt_clientdetails.Rows[n]["TICKERSYMBOL"].ToString())
                        {

                            if (assetlogic != null && assetlogic != dt_clientdetails.Rows[n]["INSTRUTYPE"].ToString())
                            {
                                DataRow dr_total = dtExport.NewRow();
                                dr_total["Instr. Type"] = "Instrument Total:";
                                dr_total["Profit/Loss(-)"] = dt_clientdetails.Rows[n - 1]["ISTRUTOTAL"].ToString();
                                dtExport.Rows.Add(dr_total);
                            }
                        }
                        else
                        {
                            DataRow dr_total = dtExport.NewRow();
                            dr_total["Instr. Type"] = "Instrument Total:";
                            dr_total["Profit/Loss(-)"] = dt_clientdetails.Rows[n - 1]["ISTRUTOTAL"].ToString();
                            dtExport.Rows.Add(dr_total);

                        }
                    }
                    // A change of MASTERPRODUCTID after the first row inserts an Asset Total row
                    // carrying the previous row's AssetPRLOSS in the Expiry column.
                    if (ticker != dt_clientdetails.Rows[n]["MASTERPRODUCTID"].ToString())
                    {
                        if (ticker != null)
                        {
                            DataRow dr_secotr = dtExport.NewRow();
                            dr_secotr["Instr. Type"] = "Asset Total:";
                            dr_secotr["Expiry"] = dt_clientdetails.Rows[n - 1]["AssetPRLOSS"].ToString();
                            dtExport.Rows.Add(dr_secotr);
                        }
                    }
                    // A new symbol starts an Asset : heading row; the first row of each client
                    // always gets one because assetname starts null.
                    if (assetname != dt_clientdetails.Rows[n]["TICKERSYMBOL"].ToString())
                    {

                        DataRow dr_asset = dtExport.NewRow();
                        dr_asset["Instr. Type"] = "Asset :";
                        dr_asset["Expiry"] = dt_clientdetails.Rows[n]["TICKERSYMBOL"].ToString();
                        dtExport.Rows.Add(dr_asset);


                        assetname = dt_clientdetails.Rows[n]["TICKERSYMBOL"].ToString();

                    }

                    // The trackers are updated before the detail row is written, so the next
                    // iteration compares against this row.
                    ticker = dt_clientdetails.Rows[n]["MASTERPRODUCTID"].ToString();
                    assetlogic = dt_clientdetails.Rows[n]["INSTRUTYPE"].ToString();
                    DataRow dr_row = dtExport.NewRow();

                    dr_row["Instr. Type"] = dt_clientdetails.Rows[n]["INSTRUTYPE"].ToString();
                    dr_row["Expiry"] = dt_clientdetails.Rows[n]["EXPIRY"].ToString();
                    dr_row["Strike"] = dt_clientdetails.Rows[n]["STRIKEPRICE"].ToString();

                    // B/F fields are filled only in period mode, matching the B/F Qty column added
                    // above.
                    if (ddldate.SelectedItem.Value.ToString() == "1")
                    {
                        dr_row["B/F Qty"] = dt_clientdetails.Rows[n]["BFQTY"].ToString();
                        dr_row["B/F Price"] = dt_clientdetails.Rows[n]["BFPRICE"].ToString();
                        dr_row["B/F Value"] = dt_clientdetails.Rows[n]["BFVALUE"].ToString();
                    }

                    dr_row["Buy Qty"] = dt_clientdetails.Rows[n]["BUYQTY"].ToString();
                    dr_row["Buy Value"] = dt_clientdetails.Rows[n]["BUYVAL"].ToString();
                    dr_row["Sell Qty"] = dt_clientdetails.Rows[n]["SELLQTY"].ToString();
                    dr_row["Sell Value"] = dt_clientdetails.Rows[n]["SELLVAL"].ToString();
                    dr_row["Exer. Qty"] = dt_clientdetails.Rows[n]["EXERQTY"].ToString();
                    dr_row["Exer. Value"] = dt_clientdetails.Rows[n]["EXERVALUE"].ToString();
                    dr_row["Asgn. Qty"] = dt_clientdetails.Rows[n]["ASSGNQTY"].ToString();
                    dr_row["Asgn. Value"] = dt_clientdetails.Rows[n]["ASSGNVALUE"].ToString();
                    dr_row["FS Qty"] = dt_clientdetails.Rows[n]["FSQTY"].ToString();
                    dr_row["FS Value"] = dt_clientdetails.Rows[n]["FSVALUE"].ToString();
                    dr_row["C/F Qty"] = dt_clientdetails.Rows[n]["CFQTY"].ToString();
                    dr_row["C/F Price"] = dt_clientdetails.Rows[n]["CFPRICE"].ToString();
                    dr_row["C/F Value"] = dt_clientdetails.Rows[n]["CFVALUE"].ToString();
                    dr_row["Profit/Loss(-)"] = dt_clientdetails.Rows[n]["PRLOSS"].ToString();
                    dtExport.Rows.Add(dr_row);

                }
                // After the client's rows, the last instrument and asset totals come from the
                // final row and the remaining totals and charges from the first row; a client with
                // no rows in Tables[1] throws on these reads.
                DataRow dr_subtotal = dtExport.NewRow();
                dr_subtotal["Instr. Type"] = "Instrument Total:";
                dr_subtotal["Profit/Loss(-)"] = dt_clientdetails.Rows[dt_clientdetails.Rows.Count - 1]["ISTRUTOTAL"].ToString();
                dtExport.Rows.Add(dr_subtotal);
                DataRow dr_subtotal1 = dtExport.NewRow();
                dr_subtotal1["Instr. Type"] = "Asset Total:";
                dr_subtotal1["Profit/Loss(-)"] = dt_clientdetails.Rows[dt_clientdetails.Rows.Count - 1]["AssetPRLOSS"].ToString();
                dtExport.Rows.Add(dr_subtotal1);

                DataRow dr_subtotal11 = dtExport.NewRow();
                dr_subtotal11["Instr. Type"] = "Total P/L for All Assets:";
                dr_subtotal11["Profit/Loss(-)"] = dt_clientdetails.Rows[0]["TOTALPL"].ToString();
                dtExport.Rows.Add(dr_subtotal11);


                // A Charges label row is followed by one row per charge and then the net P/L for
                // all assets.
                DataRow dr_subt = dtExport.NewRow();
                dr_subt["Instr. Type"] = "Charges";
                dtExport.Rows.Add(dr_subt);



                DataRow dr_subtotal2 = dtExport.NewRow();
                dr_subtotal2["Instr. Type"] = "Securities Transaction Tax :";
                dr_subtotal2["Profit/Loss(-)"] = dt_clientdetails.Rows[0]["STT_CHARGE"].ToString();
                dtExport.Rows.Add(dr_subtotal2);

                DataRow dr_subtotal3 = dtExport.NewRow();
                dr_subtotal3["Instr. Type"] = "Serv Tax & Cess on Brokerage :";
                dr_subtotal3["Profit/Loss(-)"] = dt_clientdetails.Rows[0]["SRVTAXBRKG_CHARGE"].ToString();
                dtExport.Rows.Add(dr_subtotal3);

                DataRow dr_subtotal4 = dtExport.NewRow();
                dr_subtotal4["Instr. Type"] = "TOT Charge :";
                dr_subtotal4["Profit/Loss(-)"] = dt_clientdetails.Rows[0]["TRAN_CHARGE"].ToString();
                dtExport.Rows.Add(dr_subtotal4);

                DataRow dr_subtotal5 = dtExport.NewRow();
                dr_subtotal5["Instr. Type"] = "Service Tax & Cess On TOT :";
                dr_subtotal5["Profit/Loss(-)"] = dt_clientdetails.Rows[0]["SRVTAXTRAN_CHARGE"].ToString();
                dtExport.Rows.Add(dr_subtotal5);

                DataRow dr_subtotal6 = dtExport.NewRow();
                dr_subtotal6["Instr. Type"] = "Stamp Duty  :";
                dr_subtotal6["Profit/Loss(-)"] = dt_clientdetails.Rows[0]["STAMP_CHARGE"].ToString();
                dtExport.Rows.Add(dr_subtotal6);

                DataRow dr_subtotal7 = dtExport.NewRow();
                dr_subtotal7["Instr. Type"] = "Net P/L for All Assets:";
                dr_subtotal7["Profit/Loss(-)"] = dt_clientdetails.Rows[0]["NETPL"].ToString();
                dtExport.Rows.Add(dr_subtotal7);
            }
        }

        DataTable dtheader = new DataTable();
        DataTable dtfooter = new DataTable();

        // Company name for the first header line, looked up by the LastCompany session value; the
        // lookup must return a row for Rows[0] below.
        DataTable dtCompany = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId='" + Session["LastCompany"].ToString() + "'");


        dtheader.Columns.Add(new DataColumn("Header", typeof(string)));
        DataRow row = dtheader.NewRow();
        row[0] = dtCompany.Rows[0][0].ToString();
        dtheader.Rows.Add(row);

        DataRow row1 = dtheader.NewRow();

        string groupHeader = null;
        if (ddlGroup.SelectedItem.Value.ToString() == "1")
        {
            groupHeader = "[" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "]";
        }


        // Same title rule as htmltable, prefixed with the report name.
        if (ddldate.SelectedItem.Value.ToString() == "0")
        {
            groupHeader = ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise " + groupHeader + "Report For " + oconverter.ArrangeDate2(dtfor.Value.ToString());
        }
        else
        {
            groupHeader = ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise " + groupHeader + "Report Period " + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " - " + oconverter.ArrangeDate2(dtto.Value.ToString());
        }

        row1[0] = "F&O Portfolio Performance Report:" + groupHeader;
        dtheader.Rows.Add(row1);

        // Three blank header rows follow the title, and the footer holds two blank rows before the
        // end marker.
        DataRow row2 = dtheader.NewRow();
        dtheader.Rows.Add(row2);

        DataRow row3 = dtheader.NewRow();
        dtheader.Rows.Add(row3);

        DataRow row4 = dtheader.NewRow();
        dtheader.Rows.Add(row4);


        dtfooter.Columns.Add(new DataColumn("Footer", typeof(string)));
        DataRow foot3 = dtfooter.NewRow();
        dtfooter.Rows.Add(foot3);

        DataRow foot4 = dtfooter.NewRow();
        dtfooter.Rows.Add(foot4);

        DataRow foot = dtfooter.NewRow();
        foot[0] = "* * *  End Of Report * * *   ";
        dtfooter.Rows.Add(foot);
    }
    /// <summary>
    /// Changing the group rebuilds the client list for the new group, resets paging and shows its
    /// first client.
    /// </summary>
    protected void cmbgroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        ddlbandforClient();
    }
}
