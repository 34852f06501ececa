/*
 * Translates a ModbusFunction into the function-code byte that ModbusHelper writes at index 1 of
 * each request frame. Read and Write map to their ModbusConstants codes, and any other value gives
 * 0x00.
 */
using Belrador.Modbus.Constants;
using Belrador.Modbus.Enums;

namespace Belrador.Modbus.Extensions
{
    public static class ModbusFunctionExtensions
    {
        #region Public Static Methods

        public static byte AsByte(this ModbusFunction function)
        {
            switch (function)
            {
                case ModbusFunction.Read:
                    return ModbusConstants.MODBUS_READ_FUNCTION_CODE;

                case ModbusFunction.Write:
                    return ModbusConstants.MODBUS_WRITE_FUNCTION_CODE;
            }
            return 0x00;
        }

        #endregion Public Static Methods
    }
}
