/*
 * Maps each register role to one controller model's Modbus address, so OvenController code can
 * look up the format and input-type registers by role.
 */
namespace Belrador.Modbus.Controllers.OvenController.OvenRegisters
{
    public interface IOvenRegisters
    {
        public int ActualTemperatureFormat { get; }
        public int SetpointTemperatureFormat { get; }

        public int CurrentTemperatureValue { get; }
        public int SetpointTemperatureValue { get; }
        public int HeaterPower { get; }
        public int CurrentOperation { get; }
        public int Command { get; }
        public int PID { get; }
        public int InputType { get; }

    }
}
