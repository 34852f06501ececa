/*
 * Builds and decodes Modbus RTU frames for slave address 1. Builders fill a zeroed array in place,
 * with each 16-bit field high byte first, and add the CRC last over everything before it. Decoders
 * expect reply data to start at index 3 and swap each byte pair back for BitConverter on a
 * little-endian machine.
 */
using System;
using Belrador.Modbus.Extensions;

namespace Belrador.Modbus.Utils
{
    internal static class ModbusHelper
    {
        #region Internal Static Methods

        /// <summary>
        /// BitConverter gives the low byte first on a little-endian machine. So address 0x0102
        /// lands as 0x01 at index 2 and 0x02 at index 3.
        /// </summary>
        internal static void AppendAddressBytes(byte[] messageBytes, byte[] addressBytes)
        {
            messageBytes[2] = addressBytes[1];
            messageBytes[3] = addressBytes[0];
        }

        internal static void AppendCRCBytes(byte[] messageBytes)
        {
            var crcbytes = GenerateCRCByteArray(messageBytes);
            // The CRC goes low byte first into the last two slots, which GenerateCRCByteArray
            // leaves out of its sum.
            messageBytes[messageBytes.Length - 2] = crcbytes[0];
            messageBytes[messageBytes.Length - 1] = crcbytes[1];
        }

        internal static void AppendFloatValueBytes(byte[] writeRequest, byte[] floatValues)
        {
            // Swaps the bytes within each 16-bit word and keeps the low word first, giving byte
            // order 1,0,3,2. ConvertByteArrayToFloat undoes this.
            writeRequest[7] = floatValues[1];
            writeRequest[8] = floatValues[0];
            writeRequest[9] = floatValues[3];
            writeRequest[10] = floatValues[2];
        }

        internal static void AppendHeaderBytes(byte[] messageBytes, Enums.ModbusFunction function)
        {
            messageBytes[0] = 0x01;
            messageBytes[1] = function.AsByte();
        }

        internal static void AppendMultiIntValueBytes(byte[] writeRequest, byte[] values)
        {
            var length = values.Length;
            for (var index = 0; index < length; index += 2)
            {
                writeRequest[7 + index] = values[index + 1];
                writeRequest[8 + index] = values[index];
            }

        }

        internal static void AppendIntValueBytes(byte[] writeRequest, byte[] intValues)
        {
            writeRequest[7] = intValues[1];
            writeRequest[8] = intValues[0];
        }

        internal static void AppendRegisterCountBytes(byte[] messageBytes, byte[] registerCountBytes)
        {
            messageBytes[4] = registerCountBytes[1];
            messageBytes[5] = registerCountBytes[0];
        }

        internal static void AppendSizeOfWriteBytes(byte[] writeRequest, int registerCount)
        {
            // The byte count is taken from registerCount, not values.Length, so the two must
            // agree; registerCount 2 gives 4.
            writeRequest[6] = (byte)(2 * registerCount);
        }

        internal static void AppendValueBasedOnSize(byte[] writeRequest, byte[] values)
        {
            // Every even length ends up with each byte pair swapped, starting at index 7. Lengths
            // 0 and 3, and any odd length, leave the data bytes zero.
            if (values.Length == 4)
            {
                AppendFloatValueBytes(writeRequest, values);
                return;
            }
            if (values.Length == 2)
            {
                AppendIntValueBytes(writeRequest, values);
                return;
            }
            if (values.Length > 4 && values.Length % 2 == 0)
                AppendMultiIntValueBytes(writeRequest, values);
        }

        internal static byte[] BuildReadRequest(int registerAddress, int registerCount)
        {
            var messageBytes = new byte[8];
            BuildMessageRequest(messageBytes, Enums.ModbusFunction.Read, registerAddress, registerCount);
            return messageBytes;
        }

        internal static byte[] BuildWriteRequest(byte[] values, int registerAddress, int registerCount)
        {
            // Nine fixed bytes plus the data: slave, function, address, count, byte count and CRC.
            // One 16-bit value gives an 11-byte frame.
            var writeRequest = new byte[9 + values.Length];

            AppendSizeOfWriteBytes(writeRequest, registerCount);

            AppendValueBasedOnSize(writeRequest, values);

            // This runs last because its final step computes the CRC over the byte count and
            // values already written.
            BuildMessageRequest(writeRequest, Enums.ModbusFunction.Write, registerAddress, registerCount);
            return writeRequest;
        }

        internal static float? ConvertByteArrayToFloat(byte[] array)
        {
            if (array is null || array.Length < 7)
                return null;

            try
            {
                // Data bytes 3 to 6 hold two big-endian words, low word first.
                var floatBytes = new[] { array[4], array[3], array[6], array[5] };
                return BitConverter.ToSingle(floatBytes, 0);
            }
            catch { }
            return null;
        }

        internal static uint? ConvertByteArrayToUInt(byte[] array, int addressIndex = 0)
        {
            if (array is null || array.Length < 7)
                return null;

            try
            {
                // Register i is read from bytes 3+2i (high) and 4+2i (low), so i = 1 uses bytes 5
                // and 6. An index past the buffer is caught and gives null.
                var intBytes = new[] { array[2 * addressIndex + 4], array[2 * addressIndex + 3] };
                return BitConverter.ToUInt16(intBytes, 0);
            }
            catch { }
            return null;
        }

        internal static bool IsCheckSumValid(byte[] readBuffer)
        {
            try
            {
                // Null input, or an array shorter than two bytes, lands in the catch and gives
                // false.
                var compareBytes = GenerateCRCByteArray(readBuffer);
                if (compareBytes[0] == readBuffer[readBuffer.Length - 2]
                    && compareBytes[1] == readBuffer[readBuffer.Length - 1])
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static byte[] ConvertFloatToByteArray(float floatValue)
        {
            try
            {
                return BitConverter.GetBytes(floatValue);
            }
            catch (Exception) { }
            return null;
        }
        internal static byte[] ConvertIntToByteArray(int intValue)
        {
            ushort number = 0;
            try
            {
                // Negative values and values above 65535 become a plain Exception that propagates
                // through WriteInt and SendWriteRequest.
                number = Convert.ToUInt16(intValue);
            }
            catch (OverflowException)
            {
                throw new Exception("Integer value entered is greater than 2 bytes");
            }

            try
            {
                return BitConverter.GetBytes(number);
            }
            catch (Exception) { }
            return new byte[1];
        }

        #endregion Internal Static Methods

        #region Private Static Methods

        private static void BuildMessageRequest(byte[] messageBytes, Enums.ModbusFunction function, int registerAddress, int registerCount)
        {
            AppendHeaderBytes(messageBytes, function);

            AppendAddressBytes(messageBytes, ConvertIntToByteArray(registerAddress));

            AppendRegisterCountBytes(messageBytes, ConvertIntToByteArray(registerCount));

            AppendCRCBytes(messageBytes);
        }

        private static byte[] GenerateCRCByteArray(byte[] buffer)
        {
            // CRC-16 as used by Modbus RTU: start at 0xFFFF, use the reflected polynomial 0xA001,
            // and shift out one bit per inner step. The last two bytes are skipped, so a frame can
            // be signed or checked with its CRC slots in place.
            ushort CRCFull = 0xFFFF;
            byte[] CRCTemp = new byte[2];

            for (int i = 0; i < buffer.Length - 2; i++)
            {
                CRCFull = (ushort)(CRCFull ^ buffer[i]);

                for (int j = 0; j < 8; j++)
                {
                    ushort CRCLSB = (ushort)(CRCFull & 0x0001);
                    CRCFull = (ushort)((CRCFull >> 1) & 0x7FFF);

                    if (CRCLSB == 1)
                        CRCFull = (ushort)(CRCFull ^ 0xA001);
                }
            }
            // Index 0 holds the low byte, which is the byte Modbus sends first.
            CRCTemp[1] = (byte)((CRCFull >> 8) & 0xFF);
            CRCTemp[0] = (byte)(CRCFull & 0xFF);
            return CRCTemp;
        }

        #endregion Private Static Methods
    }
}
