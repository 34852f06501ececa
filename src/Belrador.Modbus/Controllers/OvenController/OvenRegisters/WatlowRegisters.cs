/*
 * Watlow register addresses through IOvenRegisters, matching WatlowConstants; for Watlow,
 * SendTemperatureFormat writes both the actual-format register (1838) and the separate
 * setpoint-format register (2510).
 */
namespace Belrador.Modbus.Controllers.OvenController.OvenRegisters
{
    public class WatlowRegisters : IOvenRegisters
    {
        public int ActualTemperatureFormat => 1838;

        public int SetpointTemperatureFormat => 2510;

        public int CurrentTemperatureValue => 360;

        public int SetpointTemperatureValue => 2160;

        public int HeaterPower => 1904;

        public int CurrentOperation => throw new System.NotImplementedException();

        public int Command => throw new System.NotImplementedException();

        public int PID => throw new System.NotImplementedException();

        public int InputType => throw new System.NotImplementedException();
    }
}
