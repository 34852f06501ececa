/*
 * Prism pub-sub event whose payload combines one overall data-received flag with the per-board
 * payloads it covers.
 */
namespace Belrador.SLX.Events
{
    using System.Collections.Generic;
    using Belrador.MVVM.Events;
    using Prism.Events;

    public class MultiUnicardDataReceivedEvent : PubSubEvent<MultiUnicardDataReceivedEventArgs> { }

    public class MultiUnicardDataReceivedEventArgs : GenericChangedEventArgs<bool>
    {
        /// <summary>
        /// Backing list owned by this payload; outside code sees it only through the read-only
        /// Unicards view.
        /// </summary>
        readonly List<DataReceivedEventArgs> _Unicards = new List<DataReceivedEventArgs>();

        public MultiUnicardDataReceivedEventArgs()
        {
            // Wraps the still-empty list, so Unicards is never null even without a value.
            Unicards = _Unicards.AsReadOnly();
        }

        public MultiUnicardDataReceivedEventArgs(bool value, List<DataReceivedEventArgs> unicards)
            : base(value, "DataReceived")
        {
            // Copies the caller's items, so later changes to the caller's list don't show here; a
            // null list throws.
            _Unicards.AddRange(unicards);
            Unicards = _Unicards.AsReadOnly();
        }

        public IReadOnlyCollection<DataReceivedEventArgs> Unicards { get; }
    }
}
