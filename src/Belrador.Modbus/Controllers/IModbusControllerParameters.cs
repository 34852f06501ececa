/*
 * Exposes the serial port number and parity a Modbus controller is configured with.
 */
using System.IO.Ports;

namespace Belrador.Modbus.Controllers
{
    public interface IModbusControllerParameters
    {
        public byte Comport { get;}
        public Parity Parity { get; }
    }
}
