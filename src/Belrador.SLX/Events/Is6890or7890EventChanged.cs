/*
 * Prism pub-sub event that reuses the generic bool payload.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;

    public class Is6890or7890EventChanged : PubSubEvent<BoolChangedEventArgs> { }
}
