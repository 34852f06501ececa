using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Belrador.Logging
{
    public static class LogWriter
    {

        private const string ILLEGAL_CHAR_REPLACE = "_";
        /// <summary>
        /// Only these characters are replaced, and only in the last path segment.
        /// </summary>
        private static readonly IEnumerable<string> IllegalFileNameChars = new List<string>() { @"\", "/", ":", "*", @"?", @"""", "<", @">", @"|" };


        /// <summary>
        /// This method will write the provided lines to the file at the provided path.
        /// </summary>
        public static bool WriteToFile(string path, IEnumerable<string> linesToWrite, bool appendToExistingFile = true, bool appendDateToFileName = false)
        {
            if (linesToWrite == null)
                return false;

            //Scrub the filename to remove any illegal characters we might find            
            var fileName = ScrubIllegalFileNameCharacters(path);

            var fileInfo = new FileInfo(fileName);
            if (appendDateToFileName)
            {
                fileInfo = new FileInfo(DateAppendUtility.AppendDateToDirectoryAndFileName(fileName));
            }

            try
            {
                // The date directory may not exist yet; Create does nothing when the directory is
                // already there.
                fileInfo.Directory.Create();
                using (StreamWriter streamWriter = new StreamWriter(fileInfo.FullName, appendToExistingFile))
                {
                    foreach (var lineToWrite in linesToWrite)
                        streamWriter.WriteLine(lineToWrite);

                }
                return true;
            }
            catch (IOException ioEx)
            {
                //It's possible that we might hit an attempt to write to the file while it's already open. So in that scenario, we 
                //should insert a "Copy" string to the file name and make another attempt to write.
                try
                {                    
                    // Only an IOException whose message starts with this text triggers the retry.
                    // Any other IOException returns false.
                    if (ioEx.Message.StartsWith("The process cannot access the file"))
                    {
                        // The retry path is rebuilt from the caller's path, not the date-appended
                        // one, and appendDateToFileName is passed on again, so the date is applied
                        // once. Example: C:\Logs\run.csv -> C:\Logs\run - Copy.csv. If that file
                        // is locked too, the recursion adds another " - Copy".
                        var scrubbedPath = ScrubIllegalFileNameCharacters(path);
                        var newFileInfo = new FileInfo(scrubbedPath);
                        var newExtension = newFileInfo.Extension;
                        // Only the final extension is stripped, so "a.b.csv" gives "a.b" and
                        // ".csv".
                        var withoutExtension = ReplaceLastOccurrence(scrubbedPath, newExtension, string.Empty);

                        var newFileName = withoutExtension + " - Copy" + newExtension;

                        return WriteToFile(newFileName, linesToWrite, appendToExistingFile, appendDateToFileName);
                    }
                }
                catch { }

                return false;
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
                return false;
            }
        }

        //The find and replace methods provided for strings take multiple lines of code to write in a single method. So in the interest
        //of cleaning up the methods where I need to perform a replace I figured I'd create one of my own so that I just have to call a single
        //method and not write multiple lines to perform this action.
        private static string ReplaceLastOccurrence(string source, string find, string replace)
        {
            if (string.IsNullOrWhiteSpace(source))
                return source;

            // When the text is not found, the source is returned unchanged.
            var place = source.LastIndexOf(find);

            if (place == -1)
                return source;

            return source.Remove(place, find.Length).Insert(place, replace);
        }

        /// <summary>
        /// This method will write the provided message as a single line to the file at the provided path.
        /// </summary>
        public static bool WriteToFile(string path, string message, bool appendToExistingFile = true, bool appendDateToFileName = false)
        {
            return WriteToFile(path, new List<string>() { message }, appendToExistingFile, appendDateToFileName);
        }

        /// <summary>
        /// This method will take a full path and search for any illegal file name characters.
        /// When found, these are replaced with the ILLEGAL_CHAR_REPLACE constant.
        /// </summary>
        private static string ScrubIllegalFileNameCharacters(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return path;

            //First pull out the file name portion of the path. That is where illegal characters might be found!
            var splt = path.Split(Path.DirectorySeparatorChar);
            var fileName = splt.LastOrDefault();
            if (string.IsNullOrWhiteSpace(fileName))
                return path;

            //Now iterate over the file name, searching for and replacing and characters we don't
            //want in a file name.            
            var newFileName = fileName;
            foreach (var si in IllegalFileNameChars)
            {
                if (newFileName.Contains(si))
                    newFileName = newFileName.Replace(si, ILLEGAL_CHAR_REPLACE);
            }

            //Finally, recompose the filename into the original path.
            var newFullPath = path;
            if (newFileName != fileName)
            {
                // Replace changes every occurrence of the old name in the whole path, including
                // any directory segment with the same text.
                newFullPath = newFullPath.Replace(fileName, newFileName);
            }

            return newFullPath;

        }
    }
}
