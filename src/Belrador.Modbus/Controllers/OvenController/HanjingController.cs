/*
 * Abstract oven controller that adds nothing to its base; its constructor forwards the event
 * aggregator, port number and id, with id defaulting to 0.
 */
using Belrador.Modbus.Controllers.OvenController.OvenRegisters;
using Belrador.Modbus.Enums;
using Belrador.Modbus.DropDownOptions.OvenControllerType;
using Prism.Events;
using System.IO.Ports;

namespace Belrador.Modbus.Controllers.OvenController
{
    internal abstract class HanjingController : OvenController
    {
        public HanjingController(IEventAggregator eventAggregator, byte comport, int id = 0)
            : base(eventAggregator, comport, id) { }
    }
}
