/*
 * Prism pub-sub event that delivers zero values to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class ZeroEvent : PubSubEvent<ZeroEventArgs> { }
}
