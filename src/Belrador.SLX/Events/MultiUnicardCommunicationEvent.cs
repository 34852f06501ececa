/*
 * Prism pub-sub event whose payload combines one overall communication flag with the per-board
 * payloads it covers.
 */
namespace Belrador.SLX.Events
{
    using System.Collections.Generic;
    using Belrador.MVVM.Events;
    using Prism.Events;

    public class MultiUnicardCommunicationEvent : PubSubEvent<MultiUnicardCommunicationEventArgs> { }

    public class MultiUnicardCommunicationEventArgs : GenericChangedEventArgs<bool>
    {
        /// <summary>
        /// Backing list owned by this payload; outside code sees it only through the read-only
        /// Unicards view.
        /// </summary>
        readonly List<UnicardCommunicationEventArgs> _Unicards = new List<UnicardCommunicationEventArgs>();

        public MultiUnicardCommunicationEventArgs()
        {
            // Wraps the still-empty list, so Unicards is never null even without a value.
            Unicards = _Unicards.AsReadOnly();
        }

        public MultiUnicardCommunicationEventArgs(bool value, List<UnicardCommunicationEventArgs> unicards)
            : base(value, "IsCommunicating")
        {
            // Copies the caller's items, so later changes to the caller's list don't show here; a
            // null list throws.
            _Unicards.AddRange(unicards);
            Unicards = _Unicards.AsReadOnly();
        }

        public IReadOnlyCollection<UnicardCommunicationEventArgs> Unicards { get; }
    }
}
