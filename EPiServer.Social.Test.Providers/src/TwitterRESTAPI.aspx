<%@ Page Language="C#" Inherits="EPiServer.Social.Test.Providers.TwitterRESTAPI" %>
<!DOCTYPE html>
<html>
<head><title>Twitter REST API</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <h1>Twitter REST API</h1>
        <p id="pStatusMessage" runat="server" visible="false"></p>
        <p>Access token <asp:TextBox ID="txtAccessToken" runat="server" /> secret <asp:TextBox ID="txtAccessTokenSecret" runat="server" /></p>
        <p id="pGetOAuthToken" runat="server" visible="false"></p>
        <h2>Upload media</h2>
        <p><asp:FileUpload ID="txtFile" runat="server" /> <asp:Button ID="btnUpdateMedia" runat="server" Text="Upload" OnClick="UpdateMedia_Click" /></p>
        <p id="pUpdateMedia" runat="server" visible="false"></p>
        <h2>Update status</h2>
        <p>Message <asp:TextBox ID="txtMessage" runat="server" /> media id <asp:TextBox ID="txtMediaId" runat="server" />
            <asp:Button ID="btnUpdateStatus" runat="server" Text="Update status" OnClick="UpdateStatus_Click" /></p>
        <p id="pUpdateStatus" runat="server" visible="false"></p>
        <h2>Show status</h2>
        <p>Status id <asp:TextBox ID="txtID" runat="server" /> <asp:Button ID="btnShowStatus" runat="server" Text="Show retweets" OnClick="ShowStatus_Click" /></p>
        <p id="pShowStatus" runat="server" visible="false"></p>
    </form>
</body>
</html>
