/*
 * Holds a relay logic and its relay configurations so both serialize as one XML document.
 */
using System;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.NorvoLix.GUI.Base
{
    [Serializable]
    public class AlarmRelayConfigDto
    {
        public RelayLogic RelayLogic { get; set; }
        public AlarmRelayConfig[] RelayConfigs { get; set; }
    }
}
