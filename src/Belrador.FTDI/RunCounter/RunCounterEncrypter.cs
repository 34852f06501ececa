/*
 * Packs a timestamp, two run counts and a serial number into one '&'-separated string of Base64
 * fields, and reads the two run counts back out. Each field is Base64 of ASCII text, and '&' is
 * not in the Base64 alphabet, so the delimiter cannot occur inside a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belrador.FTDI.RunCounter
{
  public static class RunCounterEncrypter
  {
    private const char DELIMINATOR = '&';

    public static string Encrypt(uint calStdRunCount, uint sampleRunCount, string serialNumber)
    {
      var dataToUserData = new List<string>
      {
        Convert.ToBase64String(Encoding.ASCII.GetBytes(ToJulianDate(DateTime.Now).ToString())),
        Convert.ToBase64String(Encoding.ASCII.GetBytes(calStdRunCount.ToString())),
        Convert.ToBase64String(Encoding.ASCII.GetBytes(sampleRunCount.ToString())),
        Convert.ToBase64String(Encoding.ASCII.GetBytes(serialNumber))
      };

      return string.Join(DELIMINATOR.ToString(), dataToUserData);
    }

    public static IEnumerable<uint> Decrypt(this string data)
    {
      // Null, empty or undelimited input, or input with fewer than three fields, yields {0, 0}.
      var defaultList = _DefaultDecryptedValues;
      if (string.IsNullOrEmpty(data))
      {
        return defaultList;
      }

      if (data.Contains(DELIMINATOR))
      {
        var splitString = data.Split(DELIMINATOR).ToList();
        if (splitString.Count > 2)
        {
          // Fields 1 and 2 hold the calibration-standard and sample counts; "Mw==" decodes to "3"
          // and parses to 3, while text that is not a uint gives 0. The query is deferred, so a
          // field that is not valid Base64 throws only when the result is enumerated.
          var runCnts = splitString.GetRange(1, 2).Select(x => Encoding.ASCII.GetString(Convert.FromBase64String(x))).Select(x => uint.TryParse(x, out var u) ? u : 0);
          return runCnts;
        }
      }

      return defaultList;
    }

    /// <summary>
    /// Shifts an OLE Automation date to a Julian day number; OADate 0 gives 2415018.5.
    /// </summary>
    private static double ToJulianDate(this DateTime date)
    {
      return date.ToOADate() + 2415018.5;
    }

    private static IEnumerable<uint> _DefaultDecryptedValues { get; } = new List<uint> { 0, 0 };
  }
}
