/*
 * Prism pub-sub event that delivers safety trips to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class SafetyEvent : PubSubEvent<SafetyEventArgs> { }
}
