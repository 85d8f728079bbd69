<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Article_Manage.aspx.cs" Inherits="Manage_user2_Article_Manage" %>
<html>
<head runat="server"><title>文件管理</title></head>
<body>
<form id="form1" runat="server">
<h3>文件管理</h3>
排序 <asp:RadioButtonList ID="rbtnPaixu" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal" AutoPostBack="True" OnSelectedIndexChanged="rbtnPaixu_SelectedIndexChanged">
<asp:ListItem Value="1">目录</asp:ListItem><asp:ListItem Value="2">专题</asp:ListItem><asp:ListItem Value="3" Selected="True">时间</asp:ListItem><asp:ListItem Value="4">大小</asp:ListItem></asp:RadioButtonList>
<asp:DataList ID="dlFiles" runat="server" DataKeyField="id" OnEditCommand="dlFiles_EditCommand" OnCancelCommand="dlFiles_CancelCommand" OnUpdateCommand="dlFiles_UpdateCommand" OnDeleteCommand="dlFiles_DeleteCommand">
<ItemTemplate><%# Eval("filename") %> | <%# Eval("zttile") %> | <%# Eval("muluname") %> | <%# Eval("daxiao_kb") %> | <%# Eval("addtime") %>
<asp:LinkButton runat="server" CommandName="edit" Text="重命名" /> <asp:LinkButton runat="server" CommandName="delete" Text="删除" /></ItemTemplate>
<EditItemTemplate><asp:TextBox ID="txtNewName" runat="server" Text='<%# Eval("filename") %>' />
<asp:LinkButton runat="server" CommandName="update" Text="保存" /> <asp:LinkButton runat="server" CommandName="cancel" Text="取消" /></EditItemTemplate>
</asp:DataList>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="20" OnPageChanging="AspNetPager1_PageChanging" />
<asp:Button ID="btnDel" runat="server" Text="删除" OnClick="btnDel_Click" />
</form>
</body>
</html>
