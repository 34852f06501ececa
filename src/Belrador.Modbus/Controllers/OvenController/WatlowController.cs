/*
 * Watlow model of OvenController: no parity, the Watlow register map, and defaults that only
 * switch the temperature formats to Celsius.
 */
using Belrador.Modbus.Controllers.OvenController.OvenRegisters;
using Belrador.Modbus.Enums;
using Prism.Events;
using System;
using System.IO.Ports;

namespace Belrador.Modbus.Controllers.OvenController
{
    internal class WatlowController : OvenController
    {
        public WatlowController(IEventAggregator eventAggregator, byte comport, int id = 0) : base(eventAggregator, comport, id)
        {

        }

        public override Parity Parity => Parity.None;

        public override OvenControllerType ControllerType => OvenControllerType.Watlow;

        /// <summary>
        /// Returns a new WatlowRegisters on each access.
        /// </summary>
        public override IOvenRegisters Registers => new WatlowRegisters();

        public override bool SendDeviceDefaults()
        {
            return SendTemperatureFormat(true);
        }
    }
}
