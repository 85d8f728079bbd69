<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="_Default" %>
<%@ Register Src="~/004_dir/src/dir/UC_header.ascx" TagName="UC_header" TagPrefix="uc1" %>
<%@ Register Src="~/004_dir/src/dir/UC_mulu.ascx" TagName="UC_mulu" TagPrefix="uc1" %>
<%@ Register Src="~/004_dir/src/dir/UC_dropdownlist_mulu.ascx" TagName="UC_dropdownlist_mulu" TagPrefix="uc1" %>
<html>
<head><title>文件共享首页</title></head>
<body>
<form id="form1" runat="server">
<uc1:UC_header ID="UC_header1" runat="server" />
<uc1:UC_dropdownlist_mulu ID="UC_dropdownlist_mulu1" runat="server" />
<a href="all.aspx">全部文件</a>
<h3>搜索</h3>
<asp:RadioButton ID="rdZT" runat="server" GroupName="lei" Text="专题" Checked="true" />
<asp:RadioButton ID="rdFL" runat="server" GroupName="lei" Text="文件" />
关键字<input id="txtKey" type="text" runat="server" />
上传者<input id="txtUploadMan" type="text" runat="server" />
时间从<input id="txtStartTime" type="text" runat="server" />到<input id="txtEndTime" type="text" runat="server" />
类别<asp:DropDownList ID="ddlType" runat="server" />
大小<asp:RadioButton ID="rdDaYu" runat="server" GroupName="bj" Text="大于" Checked="true" />
<asp:RadioButton ID="rdXiaoYu" runat="server" GroupName="bj" Text="小于" />
<input id="txtDaXiao" type="text" runat="server" />MB
<asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" />
<h3>最新专题</h3>
<ul>
<asp:Repeater ID="rpNewList" runat="server">
    <ItemTemplate><li><a href='../Zhuanti/zhuanti.aspx?ztid=<%# Eval("id") %>'><%# Eval("title") %></a> <%# Eval("addtime") %></li></ItemTemplate>
</asp:Repeater>
</ul>
<h3>热门专题</h3>
<ul>
<asp:Repeater ID="rpHotList" runat="server">
    <ItemTemplate><li><a href='../Zhuanti/zhuanti.aspx?ztid=<%# Eval("id") %>'><%# Eval("title") %></a> 点击<%# Eval("hitnum") %></li></ItemTemplate>
</asp:Repeater>
</ul>
<h3>目录</h3>
<uc1:UC_mulu ID="UC_mulu1" runat="server" />
</form>
</body>
</html>
