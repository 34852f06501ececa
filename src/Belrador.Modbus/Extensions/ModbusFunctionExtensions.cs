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
                    return 0x03;

                case ModbusFunction.Write:
                    return 0x10;
            }
            return 0x00;
        }

        #endregion Public Static Methods
    }
}
