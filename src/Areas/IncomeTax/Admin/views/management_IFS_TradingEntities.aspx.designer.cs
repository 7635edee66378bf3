public partial class management_IFS_TradingEntities
{
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::System.Web.UI.WebControls.Label lblName;
    protected global::DevExpress.Web.ASPxGridView.ASPxGridView IFSTEDetailsGrid;
    protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl1;
    protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl ASPXPopupControl;
    protected global::DevExpress.Web.ASPxTabControl.ASPxPageControl ASPxPageControl1;
    protected global::System.Web.UI.WebControls.TextBox txtID;
    protected global::System.Web.UI.WebControls.SqlDataSource IFSTEDetailsdata;
    protected global::System.Web.UI.WebControls.HiddenField hdnRights;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
