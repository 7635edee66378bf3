/*
 * Builds an STT register page for the session's last settlement, where a type drop-down chooses
 * between exchange rows, provisional rows, or a per-client comparison of the two. Page_Load sends
 * the client to SignOff when no user id is in session. Otherwise, on first load it sets the date
 * editor to the settlement's start date, and on every request it binds through BindGrid. grid() is
 * the one place that writes the SQL select commands into the data sources, using session values
 * (settlement, segment, company, expanded master key) plus the chosen date and type. Each callback
 * calls grid() before DataBind so the query matches the current inputs.
 */
#region using directives

using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxClasses;
#endregion

/// <summary>
/// Reads session keys throughout: userid, LastSettNo, ExchangeSegmentID, usersegid, LastCompany and
/// KeyVal. Any of these except userid and KeyVal must be present once past the sign-off check, or
/// the ToString calls throw.
/// </summary>
public class management_frm_sttregister_iframe : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected HtmlHead Head1;
    protected ASPxDateEdit cmbDate;
    protected DropDownList cmbtype;
    protected CheckBox Chkdiff;
    protected Label lblcheck;
    protected HtmlTableCell tdshow;
    protected ASPxButton btnShow;
    protected ASPxGridView SttRegisterGrid;
    protected ASPxGridView SttRegister;
    protected SqlDataSource SttRegisterDataSource;
    protected SqlDataSource DataSourcedetailSttGrid;
    protected SqlDataSource SttDataSource;
    protected HtmlForm form1;

    /// <summary>
    /// Shared database helper for this page instance, built from the DBConnectionDefault app
    /// setting; it serves the settlement start-date lookup.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Used only to format grid summary totals.
    /// </summary>
    Converter oconverter = new Converter();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a logged-in user, only the SignOff startup script is registered, and the early
        // return skips the date lookup and grid binding.
        if (HttpContext.Current.Session["userid"] == null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
            return;
        }

        // Runs on the first request only, so a date the user picks later is not overwritten on
        // postbacks.
        if (!IsPostBack)
        {
            // LastSettNo must be at least eight characters or Substring throws; for "1234567X" the
            // settlement number is "1234567" and the suffix is "X".
            string LastSettNumberval = HttpContext.Current.Session["LastSettNo"].ToString();
            string SettNumberval = LastSettNumberval.Substring(0, 7);
            string Settmentsuffixval = LastSettNumberval.Substring(7, 1);
            // Fetches Settlements_StartDateTime for that settlement number and suffix in the
            // session's exchange segment; the final argument 1 asks for one column.
            string[,] SettFromTo = oDBEngine.GetFieldValue("master_settlements", "Settlements_StartDateTime", "Settlements_ExchangeSegmentID='" + HttpContext.Current.Session["ExchangeSegmentID"].ToString() + "' and Settlements_Number='" + SettNumberval + "' and Settlements_TypeSuffix='" + Settmentsuffixval + "'", 1);
            // Presets the date editor with the first cell of the result, which is the date grid()
            // later turns into the STT date filter.
            this.cmbDate.Value = Convert.ToDateTime(SettFromTo[0, 0]);
            // Startup scripts calling client functions height() and nodisplay(), registered once
            // on first load.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "height", "<script language='javascript'>height();</script>");
            ScriptManager.RegisterStartupScript(this, this.GetType(), "alert", "nodisplay();", true );
        
        }
        // Runs on every request, postbacks included, so the data sources always carry select
        // commands built from the current date and type.
        this.BindGrid();
    }

    /// <summary>
    /// Fires when a detail grid requests its rows; the sender is that detail grid, so its master
    /// row key identifies the expanded summary row.
    /// </summary>
    protected void SttDetailRegisterGrid_DataSelect(object sender, EventArgs e)
    {
        ASPxGridView Detail = sender as ASPxGridView;
        // Must be stored before grid() runs, because the detail query string embeds
        // Session["KeyVal"] at the moment it is built.
        Session["KeyVal"] = Detail.GetMasterRowKeyValue();
        this.grid();
    }

    /// <summary>
    /// Rebuilds the select commands through grid() and then binds SttRegisterGrid.
    /// </summary>
    protected void BindGrid()
    {
        string LastSettNumberval = HttpContext.Current.Session["LastSettNo"].ToString();
        string SettNumberval = LastSettNumberval.Substring(0, 7);
        string Settmentsuffixval = LastSettNumberval.Substring(7, 1);
        string[,] SettFromTo = oDBEngine.GetFieldValue("master_settlements", "Settlements_StartDateTime", "Settlements_ExchangeSegmentID='" + HttpContext.Current.Session["ExchangeSegmentID"].ToString() + "' and Settlements_Number='" + SettNumberval + "' and Settlements_TypeSuffix='" + Settmentsuffixval + "'", 1);
        // grid() has to run before DataBind, or the grid would bind with whatever command the data
        // source held before.
        this.grid();
        this.SttRegisterGrid.DataBind();
    }
    /// <summary>
    /// Client callback for SttRegisterGrid: it rebuilds and rebinds, then applies the callback
    /// parameter.
    /// </summary>
    protected void SttRegisterGrid_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        this.grid();
        this.SttRegisterGrid.DataBind();
        // Parameter "s" turns on the filter row; any parameter other than "s" or "All" only
        // refreshes the data.
        if (e.Parameters == "s")
        {
            SttRegisterGrid.Settings.ShowFilterRow = true;
        }
        // Parameter "All" removes any filter the user applied.
        if (e.Parameters == "All")
        {
            SttRegisterGrid.FilterExpression = string.Empty;
        }
    }
    /// <summary>
    /// Adds a custom cp-prefixed property, which DevExpress copies onto the grid's client-side
    /// object after a round trip; the value is a fixed marker.
    /// </summary>
    protected void SttRegisterGrid_CustomJSProperties(object sender, ASPxGridViewClientJSPropertiesEventArgs e)
    {
        e.Properties["cpHeight"] = "a";
    }
    protected void SttRegisterGrid_SummaryDisplayText(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewSummaryDisplayTextEventArgs e)
    {
        // Convert.ToDecimal maps a null summary value to 0, so an empty grid shows a formatted
        // zero total rather than throwing.
        e.Text = "Total   " + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(e.Value));
    }

    /// <summary>
    /// Chooses the query set by the type drop-down's text. "Exchange" and "Provisional" each set
    /// the master and detail commands and return. Any other selection sets only SttDataSource with
    /// the per-client comparison query.
    /// </summary>
    private void grid()
    {
        // Same first-seven-character settlement number that Page_Load derives from LastSettNo.
        string SettNumberval = HttpContext.Current.Session["LastSettNo"].ToString().Substring(0, 7);
        // Formats the date as eight digits, year then month then day, with the invariant culture
        // so the server locale cannot change the string compared against the STT date columns.
        string SttDateval = Convert.ToDateTime(this.cmbDate.Value).ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
        if (cmbtype.SelectedItem.Text.ToString() == "Exchange")
        {
            // Master rows: one per Exch summary record with a nonzero total, for this date,
            // settlement, segment and company. The contact's three name parts come through a left
            // join, so a summary with no matching contact still appears with a null name. Amounts
            // are cast to two decimals and rows are ordered by name.
            this.SttRegisterDataSource.SelectCommand = "select name,SttaxSummary_ID,SttaxSummary_CustomerUcc,cast(SttaxSummary_TotalSTT as decimal(18,2))as SttaxSummary_TotalSTT, cast(SttaxSummary_RoundOffAmount as decimal(18,2))as SttaxSummary_RoundOffAmount ,cast(SttaxSummary_NetSTT as decimal(18,2))as SttaxSummary_NetSTT from Trans_SttaxSummary as a left outer join(select ISNULL(cnt_firstName, '') + ' ' + ISNULL(cnt_middleName, '')   + ' ' + ISNULL(cnt_lastName, '') as name,CNT_INTERNALID from tbl_master_contact)as d on d.CNT_INTERNALID=a.SttaxSummary_CustomerID where SttaxSummary_STTDate='" + SttDateval + "' and SttaxSummary_SettlementNumber='" + SettNumberval + "' and SttaxSummary_TotalSTT!='0.0000' and SttaxSummary_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' and SttaxSummary_CompanyID='" + Session["LastCompany"].ToString() + "' and SttaxSummary_Type='Exch' order by name";
            // Detail rows: Trans_Sttax lines for the expanded summary ID, joined to their summary
            // on company, segment, branch, year, date, type, customer and settlement fields. The
            // series column shows the series when ExchangeSegmentID is "1" and the security code
            // otherwise. Zero amounts become empty strings and other amounts are money-formatted
            // with thousands separators.
            this.DataSourcedetailSttGrid.SelectCommand = "SELECT Sttax_SecuritySymbol,case when '" + HttpContext.Current.Session["ExchangeSegmentID"].ToString() + "'='1' then Sttax_SecuritySeries else Sttax_SecurityCode end as Sttax_SecuritySeries,(case when Sttax_DeliveryBuyQuantity=0.000000 then '' else convert( varchar,cast(Sttax_DeliveryBuyQuantity as money),1)end )as Sttax_DeliveryBuyQuantity,(case when Sttax_DeliveryBuyValue=0.0000 then '' else convert(varchar,cast(Sttax_DeliveryBuyValue as money),1)end)as Sttax_DeliveryBuyValue,(case when Sttax_AverageRate=0.0000 then '' else convert(varchar,cast(Sttax_AverageRate as money),1)end)as Sttax_AverageRate,(case when Sttax_DeliverySaleQuantity=0.000000 then '' else convert(varchar,cast(Sttax_DeliverySaleQuantity as money),1)end ) as Sttax_DeliverySaleQuantity,(case when Sttax_DeliverySaleValue=0.0000 then '' else convert(varchar,cast(Sttax_DeliverySaleValue  as money),1)end )as Sttax_DeliverySaleValue, (case when isnull(Sttax_DeliverySaleStt,0)+isnull(Sttax_DeliveryBuyStt,0)=0.0000 then '' else convert(varchar,cast(isnull(Sttax_DeliverySaleStt,0) +isnull(Sttax_DeliveryBuyStt,0)  as money),1)end )as Sttax_DeliverySaleStt,(case when Sttax_DifferenceSaleQuantity=0.000000 then '' else convert(varchar,cast(Sttax_DifferenceSaleQuantity as money),1)end )as Sttax_DifferenceSaleQuantity,(case when Sttax_DifferenceSaleValue=0.0000 then '' else convert(varchar,cast(Sttax_DifferenceSaleValue as money),1)end)as Sttax_DifferenceSaleValue,(case when Sttax_DifferenceStt=0.0000 then '' else convert(varchar,cast(Sttax_DifferenceStt as money),1)end)as Sttax_DifferenceStt,(case when Sttax_TotalStt=0.0000 then '' else convert(varchar,cast(Sttax_TotalStt as money ),1)end )as Sttax_TotalStt FROM [Trans_Sttax] t1 inner join Trans_SttaxSummary t2 on t1.Sttax_CompanyID=t2.SttaxSummary_CompanyID and t1.Sttax_SegmentID=t2.SttaxSummary_SegmentID and t1.Sttax_BranchID=t2.SttaxSummary_BranchID  and t1.Sttax_FinYear=t2.SttaxSummary_FinYear and t1.Sttax_STTDate=t2.SttaxSummary_STTDate and t1.Sttax_Type=t2.SttaxSummary_Type and t1.Sttax_CustomerID=t2.SttaxSummary_CustomerID  and t1.Sttax_SettlementNumber=t2.SttaxSummary_SettlementNumber and t1.Sttax_SettlementType=t2.SttaxSummary_SettlementType and t2.SttaxSummary_Type='Exch' where t1.Sttax_STTDate='" + SttDateval + "' and t1.Sttax_CompanyID='" + Session["LastCompany"].ToString() + "' and t1.Sttax_TotalStt!='0.0000' and t1.Sttax_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' and t1.Sttax_Type='Exch' and SttaxSummary_ID='" + Session["KeyVal"] + "'";
            // Leaves SttDataSource's command unchanged for this type.
            return;
        }
        if (cmbtype.SelectedItem.Text.ToString() == "Provisional")
        {
            // Provisional master rows first sum total, round-off and net STT per customer and
            // contract number, then join back to the summary and contact tables. The distinct
            // keyword collapses repeats from that join, so a customer with two contract numbers
            // can still yield more than one row.
            this.SttRegisterDataSource.SelectCommand = "select distinct SttaxSummary_ID,ISNULL(cnt_firstName, '') + ' ' + ISNULL(cnt_middleName, '')   + ' ' + ISNULL(cnt_lastName, '') as name,SttaxSummary_CustomerUcc,TotalSTT as SttaxSummary_TotalSTT,RoundOffAmount as SttaxSummary_RoundOffAmount,NetSTT as SttaxSummary_NetSTT from (select SttaxSummary_CustomerID as customerid,sum(isnull(SttaxSummary_TotalSTT,0.0))as TotalSTT,sum(isnull(cast(SttaxSummary_RoundOffAmount as decimal(18,6)),0.0)) as RoundOffAmount,sum(isnull(SttaxSummary_NetSTT,0.0)) as NetSTT from Trans_SttaxSummary where SttaxSummary_STTDate='" + SttDateval + "' and SttaxSummary_SettlementNumber='" + SettNumberval + "' and SttaxSummary_TotalSTT!='0.0000' and SttaxSummary_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' and SttaxSummary_Type='Prov' and SttaxSummary_CompanyID='" + Session["LastCompany"].ToString() + "' group by SttaxSummary_CntrNo,SttaxSummary_CustomerID )as tb, Trans_SttaxSummary,tbl_master_contact where customerid= SttaxSummary_CustomerID and CNT_INTERNALID=SttaxSummary_CustomerID and SttaxSummary_STTDate='" + SttDateval + "' and SttaxSummary_SettlementNumber='" + SettNumberval + "' and SttaxSummary_CompanyID='" + Session["LastCompany"].ToString() + "' and Trans_SttaxSummary.SttaxSummary_TotalSTT!='0.0000' and SttaxSummary_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' and SttaxSummary_Type='Prov' order by name";
            // Provisional detail uses no summary join: it takes the customer of the expanded Prov
            // summary ID and lists that customer's Prov tax lines for the same date, company and
            // segment, with the same blank-for-zero formatting as the exchange detail.
            this.DataSourcedetailSttGrid.SelectCommand = "SELECT Sttax_SecuritySymbol,case when '" + HttpContext.Current.Session["ExchangeSegmentID"].ToString() + "'='1' then Sttax_SecuritySeries else Sttax_SecurityCode end as Sttax_SecuritySeries,(case when Sttax_DeliveryBuyQuantity=0.000000 then '' else convert( varchar,cast(Sttax_DeliveryBuyQuantity as money),1)end )as Sttax_DeliveryBuyQuantity,(case when Sttax_DeliveryBuyValue=0.0000 then '' else convert(varchar,cast(Sttax_DeliveryBuyValue as money),1)end)as Sttax_DeliveryBuyValue,(case when Sttax_AverageRate=0.0000 then '' else convert(varchar,cast(Sttax_AverageRate as money),1)end)as Sttax_AverageRate,(case when Sttax_DeliverySaleQuantity=0.000000 then '' else convert(varchar,cast(Sttax_DeliverySaleQuantity as money),1)end )as Sttax_DeliverySaleQuantity,(case when Sttax_DeliverySaleValue=0.0000 then '' else convert(varchar,cast(Sttax_DeliverySaleValue  as money),1)end )as Sttax_DeliverySaleValue,(case when isnull(Sttax_DeliverySaleStt,0)+isnull(Sttax_DeliveryBuyStt,0)=0.0000 then '' else convert(varchar,cast(isnull(Sttax_DeliverySaleStt,0)+isnull(Sttax_DeliveryBuyStt,0)  as money),1)end )as Sttax_DeliverySaleStt,(case when Sttax_DifferenceSaleQuantity=0.000000 then '' else convert(varchar,cast(Sttax_DifferenceSaleQuantity as money),1)end )as Sttax_DifferenceSaleQuantity,(case when Sttax_DifferenceSaleValue=0.0000 then '' else convert(varchar,cast(Sttax_DifferenceSaleValue as money),1)end)as Sttax_DifferenceSaleValue,(case when Sttax_DifferenceStt=0.0000 then '' else convert(varchar,cast(Sttax_DifferenceStt as money),1)end)as Sttax_DifferenceStt,(case when Sttax_TotalStt=0.0000 then '' else convert(varchar,cast(Sttax_TotalStt as money ),1)end )as Sttax_TotalStt FROM [Trans_Sttax] Where Sttax_CustomerID =(select SttaxSummary_CustomerID from Trans_SttaxSummary where SttaxSummary_ID='" + Session["KeyVal"] + "' and SttaxSummary_Type='Prov')and Sttax_STTDate='" + SttDateval + "' and Sttax_CompanyID='" + Session["LastCompany"].ToString() + "' and Sttax_TotalStt!='0.0000' and Sttax_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' and Sttax_Type='Prov'";
            return;
        }
        // Comparison mode: the checkbox keeps only clients whose exchange and provisional net STT
        // differ.
        if (Chkdiff.Checked)
        {
            // The provisional and exchange net STT sums are grouped by customer and contract
            // number and full outer joined on customer, so a client found in only one side is
            // kept. Missing sums count as 0, Diffr is exchange minus provisional, and the client
            // id falls back to the exchange side. Example: exchange 150.00 against provisional
            // 120.00 gives Diffr 30.00, and an exchange-only 50.00 gives ProvSTT 0 and Diffr
            // 50.00. The trailing Diffr<>0.0 drops matching clients.
            this.SttDataSource.SelectCommand = "select distinct provclient,(ISNULL(cnt_firstName, '') + ' ' + ISNULL(cnt_middleName, '')   + ' ' + ISNULL(cnt_lastName, '')) as Name,SttaxSummary_CustomerUcc as UCC,exchtotalstt as ExchSTT,provtotalstt as ProvSTT,  Diffr from(select  (isnull(exchtotalstt,0.0)-isnull(provtotalstt,0.0)) as Diffr,case when exchtotalstt is null then 0.0 else exchtotalstt end  as exchtotalstt,case when provtotalstt  is null then 0.0 else provtotalstt end  as provtotalstt,case when provclient is null then  exchclient else provclient end as provclient from(select SttaxSummary_CustomerID as provclient,sum(isnull(SttaxSummary_NetSTT,0.0)) as provtotalstt from Trans_SttaxSummary,tbl_master_contact where   SttaxSummary_CustomerID=cnt_internalid and SttaxSummary_Type='Prov' and SttaxSummary_STTDate='" + SttDateval + "' and SttaxSummary_SettlementNumber='" + SettNumberval + "' and SttaxSummary_TotalSTT!='0.0000' and SttaxSummary_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' group by SttaxSummary_CustomerID,SttaxSummary_CntrNo) as tb full outer join (select SttaxSummary_CustomerID as exchclient,sum(isnull(SttaxSummary_NetSTT,0.0)) as exchtotalstt from Trans_SttaxSummary,tbl_master_contact where SttaxSummary_CustomerID=CNT_INTERNALID   and SttaxSummary_Type='Exch' and SttaxSummary_STTDate='" + SttDateval + "' and SttaxSummary_SettlementNumber='" + SettNumberval + "' and SttaxSummary_TotalSTT!='0.0000' and SttaxSummary_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' group by SttaxSummary_CustomerID,SttaxSummary_CntrNo) as tb1 on(provclient=exchclient)) as tab, Trans_SttaxSummary,tbl_master_contact where SttaxSummary_CustomerID=provclient and SttaxSummary_CustomerID=CNT_INTERNALID and SttaxSummary_CustomerID=cnt_internalid and SttaxSummary_STTDate='" + SttDateval + "' and SttaxSummary_SettlementNumber='" + SettNumberval + "' and SttaxSummary_TotalSTT!='0.0000'and SttaxSummary_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' and SttaxSummary_CompanyID='" + Session["LastCompany"].ToString() + "' and Diffr<>0.0";
        }
        else
        {
            // Same comparison as the filtered branch but without the Diffr<>0.0 condition, so
            // clients whose two totals match are listed with Diffr 0.
            this.SttDataSource.SelectCommand = "select distinct provclient,(ISNULL(cnt_firstName, '') + ' ' + ISNULL(cnt_middleName, '')   + ' ' + ISNULL(cnt_lastName, '')) as Name,SttaxSummary_CustomerUcc as UCC,exchtotalstt as ExchSTT,provtotalstt as ProvSTT,  Diffr from(select (isnull(exchtotalstt,0.0)-isnull(provtotalstt,0.0)) as Diffr,case when exchtotalstt is null then 0.0 else exchtotalstt end  as exchtotalstt,case when provtotalstt  is null then 0.0 else provtotalstt end  as provtotalstt,case when provclient is null then  exchclient else provclient end as provclient from(select SttaxSummary_CustomerID as provclient,sum(isnull(SttaxSummary_NetSTT,0.0)) as provtotalstt from Trans_SttaxSummary,tbl_master_contact where  SttaxSummary_CustomerID=cnt_internalid and SttaxSummary_Type='Prov' and SttaxSummary_STTDate='" + SttDateval + "' and SttaxSummary_SettlementNumber='" + SettNumberval + "' and SttaxSummary_TotalSTT!='0.0000' and SttaxSummary_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' group by SttaxSummary_CustomerID,SttaxSummary_CntrNo) as tb full outer join (select SttaxSummary_CustomerID as exchclient,sum(isnull(SttaxSummary_NetSTT,0.0)) as exchtotalstt from Trans_SttaxSummary,tbl_master_contact where SttaxSummary_CustomerID=cnt_internalid  and SttaxSummary_Type='Exch' and SttaxSummary_STTDate='" + SttDateval + "' and SttaxSummary_SettlementNumber='" + SettNumberval + "' and SttaxSummary_TotalSTT!='0.0000' and SttaxSummary_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' group by SttaxSummary_CustomerID,SttaxSummary_CntrNo) as tb1 on(provclient=exchclient)) as tab, Trans_SttaxSummary,tbl_master_contact where SttaxSummary_CustomerID=provclient and SttaxSummary_CustomerID=cnt_internalid and SttaxSummary_STTDate='" + SttDateval + "' and SttaxSummary_SettlementNumber='" + SettNumberval + "' and SttaxSummary_TotalSTT!='0.0000'and SttaxSummary_SegmentID='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' and SttaxSummary_CompanyID='" + Session["LastCompany"].ToString() + "'";
        }
    }
    protected void SttRegister_SummaryDisplayText(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewSummaryDisplayTextEventArgs e)
    {
        // Same null-to-zero conversion as the other summary handler, with the value prefixed by
        // two spaces instead of a label.
        e.Text = "  " + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(e.Value));
    }
    /// <summary>
    /// Client callback for SttRegister, taking the same "s" and "All" parameters as
    /// SttRegisterGrid's callback.
    /// </summary>
    protected void SttRegister_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        this.grid();
        if (e.Parameters == "s")
        {
            SttRegister.Settings.ShowFilterRow = true;
        }
        if (e.Parameters == "All")
        {
            SttRegister.FilterExpression = string.Empty;
        }
        // Here the filter-row and filter-expression changes are made before DataBind runs.
        this.SttRegister.DataBind();
    }
    protected void SttRegister_CustomJSProperties(object sender, ASPxGridViewClientJSPropertiesEventArgs e)
    {
        // Fixed client marker for this grid, kept under a different property name from
        // SttRegisterGrid's so the two grids can be told apart on the client.
        e.Properties["cpHeight1"] = "b";
    }
}
