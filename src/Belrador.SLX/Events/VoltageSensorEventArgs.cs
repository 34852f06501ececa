/*
 * Payload for the voltage sensor event: a double reading tagged with a board number, so
 * subscribers can tell boards apart.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class VoltageSensorEventArgs : ComponentEventArgs<double> {
        public VoltageSensorEventArgs() { }
        public VoltageSensorEventArgs(double value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
