/*
 * Payload for the data-processed event: a bool flag tagged with a board number, so subscribers can
 * tell boards apart.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class DataProcessedEventArgs : ComponentEventArgs<bool> {
        public DataProcessedEventArgs() { }
        public DataProcessedEventArgs(bool value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
