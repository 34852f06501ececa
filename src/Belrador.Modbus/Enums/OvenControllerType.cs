/*
 * Selects which register map, data encoding and code branch each OvenController operation uses.
 */
namespace Belrador.Modbus.Enums
{
    public enum OvenControllerType
    {
        Watlow,
        Tempco,
    }
}
