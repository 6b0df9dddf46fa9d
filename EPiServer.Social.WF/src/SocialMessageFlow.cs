using System.Data;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using EPiServer.Social.Models;

namespace EPiServer.Social.WF
{
    public sealed class SocialMessageFlow : SequentialWorkflowActivity
    {
        private SocialMessageActivity SocialMessagActivity;

        public SocialMessageFlow()
        {
            InitializeComponent();
        }

        [System.CodeDom.Compiler.GeneratedCode("", "")]
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ActivityBind activitybind1 = new ActivityBind();
            this.SocialMessagActivity = new SocialMessageActivity();
            this.SocialMessagActivity.Name = "SocialMessagActivity";
            activitybind1.Name = "SocialMessageFlow";
            activitybind1.Path = "SocialMessage";
            this.SocialMessagActivity.SetBinding(SocialMessageActivity.SocialMessageProperty, activitybind1);
            this.Activities.Add(this.SocialMessagActivity);
            this.Name = "SocialMessageFlow";
            this.CanModifyActivities = false;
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
        public static DependencyProperty SocialMessageProperty = DependencyProperty.Register("SocialMessage", typeof(SocialMessage), typeof(SocialMessageFlow));  
    }
}
