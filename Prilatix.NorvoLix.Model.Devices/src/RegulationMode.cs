/*
 * Regulation modes numbered from 0: InnerTemp, ExternalSensor, ExpulsionTemp, FanSpeed.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public enum RegulationMode
    {
        InnerTemp,
        ExternalSensor,
        ExpulsionTemp,
        FanSpeed
    }
}
