/*
 * Exercises the Belrador FTDI helpers, the device finder, the FTDI model and the run-counter
 * classes against the stub bench. The bench has one FT4232H chip whose channels A to D are COM3 to
 * COM6, with a Unicard board answering as board 1 on COM3, an IMS controller on COM6 and nothing
 * on COM4 or COM5. It also has the Zeno Logger's FT232R on COM7. Every expected port, serial
 * number and description in these tests comes from that bench list. The searching tests end by
 * reopening each channel, which the stub refuses while another handle still holds it.
 */
using Belrador.FTDI.RunCounter;
using Belrador.Ftdi;
using Belrador.Ftdi.Legacy;
using Belrador.Ftdi.Legacy.Utils;
using System.IO;
using System.Linq;
using Xunit;

namespace Belrador.Tests
{
    using FTDI = FTD2XX_NET.FTDI;

    // One class: BelradorFtdi keeps one driver handle for the whole process, so these run one at a time.
    public class FtdiTests
    {
        [Fact]
        public void BelradorFtdi_ListsDevicesAndFindsPortSerialAndNode()
        {
            // The descriptions come back in the bench's node order, and each 7016D channel counts
            // as a device of its own.
            Assert.Equal(new[] { "7016D A", "7016D B", "7016D C", "7016D D", "Zeno Logger" }, BelradorFtdi.GetDeviceDescriptions());
            Assert.Equal(5u, BelradorFtdi.GetNumberOfDevices());
            // "Zeno" matches only the Zeno Logger node, whose virtual COM port is COM7.
            Assert.Equal(7, BelradorFtdi.GetPortFor("Zeno"));
            // Channel B selects the second 7016D node, "7016D B" on COM4.
            Assert.Equal(4, BelradorFtdi.GetPortFor("7016D", FtdiChannel.B));
            Assert.Equal("FTZENO01", BelradorFtdi.GetSerialNumberFor("Zeno"));
            // Channel D's node carries its own serial, FT7016DD, not the chip's FT7016D.
            Assert.Equal("FT7016DD", BelradorFtdi.GetNode("7016D", FtdiChannel.D).node.SerialNumber);
            Assert.Equal(6, BelradorFtdi.GetNode("7016D", FtdiChannel.D).comport);
            Assert.Equal("Zeno Logger", BelradorFtdi.GetNode("Zeno").node.Description);
        }

        [Fact]
        public void BelradorFtdi_InstrumentNotOnTheBench_GivesNothing()
        {
            // Without a channel, the four-channel 7016D gives port 0, the same as 7032, which no
            // bench node describes.
            Assert.Equal(0, BelradorFtdi.GetPortFor("7016D"));
            Assert.Equal(0, BelradorFtdi.GetPortFor("7032", FtdiChannel.A));
            Assert.Equal("", BelradorFtdi.GetSerialNumberFor("7032"));
            // Even for a missing instrument the lookup returns a node, with location 0, rather
            // than null; reading LocId from null would throw here.
            Assert.Equal(0u, BelradorFtdi.GetNode("7032").node.LocId);
        }

        [Fact]
        public void FindUnicardDevice_FindsTheBoardsPort()
        {
            // Channel A is COM3, where the Unicard board answers the load command with board
            // number 1 as its first byte.
            var result = new FtdiDeviceFinder().FindUnicardDevice("7016D", 1, Ports.A);

            Assert.True(result.WasSuccessful);
            Assert.Equal(3, result.Comport);
            Assert.Equal("7016D A", result.DeviceDescription);
        }

        /// <summary>
        /// Board 2 fails because the bench board answers with 1, channel B is COM4 with nothing
        /// attached so the stub hands back no bytes, and no node describes 7032.
        /// </summary>
        [Theory]
        [InlineData("7016D", 2, Ports.A)]   // another board number
        [InlineData("7016D", 1, Ports.B)]   // a channel whose board does not answer
        [InlineData("7032", 1, Ports.A)]    // an instrument not on the bench
        public void FindUnicardDevice_NotOnTheBench_IsNotFound(string instrument, byte board, Ports port)
        {
            var result = new FtdiDeviceFinder().FindUnicardDevice(instrument, board, port);

            Assert.False(result.WasSuccessful);
            Assert.Equal(0, result.Comport);
            Assert.Equal("Not Found", result.DeviceDescription);
            // A search that fails must still close every channel it opened.
            AssertNoChannelIsLeftOpen();
        }

        [Fact]
        public void FindIMSDevice_FindsTheControllerOnPortD_AndTakesEachPortFromItsDescription()
        {
            // The IMS controller sits only on COM6, which is channel D.
            var result = new FtdiDeviceFinder().FindIMSDevice("7016D", Ports.D);
            Assert.True(result.WasSuccessful);
            Assert.Equal(6, result.Comport);

            var model = new BelradorFTDIModel();
            // The model's list holds all four channels of the chip, not only the one that
            // answered, in order A to D, with COM numbers 3 to 6 as strings.
            Assert.True(model.FindDeviceIMSController("7016D", Ports.D));
            Assert.Equal(new[] { Ports.A, Ports.B, Ports.C, Ports.D }, model.DeviceList.Select(d => d.Port));
            Assert.Equal(new[] { "3", "4", "5", "6" }, model.DeviceList.Select(d => d.Comport));

            // On COM3 the Unicard board ignores everything but its 16-byte load command, and COM4
            // has nothing attached, so neither A nor B counts as the controller.
            Assert.False(new FtdiDeviceFinder().FindIMSDevice("7016D", Ports.A).WasSuccessful);
            Assert.False(new BelradorFTDIModel().FindDeviceIMSController("7016D", Ports.B));
            AssertNoChannelIsLeftOpen();
        }

        [Fact]
        public void Find7016DComports_FindsBoardPortAAndIMSPortD()
        {
            // Board 1 on A and the controller on D give two entries, in that order.
            var ports = new FtdiDeviceFinder().Find7016DComports("7016D", 1).ToList();

            Assert.Equal(new[] { Ports.A, Ports.D }, ports.Select(p => p.PortSearched));
            Assert.Equal(new byte[] { 3, 6 }, ports.Select(p => p.Comport));
            Assert.Equal(1, ports[0].BoardNumber);
            // With board 2 nothing is returned at all, not even port D, although the controller
            // still answers there.
            Assert.Empty(new FtdiDeviceFinder().Find7016DComports("7016D", 2));

            var model = new BelradorFTDIModel();
            Assert.True(model.Find7016DComports("7016D", 1));
            // FT7016D is the chip's serial, which the stub gives out only through an EEPROM read;
            // the node serials end in A to D.
            Assert.Equal("FT7016D", model.DeviceList[0].SerialNumber);
            // The second entry is channel D, the one that the stub's 4232H EEPROM read marks with
            // DRIIsTXDEN.
            Assert.True(model.DeviceList[1].RS485);
            AssertNoChannelIsLeftOpen();
        }

        [Fact]
        public void FTDIModel_FindsSingleBoardFlowProfessorAndZenoLogger()
        {
            var model = new BelradorFTDIModel();
            // The board is found on channel A; channel B's COM4 has nothing attached, so the
            // second search fails.
            Assert.True(model.FindDeviceSingleBoard("7016D", Ports.A));
            var board = Assert.Single(model.DeviceList);
            Assert.Equal(1, board.BoardNumber);
            Assert.Equal("3", board.Comport);
            Assert.Equal("FT7016D", board.SerialNumber);
            Assert.False(model.FindDeviceSingleBoard("7016D", Ports.B));

            // COM5 has nothing attached, yet this search succeeds, so it needs no answer from a
            // device; Ports.Default gives false.
            Assert.True(model.FindDeviceFlowProfessor("7016D", Ports.C, out var com));
            Assert.Equal("COM5", com);
            Assert.False(model.FindDeviceFlowProfessor("7016D", Ports.Default, out _));

            // The Zeno Logger's COM7 comes back as a port name; for the 7016D the result is an
            // empty string.
            Assert.Equal("COM7", model.FindDeviceZenoLogger("Zeno"));
            Assert.Equal("", model.FindDeviceZenoLogger("7016D"));
        }

        [Fact]
        public void RunCounterRecorder_WritesAndReadsBackTheRunCounters()
        {
            var recorder = new RunCounterRecorder(Path.GetTempPath());

            Assert.True(recorder.CanDeviceOpen());
            // The two counters written for the 7016D come back in the same order as a two-element
            // array.
            Assert.True(recorder.TryWritingData("7016D", 12, 345));
            Assert.Equal(new uint[] { 12, 345 }, recorder.GetRunCountersFromDevice());
            Assert.True(recorder.TryWritingData("7016D", 13, 346));
            // A second recorder reads the last values that the first one wrote, so the counters
            // outlive the object that wrote them.
            Assert.Equal(new uint[] { 13, 346 }, new RunCounterRecorder(Path.GetTempPath()).GetRunCountersFromDevice());
        }

        [Fact]
        public void RunCounterRecorder_DeviceBusyWhenCreated_StillKeepsTheRunCounters()
        {
            // Another handle holds channel A while the recorder is built, and the stub refuses a
            // second open of a node that is held.
            var busy = new FTDI();
            Assert.Equal(FTDI.FT_STATUS.FT_OK, busy.OpenBySerialNumber("FT7016DA"));
            var recorder = new RunCounterRecorder(Path.GetTempPath());
            busy.Close();

            // Once that handle is closed, writing and reading work, so a device that was busy at
            // construction does not stop the recorder.
            Assert.True(recorder.TryWritingData("7016D", 7, 8));
            Assert.Equal(new uint[] { 7, 8 }, recorder.GetRunCountersFromDevice());
        }

        [Fact]
        public void RunCounterEncrypter_DecryptsWhatItEncrypted()
        {
            // The string from Encrypt decrypts back to the same two counts.
            Assert.Equal(new uint[] { 12, 345 }, RunCounterEncrypter.Encrypt(12, 345, "FT7016D").Decrypt());
        }

        [Theory]
        [InlineData("")]
        [InlineData("MTIz")]
        [InlineData("MTIz&NDU=")]
        public void RunCounterEncrypter_EmptyOrUndelimitedData_DecryptsToZeros(string data)
        {
            // An empty string, a single field and two parts joined by & all come back as two
            // zeros.
            Assert.Equal(new uint[] { 0, 0 }, data.Decrypt());
        }

        [Fact]
        public void RunCounterLogWriter_AppendsErrorsToTheLog()
        {
            // The trailing separator matters, because the log path below is built by joining
            // folder and file name as plain strings.
            var folder = Directory.CreateTempSubdirectory("belrador-runcounter").FullName + Path.DirectorySeparatorChar;

            RunCounterLogWriter.WriteErrorToLog("Error: cannot open device", folder);
            // There are three calls but only two entries, because the empty message writes none.
            RunCounterLogWriter.WriteErrorToLog("", folder);
            RunCounterLogWriter.WriteErrorToLog("Error: second", folder);

            var log = File.ReadAllText(folder + "CNTErrorLog.txt");
            // Splitting on the entry marker gives one more piece than there are markers, so two
            // entries give three pieces.
            Assert.Equal(2, log.Split("Error Log Entry : ").Length - 1);
            Assert.Contains("Error: cannot open device", log);
            Assert.Contains("Error: second", log);
            Directory.Delete(folder, true);
        }

        // a search closes every channel it opened: each can be opened again
        private static void AssertNoChannelIsLeftOpen()
        {
            // A fresh FTDI object opens each channel in turn and closes it again; the stub refuses
            // any node another handle still holds, so an open left behind by a search fails here.
            var ftdi = new FTDI();
            foreach (var description in BelradorFtdi.GetDeviceDescriptions())
            {
                Assert.Equal(FTDI.FT_STATUS.FT_OK, ftdi.OpenByDescription(description));
                ftdi.Close();
            }
        }
    }
}
