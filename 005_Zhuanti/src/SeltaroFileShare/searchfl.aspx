<%@ Page Language="C#" AutoEventWireup="true" CodeFile="searchfl.aspx.cs" Inherits="searchfl" %>
<html>
<head><title>文件搜索</title></head>
<body>
<form id="form1" runat="server">
<a href="Default.aspx">首页</a>
<asp:DataList ID="dlRel" runat="server">
    <HeaderTemplate>文件名 | 专题 | 目录 | 大小 | 上传者 | 时间</HeaderTemplate>
    <ItemTemplate>
        <a href='/005_Zhuanti/src/Zhuanti/File.aspx?fid=<%# Eval("id") %>'><%# changeColor(Eval("filename").ToString()) %></a> |
        <a href='/005_Zhuanti/src/Zhuanti/zhuanti.aspx?ztid=<%# Eval("zhuanti_id") %>'><%# Eval("zttile") %></a> |
        <%# Eval("muluname") %> | <%# Eval("daxiao_wenzi") %> | <%# Eval("uname") %> | <%# Eval("addtime") %>
    </ItemTemplate>
</asp:DataList>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="20" OnPageChanged="AspNetPager1_PageChanged" />
</form>
</body>
</html>
