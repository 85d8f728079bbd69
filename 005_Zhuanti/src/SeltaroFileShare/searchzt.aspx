<%@ Page Language="C#" AutoEventWireup="true" CodeFile="searchzt.aspx.cs" Inherits="searchzt" %>
<html>
<head><title>专题搜索</title></head>
<body>
<form id="form1" runat="server">
<a href="Default.aspx">首页</a>
搜索“<asp:Label ID="lblKey" runat="server" />”的专题：
<table>
<tr><th>标题</th><th>上传者</th><th>点击</th><th>时间</th></tr>
<asp:Repeater ID="rpRel" runat="server">
    <ItemTemplate><tr>
        <td><a href='/005_Zhuanti/src/Zhuanti/zhuanti.aspx?ztid=<%# Eval("id") %>'><%# changeColor(Eval("title").ToString()) %></a></td>
        <td><%# Eval("addmanname") %></td>
        <td><%# Eval("hitnum") %></td>
        <td><%# Eval("addtime") %></td>
    </tr></ItemTemplate>
</asp:Repeater>
</table>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="20" OnPageChanged="AspNetPager1_PageChanged" />
</form>
</body>
</html>
