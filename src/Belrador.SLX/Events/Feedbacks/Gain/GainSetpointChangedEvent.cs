/*
 * Prism pub-sub event that delivers gain setpoint changes to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class GainSetpointChangedEvent : PubSubEvent<GainSetpointChangedEventArgs> { }
}
