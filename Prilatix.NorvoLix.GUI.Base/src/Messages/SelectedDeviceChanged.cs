/*
 * Message carrying the newly and previously selected device items plus the communication mode;
 * nothing here stops either item from being null.
 */
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.NorvoLix.GUI.Base.Messages
{
    public class SelectedDeviceChanged
    {
        public CoolingDeviceItem Device;
        public CoolingDeviceItem LastSelectedDevice;
        public CommunicationMode Mode;
    }
}
