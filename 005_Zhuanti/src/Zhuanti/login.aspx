<%@ Page Language="C#" AutoEventWireup="true" CodeFile="login.aspx.cs" Inherits="login" %>
<html>
<head runat="server"><title>用户登录</title></head>
<body>
<form id="form1" runat="server">
<h3>用户登录</h3>
用户名：<asp:TextBox ID="txtName" runat="server" /><br />
密码：<asp:TextBox ID="txtPass" runat="server" TextMode="Password" /><br />
<asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" />
</form>
</body>
</html>
