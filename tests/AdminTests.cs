/*
 * Runs end-to-end xUnit checks of the manager pages through Browser. They cover topic, file,
 * directory, category and user administration, search filters, the AjaxPro calls and the
 * upload-path setting. Each test opens a page with a fresh Browser, posts forms or postback links
 * found in the returned HTML, and asserts on the markup that comes back or on files on disk.
 * Helpers find postback links by nearby text, page through AspNetPager until text appears, and
 * read the directory tree XML. The tests depend on fixed seeded rows and files, and several delete
 * or rename them, so a rerun needs freshly seeded data.
 */
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace QUATENEX.Tests;

public class AdminTests
{
    /// <summary>
    /// Path prefixes of the three site sections these tests open.
    /// </summary>
    const string M = "/003_manager/src/manager/", U2 = "/008_user2/src/upload/_________/user2/", UI = "/007_UserInfo/src/Manager/UserInfo/";

    // The skip-th postback link (target, argument) after the text.
    static (string, string) Next(string html, string text, int skip = 0)
    {
        // Only links after the first occurrence of text are considered. The pattern expects the
        // quotes that WebForms renders as &#39; and throws if fewer than skip+1 links follow. On a
        // file row, skip 0 is the edit link and skip 1 the delete link, as J16 shows.
        var i = html.IndexOf(text);
        Assert.True(i >= 0, text + " not shown\n" + html);
        var m = Regex.Matches(html[i..], @"__doPostBack\(&#39;([^&]*)&#39;,&#39;([^&]*)&#39;\)")[skip];
        return (m.Groups[1].Value, m.Groups[2].Value);
    }

    static Task<string> Go(Browser b, string text, int skip = 0)
    {
        // Posts the form back unchanged except for the postback target and argument.
        var (t, a) = Next(b.Html, text, skip);
        return b.Post(null, t, a);
    }

    /// <summary>
    /// Returns the name of the CheckBox1 in the row whose link text is title. The title is placed
    /// in the pattern unescaped, and an empty string is returned when no row matches.
    /// </summary>
    static string Tick(string html, string title) => Regex.Match(html, @"name=""([^""]+CheckBox1)"" /></td><td><a [^>]*>" + title + "<").Groups[1].Value;

    // Renames the DataList item shown by marker: edit, fill txtNewName, save.
    static async Task Rename(Browser b, string marker, string name)
    {
        // The first link after the marker opens edit mode, which renders a txtNewName box. The
        // first postback link after that box saves the new name.
        await Go(b, marker);
        var box = Regex.Match(b.Html, @"name=""([^""]+txtNewName)""").Groups[1].Value;
        var (t, _) = Next(b.Html, box);
        await b.Post(new() { [box] = name }, t);
    }

    static async Task Seek(Browser b, string text, string pager = "AspNetPager1")
    {
        // Tries pages 2 to 5 of the given pager and stops as soon as text appears. The page
        // already loaded counts as page 1.
        for (var p = 2; !b.Html.Contains(text) && p < 6; p++) await b.Post(null, pager, p.ToString());
        Assert.Contains(text, b.Html);
    }

    static async Task<XDocument> TreeXml()
    {
        // Registering code pages makes gb2312 available on .NET Core. The tree file is fetched as
        // raw bytes and decoded as gb2312.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var bytes = await new HttpClient().GetByteArrayAsync(Browser.Root + M + "File/xml.xml");
        return XDocument.Parse(Encoding.GetEncoding("gb2312").GetString(bytes));
    }

    /// <summary>
    /// Single throws if no item, or more than one, carries that text.
    /// </summary>
    static XElement Item(XDocument x, string text) => x.Descendants("item").Single(e => (string)e.Attribute("text") == text);

    // The deleted topic's file rows and comments went with it.
    static async Task Gone(Browser b, int ztid)
    {
        // The seeded topics hold rows marked 待删文件 and 待删评论, and neither may still show on the
        // deleted topic's view page.
        await b.Get(M + "File/Zhuanti_View.aspx?ztid=" + ztid);
        Assert.DoesNotContain("待删文件", b.Html);
        Assert.DoesNotContain("待删评论", b.Html);
    }

    /// <summary>
    /// A fresh GET resets the fields to their defaults. btnSearch is added because Fields leaves
    /// buttons out. The dictionary is changed in place, so callers pass copies such as new(topics).
    /// </summary>
    static async Task<string> Search(Browser b, Dictionary<string, string> set)
    {
        await b.Get(M + "File/File_Search.aspx");
        set["btnSearch"] = "搜索";
        return await b.Post(set);
    }

    [Fact]
    public async Task J14_TopicsAdmin()
    {
        var b = new Browser();
        await b.Get(M + "File/Article_Manage.aspx");
        Assert.Contains(">资料专题1<", b.Html);
        // Page 3 of the topic list no longer shows the first topic.
        await b.Post(null, "AspNetPager1", "3");
        Assert.DoesNotContain(">资料专题1<", b.Html);
        // The first postback link after a topic title in this list deletes the topic.
        await Go(b, ">待删专题1<");
        Assert.DoesNotContain(">待删专题1<", b.Html);
        Assert.Contains(">资料专题21<", b.Html);
        // Ticks one row and submits the bulk delete.
        await b.Post(new() { [Tick(b.Html, "待删专题2")] = "on", ["Button2"] = "删除所选" });
        Assert.DoesNotContain(">待删专题2<", b.Html);
        // Deleting a topic also removes its uploaded files from disk.
        Assert.False(File.Exists(Browser.Disk("UploadFiles/d1.rar")) || File.Exists(Browser.Disk("UploadFiles/d2.rar")));
        await Gone(b, 29);
        await Gone(b, 28);
        // The view page of deleted topic 28 renders an empty file-count label.
        Assert.Contains("lblFileNum\"></span>", b.Html);
        await b.Get(M + "File/Article_Manage.aspx");
        await b.Post(null, "Button1");
        Assert.EndsWith("/File/File_Search.aspx", b.Url.AbsolutePath);
    }

    [Fact]
    public async Task J15_DirectoryTopics()
    {
        var b = new Browser();
        // The directory name contains &, so it is URL-encoded here and must come back HTML-encoded
        // in the label.
        await b.Get("/003_manager/src/user2/Article_Manage.aspx?muluid=4&mlname=" + WebUtility.UrlEncode("音乐&视频"));
        Assert.Contains("lblMuLu\">音乐&amp;视频<", b.Html);
        Assert.Contains(">无名专题<", b.Html);
        // Only the topics of directory 4 are listed.
        Assert.DoesNotContain("资料专题", b.Html);
        await Go(b, ">待删专题3<");
        Assert.DoesNotContain(">待删专题3<", b.Html);
        await b.Post(new() { [Tick(b.Html, "待删专题4")] = "on", ["Button2"] = "删除所选" });
        Assert.DoesNotContain(">待删专题4<", b.Html);
        Assert.Contains(">无名专题<", b.Html);
        Assert.False(File.Exists(Browser.Disk("UploadFiles/d3.rar")) || File.Exists(Browser.Disk("UploadFiles/d4.rar")));
        await b.Post(null, "Button1");
        // In this section, Button1 leads to the section's own search page.
        Assert.Equal("/003_manager/src/user2/File_Search.aspx", b.Url.AbsolutePath);
        Assert.Contains("btnSearch", b.Html);
        await Gone(b, 31);
    }

    [Fact]
    public async Task J16_FilesAdmin()
    {
        var b = new Browser();
        await b.Get(U2 + "Article_Manage.aspx");
        // Rows in this list read "name | topic |", so the marker matches a single file.
        await Seek(b, "待改5 |");
        await Rename(b, "待改5 |", "J16改名");
        Assert.Contains("J16改名 | 无名专题", b.Html);
        await Seek(b, "待改6 |");
        // The second link on the row deletes, which removes x6.rar as well.
        await Go(b, "待改6 |", 1);
        Assert.DoesNotContain("待改6 |", b.Html);
        Assert.False(File.Exists(Browser.Disk("UploadFiles/x6.rar")));
    }

    /// <summary>
    /// Each list row reads "name | x | y | size | time" and becomes five strings, with group 0 (the
    /// whole match) skipped. r[0] is the name, r[3] the byte count and r[4] the time.
    /// </summary>
    static List<string[]> Rows(string html) =>
        Regex.Matches(html, @"<td>([^<|]+?) \| ([^|<]*?) \| ([^|<]*?) \| (\d+) \| ([^<]+?)\s*<a").Select(m => m.Groups.Values.Skip(1).Select(g => g.Value).ToArray()).ToList();

    [Fact]
    public async Task FilesAdmin_SortOrderAndPage2()
    {
        var b = new Browser();
        await b.Get(U2 + "Article_Manage.aspx");
        // The default order is newest first, with 20 rows per page.
        var time = Rows(b.Html).Select(r => DateTime.Parse(r[4], CultureInfo.InvariantCulture)).ToList();
        Assert.Equal(20, time.Count);
        Assert.Equal(time.OrderByDescending(t => t), time);
        // The sort radio list posts back as target rbtnPaixu$index. For n=1 the target is
        // rbtnPaixu$0 and column r[2] must come out ordinally sorted; n=2 sorts r[1].
        foreach (var (n, col) in new[] { (1, 2), (2, 1) })
        {
            await b.Post(new() { ["rbtnPaixu"] = n.ToString() }, "rbtnPaixu$" + (n - 1));
            var names = Rows(b.Html).Select(r => r[col]).ToList();
            Assert.Equal(20, names.Count);
            Assert.Equal(names.Order(StringComparer.Ordinal), names);
        }
        // Value 4 sorts by size, largest first. Page 2 must keep that choice checked and continue
        // the order, so the 40 names across both pages are distinct and the sizes keep falling.
        await b.Post(new() { ["rbtnPaixu"] = "4" }, "rbtnPaixu$3");
        var page1 = Rows(b.Html);
        await b.Post(null, "AspNetPager1", "2");
        Assert.Contains("value=\"4\" checked", b.Html);
        var both = page1.Concat(Rows(b.Html)).ToList();
        Assert.Equal(40, both.Select(r => r[0]).Distinct().Count());
        var sizes = both.Select(r => long.Parse(r[3])).ToList();
        Assert.Equal(sizes.OrderByDescending(s => s), sizes);
    }

    [Fact]
    public async Task J17_AdminSearch()
    {
        var b = new Browser();
        await Search(b, new() { ["txtKey"] = "待删专题5" });
        Assert.Contains(">待删专题5<", b.Html);
        Assert.DoesNotContain(">待删专题6<", b.Html);
        await Go(b, ">待删专题5<");
        Assert.DoesNotContain(">待删专题5<", b.Html);
        await Search(b, new() { ["txtKey"] = "待删专题6" });
        await b.Post(new() { [Tick(b.Html, "待删专题6")] = "on", ["btnSelectDel"] = "删除所选" });
        Assert.DoesNotContain(">待删专题6<", b.Html);
        Assert.False(File.Exists(Browser.Disk("UploadFiles/d5.rar")) || File.Exists(Browser.Disk("UploadFiles/d6.rar")));
        await Gone(b, 33);

        // stype ipFile switches the search to files, and their results page with AspNetPager2.
        await Search(b, new() { ["stype"] = "ipFile", ["txtKey"] = "改" });
        await Seek(b, ">待改7<", "AspNetPager2");
        // Matches takes a regex, so the dot in 0.98KB matches any character.
        Assert.Matches(">待改7</a> 0.98KB", b.Html);
        await Rename(b, ">待改7<", "J17改名");
        Assert.Contains(">J17改名<", b.Html);
        await Seek(b, ">待改8<", "AspNetPager2");
        await Go(b, ">待改8<", 1);
        Assert.DoesNotContain(">待改8<", b.Html);
        await Search(b, new() { ["stype"] = "ipFile", ["txtKey"] = "J17改名" });
        Assert.Contains(">J17改名<", b.Html);
        await Search(b, new() { ["stype"] = "ipFile" });
        await b.Post(null, "AspNetPager2", "2");
        // Searching again from page 2 with a new key shows sizes in both KB and MB units.
        await b.Post(new() { ["txtKey"] = "待改1", ["btnSearch"] = "搜索" });
        Assert.Contains(">待改11</a> 4.00KB", b.Html);
        Assert.Contains(">待改12</a> 1.19MB", b.Html);
    }

    /// <summary>
    /// Collects, in page order, the link texts made of name followed by digits.
    /// </summary>
    static IEnumerable<string> Found(Browser b, string name) => Regex.Matches(b.Html, ">(" + name + @"\d+)<").Select(m => m.Groups[1].Value);

    [Fact]
    public async Task FileSearch_EveryFilter()
    {
        var b = new Browser();
        // With all five topic filters together, only topics 12 to 14 remain. Changing any single
        // filter in the loop below drops every 资料专题1x.
        var topics = new Dictionary<string, string> { ["txtKey"] = "专题1", ["ddlMuLu"] = "3", ["txtUploadMan"] = "ali", ["txtStartTime"] = "2025-01-11 12:00", ["txtEndTime"] = "2025-01-14 12:00" };
        await Search(b, new(topics));
        Assert.Equal(new[] { "资料专题12", "资料专题13", "资料专题14" }, Found(b, "资料专题"));
        foreach (var (k, v) in new[] { ("ddlMuLu", "2"), ("txtUploadMan", "bob"), ("txtKey", "专题2") })
        {
            await Search(b, new(topics) { [k] = v });
            Assert.DoesNotContain("资料专题1", b.Html);
        }
        // A start bound alone leaves only topic 25, and an end bound alone leaves only topic 1, so
        // each bound applies without the other.
        await Search(b, new() { ["txtStartTime"] = "2025-01-24 12:00", ["txtKey"] = "资料" });
        Assert.Equal(new[] { "资料专题25" }, Found(b, "资料专题"));
        await Search(b, new() { ["txtEndTime"] = "2025-01-01 12:00", ["txtKey"] = "资料" });
        Assert.Equal(new[] { "资料专题1" }, Found(b, "资料专题"));

        // File searches add a type (ddlType), a size comparison (rbtnBiJiao) and a size value
        // (txtDaXiao) to the shared filters.
        var files = new Dictionary<string, string> { ["stype"] = "ipFile", ["txtKey"] = "文档1", ["ddlMuLu"] = "3", ["txtUploadMan"] = "ali", ["txtStartTime"] = "2025-01-09 12:00",
            ["txtEndTime"] = "2025-01-14 12:00", ["ddlType"] = "6", ["rbtnBiJiao"] = "1", ["txtDaXiao"] = "1" };
        await Search(b, new(files));
        Assert.Equal(new[] { "文档11", "文档12", "文档13", "文档14" }, Found(b, "文档"));
        // The row shows the uploader's full name, which is longer than the filter text, so the
        // uploader filter matches part of the name.
        Assert.Matches(@">文档12</a> \S+ alice", b.Html);
        // Switching rbtnBiJiao from 1 to 2 leaves only 文档10, so the two values compare sizes with
        // txtDaXiao in opposite directions.
        await Search(b, new(files) { ["rbtnBiJiao"] = "2" });
        Assert.Equal(new[] { "文档10" }, Found(b, "文档"));
        foreach (var (k, v) in new[] { ("txtDaXiao", "2"), ("ddlType", "5"), ("ddlMuLu", "4"), ("txtUploadMan", "bob"), ("txtKey", "文档2") })
        {
            await Search(b, new(files) { [k] = v });
            Assert.DoesNotContain(">文档1", b.Html);
        }
    }

    [Fact]
    public async Task J18_TopicEdit()
    {
        var b = new Browser();
        var page = M + "File/Zhuanti_View.aspx?ztid=27";
        await b.Get(page);
        Assert.Contains("lblZTName\">无名专题<", b.Html);
        Assert.Contains(">没有上传人</textarea>", b.Html);
        // A hit count that is not a number must not block the update: after reloading, the
        // recommend flag is 1, the title is kept and directory 4 is still selected.
        await b.Post(new() { ["txtHit"] = "不是数字", ["txtTuiJian"] = "1", ["btnUpdateIntro"] = "修改" });
        await b.Get(page);
        Assert.Contains("value=\"1\" name=\"txtTuiJian\"", b.Html);
        Assert.Contains("value=\"无名专题\" name=\"txtTitle\"", b.Html);
        Assert.Contains("selected=\"selected\" value=\"4\"", b.Html);

        await Seek(b, ">待改9<");
        await Rename(b, ">待改9<", "J18改名");
        Assert.Contains(">J18改名<", b.Html);
        await Seek(b, ">待改10<");
        await Go(b, ">待改10<", 1);
        Assert.DoesNotContain(">待改10<", b.Html);
        Assert.False(File.Exists(Browser.Disk("UploadFiles/x10.rar")));

        // Adds a comment, then deletes it through the first postback link after its text.
        await b.Post(new() { ["txtPLContent"] = "J18评论", ["btnPLadd"] = "发表评论" });
        Assert.Contains("：J18评论 <a", b.Html);
        await Go(b, "：J18评论");
        Assert.DoesNotContain("：J18评论", b.Html);
        await b.Get(page);
        // The topic view also lists 待改12 with its formatted size on one of its pages.
        await Seek(b, ">待改12</a> 1.19MB");
    }

    [Fact]
    public async Task J19_Directories()
    {
        var b = new Browser();
        await b.Get(M + "MoveTest.aspx");
        await b.Click("实验");
        Assert.Contains("value=\"实验\" name=\"txtTitle\"", b.Html);
        Assert.Contains("selected=\"selected\" value=\"2\"", b.Html);
        await b.Click("资料");
        // Per J21, 实验 (id 3) is a grandchild of 资料 (id 1), so making 实验 the parent of 资料 must be
        // refused with an alert.
        await b.Post(new() { ["ddlDaohang"] = "3" }, "btnUpdate");
        Assert.Contains("alert('不能选择本目录或其子目录作为父目录')", b.Html);
        Assert.Contains(">资料<", b.Html);
        // Adds a shared directory under id 4, which J20 shows is 音乐库.
        await b.Post(new() { ["txtTitle_add"] = "J19目录", ["ddlDaohang_Add"] = "4", ["rbtnIsShare_Add"] = "1" }, "btnAdd");
        await b.Click("J19目录");
        Assert.Contains("value=\"J19目录\" name=\"txtTitle\"", b.Html);
        await b.Post(new() { ["txtTitle"] = "J19改名" }, "btnUpdate");
        Assert.DoesNotContain(">J19目录<", b.Html);
        // btnInitXML rewrites File/xml.xml, where the renamed directory must sit under item id 4.
        await b.Post(new() { ["btnInitXML"] = "初始化 XML" });
        Assert.Equal("4", (string)Item(await TreeXml(), "J19改名").Parent.Attribute("id"));
        await b.Click("J19改名");
        await b.Post(null, "btnDel");
        Assert.DoesNotContain(">J19改名<", b.Html);
        Assert.Contains(">音乐库<", b.Html);
        await b.Post(new() { ["btnInitXML"] = "初始化 XML" });
        Assert.DoesNotContain("J19改名", (await TreeXml()).ToString());
    }

    [Fact]
    public async Task J20_DirectoriesAjax()
    {
        var b = new Browser();
        await b.Get(M + "MoveTest.aspx");
        // The & in the name checks that the navigation HTML escapes it.
        await b.Post(new() { ["txtTitle_add"] = "J20 R&D", ["ddlDaohang_Add"] = "4" }, "btnAdd");
        await b.Get(M + "File/Mulu_Manage_Js.aspx");
        // Ajax calls the methods registered by the page just opened. returnDaoHang returns nested
        // list HTML with getIntro links.
        var nav = (await b.Ajax("returnDaoHang", new { })).GetProperty("value").GetString();
        Assert.Matches(@"getIntro\(1\)'>资料</a><ul><li><a href='#' onclick='getIntro\(2\)'>课件</a>", nav);
        Assert.Contains("getIntro(4)'>音乐库</a>", nav);
        Assert.Contains(">J20 R&amp;D</a>", nav);
        // getIntro returns a DataSet, which the AjaxPro stub turns into Tables, each with Rows
        // keyed by column name.
        var row = (await b.Ajax("getIntro", new { id = "2" })).GetProperty("value").GetProperty("Tables")[0].GetProperty("Rows")[0];
        Assert.Equal("课件", row.GetProperty("name").GetString());
        Assert.Equal(1, row.GetProperty("FID").GetInt32());
        Assert.Equal("1测试测", (await b.Ajax("testInfo", new { id = "1" })).GetProperty("value").GetString());
    }

    [Fact]
    public async Task J21_TreeXml()
    {
        await new Browser().Get(M + "File/XML.aspx");
        var x = await TreeXml();
        // The ids run from 实验 (3) up through 2 and 1 to the root's 0. A top-level directory such
        // as 音乐库 sits directly under the tree element.
        Assert.Equal(new[] { "3", "2", "1", "0" }, Item(x, "实验").AncestorsAndSelf().Select(e => (string)e.Attribute("id")));
        Assert.Equal("tree", Item(x, "音乐库").Parent.Name.LocalName);
    }

    [Fact]
    public async Task J22_FileCategories()
    {
        var b = new Browser();
        await b.Get(U2 + "File_Manage_View.aspx");
        // Lists the ticked type boxes whose labels are in red font, sorted.
        IEnumerable<string> Ticked() => Regex.Matches(b.Html, @"checked=""checked"" value=""\d+"" /><label[^>]*><font color=""red"">(\w+)<").Select(m => m.Groups[1].Value).Order();
        await b.Click("音乐");
        Assert.Contains("value=\"音乐\" name=\"txtTitle\"", b.Html);
        Assert.Equal(new[] { "mid", "mp3", "wav", "wma" }, Ticked());
        await b.Click("空类别");
        Assert.Empty(Ticked());
        (string, string) Box(string list, string type)
        {
            var m = Regex.Match(b.Html, @"name=""(" + list + @"\$\d+)"" value=""(\d+)"" /><label[^>]*>" + type + "<");
            return (m.Groups[1].Value, m.Groups[2].Value);
        }
        var (pdf, pv) = Box("ckbType_Add", "pdf");
        await b.Post(new() { ["txtTitle_add"] = "J22分类", [pdf] = pv }, "btnAdd");
        await b.Click("J22分类");
        Assert.Equal(new[] { "pdf" }, Ticked());
        var (chm, cv) = Box("ckbType", "chm");
        // Fields already carries the ticked pdf box, so after saving both chm and pdf are ticked.
        await b.Post(new() { ["txtTitle"] = "J22改名", [chm] = cv }, "btnUpdate");
        Assert.Contains("value=\"J22改名\" name=\"txtTitle\"", b.Html);
        Assert.Equal(new[] { "chm", "pdf" }, Ticked());
        await b.Post(null, "btnDel");
        Assert.DoesNotContain("J22改名", b.Html);
        Assert.Contains(">电子书<", b.Html);
    }

    /// <summary>
    /// checkUser returns true when the name is taken. args supplies the method's parameters by
    /// name.
    /// </summary>
    static async Task<bool> Taken(Browser b, object args) => (await b.Ajax("checkUser", args)).GetProperty("value").GetBoolean();

    [Fact]
    public async Task J23_Users()
    {
        var b = new Browser();
        await b.Get(UI + "userlist.aspx");
        Assert.Contains("1 | admin |", b.Html);
        Assert.True(await Taken(b, new { name = "user12" }));
        await b.Post(null, "AspNetPager1", "2");
        Assert.DoesNotContain("1 | admin |", b.Html);
        // Deleting user12 from page 2 frees the name while admin stays taken.
        await Go(b, "15 | user12 |");
        Assert.DoesNotContain("| user12 |", b.Html);
        Assert.False(await Taken(b, new { name = "user12" }));
        Assert.True(await Taken(b, new { name = "admin" }));
    }

    [Fact]
    public async Task J24_EditUser()
    {
        var b = new Browser();
        await b.Get(UI + "updateUser.aspx?uid=14&uname=user11");
        Assert.Contains("value=\"user11\" name=\"txtName\"", b.Html);
        Assert.DoesNotContain("value=\"pw\"", b.Html);
        // When oldname equals the name, the user's own current name is not counted as taken.
        Assert.True(await Taken(b, new { name = "admin", oldname = "user11" }));
        Assert.False(await Taken(b, new { name = "user11", oldname = "user11" }));
        Assert.False(await Taken(b, new { name = "j24free", oldname = "user11" }));
        await b.Post(new() { ["txtName"] = "user11b", ["rbtnSex"] = "0", ["rbtnState"] = "0", ["txtBirthday"] = "2000-01-02", ["btnAdd"] = "保存" });
        Assert.EndsWith("/userlist.aspx", b.Url.AbsolutePath);
        await b.Get(UI + "UserMange.aspx?uid=14&uname=user11b");
        Assert.Contains("value=\"user11b\" name=\"txtName\"", b.Html);
        Assert.Matches(@"value=""0"" checked=""checked"" /><label for=""rbtnSex_1""", b.Html);
        // A birthday saved as year-month-day comes back in month/day/year form, and no password
        // value is ever echoed.
        Assert.Contains("value=\"01/02/2000\"", b.Html);
        Assert.DoesNotContain("value=\"pw\"", b.Html);
        // This page takes uname where updateUser.aspx takes oldname.
        Assert.True(await Taken(b, new { name = "admin", uname = "user11b" }));
        Assert.False(await Taken(b, new { name = "user11b", uname = "user11b" }));
        await b.Post(new() { ["txtName"] = "user11c", ["btnAdd"] = "保存" });
        Assert.EndsWith("/userlist.aspx", b.Url.AbsolutePath);
        await b.Post(null, "AspNetPager1", "2");
        Assert.Contains("14 | user11c | 0 | 0 |", b.Html);
        await b.Get("/005_Zhuanti/src/Zhuanti/login.aspx");
        // Login with the original password still works, so neither edit changed it.
        await b.Post(new() { ["txtName"] = "user11c", ["txtPass"] = "pw", ["btnLogin"] = "登录" });
        Assert.EndsWith("/myfile.aspx", b.Url.AbsolutePath);
    }

    [Fact]
    public async Task J25_AddUser()
    {
        var b = new Browser();
        await b.Get("/009_UserInfo/src/A8_EnglishExam_CalveZa_OnlineTest/Manager/UserInfo/UserMange.aspx");
        Assert.True(await Taken(b, new { name = "admin" }));
        Assert.False(await Taken(b, new { name = "j25user" }));
        await b.Post(new() { ["txtName"] = "j25user", ["txtPass"] = "pw25", ["rbtnPower"] = "1", ["btnAdd"] = "添加" });
        Assert.Contains("alert('添加成功')", b.Html);
        Assert.True(await Taken(b, new { name = "j25user" }));
    }

    [Fact]
    public async Task J26_UploadFolder()
    {
        var b = new Browser();
        var page = "/010_Param/src/Agent/App_CodeCollections/Manager/System/Param/FileSrc.aspx";
        await b.Get(page);
        // The label shows either the unset message or the path from an earlier run.
        Assert.Matches("lblOldSrc\">(还未设置文件上传保存路径|~/J26)", b.Html);
        await b.Post(new() { ["txtSrc"] = "~/J26/up/", ["Button1"] = "设置" });
        Assert.Contains("lblOldSrc\">~/J26/up/<", b.Html);
        // An empty path is rejected, and the saved path survives a reload.
        await b.Post(new() { ["txtSrc"] = "", ["Button1"] = "设置" });
        Assert.Contains("lblOldSrc\">~/J26/up/<", b.Html);
        Assert.Contains("请输入路径", b.Html);
        await b.Get(page);
        Assert.Contains("lblOldSrc\">~/J26/up/<", b.Html);
    }
}
