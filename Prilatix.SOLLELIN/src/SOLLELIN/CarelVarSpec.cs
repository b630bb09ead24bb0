/*
 * Maps each BlueEVariablesAll key to the device variable name and wire data type used to build an
 * RdVariableNG. Fixed variables come from one lookup table, and CreateVariable turns an entry
 * straight into a variable object. Array-style variables come from a second table of name
 * templates, and CreateIndexVariable fills in the requested slot number before building the
 * object. Both tables are public static dictionaries shared by every caller, so an entry added or
 * replaced at run time is what every later factory call sees. A key that appears in neither table,
 * or that is passed to the factory for the other table, throws KeyNotFoundException from the
 * dictionary lookup.
 */
using Prilatix.Cooling.CommisioningProtocol;
using System;
using System.Collections.Generic;

namespace Prilatix.SOLLELIN
{
    /// <summary>
    /// Holds no instance state. All lookups go through the two static dictionaries below, which are
    /// filled by their field initializers when the type is first used. A duplicate key in either
    /// initializer makes Dictionary.Add throw ArgumentException during type initialization, so the
    /// class would fail on first access with a TypeInitializationException rather than at the
    /// faulty line.
    /// </summary>
    public static class CarelVarSpec
    {
        /// <summary>
        /// Builds a variable for a fixed, non-indexed device entry. Only keys present in BlueECData
        /// work here; the three indexed keys live in BlueECDataIndex, so passing one of them throws
        /// KeyNotFoundException.
        /// </summary>
        public static RdVariableNG CreateVariable(BlueEVariablesAll varname)
        {
            // The dictionary indexer, not TryGetValue, is used, so a missing key surfaces as an
            // exception to the caller instead of a null variable. The RdCommunicationData object
            // stored in the table is handed to the constructor as it stands; nothing is formatted
            // or changed here.
            return new RdVariableNG(BlueECData[varname]);
        }

        /// <summary>
        /// Builds a variable for one element of a device array whose name template sits in
        /// BlueECDataIndex. For example, the systemMessageResetCmd key with index 2 gives a UINT
        /// variable named with "[2]". Keys from BlueECData are not in this table and throw
        /// KeyNotFoundException.
        /// </summary>
        public static RdVariableNG CreateIndexVariable(BlueEVariablesAll varname, int index)
        {
            // The tuple holds the name template in Item1 and the CopDataType in Item2. A new
            // RdCommunicationData is created for each call because the formatted name changes with
            // the index, unlike CreateVariable, which reuses the stored entry.
            var spec = BlueECDataIndex[varname];
            // The spec string is a composite format whose "{0}" marks the array slot, so index 3
            // on "Prilatix.prilatixVariablesUI.systemMessageId[{0}]" yields
            // "Prilatix.prilatixVariablesUI.systemMessageId[3]". The index is inserted as written,
            // with no bounds check against the device array, so a negative or too large index
            // still produces a name and only the device side can reject it. A new entry must carry
            // exactly one "{0}" placeholder: without it every index maps to the same name, and a
            // stray brace makes string.Format throw a FormatException.
            return new RdVariableNG(new RdCommunicationData(string.Format(spec.Item1, index), spec.Item2));
        }

        //INFO: Die Variablennamen werden den Funktionsblöcken übergeben und von diesen dann momentan als Parameter weitergeleitet.
        #region alle Carel Variablen

        // Device -> Controller
        public static Dictionary<BlueEVariablesAll, RdCommunicationData> BlueECData = new Dictionary<BlueEVariablesAll, RdCommunicationData>
            {
                //Sonstiges
                { BlueEVariablesAll.Prilatix_dut_write_pinCode                                , new RdCommunicationData("Prilatix.dut.write.pinCode", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_dut_write_saveParameters                         , new RdCommunicationData("Prilatix.dut.write.saveParameters", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_dut_write_reboot                                 , new RdCommunicationData("Prilatix.dut.write.reboot", CopDataType.BOOL) },
                
                //EEPROM Daten
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_Family                    , new RdCommunicationData("Prilatix.dut.write.eepromDevice.family", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_Variant                   , new RdCommunicationData("Prilatix.dut.write.eepromDevice.variant", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_Revision                  , new RdCommunicationData("Prilatix.dut.write.eepromDevice.revision", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_DatasetVersion            , new RdCommunicationData("Prilatix.dut.write.eepromDevice.datasetVersion", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_CustomerOptionCode        , new RdCommunicationData("Prilatix.dut.write.eepromDevice.customerOptionCode", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_ProductionPlant           , new RdCommunicationData("Prilatix.dut.write.eepromDevice.productionPlant", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_ProductionYear            , new RdCommunicationData("Prilatix.dut.write.eepromDevice.productionYear", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_ProductionMonth           , new RdCommunicationData("Prilatix.dut.write.eepromDevice.productionMonth", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_ProductionDay             , new RdCommunicationData("Prilatix.dut.write.eepromDevice.productionDay", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_SerialNumber              , new RdCommunicationData("Prilatix.dut.write.eepromDevice.serialNumber", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_OrderNumber               , new RdCommunicationData("Prilatix.dut.write.eepromDevice.orderNumber", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_dut_write_eepromDevice_WaNumber                  , new RdCommunicationData("Prilatix.dut.write.eepromDevice.waNumber", CopDataType.UDINT) },

                //Device-Info
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleaseMajor           , new RdCommunicationData("Prilatix.prilatixVariablesUI.hardwareReleaseMajor", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleaseMinor           , new RdCommunicationData("Prilatix.prilatixVariablesUI.hardwareReleaseMinor", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleasePatch           , new RdCommunicationData("Prilatix.prilatixVariablesUI.hardwareReleasePatch", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_applicationReleaseMajor        , new RdCommunicationData("Prilatix.prilatixVariablesUI.applicationReleaseMajor", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_applicationReleaseMinor        , new RdCommunicationData("Prilatix.prilatixVariablesUI.applicationReleaseMinor", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_applicationReleasePatch        , new RdCommunicationData("Prilatix.prilatixVariablesUI.applicationReleasePatch", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleaseMajor           , new RdCommunicationData("Prilatix.prilatixVariablesUI.firmwareReleaseMajor", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleaseMinor           , new RdCommunicationData("Prilatix.prilatixVariablesUI.firmwareReleaseMinor", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleasePatch           , new RdCommunicationData("Prilatix.prilatixVariablesUI.firmwareReleasePatch", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_serialNumber                   , new RdCommunicationData("Prilatix.prilatixVariablesUI.serialNumber", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_serialNumberPrefix             , new RdCommunicationData("Prilatix.prilatixVariablesUI.serialNumberPrefix", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionYear                 , new RdCommunicationData("Prilatix.prilatixVariablesUI.productionYear", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionMonth                , new RdCommunicationData("Prilatix.prilatixVariablesUI.productionMonth", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionDay                  , new RdCommunicationData("Prilatix.prilatixVariablesUI.productionDay", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionPlantChar1           , new RdCommunicationData("Prilatix.prilatixVariablesUI.productionPlantChar1", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionPlantChar2           , new RdCommunicationData("Prilatix.prilatixVariablesUI.productionPlantChar2", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_ControleModuleSerialNumber                 , new RdCommunicationData("Prilatix.prilatixVariablesUI.controlModuleSerialNumber", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_articleNumber                  , new RdCommunicationData("Prilatix.prilatixVariablesUI.articleNumber", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_dataValid                      , new RdCommunicationData("Prilatix.prilatixVariablesUI.dataValid", CopDataType.BOOL) },

                //Filtermat-Funktionalität
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_deviceName                 , new RdCommunicationData("Prilatix.prilatixConfigurationUI.deviceName", CopDataType.V_CHARARRAY,20) },
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_pinUser                    , new RdCommunicationData("Prilatix.prilatixConfigurationUI.pinUser", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateDay              , new RdCommunicationData("Prilatix.prilatixConfigurationUI.lastUpdateDay", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateMonth            , new RdCommunicationData("Prilatix.prilatixConfigurationUI.lastUpdateMonth", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateYear             , new RdCommunicationData("Prilatix.prilatixConfigurationUI.lastUpdateYear", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceDay         , new RdCommunicationData("Prilatix.prilatixConfigurationUI.lastMaintenanceDay", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceMonth       , new RdCommunicationData("Prilatix.prilatixConfigurationUI.lastMaintenanceMonth", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceYear        , new RdCommunicationData("Prilatix.prilatixConfigurationUI.lastMaintenanceYear", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_counterUpdateLoading       , new RdCommunicationData("Prilatix.prilatixConfigurationUI.counterUpdateLoading", CopDataType.UDINT) },
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_dataInitialized            , new RdCommunicationData("Prilatix.prilatixConfigurationUI.dataInitialized", CopDataType.BOOL) },
                { BlueEVariablesAll.Prilatix_operatingTime_total_total                        , new RdCommunicationData("Prilatix.operatingTime.total.total", CopDataType.UINT) }, //SubFunction: Prilatix.operatingTime.total.total
                
                //Allgemein
                { BlueEVariablesAll.Prilatix_timestamp                                        , new RdCommunicationData("Prilatix.timestamp", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_systemMessageNumber            , new RdCommunicationData("Prilatix.prilatixVariablesUI.systemMessageNumber", CopDataType.UINT) }, //Anzahl der aktiven Systemmeldungen
                
                // Gerätedaten
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureInside              , new RdCommunicationData("Prilatix.prilatixVariablesUI.temperatureInside", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureAmbient             , new RdCommunicationData("Prilatix.prilatixVariablesUI.temperatureAmbient", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureEvaporation         , new RdCommunicationData("Prilatix.prilatixVariablesUI.temperatureEvaporation", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureCondensation        , new RdCommunicationData("Prilatix.prilatixVariablesUI.temperatureCondensation", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureSuction             , new RdCommunicationData("Prilatix.prilatixVariablesUI.temperatureSuction", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureExternal            , new RdCommunicationData("Prilatix.prilatixVariablesUI.temperatureExternal", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_speedCompressor                , new RdCommunicationData("Prilatix.prilatixVariablesUI.speedCompressor", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_speedFanEvaporation            , new RdCommunicationData("Prilatix.prilatixVariablesUI.speedFanEvaporation", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_speedFanCondensation           , new RdCommunicationData("Prilatix.prilatixVariablesUI.speedFanCondensation", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_positionValve                  , new RdCommunicationData("Prilatix.prilatixVariablesUI.positionValve", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_statePressureSwitch            , new RdCommunicationData("Prilatix.prilatixVariablesUI.statePressureSwitch", CopDataType.UINT) },   //Low-pressure switch, overtemperature release and fault relay (internal)
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_deviceUtilization              , new RdCommunicationData("Prilatix.prilatixVariablesUI.deviceUtilization", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageDisplayConfig , new RdCommunicationData("Prilatix.prilatixConfigurationUI.systemMessageDisplayConfig", CopDataType.UDINT) } ,//Bit: value 0 means showing the number and value 1 hides the number , Bit0: system messages for the general alarm , Bit1: system messages for the general alarm and additional system messages for the fatal and service alarms
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_0                 , new RdCommunicationData("Prilatix.prilatixVariablesUI.activeEvents[0]", CopDataType.UDINT) }, //devicePersonal ID for the active events
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_1                 , new RdCommunicationData("Prilatix.prilatixVariablesUI.activeEvents[1]", CopDataType.UDINT) }, //devicePersonal ID for the active events
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_2                 , new RdCommunicationData("Prilatix.prilatixVariablesUI.activeEvents[2]", CopDataType.UDINT) }, //devicePersonal ID for the active events
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_3                 , new RdCommunicationData("Prilatix.prilatixVariablesUI.activeEvents[3]", CopDataType.UDINT) }, //devicePersonal ID for the active events


                // Regulation
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_regulationReferenceValueOption     , new RdCommunicationData("Prilatix.prilatixConfigurationUI.regulationReferenceValueOption", CopDataType.INT) } ,//0: aktive Innenabsenkung
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_temperatureUnit                    , new RdCommunicationData("Prilatix.prilatixConfigurationUI.temperatureUnit", CopDataType.INT) } ,//0: celsius, 1: fahrenheit
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_displayLanguageId                  , new RdCommunicationData("Prilatix.prilatixConfigurationUI.displayLanguageId", CopDataType.INT) } ,//0-french, 1-german, 2-englisch, 3-spanisch, 4-italienisch, 5-chinesisch simplified, 6-russisch, 7-holländisch 
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_nfcConfiguration                   , new RdCommunicationData("Prilatix.prilatixConfigurationUI.nfcConfiguration", CopDataType.INT) } ,//0: deactivate, 1: activate
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_displayDesignFlags                 , new RdCommunicationData("Prilatix.prilatixConfigurationUI.displayDesignFlags", CopDataType.UINT) } ,//brightness from 0 to 15
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_temperatureSetpoint                , new RdCommunicationData("Prilatix.prilatixConfigurationUI.temperatureSetpoint", CopDataType.INT) } ,//target temperature
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_temperatureOutletSetpoint          , new RdCommunicationData("Prilatix.prilatixConfigurationUI.temperatureOutletSetpoint", CopDataType.INT) } ,//nominal value adapted for additional cooling output
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_temperatureInsideSetpointMaxRel    , new RdCommunicationData("Prilatix.prilatixConfigurationUI.temperatureInsideSetpointMaxRel", CopDataType.INT) } ,//start of the maximum internal temperature relative to the target temperature
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_triggerNewFiltermat                , new RdCommunicationData("Prilatix.prilatixConfigurationUI.triggerNewFiltermat", CopDataType.INT) } ,//DT_4_ID_CCA_SET_NEW_FILTERMAT
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_filtermatAlarmLevel                , new RdCommunicationData("Prilatix.prilatixConfigurationUI.filtermatAlarmLevel", CopDataType.INT) } ,//DT_4_ID_RESTDAUERFILTERMATTE_MSG_LVL
                
                
                // Sensor
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureSensorExternalStatus      , new RdCommunicationData("Prilatix.prilatixVariablesUI.temperatureSensorExternalStatus", CopDataType.USINT) } ,//0: sensor not connected, 1: sensor connected, 2: external sensor error
                //Alarm
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_0                 , new RdCommunicationData("Prilatix.prilatixConfigurationUI.alarmOutRelay1[0]", CopDataType.UDINT) } ,//device personal ID for the alarm1
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_1                 , new RdCommunicationData("Prilatix.prilatixConfigurationUI.alarmOutRelay1[1]", CopDataType.UDINT) } ,//device personal ID for the alarm1
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_2                 , new RdCommunicationData("Prilatix.prilatixConfigurationUI.alarmOutRelay1[2]", CopDataType.UDINT) } ,//device personal ID for the alarm1
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_3                 , new RdCommunicationData("Prilatix.prilatixConfigurationUI.alarmOutRelay1[3]", CopDataType.UDINT) } ,//device personal ID for the alarm1
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_0                 , new RdCommunicationData("Prilatix.prilatixConfigurationUI.alarmOutRelay2[0]", CopDataType.UDINT) } ,//device personal ID for the alarm2
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_1                 , new RdCommunicationData("Prilatix.prilatixConfigurationUI.alarmOutRelay2[1]", CopDataType.UDINT) } ,//device personal ID for the alarm2
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_2                 , new RdCommunicationData("Prilatix.prilatixConfigurationUI.alarmOutRelay2[2]", CopDataType.UDINT) } ,//device personal ID for the alarm2
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_3                 , new RdCommunicationData("Prilatix.prilatixConfigurationUI.alarmOutRelay2[3]", CopDataType.UDINT) } ,//device personal ID for the alarm2
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelayLogic               , new RdCommunicationData("Prilatix.prilatixConfigurationUI.alarmRelayLogic", CopDataType.USINT) } ,//0: normally open, 1: normally closed
                

                //BETRIEB
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_setFactoryDefaults                , new RdCommunicationData("Prilatix.prilatixConfigurationUI.setFactoryDefaults", CopDataType.BOOL) } ,//device burn
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_reboot                            , new RdCommunicationData("Prilatix.prilatixConfigurationUI.reboot", CopDataType.BOOL) } ,//restart device
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_enableSelftest                    , new RdCommunicationData("Prilatix.prilatixConfigurationUI.enableSelftest", CopDataType.BOOL ) },//start self-test
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_selftestActive                    , new RdCommunicationData("Prilatix.prilatixVariablesUI.selftestActive", CopDataType.BOOL ) },//self-test active (1: Yes, 0: No)
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_selftestPercentDone               , new RdCommunicationData("Prilatix.prilatixVariablesUI.selftestPercentDone", CopDataType.USINT ) },//progress of the self-test run in percent
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_selftestFinished                  , new RdCommunicationData("Prilatix.prilatixConfigurationUI.selftestFinished", CopDataType.BOOL ) },//self-test completed

                

                // MinichillerUI
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tankHeatingActive                                        , new RdCommunicationData("Prilatix.minichillerUI.vars.tankHeatingActive", CopDataType.BOOL) },//Indicates wether the heating is currently active (Yes / No)
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_waterflowAverage24hDisplay                               , new RdCommunicationData("Prilatix.minichillerUI.vars.waterflowAverage24hDisplay", CopDataType.REAL) },//Average flow rate in the last 24 hours, ringbuffer of hourly values (unit configures in ...displayUnit) NOTICE only as alternative, if a flow rate Sensor is used --> ONLY for Safety-Switch
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_waterflowActual                                          , new RdCommunicationData("Prilatix.minichillerUI.vars.waterflowActual", CopDataType.REAL) },//Actual flow rate in l/min NOTICE only as alternative, if a flow rate Sensor is used --> ONLY for Safety-Switch
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tanklevelActual                                          , new RdCommunicationData("Prilatix.minichillerUI.vars.tanklevelActual", CopDataType.REAL) },//Filling level of the tank
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_PumpRpm                                                  , new RdCommunicationData("Prilatix.minichillerUI.vars.PumpRpm", CopDataType.REAL) },//RPM of the internal pump
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_differenceExternalTempMaxDisplay                         , new RdCommunicationData("Prilatix.minichillerUI.vars.differenceExternalTempMaxDisplay", CopDataType.USINT) },//Bandbreite des exteren Temperaturanteils
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_differenceExternalTempMinDisplay                         , new RdCommunicationData("Prilatix.minichillerUI.vars.differenceExternalTempMinDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempMinExtSensorMaxDisplay                               , new RdCommunicationData("Prilatix.minichillerUI.vars.tempMinExtSensorMaxDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempMinExtSensorMinDisplay                               , new RdCommunicationData("Prilatix.minichillerUI.vars.tempMinExtSensorMinDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempMaxExtSensorMaxDisplay                               , new RdCommunicationData("Prilatix.minichillerUI.vars.tempMaxExtSensorMaxDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempMaxExtSensorMinDisplay                               , new RdCommunicationData("Prilatix.minichillerUI.vars.tempMaxExtSensorMinDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempSubnormalSetpointMinRelMinDisplay                    , new RdCommunicationData("Prilatix.minichillerUI.vars.tempSubnormalSetpointMinRelMinDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempSubnormalSetpointMinRelMaxDisplay                    , new RdCommunicationData("Prilatix.minichillerUI.vars.tempSubnormalSetpointMinRelMaxDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_waterflowAlarmMinThresholdMinDisplay                     , new RdCommunicationData("Prilatix.minichillerUI.vars.waterflowAlarmMinThresholdMinDisplay", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_waterflowAlarmMinThresholdMaxDisplay                     , new RdCommunicationData("Prilatix.minichillerUI.vars.waterflowAlarmMinThresholdMaxDisplay", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_coolingMediumPercentageMinDisplay                        , new RdCommunicationData("Prilatix.minichillerUI.vars.coolingMediumPercentageMinDisplay", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_coolingMediumPercentageMaxDisplay                        , new RdCommunicationData("Prilatix.minichillerUI.vars.coolingMediumPercentageMaxDisplay", CopDataType.USINT) },
                
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_differenceExternalTemp                                   , new RdCommunicationData("Prilatix.minichillerUI.vars.differenceExternalTemp", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempMinExtSensorDisplay                                  , new RdCommunicationData("Prilatix.minichillerUI.vars.tempMinExtSensorDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempMaxExtSensorDisplay                                  , new RdCommunicationData("Prilatix.minichillerUI.vars.tempMaxExtSensorDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempSubnormalSetpointMinRelDisplay                       , new RdCommunicationData("Prilatix.minichillerUI.vars.tempSubnormalSetpointMinRelDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_heatingHysteresisOnTens                                  , new RdCommunicationData("Prilatix.minichillerUI.vars.heatingHysteresisOnTens", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_heatingHysteresisOnOnes                                  , new RdCommunicationData("Prilatix.minichillerUI.vars.heatingHysteresisOnOnes", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_heatingHysteresisOnDecimal                               , new RdCommunicationData("Prilatix.minichillerUI.vars.heatingHysteresisOnDecimal", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_heatingHysteresisOffOnes                                 , new RdCommunicationData("Prilatix.minichillerUI.vars.heatingHysteresisOffOnes", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_heatingHysteresisOffDecimal                              , new RdCommunicationData("Prilatix.minichillerUI.vars.heatingHysteresisOffDecimal", CopDataType.USINT) },
                
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_mediumHeatCapacityOnes                             , new RdCommunicationData("Prilatix.minichillerUI.vars.mediumHeatCapacityOnes", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_mediumHeatCapacityDecimal                          , new RdCommunicationData("Prilatix.minichillerUI.vars.mediumHeatCapacityDecimal", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempHysteresisOnes                                 , new RdCommunicationData("Prilatix.minichillerUI.vars.tempHysteresisOnes", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_tempHysteresisDecimal                              , new RdCommunicationData("Prilatix.minichillerUI.vars.tempHysteresisDecimal", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureWaterIn                                  , new RdCommunicationData("Prilatix.prilatixVariablesUI.TemperatureWaterIn",CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_superheat                                           , new RdCommunicationData("Prilatix.prilatixVariablesUI.Superheat",CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_compressorRpm                                       , new RdCommunicationData("Prilatix.prilatixVariablesUI.compressorRpm",CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_CurrentCoolingPower                                 , new RdCommunicationData("Prilatix.prilatixVariablesUI.CurrentCoolingPower", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_inputpower                                          , new RdCommunicationData("Prilatix.prilatixVariablesUI.InputPower", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_totalCoolingCapacity                                , new RdCommunicationData("Prilatix.prilatixVariablesUI.totalCoolingCapacity", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_compressorPower                                     , new RdCommunicationData("Prilatix.prilatixVariablesUI.compressorPower", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_fanCondensationRpm                                  , new RdCommunicationData("Prilatix.prilatixVariablesUI.fanCondensationRpm", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_inputVoltage                                        , new RdCommunicationData("Prilatix.prilatixVariablesUI.inputVoltage", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureExternal2                                , new RdCommunicationData("Prilatix.prilatixVariablesUI.temperatureExternal2", CopDataType.REAL) },
                //Weitere MinichillerVariablen für mecAngleKlasse
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_differenceExternalTemp                             , new RdCommunicationData("Prilatix.minichillerUI.conf.differenceExternalTemp", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_tempMinExtSensor                                   , new RdCommunicationData("Prilatix.minichillerUI.conf.tempMinExtSensor", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_tempMaxExtSensor                                   , new RdCommunicationData("Prilatix.minichillerUI.conf.tempMaxExtSensor", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_subnormalTempActive                                , new RdCommunicationData("Prilatix.minichillerUI.conf.subnormalTempActive", CopDataType.BOOL) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_tempSubnormalSetpointMinRel                        , new RdCommunicationData("Prilatix.minichillerUI.conf.tempSubnormalSetpointMinRel", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_waterflowAlarmMinThreshold                         , new RdCommunicationData("Prilatix.minichillerUI.conf.waterflowAlarmMinThreshold", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_resetFlowSensorForceManual                         , new RdCommunicationData("Prilatix.minichillerUI.conf.resetFlowSensorForceManual", CopDataType.BOOL) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_resetFlowSensorNumberRestarts                      , new RdCommunicationData("Prilatix.minichillerUI.conf.resetFlowSensorNumberRestarts", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_heatingEnable                                      , new RdCommunicationData("Prilatix.minichillerUI.conf.heatingEnable", CopDataType.BOOL) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_coolingMedium                                      , new RdCommunicationData("Prilatix.minichillerUI.conf.coolingMedium", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_coolingMediumPercentage                            , new RdCommunicationData("Prilatix.minichillerUI.conf.coolingMediumPercentage", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_remoteControlMode                                  , new RdCommunicationData("Prilatix.minichillerUI.conf.remoteControlMode", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_mediumHeatCapacity                                 , new RdCommunicationData("Prilatix.minichillerUI.conf.mediumHeatCapacity", CopDataType.UINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_condenserType                                      , new RdCommunicationData("Prilatix.minichillerUI.conf.condenserType", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_heatingHysteresisOn                                , new RdCommunicationData("Prilatix.minichillerUI.conf.heatingHysteresisOn", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_heatingHysteresisOff                               , new RdCommunicationData("Prilatix.minichillerUI.conf.heatingHysteresisOff", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_tempHysteresis                                     , new RdCommunicationData("Prilatix.minichillerUI.conf.tempHysteresis", CopDataType.USINT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_tempMinExtSensorDisplay                            , new RdCommunicationData("Prilatix.minichillerUI.conf.tempMinExtSensorDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_tempMaxExtSensorDisplay                            , new RdCommunicationData("Prilatix.minichillerUI.conf.tempMaxExtSensorDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_conf_tempSubnormalSetpointMinRelDisplay                 , new RdCommunicationData("Prilatix.minichillerUI.conf.tempSubnormalSetpointMinRelDisplay", CopDataType.INT) },
                { BlueEVariablesAll.Prilatix_minichillerUI_vars_PumpStatus                                         , new RdCommunicationData("Prilatix.minichillerUI.vars.PumpStatus", CopDataType.BOOL) },
            };
        /// <summary>
        /// Name templates for device arrays that are addressed by a run-time index, each paired
        /// with its wire type. Every entry here carries a "{0}" placeholder that
        /// CreateIndexVariable fills with the slot number, and all three use CopDataType.UINT.
        /// Fixed four-slot arrays such as activeEvents and alarmOutRelay1/2 are not here; they
        /// appear in BlueECData as one key per slot with the index already written into the name.
        /// In both tables the key only selects the entry, and the name string that is passed on
        /// does not always match the key's spelling. For example, the key ending in selftestActive
        /// carries a prilatixVariablesUI path.
        /// </summary>
        public static Dictionary<BlueEVariablesAll, Tuple<string,CopDataType>> BlueECDataIndex = new Dictionary<BlueEVariablesAll, Tuple<string, CopDataType>>
            {
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_systemMessageId                            , new Tuple<string, CopDataType>("Prilatix.prilatixVariablesUI.systemMessageId[{0}]", CopDataType.UINT) }, //devicePersonal ID for the system message
                { BlueEVariablesAll.Prilatix_prilatixVariablesUI_systemMessageManualReset                   , new Tuple<string, CopDataType>("Prilatix.prilatixVariablesUI.systemMessageManualReset[{0}]", CopDataType.UINT) }, //0: system messages can be reset automatically, 1: the system messages must be reset manually
                { BlueEVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageResetCmd                  , new Tuple<string,CopDataType>("Prilatix.prilatixConfigurationUI.systemMessageResetCmd[{0}]", CopDataType.UINT)  } //resets system message --> immer geschrieben, damit System-Messages wieder hochkommen können.
            };
        #endregion
    }
}
