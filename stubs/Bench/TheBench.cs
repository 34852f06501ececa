// Stand-in: the simulated instrument bench that this machine lacks, as one list: the FTDI chips
// with their D2XX nodes, the PC's COM ports, and the devices attached to them.
using FTD2XX_NET;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bench
{
    /// <summary>A device on a COM port: it is handed each request and answers with bytes, or null for no answer.</summary>
    internal interface IAttachedDevice
    {
        byte[] Answer(byte[] request);
    }

    internal sealed class FtdiChip
    {
        internal FtdiChip(FTDI.FT_DEVICE type, string serialNumber)
        {
            Type = type;
            SerialNumber = serialNumber;
        }

        internal FTDI.FT_DEVICE Type { get; }
        internal string SerialNumber { get; }
        internal byte[] UserArea { get; } = new byte[64];
    }

    /// <summary>One D2XX node: a chip's channel, with its own description, serial number, location and virtual COM port.</summary>
    internal sealed class FtdiNode
    {
        internal FtdiNode(FtdiChip chip, string description, string serialNumber, uint locId, string comPort)
        {
            Chip = chip;
            Description = description;
            SerialNumber = serialNumber;
            LocId = locId;
            ComPort = comPort;
        }

        internal FtdiChip Chip { get; }
        internal string Description { get; }
        internal string SerialNumber { get; }
        internal uint LocId { get; }
        internal string ComPort { get; }
    }

    internal static class TheBench
    {
        private static readonly FtdiChip _7016D = new FtdiChip(FTDI.FT_DEVICE.FT_DEVICE_4232H, "FT7016D");
        private static readonly FtdiChip _ZenoLogger = new FtdiChip(FTDI.FT_DEVICE.FT_DEVICE_232R, "FTZENO01");

        internal static readonly IReadOnlyList<FtdiNode> Nodes = new[]
        {
            new FtdiNode(_7016D, "7016D A", "FT7016DA", 0x1011, "COM3"),
            new FtdiNode(_7016D, "7016D B", "FT7016DB", 0x1012, "COM4"),
            new FtdiNode(_7016D, "7016D C", "FT7016DC", 0x1013, "COM5"),
            new FtdiNode(_7016D, "7016D D", "FT7016DD", 0x1014, "COM6"),
            new FtdiNode(_ZenoLogger, "Zeno Logger", "FTZENO01", 0x1021, "COM7"),
        };

        /// <summary>The COM ports and what is attached to each (null: nothing).</summary>
        internal static readonly IReadOnlyDictionary<string, IAttachedDevice> ComPorts = new Dictionary<string, IAttachedDevice>
        {
            ["COM3"] = new UnicardBoard(1),
            ["COM4"] = null,
            ["COM5"] = null,
            ["COM6"] = new ImsController(),
            ["COM7"] = null,
            ["COM9"] = ModbusOven.Tempco(),
            ["COM10"] = ModbusOven.Watlow(),
        };

        /// <summary>Hands a request to what is attached to the port; its answer, empty when there is none.</summary>
        internal static byte[] Send(string comPort, byte[] request)
        {
            return ComPorts[comPort]?.Answer(request) ?? Array.Empty<byte>();
        }
    }

    /// <summary>A Unicard board answers the 16-byte load command (0x80 ... 0x0D) with 32 bytes, the first its board number.</summary>
    internal sealed class UnicardBoard : IAttachedDevice
    {
        private readonly byte _BoardNumber;

        internal UnicardBoard(byte boardNumber)
        {
            _BoardNumber = boardNumber;
        }

        public byte[] Answer(byte[] request)
        {
            if (request.Length != 16 || request[0] != 0x80 || request[15] != 0x0D)
                return null;

            var answer = new byte[32];
            answer[0] = _BoardNumber;
            return answer;
        }
    }

    /// <summary>An IMS motor controller answers each line ending in CR: PR AL with its LRC byte with its parameters, anything else with ?.</summary>
    internal sealed class ImsController : IAttachedDevice
    {
        private const string PARAMETERS = "A=1000000\r\nD=1000000\r\nHC=5\r\nMS=256\r\nRC=25\r\nVI=1000\r\nVM=768000\r\n";

        public byte[] Answer(byte[] request)
        {
            if (request.Length == 0 || request[request.Length - 1] != 0x0D)
                return null;

            return Encoding.ASCII.GetBytes(IsPrintAll(request) ? PARAMETERS : "?\r\n");
        }

        // "PR AL", its LRC (the two's complement of the byte sum, top bit set), CR
        private static bool IsPrintAll(byte[] line)
        {
            var command = Encoding.ASCII.GetBytes("PR AL");
            return line.Length == command.Length + 2
                && line.Take(command.Length).SequenceEqual(command)
                && line[command.Length] == (byte)((-command.Sum(b => b) & 0xFF) | 0x80);
        }
    }

    /// <summary>
    /// An oven controller, Modbus RTU slave 1: 16-bit holding registers, read with function 03 and
    /// written with function 16. A request with a wrong CRC or for another slave gets no answer.
    /// </summary>
    internal sealed class ModbusOven : IAttachedDevice
    {
        private const byte SLAVE = 1;
        private readonly Dictionary<int, ushort> _Registers;
        private readonly Dictionary<int, int> _Aliases;

        private ModbusOven(Dictionary<int, ushort> registers, Dictionary<int, int> aliases)
        {
            _Registers = registers;
            _Aliases = aliases;
        }

        /// <summary>Process temperature 25.0 C in register 64 (raw = 10 x C + 19999); register 65 answers with the setpoint, register 0.</summary>
        internal static ModbusOven Tempco() => new ModbusOven(new Dictionary<int, ushort> { [64] = 20249 }, new Dictionary<int, int> { [65] = 0 });

        /// <summary>Process temperature 25.0f in registers 360-361, low word first.</summary>
        internal static ModbusOven Watlow()
        {
            var bits = BitConverter.SingleToInt32Bits(25.0f);
            return new ModbusOven(new Dictionary<int, ushort> { [360] = (ushort)bits, [361] = (ushort)(bits >> 16) }, new Dictionary<int, int>());
        }

        public byte[] Answer(byte[] request)
        {
            if (request.Length < 8 || request[0] != SLAVE || Crc(request, request.Length - 2) != (request[request.Length - 2] | request[request.Length - 1] << 8))
                return null;

            var address = request[2] << 8 | request[3];
            var count = request[4] << 8 | request[5];
            var answer = new List<byte>();

            lock (_Registers)
            {
                switch (request[1])
                {
                    case 0x03:
                        answer.AddRange(new[] { SLAVE, request[1], (byte)(2 * count) });
                        for (var i = 0; i < count; i++)
                        {
                            _Registers.TryGetValue(Resolve(address + i), out var value);
                            answer.Add((byte)(value >> 8));
                            answer.Add((byte)value);
                        }
                        break;

                    case 0x10:
                        if (request.Length != 9 + 2 * count || request[6] != 2 * count)
                            return null;
                        for (var i = 0; i < count; i++)
                            _Registers[Resolve(address + i)] = (ushort)(request[7 + 2 * i] << 8 | request[8 + 2 * i]);
                        answer.AddRange(request.Take(6));
                        break;

                    default:
                        return null;
                }
            }

            var crc = Crc(answer, answer.Count);
            answer.Add((byte)crc);
            answer.Add((byte)(crc >> 8));
            return answer.ToArray();
        }

        private int Resolve(int register) => _Aliases.TryGetValue(register, out var alias) ? alias : register;

        private static int Crc(IReadOnlyList<byte> bytes, int count)
        {
            var crc = 0xFFFF;
            for (var i = 0; i < count; i++)
            {
                crc ^= bytes[i];
                for (var bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }
    }
}
