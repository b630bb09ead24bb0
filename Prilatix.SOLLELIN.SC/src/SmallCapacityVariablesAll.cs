/*
 * Gives each of a fixed set of variable names a stable integer identity through one enum. No
 * member sets an explicit value, so the 274 members take int values 0 through 273 in the order
 * written, and a member's number is its position in the list. Members sharing a name prefix sit in
 * blocks, and several blocks repeat the same suffix sequence, which gives fixed distances between
 * matching members. Inserting, removing or reordering any member renumbers everything after it,
 * while appending at the end leaves existing values unchanged.
 */
namespace Prilatix.SOLLELIN.SC
{
    /// <summary>
    /// The underlying type is int by default, and ToString on a defined value returns the member
    /// name exactly as spelled here, so renaming a member also changes any text produced from it.
    /// </summary>
    public enum SmallCapacityVariablesAll
    {
        /// <summary>
        /// First member, so its value is 0; the next two are 1 and 2, counting up by one per
        /// member.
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
        /// <summary>
        /// The hardware, application, firmware and display release members come in Major, Minor,
        /// Patch triples, so within a triple Minor is Major + 1 and Patch is Major + 2; here
        /// hardwareReleaseMajor is 15 and hardwareReleasePatch is 17.
        /// </summary>
        Prilatix_prilatixVariablesUI_hardwareReleaseMajor,
        Prilatix_prilatixVariablesUI_hardwareReleaseMinor,
        Prilatix_prilatixVariablesUI_hardwareReleasePatch,
        Prilatix_prilatixVariablesUI_applicationReleaseMajor,
        Prilatix_prilatixVariablesUI_applicationReleaseMinor,
        Prilatix_prilatixVariablesUI_applicationReleasePatch,
        Prilatix_prilatixVariablesUI_firmwareReleaseMajor,
        Prilatix_prilatixVariablesUI_firmwareReleaseMinor,
        Prilatix_prilatixVariablesUI_firmwareReleasePatch,
        Prilatix_prilatixVariablesUI_hardwareDisplayReleaseMajor,
        Prilatix_prilatixVariablesUI_hardwareDisplayReleaseMinor,
        Prilatix_prilatixVariablesUI_hardwareDisplayReleasePatch,
        Prilatix_prilatixVariablesUI_softwareDisplayReleaseMajor,
        Prilatix_prilatixVariablesUI_softwareDisplayReleaseMinor,
        Prilatix_prilatixVariablesUI_softwareDisplayReleasePatch,
        Prilatix_prilatixVariablesUI_firmwareDisplayReleaseMajor,
        Prilatix_prilatixVariablesUI_firmwareDisplayReleaseMinor,
        Prilatix_prilatixVariablesUI_firmwareDisplayReleasePatch,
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
        /// <summary>
        /// Prilatix_prilatixConfigurationUI_ members do not form one contiguous range: this block
        /// starts at 43, and the prefix appears again from 74 and later between members of other
        /// prefixes, so selecting them by numeric range needs several ranges.
        /// </summary>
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
        Prilatix_operatingTime_total_total,
        Prilatix_timestamp,
        Prilatix_uptime_startup_secondsTotal,
        Prilatix_uptime_current_secondsTotal,
        /// <summary>
        /// Prilatix_prilatixVariablesUI_ resumes here at 57 after the configuration and uptime
        /// members, and it returns again at 84, 104 and 199, each time after members of other
        /// prefixes.
        /// </summary>
        Prilatix_prilatixVariablesUI_temperatureInside,
        Prilatix_prilatixVariablesUI_temperatureAmbient,
        Prilatix_prilatixVariablesUI_temperatureEvaporation,
        Prilatix_prilatixVariablesUI_temperatureCondensation,
        Prilatix_prilatixVariablesUI_temperatureSuction,
        Prilatix_prilatixVariablesUI_temperatureRefrigerant,
        Prilatix_prilatixVariablesUI_speedCompressor,
        Prilatix_prilatixVariablesUI_speedFanEvaporation,
        Prilatix_prilatixVariablesUI_speedFanCondensation,
        Prilatix_prilatixVariablesUI_temperatureExternal,
        Prilatix_prilatixVariablesUI_positionValve,
        Prilatix_prilatixVariablesUI_statePressureSwitch,
        Prilatix_prilatixVariablesUI_deviceUtilization,
        /// <summary>
        /// The four activeEvents members take consecutive values 70 to 73, so suffix n maps to 70 +
        /// n only while nothing is inserted before them.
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
        /// Relay 1 and relay 2 each get four alarmOutRelay members, 85 to 88 and 89 to 92, so a
        /// relay 2 member is its relay 1 counterpart plus 4. The systemMessageConfigRelay pairs
        /// that follow use the same pattern with a step of 2: 93 and 94, then 95 and 96.
        /// </summary>
        Prilatix_prilatixConfigurationUI_alarmOutRelay1_0,
        Prilatix_prilatixConfigurationUI_alarmOutRelay1_1,
        Prilatix_prilatixConfigurationUI_alarmOutRelay1_2,
        Prilatix_prilatixConfigurationUI_alarmOutRelay1_3,
        Prilatix_prilatixConfigurationUI_alarmOutRelay2_0,
        Prilatix_prilatixConfigurationUI_alarmOutRelay2_1,
        Prilatix_prilatixConfigurationUI_alarmOutRelay2_2,
        Prilatix_prilatixConfigurationUI_alarmOutRelay2_3,
        Prilatix_prilatixConfigurationUI_systemMessageConfigRelay1_0,
        Prilatix_prilatixConfigurationUI_systemMessageConfigRelay1_1,
        Prilatix_prilatixConfigurationUI_systemMessageConfigRelay2_0,
        Prilatix_prilatixConfigurationUI_systemMessageConfigRelay2_1,
        Prilatix_prilatixConfigurationUI_alarmOutRelayLogic,
        Prilatix_prilatixConfigurationUI_setFactoryDefaults,
        Prilatix_prilatixConfigurationUI_reboot,
        Prilatix_prilatixConfigurationUI_enableSelftest,
        Prilatix_prilatixConfigurationUI_selftestActive,
        Prilatix_prilatixConfigurationUI_selftestPercentDone,
        Prilatix_prilatixConfigurationUI_selftestFinished,
        Prilatix_prilatixVariablesUI_temperatureWaterIn,
        Prilatix_prilatixVariablesUI_superheat,
        Prilatix_prilatixVariablesUI_compressorRpm,
        Prilatix_prilatixVariablesUI_CurrentCoolingPower,
        Prilatix_prilatixVariablesUI_inputpower,
        Prilatix_minichillerUI_conf_remoteControlMode,
        Prilatix_prilatixVariablesUI_compressorPower,
        Prilatix_prilatixVariablesUI_fanCondensationRpm,
        Prilatix_prilatixVariablesUI_inputVoltage,
        Prilatix_prilatixVariablesUI_temperatureExternal2,
        Prilatix_prilatixVariablesUI_totalCoolingCapacity,
        /// <summary>
        /// The Controller, Display and Certificate update blocks list the same twelve suffixes in
        /// the same order, starting at 115, 127 and 139. A matching member in the next block is
        /// therefore 12 higher; for example, Controller_update_command is 124,
        /// Display_update_command is 136 and Certificate_update_command is 148.
        /// </summary>
        Controller_update_protocol_identifier,
        Controller_update_required_partition,
        Controller_update_state,
        Controller_update_processed_cmd,
        Controller_update_feedback_bits,
        Controller_update_processed_counter,
        Controller_update_data0,
        Controller_update_data_length,
        Controller_update_data_chunk_offset,
        Controller_update_command,
        Controller_update_processed_counter_forced_cmd,
        Controller_update_processed_counter_forced_val,
        Display_update_protocol_identifier,
        Display_update_required_partition,
        Display_update_state,
        Display_update_processed_cmd,
        Display_update_feedback_bits,
        Display_update_processed_counter,
        Display_update_data0,
        Display_update_data_length,
        Display_update_data_chunk_offset,
        Display_update_command,
        Display_update_processed_counter_forced_cmd,
        Display_update_processed_counter_forced_val,
        Certificate_update_protocol_identifier,
        Certificate_update_required_partition,
        Certificate_update_state,
        Certificate_update_processed_cmd,
        Certificate_update_feedback_bits,
        Certificate_update_processed_counter,
        Certificate_update_data0,
        Certificate_update_data_length,
        Certificate_update_data_chunk_offset,
        Certificate_update_command,
        Certificate_update_processed_counter_forced_cmd,
        Certificate_update_processed_counter_forced_val,
        /// <summary>
        /// Only the Certificate block has this thirteenth update member, at 151. Certificate_Clear
        /// at 152 does not start with Certificate_update_, so a match on that prefix leaves it out.
        /// </summary>
        Certificate_update_feedback_cert_crc32,
        Certificate_Clear,
        /// <summary>
        /// Overwrite_seconds_since_epoch (153) and Seconds_since_epoch (178) are separate members
        /// with separate values despite sharing a name stem.
        /// </summary>
        Overwrite_seconds_since_epoch,
        /// <summary>
        /// MQTT_ members run contiguously from 154 to 176, with the IPv6 entries split across four
        /// consecutive members from 172 to 175.
        /// </summary>
        MQTT_save_command,
        MQTT_enable,
        MQTT_status,
        MQTT_port,
        MQTT_protocol,
        MQTT_hostname,
        MQTT_IPv4_address,
        MQTT_use_ip_or_hostname,
        MQTT_teneantID,
        MQTT_UUID,
        MQTT_username,
        MQTT_password,
        MQTT_send_value_interval_fast,
        MQTT_send_value_interval_slow,
        MQTT_transfer_mode,
        MQTT_software_update_mode,
        MQTT_last_will_timeout,
        MQTT_security_flags,
        MQTT_IPv6Addr1,
        MQTT_IPv6Addr2,
        MQTT_IPv6Addr3,
        MQTT_IPv6Addr4,
        MQTT_send_value_interval_all,
        Controller_Type_ID,
        Seconds_since_epoch,
        /// <summary>
        /// The Eventlog and History blocks begin with the same six suffixes in the same order, at
        /// 179 and 189, so each of those six History members is its Eventlog counterpart plus 10.
        /// After them the blocks differ: Eventlog has Timestamp1 and Code1 where History has only
        /// Data1.
        /// </summary>
        Status_Read_Eventlog_Section,
        Command_Read_Eventlog_Section,
        Read_Index_Eventlog_Section,
        Ret_Index_Eventlog_Section,
        Ret_Command_Eventlog_Section,
        Eventlog_Reset_Update_Cnt_Cmd,
        Read_Eventlog_Timestamp1,
        Read_Eventlog_Code1,
        Read_Eventlog_Update_Cnt,
        Eventlog_IR_Page,
        Status_Read_History_Section,
        Command_Read_History_Section,
        Read_Index_History_Section,
        Ret_Index_History_Section,
        Ret_Command_History_Section,
        History_Reset_Update_Cnt_Cmd,
        Read_History_Data1,
        Read_History_Update_Cnt,
        History_IR_Page,
        SystemMessage_Page,
        Prilatix_prilatixVariablesUI_systemMessageNumber,
        Prilatix_prilatixVariablesUI_systemMessageId,
        Prilatix_prilatixVariablesUI_systemMessageManualReset,
        Prilatix_prilatixConfigurationUI_systemMessageResetCmd,
        Prilatix_prilatixConfigurationUI_systemMessageDisplayConfigLO,
        Prilatix_prilatixConfigurationUI_systemMessageDisplayConfigHI,
        /// <summary>
        /// Configured network members run from network_save at 205 to network_ipv6Ntp23 at 238, and
        /// each IPv6 address, DNS and NTP entry is split over four members suffixed 0 to 3.
        /// </summary>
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
        /// The network_current_ block mirrors the configured address entries but has no hostname,
        /// enable or mode members, and it places ipv4Ntp1 and ipv4Ntp2 right after Dns2. As a
        /// result, the offset to a configured counterpart is 33 for the IPv4 address, netmask,
        /// gateway and DNS entries (207 to 240 for ipv4Address). It is 28 for the IPv4 NTP entries
        /// and every IPv6 entry (219 to 247 for Address0).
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
        /// <summary>
        /// lightBar_colorCode is 267 and isRealtime is 269.
        /// </summary>
        lightBar_colorCode,
        lightBar_forceStatus_Test,
        isRealtime,
        /// <summary>
        /// network_State_1 to network_State_4 take 270 to 273 and are separated from the other
        /// network_ members by the lightBar and isRealtime entries, so the network_ names do not
        /// form one range. A member appended after network_State_4 would get 274.
        /// </summary>
        network_State_1,
        network_State_2,
        network_State_3,
        network_State_4,
    }
}
