/*
 * Declares a multi-position valve's pub-sub event and its payload together; the payload carries an
 * int value tagged with a board number.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;
    using Prism.Events;

    public class MultiPositionValveEvent : PubSubEvent<MultiPositionValveEventArgs> { }
    public class MultiPositionValveEventArgs : ComponentEventArgs<int> {
        public MultiPositionValveEventArgs() { }
        /// <summary>
        /// When propertyName is omitted, it is filled in with the calling member's name.
        /// </summary>
        public MultiPositionValveEventArgs(int value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
