<%@ Control Language="C#" Inherits="UC_mulu" %>
<a href="<%= xmlSrc %>">目录树(XML)</a>
<ul>
<asp:Repeater ID="rpMuLu" runat="server">
    <ItemTemplate><li><a href='../Zhuanti/list.aspx?id=<%# Eval("id") %>'><%# Eval("name") %></a></li></ItemTemplate>
</asp:Repeater>
</ul>
