/*
 * Prism pub-sub event that delivers GCOut state changes to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class GCOutEvent : PubSubEvent<GCOutEventArgs> { }
}
