/*
 * Payload for the analog output event: a byte value, tagged with the board number it belongs to.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class AnalogOutEventArgs : ComponentEventArgs<byte> {
        public AnalogOutEventArgs() { }
        public AnalogOutEventArgs(byte value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
