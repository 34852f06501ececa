/*
 * Payload for the heater event: a double value tagged with the board number it belongs to.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class HeaterEventArgs : ComponentEventArgs<double> {
        public HeaterEventArgs() { }
        public HeaterEventArgs(double value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
