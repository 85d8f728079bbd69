<%@ Application Language="C#" %>
<script runat="server">
    // Mono 按 urlMappings 映射时丢掉查询字符串（如 Zhuanti/File.aspx?fid=、Column1/upload_second.aspx?zt=&tt=）：映射后补回
    void Application_BeginRequest(object sender, EventArgs e)
    {
        int i = Request.RawUrl.IndexOf('?');
        if (i >= 0 && Request.Url.Query == "")
        {
            Context.RewritePath(Request.FilePath + Request.RawUrl.Substring(i));
        }
    }
</script>
