/*
 * Three levels of communication with a system: none, partial or full.
 */
namespace Belrador.Common.Enums
{
    public enum SystemCommunicationState
    {
        NoCommunication,
        PartialCommunication,
        FullCommunication
    }
}
