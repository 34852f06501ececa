/*
 * Prism pub-sub event that delivers display name changes to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class DisplayNameEvent : PubSubEvent<DisplayNameEventArgs> { }
}
