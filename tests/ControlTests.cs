/*
 * Drives server-rendered pages through the Browser helper and checks the returned HTML and, for
 * the file manager, the disk. Each test makes its own Browser, and every post relies on the HTML
 * that the previous Get or Post left in it, so the steps inside a test must stay in order. The
 * header test checks that the category choice changes which filter controls appear and which
 * search page answers. The pager test walks every navigation button. The file manager test
 * creates, uploads, downloads, renames and deletes entries, then removes the directory it made.
 */
using System.Text.RegularExpressions;

namespace QUATENEX.Tests;

public class ControlTests
{
    const string WebFtpPage = "/012_Output/src/Output/Webftp/Default.aspx";

    /// <summary>
    /// Finds the grid row whose name button shows exactly `name` and returns its control prefix,
    /// such as WebFtp1$dg$ctl05, so callers can append $btnName, $ctl00 or $ctl01. The name is
    /// escaped, so ".." matches literally. With no match the assertion fails and prints the whole
    /// page.
    /// </summary>
    static string Row(Browser b, string name)
    {
        var m = Regex.Match(b.Html, @"WebFtp1\$dg\$(ctl\d+)\$btnName[^>]*>" + Regex.Escape(name) + "<");
        Assert.True(m.Success, name + " not listed\n" + b.Html);
        return "WebFtp1$dg$" + m.Groups[1].Value;
    }

    [Fact]
    public async Task J27_HeaderAndDirectoryControls()
    {
        var b = new Browser();
        await b.Get("/005_Zhuanti/src/SeltaroFileShare/Default.aspx");
        Assert.Contains("/003_manager/src/manager/File/xml.xml", b.Html);
        Assert.Matches(@"list\.aspx\?id=3'>实验<", b.Html);
        Assert.Contains("UC_header1$ddlMulu", b.Html);
        // Changing the category posts back with the list itself as the target; the assertions show
        // the directory list replaced by a type list.
        await b.Post(new() { ["UC_header1$ddlclass"] = "2" }, "UC_header1$ddlclass");
        Assert.DoesNotContain("UC_header1$ddlMulu", b.Html);
        Assert.Contains("UC_header1$ddlType", b.Html);
        await b.Post(new() { ["UC_header1$keyword"] = "文档13", ["UC_header1$btnSearch"] = "搜索" });
        Assert.EndsWith("/searchfl.aspx", b.Url.AbsolutePath);
        Assert.Contains("13</span>", b.Html);
        await b.Get("/005_Zhuanti/src/SeltaroFileShare/Default.aspx");
        await b.Post(new() { ["UC_header1$ddlclass"] = "2" }, "UC_header1$ddlclass");
        // This uses the same keyword as before but adds ddlType 5, so the match found earlier must
        // now drop out.
        await b.Post(new() { ["UC_header1$keyword"] = "文档13", ["UC_header1$ddlType"] = "5", ["UC_header1$btnSearch"] = "搜索" });
        Assert.DoesNotContain("13</span>", b.Html);
        await b.Get("/005_Zhuanti/src/SeltaroFileShare/Default.aspx");
        await b.Post(new() { ["UC_header1$keyword"] = "专题", ["UC_header1$ddlMulu"] = "4", ["UC_header1$btnSearch"] = "搜索" });
        Assert.Contains("ztid=27'", b.Html);
        Assert.DoesNotContain("ztid=26'", b.Html);

        await b.Get("/005_Zhuanti/src/SeltaroFileShare/Default.aspx");
        // Category 3 sends the search to searchzt.aspx and keeps only the matching topic.
        await b.Post(new() { ["UC_header1$ddlclass"] = "3" }, "UC_header1$ddlclass");
        await b.Post(new() { ["UC_header1$keyword"] = "bob", ["UC_header1$btnSearch"] = "搜索" });
        Assert.EndsWith("/searchzt.aspx", b.Url.AbsolutePath);
        Assert.Contains("课件专题", b.Html);
        Assert.DoesNotContain("资料专题", b.Html);
    }

    /// <summary>
    /// Returns the text of the GridPage1_ span with that id, or an empty string when there is none,
    /// because a failed match yields an empty group.
    /// </summary>
    static string Label(Browser b, string id) => Regex.Match(b.Html, "id=\"GridPage1_" + id + "\">([^<]*)<").Groups[1].Value;

    [Fact]
    public async Task J28_GridPage()
    {
        var b = new Browser();
        await b.Get("/004_dir/src/dir/GridPageTest.aspx");
        Assert.Contains(">资料专题5<", b.Html);
        Assert.DoesNotContain(">资料专题6<", b.Html);
        // Navigation posts send no fields, only the link button's name as the target. Page one
        // ends at item 5 and page two starts at 6.
        await b.Post(null, "GridPage1$lBtn_U_Next");
        Assert.Contains(">资料专题6<", b.Html);
        Assert.DoesNotContain(">资料专题5<", b.Html);
        await b.Post(null, "GridPage1$lBtn_U_Last");
        Assert.Equal(Label(b, "Lbl_U_PageTotal"), Label(b, "Lbl_U_Page"));
        await b.Post(null, "GridPage1$lBtn_U_Pro");
        // Going back one page from the last page must land one below the page total.
        Assert.Equal(int.Parse(Label(b, "Lbl_U_PageTotal")) - 1, int.Parse(Label(b, "Lbl_U_Page")));
        await b.Post(new() { ["GridPage1$txtPage"] = "3", ["GridPage1$btnGo"] = "转到" });
        Assert.Contains(">资料专题11<", b.Html);
        await b.Post(null, "GridPage1$lBtn_U_First");
        Assert.Contains(">资料专题1<", b.Html);
        // A page number that is not an integer triggers a script alert instead of a page change.
        await b.Post(new() { ["GridPage1$txtPage"] = "abc", ["GridPage1$btnGo"] = "转到" });
        Assert.Contains("alert('请输入整数！')", b.Html);
    }

    [Fact]
    public async Task J30_PlainPages()
    {
        var b = new Browser();
        await b.Get("/003_manager/src/manager/File/Default.aspx");
        await b.Get("/011_UploadRed/src/LTP_Web/Upload_Red/news.aspx");
        Assert.Contains("新闻", b.Html);
        await b.Get("/011_UploadRed/src/LTP_Web/Upload_Red/Default.aspx");
        Assert.Contains("欢迎使用 QUATENEX 文件共享", b.Html);
    }

    [Fact]
    public async Task J29_WebFtp()
    {
        var b = new Browser();
        await b.Get(WebFtpPage);
        Assert.Contains("sample.txt", b.Html);
        // A name that climbs out with ../ is refused, and a check on disk confirms no directory
        // appeared.
        await b.Post(new() { ["WebFtp1$ctl08"] = "../j29out", ["WebFtp1$ctl09"] = "新建" });
        Assert.Contains("不允许的名称", b.Html);
        Assert.False(Directory.Exists(Browser.Disk("012_Output/src/Output/Webftp/j29out")));
        await b.Post(new() { ["WebFtp1$ctl08"] = "j29dir", ["WebFtp1$ctl09"] = "新建" });
        await b.Post(null, Row(b, "j29dir") + "$btnName");
        Assert.Matches("webftp_title[^>]*>[^<]*j29dir/", b.Html);

        var tmp = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(tmp, "note.txt"), "j29 content");
        File.WriteAllText(Path.Combine(tmp, "bad.exe"), "MZ");
        File.WriteAllText(Path.Combine(tmp, "page.aspx"), "j29 page");
        foreach (var bad in new[] { "bad.exe", "page.aspx" })
        {
            // Each forbidden file is posted on its own, and both extensions must be refused.
            await b.Post(new() { ["WebFtp1$ctl06"] = "上传" }, files: new() { ["WebFtp1$ctl05"] = Path.Combine(tmp, bad) });
            Assert.Contains("不允许", b.Html);
        }
        // The refused uploads must leave no page* file in the target directory.
        Assert.Empty(Directory.GetFiles(Browser.Disk("012_Output/src/Output/Webftp/files/j29dir"), "page*"));
        await b.Post(new() { ["WebFtp1$ctl06"] = "上传" }, files: new() { ["WebFtp1$ctl05"] = Path.Combine(tmp, "note.txt") });
        // The upload is stored under a new name, note_ followed by digits, so the test reads the
        // listed name back from the page.
        var note = Regex.Match(b.Html, @">(note_\d+\.txt)<").Groups[1].Value;
        var page = b.Html;
        // Clicking the file name returns the file body, which replaces b.Html. The listing is
        // restored afterwards so that Row can find the row again.
        Assert.Equal("j29 content", await b.Post(null, Row(b, note) + "$btnName"));
        b.Html = page;

        var row = Row(b, note);
        // A first post on $ctl00 with no field comes before the attempts that send $txtName with
        // the same target.
        await b.Post(null, row + "$ctl00");
        foreach (var (bad, refused) in new[] { ("../renamed.txt", "不允许的名称"), ("renamed.exe", "不允许该类型的文件") })
        {
            await b.Post(new() { [row + "$txtName"] = bad }, row + "$ctl00");
            Assert.Contains(refused, b.Html);
        }
        // Neither refused rename may leave renamed.txt behind on disk.
        Assert.False(File.Exists(Browser.Disk("012_Output/src/Output/Webftp/files/renamed.txt")));
        await b.Post(new() { [row + "$txtName"] = "renamed.txt" }, row + "$ctl00");
        Assert.DoesNotContain(note, b.Html);
        await b.Post(null, Row(b, "renamed.txt") + "$ctl01");
        Assert.DoesNotContain("renamed.txt", b.Html);

        // Moving up through ".." brings j29dir back into the list, so its $ctl01 button can be
        // posted; that post must remove the directory from disk.
        await b.Post(null, Row(b, "..") + "$btnName");
        await b.Post(null, Row(b, "j29dir") + "$ctl01");
        Assert.False(Directory.Exists(Browser.Disk("012_Output/src/Output/Webftp/files/j29dir")));
    }
}
