/*
 * Shared Modbus values: function codes, expected reply lengths, data-kind tags, temperature
 * variance limits and the setpoint that switches a heater off.
 */
namespace Belrador.Modbus.Constants
{
    public static class ModbusConstants
    {
        public const byte MODBUS_READ_FUNCTION_CODE = 0x03;
        public const byte MODBUS_WRITE_FUNCTION_CODE = 0x10;

        /// <summary>
        /// A 7-byte read reply is slave address, function code, byte count, two data bytes and a
        /// two-byte CRC; a float carries four data bytes, giving 9.
        /// </summary>
        public const int MODBUS_READ_INT_RESPONSE_SIZE = 7;
        public const int MODBUS_READ_FLOAT_RESPONSE_SIZE = 9;
        public const int MODBUS_WRITE_RESPONSE_SIZE = 8;
        public const int INTEGER_DATA = 1;
        public const int FLOAT_DATA = 2;
        public const float ACCEPTABLE_TEMPERATURE_VARIANCE_MAX = 1.1F;
        public const float ACCEPTABLE_TEMPERATURE_VARIANCE_MIN = 0.9F;
        public const float OFF_SETPOINT = 0F;
    }
}
