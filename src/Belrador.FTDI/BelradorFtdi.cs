/*
 * Lists the FTDI devices attached through the FTD2XX driver, caches each one with its COM port
 * number, and finds devices by a substring of their description. Some lookups also require a
 * channel suffix and a chip revision. A static constructor checks that the driver DLL loads,
 * creates the single FTDI handle and fills the cache; every lookup then searches that cache. The
 * shared _Status field holds the result of the latest device count, listing or port probe, and the
 * Try* searches run only while it is FT_OK. The public getters retry a failed search up to three
 * times.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace Belrador.Ftdi
{
  using Belrador.FTDI;
  using FTD2XX_NET;

  public static class BelradorFtdi
  {
    /// <summary>
    /// Single driver handle, also handed out by GetDevice; FindPort opens and closes it once per
    /// device during a scan.
    /// </summary>
    private static FTDI _Ftdi;
    /// <summary>
    /// Result of the most recent driver call made anywhere in this class; the searches treat any
    /// value but FT_OK as having no devices.
    /// </summary>
    private static FTDI.FT_STATUS _Status;
    /// <summary>
    /// Rebuilt by UpdateNodes in driver enumeration order, and every search returns the first match
    /// in that order.
    /// </summary>
    private static BelradorNode[] _Nodes;

    [DllImport("kernel32.dll")]
    private static extern IntPtr LoadLibrary(string dllToLoad);

    [DllImport("kernel32.dll")]
    private static extern bool FreeLibrary(IntPtr hModule);

    static BelradorFtdi()
    {
      // The DLL is loaded only to prove it is installed and is freed right away; the exception
      // thrown here reaches callers as a TypeInitializationException on first use of the class.
      var hDll = LoadLibrary(@"FTD2XX.DLL");
      if (hDll == IntPtr.Zero)
      {
        throw new Exception("FTDI Drivers not Installed.");
      }

      FreeLibrary(hDll);

      _Ftdi = new FTDI();
      _Status = FTDI.FT_STATUS.FT_OK;

      UpdateNodes();
    }

    public static List<string> GetDeviceDescriptions()
    {
      var descriptions = new List<string>();
      foreach (var n in _Nodes)
      {
        descriptions.Add(n.node.Description);
      }
      return descriptions;
    }

    /* Adding/ Updating Nodes */
    public static void UpdateNodes()
    {
      Initialize();
      // Counting also sets _Status, which gates the listing below; with zero devices the cache
      // becomes an empty array.
      var numDevices = GetNumberOfDevices();
      var devices = new FTDI.FT_DEVICE_INFO_NODE[numDevices];
      var nodes = new BelradorNode[numDevices];
      if (_Status == FTDI.FT_STATUS.FT_OK && numDevices > 0)
      {
        _Status = _Ftdi.GetDeviceList(devices);

        for (var i = 0; i < devices.Length; i++)
        {
          // Each device is opened by location to read its COM port, so one scan opens every
          // attached device in turn.
          nodes[i] = new BelradorNode(devices[i], FindPort(devices[i], _Ftdi));
        }
      }
      _Nodes = nodes;
    }

    //Grabs the port for older implementations
    public static byte GetPortFor(string instrument)
    {
      if (GetNumberOfDevices() == 0)
      {
        return 0;
      }

      // After a miss the handle is closed, 500 ms pass and the cache is rebuilt, so a device still
      // enumerating can show up on a later attempt. A total failure returns 0, the same value
      // FindPort gives when no COM port was read.
      for (int attempts = 0; attempts < 3; attempts++)
      {
        var port = TryGetPortFor(instrument);
        if (port > 0)
        {
          return port;
        }
        _Ftdi.Close();
        Thread.Sleep(500);
        UpdateNodes();
      }
      return 0;
    }

    //Grabs the serial number for a instrument
    public static string GetSerialNumberFor(string instrument)
    {
      if (GetNumberOfDevices() == 0)
      {
        return "";
      }

      // Unlike the port and node getters, this loop does not rescan between attempts; an empty
      // string means no description matched.
      for (int attempts = 0; attempts < 3; attempts++)
      {
        var serialNumber = TryGetSerialNumberFor(instrument);
        if (serialNumber != "")
        {
          return serialNumber;
        }
      }
      return "";
    }

    /* Tries to get the port of the instrument */
    private static byte TryGetPortFor(string instrument)
    {
      if (_Status == FTDI.FT_STATUS.FT_OK && _Nodes.Length != 0)
      {
        // For example, a node of type FT_DEVICE_232R qualifies here, but one of type
        // FT_DEVICE_4232H does not.
        foreach (var n in _Nodes)
        {
          if (n.node.Description.Contains(instrument) && !n.node.Type.ToString().EndsWith("H")) //Older TBelrador Boards will not end with H, later revs will.
          {
            return n.comport;
          }
        }
      }
      return 0;
    }

    /* Tries to get the serial number of the instrument */
    private static string TryGetSerialNumberFor(string instrument)
    {
      if (_Status == FTDI.FT_STATUS.FT_OK && _Nodes.Length != 0)
      {
        foreach (var n in _Nodes)
        {
          if (n.node.Description.Contains(instrument))
          {
            return n.node.SerialNumber;
          }
        }
      }
      return "";
    }

    //Grabs the port for a instrument with respect to a port (A,B,C,D)
    public static byte GetPortFor(string instrument, FtdiChannel channel)
    {
      if (GetNumberOfDevices() == 0)
      {
        return 0;
      }

      for (int attempts = 0; attempts < 3; attempts++)
      {
        var port = TryGetPortFor(instrument, channel);
        if (port > 0)
        {
          return port;
        }
        _Ftdi.Close();
        Thread.Sleep(500);
        UpdateNodes();
      }
      return 0;
    }

    /* Tries to get the port of the instrument with respect to a channel */
    private static byte TryGetPortFor(string instrument, FtdiChannel channel)
    {
      if (_Status == FTDI.FT_STATUS.FT_OK && _Nodes.Length != 0)
      {
        // All three tests must hold: the instrument text appears anywhere in the description, the
        // description ends with the channel's enum name (channel A needs a final "A"), and the
        // chip type name ends in H, as FT_DEVICE_4232H does.
        foreach (var n in _Nodes)
        {
          if (n.node.Description.Contains(instrument) && n.node.Description.EndsWith(channel.ToString()) && n.node.Type.ToString().EndsWith("H"))
          {
            return n.comport;
          }
        }
      }
      return 0;
    }

    //Grabs the FT_DEVICE_INFO_NODE for a instrument
    public static BelradorNode GetNode(string instrument)
    {
      if (GetNumberOfDevices() == 0)
      {
        return new BelradorNode(new FTDI.FT_DEVICE_INFO_NODE(), 0);
      }

      // Success is judged by LocId above 0; the placeholder node built on failure has LocId 0 and
      // comport 0.
      for (int attempts = 0; attempts < 3; attempts++)
      {
        var node = TryGetNode(instrument);
        if (node.node.LocId > 0)
        {
          return node;
        }
        _Ftdi.Close();
        Thread.Sleep(500);
        UpdateNodes();
      }
      return new BelradorNode(new FTDI.FT_DEVICE_INFO_NODE(), 0);
    }

    /* Tries to get the node of the instrument */
    private static BelradorNode TryGetNode(string instrument)
    {
      if (_Status == FTDI.FT_STATUS.FT_OK && _Nodes.Length != 0)
      {
        foreach (var n in _Nodes)
        {
          if (n.node.Description.Contains(instrument))
          {
            return n;
          }
        }
      }
      return new BelradorNode(new FTDI.FT_DEVICE_INFO_NODE(), 0);
    }

    //Grabs the FT_DEVICE_INFO_NODE for a instrument with respect to a channel
    public static BelradorNode GetNode(string instrument, FtdiChannel channel)
    {
      if (GetNumberOfDevices() == 0)
      {
        return new BelradorNode(new FTDI.FT_DEVICE_INFO_NODE(), 0);
      }

      for (int attempts = 0; attempts < 3; attempts++)
      {
        var node = TryGetNode(instrument, channel);
        if (node.node.LocId > 0)
        {
          return node;
        }
        _Ftdi.Close();
        Thread.Sleep(500);
        UpdateNodes();
      }
      return new BelradorNode(new FTDI.FT_DEVICE_INFO_NODE(), 0);
    }

    /* Tries to get the node for instrument based on Channel */
    public static BelradorNode TryGetNode(string instrument, FtdiChannel channel)
    {
      // Public so that RunCounterRecorder can make one lookup without the retries and rescans of
      // GetNode.
      if (_Status == FTDI.FT_STATUS.FT_OK && _Nodes.Length != 0)
      {
        foreach (var n in _Nodes)
        {
          if (n.node.Description.Contains(instrument) && n.node.Description.EndsWith(channel.ToString()) && n.node.Type.ToString().EndsWith("H"))     //Older TBelrador Boards will not end with H, later revs will.
          {
            return n;
          }
        }
      }
      return new BelradorNode(new FTDI.FT_DEVICE_INFO_NODE(), 0);
    }

    //finds the port number (COM#) for the given device
    private static byte FindPort(FTDI.FT_DEVICE_INFO_NODE node, FTDI ftdi)
    {
      // Each driver call below overwrites _Status, so the last device probed decides whether later
      // searches run.
      var comport = "";
      byte comportValue = 0;
      _Status = ftdi.OpenByLocation(node.LocId);
      if (_Status == FTDI.FT_STATUS.FT_OK)
      {
        _Status = ftdi.GetCOMPort(out comport);
      }
      ftdi.Close();

      // "COM7" becomes "7" and parses to 7; an empty name, or a number above 255 such as COM300,
      // fails to parse and leaves 0.
      byte.TryParse(comport.Replace("COM", ""), out comportValue);

      return comportValue;
    }

    /* Get Number of Devices*/

    public static uint GetNumberOfDevices()
    {
      uint numDevices = 0;
      // Also overwrites _Status, so calling this before a search makes the Try* checks see this
      // fresh count rather than the last port probe.
      _Status = _Ftdi.GetNumberOfDevices(ref numDevices);
      return numDevices;
    }

    /* Initialize Ftdi  */

    private static void Initialize()
    {
      var ftdi = new FTDI();
    }

    /* FTDI getter method */

    internal static FTDI GetDevice()
    {
      // Callers get the same handle this class opens and closes during scans, not a separate one.
      return _Ftdi;
    }
  }
}
