/*
 * Names the two encodings a temperature value can take: integer or float.
 */
namespace Belrador.Modbus.Enums
{
    public enum TemperatureDataType
    {
        Int,
        Float
    };
}
