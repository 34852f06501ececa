/*
 * Declares the MPOS bit pub-sub event and its payload together; the payload carries a bool tagged
 * with a board number.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;
    using Prism.Events;

    public class MPOSBitEvent : PubSubEvent<MPOSBitEventArgs> { }
    public class MPOSBitEventArgs : ComponentEventArgs<bool> {
        public MPOSBitEventArgs() { }
        /// <summary>
        /// When propertyName is omitted, it is filled in with the calling member's name.
        /// </summary>
        public MPOSBitEventArgs(bool value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
