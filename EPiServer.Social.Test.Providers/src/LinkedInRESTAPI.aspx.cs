/*
 * Test page handlers for LinkedIn sharing: each click builds a new LinkedInShare from the token
 * text boxes, makes one call, writes the result into a paragraph and makes it visible. No state
 * carries between clicks except the form fields.
 */
using EPiServer.Social.Providers;
using System;

namespace EPiServer.Social.Test.Providers
{
    public partial class LinkedInRESTAPI : System.Web.UI.Page
    {
        protected void Post_Click(object sender, EventArgs e)
        {
            var linkedIn = new LinkedInShare(txtAccessToken.Text, txtAccessTokenSecret.Text)
            {
                Message = txtMessage.Text,
                Title = txtTitle.Text,
                Url = txtLinkUrl.Text,
                ImageUrl = txtImageUrl.Text
            };
            linkedIn.Post();
            // PostId is read only after Post returns, so it shows whatever that call left in it.
            pPost.InnerHtml = linkedIn.PostId;
            pPost.Visible = true;
        }

        protected void GetShare_Click(object sender, EventArgs e)
        {
            // Only the access token is passed here, unlike the other two handlers, which also pass
            // the secret.
            var linkedIn = new LinkedInShare(txtAccessToken.Text);
            var response = linkedIn.GetShare(txtPostID.Text);
            pGetShare.InnerHtml = string.Format("Likes: {0}, Comments: {1}", response.Likes, response.Comments);
            pGetShare.Visible = true;
        }

        protected void GetUserName_Click(object sender, EventArgs e)
        {
            var linkedIn = new LinkedInShare(txtAccessToken.Text, txtAccessTokenSecret.Text);
            pUserName.InnerHtml = linkedIn.GetUsername();
            pUserName.Visible = true;
        }
    }
}
