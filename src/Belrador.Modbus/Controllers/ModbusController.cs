/*
 * Base class for serial Modbus device controllers. The constructor opens a ModbusProtocol on the
 * given port with the parity the subclass supplies. Each protected helper sends one request frame
 * and then reads its reply from the same port.
 */
using Belrador.Modbus.Utils;
using Belrador.Modbus.Protocols;
using Belrador.MVVM.Models.Base;
using Prism.Events;
using System.Collections.Generic;

namespace Belrador.Modbus.Controllers
{
    public abstract class ModbusController : EventAggregatorBindableBase, IModbusControllerParameters
    {
        internal readonly ModbusProtocol _Modbus;

        private readonly byte _Comport;

        public abstract System.IO.Ports.Parity Parity { get; }

        public abstract void Communicate();

        #region Public Constructors

        public ModbusController(IEventAggregator eventAggregator, byte comport) : base(eventAggregator)
        {
            // This is set before the protocol is built because Comport reads this field. Parity
            // runs on the derived override before the derived constructor body has run.
            _Comport = comport;
            _Modbus = new ModbusProtocol(Comport, Parity);
        }

        #endregion Public Constructors

        #region Public Properties

        public byte Comport { get { return _Comport; } }

        public ModbusProtocol Modbus { get { return _Modbus; } }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Two registers hold one float. Returns null when the send or the reply check fails.
        /// </summary>
        protected float? ReadFloat(int registerAddress)
        {
            if (!_Modbus.Write(ModbusHelper.BuildReadRequest(registerAddress, 2)))
                return null;

            return _Modbus.GetReadFloatResponse();
        }

        protected uint? ReadInt(int registerAddress)
        {
            if (!_Modbus.Write(ModbusHelper.BuildReadRequest(registerAddress, 1)))
                return null;

            return _Modbus.GetReadIntResponse();
        }

        /// <summary>
        /// A null list means the send or the reply failed. With addressCount of 1 or less, the list
        /// instead holds one entry, which may itself be null.
        /// </summary>
        protected List<uint?> ReadInt(int registerAddress, int addressCount)
        {
            if (!_Modbus.Write(ModbusHelper.BuildReadRequest(registerAddress, addressCount)))
                return null;

            return _Modbus.GetReadIntResponse(addressCount);
        }

        /// <summary>
        /// Values outside 0 to 65535 throw from ConvertIntToByteArray rather than returning false.
        /// </summary>
        protected bool WriteInt(int registerAddress, int value)
        {
            return _Modbus.SendWriteRequest(registerAddress, 1, ModbusHelper.ConvertIntToByteArray(value));
        }

        #endregion Protected Methods
    }
}
