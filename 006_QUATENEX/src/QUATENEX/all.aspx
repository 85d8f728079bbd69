<%@ Page Language="C#" AutoEventWireup="true" CodeFile="all.aspx.cs" Inherits="all" %>
<html>
<head><title>全部文件</title></head>
<body>
<form id="form1" runat="server">
<a href="Default.aspx">首页</a>
<asp:RadioButtonList ID="rbtnPaixu" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rbtnPaixu_SelectedIndexChanged">
    <asp:ListItem Value="1">按目录</asp:ListItem>
    <asp:ListItem Value="2">按标题</asp:ListItem>
    <asp:ListItem Value="3" Selected="True">按时间</asp:ListItem>
    <asp:ListItem Value="4">按大小</asp:ListItem>
</asp:RadioButtonList>
<table>
<tr><th>文件名</th><th>专题</th><th>目录</th><th>大小</th><th>上传时间</th></tr>
<asp:Repeater ID="rpList" runat="server">
    <ItemTemplate><tr>
        <td><a href='../../../005_Zhuanti/src/Zhuanti/File.aspx?fid=<%# Eval("id") %>'><%# Eval("filename") %></a></td>
        <td><a href='../../../005_Zhuanti/src/Zhuanti/zhuanti.aspx?ztid=<%# Eval("zhuanti_id") %>'><%# Eval("zttile") %></a></td>
        <td><%# Eval("muluname") %></td>
        <td><%# Eval("daxiao_wenzi") %></td>
        <td><%# Eval("addtime") %></td>
    </tr></ItemTemplate>
</asp:Repeater>
</table>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="20" OnPageChanging="AspNetPager1_PageChanging" />
</form>
</body>
</html>
