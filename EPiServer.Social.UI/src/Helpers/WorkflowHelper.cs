/*
 * Finds or registers the workflow definition named in configuration and starts social message
 * workflows with it. Start looks up the definition on every call. It passes the message as the
 * SocialMessage parameter, with an empty page reference and NoAccess.
 */
using System.Collections.Generic;
using EPiServer.Core;
using EPiServer.Security;
using EPiServer.Social.Configuration;
using EPiServer.Social.Models;
using EPiServer.WorkflowFoundation;

namespace EPiServer.Social.Helpers
{
    public class WorkflowHelper
    {
        /// <summary>
        /// Gets the social flow definition.
        /// </summary>
        public static WorkflowDefinition GetSocialFlowDefinition()
        {
            var workflowConfig = SocialSection.Instance.Workflow;
            WorkflowDefinition definition = null;
            try
            {
                definition = WorkflowSystem.DefinitionHandler.GetDefinition(workflowConfig.Name);
            }
            catch (WorkflowDefinitionNotFoundException)
            {
                // Only when the name isn't registered and AutoCreate is on is a definition
                // registered from the configured type name. It grants Administrators and WebAdmins
                // full access and WebEditors create and read. Type.GetType needs an
                // assembly-qualified name for types outside the calling assembly and mscorlib.
                if (workflowConfig.AutoCreate)
                {
                    var workflowType = System.Type.GetType(workflowConfig.Type);
                    if (null == workflowType)
                        throw new System.InvalidOperationException(string.Format("Cannot auto create WorkFlow definition [{0}] from type [{1}]", workflowConfig.Name, workflowConfig.Type));

                    var acls = new AccessControlList();

                    acls.Add(new AccessControlEntry("Administrators", AccessLevel.FullAccess));
                    acls.Add(new AccessControlEntry("WebAdmins", AccessLevel.FullAccess));
                    acls.Add(new AccessControlEntry("WebEditors", AccessLevel.Create | AccessLevel.Read));

                    definition = WorkflowSystem.DefinitionHandler.RegisterDefinition(workflowConfig.Name, "Auto registered SocialFlow", workflowType, acls);
                }
            }

            // definition is still null when it was missing and AutoCreate is off, so callers get
            // an InvalidOperationException rather than a null.
            if (null == definition)
                throw new System.InvalidOperationException("EPiServer.Social Workflow is not configured");
            
            return definition;
        }

        /// <summary>
        /// Starts the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Start(SocialMessage message)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("SocialMessage", message);

            WorkflowSystem.InstanceHandler.StartInstance(GetSocialFlowDefinition().DefinitionId, parameters, PageReference.EmptyReference, AccessLevel.NoAccess);
        }
    }
}
