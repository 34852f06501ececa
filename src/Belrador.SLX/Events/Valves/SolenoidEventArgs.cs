/*
 * Payload for the solenoid event: a bool state with a board number that callers may leave out.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class SolenoidEventArgs : ComponentEventArgs<bool> {
        public SolenoidEventArgs() { }
        /// <summary>
        /// Passes board 0, so a call without a board number reports board 0; passing a string
        /// second fills propertyName.
        /// </summary>
        public SolenoidEventArgs(bool value, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, 0, propertyName, sender) { }
        public SolenoidEventArgs(bool value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
