// Stand-in for Prism.Core (event aggregator): written from the app's calls; not the real package.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var e))
                {
                    _events[typeof(TEventType)] = e = new TEventType();
                }
                return (TEventType)e;
            }
        }
    }

    public abstract class EventBase
    {
    }

    public class SubscriptionToken
    {
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        // Subscribers are held weakly, as Prism does by default, so pages and view models left behind stop reacting.
        readonly List<(WeakReference Target, MethodInfo Method, Action<TPayload> Static)> _subscribers = new List<(WeakReference, MethodInfo, Action<TPayload>)>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                _subscribers.Add(action.Target == null ? (null, null, action) : (new WeakReference(action.Target), action.Method, null));
            }
            // Unlike Prism's token, this one is tied to no subscription and there is no
            // Unsubscribe, so a subscriber with a target stays until that target is collected, and
            // a static one stays for good.
            return new SubscriptionToken();
        }

        public void Publish(TPayload payload)
        {
            var actions = new List<Action<TPayload>>();
            lock (_subscribers)
            {
                _subscribers.RemoveAll(s => s.Static == null && !s.Target.IsAlive);
                foreach (var s in _subscribers)
                {
                    var target = s.Target?.Target;
                    if (s.Static != null)
                    {
                        actions.Add(s.Static);
                    }
                    else if (target != null)
                    {
                        actions.Add((Action<TPayload>)s.Method.CreateDelegate(typeof(Action<TPayload>), target));
                    }
                }
            }
            foreach (var action in actions)
            {
                action(payload);
            }
        }
    }
}
