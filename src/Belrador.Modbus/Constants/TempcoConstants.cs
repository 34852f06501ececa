/*
 * Tempco register addresses, format codes and scaling bounds; Tempco values travel as 16-bit
 * register words. Each low/high pair is handed to TempcoHelper together with a factor to convert
 * between engineering values and those words. Entries of -1 are registers OvenController never
 * addresses for Tempco; heater power, for instance, arrives as the third word of the block read at
 * CURRENT_TEMPERATURE_REGISTER.
 */
namespace Belrador.Modbus.Constants
{
    public static class TempcoConstants
    {
        public const int CONTROL_MODE_REGISTER = -1;
        public const int ACTUAL_TEMPERATURE_FORMAT_REGISTER = 5;
        public const int SETPOINT_TEMPERATURE_FORMAT_REGISTER = 5;
        public const int CURRENT_TEMPERATURE_REGISTER = 0x40;
        public const int SETPOINT_TEMPERATURE_REGISTER = 0;
        public const int HEAT_POWER_REGISTER = -1;
        public const int MODE_REGISTER = 0x46;
        public const int COMMAND_REGISTER = 0x48;
        public const int PID_REGISTER = 0xE;
        public const int INPUT_REGISTER = 4;

        public const int CELSIUS_FORMAT = 0;
        public const int FAHRENHEIT_FORMAT = 1;
        public const int J_TYPE_THERMOCOUPLE = 1;
        public const int AUTOTUNING_COMMAND = 0x6808;
        public const int SCALE_CONSTANT = 0xFFFF;
        public const float SCALE_LOW = 0x0;
        public const float SCALE_HIGH = 0xFFFF;
        /// <summary>
        /// TEMP_SCALE_LOW and TEMP_SCALE_HIGH lie 65535 apart, the same span as SCALE_CONSTANT.
        /// </summary>
        public const float TEMP_SCALE_LOW = -19999;
        public const float TEMP_SCALE_HIGH = 45536;
        public const float PROPORTIONAL_SCALE_LOW = 0x0000;
        public const float PROPORTIONAL_SCALE_HIGH = 0xFFFF;
        public const float INTEGRAL_SCALE_LOW = 0x0000;
        public const float INTEGRAL_SCALE_HIGH = 0xFFFF;
        public const float DERIVITIVE_SCALE_LOW = 0x0000;
        /// <summary>
        /// Evaluates to 6553.5.
        /// </summary>
        public const float DERIVITIVE_SCALE_HIGH = 0xFFFF / 10.0F;
    }
}
