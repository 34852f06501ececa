/*
 * Prism pub-sub event whose payload combines one overall data-processed flag with the per-board
 * payloads it covers.
 */
namespace Belrador.SLX.Events
{
    using System.Collections.Generic;
    using Belrador.MVVM.Events;
    using Prism.Events;

    public class MultiUnicardDataProcessedEvent : PubSubEvent<MultiUnicardDataProcessedEventArgs> { }

    public class MultiUnicardDataProcessedEventArgs : GenericChangedEventArgs<bool>
    {
        /// <summary>
        /// Backing list owned by this payload; outside code sees it only through the read-only
        /// Unicards view.
        /// </summary>
        readonly List<DataProcessedEventArgs> _Unicards = new List<DataProcessedEventArgs>();

        public MultiUnicardDataProcessedEventArgs()
        {
            // Wraps the still-empty list, so Unicards is never null even without a value.
            Unicards = _Unicards.AsReadOnly();
        }

        public MultiUnicardDataProcessedEventArgs(bool value, List<DataProcessedEventArgs> unicards)
            : base(value, "DataProcessed")
        {
            // Copies the caller's items, so later changes to the caller's list don't show here; a
            // null list throws.
            _Unicards.AddRange(unicards);
            Unicards = _Unicards.AsReadOnly();
        }

        public IReadOnlyCollection<DataProcessedEventArgs> Unicards { get; }
    }
}
