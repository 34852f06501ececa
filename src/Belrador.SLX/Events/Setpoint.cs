/*
 * Declares the setpoint output pub-sub event and its payload together; the payload carries an int
 * setpoint tagged with a board number.
 */
namespace Belrador.SLX.Events {
    using Prism.Events;
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class SetpointOutEvent : PubSubEvent<SetpointOutEventArgs> { }
    public class SetpointOutEventArgs : ComponentEventArgs<int> {
        public SetpointOutEventArgs() { }
        /// <summary>
        /// When propertyName is omitted, it is filled in with the calling member's name.
        /// </summary>
        public SetpointOutEventArgs(int value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
