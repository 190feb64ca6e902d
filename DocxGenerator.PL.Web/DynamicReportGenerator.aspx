<%@ Page Language="C#" AutoEventWireup="true" Inherits="DocxGenerator.PL.Web.DynamicReportGenerator" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Dynamic report generator</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="AutoPopulateButton" runat="server" Text="Auto populate" OnClick="AutoPopulateButton_Click" />
        <asp:Button ID="btnClearData" runat="server" Text="Clear data" OnClick="btnClearData_Click" />
        <asp:PlaceHolder ID="plhContainer" runat="server" />
        <asp:Button ID="btnSaveDocxOnServer" runat="server" Text="Save docx on server" OnClick="btnSaveDocxOnServer_Click" />
        <asp:Button ID="btnSendDocxToClient" runat="server" Text="Send docx to client" OnClick="btnSendDocxToClient_Click" />
        <asp:Button ID="btnSavePdfOnServer" runat="server" Text="Save pdf on server" OnClick="btnSavePdfOnServer_Click" />
        <asp:Button ID="btnSendPdfToClient" runat="server" Text="Send pdf to client" OnClick="btnSendPdfToClient_Click" />
        <p><asp:Label ID="lblMessage" runat="server" /></p>
        <asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" />
    </form>
</body>
</html>
