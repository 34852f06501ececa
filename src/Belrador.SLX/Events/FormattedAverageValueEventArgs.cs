/*
 * Payload for FormattedAverageValueEvent, handing a double value and board number to
 * ComponentEventArgs.
 */
using System.Runtime.CompilerServices;
using Belrador.SLX.Events.Base;

namespace Belrador.SLX.Events
{
    public class FormattedAverageValueEventArgs : ComponentEventArgs<double>
    {
        public FormattedAverageValueEventArgs() : base() { }

        /// <summary>
        /// When propertyName is omitted, the compiler fills in the calling member's name.
        /// </summary>
        public FormattedAverageValueEventArgs(double value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null) : base(value, boardNumber, propertyName, sender)
        { }
    }
}
