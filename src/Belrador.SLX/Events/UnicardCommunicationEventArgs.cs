/*
 * Payload for the unicard communication event: a bool flag tagged with a board number; the
 * multi-unicard payload collects these.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class UnicardCommunicationEventArgs : ComponentEventArgs<bool> {
        public UnicardCommunicationEventArgs() { }
        public UnicardCommunicationEventArgs(bool value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
