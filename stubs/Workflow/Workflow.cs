// Stand-in for the members of System.Workflow.* that the add-on's workflow uses (Mono's System.Workflow
// assemblies are empty): activities with dependency properties and bindings, run in sequence by a runtime.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Workflow.ComponentModel;

namespace System.Workflow.ComponentModel
{
    public enum ActivityExecutionStatus
    {
        Initialized,
        Executing,
        Closed
    }

    public class ActivityExecutionContext
    {
    }

    public sealed class DependencyProperty
    {
        /// <summary>
        /// Name, type and owner are ignored and each call gives a new object, unlike
        /// System.Workflow, which keeps them as the property's Name, PropertyType and OwnerType.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            return new DependencyProperty();
        }
    }

    /// <summary>Binds a property to the property named by Path of the activity named by Name, found among the bound activity and its parents.</summary>
    public class ActivityBind
    {
        public string Name { get; set; }

        public string Path { get; set; }

        internal object GetValue(Activity activity)
        {
            while (activity != null && activity.Name != Name)
            {
                activity = activity.Parent;
            }
            if (activity == null)
            {
                throw new InvalidOperationException("No activity named " + Name + " to bind to.");
            }
            return activity.GetType().GetProperty(Path).GetValue(activity);
        }
    }

    public class Activity
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        private readonly Dictionary<DependencyProperty, ActivityBind> _bindings = new Dictionary<DependencyProperty, ActivityBind>();

        public string Name { get; set; }

        public CompositeActivity Parent { get; internal set; }

        public object GetValue(DependencyProperty dependencyProperty)
        {
            ActivityBind bind;
            if (_bindings.TryGetValue(dependencyProperty, out bind))
            {
                return bind.GetValue(this);
            }
            object value;
            return _values.TryGetValue(dependencyProperty, out value) ? value : null;
        }

        public void SetValue(DependencyProperty dependencyProperty, object value)
        {
            _values[dependencyProperty] = value;
        }

        public void SetBinding(DependencyProperty dependencyProperty, ActivityBind bind)
        {
            _bindings[dependencyProperty] = bind;
        }

        protected internal virtual ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            return ActivityExecutionStatus.Closed;
        }
    }

    public class ActivityCollection : Collection<Activity>
    {
        private readonly CompositeActivity _owner;

        internal ActivityCollection(CompositeActivity owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, Activity item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
        }
    }

    public class CompositeActivity : Activity
    {
        public CompositeActivity()
        {
            Activities = new ActivityCollection(this);
        }

        public ActivityCollection Activities { get; private set; }

        protected internal bool CanModifyActivities { get; set; }
    }
}

namespace System.Workflow.Activities
{
    /// <summary>Executes its child activities one after the other.</summary>
    public class SequenceActivity : CompositeActivity
    {
        /// <summary>
        /// Every child runs here at once on the calling thread and its returned status is ignored,
        /// unlike System.Workflow, which schedules the children one at a time and returns Executing
        /// while they run.
        /// </summary>
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            foreach (var activity in Activities)
            {
                activity.Execute(executionContext);
            }
            return ActivityExecutionStatus.Closed;
        }
    }

    public class SequentialWorkflowActivity : SequenceActivity
    {
    }
}

namespace System.Workflow.Runtime
{
    public class WorkflowRuntime
    {
        public WorkflowInstance CreateWorkflow(Type workflowType, Dictionary<string, object> namedArgumentValues)
        {
            var workflow = (Activity)Activator.CreateInstance(workflowType);
            foreach (var argument in namedArgumentValues)
            {
                workflowType.GetProperty(argument.Key).SetValue(workflow, argument.Value);
            }
            return new WorkflowInstance(workflow);
        }
    }

    /// <summary>A created workflow; Start runs it to its end on the calling thread.</summary>
    public class WorkflowInstance
    {
        private readonly Activity _workflow;

        internal WorkflowInstance(Activity workflow)
        {
            _workflow = workflow;
        }

        public void Start()
        {
            _workflow.Execute(new ActivityExecutionContext());
        }
    }
}
