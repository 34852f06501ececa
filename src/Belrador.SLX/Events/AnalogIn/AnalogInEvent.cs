/*
 * Prism pub-sub event that delivers analog input readings to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class AnalogInEvent : PubSubEvent<AnalogInEventArgs> { }
}
