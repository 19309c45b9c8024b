/*
 * Assigns menus to one employee in three steps. First, the typed employee is resolved to an ID and
 * the project list is shown. Then the checked projects yield a menu list for that employee, and
 * finally the checked menus are saved as the employee's whole mapping. Each handler resolves the
 * employee again from the name box through Helper.GetCode and PKMaster.GetEmployeeID, so the box
 * must still hold the same text when later buttons are pressed. The visibility of tblProjectName
 * and tblMenu, and the enabled state of the first-step inputs, mark the current step; ClearControl
 * returns the page to the start.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CeaseFireLibrary;

public partial class Menu_EmployeeWiseModulePermission : System.Web.UI.Page
{
    /// <summary>
    /// Runs on every request; the login check comes first, so a session without an office name is
    /// sent to the login page before any control is touched.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(SessionManager.OfficeName))
            { Response.Redirect("~/LogIn.aspx"); }
            SetCtrlFocus();
            // The message box starts each request hidden and shows again only when a handler calls
            // MessageBox.Show.
            MessageBox.Visible = false;
            // On first load both result tables stay hidden until Process fills them, so only the
            // office and employee inputs appear.
            if (!this.Page.IsPostBack)
            {
                tblMenu.Visible = false;
                tblProjectName.Visible = false;
                txtOfficeName.Focus();
            }
        }
        catch (Exception ex)
        { MessageBox.Show(Message.MessageType.Error, ex.Message); }
    }
    /// <summary>
    /// Chains the office box to the employee box and the employee box to the Process button through
    /// EnterKeyHelper; Page_Load calls it on every request, postbacks included.
    /// </summary>
    private void SetCtrlFocus()
    {
        EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtOfficeName, txtEmployeeName);
        EnterKeyHelper.AddAttributesTxtBoxToButton(txtEmployeeName, btnProcessRole);
    }
    protected void btnProcessRole_Click(object sender, EventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(txtOfficeName.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Office name !");
                txtOfficeName.Focus();
                return;
            }
            // GetCode turns the employee box text into a code; an empty code here, or an empty
            // Guid from GetEmployeeID below, means the name did not resolve and the step stops.
            string code = Helper.GetCode(txtEmployeeName.Text);

            if (string.IsNullOrEmpty(code))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Employee name !");
                txtEmployeeName.Focus();
                return;
            }
            Guid employeeID = PKMaster.GetEmployeeID(code);

            if (employeeID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Employee name !");
                txtEmployeeName.Focus();
                return;
            }
            //===================For Role========================
            tblProjectName.Visible = false;
            tblMenu.Visible = false;
            // The project list does not depend on the employee, whose ID is only checked for
            // existence here; the tables were hidden first so a failed lookup leaves no stale grid
            // showing.
            DataSet ds = InformationManager.GetProjectName();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                grdProject.DataSource = ds;
                grdProject.DataBind();
                tblProjectName.Visible = true;
                tblMenu.Visible = false;
                // Locking the office, employee and Process controls fixes the employee for the
                // project and menu steps; Cancel unlocks them.
                txtEmployeeName.Enabled = false;
                txtOfficeName.Enabled = false;
                btnProcessRole.Enabled = false;
            }
            else
            {
                grdProject.DataSource = null;
                grdProject.DataBind();
                txtEmployeeName.Enabled = true;
                txtOfficeName.Enabled = true;
                btnProcessRole.Enabled = true;
                MessageBox.Show(Message.MessageType.Error, "Record not found !");
                txtEmployeeName.Focus();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        ClearControl();
    }
    /// <summary>
    /// Back to the first step: both boxes are emptied and re-enabled, both grids are unbound and
    /// both tables are hidden.
    /// </summary>
    private void ClearControl()
    {
        btnProcessRole.Enabled = true;
        txtOfficeName.Text = string.Empty;
        txtEmployeeName.Text = string.Empty;
        txtEmployeeName.Enabled = true;
        txtOfficeName.Enabled = true;
        grdProject.DataSource = null;
        grdProject.DataBind();
        grdMenu.DataSource = null;
        grdMenu.DataBind();
        tblMenu.Visible = false;
        tblProjectName.Visible = false;
        txtOfficeName.Focus();
    }
    protected void chkSelectAllProject_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            // The header checkbox copies its own state to every project row's checkbox; an empty
            // grid leaves nothing to change.
            CheckBox chkAll = (CheckBox)grdProject.HeaderRow.FindControl("chkSelectAllProject");
            if (chkAll.Checked)
            {
                foreach (GridViewRow gvr in grdProject.Rows)
                {
                    CheckBox chk = (CheckBox)gvr.FindControl("chkSelectProject");
                    chk.Checked = true;
                }
            }
            else
            {
                foreach (GridViewRow gvr in grdProject.Rows)
                {
                    CheckBox chk = (CheckBox)gvr.FindControl("chkSelectProject");
                    chk.Checked = false;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void btnProcessProject_Click(object sender, EventArgs e)
    {
        try
        {
            string code = Helper.GetCode(txtEmployeeName.Text);
            if (string.IsNullOrEmpty(code))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Employee name !");
                txtEmployeeName.Focus();
                return;
            }
            Guid employeeID = PKMaster.GetEmployeeID(code);
            if (employeeID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Employee name !");
                txtEmployeeName.Focus();
                return;
            }
            // Joins the names of the checked projects with commas, e.g. checking HR and PAY gives
            // HR,PAY; with nothing checked an empty string is passed on.
            string selectedProject = string.Empty;
            foreach (GridViewRow gvr in grdProject.Rows)
            {
                CheckBox chk = (CheckBox)gvr.FindControl("chkSelectProject");
                Label lblProjectName = (Label)gvr.FindControl("lblProjectName");
                if (chk.Checked)
                {
                    if (!string.IsNullOrEmpty(selectedProject))
                    {
                        selectedProject = selectedProject + "," + lblProjectName.Text;
                    }
                    else
                    {
                        selectedProject = lblProjectName.Text;
                    }
                }
            }
            tblMenu.Visible = false;
            // Menus come back for the chosen projects and this employee; an empty result unbinds
            // grdMenu and leaves tblMenu hidden.
            DataSet dsMenu = InformationManager.GetMenuListForEmployeeMapping(selectedProject, employeeID);
            if (dsMenu != null && dsMenu.Tables.Count > 0 && dsMenu.Tables[0].Rows.Count > 0)
            {
                grdMenu.DataSource = dsMenu;
                grdMenu.DataBind();
                tblMenu.Visible = true;
            }
            else
            {
                grdMenu.DataSource = null;
                grdMenu.DataBind();
                MessageBox.Show(Message.MessageType.Error, "Record not found !");
            }
        }
        catch (Exception ex)
        { MessageBox.Show(Message.MessageType.Error, ex.Message); }
    }
    /// <summary>
    /// Hides the third cell of header and data rows, marked as MenuID; hidden cells are not
    /// rendered but stay in the server-side row, and index 2 must follow the column order in the
    /// grid markup.
    /// </summary>
    protected void grdMenu_RowCreated(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header || e.Row.RowType == DataControlRowType.DataRow)
        {
            //================MenuID in grdMenu
            e.Row.Cells[2].Visible = false;
        }
    }
    protected void chkSelectAllMenu_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            // Same select-all behaviour as for projects, applied to the menu rows.
            CheckBox chkAll = (CheckBox)grdMenu.HeaderRow.FindControl("chkSelectAllMenu");
            if (chkAll.Checked)
            {
                foreach (GridViewRow gvr in grdMenu.Rows)
                {
                    CheckBox chk = (CheckBox)gvr.FindControl("chkSelectMenu");
                    chk.Checked = true;
                }
            }
            else
            {
                foreach (GridViewRow gvr in grdMenu.Rows)
                {
                    CheckBox chk = (CheckBox)gvr.FindControl("chkSelectMenu");
                    chk.Checked = false;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            try
            {
                string code = Helper.GetCode(txtEmployeeName.Text);
                if (string.IsNullOrEmpty(code))
                {
                    MessageBox.Show(Message.MessageType.Error, "Please Check Employee name !");
                    txtEmployeeName.Focus();
                    return;
                }
                Guid employeeID = PKMaster.GetEmployeeID(code);
                if (employeeID == Guid.Empty)
                {
                    MessageBox.Show(Message.MessageType.Error, "Please Check Employee name !");
                    txtEmployeeName.Focus();
                    return;
                }
                Guid menuID = Guid.Empty;
                Label lblMenuID, lblMenuName;

                // encodeDate is read once, so every mapping written by this click carries the same
                // timestamp; encodeBy is the logged-in user from the session.
                Guid encodeBy = SessionManager.EmployeeID;
                DateTime encodeDate = System.DateTime.Now;
                bool flag = false;
                List<Guid> menuIDs = new List<Guid>();
                // Collects the IDs of the checked menu rows; one row whose lblMenuID text does not
                // convert to a Guid stops the save before anything is deleted or written.
                foreach (GridViewRow gvr in grdMenu.Rows)
                {
                    CheckBox chk = (CheckBox)gvr.FindControl("chkSelectMenu");
                    if (chk.Checked)
                    {
                        lblMenuID = (Label)gvr.FindControl("lblMenuID");
                        lblMenuName = (Label)gvr.FindControl("lblMenuName");

                        menuID = lblMenuID.Text.ConvertToGUID();
                        if (menuID == Guid.Empty)
                        {
                            MessageBox.Show(Message.MessageType.Error, "Error in getting id of: " + lblMenuName.Text + " !");
                            return;
                        }
                        menuIDs.Add(menuID);
                        flag = true;
                    }
                }
                // flag becomes true only when at least one menu is checked, so an empty selection
                // never clears the existing mapping.
                if (flag)
                {
                    // Saving replaces rather than adds: every existing mapping of the employee is
                    // deleted first, then one mapping is written per collected ID; a failed delete
                    // stops before any write.
                    if (!TransactionManager.DeleteEmployeeWiseMenuMapping(employeeID))
                    {
                        MessageBox.Show(Message.MessageType.Error, "Error in deleting previous mapping !");
                        return;
                    }
                    foreach (Guid mappedMenuID in menuIDs)
                    {
                        TransactionManager.SaveEmployeeWiseMenuMapping(employeeID, mappedMenuID, encodeBy, encodeDate);
                    }
                    MessageBox.Show(Message.MessageType.Success, "Record added successfully !");
                    // After a successful save the page returns to its first step.
                    ClearControl();
                }
                else
                {
                    MessageBox.Show(Message.MessageType.Error, "Please select menu !");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Message.MessageType.Error, ex.Message);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
}
