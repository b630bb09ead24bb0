/*
 * Declares only enums, with no behavior: units, LED colors and force modes, a visibility level,
 * identifiers for device values, states and commands for section reads and updates, and network
 * send-interval choices. Every member takes the implicit numbering from zero in declaration order.
 * Reordering members, or inserting one anywhere but the end, changes the number of every member
 * after it wherever those numbers are stored or compared.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    /// <summary>
    /// Temperature is 0, so an unassigned Unit field reads as Temperature.
    /// </summary>
    [Serializable]
    public enum Unit
    {
        Temperature,
        kWh,
        Ampere,
    }

    /// <summary>
    /// Celsius is 0, so it is the value of an unassigned field.
    /// </summary>
    [Serializable]
    public enum TemperatureUnit
    {
        Celsius,
        Fahrenheit
    }

    /// <summary>
    /// Off is the last member, with value 4, so a zero or unassigned value means White, not Off.
    /// </summary>
    public enum SmallCapacity_LEDColor
    {
        White,
        Pink,
        Blue,
        Green,
        Off,
    }

    /// <summary>
    /// Auto is 0, so it is the value an unassigned field holds.
    /// </summary>
    public enum SmallCapacity_LED_forceMode
    {
        Auto,
        OK,
        Warning,
        Alarm,
    }

    /// <summary>
    /// Service is 0, so default(Visibility) is Service rather than Default; the member named
    /// Default is 1.
    /// </summary>
    [Serializable]
    public enum Visibility
    {
        Service,
        Default
    }

    /// <summary>
    /// None is 0 and the rest count up by one in declaration order, so InnerTemp is 1 and
    /// ExternalTemp is 2. Adding a member anywhere but the end renumbers every member after it.
    /// </summary>
    public enum ValueDefinition
    {
        None,
        InnerTemp,                      //Celzius (°C)
        ExternalTemp,                   //Celzius (°C)
        AmbientTemp,               //Celzius (°C)
        EvaporatorTemp,            //Celzius (°C)
        CondensatorTemp,           //Celzius (°C)
        CompressorSpeed,           //Umdrehungen pro Minute
        CondensatorFanSpeed,       //Umdrehungen pro Minute
        EvaporatorFanSpeed,        //Umdrehungen pro Minute
        ExpansionValvePosition,    //Regelventil im Gas (Abhängig vom Cooling-Power / Steps)
        GasTemp,                        //Celzius (°C)
        PressurSwitch,                  //Druckschalter (Ok, Alarm)
        Alarms,                         //Aktuell festgestellte Alarme
        ExpulsionTemp,                  //Celzius (°C)
        RegulationOption,                  //Locked, Inner, External,externalTemp2, external temp of smallcapacity cooling unit (0x21), remote control, dynamic24h current/voltage peaks     

        TempUnit,
        UpTime,
        DisplayLanguage,
        PIN,
        DeviceUtilization, //benötigt Halster für Steuerung im SmallCapacity-Modus

        //für cp+
        NFC,

        DisplayColor,
        TempSetpoint,
        TempOutletSetpoint,
        TempInsideSetpointMaxRel,

        TriggerNewFiltermat,
        FiltermatAlarmLevel,

        OutletTempSetpoint,

        PumpStatus,
        WaterOutletTemp,
        WaterInletTemp,
        InputPower,

        WaterflowActual,
        Superheat,
        CompressorRpm,

        CurrentCoolingPower,

        // max and min external temperature of device history values
        TemperatureSensorExternalStatus,
        DiffToExternalTemp,
        TempMinExt,
        TempMaxExt,
        SubnormalActive,
        SubnormalSetpoint,
        // 2G
        WaterflowAlarmThreshold,
        FlowSensorForceManual,
        FlowSensorNumberRestarts,
        CompressorPower,
        FanCondensationRpm,
        InputVoltage,
        ExternalTemp2,
        TotalCoolingCapacity,
        RemoteControlMode,
        // 3G
        AirIntakeTemp,
        ExternalSensorTemp,
        CompressorCurrent,
        UtilizationValUnit,
        EstimatedCoolingEfficency,

        MQTT_SaveCommand,
        MQTT_Enabel,
        MQTT_Status,
        MQTT_Port,
        MQTT_Protocol,
        MQTT_Hostname,
        MQTT_IPv4_Adress,
        MQTT_UseIpOrHostname,
        MQTT_TeneantID,
        MQTT_UUID,
        MQTT_Username,
        MQTT_Password,
        MQTT_SendValueIntervalFast,
        MQTT_SendValueIntervalSlow,
        MQTT_TransferMode,
        MQTT_SoftwareUpdateMode,
        MQTT_LastWillTimeout,
        MQTT_SecurityFlags,
        MQTT_IPv6Addr1,
        MQTT_IPv6Addr2,
        MQTT_IPv6Addr3,
        MQTT_IPv6Addr4,
        MQTT_SendValueIntervalAll,

        network_save,
        network_ipv4DHCP_En,
        network_ipv4Address,
        network_ipv4Netmask,
        network_ipv4Gateway,
        network_ipv4Dns1,
        network_ipv4Dns2,
        network_hostname,
        network_enable,
        network_ipv6Mode,
        network_dnsMode,
        network_ntpMode,
        network_ipv4Ntp1,
        network_ipv4Ntp2,
        network_ipv6Address0,
        network_ipv6Address1,
        network_ipv6Address2,
        network_ipv6Address3,
        network_ipv6Dns10,
        network_ipv6Dns11,
        network_ipv6Dns12,
        network_ipv6Dns13,
        network_ipv6Dns20,
        network_ipv6Dns21,
        network_ipv6Dns22,
        network_ipv6Dns23,
        network_ipv6Ntp10,
        network_ipv6Ntp11,
        network_ipv6Ntp12,
        network_ipv6Ntp13,
        network_ipv6Ntp20,
        network_ipv6Ntp21,
        network_ipv6Ntp22,
        network_ipv6Ntp23,
        network_DHCP_Status,

        /// <summary>
        /// Each network_current_ member has a configured counterpart above with the same name minus
        /// current_. Settings-only members such as network_save, network_hostname and the mode
        /// members have no current_ counterpart.
        /// </summary>
        network_current_ipv4Address,
        network_current_ipv4Netmask,
        network_current_ipv4Gateway,
        network_current_ipv4Dns1,
        network_current_ipv4Dns2,
        network_current_ipv4Ntp1,
        network_current_ipv4Ntp2,
        network_current_ipv6Address0,
        network_current_ipv6Address1,
        network_current_ipv6Address2,
        network_current_ipv6Address3,
        network_current_ipv6Dns10,
        network_current_ipv6Dns11,
        network_current_ipv6Dns12,
        network_current_ipv6Dns13,
        network_current_ipv6Dns20,
        network_current_ipv6Dns21,
        network_current_ipv6Dns22,
        network_current_ipv6Dns23,
        network_current_ipv6Ntp10,
        network_current_ipv6Ntp11,
        network_current_ipv6Ntp12,
        network_current_ipv6Ntp13,
        network_current_ipv6Ntp20,
        network_current_ipv6Ntp21,
        network_current_ipv6Ntp22,
        network_current_ipv6Ntp23,
        LightBar_colorCode,
        IsRealtime,
        Network_State_1,
        Network_State_2,
        Network_State_3,
        Network_State_4,
    }
    /// <summary>
    /// wrongSection is 0, so an unset state reads as wrongSection, not notYetValidated; success is
    /// 4.
    /// </summary>
    public enum SC_ReadSectionState
    {
        wrongSection,
        wrongCMD,
        wrongCnt,
        busy,
        success,
        notYetValidated,
    }
    /// <summary>
    /// inactive is 0 and is the default; failed is 4, timeout is 5 and restarting is 6.
    /// </summary>
    public enum SC_UpdateState
    {
        inactive,
        busy,
        ready,
        finished,
        failed,
        timeout,
        restarting,
    }
    /// <summary>
    /// Members are numbered 0 to 4 in the order listed, with inactive as 0 and the default.
    /// </summary>
    public enum SC_UpdateCMD
    {
        inactive,
        prepareUpdateProcedure,
        DataChunkToFlash,
        checkUpdateData,
        initiateRestart,
    }
    /// <summary>
    /// autoIncrement is 0 and is the default; forcedVal is 1.
    /// </summary>
    public enum SC_UpdateProcessedCounterMode
    {
        autoIncrement,
        forcedVal,
    }
    /// <summary>
    /// disabled is 0, so an unset value equals disabled; slaac is 2 and dhcpv6 is 3.
    /// </summary>
    public enum SC_Network_ipv6_Mode
    {
        disabled,
        manuel_ip,
        slaac,
        dhcpv6,
    }
    /// <summary>
    /// Each member's numeric value is its position, not the number in its name: s0 is 0, s10 is 2,
    /// s60 is 4 and s3600 is 7.
    /// </summary>
    public enum SC_Network_sendIntervalInSeconds
    {
        s0,
        s1,
        s10,
        s30,
        s60,
        s300,
        s1800,
        s3600,
    }
    /// <summary>
    /// The trailing comments give each member's implicit value, from 0 to 11, and stay correct only
    /// while the order is unchanged.
    /// </summary>
    public enum SC_Network_sendIntervalPreDefine
    {
        f1s60a0, // 0
        f1s30a0, // 1
        f1s10a0, // 2
        f5s60a0, // 3
        f10s30a0, // 4
        f15s10a0, // 5
        f1s60a60, // 6
        f1s30a60, // 7
        f1s10a60, // 8
        f5s60a60, // 9
        f10s30a60, // 10
        f15s10a60, // 11
    }
}
