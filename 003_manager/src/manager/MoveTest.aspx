<%@ Page Language="C#" AutoEventWireup="true" CodeFile="MoveTest.aspx.cs" Inherits="Manager_MoveTest" %>
<html>
<head runat="server"><title>目录管理</title></head>
<body>
<form id="form1" runat="server">
<asp:TreeView ID="TreeView1" runat="server" OnSelectedNodeChanged="TreeView1_SelectedNodeChanged" />
<asp:Panel ID="panel1" runat="server" Visible="false">
<h4>修改目录</h4>
<input type="hidden" id="hd_id" runat="server" />
名称 <asp:TextBox ID="txtTitle" runat="server" />
父目录 <asp:DropDownList ID="ddlDaohang" runat="server" />
<asp:RadioButtonList ID="rbtnIsShare" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1">共享</asp:ListItem><asp:ListItem Value="0" Selected="True">不共享</asp:ListItem></asp:RadioButtonList>
<input type="button" id="btnUpdate" runat="server" value="修改" onserverclick="btnUpdate_ServerClick" />
<input type="button" id="btnDel" runat="server" value="删除" onserverclick="btnDel_ServerClick" />
</asp:Panel>
<h4>添加目录</h4>
名称 <asp:TextBox ID="txtTitle_add" runat="server" />
父目录 <asp:DropDownList ID="ddlDaohang_Add" runat="server" />
<asp:RadioButtonList ID="rbtnIsShare_Add" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1">共享</asp:ListItem><asp:ListItem Value="0" Selected="True">不共享</asp:ListItem></asp:RadioButtonList>
<input type="button" id="btnAdd" runat="server" value="添加" onserverclick="btnAdd_ServerClick" />
<br /><asp:Button ID="btnInitXML" runat="server" Text="初始化 XML" OnClick="btnInitXML_Click" />
</form>
</body>
</html>
