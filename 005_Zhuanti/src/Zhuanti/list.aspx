<%@ Page Language="C#" AutoEventWireup="true" CodeFile="list.aspx.cs" Inherits="List" %>
<html>
<head runat="server"><title>目录</title></head>
<body>
<form id="form1" runat="server">
<h3>目录：<asp:HyperLink ID="hlink" runat="server" /></h3>
共 <asp:Label ID="lblFileNum" runat="server" /> 个专题
<table border="1">
<tr><th>专题</th><th>目录</th><th>上传者</th><th>文件数</th><th>点击</th><th>时间</th></tr>
<asp:Repeater ID="rpList" runat="server"><ItemTemplate>
<tr><td><a href="zhuanti.aspx?ztid=<%# Eval("id") %>"><%# Eval("title") %></a></td><td><a href="list.aspx?id=<%# Eval("muluid") %>"><%# Eval("muluname") %></a></td>
<td><%# Eval("addmanname") %></td><td><%# Eval("filenum") %></td><td><%# Eval("hitnum") %></td><td><%# Eval("addtime") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="10" OnPageChanging="AspNetPager1_PageChanging" />
</form>
</body>
</html>
