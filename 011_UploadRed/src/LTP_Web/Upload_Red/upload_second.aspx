<%@ Page Language="C#" AutoEventWireup="true" CodeFile="uploadifyTest.aspx.cs" Inherits="uploadifyTest" %>
<html>
<head runat="server"><title>上传文件 第二步</title></head>
<body>
<form id="form1" runat="server">
<h3>第二步：专题 <asp:Label ID="lblZTname" runat="server" /> 的文件</h3>
<input type="hidden" id="hdid" runat="server" />
<asp:DataList ID="dlFiles" runat="server" DataKeyField="ID" OnEditCommand="dlFiles_EditCommand"
  OnCancelCommand="dlFiles_CancelCommand" OnUpdateCommand="dlFiles_UpdateCommand" OnDeleteCommand="dlFiles_DeleteCommand">
  <ItemTemplate>
    <a href='../../../../005_Zhuanti/src/Zhuanti/File.aspx?fid=<%# Eval("ID") %>'><%# Eval("FileName") %></a> <%# Eval("AddTime") %>
    <asp:LinkButton ID="btnEdit" runat="server" CommandName="edit" Text="改名" />
    <asp:LinkButton ID="btnDel" runat="server" CommandName="delete" Text="删除" OnClientClick="return confirm('确定删除吗？')" />
  </ItemTemplate>
  <EditItemTemplate>
    <asp:TextBox ID="txtNewName" runat="server" Text='<%# Eval("FileName") %>' />
    <asp:LinkButton ID="btnUpdate" runat="server" CommandName="update" Text="保存" />
    <asp:LinkButton ID="btnCancel" runat="server" CommandName="cancel" Text="取消" />
  </EditItemTemplate>
</asp:DataList>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="20" OnPageChanged="AspNetPager1_PageChanged" />
</form>
</body>
</html>
