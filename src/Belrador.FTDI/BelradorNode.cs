/*
 * Pairs an FTDI device info node with the COM port number found for it, or 0 when none was found.
 */
namespace Belrador.FTDI
{
  using FTD2XX_NET;

  public class BelradorNode
  {
    public byte comport;
    public FTDI.FT_DEVICE_INFO_NODE node;

    public BelradorNode(FTDI.FT_DEVICE_INFO_NODE node, byte comport)
    {
      this.comport = comport;
      this.node = node;
    }
  }
}
