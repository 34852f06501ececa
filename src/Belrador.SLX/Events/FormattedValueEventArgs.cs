/*
 * Payload for FormattedValueEvent, handing a double value and board number to ComponentEventArgs.
 */
using System.Runtime.CompilerServices;
using Belrador.SLX.Events.Base;

namespace Belrador.SLX.Events
{
    public class FormattedValueEventArgs : ComponentEventArgs<double>
    {
        public FormattedValueEventArgs() : base() { }

        /// <summary>
        /// When propertyName is omitted, the compiler fills in the calling member's name.
        /// </summary>
        public FormattedValueEventArgs(double value, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null) : base(value, boardNumber, propertyName, sender)
        { }
    }
}
