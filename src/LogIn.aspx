<%-- Stand-in for the larger program's sign-in page: no passwords, it only opens a session for a known employee code. --%>
<%@ Page Language="C#" AutoEventWireup="true" CodeFile="LogIn.aspx.cs" Inherits="LogIn" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Log In</title></head>
<body>
    <form id="form1" runat="server">
        <h2>Log In</h2>
        <cf:Message ID="MessageBox" runat="server" />
        <table>
            <tr><td>Company Name</td><td><asp:TextBox ID="txtCompanyName" runat="server" /></td></tr>
            <tr><td>Office Name</td><td><asp:TextBox ID="txtOfficeName" runat="server" /></td></tr>
            <tr><td>Employee Code</td><td><asp:TextBox ID="txtEmployeeCode" runat="server" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnLogIn" runat="server" Text="Log In" OnClick="btnLogIn_Click" /></td></tr>
        </table>
    </form>
</body>
</html>
