/*
 * Watlow register addresses and temperature-format codes; setpoints are written as floats spanning
 * two registers. The three -1 entries are never read from this class by OvenController.
 */
namespace Belrador.Modbus.Constants
{
    public static class WatlowConstants
    {
        public const int CONTROL_MODE_REGISTER = 1880;
        public const int ACTUAL_TEMPERATURE_FORMAT_REGISTER = 1838;
        public const int SETPOINT_TEMPERATURE_FORMAT_REGISTER = 2510;
        public const int CURRENT_TEMPERATURE_REGISTER = 360;
        public const int SETPOINT_TEMPERATURE_REGISTER = 2160;
        public const int HEAT_POWER_REGISTER = 1904;
        /*ONLY TEMPCO*/
        public const int MODE_REGISTER = -1;
        public const int COMMAND_REGISTER = -1;
        public const int PID_REGISTER = -1;

        public const int CELSIUS_FORMAT = 15;
        public const int FAHRENHEIT_FORMAT = 30;

    }
}
