/*
 * Checks sign-in against a site shared through the "site" collection: every listed page sends a
 * visitor with no session to LogIn.aspx, and a refused employee code keeps the visitor on the
 * login page until ADMIN is entered.
 */
using Xunit;

namespace Security.Tests;

[Collection("site")]
public class SignInTests(Site site)
{
    [Fact]
    public void EveryPageSendsAVisitorWithoutASessionToLogIn()
    {
        var browser = new Browser(site);
        foreach (string page in new[] { "MenuMaster.aspx", "RoleMaster.aspx", "RoleWiseModulePermission.aspx", "EmployeeWiseModulePermission.aspx" })
        {
            browser.Get(page);
            // Path is the page after redirects, so a redirect to the login page shows up here.
            Assert.Equal("LogIn.aspx", browser.Path);
        }
    }

    [Fact]
    public void SignInRefusesAnUnknownCodeAndAdmitsAdmin()
    {
        var browser = new Browser(site);
        browser.Get("LogIn.aspx");
        browser.Post("btnLogIn", ("txtCompanyName", "ACME"), ("txtOfficeName", "HEAD OFFICE"), ("txtEmployeeCode", "NOBODY"));
        Assert.Equal("Please Check Employee Code !", browser.Message);
        Assert.Equal("LogIn.aspx", browser.Path);

        // Only the code is set: the company and office values come back from the refused page's
        // form.
        browser.Post("btnLogIn", ("txtEmployeeCode", "ADMIN"));
        Assert.Equal("MenuMaster.aspx", browser.Path);
        browser.Get("EmployeeWiseModulePermission.aspx");
        Assert.Equal("EmployeeWiseModulePermission.aspx", browser.Path);
    }
}
