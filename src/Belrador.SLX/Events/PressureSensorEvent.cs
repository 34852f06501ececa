/*
 * Prism pub-sub event that delivers pressure sensor readings to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class PressureSensorEvent : PubSubEvent<PressureSensorEventArgs> { }
}
