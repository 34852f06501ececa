/*
 * Declares the two-position valve pub-sub event and its payload together; the payload carries a
 * bool position with a board number that callers may leave out.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.MVVM.Events;
    using Belrador.SLX.Events.Base;
    using Prism.Events;

    public class TwoPosValveEvent : PubSubEvent<TwoPosValveEventArgs> { }
    public class TwoPosValveEventArgs : ComponentEventArgs<bool> {
        public TwoPosValveEventArgs() { }
        /// <summary>
        /// Passes board 0; a call such as (true, 3) picks the byte overload instead, since 3
        /// converts to byte.
        /// </summary>
        public TwoPosValveEventArgs(bool value, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, 0, propertyName, sender) { }
        public TwoPosValveEventArgs(bool value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) { }
    }
}
