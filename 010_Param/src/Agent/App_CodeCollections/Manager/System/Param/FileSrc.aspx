<%@ Page Language="C#" AutoEventWireup="true" Inherits="Manager_System_Param_FileSrc" %>
<html>
<head id="Head1" runat="server"><title>文件上传保存路径</title></head>
<body>
<form id="Form1" runat="server">
当前路径：<asp:Label ID="lblOldSrc" runat="server" /><br />
新路径 <input type="text" id="txtSrc" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtSrc" ErrorMessage="请输入路径" />
<input type="submit" id="Button1" runat="server" value="设置" onserverclick="btnAdd_Click" />
</form>
</body>
</html>
