/*
 * Read-only contract for a component payload's board number.
 */
namespace Belrador.SLX.Events.Base {
    using Belrador.MVVM.Events;
    public interface IComponentEventArgs<TValue> : IGenericChangedEventArgs<TValue> {
        byte BoardNumber { get; }
    }
}
