/*
 * DNS setup: manual is 0, automatic over DHCP is 1.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum SC_Network_DNS_Mode
    {
        manual = 0,
        automatic_over_dhcp = 1,
    }
}
