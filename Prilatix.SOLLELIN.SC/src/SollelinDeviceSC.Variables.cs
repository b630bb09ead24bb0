/*
 * Declares the variable handles of SollelinDeviceSC and, in its constructor, files a chosen subset
 * of them into three lookup tables, Values, Configuration and NetworkConfiguration, keyed by
 * ValueDefinition. Every handle comes from SmallCapacityVarSpec, either through CreateVariable
 * with one SmallCapacityVariablesAll member or through CreateIndexVariable with a member and an
 * index. Instance field initializers run first, then the base constructor, then the constructor
 * body, so every handle already exists when the tables are filled. Handles left out of the tables
 * are reached by field name. The remaining fields give each instance a byte buffer, two lists of
 * history variable names and a few state fields with fixed starting values.
 */
using System.Collections.Generic;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.SOLLELIN.SC
{
    public partial class SollelinDeviceSC : AbstractSOLLELINCoolingDevice
    {
        /// <summary>
        /// Each readonly handle below is created by its own field initializer, once per
        /// SollelinDeviceSC instance, in declaration order, and before the base
        /// AbstractSOLLELINCoolingDevice constructor runs. Readonly fixes which handle the field
        /// refers to after construction; it does not stop that handle's own value from changing.
        /// DataValid and DataInitialized are not placed in any dictionary by the constructor.
        /// </summary>
        private readonly RdVariableSC DataValid = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_dataValid);
        private readonly RdVariableSC DataInitialized = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_dataInitialized);
        /// <summary>
        /// pinCode uses the dut_write_pinCode member and is a separate handle from _userPIN further
        /// down, which uses pinUser; the PIN key of Configuration is filled through UserPIN, not
        /// through pinCode.
        /// </summary>
        private readonly RdVariableSC pinCode = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_pinCode);
        /// <summary>
        /// NFC and DisplayColor both go into Configuration under keys of the same names, so a
        /// lookup by ValueDefinition.NFC or ValueDefinition.DisplayColor reaches the same handle as
        /// these fields.
        /// </summary>
        private readonly RdVariableSC NFC = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_nfcConfiguration);
        private readonly RdVariableSC DisplayColor = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_displayDesignFlags);
        /// <summary>
        /// saveParameters, like pinCode, uses a dut_write member and is left out of the
        /// constructor's dictionaries, so code reaches it only through this field.
        /// </summary>
        private readonly RdVariableSC saveParameters = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_saveParameters);
        /// <summary>
        /// InnerTemp through RefrigerantTemp, twenty-two handles in all, each go into Values in the
        /// constructor; together with TempOutletSetpoint they make up its twenty-three entries. A
        /// handle added to this run of fields is not visible through Values until a matching entry
        /// is also added there.
        /// </summary>
        private readonly RdVariableSC InnerTemp = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureInside);
        private readonly RdVariableSC ExternalTemp = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureExternal);
        private readonly RdVariableSC EvaporatorTemp = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureEvaporation);
        private readonly RdVariableSC CondensatorTemp = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureCondensation);
        /// <summary>
        /// The field name GasTemp and its member temperatureSuction differ; the Values key is
        /// ValueDefinition.GasTemp, so lookups follow the field name, not the member name.
        /// </summary>
        private readonly RdVariableSC GasTemp = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureSuction);
        private readonly RdVariableSC CompressorSpeed = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_speedCompressor);
        private readonly RdVariableSC EvaporatorFanSpeed = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_speedFanEvaporation);
        private readonly RdVariableSC CondensatorFanSpeed = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_speedFanCondensation);
        private readonly RdVariableSC ExpansionValvePosition = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_positionValve);
        /// <summary>
        /// PressurSwitch keeps this spelling both as the field name and as the ValueDefinition key
        /// it is stored under; renaming one side means updating the constructor entry as well.
        /// </summary>
        private readonly RdVariableSC PressurSwitch = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_statePressureSwitch);
        private readonly RdVariableSC AmbientTemp = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureAmbient);
        private readonly RdVariableSC DeviceUtilization = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_deviceUtilization);
        private readonly RdVariableSC WaterInletTemp = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureWaterIn);
        private readonly RdVariableSC Superheat = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_superheat);
        /// <summary>
        /// CompressorRpm and CompressorSpeed read two different members, compressorRpm and
        /// speedCompressor, and are stored under two different Values keys, so both stay available
        /// side by side.
        /// </summary>
        private readonly RdVariableSC CompressorRpm = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_compressorRpm);
        private readonly RdVariableSC InputPower = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_inputpower);
        private readonly RdVariableSC TotalCoolingCapacity = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_totalCoolingCapacity);
        private readonly RdVariableSC CompressorPower = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_compressorPower);
        /// <summary>
        /// FanCondensationRpm and CondensatorFanSpeed follow the same split: two members,
        /// fanCondensationRpm and speedFanCondensation, and two separate Values keys.
        /// </summary>
        private readonly RdVariableSC FanCondensationRpm = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_fanCondensationRpm);
        private readonly RdVariableSC InputVoltage = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_inputVoltage);
        /// <summary>
        /// ExternalTemp2 has its own member, temperatureExternal2, and its own key, apart from
        /// ExternalTemp.
        /// </summary>
        private readonly RdVariableSC ExternalTemp2 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureExternal2);
        private readonly RdVariableSC RefrigerantTemp = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureRefrigerant);
        /// <summary>
        /// DisplayLanguage uses the displayLanguageId member and is stored in Configuration, not
        /// Values, together with the other configuration handles the constructor lists there.
        /// </summary>
        private readonly RdVariableSC DisplayLanguage = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_displayLanguageId);
        /// <summary>
        /// ActiveEvents0 to ActiveEvents3 are four separate handles for the members ending in _0 to
        /// _3; none is placed in a dictionary, so code that needs all four has to read each field
        /// by name.
        /// </summary>
        private readonly RdVariableSC ActiveEvents0 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_0);
        private readonly RdVariableSC ActiveEvents1 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_1);
        private readonly RdVariableSC ActiveEvents2 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_2);
        private readonly RdVariableSC ActiveEvents3 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_3);
        /// <summary>
        /// RegulationOption, TempUnit and TempSetpoint go into Configuration. TempOutletSetpoint
        /// also uses a prilatixConfigurationUI member, yet it is stored in Values, so the member
        /// group does not decide which dictionary a handle ends up in; only the constructor does.
        /// </summary>
        private readonly RdVariableSC RegulationOption = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_regulationReferenceValueOption);
        private readonly RdVariableSC TempUnit = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_temperatureUnit);
        private readonly RdVariableSC TempSetpoint = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_temperatureSetpoint);
        private readonly RdVariableSC TempOutletSetpoint = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_temperatureOutletSetpoint);
        /// <summary>
        /// TempInsideSetpointMaxRel is entered in Configuration under a key of the same name.
        /// </summary>
        private readonly RdVariableSC TempInsideSetpointMaxRel = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_temperatureInsideSetpointMaxRel);
        /// <summary>
        /// TriggerNewFiltermat and FiltermatAlarmLevel are both entered in Configuration under keys
        /// with the same names.
        /// </summary>
        private readonly RdVariableSC TriggerNewFiltermat = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_triggerNewFiltermat);
        private readonly RdVariableSC FiltermatAlarmLevel = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_filtermatAlarmLevel);
        /// <summary>
        /// TemperatureSensorExternalStatus uses a prilatixVariablesUI member like the Values
        /// handles above, but the constructor does not add it to Values or any other dictionary.
        /// </summary>
        private readonly RdVariableSC TemperatureSensorExternalStatus = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureSensorExternalStatus);
        /// <summary>
        /// AlarmOutRelay1 holds two handles: index 0 for the member ending in _0 and index 1 for
        /// the one ending in _1. Readonly fixes the array reference only, so its elements can still
        /// be replaced, and any index outside 0 and 1 throws IndexOutOfRangeException.
        /// </summary>
        private readonly RdVariableSC[] AlarmOutRelay1 = { 
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageConfigRelay1_0),
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageConfigRelay1_1)
        };
        /// <summary>
        /// AlarmOutRelay2 mirrors AlarmOutRelay1 with the Relay2 members in the same index order,
        /// so one index selects the same position in both arrays.
        /// </summary>
        private readonly RdVariableSC[] AlarmOutRelay2 = {
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageConfigRelay2_0),
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageConfigRelay2_1)
        };
        /// <summary>
        /// AlarmRelayLogic is a single handle kept apart from the two relay arrays and, like them,
        /// is not entered in any dictionary.
        /// </summary>
        private readonly RdVariableSC AlarmRelayLogic = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelayLogic);
        private readonly RdVariableSC SetFactoryDefaults = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_setFactoryDefaults);
        /// <summary>
        /// EnableSelftest, SelftestActive, SelftestPercentDone and SelftestFinished are four
        /// separate handles on four separate members; the constructor adds none of them, and not
        /// SetFactoryDefaults above either, to a dictionary.
        /// </summary>
        private readonly RdVariableSC EnableSelftest = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_enableSelftest);
        private readonly RdVariableSC SelftestActive = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_selftestActive);
        private readonly RdVariableSC SelftestPercentDone = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_selftestPercentDone);
        private readonly RdVariableSC SelftestFinished = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_selftestFinished);
        /// <summary>
        /// DatasetVersion through WaNumber, eleven handles, all use dut_write_eepromDevice members,
        /// and none is entered in a dictionary; the constructor instead passes the whole device to
        /// the SollelinDeviceInfoSC constructor.
        /// </summary>
        private readonly RdVariableSC DatasetVersion = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_DatasetVersion);
        private readonly RdVariableSC Family = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_Family);
        private readonly RdVariableSC Variant = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_Variant);
        private readonly RdVariableSC CustomerOptionCode = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_CustomerOptionCode);
        private readonly RdVariableSC ProductionPlant = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_ProductionPlant);
        /// <summary>
        /// The production date is held as three handles, ProductionYear, ProductionMonth and
        /// ProductionDay, so a date built from them needs all three read.
        /// </summary>
        private readonly RdVariableSC ProductionYear = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_ProductionYear);
        private readonly RdVariableSC ProductionMonth = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_ProductionMonth);
        private readonly RdVariableSC ProductionDay = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_ProductionDay);
        /// <summary>
        /// SerialNumberDeviceId reads the eepromDevice SerialNumber member; the field name adds
        /// DeviceId and the member does not.
        /// </summary>
        private readonly RdVariableSC SerialNumberDeviceId = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_SerialNumber);
        private readonly RdVariableSC OrderNumber = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_OrderNumber);
        private readonly RdVariableSC WaNumber = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_WaNumber);


        /// <summary>
        /// EventlogCMD, SelectEnventlogSection, ResetReadEventlogSectionCounter and
        /// Eventlog_IR_Page form the event log set; their members carry no Prilatix_ prefix, and
        /// none of them is added to a dictionary.
        /// </summary>
        private readonly RdVariableSC EventlogCMD = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Command_Read_Eventlog_Section);
        /// <summary>
        /// SelectEnventlogSection keeps this spelling; it pairs with SelectHistoricalSection below,
        /// and both wrap a Read_Index member.
        /// </summary>
        private readonly RdVariableSC SelectEnventlogSection = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Read_Index_Eventlog_Section);
        private readonly RdVariableSC ResetReadEventlogSectionCounter = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Eventlog_Reset_Update_Cnt_Cmd);
        private readonly RdVariableSC Eventlog_IR_Page = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Eventlog_IR_Page);

        /// <summary>
        /// HistoryCMD, SelectHistoricalSection, ResetReadHistoricalSectionCounter and
        /// HistoryIR_Page repeat the event log set with History members, one handle per role, so
        /// the two sets line up field by field.
        /// </summary>
        private readonly RdVariableSC HistoryCMD = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Command_Read_History_Section);
        private readonly RdVariableSC SelectHistoricalSection = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Read_Index_History_Section);
        private readonly RdVariableSC ResetReadHistoricalSectionCounter = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.History_Reset_Update_Cnt_Cmd);
        private readonly RdVariableSC HistoryIR_Page = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.History_IR_Page);
        /// <summary>
        /// SystemMessage_Page sits next to the history set but has no event log or history twin.
        /// </summary>
        private readonly RdVariableSC SystemMessage_Page = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.SystemMessage_Page);

        /// <summary>
        /// MessageConfigLO and MessageConfigHI are two handles, one for each member with the LO and
        /// HI suffixes; neither is added to a dictionary.
        /// </summary>
        private readonly RdVariableSC MessageConfigLO =
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageDisplayConfigLO);
        private readonly RdVariableSC MessageConfigHI =
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageDisplayConfigHI);

        //file update
        private readonly RdVariableSC ControllerUpdateProtocollIdentifier = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_protocol_identifier);
        /// <summary>
        /// The controller update handles, twelve in all, run from the protocol identifier to the
        /// forced counter value. The Display and Certificate sets below repeat the same twelve
        /// roles in the same order, and the Certificate set adds a thirteenth.
        /// </summary>
        private readonly RdVariableSC ControllerUpdateRequiredPartition = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_required_partition);
        private readonly RdVariableSC ControllerUpdateState = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_state);
        private readonly RdVariableSC ControllerUpdateProcessedCMD = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_processed_cmd);
        private readonly RdVariableSC ControllerUpdateFeedbackBits = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_feedback_bits);
        private readonly RdVariableSC ControllerUpdateProcessedCounter = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_processed_counter);
        /// <summary>
        /// ControllerUpdateData0 wraps the data0 member as a whole; chunk0 and chunk1 further down
        /// build two more handles on the same member through CreateIndexVariable, so that one
        /// member is reachable through three handles.
        /// </summary>
        private readonly RdVariableSC ControllerUpdateData0 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_data0);
        /// <summary>
        /// ControllerUpdateDataLength and ControllerUpdateDataChunkOffset follow the data0 handle
        /// in the same order used by the Display and Certificate sets.
        /// </summary>
        private readonly RdVariableSC ControllerUpdateDataLength = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_data_length);
        private readonly RdVariableSC ControllerUpdateDataChunkOffset = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_data_chunk_offset);
        private readonly RdVariableSC ControllerUpdateCommand = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_command);
        /// <summary>
        /// ControllerUpdateProcessedCounterForcedCMD and ControllerUpdateProcessedCounterForcedVAL
        /// form a pair on their own members, separate from ControllerUpdateProcessedCounter above.
        /// </summary>
        private readonly RdVariableSC ControllerUpdateProcessedCounterForcedCMD = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_processed_counter_forced_cmd);
        private readonly RdVariableSC ControllerUpdateProcessedCounterForcedVAL = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_processed_counter_forced_val);

        /// <summary>
        /// The display update handles repeat the controller set member for member with
        /// Display_update_ members; keeping both lists in the same order makes them easy to compare
        /// line by line.
        /// </summary>
        private readonly RdVariableSC DisplayUpdateProtocollIdentifier = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_protocol_identifier);
        private readonly RdVariableSC DisplayUpdateRequiredPartition = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_required_partition);
        private readonly RdVariableSC DisplayUpdateState = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_state);
        private readonly RdVariableSC DisplayUpdateProcessedCMD = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_processed_cmd);
        private readonly RdVariableSC DisplayUpdateFeedbackBits = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_feedback_bits);
        private readonly RdVariableSC DisplayUpdateProcessedCounter = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_processed_counter);
        private readonly RdVariableSC DisplayUpdateData0 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_data0);
        private readonly RdVariableSC DisplayUpdateDataLength = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_data_length);
        private readonly RdVariableSC DisplayUpdateDataChunkOffset = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_data_chunk_offset);
        private readonly RdVariableSC DisplayUpdateCommand = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_command);
        private readonly RdVariableSC DisplayUpdateProcessedCounterForcedCMD = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_processed_counter_forced_cmd);
        private readonly RdVariableSC DisplayUpdateProcessedCounterForcedVAL = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Display_update_processed_counter_forced_val);

        /// <summary>
        /// The certificate update handles repeat the same twelve roles with Certificate_update_
        /// members.
        /// </summary>
        private readonly RdVariableSC CertificateUpdateProtocollIdentifier = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_protocol_identifier);
        private readonly RdVariableSC CertificateUpdateRequiredPartition = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_required_partition);
        private readonly RdVariableSC CertificateUpdateState = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_state);
        private readonly RdVariableSC CertificateUpdateProcessedCMD = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_processed_cmd);
        private readonly RdVariableSC CertificateUpdateFeedbackBits = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_feedback_bits);
        private readonly RdVariableSC CertificateUpdateProcessedCounter = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_processed_counter);
        private readonly RdVariableSC CertificateUpdateData0 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_data0);
        private readonly RdVariableSC CertificateUpdateDataLength = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_data_length);
        private readonly RdVariableSC CertificateUpdateDataChunkOffset = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_data_chunk_offset);
        private readonly RdVariableSC CertificateUpdateCommand = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_command);
        private readonly RdVariableSC CertificateUpdateProcessedCounterForcedCMD = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_processed_counter_forced_cmd);
        private readonly RdVariableSC CertificateUpdateProcessedCounterForcedVAL = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_processed_counter_forced_val);
        /// <summary>
        /// CertificateUpdateFeedbackCertCrc32 is the only handle with no controller or display
        /// counterpart, so code written for all three sets has to handle it separately.
        /// </summary>
        private readonly RdVariableSC CertificateUpdateFeedbackCertCrc32 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_update_feedback_cert_crc32);


        /// <summary>
        /// chunk0 and chunk1 are not readonly, unlike the handles above, so code in this class can
        /// replace them after construction. Both use CreateIndexVariable on the same
        /// Controller_update_data0 member as ControllerUpdateData0, with index 0 and index 32.
        /// </summary>
        private RdVariableSC chunk0 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Controller_update_data0, 0);
        /// <summary>
        /// chunk1 differs from chunk0 only in its index, 32 instead of 0; the display and
        /// certificate pairs below use the same two indexes.
        /// </summary>
        private RdVariableSC chunk1 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Controller_update_data0, 32);

        /// <summary>
        /// chunk0display and chunk1display build the same index pair, 0 and 32, on
        /// Display_update_data0.
        /// </summary>
        private RdVariableSC chunk0display = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Display_update_data0, 0);
        private RdVariableSC chunk1display = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Display_update_data0, 32);

        /// <summary>
        /// chunk0certificate and chunk1certificate do the same on Certificate_update_data0, so each
        /// of the three data0 members has one plain handle and two indexed ones.
        /// </summary>
        private RdVariableSC chunk0certificate = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Certificate_update_data0, 0);
        private RdVariableSC chunk1certificate = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Certificate_update_data0, 32);

        //MQTT
        private readonly RdVariableSC MQTT_SaveCommand = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_save_command);
        /// <summary>
        /// Each MQTT handle from MQTT_Enabel to MQTT_SendValueIntervalAll, twenty-two in all, is
        /// entered in NetworkConfiguration under a key of the same spelling; MQTT_SaveCommand above
        /// is the only MQTT handle left out.
        /// </summary>
        private readonly RdVariableSC MQTT_Enabel = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_enable);
        private readonly RdVariableSC MQTT_Status = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_status);
        private readonly RdVariableSC MQTT_Port = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_port);
        private readonly RdVariableSC MQTT_Protocol = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_protocol);
        /// <summary>
        /// MQTT_Hostname, MQTT_IPv4_Adress and MQTT_UseIpOrHostname are three separate handles, so
        /// a hostname and an IPv4 address can both be held at the same time.
        /// </summary>
        private readonly RdVariableSC MQTT_Hostname = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_hostname);
        private readonly RdVariableSC MQTT_IPv4_Adress = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_IPv4_address);
        private readonly RdVariableSC MQTT_UseIpOrHostname = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_use_ip_or_hostname);
        /// <summary>
        /// MQTT_TeneantID, like MQTT_IPv4_Adress and MQTT_Enabel, keeps this spelling in both the
        /// field name and its ValueDefinition key.
        /// </summary>
        private readonly RdVariableSC MQTT_TeneantID = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_teneantID);
        private readonly RdVariableSC MQTT_UUID = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_UUID);
        private readonly RdVariableSC MQTT_Username = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_username);
        /// <summary>
        /// MQTT_Username and MQTT_Password are stored in NetworkConfiguration like the other MQTT
        /// handles, so anything that walks that dictionary reaches them as well.
        /// </summary>
        private readonly RdVariableSC MQTT_Password = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_password);
        /// <summary>
        /// There are three interval handles, Fast and Slow here and All at the end of the group,
        /// each with its own member and its own key.
        /// </summary>
        private readonly RdVariableSC MQTT_SendValueIntervalFast = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_send_value_interval_fast);
        private readonly RdVariableSC MQTT_SendValueIntervalSlow = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_send_value_interval_slow);
        private readonly RdVariableSC MQTT_TransferMode = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_transfer_mode);
        private readonly RdVariableSC MQTT_SoftwareUpdateMode = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_software_update_mode);
        private readonly RdVariableSC MQTT_LastWillTimeout = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_last_will_timeout);
        private readonly RdVariableSC MQTT_SecurityFlags = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_security_flags);
        /// <summary>
        /// MQTT_IPv6Addr1 to MQTT_IPv6Addr4 split one address over four handles numbered from 1,
        /// while the network IPv6 handles below number their four parts from 0, so index arithmetic
        /// cannot be copied unchanged between the two groups.
        /// </summary>
        private readonly RdVariableSC MQTT_IPv6Addr1 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_IPv6Addr1);
        private readonly RdVariableSC MQTT_IPv6Addr2 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_IPv6Addr2);
        private readonly RdVariableSC MQTT_IPv6Addr3 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_IPv6Addr3);
        private readonly RdVariableSC MQTT_IPv6Addr4 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_IPv6Addr4);
        private readonly RdVariableSC MQTT_SendValueIntervalAll = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.MQTT_send_value_interval_all);

        //Network
        private readonly RdVariableSC Network_Save = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_save);
        /// <summary>
        /// The settable network handles, from Network_Save above to Network_IPv6Ntp23, are each
        /// entered in NetworkConfiguration under a key spelled like their member.
        /// </summary>
        private readonly RdVariableSC Network_IPv4DHCP_En = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv4DHCP_En);
        /// <summary>
        /// The IPv4 address, netmask, gateway and the two DNS servers each have one handle here and
        /// one Network_Current_ handle further down.
        /// </summary>
        private readonly RdVariableSC Network_IPv4Address = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv4Address);
        private readonly RdVariableSC Network_IPv4Netmask = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv4Netmask);
        private readonly RdVariableSC Network_IPv4Gateway = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv4Gateway);
        private readonly RdVariableSC Network_IPv4Dns1 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv4Dns1);
        private readonly RdVariableSC Network_IPv4Dns2 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv4Dns2);
        /// <summary>
        /// Network_Hostname, Network_Enable and the three mode handles below have no
        /// Network_Current_ counterpart among these fields.
        /// </summary>
        private readonly RdVariableSC Network_Hostname = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_hostname);
        private readonly RdVariableSC Network_Enable = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_enable);
        /// <summary>
        /// Network_IPv6Mode, Network_DnsMode and Network_NtpMode are three separate mode handles,
        /// one each for IPv6, DNS and NTP.
        /// </summary>
        private readonly RdVariableSC Network_IPv6Mode = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Mode);
        private readonly RdVariableSC Network_DnsMode = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_dnsMode);
        private readonly RdVariableSC Network_NtpMode = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ntpMode);
        /// <summary>
        /// The two IPv4 NTP servers are numbered 1 and 2, like the two IPv4 DNS servers.
        /// </summary>
        private readonly RdVariableSC Network_IPv4Ntp1 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv4Ntp1);
        private readonly RdVariableSC Network_IPv4Ntp2 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv4Ntp2);
        /// <summary>
        /// The IPv6 address is split over four handles numbered 0 to 3.
        /// </summary>
        private readonly RdVariableSC Network_IPv6Address0 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Address0);
        private readonly RdVariableSC Network_IPv6Address1 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Address1);
        private readonly RdVariableSC Network_IPv6Address2 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Address2);
        private readonly RdVariableSC Network_IPv6Address3 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Address3);
        /// <summary>
        /// First IPv6 DNS server: the first digit picks the server and the trailing 0 to 3 picks
        /// one of its four parts, so Dns13 is server 1, part 3.
        /// </summary>
        private readonly RdVariableSC Network_IPv6Dns10 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Dns10);
        private readonly RdVariableSC Network_IPv6Dns11 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Dns11);
        private readonly RdVariableSC Network_IPv6Dns12 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Dns12);
        private readonly RdVariableSC Network_IPv6Dns13 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Dns13);
        /// <summary>
        /// Second IPv6 DNS server, parts 0 to 3; for example Dns21 is server 2, part 1.
        /// </summary>
        private readonly RdVariableSC Network_IPv6Dns20 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Dns20);
        private readonly RdVariableSC Network_IPv6Dns21 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Dns21);
        private readonly RdVariableSC Network_IPv6Dns22 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Dns22);
        private readonly RdVariableSC Network_IPv6Dns23 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Dns23);
        /// <summary>
        /// The IPv6 NTP servers use the same two-digit scheme: Ntp10 to Ntp13 for server 1 and
        /// Ntp20 to Ntp23 for server 2.
        /// </summary>
        private readonly RdVariableSC Network_IPv6Ntp10 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Ntp10);
        private readonly RdVariableSC Network_IPv6Ntp11 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Ntp11);
        private readonly RdVariableSC Network_IPv6Ntp12 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Ntp12);
        private readonly RdVariableSC Network_IPv6Ntp13 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Ntp13);
        private readonly RdVariableSC Network_IPv6Ntp20 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Ntp20);
        private readonly RdVariableSC Network_IPv6Ntp21 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Ntp21);
        private readonly RdVariableSC Network_IPv6Ntp22 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Ntp22);
        private readonly RdVariableSC Network_IPv6Ntp23 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_ipv6Ntp23);
        /// <summary>
        /// Network_DHCP_Status has no settable twin and is entered in NetworkConfiguration
        /// alongside the settable handles.
        /// </summary>
        private readonly RdVariableSC Network_DHCP_Status = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_DHCP_Status);
        /// <summary>
        /// The Network_Current_ handles mirror the settable IPv4 and IPv6 address, DNS and NTP
        /// handles with the same numbering, so a settable value and its current counterpart are
        /// found by swapping network_ for network_current_ in the key.
        /// </summary>
        private readonly RdVariableSC Network_Current_IPv4Address = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv4Address);
        private readonly RdVariableSC Network_Current_IPv4Netmask = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv4Netmask);
        private readonly RdVariableSC Network_Current_IPv4Gateway = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv4Gateway);
        private readonly RdVariableSC Network_Current_IPv4Dns1 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv4Dns1);
        private readonly RdVariableSC Network_Current_IPv4Dns2 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv4Dns2);
        private readonly RdVariableSC Network_Current_IPv4Ntp1 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv4Ntp1);
        private readonly RdVariableSC Network_Current_IPv4Ntp2 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv4Ntp2);
        /// <summary>
        /// The current IPv6 address, parts 0 to 3, matches Network_IPv6Address0 to
        /// Network_IPv6Address3.
        /// </summary>
        private readonly RdVariableSC Network_Current_IPv6Address0 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Address0);
        private readonly RdVariableSC Network_Current_IPv6Address1 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Address1);
        private readonly RdVariableSC Network_Current_IPv6Address2 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Address2);
        private readonly RdVariableSC Network_Current_IPv6Address3 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Address3);
        /// <summary>
        /// The current IPv6 DNS and NTP handles keep both the server digit and the part digit, so
        /// Network_Current_IPv6Dns22 pairs with Network_IPv6Dns22.
        /// </summary>
        private readonly RdVariableSC Network_Current_IPv6Dns10 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Dns10);
        private readonly RdVariableSC Network_Current_IPv6Dns11 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Dns11);
        private readonly RdVariableSC Network_Current_IPv6Dns12 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Dns12);
        private readonly RdVariableSC Network_Current_IPv6Dns13 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Dns13);
        private readonly RdVariableSC Network_Current_IPv6Dns20 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Dns20);
        private readonly RdVariableSC Network_Current_IPv6Dns21 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Dns21);
        private readonly RdVariableSC Network_Current_IPv6Dns22 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Dns22);
        private readonly RdVariableSC Network_Current_IPv6Dns23 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Dns23);
        private readonly RdVariableSC Network_Current_IPv6Ntp10 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Ntp10);
        private readonly RdVariableSC Network_Current_IPv6Ntp11 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Ntp11);
        private readonly RdVariableSC Network_Current_IPv6Ntp12 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Ntp12);
        private readonly RdVariableSC Network_Current_IPv6Ntp13 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Ntp13);
        private readonly RdVariableSC Network_Current_IPv6Ntp20 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Ntp20);
        private readonly RdVariableSC Network_Current_IPv6Ntp21 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Ntp21);
        private readonly RdVariableSC Network_Current_IPv6Ntp22 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Ntp22);
        private readonly RdVariableSC Network_Current_IPv6Ntp23 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_current_ipv6Ntp23);

        //LightBar:
        private readonly RdVariableSC LightBar_colorCode = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.lightBar_colorCode);
        /// <summary>
        /// LightBar_colorCode is entered in Configuration, not NetworkConfiguration, while
        /// LightBar_forceStatus_Test is in no dictionary.
        /// </summary>
        private readonly RdVariableSC LightBar_forceStatus_Test = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.lightBar_forceStatus_Test);

        //Certificate
        private readonly RdVariableSC Certificate_Clear = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Certificate_Clear);

        //Time
        private readonly RdVariableSC Overwrite_seconds_since_epoch = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Overwrite_seconds_since_epoch);

        /// <summary>
        /// IsRealtime and Network_State_1 to Network_State_4 are not entered in any dictionary; the
        /// four state handles are numbered from 1, not 0.
        /// </summary>
        private readonly RdVariableSC IsRealtime = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.isRealtime);
        private readonly RdVariableSC Network_State_1 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_State_1);
        private readonly RdVariableSC Network_State_2 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_State_2);
        private readonly RdVariableSC Network_State_3 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_State_3);
        private readonly RdVariableSC Network_State_4 = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.network_State_4);

        /// <summary>
        /// A 2048-byte array allocated once per instance. Readonly fixes the array reference but
        /// not its contents, so every user of buf within one device reads and overwrites the same
        /// 2048 bytes.
        /// </summary>
        private readonly byte[] buf = new byte[2048];

        // define Readout Variable list
        private string[] varsDailyHistorySorted = {
            "Prilatix.logs.efficiency.last24h.min_val",
            "Prilatix.logs.efficiency.last24h.max_val",
            "Prilatix.logs.efficiency.last24h.avg",
            "Prilatix.logs.temperatureInside.last24h.min_val",
            "Prilatix.logs.temperatureInside.last24h.max_val",
            "Prilatix.logs.temperatureInside.last24h.avg",
            "Prilatix.logs.temperatureAmbient.last24h.min_val",
            "Prilatix.logs.temperatureAmbient.last24h.max_val",
            "Prilatix.logs.temperatureAmbient.last24h.avg",
            "Prilatix.logs.temperatureEvaporation.last24h.min_val",
            "Prilatix.logs.temperatureEvaporation.last24h.max_val",
            "Prilatix.logs.temperatureEvaporation.last24h.avg",
            "Prilatix.logs.temperatureCondensation.last24h.min_val",
            "Prilatix.logs.temperatureCondensation.last24h.max_val",
            "Prilatix.logs.temperatureCondensation.last24h.avg",
            "Prilatix.logs.temperatureExternal.last24h.min_val",
            "Prilatix.logs.temperatureExternal.last24h.max_val",
            "Prilatix.logs.temperatureExternal.last24h.avg",
            "Prilatix.logs.superheat.last24h.min_val",
            "Prilatix.logs.superheat.last24h.max_val",
            "Prilatix.logs.superheat.last24h.avg",
            "Prilatix.logs.motorCurrent.last24h.min_val",
            "Prilatix.logs.motorCurrent.last24h.max_val",
            "Prilatix.logs.motorCurrent.last24h.avg",
            "Prilatix.logs.inputVoltage.last24h.min_val",
            "Prilatix.logs.inputVoltage.last24h.max_val",
            "Prilatix.logs.inputVoltage.last24h.avg",
            "Prilatix.logs.utilization.last24h.min_val",
            "Prilatix.logs.utilization.last24h.max_val",
            "Prilatix.logs.utilization.last24h.avg",
            "Prilatix.logs.RPMCompressor.last24h.min_val",
            "Prilatix.logs.RPMCompressor.last24h.max_val",
            "Prilatix.logs.RPMCompressor.last24h.avg",
        };
        /// <summary>
        /// varsDailyHistorySorted above and varsHourlyHistorySorted here each list thirty-three
        /// names: eleven quantities from efficiency to RPMCompressor, each with min_val, max_val
        /// and avg in that order. The two lists differ only in last24h versus currentHour, so index
        /// i names the same quantity and statistic in both; i / 3 gives the quantity and i % 3 the
        /// statistic, for example index 31 is RPMCompressor max_val. Neither array is readonly, and
        /// an entry added to one list but not the other breaks this alignment.
        /// </summary>
        private string[] varsHourlyHistorySorted = {
            "Prilatix.logs.efficiency.currentHour.min_val",
            "Prilatix.logs.efficiency.currentHour.max_val",
            "Prilatix.logs.efficiency.currentHour.avg",
            "Prilatix.logs.temperatureInside.currentHour.min_val",
            "Prilatix.logs.temperatureInside.currentHour.max_val",
            "Prilatix.logs.temperatureInside.currentHour.avg",
            "Prilatix.logs.temperatureAmbient.currentHour.min_val",
            "Prilatix.logs.temperatureAmbient.currentHour.max_val",
            "Prilatix.logs.temperatureAmbient.currentHour.avg",
            "Prilatix.logs.temperatureEvaporation.currentHour.min_val",
            "Prilatix.logs.temperatureEvaporation.currentHour.max_val",
            "Prilatix.logs.temperatureEvaporation.currentHour.avg",
            "Prilatix.logs.temperatureCondensation.currentHour.min_val",
            "Prilatix.logs.temperatureCondensation.currentHour.max_val",
            "Prilatix.logs.temperatureCondensation.currentHour.avg",
            "Prilatix.logs.temperatureExternal.currentHour.min_val",
            "Prilatix.logs.temperatureExternal.currentHour.max_val",
            "Prilatix.logs.temperatureExternal.currentHour.avg",
            "Prilatix.logs.superheat.currentHour.min_val",
            "Prilatix.logs.superheat.currentHour.max_val",
            "Prilatix.logs.superheat.currentHour.avg",
            "Prilatix.logs.motorCurrent.currentHour.min_val",
            "Prilatix.logs.motorCurrent.currentHour.max_val",
            "Prilatix.logs.motorCurrent.currentHour.avg",
            "Prilatix.logs.inputVoltage.currentHour.min_val",
            "Prilatix.logs.inputVoltage.currentHour.max_val",
            "Prilatix.logs.inputVoltage.currentHour.avg",
            "Prilatix.logs.utilization.currentHour.min_val",
            "Prilatix.logs.utilization.currentHour.max_val",
            "Prilatix.logs.utilization.currentHour.avg",
            "Prilatix.logs.RPMCompressor.currentHour.min_val",
            "Prilatix.logs.RPMCompressor.currentHour.max_val",
            "Prilatix.logs.RPMCompressor.currentHour.avg",
        };

        /// <summary>
        /// Two fields of type SC_ReadSectionState, both starting at notYetValidated. This first
        /// field has the same name as its type, which C# allows; a bare SC_ReadSectionState
        /// followed by a member such as notYetValidated resolves to the type.
        /// </summary>
        SC_ReadSectionState SC_ReadSectionState = SC_ReadSectionState.notYetValidated;
        /// <summary>
        /// SC_ReadEventlogSectionState is a separate field from the one above, so the two section
        /// reads can be in different states at the same time.
        /// </summary>
        SC_ReadSectionState SC_ReadEventlogSectionState = SC_ReadSectionState.notYetValidated;

        /// <summary>
        /// _updateMessage starts as an empty string rather than null, so string operations on it
        /// work before anything is assigned.
        /// </summary>
        private string _updateMessage = "";
        /// <summary>
        /// _lastState starts at SollelinUpdateState.idle for every new instance.
        /// </summary>
        private SollelinUpdateState _lastState = SollelinUpdateState.idle;
        /// <summary>
        /// Held as AbstractSOLLELINVariable, unlike the RdVariableSC fields above, though
        /// SmallCapacityVarSpec creates them the same way.
        /// </summary>
        private AbstractSOLLELINVariable _remoteControlMode = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_minichillerUI_conf_remoteControlMode);
        /// <summary>
        /// _rebootDev, _uptimeMinutes and _secondsSinceReboot follow the same pattern as
        /// _remoteControlMode; their field names differ from their members,
        /// operatingTime_total_total and timestamp for the last two.
        /// </summary>
        private AbstractSOLLELINVariable _rebootDev = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_reboot);
        private AbstractSOLLELINVariable _uptimeMinutes = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_operatingTime_total_total);
        private AbstractSOLLELINVariable _secondsSinceReboot = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_timestamp);

        /// <summary>
        /// _systemMessage and _userPIN complete this group; the constructor fills Configuration
        /// through UserPIN, UpTimeMinutes and RemoteControlMode, not through the underscore fields.
        /// </summary>
        private AbstractSOLLELINVariable _systemMessage = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_systemMessageNumber);
        private AbstractSOLLELINVariable _userPIN = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_pinUser);

        /// <summary>
        /// Builds DeviceInfo first and then the three lookup tables. Field initializers have
        /// already created every handle, so the tables can be filled from the fields here; C# does
        /// not let one instance field initializer read another instance field, so tables that name
        /// these fields could not be built in initializers.
        /// </summary>
        public SollelinDeviceSC()
        {
            // SollelinDeviceInfoSC receives this device before Values, Configuration and
            // NetworkConfiguration are assigned in this body, so anything it reads from them
            // during its own constructor sees what they held before that.
            this.DeviceInfo = new SollelinDeviceInfoSC(this);

            // Values maps ValueDefinition keys to the twenty-two handles InnerTemp through
            // RefrigerantTemp plus TempOutletSetpoint. The collection initializer calls Add for
            // each pair, so a repeated key throws ArgumentException and aborts construction. A key
            // not listed here makes an indexer lookup throw KeyNotFoundException, while
            // TryGetValue returns false.
            this.Values = new Dictionary<ValueDefinition, AbstractSOLLELINVariable>
            {
                {ValueDefinition.InnerTemp, this.InnerTemp },
                {ValueDefinition.ExternalTemp, this.ExternalTemp },
                {ValueDefinition.EvaporatorTemp, this.EvaporatorTemp },
                {ValueDefinition.CondensatorTemp, this.CondensatorTemp },
                {ValueDefinition.CompressorSpeed, this.CompressorSpeed },
                {ValueDefinition.EvaporatorFanSpeed, this.EvaporatorFanSpeed },
                {ValueDefinition.CondensatorFanSpeed, this.CondensatorFanSpeed },
                {ValueDefinition.ExpansionValvePosition, this.ExpansionValvePosition },
                {ValueDefinition.GasTemp, this.GasTemp },
                {ValueDefinition.AmbientTemp, this.AmbientTemp },
                {ValueDefinition.PressurSwitch, this.PressurSwitch },
                {ValueDefinition.DeviceUtilization, this.DeviceUtilization },
                {ValueDefinition.WaterInletTemp, this.WaterInletTemp },
                {ValueDefinition.Superheat, this.Superheat },
                {ValueDefinition.TempOutletSetpoint, this.TempOutletSetpoint },
                {ValueDefinition.TotalCoolingCapacity, this.TotalCoolingCapacity },
                {ValueDefinition.CompressorPower, this.CompressorPower },
                {ValueDefinition.FanCondensationRpm, this.FanCondensationRpm },
                {ValueDefinition.InputVoltage, this.InputVoltage },
                {ValueDefinition.ExternalTemp2, this.ExternalTemp2 },
                {ValueDefinition.CompressorRpm, this.CompressorRpm },
                {ValueDefinition.CompressorCurrent, this.InputPower },
                {ValueDefinition.ExpulsionTemp, this.RefrigerantTemp },
            };

            // Configuration holds thirteen entries: configuration handles, LightBar_colorCode, and
            // the three values reached through UpTimeMinutes, UserPIN and RemoteControlMode. As
            // with Values, each key must be unique, or Add throws during construction.
            this.Configuration = new Dictionary<ValueDefinition, AbstractSOLLELINVariable>
            {
                {ValueDefinition.RegulationOption, this.RegulationOption },
                { ValueDefinition.TempUnit, this.TempUnit },
                {ValueDefinition.UpTime, this.UpTimeMinutes },
                {ValueDefinition.DisplayLanguage, this.DisplayLanguage },
                {ValueDefinition.PIN, this.UserPIN },
                {ValueDefinition.NFC, this.NFC },
                {ValueDefinition.DisplayColor, this.DisplayColor },
                {ValueDefinition.LightBar_colorCode, this.LightBar_colorCode },
                { ValueDefinition.TempSetpoint, this.TempSetpoint },
                { ValueDefinition.TempInsideSetpointMaxRel, this.TempInsideSetpointMaxRel },
                { ValueDefinition.TriggerNewFiltermat, this.TriggerNewFiltermat },
                { ValueDefinition.FiltermatAlarmLevel, this.FiltermatAlarmLevel },
                { ValueDefinition.RemoteControlMode, this.RemoteControlMode },
            };

            // Typed to RdVariableSC, not AbstractSOLLELINVariable, so only variables made by
            // SmallCapacityVarSpec can be listed here. Each settable entry has a read-only
            // Network_Current_ entry, and the two can differ until the device applies the new
            // setting.
            this.NetworkConfiguration = new Dictionary<ValueDefinition, RdVariableSC>
            {
                //MQTT
                {ValueDefinition.MQTT_Enabel , this.MQTT_Enabel},
                {ValueDefinition.MQTT_Status , this.MQTT_Status},
                {ValueDefinition.MQTT_Port , this.MQTT_Port},
                {ValueDefinition.MQTT_Protocol , this.MQTT_Protocol},
                {ValueDefinition.MQTT_Hostname , this.MQTT_Hostname},
                {ValueDefinition.MQTT_IPv4_Adress , this.MQTT_IPv4_Adress},
                {ValueDefinition.MQTT_UseIpOrHostname , this.MQTT_UseIpOrHostname},
                {ValueDefinition.MQTT_TeneantID , this.MQTT_TeneantID},
                {ValueDefinition.MQTT_UUID , this.MQTT_UUID},
                {ValueDefinition.MQTT_Username , this.MQTT_Username},
                {ValueDefinition.MQTT_Password , this.MQTT_Password},
                {ValueDefinition.MQTT_SendValueIntervalFast , this.MQTT_SendValueIntervalFast},
                {ValueDefinition.MQTT_SendValueIntervalSlow , this.MQTT_SendValueIntervalSlow},
                {ValueDefinition.MQTT_TransferMode , this.MQTT_TransferMode},
                {ValueDefinition.MQTT_SoftwareUpdateMode , this.MQTT_SoftwareUpdateMode},
                {ValueDefinition.MQTT_LastWillTimeout , this.MQTT_LastWillTimeout},
                {ValueDefinition.MQTT_SecurityFlags , this.MQTT_SecurityFlags},
                {ValueDefinition.MQTT_IPv6Addr1 , this.MQTT_IPv6Addr1},
                {ValueDefinition.MQTT_IPv6Addr2 , this.MQTT_IPv6Addr2},
                {ValueDefinition.MQTT_IPv6Addr3 , this.MQTT_IPv6Addr3},
                {ValueDefinition.MQTT_IPv6Addr4, this.MQTT_IPv6Addr4},
                {ValueDefinition.MQTT_SendValueIntervalAll, this.MQTT_SendValueIntervalAll },

                //Network
                {ValueDefinition.network_save , this.Network_Save},
                {ValueDefinition.network_ipv4DHCP_En , this.Network_IPv4DHCP_En},
                {ValueDefinition.network_ipv4Address , this.Network_IPv4Address},
                {ValueDefinition.network_ipv4Netmask , this.Network_IPv4Netmask},
                {ValueDefinition.network_ipv4Gateway , this.Network_IPv4Gateway},
                {ValueDefinition.network_ipv4Dns1 , this.Network_IPv4Dns1},
                {ValueDefinition.network_ipv4Dns2 , this.Network_IPv4Dns2},
                {ValueDefinition.network_hostname , this.Network_Hostname},
                {ValueDefinition.network_enable , this.Network_Enable},
                {ValueDefinition.network_ipv6Mode , this.Network_IPv6Mode},
                {ValueDefinition.network_dnsMode , this.Network_DnsMode},
                {ValueDefinition.network_ntpMode , this.Network_NtpMode},
                {ValueDefinition.network_ipv4Ntp1 , this.Network_IPv4Ntp1},
                {ValueDefinition.network_ipv4Ntp2 , this.Network_IPv4Ntp2},
                {ValueDefinition.network_ipv6Address0 , this.Network_IPv6Address0},
                {ValueDefinition.network_ipv6Address1 , this.Network_IPv6Address1},
                {ValueDefinition.network_ipv6Address2 , this.Network_IPv6Address2},
                {ValueDefinition.network_ipv6Address3 , this.Network_IPv6Address3},
                {ValueDefinition.network_ipv6Dns10 , this.Network_IPv6Dns10},
                {ValueDefinition.network_ipv6Dns11 , this.Network_IPv6Dns11},
                {ValueDefinition.network_ipv6Dns12 , this.Network_IPv6Dns12},
                {ValueDefinition.network_ipv6Dns13 , this.Network_IPv6Dns13},
                {ValueDefinition.network_ipv6Dns20 , this.Network_IPv6Dns20},
                {ValueDefinition.network_ipv6Dns21 , this.Network_IPv6Dns21},
                {ValueDefinition.network_ipv6Dns22 , this.Network_IPv6Dns22},
                {ValueDefinition.network_ipv6Dns23 , this.Network_IPv6Dns23},
                {ValueDefinition.network_ipv6Ntp10 , this.Network_IPv6Ntp10},
                {ValueDefinition.network_ipv6Ntp11 , this.Network_IPv6Ntp11},
                {ValueDefinition.network_ipv6Ntp12 , this.Network_IPv6Ntp12},
                {ValueDefinition.network_ipv6Ntp13 , this.Network_IPv6Ntp13},
                {ValueDefinition.network_ipv6Ntp20 , this.Network_IPv6Ntp20},
                {ValueDefinition.network_ipv6Ntp21 , this.Network_IPv6Ntp21},
                {ValueDefinition.network_ipv6Ntp22 , this.Network_IPv6Ntp22},
                {ValueDefinition.network_ipv6Ntp23 , this.Network_IPv6Ntp23},
                {ValueDefinition.network_DHCP_Status , this.Network_DHCP_Status},
                {ValueDefinition.network_current_ipv4Address , this.Network_Current_IPv4Address},
                {ValueDefinition.network_current_ipv4Netmask , this.Network_Current_IPv4Netmask},
                {ValueDefinition.network_current_ipv4Gateway , this.Network_Current_IPv4Gateway},
                {ValueDefinition.network_current_ipv4Dns1 , this.Network_Current_IPv4Dns1},
                {ValueDefinition.network_current_ipv4Dns2 , this.Network_Current_IPv4Dns2},
                {ValueDefinition.network_current_ipv4Ntp1 , this.Network_Current_IPv4Ntp1},
                {ValueDefinition.network_current_ipv4Ntp2 , this.Network_Current_IPv4Ntp2},
                {ValueDefinition.network_current_ipv6Address0 , this.Network_Current_IPv6Address0},
                {ValueDefinition.network_current_ipv6Address1 , this.Network_Current_IPv6Address1},
                {ValueDefinition.network_current_ipv6Address2 , this.Network_Current_IPv6Address2},
                {ValueDefinition.network_current_ipv6Address3 , this.Network_Current_IPv6Address3},
                {ValueDefinition.network_current_ipv6Dns10 , this.Network_Current_IPv6Dns10},
                {ValueDefinition.network_current_ipv6Dns11 , this.Network_Current_IPv6Dns11},
                {ValueDefinition.network_current_ipv6Dns12 , this.Network_Current_IPv6Dns12},
                {ValueDefinition.network_current_ipv6Dns13 , this.Network_Current_IPv6Dns13},
                {ValueDefinition.network_current_ipv6Dns20 , this.Network_Current_IPv6Dns20},
                {ValueDefinition.network_current_ipv6Dns21 , this.Network_Current_IPv6Dns21},
                {ValueDefinition.network_current_ipv6Dns22 , this.Network_Current_IPv6Dns22},
                {ValueDefinition.network_current_ipv6Dns23 , this.Network_Current_IPv6Dns23},
                {ValueDefinition.network_current_ipv6Ntp10 , this.Network_Current_IPv6Ntp10},
                {ValueDefinition.network_current_ipv6Ntp11 , this.Network_Current_IPv6Ntp11},
                {ValueDefinition.network_current_ipv6Ntp12 , this.Network_Current_IPv6Ntp12},
                {ValueDefinition.network_current_ipv6Ntp13 , this.Network_Current_IPv6Ntp13},
                {ValueDefinition.network_current_ipv6Ntp20 , this.Network_Current_IPv6Ntp20},
                {ValueDefinition.network_current_ipv6Ntp21 , this.Network_Current_IPv6Ntp21},
                {ValueDefinition.network_current_ipv6Ntp22 , this.Network_Current_IPv6Ntp22},
                {ValueDefinition.network_current_ipv6Ntp23 , this.Network_Current_IPv6Ntp23},
            };
        }
    }
}
