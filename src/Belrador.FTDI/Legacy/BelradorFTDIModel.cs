/*
 * Finds FTDI devices through the FTD2XX_NET wrapper and turns the matching ones into
 * BelradorDeviceModel entries or COM port names. Each public search lists the attached devices and
 * skips BM types and descriptions that lack the instrument name. It then works out each device's
 * port: a 232R is always port A, and a 4232H takes the last letter of its description. It opens
 * the device by location to read its EEPROM and COM port. Some searches also probe the port by
 * writing a frame and waiting for a one-byte reply: GetBoardNumber sends a fixed 16-byte frame and
 * GetIMS sends a checksummed "PR AL" line. Results collect in the shared _DeviceList, and the
 * driver status of calls that record it is kept in Status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Belrador.Ftdi.Legacy
{
    using FTD2XX_NET;

    public class BelradorFTDIModel
    {
        /// <summary>
        /// Result list of the latest search. Find7016DComports, FindDeviceIMSController and
        /// FindDeviceSingleBoard clear it first, while FindDeviceFlowProfessor and
        /// FindDeviceZenoLogger never touch it.
        /// </summary>
        private List<BelradorDeviceModel> _DeviceList;

        public BelradorFTDIModel()
        {
            _DeviceList = new List<BelradorDeviceModel>();
        }

        /// <summary>
        /// Returns the field itself, so a caller holding this list sees later searches clear and
        /// refill it.
        /// </summary>
        public List<BelradorDeviceModel> DeviceList
        {
            get { return _DeviceList; }
        }

        /// <summary>
        /// Holds the FT_STATUS of the last driver call whose result was stored; Write, Read,
        /// OpenByLocation and Close do not update it.
        /// </summary>
        public FTDI.FT_STATUS Status { get; set; }
        /// <summary>
        /// Early-exit flag for the scan loops: it is reset before each loop and checked at the top
        /// of every pass.
        /// </summary>
        private bool DeviceFound { get; set; }

        /// <summary>
        /// Succeeds only when exactly two entries are built: the port-A device with the requested
        /// board number and its paired port-D channel. Any exception is traced and gives false.
        /// </summary>
        public bool Find7016DComports(string instrumentName, byte boardNumber)
        {
            _DeviceList.Clear();
            try
            {
                var ftdiHelper = new FTDI();
                var deviceCount = this.GetDeviceCount(ftdiHelper);

                // With no devices attached there is nothing to list, so the search fails before
                // allocating the node array.
                if (deviceCount == 0)
                {
                    return false;
                }

                // The array length comes from the count just read, and the driver fills the
                // entries in place.
                var deviceList = GetDeviceList(ftdiHelper, deviceCount);

                Build7016DDeviceList(ftdiHelper, deviceList, instrumentName, boardNumber);

                ftdiHelper.Close();

                // Two entries means both halves of the pair were found. A lone port-A entry still
                // returns false, although _DeviceList keeps it.
                if (_DeviceList.Count == 2)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Returns true with com set to the COM port name of the first non-BM device whose
        /// description contains instrumentToSearch and whose 4232H channel letter equals
        /// portToSearch. On every other path com stays "0".
        /// </summary>
        public bool FindDeviceFlowProfessor(string instrumentToSearch, Ports portToSearch, out string com)
        {
            FTDI ftdiDevice = new FTDI();
            uint numOfDevices = 0;
            com = "0";

            // A failed count call or list call ends the search with false before any device is
            // opened.
            if (ftdiDevice.GetNumberOfDevices(ref numOfDevices) != FTDI.FT_STATUS.FT_OK)
            {
                return false;
            }

            if (numOfDevices.Equals(0))
            {
                return false;
            }

            FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[numOfDevices];

            if (ftdiDevice.GetDeviceList(ftdiDeviceList) != FTDI.FT_STATUS.FT_OK)
            {
                return false;
            }

            foreach (FTDI.FT_DEVICE_INFO_NODE ftdiDeviceInfoNode in ftdiDeviceList)
            {
                // BM devices are excluded before Description is read. A null node is skipped.
                if (ftdiDeviceInfoNode != null &&
                    !ftdiDeviceInfoNode.Type.Equals(FTDI.FT_DEVICE.FT_DEVICE_BM) && ftdiDeviceInfoNode.Description.Contains(instrumentToSearch))
                {
                    Ports currentPort = Ports.Default;

                    try
                    {
                        // Only 4232H devices get a port here, taken from the last character of the
                        // description; a description ending in "B" maps to Ports.B. Other types
                        // stay Default and never match.
                        if (ftdiDeviceInfoNode.Type.Equals(FTDI.FT_DEVICE.FT_DEVICE_4232H))
                        {
                            if (ftdiDeviceInfoNode.Description.Last().ToString() == "A")
                            {
                                currentPort = Ports.A;
                            }
                            else if (ftdiDeviceInfoNode.Description.Last().ToString() == "B")
                            {
                                currentPort = Ports.B;
                            }
                            else if (ftdiDeviceInfoNode.Description.Last().ToString() == "C")
                            {
                                currentPort = Ports.C;
                            }
                            else if (ftdiDeviceInfoNode.Description.Last().ToString() == "D")
                            {
                                currentPort = Ports.D;
                            }
                        }

                        // Because Default is rejected first, searching for Ports.Default always
                        // returns false.
                        if (currentPort != Ports.Default & currentPort == portToSearch)
                        {
                            // The device is opened only to read its COM port name, and it is
                            // closed before returning.
                            ftdiDevice.OpenByLocation(ftdiDeviceInfoNode.LocId);
                            ftdiDevice.GetCOMPort(out com);
                            ftdiDevice.Close();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        // An exception for one device is swallowed and the loop moves on to the
                        // next entry.
                        ftdiDevice = null;
                    }
                }
            }

            ftdiDevice = null;
            return false;
        }
        /// <summary>
        /// Returns true only when a 4232H on portToSearch answers the GetIMS probe, and that also
        /// stops the scan. A 232R on the target port that answers is added without ending the scan.
        /// Devices on other ports are added with board number 0 and no probe.
        /// </summary>
        public bool FindDeviceIMSController(string instrumentToSearch, Ports portToSearch)
        {
            _DeviceList.Clear();
            FTDI ftdiHelper = new FTDI();
            uint deviceCount = 0;
            // Status records the count result, and the search stops only when the count is zero.
            this.Status = ftdiHelper.GetNumberOfDevices(ref deviceCount);

            if (deviceCount == 0)
            {
                return false;
            }

            FTDI.FT_DEVICE_INFO_NODE[] deviceList = new FTDI.FT_DEVICE_INFO_NODE[deviceCount];
            this.Status = ftdiHelper.GetDeviceList(deviceList);
            DeviceFound = false;

            Stopwatch sw = new Stopwatch();
            sw.Start();

            foreach (FTDI.FT_DEVICE_INFO_NODE ftdiDeviceInfoNode in deviceList)
            {
                // Set once a 4232H answers the probe, which ends the scan with the devices
                // gathered so far.
                if (DeviceFound)
                {
                    break;
                }
                if (ftdiDeviceInfoNode != null && ftdiDeviceInfoNode.Type != FTDI.FT_DEVICE.FT_DEVICE_BM && ftdiDeviceInfoNode.Description.Contains(instrumentToSearch))
                {
                    BelradorDeviceModel belradorDevice;
                    Ports currentPort = Ports.Default;
                    string com = "";

                    // One EEPROM buffer per chip type; only the buffer that matches the device
                    // type is filled and passed to the model.
                    FTDI.FT4232H_EEPROM_STRUCTURE ftdi4232Structure = new FTDI.FT4232H_EEPROM_STRUCTURE();
                    FTDI.FT2232H_EEPROM_STRUCTURE ftdi2232hStructure = new FTDI.FT2232H_EEPROM_STRUCTURE();
                    FTDI.FT232R_EEPROM_STRUCTURE ftdi232RStructure = new FTDI.FT232R_EEPROM_STRUCTURE();
                    FTDI.FT2232_EEPROM_STRUCTURE ftdi2232Structure = new FTDI.FT2232_EEPROM_STRUCTURE();

                    try
                    {
                        bool ims = false;

                        // The device must be open before the EEPROM read, the COM port query and
                        // the probe below.
                        ftdiHelper.OpenByLocation(ftdiDeviceInfoNode.LocId);
                        switch (ftdiDeviceInfoNode.Type)
                        {
                            case FTDI.FT_DEVICE.FT_DEVICE_2232:
                                {
                                    ftdiHelper.ReadFT2232EEPROM(ftdi2232Structure);
                                }
                                break;

                            case FTDI.FT_DEVICE.FT_DEVICE_2232H:
                                {
                                    ftdiHelper.ReadFT2232HEEPROM(ftdi2232hStructure);
                                }
                                break;

                            case FTDI.FT_DEVICE.FT_DEVICE_232R:
                                {
                                    ftdiHelper.ReadFT232REEPROM(ftdi232RStructure);
                                    // A 232R has a single port, so it is always treated as port A.
                                    currentPort = Ports.A;
                                }
                                break;

                            case FTDI.FT_DEVICE.FT_DEVICE_4232H:
                                {
                                    ftdiHelper.ReadFT4232HEEPROM(ftdi4232Structure);

                                    // The last description character picks the channel, so "... D"
                                    // gives Ports.D. Any other ending leaves Default, and the
                                    // device is then only closed.
                                    if (ftdiDeviceInfoNode.Description.Last().ToString() == "A")
                                    {
                                        currentPort = Ports.A;
                                    }
                                    if (ftdiDeviceInfoNode.Description.Last().ToString() == "B")
                                    {
                                        currentPort = Ports.B;
                                    }
                                    if (ftdiDeviceInfoNode.Description.Last().ToString() == "C")
                                    {
                                        currentPort = Ports.C;
                                    }
                                    if (ftdiDeviceInfoNode.Description.Last().ToString() == "D")
                                    {
                                        currentPort = Ports.D;
                                    }
                                }
                                break;
                        }

                        // Devices without a resolved port are closed and never added.
                        if (currentPort != Ports.Default)
                        {
                            this.Status = ftdiHelper.GetCOMPort(out com);

                            // This search asks for no board number, so every model built here gets
                            // 0.
                            byte boardNumber = 0;

                            if (currentPort == portToSearch)
                            {
                                // GetIMS takes ftdiHelper by ref and leaves it closed, replacing
                                // the instance with a new one each time a try fails.
                                ims = GetIMS(ref ftdiHelper, ftdiDeviceInfoNode.LocId);
                                if (ims)
                                {
                                    switch (ftdiDeviceInfoNode.Type)
                                    {
                                        case FTDI.FT_DEVICE.FT_DEVICE_2232:
                                            break;

                                        case FTDI.FT_DEVICE.FT_DEVICE_2232H:
                                            belradorDevice = new BelradorDeviceModel(boardNumber, com, ftdiDeviceInfoNode, ftdi2232hStructure, DeviceTypes.Unicard, Instruments.E4700);
                                            _DeviceList.Add(belradorDevice);
                                            break;

                                        case FTDI.FT_DEVICE.FT_DEVICE_232R:
                                            belradorDevice = new BelradorDeviceModel(boardNumber, com, ftdiDeviceInfoNode, ftdi232RStructure, DeviceTypes.Unicard, Instruments.E4700);
                                            _DeviceList.Add(belradorDevice);
                                            break;

                                        case FTDI.FT_DEVICE.FT_DEVICE_4232H:
                                            belradorDevice = new BelradorDeviceModel(boardNumber, com, ftdiDeviceInfoNode, ftdi4232Structure, DeviceTypes.Unicard, Instruments.E4700);
                                            _DeviceList.Add(belradorDevice);
                                            // Only this case ends the scan; the model is added
                                            // just before, so it is the last entry in _DeviceList.
                                            DeviceFound = true;
                                            ftdiHelper.Close();
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // Channels other than portToSearch are added without any probe, so
                                // the list can hold every matching device seen before the scan
                                // stops.
                                switch (ftdiDeviceInfoNode.Type)
                                {
                                    case FTDI.FT_DEVICE.FT_DEVICE_2232:
                                        break;

                                    case FTDI.FT_DEVICE.FT_DEVICE_2232H:
                                        belradorDevice = new BelradorDeviceModel(0, com, ftdiDeviceInfoNode, ftdi2232hStructure, DeviceTypes.Unicard, Instruments.E4700);
                                        _DeviceList.Add(belradorDevice);
                                        break;

                                    case FTDI.FT_DEVICE.FT_DEVICE_232R:
                                        belradorDevice = new BelradorDeviceModel(0, com, ftdiDeviceInfoNode, ftdi232RStructure, DeviceTypes.Unicard, Instruments.E4700);
                                        _DeviceList.Add(belradorDevice);
                                        break;

                                    case FTDI.FT_DEVICE.FT_DEVICE_4232H:
                                        belradorDevice = new BelradorDeviceModel(0, com, ftdiDeviceInfoNode, ftdi4232Structure, DeviceTypes.Unicard, Instruments.E4700);
                                        _DeviceList.Add(belradorDevice);
                                        break;
                                }
                            }
                        }
                        // Runs whether or not a model was added; the probe may already have closed
                        // the handle.
                        ftdiHelper.Close();
                    }
                    catch (Exception)
                    {
                        ftdiHelper = null;
                    }
                }
            }

            ftdiHelper = null;
            return DeviceFound;
        }

        /// <summary>
        /// Gathers devices whose description contains instrumentToSearch. Each channel on
        /// portToSearch is asked for its board number and dropped if the answer is 0. Returns true
        /// when at least one model was added, including models for other ports.
        /// </summary>
        public bool FindDeviceSingleBoard(string instrumentToSearch, Ports portToSearch)
        {
            _DeviceList.Clear();
            try
            {
                FTDI ftdiHelper = new FTDI();
                uint deviceCount = 0;
                this.Status = ftdiHelper.GetNumberOfDevices(ref deviceCount);

                if (deviceCount == 0)
                {
                    return false;
                }

                FTDI.FT_DEVICE_INFO_NODE[] deviceList = new FTDI.FT_DEVICE_INFO_NODE[deviceCount];
                this.Status = ftdiHelper.GetDeviceList(deviceList);
                // Reset before the loop so that an earlier search's stop does not end this one.
                DeviceFound = false;

                foreach (FTDI.FT_DEVICE_INFO_NODE ftdiDeviceInfoNode in deviceList)
                {
                    // Becomes true only for a 4232H on the target port when the name does not
                    // start with "7016", so a "7016" search keeps scanning to gather several
                    // boards.
                    if (DeviceFound)
                    {
                        break;
                    }
                    if (ftdiDeviceInfoNode != null && ftdiDeviceInfoNode.Type != FTDI.FT_DEVICE.FT_DEVICE_BM && ftdiDeviceInfoNode.Description.Contains(instrumentToSearch))
                    {
                        BelradorDeviceModel belradorDevice;
                        Ports currentPort = Ports.Default;
                        string comport = "";

                        FTDI.FT4232H_EEPROM_STRUCTURE ftdi4232Structure = new FTDI.FT4232H_EEPROM_STRUCTURE();
                        FTDI.FT2232H_EEPROM_STRUCTURE ftdi2232hStructure = new FTDI.FT2232H_EEPROM_STRUCTURE();
                        FTDI.FT232R_EEPROM_STRUCTURE ftdi232RStructure = new FTDI.FT232R_EEPROM_STRUCTURE();
                        FTDI.FT2232_EEPROM_STRUCTURE ftdi2232Structure = new FTDI.FT2232_EEPROM_STRUCTURE();

                        try
                        {
                            ftdiHelper.OpenByLocation(ftdiDeviceInfoNode.LocId);
                            switch (ftdiDeviceInfoNode.Type)
                            {
                                case FTDI.FT_DEVICE.FT_DEVICE_2232:
                                    {
                                        ftdiHelper.ReadFT2232EEPROM(ftdi2232Structure);
                                    }
                                    break;

                                case FTDI.FT_DEVICE.FT_DEVICE_2232H:
                                    {
                                        ftdiHelper.ReadFT2232HEEPROM(ftdi2232hStructure);
                                    }
                                    break;

                                case FTDI.FT_DEVICE.FT_DEVICE_232R:
                                    {
                                        ftdiHelper.ReadFT232REEPROM(ftdi232RStructure);
                                        // A 232R has a single port, so it always counts as port A.
                                        currentPort = Ports.A;
                                    }
                                    break;

                                case FTDI.FT_DEVICE.FT_DEVICE_4232H:
                                    {
                                        ftdiHelper.ReadFT4232HEEPROM(ftdi4232Structure);

                                        if (ftdiDeviceInfoNode.Description.Last().ToString() == "A")
                                        {
                                            currentPort = Ports.A;
                                        }
                                        if (ftdiDeviceInfoNode.Description.Last().ToString() == "B")
                                        {
                                            currentPort = Ports.B;
                                        }
                                        if (ftdiDeviceInfoNode.Description.Last().ToString() == "C")
                                        {
                                            currentPort = Ports.C;
                                        }
                                        if (ftdiDeviceInfoNode.Description.Last().ToString() == "D")
                                        {
                                            currentPort = Ports.D;
                                        }
                                    }
                                    break;
                            }

                            if (currentPort != Ports.Default)
                            {
                                this.Status = ftdiHelper.GetCOMPort(out comport);

                                byte boardNumber = 0;

                                // Only the channel being searched is queried; the other channels
                                // skip the board query.
                                if (currentPort == portToSearch)
                                {
                                    // Up to three tries, each waiting up to 500 ms, so a device
                                    // that stays silent costs about 1.5 s here. The handle comes
                                    // back closed.
                                    boardNumber = GetBoardNumber(ref ftdiHelper, ftdiDeviceInfoNode.LocId);
                                    // A board number of 0 means no usable reply. The device is
                                    // closed and the loop goes on to the next entry without
                                    // building a model.
                                    if (boardNumber == 0)
                                    {
                                        ftdiHelper.Close();
                                        continue;
                                    }

                                    switch (ftdiDeviceInfoNode.Type)
                                    {
                                        case FTDI.FT_DEVICE.FT_DEVICE_2232:
                                            break;

                                        case FTDI.FT_DEVICE.FT_DEVICE_2232H:
                                            belradorDevice = new BelradorDeviceModel(boardNumber, comport, ftdiDeviceInfoNode, ftdi2232hStructure, DeviceTypes.Unicard,Instruments.E4700)
                                            {
                                                BoardNumber = boardNumber
                                            };
                                            // This break leaves only the switch: a model with
                                            // PipeNum 0 is dropped and the scan continues.
                                            if (belradorDevice.PipeNum == 0)
                                            {
                                                break;
                                            }
                                            _DeviceList.Add(belradorDevice);
                                            break;

                                        case FTDI.FT_DEVICE.FT_DEVICE_232R:
                                            belradorDevice = new BelradorDeviceModel(boardNumber, comport, ftdiDeviceInfoNode, ftdi232RStructure, DeviceTypes.Unicard, Instruments.E4700)
                                            {
                                                BoardNumber = boardNumber
                                            };
                                            if (belradorDevice.PipeNum == 0)
                                            {
                                                break;
                                            }
                                            _DeviceList.Add(belradorDevice);

                                            break;

                                        case FTDI.FT_DEVICE.FT_DEVICE_4232H:
                                            belradorDevice = new BelradorDeviceModel(boardNumber, comport, ftdiDeviceInfoNode, ftdi4232Structure, DeviceTypes.Unicard, Instruments.E4700)
                                            {
                                                BoardNumber = boardNumber
                                            };
                                            if (belradorDevice.PipeNum == 0)
                                            {
                                                break;
                                            }

                                            _DeviceList.Add(belradorDevice);
                                            // With a name starting with "7016", DeviceFound stays
                                            // false, so 4232H boards found later are also queried
                                            // and added.
                                            if (!instrumentToSearch.StartsWith("7016"))
                                            {
                                                DeviceFound = true;
                                            }
                                            ftdiHelper.Close();
                                            break;
                                    }
                                }
                                else
                                {
                                    // Other channels are added with board number 0 and no query,
                                    // as long as PipeNum is not 0.
                                    switch (ftdiDeviceInfoNode.Type)
                                    {
                                        case FTDI.FT_DEVICE.FT_DEVICE_2232:
                                            break;

                                        case FTDI.FT_DEVICE.FT_DEVICE_2232H:
                                            belradorDevice = new BelradorDeviceModel(0, comport, ftdiDeviceInfoNode, ftdi2232hStructure, DeviceTypes.Unicard, Instruments.E4700)
                                            {
                                                BoardNumber = 0
                                            };
                                            if (belradorDevice.PipeNum == 0)
                                            {
                                                break;
                                            }

                                            _DeviceList.Add(belradorDevice);

                                            break;

                                        case FTDI.FT_DEVICE.FT_DEVICE_232R:
                                            belradorDevice = new BelradorDeviceModel(0, comport, ftdiDeviceInfoNode, ftdi232RStructure, DeviceTypes.Unicard, Instruments.E4700)
                                            {
                                                BoardNumber = 0
                                            };
                                            if (belradorDevice.PipeNum == 0)
                                            {
                                                break;
                                            }

                                            _DeviceList.Add(belradorDevice);

                                            break;

                                        case FTDI.FT_DEVICE.FT_DEVICE_4232H:
                                            belradorDevice = new BelradorDeviceModel(0, comport, ftdiDeviceInfoNode, ftdi4232Structure, DeviceTypes.Unicard, Instruments.E4700)
                                            {
                                                BoardNumber = 0
                                            };
                                            if (belradorDevice.PipeNum != 0)
                                            {
                                                this._DeviceList.Add(belradorDevice);
                                            }
                                            break;
                                    }
                                }
                            }
                            ftdiHelper.Close();
                        }
                        catch (Exception)
                        {
                            ftdiHelper = null;
                        }
                    }
                }

                ftdiHelper = null;
            }
            catch (Exception ex)
            {
                // Errors outside the per-device try, such as during enumeration, are traced.
                // Models added before the error still count in the result below.
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }
            return _DeviceList.Count > 0;
        }

        /// <summary>
        /// Returns the COM port name found for 232R devices whose description contains
        /// instrumentToSearch. Nothing in the loop sets DeviceFound, so every match is visited and
        /// the last match's port name is returned. No devices, no match or any exception give an
        /// empty string.
        /// </summary>
        public string FindDeviceZenoLogger(string instrumentToSearch)
        {
            FTDI ftdiHelper = new FTDI();
            uint deviceCount = 0;
            this.Status = ftdiHelper.GetNumberOfDevices(ref deviceCount);

            if (deviceCount == 0)
            {
                return string.Empty;
            }

            FTDI.FT_DEVICE_INFO_NODE[] deviceList = new FTDI.FT_DEVICE_INFO_NODE[deviceCount];
            this.Status = ftdiHelper.GetDeviceList(deviceList);
            DeviceFound = false;

            string com = "";

            foreach (FTDI.FT_DEVICE_INFO_NODE ftdiDeviceInfoNode in deviceList)
            {
                if (DeviceFound)
                {
                    break;
                }

                try
                {
                    // Only 232R devices are considered; every other type is passed over.
                    if (ftdiDeviceInfoNode != null && ftdiDeviceInfoNode.Type == FTDI.FT_DEVICE.FT_DEVICE_232R && ftdiDeviceInfoNode.Description.Contains(instrumentToSearch))
                    {
                        FTDI.FT232R_EEPROM_STRUCTURE ftdi232RStructure = new FTDI.FT232R_EEPROM_STRUCTURE();
                        ftdiHelper.ReadFT232REEPROM(ftdi232RStructure);
                        ftdiHelper.OpenByLocation(ftdiDeviceInfoNode.LocId);
                        this.Status = ftdiHelper.GetCOMPort(out com);
                        ftdiHelper.Close();
                    }
                }
                catch (Exception)
                {
                    ftdiHelper = null;
                    return string.Empty;
                }
            }

            ftdiHelper = null;
            return com;
        }

        /// <summary>
        /// Makes two passes over the same list. The first adds the port-A device whose description
        /// contains instrumentName and whose board number equals boardNumber. The second adds its
        /// port-D partner: a device whose serial contains the port-A serial minus its last
        /// character and that also answers GetIMS.
        /// </summary>
        private void Build7016DDeviceList(FTDI ftdiHelper, FTDI.FT_DEVICE_INFO_NODE[] deviceList, string instrumentName, byte boardNumber)
        {
            var portASerial = string.Empty;
            var foundCorrectDevice = false;

            foreach (var device in deviceList)
            {
                if (foundCorrectDevice)
                {
                    break;
                }

                BelradorDeviceModel belradorDevice = null;

                if (!GetDoesDeviceMatchInstrumentName(device, instrumentName))
                {
                    continue;
                }

                if (!foundCorrectDevice)
                {
                    belradorDevice = GetBelradorDevice(ftdiHelper, device, Ports.A);
                }

                if (belradorDevice == null)
                {
                    continue;
                }

                // A port-A device with another board number is skipped so the scan can reach the
                // requested board.
                if (belradorDevice.BoardNumber != boardNumber)
                {
                    continue;
                }

                _DeviceList.Add(belradorDevice);
                // The serial is kept so the second pass can find the sibling channel on the same
                // chip.
                portASerial = device.SerialNumber;
                foundCorrectDevice = true;
            }

            if (!foundCorrectDevice)
            {
                return;
            }

            var foundPortD = false;
            // Drops the last character, so serial "AB12A" gives "AB12", which "AB12D" contains.
            var serialToFindOnPortD = portASerial.Substring(0, portASerial.Length - 1);

            foreach (var device in deviceList)
            {
                if (foundPortD)
                {
                    break;
                }

                // The instrument name is not checked again here. GetBelradorDevice limits this
                // pass to port D with a COM port, a nonzero board number and a nonzero PipeNum.
                var belradorDevice = GetBelradorDevice(ftdiHelper, device, Ports.D);

                if (belradorDevice == null)
                {
                    continue;
                }

                if (!device.SerialNumber.Contains(serialToFindOnPortD))
                {
                    continue;
                }

                // The port-D channel must also answer the PR AL probe before it is added.
                if (!GetIMS(ref ftdiHelper, device.LocId))
                {
                    continue;
                }

                _DeviceList.Add(belradorDevice);
                foundPortD = true;
            }
        }

        /// <summary>
        /// Sums the ASCII bytes of the trimmed command, negates the low byte in two's complement
        /// and forces the top bit. For "PR AL" the bytes 80+82+32+65+76 sum to 335, whose low byte
        /// is 79; 79 ^ 0xFF = 176, 176 + 1 = 177, and 177 | 0x80 stays 177 (0xB1).
        /// </summary>
        private int CalcLRCUsingASCII(string command)
        {
            var cmdChars = System.Text.Encoding.ASCII.GetBytes(command.Trim());
            var totalSum = 0;

            foreach (var currentChar in cmdChars)
            {
                totalSum += currentChar;
            }

            // By operator precedence this is ((x ^ 0xFF) + 1) & 0xFF. A low byte of 0 gives 256 &
            // 0xFF = 0, so the result is then 0x80.
            return (Math.Abs(((Math.Abs(totalSum & 0xff)) ^ 0xff) + 1 & 0xff)) | 0x80;
        }

        /// <summary>
        /// Sends a 16-byte frame (0x80, fourteen zero bytes, carriage return) and returns the first
        /// reply byte as the board number, trying up to three times. ftdiHelper is passed by ref
        /// because a failed try closes it and replaces it with a new instance reopened at locId.
        /// Every exit closes the handle, so callers must reopen before further use.
        /// </summary>
        private byte GetBoardNumber(ref FTDI ftdiHelper, uint locId)
        {
            for (var i = 0; i <= 2; i++)
            {
                var command = new byte[16];
                command[0] = 0x80;
                command[15] = 0x0d;
                uint bytesWritten = 0;

                System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
                System.Text.Encoding.GetEncoding("Windows-1252");
                ftdiHelper.Write(command, command.Length, ref bytesWritten);
                var timeOut = DateTime.Now;
                uint RxBytes = 0;
                ftdiHelper.GetRxBytesAvailable(ref RxBytes);

                // Polls every 5 ms until more than 31 bytes are waiting or 500 ms have passed
                // since the write, so a reply shorter than 32 bytes waits out the full 500 ms.
                while (!((RxBytes > 31) | (DateTime.Now > timeOut.AddMilliseconds(500))))
                {
                    ftdiHelper.GetRxBytesAvailable(ref RxBytes);

                    Thread.Sleep(5);
                }

                var readBuf = new byte[32];

                // Only one byte is read. readBuf starts zeroed, so when nothing arrives readBuf[0]
                // is 0 and the try counts as failed.
                if (RxBytes > 0)
                {
                    uint bytesRead = 0;

                    ftdiHelper.Read(readBuf, 1, ref bytesRead);
                }

                // A reply of 0 or 0x80 is not taken as a board number; any other byte is returned
                // as is.
                if ((readBuf[0] > 0) & (readBuf[0] != 0x80))
                {
                    ftdiHelper.Close();
                    return readBuf[0];
                }

                // Closes and reopens the device by location before the next try; the short sleeps
                // space out the close, the re-creation and the open.
                ftdiHelper.Close();
                Thread.Sleep(5);
                ftdiHelper = null;
                Thread.Sleep(5);
                ftdiHelper = new FTDI();
                ftdiHelper.OpenByLocation(locId);
            }

            // After the third failed try the reopened handle is closed, and 0 reports that no
            // board answered.
            ftdiHelper.Close();
            return 0;
        }

        /// <summary>
        /// Opens the device and leaves it open; callers decide when to close it.
        /// </summary>
        private string GetDeviceComport(FTDI ftdiHelper, FTDI.FT_DEVICE_INFO_NODE device)
        {
            string comport = "";

            ftdiHelper.OpenByLocation(device.LocId);
            this.Status = ftdiHelper.GetCOMPort(out comport);

            return comport;
        }

        /// <summary>
        /// A null wrapper counts as zero devices instead of throwing.
        /// </summary>
        private uint GetDeviceCount(FTDI ftdi)
        {
            if (ftdi == null)
            {
                return 0;
            }

            uint deviceCount = 0;
            this.Status = ftdi.GetNumberOfDevices(ref deviceCount);

            return deviceCount;
        }

        private FTDI.FT_DEVICE_INFO_NODE[] GetDeviceList(FTDI ftdi, uint deviceCount)
        {
            FTDI.FT_DEVICE_INFO_NODE[] deviceList = new FTDI.FT_DEVICE_INFO_NODE[deviceCount];
            this.Status = ftdi.GetDeviceList(deviceList);

            return deviceList;
        }

        /// <summary>
        /// Filters candidates for the 7016 pair search: null nodes and blank descriptions are
        /// rejected before Contains is called.
        /// </summary>
        private bool GetDoesDeviceMatchInstrumentName(FTDI.FT_DEVICE_INFO_NODE device, string instrumentName)
        {
            if (device == null)
            {
                return false;
            }

            // Don't bother with these devices in this function
            if (device.Type == FTDI.FT_DEVICE.FT_DEVICE_BM)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(device.Description))
            {
                return false;
            }

            if (!device.Description.Contains(instrumentName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each EEPROM helper fills a fresh structure from the device that ftdiHelper has open, so
        /// the handle must already be open.
        /// </summary>
        private FTDI.FT2232_EEPROM_STRUCTURE GetEEPROMFT2232(FTDI ftdiHelper)
        {
            FTDI.FT2232_EEPROM_STRUCTURE ftdi2232Structure = new FTDI.FT2232_EEPROM_STRUCTURE();

            ftdiHelper.ReadFT2232EEPROM(ftdi2232Structure);

            return ftdi2232Structure;
        }

        private FTDI.FT2232H_EEPROM_STRUCTURE GetEEPROMFT2232H(FTDI ftdiHelper)
        {
            FTDI.FT2232H_EEPROM_STRUCTURE ftdi2232hStructure = new FTDI.FT2232H_EEPROM_STRUCTURE();

            ftdiHelper.ReadFT2232HEEPROM(ftdi2232hStructure);

            return ftdi2232hStructure;
        }

        private FTDI.FT232R_EEPROM_STRUCTURE GetEEPROMFT232R(FTDI ftdiHelper)
        {
            FTDI.FT232R_EEPROM_STRUCTURE ftdi232RStructure = new FTDI.FT232R_EEPROM_STRUCTURE();

            ftdiHelper.ReadFT232REEPROM(ftdi232RStructure);

            return ftdi232RStructure;
        }

        private FTDI.FT4232H_EEPROM_STRUCTURE GetEEPROMFT4232H(FTDI ftdiHelper)
        {
            FTDI.FT4232H_EEPROM_STRUCTURE ftdi4232Structure = new FTDI.FT4232H_EEPROM_STRUCTURE();

            ftdiHelper.ReadFT4232HEEPROM(ftdi4232Structure);

            return ftdi4232Structure;
        }

        /// <summary>
        /// Builds a model only when several checks pass, and returns null otherwise. The device's
        /// port must equal targetPort and must not be Default, and it must have a nonblank COM port
        /// and a nonzero board number. Its type must be 2232H, 232R or 4232H, and its PipeNum must
        /// be nonzero.
        /// </summary>
        private BelradorDeviceModel GetBelradorDevice(FTDI ftdiHelper, FTDI.FT_DEVICE_INFO_NODE device, Ports targetPort)
        {
            var portForThisDevice = GetPort(device);

            if (targetPort != portForThisDevice)
            {
                return null;
            }

            if (portForThisDevice == Ports.Default)
            {
                return null;
            }

            // GetDeviceComport opens the device and leaves it open for the board query.
            string comportForThisDevice = GetDeviceComport(ftdiHelper, device);

            if (string.IsNullOrWhiteSpace(comportForThisDevice))
            {
                // A blank COM port closes the device opened just above before giving up.
                ftdiHelper.Close();
                return null;
            }

            // GetBoardNumber closes the handle on every path, so the device is reopened below
            // before its EEPROM is read.
            byte boardNumber = GetBoardNumber(ref ftdiHelper, device.LocId);

            if (boardNumber == 0)
            {
                return null;
            }

            ftdiHelper.OpenByLocation(device.LocId);
            BelradorDeviceModel belradorDevice = null;

            switch (device.Type)
            {
                case FTDI.FT_DEVICE.FT_DEVICE_2232H:
                belradorDevice = new BelradorDeviceModel(boardNumber, comportForThisDevice, device, GetEEPROMFT2232H(ftdiHelper), DeviceTypes.Unicard, Instruments.E4700);
                break;

                case FTDI.FT_DEVICE.FT_DEVICE_232R:
                belradorDevice = new BelradorDeviceModel(boardNumber, comportForThisDevice, device, GetEEPROMFT232R(ftdiHelper), DeviceTypes.Unicard, Instruments.E4700);
                break;

                case FTDI.FT_DEVICE.FT_DEVICE_4232H:
                belradorDevice = new BelradorDeviceModel(boardNumber, comportForThisDevice, device, GetEEPROMFT4232H(ftdiHelper), DeviceTypes.Unicard, Instruments.E4700);
                break;

                // A plain 2232 and any other type produce no model.
                default:
                return null;
            }
            ftdiHelper.Close();

            // BoardNumber is set again after construction, alongside the value passed to the
            // constructor.
            belradorDevice.BoardNumber = boardNumber;

            if (belradorDevice.PipeNum == 0)
            {
                return null;
            }

            return belradorDevice;
        }

        /// <summary>
        /// Uses the same retry loop as GetBoardNumber but sends the checksummed PR AL line, and
        /// reports only whether a reply byte other than 0 or 0x80 came back. The handle is closed
        /// on every exit and replaced after each failed try.
        /// </summary>
        private bool GetIMS(ref FTDI ftdiHelper, uint locId)
        {
            for (var i = 0; i <= 2; i++)
            {
                var command = IMSBuildPRALCommand();
                uint bytesWritten = 0;
                ftdiHelper.Write(command, command.Length, ref bytesWritten);

                var timeOut = DateTime.Now;
                uint RxBytes = 0;
                ftdiHelper.GetRxBytesAvailable(ref RxBytes);

                // This wait ends once more than 32 bytes are waiting or 500 ms pass, though only
                // the first byte is read.
                while (!((RxBytes > 32) | (DateTime.Now > timeOut.AddMilliseconds(500))))
                {
                    ftdiHelper.GetRxBytesAvailable(ref RxBytes);

                    Thread.Sleep(5);
                }

                var readBuf = new byte[32];

                if (RxBytes > 0)
                {
                    uint bytesRead = 0;

                    ftdiHelper.Read(readBuf, 1, ref bytesRead);
                }

                if ((readBuf[0] > 0) & (readBuf[0] != 0x80))
                {
                    ftdiHelper.Close();
                    return true;
                }

                ftdiHelper.Close();
                Thread.Sleep(5);
                ftdiHelper = null;
                Thread.Sleep(5);
                ftdiHelper = new FTDI();
                ftdiHelper.OpenByLocation(locId);
            }

            ftdiHelper.Close();
            return false;
        }

        /// <summary>
        /// A 232R is always port A, and a 4232H uses the last description character A to D. Any
        /// other type or ending gives Default. An empty description makes Last() throw.
        /// </summary>
        private Ports GetPort(FTDI.FT_DEVICE_INFO_NODE device)
        {
            switch (device.Type)
            {
                case FTDI.FT_DEVICE.FT_DEVICE_232R:
                return Ports.A;

                case FTDI.FT_DEVICE.FT_DEVICE_4232H:
                            if (device.Description.Last().ToString() == "A")
                            {
                                return Ports.A;
                            }
                            if (device.Description.Last().ToString() == "B")
                            {
                                return Ports.B;
                            }
                            if (device.Description.Last().ToString() == "C")
                            {
                                return Ports.C;
                            }
                            if (device.Description.Last().ToString() == "D")
                            {
                                return Ports.D;
                            }
                return Ports.Default;
                default:
                return Ports.Default;
            }
        }

        /// <summary>
        /// Builds a 7-byte frame: the five ASCII bytes of "PR AL", the LRC from CalcLRCUsingASCII
        /// (0xB1 for this text) and a carriage return.
        /// </summary>
        private byte[] IMSBuildPRALCommand()
        {
            var cmd = "PR AL";
            // Sized from the untrimmed text, which has the same length as the trimmed text because
            // "PR AL" has no outer spaces.
            byte[] write_buf = new byte[cmd.Length + 2];

            Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(cmd.Trim()), 0, write_buf, 0, cmd.Trim().Length);

            var lrc = (byte)CalcLRCUsingASCII(cmd);

            write_buf[cmd.Trim().Length] = lrc;
            write_buf[cmd.Trim().Length + 1] = 0x0D;

            return write_buf;
        }
    }
}
