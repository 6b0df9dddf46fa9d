namespace EPiServer.Social.Test.Providers
{
    public partial class TwitterRESTAPI
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pStatusMessage;

        protected global::System.Web.UI.WebControls.TextBox txtAccessToken;

        protected global::System.Web.UI.WebControls.TextBox txtAccessTokenSecret;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pGetOAuthToken;

        protected global::System.Web.UI.WebControls.FileUpload txtFile;

        protected global::System.Web.UI.WebControls.Button btnUpdateMedia;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pUpdateMedia;

        protected global::System.Web.UI.WebControls.TextBox txtMessage;

        protected global::System.Web.UI.WebControls.TextBox txtMediaId;

        protected global::System.Web.UI.WebControls.Button btnUpdateStatus;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pUpdateStatus;

        protected global::System.Web.UI.WebControls.TextBox txtID;

        protected global::System.Web.UI.WebControls.Button btnShowStatus;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pShowStatus;
    }
}
