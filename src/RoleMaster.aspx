<%@ Page Language="C#" AutoEventWireup="true" CodeFile="RoleMaster.aspx.cs" Inherits="Menu_RoleMaster" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Role Master</title></head>
<body>
    <form id="form1" runat="server">
        <h2>Role Master</h2>
        <cf:Message ID="MessageBox" runat="server" />
        <table>
            <tr><td>Role Name</td><td><asp:TextBox ID="txtRoleName" runat="server" /></td></tr>
            <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
            <tr><td></td><td>
                <asp:CheckBox ID="chkIsDefaultRole" runat="server" Text="Default Role" />
                <asp:CheckBox ID="chkIsActive" runat="server" Text="Active" Checked="true" />
                <asp:CheckBox ID="chkByPassIP" runat="server" Text="By Pass IP" />
            </td></tr>
            <tr><td></td><td>
                <button id="htmlSave" runat="server" onserverclick="btnSave_Click">Save</button>
                <button id="htmlUpdate" runat="server" onserverclick="btnUpdate_Click">Update</button>
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            </td></tr>
        </table>
        <p>
            <asp:TextBox ID="txtSearch" runat="server" />
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
            <asp:LinkButton ID="lnkExport" runat="server" Text="Export to Excel" OnClick="lnkExport_Click" />
        </p>
        <asp:GridView ID="grdMasterView" runat="server" AllowPaging="true" PageSize="10"
            OnRowCommand="grdMasterView_RowCommand" OnRowDeleting="grdMasterView_RowDeleting"
            OnPageIndexChanging="grdMasterView_PageIndexChanging" OnRowCreated="grdMasterView_RowCreated">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:LinkButton ID="lnkView" runat="server" Text="View" CommandName="VIEW" CommandArgument='<%# Eval("RoleID") %>' />
                        <asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CommandName="EDIT" CommandArgument='<%# Eval("RoleID") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:LinkButton ID="lnkDelete" runat="server" Text="Delete" CommandName="DELETE" CommandArgument='<%# Eval("RoleID") %>'
                            OnClientClick="return confirm('Delete this record?');" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
