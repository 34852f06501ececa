namespace Belrador.Modbus.Enums
{
    public enum TemperautreDatatype
    {
        Int,
        Float
    };
}
