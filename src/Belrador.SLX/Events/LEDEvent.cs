/*
 * Prism pub-sub event that delivers LED on/off states to subscribers.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class LEDEvent : PubSubEvent<LEDEventArgs> { }
}
