/*
 * Flow sensor reset: Manual is 0, Automatic1 to Automatic5 are 1–5.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public enum FlowSensorReset
    {
        Manual = 0,
        Automatic1 = 1,
        Automatic2 = 2,
        Automatic3 = 3,
        Automatic4 = 4,
        Automatic5 = 5
    }
}
