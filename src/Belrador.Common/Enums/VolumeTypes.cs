/*
 * Named volume sizes; GetTrueVolumeML gives Unknown, the first member, zero millilitres.
 */
namespace Belrador.Common.Enums
{
    public enum VolumeTypes
    {
        Unknown,
        TwoMicroliters,
        EightMicroliters,
        TwentyMicroliters,
        FiftyMicroliters,
        HundredMicroliters,
        ThreeFiftyMicroliters,
        SevenFiftyMicroliters,
        OneThousandFiveHundredMicroliters
    }
}
