/*
 * Holder for minichiller settings: unit, regulation mode, set point, subnormal and relative
 * limits, external temperature range, water flow alarm threshold, flow sensor handling and remote
 * control mode. Serializable marks it for runtime serialization, which covers the backing fields
 * of all its auto-properties.
 */
using Prilatix.NorvoLix.Model.Devices;
using System;

namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    [Serializable]
    public class ParameterSetMinichiller
    {
        public TemperatureUnit SelectedTemperatureUnit { get; set; }

        public RegulationMode SelectedRegulationMode { get; set; }

        public int TemperatureSetpoint { get; set; }

        public bool SubnormalActive { get; set; }

        public int TempInsideSetpointMaxRel { get; set; }

        public int SubnormalSetpointMinRel { get; set; }

        public int DiffToExternalTemp { get; set; }

        public int TempMinExt { get; set; }

        public int TempMaxExt { get; set; }

        public int WaterflowAlarmThreshold { get; set; }

        public bool FlowSensorForceManual { get; set; }

        public int FlowSensorNumberRestarts { get; set; }

        public RemoteControlModeOption RemoteControlMode { get; set; }
    }
}
