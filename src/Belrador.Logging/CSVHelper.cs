/*
 * Reads the non-blank lines of a text file, builds quoted, comma-joined CSV rows, and appends rows
 * to a file through LogWriter. The header is written only when the target file is missing or
 * empty. ICSVFormat gives a type a header string and a row string in the shape ExportToFile takes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Belrador.Logging
{
    public interface ICSVFormat
    {
        string GetCSVHeader();
        string ToCSVString();
    }

    public static class CSVHelper
    {

        public static List<string> LoadCSVFile(string path)
        {
            var retList = new List<string>();

            // A missing file gives an empty list instead of an error; a read failure is traced,
            // and the lines read before it are still returned.
            if (!File.Exists(path))
                return retList;

            try
            {
                using (StreamReader r = new StreamReader(path))
                {
                    string line = string.Empty;
                    // The loop starts with an empty string so it runs at least once. The final
                    // ReadLine returns null, IsNullOrWhiteSpace skips it, and then the loop
                    // condition ends the loop.
                    while (line != null)
                    {
                        line = r.ReadLine();
                        if (string.IsNullOrWhiteSpace(line))
                            continue;

                        retList.Add(line);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }

            return retList;
        }

        public static string ToCSVFormat(params string[] args)
        {
            var stringBuilder = new StringBuilder();

            if (args == null || args.Length == 0)
                return string.Empty;

            foreach(var arg in args)
            {
                // Each value is wrapped in double quotes with embedded quotes doubled, and a null
                // arg becomes an empty quoted field; e.g. a"b becomes "a""b",
                stringBuilder.Append("\"" + arg?.Replace("\"", "\"\"") + "\"" + ",");
            }
            // Every field ends with a quote, so TrimEnd removes only the separator after the last
            // field.
            return stringBuilder.ToString().TrimEnd(',');

        }

        public static void ExportToFile(string header, string csvRow, string filePath)
        {
            ExportToFile(header, new List<string>() { csvRow }, filePath);
        }

        public static void ExportToFile(string header, IEnumerable<string> csvRows, string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))           
                return;

            var linesToWrite = new List<string>();
            // Repeated exports to the same file append rows under one header, because the header
            // is added only when the file is absent or zero-length.
            if (!File.Exists(filePath) || new FileInfo(filePath).Length <= 0)                
                linesToWrite.Add(header);

            linesToWrite.AddRange(csvRows);

            LogWriter.WriteToFile(filePath, linesToWrite, true);
        }
    }
}
