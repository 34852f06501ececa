// Stand-in for Prism.Core's event aggregator (Prism.Events): Prism.Core is not served by the package registry here.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public abstract class EventBase { }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> _Subscribers = new List<Action<TPayload>>();

        /// <summary>
        /// Holds each action strongly and returns nothing; Prism keeps weak references by default
        /// and returns a SubscriptionToken.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            _Subscribers.Add(action);
        }

        public void Publish(TPayload payload)
        {
            foreach (var subscriber in _Subscribers.ToArray())
                subscriber(payload);
        }
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _Events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            if (!_Events.TryGetValue(typeof(TEventType), out var existing))
                _Events[typeof(TEventType)] = existing = new TEventType();

            return (TEventType)existing;
        }
    }
}
