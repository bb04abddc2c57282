<%@ Page Language="C#" Inherits="FredCK.EvdeLio.FlashUploader" %>
<html>
<body>
	<form runat="server">
		<asp:FileUpload ID="fileFlash" runat="server" />
		<asp:TextBox ID="txtWidth" runat="server" />
		<asp:TextBox ID="txtHeight" runat="server" />
		<asp:Button ID="btnUpFlash" runat="server" Text="Upload" OnClick="btnUpFlash_Click" />
	</form>
</body>
</html>
