/*
 * Supplies fixed register addresses through IOvenRegisters: temperature at 2, setpoint at 14,
 * heater power at 57, current operation at 22 and PID at 51.
 */
namespace Belrador.Modbus.Controllers.OvenController.OvenRegisters
{
    public class HanjingRegisters : IOvenRegisters
    {
        public int ActualTemperatureFormat => throw new System.NotImplementedException();

        public int SetpointTemperatureFormat => throw new System.NotImplementedException();

        public int CurrentTemperatureValue => 2;

        public int SetpointTemperatureValue => 14;

        public int HeaterPower => 57;

        public int CurrentOperation => 22;

        public int Command => throw new System.NotImplementedException();

        public int PID => 51;

        public int InputType => throw new System.NotImplementedException();
    }
}
