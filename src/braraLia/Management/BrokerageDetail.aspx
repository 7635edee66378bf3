<%-- Brokerage detail: a new rate line of a brokerage (?id=ADD/<BrokerageMain_ID>/<segment>) or a saved one (?id=<BrokerageDetail_ID>). --%>
<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_BrokerageDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Brokerage Detail</title>
    <script type="text/javascript" src="/Scripts/common.js"></script>
    <script type="text/javascript">
        function $id(id) { return document.getElementById(id); }
        function show(id, on) { $id(id).style.display = on ? '' : 'none'; }
        // The brokerage page that opened this form in a window of its own is not here.
        var editwin = { close: function () { } };
        if (!window.opener) window.opener = { PopulateGrid: function (id) { } };
        // 2: calculated on market+strike, the maximum is per premium.
        function Page_Load(type) { show('ddlmaxper', type != '2'); show('ddlpremium', type == '2'); }
        // A rate and a flat or actual amount exclude each other.
        function disablerate() { $id('txtflatamt').readOnly = $id('txtactamt').readOnly = $id('txtrate').value != ''; }
        function disablefield() { $id('txtrate').readOnly = $id('txtflatamt').value != '' || $id('txtactamt').value != ''; }
        function disableflatrate() { disablefield(); }
        // The list that filled the product box is gone: its id goes into the box beside.
        function CallGenericAjax(box, method, e, filter) { }
        function SetProductFilter(filter) {
            $id('txtproductid').onkeyup = function (e) { CallGenericAjax(this, 'GenericAjaxList', e, filter); };
        }
        function ShowProduct() { var on = ddlbrokeragefor.GetValue() != '1'; show('tdlblpro', on); show('tdpro', on); }
        function Exchange() { return window.cmbExchange && cmbExchange.GetValue() != null ? cmbExchange.GetValue() : '0'; }
        function BrokerageForChanged() { ddlbrokeragefor.PerformCallback(ddlinstrumenttype.GetText() + '~' + Exchange() + '~' + ddlbrokeragefor.GetValue()); }
        function InstrumentTypeChanged() {
            ddlinstrumenttype.PerformCallback(ddlinstrumenttype.GetText() + '~' + ddlinstrumenttype.GetValue() + '~' + Exchange() + '~' + ddlbrokeragefor.GetValue());
        }
        function ExchangeChanged() { cmbExchange.PerformCallback(ddlinstrumenttype.GetText() + '~' + Exchange() + '~' + ddlbrokeragefor.GetValue()); }
        function ValidatePage() {
            if (ddlbrokeragefor.GetValue() != '1' && $id('txtproductid_hidden').value == '') { alert('Please give the instrument.'); return false; }
            $id('hdn_ValidateIndicator').value = 'Successful';
            return true;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HiddenField ID="hddnSeg" runat="server" />
        <asp:HiddenField ID="hdn_ValidateIndicator" runat="server" />
        <h3>Brokerage Detail: <asp:Label ID="lblname" runat="server" /></h3>
        <table>
            <tr id="trExchange"><td>Exchange</td><td><dxe:ASPxComboBox ID="cmbExchange" runat="server" ClientInstanceName="cmbExchange" OnCallback="cmbExchange_Callback">
                <ClientSideEvents SelectedIndexChanged="ExchangeChanged" EndCallback="function(s){ SetProductFilter(s.cpSpecificExchange.split('~')[1]); }" />
                </dxe:ASPxComboBox></td></tr>
            <tr><td id="tddllm" runat="server">Market segment</td><td id="tdm" runat="server"><dxe:ASPxComboBox ID="ddlmarketseg" runat="server" DropDownStyle="DropDown">
                <Items><dxe:ListEditItem Text="All" Value="1" /><dxe:ListEditItem Text="Rolling" Value="2" /><dxe:ListEditItem Text="T2T" Value="3" />
                    <dxe:ListEditItem Text="Physical [F&O Sgmnt]" Value="4" /><dxe:ListEditItem Text="SLBM Segment" Value="5" /><dxe:ListEditItem Text="Auction" Value="6" /></Items>
                </dxe:ASPxComboBox></td></tr>
            <tr><td>Instrument type</td><td><dxe:ASPxComboBox ID="ddlinstrumenttype" runat="server" ClientInstanceName="ddlinstrumenttype" OnCallback="ddlinstrumenttype_Callback">
                <ClientSideEvents SelectedIndexChanged="InstrumentTypeChanged" EndCallback="function(s){ SetProductFilter(s.cpInstrumentType.split('~')[1]); }" />
                </dxe:ASPxComboBox></td></tr>
            <tr><td>Brokerage for</td><td><dxe:ASPxComboBox ID="ddlbrokeragefor" runat="server" ClientInstanceName="ddlbrokeragefor" OnCallback="ddlbrokeragefor_Callback">
                <Items><dxe:ListEditItem Text="All" Value="1" /><dxe:ListEditItem Text="Specific Instrument" Value="2" /><dxe:ListEditItem Text="Specific Asset" Value="3" /></Items>
                <ClientSideEvents SelectedIndexChanged="BrokerageForChanged" EndCallback="function(s){ SetProductFilter(s.cpBrokerageFor.split('|')[1]); }" />
                </dxe:ASPxComboBox></td></tr>
            <tr><td id="tdlblpro" runat="server" style="display:none">Instrument</td>
                <td id="tdpro" runat="server" style="display:none"><asp:TextBox ID="txtproductid" runat="server" /> id <asp:TextBox ID="txtproductid_hidden" runat="server" /></td></tr>
            <tr><td>Brokerage type</td><td><dxe:ASPxComboBox ID="ddlbrokeragetype" runat="server">
                <Items><dxe:ListEditItem Text="Delivery" Value="1" /><dxe:ListEditItem Text="Square-Off" Value="2" /><dxe:ListEditItem Text="Exercise" Value="3" />
                    <dxe:ListEditItem Text="Assignment" Value="4" /><dxe:ListEditItem Text="Final Settlement" Value="5" /><dxe:ListEditItem Text="Delivery CloseValue" Value="6" /></Items>
                </dxe:ASPxComboBox></td></tr>
            <tr><td>Transaction type</td><td><dxe:ASPxComboBox ID="ddltransttype" runat="server">
                <Items><dxe:ListEditItem Text="Purchase" Value="1" /><dxe:ListEditItem Text="Sale" Value="2" /><dxe:ListEditItem Text="Both" Value="3" />
                    <dxe:ListEditItem Text="FirstLeg" Value="4" /><dxe:ListEditItem Text="SecondLeg" Value="5" /><dxe:ListEditItem Text="HigherLeg" Value="6" />
                    <dxe:ListEditItem Text="LowerLeg" Value="7" /><dxe:ListEditItem Text="Daily" Value="8" /><dxe:ListEditItem Text="DailySecond" Value="9" />
                    <dxe:ListEditItem Text="Carry-Buy" Value="10" /><dxe:ListEditItem Text="Carry-Sell" Value="11" /><dxe:ListEditItem Text="Open" Value="12" />
                    <dxe:ListEditItem Text="Close" Value="13" /><dxe:ListEditItem Text="Close-Today" Value="14" /></Items>
                </dxe:ASPxComboBox></td></tr>
            <tr><td>Calculate on</td><td><dxe:ASPxComboBox ID="ddlcalculateon" runat="server">
                <Items><dxe:ListEditItem Text="Market Price" Value="1" /><dxe:ListEditItem Text="Market+Strike" Value="2" /><dxe:ListEditItem Text="Strike" Value="3" />
                    <dxe:ListEditItem Text="Trade Value" Value="4" /><dxe:ListEditItem Text="Spot" Value="5" /><dxe:ListEditItem Text="Difference" Value="6" /></Items>
                <ClientSideEvents SelectedIndexChanged="function(s){ Page_Load(s.GetValue() == '2' ? '2' : '1'); }" />
                </dxe:ASPxComboBox></td></tr>
            <tr><td>Flat amount</td><td><dxe:ASPxTextBox ID="txtflatamt" runat="server" /> per <dxe:ASPxComboBox ID="ddlflatper" runat="server">
                <Items><dxe:ListEditItem Text="Unit" Value="1" /><dxe:ListEditItem Text="Lot" Value="2" /></Items></dxe:ASPxComboBox></td></tr>
            <tr><td>Rate (%)</td><td><asp:TextBox ID="txtrate" runat="server" /></td></tr>
            <tr><td>Minimum amount</td><td><dxe:ASPxTextBox ID="txtminamt" runat="server" /> per <dxe:ASPxComboBox ID="ddlminper" runat="server">
                <Items><dxe:ListEditItem Text="Unit" Value="1" /><dxe:ListEditItem Text="Lot" Value="2" /></Items></dxe:ASPxComboBox></td></tr>
            <tr><td>Maximum amount</td><td><dxe:ASPxTextBox ID="txtmaxamt" runat="server" /> per <dxe:ASPxComboBox ID="ddlmaxper" runat="server">
                <Items><dxe:ListEditItem Text="Unit" Value="1" /><dxe:ListEditItem Text="Lot" Value="2" /></Items></dxe:ASPxComboBox>
                <asp:DropDownList ID="ddlpremium" runat="server" style="display:none"><asp:ListItem Text="Unit" Value="1" /><asp:ListItem Text="Lot" Value="2" /><asp:ListItem Text="Premium" Value="3" /></asp:DropDownList></td></tr>
            <tr><td>Actual amount</td><td><dxe:ASPxTextBox ID="txtactamt" runat="server" /></td></tr>
            <tr id="tr_FinMinPerLot" runat="server"><td>Final minimum per lot</td><td><dxe:ASPxTextBox ID="txtFinMinPerLott" runat="server" /></td></tr>
            <tr><td>Brokerage slab</td><td><asp:DropDownList ID="ddlbrokerageslab" runat="server" /></td></tr>
        </table>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClientClick="return ValidatePage();" OnClick="btnSave_Click" />
        <script type="text/javascript">ShowProduct(); show('trExchange', cmbExchange.GetItemCount() > 0);</script>
    </form>
</body>
</html>
