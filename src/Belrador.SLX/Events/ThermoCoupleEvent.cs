/*
 * Prism pub-sub event that delivers thermocouple readings to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class ThermoCoupleEvent : PubSubEvent<ThermoCoupleEventArgs> { }
}
