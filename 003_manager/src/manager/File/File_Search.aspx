<%@ Page Language="C#" AutoEventWireup="true" CodeFile="File_Search.aspx.cs" Inherits="Manager_File_File_Search" %>
<html>
<head runat="server"><title>搜索</title></head>
<body>
<form id="form1" runat="server">
<h3>搜索</h3>
<input type="radio" id="ipZhuanti" name="stype" runat="server" checked="true" onclick="show('none')" />专题
<input type="radio" id="ipFile" name="stype" runat="server" onclick="show('')" />文件
<script type="text/javascript">function show(d) { document.getElementById("s1").style.display = d; document.getElementById("s2").style.display = d; }</script>
<br />关键字 <asp:TextBox ID="txtKey" runat="server" />
目录 <asp:DropDownList ID="ddlMuLu" runat="server" />
上传者 <asp:TextBox ID="txtUploadMan" runat="server" />
<br />时间 <input type="text" id="txtStartTime" runat="server" /> 至 <input type="text" id="txtEndTime" runat="server" />
<span id="s1" runat="server" style="display:none">分类 <asp:DropDownList ID="ddlType" runat="server" /></span>
<span id="s2" runat="server" style="display:none">大小 <asp:RadioButtonList ID="rbtnBiJiao" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Selected="True">大于</asp:ListItem><asp:ListItem Value="2">小于</asp:ListItem></asp:RadioButtonList>
<asp:TextBox ID="txtDaXiao" runat="server" Columns="4" />MB</span>
<asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" />
<table>
<tr id="trZhuanti" runat="server"><td>
<asp:GridView ID="gvList" runat="server" AutoGenerateColumns="False" DataKeyNames="id" OnRowDeleting="gvList_RowDeleting">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:HyperLinkField HeaderText="专题" DataTextField="title" DataNavigateUrlFields="id" DataNavigateUrlFormatString="../../../../005_Zhuanti/src/Zhuanti/zhuanti.aspx?ztid={0}" />
<asp:BoundField HeaderText="目录" DataField="muluname" />
<asp:BoundField HeaderText="上传者" DataField="addmanname" />
<asp:BoundField HeaderText="文件数" DataField="filenum" />
<asp:BoundField HeaderText="时间" DataField="addtime" />
<asp:HyperLinkField Text="编辑" DataNavigateUrlFields="id" DataNavigateUrlFormatString="../../../../003_manager/src/manager/File/Zhuanti_View.aspx?ztid={0}" />
<asp:CommandField ShowDeleteButton="True" DeleteText="删除" />
</Columns>
</asp:GridView>
<asp:Button ID="btnSelectDel" runat="server" Text="删除所选" OnClick="selectDel_Click" />
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" PageSize="10" OnPageChanged="AspNetPager1_PageChanged" />
</td></tr>
<tr id="trFiles" runat="server" style="display:none"><td>
<asp:DataList ID="dlFiles" runat="server" DataKeyField="id" OnEditCommand="dlFiles_EditCommand" OnCancelCommand="dlFiles_CancelCommand" OnUpdateCommand="dlFiles_UpdateCommand" OnDeleteCommand="dlFiles_DeleteCommand">
<ItemTemplate><a href="../../../../011_UploadRed/src/LTP_Web/Upload_Red/File.aspx?fid=<%# Eval("id") %>"><%# Eval("filename") %></a> <%# returnDaXiao(Eval("daxiao_kb").ToString()) %> <%# Eval("uname") %> <%# Eval("addtime") %>
<asp:LinkButton runat="server" CommandName="edit" Text="重命名" /> <asp:LinkButton runat="server" CommandName="delete" Text="删除" /></ItemTemplate>
<EditItemTemplate><asp:TextBox ID="txtNewName" runat="server" Text='<%# Eval("filename") %>' />
<asp:LinkButton runat="server" CommandName="update" Text="保存" /> <asp:LinkButton runat="server" CommandName="cancel" Text="取消" /></EditItemTemplate>
</asp:DataList>
<webdiyer:AspNetPager ID="AspNetPager2" runat="server" PageSize="10" OnPageChanged="AspNetPager2_PageChanged" />
</td></tr>
</table>
</form>
</body>
</html>
