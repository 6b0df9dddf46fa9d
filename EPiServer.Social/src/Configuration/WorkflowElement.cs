using System.Configuration;
using EPiServer.Configuration;

namespace EPiServer.Social.Configuration
{
    /// <summary>
    /// The workflow definition that sends messages, and the type it is registered from when
    /// autoCreate is set and no definition of that name exists.
    /// </summary>
    public class WorkflowElement : ConfigurationElementBase
    {
        public WorkflowElement()
            : base("workflow")
        {

        }

        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        [ConfigurationProperty("type", IsRequired = true)]
        public string Type
        {
            get { return (string)this["type"]; }
            set { this["type"] = value; }
        }

        [ConfigurationProperty("autoCreate", IsRequired = false, DefaultValue = false)]
        public bool AutoCreate
        {
            get { return (bool)this["autoCreate"]; }
            set { this["autoCreate"] = value; }
        }
    }
}
