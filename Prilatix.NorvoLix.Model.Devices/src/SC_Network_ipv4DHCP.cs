/*
 * IPv4 DHCP switch: disabled is 0, enabled is 1.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum SC_Network_ipv4DHCP
    {
        disabled = 0,
        enabled = 1
    }
}
