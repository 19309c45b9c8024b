<%@ Page Language="C#" AutoEventWireup="true" CodeFile="MenuMaster.aspx.cs" Inherits="Menu_MenuMaster" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Menu Master</title></head>
<body>
    <form id="form1" runat="server">
        <h2>Menu Master</h2>
        <cf:Message ID="MessageBox" runat="server" />
        <table>
            <tr><td>Project Name</td><td>
                <asp:DropDownList ID="ddlProjectName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlProjectName_SelectedIndexChanged">
                    <asp:ListItem Text="--Select--" Value="" />
                    <asp:ListItem Text="SECURITY" Value="SECURITY" />
                    <asp:ListItem Text="HR" Value="HR" />
                    <asp:ListItem Text="PAYROLL" Value="PAYROLL" />
                    <asp:ListItem Text="ACCOUNTS" Value="ACCOUNTS" />
                    <asp:ListItem Text="INVENTORY" Value="INVENTORY" />
                </asp:DropDownList>
            </td></tr>
            <tr><td>Parent Menu</td><td>
                <asp:TextBox ID="txtParentMenu" runat="server" />
                <ajaxToolkit:AutoCompleteExtender ID="ace_Menu" runat="server" TargetControlID="txtParentMenu" ServiceMethod="GetMenuList" />
            </td></tr>
            <tr><td>Menu Name</td><td><asp:TextBox ID="txtMenuName" runat="server" /></td></tr>
            <tr><td>URL</td><td><asp:TextBox ID="txtURL" runat="server" /></td></tr>
            <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
            <tr><td>Display Order</td><td><asp:TextBox ID="txtDisplayOrder" runat="server" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="chkIsActive" runat="server" Text="Active" Checked="true" /></td></tr>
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
                        <asp:LinkButton ID="lnkView" runat="server" Text="View" CommandName="VIEW" CommandArgument='<%# Eval("MenuID") %>' />
                        <asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CommandName="EDIT" CommandArgument='<%# Eval("MenuID") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:LinkButton ID="lnkDelete" runat="server" Text="Delete" CommandName="DELETE" CommandArgument='<%# Eval("MenuID") %>'
                            OnClientClick="return confirm('Delete this record?');" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
