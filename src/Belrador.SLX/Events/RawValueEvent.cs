/*
 * Prism publish/subscribe event whose subscribers receive a RawValueEventArgs payload.
 */
using Prism.Events;
namespace Belrador.SLX.Events
{
    public class RawValueEvent : PubSubEvent<RawValueEventArgs> { }
}
