/*
 * Prism pub-sub event that delivers zero setpoint changes to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class ZeroSetpointChangedEvent : PubSubEvent<ZeroSetpointChangedEventArgs> { }
}
