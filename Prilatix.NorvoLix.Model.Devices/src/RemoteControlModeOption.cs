/*
 * Remote control mode choices; None is -1 and the others run from 0 to 5.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public enum RemoteControlModeOption
    {
        None = -1,

        Off = 0,

        Standby = 1,

        CoolingOff = 2,

        Relay1 = 3,

        Relay2 = 4,

        Relay3 = 5
    }
}
