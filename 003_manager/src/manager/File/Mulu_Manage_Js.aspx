<%@ Page Language="C#" AutoEventWireup="true" Inherits="Manager_File_Mulu_Manage_Js" %>
<html>
<head runat="server"><title>目录导航</title></head>
<body>
<form id="form1" runat="server">
<ul id="daohang"></ul>
<asp:HiddenField ID="hd_id" runat="server" />
名称 <asp:TextBox ID="txtTitle" runat="server" />
父目录 <asp:DropDownList ID="ddlDaohang" runat="server"><asp:ListItem Value="0">=无父类=</asp:ListItem></asp:DropDownList>
<span id="test"></span>
<script type="text/javascript">
var NS = Manager_File_Mulu_Manage_Js;
NS.returnDaoHang(function (res) {
    if (res.error) { alert(res.error.Message); return; }
    var ul = document.getElementById("daohang"), ddl = document.getElementById("<%= ddlDaohang.ClientID %>");
    ul.innerHTML = res.value;
    for (var i = 0; i < ul.children.length; i++) { var a = ul.children[i].getElementsByTagName("a")[0]; ddl.options.add(new Option(a.textContent, a.getAttribute("onclick").match(/\d+/)[0])); }
});
function getIntro(id) {
    NS.getIntro(String(id), function (res) {
        if (res.error) { alert(res.error.Message); return; }
        var r = res.value.Tables[0].Rows[0];
        document.getElementById("<%= hd_id.ClientID %>").value = r.id;
        document.getElementById("<%= txtTitle.ClientID %>").value = r.name;
        document.getElementById("<%= ddlDaohang.ClientID %>").value = r.FID;
    });
    NS.testInfo(String(id), function (res) { document.getElementById("test").innerHTML = res.value; });
}
</script>
</form>
</body>
</html>
