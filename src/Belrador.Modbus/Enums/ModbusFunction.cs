/*
 * Modbus function codes: 0x03 reads holding registers and 0x10 writes multiple registers.
 */
namespace Belrador.Modbus.Enums
{
    public enum ModbusFunction
    {
        Read = 0x03,
        Write = 0x10
    }
}
