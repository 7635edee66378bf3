<%-- STT register: exchange or provisional STT per client for the last settlement's date, with each client's security rows, or the two compared. --%>
<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_frm_sttregister_iframe" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>STT Register</title>
    <script type="text/javascript" src="/Scripts/common.js"></script>
    <script type="text/javascript">
        function height() { }
        // Nothing is shown until Show is pressed.
        function nodisplay() { grid.SetVisible(false); grid1.SetVisible(false); }
        function compared() { return document.getElementById('cmbtype').selectedIndex == 2; }
        // Show calls back the grid of the chosen type; the grid that called back shows, the other hides.
        function btnShow_Click(s, e) { e.processOnServer = false; ShowHideFilter('Show'); }
        function ShowHideFilter(obj) { (compared() ? grid1 : grid).PerformCallback(obj); }
        function grid_EndCallback(s, e) { grid1.SetVisible(s == grid1); grid.SetVisible(s == grid); height(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <h3>STT Register</h3>
        <table>
            <tr>
                <td>Date</td>
                <td><dxe:ASPxDateEdit ID="cmbDate" runat="server" EditFormatString="dd-MM-yyyy" /></td>
                <td>Type</td>
                <td>
                    <asp:DropDownList ID="cmbtype" runat="server">
                        <asp:ListItem>Exchange</asp:ListItem>
                        <asp:ListItem>Provisional</asp:ListItem>
                        <asp:ListItem>Exchange Vs Provisional</asp:ListItem>
                    </asp:DropDownList>
                </td>
                <td><asp:CheckBox ID="Chkdiff" runat="server" /><asp:Label ID="lblcheck" runat="server" AssociatedControlID="Chkdiff" Text="Only clients with a difference" /></td>
                <td id="tdshow" runat="server">
                    <dxe:ASPxButton ID="btnShow" runat="server" Text="Show" AutoPostBack="false">
                        <ClientSideEvents Click="btnShow_Click" />
                    </dxe:ASPxButton>
                </td>
                <td><a href="javascript:ShowHideFilter('s');">Show Filter</a> | <a href="javascript:ShowHideFilter('All');">All Records</a></td>
            </tr>
        </table>
        <dxwgv:ASPxGridView ID="SttRegisterGrid" runat="server" ClientInstanceName="grid" DataSourceID="SttRegisterDataSource" KeyFieldName="SttaxSummary_ID"
            OnCustomCallback="SttRegisterGrid_CustomCallback" OnCustomJSProperties="SttRegisterGrid_CustomJSProperties" OnSummaryDisplayText="SttRegisterGrid_SummaryDisplayText">
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="name" Caption="Client Name" />
                <dxwgv:GridViewDataTextColumn FieldName="SttaxSummary_CustomerUcc" Caption="UCC" />
                <dxwgv:GridViewDataTextColumn FieldName="SttaxSummary_TotalSTT" Caption="Total STT" PropertiesTextEdit-DisplayFormatString="#,##0.00" />
                <dxwgv:GridViewDataTextColumn FieldName="SttaxSummary_RoundOffAmount" Caption="Round Off" PropertiesTextEdit-DisplayFormatString="#,##0.00" />
                <dxwgv:GridViewDataTextColumn FieldName="SttaxSummary_NetSTT" Caption="Net STT" PropertiesTextEdit-DisplayFormatString="#,##0.00" />
            </Columns>
            <TotalSummary>
                <dxwgv:ASPxSummaryItem FieldName="SttaxSummary_TotalSTT" SummaryType="Sum" />
                <dxwgv:ASPxSummaryItem FieldName="SttaxSummary_RoundOffAmount" SummaryType="Sum" />
                <dxwgv:ASPxSummaryItem FieldName="SttaxSummary_NetSTT" SummaryType="Sum" />
            </TotalSummary>
            <SettingsDetail ShowDetailRow="true" />
            <Templates>
                <DetailRow>
                    <dxwgv:ASPxGridView ID="SttDetailRegisterGrid" runat="server" DataSourceID="DataSourcedetailSttGrid" OnDataSelect="SttDetailRegisterGrid_DataSelect">
                        <Columns>
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_SecuritySymbol" Caption="Symbol" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_SecuritySeries" Caption="Series" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_DeliveryBuyQuantity" Caption="Delivery Buy Qty" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_DeliveryBuyValue" Caption="Delivery Buy Value" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_AverageRate" Caption="Average Rate" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_DeliverySaleQuantity" Caption="Delivery Sale Qty" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_DeliverySaleValue" Caption="Delivery Sale Value" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_DeliverySaleStt" Caption="Delivery STT" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_DifferenceSaleQuantity" Caption="Difference Sale Qty" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_DifferenceSaleValue" Caption="Difference Sale Value" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_DifferenceStt" Caption="Difference STT" />
                            <dxwgv:GridViewDataTextColumn FieldName="Sttax_TotalStt" Caption="Total STT" />
                        </Columns>
                    </dxwgv:ASPxGridView>
                </DetailRow>
            </Templates>
            <ClientSideEvents EndCallback="grid_EndCallback" />
        </dxwgv:ASPxGridView>
        <dxwgv:ASPxGridView ID="SttRegister" runat="server" ClientInstanceName="grid1" DataSourceID="SttDataSource" KeyFieldName="provclient"
            OnCustomCallback="SttRegister_CustomCallback" OnCustomJSProperties="SttRegister_CustomJSProperties" OnSummaryDisplayText="SttRegister_SummaryDisplayText">
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="Name" Caption="Client Name" />
                <dxwgv:GridViewDataTextColumn FieldName="UCC" Caption="UCC" />
                <dxwgv:GridViewDataTextColumn FieldName="ExchSTT" Caption="Exchange STT" PropertiesTextEdit-DisplayFormatString="#,##0.00" />
                <dxwgv:GridViewDataTextColumn FieldName="ProvSTT" Caption="Provisional STT" PropertiesTextEdit-DisplayFormatString="#,##0.00" />
                <dxwgv:GridViewDataTextColumn FieldName="Diffr" Caption="Difference" PropertiesTextEdit-DisplayFormatString="#,##0.00" />
            </Columns>
            <TotalSummary>
                <dxwgv:ASPxSummaryItem FieldName="ExchSTT" SummaryType="Sum" />
                <dxwgv:ASPxSummaryItem FieldName="ProvSTT" SummaryType="Sum" />
                <dxwgv:ASPxSummaryItem FieldName="Diffr" SummaryType="Sum" />
            </TotalSummary>
            <ClientSideEvents EndCallback="grid_EndCallback" />
        </dxwgv:ASPxGridView>
        <asp:SqlDataSource ID="SttRegisterDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" />
        <asp:SqlDataSource ID="DataSourcedetailSttGrid" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" />
        <asp:SqlDataSource ID="SttDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" />
    </form>
</body>
</html>
