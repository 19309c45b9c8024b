/*
 * Serves the site for the tests and drives it over HTTP. Site copies src/ into a temporary folder,
 * runs start.sh on free ports and waits for the login page; xunit shares one Site across the
 * "site" collection. Browser keeps a cookie session, and each Get or Post stores the page's path
 * and HTML, which later Posts and readers parse.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace Security.Tests;

// The site served as start.sh serves it, from a copy of src/ with a fresh database, on free ports.
public sealed class Site : IDisposable
{
    public readonly string Url;
    private readonly string root = Path.Combine(Path.GetTempPath(), "security-" + Guid.NewGuid().ToString("N"));
    private readonly Process server;

    public Site()
    {
        // Climbs from the test binary's folder to the first ancestor holding start.sh, taken as
        // the repository root.
        string repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "start.sh"))) repo = Path.GetDirectoryName(repo);
        foreach (string file in Directory.GetFiles(Path.Combine(repo, "src"), "*", SearchOption.AllDirectories))
        {
            if (file.EndsWith(".db")) continue;
            string copy = Path.Combine(root, Path.GetRelativePath(Path.Combine(repo, "src"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        int port = FreePort();
        Url = $"http://127.0.0.1:{port}/";
        var start = new ProcessStartInfo("bash", Path.Combine(repo, "start.sh")) { RedirectStandardOutput = true, RedirectStandardError = true };
        start.Environment["NO_BUILD"] = "1";
        start.Environment["SITE_DIR"] = root;
        start.Environment["PORT"] = port.ToString();
        start.Environment["FCGI_PORT"] = FreePort().ToString();
        server = Process.Start(start);
        // Both streams are redirected, so they are read and discarded asynchronously; an unread
        // pipe can fill and block the server.
        server.OutputDataReceived += (_, _) => { };
        server.ErrorDataReceived += (_, _) => { };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
        using var http = new HttpClient();
        // Polls the login page every 500 ms; connection failures, which .Result wraps in
        // AggregateException, are retried only within the first 120 seconds, after which they
        // escape the constructor.
        for (var wait = Stopwatch.StartNew(); ; Thread.Sleep(500))
        {
            try
            {
                if (http.GetAsync(Url + "LogIn.aspx").Result.IsSuccessStatusCode) break;
            }
            catch (AggregateException) when (wait.Elapsed.TotalSeconds < 120) { }
        }
    }

    // The larger program's employees are only read by this one: tests add theirs with sqlite3, as the README says.
    public void AddEmployee(string code, string name)
    {
        // Inserts a row with a new GUID id, the code and the name into the copied database, and
        // fails the test if sqlite3 exits nonzero.
        var sqlite = Process.Start("sqlite3", new[] { Path.Combine(root, "App_Data", "Security.db"),
            $"INSERT INTO EmployeeMaster VALUES ('{Guid.NewGuid()}', '{code}', '{name}')" });
        sqlite.WaitForExit();
        Assert.Equal(0, sqlite.ExitCode);
    }

    public void Dispose()
    {
        // Kills the whole process tree started by start.sh before removing its folder.
        server.Kill(true);
        Directory.Delete(root, true);
    }

    /// <summary>
    /// Binding port 0 lets the operating system pick an unused loopback port, whose number is read
    /// back before the listener is released.
    /// </summary>
    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Appends eight upper-case hex digits of a new GUID, giving names like ROLE3F9A0C12 for
    /// "ROLE".
    /// </summary>
    public static string NewName(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8].ToUpper();
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

// A browser with its session cookie: it posts a page's form back as the page left it, with the fields a test sets.
public sealed class Browser
{
    private readonly HttpClient http;
    /// <summary>
    /// Path is the page the last response came from, without its leading slash; Html is that
    /// response's body.
    /// </summary>
    public string Html, Path;
    public HttpResponseMessage Response;

    public Browser(Site site)
    {
        http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(site.Url) };
    }

    public static Browser SignIn(Site site, string page)
    {
        var browser = new Browser(site);
        browser.Get("LogIn.aspx");
        browser.Post("btnLogIn", ("txtCompanyName", "ACME"), ("txtOfficeName", "HEAD OFFICE"), ("txtEmployeeCode", "ADMIN"));
        browser.Get(page);
        return browser;
    }

    public void Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, path));

    // A field set to null is left out: an unchecked check box.
    public void Post(string eventTarget, params (string Name, string Value)[] set)
    {
        // Rebuilds the form from the last response's HTML, so Post needs a preceding Get or Post.
        // Disabled inputs, submit buttons and unchecked check boxes are left out; a checked box
        // with no value sends "on".
        var form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
        {
            string name = Attribute(input.Value, "name"), type = Attribute(input.Value, "type") ?? "text";
            if (name == null || input.Value.Contains("disabled=") || type == "submit"
                || (type == "checkbox" && !input.Value.Contains("checked="))) continue;
            form[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
        }
        // A select sends its selected option, or its first option when none is marked; the pattern
        // expects selected="selected" directly before value.
        foreach (Match select in Regex.Matches(Html, "<select [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            if (select.Value.Substring(0, select.Value.IndexOf('>')).Contains("disabled=")) continue;
            Match option = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (!option.Success) option = Regex.Match(select.Groups[2].Value, "<option value=\"([^\"]*)\"");
            form[select.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
        }
        // __EVENTTARGET names the control whose postback the server handles; the test's fields are
        // applied last so they override what was parsed.
        form["__EVENTTARGET"] = eventTarget;
        foreach (var (name, value) in set)
        {
            if (value == null) form.Remove(name); else form[name] = value;
        }
        Send(new HttpRequestMessage(HttpMethod.Post, Path) { Content = new FormUrlEncodedContent(form) });
    }

    /// <summary>
    /// Text of the MessageBox span, or empty when the page has none.
    /// </summary>
    public string Message => Regex.Match(Html, "<span id=\"MessageBox\"[^>]*>([^<]*)</span>").Groups[1].Value;

    public string Input(string name) => Regex.Match(Html, $"<input [^>]*name=\"{Regex.Escape(name)}\"[^>]*>").Value;

    public string Value(string name) => Attribute(Input(name), "value");

    // The first grid row (or the row's part up to the next row) that shows the text.
    public string Row(string text) => Regex.Match(Html, $"<tr>((?:(?!</tr>).)*>{Regex.Escape(text)}<.*?)</tr>", RegexOptions.Singleline).Groups[1].Value;

    // The event target of the link with that text in the row that shows rowText.
    public string Link(string rowText, string linkText) =>
        Regex.Match(Row(rowText), $"__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">{linkText}</a>").Groups[1].Value;

    public string CheckBox(string rowText) => Attribute(Regex.Match(Row(rowText), "<input [^>]*type=\"checkbox\"[^>]*>").Value, "name");

    public bool IsChecked(string rowText) => Regex.IsMatch(Row(rowText), "<input [^>]*checked=\"checked\"");

    private void Send(HttpRequestMessage request)
    {
        Response = http.Send(request);
        // HttpClient follows redirects, so this is the final page's path, such as LogIn.aspx when
        // a page turns the visitor away.
        Path = Response.RequestMessage.RequestUri.AbsolutePath.TrimStart('/');
        Html = Response.Content.ReadAsStringAsync().Result;
        // A failing status fails the test with the page's HTML as the message.
        Assert.True(Response.IsSuccessStatusCode, Html);
    }

    private static string Attribute(string tag, string name)
    {
        // The leading space keeps a search for name from matching inside an attribute such as
        // data-name; the found value is HTML-decoded.
        Match match = Regex.Match(tag, $" {name}=\"([^\"]*)\"");
        return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
    }
}
