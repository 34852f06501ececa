/*
 * Base for bindable models that keeps the Prism event aggregator passed to its constructor; the
 * property cannot be set again afterwards.
 */
namespace Belrador.MVVM.Models.Base {
    using Prism.Events;
    using Prism.Mvvm;

    public abstract class EventAggregatorBindableBase : BindableBase {
        public EventAggregatorBindableBase(IEventAggregator eventAggregator) {
            EventAggregator = eventAggregator;
        }

        public IEventAggregator EventAggregator { get; private set; }
    }
}
