/*
 * Adapts a Prism event aggregator to IDtmWebUiEvent, so callers can subscribe, unsubscribe and
 * publish by payload type alone. Each call resolves the matching CompositePresentationEvent
 * through GetEvent and does nothing when that lookup yields null.
 */
using SydaRio.FdtContainer.DtmWebUiHost;
using Microsoft.Practices.Prism.Events;
using System;
using System.Reflection;

namespace MelmeNix.Application.Presentations
{
    internal class DtmWebUiEvent : IDtmWebUiEvent
    {
        private readonly IEventAggregator _eventAggregator;

        internal DtmWebUiEvent(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Subscribe<TEventArg>(Action<TEventArg> eventHandler)
        {
            CompositePresentationEvent<TEventArg> eventObject = GetEvent<TEventArg>();
            eventObject?.Subscribe(eventHandler);
        }

        public void Unsubscribe<TEventArg>(Action<TEventArg> eventHandler)
        {
            CompositePresentationEvent<TEventArg> eventObject = GetEvent<TEventArg>();
            eventObject?.Unsubscribe(eventHandler);
        }

        public void Publish<TEventArg>(TEventArg eventArg)
        {
            CompositePresentationEvent<TEventArg> eventObject = GetEvent<TEventArg>();
            eventObject?.Publish(eventArg);
        }

        /// <summary>
        /// Builds CompositePresentationEvent&lt;TEventArg&gt; at runtime, finds GetEvent by name on
        /// the aggregator's runtime type, makes it generic over that event type and invokes it. A
        /// missing aggregator returns null. A result of a different type also returns null, because
        /// of the as cast.
        /// </summary>
        private CompositePresentationEvent<TEventArg> GetEvent<TEventArg>()
        {
            if (_eventAggregator == null)
            {
                return null;
            }

            Type parentType = typeof(CompositePresentationEvent<>);
            Type type = parentType.MakeGenericType(typeof(TEventArg));

            MethodInfo genericMethod = _eventAggregator.GetType().GetMethod("GetEvent");
            MethodInfo method = genericMethod.MakeGenericMethod(type);

            return method.Invoke(_eventAggregator, new object[] { }) as CompositePresentationEvent<TEventArg>;
        }
    }
}
