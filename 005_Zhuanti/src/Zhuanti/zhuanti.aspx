<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Zhuanti.aspx.cs" Inherits="Zhuanti" %>
<html>
<head runat="server"><title>专题</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lblztTitle" runat="server" /></h3>
上传者：<asp:Label ID="lblAddManName" runat="server" /> 时间：<asp:Label ID="lblAddtime" runat="server" />
文件：<asp:Label ID="lblFileNum" runat="server" /> 点击：<asp:Label ID="lblHitNum" runat="server" /> 评论：<asp:Label ID="lblPingLunNum" runat="server" />
<p><asp:Label ID="lblcontent" runat="server" /></p>
标签：<asp:Repeater ID="rpTags" runat="server"><ItemTemplate><a href="tag.aspx?tagname=<%# HttpUtility.UrlEncode(Eval("name").ToString()) %>"><%# Eval("name") %></a> </ItemTemplate></asp:Repeater>
<h4>文件列表</h4>
<table border="1">
<tr><th>文件名</th><th>大小</th><th>时间</th></tr>
<asp:Repeater ID="rpList_liebiao" runat="server"><ItemTemplate>
<tr><td><a href="File.aspx?fid=<%# Eval("ID") %>"><%# Eval("FileName") %></a></td><td><%# Eval("DaXiao_WenZi") %></td><td><%# Eval("AddTime") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<webdiyer:AspNetPager ID="anp_rpList_liebiao" runat="server" OnPageChanged="anp_rpList_liebiao_PageChanged" />
<h4>缩略图</h4>
<asp:Repeater ID="rpList_suolue" runat="server"><ItemTemplate><a href="File.aspx?fid=<%# Eval("ID") %>">[<%# Eval("Type_Name") %>] <%# Eval("FileName") %></a> </ItemTemplate></asp:Repeater>
<webdiyer:AspNetPager ID="anp_rpList_suolue" runat="server" OnPageChanged="anp_rpList_suolue_PageChanged" />
<h4>相关专题</h4>
<asp:Repeater ID="rpXiangGuanZT" runat="server"><ItemTemplate><a href="zhuanti.aspx?ztid=<%# Eval("id") %>"><%# Eval("title") %></a><br /></ItemTemplate></asp:Repeater>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanged="AspNetPager1_PageChanged" />
<h4>评论（<asp:Label ID="lblPingLunNum1" runat="server" />）</h4>
<asp:Repeater ID="rpPingLun" runat="server"><ItemTemplate><p><%# Eval("addmanname") %> <%# Eval("addtime") %>：<%# Eval("content") %></p></ItemTemplate></asp:Repeater>
<webdiyer:AspNetPager ID="anp_pinglun" runat="server" OnPageChanged="anp_pinglun_PageChanged" />
<div id="newPL"></div>
<textarea id="txtPL" rows="3" cols="50"></textarea><br />
<input type="button" value="发表评论" onclick="addPL()" />
</form>
<script type="text/javascript">
function addPL() {
  var s = document.getElementById("txtPL").value;
  if (s == "") return;
  Zhuanti.addPL("<%= Int32.Parse(Request.QueryString["ztid"]) %>", s, function (res) {
    if (res.error) { alert(res.error.Message); return; }
    var p = document.createElement("p");
    p.appendChild(document.createTextNode(s));
    document.getElementById("newPL").appendChild(p);
    document.getElementById("txtPL").value = "";
  });
}
</script>
</body>
</html>
