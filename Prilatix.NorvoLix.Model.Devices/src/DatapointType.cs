/*
 * Two datapoint kinds: Setting as 0 and WatWeissIch as 1.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public enum DatapointType
    {
        Setting,
        WatWeissIch
    }
}
