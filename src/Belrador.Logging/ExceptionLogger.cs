/*
 * Formats exceptions, messages, line lists and call stacks into timestamped log entries and hands
 * them to LogWriter.WriteToFile. Each public WriteToFile overload returns false on null or blank
 * required input before any formatting; otherwise it returns LogWriter's result. The private
 * GenerateExceptionLogEntry overloads each build a list of lines that begins with a "Logged at"
 * timestamp and ends with a blank line, which separates consecutive entries. The exception form
 * recurses through inner exceptions and indents each nested level by one more unit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Belrador.Logging
{
    [DebuggerStepThrough()]
    public static class ExceptionLogger
    {
        /// <summary>
        /// One indentation unit of five spaces; IndentLine prepends it once per level.
        /// </summary>
        private static readonly string _Indent = "     ";

        public static bool WriteToFile(Exception ex, string path, bool appendToExistingFile = true, bool appendDateToFileName = false)
        {
            if (ex == null)
                return false;

            if (string.IsNullOrWhiteSpace(path))
                return false;

            var lines = GenerateExceptionLogEntry(ex);
            if (lines == null)
                return false;

            return LogWriter.WriteToFile(path, lines, appendToExistingFile, appendDateToFileName);
        }

        public static bool WriteToFile(string errorMessage, string path, bool appendToExistingFile = true, bool appendDateToFileName = false, bool addErrorMessageLabel = true)
        {
            if (string.IsNullOrWhiteSpace(errorMessage))
                return false;

            if (string.IsNullOrWhiteSpace(path))
                return false;

            var lines = GenerateExceptionLogEntry(errorMessage, addErrorMessageLabel);
            if (lines == null)
                return false;

            return LogWriter.WriteToFile(path, lines, appendToExistingFile, appendDateToFileName);
        }

        /// <summary>
        /// Any() is called before formatting, so an empty sequence writes nothing and returns
        /// false.
        /// </summary>
        public static bool WriteToFile(IEnumerable<string> linesToWrite, string path, bool appendToExistingFile = true, bool appendDateToFileName = false, bool addErrorMessageLabel = true)
        {
            if (linesToWrite == null || !linesToWrite.Any())
                return false;

            if (string.IsNullOrWhiteSpace(path))
                return false;

            var lines = GenerateExceptionLogEntry(linesToWrite, addErrorMessageLabel);
            if (lines == null)
                return false;

            return LogWriter.WriteToFile(path, lines, appendToExistingFile, appendDateToFileName);
        }

        public static bool WriteToFile(string errorMessage, StackTrace callStack, string path, bool appendToExistingFile = true, bool appendDateToFileName = false)
        {
            if (string.IsNullOrWhiteSpace(errorMessage))
                return false;

            if (string.IsNullOrWhiteSpace(path))
                return false;

            var lines = GenerateExceptionLogEntry(errorMessage, callStack);
            if (lines == null)
                return false;

            return LogWriter.WriteToFile(path, lines, appendToExistingFile, appendDateToFileName);
        }

        /// <summary>
        /// Both a caller message and an exception are required; the entry records both the caller's
        /// message and ex.Message.
        /// </summary>
        public static bool WriteToFile(string errorMessage, Exception ex, string path, bool appendToExistingFile = true, bool appendDateToFileName = false)
        {
            if (string.IsNullOrWhiteSpace(errorMessage))
                return false;

            if (ex == null)
                return false;

            if (string.IsNullOrWhiteSpace(path))
                return false;

            var lines = GenerateExceptionLogEntry(errorMessage, ex);
            if (lines == null)
                return false;

            return LogWriter.WriteToFile(path, lines, appendToExistingFile, appendDateToFileName);
        }

        /// <summary>
        /// A zero or negative count returns the string unchanged; e.g. count 2 prepends ten spaces.
        /// </summary>
        private static string IndentLine(string originalString, int indentCnt)
        {
            if (indentCnt <= 0)
                return originalString;

            var workingString = originalString;

            for (int i = 0; i < indentCnt; i++)
            {
                workingString = _Indent + workingString;
            }

            return workingString;
        }

        /// <summary>
        /// The inner exception is formatted first at indentCnt + 1, and only the top level
        /// (indentCnt 0) gets the timestamp. Example: an exception with one inner exception gives
        /// "Logged at …", "Error Message: …", "Stack Trace: …", "", "Inner Exception:", then the
        /// inner message and stack lines indented five spaces, then the inner blank line and the
        /// outer blank line.
        /// </summary>
        private static List<string> GenerateExceptionLogEntry(Exception ex, int indentCnt = 0)
        {
            List<string> innerExceptionLines = null;

            if (ex.InnerException != null)
                innerExceptionLines = GenerateExceptionLogEntry(ex.InnerException, indentCnt + 1);

            var errorLines = new List<string>();

            if(indentCnt <= 0)
            {
                errorLines.Add("Logged at " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff"));
            }

            // Only the start of each string is indented; any line breaks inside ex.Message or
            // ex.StackTrace are written as they are.
            errorLines.Add(IndentLine("Error Message: " + ex.Message, indentCnt));
            errorLines.Add(IndentLine("Stack Trace: " + ex.StackTrace, indentCnt));            
            if(innerExceptionLines != null)
            {
                // A blank line and an "Inner Exception:" label at the current level come before
                // the nested lines.
                errorLines.Add("");
                errorLines.Add(IndentLine("Inner Exception:", indentCnt));
                errorLines.AddRange(innerExceptionLines);
            }

            // Each nesting level adds one trailing blank line, so an entry with one inner
            // exception ends with two blank lines.
            errorLines.Add("");

            return errorLines;
        }

        /// <summary>
        /// Unlike the exception-only form, the nested lines start at indent 1 here, while the
        /// "Inner Exception:" label itself stays unindented.
        /// </summary>
        private static List<string> GenerateExceptionLogEntry(string errorMessage, Exception ex)
        {
            List<string> innerExceptionLines = null;

            if (ex.InnerException != null)
                innerExceptionLines = GenerateExceptionLogEntry(ex.InnerException, 1);

            var errorLines = new List<string>()
            {
                $"Logged at {DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff")}",
                "Error Message: " + errorMessage,
                "Exception Message: " + ex.Message,
                "Stack Trace: " + ex.StackTrace
            };

            if(innerExceptionLines != null)
            {
                errorLines.Add("");
                errorLines.Add("Inner Exception:");
                errorLines.AddRange(innerExceptionLines);
            }

            errorLines.Add("");

            return errorLines;
        }

        /// <summary>
        /// When the flag is true, the label sits on its own line above the caller's lines, which
        /// are copied unchanged.
        /// </summary>
        private static List<string> GenerateExceptionLogEntry(IEnumerable<string> errorLines, bool addErrorMessageLabel)
        {
            var retLines = new List<string>()
            {
                $"Logged at {DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff")}"
            };

            //If the errorLines will already have a label describing them, then we do not have to explicity add one here.
            if (addErrorMessageLabel)
                retLines.Add("Error Message:");

            retLines.AddRange(errorLines);

            retLines.Add("");

            return retLines;
        }

        /// <summary>
        /// When the flag is true, the label is prefixed on the same line as the message; otherwise
        /// the message is written bare.
        /// </summary>
        private static List<string> GenerateExceptionLogEntry(string errorMessage, bool addErrorMessageLabel)
        {
            var errorMessageLabel = errorMessage;
            if (addErrorMessageLabel)
                errorMessageLabel = $"Error Message: {errorMessage}";

            var errorLines = new List<string>()
            {
                $"Logged at {DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff")}",
                errorMessageLabel,
                ""
            };

            return errorLines;
        }

        /// <summary>
        /// callStack.ToString() renders the frames as one string, which can contain line breaks, so
        /// the whole trace goes into a single list item after "Stack Trace: ".
        /// </summary>
        private static List<string> GenerateExceptionLogEntry(string errorMessage, StackTrace callStack)
        {
            var errorLines = new List<string>()
            {
                $"Logged at {DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff")}",
                $"Error Message: {errorMessage}",
                $"Stack Trace: {callStack.ToString()}",
                ""
            };

            return errorLines;
        }

    }
}
