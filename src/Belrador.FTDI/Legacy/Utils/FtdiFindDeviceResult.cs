/*
 * Carries the outcome of one device search: the instrument name and port searched, plus board
 * number, a byte Comport, a description and a success flag. Everything is set through the
 * constructor and private setters, and the defaults describe a failed search with zeros and "Not
 * Found".
 */
namespace Belrador.Ftdi.Legacy.Utils
{
    public sealed class FtdiFindDeviceResult
    {
        public FtdiFindDeviceResult(
            string instrumentName,
            Ports portSearched,
            byte boardNumber = 0,
            byte comport = 0,
            string deviceDescription = "Not Found",
            bool wasSuccessful = false)
        {
            InstrumentName = instrumentName;
            PortSearched = portSearched;

            BoardNumber = boardNumber;
            Comport = comport;
            DeviceDescription = deviceDescription;
            WasSuccessful = wasSuccessful;
        }

        public byte BoardNumber { get; private set; }

        public byte Comport { get; private set; }

        public string DeviceDescription { get; private set; }

        public string InstrumentName { get; private set; }

        public Ports PortSearched { get; private set; }

        public bool WasSuccessful { get; private set; }
    }
}
