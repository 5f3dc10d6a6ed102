// Stand-in for the host's Smart Client layer (Infrastructure.Interface): controlled work items,
// controllers, presenters, event arguments, topic names and the log and view accessor contracts.
using System;
using System.Diagnostics;
using LANNOLOR.Amelia.Infrastructure.Interface.Enum;
using Microsoft.Practices.CompositeUI;

namespace LANNOLOR.Amelia.Infrastructure.Interface
{
    public class ControlledWorkItem<TController> : WorkItem
    {
        private TController _controller;

        /// <summary>
        /// Built in this work item the first time it is asked for.
        /// </summary>
        public TController Controller
        {
            get { return _controller != null ? _controller : (_controller = BuildNew<TController>()); }
        }
    }

    public class WorkItemController
    {
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public virtual void Run()
        {
        }
    }

    public abstract class Presenter<TView> : IDisposable
    {
        private TView _view;

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public TView View
        {
            get { return _view; }
            set
            {
                _view = value;
                OnViewSet();
            }
        }

        protected virtual void OnViewSet()
        {
        }

        public virtual void OnViewReady()
        {
        }

        public abstract void OnCloseView();

        /// <summary>
        /// Disposes the view, which takes it out of its work item's smart parts.
        /// </summary>
        protected void CloseView()
        {
            var view = View as IDisposable;
            if (view != null)
                view.Dispose();
        }

        public void Dispose()
        {
            WorkItem.EventTopics.RemoveSubscriber(this);
        }
    }

    public class EventArgs<T> : Microsoft.Practices.CompositeUI.Utility.DataEventArgs<T>
    {
        public EventArgs(T data)
            : base(data)
        {
        }
    }

    public static class Topics
    {
        public const string InMemMapObjOperation = "topic://Shell/InMemMapObjOperation";
    }

    public class InMemObjectOpEventArgs : EventArgs
    {
        public InMemObjectOpEventArgs(InMemObjOperation operation, object inMemObjects)
        {
            Operation = operation;
            InMemObjects = inMemObjects;
        }

        public InMemObjOperation Operation { get; private set; }
        public object InMemObjects { get; private set; }
    }
}

namespace LANNOLOR.Amelia.Infrastructure.Interface.Enum
{
    public enum InMemObjOperation
    {
        LoadAsCurrentObject,
        SelectObject
    }
}

namespace LANNOLOR.Amelia.Infrastructure.Interface.Services
{
    public interface ILogService
    {
        void AddToView(string message, TraceEventType eventType);
    }

    /// <summary>
    /// Marks a module's service that hands out its views.
    /// </summary>
    public interface IModuleViewAccessor
    {
    }
}
