/*
 * Event arguments that carry a changed value, a property name and an optional sender. Only the
 * constructor sets them, and the interface exposes them read-only.
 */
namespace Belrador.MVVM.Events {
    using System;
    using System.Runtime.CompilerServices;

    public interface IGenericChangedEventArgs<TValue> {
        TValue Value { get; }
        string PropertyName { get; }
        object Sender { get; }
    }

    public class GenericChangedEventArgs<TValue> : EventArgs, IGenericChangedEventArgs<TValue> {
        public GenericChangedEventArgs() { }
        /// <summary>
        /// When no name is passed, the compiler fills in the name of the calling member.
        /// </summary>
        public GenericChangedEventArgs(TValue value, [CallerMemberName] string propertyName = null, object sender = null) {
            Value = value;
            PropertyName = propertyName;
            Sender = sender;
        }

        public TValue Value { get; private set; }
        public string PropertyName { get; private set; }
        public object Sender { get; private set; }
    }
}
