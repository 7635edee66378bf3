<%-- The sign-in page: a user of tbl_master_user signs in here and reaches the pages. --%>
<%@ Page Language="C#" AutoEventWireup="true" Inherits="Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Sign in</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Sign in</h3>
        <p>User <asp:TextBox ID="txtUser" runat="server" /></p>
        <p>Password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></p>
        <p><asp:Button ID="btnLogin" runat="server" Text="Sign in" OnClick="btnLogin_Click" /></p>
        <p><asp:Label ID="lblMessage" runat="server" /></p>
        <asp:Panel ID="pnlPages" runat="server">
            <ul>
                <li><a href="Areas/IncomeTax/Admin/views/management_IFS_TradingEntities.aspx">IFS trading entities</a></li>
                <li><a href="ERP.OMS.Management.Activities/management/frm_sttregister_iframe.aspx">STT register</a></li>
                <li><a href="PrilevikSQL_2018_06_12/management/frm_TransInsuranceWithIframe.aspx">Insurance business</a></li>
                <li><a href="Reports/Management/ExchangeTax.aspx?id=ADD">Exchange fees</a></li>
                <li><a href="braraLia/Management/BrokerageDetail.aspx?id=ADD/500/NSE-CM">Brokerage detail</a></li>
                <li><a href="temp/source/reports/PortfolioPerformanceFO.aspx">F&amp;O portfolio performance</a></li>
            </ul>
        </asp:Panel>
    </form>
</body>
</html>
