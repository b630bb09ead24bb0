/*
 * Command bytes sent as the single payload of an Application request.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum CopApplicationCmd
    {
        stop = 0x01,
        start = 0x02,
        wipeRetwin = 0x03
    }
}
