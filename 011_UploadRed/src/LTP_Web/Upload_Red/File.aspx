<%@ Page Language="C#" AutoEventWireup="true" CodeFile="File.aspx.cs" Inherits="File" %>
<html>
<head runat="server"><title>文件信息</title></head>
<body>
<form id="form1" runat="server">
<img id="imgFileType" runat="server" alt="" />
文件名：<asp:Label ID="lblFileName" runat="server" /><br />
大小：<asp:Label ID="lblFileNum" runat="server" /><br />
上传时间：<asp:Label ID="lblAddTime" runat="server" /><br />
<div id="mp3play" runat="server"><audio controls="controls" src="<%= mp3Src %>"></audio></div>
<div id="preview" runat="server"><video controls="controls" src="<%= playSrc %>" poster="<%= playImgSrc %>"></video></div>
<div id="filesidebar" runat="server"><img src="<%= imgSrc %>" alt="" /></div>
下载：<asp:ImageButton ID="imgDownFile" runat="server" ImageUrl="/011_UploadRed/src/LTP_Web/Upload_Red/images/download.gif" AlternateText="下载文件" OnClick="imgDownFile_Click" />
<a id="backzt" runat="server">返回专题</a>
</form>
</body>
</html>
