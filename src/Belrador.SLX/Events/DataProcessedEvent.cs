/*
 * Prism pub-sub event that tells subscribers a board's data was processed.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class DataProcessedEvent : PubSubEvent<DataProcessedEventArgs> { }
}
