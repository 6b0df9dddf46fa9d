<%@ Page Language="C#" Inherits="EPiServer.Social.Test.Providers.LinkedInRESTAPI" %>
<!DOCTYPE html>
<html>
<head><title>LinkedIn REST API</title></head>
<body>
    <form id="form1" runat="server">
        <h1>LinkedIn REST API</h1>
        <p id="pStatusMessage" runat="server" visible="false"></p>
        <p>Access token <asp:TextBox ID="txtAccessToken" runat="server" /> secret <asp:TextBox ID="txtAccessTokenSecret" runat="server" /></p>
        <p id="pGetOAuthToken" runat="server" visible="false"></p>
        <h2>Post a share</h2>
        <p>Message <asp:TextBox ID="txtMessage" runat="server" /> title <asp:TextBox ID="txtTitle" runat="server" /></p>
        <p>Link <asp:TextBox ID="txtLinkUrl" runat="server" /> image <asp:TextBox ID="txtImageUrl" runat="server" />
            <asp:Button ID="btnPost" runat="server" Text="Post" OnClick="Post_Click" /></p>
        <p id="pPost" runat="server" visible="false"></p>
        <h2>Get a share</h2>
        <p>Post id <asp:TextBox ID="txtPostID" runat="server" Columns="60" /> <asp:Button ID="btnGetShare" runat="server" Text="Get share" OnClick="GetShare_Click" /></p>
        <p id="pGetShare" runat="server" visible="false"></p>
        <h2>User name</h2>
        <p><asp:Button ID="btnGetUserName" runat="server" Text="Get user name" OnClick="GetUserName_Click" /></p>
        <p id="pUserName" runat="server" visible="false"></p>
    </form>
</body>
</html>
