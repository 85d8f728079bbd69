<%@ Page Language="C#" AutoEventWireup="true" Inherits="Manager_File_Zhuanti_View" %>
<html>
<head runat="server"><title>专题编辑</title>
<script type="text/javascript">function checkMulu(s, a) { a.IsValid = a.Value != "0"; }</script>
</head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<h3>专题：<asp:Label ID="lblZTName" runat="server" /></h3>
<table>
<tr><td>标题</td><td><asp:TextBox ID="txtTitle" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtTitle" ErrorMessage="请输入标题" ValidationGroup="intro" /></td></tr>
<tr><td>目录</td><td><asp:DropDownList ID="ddlMulu" runat="server" /><asp:CustomValidator ID="CustomValidator1" runat="server" ControlToValidate="ddlMulu" ClientValidationFunction="checkMulu" ErrorMessage="请选择目录" ValidationGroup="intro" /></td></tr>
<tr><td>点击</td><td><asp:TextBox ID="txtHit" runat="server" /></td></tr>
<tr><td>公开</td><td><asp:RadioButtonList ID="rbtnGongKai" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">公开</asp:ListItem><asp:ListItem Value="0">不公开</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>推荐</td><td><asp:TextBox ID="txtTuiJian" runat="server" /><asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtTuiJian" ValidationExpression="\d+" ErrorMessage="请输入数字" ValidationGroup="intro" /></td></tr>
<tr><td>内容</td><td><textarea id="txtcontent" runat="server" rows="5" cols="60"></textarea></td></tr>
</table>
<asp:Button ID="btnUpdateIntro" runat="server" Text="修改" OnClick="btnUpdateIntro_Click" ValidationGroup="intro" />
<h4>文件（<asp:Label ID="lblFileNum" runat="server" />）</h4>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<asp:DataList ID="dlFiles" runat="server" DataKeyField="id" OnEditCommand="dlFiles_EditCommand" OnCancelCommand="dlFiles_CancelCommand" OnUpdateCommand="dlFiles_UpdateCommand" OnDeleteCommand="dlFiles_DeleteCommand">
<ItemTemplate><a href="../../../../011_UploadRed/src/LTP_Web/Upload_Red/File.aspx?fid=<%# Eval("id") %>"><%# Eval("filename") %></a> <%# returnDaXiao(Eval("daxiao_kb").ToString()) %> <%# Eval("addtime") %>
<asp:LinkButton runat="server" CommandName="edit" Text="重命名" /> <asp:LinkButton runat="server" CommandName="delete" Text="删除" /></ItemTemplate>
<EditItemTemplate><asp:TextBox ID="txtNewName" runat="server" Text='<%# Eval("filename") %>' />
<asp:LinkButton runat="server" CommandName="update" Text="保存" /> <asp:LinkButton runat="server" CommandName="cancel" Text="取消" /></EditItemTemplate>
</asp:DataList>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="10" OnPageChanged="AspNetPager1_PageChanged" />
</ContentTemplate></asp:UpdatePanel>
<h4>评论（<asp:Label ID="lblPingLunNum" runat="server" />）</h4>
<asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate>
<asp:Repeater ID="rpPingLun" runat="server"><ItemTemplate>
<p><%# Eval("addtime") %>：<%# Eval("content") %> <asp:LinkButton runat="server" CommandName='<%# Eval("id") %>' OnCommand="BtnDel_Click" Text="删除" /></p>
</ItemTemplate></asp:Repeater>
<webdiyer:AspNetPager ID="AspNetPager2" runat="server" PageSize="10" OnPageChanged="AspNetPager2_PageChanged" />
</ContentTemplate></asp:UpdatePanel>
<textarea id="txtPLContent" runat="server" rows="3" cols="60"></textarea>
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtPLContent" ErrorMessage="请输入评论" ValidationGroup="pl" />
<asp:Button ID="btnPLadd" runat="server" Text="发表评论" OnClick="btnPLadd_Click" ValidationGroup="pl" />
</form>
</body>
</html>
