<%@ Page Language="C#" AutoEventWireup="true" CodeFile="File_Manage_View.aspx.cs" Inherits="Manager_MoveTest" %>
<html>
<head runat="server"><title>文件分类</title></head>
<body>
<form id="form1" runat="server">
<asp:TreeView ID="TreeView1" runat="server" OnSelectedNodeChanged="TreeView1_SelectedNodeChanged" />
<asp:Panel ID="panel1" runat="server" Visible="false">
<h4>修改分类</h4>
<input type="hidden" id="hd_id" runat="server" />
名称 <asp:TextBox ID="txtTitle" runat="server" />
<asp:CheckBoxList ID="ckbType" runat="server" RepeatColumns="8" />
<input type="button" id="btnUpdate" runat="server" value="修改" onserverclick="btnUpdate_ServerClick" />
<input type="button" id="btnDel" runat="server" value="删除" onserverclick="btnDel_ServerClick" />
</asp:Panel>
<h4>添加分类</h4>
名称 <asp:TextBox ID="txtTitle_add" runat="server" />
<asp:CheckBoxList ID="ckbType_Add" runat="server" RepeatColumns="8" />
<input type="button" id="btnAdd" runat="server" value="添加" onserverclick="btnAdd_ServerClick" />
</form>
</body>
</html>
