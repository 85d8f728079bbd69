<%@ Page Language="C#" AutoEventWireup="true" CodeFile="vadio.aspx.cs" Inherits="vadio" %>
<html>
<head runat="server"><title>视频</title></head>
<body>
<form id="form1" runat="server">
<h3>视频</h3>
排序：<asp:RadioButtonList ID="rbtnPaixu" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" AutoPostBack="true" OnSelectedIndexChanged="rbtnPaixu_SelectedIndexChanged">
  <asp:ListItem Value="1">按目录</asp:ListItem><asp:ListItem Value="2">按专题</asp:ListItem><asp:ListItem Value="3" Selected="True">按时间</asp:ListItem><asp:ListItem Value="4">按大小</asp:ListItem>
</asp:RadioButtonList>
<table border="1">
<tr><th>文件名</th><th>大小</th><th>专题</th><th>目录</th><th>上传时间</th></tr>
<asp:Repeater ID="rpList" runat="server"><ItemTemplate>
<tr><td><a href="File.aspx?fid=<%# Eval("ID") %>"><%# Eval("FileName") %></a></td><td><%# Eval("DaXiao_WenZi") %></td>
<td><a href="zhuanti.aspx?ztid=<%# Eval("ZhuanTi_ID") %>"><%# Eval("zttile") %></a></td><td><a href="list.aspx?id=<%# Eval("muluid") %>"><%# Eval("muluname") %></a></td><td><%# Eval("AddTime") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="20" OnPageChanging="AspNetPager1_PageChanging" />
</form>
</body>
</html>
