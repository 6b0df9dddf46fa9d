<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl" %>
<fieldset id="twitter-account">
    <legend>Twitter account</legend>
    <p>User name <input type="text" name="UserName" /></p>
    <p>Access token <input type="text" name="AccessToken" /></p>
    <p>Access token secret <input type="text" name="AccessTokenSecret" /></p>
</fieldset>
