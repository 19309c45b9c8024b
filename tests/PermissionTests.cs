/*
 * Exercises the role-wise and employee-wise permission pages. Each test creates menus and a role
 * or employee, picks it, selects projects, ticks menu boxes and saves. It then loads the page
 * again to see whether the boxes match what was stored. Other tests check that saving with nothing
 * ticked is refused and keeps the old mapping, that the add-role popup works, and that an unknown
 * employee is refused.
 */
using Xunit;

namespace Security.Tests;

[Collection("site")]
public class PermissionTests(Site site)
{
    // Three new menus of one project, the names sharing a prefix.
    private string[] AddMenus(string project)
    {
        string prefix = Site.NewName("Perm");
        string[] names = { prefix + "A", prefix + "B", prefix + "C" };
        var browser = Browser.SignIn(site, "MenuMaster.aspx");
        browser.Post("ddlProjectName", ("ddlProjectName", project));
        foreach (string name in names)
        {
            // The results are not checked here; MenuMasterTests covers adding menus.
            browser.Post("htmlSave", ("ddlProjectName", project), ("txtMenuName", name), ("txtDisplayOrder", "1"));
        }
        return names;
    }

    private Browser RoleMenus(string role)
    {
        var browser = Browser.SignIn(site, "RoleWiseModulePermission.aspx");
        // The role's option value is found by its visible text, so the role must be listed exactly
        // as named.
        string roleID = System.Text.RegularExpressions.Regex.Match(browser.Html, $"<option value=\"([^\"]+)\">{role}</option>").Groups[1].Value;
        browser.Post("btnProcessRole", ("ddlRole", roleID));
        // The header select-all box ticks every project, so the new menus are listed whatever
        // their project.
        browser.Post("grdProject$ctl01$chkSelectAllProject", ("grdProject$ctl01$chkSelectAllProject", "on"));
        browser.Post("btnProcessProject");
        return browser;
    }

    private Browser WithRole(string role)
    {
        var browser = Browser.SignIn(site, "RoleMaster.aspx");
        browser.Post("htmlSave", ("txtRoleName", role));
        return browser;
    }

    [Fact]
    public void RoleMappingIsSavedAndShownCheckedAgain()
    {
        string[] menus = AddMenus("ACCOUNTS");
        string role = Site.NewName("MAPPED");
        WithRole(role);
        var browser = RoleMenus(role);
        // A new role starts with no menus mapped.
        Assert.False(browser.IsChecked(menus[0]));
        // Menu 1 is left out of the post, so it is saved unticked.
        browser.Post("btnSave", (browser.CheckBox(menus[0]), "on"), (browser.CheckBox(menus[2]), "on"));
        Assert.Equal("Record Save Successfully !", browser.Message);

        // Loading again reads the mapping back from the database, not from the page's own state.
        browser = RoleMenus(role);
        Assert.True(browser.IsChecked(menus[0]));
        Assert.False(browser.IsChecked(menus[1]));
        Assert.True(browser.IsChecked(menus[2]));
    }

    [Fact]
    public void SavingARoleWithNoMenuPickedIsRefusedAndKeepsItsMenus()
    {
        string[] menus = AddMenus("HR");
        string role = Site.NewName("EMPTY");
        WithRole(role);
        var browser = RoleMenus(role);
        // Maps menu 0 first, so the refused save has something to keep.
        browser.Post("btnSave", (browser.CheckBox(menus[0]), "on"));
        browser = RoleMenus(role);
        // Posting null unticks the box, leaving no menu ticked.
        browser.Post("btnSave", (browser.CheckBox(menus[0]), null));
        Assert.Equal("Please select menu !", browser.Message);

        // The refused save deleted nothing: menu 0 is still mapped.
        Assert.True(RoleMenus(role).IsChecked(menus[0]));
    }

    [Fact]
    public void RoleAddedInThePopupIsOfferedOnceThePopupCloses()
    {
        string role = Site.NewName("POPUP");
        var browser = Browser.SignIn(site, "RoleWiseModulePermission.aspx");
        // The popup panel is hidden on first load.
        Assert.Contains("id=\"pnlAddRole\" style=\"display:none;\"", browser.Html);
        browser.Post("btnAddRole");
        browser.Post("btnSaveRole", ("txtRoleName", role.ToLower()));
        // The panel stays open after its own save postback.
        Assert.Contains("id=\"pnlAddRole\" style=\"display:block;\"", browser.Html);
        Assert.Contains("Record added successfully !", browser.Html);

        browser.Post("btnClosePopup");
        Assert.Contains("id=\"pnlAddRole\" style=\"display:none;\"", browser.Html);
        // Once the popup closes, the role drop-down lists the new role. The name was entered in
        // lower case and is expected back as generated.
        Assert.Contains($">{role}</option>", browser.Html);
    }

    [Fact]
    public void EmployeeMappingIsSavedAndShownCheckedAgain()
    {
        string[] menus = AddMenus("INVENTORY");
        string code = Site.NewName("E");
        site.AddEmployee(code, "Jane Roe");
        var browser = Browser.SignIn(site, "EmployeeWiseModulePermission.aspx");
        // Helper.GetCode takes the code from inside the last brackets, so "Jane Roe [code]" finds
        // the employee. At 718 the bare code works as well.
        browser.Post("btnProcessRole", ("txtOfficeName", "HEAD OFFICE"), ("txtEmployeeName", $"Jane Roe [{code}]"));
        browser.Post("btnProcessProject", (browser.CheckBox("INVENTORY"), "on"));
        // Select-all ticks every menu, then menu 1 is unticked and saved, leaving menus 0 and 2
        // mapped.
        browser.Post("grdMenu$ctl01$chkSelectAllMenu", ("grdMenu$ctl01$chkSelectAllMenu", "on"));
        Assert.True(browser.IsChecked(menus[1]));
        browser.Post("btnSave", (browser.CheckBox(menus[1]), null));
        // This page reports "Record added successfully !", where the role page reports "Record
        // Save Successfully !".
        Assert.Equal("Record added successfully !", browser.Message);

        browser.Post("btnProcessRole", ("txtOfficeName", "HEAD OFFICE"), ("txtEmployeeName", code));
        browser.Post("btnProcessProject", (browser.CheckBox("INVENTORY"), "on"));
        Assert.True(browser.IsChecked(menus[0]));
        Assert.False(browser.IsChecked(menus[1]));
        Assert.True(browser.IsChecked(menus[2]));

        // Unticking both mapped menus leaves none ticked, so the save is refused and menu 0 stays
        // mapped.
        browser.Post("btnSave", (browser.CheckBox(menus[0]), null), (browser.CheckBox(menus[2]), null));
        Assert.Equal("Please select menu !", browser.Message);
        browser.Post("btnProcessRole", ("txtOfficeName", "HEAD OFFICE"), ("txtEmployeeName", code));
        browser.Post("btnProcessProject", (browser.CheckBox("INVENTORY"), "on"));
        Assert.True(browser.IsChecked(menus[0]));
    }

    [Fact]
    public void AnUnknownEmployeeIsRefused()
    {
        var browser = Browser.SignIn(site, "EmployeeWiseModulePermission.aspx");
        browser.Post("btnProcessRole", ("txtOfficeName", "HEAD OFFICE"), ("txtEmployeeName", "Nobody [NOBODY]"));
        Assert.Equal("Please Check Employee name !", browser.Message);
        // A refused employee gets no project grid.
        Assert.DoesNotContain("grdProject", browser.Html);
    }
}
