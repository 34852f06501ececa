/*
 * Converts raw 16-bit Tempco register values to and from scaled readings, with dp as a
 * decimal-point divisor.
 */
using System.Collections.Generic;

namespace Belrador.Modbus.Utils
{
    internal static class TempcoHelper
    {
        #region Internal Static Methods

        internal static float? ConvertTempcoResponse(uint? message, float low, float high, int dp = 10)
        {
            float? rtnValue = null;
            if (message == null)
                return rtnValue;

            // Maps 0..65535 onto low..high, then divides by dp. For example, low 0, high 1000 and
            // raw 32768 give about 500.008, then 50.0008. A dp of 0 skips the division.
            var rescale = (high - low) / ushort.MaxValue;
            rtnValue = message * rescale + low;

            if (dp != 0)
                rtnValue /= dp;

            return rtnValue;
        }

        internal static uint? GenerateTempcoMessage(float? actual, float low, float high, int dp = 10)
        {
            float? intValue = null;
            if (actual == null)
                return (uint?)intValue;

            // This is the inverse of ConvertTempcoResponse. For example, 50 with dp 10, low 0 and
            // high 1000 gives 32767.5, which the cast truncates to 32767.
            if (dp != 0)
                actual *= dp;

            var rescale = ushort.MaxValue / (high - low);

            intValue = rescale * (actual - low);

            return (uint?)intValue;
        }

        internal static byte[] ConvertListToByteArray(List<uint?> intValues)
        {
            int count = intValues.Count * 2;
            byte[] returnArray = new byte[count];
            for (int i = 0; i < count; i += 2)
            {
                // Entries must be non-null and at most 65535, or this throws. Each pair comes out
                // in machine order for BuildWriteRequest to swap.
                byte[] intbytes = ModbusHelper.ConvertIntToByteArray((int)intValues[i / 2].Value);
                returnArray[i] = intbytes[0];
                returnArray[i+1] = intbytes[1];
            }
            return returnArray;
        }
       
        #endregion Internal Static Methods
    }
}
