/*
 * Exercises the role master page: adding with validation, the single default role, editing,
 * read-only view, cancel, delete, and the search and export filter. WithRole adds a role with the
 * description "clerks", optionally as default, then searches for it so Row can find it.
 */
using Xunit;

namespace Security.Tests;

[Collection("site")]
public class RoleMasterTests(Site site)
{
    private Browser WithRole(string name, bool isDefault = false)
    {
        var browser = Browser.SignIn(site, "RoleMaster.aspx");
        // Null sends no value, which leaves the box unticked.
        browser.Post("htmlSave", ("txtRoleName", name), ("txtDescription", "clerks"), ("chkIsDefaultRole", isDefault ? "on" : null));
        Assert.Equal("Record added successfully !", browser.Message);
        browser.Post("btnSearch", ("txtSearch", name));
        return browser;
    }

    [Fact]
    public void AddedRoleIsListedAndAnEmptyNameIsRefused()
    {
        string name = Site.NewName("ROLE");
        var browser = WithRole(name.ToLower());
        // The description is shown upper-cased.
        Assert.Contains(">CLERKS<", browser.Row(name));
        // Active reads Yes here. The test at 794 shows it turning No once chkIsActive is cleared.
        Assert.Contains(">Yes<", browser.Row(name));

        browser.Post("htmlSave", ("txtRoleName", ""));
        Assert.Equal("Please Check Role Name !", browser.Message);
    }

    [Fact]
    public void OnlyOneRoleIsTheDefaultButTheDefaultRoleItselfCanBeUpdated()
    {
        string first = Site.NewName("DEFAULT"), second = first + "X";
        var browser = WithRole(first, isDefault: true);
        browser.Post("htmlSave", ("txtRoleName", second), ("chkIsDefaultRole", "on"));
        // A second default role is refused while another role holds that flag.
        Assert.Equal("Default Role is already assigned with other role !", browser.Message);
        Assert.Equal("", browser.Row(second));

        browser.Post(browser.Link(first, "Edit"));
        Assert.Contains("checked", browser.Input("chkIsDefaultRole"));
        // The default role saves again as default because CheckDefaultRole leaves its own RoleID
        // out.
        browser.Post("htmlUpdate", ("txtDescription", "still default"));
        Assert.Equal("Record added successfully !", browser.Message);
        Assert.Contains(">STILL DEFAULT<", browser.Row(first));
    }

    [Fact]
    public void EditedRoleIsUpdated()
    {
        string name = Site.NewName("EDIT"), renamed = name + "X";
        var browser = WithRole(name);
        browser.Post(browser.Link(name, "Edit"));
        Assert.Equal(name, browser.Value("txtRoleName"));
        browser.Post("htmlUpdate", ("txtRoleName", renamed), ("chkIsActive", null));
        Assert.Equal("", browser.Row(name));
        // Default Role, Active and By Pass IP all read No, in GetRoleMaster's column order.
        Assert.Contains("<td>No</td><td>No</td><td>No</td>", browser.Row(renamed));
    }

    [Fact]
    public void ViewShowsTheRoleReadOnlyAndCancelClearsIt()
    {
        string name = Site.NewName("VIEW");
        var browser = WithRole(name);
        browser.Post(browser.Link(name, "View"));
        Assert.Equal(name, browser.Value("txtRoleName"));
        // View fills the form disabled and offers no update button.
        Assert.Contains("disabled", browser.Input("txtRoleName"));
        Assert.DoesNotContain("id=\"htmlUpdate\"", browser.Html);

        browser.Post("btnCancel");
        // Cancel empties the name box, so it has no value, and enables it again.
        Assert.Null(browser.Value("txtRoleName"));
        Assert.DoesNotContain("disabled", browser.Input("txtRoleName"));
        Assert.Contains("id=\"htmlSave\"", browser.Html);
    }

    [Fact]
    public void DeletedRoleLeavesTheList()
    {
        string name = Site.NewName("DELETE");
        var browser = WithRole(name);
        browser.Post(browser.Link(name, "Delete"));
        Assert.Equal("Record deleted successfully !", browser.Message);
        Assert.Equal("", browser.Row(name));
    }

    [Fact]
    public void SearchAndExportKeepToRolesStartingWithTheText()
    {
        string name = Site.NewName("FIND"), other = Site.NewName("MISS");
        var browser = WithRole(other);
        browser.Post("htmlSave", ("txtRoleName", name));
        // A lower-case prefix matches the role, so search ignores case.
        browser.Post("btnSearch", ("txtSearch", name[..8].ToLower()));
        Assert.NotEqual("", browser.Row(name));
        Assert.Equal("", browser.Row(other));

        browser.Post("lnkExport");
        Assert.Equal("RoleMaster.xls", browser.Response.Content.Headers.ContentDisposition.FileName);
        Assert.Contains($"<td>1</td>", browser.Html);
        Assert.Contains($"<td>{name}</td>", browser.Html);
        Assert.DoesNotContain(other, browser.Html);

        browser = Browser.SignIn(site, "RoleMaster.aspx");
        // No role starts with name + "X", so the export holds only the header row. The export
        // applies the posted search text even on a fresh page, without Search being pressed.
        browser.Post("lnkExport", ("txtSearch", name + "X"));
        // The header comes from GetRoleMaster's "Role Name" alias.
        Assert.Contains("<th>Role Name</th>", browser.Html);
        Assert.DoesNotContain("<td>", browser.Html);
    }
}
