namespace Prilatix.NorvoLix.Communication
{
    using System;

    /// <summary>
    /// What <see cref="NorvoLixCommunicator.Synchronize(Prilatix.NorvoLix.Model.Devices.CoolingDevice, DeviceDataType)"/>
    /// reads from the unit besides the configuration, which it always reads (parameters, display,
    /// network and filter mat settings). Four bits: History (logged history), Events (event log,
    /// message configuration, alarms), Values (live values, maintenance and update dates, alarm relay
    /// configuration and logic, device name) and Versions (firmware, application and hardware versions).
    /// The other names are the callers' names for a combination of those bits.
    /// </summary>
    [Flags]
    public enum DeviceDataType
    {
        History = 1,
        Events = 2,
        Values = 4,
        Versions = 8,

        /// <summary>Everything, as read when a unit is connected (the history progress messages belong to connecting).</summary>
        AllData = History | Events | Values | Versions,
        Default = AllData,

        DEVICE_INFORMATIONS = Versions,
        DeviceInfo = Versions,

        Configuration = Values,
        Parameter = Values,
        Parameters = Values,
        ParameterData = Values,
        ParameterSet = Values,
        NETWORK = Values,
        NewFiltermat = Values,
        DisplayConfig = Values,
        SetAlarm = Values,
        AlarmRelayConfig = Values,
        RealTime = Values,
        FlowChart = Values,

        MessageConfig = Events,
        Records = Events
    }
}
