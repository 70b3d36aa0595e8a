// Stand-in for Prism 4's event aggregation (Microsoft.Practices.Prism.Events): hands out one event object per event type.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Gives access to the events of the application, one instance per event type.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Keeps one event object per event type, so that publishers and subscribers of a type meet.
    /// </summary>
    [Export(typeof(IEventAggregator))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        // Callers look this method up by name through reflection, so it must stay the only public
        // method called GetEvent.
        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existingEvent;
                if (!_events.TryGetValue(typeof(TEventType), out existingEvent))
                {
                    existingEvent = new TEventType();
                    _events[typeof(TEventType)] = existingEvent;
                }

                return (TEventType)existingEvent;
            }
        }
    }
}
