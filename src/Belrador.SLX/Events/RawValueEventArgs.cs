/*
 * Payload for RawValueEvent, handing a double value and board number to ComponentEventArgs.
 */
using System.Runtime.CompilerServices;
using Belrador.SLX.Events.Base;

namespace Belrador.SLX.Events
{
    public class RawValueEventArgs : ComponentEventArgs<double>
    {
        public RawValueEventArgs() : base() { }

        /// <summary>
        /// When propertyName is omitted, the compiler fills in the calling member's name.
        /// </summary>
        public RawValueEventArgs(double value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null) : base(value, boardNumber, propertyName, sender)
        { }
    }
}
