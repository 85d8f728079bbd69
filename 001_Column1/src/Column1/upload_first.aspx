<%@ Page Language="C#" AutoEventWireup="true" CodeFile="UploadFile_Test.aspx.cs" Inherits="UploadFile_Test" %>
<html>
<head runat="server"><title>上传文件 第一步</title></head>
<body>
<form id="form1" runat="server">
<h3>第一步：创建专题</h3>
标题：<asp:TextBox ID="txtTitle" runat="server" /><br />
目录：<asp:DropDownList ID="ddlMuLu" runat="server" /><br />
是否公开：<asp:RadioButtonList ID="rbtnIsShare" runat="server" RepeatDirection="Horizontal">
  <asp:ListItem Value="1" Selected="True">公开</asp:ListItem><asp:ListItem Value="0">不公开</asp:ListItem>
</asp:RadioButtonList>
标签（空格分隔）：<input type="text" id="txtTags" onkeyup="searchTags()" />
<input type="button" value="添加标签" onclick="addTags()" />
<div id="tagList"></div>
已选标签：<span id="tagNames"></span>
<input type="hidden" id="tagsid" runat="server" /><br />
简介：<textarea id="txtcontent" runat="server" rows="5" cols="50"></textarea><br />
<asp:Button ID="btnAdd" runat="server" Text="下一步" OnClick="btnAdd_Click" />
</form>
<script type="text/javascript">
var found = [];
function searchTags() {
  var k = document.getElementById("txtTags").value.split(" ").pop();
  if (k == "") { document.getElementById("tagList").innerHTML = ""; return; }
  QUATENEX.getBiaoQian(k, function (res) {
    if (res.error) { alert(res.error.Message); return; }
    var s = ""; found = res.value.Rows;
    for (var i = 0; i < found.length; i++) s += "<a href=\"javascript:pickTag(" + i + ")\">" + found[i].name + "</a> ";
    document.getElementById("tagList").innerHTML = s;
  });
}
function pickTag(i) {
  var t = document.getElementById("txtTags"), a = t.value.split(" ");
  a[a.length - 1] = found[i].name; t.value = a.join(" ");
}
function addTags() {
  var tags = document.getElementById("txtTags").value.replace(/^\s+|\s+$/g, "").replace(/\s+/g, " ");
  if (tags == "") return;
  QUATENEX.insertTags(tags, function (res) {
    if (res.error) { alert(res.error.Message); return; }
    var rows = res.value.Rows, h = document.getElementById("tagsid");
    for (var i = 0; i < rows.length; i++) {
      if (("," + h.value).indexOf("," + rows[i].id + ",") >= 0) continue;
      h.value += rows[i].id + ",";
      document.getElementById("tagNames").innerHTML += rows[i].name + " ";
    }
    document.getElementById("txtTags").value = "";
  });
}
</script>
</body>
</html>
