public partial class management_BrokerageDetail
{
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox cmbExchange;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ddlbrokeragefor;
    protected global::System.Web.UI.WebControls.DropDownList ddlbrokerageslab;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ddlbrokeragetype;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ddlcalculateon;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ddlflatper;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ddlinstrumenttype;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ddlmarketseg;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ddlmaxper;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ddlminper;
    protected global::System.Web.UI.WebControls.DropDownList ddlpremium;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ddltransttype;
    protected global::System.Web.UI.WebControls.HiddenField hddnSeg;
    protected global::System.Web.UI.WebControls.HiddenField hdn_ValidateIndicator;
    protected global::System.Web.UI.WebControls.Label lblname;
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tddllm;
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tdlblpro;
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tdm;
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tdpro;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_FinMinPerLot;
    protected global::DevExpress.Web.ASPxEditors.ASPxTextBox txtFinMinPerLott;
    protected global::DevExpress.Web.ASPxEditors.ASPxTextBox txtactamt;
    protected global::DevExpress.Web.ASPxEditors.ASPxTextBox txtflatamt;
    protected global::DevExpress.Web.ASPxEditors.ASPxTextBox txtmaxamt;
    protected global::DevExpress.Web.ASPxEditors.ASPxTextBox txtminamt;
    protected global::System.Web.UI.WebControls.TextBox txtproductid;
    protected global::System.Web.UI.WebControls.TextBox txtproductid_hidden;
    protected global::System.Web.UI.WebControls.TextBox txtrate;
}
