/*
 * Returns the label shown for an oven controller type in the dropdown options. Watlow and Tempco
 * have names; any other value falls back to the string Error.
 */
using Belrador.Modbus.Enums;

namespace Belrador.Modbus.Extensions
{
    internal static class OvenControllerTypeExtensions
    {
        #region Public Static Methods

        public static string GetDisplayName(this OvenControllerType ovenConfig)
        {
            switch (ovenConfig)
            {
                case OvenControllerType.Watlow:
                    return "Watlow";

                case OvenControllerType.Tempco:
                    return "Tempco";
            }
            return "Error";
        }

        #endregion Public Static Methods
    }
}
