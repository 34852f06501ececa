/*
 * Owns one serial port to a Modbus device and turns request frames into CRC-checked, decoded
 * replies. The constructor opens the port at once unless the port number is 0 or no COM port of
 * that number exists. In that case the port stays closed, and Write and the Get…Response calls
 * return false or null. Each Write must be followed by the matching Get…Response, because replies
 * are read off the same port in arrival order into a buffer sized for the expected reply. I/O
 * errors go to Trace and are swallowed.
 */
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using Belrador.Modbus.Constants;
using Belrador.Modbus.Properties;
using Belrador.Modbus.Utils;

namespace Belrador.Modbus.Protocols
{
    public class ModbusProtocol : BindableBase
    {
        private byte _Comport;
        private bool _IsCommunicating;
        private SerialPort _SerialPort;
        private Parity _Parity;

        public ModbusProtocol(byte comport = 0, Parity parity = Parity.None, int id = 0)
        {
            _Comport = comport;
            _Parity = parity;
            _SerialPort = new SerialPort();

            Id = id;
            Initalize();
        }

        /// <summary>
        /// Port 0 marks the protocol as disabled: nothing is opened and GetCanCommunicate returns
        /// false.
        /// </summary>
        public bool IsDisabled { get { return _Comport == 0; } }

        public byte Comport { get { return _Comport; } }

        public int Id { get; private set; }     // value assigned during initiation. assumes will not change

        public bool IsCommunicating
        {
            get { return _IsCommunicating; }
            internal set
            {
                // SetProperty returns true only on an actual change, so the event fires once per
                // transition rather than on every assignment.
                if (SetProperty(ref _IsCommunicating, value))
                    RaiseCommunicationChanged(value);
            }
        }

        public event EventHandler<bool> IsCommunicatingChanged;

        private void RaiseCommunicationChanged(bool value)
        {
            IsCommunicatingChanged?.Invoke(this, value);
        }

        private void Initalize()
        {
            if (IsDisabled) return;

            try
            {
                // A missing port name returns silently with the port closed. An Open failure, such
                // as a port already in use, ends the same way through the catch.
                if (!SerialPort.GetPortNames().Contains($"COM{Comport}")) return;

                _SerialPort.PortName = $"COM{Comport}";
                // Only parity comes from the caller. Each single read or write call waits at most
                // 2000 ms.
                _SerialPort.BaudRate = 9600;
                _SerialPort.Parity = _Parity;
                _SerialPort.DataBits = 8;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.ReadTimeout = 2000;
                _SerialPort.WriteTimeout = 2000;
                _SerialPort.Open();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                Trace.WriteLine(e.StackTrace);
            }
        }

        internal bool Read(byte[] buffer)
        {
            var gotResponse = false;
            try
            {
                if (buffer is null || buffer.Length == 0)
                    return gotResponse;

                var length = buffer.Length;
                // ReadTimeout applies to each byte. A timeout midway lands in the catch and
                // returns false, with the buffer only partly filled.
                for (var index = 0; index < length; index++)
                    buffer[index] = Convert.ToByte(_SerialPort.ReadByte());

                gotResponse = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                Trace.WriteLine(e.StackTrace);
            }

            return gotResponse;
        }

        internal bool Write(byte[] messageBytes)
        {
            var sentRequest = false;
            try
            {
                if (!GetCanCommunicate()) return sentRequest;

                _SerialPort.Write(messageBytes, 0, messageBytes.Length);
                sentRequest = true;
            }
            catch (Exception e)
            {
                Trace.Write(e.Message);
                Trace.Write(e.StackTrace);
            }

            return sentRequest;
        }

        /// <summary>
        /// True only for a non-zero port number and an open port. Write and every Get…Response
        /// method check this first.
        /// </summary>
        internal bool GetCanCommunicate()
        {
            try
            {
                if (IsDisabled)
                    return false;

                if (_SerialPort == null)
                {
                    return false;
                }

                if (!_SerialPort.IsOpen)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        internal float? GetReadFloatResponse()
        {
            if (!GetCanCommunicate())
                return null;

            // The size is fixed by ModbusConstants. A shorter reply times out in Read, and any
            // extra bytes stay on the port for the next read.
            var readBuffer = new byte[ModbusConstants.MODBUS_READ_FLOAT_RESPONSE_SIZE];
            if (!Read(readBuffer))
                return null;

            if (!ModbusHelper.IsCheckSumValid(readBuffer))
                return null;

            return ModbusHelper.ConvertByteArrayToFloat(readBuffer);
        }

        internal uint? GetReadIntResponse()
        {
            if (!GetCanCommunicate())
                return null;

            var readBuffer = new byte[ModbusConstants.MODBUS_READ_INT_RESPONSE_SIZE];
            if (!Read(readBuffer))
                return null;

            if (!ModbusHelper.IsCheckSumValid(readBuffer))
                return null;

            return ModbusHelper.ConvertByteArrayToUInt(readBuffer);
        }

        internal List<uint?> GetReadIntResponse(int addressCount)
        {
            var list = new List<uint?>();
            // One address or fewer delegates to the single read, giving a one-entry list whose
            // entry may be null. With more addresses, a failure returns null instead of a list.
            if (addressCount <= 1)
            {
                list.Add(GetReadIntResponse());
                return list;
            }

            if (!GetCanCommunicate())
                return null;

            // Each extra register adds two data bytes to the single-register reply size; for
            // example, addressCount 3 gives MODBUS_READ_INT_RESPONSE_SIZE + 4.
            var buffer = new byte[ModbusConstants.MODBUS_READ_INT_RESPONSE_SIZE + 2 * (addressCount - 1)];
            if (!Read(buffer))
                return null;

            if (!ModbusHelper.IsCheckSumValid(buffer))
                return null;

            for (int i = 0; i < addressCount; i++)
                list.Add(ModbusHelper.ConvertByteArrayToUInt(buffer, i));

            return list;
        }

        internal bool GetWriteResponse()
        {
            if (!GetCanCommunicate())
                return false;

            var readBuffer = new byte[ModbusConstants.MODBUS_WRITE_RESPONSE_SIZE];
            if (!Read(readBuffer))
                return false;

            // Success means the fixed-size reply arrived with a valid CRC.
            return ModbusHelper.IsCheckSumValid(readBuffer);
        }

        internal bool SendWriteRequest(int registerAddress, int registerCount, byte[] values)
        {
            // An address or count outside 0 to 65535 throws while the frame is being built.
            var writeRequest = ModbusHelper.BuildWriteRequest(values, registerAddress, registerCount);
            if (!Write(writeRequest))
                return false;

            return GetWriteResponse();
        }
    }
}
