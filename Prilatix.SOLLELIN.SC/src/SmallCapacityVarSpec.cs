/*
 * Maps each SmallCapacityVariablesAll key to a register description (address, MopDataType,
 * MopRegisterType and, for some entries, a fourth length-like argument) and turns those
 * descriptions into RdVariableSC objects. There are two lookup tables. SmallCapacityData holds
 * fixed entries and is read by CreateVariable. BlueECDataIndex holds base entries for array-like
 * blocks and is read by CreateIndexVariable, which adds an element offset to the base address.
 * Both tables are public static dictionaries built once by the static initializer. Later calls see
 * any entries added or replaced at run time. No call order is required between the two factories.
 */
using System;
using System.Collections.Generic;
using Prilatix.Cooling.CommisioningProtocol;

namespace Prilatix.SOLLELIN.SC
{
  /// <summary>
  /// Stateless apart from its two static tables. Each factory call builds a new RdVariableSC from
  /// the current table contents. A key that is missing from the consulted table makes the
  /// Dictionary indexer throw KeyNotFoundException rather than return a default. Because the fields
  /// are not readonly, any caller can modify the tables, and later factory calls will reflect those
  /// changes.
  /// </summary>
  public static class SmallCapacityVarSpec
  {
    /// <summary>
    /// Builds a variable for a fixed entry. It looks up the key only in SmallCapacityData, so
    /// array-base keys that exist only in BlueECDataIndex (for example Read_Eventlog_Timestamp1 or
    /// Read_History_Data1) throw KeyNotFoundException here. Use CreateIndexVariable for those keys.
    /// </summary>
    public static RdVariableSC CreateVariable(SmallCapacityVariablesAll varname)
    {
      // The stored RdCommunicationDataSC, including any length argument such as 20 for deviceName,
      // is passed unchanged to RdVariableSC. For Controller_update_data0, Display_update_data0 and
      // Certificate_update_data0, this yields the same address, type and register type as
      // CreateIndexVariable with index 0. Those three keys appear in both tables with identical
      // values, so any change to one of them must be made in both tables.
      return new RdVariableSC(SmallCapacityData[varname]);
    }

    /// <summary>
    /// Computes the address of element index within a block whose base is stored in
    /// BlueECDataIndex. The result is base + index for 16-bit and 8-bit types, and base + 2 * index
    /// for float32, uint32 and int32. Only the 3-argument RdCommunicationDataSC constructor is
    /// used, so no length argument is passed on. Example: Read_Eventlog_Timestamp1 (473, uint32)
    /// with index 2 gives 473 + 4 = 477. Read_History_Data1 (604, uint16_t) with index 2 gives 606.
    /// </summary>
    public static RdVariableSC CreateIndexVariable(SmallCapacityVariablesAll varname, int index)
    {
      // Item2 of the tuple is the data type. It is read first because it decides the address step
      // size. A key absent from BlueECDataIndex throws KeyNotFoundException on this lookup, before
      // any further work is done.
      var type = BlueECDataIndex[varname].Item2; //DataType

      // The doubling matches the spacing used in the tables, where consecutive 32-bit entries sit
      // two addresses apart (5001 then 5003, 4041 then 4043). Only the three listed types are
      // doubled. Every other type, including uint16, uint16_t, uint8 and chararray, steps one
      // address per index. Example: Controller_update_data0 at 5307 with index 63 gives 5307 + 126
      // = 5433. That is the last pair before Controller_update_data_length at 5435. Index 64 would
      // land on 5435, and the method does not compare index against any such limit.
      if (type == MopDataType.float32 || type == MopDataType.uint32 || type == MopDataType.int32) //Wir erhöhen um die Anzahl Bytes des Datatypes
        index *= 2;

      // Item1 is a ushort base. Adding the int index produces an int, and the cast keeps only the
      // low 16 bits. In the default unchecked context, a sum of 65536 or more wraps around rather
      // than throwing. A negative index yields an address below the base, for example 473 + (-1) =
      // 472. Example with a 16-bit type: Prilatix_prilatixVariablesUI_systemMessageId at 4093 with
      // index 39 gives 4132. That is the last address before Seconds_since_epoch at 4133, and it
      // matches the 40 given for SystemMessage_Page at the same base.
      var id = (ushort)(BlueECDataIndex[varname].Item1 + index);
      // Item3 is the register type. It is passed through unchanged, so every element of a block
      // shares its base's register type, whatever address the offset reaches. Example:
      // Read_Eventlog_Code1 is an input register at 489. Index 1 gives input address 490, even
      // though SmallCapacityData lists 490 as the holding register Read_Index_Eventlog_Section;
      // the same number names different entries depending on register type.
      var registerType = BlueECDataIndex[varname].Item3;
      // A new RdCommunicationDataSC is created for every call, so the offset address never alters
      // the stored table entry. Callers that need several elements call this method once per
      // index.
      return new RdVariableSC(new RdCommunicationDataSC(id, type, registerType));
    }

    /// <summary>
    /// Fixed register map read by CreateVariable. Each key may appear only once: the collection
    /// initializer calls Add, so a duplicate key throws ArgumentException during type
    /// initialization, and the first use of the class then fails with TypeInitializationException.
    /// Addresses do not have to be unique. Eventlog_IR_Page shares 470 with
    /// Status_Read_Eventlog_Section, and History_IR_Page shares 601 with
    /// Status_Read_History_Section. In this table, 4xxx addresses are input registers and 5xxx and
    /// 6xxx addresses are holding registers. The fourth argument does not by itself fix the gap to
    /// the next entry. deviceName (20) is followed at 5031 + 20 = 5051, while MQTT_hostname (64) is
    /// followed at 5805 + 32 = 5837. When changing an entry, check the address of the entry that
    /// follows it.
    /// </summary>
    public static Dictionary<SmallCapacityVariablesAll, RdCommunicationDataSC> SmallCapacityData = new Dictionary<SmallCapacityVariablesAll, RdCommunicationDataSC>
    {
      { SmallCapacityVariablesAll.Prilatix_dut_write_pinCode,                                                            new RdCommunicationDataSC(5001, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_saveParameters,                                                     new RdCommunicationDataSC(5003, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_reboot,                                                             new RdCommunicationDataSC(5004, MopDataType.uint8_bool,      MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_Family,                                                new RdCommunicationDataSC(5005, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_Variant,                                               new RdCommunicationDataSC(5006, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_Revision,                                              new RdCommunicationDataSC(5007, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_DatasetVersion,                                        new RdCommunicationDataSC(5009, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_CustomerOptionCode,                                    new RdCommunicationDataSC(5010, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_ProductionPlant,                                       new RdCommunicationDataSC(5011, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_ProductionYear,                                        new RdCommunicationDataSC(5012, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_ProductionMonth,                                       new RdCommunicationDataSC(5013, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_ProductionDay,                                         new RdCommunicationDataSC(5014, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_SerialNumber,                                          new RdCommunicationDataSC(5015, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_OrderNumber,                                           new RdCommunicationDataSC(5017, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_WaNumber,                                              new RdCommunicationDataSC(5019, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleaseMajor,                                       new RdCommunicationDataSC(4001, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleaseMinor,                                       new RdCommunicationDataSC(4002, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleasePatch,                                       new RdCommunicationDataSC(4003, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_applicationReleaseMajor,                                    new RdCommunicationDataSC(4004, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_applicationReleaseMinor,                                    new RdCommunicationDataSC(4005, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_applicationReleasePatch,                                    new RdCommunicationDataSC(4006, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleaseMajor,                                       new RdCommunicationDataSC(4007, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleaseMinor,                                       new RdCommunicationDataSC(4008, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleasePatch,                                       new RdCommunicationDataSC(4009, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareDisplayReleaseMajor,                                new RdCommunicationDataSC(4140, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareDisplayReleaseMinor,                                new RdCommunicationDataSC(4141, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareDisplayReleasePatch,                                new RdCommunicationDataSC(4142, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_softwareDisplayReleaseMajor,                                new RdCommunicationDataSC(4137, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_softwareDisplayReleaseMinor,                                new RdCommunicationDataSC(4138, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_softwareDisplayReleasePatch,                                new RdCommunicationDataSC(4139, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareDisplayReleaseMajor,                                new RdCommunicationDataSC(4143, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareDisplayReleaseMinor,                                new RdCommunicationDataSC(4144, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareDisplayReleasePatch,                                new RdCommunicationDataSC(4145, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_serialNumber,                                               new RdCommunicationDataSC(4010, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_serialNumberPrefix,                                         new RdCommunicationDataSC(4012, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionYear,                                             new RdCommunicationDataSC(4014, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionMonth,                                            new RdCommunicationDataSC(4015, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionDay,                                              new RdCommunicationDataSC(4016, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionPlantChar1,                                       new RdCommunicationDataSC(4017, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionPlantChar2,                                       new RdCommunicationDataSC(4018, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_ControleModuleSerialNumber,                                 new RdCommunicationDataSC(4019, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_articleNumber,                                              new RdCommunicationDataSC(4021, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_dataValid,                                                  new RdCommunicationDataSC(4023, MopDataType.uint8_bool,      MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_deviceName,                                             new RdCommunicationDataSC(5031, MopDataType.chararray,       MopRegisterType.HoldingRegister, 20) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_pinUser,                                                new RdCommunicationDataSC(5051, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateDay,                                          new RdCommunicationDataSC(5052, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateMonth,                                        new RdCommunicationDataSC(5053, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateYear,                                         new RdCommunicationDataSC(5054, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceDay,                                     new RdCommunicationDataSC(5055, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceMonth,                                   new RdCommunicationDataSC(5056, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceYear,                                    new RdCommunicationDataSC(5057, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_counterUpdateLoading,                                   new RdCommunicationDataSC(5058, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_dataInitialized,                                        new RdCommunicationDataSC(5060, MopDataType.uint8_bool,      MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_operatingTime_total_total,                                                    new RdCommunicationDataSC(4024, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_timestamp,                                                                    new RdCommunicationDataSC(4026, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureInside,                                          new RdCommunicationDataSC(4029, MopDataType.int16,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureAmbient,                                         new RdCommunicationDataSC(4030, MopDataType.int16,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureEvaporation,                                     new RdCommunicationDataSC(4031, MopDataType.int16,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureCondensation,                                    new RdCommunicationDataSC(4032, MopDataType.int16,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureSuction,                                         new RdCommunicationDataSC(4033, MopDataType.int16,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureRefrigerant,                                     new RdCommunicationDataSC(4146, MopDataType.int16,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureExternal,                                        new RdCommunicationDataSC(4034, MopDataType.int16,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_speedCompressor,                                            new RdCommunicationDataSC(4035, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_speedFanEvaporation,                                        new RdCommunicationDataSC(4036, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_speedFanCondensation,                                       new RdCommunicationDataSC(4037, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_positionValve,                                              new RdCommunicationDataSC(4038, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_statePressureSwitch,                                        new RdCommunicationDataSC(4039, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_deviceUtilization,                                          new RdCommunicationDataSC(4040, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_0,                                             new RdCommunicationDataSC(4041, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_1,                                             new RdCommunicationDataSC(4043, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_2,                                             new RdCommunicationDataSC(4045, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_3,                                             new RdCommunicationDataSC(4047, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureSensorExternalStatus,                            new RdCommunicationDataSC(4049, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_regulationReferenceValueOption,                         new RdCommunicationDataSC(5063, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_temperatureUnit,                                        new RdCommunicationDataSC(5064, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_displayLanguageId,                                      new RdCommunicationDataSC(5065, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_nfcConfiguration,                                       new RdCommunicationDataSC(5066, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_displayDesignFlags,                                     new RdCommunicationDataSC(5067, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_temperatureSetpoint,                                    new RdCommunicationDataSC(5068, MopDataType.int16,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_temperatureOutletSetpoint,                              new RdCommunicationDataSC(5069, MopDataType.int16,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_temperatureInsideSetpointMaxRel,                        new RdCommunicationDataSC(5070, MopDataType.int16,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_triggerNewFiltermat,                                    new RdCommunicationDataSC(5071, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_filtermatAlarmLevel,                                    new RdCommunicationDataSC(5072, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_0,                                       new RdCommunicationDataSC(5073, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_1,                                       new RdCommunicationDataSC(5075, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_2,                                       new RdCommunicationDataSC(5077, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_3,                                       new RdCommunicationDataSC(5079, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_0,                                       new RdCommunicationDataSC(5081, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_1,                                       new RdCommunicationDataSC(5083, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_2,                                       new RdCommunicationDataSC(5085, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_3,                                       new RdCommunicationDataSC(5087, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelayLogic,                                     new RdCommunicationDataSC(5089, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageConfigRelay1_0,                            new RdCommunicationDataSC(5117, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageConfigRelay1_1,                            new RdCommunicationDataSC(5119, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageConfigRelay2_0,                            new RdCommunicationDataSC(5121, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageConfigRelay2_1,                            new RdCommunicationDataSC(5123, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_setFactoryDefaults,                                     new RdCommunicationDataSC(5090, MopDataType.uint8_bool,      MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_reboot,                                                 new RdCommunicationDataSC(5091, MopDataType.uint8_bool,      MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_enableSelftest,                                         new RdCommunicationDataSC(5092, MopDataType.uint8_bool,      MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_selftestActive,                                         new RdCommunicationDataSC(4050, MopDataType.uint8_bool,      MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_selftestPercentDone,                                    new RdCommunicationDataSC(4051, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_selftestFinished,                                       new RdCommunicationDataSC(5093, MopDataType.uint8_bool,      MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureWaterIn,                                         new RdCommunicationDataSC(4082, MopDataType.int16,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_superheat,                                                  new RdCommunicationDataSC(4083, MopDataType.int16,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_compressorRpm,                                              new RdCommunicationDataSC(4084, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_CurrentCoolingPower,                                        new RdCommunicationDataSC(4085, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_inputpower,                                                 new RdCommunicationDataSC(4086, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_totalCoolingCapacity,                                       new RdCommunicationDataSC(4087, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_compressorPower,                                            new RdCommunicationDataSC(4088, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_fanCondensationRpm,                                         new RdCommunicationDataSC(4089, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_inputVoltage,                                               new RdCommunicationDataSC(4090, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_temperatureExternal2,                                       new RdCommunicationDataSC(4091, MopDataType.int16,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_minichillerUI_conf_remoteControlMode,                                         new RdCommunicationDataSC(5105, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_protocol_identifier,                                               new RdCommunicationDataSC(5301, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_required_partition,                                                new RdCommunicationDataSC(5302, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_state,                                                             new RdCommunicationDataSC(5303, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_processed_cmd,                                                     new RdCommunicationDataSC(5304, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_feedback_bits,                                                     new RdCommunicationDataSC(5305, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_processed_counter,                                                 new RdCommunicationDataSC(5306, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_data0,                                                             new RdCommunicationDataSC(5307, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_data_length,                                                       new RdCommunicationDataSC(5435, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_data_chunk_offset,                                                 new RdCommunicationDataSC(5436, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_command,                                                           new RdCommunicationDataSC(5437, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_processed_counter_forced_cmd,                                     new RdCommunicationDataSC(5438, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_update_processed_counter_forced_val,                                     new RdCommunicationDataSC(5439, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_protocol_identifier,                                                  new RdCommunicationDataSC(5501, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_required_partition,                                                   new RdCommunicationDataSC(5502, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_state,                                                                new RdCommunicationDataSC(5503, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_processed_cmd,                                                        new RdCommunicationDataSC(5504, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_feedback_bits,                                                        new RdCommunicationDataSC(5505, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_processed_counter,                                                    new RdCommunicationDataSC(5506, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_data0,                                                                new RdCommunicationDataSC(5507, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_data_length,                                                          new RdCommunicationDataSC(5635, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_data_chunk_offset,                                                    new RdCommunicationDataSC(5636, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_command,                                                              new RdCommunicationDataSC(5637, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_processed_counter_forced_cmd,                                        new RdCommunicationDataSC(5638, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_processed_counter_forced_val,                                        new RdCommunicationDataSC(5639, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_protocol_identifier,                                              new RdCommunicationDataSC(6201, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_required_partition,                                               new RdCommunicationDataSC(6202, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_state,                                                            new RdCommunicationDataSC(6203, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_processed_cmd,                                                    new RdCommunicationDataSC(6204, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_feedback_bits,                                                    new RdCommunicationDataSC(6205, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_processed_counter,                                                new RdCommunicationDataSC(6206, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_data0,                                                            new RdCommunicationDataSC(6207, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_data_length,                                                      new RdCommunicationDataSC(6335, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_data_chunk_offset,                                                new RdCommunicationDataSC(6336, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_command,                                                          new RdCommunicationDataSC(6337, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_processed_counter_forced_cmd,                                    new RdCommunicationDataSC(6338, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_processed_counter_forced_val,                                    new RdCommunicationDataSC(6339, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_feedback_cert_crc32,                                              new RdCommunicationDataSC(6340, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_Clear,                                                                   new RdCommunicationDataSC(6402, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Overwrite_seconds_since_epoch,                                                       new RdCommunicationDataSC(6400, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.isRealtime,                                                                          new RdCommunicationDataSC(4147, MopDataType.uint16,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_State_1,                                                                     new RdCommunicationDataSC(4160, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_State_2,                                                                     new RdCommunicationDataSC(4162, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_State_3,                                                                     new RdCommunicationDataSC(4164, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_State_4,                                                                     new RdCommunicationDataSC(4166, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.MQTT_save_command,                                                                   new RdCommunicationDataSC(5800, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_enable,                                                                         new RdCommunicationDataSC(5801, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_status,                                                                         new RdCommunicationDataSC(5802, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_port,                                                                           new RdCommunicationDataSC(5803, MopDataType.uint16_t,        MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_protocol,                                                                       new RdCommunicationDataSC(5804, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_hostname,                                                                       new RdCommunicationDataSC(5805, MopDataType.chararray,       MopRegisterType.HoldingRegister, 64) },
      { SmallCapacityVariablesAll.MQTT_IPv4_address,                                                                   new RdCommunicationDataSC(5837, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_use_ip_or_hostname,                                                             new RdCommunicationDataSC(5839, MopDataType.uint8_bool,      MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_teneantID,                                                                      new RdCommunicationDataSC(5840, MopDataType.chararray,       MopRegisterType.HoldingRegister, 40) },
      { SmallCapacityVariablesAll.MQTT_UUID,                                                                           new RdCommunicationDataSC(5860, MopDataType.chararray,       MopRegisterType.HoldingRegister, 40) },
      { SmallCapacityVariablesAll.MQTT_username,                                                                       new RdCommunicationDataSC(5880, MopDataType.chararray,       MopRegisterType.HoldingRegister, 20) },
      { SmallCapacityVariablesAll.MQTT_password,                                                                       new RdCommunicationDataSC(5890, MopDataType.chararray,       MopRegisterType.HoldingRegister, 20) },
      { SmallCapacityVariablesAll.MQTT_send_value_interval_fast,                                                       new RdCommunicationDataSC(5900, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_send_value_interval_slow,                                                       new RdCommunicationDataSC(5901, MopDataType.uint16_t,        MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_transfer_mode,                                                                  new RdCommunicationDataSC(5902, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_software_update_mode,                                                           new RdCommunicationDataSC(5903, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_last_will_timeout,                                                              new RdCommunicationDataSC(5904, MopDataType.uint16_t,        MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_security_flags,                                                                 new RdCommunicationDataSC(5905, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_IPv6Addr1,                                                                      new RdCommunicationDataSC(5907, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_IPv6Addr2,                                                                      new RdCommunicationDataSC(5909, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_IPv6Addr3,                                                                      new RdCommunicationDataSC(5911, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_IPv6Addr4,                                                                      new RdCommunicationDataSC(5913, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.MQTT_send_value_interval_all,                                                        new RdCommunicationDataSC(5915, MopDataType.uint16_t,        MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Controller_Type_ID,                                                                  new RdCommunicationDataSC(4135, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Seconds_since_epoch,                                                                 new RdCommunicationDataSC(4133, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Status_Read_Eventlog_Section,                                                        new RdCommunicationDataSC(470, MopDataType.uint16_t,        MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Ret_Command_Eventlog_Section,                                                        new RdCommunicationDataSC(471, MopDataType.uint16_t,        MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Ret_Index_Eventlog_Section,                                                          new RdCommunicationDataSC(472, MopDataType.uint16_t,        MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Read_Index_Eventlog_Section,                                                         new RdCommunicationDataSC(490, MopDataType.uint16_t,        MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Command_Read_Eventlog_Section,                                                       new RdCommunicationDataSC(491, MopDataType.uint16_t,        MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Eventlog_Reset_Update_Cnt_Cmd,                                                       new RdCommunicationDataSC(492, MopDataType.uint16_t,        MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Read_Eventlog_Update_Cnt,                                                            new RdCommunicationDataSC(497, MopDataType.uint16_t,        MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Eventlog_IR_Page,                                                                    new RdCommunicationDataSC(470, MopDataType.uint16_t,         MopRegisterType.InputRegister, 28) },
      { SmallCapacityVariablesAll.Status_Read_History_Section,                                                         new RdCommunicationDataSC(601, MopDataType.uint16_t,        MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Command_Read_History_Section,                                                        new RdCommunicationDataSC(495, MopDataType.uint16_t,        MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Read_Index_History_Section,                                                         new RdCommunicationDataSC(494, MopDataType.uint16_t,        MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Ret_Index_History_Section,                                                           new RdCommunicationDataSC(603, MopDataType.uint16_t,        MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Ret_Command_History_Section,                                                         new RdCommunicationDataSC(602, MopDataType.uint16_t,        MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.History_Reset_Update_Cnt_Cmd,                                                        new RdCommunicationDataSC(496, MopDataType.uint16_t,        MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Read_History_Update_Cnt,                                                             new RdCommunicationDataSC(632, MopDataType.uint16_t,        MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.History_IR_Page,                                                                     new RdCommunicationDataSC(601, MopDataType.uint16_t,         MopRegisterType.InputRegister, 32) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageDisplayConfigLO,                           new RdCommunicationDataSC(5061, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageDisplayConfigHI,                           new RdCommunicationDataSC(5115, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_systemMessageNumber,                                        new RdCommunicationDataSC(4028, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.SystemMessage_Page,                                                                  new RdCommunicationDataSC(4093, MopDataType.uint16_t,         MopRegisterType.InputRegister, 40) },
      { SmallCapacityVariablesAll.network_save,                                                                        new RdCommunicationDataSC(6000, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv4DHCP_En,                                                                 new RdCommunicationDataSC(6001, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv4Address,                                                                 new RdCommunicationDataSC(6002, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv4Netmask,                                                                 new RdCommunicationDataSC(6004, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv4Gateway,                                                                 new RdCommunicationDataSC(6006, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv4Dns1,                                                                    new RdCommunicationDataSC(6008, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv4Dns2,                                                                    new RdCommunicationDataSC(6010, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_hostname,                                                                    new RdCommunicationDataSC(6012, MopDataType.chararray,       MopRegisterType.HoldingRegister, 32) },
      { SmallCapacityVariablesAll.network_enable,                                                                      new RdCommunicationDataSC(6044, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Mode,                                                                    new RdCommunicationDataSC(6045, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_dnsMode,                                                                     new RdCommunicationDataSC(6046, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ntpMode,                                                                     new RdCommunicationDataSC(6047, MopDataType.uint8,           MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv4Ntp1,                                                                    new RdCommunicationDataSC(6048, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv4Ntp2,                                                                    new RdCommunicationDataSC(6050, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Address0,                                                                new RdCommunicationDataSC(6052, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Address1,                                                                new RdCommunicationDataSC(6054, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Address2,                                                                new RdCommunicationDataSC(6056, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Address3,                                                                new RdCommunicationDataSC(6058, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Dns10,                                                                   new RdCommunicationDataSC(6060, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Dns11,                                                                   new RdCommunicationDataSC(6062, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Dns12,                                                                   new RdCommunicationDataSC(6064, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Dns13,                                                                   new RdCommunicationDataSC(6066, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Dns20,                                                                   new RdCommunicationDataSC(6068, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Dns21,                                                                   new RdCommunicationDataSC(6070, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Dns22,                                                                   new RdCommunicationDataSC(6072, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Dns23,                                                                   new RdCommunicationDataSC(6074, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Ntp10,                                                                   new RdCommunicationDataSC(6076, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Ntp11,                                                                   new RdCommunicationDataSC(6078, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Ntp12,                                                                   new RdCommunicationDataSC(6080, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Ntp13,                                                                   new RdCommunicationDataSC(6082, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Ntp20,                                                                   new RdCommunicationDataSC(6084, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Ntp21,                                                                   new RdCommunicationDataSC(6086, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Ntp22,                                                                   new RdCommunicationDataSC(6088, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_ipv6Ntp23,                                                                   new RdCommunicationDataSC(6090, MopDataType.uint32,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.network_DHCP_Status,                                                                 new RdCommunicationDataSC(4200, MopDataType.uint8,           MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv4Address,                                                         new RdCommunicationDataSC(4201, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv4Netmask,                                                         new RdCommunicationDataSC(4203, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv4Gateway,                                                         new RdCommunicationDataSC(4205, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv4Dns1,                                                            new RdCommunicationDataSC(4207, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv4Dns2,                                                            new RdCommunicationDataSC(4209, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv4Ntp1,                                                            new RdCommunicationDataSC(4211, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv4Ntp2,                                                            new RdCommunicationDataSC(4213, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Address0,                                                        new RdCommunicationDataSC(4215, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Address1,                                                        new RdCommunicationDataSC(4217, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Address2,                                                        new RdCommunicationDataSC(4219, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Address3,                                                        new RdCommunicationDataSC(4221, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Dns10,                                                           new RdCommunicationDataSC(4223, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Dns11,                                                           new RdCommunicationDataSC(4225, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Dns12,                                                           new RdCommunicationDataSC(4227, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Dns13,                                                           new RdCommunicationDataSC(4229, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Dns20,                                                           new RdCommunicationDataSC(4231, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Dns21,                                                           new RdCommunicationDataSC(4233, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Dns22,                                                           new RdCommunicationDataSC(4235, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Dns23,                                                           new RdCommunicationDataSC(4237, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Ntp10,                                                           new RdCommunicationDataSC(4239, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Ntp11,                                                           new RdCommunicationDataSC(4241, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Ntp12,                                                           new RdCommunicationDataSC(4243, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Ntp13,                                                           new RdCommunicationDataSC(4245, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Ntp20,                                                           new RdCommunicationDataSC(4247, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Ntp21,                                                           new RdCommunicationDataSC(4249, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Ntp22,                                                           new RdCommunicationDataSC(4251, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.network_current_ipv6Ntp23,                                                           new RdCommunicationDataSC(4253, MopDataType.uint32,          MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.lightBar_colorCode,                                                                  new RdCommunicationDataSC(5125, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.lightBar_forceStatus_Test,                                                           new RdCommunicationDataSC(61337, MopDataType.uint16,          MopRegisterType.HoldingRegister) },
    };

    /// <summary>
    /// Base entries for indexed blocks, read only by CreateIndexVariable. Each tuple holds the base
    /// address, element type and register type in that order. The usable index range follows from
    /// the next address in use, not from anything stored here. Read_Eventlog_Timestamp1 at 473
    /// (uint32) reaches Read_Eventlog_Code1 at 489 after 8 elements. Read_History_Data1 at 604
    /// reaches Read_History_Update_Cnt at 632 after 28 elements. Each update data0 block spans 128
    /// addresses, which is 64 uint32 elements, before its data_length entry. As in
    /// SmallCapacityData, a duplicate key throws while the class is initialized.
    /// </summary>
    public static Dictionary<SmallCapacityVariablesAll, Tuple<ushort, MopDataType, MopRegisterType>> BlueECDataIndex = new Dictionary<SmallCapacityVariablesAll, Tuple<ushort, MopDataType, MopRegisterType>>
    {
      { SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_systemMessageId,                                               new Tuple<ushort, MopDataType, MopRegisterType>(4093, MopDataType.uint16, MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageResetCmd,                                     new Tuple<ushort, MopDataType, MopRegisterType>(5126, MopDataType.uint16, MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Read_Eventlog_Timestamp1,                                                               new Tuple<ushort, MopDataType, MopRegisterType>(473, MopDataType.uint32, MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Read_Eventlog_Code1,                                                                    new Tuple<ushort, MopDataType, MopRegisterType>(489, MopDataType.uint16_t, MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Read_History_Data1,                                                                     new Tuple<ushort, MopDataType, MopRegisterType>(604, MopDataType.uint16_t, MopRegisterType.InputRegister) },
      { SmallCapacityVariablesAll.Controller_update_data0,                                                                new Tuple<ushort, MopDataType, MopRegisterType>(5307, MopDataType.uint32, MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Display_update_data0,                                                                   new Tuple<ushort, MopDataType, MopRegisterType>(5507, MopDataType.uint32, MopRegisterType.HoldingRegister) },
      { SmallCapacityVariablesAll.Certificate_update_data0,                                                               new Tuple<ushort, MopDataType, MopRegisterType>(6207, MopDataType.uint32, MopRegisterType.HoldingRegister) },

    };
  }
}
