/*
 * Payload for the display name event: a string value tagged with a board number, so subscribers
 * can tell boards apart.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class DisplayNameEventArgs : ComponentEventArgs<string> {
        public DisplayNameEventArgs() { }
        public DisplayNameEventArgs(string value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
