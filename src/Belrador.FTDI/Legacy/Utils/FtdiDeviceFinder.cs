/*
 * Locates FTDI-connected instruments and reports each outcome as an FtdiFindDeviceResult carrying
 * name, port, board number, COM port, description and a found flag. The controller and 7016D
 * searches delegate to BelradorFTDIModel and convert entries from its DeviceList. The Unicard
 * search first checks that serial ports and FTDI devices exist, takes the node for the requested
 * channel from BelradorFtdi, then opens the device by location ID to ask for its board number. A
 * miss returns COM port zero, "Not Found" and false instead of throwing.
 */
namespace Belrador.Ftdi.Legacy.Utils
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading;

    using Belrador.FTDI;

    using FTD2XX_NET;

    public sealed class FtdiDeviceFinder
    {
        public FtdiDeviceFinder()
        {
        }

        /// <summary>
        /// Runs the controller search and keeps the first device whose Port equals portToSearch;
        /// the board number in the result is always zero.
        /// </summary>
        public FtdiFindDeviceResult FindIMSDevice(string instrumentName, Ports portToSearch)
        {
            var model = new BelradorFTDIModel();
            model.FindDeviceIMSController(instrumentName, portToSearch);

            if (!model.DeviceList.Any())
            {
                return new FtdiFindDeviceResult(instrumentName, portToSearch, 0, 0, "Not Found", false);
            }

            // A non-empty list may still lack the requested port, which also ends as Not Found.
            var device = model.DeviceList.FirstOrDefault(q => q.Port == portToSearch);
            if (device == null)
            {
                return new FtdiFindDeviceResult(instrumentName, portToSearch, 0, 0, "Not Found", false);
            }

            return new FtdiFindDeviceResult(instrumentName, portToSearch, 0, Convert.ToByte(device.Comport), device.Device.Description, true);

        }


        /// <summary>
        /// Gives an empty sequence when the model reports failure, otherwise one found result per
        /// DeviceList entry, keeping the port and board number the model recorded.
        /// </summary>
        public IEnumerable<FtdiFindDeviceResult> Find7016DComports(string instrumentName, byte boardNumber)
        {
            List<FtdiFindDeviceResult> ports = new List<FtdiFindDeviceResult>();

            var belradorModel = new BelradorFTDIModel();
            var result = belradorModel.Find7016DComports(instrumentName, boardNumber);
            if (!result)
            {
                return ports;
            }

            foreach (BelradorDeviceModel foundDevice in belradorModel.DeviceList)
            {
                ports.Add(new FtdiFindDeviceResult(instrumentName, foundDevice.Port, foundDevice.BoardNumber, Convert.ToByte(foundDevice.Comport), foundDevice.Device.Description, true));
            }

            return ports;
        }

        /// <summary>
        /// Succeeds only when the channel's node has a nonzero COM port and the board number read
        /// from the hardware equals boardNumber; asking for board 2 while the device answers 3
        /// gives Not Found.
        /// </summary>
        public FtdiFindDeviceResult FindUnicardDevice(string instrumentName, byte boardNumber, Ports portToSearch)
        {
            byte foundBoard = 0;
            byte foundComport = 0;
            string description = string.Empty;
            
            //If there are no Comports, report not found
            if (SerialPort.GetPortNames().Count() == 0)
            {
                return new FtdiFindDeviceResult(instrumentName, portToSearch, boardNumber, 0, "Not Found", false);
            }

            //If no Devices report not found
            if (BelradorFtdi.GetNumberOfDevices() == 0)
            {
                return new FtdiFindDeviceResult(instrumentName, portToSearch, boardNumber, 0, "Not Found", false);
            }

            try
            {
                BelradorNode node;

                // Cases differ only in the FtdiChannel passed, and Default uses the overload
                // without a channel; any other Ports value leaves board and COM port at zero, so
                // the final check fails.
                switch (portToSearch)
                {
                    case Ports.Default:
                        node = BelradorFtdi.GetNode(instrumentName);
                        foundBoard = GetBoardNumber(node.node.LocId);
                        foundComport = node.comport;
                        description = node.node.Description;
                        break;

                    case Ports.A:
                        node = BelradorFtdi.GetNode(instrumentName, FtdiChannel.A);
                        foundBoard = GetBoardNumber(node.node.LocId);
                        foundComport = node.comport;
                        description = node.node.Description;
                        break;

                    case Ports.B:
                        node = BelradorFtdi.GetNode(instrumentName, FtdiChannel.B);
                        foundBoard = GetBoardNumber(node.node.LocId);
                        foundComport = node.comport;
                        description = node.node.Description;
                        break;

                    case Ports.C:
                        node = BelradorFtdi.GetNode(instrumentName, FtdiChannel.C);
                        foundBoard = GetBoardNumber(node.node.LocId);
                        foundComport = node.comport;
                        description = node.node.Description;
                        break;

                    case Ports.D:
                        node = BelradorFtdi.GetNode(instrumentName, FtdiChannel.D);
                        foundBoard = GetBoardNumber(node.node.LocId);
                        foundComport = node.comport;
                        description = node.node.Description;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Both tests are needed: with boardNumber zero, a lookup that found nothing also
            // leaves foundBoard at zero, and only the nonzero COM port check rejects it.
            if (foundBoard == boardNumber && foundComport != 0)
            {
                return new FtdiFindDeviceResult(instrumentName, portToSearch, boardNumber, foundComport, description, true);
            }
            else
            {
                return new FtdiFindDeviceResult(instrumentName, portToSearch, boardNumber, 0, "Not Found", false);
            }

        }
    
        /// <summary>
        /// Writes a 16-byte load command to the device at locId and takes the first reply byte as
        /// the board number, trying up to three times; a zero locId or three failed attempts return
        /// 0, which callers treat as no board.
        /// </summary>
        private byte GetBoardNumber(uint locId)
        {
            if (locId == 0)
                return 0;


            try
            {
                FTDI myFtdiDevice = new FTDI();
                //Retry Three Times for Boards that may still be initializing
                for (int i = 0; i <= 2; i++)
                {

                    // Bytes 1 to 14 stay zero; only the command, exit code and end-of-line bytes
                    // are set.
                    byte[] arrWriteBuffer = new byte[16];
                    arrWriteBuffer[0] = 0x80;  //Load Command
                    arrWriteBuffer[1] = 0;     //0=Normal Exit
                    arrWriteBuffer[15] = 0x0D;    //EOL

                    UInt32 BytesWritten = 0;
                    if (!myFtdiDevice.IsOpen)
                        myFtdiDevice.OpenByLocation(locId);
                    myFtdiDevice.Write(arrWriteBuffer, arrWriteBuffer.Length, ref BytesWritten);

                    DateTime timeoutTime = DateTime.Now;
                    UInt32 RxBytes = 0;
                    myFtdiDevice.GetRxBytesAvailable(ref RxBytes);

                    // Polls every 5 ms until more than 31 bytes are waiting or about 500 ms have
                    // passed, giving a slow board time to answer; a shorter reply is still read
                    // after the timeout.
                    while (RxBytes <= 31 && DateTime.Now <= timeoutTime.AddMilliseconds(500))
                    {
                        myFtdiDevice.GetRxBytesAvailable(ref RxBytes);
                        Thread.Sleep(5);
                    }

                    //Fetch Buffer Contents
                    byte[] arrReadBuffer = new byte[32];
                    if (RxBytes > 0)
                    {
                        // Only the first byte is fetched because it alone is used as the board
                        // number.
                        uint NumBytesToRead = 1;              //amount of bytes
                        UInt32 BytesRead = 0;

                        myFtdiDevice.Read(arrReadBuffer, NumBytesToRead, ref BytesRead);
                    }

                    // Zero means nothing arrived and 0x80 equals the command byte just sent, so
                    // neither is accepted as a board number; any other value is returned at once.
                    if (arrReadBuffer[0] > 0 && arrReadBuffer[0] != 0x80)
                    {
                        myFtdiDevice.Close();
                        return arrReadBuffer[0];
                    }
                    else
                    {

                        // Each retry starts on a freshly opened handle at the same location; after
                        // the last attempt that reopened handle is the one closed below.
                        myFtdiDevice.Close();
                        Thread.Sleep(5);
                        myFtdiDevice = null;
                        Thread.Sleep(5);
                        myFtdiDevice = new FTDI();
                        myFtdiDevice.OpenByLocation(locId);
                    }

                }
                myFtdiDevice.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return 0;
        }
    }
}
