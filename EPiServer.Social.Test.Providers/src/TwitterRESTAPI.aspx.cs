/*
 * Test page handlers for the Twitter REST calls: each click builds a new TwitterOAuthClient from
 * the token and secret boxes, calls one endpoint, and parses the JSON reply with JsonParse to show
 * a single field. The media id shown after an upload is not passed on by code; UpdateStatus reads
 * txtMediaId as typed.
 */
using EPiServer.Social.Helpers;
using EPiServer.Social.Providers.OAuth;
using EPiServer.Social.Providers.Twitter;
using System;

namespace EPiServer.Social.Test.Providers
{
    public partial class TwitterRESTAPI : System.Web.UI.Page
    {
        protected void UpdateStatus_Click(object sender, EventArgs e)
        {
            var twitterOAuth = new TwitterOAuthClient(txtAccessToken.Text, txtAccessTokenSecret.Text);
            var response = twitterOAuth.UpdateStatus(txtMessage.Text, txtMediaId.Text);
            // A null response shows "Unsuccess"; otherwise the parsed tweet id is displayed.
            pUpdateStatus.InnerHtml = response != null ? response.JsonParse<TwitterPostJsonResponse>().id : "Unsuccess";
            pUpdateStatus.Visible = true;
        }

        protected void UpdateMedia_Click(object sender, EventArgs e)
        {
            var twitterOAuth = new TwitterOAuthClient(txtAccessToken.Text, txtAccessTokenSecret.Text);
            // The upload runs only when a file was posted and its content type starts with
            // "image/"; otherwise the paragraph is shown without its content being set.
            if (txtFile.HasFile && txtFile.PostedFile.ContentType.StartsWith("image/"))
            {
                var responseMedia = twitterOAuth.UploadMedia(txtFile.PostedFile.InputStream, txtFile.FileName);
                // A null response sets null content here rather than the "Unsuccess" text used by
                // the other handlers.
                pUpdateMedia.InnerHtml = responseMedia != null ? responseMedia.JsonParse<TwitterUploadMediaResponse>().Media_Id : null;
            }
            pUpdateMedia.Visible = true;
        }

        protected void ShowStatus_Click(object sender, EventArgs e)
        {
            var twitterOAuth = new TwitterOAuthClient(txtAccessToken.Text, txtAccessTokenSecret.Text);
            var response = twitterOAuth.Show(txtID.Text);
            pShowStatus.InnerHtml = response != null ? response.JsonParse<TweetJsonResponse>().retweet_count.ToString() : "Unsuccess";
            pShowStatus.Visible = true;
        }
    }
}
