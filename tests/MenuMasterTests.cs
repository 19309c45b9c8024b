/*
 * Drives the menu master page with a signed-in Browser on the shared "site" fixture. Each test
 * posts the project, save, edit, delete, search, export or paging controls, then checks the page
 * message and grid rows. Names come from Site.NewName, so tests that share one database do not see
 * each other's menus. WithMenu adds a menu, then searches for it so Row can find it.
 */
using Xunit;

namespace Security.Tests;

/// <summary>
/// xUnit runs classes in the same collection one after another and hands them the collection's
/// shared Site.
/// </summary>
[Collection("site")]
public class MenuMasterTests(Site site)
{
    private Browser WithMenu(string project, string name, string parent = "")
    {
        var browser = Browser.SignIn(site, "MenuMaster.aspx");
        AddMenu(browser, project, name, parent);
        // Filtering the grid to the new name keeps the row on the first page, where Row can read
        // it.
        browser.Post("btnSearch", ("txtSearch", name));
        return browser;
    }

    private static void AddMenu(Browser browser, string project, string name, string parent = "", string displayOrder = "1")
    {
        // The project is posted on its own before the save, then the save posts the parent, name,
        // URL and display order.
        browser.Post("ddlProjectName", ("ddlProjectName", project));
        browser.Post("htmlSave", ("txtParentMenu", parent), ("txtMenuName", name),
            ("txtURL", "~/" + name + ".aspx"), ("txtDisplayOrder", displayOrder));
        // Every add must succeed, so a failing helper stops the test at the cause.
        Assert.Equal("Record added successfully !", browser.Message);
    }

    [Fact]
    public void MenuIsAddedUnderAParentNamedInTheSameProject()
    {
        // The child name is the parent's name plus "X", so both are unique, and the child's
        // display order is "2".
        string parent = Site.NewName("Setup"), child = parent + "X";
        var browser = WithMenu("SECURITY", parent);
        AddMenu(browser, "SECURITY", child, parent, "2");
        // The cells read project, parent and menu in that order, matching GetMenuMaster's columns.
        Assert.Contains($"<td>SECURITY</td><td>{parent}</td><td>{child}</td>", browser.Row(child));
    }

    [Fact]
    public void SaveRefusesAnUnknownParentAMissingProjectAndAMissingDisplayOrder()
    {
        string name = Site.NewName("Checked");
        var browser = WithMenu("HR", Site.NewName("Staff"));
        browser.Post("ddlProjectName", ("ddlProjectName", "HR"));
        // An unknown parent is refused first.
        browser.Post("htmlSave", ("txtParentMenu", "No such menu"), ("txtMenuName", name), ("txtDisplayOrder", "3"));
        Assert.Equal("Please Check Parent Menu !", browser.Message);
        // Clearing the parent removes the first error, so a missing project is what gets refused
        // next.
        browser.Post("htmlSave", ("ddlProjectName", ""), ("txtParentMenu", ""));
        Assert.Equal("Please Check Project Name !", browser.Message);
        // With the project back, an empty display order is the last refusal.
        browser.Post("htmlSave", ("ddlProjectName", "HR"), ("txtDisplayOrder", ""));
        Assert.Equal("Please Check Display Order !", browser.Message);
        // None of the refused saves added a row.
        Assert.Equal("", browser.Row(name));
    }

    [Fact]
    public void EditedMenuIsUpdated()
    {
        string name = Site.NewName("Edit"), renamed = name + "X";
        var browser = WithMenu("ACCOUNTS", name);
        browser.Post(browser.Link(name, "Edit"));
        // Takes the first selected option in the page, which should be the edited menu's project.
        Assert.Equal("ACCOUNTS", System.Text.RegularExpressions.Regex.Match(browser.Html, "<option selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value);
        browser.Post("htmlUpdate", ("txtMenuName", renamed), ("txtDisplayOrder", "7"));
        Assert.Equal("Record updated successfully !", browser.Message);
        Assert.Equal("", browser.Row(name));
        // The new name still starts with the searched name, so it stays in the filtered grid. The
        // cell after the name is empty, which the grid renders as &nbsp;, and the display order is
        // now 7.
        Assert.Contains($"<td>{renamed}</td><td>&nbsp;</td><td>7</td>", browser.Row(renamed));
    }

    [Fact]
    public void DeletedMenuLeavesTheList()
    {
        string name = Site.NewName("Delete");
        var browser = WithMenu("ACCOUNTS", name);
        browser.Post(browser.Link(name, "Delete"));
        Assert.Equal("Record deleted successfully !", browser.Message);
        Assert.Equal("", browser.Row(name));
    }

    [Fact]
    public void SearchAndExportKeepToMenusStartingWithTheText()
    {
        string name = Site.NewName("Find"), other = Site.NewName("Miss");
        var browser = WithMenu("INVENTORY", other);
        AddMenu(browser, "INVENTORY", name);
        // The first eight characters, upper-cased, begin name but not other, so this checks both
        // prefix matching and case-insensitivity.
        browser.Post("btnSearch", ("txtSearch", name[..8].ToUpper()));
        Assert.NotEqual("", browser.Row(name));
        Assert.Equal("", browser.Row(other));

        // The export keeps the current search, so only the found menu is in the file.
        browser.Post("lnkExport");
        Assert.Equal("MenuMaster.xls", browser.Response.Content.Headers.ContentDisposition.FileName);
        Assert.Contains($"<td>{name}</td>", browser.Html);
        Assert.DoesNotContain(other, browser.Html);
    }

    [Fact]
    public void PagingShowsTheNextMenus()
    {
        var browser = Browser.SignIn(site, "MenuMaster.aspx");
        // Eleven menus with display orders 1 to 11 give the grid a second page.
        for (int i = 1; i <= 11; i++) AddMenu(browser, "PAYROLL", Site.NewName("Page"), "", i.ToString());
        string firstPage = browser.Html;
        // "Page$2" is the GridView postback argument for moving to page 2.
        browser.Post("grdMasterView", ("__EVENTARGUMENT", "Page$2"));
        // Takes the first generated name of this form shown on page 2.
        string lastOnPage2 = System.Text.RegularExpressions.Regex.Match(browser.Html, "<td>(Page[0-9A-F]{8})</td>").Groups[1].Value;
        Assert.NotEqual("", lastOnPage2);
        // That name was not on page 1, so page 2 shows different rows.
        Assert.DoesNotContain($"<td>{lastOnPage2}</td>", firstPage);
    }

    [Fact]
    public void ParentMenuSuggestionsFollowTheChosenProject()
    {
        string hr = Site.NewName("Leave"), payroll = Site.NewName("Salary");
        var browser = WithMenu("HR", hr);
        AddMenu(browser, "PAYROLL", payroll);
        browser.Post("ddlProjectName", ("ddlProjectName", "HR"));
        // The parent box points at the datalist that holds the suggestions.
        Assert.Contains("list=\"ace_Menu\"", browser.Input("txtParentMenu"));
        Assert.Contains($"<option value=\"{hr}\">", browser.Html);
        // Only the text between the datalist tags is searched, so the PAYROLL name showing
        // elsewhere on the page does not count.
        Assert.DoesNotContain(payroll, browser.Html[browser.Html.IndexOf("<datalist")..browser.Html.IndexOf("</datalist>")]);
    }
}
