/*
 * Acts as a browser for the tests. Each instance keeps its own session cookie, and Html and Url
 * hold the last page read by Get or Post. Read asserts that every load succeeded. Post rebuilds
 * the form from the current Html through Fields, adds the postback target and argument, and sends
 * it to the form's action. Click and Ajax also work from the current Html, so each call depends on
 * the page loaded before it. The static constructor writes the seed files under UploadFiles before
 * any instance is used, and the assembly attribute turns off test parallelization.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace QUATENEX.Tests;

/// <summary>Drives the site over HTTP as a browser does: session cookie kept, forms posted back with their fields.</summary>
public class Browser
{
    /// <summary>
    /// QUATENEX_URL overrides the base address. The trailing slash is trimmed so paths beginning
    /// with / join cleanly.
    /// </summary>
    public static readonly string Root = (Environment.GetEnvironmentVariable("QUATENEX_URL") ?? "http://127.0.0.1:8090").TrimEnd('/');
    /// <summary>
    /// By default, the site folder lies four levels above the test binaries.
    /// </summary>
    static readonly string SiteDir = Environment.GetEnvironmentVariable("QUATENEX_DIR") ?? Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    readonly HttpClient http;
    public Uri Url;
    public string Html = "";

    /// <summary>The files on disk that tests/data/testdata.sql names (lost.txt is missing on purpose).</summary>
    static Browser()
    {
        // Writes 25 text files, 14 x*.rar, 6 d*.rar and six media files, each holding "content of
        // <name>". Files deleted by earlier runs are recreated.
        var dir = Disk("UploadFiles");
        Directory.CreateDirectory(dir);
        foreach (var f in Enumerable.Range(1, 25).Select(n => $"f{n}.txt").Concat(Enumerable.Range(1, 14).Select(n => $"x{n}.rar")).Concat(Enumerable.Range(1, 6).Select(n => $"d{n}.rar")).Concat(["song.mp3", "movie.avi", "movie.jpg", "photo.jpg", "slides.ppt", "book.pdf"]))
            File.WriteAllText(Path.Combine(dir, f), "content of " + f);
    }

    public Browser()
    {
        // Pages compile on their first request under Mono: the timeout allows for it.
        http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(5) };
    }

    public static string Disk(string sitePath) => Path.Combine(SiteDir, sitePath.TrimStart('/'));

    public async Task<string> Get(string path)
    {
        // Absolute URLs are used as given.
        var res = await http.GetAsync(path.StartsWith("http") ? path : Root + path);
        return await Read(res);
    }

    async Task<string> Read(HttpResponseMessage res)
    {
        // The final request URI is recorded after any redirects, which is how tests check where a
        // save led.
        Url = res.RequestMessage.RequestUri;
        Html = await res.Content.ReadAsStringAsync();
        Assert.True(res.IsSuccessStatusCode, $"{(int)res.StatusCode} {Url}\n{Html}");
        // ASP.NET error pages are caught even when they return a success status.
        Assert.DoesNotContain("Server Error in", Html);
        return Html;
    }

    /// <summary>Posts the page's form back: its current values, changed by <paramref name="set"/> (null value: left out).</summary>
    public async Task<string> Post(Dictionary<string, string> set = null, string target = "", string argument = "", Dictionary<string, string> files = null)
    {
        // The action is read from the first form tag and HTML-decoded, because query strings in it
        // carry &amp;.
        var form = Regex.Match(Html, @"<form[^>]*action=""([^""]*)""", RegexOptions.IgnoreCase);
        var fields = Fields();
        // The event fields are set before set is applied, so set can override them.
        fields["__EVENTTARGET"] = target;
        fields["__EVENTARGUMENT"] = argument;
        foreach (var kv in set ?? new()) fields[kv.Key] = kv.Value;
        var url = new Uri(Url, WebUtility.HtmlDecode(form.Groups[1].Value));
        HttpContent body;
        if (files == null)
            body = new FormUrlEncodedContent(fields.Where(kv => kv.Value != null).Select(kv => new KeyValuePair<string, string>(kv.Key, kv.Value)));
        else
        {
            var mp = new MultipartFormDataContent();
            foreach (var kv in fields.Where(kv => kv.Value != null)) mp.Add(new StringContent(kv.Value), kv.Key);
            // files maps field names to local paths, and multipart encoding is used only when it
            // is given.
            foreach (var kv in files) mp.Add(new ByteArrayContent(File.ReadAllBytes(kv.Value)), kv.Key, Path.GetFileName(kv.Value));
            body = mp;
        }
        return await Read(await http.PostAsync(url, body));
    }

    /// <summary>Clicks a link that posts back through __doPostBack('target','argument'), found by its text.</summary>
    public Task<string> Click(string linkText)
    {
        // The first pattern matches the &#39; quotes WebForms renders in attributes. The second
        // matches plain quotes.
        var m = Regex.Match(Html, @"__doPostBack\(&#39;([^&]*)&#39;,&#39;([^&]*)&#39;\)[^>]*>\s*" + Regex.Escape(linkText) + @"\s*<");
        if (!m.Success) m = Regex.Match(Html, @"__doPostBack\('([^']*)','([^']*)'\)[^>]*>\s*" + Regex.Escape(linkText) + @"\s*<");
        Assert.True(m.Success, "no postback link " + linkText + "\n" + Html);
        return Post(null, m.Groups[1].Value, m.Groups[2].Value);
    }

    /// <summary>Calls an [AjaxMethod] of the page last opened, as its AjaxPro proxy script does; returns {value, error}.</summary>
    public async Task<JsonElement> Ajax(string method, object args)
    {
        // The proxy script URL registered by AjaxPro doubles as the handler URL. args is
        // serialized by property name to match the parameter names.
        var src = Regex.Match(Html, @"src=""(/ajaxpro/[^""]+\.ashx)""").Groups[1].Value;
        var req = new HttpRequestMessage(HttpMethod.Post, Root + src) { Content = new StringContent(JsonSerializer.Serialize(args), Encoding.UTF8, "application/json") };
        req.Headers.Add("X-AjaxPro-Method", method);
        var res = await http.SendAsync(req);
        // The status is not checked, because failures come back inside the error member.
        return JsonDocument.Parse(await res.Content.ReadAsStringAsync()).RootElement;
    }

    /// <summary>The values the browser would send: inputs, checked boxes, selected options, text areas (no buttons).</summary>
    public Dictionary<string, string> Fields()
    {
        var f = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
        {
            // a(n) returns attribute n decoded, or null when the attribute is absent.
            string a(string n) { var x = Regex.Match(m.Value, @"\b" + n + @"=""([^""]*)""", RegexOptions.IgnoreCase); return x.Success ? WebUtility.HtmlDecode(x.Groups[1].Value) : null; }
            var type = (a("type") ?? "text").ToLower();
            if (a("name") == null || type is "submit" or "button" or "image" or "file") continue;
            // Unticked boxes and radios are left out, as a browser does. A ticked box without a
            // value sends "on".
            if ((type is "checkbox" or "radio") && !Regex.IsMatch(m.Value, @"\bchecked\b", RegexOptions.IgnoreCase)) continue;
            f[a("name")] = a("value") ?? (type is "checkbox" or "radio" ? "on" : "");
        }
        foreach (Match m in Regex.Matches(Html, @"<select\b[^>]*name=""([^""]*)""[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            var opts = Regex.Matches(m.Groups[2].Value, @"<option\b([^>]*)value=""([^""]*)""", RegexOptions.IgnoreCase);
            // A browser submits the selected option, or the first option when none is marked.
            var sel = opts.FirstOrDefault(o => o.Groups[1].Value.Contains("selected")) ?? opts.FirstOrDefault();
            if (sel != null) f[m.Groups[1].Value] = WebUtility.HtmlDecode(sel.Groups[2].Value);
        }
        foreach (Match m in Regex.Matches(Html, @"<textarea\b[^>]*name=""([^""]*)""[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            f[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'));
        return f;
    }
}
