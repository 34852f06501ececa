/*
 * Legacy enumerations naming instrument models, device kinds and port letters, plus the newer
 * channel enumeration used for FTDI lookups.
 */
namespace Belrador.Ftdi.Legacy
{
    public enum Instruments
    {
        Nothing,
        E3100,
        E4600,
        E4700,
        E5400,
        E7016C,
        E7016D,
        E7032,
        E7150, 
        E7200,
        E7410,
        E7500,
        E7600,
        E7650,
        EOMNI,
        EOven,
        EOSPM
    }

    public enum DeviceTypes
    {
        Nothing,
        Unicard,
        Controller
    }

    public enum Ports
    {
        Default =0,
        A = 1,
        B = 2,
        C = 3,
        D = 4
    }
}

namespace Belrador.Ftdi
{
    /// <summary>
    /// Uses the same numbers as Ports, so FindUnicardDevice can map each port letter to its
    /// channel.
    /// </summary>
    public enum FtdiChannel
    {
        Default = 0,
        A = 1,
        B = 2,
        C = 3,
        D = 4
    }
}
