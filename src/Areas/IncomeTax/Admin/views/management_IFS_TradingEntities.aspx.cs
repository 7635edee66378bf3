/*
 * Code-behind for a page that lists trading entities for the IFS record whose code is kept in
 * session. On the first request it checks page access. On every request with a signed-in user, it
 * copies that code into KeyVal_InternalID_New and puts the user's entry profile in a hidden field
 * for client script. Grid callbacks send a tilde-separated command: Delete runs a stored procedure
 * for the given entity and rebinds the grid, and GridBind only rebinds. Without a userid in
 * session, the page registers a SignOff script instead.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.SessionState;
using System.Data.SqlClient;
public partial class management_IFS_TradingEntities : System.Web.UI.Page, IRequiresSessionState
{
    private GenericStoreProcedure objGenericStoreProcedure;
    #region CallBack
    private static int iCount = 0;
    bool isopen;
    #endregion

    DBEngine dbEngine = new DBEngine(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]);
    public string pageAccess = "";
    DBEngine oDBEngine = new DBEngine(string.Empty);
    string bankid = "B";
    string DPID = "Y";
    Converter Oconverter = new Converter();
    String ID = "";
    DataSet ds = new DataSet();

    /// <summary>
    /// The access check uses the full request URL and runs only on the first request, not on
    /// postbacks.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string PageUrl = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(PageUrl);
        }

    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
        }
        else
        {
            if (!IsPostBack)
            {
                isopen = false;
            }
            if (!IsPostBack && Session["Name"] != null)
            {
                lblName.Text = Session["Name"].ToString();
            }

            // Both branches read the same session key. With formtype, Convert.ToString turns a
            // missing code into an empty string, so KeyVal_InternalID_New is overwritten with "".
            // Without formtype, the key is written only when a code exists, so any earlier value
            // stays.
            if (Request.QueryString["formtype"] != null)
            {

                ID = Convert.ToString(Session["IFSCode"]);
                Session["KeyVal_InternalID_New"] = ID.ToString();
            }
            else
            {
                if (Session["IFSCode"] != null)
                {
                    ID = Session["IFSCode"].ToString();
                    Session["KeyVal_InternalID_New"] = Session["IFSCode"].ToString();
                }
            }


            // This runs on postbacks too. It reads User_EntryProfile for the session user and
            // takes the first cell, and the hidden field then exposes that value to client script.
            Session["userEntryProfileDP"] = oDBEngine.GetFieldValue("tbl_master_user", " User_EntryProfile as User_EntryProfile ", "user_id = " + Session["userid"].ToString(), 1)[0, 0].ToString();
            hdnRights.Value = Session["userEntryProfileDP"].ToString();


        }
    }

    protected void IFSTEDetailsGrid_HtmlEditFormCreated(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewEditFormEventArgs e)
    {

    }

    protected void IFSTEDetailsGrid_RowInserting(object sender, DevExpress.Web.Data.ASPxDataInsertingEventArgs e)
    {

    }

    protected void IFSTEDetailsGrid_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs e)
    {

    }

    protected void IFSTEDetailsGrid_RowValidating(object sender, DevExpress.Web.Data.ASPxDataValidationEventArgs e)
    {

    }


    protected void IFSTEDetailsGrid_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {


        string[] keyVals;
        // Parameters look like "Delete~42", which splits to ["Delete", "42"]. The "42" becomes
        // @IFSENTITY_ID, and the session userid is passed alongside it.
        if (e.Parameters.ToString() != "")
        {
            keyVals = e.Parameters.ToString().Split('~');
            if (keyVals[0].ToString() == "Delete")
            {
                string connectioString = ConfigurationSettings.AppSettings["DBConnectionDefault"];
                SqlConnection myConnection = new SqlConnection(connectioString);
                // The finally block closes the connection even when ExecuteNonQuery throws. The
                // exception still propagates, so the rebind below is skipped.
                try
                {
                    myConnection.Open();
                    SqlCommand myCommand = new SqlCommand("PRC_IFSTEINSERTUPDATEFETCHDELETE", myConnection);
                    myCommand.CommandType = CommandType.StoredProcedure;


                    myCommand.Parameters.AddWithValue("@ACTION", "IFSTEDelete");
                    myCommand.Parameters.AddWithValue("@IFSENTITY_ID", keyVals[1].ToString());

                    myCommand.Parameters.AddWithValue("@UserId", Convert.ToString(System.Web.HttpContext.Current.Session["userid"]));
                    myCommand.ExecuteNonQuery();
                }
                finally
                {
                    myConnection.Close();
                    myConnection.Dispose();
                }


                // Rebinding inside the callback sends the refreshed rows back to the client grid
                // without a full postback.
                IFSTEDetailsGrid.DataBind();
            }


            if (keyVals[0].ToString() == "GridBind")
            {
                IFSTEDetailsGrid.DataBind();
            }
        }
    }
    protected void IFSTEDetailsGrid_CustomJSProperties(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewClientJSPropertiesEventArgs e)
    {

    }

    protected void btnCancel_Click(object sender, EventArgs e)
    {
        // The label sits inside the grid's edit-form template, so it is found through the grid
        // rather than as a page field. The page then runs the client OldState function.
        Label lbl_HierchyErr = (Label)((IFSTEDetailsGrid).FindEditFormTemplateControl("lblCompanyErrorMsg"));
        lbl_HierchyErr.Visible = false;
        ScriptManager.RegisterStartupScript(this,this.GetType(), "OldState", "OldState();", true);
    }
}
