using System;
using System.Diagnostics;
using System.IO;

namespace Belrador.Logging
{
    public static class DateAppendUtility
    {
        /// <summary>
        /// This method will take a string representation of a file path and insert a directory
        /// representing the current date between the original directory and the file name.
        /// Ex: C:\Logs\MyFile.log -> C:\Logs\2019.06.01\MyFile.log
        /// </summary>
        public static string AppendDateDirectoryToEndOfPath(string path)
        {
            try
            {
                //First use a FileInfo object to grab the filename portion of the provided path.
                var fInfo = new FileInfo(path);
                // The file name is removed at its last occurrence in the path, so a directory
                // earlier in the path with the same text stays intact.
                var fileName = fInfo.Name;

                //Then compose an expression of the current date
                //Example: 06/01/2019 -> 2019.06.01
                var dateStr = DateTime.Now.ToString("yyyy.MM.dd");

                //Remove the filename from the original path string so that we can just have the path
                var originalPathWithoutFilename = path.Remove(path.LastIndexOf(fileName));

                //Concatenate a new path together with the date string before the filename
                var newPath = originalPathWithoutFilename + dateStr + Path.DirectorySeparatorChar + fileName;

                return newPath;
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
                // On any failure, such as a null or malformed path, the input path is returned
                // unchanged.
                return path;
            }
        }

        /// <summary>
        /// This method will take a string representation of a file path, insert a directory
        /// representing the current date before the file name and prefix the file name with the current date.
        /// </summary>
        public static string AppendDateToDirectoryAndFileName(string path)
        {
            var newPath = AppendDateDirectoryToEndOfPath(path);
            // The directory is inserted first and then the name is prefixed, e.g.
            // C:\Logs\MyFile.log -> C:\Logs\2019.06.01\2019.6.1 MyFile.log. The date is read
            // separately in each step.
            return AppendDateToFileName(newPath);            
        }

        /// <summary>
        /// This method will take a string representation of a file path and prefix its file name with the current date in string representation.
        /// Ex: 2019.6.1 MyFile.log
        /// </summary>
        public static string AppendDateToFileName(string path)
        {
            try
            {
                var fInfo = new FileInfo(path);
                var fileName = fInfo.Name;

                var d = DateTime.Now.Date;
                // Month and day are not zero-padded here, unlike the directory name. 1 June 2019
                // gives "2019.6.1 MyFile.log" inside folder "2019.06.01".
                var dateStr = string.Format("{0}.{1}.{2} {3}", d.Year, d.Month, d.Day, fileName);

                var newPath = path.Remove(path.LastIndexOf(fileName)) + dateStr;

                return newPath;
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
                return path;
            }
        }        
    }
}
