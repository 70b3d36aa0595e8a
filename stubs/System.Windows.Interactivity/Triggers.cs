// Stand-in for Expression Blend triggers (System.Windows.Interactivity): an event of an element runs its actions.
using System;
using System.Collections.ObjectModel;
using System.Reflection;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Something done when a trigger fires.
    /// </summary>
    public abstract class TriggerAction : DependencyObject
    {
        /// <summary>
        /// In this stub an action has no IsEnabled property, so every action of a trigger is
        /// invoked; in System.Windows.Interactivity, CallInvoke skips an action whose IsEnabled is
        /// false.
        /// </summary>
        protected DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    /// <summary>
    /// An action for elements of type T.
    /// </summary>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    /// <summary>
    /// The actions of one trigger; they share the trigger's element.
    /// </summary>
    public sealed class TriggerActionCollection : Collection<TriggerAction>
    {
        internal DependencyObject AssociatedObject { get; set; }

        protected override void InsertItem(int index, TriggerAction item)
        {
            base.InsertItem(index, item);
            if (AssociatedObject != null)
            {
                item.Attach(AssociatedObject);
            }
        }

        protected override void RemoveItem(int index)
        {
            if (AssociatedObject != null)
            {
                this[index].Detach();
            }

            base.RemoveItem(index);
        }
    }

    /// <summary>
    /// Base of a trigger: once attached to an element, it runs its actions when it fires.
    /// </summary>
    public abstract class TriggerBase : DependencyObject
    {
        protected TriggerBase()
        {
            Actions = new TriggerActionCollection();
        }

        public TriggerActionCollection Actions { get; private set; }

        protected DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            // This stub throws on any second Attach, even to the same element;
            // System.Windows.Interactivity throws only when the element differs and does nothing
            // when it is the same.
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The trigger is already attached to an element.");
            }

            AssociatedObject = dependencyObject;
            Actions.AssociatedObject = dependencyObject;
            foreach (var action in Actions)
            {
                action.Attach(dependencyObject);
            }

            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            foreach (var action in Actions)
            {
                action.Detach();
            }

            Actions.AssociatedObject = null;
            AssociatedObject = null;
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    /// <summary>
    /// Fires when the named event of its element is raised, passing the event arguments to the
    /// actions. The name is looked up when the trigger is attached.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        private EventInfo _eventInfo;
        private Delegate _eventHandler;

        public EventTrigger()
        {
        }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        /// <summary>
        /// This stub has no default, so a trigger left unnamed never fires; the library's
        /// EventTrigger defaults EventName to "Loaded".
        /// </summary>
        public string EventName { get; set; }

        protected override void OnAttached()
        {
            if (string.IsNullOrEmpty(EventName))
            {
                return;
            }

            _eventInfo = AssociatedObject.GetType().GetEvent(EventName);
            if (_eventInfo == null)
            {
                throw new ArgumentException(string.Format("{0} has no event {1}.", AssociatedObject.GetType().Name, EventName));
            }

            var handlerMethod = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            _eventHandler = Delegate.CreateDelegate(_eventInfo.EventHandlerType, this, handlerMethod);
            _eventInfo.AddEventHandler(AssociatedObject, _eventHandler);
        }

        protected override void OnDetaching()
        {
            if (_eventInfo != null)
            {
                _eventInfo.RemoveEventHandler(AssociatedObject, _eventHandler);
                _eventInfo = null;
                _eventHandler = null;
            }
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
