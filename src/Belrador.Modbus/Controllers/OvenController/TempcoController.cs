/*
 * Tempco model of OvenController: even parity, the Tempco register map, and defaults that select
 * Celsius and a J-type thermocouple input.
 */
using Belrador.Modbus.Constants;
using Belrador.Modbus.Controllers.OvenController.OvenRegisters;
using Belrador.Modbus.Enums;
using Prism.Events;
using System;
using System.IO.Ports;

namespace Belrador.Modbus.Controllers.OvenController
{
    internal class TempcoController : OvenController
    {
        public TempcoController(IEventAggregator eventAggregator, byte comport, int id = 0) : base(eventAggregator, comport, id)
        {

        }

        public override Parity Parity => Parity.Even;

        public override OvenControllerType ControllerType => OvenControllerType.Tempco;

        /// <summary>
        /// A new TempcoRegisters is created on each access.
        /// </summary>
        public override IOvenRegisters Registers { get => new TempcoRegisters();}

        public override bool SendDeviceDefaults()
        {
            // The && skips the input-type write if the format write fails; InputType is register 4
            // and the J-type code is 1.
            return SendTemperatureFormat(true) && WriteInt(Registers.InputType, TempcoConstants.J_TYPE_THERMOCOUPLE);
        }
    }
}
