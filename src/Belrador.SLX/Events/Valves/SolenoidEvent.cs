/*
 * Prism pub-sub event that delivers solenoid states to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class SolenoidEvent : PubSubEvent<SolenoidEventArgs> { }
}
