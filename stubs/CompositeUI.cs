// Stand-in for the Composite UI Application Block (CAB) and its ObjectBuilder: work items with
// their services, child work items, smart parts, workspaces and event topics, and the builder
// that injects dependencies and wires event subscriptions. Only what the module and the shell use.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.ObjectBuilder
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public class InjectionConstructorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class CreateNewAttribute : Attribute
    {
    }
}

namespace Microsoft.Practices.CompositeUI
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class ServiceDependencyAttribute : Attribute
    {
    }

    public class ModuleInit
    {
        public virtual void Load()
        {
        }
    }

    public class WorkItem
    {
        public WorkItem()
        {
            Services = new ServiceCollection(this);
            WorkItems = new WorkItemCollection(this);
            SmartParts = new SmartPartCollection(this);
            Workspaces = new WorkspaceCollection(this);
        }

        public WorkItem Parent { get; private set; }
        public WorkItem RootWorkItem { get { return Parent == null ? this : Parent.RootWorkItem; } }
        public ServiceCollection Services { get; private set; }
        public WorkItemCollection WorkItems { get; private set; }
        public SmartPartCollection SmartParts { get; private set; }
        public WorkspaceCollection Workspaces { get; private set; }
        public EventTopicCollection EventTopics { get { return Parent == null ? _topics : RootWorkItem.EventTopics; } }
        private readonly EventTopicCollection _topics = new EventTopicCollection();

        public T BuildNew<T>()
        {
            return (T)BuildNew(typeof(T));
        }

        /// <summary>
        /// Creates the object through its [InjectionConstructor] (else its parameterless one), fills
        /// its [ServiceDependency] and [CreateNew] properties and wires its [EventSubscription]s.
        /// </summary>
        public object BuildNew(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors().FirstOrDefault(c => c.IsDefined(typeof(InjectionConstructorAttribute), false))
                ?? type.GetConstructor(Type.EmptyTypes);
            object built = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            var workItem = built as WorkItem;
            if (workItem != null)
                workItem.Parent = this;
            foreach (PropertyInfo property in type.GetProperties())
            {
                if (property.IsDefined(typeof(ServiceDependencyAttribute), true))
                    property.SetValue(built, Resolve(property.PropertyType), null);
                else if (property.IsDefined(typeof(CreateNewAttribute), true))
                    property.SetValue(built, BuildNew(property.PropertyType), null);
            }
            foreach (MethodInfo method in type.GetMethods())
                foreach (EventSubscriptionAttribute subscription in method.GetCustomAttributes(typeof(EventSubscriptionAttribute), true))
                    EventTopics[subscription.Topic].AddSubscription(built, method, subscription.Thread);
            return built;
        }

        private object Resolve(Type type)
        {
            return typeof(WorkItem).IsAssignableFrom(type) ? this : Services.Get(type, true);
        }
    }

    public class ServiceCollection
    {
        private readonly WorkItem _owner;
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public ServiceCollection(WorkItem owner)
        {
            _owner = owner;
        }

        public void Add<TService>(TService service)
        {
            _services[typeof(TService)] = service;
        }

        public TService AddNew<TService, TRegisterAs>() where TService : TRegisterAs
        {
            var service = _owner.BuildNew<TService>();
            Add<TRegisterAs>(service);
            return service;
        }

        public TService Get<TService>(bool ensureExists = false)
        {
            return (TService)Get(typeof(TService), ensureExists);
        }

        /// <summary>
        /// Looks the service up in this work item, then in its parents.
        /// </summary>
        public object Get(Type serviceType, bool ensureExists)
        {
            for (WorkItem workItem = _owner; workItem != null; workItem = workItem.Parent)
            {
                object service;
                if (workItem.Services._services.TryGetValue(serviceType, out service))
                    return service;
            }
            if (ensureExists)
                throw new InvalidOperationException("Service " + serviceType.FullName + " is not registered.");
            return null;
        }
    }

    public class WorkItemCollection
    {
        private readonly WorkItem _owner;

        public WorkItemCollection(WorkItem owner)
        {
            _owner = owner;
        }

        public T AddNew<T>() where T : WorkItem
        {
            // The child is built with this work item as its parent but is not kept anywhere,
            // unlike CAB, which also adds it to the WorkItems collection.
            return _owner.BuildNew<T>();
        }
    }

    public class SmartPartCollection
    {
        private readonly WorkItem _owner;
        private readonly Dictionary<string, object> _smartParts = new Dictionary<string, object>();

        public SmartPartCollection(WorkItem owner)
        {
            _owner = owner;
        }

        public object this[string id] { get { return _smartParts[id]; } }

        public bool Contains(string id)
        {
            return _smartParts.ContainsKey(id);
        }

        /// <summary>
        /// Builds the smart part and keeps it under the id until it is disposed.
        /// </summary>
        public T AddNew<T>(string id)
        {
            T smartPart = _owner.BuildNew<T>();
            _smartParts[id] = smartPart;
            var control = smartPart as Control;
            if (control != null)
                control.Disposed += delegate { _smartParts.Remove(id); };
            return smartPart;
        }
    }

    public class WorkspaceCollection
    {
        private readonly WorkItem _owner;
        private readonly Dictionary<string, IWorkspace> _workspaces = new Dictionary<string, IWorkspace>();

        public WorkspaceCollection(WorkItem owner)
        {
            _owner = owner;
        }

        public void Add(IWorkspace workspace, string name)
        {
            _workspaces[name] = workspace;
        }

        public IWorkspace this[string name]
        {
            get
            {
                IWorkspace workspace;
                if (_workspaces.TryGetValue(name, out workspace))
                    return workspace;
                return _owner.Parent == null ? null : _owner.Parent.Workspaces[name];
            }
        }
    }
}

namespace Microsoft.Practices.CompositeUI.Utility
{
    public class DataEventArgs<TData> : EventArgs
    {
        public DataEventArgs(TData data)
        {
            Data = data;
        }

        public TData Data { get; private set; }
    }
}

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    /// <summary>
    /// CAB also has a Background option, which this stub lacks.
    /// </summary>
    public enum ThreadOption
    {
        Publisher,
        UserInterface
    }

    /// <summary>
    /// CAB also offers WorkItem and Descendants scopes; this stub has only Global.
    /// </summary>
    public enum PublicationScope
    {
        Global
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class EventSubscriptionAttribute : Attribute
    {
        public EventSubscriptionAttribute(string topic, ThreadOption thread)
        {
            Topic = topic;
            Thread = thread;
        }

        public string Topic { get; private set; }
        public ThreadOption Thread { get; private set; }
    }

    public class EventTopicCollection
    {
        private readonly Dictionary<string, EventTopic> _topics = new Dictionary<string, EventTopic>();

        public EventTopic this[string name]
        {
            get
            {
                EventTopic topic;
                if (!_topics.TryGetValue(name, out topic))
                    _topics[name] = topic = new EventTopic();
                return topic;
            }
        }

        /// <summary>
        /// Ends every subscription the subscriber holds.
        /// </summary>
        public void RemoveSubscriber(object subscriber)
        {
            foreach (EventTopic topic in _topics.Values)
                topic.Subscriptions.RemoveAll(s => s.Subscriber == subscriber);
        }
    }

    public class EventTopic
    {
        internal readonly List<Subscription> Subscriptions = new List<Subscription>();

        internal void AddSubscription(object subscriber, MethodInfo handler, ThreadOption thread)
        {
            Subscriptions.Add(new Subscription
            {
                Subscriber = subscriber,
                Handler = handler,
                UserInterface = thread == ThreadOption.UserInterface ? SynchronizationContext.Current : null,
                UserInterfaceThread = Thread.CurrentThread
            });
        }

        /// <summary>
        /// Calls every subscriber; their exceptions are gathered into one EventTopicException.
        /// </summary>
        public void Fire(object sender, EventArgs e, WorkItem workItem, PublicationScope scope)
        {
            // The workItem and scope arguments are not read: every subscription on the topic is
            // called, which in CAB matches only a Global publication.
            var exceptions = new List<Exception>();
            foreach (Subscription subscription in Subscriptions.ToArray())
            {
                try
                {
                    subscription.Invoke(sender, e);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex is TargetInvocationException ? ex.InnerException : ex);
                }
            }
            if (exceptions.Count > 0)
                throw new EventTopicException(exceptions);
        }

        internal class Subscription
        {
            public object Subscriber;
            public MethodInfo Handler;
            public SynchronizationContext UserInterface;
            public Thread UserInterfaceThread;

            public void Invoke(object sender, EventArgs e)
            {
                SendOrPostCallback call = delegate { Handler.Invoke(Subscriber, new object[] { sender, e }); };
                if (UserInterface == null || Thread.CurrentThread == UserInterfaceThread)
                    call(null);
                else
                    UserInterface.Send(call, null);
            }
        }
    }

    public class EventTopicException : Exception
    {
        public EventTopicException(IList<Exception> exceptions)
            : base(exceptions[0].Message, exceptions[0])
        {
            Exceptions = new ReadOnlyCollection<Exception>(exceptions);
        }

        public ReadOnlyCollection<Exception> Exceptions { get; private set; }
    }
}

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SmartPartAttribute : Attribute
    {
    }

    public interface ISmartPartInfo
    {
        string Title { get; set; }
        string Description { get; set; }
    }

    public class SmartPartInfo : ISmartPartInfo
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public interface ISmartPartInfoProvider
    {
        ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType);
    }

    public interface IWorkspace
    {
        void Show(object smartPart);
        void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo);
    }
}

namespace Microsoft.Practices.CompositeUI.WinForms
{
    /// <summary>
    /// Shows each smart part in an MDI child of the parent form, titled from its smart part info.
    /// </summary>
    public class MdiWorkspace : IWorkspace
    {
        private readonly Form _parent;
        private readonly Dictionary<object, Form> _windows = new Dictionary<object, Form>();

        public MdiWorkspace(Form parent)
        {
            _parent = parent;
            _parent.IsMdiContainer = true;
        }

        public void Show(object smartPart)
        {
            Form window;
            if (!_windows.TryGetValue(smartPart, out window))
            {
                var control = (Control)smartPart;
                window = new Form { MdiParent = _parent, Width = 640, Height = 480 };
                var provider = smartPart as ISmartPartInfoProvider;
                if (provider != null)
                    window.Text = provider.GetSmartPartInfo(typeof(SmartPartInfo)).Title;
                control.Dock = DockStyle.Fill;
                window.Controls.Add(control);
                // A workspace outlives its window; any other smart part is disposed with it.
                window.FormClosed += delegate
                {
                    _windows.Remove(smartPart);
                    if (smartPart is IWorkspace)
                        window.Controls.Remove(control);
                };
                _windows[smartPart] = window;
            }
            window.Show();
            window.Activate();
        }

        public void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo)
        {
            _windows[smartPart].Text = smartPartInfo.Title;
        }
    }

    /// <summary>
    /// Shows one of its smart parts at a time.
    /// </summary>
    public class DeckWorkspace : Panel, IWorkspace
    {
        public void Show(object smartPart)
        {
            var shown = (Control)smartPart;
            shown.Dock = DockStyle.Fill;
            if (!Controls.Contains(shown))
                Controls.Add(shown);
            foreach (Control control in Controls)
                control.Visible = control == shown;
        }

        public void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo)
        {
            Text = smartPartInfo.Title;
        }
    }
}
