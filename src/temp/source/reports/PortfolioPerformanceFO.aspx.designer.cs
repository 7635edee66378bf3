public partial class Reports_PortfolioPerformanceFO
{
    protected global::DevExpress.Web.ASPxEditors.ASPxButton ASPxFirst;
    protected global::DevExpress.Web.ASPxEditors.ASPxButton ASPxLast;
    protected global::DevExpress.Web.ASPxEditors.ASPxButton ASPxNext;
    protected global::DevExpress.Web.ASPxEditors.ASPxButton ASPxPrevious;
    protected global::System.Web.UI.WebControls.CheckBox CHKLOGOPRINT;
    protected global::System.Web.UI.WebControls.CheckBox ChkDISTRIBUTION;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl DIVdisplayPERIOD;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl display;
    protected global::System.Web.UI.WebControls.HiddenField TotalGrp;
    protected global::System.Web.UI.WebControls.CheckBoxList chkinstrutype;
    protected global::System.Web.UI.WebControls.DropDownList cmbclient;
    protected global::System.Web.UI.WebControls.DropDownList cmbgroup;
    protected global::System.Web.UI.WebControls.DropDownList ddlGroup;
    protected global::System.Web.UI.WebControls.DropDownList ddldate;
    protected global::System.Web.UI.WebControls.DropDownList ddlgrouptype;
    protected global::System.Web.UI.WebControls.DropDownList ddlmtmcalbasis;
    protected global::System.Web.UI.WebControls.DropDownList ddlrpttype;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtfor;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtfrom;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtto;
    protected global::System.Web.UI.WebControls.HiddenField hiddencount;
    protected global::System.Web.UI.WebControls.Label listRecord;
    protected global::System.Web.UI.WebControls.RadioButton radPOAClient;
    protected global::System.Web.UI.WebControls.RadioButton rbScreen;
    protected global::System.Web.UI.WebControls.RadioButton rdbClientALL;
    protected global::System.Web.UI.WebControls.RadioButton rdbExpiryAll;
    protected global::System.Web.UI.WebControls.RadioButton rdbranchAll;
    protected global::System.Web.UI.WebControls.RadioButton rdbunderlyingall;
    protected global::System.Web.UI.WebControls.RadioButton rdddlgrouptypeAll;
}
