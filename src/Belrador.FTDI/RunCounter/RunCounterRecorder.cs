/*
 * Keeps a calibration-standard run count and a sample run count in the first eight bytes of an
 * FTDI EEPROM user area. The constructor finds, once, the first node whose description contains
 * and ends with "A" and whose chip type name ends in H, and it borrows BelradorFtdi's shared
 * driver handle. Every operation opens that device by serial number and closes it in a finally
 * block. The user area size is read on the first successful open and cached. Failures come back as
 * false or as the default counts {0, 0}, not as exceptions.
 */
using Belrador.Ftdi;
using System;
using System.Collections.Generic;

namespace Belrador.FTDI.RunCounter
{
  using FTD2XX_NET;

  public class RunCounterRecorder
  {
    private readonly IEnumerable<uint> _DefaultRunCounts = new List<uint> { 0, 0 };
    private readonly FTDI.FT4232H_EEPROM_STRUCTURE _Data;
    private readonly BelradorNode _BelradorNode;

    private readonly string _LogDirectory;

    private readonly FTDI _MyDevice;
    private byte[] _InBuffer;
    private byte[] _OutBuffer;
    private uint _UserAreaSize;

    public RunCounterRecorder(string logDirectory)
    {
      _LogDirectory = logDirectory;
      _MyDevice = BelradorFtdi.GetDevice();
      // The lookup happens only here, so a device attached later is not seen by this instance.
      _BelradorNode = BelradorFtdi.TryGetNode("A", FtdiChannel.A);
      _Data = new FTDI.FT4232H_EEPROM_STRUCTURE();
      InitializeUserArea();
    }

    private void InitializeUserArea()
    {
      try
      {
        if (!OpenDevice())
        {
          return;
        }
        _UserAreaSize = GetUserAreaSize();
      }
      catch (Exception)
      {
        // ignored
      }
      finally
      {
        if (_MyDevice.IsOpen)
        {
          _MyDevice.Close();
        }
      }
    }

    public bool CanDeviceOpen()
    {
      try
      {
        // A comport of 0 marks the placeholder node or a device whose COM port was not read, so no
        // open is attempted.
        if (_BelradorNode.comport == 0)
        {
          return false;
        }
        var status = _MyDevice.OpenBySerialNumber(_BelradorNode.node.SerialNumber);
        if (status != FTDI.FT_STATUS.FT_OK)
        {
          RunCounterLogWriter.WriteErrorToLog("Error: cannot open device: " + status, _LogDirectory);
          return false;
        }

        return true;
      }
      catch (Exception)
      {
        // ignored
      }
      finally
      {
        if (_MyDevice.IsOpen)
        {
          _MyDevice.Close();
        }
      }

      return false;
    }

    public IEnumerable<uint> GetRunCountersFromDevice()
    {
      try
      {
        if (!TryReadingData())
        {
          return _DefaultRunCounts;
        }

        // Bytes 0 to 3 hold the calibration-standard count and bytes 4 to 7 the sample count, in
        // the machine's byte order. A user area under eight bytes makes BitConverter throw, which
        // yields {0, 0}.
        var c = BitConverter.ToUInt32(_InBuffer, 0);
        var s = BitConverter.ToUInt32(_InBuffer, 4);

        return new List<uint> { c, s };
      }
      catch (Exception)
      {
        // ignored
      }

      return _DefaultRunCounts;
    }

    public bool TryWritingData(string instrumentId, uint calStdRunCount, uint sampleRunCount)
    {
      try
      {
        if (!OpenDevice())
        {
          return false;
        }

        var bytes = new List<byte>();
        bytes.AddRange(BitConverter.GetBytes(calStdRunCount));
        bytes.AddRange(BitConverter.GetBytes(sampleRunCount));
        // The buffer spans the whole user area, so bytes past the first eight are written as zero;
        // counts 3 and 5 on a little-endian machine write 03 00 00 00 05 00 00 00. A user area
        // under eight bytes throws on indexing and returns false.
        _OutBuffer = new byte[_UserAreaSize];
        for (var i = 0; i < bytes.Count; i++)
        {
          _OutBuffer[i] = bytes[i];
        }
        var ftStatus = _MyDevice.EEWriteUserArea(_OutBuffer);
        if (ftStatus != FTDI.FT_STATUS.FT_OK)
        {
          return false;
        }
      }
      catch (Exception)
      {
        return false;
      }
      finally
      {
        if (_MyDevice.IsOpen)
        {
          _MyDevice.Close();
        }
      }

      return true;
    }

    private uint GetUserAreaSize()
    {
      var size = (uint)0;
      _MyDevice.EEUserAreaSize(ref size);
      return size;
    }

    private bool OpenDevice()
    {
      // The placeholder node from a failed lookup has no serial number, so this returns before any
      // driver call.
      if (_BelradorNode.node.SerialNumber == null)
      {
        return false;
      }
      var status = _MyDevice.OpenBySerialNumber(_BelradorNode.node.SerialNumber);
      if (status != FTDI.FT_STATUS.FT_OK)
      {
        return false;
      }
      // The size is cached on the first successful open, which also covers the case where the
      // constructor's own open failed.
      if (_UserAreaSize == 0)
      {
        _UserAreaSize = GetUserAreaSize();
      }
      return true;
    }

    private bool TryReadingData()
    {
      try
      {
        if (!OpenDevice())
        {
          return false;
        }

        _InBuffer = new byte[_UserAreaSize];
        var status = _MyDevice.EEReadUserArea(_InBuffer, ref _UserAreaSize);
        if (status != FTDI.FT_STATUS.FT_OK)
        {
          return false;
        }
      }
      catch (Exception)
      {
        return false;
      }
      finally
      {
        if (_MyDevice.IsOpen)
        {
          _MyDevice.Close();
        }
      }

      return true;
    }
  }
}
