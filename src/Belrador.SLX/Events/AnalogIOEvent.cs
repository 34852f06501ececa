using System.Runtime.CompilerServices;
using Prism;
using Prism.Events;

namespace Belrador.SLX.Events
{
    /// <summary>
    /// The analog IO event publishes all analog events of the module that they are attached to.
    /// </summary>
    public class AnalogIOEvent : PubSubEvent<AnalogIOEventArgs>
    {

    }
}
