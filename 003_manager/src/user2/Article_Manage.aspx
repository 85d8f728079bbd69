<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Article_Manage.aspx.cs" Inherits="Manage_user2_Article_Manage" %>
<html>
<head runat="server"><title>专题管理</title></head>
<body>
<form id="form1" runat="server">
<h3>目录：<asp:Label ID="lblMuLu" runat="server" /></h3>
<input type="button" id="Button1" runat="server" value="搜索" onserverclick="Button1_Click" />
<asp:GridView ID="gvList" runat="server" AutoGenerateColumns="False" DataKeyNames="id" OnRowDeleting="gvList_RowDeleting">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:HyperLinkField HeaderText="专题" DataTextField="title" DataNavigateUrlFields="id" DataNavigateUrlFormatString="../../../005_Zhuanti/src/Zhuanti/zhuanti.aspx?ztid={0}" />
<asp:BoundField HeaderText="目录" DataField="muluname" />
<asp:BoundField HeaderText="上传者" DataField="addmanname" />
<asp:BoundField HeaderText="文件数" DataField="filenum" />
<asp:BoundField HeaderText="点击" DataField="hitnum" />
<asp:BoundField HeaderText="时间" DataField="addtime" />
<asp:HyperLinkField Text="编辑" DataNavigateUrlFields="id" DataNavigateUrlFormatString="../manager/File/Zhuanti_View.aspx?ztid={0}" />
<asp:CommandField ShowDeleteButton="True" DeleteText="删除" />
</Columns>
</asp:GridView>
<asp:Button ID="Button2" runat="server" Text="删除所选" OnClick="selectDel_Click" />
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="10" OnPageChanged="AspNetPager1_PageChanged" />
</form>
</body>
</html>
