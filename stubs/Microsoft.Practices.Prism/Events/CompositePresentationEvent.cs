// Stand-in for Prism 4's CompositePresentationEvent<T> (Microsoft.Practices.Prism.Events): delivers each payload to the subscribers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Event with a payload of type TPayload. Subscribers are called on the publishing thread, in
    /// the order they subscribed. A subscription holds its subscriber weakly, so it does not keep
    /// the subscriber from being collected; a collected subscriber is dropped at the next publish.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public virtual SubscriptionToken Subscribe(Action<TPayload> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            var subscription = new Subscription(action);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        public virtual void Publish(TPayload payload)
        {
            // Handlers are called outside the lock, so that a handler may subscribe or unsubscribe.
            List<Action<TPayload>> actions;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(subscription => subscription.GetAction() == null);
                actions = _subscriptions.Select(subscription => subscription.GetAction()).Where(action => action != null).ToList();
            }

            foreach (var action in actions)
            {
                action(payload);
            }
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
            {
                var subscription = _subscriptions.FirstOrDefault(candidate => subscriber.Equals(candidate.GetAction()));
                if (subscription != null)
                {
                    _subscriptions.Remove(subscription);
                }
            }
        }

        private sealed class Subscription
        {
            private readonly Action<TPayload> _staticAction;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;

            public Subscription(Action<TPayload> action)
            {
                Token = new SubscriptionToken();
                if (action.Target == null)
                {
                    _staticAction = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                }
            }

            public SubscriptionToken Token { get; private set; }

            public Action<TPayload> GetAction()
            {
                if (_staticAction != null)
                {
                    return _staticAction;
                }

                var target = _target.Target;
                return target == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _method);
            }
        }
    }
}
