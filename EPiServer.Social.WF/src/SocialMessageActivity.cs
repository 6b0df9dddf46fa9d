using System;
using System.Data;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using EPiServer.Data;
using EPiServer.Framework;
using EPiServer.Logging;
using EPiServer.Social.Implementations;
using EPiServer.Social.Models;
using EPiServer.Social.Models.Mapping;

namespace EPiServer.Social.WF
{
    public class SocialMessageActivity : SequenceActivity
    {
        public SocialMessageActivity()
        {
            InitializeComponent();
        }

        [System.CodeDom.Compiler.GeneratedCode("", "")]
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "SocialMessagActivity";
        }

        public SocialMessage SocialMessage
        {
            get
            {
                return this.GetValue(SocialMessageProperty) as SocialMessage;
            }
            set
            {
                this.SetValue(SocialMessageProperty, value);
            }
        }
        public static DependencyProperty SocialMessageProperty = DependencyProperty.Register("SocialMessage", 
            typeof(SocialMessage),
            typeof(SocialMessageActivity));
        private static readonly ILogger _logger = LogManager.GetLogger();

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            ISocialChannelMessageRepository repository = new SocialChannelMessageRepository();
            foreach (var item in SocialMessage.ChannelMessages)
            {
                string statusMessage = null;
                string postId = null;
                if (item.Enabled && item.Status == SocialChannelMessageStatusEnum.Published)
                {
                    SocialChannelMessageStatusEnum status;
                    try
                    {
                        var message = SocialMessageMapping.ConvertToSocialMessageDto(this.SocialMessage);
                        if (!string.IsNullOrEmpty(item.Message))
                        {
                            message.Message = item.Message;
                        }
                        message.Url = item.ShortUrl;

                        item.Channel.GetProvider().Send(message);
                        postId = message.PostID;
                        status = string.IsNullOrEmpty(postId) ? SocialChannelMessageStatusEnum.Failed : SocialChannelMessageStatusEnum.Done;
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Error while executing to send social messages", e);
                        status = SocialChannelMessageStatusEnum.Failed;
                        statusMessage = e.Message;
                    }
                    repository.SetSendStatus((Identity)item.Id, status, statusMessage, postId);
                }
            }
            return base.Execute(executionContext);
        }
    }
}
