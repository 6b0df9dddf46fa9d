// Stand-in for the CMS host's EPiServer.WorkflowFoundation: workflow definitions registered in memory, and
// instances run through the System.Workflow stand-in's runtime.
using System;
using System.Collections.Generic;
using System.Workflow.Runtime;
using EPiServer.Core;
using EPiServer.Security;

namespace EPiServer.WorkflowFoundation
{
    public class WorkflowDefinitionNotFoundException : Exception
    {
        public WorkflowDefinitionNotFoundException(string name)
            : base("No workflow definition named " + name)
        {
        }
    }

    public class WorkflowDefinition
    {
        public Guid DefinitionId { get; internal set; }

        public string Name { get; internal set; }

        public Type Type { get; internal set; }
    }

    public class DefinitionHandler
    {
        private readonly List<WorkflowDefinition> _definitions = new List<WorkflowDefinition>();

        public WorkflowDefinition GetDefinition(string name)
        {
            lock (_definitions)
            {
                var definition = _definitions.Find(d => d.Name == name);
                if (definition == null)
                {
                    throw new WorkflowDefinitionNotFoundException(name);
                }
                return definition;
            }
        }

        internal WorkflowDefinition GetDefinition(Guid definitionId)
        {
            lock (_definitions) return _definitions.Find(d => d.DefinitionId == definitionId);
        }

        public WorkflowDefinition RegisterDefinition(string name, string description, Type workflowType, AccessControlList acl)
        {
            var definition = new WorkflowDefinition { DefinitionId = Guid.NewGuid(), Name = name, Type = workflowType };
            lock (_definitions) _definitions.Add(definition);
            return definition;
        }
    }

    public class InstanceHandler
    {
        private readonly WorkflowRuntime _runtime = new WorkflowRuntime();

        /// <summary>Runs the definition's workflow with the parameters as its properties, to its end.</summary>
        public void StartInstance(Guid definitionId, Dictionary<string, object> parameters, PageReference pageLink, AccessLevel access)
        {
            _runtime.CreateWorkflow(WorkflowSystem.DefinitionHandler.GetDefinition(definitionId).Type, parameters).Start();
        }
    }

    public static class WorkflowSystem
    {
        public static DefinitionHandler DefinitionHandler { get; } = new DefinitionHandler();

        public static InstanceHandler InstanceHandler { get; } = new InstanceHandler();
    }
}
