/*
 * MQTT transport choice: none, plain TCP or TLS, numbered 0 to 2.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum MQTT_Protocol
    {
        None = 0,
        TCP = 1,
        TLS = 2,
    }

}
