/*
 * Payload for the LED event: a bool state with a board number, which callers may leave out.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class LEDEventArgs : ComponentEventArgs<bool> {
        public LEDEventArgs() { }
        /// <summary>
        /// Passes board 0, so a call without a board number reports board 0.
        /// </summary>
        public LEDEventArgs(bool value, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, 0, propertyName, sender) { }
        public LEDEventArgs(bool value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
