using System.Text.RegularExpressions;

namespace QUATENEX.Tests;

public class ControlTests
{
    const string WebFtpPage = "/012_Output/src/Output/Webftp/Default.aspx";

    static string Row(Browser b, string name)
    {
        var m = Regex.Match(b.Html, @"WebFtp1\$dg\$(ctl\d+)\$btnName[^>]*>" + Regex.Escape(name) + "<");
        Assert.True(m.Success, name + " not listed\n" + b.Html);
        return "WebFtp1$dg$" + m.Groups[1].Value;
    }

    [Fact]
    public async Task J29_WebFtp()
    {
        var b = new Browser();
        await b.Get(WebFtpPage);
        Assert.Contains("sample.txt", b.Html);
        await b.Post(new() { ["WebFtp1$ctl08"] = "j29dir", ["WebFtp1$ctl09"] = "新建" });
        await b.Post(null, Row(b, "j29dir") + "$btnName");
        Assert.Matches("webftp_title[^>]*>[^<]*j29dir/", b.Html);

        var tmp = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(tmp, "note.txt"), "j29 content");
        File.WriteAllText(Path.Combine(tmp, "bad.exe"), "MZ");
        await b.Post(new() { ["WebFtp1$ctl06"] = "上传" }, files: new() { ["WebFtp1$ctl05"] = Path.Combine(tmp, "bad.exe") });
        Assert.Contains("不允许", b.Html);
        await b.Post(new() { ["WebFtp1$ctl06"] = "上传" }, files: new() { ["WebFtp1$ctl05"] = Path.Combine(tmp, "note.txt") });
        var note = Regex.Match(b.Html, @">(note_\d+\.txt)<").Groups[1].Value;
        var page = b.Html;
        Assert.Equal("j29 content", await b.Post(null, Row(b, note) + "$btnName"));
        b.Html = page;

        var row = Row(b, note);
        await b.Post(null, row + "$ctl00");
        await b.Post(new() { [row + "$txtName"] = "renamed.txt" }, row + "$ctl00");
        Assert.DoesNotContain(note, b.Html);
        await b.Post(null, Row(b, "renamed.txt") + "$ctl01");
        Assert.DoesNotContain("renamed.txt", b.Html);

        await b.Post(null, Row(b, "..") + "$btnName");
        await b.Post(null, Row(b, "j29dir") + "$ctl01");
        Assert.False(Directory.Exists(Browser.Disk("012_Output/src/Output/Webftp/files/j29dir")));
    }
}
