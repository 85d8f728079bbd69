<%@ Page Language="C#" AutoEventWireup="true" CodeFile="XML.aspx.cs" Inherits="Manager_File_XML" %>
<html>
<head runat="server"><title>目录树 XML</title></head>
<body>
<form id="form1" runat="server">
已生成目录树：<a href="xml.xml">xml.xml</a>
</form>
</body>
</html>
