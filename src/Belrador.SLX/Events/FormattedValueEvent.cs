/*
 * Prism publish/subscribe event whose subscribers receive a FormattedValueEventArgs payload.
 */
using Prism.Events;
namespace Belrador.SLX.Events
{
    public class FormattedValueEvent : PubSubEvent<FormattedValueEventArgs> { }
}
