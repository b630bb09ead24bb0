/*
 * Declares a flat enumeration of named device variables and an interface for reading a device's
 * version, identity and production data. The enum members are grouped by name segments such as
 * dut_write, prilatixVariablesUI, prilatixConfigurationUI and minichillerUI vars and conf. Nothing
 * in this file links the enumeration to the interface; they share only the namespace. The System
 * import supplies the Version and DateTime types the interface uses.
 */
using System;

namespace Prilatix.SOLLELIN
{
    #region Enums
    /// <summary>
    /// No member has an explicit value, so the compiler numbers them from zero in declaration order
    /// with an int underlying type: Prilatix_dut_write_pinCode is 0,
    /// Prilatix_dut_write_saveParameters is 1, Prilatix_dut_write_reboot is 2. Inserting, removing
    /// or reordering a member shifts the number of every member after it. Renaming a member changes
    /// the text that Enum.ToString and Enum.Parse use. Any stored or exchanged value, numeric or
    /// textual, therefore depends on this exact list.
    /// </summary>
    public enum BlueEVariablesAll
    {
        /// <summary>
        /// First member, value 0; every later value counts up from here.
        /// </summary>
        Prilatix_dut_write_pinCode,
        Prilatix_dut_write_saveParameters,
        Prilatix_dut_write_reboot,
        Prilatix_dut_write_eepromDevice_Family,
        Prilatix_dut_write_eepromDevice_Variant,
        Prilatix_dut_write_eepromDevice_Revision,
        Prilatix_dut_write_eepromDevice_DatasetVersion,
        Prilatix_dut_write_eepromDevice_CustomerOptionCode,
        Prilatix_dut_write_eepromDevice_ProductionPlant,
        Prilatix_dut_write_eepromDevice_ProductionYear,
        Prilatix_dut_write_eepromDevice_ProductionMonth,
        Prilatix_dut_write_eepromDevice_ProductionDay,
        Prilatix_dut_write_eepromDevice_SerialNumber,
        Prilatix_dut_write_eepromDevice_OrderNumber,
        Prilatix_dut_write_eepromDevice_WaNumber,
        Prilatix_prilatixVariablesUI_hardwareReleaseMajor,
        Prilatix_prilatixVariablesUI_hardwareReleaseMinor,
        Prilatix_prilatixVariablesUI_hardwareReleasePatch,
        Prilatix_prilatixVariablesUI_applicationReleaseMajor,
        Prilatix_prilatixVariablesUI_applicationReleaseMinor,
        Prilatix_prilatixVariablesUI_applicationReleasePatch,
        Prilatix_prilatixVariablesUI_firmwareReleaseMajor,
        Prilatix_prilatixVariablesUI_firmwareReleaseMinor,
        Prilatix_prilatixVariablesUI_firmwareReleasePatch,
        Prilatix_prilatixVariablesUI_serialNumber,
        Prilatix_prilatixVariablesUI_serialNumberPrefix,
        Prilatix_prilatixVariablesUI_productionYear,
        Prilatix_prilatixVariablesUI_productionMonth,
        Prilatix_prilatixVariablesUI_productionDay,
        Prilatix_prilatixVariablesUI_productionPlantChar1,
        Prilatix_prilatixVariablesUI_productionPlantChar2,
        Prilatix_prilatixVariablesUI_articleNumber,
        Prilatix_prilatixVariablesUI_dataValid,
        Prilatix_prilatixVariablesUI_ControleModuleSerialNumber,
        Prilatix_prilatixConfigurationUI_deviceName,
        Prilatix_prilatixConfigurationUI_pinUser,
        Prilatix_prilatixConfigurationUI_lastUpdateYear,
        Prilatix_prilatixConfigurationUI_lastUpdateMonth,
        Prilatix_prilatixConfigurationUI_lastUpdateDay,
        Prilatix_prilatixConfigurationUI_lastMaintenanceYear,
        Prilatix_prilatixConfigurationUI_lastMaintenanceMonth,
        Prilatix_prilatixConfigurationUI_lastMaintenanceDay,
        Prilatix_prilatixConfigurationUI_counterUpdateLoading,
        Prilatix_prilatixConfigurationUI_dataInitialized,
        Prilatix_prilatixVariablesUI_systemMessageNumber,
        Prilatix_prilatixVariablesUI_systemMessageId,
        Prilatix_prilatixVariablesUI_systemMessageManualReset,
        Prilatix_prilatixConfigurationUI_systemMessageResetCmd,
        Prilatix_operatingTime_total_total,
        Prilatix_timestamp,
        Prilatix_uptime_startup_secondsTotal,
        Prilatix_uptime_current_secondsTotal,
        Prilatix_prilatixVariablesUI_temperatureInside,
        Prilatix_prilatixVariablesUI_temperatureAmbient,
        Prilatix_prilatixVariablesUI_temperatureEvaporation,
        Prilatix_prilatixVariablesUI_temperatureCondensation,
        Prilatix_prilatixVariablesUI_temperatureSuction,
        Prilatix_prilatixVariablesUI_speedCompressor,
        Prilatix_prilatixVariablesUI_speedFanEvaporation,
        Prilatix_prilatixVariablesUI_speedFanCondensation,
        Prilatix_prilatixVariablesUI_temperatureExternal,
        Prilatix_prilatixVariablesUI_positionValve,
        Prilatix_prilatixVariablesUI_statePressureSwitch,
        Prilatix_prilatixVariablesUI_deviceUtilization,
        Prilatix_prilatixConfigurationUI_systemMessageDisplayConfig,
        /// <summary>
        /// These four indexed members are separate, consecutive values. Code that reaches _1 to _3
        /// by adding to _0 relies on them staying adjacent and in this order.
        /// </summary>
        Prilatix_prilatixVariablesUI_activeEvents_0,
        Prilatix_prilatixVariablesUI_activeEvents_1,
        Prilatix_prilatixVariablesUI_activeEvents_2,
        Prilatix_prilatixVariablesUI_activeEvents_3,
        Prilatix_prilatixConfigurationUI_regulationReferenceValueOption,
        Prilatix_prilatixConfigurationUI_temperatureUnit,
        Prilatix_prilatixConfigurationUI_displayLanguageId,
        Prilatix_prilatixConfigurationUI_nfcConfiguration,
        Prilatix_prilatixConfigurationUI_displayDesignFlags,
        Prilatix_prilatixConfigurationUI_temperatureSetpoint,
        Prilatix_prilatixConfigurationUI_temperatureOutletSetpoint,
        Prilatix_prilatixConfigurationUI_temperatureInsideSetpointMaxRel,
        Prilatix_prilatixConfigurationUI_triggerNewFiltermat,
        Prilatix_prilatixConfigurationUI_filtermatAlarmLevel,
        Prilatix_prilatixVariablesUI_temperatureSensorExternalStatus,
        /// <summary>
        /// The two relay groups each hold four consecutive members, _0 to _3, with relay 1 directly
        /// before relay 2. Offset arithmetic across them depends on this block staying unbroken.
        /// </summary>
        Prilatix_prilatixConfigurationUI_alarmOutRelay1_0,
        Prilatix_prilatixConfigurationUI_alarmOutRelay1_1,
        Prilatix_prilatixConfigurationUI_alarmOutRelay1_2,
        Prilatix_prilatixConfigurationUI_alarmOutRelay1_3,
        Prilatix_prilatixConfigurationUI_alarmOutRelay2_0,
        Prilatix_prilatixConfigurationUI_alarmOutRelay2_1,
        Prilatix_prilatixConfigurationUI_alarmOutRelay2_2,
        Prilatix_prilatixConfigurationUI_alarmOutRelay2_3,
        Prilatix_prilatixConfigurationUI_alarmOutRelayLogic,
        Prilatix_prilatixConfigurationUI_setFactoryDefaults,
        Prilatix_prilatixConfigurationUI_reboot,
        Prilatix_prilatixConfigurationUI_enableSelftest,
        Prilatix_prilatixConfigurationUI_selftestActive,
        Prilatix_prilatixConfigurationUI_selftestPercentDone,
        Prilatix_prilatixConfigurationUI_selftestFinished,
        Prilatix_minichillerUI_vars_tankHeatingActive,
        Prilatix_minichillerUI_vars_waterflowAverage24hDisplay,
        Prilatix_minichillerUI_vars_waterflowActual,
        Prilatix_minichillerUI_vars_tanklevelActual,
        Prilatix_minichillerUI_vars_PumpRpm,
        Prilatix_minichillerUI_vars_differenceExternalTempMaxDisplay,
        Prilatix_minichillerUI_vars_differenceExternalTempMinDisplay,
        Prilatix_minichillerUI_vars_tempMinExtSensorMaxDisplay,
        Prilatix_minichillerUI_vars_tempMinExtSensorMinDisplay,
        Prilatix_minichillerUI_vars_tempMaxExtSensorMaxDisplay,
        Prilatix_minichillerUI_vars_tempMaxExtSensorMinDisplay,
        Prilatix_minichillerUI_vars_tempSubnormalSetpointMinRelMinDisplay,
        Prilatix_minichillerUI_vars_tempSubnormalSetpointMinRelMaxDisplay,
        Prilatix_minichillerUI_vars_waterflowAlarmMinThresholdMinDisplay,
        Prilatix_minichillerUI_vars_waterflowAlarmMinThresholdMaxDisplay,
        Prilatix_minichillerUI_vars_coolingMediumPercentageMinDisplay,
        Prilatix_minichillerUI_vars_coolingMediumPercentageMaxDisplay,
        Prilatix_minichillerUI_vars_differenceExternalTemp,
        Prilatix_minichillerUI_vars_tempMinExtSensorDisplay,
        Prilatix_minichillerUI_vars_tempMaxExtSensorDisplay,
        Prilatix_minichillerUI_vars_tempSubnormalSetpointMinRelDisplay,
        Prilatix_minichillerUI_vars_heatingHysteresisOnTens,
        Prilatix_minichillerUI_vars_heatingHysteresisOnOnes,
        Prilatix_minichillerUI_vars_heatingHysteresisOnDecimal,
        Prilatix_minichillerUI_vars_heatingHysteresisOffOnes,
        Prilatix_minichillerUI_vars_heatingHysteresisOffDecimal,
        Prilatix_minichillerUI_vars_mediumHeatCapacityOnes,
        Prilatix_minichillerUI_vars_mediumHeatCapacityDecimal,
        Prilatix_minichillerUI_vars_tempHysteresisOnes,
        Prilatix_minichillerUI_vars_tempHysteresisDecimal,
        Prilatix_prilatixVariablesUI_temperatureWaterIn,
        Prilatix_prilatixVariablesUI_superheat,
        Prilatix_prilatixVariablesUI_compressorRpm,
        Prilatix_prilatixVariablesUI_CurrentCoolingPower,
        Prilatix_prilatixVariablesUI_inputpower,
        Prilatix_minichillerUI_conf_differenceExternalTemp,
        Prilatix_minichillerUI_conf_tempMinExtSensor,
        Prilatix_minichillerUI_conf_tempMaxExtSensor,
        Prilatix_minichillerUI_conf_subnormalTempActive,
        Prilatix_minichillerUI_conf_tempSubnormalSetpointMinRel,
        Prilatix_minichillerUI_conf_waterflowAlarmMinThreshold,
        Prilatix_minichillerUI_conf_resetFlowSensorForceManual,
        Prilatix_minichillerUI_conf_resetFlowSensorNumberRestarts,
        Prilatix_minichillerUI_conf_heatingEnable,
        Prilatix_minichillerUI_conf_coolingMedium,
        Prilatix_minichillerUI_conf_coolingMediumPercentage,
        Prilatix_minichillerUI_conf_remoteControlMode,
        Prilatix_minichillerUI_conf_mediumHeatCapacity,
        Prilatix_minichillerUI_conf_condenserType,
        Prilatix_minichillerUI_conf_heatingHysteresisOn,
        Prilatix_minichillerUI_conf_heatingHysteresisOff,
        Prilatix_minichillerUI_conf_tempHysteresis,
        Prilatix_minichillerUI_conf_tempMinExtSensorDisplay,
        Prilatix_minichillerUI_conf_tempMaxExtSensorDisplay,
        Prilatix_minichillerUI_conf_tempSubnormalSetpointMinRelDisplay,
        Prilatix_minichillerUI_vars_PumpStatus,
        Prilatix_prilatixVariablesUI_compressorPower,
        Prilatix_prilatixVariablesUI_fanCondensationRpm,
        Prilatix_prilatixVariablesUI_inputVoltage,
        Prilatix_prilatixVariablesUI_temperatureExternal2,
        /// <summary>
        /// Last member; with 156 members numbered from zero, its value is 155. Adding new members
        /// after this line is the only edit that leaves every existing value unchanged.
        /// </summary>
        Prilatix_prilatixVariablesUI_totalCoolingCapacity
    }
    #endregion

    /// <summary>
    /// Exposes device data through getters only, so callers cannot assign these values through the
    /// interface. Reload is the only member that performs an action, and its bool result is the
    /// only status the interface reports. The DeviceInfo member returns the same interface type, so
    /// implementations can chain to another instance or to themselves.
    /// </summary>
    public interface ISollelinDeviceInfo
    {
        /// <summary>
        /// System.Version compares component by component with the relational operators. A Version
        /// built from only major and minor parts reports -1 for Build and Revision, which affects
        /// comparisons against four-part versions.
        /// </summary>
        Version ApplicationVersion { get; }
        Version FirmwareVersion { get; }
        Version HardwareVersion { get; }
        /// <summary>
        /// Declared as a plain string, so the interface itself puts no rule on its format, length
        /// or nullability.
        /// </summary>
        string IdentCode { get; }
        /// <summary>
        /// DateTime is a value type and cannot be null, so an implementation with no known date
        /// must still return some DateTime value.
        /// </summary>
        DateTime ProductionDate { get; }
        /// <summary>
        /// The type alone does not tell a caller whether this returns the current object or a
        /// different one. Code that walks this member repeatedly cannot assume it ends without
        /// checking implementations.
        /// </summary>
        ISollelinDeviceInfo DeviceInfo { get; }

        /// <summary>
        /// The meaning of true or false is left to each implementation. The interface does not say
        /// whether the property values change when this returns false.
        /// </summary>
        bool Reload();
        /// <summary>
        /// Every class inherits object.ToString, so an implementing class satisfies this member
        /// even without its own override. A call through the interface runs the object's virtual
        /// ToString, whichever class supplies it.
        /// </summary>
        string ToString();
    }
}
