/*
 * Checks the public search, listing, topic and file pages of two sites against fixed seed data.
 * Most checks pull the numeric ztid or fid values out of links and compare their order or their
 * set. Search opens a home page and submits the given fields, Login signs in through the topic
 * site, and paging is driven by posting AspNetPager1 with a page number. Where order is not under
 * test, results pass through Order() so only the set counts; elsewhere Down builds the expected
 * descending run. J07 adds a comment, so it reads the current count from the page instead of
 * assuming it.
 */
using System.Text.RegularExpressions;

namespace QUATENEX.Tests;

public class FrontTests
{
    const string Home5 = "/005_Zhuanti/src/SeltaroFileShare/Default.aspx", Home6 = "/006_QUATENEX/src/QUATENEX/Default.aspx", Zt = "/005_Zhuanti/src/Zhuanti/";

    /// <summary>
    /// Collects, in page order, every number that follows key= and ends at a quote; for "ztid=27'"
    /// it yields 27.
    /// </summary>
    static List<int> Ids(string html, string key) => Regex.Matches(html, key + @"=(\d+)['""]").Select(m => int.Parse(m.Groups[1].Value)).ToList();
    /// <summary>
    /// Builds the inclusive run from `from` down to `to`. For example, Down(19, 10) takes Range(10,
    /// 10) and reverses it, giving 19, 18, down to 10.
    /// </summary>
    static int[] Down(int from, int to) => Enumerable.Range(to, from - to + 1).Reverse().ToArray();
    /// <summary>
    /// Allows other attributes after the id and returns an empty string when nothing matches.
    /// </summary>
    static string Label(Browser b, string id) => Regex.Match(b.Html, "id=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value;

    /// <summary>
    /// Adds the search button to the caller's own dictionary before posting, so a reused dictionary
    /// keeps that entry.
    /// </summary>
    static async Task<Browser> Search(string home, Dictionary<string, string> set)
    {
        var b = new Browser();
        await b.Get(home);
        set["btnSearch"] = "搜索";
        await b.Post(set);
        return b;
    }

    /// <summary>
    /// Returns the Browser as it stands after the login post: on the user's page when login
    /// succeeds, still on the login page when it fails.
    /// </summary>
    static async Task<Browser> Login(string name, string pass)
    {
        var b = new Browser();
        await b.Get(Zt + "login.aspx");
        await b.Post(new() { ["txtName"] = name, ["txtPass"] = pass, ["btnLogin"] = "登录" });
        return b;
    }

    [Fact]
    public async Task J01_Home()
    {
        var b = new Browser();
        var html = await b.Get(Home5);
        // The page is split at the hot-topics heading. Links before it form the newest list and
        // links after it form the hot list.
        var hot = html.IndexOf("热门专题");
        var newest = Ids(html[..hot], "ztid");
        // The newest list must put 27 before 26 before 25, and it must hold exactly 15 entries.
        Assert.True(newest.IndexOf(27) < newest.IndexOf(26) && newest.IndexOf(26) < newest.IndexOf(25) && newest.IndexOf(27) >= 0, html);
        Assert.Equal(15, newest.Count);
        var hottest = Ids(html[hot..], "ztid");
        Assert.True(hottest.IndexOf(26) >= 0 && hottest.IndexOf(26) < hottest.IndexOf(25) && hottest.IndexOf(25) < hottest.IndexOf(24));
        Assert.Contains("value=\"6\">文档</option>", html);
        Assert.Contains("UC_header1$keyword", html);
        Assert.Contains("list.aspx?id=3'>实验</a>", html);

        b = await Search(Home5, new() { ["lei"] = "rdZT", ["txtKey"] = "资料专题2" });
        Assert.EndsWith("/SeltaroFileShare/searchzt.aspx", b.Url.AbsolutePath);
        Assert.Equal(new[] { 2, 20, 21, 22, 23, 24, 25 }, Ids(b.Html, "ztid").Order());
        b = await Search(Home5, new() { ["lei"] = "rdFL", ["txtKey"] = "文档1" });
        Assert.EndsWith("/SeltaroFileShare/searchfl.aspx", b.Url.AbsolutePath);
        // Order matters here: the ten files 19 down to 10 come first, then file 1.
        Assert.Equal(Down(19, 10).Append(1), Ids(b.Html, "fid"));
    }

    [Fact]
    public async Task J02_Home2()
    {
        var b = new Browser();
        var html = await b.Get(Home6);
        Assert.Contains("value=\"1\">　|--资料<", html);
        Assert.Contains("value=\"3\">　　　|--实验<", html);
        Assert.Contains("zhuanti.aspx?ztid=26'>课件专题</a> 点击100", html);
        b = await Search(Home6, new() { ["lei"] = "rdZT", ["ddlMuLu"] = "2" });
        Assert.Equal("/006_QUATENEX/src/QUATENEX/searchzt.aspx", b.Url.AbsolutePath);
        Assert.Contains(26, Ids(b.Html, "ztid"));
        // Searching directory 2 must return topic 26 and no topic numbered 25 or lower.
        Assert.DoesNotContain(Ids(b.Html, "ztid"), id => id <= 25);
        b = await Search(Home6, new() { ["lei"] = "rdFL", ["ddlMuLu"] = "2" });
        Assert.Equal("/006_QUATENEX/src/QUATENEX/searchfl.aspx", b.Url.AbsolutePath);
        // The file search in directory 2 must return exactly files 26 to 31.
        Assert.Equal(Enumerable.Range(26, 6), Ids(b.Html, "fid").Order());
    }

    [Fact]
    public async Task J03_TopicSearch()
    {
        var b = await Search(Home5, new() { ["lei"] = "rdZT", ["txtKey"] = "料专" });
        Assert.Equal("料专", Label(b, "lblKey"));
        // The matched key is highlighted inside the title by a styled span.
        Assert.Contains("资<span style=\"background-color: #FFFF00;color: #FF0000;\">料专</span>题7</a>", b.Html);
        var ids = Ids(b.Html, "ztid");
        Assert.Equal(20, ids.Count);
        // Page 2 is requested by posting the pager with argument "2". With 20 on page one, the two
        // pages together must hold topics 1 to 25, each once.
        await b.Post(null, "AspNetPager1", "2");
        Assert.Equal(Enumerable.Range(1, 25), ids.Concat(Ids(b.Html, "ztid")).Order());
        // The start and end times are given in two different formats, and together they must
        // narrow the result to topics 3, 4 and 5.
        b = await Search(Home5, new() { ["lei"] = "rdZT", ["txtKey"] = "料专", ["txtStartTime"] = "2025/1/3", ["txtEndTime"] = "01/05/2025" });
        Assert.Equal(new[] { 3, 4, 5 }, Ids(b.Html, "ztid").Order());
    }

    [Fact]
    public async Task J04_FileSearch()
    {
        // Applies every file filter at once, including the size filter with the smaller-than
        // option.
        var b = await Search(Home6, new()
        {
            ["lei"] = "rdFL", ["txtKey"] = "文档", ["ddlMuLu"] = "3", ["txtUploadMan"] = "alice", ["txtStartTime"] = "2025-01-01",
            ["txtEndTime"] = "2025-01-31", ["ddlType"] = "6", ["bj"] = "rdXiaoYu", ["txtDaXiao"] = "3"
        });
        // Results come 20 per page: 25 down to 6 on page one, then 5 down to 1.
        Assert.Equal(Down(25, 6), Ids(b.Html, "fid"));
        Assert.Contains("<span style=\"background-color: #FFFF00;color: #FF0000;\">文档</span>25</a>", b.Html);
        await b.Post(null, "AspNetPager1", "2");
        Assert.Equal(Down(5, 1), Ids(b.Html, "fid"));
    }

    [Fact]
    public async Task J05_FileLists()
    {
        // Pairs each list page with the single file it should show, or with 0 for pages that must
        // fill a whole page of 20.
        var pages = new (string Page, int Fid)[] { ("/005_Zhuanti/src/SeltaroFileShare/all.aspx", 28), ("/006_QUATENEX/src/QUATENEX/all.aspx", 0),
            ("/006_QUATENEX/src/QUATENEX/wendang.aspx", 0), (Zt + "Wendang.aspx", 30), (Zt + "answer.aspx", 29), (Zt + "vadio.aspx", 27), (Zt + "music/mp3.aspx", 26) };
        foreach (var (page, fid) in pages)
        {
            var b = new Browser();
            await b.Get(page);
            for (int sort = 1; sort <= 4; sort++)
            {
                // Each sort option is posted by its value with target rbtnPaixu$index, where index
                // counts from 0, so sort 1 targets rbtnPaixu$0.
                await b.Post(new() { ["rbtnPaixu"] = sort.ToString() }, "rbtnPaixu$" + (sort - 1));
                if (fid > 0) Assert.Equal(new[] { fid }, Ids(b.Html, "fid"));
                else Assert.Equal(20, Ids(b.Html, "fid").Count);
            }
            if (fid > 0) continue;
            await b.Post(null, "AspNetPager1", "2");
            // Page 2 must include file 31 on all.aspx and file 1 on wendang.aspx.
            Assert.Contains(page.EndsWith("all.aspx") ? 31 : 1, Ids(b.Html, "fid"));
        }
    }

    [Fact]
    public async Task ProcDataPaging_SecondPageAndSortOrder()
    {
        var b = new Browser();
        await b.Get("/006_QUATENEX/src/QUATENEX/wendang.aspx");
        // The default order puts 31 first, then 25 down to 7, making 20 entries; page 2 holds 6
        // down to 1.
        Assert.Equal(Down(25, 7).Prepend(31), Ids(b.Html, "fid"));
        await b.Post(null, "AspNetPager1", "2");
        Assert.Equal(Down(6, 1), Ids(b.Html, "fid"));
        // Choosing sort 4 on page 2 moves 31 to the end. Going back, page 1 shows 25 down to 6, so
        // the sort survives paging.
        await b.Post(new() { ["rbtnPaixu"] = "4" }, "rbtnPaixu$3");
        Assert.Equal(Down(5, 1).Append(31), Ids(b.Html, "fid"));
        await b.Post(null, "AspNetPager1", "1");
        Assert.Equal(Down(25, 6), Ids(b.Html, "fid"));
    }

    [Fact]
    public async Task J06_Directory()
    {
        var b = new Browser();
        await b.Get(Zt + "list.aspx?id=1");
        Assert.Equal("资料", Label(b, "hlink"));
        Assert.Equal("26", Label(b, "lblFileNum"));
        // Directory 1 reports 26 and lists 26, then 25 down to 17; page 3 ends the run with 6 down
        // to 1.
        Assert.Equal(Down(25, 17).Prepend(26), Ids(b.Html, "ztid"));
        await b.Post(null, "AspNetPager1", "3");
        Assert.Equal(Down(6, 1), Ids(b.Html, "ztid"));
    }

    [Fact]
    public async Task List_CountsSubDirectories()
    {
        var b = new Browser();
        await b.Get(Zt + "list.aspx?id=2");
        Assert.Equal("26", Label(b, "lblFileNum"));
        Assert.Contains(26, Ids(b.Html, "ztid"));
        await b.Get(Zt + "list.aspx?id=3");
        Assert.Equal("25", Label(b, "lblFileNum"));
        // Directory 3 reports 25 and lists 25 down to 16.
        Assert.Equal(Down(25, 16), Ids(b.Html, "ztid"));
        await b.Get(Zt + "list.aspx?id=4");
        // Directory 4 holds topic 27 and nothing at or below 26.
        Assert.Contains(27, Ids(b.Html, "ztid"));
        Assert.DoesNotContain(Ids(b.Html, "ztid"), id => id <= 26);
    }

    [Fact]
    public async Task J07_TopicPage()
    {
        var b = new Browser();
        await b.Get(Zt + "zhuanti.aspx?ztid=27");
        Assert.Equal("佚名", Label(b, "lblAddManName"));
        var html = await b.Get(Zt + "zhuanti.aspx?ztid=26");
        Assert.Equal("课件专题", Label(b, "lblztTitle"));
        Assert.Equal("bob", Label(b, "lblAddManName"));
        Assert.Equal("6", Label(b, "lblFileNum"));
        Assert.Equal("100", Label(b, "lblHitNum"));
        Assert.Equal("课件的内容", Label(b, "lblcontent"));
        // File ids are read only between the file-list heading and the thumbnail heading, so other
        // fid links on the page are not counted.
        var files = html[html.IndexOf("文件列表")..html.IndexOf("缩略图")];
        Assert.Equal(Enumerable.Range(26, 6), Ids(files, "fid"));
        Assert.Contains("<a href=\"File.aspx?fid=26\">[mp3] 歌曲</a>", html);
        Assert.Contains("<a href=\"tag.aspx?tagname=%e8%af%be%e4%bb%b6\">课件</a>", html);
        // The related-topics section must link topic 1.
        Assert.Contains(1, Ids(html[html.IndexOf("相关专题")..], "ztid"));
        Assert.Contains("很好的课件", html);

        var count = int.Parse(Label(b, "lblPingLunNum"));
        // A random suffix keeps the comment text unique across runs.
        var text = "评论" + Guid.NewGuid().ToString("N")[..8];
        // Posts through the page's Ajax method; a returned value above zero counts as success.
        var r = await b.Ajax("addPL", new { ztid = "26", str = text });
        Assert.True(r.GetProperty("value").GetInt32() > 0, r.ToString());
        await b.Get(Zt + "zhuanti.aspx?ztid=26");
        Assert.Equal((count + 1).ToString(), Label(b, "lblPingLunNum1"));
        // Jumps to the page that holds the new comment. With 10 comments before, the new one is
        // the 11th, and (10 + 10) / 10 = 2, which fits pages of ten.
        await b.Post(null, "anp_pinglun", ((count + 10) / 10).ToString());
        Assert.Contains(text, b.Html);
    }

    [Fact]
    public async Task J08_Tag()
    {
        var b = new Browser();
        // The tag name arrives URL-encoded in the query.
        await b.Get(Zt + "tag.aspx?tagname=%e5%b8%b8%e7%94%a8");
        Assert.Equal("常用", Label(b, "lblTagName"));
        var ids = Ids(b.Html, "ztid");
        Assert.Equal(20, ids.Count);
        await b.Post(null, "AspNetPager1", "2");
        Assert.Equal(Enumerable.Range(1, 22), ids.Concat(Ids(b.Html, "ztid")).Order());
        // An ampersand sent as %26 must reach the label and be HTML-encoded there.
        await b.Get(Zt + "tag.aspx?tagname=R%26D");
        Assert.Equal("R&amp;D", Label(b, "lblTagName"));
    }

    [Fact]
    public async Task J09_MyTopics()
    {
        var b = await Login("alice", "alice1");
        // A successful login lands on myfile.aspx, which lists alice's topics 25 down to 6, then 5
        // down to 1.
        Assert.EndsWith("/Zhuanti/myfile.aspx", b.Url.AbsolutePath);
        Assert.Equal(Down(25, 6), Ids(b.Html, "ztid"));
        await b.Post(null, "AspNetPager1", "2");
        Assert.Equal(Down(5, 1), Ids(b.Html, "ztid"));
    }

    [Fact]
    public async Task MyTopics_OnlyThatUser_WrongLogin()
    {
        var b = await Login("bob", "bob1");
        var ids = Ids(b.Html, "ztid");
        Assert.Contains(26, ids);
        // bob's list must include 26 and exclude topics 1 to 25 and topic 27.
        Assert.DoesNotContain(ids, id => id <= 25 || id == 27);
        // A wrong password stays on the login page and shows an alert.
        b = await Login("bob", "alice1");
        Assert.EndsWith("/Zhuanti/login.aspx", b.Url.AbsolutePath);
        Assert.Contains("alert('用户名或密码错误')", b.Html);
    }

    [Fact]
    public async Task J10_FilePage()
    {
        var b = new Browser();
        await b.Get(Zt + "File.aspx?fid=26");
        Assert.Equal("歌曲", Label(b, "lblFileName"));
        Assert.Equal("3KB", Label(b, "lblFileNum"));
        // Only the start of the timestamp is compared.
        Assert.StartsWith("02/01/2025", Label(b, "lblAddTime"));
        Assert.Contains("<audio controls=\"controls\" src=\"/UploadFiles/song.mp3\">", b.Html);
        Assert.DoesNotContain("<video", b.Html);
        Assert.Contains("id=\"backzt\" href=\"zhuanti.aspx?ztid=26\"", b.Html);
        var icon = Regex.Match(b.Html, "src=\"([^\"]*)\" id=\"imgFileType\"").Groups[1].Value;
        Assert.Equal("images/admin/file/mp3.gif", icon);
        // The icon path is resolved against the page URL and fetched with a fresh Browser to check
        // that it is served.
        await new Browser().Get(new Uri(b.Url, icon).ToString());

        await b.Get(Zt + "File.aspx?fid=27");
        Assert.Contains("<video controls=\"controls\" src=\"/UploadFiles/movie.flv\" poster=\"/UploadFiles/movie.jpg\">", b.Html);
        await b.Get(Zt + "File.aspx?fid=28");
        Assert.Contains("<div id=\"filesidebar\"><img src=\"/UploadFiles/photo.jpg\"", b.Html);
        await b.Get(Zt + "File.aspx?fid=29");
        // File 29 gets no audio player, no video player and no sidebar image.
        Assert.DoesNotMatch("<audio|<video|filesidebar", b.Html);

        await b.Get(Zt + "File.aspx?fid=1");
        // An image button posts its click coordinates as .x and .y fields; the response body is
        // the downloaded file.
        Assert.Equal("content of f1.txt", await b.Post(new() { ["imgDownFile.x"] = "1", ["imgDownFile.y"] = "1" }));
    }

    [Fact]
    public async Task FilePage_MissingOnDisk()
    {
        var b = new Browser();
        // File 31 has a record, but the download alert below shows no file is behind it.
        await b.Get(Zt + "File.aspx?fid=31");
        Assert.Equal("丢失", Label(b, "lblFileName"));
        await b.Post(new() { ["imgDownFile.x"] = "1", ["imgDownFile.y"] = "1" });
        Assert.Contains("alert('抱歉，文件未找到!')", b.Html);
    }

    [Fact]
    public async Task TopicSearch_EveryFilter()
    {
        var set = new Dictionary<string, string> { ["lei"] = "rdZT", ["txtKey"] = "专题", ["ddlMuLu"] = "3", ["txtUploadMan"] = "lic", ["txtStartTime"] = "2025-01-03", ["txtEndTime"] = "2025-01-24" };
        var b = await Search(Home6, set);
        var ids = Ids(b.Html, "ztid");
        await b.Post(null, "AspNetPager1", "2");
        // With every filter set, the two pages together hold topics 3 to 24.
        Assert.Equal(Enumerable.Range(3, 22), ids.Concat(Ids(b.Html, "ztid")).Order());
        // Changing only the directory to 2 leaves no results; `set` still carries btnSearch from
        // the previous call.
        set["ddlMuLu"] = "2";
        Assert.Empty(Ids((await Search(Home6, set)).Html, "ztid"));
        // Uploader bob with only an end time finds topic 26 and nothing numbered lower.
        b = await Search(Home6, new() { ["lei"] = "rdZT", ["txtUploadMan"] = "bob", ["txtEndTime"] = "2025-02-02" });
        Assert.Contains(26, Ids(b.Html, "ztid"));
        Assert.DoesNotContain(Ids(b.Html, "ztid"), id => id <= 25);
    }

    [Fact]
    public async Task FileSearch_SizeBiggerSmaller()
    {
        var set = new Dictionary<string, string> { ["lei"] = "rdFL", ["txtKey"] = "文档", ["ddlType"] = "6", ["bj"] = "rdDaYu", ["txtDaXiao"] = "1" };
        // Bigger than 1 gives 25 down to 11, smaller gives 10 down to 1, and switching to type 5
        // excludes everything.
        Assert.Equal(Down(25, 11), Ids((await Search(Home5, set)).Html, "fid"));
        set["bj"] = "rdXiaoYu";
        Assert.Equal(Down(10, 1), Ids((await Search(Home5, set)).Html, "fid"));
        set["ddlType"] = "5";
        Assert.Empty(Ids((await Search(Home5, set)).Html, "fid"));
    }
}
