/*
 * Prism pub-sub event that delivers heater values to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class HeaterEvent : PubSubEvent<HeaterEventArgs> { }
}
