namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.MVVM.Events;

    public class BoolChangedEventArgs : GenericChangedEventArgs<bool> {
        public BoolChangedEventArgs() { }
        public BoolChangedEventArgs(bool value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, propertyName, sender) { }
    }
}
