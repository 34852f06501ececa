/*
 * Payload for the analog input event: a double reading, tagged with the board number it belongs
 * to.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class AnalogInEventArgs : ComponentEventArgs<double> {
        public AnalogInEventArgs() { }
        public AnalogInEventArgs(double value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
