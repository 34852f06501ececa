/*
 * Prism pub-sub event that tells subscribers a board's data was received.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class DataReceivedEvent : PubSubEvent<DataReceivedEventArgs> { }
}
