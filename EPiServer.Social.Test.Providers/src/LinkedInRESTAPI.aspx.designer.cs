namespace EPiServer.Social.Test.Providers
{
    public partial class LinkedInRESTAPI
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pStatusMessage;

        protected global::System.Web.UI.WebControls.TextBox txtAccessToken;

        protected global::System.Web.UI.WebControls.TextBox txtAccessTokenSecret;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pGetOAuthToken;

        protected global::System.Web.UI.WebControls.TextBox txtMessage;

        protected global::System.Web.UI.WebControls.TextBox txtTitle;

        protected global::System.Web.UI.WebControls.TextBox txtLinkUrl;

        protected global::System.Web.UI.WebControls.TextBox txtImageUrl;

        protected global::System.Web.UI.WebControls.Button btnPost;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pPost;

        protected global::System.Web.UI.WebControls.TextBox txtPostID;

        protected global::System.Web.UI.WebControls.Button btnGetShare;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pGetShare;

        protected global::System.Web.UI.WebControls.Button btnGetUserName;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pUserName;
    }
}
