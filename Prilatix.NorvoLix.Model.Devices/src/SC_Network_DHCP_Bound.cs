/*
 * Selects IPv4 or IPv6, numbered 0 and 1.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum SC_Network_DHCP_Bound
    {
        V4,     // IPv4
        V6      // IPv6
    }

}
