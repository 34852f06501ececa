/*
 * Prism pub-sub event that delivers one board's communication state.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class UnicardCommunicationEvent : PubSubEvent<UnicardCommunicationEventArgs> { }
}
