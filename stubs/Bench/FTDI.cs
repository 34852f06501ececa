// Stand-in for FTDI's D2XX .NET wrapper (FTD2XX_NET.FTDI) and its driver, working on the chips
// of the simulated bench (TheBench.cs); only the members that Belrador.FTDI calls.
using Bench;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FTD2XX_NET
{
    public class FTDI
    {
        /// <summary>
        /// The real FT_STATUS has more values than these six.
        /// </summary>
        public enum FT_STATUS
        {
            FT_OK,
            FT_INVALID_HANDLE,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED,
            FT_INVALID_PARAMETER,
            FT_INCORRECT_DEVICE
        }

        public enum FT_DEVICE
        {
            FT_DEVICE_BM,
            FT_DEVICE_2232,
            FT_DEVICE_232R,
            FT_DEVICE_2232H,
            FT_DEVICE_4232H
        }

        /// <summary>
        /// The real node also carries Flags, ID and ftHandle, which this one lacks.
        /// </summary>
        public class FT_DEVICE_INFO_NODE
        {
            public FT_DEVICE Type;
            public uint LocId;
            public string SerialNumber;
            public string Description;
        }

        public class FT_EEPROM_DATA
        {
            public string SerialNumber;
        }

        public class FT2232_EEPROM_STRUCTURE : FT_EEPROM_DATA { }

        public class FT2232H_EEPROM_STRUCTURE : FT_EEPROM_DATA
        {
            public bool AIsVCP;
        }

        public class FT232R_EEPROM_STRUCTURE : FT_EEPROM_DATA
        {
            public bool RIsD2XX;
        }

        public class FT4232H_EEPROM_STRUCTURE : FT_EEPROM_DATA
        {
            public bool AIsVCP, BIsVCP, CIsVCP, DIsVCP;
            public bool ARIIsTXDEN, BRIIsTXDEN, CRIIsTXDEN, DRIIsTXDEN;
        }

        // D2XX opens a device for one handle at a time: the nodes that some handle holds open
        private static readonly HashSet<FtdiNode> _Held = new HashSet<FtdiNode>();
        private FtdiNode _Open;
        private readonly Queue<byte> _Received = new Queue<byte>();

        public bool IsOpen => _Open != null;

        public FT_STATUS GetNumberOfDevices(ref uint deviceCount)
        {
            deviceCount = (uint)TheBench.Nodes.Count;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] deviceList)
        {
            if (deviceList.Length < TheBench.Nodes.Count)
                return FT_STATUS.FT_INVALID_PARAMETER;

            for (var i = 0; i < TheBench.Nodes.Count; i++)
            {
                var node = TheBench.Nodes[i];
                deviceList[i] = new FT_DEVICE_INFO_NODE { Type = node.Chip.Type, LocId = node.LocId, SerialNumber = node.SerialNumber, Description = node.Description };
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenByDescription(string description) => Open(n => n.Description == description);

        public FT_STATUS OpenByLocation(uint locId) => Open(n => n.LocId == locId);

        public FT_STATUS OpenBySerialNumber(string serialNumber) => Open(n => n.SerialNumber == serialNumber);

        // as with the driver, an open takes a new handle without closing the one this object had, and a failed open leaves none
        private FT_STATUS Open(Func<FtdiNode, bool> match)
        {
            var node = TheBench.Nodes.FirstOrDefault(match);
            _Open = node != null && _Held.Add(node) ? node : null;
            _Received.Clear();
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        public FT_STATUS Close()
        {
            _Held.Remove(_Open);
            _Open = null;
            _Received.Clear();
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetCOMPort(out string comPortName)
        {
            comPortName = IsOpen ? _Open.ComPort : "";
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }

        /// <summary>Sends the bytes to what is attached to the open channel; its answer waits to be read.</summary>
        public FT_STATUS Write(byte[] data, int count, ref uint bytesWritten)
        {
            bytesWritten = 0;
            if (!IsOpen)
                return FT_STATUS.FT_INVALID_HANDLE;

            foreach (var b in TheBench.Send(_Open.ComPort, data.Take(count).ToArray()))
                _Received.Enqueue(b);

            bytesWritten = (uint)count;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetRxBytesAvailable(ref uint bytesAvailable)
        {
            bytesAvailable = (uint)_Received.Count;
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS Read(byte[] data, uint count, ref uint bytesRead)
        {
            bytesRead = 0;
            if (!IsOpen)
                return FT_STATUS.FT_INVALID_HANDLE;

            // The stub returns at once with whatever is queued, even if that is fewer than count
            // bytes; the real driver waits up to its read timeout for count bytes.
            while (bytesRead < count && _Received.Count > 0)
                data[bytesRead++] = _Received.Dequeue();

            return FT_STATUS.FT_OK;
        }

        public FT_STATUS ReadFT2232EEPROM(FT2232_EEPROM_STRUCTURE eeprom) => ReadEEPROM(eeprom, FT_DEVICE.FT_DEVICE_2232);

        public FT_STATUS ReadFT2232HEEPROM(FT2232H_EEPROM_STRUCTURE eeprom) => ReadEEPROM(eeprom, FT_DEVICE.FT_DEVICE_2232H);

        public FT_STATUS ReadFT232REEPROM(FT232R_EEPROM_STRUCTURE eeprom) => ReadEEPROM(eeprom, FT_DEVICE.FT_DEVICE_232R);

        public FT_STATUS ReadFT4232HEEPROM(FT4232H_EEPROM_STRUCTURE eeprom)
        {
            var status = ReadEEPROM(eeprom, FT_DEVICE.FT_DEVICE_4232H);
            if (status == FT_STATUS.FT_OK)
            {
                // every channel is a virtual COM port; D drives the IMS controller's RS485 line
                eeprom.AIsVCP = eeprom.BIsVCP = eeprom.CIsVCP = eeprom.DIsVCP = true;
                eeprom.DRIIsTXDEN = true;
            }
            return status;
        }

        private FT_STATUS ReadEEPROM(FT_EEPROM_DATA eeprom, FT_DEVICE type)
        {
            if (!IsOpen)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            // On a chip of another type the real wrapper throws an FT_EXCEPTION; this stub returns
            // a status instead.
            if (_Open.Chip.Type != type)
                return FT_STATUS.FT_INCORRECT_DEVICE;

            eeprom.SerialNumber = _Open.Chip.SerialNumber;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS EEUserAreaSize(ref uint size)
        {
            if (!IsOpen)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;

            size = (uint)_Open.Chip.UserArea.Length;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS EEReadUserArea(byte[] data, ref uint bytesRead)
        {
            if (!IsOpen)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;

            bytesRead = (uint)Math.Min(data.Length, _Open.Chip.UserArea.Length);
            Array.Copy(_Open.Chip.UserArea, data, bytesRead);
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS EEWriteUserArea(byte[] data)
        {
            if (!IsOpen)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            if (data.Length > _Open.Chip.UserArea.Length)
                return FT_STATUS.FT_INVALID_PARAMETER;

            Array.Copy(data, _Open.Chip.UserArea, data.Length);
            return FT_STATUS.FT_OK;
        }
    }
}
