/*
 * Maintains menu records. GetData reads the whole menu list once into ViewState, and FillGridView
 * shows it in grdMasterView, filtered by the search prefix when one is typed. Save writes a new
 * row with a fresh MenuID. Edit and View copy a grid row into the form through ViewRecord and keep
 * its ID in vsMasterID, so Update can write that same row back. After each save, update or delete,
 * GetData and FillGridView run again so the cache and grid match stored data; the parent-menu box
 * is fed by the static GetMenuList method, scoped to the chosen project through ace_Menu's context
 * key.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using CeaseFireLibrary;

public partial class Menu_MenuMaster : System.Web.UI.Page
{
    /// <summary>
    /// ViewState keys for the cached menu list and for the ID of the record being edited.
    /// </summary>
    private const string kMasterDataSet = "vsMasterDataSet";
    private const string kMasterID = "vsMasterID";

    /// <summary>
    /// ID of the record loaded by ViewRecord; Guid.Empty means no record is selected, which Update
    /// rejects and ClearControl restores.
    /// </summary>
    private Guid vsMasterID
    {
        set { ViewState[kMasterID] = value; }
        get { if (ViewState[kMasterID] != null) { return new Guid(ViewState[kMasterID].ToString()); } else { return Guid.Empty; } }
    }
    /// <summary>
    /// Menu list cached in ViewState, so paging, searching, viewing and exporting work on postbacks
    /// without a new query; it is null until GetData has run.
    /// </summary>
    private DataSet vsMasterDataSet
    {
        set { ViewState[kMasterDataSet] = value; }
        get { if (ViewState[kMasterDataSet] != null) { return ViewState[kMasterDataSet] as DataSet; } else { return null; } }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(SessionManager.CompanyName))
            { Response.Redirect("~/LogIn.aspx"); }
            SetCtrlFocus();
            MessageBox.Visible = false;
            if (!this.Page.IsPostBack)
            {
                // Only on first load is data fetched and bound; the form starts in add mode with
                // Save shown and Update hidden.
                GetData();
                FillGridView();
                htmlSave.Visible = true;
                htmlUpdate.Visible = false;
                ddlProjectName.Focus();
            }
        }
        catch (Exception ex)
        { MessageBox.Show(Message.MessageType.Error, ex.Message); }
    }
    /// <summary>
    /// Refreshes the cache; if the call throws, the message is shown and the previous cached value
    /// stays in place.
    /// </summary>
    private void GetData()
    {
        try
        {
            vsMasterDataSet = InformationManager.GetMenuMaster();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Escapes text for a DataTable.Select LIKE pattern: [, ], % and * are wrapped in brackets so
    /// they match literally, and an apostrophe is doubled so it cannot end the quoted literal. For
    /// example A*B's becomes A[*]B''s. A null value throws at value.Length.
    /// </summary>
    private static string EscapeLikeValue(string value)
    {
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            if (c == '[' || c == ']' || c == '%' || c == '*') { sb.Append('[').Append(c).Append(']'); }
            else if (c == '\'') { sb.Append("''"); }
            else { sb.Append(c); }
        }
        return sb.ToString();
    }
    private void FillGridView()
    {
        try
        {
            // Three outcomes: no cached rows clears the grid, a search text keeps only rows whose
            // Menu Name starts with it, and otherwise the whole cached set is bound. lnkExport is
            // visible only when rows are bound.
            if (vsMasterDataSet != null && vsMasterDataSet.Tables.Count > 0 && vsMasterDataSet.Tables[0].Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    DataRow[] foundRows = vsMasterDataSet.Tables[0].Select("[Menu Name] like '" + EscapeLikeValue(txtSearch.Text) + "%'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        // CopyToDataTable needs at least one row, which the length check above
                        // guarantees.
                        grdMasterView.DataSource = foundRows.CopyToDataTable();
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
    /// Chains the form's inputs for the Enter key; the chain ends at htmlSave in add mode, or runs
    /// through chkIsActive to htmlUpdate otherwise. It is called again after each mode change so
    /// the chain follows the visible button.
    /// </summary>
    private void SetCtrlFocus()
    {
        try
        {
            EnterKeyHelper.AddAttributesddlistToTxtBox(ddlProjectName, txtParentMenu);
            EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtParentMenu, txtMenuName);
            EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtMenuName, txtURL);
            EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtURL, txtDescription);
            EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtDescription, txtDisplayOrder);
            if (htmlSave.Visible)
            {
                EnterKeyHelper.AddAttributesTxtBoxToHtmlBtn(txtDisplayOrder, htmlSave);
            }
            else
            {
                EnterKeyHelper.AddAttributesTxtBoxToChkBox(txtDisplayOrder, chkIsActive);
                EnterKeyHelper.AddAttributesChkBoxToHtmlButton(chkIsActive, htmlUpdate);

            }
            EnterKeyHelper.AddAttributesTxtBoxToButton(txtSearch, btnSearch);
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Returns the form to add mode and clears the selected ID. The display order is bumped instead
    /// of cleared, so 5 becomes 6 and the next menu defaults to the following position. Index 0 of
    /// ddlProjectName is the entry Save and Update reject as no project chosen.
    /// </summary>
    private void ClearControl()
    {
        try
        {
            htmlUpdate.Visible = false;
            htmlSave.Visible = true;
            vsMasterID = Guid.Empty;
            ddlProjectName.SelectedIndex = 0;
            txtMenuName.Text = string.Empty;
            txtURL.Text = string.Empty;
            txtDescription.Text = string.Empty;
            txtDisplayOrder.Text = (txtDisplayOrder.Text.ConvertToInt32() + 1).ToString();
            txtMenuName.Focus();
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
            // Index 0 counts as no project, and the display order must convert to a value above
            // zero.
            if (ddlProjectName.SelectedIndex == 0)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Project Name !");
                ddlProjectName.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtMenuName.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Menu Name !");
                txtMenuName.Focus();
                return;
            }
            if (txtDisplayOrder.Text.ConvertToInt32() <= 0)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Display Order !");
                txtDisplayOrder.Focus();
                return;
            }
            // The parent menu is optional; when one is named, it is looked up within the selected
            // project, and a name resolving to Guid.Empty rejects the save. Without a parent,
            // ParentMenuID is left unset on the row.
            Guid parentID = Guid.Empty;           
            if (!string.IsNullOrEmpty(txtParentMenu.Text))
            {
                parentID = PKMaster.GetParentMenuID(ddlProjectName.SelectedValue.ToString(), txtParentMenu.Text.Trim());
                if (parentID == Guid.Empty)
                {
                    MessageBox.Show(Message.MessageType.Error, "Please Check Parent Menu !");
                    txtParentMenu.Focus();
                    return;
                }
            }

            // Each save gets a new MenuID; project name and description are stored upper-cased and
            // the text fields trimmed.
            DataRow row = TransactionManager.CreateDataRow("MenuMaster");
            row["MenuID"] = System.Guid.NewGuid();
            row["ProjectName"] = ddlProjectName.SelectedValue.ToString().ToUpper();
            row["MenuName"] = txtMenuName.Text.Trim();
            if (parentID != Guid.Empty) { row["ParentMenuID"] = parentID; }
            row["URL"] = txtURL.Text.Trim();
            row["Description"] = txtDescription.Text.ToUpper().Trim();
            row["DisplayOrder"] = txtDisplayOrder.Text.ConvertToInt32();
            row["IsActive"] = chkIsActive.Checked;

            TransactionManager.Save(row, "MenuMaster");
            MessageBox.Show(Message.MessageType.Success, "Record added successfully !");
            ClearControl();
            // ClearControl has switched back to add mode, so the Enter-key chain is rebuilt before
            // the cache and grid are reloaded.
            SetCtrlFocus();
            GetData();
            FillGridView();
        }
        catch (Exception ex)
        {
            // The cache and grid are reloaded on failure too, so the grid reflects what is stored
            // after the error.
            GetData();
            FillGridView();
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void btnUpdate_Click(object sender, EventArgs e)
    {
        try
        {
            // Update needs a record loaded by Edit or View; vsMasterID carries its ID across the
            // postback.
            if (vsMasterID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please select the record !");
                txtMenuName.Focus();
                return;
            }

            if (ddlProjectName.SelectedIndex == 0)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Project Name !");
                ddlProjectName.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtMenuName.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Menu Name !");
                txtMenuName.Focus();
                return;
            }
            if (txtDisplayOrder.Text.ConvertToInt32() <= 0)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Display Order !");
                txtDisplayOrder.Focus();
                return;
            }
            Guid parentID = Guid.Empty;
            if (!string.IsNullOrEmpty(txtParentMenu.Text))
            {
                parentID = PKMaster.GetParentMenuID(ddlProjectName.SelectedValue.ToString().ToUpper(), txtParentMenu.Text.Trim());
                if (parentID == Guid.Empty)
                {
                    MessageBox.Show(Message.MessageType.Error, "Please Check Parent Menu !");
                    txtParentMenu.Focus();
                    return;
                }
            }

            // The row keeps the loaded record's MenuID, so the update overwrites that record with
            // the form's values.
            DataRow row = TransactionManager.CreateDataRow("MenuMaster");
            row["MenuID"] = vsMasterID;
            row["ProjectName"] = ddlProjectName.SelectedValue.ToString().ToUpper();
            row["MenuName"] = txtMenuName.Text;
            if (parentID != Guid.Empty) { row["ParentMenuID"] = parentID; }
            row["URL"] = txtURL.Text;
            row["Description"] = txtDescription.Text.ToUpper();
            row["DisplayOrder"] = txtDisplayOrder.Text.ConvertToInt32();
            row["IsActive"] = chkIsActive.Checked;

            TransactionManager.Update(row, "MenuMaster");
            MessageBox.Show(Message.MessageType.Success, "Record updated successfully !");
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
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        // Cancel also re-enables the inputs that View disabled.
        try { ClearControl(); SetCtrlFocus(); DisableEnable(true); txtMenuName.Focus(); }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void grdMasterView_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            // Only these four command names pass; the branch is then chosen by the clicked
            // LinkButton's text, which must read exactly Delete, Edit or View. A command source
            // that is not a LinkButton throws and is reported by the catch.
            if (e.CommandName.ToUpper() == "VIEW" || e.CommandName.ToUpper() == "DELETE" || e.CommandName.ToUpper() == "EDIT" || e.CommandName.ToUpper() == "UPDATE")
            {
                string commandName = ((LinkButton)e.CommandSource).Text;

                if (commandName == "Delete")
                {
                    // CommandArgument carries the row's MenuID, and a delete needs only that key
                    // on an otherwise empty MenuMaster row.
                    Guid menuID = new Guid(e.CommandArgument.ToString());
                    DataRow row = TransactionManager.CreateDataRow("MenuMaster");
                    row["MenuID"] = menuID;
                    bool flag = TransactionManager.Delete(row, "MenuMaster");
                    if (flag)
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
                else if (commandName == "Edit")
                {
                    ViewRecord(e);
                    SetCtrlFocus();
                    DisableEnable(true);
                    txtMenuName.Focus();
                }
                else if (commandName == "View")
                {
                    // View loads the record like Edit but hides Update and disables the inputs,
                    // leaving the form read-only until Cancel.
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
    /// An empty handler gives the GridView's Delete command a RowDeleting handler, which a grid
    /// bound without a data source control needs to avoid raising an exception; the delete itself
    /// happens in RowCommand.
    /// </summary>
    protected void grdMasterView_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
    }
    protected void grdMasterView_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        try
        {
            if (vsMasterDataSet != null)
            {
                // FillGridView re-applies the search filter, so paging moves through the filtered
                // rows.
                grdMasterView.PageIndex = e.NewPageIndex;
                FillGridView();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void grdMasterView_RowCreated(object sender, GridViewRowEventArgs e)
    {
        try
        {
            // Hides the third cell, marked as MenuID, in header and data rows; index 2 must follow
            // the column order in the grid markup.
            if (e.Row.RowType == DataControlRowType.Header || e.Row.RowType == DataControlRowType.DataRow)
            {
                //MenuID
                e.Row.Cells[2].Visible = false;
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    private void ViewRecord(GridViewCommandEventArgs e)
    {
        try
        {
            // The ID is kept in vsMasterID, and the row is looked up in the cached list by
            // matching MenuID.
            vsMasterID = new Guid(e.CommandArgument.ToString());
            DataRow[] foundRows = vsMasterDataSet.Tables[0].Select("[MenuID]= '" + vsMasterID + "'");
            if (foundRows != null && foundRows.Length > 0)
            {
                // The project is selected only when the stored name exists in the list; otherwise
                // the current selection stays.
                if (ddlProjectName.Items.FindByValue(foundRows[0]["Project Name"].ToString()) != null)
                { ddlProjectName.SelectedIndex = ddlProjectName.Items.IndexOf(ddlProjectName.Items.FindByValue(foundRows[0]["Project Name"].ToString())); }

                txtParentMenu.Text = foundRows[0]["Parent Menu"].ToString();
                txtMenuName.Text = foundRows[0]["Menu Name"].ToString();
                txtDescription.Text = foundRows[0]["Description"].ToString();
                txtDisplayOrder.Text = foundRows[0]["Display Order"].ToString();
                txtURL.Text = foundRows[0]["URL"].ToString();
                // The Active column holds text: YES in any letter case checks the box, anything
                // else clears it.
                if (foundRows[0]["Active"].ToString().ToUpper() == "YES")
                { chkIsActive.Checked = true; }
                else { chkIsActive.Checked = false; }
                txtMenuName.Focus();
                htmlSave.Visible = false;
                htmlUpdate.Visible = true;
                SetCtrlFocus();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Switches the form's editable inputs on or off together; View passes false, Edit and Cancel
    /// pass true.
    /// </summary>
    private void DisableEnable(bool flag)
    {
        try
        {
            ddlProjectName.Enabled = flag;
            txtParentMenu.Enabled = flag;
            txtMenuName.Enabled = flag;
            txtURL.Enabled = flag;
            txtDescription.Enabled = flag;
            txtDisplayOrder.Enabled = flag;           
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void lnkExport_Click(object sender, EventArgs e)
    {
        try
        {
            // dt starts as an empty copy of the schema, so a search with no matches exports the
            // column headers and no rows.
            DataTable dt = vsMasterDataSet.Tables[0].Clone();
            if (!string.IsNullOrEmpty(txtSearch.Text))
            {
                DataRow[] foundRows = vsMasterDataSet.Tables[0].Select("[Menu Name] like '" + EscapeLikeValue(txtSearch.Text) + "%'");
                if (foundRows != null && foundRows.Length > 0)
                {
                    dt = foundRows.CopyToDataTable();
                }
            }
            else
            {
                dt = vsMasterDataSet.Tables[0].Copy();
            }
            // Inserts a serial column as the first column and numbers the rows 1 to n in their
            // current order.
            dt.Columns.Add("SL#", typeof(int)).SetOrdinal(0);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dt.Rows[i]["SL#"] = i + 1;
            }
            ExportToExcel.ConvertDtToExcel(dt, "MenuMaster", "");
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        try
        {
            FillGridView();
            txtSearch.Focus();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    // ace_Menu's ServiceMethod: the names of the menus of the project in contextKey that start with prefixText, at most count.
    [System.Web.Services.WebMethod]
    public static string[] GetMenuList(string prefixText, int count, string contextKey)
    {
        // A static page method has no page instance or ViewState, so the list is read from
        // InformationManager on every call. The project key has apostrophes doubled and the prefix
        // is escaped; a count of zero or less returns no names, and a null contextKey throws.
        DataRow[] foundRows = InformationManager.GetMenuMaster().Tables[0].Select("[Project Name] = '" + contextKey.Replace("'", "''") + "' and [Menu Name] like '" + EscapeLikeValue(prefixText) + "%'");
        return foundRows.Take(count).Select(row => row["Menu Name"].ToString()).ToArray();
    }
    protected void ddlProjectName_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // A parent menu must belong to the selected project, so any earlier entry is cleared
            // and the autocomplete is scoped to the new project through its context key.
            txtParentMenu.Text = string.Empty;
            ace_Menu.ContextKey = ddlProjectName.SelectedValue.ToString();
            ace_Menu.UseContextKey = true;
            txtParentMenu.Focus();
            SetCtrlFocus();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
}
