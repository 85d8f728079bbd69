<%@ Control Language="C#" Inherits="UC_header" %>
<asp:Label ID="lblUserName" runat="server" />
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
    <ContentTemplate>
        <asp:DropDownList ID="ddlclass" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlclass_SelectedIndexChanged">
            <asp:ListItem Value="1">专题</asp:ListItem>
            <asp:ListItem Value="2">文件</asp:ListItem>
            <asp:ListItem Value="3">上传者</asp:ListItem>
        </asp:DropDownList>
        <asp:DropDownList ID="ddlMulu" runat="server" />
        <asp:DropDownList ID="ddlType" runat="server" />
    </ContentTemplate>
</asp:UpdatePanel>
<input id="keyword" type="text" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="keyword" ErrorMessage="请输入关键字" ValidationGroup="header" />
<asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" ValidationGroup="header" />
