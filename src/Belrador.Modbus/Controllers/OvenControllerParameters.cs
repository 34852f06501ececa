/*
 * Plain settings holder for choosing an oven controller. Parity has no setter, initializer or
 * constructor assignment, so it always reads Parity.None.
 */
using Belrador.Modbus.Enums;
using Prism.Events;

namespace Belrador.Modbus.Controllers
{
    public class OvenControllerParameters : IModbusControllerParameters
    {
        public byte Comport { get; set; }

        public System.IO.Ports.Parity Parity { get; }

        public IEventAggregator EventAggregator { get; set; }

        public OvenControllerType OvenController { get; set; }
    }
}
