// A browser for the tests: keeps cookies, reads a page's form fields and posts them back as the page would.
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Browser
{
    public const string Site = "http://127.0.0.1:8080";
    /// <summary>
    /// Each Browser has its own cookie container, so each one is a separate session. The session
    /// cookie from sign-in is sent with every later request.
    /// </summary>
    readonly HttpClient client;
    public string Url { get; private set; }
    public string Html { get; private set; }
    public HttpStatusCode Status { get; private set; }

    public Browser()
    {
        client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new System.Uri(Site) };
    }

    public static Browser SignedIn(string user = "admin", string password = "admin")
    {
        Browser browser = new Browser();
        // The sign-in page is opened first, so PostBack has that form's hidden fields to send
        // back.
        browser.Open("/Login.aspx");
        browser.PostBack("btnLogin", null, new Dictionary<string, string> { ["txtUser"] = user, ["txtPassword"] = password, ["btnLogin"] = "Sign in" });
        // A failed sign-in stops the test here.
        Assert.Contains("Signed in as", browser.Html);
        return browser;
    }

    // A value read straight from the site's database, for what no page shows.
    public static string Query(string sql)
    {
        // -X skips the startup file, -A and -t print bare rows without headers, and -F | joins
        // columns with '|'. The SQL is wrapped in double quotes inside the argument, so it must
        // contain none of its own.
        ProcessStartInfo psql = new ProcessStartInfo("psql", "-X -A -t -h 127.0.0.1 -p 55432 -U postgres -d erp -F | -c \"" + sql + "\"") { RedirectStandardOutput = true };
        // All output is read before WaitForExit, so psql cannot block on a full output pipe while
        // the test waits for it to exit.
        using (Process process = Process.Start(psql)) { string output = process.StandardOutput.ReadToEnd().Trim(); process.WaitForExit(); return output; }
    }

    public string Open(string url)
    {
        // Result blocks until the response arrives, so each test step runs in order.
        return Read(client.GetAsync(url).Result);
    }

    // Posts the page's form back: its fields as drawn, then the event and the fields given.
    public string PostBack(string eventTarget, string eventArgument, IDictionary<string, string> fields = null)
    {
        // The form is taken from the last page read, so every PostBack must follow an Open or an
        // earlier PostBack.
        Dictionary<string, string> form = Fields(Html);
        // When the target is itself one of the given fields, it is a submit button: the event
        // target stays empty and the button is recognised by its posted name and value.
        form["__EVENTTARGET"] = eventTarget == null || (fields != null && fields.ContainsKey(eventTarget)) ? "" : eventTarget;
        form["__EVENTARGUMENT"] = eventArgument ?? "";
        if (fields != null)
            foreach (KeyValuePair<string, string> field in fields) form[field.Key] = field.Value;
        // An empty action means the form posts back to the page's own URL.
        string action = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value.Replace("&amp;", "&");
        // A relative action is resolved against the current Url.
        System.Uri target = new System.Uri(new System.Uri(Site + Url), action.Length > 0 ? action : Url);
        return Read(client.PostAsync(target, new FormUrlEncodedContent(form)).Result);
    }

    // The page's own client callback, as WebForm_DoCallback sends it: the form's fields with __CALLBACKID and __CALLBACKPARAM.
    public string Callback(string argument)
    {
        return PostBack(null, null, new Dictionary<string, string> { ["__CALLBACKID"] = "__Page", ["__CALLBACKPARAM"] = argument });
    }

    // The values a browser would post: inputs (checked boxes only), selected options and text areas.
    public static Dictionary<string, string> Fields(string html)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(html, "<input[^>]*>", RegexOptions.IgnoreCase))
        {
            string name = Attribute(input.Value, "name"), type = Attribute(input.Value, "type") ?? "text";
            // Buttons are left out because a browser posts only the one that was clicked, and
            // callers add that one themselves.
            if (name == null || type == "submit" || type == "button" || type == "image") continue;
            if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(input.Value, "\\schecked", RegexOptions.IgnoreCase)) continue;
            // A checked box with no value attribute posts "on".
            form[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : ""));
        }
        foreach (Match select in Regex.Matches(html, "<select[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            string name = Attribute(select.Value, "name");
            if (name == null) continue;
            // Only the first selected option is taken, and the first option when none is selected.
            // An option with no value attribute gives an empty string.
            Match option = Regex.Match(select.Groups[1].Value, "<option[^>]*selected[^>]*>", RegexOptions.IgnoreCase);
            if (!option.Success) option = Regex.Match(select.Groups[1].Value, "<option[^>]*>", RegexOptions.IgnoreCase);
            if (option.Success) form[name] = WebUtility.HtmlDecode(Attribute(option.Value, "value") ?? "");
        }
        foreach (Match area in Regex.Matches(html, "<textarea[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            string name = Attribute(area.Value, "name");
            if (name != null) form[name] = WebUtility.HtmlDecode(area.Groups[1].Value);
        }
        return form;
    }

    static string Attribute(string tag, string name)
    {
        // The name must follow whitespace, so "name" does not match inside "data-name". Only
        // quoted values are found; an unquoted value gives null.
        Match m = Regex.Match(tag, "\\s" + name + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)')", RegexOptions.IgnoreCase);
        return m.Success ? (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
    }

    string Read(HttpResponseMessage response)
    {
        Status = response.StatusCode;
        // HttpClient follows redirects, so Url is the path of the last request; tests read it to
        // see where a redirect ended.
        Url = response.RequestMessage.RequestUri.PathAndQuery;
        Html = response.Content.ReadAsStringAsync().Result;
        return Html;
    }
}
