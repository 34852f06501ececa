/*
 * Prism pub-sub event that reports whether setpoint aliasing is enabled.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class SetpointAliasEnabledEvent : PubSubEvent<SetpointAliasEnabledEventArgs> { }
}
