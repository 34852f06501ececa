/*
 * Prism publish/subscribe event whose subscribers receive an AverageValueEventArgs payload.
 */
using Prism.Events;
namespace Belrador.SLX.Events
{
    public class AverageValueEvent : PubSubEvent<AverageValueEventArgs> { }
}
