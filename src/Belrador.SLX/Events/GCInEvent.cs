/*
 * Prism pub-sub event that delivers GCIn state changes to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class GCInEvent : PubSubEvent<GCInEventArgs> { }
}
