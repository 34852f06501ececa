/*
 * Turns a VolumeTypes member into millilitres. GetTrueVolumeML maps each named size through a
 * fixed table, and GetMaskedVolumeML rounds that figure to the two decimals a millilitre field
 * shows, so the two results can differ for the smallest sizes.
 */
using Belrador.Common.Enums;
using System;

namespace Belrador.Common.Extensions
{
    public static class VolumeTypesExtensions
    {
        /// <summary>
        /// The named volume in millilitres. Ex: TwoMicroliters -> 0.002
        /// </summary>
        public static double GetTrueVolumeML(this VolumeTypes volumeType)
        {
            // Unknown falls to the default and gives 0, as does any integer cast to VolumeTypes
            // that no case lists.
            switch (volumeType)
            {
                case VolumeTypes.TwoMicroliters:
                    return 0.002;
                case VolumeTypes.EightMicroliters:
                    return 0.008;
                case VolumeTypes.TwentyMicroliters:
                    return 0.02;
                case VolumeTypes.FiftyMicroliters:
                    return 0.05;
                case VolumeTypes.HundredMicroliters:
                    return 0.1;
                case VolumeTypes.ThreeFiftyMicroliters:
                    return 0.35;
                case VolumeTypes.SevenFiftyMicroliters:
                    return 0.75;
                case VolumeTypes.OneThousandFiveHundredMicroliters:
                    return 1.5;
                default:
                    return 0d;
            }
        }

        /// <summary>
        /// The volume as a two-decimal millilitre field shows it. Ex: EightMicroliters -> 0.01
        /// </summary>
        public static double GetMaskedVolumeML(this VolumeTypes volumeType)
        {
            // Math.Round to 2 places turns 0.008 into 0.01 and 0.002 into 0, while 0.35 and 1.5
            // stay as they are.
            return Math.Round(volumeType.GetTrueVolumeML(), 2);
        }
    }
}
