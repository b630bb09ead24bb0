/*
 * MQTT transfer direction: send only, or fully bidirectional.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum MQTT_TransferMode
    {
        sendOnly,
        fullBidirectional
    }

}
