/*
 * Ways a device can be connected, including none and offline.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public enum CommunicationMode
    {
        None,
        USB,
        Network,
        Offline
    }
}
