<%@ Page Language="C#" AutoEventWireup="true" CodeFile="UserList.aspx.cs" Inherits="QUATENEX.Manager_UserInfo_UserList" %>
<html>
<head><title>用户列表</title></head>
<body>
<form id="form1" runat="server">
用户名<input id="txtCheckName" type="text" /><input type="button" value="检查用户名" onclick="check()" /><span id="spanMsg"></span>
<asp:DataList ID="dlUser" runat="server" DataKeyField="id" OnDeleteCommand="dlUser_DeleteCommand">
    <HeaderTemplate>编号 | 用户名 | 权限 | 状态 | 操作</HeaderTemplate>
    <ItemTemplate>
        <%# Eval("id") %> | <%# Eval("name") %> | <%# Eval("Power") %> | <%# Eval("State") %> |
        <a href='updateUser.aspx?uid=<%# Eval("id") %>&uname=<%# Server.UrlEncode(Eval("name").ToString()) %>'>修改</a>
        <asp:LinkButton ID="lbtnDel" runat="server" CommandName="delete" OnClientClick="return confirm('确定删除？');">删除</asp:LinkButton>
    </ItemTemplate>
</asp:DataList>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="10" OnPageChanged="AspNetPager1_PageChanged" />
</form>
<script type="text/javascript">
function check() {
    QUATENEX.checkUser(document.getElementById("txtCheckName").value, function (res) {
        document.getElementById("spanMsg").innerHTML = res.error ? res.error.Message : (res.value ? "用户名已存在" : "用户名可用");
    });
}
</script>
</body>
</html>
