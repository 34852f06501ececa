/*
 * Payload for the gain event: an int value tagged with the board number it belongs to.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class GainEventArgs : ComponentEventArgs<int> {
        public GainEventArgs() { }
        public GainEventArgs(int value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
