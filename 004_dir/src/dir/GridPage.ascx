<%@ Control Language="C#" Inherits="GridPage" %>
共<asp:Label ID="Lbl_U_Record" runat="server" />条
第<asp:Label ID="Lbl_U_Page" runat="server" />/<asp:Label ID="Lbl_U_PageTotal" runat="server" />页
<asp:LinkButton ID="lBtn_U_First" runat="server" OnClick="lBtn_U_First_Click">首页</asp:LinkButton>
<asp:LinkButton ID="lBtn_U_Pro" runat="server" OnClick="lBtn_U_Pro_Click">上一页</asp:LinkButton>
<asp:LinkButton ID="lBtn_U_Next" runat="server" OnClick="lBtn_U_Next_Click">下一页</asp:LinkButton>
<asp:LinkButton ID="lBtn_U_Last" runat="server" OnClick="lBtn_U_Last_Click">尾页</asp:LinkButton>
<asp:TextBox ID="txtPage" runat="server" />
<asp:Button ID="btnGo" runat="server" Text="转到" OnClick="btnGo_Click" />
