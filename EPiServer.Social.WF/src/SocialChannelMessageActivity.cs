using System.ComponentModel.Design;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using EPiServer.Social.Models;

namespace EPiServer.Social.WF
{
    public class SocialChannelMessageActivity : SequenceActivity
    {
        public SocialChannelMessageActivity()
        {
            InitializeComponent();
        }

        [System.CodeDom.Compiler.GeneratedCode("", "")]
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "SocialChannelMessageActivity";
        }

        public SocialChannelMessage SocialChannelMessage
        {
            get
            {
                return this.GetValue(SocialChannelMessageProperty) as SocialChannelMessage;
            }
            set
            {
                this.SetValue(SocialChannelMessageProperty, value);
            }
        }
        public static DependencyProperty SocialChannelMessageProperty = DependencyProperty.Register("SocialChannelMessage", 
            typeof(SocialChannelMessage),
            typeof(SocialChannelMessageActivity));
    }
}
