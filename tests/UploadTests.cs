/*
 * Exercises the two-step upload flow. Step one creates a topic with tags, and step two lists,
 * renames and deletes its files, either through Ajax methods that return JSON or through
 * server-side list postbacks. Rows and Files read the JSON shapes those methods return, and Row
 * finds a list item's postback target. NewTopic fills in step one and returns the new topic number
 * from the redirect query.
 */
using System.Text.Json;
using System.Text.RegularExpressions;

namespace QUATENEX.Tests;

public class UploadTests
{
    const string Step1 = "/001_Column1/src/Column1/upload_first.aspx", Red = "/011_UploadRed/src/LTP_Web/Upload_Red/";

    /// <summary>
    /// Ajax results wrap a table whose rows sit under value.Rows.
    /// </summary>
    static IEnumerable<JsonElement> Rows(JsonElement r) => r.GetProperty("value").GetProperty("Rows").EnumerateArray();

    /// <summary>
    /// Maps each row of the first table in the returned data set from ID to FileName; a duplicate
    /// ID would make ToDictionary throw.
    /// </summary>
    static Dictionary<int, string> Files(JsonElement r) =>
        r.GetProperty("value").GetProperty("Tables")[0].GetProperty("Rows").EnumerateArray().ToDictionary(x => x.GetProperty("ID").GetInt32(), x => x.GetProperty("FileName").GetString());

    static string Row(Browser b, int fid, string button)
    {
        // Matches lazily across lines from the file's link to the first postback call that names
        // `button`, with the quote HTML-encoded as &#39;. It returns the dlFiles$ctlNN prefix.
        var m = Regex.Match(b.Html, "fid=" + fid + @"'>.*?__doPostBack\(&#39;(dlFiles\$ctl\d+)\$" + button, RegexOptions.Singleline);
        Assert.True(m.Success, "file " + fid + " not listed\n" + b.Html);
        return m.Groups[1].Value;
    }

    static async Task<int> NewTopic(Browser b, string title, string tags = "")
    {
        await b.Post(new() { ["txtTitle"] = title, ["ddlMuLu"] = "4", ["txtcontent"] = "上传测试", ["tagsid"] = tags, ["btnAdd"] = "下一步" });
        Assert.Equal(title, Regex.Match(b.Html, "id=\"lblZTname\">([^<]*)<").Groups[1].Value);
        // The topic number comes from zt= in the URL reached after the post.
        return int.Parse(Regex.Match(b.Url.Query, @"zt=(\d+)").Groups[1].Value);
    }

    [Fact]
    public async Task J11_UploadStep1()
    {
        var b = new Browser();
        await b.Get(Step1);
        Assert.Contains("value=\"4\">　|--音乐库<", b.Html);
        Assert.Contains(Rows(await b.Ajax("getBiaoQian", new { key = "课" })), r => r.GetProperty("name").GetString() == "课件");
        // A random suffix makes the tags new on each run.
        var t = "j11" + Guid.NewGuid().ToString("N")[..6];
        // Sends two tags separated by a space; both come back and are compared after sorting.
        var tags = Rows(await b.Ajax("insertTags", new { tags = t + "甲 " + t + "乙" })).ToList();
        Assert.Equal(new[] { t + "乙", t + "甲" }, tags.Select(r => r.GetProperty("name").GetString()).Order());
        Assert.Equal(2, Rows(await b.Ajax("getBiaoQian", new { key = t })).Count());

        // Joins the tag ids with a trailing comma after each one, for example "7,8,".
        var zt = await NewTopic(b, "上传专题" + t, string.Concat(tags.Select(r => r.GetProperty("id") + ",")));
        Assert.Equal("/001_Column1/src/Column1/upload_second.aspx", b.Url.AbsolutePath);
        await b.Get("/005_Zhuanti/src/Zhuanti/zhuanti.aspx?ztid=" + zt);
        Assert.Contains("上传专题" + t + "<", b.Html);
        Assert.Contains(">" + t + "甲</a>", b.Html);
        Assert.Contains(">" + t + "乙</a>", b.Html);
    }

    [Fact]
    public async Task J12_UploadStep2Ajax()
    {
        var b = new Browser();
        await b.Get("/001_Column1/src/Column1/upload_second.aspx?zt=27&tt=%e6%97%a0%e5%90%8d%e4%b8%93%e9%a2%98+R%26D");
        Assert.Contains("id=\"lblZTname\">无名专题 R&amp;D<", b.Html);
        Assert.Contains(32, Files(await b.Ajax("getFiles", new { id = "27" })).Keys);
        // The trailing space in the new name must be gone when the name is read back.
        await b.Ajax("updateName", new { id = "32", name = "改名一 " });
        await b.Ajax("delFile", new { id = "33" });
        var files = Files(await b.Ajax("getFiles", new { id = "27" }));
        Assert.Equal("改名一", files[32]);
        Assert.DoesNotContain(33, files.Keys);
        // Deleting file 33 must also remove its file from disk.
        Assert.False(File.Exists(Browser.Disk("UploadFiles/x2.rar")));
    }

    [Fact]
    public async Task J13_UploadStep2Server()
    {
        var b = new Browser();
        await b.Get(Red + "upload_second.aspx?zt=27&tt=%e6%97%a0%e5%90%8d%e4%b8%93%e9%a2%98+R%26D");
        Assert.Contains("id=\"lblZTname\">无名专题 R&amp;D<", b.Html);
        var row = Row(b, 34, "btnEdit");
        // Posts the edit button first, then sends the new name together with the update button of
        // the same row.
        await b.Post(null, row + "$btnEdit");
        await b.Post(new() { [row + "$txtNewName"] = "改名三" }, row + "$btnUpdate");
        Assert.Contains("fid=34'>改名三</a>", b.Html);
        // The row is looked up again for file 35 because the list was rebuilt after the rename.
        await b.Post(null, Row(b, 35, "btnDel") + "$btnDel");
        Assert.DoesNotContain("fid=35'", b.Html);
        Assert.Contains("fid=34'>改名三</a>", b.Html);
        Assert.False(File.Exists(Browser.Disk("UploadFiles/x4.rar")));
    }

    [Fact]
    public async Task UploadSecond_WithoutZtTt_GoesToStep1()
    {
        var b = new Browser();
        // A missing tt sends step two back to step one, and so does a missing zt below.
        await b.Get("/001_Column1/src/Column1/upload_second.aspx?zt=27");
        Assert.Contains("第一步", b.Html);
        await b.Get(Red + "upload_second.aspx?tt=x");
        Assert.Equal(Red + "upload_first.aspx", b.Url.AbsolutePath);
        Assert.Contains("第一步", b.Html);
        // Creating a topic from that redirected page continues to the same site's step two.
        await NewTopic(b, "回到第二步");
        Assert.Equal(Red + "upload_second.aspx", b.Url.AbsolutePath);
    }
}
