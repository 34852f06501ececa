/*
 * Supplies dropdown options for oven controller types, each pairing a type with its label from
 * GetDisplayName. The static list is built once, when the collection class is first used. It holds
 * Watlow then Tempco, the same two types OvenControllerFactory builds.
 */
using Belrador.Common.Collections.OptionModels;
using Belrador.Modbus.Extensions;
using System.Collections.ObjectModel;

namespace Belrador.Modbus.DropDownOptions.OvenControllerType
{
    using Belrador.Modbus.Enums;

    public sealed class OvenControllerTypeOption : OptionModelBase<OvenControllerType>
    {
        #region Public Constructors

        public OvenControllerTypeOption() { }

        public OvenControllerTypeOption(OvenControllerType value)
            : base(value.GetDisplayName(), value)
        { }

        #endregion Public Constructors
    }

    public static class OvenControllerTypeOptionCollection
    {
        #region Public Fields

        /// <summary>
        /// This is a public, mutable static field, so every consumer shares this one collection
        /// instance.
        /// </summary>
        public static ObservableCollection<OvenControllerTypeOption> OvenControllerTypeOptions = GetOvenControllerTypeOptions();

        #endregion Public Fields

        #region Private Static Methods

        private static ObservableCollection<OvenControllerTypeOption> GetOvenControllerTypeOptions()
        {
            return new ObservableCollection<OvenControllerTypeOption> {
                new OvenControllerTypeOption(OvenControllerType.Watlow),
                new OvenControllerTypeOption(OvenControllerType.Tempco)
            };
        }

        #endregion Private Static Methods
    }
}
