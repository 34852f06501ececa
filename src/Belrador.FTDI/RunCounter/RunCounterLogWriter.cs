/*
 * Appends a timestamped error entry to CNTErrorLog.txt in the given directory and skips null or
 * empty messages.
 */
using System;
using System.IO;

namespace Belrador.FTDI.RunCounter
{
  public static class RunCounterLogWriter
  {
    private const string RUN_LOG_FILENAME = "CNTErrorLog.txt";

    public static void WriteErrorToLog(string error, string logDirectory)
    {
      if (string.IsNullOrEmpty(error))
      {
        return;
      }

      // This runs before the try, so a bad directory throws to the caller, while failures during
      // the write are swallowed.
      Directory.CreateDirectory(logDirectory);
      // The path is plain concatenation, so logDirectory needs a trailing separator: "logs\" gives
      // "logs\CNTErrorLog.txt", but "logs" gives "logsCNTErrorLog.txt".
      var logFilePath = logDirectory + RUN_LOG_FILENAME;
      try
      {
        using (var sw = File.AppendText(logFilePath))
        {
          sw.Write("\r\nError Log Entry : ");
          sw.WriteLine(DateTime.Now.ToLongTimeString() + " " + DateTime.Now.ToLongDateString());
          sw.WriteLine(error ?? "");
          sw.WriteLine("\n-------------------------------");
        }
      }
      catch (Exception)
      {
        // ignored
      }
    }
  }
}
