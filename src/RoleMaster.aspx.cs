/*
 * Code-behind for a role maintenance page that lists roles in a grid, lets the user add, edit,
 * view, delete and search them, and exports the current list to Excel. The role list is fetched
 * into a DataSet held in ViewState, and the grid, the search filter and the export all read from
 * that cached copy, so GetData must run before FillGridView after any change. The selected role's
 * id is also kept in ViewState, and Guid.Empty there means no role is selected. That id decides
 * whether Update may run and whether Save or Update is shown. After a successful save, update or
 * delete, the handlers reset the form, rewire the Enter key, reload the data and refill the grid.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using CeaseFireLibrary;

public partial class Menu_RoleMaster : System.Web.UI.Page
{
    #region Variable
    /// <summary>
    /// ViewState keys for the cached role DataSet and the selected role id; neither value survives
    /// a postback any other way.
    /// </summary>
    private const string kMasterDataSet = "vsMasterDataSet";
    private const string kMasterID = "vsMasterID";

    #endregion
    #region Properties
    /// <summary>
    /// Selected role id. Returns Guid.Empty when nothing is stored, so callers test against
    /// Guid.Empty rather than null. The stored value is parsed back from its string form.
    /// </summary>
    private Guid vsMasterID
    {
        get
        {
            if (ViewState[kMasterID] != null)
            {
                return new Guid(ViewState[kMasterID].ToString());
            }
            else
                return Guid.Empty;
        }
        set { ViewState[kMasterID] = value; }
    }
    /// <summary>
    /// Cached role list, null until GetData has run. A DataSet kept in ViewState is serialized into
    /// the page, so the page grows with the number of roles.
    /// </summary>
    private DataSet vsMasterDataSet
    {
        get
        {
            if (ViewState[kMasterDataSet] != null)
            {
                return ViewState[kMasterDataSet] as DataSet;
            }
            else
                return null;
        }
        set { ViewState[kMasterDataSet] = value; }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // An empty company name in session is treated as not signed in, and the user is sent
            // to the login page.
            if (string.IsNullOrEmpty(SessionManager.CompanyName))
            {
                Response.Redirect("~/LogIn.aspx");
            }
            // Enter-key wiring is redone on every request because its target depends on whether
            // Save or Update is visible.
            SetCtrlFocus();
            MessageBox.Visible = false;
            // Only the first request loads and binds. On postbacks the grid keeps its rows from
            // ViewState, and the handlers refresh it themselves.
            if (!Page.IsPostBack)
            {
                GetData();
                FillGridView();
                htmlSave.Visible = true;
                htmlUpdate.Visible = false;
                txtRoleName.Focus();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    
    #region Functions
    /// <summary>
    /// Reloads the role list into ViewState. If the call throws, the previous cached value stays
    /// and the error is shown.
    /// </summary>
    private void GetData()
    {
        try
        {
            vsMasterDataSet = InformationManager.GetRoleMaster();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Escapes text for a DataTable.Select LIKE pattern. Square brackets and the * and % wildcards
    /// are wrapped in brackets so they match literally, and a single quote is doubled so it cannot
    /// end the string literal. For example, a%b'c becomes a[%]b''c, and all other characters pass
    /// unchanged.
    /// </summary>
    private static string EscapeLikeValue(string value)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in value)
        {
            if (c == '[' || c == ']' || c == '*' || c == '%')
            {
                sb.Append('[').Append(c).Append(']');
            }
            else if (c == '\'')
            {
                sb.Append("''");
            }
            else
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Binds the grid from the cached DataSet. With search text it keeps only matching rows;
    /// otherwise it binds the whole first table. The export link is shown only when rows are bound.
    /// </summary>
    private void FillGridView()
    {
        try
        {
            if (vsMasterDataSet != null && vsMasterDataSet.Tables.Count > 0 && vsMasterDataSet.Tables[0].Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    // The trailing % makes this a prefix match: searching AD builds [Role Name]
                    // like 'AD%'. The grid columns use display names such as "Role Name", not the
                    // "RoleName" column that the save path writes.
                    DataRow[] dr = vsMasterDataSet.Tables[0].Select("[Role Name] like '" + EscapeLikeValue(txtSearch.Text) + "%'");
                    if (dr != null && dr.Length > 0)
                    {
                        // CopyToDataTable throws on an empty array, and the length check above
                        // guards against that.
                        grdMasterView.DataSource = dr.CopyToDataTable();
                        grdMasterView.DataBind();
                        lnkExport.Visible = true;
                    }
                    else
                    {
                        grdMasterView.DataSource = null;
                        grdMasterView.DataBind();
                        lnkExport.Visible = false;
                    }
                }
                else
                {
                    // Binding the DataSet itself makes the grid use its first table.
                    grdMasterView.DataSource = vsMasterDataSet;
                    grdMasterView.DataBind();
                    lnkExport.Visible = true;
                }
            }
            else
            {
                grdMasterView.DataSource = null;
                grdMasterView.DataBind();
                lnkExport.Visible = false;
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Enter in Role Name moves to Description. Enter in Description fires whichever of Save or
    /// Update is visible, and Enter in the search box fires Search. This must run after button
    /// visibility changes, which is why handlers call it after ClearControl or ViewRecord.
    /// </summary>
    private void SetCtrlFocus()
    {
        EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtRoleName, txtDescription);

        if (htmlSave.Visible == true)
        {
            EnterKeyHelper.AddAttributesTxtBoxToHtmlBtn(txtDescription, htmlSave);
        }
        else
        {
            EnterKeyHelper.AddAttributesTxtBoxToHtmlBtn(txtDescription, htmlUpdate);
        }

        EnterKeyHelper.AddAttributesTxtBoxToButton(txtSearch, btnSearch);
    }

    /// <summary>
    /// Returns the form to add mode. Clearing the id makes Update refuse to run, Active defaults to
    /// checked, and the other two flags to unchecked. It does not re-enable inputs; Cancel and
    /// Delete call DisableEnable(true) for that.
    /// </summary>
    private void ClearControl()
    {
        htmlUpdate.Visible = false;
        htmlSave.Visible = true;
        vsMasterID = Guid.Empty;        
        txtRoleName.Text = string.Empty;       
        txtDescription.Text = string.Empty;
        chkIsActive.Checked = true;
        chkIsDefaultRole.Checked = false;
        chkByPassIP.Checked = false;
        txtRoleName.Focus();        
    }

    
    #endregion
    #region Control Events
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            // Only an empty name is rejected. A name of spaces passes and is stored upper-cased
            // but not trimmed, unlike Description.
            if (string.IsNullOrEmpty(txtRoleName.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Role Name !");
                txtRoleName.Focus();
                return;
            }
            // The row takes the RoleMaster schema from TransactionManager. A new Guid is made here
            // so the id exists before the default-role check uses it.
            DataRow dr = TransactionManager.CreateDataRow("RoleMaster");
            dr["RoleID"] = System.Guid.NewGuid();
            dr["RoleName"] = txtRoleName.Text.ToUpper();
            dr["Description"] = txtDescription.Text.ToUpper().Trim();
            dr["IsDefaultRole"] = chkIsDefaultRole.Checked;
            dr["IsActive"] = chkIsActive.Checked;
            dr["ByPassIP"] = chkByPassIP.Checked;
            // A true result from CheckDefaultRole, given this row's id and the ticked default
            // flag, blocks the save and writes nothing.
            if (TransactionManager.CheckDefaultRole(GenericConversion.ConvertToGUID(dr["RoleID"].ToString()), chkIsDefaultRole.Checked))
            {
                MessageBox.Show(Message.MessageType.Error, "Default Role is already assigned with other role !");
                txtRoleName.Focus();
                return;
            }
            TransactionManager.Save(dr, "RoleMaster");
            MessageBox.Show(Message.MessageType.Success, "Record added successfully !");
            ClearControl();
            SetCtrlFocus();
            // Reloading before refilling makes the grid show the saved row. The catch block does
            // the same, so the grid reflects the stored data after a failure too.
            GetData();
            FillGridView();
        }
        catch (Exception ex)
        {
            GetData();
            FillGridView();
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Saves changes to the role picked with Edit. It runs the same checks as Save, but the row
    /// keeps the existing id and goes to TransactionManager.Update.
    /// </summary>
    protected void btnUpdate_Click(object sender, EventArgs e)
    {
        try
        {
            // Guid.Empty means no row has been picked since the last ClearControl.
            if (vsMasterID == System.Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please select the record !");
                txtRoleName.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtRoleName.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Role Name !");
                txtRoleName.Focus();
                return;
            }
            DataRow dr = TransactionManager.CreateDataRow("RoleMaster");
            dr["RoleID"] = vsMasterID;
            dr["RoleName"] = txtRoleName.Text.ToUpper();
            dr["Description"] = txtDescription.Text.ToUpper().Trim();
            dr["IsDefaultRole"] = chkIsDefaultRole.Checked;
            dr["IsActive"] = chkIsActive.Checked;
            dr["ByPassIP"] = chkByPassIP.Checked;
            if (TransactionManager.CheckDefaultRole(GenericConversion.ConvertToGUID(dr["RoleID"].ToString()), chkIsDefaultRole.Checked))
            {
                MessageBox.Show(Message.MessageType.Error, "Default Role is already assigned with other role !");
                txtRoleName.Focus();
                return;
            }
            TransactionManager.Update(dr, "RoleMaster");
            MessageBox.Show(Message.MessageType.Success, "Record added successfully !");
            ClearControl();
            SetCtrlFocus();
            GetData();
            FillGridView();
        }
        catch (Exception ex)
        {
            GetData();
            FillGridView();
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Cancel also re-enables the inputs that a previous View disabled.
    /// </summary>
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        ClearControl();
        SetCtrlFocus();
        DisableEnable(true);
        txtRoleName.Focus();
    }

    /// <summary>
    /// Handles the grid's link commands. The command-name filter ignores case, but the branch is
    /// chosen by the LinkButton's text, which must be exactly Delete, Edit or View; any other text
    /// does nothing. CommandArgument carries the role id as a Guid string.
    /// </summary>
    protected void grdMasterView_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            if (e.CommandName.ToUpper() == "VIEW" || e.CommandName.ToUpper() == "DELETE" || e.CommandName.ToUpper() == "EDIT" || e.CommandName.ToUpper() == "UPDATE")
            {
                string cmd = ((LinkButton)e.CommandSource).Text;
                if(cmd=="Delete")
                {
                     Guid roleID = new Guid(e.CommandArgument.ToString());
                    DataRow dr=TransactionManager.CreateDataRow("RoleMaster");
                    dr["RoleID"]=roleID;
                    // When Delete returns false, only an error is shown and the cache and form are
                    // left as they were.
                    if(TransactionManager.Delete(dr, "RoleMaster"))
                    {
                        MessageBox.Show(Message.MessageType.Success, "Record deleted successfully !");
                        GetData();
                        DisableEnable(true);
                        FillGridView();
                        ClearControl();
                        SetCtrlFocus();
                    }
                    else
                    {
                        MessageBox.Show(Message.MessageType.Error, "Please contact to administrator !");
                    }
                }
                else if (cmd == "Edit")
                {
                    ViewRecord(e);
                    SetCtrlFocus();
                    DisableEnable(true);
                    txtRoleName.Focus();
                }
                else if (cmd == "View")
                {
                    // View loads the row the same way as Edit, but it hides Update and disables
                    // the inputs so the record cannot be changed.
                    ViewRecord(e);
                    htmlUpdate.Visible = false;
                    SetCtrlFocus();
                    DisableEnable(false);
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// GridView raises RowDeleting for a Delete command and throws if no handler is attached when
    /// it is not bound to a data source control. This handler lets the delete logic in RowCommand
    /// run.
    /// </summary>
    protected void grdMasterView_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        
    }

    /// <summary>
    /// FillGridView reapplies the search filter, so the new page index applies to the filtered
    /// rows.
    /// </summary>
    protected void grdMasterView_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        if (vsMasterDataSet != null)
        {
            grdMasterView.PageIndex = e.NewPageIndex;
            FillGridView();
        }
    }

    /// <summary>
    /// Hides the third cell in header and data rows only; pager and footer rows are untouched.
    /// </summary>
    protected void grdMasterView_RowCreated(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.Header || e.Row.RowType == DataControlRowType.DataRow)
        {
            e.Row.Cells[2].Visible = false;
        }
    }

    /// <summary>
    /// Loads the clicked role into the form by looking it up in the cached table. The flag columns
    /// hold text that is compared to YES ignoring case, and any other value unchecks the box. If
    /// the id is not found, vsMasterID is still set but the form and buttons stay as they were.
    /// </summary>
    private void ViewRecord(GridViewCommandEventArgs e)
    {
        vsMasterID = new Guid(e.CommandArgument.ToString());
        // The Guid is written in its default dashed format inside a string literal and compared to
        // RoleID.
        DataRow[] dr = vsMasterDataSet.Tables[0].Select("[RoleID]= '" + vsMasterID + "'");
        if (dr != null && dr.Length > 0)
        {            
            txtRoleName.Text = dr[0]["Role Name"].ToString();
            txtDescription.Text = dr[0]["Description"].ToString();
            if (dr[0]["Default Role"].ToString().ToUpper() == "YES")
            {
                chkIsDefaultRole.Checked = true;
            }
            else
            {
                chkIsDefaultRole.Checked = false;
            }
            if (dr[0]["Active"].ToString().ToUpper() == "YES")
            {
                chkIsActive.Checked = true;
            }
            else
            {
                chkIsActive.Checked = false;
            }
            if (dr[0]["By Pass IP"].ToString().ToUpper() == "YES")
            {
                chkByPassIP.Checked = true;
            }
            else
            {
                chkByPassIP.Checked = false;
            }
            txtRoleName.Focus();
            htmlSave.Visible = false;
            htmlUpdate.Visible = true;
            SetCtrlFocus();
        }
    }

    /// <summary>
    /// Toggles only the input controls; the button states are left alone.
    /// </summary>
    private void DisableEnable(bool flag)
    {
        txtRoleName.Enabled = flag;        
        txtDescription.Enabled = flag;
        chkIsDefaultRole.Enabled = flag;
        chkIsActive.Enabled = flag;
        chkByPassIP.Enabled = flag;
    }
    /// <summary>
    /// Exports the rows the grid shows, either filtered by the search prefix or the whole table. If
    /// the search matches nothing, the clone keeps only the columns, so the sheet has headers and
    /// no rows.
    /// </summary>
    protected void lnkExport_Click(object sender, EventArgs e)
    {
        DataTable dt = vsMasterDataSet.Tables[0].Clone();
        if (!string.IsNullOrEmpty(txtSearch.Text))
        {
            DataRow[] dr = vsMasterDataSet.Tables[0].Select("[Role Name] like '" + EscapeLikeValue(txtSearch.Text) + "%'");
            if (dr != null && dr.Length > 0)
            {
                dt = dr.CopyToDataTable();
            }
        }
        else
        {
            dt = vsMasterDataSet.Tables[0].Copy();
        }
        // SetOrdinal(0) puts the serial column first; three rows get 1, 2 and 3.
        dt.Columns.Add("SL#", typeof(int)).SetOrdinal(0);
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            dt.Rows[i]["SL#"] = i + 1;
        }
        ExportToExcel.ConvertDtToExcel(dt, "RoleMaster", "");
    }
    /// <summary>
    /// Search filters the cached data only and does not reload it from InformationManager.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        FillGridView();
        txtSearch.Focus();
    }
    #endregion
}
