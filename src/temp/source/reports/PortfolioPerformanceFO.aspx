<%-- F&O portfolio performance report: choose the clients (by branch or group), expiries and underlyings; Show draws each client's positions, booked P/L, MTM and exposure, Print sends the report as a PDF. --%>
<%@ Page Language="C#" AutoEventWireup="true" Inherits="Reports_PortfolioPerformanceFO" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>F&amp;O Portfolio Performance</title>
    <script type="text/javascript" src="/Scripts/common.js"></script>
    <script type="text/javascript">
        function $id(id) { return document.getElementById(id); }
        function Page_Load() { }
        function Display() { $id('divReport').style.display = ''; }
        function NORECORD(n) { alert(n == 2 ? 'Please select an instrument type.' : 'No record found.'); }
        function DisableC(c) { $id(c == 'N' ? 'lnkNextGroup' : 'lnkPrevGroup').style.visibility = 'hidden'; }
        function heightlight(id) { var r = $id(id); r.style.backgroundColor = r.style.backgroundColor == 'yellow' ? id.split('&')[1] : 'yellow'; }
        // The choice list: each item "id;name", sent as "<kind>~id;name,id;name" to the page's callback.
        function AddChoice() {
            var id = $id('txtSelectID_hidden').value, name = $id('txtSelectID').value || id, l = $id('lstSelection');
            if (id) l.options[l.options.length] = new Option(name, id + ';' + name);
            $id('txtSelectID_hidden').value = $id('txtSelectID').value = '';
        }
        function SendChoice() {
            var l = $id('lstSelection'), v = [];
            for (var i = 0; i < l.options.length; i++) v.push(l.options[i].value);
            if (v.length) CallServer($id('cmbsearchOption').value + '~' + v.join(','), '');
            l.options.length = 0;
        }
        function ReceiveServerData(rvalue, context) {
            var p = rvalue.split('~');
            $id('chosen' + p[0]).textContent = p[1];
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <h3>F&amp;O Portfolio Performance</h3>
        <table>
            <tr><td>Report</td><td>
                <asp:DropDownList ID="ddldate" runat="server">
                    <asp:ListItem Value="0" Text="As On Date" /><asp:ListItem Value="1" Text="For a Period" />
                </asp:DropDownList>
                On <dxe:ASPxDateEdit ID="dtfor" runat="server" />
                From <dxe:ASPxDateEdit ID="dtfrom" runat="server" /> To <dxe:ASPxDateEdit ID="dtto" runat="server" /></td></tr>
            <tr><td>Group by</td><td>
                <asp:DropDownList ID="ddlGroup" runat="server" onchange="if (this.value == '1') $id('btnhide').click();">
                    <asp:ListItem Value="0" Text="Branch" /><asp:ListItem Value="1" Text="Group" />
                </asp:DropDownList>
                <asp:DropDownList ID="ddlgrouptype" runat="server" />
                <asp:Button ID="btnhide" runat="server" Text="Group types" OnClick="btnhide_Click" style="display:none" /></td></tr>
            <tr><td>Clients</td><td>
                <asp:RadioButton ID="rdbClientALL" runat="server" GroupName="client" Text="All" Checked="true" />
                <asp:RadioButton ID="radPOAClient" runat="server" GroupName="client" Text="POA" />
                <asp:RadioButton ID="rdbClientSelected" runat="server" GroupName="client" Text="Selected" />
                <span id="chosenClients"></span></td></tr>
            <tr><td>Branches</td><td>
                <asp:RadioButton ID="rdbranchAll" runat="server" GroupName="branch" Text="All" Checked="true" />
                <asp:RadioButton ID="rdbranchSelected" runat="server" GroupName="branch" Text="Selected" />
                <span id="chosenBranch"></span></td></tr>
            <tr><td>Groups</td><td>
                <asp:RadioButton ID="rdddlgrouptypeAll" runat="server" GroupName="group" Text="All" Checked="true" />
                <asp:RadioButton ID="rdddlgrouptypeSelected" runat="server" GroupName="group" Text="Selected" />
                <span id="chosenGroup"></span></td></tr>
            <tr><td>Expiries</td><td>
                <asp:RadioButton ID="rdbExpiryAll" runat="server" GroupName="expiry" Text="All" Checked="true" />
                <asp:RadioButton ID="rdbExpirySelected" runat="server" GroupName="expiry" Text="Selected" />
                <span id="chosenExpiry"></span></td></tr>
            <tr><td>Underlyings</td><td>
                <asp:RadioButton ID="rdbunderlyingall" runat="server" GroupName="product" Text="All" Checked="true" />
                <asp:RadioButton ID="rdbunderlyingSelected" runat="server" GroupName="product" Text="Selected" />
                <span id="chosenProduct"></span></td></tr>
            <tr><td>Choose</td><td>
                <select id="cmbsearchOption">
                    <option>Clients</option><option>Branch</option><option>Group</option><option>Expiry</option><option>Product</option>
                </select>
                Id <input type="text" id="txtSelectID_hidden" placeholder="CL0000001, 31 Dec 2026, ..." />
                Name <input type="text" id="txtSelectID" />
                <input type="button" value="Add" onclick="AddChoice()" />
                <select id="lstSelection" size="3" style="min-width:12em"></select>
                <input type="button" value="Done" onclick="SendChoice()" /></td></tr>
            <tr><td>Instruments</td><td>
                <asp:CheckBoxList ID="chkinstrutype" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                    <asp:ListItem Value="FUTIDX" Text="Index futures" Selected="true" />
                    <asp:ListItem Value="FUTSTK" Text="Stock futures" Selected="true" />
                    <asp:ListItem Value="OPTIDX" Text="Index options" Selected="true" />
                    <asp:ListItem Value="OPTSTK" Text="Stock options" Selected="true" />
                </asp:CheckBoxList></td></tr>
            <tr><td>MTM on</td><td>
                <asp:DropDownList ID="ddlmtmcalbasis" runat="server">
                    <asp:ListItem Value="1" Text="Instrument close" /><asp:ListItem Value="2" Text="Asset close" /><asp:ListItem Value="3" Text="Both" />
                </asp:DropDownList>
                Positions <asp:DropDownList ID="ddlrpttype" runat="server">
                    <asp:ListItem Value="0" Text="All" /><asp:ListItem Value="1" Text="Open only" />
                </asp:DropDownList></td></tr>
            <tr><td>Output</td><td>
                <asp:RadioButton ID="rbScreen" runat="server" GroupName="output" Text="Screen" Checked="true" />
                <asp:RadioButton ID="rbPrint" runat="server" GroupName="output" Text="Print" />
                <asp:CheckBox ID="ChkDISTRIBUTION" runat="server" Text="Distribution" />
                <asp:CheckBox ID="CHKLOGOPRINT" runat="server" Text="Without logo" /></td></tr>
        </table>
        <asp:Button ID="btnshow" runat="server" Text="Show" OnClick="btnshow_Click" />
        <asp:Button ID="btnprint" runat="server" Text="Print" OnClick="btnprint_Click" />
        <div id="divReport" style="display:none">
            <p>
                <asp:LinkButton ID="lnkPrevGroup" runat="server" CommandName="Prev" OnCommand="NavigationLinkC_Click" Text="Previous group" />
                <asp:DropDownList ID="cmbgroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbgroup_SelectedIndexChanged" />
                <asp:LinkButton ID="lnkNextGroup" runat="server" CommandName="Next" OnCommand="NavigationLinkC_Click" Text="Next group" />
                Client <asp:DropDownList ID="cmbclient" runat="server" />
                <dxe:ASPxButton ID="ASPxFirst" runat="server" Text="First" OnClick="ASPxFirst_Click" />
                <dxe:ASPxButton ID="ASPxPrevious" runat="server" Text="Previous" OnClick="ASPxPrevious_Click" />
                <dxe:ASPxButton ID="ASPxNext" runat="server" Text="Next" OnClick="ASPxNext_Click" />
                <dxe:ASPxButton ID="ASPxLast" runat="server" Text="Last" OnClick="ASPxLast_Click" />
                <asp:Label ID="listRecord" runat="server" />
            </p>
            <div id="DIVdisplayPERIOD" runat="server"></div>
            <div id="display" runat="server"></div>
        </div>
        <asp:HiddenField ID="hiddencount" runat="server" />
        <asp:HiddenField ID="TotalGrp" runat="server" />
    </form>
</body>
</html>
