/*
 * Payload for the safety event: a bool state and a board number, plus a free-text message that
 * ToString puts into one readable line.
 */
namespace Belrador.SLX.Events {
    using System.Runtime.CompilerServices;
    using Belrador.SLX.Events.Base;

    public class SafetyEventArgs : ComponentEventArgs<bool> {
        public SafetyEventArgs() { }
        public SafetyEventArgs(bool value, string message, byte boardNumber, [CallerMemberName] string propertyName = null, object sender = null)
            : base(value, boardNumber, propertyName, sender) {
                Message = message;
        }
        /// <summary>
        /// Null after the parameterless constructor.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// For example, property "Temp", board 2 and message "over" give "Heater Safety Tripped
        /// [Temp] Board 2: over".
        /// </summary>
        public override string ToString() => string.Format("Heater Safety Tripped [{0}] Board {1}: {2}", PropertyName, BoardNumber, Message);
    }
}
