<%@ Page Language="C#" AutoEventWireup="true" CodeFile="tag.aspx.cs" Inherits="Tag" %>
<html>
<head runat="server"><title>标签</title></head>
<body>
<form id="form1" runat="server">
<h3>标签：<asp:Label ID="lblTagName" runat="server" /></h3>
<table border="1">
<tr><th>专题</th><th>目录</th><th>上传者</th><th>文件数</th><th>点击</th><th>时间</th></tr>
<asp:Repeater ID="rpList" runat="server"><ItemTemplate>
<tr><td><a href="zhuanti.aspx?ztid=<%# Eval("id") %>"><%# Eval("title") %></a></td><td><a href="list.aspx?id=<%# Eval("muluid") %>"><%# Eval("muluname") %></a></td>
<td><%# Eval("addmanname") %></td><td><%# Eval("filenum") %></td><td><%# Eval("hitnum") %></td><td><%# Eval("addtime") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<%-- 翻页后再绑定：接 PageChanged（此时 CurrentPageIndex 已是新页） --%>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="20" OnPageChanged="AspNetPager1_PageChanging" />
</form>
</body>
</html>
