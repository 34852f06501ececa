/*
 * Prism publish/subscribe event whose subscribers receive a FormattedAverageValueEventArgs
 * payload.
 */
using Prism.Events;
namespace Belrador.SLX.Events
{
    public class FormattedAverageValueEvent : PubSubEvent<FormattedAverageValueEventArgs> { }
}
