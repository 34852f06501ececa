/*
 * Payload for the zero setpoint event: an int setpoint tagged with a board number, so subscribers
 * can tell boards apart.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class ZeroSetpointChangedEventArgs : ComponentEventArgs<int> {
        public ZeroSetpointChangedEventArgs() { }
        public ZeroSetpointChangedEventArgs(int value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
