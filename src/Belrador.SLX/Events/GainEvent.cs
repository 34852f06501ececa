/*
 * Prism pub-sub event that delivers gain values to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class GainEvent : PubSubEvent<GainEventArgs> { }
}
