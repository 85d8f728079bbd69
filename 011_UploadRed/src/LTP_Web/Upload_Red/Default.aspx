<%@ Page Language="C#" MasterPageFile="MasterPage2.master" Title="QUATENEX" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>欢迎使用 QUATENEX 文件共享</h3>
</asp:Content>
