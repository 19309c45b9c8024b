// Stand-in for the larger program's sign-in page: no passwords, it only opens a session for a known employee code.
using System;
using CeaseFireLibrary;

public partial class LogIn : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        MessageBox.Visible = false;
    }

    protected void btnLogIn_Click(object sender, EventArgs e)
    {
        Guid employeeID = PKMaster.GetEmployeeID(txtEmployeeCode.Text.Trim());
        if (employeeID == Guid.Empty)
        {
            MessageBox.Show(Message.MessageType.Error, "Please Check Employee Code !");
            txtEmployeeCode.Focus();
            return;
        }
        SessionManager.CompanyName = txtCompanyName.Text.Trim();
        SessionManager.OfficeName = txtOfficeName.Text.Trim();
        SessionManager.EmployeeID = employeeID;
        Response.Redirect("~/MenuMaster.aspx");
    }
}
