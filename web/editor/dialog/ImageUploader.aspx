<%@ Page Language="C#" Inherits="FredCK.EvdeLio.ImageUploader" %>
<html>
<body>
	<form runat="server">
		<asp:FileUpload ID="filePhoto" runat="server" />
		<asp:TextBox ID="txtCaption" runat="server" />
		<asp:Button ID="btnUpPhoto" runat="server" Text="Upload" OnClick="btnUpPhoto_Click" />
	</form>
</body>
</html>
