/*
 * Serializable container of temperature, regulation and filter-mat alarm settings with no
 * validation of ranges or of the relations between values.
 */
using Prilatix.NorvoLix.Model.Devices;
using System;

namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    [Serializable]
    public class ParameterSetSmallCapacity
    {
        public TemperatureUnit SelectedTemperatureUnit { get; set; }
        public RegulationMode SelectedRegulationMode { get; set; }
        /// <summary>
        /// Setpoints and limits are plain ints, and nothing here converts them when
        /// SelectedTemperatureUnit changes.
        /// </summary>
        public int TemperatureSetpoint { get; set; }
        public bool SubnormalActive { get; set; }
        public int TempInsideSetpointMaxRel { get; set; }
        public int SubnormalSetpointMinRel { get; set; }
        public int DiffToExternalTemp { get; set; }
        public int TempMinExt { get; set; }
        public int TempMaxExt { get; set; }
        public int TemperatureAlarmThresholdAbs { get; set; }
        public FiltermatAlarmTolerance FiltermatAlarmTolerance { get; set; }
        public bool NewFiltermatState { get; set; }
    }
}
