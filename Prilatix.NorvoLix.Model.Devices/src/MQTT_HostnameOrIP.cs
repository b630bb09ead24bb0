/*
 * Whether an MQTT address is given as a hostname or an IP address.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum MQTT_HostnameOrIP
    {
        hostname,
        ip,
    }
}
