/*
 * Prism pub-sub event that delivers setpoint alias values to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class SetpointAliasEvent : PubSubEvent<SetpointAliasEventArgs> { }
}
