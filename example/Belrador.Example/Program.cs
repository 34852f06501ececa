using Belrador.Logging;
using Belrador.SLX.Events;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.IO;

namespace Belrador.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var folder = args.Length > 0 ? Path.GetFullPath(args[0]) : Directory.CreateTempSubdirectory("belrador-example").FullName;
            Directory.CreateDirectory(folder);
            Console.WriteLine($"Output folder: {folder}");

            RunLogging(folder);
            RunEvents();
        }

        private static void RunLogging(string folder)
        {
            DebugLog.WriteToLog(folder + Path.DirectorySeparatorChar, "Example debug message");
            Show(DateAppendUtility.AppendDateToDirectoryAndFileName(Path.Combine(folder, "DebugLog.txt")));

            var exceptionLog = Path.Combine(folder, "ExceptionLog.txt");
            ExceptionLogger.WriteToFile(new InvalidOperationException("Pump did not start", new TimeoutException("No answer from board 1")), exceptionLog);
            Show(exceptionLog);

            var csvExport = Path.Combine(folder, "Export.csv");
            CSVHelper.ExportToFile(CSVHelper.ToCSVFormat("Run", "Volume mL"), new List<string> { CSVHelper.ToCSVFormat("1", "0.35"), CSVHelper.ToCSVFormat("2", "0.75") }, csvExport);
            Show(csvExport);
        }

        private static void RunEvents()
        {
            var eventAggregator = new EventAggregator();
            eventAggregator.GetEvent<SafetyEvent>().Subscribe(e => Console.WriteLine($"SafetyEvent received: {e}"));
            eventAggregator.GetEvent<HeaterEvent>().Subscribe(e => Console.WriteLine($"HeaterEvent received: {e.PropertyName} = {e.Value} on board {e.BoardNumber}"));

            eventAggregator.GetEvent<SafetyEvent>().Publish(new SafetyEventArgs(true, "Heater over temperature", 1, "Heater1"));
            eventAggregator.GetEvent<HeaterEvent>().Publish(new HeaterEventArgs(150.5, 2, "Setpoint"));
        }

        private static void Show(string path)
        {
            Console.WriteLine($"--- {path}");
            Console.WriteLine(File.ReadAllText(path));
        }
    }
}
