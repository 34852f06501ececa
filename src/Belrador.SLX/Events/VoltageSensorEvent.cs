/*
 * Prism pub-sub event that delivers voltage sensor readings to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class VoltageSensorEvent : PubSubEvent<VoltageSensorEventArgs> { }
}
