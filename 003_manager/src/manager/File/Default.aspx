<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="Manager_File_Default" %>
<html>
<head runat="server"><title>文件管理</title></head>
<body>
<form id="form1" runat="server">
<h3>文件管理</h3>
<a href="Article_Manage.aspx">专题管理</a> | <a href="File_Search.aspx">搜索</a> | <a href="../MoveTest.aspx">目录管理</a> | <a href="Mulu_Manage_Js.aspx">目录导航</a> | <a href="XML.aspx">生成目录树</a>
</form>
</body>
</html>
