/*
 * Time sync mode: disabled, manual IP, or automatic over DHCP.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum SC_Network_NTP_Mode
    {
        disabled = 0,
        manual_ip = 1,
        automatic_over_dhcp = 2
    }
}
