<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl" %>
<fieldset id="facebook-account">
    <legend>Facebook account</legend>
    <p><button type="button" onclick="facebookLogin()">Sign in with Facebook</button>
       <button type="button" onclick="facebookToken()">Get access token</button></p>
    <p>Access token <input type="text" name="AccessToken" id="facebook-token" /></p>
    <p>Post to page <input type="text" name="PostTo" /></p>
</fieldset>
<script>
    var facebookCookie;
    function facebookLogin() {
        fetch("<%= Url.Action("GetAuthenticationUrl", "FacebookProxy") %>").then(function (r) { return r.json(); }).then(function (login) {
            facebookCookie = login.cookie;
            window.open(login.url);
        });
    }
    function facebookToken() {
        fetch("<%= Url.Action("GetAccessToken", "FacebookProxy") %>", { method: "POST", body: new URLSearchParams({ cookie: facebookCookie || "" }) })
            .then(function (r) { return r.json(); }).then(function (token) { document.getElementById("facebook-token").value = token.responseData.replace(/^access_token=/, ""); });
    }
</script>
