<%-- Exchange fees: a new fee (?id=ADD) or a saved one (?id=<ExchangeFee_ID>) of the session's company and segment. --%>
<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_ExchangeTax" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Exchange Fees</title>
    <script type="text/javascript" src="/Scripts/common.js"></script>
    <script type="text/javascript">
        function show(id, on) { document.getElementById(id).style.display = on ? '' : 'none'; }
        function Page_Load() { HideAfterReload(); }
        // Rate type 1: calculated on lots or price units, min/max per trade; 2: calculated on value, decimals, rounding, min/max per unit.
        function OnTaxChangedFromPage(type) { show('rateType1', type != '2'); show('rateType2', type == '2'); }
        function Scrip(which) { show('rowProduct', which == 'b'); }
        function HideAfterReload() {
            OnTaxChangedFromPage(document.getElementById('ddlRateType').value);
            Scrip(document.getElementById('radScripSelected').checked ? 'b' : 'a');
        }
        // The name lists that filled the boxes are gone: the code goes into the box beside the name.
        function CallAjax(box, method, e) { }
        function textValidation() { return true; }
        function ALERT(text) { alert('This fee already exists from this date.'); }
        function winclose() { if (window.opener) window.close(); else alert('Saved.'); }
        function ChooseScrip() { CallServer('Scrips~' + document.getElementById('TxtProduct_hidden').value + ';' + document.getElementById('TxtProduct').value, ''); }
        function ReceiveServerData(result, context) { document.getElementById('chosen').innerHTML = result.split('~')[1]; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="dsCompany" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
            SelectCommand="select cmp_internalId, cmp_Name from tbl_master_company order by cmp_Name" />
        <asp:SqlDataSource ID="dsSegment" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
            SelectCommand="select seg_id, seg_name from tbl_master_segment order by seg_name" />
        <asp:HiddenField ID="hdType" runat="server" />
        <h3>Exchange Fees</h3>
        <table>
            <tr><td>Company</td><td><dxe:ASPxComboBox ID="ddlcmpname" runat="server" DataSourceID="dsCompany" TextField="cmp_Name" ValueField="cmp_internalId" /></td></tr>
            <tr><td>Segment</td><td><dxe:ASPxComboBox ID="ddlsegment" runat="server" DataSourceID="dsSegment" TextField="seg_name" ValueField="seg_id" /></td></tr>
            <tr><td><asp:Label ID="lbl6" runat="server" Text="Group" /></td><td><asp:TextBox ID="txtGroup" runat="server" /> code <asp:TextBox ID="txtGroup_hidden" runat="server" /></td></tr>
            <tr><td>Bill narration</td><td><asp:TextBox ID="TxtNarration" runat="server" /></td></tr>
            <tr><td>Main account</td><td><asp:TextBox ID="TxtMainAccount" runat="server" /> code <asp:TextBox ID="TxtMainAccount_hidden" runat="server" /></td></tr>
            <tr><td>Sub account</td><td><asp:TextBox ID="TxtSubAccount" runat="server" /> code <asp:TextBox ID="TxtSubAccount_hidden" runat="server" /></td></tr>
            <tr><td>Product type</td><td><asp:DropDownList ID="ddlProductType" runat="server">
                <asp:ListItem Text="Equity" Value="1" /><asp:ListItem Text="Derivatives" Value="2" /></asp:DropDownList></td></tr>
            <tr><td>Scrips</td><td><asp:RadioButton ID="radScripAll" runat="server" GroupName="scrip" Text="All" Checked="true" onclick="Scrip('a')" />
                <asp:RadioButton ID="radScripSelected" runat="server" GroupName="scrip" Text="Selected" onclick="Scrip('b')" /></td></tr>
            <tr id="rowProduct"><td>Product</td><td><asp:TextBox ID="TxtProduct" runat="server" /> id <asp:TextBox ID="TxtProduct_hidden" runat="server" />
                <input type="button" value="Choose" onclick="ChooseScrip()" /> <span id="chosen"></span></td></tr>
            <tr><td>Exchange</td><td><asp:TextBox ID="TxtExchange" runat="server" /> id <asp:TextBox ID="TxtExchange_hidden" runat="server" /></td></tr>
            <tr><td>Trade type</td><td><asp:DropDownList ID="DdlTradeType" runat="server">
                <asp:ListItem Text="All" Value="0" /><asp:ListItem Text="Delivery" Value="1" /><asp:ListItem Text="Square-Off" Value="2" /></asp:DropDownList></td></tr>
            <tr><td>Transaction type</td><td><asp:DropDownList ID="ddlTransactionType" runat="server">
                <asp:ListItem Text="All" Value="0" /><asp:ListItem Text="Buy" Value="1" /><asp:ListItem Text="Sell" Value="2" /></asp:DropDownList></td></tr>
            <tr><td>Fee rate</td><td><asp:TextBox ID="TxtFeeRate" runat="server" /></td></tr>
            <tr><td>Rate type</td><td><dxe:ASPxComboBox ID="ddlRateType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRateType_SelectedIndexChanged">
                <Items><dxe:ListEditItem Text="Fixed" Value="1" /><dxe:ListEditItem Text="Percentage" Value="2" /></Items></dxe:ASPxComboBox></td></tr>
            <tbody id="rateType1">
                <tr><td>Calculated on</td><td><asp:DropDownList ID="ddlcalculatedOn" runat="server">
                    <asp:ListItem Text="Lots" Value="1" /><asp:ListItem Text="Price Units" Value="2" /></asp:DropDownList></td></tr>
                <tr><td>Min per trade</td><td><asp:TextBox ID="TxtMinTradeAmount" runat="server" /></td></tr>
                <tr><td>Max per trade</td><td><asp:TextBox ID="TxtMaxTradeAmount" runat="server" /></td></tr>
            </tbody>
            <tbody id="rateType2">
                <tr><td>Calculated on</td><td><asp:DropDownList ID="ddlcalculatedOn1" runat="server">
                    <asp:ListItem Text="Market-Value" Value="3" /><asp:ListItem Text="Unit-Price" Value="4" /></asp:DropDownList></td></tr>
                <tr><td>Decimals</td><td><asp:DropDownList ID="DdlDecimalPoint" runat="server">
                    <asp:ListItem Value="0" /><asp:ListItem Value="1" /><asp:ListItem Value="2" /><asp:ListItem Value="3" /><asp:ListItem Value="4" /></asp:DropDownList></td></tr>
                <tr><td>Round off</td><td><asp:DropDownList ID="DdlroundPattern" runat="server">
                    <asp:ListItem Text="Nearest" Value="0" /><asp:ListItem Text="Higher" Value="1" /><asp:ListItem Text="Lower" Value="2" /></asp:DropDownList></td></tr>
                <tr><td>Min per unit</td><td><asp:TextBox ID="TxtMinAmount" runat="server" /></td></tr>
                <tr><td>Max per unit</td><td><asp:TextBox ID="TxtMaxAmount" runat="server" /></td></tr>
            </tbody>
            <tr><td>Currency</td><td><asp:TextBox ID="TxtCurrency" runat="server" /> id <asp:TextBox ID="TxtCurrency_hidden" runat="server" /></td></tr>
            <tr><td>Service tax applicable</td><td><asp:DropDownList ID="ddlTaxApplicable" runat="server">
                <asp:ListItem Text="Yes" Value="1" /><asp:ListItem Text="No" Value="0" /></asp:DropDownList></td></tr>
            <tr><td>From</td><td><dxe:ASPxDateEdit ID="dtFrom" runat="server" /></td></tr>
            <tr><td>To</td><td><dxe:ASPxDateEdit ID="dtTo" runat="server" /></td></tr>
        </table>
        <asp:Button ID="Button1" runat="server" Text="Save" OnClick="Button1_Click" />
        <script type="text/javascript">HideAfterReload();</script>
    </form>
</body>
</html>
