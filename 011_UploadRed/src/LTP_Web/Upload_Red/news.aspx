<%@ Page Language="C#" MasterPageFile="MasterPage.master" AutoEventWireup="true" CodeFile="news.aspx.cs" Inherits="Default2" Title="新闻" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<h3>新闻</h3>
<asp:LinkButton ID="LinkButton1" runat="server" CommandName="news" OnCommand="LinkButton1_Command">新闻</asp:LinkButton>
</asp:Content>
