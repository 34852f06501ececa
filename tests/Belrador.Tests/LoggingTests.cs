/*
 * Checks the logging helpers by writing files into a temporary folder and reading them back: plain
 * line logs, exception logs with nested inner exceptions, dated debug logs, CSV export and load,
 * and date-stamped paths. xUnit builds a new instance for each test, so each test gets its own
 * folder, and Dispose deletes it with its contents.
 */
using Belrador.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Belrador.Tests
{
    public class LoggingTests : IDisposable
    {
        private readonly string _Folder = Directory.CreateTempSubdirectory("belrador-logging").FullName;

        public void Dispose() => Directory.Delete(_Folder, true);

        private string InFolder(string name) => Path.Combine(_Folder, name);

        /// <summary>
        /// Zero-padded, as in the date folder name.
        /// </summary>
        private static string Today => DateTime.Now.ToString("yyyy.MM.dd");

        /// <summary>
        /// Unpadded and followed by a space, as in the file name prefix: month 3 gives .3. here but
        /// .03. in Today.
        /// </summary>
        private static string TodayPrefix => $"{DateTime.Now.Year}.{DateTime.Now.Month}.{DateTime.Now.Day} ";

        [Fact]
        public void LogWriter_WritesLines_AppendingOrOverwriting()
        {
            // The "sub" folder does not exist yet, so the first write must create it.
            var path = InFolder("sub/app.log");

            Assert.True(LogWriter.WriteToFile(path, new List<string> { "one", "two" }));
            // Appending is the default, so "three" follows the first two lines.
            Assert.True(LogWriter.WriteToFile(path, "three"));
            Assert.Equal(new[] { "one", "two", "three" }, File.ReadAllLines(path));

            // Passing false for appendToExistingFile replaces the file's contents.
            Assert.True(LogWriter.WriteToFile(path, "fresh", appendToExistingFile: false));
            Assert.Equal(new[] { "fresh" }, File.ReadAllLines(path));
        }

        [Fact]
        public void LogWriter_ReplacesIllegalFileNameCharacters_AndRefusesNoLinesOrAFolderItCannotMake()
        {
            // Each ':', '*' and '?' in the file name becomes '_', so run:1*?.log is written as
            // run_1__.log.
            Assert.True(LogWriter.WriteToFile(InFolder("run:1*?.log"), "x"));
            Assert.True(File.Exists(InFolder("run_1__.log")));
            // The folder part names the file just written, so no folder can be made there and the
            // write reports false.
            Assert.False(LogWriter.WriteToFile(InFolder("run_1__.log/app.log"), "x"));

            // A null list of lines gives false and creates no file.
            Assert.False(LogWriter.WriteToFile(InFolder("none.log"), (IEnumerable<string>)null));
            Assert.False(File.Exists(InFolder("none.log")));
        }

        [Fact]
        public void ExceptionLogger_WritesInnerExceptionsIndentedUnderParent()
        {
            var path = InFolder("errors.log");
            // Three levels: outer, its inner "middle", and that one's inner "inner".
            var ex = new InvalidOperationException("outer", new ArgumentException("middle", new Exception("inner")));

            Assert.True(ExceptionLogger.WriteToFile(ex, path));

            var lines = File.ReadAllLines(path);
            Assert.StartsWith("Logged at ", lines[0]);
            Assert.Equal("Error Message: outer", lines[1]);
            Assert.Contains("Inner Exception:", lines);
            // Each level of nesting adds five spaces: middle is at five and inner at ten.
            Assert.Contains("     Error Message: middle", lines);
            Assert.Contains("          Error Message: inner", lines);
        }

        [Fact]
        public void ExceptionLogger_MessageWithException_AndCallStack()
        {
            var path = InFolder("errors.log");

            // When a message is given, it goes under "Error Message", the exception's own text
            // goes under "Exception Message", and the inner exception is indented five spaces.
            Assert.True(ExceptionLogger.WriteToFile("while reading", new Exception("disk", new Exception("sector")), path));
            // The StackTrace is taken inside this test, so its text names this method.
            Assert.True(ExceptionLogger.WriteToFile("where", new System.Diagnostics.StackTrace(), path));

            var lines = File.ReadAllLines(path);
            Assert.Contains("Error Message: while reading", lines);
            Assert.Contains("Exception Message: disk", lines);
            Assert.Contains("     Error Message: sector", lines);
            Assert.Contains(lines, l => l.StartsWith("Stack Trace: ") && l.Contains(nameof(ExceptionLogger_MessageWithException_AndCallStack)));
        }

        [Fact]
        public void ExceptionLogger_EmptyMessagePathOrException_GivesFalseAndWritesNothing()
        {
            var path = InFolder("nothing.log");

            // A null exception, a blank path, an empty message, an empty list and a null exception
            // with a message each give false and leave no file.
            Assert.False(ExceptionLogger.WriteToFile((Exception)null, path));
            Assert.False(ExceptionLogger.WriteToFile(new Exception("x"), " "));
            Assert.False(ExceptionLogger.WriteToFile("", path));
            Assert.False(ExceptionLogger.WriteToFile(new List<string>(), path));
            Assert.False(ExceptionLogger.WriteToFile("message", (Exception)null, path));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void DebugLog_WritesDatedLogInDirectory()
        {
            // The directory is passed with a trailing separator.
            var directory = _Folder + Path.DirectorySeparatorChar;

            DebugLog.WriteToLog(directory, "pump started", "Pump");
            DebugLog.WriteToLog(directory, new List<string> { "line a", "line b" }, "Pump");

            // The log goes into a folder named Today under the directory, in a file named
            // TodayPrefix plus the category plus DebugLog.txt.
            var lines = File.ReadAllLines(Path.Combine(_Folder, Today, TodayPrefix + "PumpDebugLog.txt"));
            Assert.Contains("pump started", lines);
            // Indices 4 to 6 show that the list overload writes an "Error Message:" line and then
            // each line.
            Assert.Equal(new[] { "Error Message:", "line a", "line b" }, lines[4..7]);
        }

        [Fact]
        public void CSVHelper_WritesHeaderOnlyToNewOrEmptyFile_AndLoadSkipsBlankLines()
        {
            var path = InFolder("export.csv");
            // The file exists but is empty, and it still gets the header.
            File.WriteAllText(path, "");

            CSVHelper.ExportToFile("\"Run\",\"Value\"", CSVHelper.ToCSVFormat("1", "2.5"), path);
            // The header is not repeated; the blank line is written, which makes four lines in the
            // file, but LoadCSVFile leaves it out.
            CSVHelper.ExportToFile("\"Run\",\"Value\"", new List<string> { "", CSVHelper.ToCSVFormat("2", "3.5") }, path);

            Assert.Equal(new[] { "\"Run\",\"Value\"", "\"1\",\"2.5\"", "\"2\",\"3.5\"" }, CSVHelper.LoadCSVFile(path));
            Assert.Equal(4, File.ReadAllLines(path).Length);
            // A missing file loads as an empty list rather than throwing.
            Assert.Empty(CSVHelper.LoadCSVFile(InFolder("missing.csv")));
            Assert.Equal(string.Empty, CSVHelper.ToCSVFormat());
            // Each field is quoted and any quote inside it is doubled, so 5" pipe becomes "5""
            // pipe".
            Assert.Equal("\"5\"\" pipe\",\"x\"", CSVHelper.ToCSVFormat("5\" pipe", "x"));
        }

        [Fact]
        public void DateAppendUtility_InsertsDateFolderAndPrefix()
        {
            var path = Path.Combine(_Folder, "run.log");

            // The date folder goes between the directory and the file name.
            Assert.Equal(Path.Combine(_Folder, Today, "run.log"), DateAppendUtility.AppendDateDirectoryToEndOfPath(path));
            // Here only the file name gets the prefix, and no folder is added.
            Assert.Equal(Path.Combine(_Folder, TodayPrefix + "run.log"), DateAppendUtility.AppendDateToFileName(path));
            Assert.Equal(Path.Combine(_Folder, Today, TodayPrefix + "run.log"), DateAppendUtility.AppendDateToDirectoryAndFileName(path));
        }
    }
}
