/*
 * Plain holder for cooling device settings: unit, regulation mode, set point, absolute alarm
 * threshold, filter mat tolerance and filter mat state.
 */
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    public class ParameterSetCoolingDevice
    {
        public TemperatureUnit TemperatureUnit { get; set; }

        public RegulationMode RegulationMode { get; set; }

        public int TemperatureSetpoint { get; set; }

        public int TemperatureAlarmThresholdAbs { get; set; }

        public FiltermatAlarmTolerance FiltermatAlarmTolerance { get; set; }

        public bool NewFiltermatState { get; set; }
    }
}
