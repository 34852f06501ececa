/*
 * Describes one attached FTDI device for older callers: its info node, COM port name, board
 * number, device and instrument kinds, and one EEPROM structure. Init works out the device's
 * channel from its chip type and, for an FT4232H, from the last character of its description. The
 * serial number, virtual COM and RS485 properties then read the EEPROM structure that matches the
 * chip type, and for the FT4232H also the chosen channel. The constructor that takes a Ports value
 * has no info node, so these properties report empty or false for it.
 */
using System;
using System.Linq;

namespace Belrador.Ftdi.Legacy
{
  using FTD2XX_NET;

  public class BelradorDeviceModel
  {
    //FTDI Device Nodes
    private FTDI.FT_DEVICE_INFO_NODE _Device;
    private DeviceTypes _DeviceType;
    private Instruments _InstrumentType;

    private string _Comport;
    private Ports _Port;

    private byte _BoardNumber;
    /// <summary>
    /// Only the structure passed to a constructor carries caller data; the other two stay freshly
    /// constructed.
    /// </summary>
    private FTDI.FT4232H_EEPROM_STRUCTURE _FT4232HEEPROM = new FTDI.FT4232H_EEPROM_STRUCTURE();
    private FTDI.FT2232H_EEPROM_STRUCTURE _FT2232HEEPROM = new FTDI.FT2232H_EEPROM_STRUCTURE();
    private FTDI.FT232R_EEPROM_STRUCTURE _FT232REEPROM = new FTDI.FT232R_EEPROM_STRUCTURE();

    //Constructor
    public BelradorDeviceModel(byte boardNumber, string Comport, FTDI.FT_DEVICE_INFO_NODE Device, FTDI.FT4232H_EEPROM_STRUCTURE FT4232HEEPROM, DeviceTypes deviceType, Instruments instrumentype)
    {
      _BoardNumber = boardNumber;
      _Comport = Comport;
      _Device = Device;
      _DeviceType = deviceType;
      _InstrumentType = instrumentype;
      _FT4232HEEPROM = FT4232HEEPROM;
      Init();
    }

    public BelradorDeviceModel(byte boardNumber, string Comport, FTDI.FT_DEVICE_INFO_NODE Device, FTDI.FT232R_EEPROM_STRUCTURE FT232REEPROM, DeviceTypes deviceType, Instruments instrumentype)
    {
      _BoardNumber = boardNumber;
      _Comport = Comport;
      _Device = Device;
      _DeviceType = deviceType;
      _InstrumentType = instrumentype;
      _FT232REEPROM = FT232REEPROM;
      Init();
    }

    public BelradorDeviceModel(byte boardNumber, string Comport, FTDI.FT_DEVICE_INFO_NODE Device, FTDI.FT2232H_EEPROM_STRUCTURE FT2232HEEPROM, DeviceTypes deviceType, Instruments instrumentype)
    {
      _BoardNumber = boardNumber;
      _Comport = Comport;
      _Device = Device;
      _DeviceType = deviceType;
      _InstrumentType = instrumentype;
      _FT2232HEEPROM = FT2232HEEPROM;
      Init();
    }

    /// <summary>
    /// With no info node, Init keeps the given port, and the EEPROM-backed properties fall back to
    /// empty or false.
    /// </summary>
    public BelradorDeviceModel(byte boardNumber, string Comport, Ports Port, DeviceTypes deviceType, Instruments instrumentype)
    {
      _BoardNumber = boardNumber;
      _Comport = Comport;
      _Port = Port;
      _InstrumentType = instrumentype;
      _DeviceType = deviceType;
      Init();
    }

    private void Init()
    {
      // Chip types other than the three below leave _Port unchanged.
      if (Device != null)
      {
        switch (Device.Type)
        {
          case FTDI.FT_DEVICE.FT_DEVICE_2232H:
            _Port = Ports.Default;
            break;

          case FTDI.FT_DEVICE.FT_DEVICE_232R:
            _Port = Ports.Default;
            break;

          case FTDI.FT_DEVICE.FT_DEVICE_4232H:
            // A description ending in "B" selects Ports.B, and any final character other than A to
            // D selects Ports.Default. The description must not be empty, since Last throws on an
            // empty sequence.
            var descriptionType = Device.Description.Last().ToString();
            switch (descriptionType)
            {
              case "A":
                _Port = Ports.A;
                break;

              case "B":
                _Port = Ports.B;
                break;

              case "C":
                _Port = Ports.C;
                break;

              case "D":
                _Port = Ports.D;
                break;

              default:
                _Port = Ports.Default;
                break;
            }
            break;
        }
      }
    }

    public DeviceTypes DeviceType
    {
      get { return _DeviceType; }
    }

    public Instruments InstrumentType
    {
      get { return _InstrumentType; }
    }

    public FTDI.FT_DEVICE_INFO_NODE Device
    {
      get { return _Device; }
    }

    public string Comport
    {
      // "COM12" yields "12".
      get { return _Comport.Replace("COM", ""); }
    }

    public Ports Port
    {
      get { return _Port; }
    }

    /// <summary>
    /// Same value as BoardNumber, so setting BoardNumber changes this too.
    /// </summary>
    public byte PipeNum
    {
      get { return _BoardNumber; }
    }

    public string SerialNumber
    {
      get
      {
        if (Device == null)
        {
          return "";
        }

        // For an FT4232H the result does not depend on _Port.
        switch (Device.Type)
        {
          case FTDI.FT_DEVICE.FT_DEVICE_2232H:
            return _FT2232HEEPROM.SerialNumber;

          case FTDI.FT_DEVICE.FT_DEVICE_232R:
            return _FT232REEPROM.SerialNumber;

          case FTDI.FT_DEVICE.FT_DEVICE_4232H:
            return _FT4232HEEPROM.SerialNumber;

          default:
            return "";
        }
      }
    }

    public bool UsingVirtualCom
    {
      get
      {
        if (Device == null)
        {
          return false;
        }

        switch (Device.Type)
        {
          // The FT2232H case reads only the channel A flag, whatever _Port is.
          case FTDI.FT_DEVICE.FT_DEVICE_2232H:
            return _FT2232HEEPROM.AIsVCP;

          case FTDI.FT_DEVICE.FT_DEVICE_232R:
            // The 232R flag is inverted: D2XX mode means no virtual COM port.
            if (_FT232REEPROM.RIsD2XX)
            {
              return false; //Is running D2XX
            }
            else
            {
              return true; //Is running VCP
            }

          case FTDI.FT_DEVICE.FT_DEVICE_4232H:
            // Ports.Default on an FT4232H matches no case here and ends as false.
            switch (_Port)
            {
              case Ports.A:
                return _FT4232HEEPROM.AIsVCP;

              case Ports.B:
                return _FT4232HEEPROM.BIsVCP;

              case Ports.C:
                return _FT4232HEEPROM.CIsVCP;

              case Ports.D:
                return _FT4232HEEPROM.DIsVCP;
            }
            break;
        }
        return false;
      }
    }

    public bool RS485
    {
      get
      {
        if (Device == null)
        {
          return false;
        }

        switch (Device.Type)
        {
          case FTDI.FT_DEVICE.FT_DEVICE_2232H:
            return false;

          case FTDI.FT_DEVICE.FT_DEVICE_232R:
            return false;

          // True when the EEPROM sets this channel's RI pin as TXDEN, the transmit enable used
          // with an RS485 driver; only FT4232H channels A to D can be true.
          case FTDI.FT_DEVICE.FT_DEVICE_4232H:
            switch (_Port)
            {
              case Ports.A:
                return _FT4232HEEPROM.ARIIsTXDEN;

              case Ports.B:
                return _FT4232HEEPROM.BRIIsTXDEN;

              case Ports.C:
                return _FT4232HEEPROM.CRIIsTXDEN;

              case Ports.D:
                return _FT4232HEEPROM.DRIIsTXDEN;
            }
            break;
        }
        return false;
      }
    }

    public byte BoardNumber { get { return _BoardNumber; } set { _BoardNumber = value; } }
  }
}
