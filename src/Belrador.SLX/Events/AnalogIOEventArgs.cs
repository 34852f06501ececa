using Belrador.SLX.Events.Base;


using System.Runtime.CompilerServices;
namespace Belrador.SLX.Events
{
    /// <summary>
    /// The analog IO event sends the affected value, and if it is on the first 
    /// or second board.
    /// </summary>
    public class AnalogIOEventArgs : ComponentEventArgs<double>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AnalogIOEventArgs()
        {
        }

        /// <summary>
        /// Instantiates an event with a value changed event, and 
        /// the board that the value is on.
        /// </summary>
        /// <param name="value">The value that is affected.</param>
        /// <param name="boardNumber">Determines if the property is on the first or second board.</param>
        public AnalogIOEventArgs(double value, byte boardNumber,
            [CallerMemberName] string propertyName = null,
            object sender = null) : base(value, boardNumber, propertyName, sender)
        {

        }
    }
}
