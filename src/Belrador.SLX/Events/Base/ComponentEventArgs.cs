/*
 * Shared base for the per-component payloads: adds a board number to the value, property name and
 * sender that the generic changed-args base holds.
 */
namespace Belrador.SLX.Events.Base {
    using System.Runtime.CompilerServices;
    using Belrador.MVVM.Events;

    public abstract class ComponentEventArgs<TValue> : GenericChangedEventArgs<TValue>, IComponentEventArgs<TValue> {
        public ComponentEventArgs() { }
        public ComponentEventArgs(TValue value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, propertyName, sender) {
                BoardNumber = boardNumber;
        }

        /// <summary>
        /// Set only by the value constructor; the parameterless constructor leaves it at 0.
        /// </summary>
        public byte BoardNumber { get; private set; }
    }
}
