/*
 * Filter-mat alarm setting: 0 disables it, and 1 through 5 run from SuperHigh down to SuperLow
 * tolerance.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public enum FiltermatAlarmTolerance
    {
        FilterAlarmDisabled = 0,
        FilterAlarmToleranceSuperHigh = 1,
        FilterAlarmToleranceHigh = 2,
        FilterAlarmToleranceMiddle = 3,
        FilterAlarmToleranceLow = 4,
        FilterAlarmToleranceSuperLow = 5
    }
}
