/*
 * Network addressing choice in one value: manual or DHCP IPv4, and manual, SLAAC or DHCP IPv6.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum SC_Network_Options_Combined
    {
        manuel_ipv4 = 0,
        dhcpv4 = 1,
        manuel_ipv6 = 2,
        slaac = 3,
        dhcpv6 = 4
    }
}
