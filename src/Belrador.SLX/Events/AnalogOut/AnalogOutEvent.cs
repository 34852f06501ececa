/*
 * Prism pub-sub event that delivers analog output values to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class AnalogOutEvent : PubSubEvent<AnalogOutEventArgs> { }
}
