<%@ Page Language="C#" AutoEventWireup="true" CodeFile="uploadifyTest.aspx.cs" Inherits="uploadifyTest" %>
<html>
<head runat="server"><title>上传文件 第二步</title></head>
<body>
<form id="form1" runat="server">
<h3>第二步：专题 <asp:Label ID="lblZTname" runat="server" /> 的文件</h3>
<input type="hidden" id="hdid" runat="server" />
<table id="tbFiles" border="1"></table>
</form>
<script type="text/javascript">
var rows = [];
function listFiles() {
  uploadifyTest.getFiles(document.getElementById("hdid").value, function (res) {
    if (res.error) { alert(res.error.Message); return; }
    rows = res.value.Tables[0].Rows;
    var s = "<tr><th>文件名</th><th>上传时间</th><th>操作</th></tr>";
    for (var i = 0; i < rows.length; i++)
      s += "<tr><td><input type=\"text\" id=\"name" + i + "\" /></td><td>" + rows[i].AddTime + "</td><td>"
        + "<a href=\"javascript:rename(" + i + ")\">改名</a> <a href=\"javascript:del(" + i + ")\">删除</a></td></tr>";
    document.getElementById("tbFiles").innerHTML = s;
    for (var i = 0; i < rows.length; i++) document.getElementById("name" + i).value = rows[i].FileName;
  });
}
function rename(i) {
  uploadifyTest.updateName("" + rows[i].ID, document.getElementById("name" + i).value, function (res) {
    if (res.error) alert(res.error.Message); else listFiles();
  });
}
function del(i) {
  if (!confirm("确定删除吗？")) return;
  uploadifyTest.delFile("" + rows[i].ID, function (res) {
    if (res.error) alert(res.error.Message); else listFiles();
  });
}
listFiles();
</script>
</body>
</html>
