/*
 * Maps an oven controller type to a new controller built with the given event aggregator, port
 * number and id. Watlow and Tempco are the cases handled; any other value yields null, so callers
 * must check the result.
 */
using Belrador.Modbus.DropDownOptions.OvenControllerType;
using Belrador.Modbus.Enums;
using Prism.Events;

namespace Belrador.Modbus.Controllers.OvenController
{
    public static class OvenControllerFactory
    {
        public static OvenController GenerateOvenController(IEventAggregator eventAggregator, OvenControllerType ovenControllerType, byte comport = 0, int id = 0)
        {
            switch (ovenControllerType)
            {
                case OvenControllerType.Watlow:
                    return new WatlowController(eventAggregator, comport, id);

                case OvenControllerType.Tempco:
                    return new TempcoController(eventAggregator, comport, id);

                default:
                    return null;
            }
        }
    }
}
