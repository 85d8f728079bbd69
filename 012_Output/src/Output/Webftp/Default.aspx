<%@ Page Language="C#" %>
<%@ Register TagPrefix="milanor" Namespace="Milanor.WebUI" Assembly="Milanor.WebUI.WebFtp" %>
<html>
<head runat="server"><title>WebFtp</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<milanor:WebFtp ID="WebFtp1" runat="server" Root="./files/" Width="600px" />
</form>
</body>
</html>
