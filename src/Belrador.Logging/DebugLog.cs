/*
 * Routes exceptions, messages, line lists and call stacks to ExceptionLogger, always appending to
 * a file named directory + prefix + "DebugLog.txt". Each overload passes true for
 * appendDateToFileName, so LogWriter adds a dated directory and a date prefix to that name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Belrador.Logging
{
    [DebuggerStepThrough()]
    public static class DebugLog
    {

        public static void WriteToLog(string directory, Exception ex, string fileNamePrefix = "")
        {
            // No separator is inserted between directory and file name, so the directory must end
            // with one; e.g. "C:\Logs\" and prefix "App" give "C:\Logs\AppDebugLog.txt" before
            // dating.
            ExceptionLogger.WriteToFile(ex, $"{directory}{fileNamePrefix + "DebugLog.txt"}", true, true);
        }

        public static void WriteToLog(string directory, IEnumerable<string> linesToWrite, string fileNamePrefix = "")
        {
            // Passes true for addErrorMessageLabel, so the lines appear below a standalone "Error
            // Message:" line.
            ExceptionLogger.WriteToFile(linesToWrite, $"{directory}{fileNamePrefix + "DebugLog.txt"}", true, true, true);
        }

        public static void WriteToLog(string directory, string message, string fileNamePrefix = "", bool addErrorMessageLabel = false)
        {
            ExceptionLogger.WriteToFile(message, $"{directory}{fileNamePrefix + "DebugLog.txt"}", true, true, addErrorMessageLabel: addErrorMessageLabel);
        }

        public static void WriteToLog(string directory, string message, StackTrace callStack, string fileNamePrefix = "")
        {
            ExceptionLogger.WriteToFile(message, callStack, $"{directory}{fileNamePrefix + "DebugLog.txt"}", true, true);
        }

    }
}
