<%@ Page Language="C#" AutoEventWireup="true" CodeFile="RoleWiseModulePermission.aspx.cs" Inherits="Menu_RoleWiseModulePermission" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Role Wise Module Permission</title></head>
<body>
    <form id="form1" runat="server">
        <h2>Role Wise Module Permission</h2>
        <cf:Message ID="MessageBox" runat="server" />
        <p>
            Role <asp:DropDownList ID="ddlRole" runat="server" />
            <asp:Button ID="btnProcessRole" runat="server" Text="Process" OnClick="btnProcessRole_Click" />
            <asp:Button ID="btnAddRole" runat="server" Text="Add Role" OnClick="btnAddRole_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
        </p>
        <table id="tblProjectName" runat="server">
            <tr><td>
                <asp:GridView ID="grdProject" runat="server" AutoGenerateColumns="false">
                    <Columns>
                        <asp:TemplateField>
                            <HeaderTemplate><asp:CheckBox ID="chkSelectAllProject" runat="server" AutoPostBack="true" OnCheckedChanged="chkSelectAllProject_CheckedChanged" /></HeaderTemplate>
                            <ItemTemplate><asp:CheckBox ID="chkSelectProject" runat="server" /></ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Project Name">
                            <ItemTemplate><asp:Label ID="lblProjectName" runat="server" Text='<%# Eval("ProjectName") %>' /></ItemTemplate>
                        </asp:TemplateField>
                    </Columns>
                </asp:GridView>
                <asp:Button ID="btnProcessProject" runat="server" Text="Show Menus" OnClick="btnProcessProject_Click" />
            </td></tr>
        </table>
        <table id="tblMenu" runat="server">
            <tr><td>
                <asp:GridView ID="grdMenu" runat="server" AutoGenerateColumns="false" OnRowCreated="grdMenu_RowCreated">
                    <Columns>
                        <asp:TemplateField>
                            <HeaderTemplate><asp:CheckBox ID="chkSelectAllMenu" runat="server" AutoPostBack="true" OnCheckedChanged="chkSelectAllMenu_CheckedChanged" /></HeaderTemplate>
                            <ItemTemplate><asp:CheckBox ID="chkSelectMenu" runat="server" Checked='<%# Convert.ToBoolean(Eval("IsMapped")) %>' /></ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Menu Name">
                            <ItemTemplate><asp:Label ID="lblMenuName" runat="server" Text='<%# Eval("MenuName") %>' /></ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField>
                            <ItemTemplate><asp:Label ID="lblMenuID" runat="server" Text='<%# Eval("MenuID") %>' /></ItemTemplate>
                        </asp:TemplateField>
                    </Columns>
                </asp:GridView>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
            </td></tr>
        </table>
        <asp:Panel ID="pnlAddRole" runat="server">
            <h3>Add Role</h3>
            Role Name <asp:TextBox ID="txtRoleName" runat="server" />
            <asp:Label ID="lblMessagePopUp" runat="server" />
            <asp:Button ID="btnSaveRole" runat="server" Text="Save" OnClick="btnSaveRole_Click" />
            <asp:Button ID="btnClosePopup" runat="server" Text="Close" OnClick="btnClosePopup_Click" />
        </asp:Panel>
        <ajaxToolkit:ModalPopupExtender ID="MPExtender" runat="server" TargetControlID="btnAddRole" PopupControlID="pnlAddRole" />
    </form>
</body>
</html>
