/*
 * Prism pub-sub event that delivers heater maximum values to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class HeaterMaxEvent : PubSubEvent<HeaterMaxEventArgs> { }
}
