/*
 * Payload for AverageValueEvent, handing a double value and board number to ComponentEventArgs.
 */
using System.Runtime.CompilerServices;
using Belrador.SLX.Events.Base;

namespace Belrador.SLX.Events
{
    public class AverageValueEventArgs : ComponentEventArgs<double>
    {
        public AverageValueEventArgs() : base() { }

        /// <summary>
        /// When propertyName is omitted, the compiler fills in the calling member's name.
        /// </summary>
        public AverageValueEventArgs(double value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null) : base(value, boardNumber, propertyName, sender)
        { }
    }
}
