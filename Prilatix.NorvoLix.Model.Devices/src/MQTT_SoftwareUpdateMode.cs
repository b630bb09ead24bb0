/*
 * MQTT software update mode: disabled is 0, automatic is 1.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum MQTT_SoftwareUpdateMode
    {
        disabled,
        automatic
    }
}
