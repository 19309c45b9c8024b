/*
 * Code-behind for assigning menus to a role in three steps: pick a role and load the projects,
 * tick projects and load their menus for that role, then tick menus and save. After the first step
 * the role dropdown and its Process button are locked, so later steps use the role whose projects
 * are shown. ClearControl unlocks them and empties both grids. Saving replaces the role's whole
 * mapping: the old mapping is deleted, then one row is saved per ticked menu. A modal popup
 * controlled by MPExtender lets the user add an active role and then refreshes the dropdown.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using CeaseFireLibrary;
using System.Web.Security;

public partial class Menu_RoleWiseModulePermission : System.Web.UI.Page
{       
    /// <summary>
    /// First request only: the popup and both grid panels start hidden and the active roles are
    /// loaded.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(SessionManager.CompanyName))
            {
                Response.Redirect("~/LogIn.aspx");
            }
            SetCtrlFocus();
            MessageBox.Visible = false;
            if (!Page.IsPostBack)
            {
                MPExtender.Hide();
                tblMenu.Visible = false;
                tblProjectName.Visible = false;
                BindRole();
                ddlRole.Focus();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }     

    /// <summary>
    /// Enter in the role dropdown fires the Process button. This is rewired on every request.
    /// </summary>
    private void SetCtrlFocus()
    {
        EnterKeyHelper.AddAttributesddlToButton(ddlRole, btnProcessRole);
    }

    #region Bind Dropdown

    /// <summary>
    /// Shows RoleName and posts RoleID. It is called again after a role is added and when the popup
    /// closes, so new roles appear in the list.
    /// </summary>
    private void BindRole()
    {
        try
        {
            DataSet ds = InformationManager.GetActiveRole();
            ddlRole.DataSource = ds;
            ddlRole.DataTextField = "RoleName";
            ddlRole.DataValueField = "RoleID";
            ddlRole.DataBind();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    #endregion
    protected void btnProcessRole_Click(object sender, EventArgs e)
    {
        try
        {
            // A role value that converts to Guid.Empty is rejected before anything is loaded.
            Guid roleID = GenericConversion.ConvertToGUID(ddlRole.SelectedValue.ToString());
            if (roleID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Invalid Role. Please try again !");
                return;
            }
            // The project list does not depend on the role; the role is used only when the menus
            // are fetched.
            DataSet ds = InformationManager.GetProjectName();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                grdProject.DataSource = ds;
                grdProject.DataBind();
                tblProjectName.Visible = true;
                tblMenu.Visible = false;
                // Locking the role keeps the project and menu steps tied to the role chosen here.
                ddlRole.Enabled = false;
                btnProcessRole.Enabled = false;
            }
            else
            {
                ClearControl();
                MessageBox.Show(Message.MessageType.Error, "Record not found !");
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

    private void ClearControl()
    {
        grdProject.DataSource = null;
        grdProject.DataBind();
        grdMenu.DataSource = null;
        grdMenu.DataBind();
        tblMenu.Visible = false;
        tblProjectName.Visible = false;
        btnProcessRole.Enabled = true;
        ddlRole.Enabled = true;
        ddlRole.Focus();
    }

    /// <summary>
    /// Sets every project row's chkSelectProject box to the header box's state. A missing control
    /// raises an exception that the catch shows as an error.
    /// </summary>
    protected void chkSelectAllProject_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            CheckBox chkSelectAll = (CheckBox)grdProject.HeaderRow.FindControl("chkSelectAllProject");
            if (chkSelectAll.Checked)
            {
                foreach (GridViewRow row in grdProject.Rows)
                {
                    CheckBox chkSelect = (CheckBox)row.FindControl("chkSelectProject");
                    chkSelect.Checked = true;
                }
            }
            else
            {
                foreach (GridViewRow row in grdProject.Rows)
                {
                    CheckBox chkSelect = (CheckBox)row.FindControl("chkSelectProject");
                    chkSelect.Checked = false;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Joins the names of ticked projects with commas; ticking A and C gives "A,C". With nothing
    /// ticked, an empty string is still passed to GetMenuListForRoleMapping along with the role id.
    /// </summary>
    protected void btnProcessProject_Click(object sender, EventArgs e)
    {
        try
        {
            Guid roleID = GenericConversion.ConvertToGUID(ddlRole.SelectedValue.ToString());
            if (roleID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Invalid Role. Please try again !");
                return;
            }
            string selectedProject = string.Empty;
            foreach (GridViewRow row in grdProject.Rows)
            {
                CheckBox chkSelect = (CheckBox)row.FindControl("chkSelectProject");
                Label lblProjectName = (Label)row.FindControl("lblProjectName");
                if (chkSelect.Checked)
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
            // The menu panel is hidden first, so it stays hidden when no rows come back or the
            // call throws.
            tblMenu.Visible = false;
            DataSet ds = InformationManager.GetMenuListForRoleMapping(selectedProject, roleID);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                grdMenu.DataSource = ds;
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
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Hides the third cell in the menu grid's header and data rows.
    /// </summary>
    protected void grdMenu_RowCreated(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header || e.Row.RowType == DataControlRowType.DataRow)
        {
            e.Row.Cells[2].Visible = false;
        }
    }

    /// <summary>
    /// Same select-all behaviour as for projects, applied to each row's chkSelectMenu box.
    /// </summary>
    protected void chkSelectAllMenu_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            CheckBox chkSelectAll = (CheckBox)grdMenu.HeaderRow.FindControl("chkSelectAllMenu");
            if (chkSelectAll.Checked)
            {
                foreach (GridViewRow row in grdMenu.Rows)
                {
                    CheckBox chkSelect = (CheckBox)row.FindControl("chkSelectMenu");
                    chkSelect.Checked = true;
                }
            }
            else
            {
                foreach (GridViewRow row in grdMenu.Rows)
                {
                    CheckBox chkSelect = (CheckBox)row.FindControl("chkSelectMenu");
                    chkSelect.Checked = false;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Collects and checks every ticked menu id before changing anything, so one unreadable id
    /// stops the save with the old mapping intact. With nothing ticked, the existing mapping is
    /// kept and the user is asked to select a menu. All saved rows share the signed-in employee id
    /// and one timestamp.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try 
        {
            try
            {
                Guid roleID = GenericConversion.ConvertToGUID(ddlRole.SelectedValue.ToString());
                if (roleID == Guid.Empty)
                {
                    MessageBox.Show(Message.MessageType.Error, "Invalid Role. Please try again !");
                    return;
                }

                Guid menuID = Guid.Empty;
                Label lblMenuID, lblMenuName;
                Guid UserID = SessionManager.EmployeeID;
                DateTime currDateTime = DateTime.Now;
                bool mappedFlag = false;
                List<Guid> menuIDs = new List<Guid>();
                foreach (GridViewRow row in grdMenu.Rows)
                {
                    CheckBox chkSelect = (CheckBox)row.FindControl("chkSelectMenu");
                    if (chkSelect.Checked)
                    {
                        lblMenuID = (Label)row.FindControl("lblMenuID");
                        lblMenuName = (Label)row.FindControl("lblMenuName");
                        menuID = GenericConversion.ConvertToGUID(lblMenuID.Text);
                        if (menuID == Guid.Empty)
                        {
                            MessageBox.Show(Message.MessageType.Error, "Error in getting id of: " + lblMenuName.Text + " !");
                            return;
                        }
                        menuIDs.Add(menuID);
                        mappedFlag = true;
                    }
                }
                if (mappedFlag)
                {
                    // A false result from the delete stops the save with no new rows written. The
                    // delete and saves are separate calls, so an exception partway through the
                    // loop leaves the old mapping removed and only the earlier menus saved.
                    if (!TransactionManager.DeleteRoleWiseMenuMapping(roleID))
                    {
                        MessageBox.Show(Message.MessageType.Error, "Error in deleting previous mapping !");
                        return;
                    }
                    foreach (Guid mappedMenuID in menuIDs)
                    {
                        TransactionManager.SaveRoleWiseMenuMapping(roleID, mappedMenuID, UserID, currDateTime);
                    }
                    // ClearControl returns the page to the role-selection step.
                    MessageBox.Show(Message.MessageType.Success, "Record Save Successfully !");                    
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

    #region Add Role
    /// <summary>
    /// Opens the add-role popup. Enter in its name box fires Save Role.
    /// </summary>
    protected void btnAddRole_Click(object sender, EventArgs e)
    {
        EnterKeyHelper.AddAttributesTxtBoxToButton(txtRoleName, btnSaveRole);
        txtRoleName.Text = string.Empty;
        txtRoleName.Focus();        
        MPExtender.Show();
    }

    /// <summary>
    /// Rebinds the roles on close so any role added in the popup shows up.
    /// </summary>
    protected void btnClosePopup_Click(object sender, EventArgs e)
    {
        BindRole();
        txtRoleName.Text = string.Empty;
        MPExtender.Hide();        
    }

    /// <summary>
    /// Adds an active role with an empty description. Messages go to the popup's label rather than
    /// MessageBox. The default-role and bypass flags are not set here, and no default-role check
    /// runs.
    /// </summary>
    protected void btnSaveRole_Click(object sender, EventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(txtRoleName.Text))
            {
                lblMessagePopUp.Text = "Please Check Role Name !";
                txtRoleName.Focus();
                return;
            }
            DataRow dr = TransactionManager.CreateDataRow("RoleMaster");
            dr["RoleID"] = System.Guid.NewGuid();
            dr["RoleName"] = txtRoleName.Text.ToUpper();
            dr["IsActive"] = true;
            dr["Description"] = "";
            TransactionManager.Save(dr, "RoleMaster");
            lblMessagePopUp.Text = "Record added successfully !";
            // Rebinds right away so the new role can be selected once the popup closes, and clears
            // the box for another entry.
            BindRole();
            txtRoleName.Text = string.Empty;
            txtRoleName.Focus();
        }
        catch (Exception ex)
        {
            lblMessagePopUp.Text = ex.Message;
            txtRoleName.Focus();
        }
    }   


    #endregion
}
