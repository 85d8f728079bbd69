<%@ Page Language="C#" AutoEventWireup="true" CodeFile="updateUser.aspx.cs" Inherits="QUATENEX.Manager_UserInfo_updateUser" %>
<html>
<head><title>修改用户</title></head>
<body>
<form id="form1" runat="server">
用户名<asp:TextBox ID="txtName" runat="server" onblur="check()" /><span id="spanMsg"></span><br />
密码<asp:TextBox ID="txtPass" runat="server" TextMode="Password" /><br />
性别<asp:RadioButtonList ID="rbtnSex" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1" Selected="True">男</asp:ListItem>
    <asp:ListItem Value="0">女</asp:ListItem>
</asp:RadioButtonList>
生日<input id="txtBirthday" type="text" runat="server" /><br />
权限<asp:RadioButtonList ID="rbtnPower" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0" Selected="True">普通用户</asp:ListItem>
    <asp:ListItem Value="1">管理员</asp:ListItem>
</asp:RadioButtonList>
状态<asp:RadioButtonList ID="rbtnState" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1" Selected="True">正常</asp:ListItem>
    <asp:ListItem Value="0">禁用</asp:ListItem>
</asp:RadioButtonList>
<asp:Button ID="btnAdd" runat="server" Text="保存" OnClick="btnAdd_Click" />
<a href="userlist.aspx">返回列表</a>
</form>
<script type="text/javascript">
function check() {
    QUATENEX.checkUser(document.getElementById("<%= txtName.ClientID %>").value, "<%= HttpUtility.JavaScriptStringEncode(oldname) %>", function (res) {
        document.getElementById("spanMsg").innerHTML = res.error ? res.error.Message : (res.value ? "用户名已存在" : "用户名可用");
    });
}
</script>
</body>
</html>
