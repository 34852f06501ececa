/*
 * Runs a console demonstration of the Belrador libraries, writing its files to one output folder.
 * Main calls five demos in a fixed order: log files, event publishing, FTDI device discovery with
 * run counters, and two oven controllers. Each file-writing step is followed by Show, which prints
 * the file back. The event and oven demos each build their own EventAggregator, so subscriptions
 * never carry from one demo to the next.
 */
using Belrador.FTDI.RunCounter;
using Belrador.Ftdi;
using Belrador.Ftdi.Legacy;
using Belrador.Ftdi.Legacy.Utils;
using Belrador.Logging;
using Belrador.Modbus.Controllers.OvenController;
using Belrador.Modbus.Enums;
using Belrador.Modbus.Events;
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
            // The first argument, made absolute, picks the output folder; without one a new
            // temporary subdirectory with the prefix belrador-example is used.
            var folder = args.Length > 0 ? Path.GetFullPath(args[0]) : Directory.CreateTempSubdirectory("belrador-example").FullName;
            // A folder given as an argument may not exist yet; CreateDirectory does nothing when
            // it already does.
            Directory.CreateDirectory(folder);
            Console.WriteLine($"Output folder: {folder}");

            RunLogging(folder);
            RunEvents();
            RunFtdi(folder);
            RunOven(OvenControllerType.Tempco, 9, 60);
            RunOven(OvenControllerType.Watlow, 10, 45.5);
        }

        private static void RunLogging(string folder)
        {
            // The folder is passed with a trailing separator rather than as a file path.
            DebugLog.WriteToLog(folder + Path.DirectorySeparatorChar, "Example debug message");
            // Prints the file at the path that AppendDateToDirectoryAndFileName derives from
            // DebugLog.txt in the output folder.
            Show(DateAppendUtility.AppendDateToDirectoryAndFileName(Path.Combine(folder, "DebugLog.txt")));

            var exceptionLog = Path.Combine(folder, "ExceptionLog.txt");
            // The exception carries an inner TimeoutException, so the log receives a nested pair.
            ExceptionLogger.WriteToFile(new InvalidOperationException("Pump did not start", new TimeoutException("No answer from board 1")), exceptionLog);
            Show(exceptionLog);

            var csvExport = Path.Combine(folder, "Export.csv");
            // One header row and two data rows, each built by ToCSVFormat from its fields.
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

        private static void RunFtdi(string folder)
        {
            Console.WriteLine($"FTDI devices: {string.Join(", ", BelradorFtdi.GetDeviceDescriptions())}");

            var finder = new FtdiDeviceFinder();
            // Looks for 7016D devices for board 1 and prints one line per port found.
            foreach (var port in finder.Find7016DComports("7016D", 1))
                Console.WriteLine($"7016D board {port.BoardNumber} port {port.PortSearched}: COM{port.Comport} ({port.DeviceDescription})");

            var unicard = finder.FindUnicardDevice("7016D", 1, Ports.A);
            // A failed search has no port to show, so its DeviceDescription is printed instead.
            Console.WriteLine($"Unicard board 1: {(unicard.WasSuccessful ? $"COM{unicard.Comport}" : unicard.DeviceDescription)}");
            var ims = finder.FindIMSDevice("7016D", Ports.D);
            Console.WriteLine($"IMS controller: {(ims.WasSuccessful ? $"COM{ims.Comport}" : ims.DeviceDescription)}");
            Console.WriteLine($"Zeno logger: {new BelradorFTDIModel().FindDeviceZenoLogger("Zeno")}");

            var recorder = new RunCounterRecorder(folder + Path.DirectorySeparatorChar);
            Console.WriteLine($"Run counter device opens: {recorder.CanDeviceOpen()}");
            // Writes the counters 12 and 345; the next line reads the device back, so both values
            // can be compared.
            Console.WriteLine($"Run counters 12, 345 written: {recorder.TryWritingData("7016D", 12, 345)}");
            Console.WriteLine($"Run counters read back: {string.Join(", ", recorder.GetRunCountersFromDevice())}");
        }

        private static void RunOven(OvenControllerType type, byte comport, double setpoint)
        {
            var eventAggregator = new EventAggregator();
            eventAggregator.GetEvent<OvenCommunicationEvent>().Subscribe(e => Console.WriteLine($"  OvenCommunicationEvent: oven {e.Id} communicating = {e.Value}"));
            eventAggregator.GetEvent<OvenChangedEvent>().Subscribe(e => Console.WriteLine($"  OvenChangedEvent: oven {e.Id} {e.PropertyName} = {e.Value}"));

            Console.WriteLine($"{type} oven on COM{comport}, setpoint {setpoint}:");
            // The same COM number is passed for both numeric arguments.
            var oven = OvenControllerFactory.GenerateOvenController(eventAggregator, type, comport, comport);
            oven.SetSetpoint(setpoint);
            // The setpoint is set before the single Communicate call, and the properties are read
            // only after it.
            oven.Communicate();
            // JobStatusString may be null, which is printed as a dash.
            Console.WriteLine($"  communicating {oven.IsCommunicating}, temperature {oven.Value}, setpoint {oven.Setpoint}, heater power {oven.HeaterPower}, status {oven.JobStatusString ?? "-"}");
            // When ReadPID returns false, no PID values are printed.
            Console.WriteLine(oven.ReadPID()
                ? $"  PID: P {oven.ProportionalBand}, I {oven.IntegralTime}, D {oven.DerivativeTime}"
                : "  PID: not read (ReadPID is for a Tempco only)");
        }

        private static void Show(string path)
        {
            Console.WriteLine($"--- {path}");
            // Prints the path, then the whole file; File.ReadAllText throws if the file does not
            // exist.
            Console.WriteLine(File.ReadAllText(path));
        }
    }
}
