<%-- Insurance business: the company's policies for the user's branches, and the form to add, edit and delete a policy. --%>
<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_frm_TransInsuranceWithIframe" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Insurance Business</title>
    <script type="text/javascript" src="/Scripts/common.js"></script>
    <script type="text/javascript">
        function Page_Load() { }
        function height() { }
        // The lists that the autocompletes showed are gone: the ids are typed into the Id boxes.
        function show_Detail() { } function show_List() { } function show_Family() { } function showDeliveryBy() { }
        function InsurerCompany() { } function show_Scheme() { } function showEmployee() { } function CallList() { }
        function netAmount() {
            var f = document.forms[0];
            f.txtNetAmount.value = (parseFloat(f.txtPremAmt.value) || 0) - (parseFloat(f.txtTaxAmt.value) || 0);
        }
        function ApplicantChanged(id) {
            drpAppBank.PerformCallback(id); cmbSubSequentBank.PerformCallback(id); drpBranch.PerformCallback(id);
        }
        // The panel's last command (hdnCommand) tells Save whether a policy is being edited, and EndCallback what was done.
        function Command(c) {
            document.forms[0].hdnCommand.value = c;
            cbPanel.PerformCallback(c);
        }
        function Save() {
            var c = document.forms[0].hdnCommand.value;
            Command(c.indexOf('Edit~') == 0 ? 'SaveOld~' + c.split('~')[1] : 'SaveNew');
        }
        function Delete(no) {
            if (confirm('Delete policy ' + no + ' and its instalments?')) grid.PerformCallback('Delete~' + no);
        }
        function cbPanel_EndCallback(s, e) {
            var c = document.forms[0].hdnCommand.value;
            if (c == 'SaveNew' || s.cpLast.indexOf('EditSave~') == 0) {
                alert('Saved.');
                Command('AddNew');
                grid.PerformCallback('Refresh');
            }
            else if (s.cpLast.indexOf('Edit~') == 0) {
                var v = s.cpLast.split('~');
                drpAppBank.SetValue(v[1]); cmbSubSequentBank.SetValue(v[2]); cmbBrokingCode.SetValue(v[3]);
            }
            else if (c == 'AddNew') {   // clearField empties these dates by setting 01-01-0100
                ['IssueDate', 'LapseDate', 'CreditExpiry', 'DeliveryDate', 'LoginDate'].forEach(function (n) {
                    var d = window[n].GetDate();
                    if (d && d.getFullYear() == 100) window[n].SetDate(null);
                });
            }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Insurance Business</h3>
        <p>
            <input type="button" value="Add New" onclick="Command('AddNew')" />
            <input type="button" value="Filter" onclick="grid.PerformCallback('Show~s')" />
            <input type="button" value="All Records" onclick="grid.PerformCallback('Show~All')" />
        </p>
        <dxwgv:ASPxGridView ID="grdInsurance" runat="server" ClientInstanceName="grid" KeyFieldName="Id"
            OnCustomCallback="grdInsurance_CustomCallback" OnHtmlDataCellPrepared="grdInsurance_HtmlDataCellPrepared">
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="Id" Caption="Trans No" />
                <dxwgv:GridViewDataTextColumn FieldName="Name" Caption="Applicant" />
                <dxwgv:GridViewDataTextColumn FieldName="Branch" Caption="Branch" />
                <dxwgv:GridViewDataDateColumn FieldName="TransDate" Caption="Date">
                    <PropertiesDateEdit DisplayFormatString="dd-MM-yyyy" />
                </dxwgv:GridViewDataDateColumn>
                <dxwgv:GridViewDataTextColumn FieldName="InsuredAmt" Caption="Sum Assured" />
                <dxwgv:GridViewDataTextColumn FieldName="PremiumAmt" Caption="Premium" />
                <dxwgv:GridViewDataTextColumn FieldName="AppNo" Caption="App No" />
                <dxwgv:GridViewDataTextColumn FieldName="PolicyNo" Caption="Policy No" />
                <dxwgv:GridViewDataTextColumn FieldName="Products" Caption="Scheme" />
                <dxwgv:GridViewDataDateColumn FieldName="IssueDate" Caption="Issue Date">
                    <PropertiesDateEdit DisplayFormatString="dd-MM-yyyy" />
                </dxwgv:GridViewDataDateColumn>
                <dxwgv:GridViewDataTextColumn FieldName="Status" Caption="Status" />
                <dxwgv:GridViewDataTextColumn FieldName="Mode" Caption="Mode" />
                <dxwgv:GridViewDataTextColumn Caption="">
                    <DataItemTemplate>
                        <a href="#" onclick="Command('Edit~<%# Eval("Id") %>'); return false;">Edit</a>
                        <a href="#" onclick="Delete('<%# Eval("Id") %>'); return false;">Delete</a>
                    </DataItemTemplate>
                </dxwgv:GridViewDataTextColumn>
            </Columns>
        </dxwgv:ASPxGridView>

        <asp:SqlDataSource ID="dsgrdClientbank" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
            SelectCommand="select b.bnk_id, b.bnk_bankName + ' ! ' + c.cbd_accountNumber as BankName from tbl_trans_contactBankDetails c inner join tbl_master_bank b on b.bnk_id = c.cbd_bankCode where c.cbd_cntId = @ContactId">
            <SelectParameters><asp:Parameter Name="ContactId" Type="String" /></SelectParameters>
        </asp:SqlDataSource>
        <asp:SqlDataSource ID="BrokingCode" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
            SelectCommand="select pbc_code from tbl_master_productBrokingCode where pbc_productId = @ProductId order by pbc_code">
            <SelectParameters><asp:Parameter Name="ProductId" Type="String" /></SelectParameters>
        </asp:SqlDataSource>
        <asp:SqlDataSource ID="Branch" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
            SelectCommand="select branch_id, branch_description from tbl_master_branch where branch_id in (select cnt_branchid from tbl_master_contact where cnt_internalId = @ContactId)">
            <SelectParameters><asp:Parameter Name="ContactId" Type="String" /></SelectParameters>
        </asp:SqlDataSource>
        <asp:HiddenField ID="hdnCommand" runat="server" />

        <h4>Policy</h4>
        <dxcp:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cbPanel"
            OnCallback="ASPxCallbackPanel1_Callback" OnCustomJSProperties="ASPxCallbackPanel1_CustomJSProperties">
            <ClientSideEvents EndCallback="cbPanel_EndCallback" />
            <PanelCollection>
                <dxp:PanelContent runat="server">
                    <table cellpadding="3">
                        <tr>
                            <td>Applicant</td>
                            <td><asp:TextBox ID="txtApplicant" runat="server" /> Id <asp:TextBox ID="txtApplicant_hidden" runat="server" onchange="ApplicantChanged(this.value)" /></td>
                            <td>Branch</td>
                            <td><dxe:ASPxComboBox ID="drpBranch" runat="server" ClientInstanceName="drpBranch" DataSourceID="Branch"
                                TextField="branch_description" ValueField="branch_id" OnCallback="drpBranch_Callback" /></td>
                        </tr>
                        <tr>
                            <td>Proposer</td>
                            <td><asp:TextBox ID="txtProposer" runat="server" /> Id <asp:TextBox ID="txtProposer_hidden" runat="server" /></td>
                            <td>Nominee</td>
                            <td><asp:TextBox ID="txtNominee" runat="server" /> Id <asp:TextBox ID="txtNominee_hidden" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Transaction Date</td>
                            <td><dxe:ASPxDateEdit ID="TranDate" runat="server" ClientInstanceName="TranDate" /></td>
                            <td>Business Class</td>
                            <td><asp:DropDownList ID="cmbbusinessClass" runat="server">
                                <asp:ListItem Value="0" Text="Fresh" /><asp:ListItem Value="1" Text="Renewal" /></asp:DropDownList></td>
                        </tr>
                        <tr>
                            <td>Application No</td>
                            <td><asp:TextBox ID="txtAppNo" runat="server" /></td>
                            <td>Policy No</td>
                            <td><asp:TextBox ID="txtPolicyNo" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Insurer</td>
                            <td><asp:TextBox ID="txtInsurerCompany" runat="server" /> Id <asp:TextBox ID="txtInsurerCompany_hidden" runat="server" /></td>
                            <td>Scheme</td>
                            <td><asp:TextBox ID="txtScheme" runat="server" /> Id <asp:TextBox ID="txtScheme_hidden" runat="server" onchange="window.cmbBrokingCode.PerformCallback(this.value)" /></td>
                        </tr>
                        <tr>
                            <td>Broking Code</td>
                            <td><dxe:ASPxComboBox ID="cmbBrokingCode" runat="server" ClientInstanceName="cmbBrokingCode" DataSourceID="BrokingCode"
                                TextField="pbc_code" ValueField="pbc_code" OnCallback="cmbBrokingCode_Callback" /></td>
                            <td>Sum Assured</td>
                            <td><asp:TextBox ID="txtSumAssured" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Premium</td>
                            <td><asp:TextBox ID="txtPremAmt" runat="server" /></td>
                            <td>Tax / Net Amount</td>
                            <td><asp:TextBox ID="txtTaxAmt" runat="server" /> <asp:TextBox ID="txtNetAmount" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Premium Mode</td>
                            <td><asp:DropDownList ID="drpTranMode" runat="server">
                                <asp:ListItem Value="0" Text="Monthly" /><asp:ListItem Value="1" Text="Quarterly" />
                                <asp:ListItem Value="2" Text="Half Yearly" /><asp:ListItem Value="3" Text="Yearly" />
                                <asp:ListItem Value="4" Text="Single" /></asp:DropDownList></td>
                            <td>Paying Terms / Policy Term</td>
                            <td><asp:TextBox ID="txtTerms" runat="server" /> <asp:TextBox ID="txtPolicyTerm" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Payment Mode</td>
                            <td><asp:DropDownList ID="drpPayMode" runat="server">
                                <asp:ListItem Value="0" Text="Cheque" /><asp:ListItem Value="1" Text="Cheque (other bank)" />
                                <asp:ListItem Value="2" Text="Cash" /><asp:ListItem Value="3" Text="ECS" />
                                <asp:ListItem Value="4" Text="Credit Card" /></asp:DropDownList></td>
                            <td>Applicant's Bank</td>
                            <td><dxe:ASPxComboBox ID="drpAppBank" runat="server" ClientInstanceName="drpAppBank" DataSourceID="dsgrdClientbank"
                                TextField="BankName" ValueField="bnk_id" OnCallback="drpAppBank_Callback" OnCustomJSProperties="drpAppBank_CustomJSProperties" /></td>
                        </tr>
                        <tr>
                            <td>Other Bank</td>
                            <td><asp:TextBox ID="txtAllbank" runat="server" /> Id <asp:TextBox ID="txtAllbank_hidden" runat="server" /></td>
                            <td>Cheque No / Date</td>
                            <td><asp:TextBox ID="txtChqNo" runat="server" /> <dxe:ASPxDateEdit ID="InstDt" runat="server" ClientInstanceName="InstDt" /></td>
                        </tr>
                        <tr>
                            <td>Amount Paid</td>
                            <td><asp:TextBox ID="txtChqAmt" runat="server" /></td>
                            <td>Receive Date</td>
                            <td><dxe:ASPxDateEdit ID="ReceiveDate" runat="server" ClientInstanceName="ReceiveDate" /></td>
                        </tr>
                        <tr>
                            <td>Subsequent Payment Mode</td>
                            <td><asp:DropDownList ID="drpSubSeqPayMode" runat="server">
                                <asp:ListItem Value="0" Text="Cheque" /><asp:ListItem Value="1" Text="Cheque (other bank)" />
                                <asp:ListItem Value="2" Text="Cash" /><asp:ListItem Value="3" Text="ECS" />
                                <asp:ListItem Value="4" Text="Credit Card" /></asp:DropDownList></td>
                            <td>Subsequent Bank</td>
                            <td><dxe:ASPxComboBox ID="cmbSubSequentBank" runat="server" ClientInstanceName="cmbSubSequentBank" DataSourceID="dsgrdClientbank"
                                TextField="BankName" ValueField="bnk_id" OnCallback="cmbSubSequentBank_Callback" OnCustomJSProperties="cmbSubSequentBank_CustomJSProperties" /></td>
                        </tr>
                        <tr>
                            <td>Subsequent Other Bank</td>
                            <td><asp:TextBox ID="txtSubAllbank" runat="server" /> Id <asp:TextBox ID="txtSubAllbank_hidden" runat="server" /></td>
                            <td>Credit Card No / Expiry</td>
                            <td><asp:TextBox ID="txtCreditCardNo" runat="server" /> <dxe:ASPxDateEdit ID="CreditExpiry" runat="server" ClientInstanceName="CreditExpiry" /></td>
                        </tr>
                        <tr>
                            <td>Tele Caller</td>
                            <td><asp:TextBox ID="txtTeleCaller" runat="server" /> Id <asp:TextBox ID="txtTeleCaller_hidden" runat="server" /></td>
                            <td>FOS</td>
                            <td><asp:TextBox ID="txtFOS" runat="server" /> Id <asp:TextBox ID="txtFOS_hidden" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Referal</td>
                            <td><asp:TextBox ID="txtReferal" runat="server" /> Id <asp:TextBox ID="txtReferal_hidden" runat="server" /></td>
                            <td>Sub Broker</td>
                            <td><asp:TextBox ID="txtSubBroaker" runat="server" /> Id <asp:TextBox ID="txtSubBroaker_hidden" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Status</td>
                            <td><asp:DropDownList ID="drpPolicyStatus" runat="server">
                                <asp:ListItem Value="0" Text="Business in Hand" /><asp:ListItem Value="1" Text="Cancelled" />
                                <asp:ListItem Value="2" Text="Cancelled from inception" /><asp:ListItem Value="3" Text="Cheque Bounce" />
                                <asp:ListItem Value="4" Text="Issue" /><asp:ListItem Value="5" Text="Lapsed" />
                                <asp:ListItem Value="6" Text="Login" /></asp:DropDownList></td>
                            <td>Login Date</td>
                            <td><dxe:ASPxDateEdit ID="LoginDate" runat="server" ClientInstanceName="LoginDate" /></td>
                        </tr>
                        <tr>
                            <td>Issue Date</td>
                            <td><dxe:ASPxDateEdit ID="IssueDate" runat="server" ClientInstanceName="IssueDate" /></td>
                            <td>Free Look-up Period</td>
                            <td><asp:TextBox ID="txtFreeLookupPeriod" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Lapse Date</td>
                            <td><dxe:ASPxDateEdit ID="LapseDate" runat="server" ClientInstanceName="LapseDate" /></td>
                            <td>Lapse Reason</td>
                            <td><asp:TextBox ID="txtLapsedReason" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Delivery Mode</td>
                            <td><asp:DropDownList ID="cmbDeliverMode" runat="server">
                                <asp:ListItem Value="0" Text="By Hand" /><asp:ListItem Value="1" Text="Courier" />
                                <asp:ListItem Value="2" Text="Post" /></asp:DropDownList></td>
                            <td>Delivered By</td>
                            <td><asp:TextBox ID="txtDeliveryBy" runat="server" /> Id <asp:TextBox ID="txtDeliveryBy_hidden" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Delivery Date</td>
                            <td><dxe:ASPxDateEdit ID="DeliveryDate" runat="server" ClientInstanceName="DeliveryDate" /></td>
                            <td>Delivery Reference</td>
                            <td><asp:TextBox ID="txtDeliveryreference" runat="server" /></td>
                        </tr>
                        <tr>
                            <td>Notes</td>
                            <td colspan="3"><asp:TextBox ID="txtNotes" runat="server" TextMode="MultiLine" Columns="60" /></td>
                        </tr>
                    </table>
                    <input type="button" value="Save" onclick="Save()" />
                    <input type="button" value="New" onclick="Command('AddNew')" />
                    <input type="button" value="Cancel" onclick="document.forms[0].hdnCommand.value = ''; cbPanel.SetVisible(false);" />
                </dxp:PanelContent>
            </PanelCollection>
        </dxcp:ASPxCallbackPanel>
        <%-- The form shows once a policy is added or edited. --%>
        <script type="text/javascript">if (!document.forms[0].hdnCommand.value) cbPanel.SetVisible(false);</script>
    </form>
</body>
</html>
