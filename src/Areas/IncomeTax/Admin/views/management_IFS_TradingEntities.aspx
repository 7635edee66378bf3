<%-- IFS trading entities: lists, adds, edits and deletes the income-tax IFS trading entities (PRC_IFSTEINSERTUPDATEFETCHDELETE). --%>
<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_IFS_TradingEntities" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxClasses" TagPrefix="dxw" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>IFS Trading Entities</title>
    <script type="text/javascript" src="/Scripts/common.js"></script>
    <script type="text/javascript">
        function OnAddNew() { IFSTEDetailsGrid.AddNewRow(); }
        function OnEdit(index) { IFSTEDetailsGrid.StartEditRow(index); }
        function OnDelete(id) { if (confirm('Delete this entity?')) IFSTEDetailsGrid.PerformCallback('Delete~' + id); }
        function OldState() { IFSTEDetailsGrid.CancelEdit(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>User: <asp:Label ID="lblName" runat="server" /> <asp:HiddenField ID="hdnRights" runat="server" /></p>
        <dxtc:ASPxPageControl ID="ASPxPageControl1" runat="server">
            <TabPages>
                <dxtc:TabPage Text="IFS Trading Entities">
                    <ContentCollection>
                        <dxw:ContentControl runat="server">
                            <a href="javascript:OnAddNew();">Add New</a> |
                            <a href="javascript:IFSTEDetailsGrid.PerformCallback('GridBind');">Refresh</a>
                            <dxwgv:ASPxGridView ID="IFSTEDetailsGrid" runat="server" KeyFieldName="IFSENTITY_ID" DataSourceID="IFSTEDetailsdata"
                                OnCustomCallback="IFSTEDetailsGrid_CustomCallback" OnCustomJSProperties="IFSTEDetailsGrid_CustomJSProperties"
                                OnHtmlEditFormCreated="IFSTEDetailsGrid_HtmlEditFormCreated" OnRowInserting="IFSTEDetailsGrid_RowInserting"
                                OnRowUpdating="IFSTEDetailsGrid_RowUpdating" OnRowValidating="IFSTEDetailsGrid_RowValidating">
                                <Columns>
                                    <dxwgv:GridViewDataTextColumn FieldName="IFSENTITY_ID" Caption="ID" />
                                    <dxwgv:GridViewDataTextColumn FieldName="IFSENTITY_NAME" Caption="Name" />
                                    <dxwgv:GridViewDataTextColumn Caption="Actions">
                                        <DataItemTemplate>
                                            <a href="javascript:OnEdit(<%# Container.VisibleIndex %>);">Edit</a>
                                            <a href="javascript:OnDelete('<%# Container.KeyValue %>');">Delete</a>
                                        </DataItemTemplate>
                                    </dxwgv:GridViewDataTextColumn>
                                </Columns>
                                <Templates>
                                    <EditForm>
                                        <p>ID <asp:TextBox ID="txtID" runat="server" Text='<%# Bind("IFSENTITY_ID") %>' ReadOnly='<%# Container.VisibleIndex >= 0 %>' /></p>
                                        <p>Name <asp:TextBox ID="txtName" runat="server" Text='<%# Bind("IFSENTITY_NAME") %>' /></p>
                                        <p><asp:Label ID="lblCompanyErrorMsg" runat="server" ForeColor="Red" /></p>
                                        <input type="button" value="Save" onclick="IFSTEDetailsGrid.UpdateEdit();" />
                                        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
                                    </EditForm>
                                </Templates>
                            </dxwgv:ASPxGridView>
                        </dxw:ContentControl>
                    </ContentCollection>
                </dxtc:TabPage>
            </TabPages>
        </dxtc:ASPxPageControl>
        <dxpc:ASPxPopupControl ID="ASPXPopupControl" runat="server">
            <ContentCollection>
                <dxpc:PopupControlContentControl ID="PopupControlContentControl1" runat="server" />
            </ContentCollection>
        </dxpc:ASPxPopupControl>
        <asp:SqlDataSource ID="IFSTEDetailsdata" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
            SelectCommand="PRC_IFSTEINSERTUPDATEFETCHDELETE" SelectCommandType="StoredProcedure"
            InsertCommand="PRC_IFSTEINSERTUPDATEFETCHDELETE" InsertCommandType="StoredProcedure"
            UpdateCommand="PRC_IFSTEINSERTUPDATEFETCHDELETE" UpdateCommandType="StoredProcedure">
            <SelectParameters>
                <asp:Parameter Name="ACTION" DefaultValue="IFSTEFetch" />
                <asp:SessionParameter Name="UserId" SessionField="userid" />
            </SelectParameters>
            <InsertParameters>
                <asp:Parameter Name="ACTION" DefaultValue="IFSTEInsert" />
                <asp:Parameter Name="IFSENTITY_ID" />
                <asp:Parameter Name="IFSENTITY_NAME" />
                <asp:SessionParameter Name="UserId" SessionField="userid" />
            </InsertParameters>
            <UpdateParameters>
                <asp:Parameter Name="ACTION" DefaultValue="IFSTEUpdate" />
                <asp:Parameter Name="IFSENTITY_ID" />
                <asp:Parameter Name="IFSENTITY_NAME" />
                <asp:SessionParameter Name="UserId" SessionField="userid" />
            </UpdateParameters>
        </asp:SqlDataSource>
    </form>
</body>
</html>
