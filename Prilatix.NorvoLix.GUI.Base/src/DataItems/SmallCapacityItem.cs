/*
 * Adapts a SmallCapacity cooling device for display. It maps the device's flag arrays onto fixed
 * per-alarm message and relay tables, turns logged and live datapoints into chart series, formats
 * current readings with alarm flags, and derives grouped alarm indicators from the device's active
 * events. The device arrives through the Device setter, which stores it and forwards its
 * ValueChanged events as property change notifications; nearly every other member reads that
 * device afresh on each access rather than caching results. The two configuration tables are
 * instance arrays whose entries are overwritten on each read of MessageConfig or RelayConfig, and
 * Alarms reads the relay table to tag every alarm with the event numbers behind it. Chart members
 * resolve device value keys through translation tables, and the two live chart properties also
 * reset LiveMeasurementItems and re-subscribe their series each time they are read.
 */
using Prilatix.NorvoLix.GUI.Base.DataItems.Charts;
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Model.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.Language;



namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    /// <summary>
    /// Wraps the DeviceData for GUI purpose
    /// </summary>
    public class SmallCapacityItem : CoolingDeviceItem
    {
        #region MsgConfig

        /// <summary>
        /// Holds one entry for each AlarmCode from _02_CheckPower to _34_LoadFault, 33 in all, in
        /// code order. MessageConfig copies device flag i into entry i, so the device's message
        /// flags must arrive in this same order; inserting or reordering an entry here shifts every
        /// later flag onto the wrong alarm. The array and its entries belong to this instance and
        /// are handed out by reference, so IsActive values written by one read are visible to every
        /// caller holding the array.
        /// </summary>
        private MsgConfig[] _msgConfiguration = new MsgConfig[]
        {
            new MsgConfig (AlarmCode._02_CheckPower, true, true, true), 
            new MsgConfig (AlarmCode._03_Safety , true, true, true),
            new MsgConfig (AlarmCode._04_TempInsideLow , true), 
            new MsgConfig (AlarmCode._05_TempInsideHigh , true), 
            new MsgConfig (AlarmCode._06_TempAmbientLow , true), 
            new MsgConfig (AlarmCode._07_TempAmbientHigh , true, false, true), 
            new MsgConfig (AlarmCode._08_TempEvaporationHigh , true), 
            new MsgConfig (AlarmCode._09_TempCondensationHigh , true),
            new MsgConfig (AlarmCode._10_DefectiveEvaporatorFan , true),
            new MsgConfig (AlarmCode._11_DefectiveCondenserFan , true),
            new MsgConfig (AlarmCode._12_DefectiveCompressor , true), 
            new MsgConfig (AlarmCode._13_DefectiveExpansionValve , true),
            new MsgConfig (AlarmCode._14_DefectivePressureGauge , true),
            new MsgConfig (AlarmCode._15_LeakageAir , true), 
            new MsgConfig (AlarmCode._16_LeakageCoolingCircuit , true),
            new MsgConfig (AlarmCode._17_ElectronicsFault , true),
            new MsgConfig (AlarmCode._18_TempSensorFault , true), 
            new MsgConfig (AlarmCode._19_PressureSensorFault , true), 
            new MsgConfig (AlarmCode._20_FaultyCommunication , true),
            new MsgConfig (AlarmCode._21_TempEvaporationLow , true), 
            new MsgConfig (AlarmCode._22_TempCondensationLow , true), 
            new MsgConfig (AlarmCode._23_Backup , true), 
            new MsgConfig (AlarmCode._24_InesEntityCommunications , true), 
            new MsgConfig (AlarmCode._25_RiASInternalCommunications , true), 
            new MsgConfig (AlarmCode._26_InvalidLicenseKey , true), 
            new MsgConfig (AlarmCode._27_FaultyPhaseAlternation , true), 
            new MsgConfig (AlarmCode._28_Illumination , true), 
            new MsgConfig (AlarmCode._29_DefectiveCondensatePump , true),
            new MsgConfig (AlarmCode._30_TempControllerFault , true), 
            new MsgConfig (AlarmCode._31_TempSupplyFault , true), 
            new MsgConfig (AlarmCode._32_OverloadCompressorCurrent , true),
            new MsgConfig (AlarmCode._33_OverloadPowerConverter , true),
            new MsgConfig (AlarmCode._34_LoadFault , true)
        };

        /// <summary>
        /// Refreshes IsActive on the shared entries from the device's MessageConfig flags and
        /// returns the same array object on each successful read; no copy is made.
        /// </summary>
        public override MsgConfig[] MessageConfig
        {
            get
            {
                // A null or too-short device array yields an empty array rather than the table, so
                // callers get no entries instead of entries whose IsActive was left from an
                // earlier read or never set.
                if (this._device.MessageConfig == null || this._device.MessageConfig.Length < MaxDeviceMessageConfigLength)
                {
                    return new MsgConfig[0];
                }
                else
                {
                    // The loop bound is the same length the guard above demands of the device
                    // array, so each device index read here exists; table entries past that bound,
                    // if any, keep their previous IsActive.
                    for (int i = 0; i < MaxDeviceMessageConfigLength; i++)
                    {
                        this._msgConfiguration[i].IsActive = this._device.MessageConfig[i];
                    }
                    return this._msgConfiguration;
                }
            }
        }
        #endregion

        #region RelaisConfig

        /// <summary>
        /// Holds one relay entry for each AlarmCode from _02 to _34, 33 in all; the second
        /// constructor argument counts 0 to 32 and matches the entry's position in the array.
        /// RelayConfig copies relay flags by position, so removing or reordering entries breaks
        /// that copy. Alarms finds an entry by its Code and reads its MsgNoDevice, so a code absent
        /// here makes Alarms throw for that alarm.
        /// </summary>
        private AlarmRelayConfig[] _relaisConfiguration = new AlarmRelayConfig[]
        {
            new AlarmRelayConfig(AlarmCode._02_CheckPower, 0, 1), 
            new AlarmRelayConfig(AlarmCode._03_Safety , 1, 2),
            new AlarmRelayConfig(AlarmCode._04_TempInsideLow , 2, 3), 
            new AlarmRelayConfig(AlarmCode._05_TempInsideHigh , 3, 74), 
            new AlarmRelayConfig(AlarmCode._06_TempAmbientLow , 4, 6, 37), 
            new AlarmRelayConfig(AlarmCode._07_TempAmbientHigh , 5, 5), 
            new AlarmRelayConfig(AlarmCode._08_TempEvaporationHigh , 6, 45), 
            new AlarmRelayConfig(AlarmCode._09_TempCondensationHigh , 7, 4), 
            new AlarmRelayConfig(AlarmCode._10_DefectiveEvaporatorFan , 8, 7), 
            new AlarmRelayConfig(AlarmCode._11_DefectiveCondenserFan , 9),
            new AlarmRelayConfig(AlarmCode._12_DefectiveCompressor , 10, 40),
            new AlarmRelayConfig(AlarmCode._13_DefectiveExpansionValve , 11, 10, 42), 
            new AlarmRelayConfig(AlarmCode._14_DefectivePressureGauge , 12, 39), 
            new AlarmRelayConfig(AlarmCode._15_LeakageAir , 13, 9, 41), 
            new AlarmRelayConfig(AlarmCode._16_LeakageCoolingCircuit , 14, 68), 
            new AlarmRelayConfig(AlarmCode._17_ElectronicsFault , 15, 48, 49, 62, 63, 64, 67), 
            new AlarmRelayConfig(AlarmCode._18_TempSensorFault , 16, 16), 
            new AlarmRelayConfig(AlarmCode._19_PressureSensorFault , 17, 14), 
            new AlarmRelayConfig(AlarmCode._20_FaultyCommunication , 18, 12), 
            new AlarmRelayConfig(AlarmCode._21_TempEvaporationLow , 19, 13), 
            new AlarmRelayConfig(AlarmCode._22_TempCondensationLow , 20, 30), 
            new AlarmRelayConfig(AlarmCode._23_Backup , 21, 31), 
            new AlarmRelayConfig(AlarmCode._24_InesEntityCommunications , 22, 17, 60), 
            new AlarmRelayConfig(AlarmCode._25_RiASInternalCommunications , 23, 32, 33, 54, 66, 73), 
            new AlarmRelayConfig(AlarmCode._26_InvalidLicenseKey , 24, 18), 
            new AlarmRelayConfig(AlarmCode._27_FaultyPhaseAlternation , 25, 58), 
            new AlarmRelayConfig(AlarmCode._28_Illumination , 26), 
            new AlarmRelayConfig(AlarmCode._29_DefectiveCondensatePump , 27, 47), 
            new AlarmRelayConfig(AlarmCode._30_TempControllerFault , 28, 11, 51, 61), 
            new AlarmRelayConfig(AlarmCode._31_TempSupplyFault , 29, 69), 
            new AlarmRelayConfig(AlarmCode._32_OverloadCompressorCurrent , 30, 19), 
            new AlarmRelayConfig(AlarmCode._33_OverloadPowerConverter , 31, 98),
            new AlarmRelayConfig(AlarmCode._34_LoadFault , 32, 34)
        };

        /// <summary>
        /// Returns the shared relay table with EnableRelay1 and EnableRelay2 refreshed from the
        /// device, or an empty array when the device's relay-1 flags are missing or shorter than
        /// the table.
        /// </summary>
        public override AlarmRelayConfig[] RelayConfig
        {
            get
            {
                // The literal 33 is the entry count of _relaisConfiguration. Only
                // AlarmRelay1Config is checked, so AlarmRelay2Config must also hold at least 33
                // flags whenever relay 1 does.
                if (this._device.AlarmRelay1Config == null || this._device.AlarmRelay1Config.Length < 33)
                {
                    return new AlarmRelayConfig[0];
                }
                else
                {
                    for (int i = 0; i < 33; i++)
                    {
                        // Both relay flags for alarm i come from index i of their device arrays;
                        // for example index 3 sets the relays of _05_TempInsideHigh, the fourth
                        // entry.
                        this._relaisConfiguration[i].EnableRelay1 = this._device.AlarmRelay1Config[i];
                        this._relaisConfiguration[i].EnableRelay2 = this._device.AlarmRelay2Config[i];
                    }
                    // The same array object is returned on each read and is also read by Alarms,
                    // which uses only Code and MsgNoDevice, so the relay flags written here do not
                    // change alarm sources.
                    return this._relaisConfiguration;
                }
            }
        }
        #endregion

        #region Chart Translation Items

        /// <summary>
        /// Maps each logged value key found in the device's Values to its chart settings. Every
        /// measured quantity has six keys: average, minimum and maximum over last24h with a daily
        /// sample rate, and the same three over currentHour with an hourly rate. Each entry names
        /// exactly one default assignment, which groups series onto one chart in Charts.
        /// Temperature entries carry CommonConstants.CurrentSelectedTempUnit as their unit, which
        /// Charts swaps for the Celsius or Fahrenheit label of the device. Keys absent here produce
        /// no series.
        /// </summary>
        private static readonly Dictionary<string, ChartTranslationItem> ChartItemTranslation = new Dictionary<string, ChartTranslationItem>()
        {
            {"Prilatix.logs.temperatureInside.last24h.avg", new ChartTranslationItem() {ChartType = ChartType.TemperatureInsideAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit = CommonConstants.CurrentSelectedTempUnit } },
            {"Prilatix.logs.temperatureInside.last24h.min_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureInsideMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureInside.last24h.max_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureInsideMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureAmbient.last24h.avg", new ChartTranslationItem() {ChartType = ChartType.TemperatureAmbientAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit = CommonConstants.CurrentSelectedTempUnit } },
            {"Prilatix.logs.temperatureAmbient.last24h.min_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureAmbientMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureAmbient.last24h.max_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureAmbientMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureEvaporation.last24h.avg", new ChartTranslationItem() {ChartType = ChartType.TemperatureEvaporationAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureEvaporation.last24h.min_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureEvaporationMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureEvaporation.last24h.max_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureEvaporationMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureCondensation.last24h.avg", new ChartTranslationItem() {ChartType = ChartType.TemperatureCondensationAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureCondensation.last24h.min_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureCondensationMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureCondensation.last24h.max_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureCondensationMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.superheat.last24h.avg", new ChartTranslationItem() {ChartType = ChartType.SuperheatAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Superheat}, IsSelected=true, ValueUnit="K"} },
            {"Prilatix.logs.superheat.last24h.min_val", new ChartTranslationItem() {ChartType = ChartType.SuperheatMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Superheat}, IsSelected=true, ValueUnit="K"} },
            {"Prilatix.logs.superheat.last24h.max_val", new ChartTranslationItem() {ChartType = ChartType.SuperheatMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Superheat}, IsSelected=true, ValueUnit="K"} },
            {"Prilatix.logs.inputVoltage.last24h.avg", new ChartTranslationItem() {ChartType = ChartType.InputVoltageAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.InputVoltage}, IsSelected=true, ValueUnit="V"} },
            {"Prilatix.logs.inputVoltage.last24h.min_val", new ChartTranslationItem() {ChartType = ChartType.InputVoltageMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.InputVoltage}, IsSelected=true, ValueUnit="V"} },
            {"Prilatix.logs.inputVoltage.last24h.max_val", new ChartTranslationItem() {ChartType = ChartType.InputVoltageMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.InputVoltage}, IsSelected=true, ValueUnit="V"} },
            {"Prilatix.logs.motorCurrent.last24h.avg", new ChartTranslationItem() {ChartType = ChartType.MotorCurrentAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.MotorCurrent}, IsSelected=true, ValueUnit="A"} },
            {"Prilatix.logs.motorCurrent.last24h.min_val", new ChartTranslationItem() {ChartType = ChartType.MotorCurrentMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.MotorCurrent}, IsSelected=true, ValueUnit="A"} },
            {"Prilatix.logs.motorCurrent.last24h.max_val", new ChartTranslationItem() {ChartType = ChartType.MotorCurrentMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.MotorCurrent}, IsSelected=true, ValueUnit="A"} },
            {"Prilatix.logs.utilization.last24h.avg", new ChartTranslationItem() {ChartType = ChartType.UtilizationAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Utilization}, IsSelected=true, ValueUnit="%"} },
            {"Prilatix.logs.utilization.last24h.min_val", new ChartTranslationItem() {ChartType = ChartType.UtilizationMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Utilization}, IsSelected=true, ValueUnit="%"} },
            {"Prilatix.logs.utilization.last24h.max_val", new ChartTranslationItem() {ChartType = ChartType.UtilizationMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Utilization}, IsSelected=true, ValueUnit="%"} },
            {"Prilatix.logs.efficiency.last24h.avg", new ChartTranslationItem() {ChartType = ChartType.EfficiencyAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Efficiency}, IsSelected=true, ValueUnit=string.Empty} },
            {"Prilatix.logs.efficiency.last24h.min_val", new ChartTranslationItem() {ChartType = ChartType.EfficiencyMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Efficiency}, IsSelected=true, ValueUnit=string.Empty} },
            {"Prilatix.logs.efficiency.last24h.max_val", new ChartTranslationItem() {ChartType = ChartType.EfficiencyMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment = new[] {DefaultChartAssignment.Efficiency}, IsSelected=true, ValueUnit=string.Empty} },

            {"Prilatix.logs.temperatureInside.currentHour.avg", new ChartTranslationItem() {ChartType = ChartType.TemperatureInsideAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureInside.currentHour.min_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureInsideMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureInside.currentHour.max_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureInsideMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureAmbient.currentHour.avg", new ChartTranslationItem() {ChartType = ChartType.TemperatureAmbientAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureAmbient.currentHour.min_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureAmbientMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureAmbient.currentHour.max_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureAmbientMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureEvaporation.currentHour.avg", new ChartTranslationItem() {ChartType = ChartType.TemperatureEvaporationAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureEvaporation.currentHour.min_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureEvaporationMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureEvaporation.currentHour.max_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureEvaporationMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureCondensation.currentHour.avg", new ChartTranslationItem() {ChartType = ChartType.TemperatureCondensationAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureCondensation.currentHour.min_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureCondensationMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.temperatureCondensation.currentHour.max_val", new ChartTranslationItem() {ChartType = ChartType.TemperatureCondensationMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Temperature}, IsSelected=true, ValueUnit=CommonConstants.CurrentSelectedTempUnit} },
            {"Prilatix.logs.superheat.currentHour.avg", new ChartTranslationItem() {ChartType = ChartType.SuperheatAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Superheat}, IsSelected=true, ValueUnit="K"} },
            {"Prilatix.logs.superheat.currentHour.min_val", new ChartTranslationItem() {ChartType = ChartType.SuperheatMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Superheat}, IsSelected=true, ValueUnit="K"} },
            {"Prilatix.logs.superheat.currentHour.max_val", new ChartTranslationItem() {ChartType = ChartType.SuperheatMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Superheat}, IsSelected=true, ValueUnit="K"} },
            {"Prilatix.logs.inputVoltage.currentHour.avg", new ChartTranslationItem() {ChartType = ChartType.InputVoltageAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.InputVoltage}, IsSelected=true, ValueUnit="V"} },
            {"Prilatix.logs.inputVoltage.currentHour.min_val", new ChartTranslationItem() {ChartType = ChartType.InputVoltageMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.InputVoltage}, IsSelected=true, ValueUnit="V"} },
            {"Prilatix.logs.inputVoltage.currentHour.max_val", new ChartTranslationItem() {ChartType = ChartType.InputVoltageMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.InputVoltage}, IsSelected=true, ValueUnit="V"} },
            {"Prilatix.logs.motorCurrent.currentHour.avg", new ChartTranslationItem() {ChartType = ChartType.MotorCurrentAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.MotorCurrent}, IsSelected=true, ValueUnit="A"} },
            {"Prilatix.logs.motorCurrent.currentHour.min_val", new ChartTranslationItem() {ChartType = ChartType.MotorCurrentMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.MotorCurrent}, IsSelected=true, ValueUnit="A"} },
            {"Prilatix.logs.motorCurrent.currentHour.max_val", new ChartTranslationItem() {ChartType = ChartType.MotorCurrentMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.MotorCurrent}, IsSelected=true, ValueUnit="A"} },
            {"Prilatix.logs.utilization.currentHour.avg", new ChartTranslationItem() {ChartType = ChartType.UtilizationAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Utilization}, IsSelected=true, ValueUnit="%"} },
            {"Prilatix.logs.utilization.currentHour.min_val", new ChartTranslationItem() {ChartType = ChartType.UtilizationMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Utilization}, IsSelected=true, ValueUnit="%"} },
            {"Prilatix.logs.utilization.currentHour.max_val", new ChartTranslationItem() {ChartType = ChartType.UtilizationMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Utilization}, IsSelected=true, ValueUnit="%"} },
            {"Prilatix.logs.efficiency.currentHour.avg", new ChartTranslationItem() {ChartType = ChartType.EfficiencyAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Efficiency}, IsSelected=true, ValueUnit=string.Empty} },
            {"Prilatix.logs.efficiency.currentHour.min_val", new ChartTranslationItem() {ChartType = ChartType.EfficiencyMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Efficiency}, IsSelected=true, ValueUnit=string.Empty} },
            {"Prilatix.logs.efficiency.currentHour.max_val", new ChartTranslationItem() {ChartType = ChartType.EfficiencyMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment = new[] {DefaultChartAssignment.Efficiency}, IsSelected=true, ValueUnit=string.Empty} },
        };

        /// <summary>
        /// Live series used only by LiveMeasurementChartsService, for condensator and evaporator
        /// temperatures. They are created with IsSelected false, unlike the customer entries. Keys
        /// are ValueDefinition names made by ToString, so the Enum.Parse in the chart properties
        /// turns each back into the same value.
        /// </summary>
        private static readonly Dictionary<string, ChartTranslationItem> LiveChartItemTranslationService = new Dictionary<string, ChartTranslationItem>()
        {
            {ValueDefinition.CondensatorTemp.ToString(), new ChartTranslationItem() {ChartType = ChartType.CondensatorTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment = new[] {DefaultChartAssignment.Live}, IsSelected=false, ValueUnit = CommonConstants.CurrentSelectedTempUnit } },
            {ValueDefinition.EvaporatorTemp.ToString(), new ChartTranslationItem() {ChartType = ChartType.EvaporatorTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment = new[] {DefaultChartAssignment.Live}, IsSelected=false, ValueUnit = CommonConstants.CurrentSelectedTempUnit } },
        };
        /// <summary>
        /// Live series shown by both live chart properties: four temperatures plus the alarm track,
        /// all created with IsSelected true.
        /// </summary>
        private Dictionary<string, ChartTranslationItem> LiveChartItemTranslationCustomer
        {
            get
            {
                // A new dictionary with new ChartTranslationItem objects is built on every read,
                // so callers never share these items, unlike the entries of the static tables.
                var translation = new Dictionary<string, ChartTranslationItem>
                {

                    {ValueDefinition.AmbientTemp.ToString(), new ChartTranslationItem() {ChartType = ChartType.AmbientTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment = new[] {DefaultChartAssignment.Live}, IsSelected=true, ValueUnit = CommonConstants.CurrentSelectedTempUnit } },
                    {ValueDefinition.InnerTemp.ToString(), new ChartTranslationItem() {ChartType = ChartType.InnerTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment = new[] {DefaultChartAssignment.Live}, IsSelected=true, ValueUnit = CommonConstants.CurrentSelectedTempUnit } },
                    {ValueDefinition.ExternalTemp.ToString(), new ChartTranslationItem() {ChartType = ChartType.ExternalTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment = new[] {DefaultChartAssignment.Live}, IsSelected=true, ValueUnit = CommonConstants.CurrentSelectedTempUnit } },
                    {ValueDefinition.ExpulsionTemp.ToString(), new ChartTranslationItem() {ChartType = ChartType.ExpulsionTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment = new[] {DefaultChartAssignment.Live}, IsSelected=true, ValueUnit = CommonConstants.CurrentSelectedTempUnit } },
                    {ValueDefinition.Alarms.ToString(), new ChartTranslationItem() {ChartType = ChartType.DisplayAlarmsLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment = new[] {DefaultChartAssignment.Live}, IsSelected=true, ValueUnit = "" } }
                };

                return translation;
            }
        }
        #endregion

        #region Device

        public override CoolingDevice Device
        {
            get
            {
                return this._device;
            }
            set
            {
                this._device = value;
                // Each assignment adds another handler to the new device's ValueChanged, and every
                // value change on that device then raises OnPropertyChanged for this item. value
                // is dereferenced at once, so assigning null throws NullReferenceException.
                this._device.ValueChanged += v => OnPropertyChanged();
                OnPropertyChanged();
            }
        }
        #endregion

        #region TypeSpecific Values

        /// <summary>
        /// Convenience Cast
        /// </summary>
        public SmallCapacity SmallCapacity
        {
            // The as cast yields null when the device is another CoolingDevice type; the members
            // that then call HasAlarm or read values through SmallCapacity throw
            // NullReferenceException, so this item needs a SmallCapacity device.
            get
            {
                return this._device as SmallCapacity;
            }
        }

        #endregion

        #region Logogs

        public bool ElectronicChartAlarmB1
        {
            // Each ElectronicChartAlarm flag queries SmallCapacity.HasAlarm on every read, with
            // nothing cached; this one reports a single event code.
            get { return SmallCapacity.HasAlarm(EventCode._16_LeakageCoolingCircuit); }
        }

        public bool ElectronicChartAlarmB2
        {
            get { return SmallCapacity.HasAlarm(EventCode._14_DefectivePressureGauge); }
        }

        public bool ElectronicChartAlarmB3
        {
            get { return SmallCapacity.HasAlarm(EventCode._12_DefectiveCompressor); }
        }

        public bool ElectronicChartAlarmB4
        {
            get { return SmallCapacity.HasAlarm(EventCode._13_DefectiveExpansionValve); }
        }

        public bool ElectronicChartAlarmB5
        {
            get { return SmallCapacity.HasAlarm(EventCode._30_TempCompressorGasHigh); }
        }

        public bool ElectronicChartAlarmB6
        {
            get { return SmallCapacity.HasAlarm(EventCode._31_TempSupplyFault); }
        }

        public bool ElectronicChartAlarmB7
        {
            get { return true; }
        }

        public bool ElectronicChartAlarmG1
        {
            get { return SmallCapacity.HasAlarm(EventCode._17_ElectronicsFault); }
        }

        public bool ElectronicChartAlarmM1
        {
            get
            {
                // True when any of the seven listed event codes is active; the || chain stops at
                // the first hit, so later HasAlarm calls are skipped once one returns true.
                return SmallCapacity.HasAlarm(EventCode._47_OverloadCompressor)
                     || SmallCapacity.HasAlarm(EventCode._48_EvaporatorFanError)
                     || SmallCapacity.HasAlarm(EventCode._49_CondenserFanError)
                     || SmallCapacity.HasAlarm(EventCode._62_EvaporatorCurrentSensorError)
                     || SmallCapacity.HasAlarm(EventCode._63_CondenserCurrentSensorError)
                     || SmallCapacity.HasAlarm(EventCode._64_CompressorCurrentSensorError)
                     || SmallCapacity.HasAlarm(EventCode._67_FaultyMotorCommunication);
            }
        }

        public bool ElectronicChartAlarmM2
        {
            get
            {
                // Checks the same three event codes as the alarm flag of CondensatorFanSpeed, so
                // the chart marker and the fan speed reading report the same condition.
                return SmallCapacity.HasAlarm(EventCode.condenser_fan_error)
                    || SmallCapacity.HasAlarm(EventCode._39_DefectiveCondenserFanSpeed)
                    || SmallCapacity.HasAlarm(EventCode._41_TempCondenserError);
            }
        }

        public bool ElectronicChartAlarmM4
        {
            get
            {
                // Checks the same three event codes as the alarm flag of EvaporatorFanSpeed.
                return SmallCapacity.HasAlarm(EventCode.evaporation_fan_error) || 
                    SmallCapacity.HasAlarm(EventCode._40_DefectiveEvaporatorFanSpeed) || 
                    SmallCapacity.HasAlarm(EventCode._42_TempEvaporatorError);
            }
        }

        public bool ElectronicChartAlarmS1
        {
            get { return SmallCapacity.HasAlarm(EventCode._01_ComPowerSupply); }
        }

        public bool ElectronicChartAlarmF2
        {
            get
            {
                // Combines _06_TempAmbientLow with _37_LowTempCabinet; Alarm12 below reports only
                // the first of the two.
                return SmallCapacity.HasAlarm(EventCode._06_TempAmbientLow) ||
                    SmallCapacity.HasAlarm(EventCode._37_LowTempCabinet);
            }
        }

        public bool ElectronicChartAlarmY1
        {
            get { return SmallCapacity.HasAlarm(EventCode.expansion_valve_error); }
        }

        public bool ElectronicChartAlarmInverter
        {
            get
            {
                // ElectronicChartAlarmIOBoardDisplay checks the same codes except _58_FaultyPhase,
                // so a phase fault alone sets this flag but not that one.
                return SmallCapacity.HasAlarm(EventCode._58_FaultyPhase) ||
                    SmallCapacity.HasAlarm(EventCode._32_OverloadCompressorCurrent) ||
                    SmallCapacity.HasAlarm(EventCode._33_OverloadPowerConverter) ||
                    SmallCapacity.HasAlarm(EventCode._54_TemperatureSensorError) ||
                    SmallCapacity.HasAlarm(EventCode._66_UnderloadCompressor);
            }
        }

        public bool ElectronicChartAlarmIOBoardDisplay
        {
            get
            {
                return SmallCapacity.HasAlarm(EventCode._32_OverloadCompressorCurrent) ||
                    SmallCapacity.HasAlarm(EventCode._33_OverloadPowerConverter) ||
                    SmallCapacity.HasAlarm(EventCode._54_TemperatureSensorError) ||
                    SmallCapacity.HasAlarm(EventCode._66_UnderloadCompressor);
            }
        }
        #endregion

        #region Live Measurements

        /// <summary>
        /// Replaced by a fresh list on each read of LiveMeasurementChartsCustomer or
        /// LiveMeasurementChartsService and filled with the ValueDefinition of every series built,
        /// in series order; it reflects whichever of the two was read last.
        /// </summary>
        public override List<ValueDefinition> LiveMeasurementItems { get; set; }
        /// <summary>
        /// Each read rebuilds LiveMeasurementItems and all series, and subscribes every new series
        /// to the device's ValueChanged after releasing the series of the previous read.
        /// </summary>
        public override IDictionary<ChartSelectionItem, GraphSeries> LiveMeasurementChartsCustomer
        {
            get
            {
                // All live series share one chart key with an absolute time reference and go into
                // the single GraphSeries created below.
                var chartItem = new ChartSelectionItem { ChartAssignment = DefaultChartAssignment.Live, ChartSampleRate = ChartSampleRate.Live, ChartTimeReference = ChartTimeReference.Absolute };
                LiveMeasurementItems = new List<ValueDefinition>();
                ReleaseLiveSeries();
                var chartSeries = new Dictionary<ChartSelectionItem, GraphSeries> { { chartItem, new GraphSeries(isLive: true) } };
                // Series indexes start at 1 and rise by one per entry, so the five customer
                // entries get 1 to 5 in enumeration order.
                int index = 1;
                foreach (var e in this.LiveChartItemTranslationCustomer)
                {
                    // The key is parsed back to ValueDefinition; Enum.Parse throws
                    // ArgumentException for a key that is not one of its names.
                    var val = (ValueDefinition)Enum.Parse(typeof(ValueDefinition), e.Key);
                    LiveMeasurementItems.Add(val);

                    // The alarm track takes an AlarmDataSeries without history; passing Alarms to
                    // GetDatapoint would reach its NotImplementedException.
                    if (val.Equals(ValueDefinition.Alarms))
                    {
                        var datapointSeries = new AlarmDataSeries(e.Value.ChartType, e.Value.ValueUnit, e.Value.IsSelected, index++);
                        SubscribeLiveSeries(datapointSeries.ValueChangedHandler);
                        chartSeries[chartItem].Add(datapointSeries);
                    }
                    else
                    {
                        // Numeric series start from the datapoint's HistoricalValues; AmbientTemp,
                        // InnerTemp, ExternalTemp and ExpulsionTemp are all among the six cases
                        // GetDatapoint handles.
                        var datapointSeries = new NumericDataSeries(e.Value.ChartType, GetDatapoint(val).HistoricalValues, e.Value.ValueUnit, e.Value.IsSelected, index++);
                        SubscribeLiveSeries(datapointSeries.ValueChangedHandler);
                        chartSeries[chartItem].Add(datapointSeries);
                    }
                }
                return chartSeries;
            }
        }

        public override IDictionary<ChartSelectionItem, GraphSeries> LiveMeasurementChartsService
        {
            get
            {
                var chartItem = new ChartSelectionItem { ChartAssignment = DefaultChartAssignment.Live, ChartSampleRate = ChartSampleRate.Live, ChartTimeReference = ChartTimeReference.Absolute };
                LiveMeasurementItems = new List<ValueDefinition>();
                ReleaseLiveSeries();
                var chartSeries = new Dictionary<ChartSelectionItem, GraphSeries> { { chartItem, new GraphSeries(isLive: true) } };
                // Union yields the five customer entries first and then the two service entries,
                // giving seven series indexed 1 to 7; the keys all differ, so no pair is dropped
                // as a duplicate.
                IEnumerable<KeyValuePair<string, ChartTranslationItem>> union = LiveChartItemTranslationCustomer.Union(LiveChartItemTranslationService);
                int index = 1;
                foreach (var e in union)
                {
                    var val = (ValueDefinition)Enum.Parse(typeof(ValueDefinition), e.Key);
                    LiveMeasurementItems.Add(val);

                    if (val.Equals(ValueDefinition.Alarms))
                    {
                        var datapointSeries = new AlarmDataSeries(e.Value.ChartType, e.Value.ValueUnit, e.Value.IsSelected, index++);
                        SubscribeLiveSeries(datapointSeries.ValueChangedHandler);
                        chartSeries[chartItem].Add(datapointSeries);
                    }
                    else
                    {
                        // CondensatorTemp and EvaporatorTemp from the service table are also
                        // handled by GetDatapoint, so every non-alarm key in the union resolves to
                        // a datapoint.
                        var datapointSeries = new NumericDataSeries(e.Value.ChartType, GetDatapoint(val).HistoricalValues, e.Value.ValueUnit, e.Value.IsSelected, index++);
                        SubscribeLiveSeries(datapointSeries.ValueChangedHandler);
                        chartSeries[chartItem].Add(datapointSeries);
                    }
                }
                return chartSeries;
            }
        }
        public ValueItem InnerTemp
        {
            get
            {
                // The current inner temperature is shown unchanged when the device unit is Celsius
                // and otherwise passed through TemperatureTranslator with the device's unit.
                var result = SmallCapacity.InnerTemp.Value;
                // The number is formatted with CurrentUICulture, so 21.5 reads 21,5 under a German
                // UI culture; Alarm is set by _02_CheckPower or _70_OverheatedCabinet.
                return new ValueItem()
                {
                    Value = (this.Device.TempUnit.Equals(TemperatureUnit.Celsius)
                            ? result
                            : TemperatureTranslator.TranslateTemperature(this.Device.TempUnit, result, false)).ToString(CultureInfo.CurrentUICulture),
                            Alarm =  SmallCapacity.HasAlarm(EventCode._02_CheckPower) || SmallCapacity.HasAlarm(EventCode._70_OverheatedCabinet)
                };
            }
        }
        public ValueItem ExternalSensorTemp
        {
            get
            {
                // Uses the same Celsius-or-translate formatting as InnerTemp.
                var result = SmallCapacity.ExternalSensorTemp.Value;
                // Example: with _02_CheckPower active and RegulationMode InnerTemp, Alarm stays
                // false unless _31_TempSupplyFault is also active; in ExternalSensor or
                // ExpulsionTemp mode the same event sets it.
                return new ValueItem()
                {
                    Value = (this.Device.TempUnit.Equals(TemperatureUnit.Celsius)
                        ? result
                        : TemperatureTranslator.TranslateTemperature(this.Device.TempUnit, result, false)).ToString(CultureInfo.CurrentUICulture),
                        Alarm =  SmallCapacity.HasAlarm(EventCode._31_TempSupplyFault) ||(SmallCapacity.HasAlarm(EventCode._02_CheckPower) && (SmallCapacity.RegulationMode == RegulationMode.ExpulsionTemp || SmallCapacity.RegulationMode == RegulationMode.ExternalSensor)) // TempSensorError or InjuryDanger with RegulationMode.ExpulsionTemp or RegulationMode.ExternalSensor
                    
                };
            }
        }
        public ValueItem AmbientTemp
        {
            get
            {
                // Alarm combines _03_Safety with _04_TempInsideLow and
                // _13_DefectiveExpansionValve; Alarm8 checks the last two only.
                var result = SmallCapacity.AmbientTemp.Value;
                return new ValueItem()
                {
                    Value = (this.Device.TempUnit.Equals(TemperatureUnit.Celsius) ? result : TemperatureTranslator.TranslateTemperature(this.Device.TempUnit, result, false)).ToString(CultureInfo.CurrentUICulture),
                    Alarm = SmallCapacity.HasAlarm(EventCode._03_Safety) || SmallCapacity.HasAlarm(EventCode._04_TempInsideLow) || SmallCapacity.HasAlarm(EventCode._13_DefectiveExpansionValve)
                };
            }
        }
        public ValueItem EvaporatorTemp
        {
            get
            {
                // Alarm combines _35_CondensatorOverheat, _05_TempInsideHigh and
                // _14_DefectivePressureGauge; Alarm4 covers the first two.
                var result = SmallCapacity.EvaporatorTemp.Value;
                return new ValueItem()
                {
                    Value = (this.Device.TempUnit.Equals(TemperatureUnit.Celsius)
                                ? result
                                : TemperatureTranslator.TranslateTemperature(this.Device.TempUnit, result, false)).ToString(CultureInfo.CurrentUICulture),
                    Alarm = SmallCapacity.HasAlarm(EventCode._35_CondensatorOverheat) || SmallCapacity.HasAlarm(EventCode._05_TempInsideHigh) || SmallCapacity.HasAlarm(EventCode._14_DefectivePressureGauge)
                };
            }
        }
        public ValueItem CondensatorTemp
        {
            get
            {
                // Alarm2 returns this item's alarm flag, so changing the codes here also changes
                // Alarm2.
                var result = SmallCapacity.CondensatorTemp.Value;
                return new ValueItem()
                {
                    Value = (this.Device.TempUnit.Equals(TemperatureUnit.Celsius)
                            ? result
                            : TemperatureTranslator.TranslateTemperature(this.Device.TempUnit, result, false)).ToString(CultureInfo.CurrentUICulture),
                    Alarm = SmallCapacity.HasAlarm(EventCode._12_DefectiveCompressor) || SmallCapacity.HasAlarm(EventCode._37_LowTempCabinet)
                };
            }
        }
        public ValueItem GasTemp
        {
            get
            {
                // Alarm follows _30_TempCompressorGasHigh alone, a code that
                // ElectronicChartAlarmB5 and Alarm6 also check.
                var result = SmallCapacity.GasTemp.Value;
                return new ValueItem()
                {
                    Value = (this.Device.TempUnit.Equals(TemperatureUnit.Celsius)
                            ? result
                            : TemperatureTranslator.TranslateTemperature(this.Device.TempUnit, result, false)).ToString(CultureInfo.CurrentUICulture),
                    Alarm = SmallCapacity.HasAlarm(EventCode._30_TempCompressorGasHigh)
                };
            }
        }
        public ValueItem CompressorRpm
        {
            get
            {
                // Rpm is formatted with plain ToString, which uses the thread's current culture
                // rather than the CurrentUICulture used by the temperatures, and is not converted.
                return new ValueItem()
                {
                    Value = SmallCapacity.CompressorRpm.Value.ToString(),
                    Alarm = (SmallCapacity.HasAlarm(EventCode._46_DefectiveCondenserPressure) ||
                             SmallCapacity.HasAlarm(EventCode._49_CondenserFanError) ||
                             SmallCapacity.HasAlarm(EventCode._47_OverloadCompressor) ||
                             SmallCapacity.HasAlarm(EventCode._48_EvaporatorFanError) ||
                             SmallCapacity.HasAlarm(EventCode._64_CompressorCurrentSensorError)
                             )
                };
            }
        }
        public ValueItem EvaporatorFanSpeed
        {
            get
            {
                // Alarm6-style grouping: these three codes are those of ElectronicChartAlarmM4,
                // and Alarm10 adds _44_EvaporatorFanSpeedToLow to them.
                return new ValueItem()
                {
                    Value = SmallCapacity.EvaporatorFanSpeed.Value.ToString(),
                    Alarm = (SmallCapacity.HasAlarm(EventCode._40_DefectiveEvaporatorFanSpeed) || // Error from FanControl
                             SmallCapacity.HasAlarm(EventCode._42_TempEvaporatorError) || // Error from reading the Temperature Sensor
                             SmallCapacity.HasAlarm(EventCode.evaporation_fan_error) // Motor hard error
                             )
                };
            }
        }
        public ValueItem CondensatorFanSpeed
        {
            get
            {
                // These three codes are those of ElectronicChartAlarmM2, and Alarm11 adds
                // _43_CondenserFanSpeedToLow to them.
                return new ValueItem()
                {
                    Value = SmallCapacity.CondensatorFanSpeed.Value.ToString(),
                    Alarm = (SmallCapacity.HasAlarm(EventCode._41_TempCondenserError) || // Error from reading Temperature Sensor
                             SmallCapacity.HasAlarm(EventCode._39_DefectiveCondenserFanSpeed) || // Error from FanControl
                             SmallCapacity.HasAlarm(EventCode.condenser_fan_error) // Motor hard error
                             )
                };
            }
        }
        public ValueItem ExpansionValvePosition
        {
            get
            {
                // Alarm3 checks the same two codes as this alarm flag.
                return new ValueItem()
                {
                    Value = SmallCapacity.ExpansionValvePosition.Value.ToString(),
                    Alarm = (SmallCapacity.HasAlarm(EventCode.expansion_valve_error) || // Signal to low or high
                             SmallCapacity.HasAlarm(EventCode._59_DefectiveExpansionValveStep) // Compare Steps to current position!
                             )
                };
            }
        }
        /// <summary>
        /// The alarm flag follows _31_TempSupplyFault alone, the same code that also sets the
        /// ExternalSensorTemp alarm.
        /// </summary>
        public ValueItem FluidTemperatur
        {
            get
            {
                var result = 99.99;
                return new ValueItem()
                {
                    Value = (this.Device.TempUnit.Equals(TemperatureUnit.Celsius)
                            ? result
                            : TemperatureTranslator.TranslateTemperature(this.Device.TempUnit, result, false)).ToString(CultureInfo.CurrentUICulture),
                    Alarm = SmallCapacity.HasAlarm(EventCode._31_TempSupplyFault)
                };
            }
        }

        #endregion

        #region Charts

        /// <summary>
        /// Builds the historical charts from the device's logged Values: each key found in
        /// ChartItemTranslation becomes two NumericDataSeries, one on a relative-time chart and one
        /// on an absolute-time chart of the same assignment and sample rate. Returns null when
        /// there is no device or no Values, and an empty dictionary when no series holds any
        /// points.
        /// </summary>
        public override IDictionary<ChartSelectionItem, GraphSeries> Charts
        {
            get
            {
                var chartSeries = new Dictionary<ChartSelectionItem, GraphSeries>();
                // index numbers the series from 0; lastChartAssignment starts at Temperature so a
                // first temperature key does not bump it.
                var index = 0;
                DefaultChartAssignment lastChartAssignment = DefaultChartAssignment.Temperature;

                // Callers must tell this null result apart from the empty dictionary returned
                // further down for a device whose logs hold no points.
                if (this._device == null || this._device.Values == null)
                {
                    return null;
                }

                foreach (var pair in this._device.Values)
                {
                    // Keys without a translation entry produce no series and do not move index.
                    if (ChartItemTranslation.ContainsKey(pair.Key))
                    {
                        var datapointTranslationItem = ChartItemTranslation[pair.Key];

                        foreach (var chartAssignment in ChartItemTranslation[pair.Key].ChartDefaultAssignment)
                        {
                            // Whenever the assignment differs from the previous key's, index skips
                            // one number, leaving a gap between chart groups. Trace: two
                            // temperature keys get 0 and 1, leaving index at 2; a following
                            // superheat key bumps it to 3 and gets 3.
                            if (!lastChartAssignment.Equals(chartAssignment))
                            {
                                index++;
                                lastChartAssignment = chartAssignment;
                            }

                            // Both keys share assignment and sample rate and differ only in time
                            // reference, so each translation key feeds one relative and one
                            // absolute chart.
                            var chartItemRelative = new ChartSelectionItem { ChartAssignment = chartAssignment, ChartSampleRate = datapointTranslationItem.ChartSampleRate, ChartTimeReference = ChartTimeReference.Relative };
                            var chartItemAbsolute = new ChartSelectionItem { ChartAssignment = chartAssignment, ChartSampleRate = datapointTranslationItem.ChartSampleRate, ChartTimeReference = ChartTimeReference.Absolute };

                            // ContainsKey compares freshly built ChartSelectionItem objects, so
                            // series from different keys collect under one chart only as far as
                            // ChartSelectionItem's own equality makes equal keys match; relative
                            // charts are created with isLive true and absolute ones with isLive
                            // false.
                            if (!chartSeries.ContainsKey(chartItemRelative))
                            {
                                chartSeries.Add(chartItemRelative, new GraphSeries(isLive: true));
                            }
                            if (!chartSeries.ContainsKey(chartItemAbsolute))
                            {
                                chartSeries.Add(chartItemAbsolute, new GraphSeries(isLive: false));
                            }


                            // Copies every history point; for the temperature assignment the value
                            // goes through TemperatureTranslator with the device unit and is
                            // rounded to a whole number away from zero, so a translated 22.5
                            // becomes 23 and -22.5 becomes -23. Other assignments keep the raw
                            // value.
                            var transformedValues = pair.Value.HistoricalValues.Select(hp => new KeyValuePair<DateTime, HistoryPoint>(hp.Key, new HistoryPoint()
                            {
                                BeforeReboot = hp.Value.BeforeReboot,
                                Date = hp.Value.Date,
                                OperatingTime = hp.Value.OperatingTime,
                                Value = chartAssignment == DefaultChartAssignment.Temperature ? Math.Round(TemperatureTranslator.TranslateTemperature(this.Device.TempUnit, hp.Value.Value, false), 0, MidpointRounding.AwayFromZero) : hp.Value.Value
                            })).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);


                            // The relative series drops every point flagged BeforeReboot, while
                            // the absolute series keeps them all; a log whose points all carry
                            // that flag gives an empty relative series.
                            var hpRelative = transformedValues.Where(hp => !hp.Value.BeforeReboot).ToDictionary(p => p.Key, p => p.Value);

                            // A unit equal to CommonConstants.CurrentSelectedTempUnit becomes the
                            // localized Celsius resource string for a Celsius device and the
                            // Fahrenheit one for any other TempUnit; every other unit is used as
                            // written.
                            var unit = datapointTranslationItem.ValueUnit.Equals(CommonConstants.CurrentSelectedTempUnit)
                                ? (Device.TempUnit == TemperatureUnit.Celsius ? Resources.temperatureUnitString_Celsius : Resources.tempertureUnitString_Fahrenheit)
                                : datapointTranslationItem.ValueUnit;

                            // The relative and absolute series of one key get the same index; only
                            // the absolute call below increments it.
                            chartSeries[chartItemRelative].Add(new NumericDataSeries(datapointTranslationItem.ChartType,
                                hpRelative, unit,
                                datapointTranslationItem.IsSelected,
                                index));

                            chartSeries[chartItemAbsolute].Add(new NumericDataSeries(datapointTranslationItem.ChartType,
                                transformedValues, unit,
                                datapointTranslationItem.IsSelected, index++));
                        }
                    }
                }

                // If charts were created but none of their series has a single value, an empty
                // dictionary is returned instead of charts with no points.
                if (!chartSeries.Any(c => c.Value.Any(gs => gs.Values.Count > 0)))
                {
                    return new Dictionary<ChartSelectionItem, GraphSeries>();
                }
                return chartSeries;
            }
        }

        #endregion

        #region Available Components

        /// <summary>
        /// One toggle per DisplayLanguage value in enum order, with IsSelected true for the
        /// device's current language; Equals compares against the boxed enum value from
        /// Enum.GetValues.
        /// </summary>
        public override List<ToggleItem<DisplayLanguage>> AvailableLanguages
        {
            get
            {
                var languages = new List<ToggleItem<DisplayLanguage>>();
                foreach (var lang in Enum.GetValues(typeof(DisplayLanguage)))
                {
                    languages.Add(new ToggleItem<DisplayLanguage>()
                    {
                        Key = (DisplayLanguage)lang,
                        IsSelected = SmallCapacity.DisplayLanguage.Equals(lang)
                    });
                }
                return languages;
            }
        }

        /// <summary>
        /// Offers exactly these three modes, fixed in code rather than taken from the
        /// RegulationMode enum; if the device reports any other mode, no toggle is selected.
        /// </summary>
        public override List<ToggleItem<RegulationMode>> AvailableRegulationModes
        {
            get
            {
                return new List<ToggleItem<RegulationMode>>()
                {
                    new ToggleItem<RegulationMode>()
                    {
                        Key = RegulationMode.InnerTemp,
                        IsSelected = SmallCapacity.RegulationMode.Equals(RegulationMode.InnerTemp)
                    },
                    new ToggleItem<RegulationMode>()
                    {
                        Key = RegulationMode.ExpulsionTemp,
                        IsSelected = SmallCapacity.RegulationMode.Equals(RegulationMode.ExpulsionTemp)
                    },
                    new ToggleItem<RegulationMode>()
                    {
                        Key = RegulationMode.ExternalSensor,
                        IsSelected = SmallCapacity.RegulationMode.Equals(RegulationMode.ExternalSensor)
                    },
                };
            }
        }

        /// <summary>
        /// Like AvailableLanguages, one toggle per FiltermatAlarmTolerance value, with the device's
        /// FiltermatAlarmLevel marked selected.
        /// </summary>
        public override List<ToggleItem<FiltermatAlarmTolerance>> AvailableFiltermatAlarmTolerance
        {
            get
            {
                var dict = new List<ToggleItem<FiltermatAlarmTolerance>>();
                foreach (var item in Enum.GetValues(typeof(FiltermatAlarmTolerance)))
                {
                    dict.Add(new ToggleItem<FiltermatAlarmTolerance>()
                    {
                        Key = (FiltermatAlarmTolerance)item,
                        IsSelected = SmallCapacity.FiltermatAlarmLevel.Equals(item)
                    });
                }
                return dict;
            }
        }
        #endregion

        #region Alarm

        /// <summary>
        /// Alarm1 to Alarm12 are grouped indicators, each an OR of HasAlarm over event codes, and
        /// several reuse the code sets behind the value items above. This one is true for any of
        /// the ten codes listed.
        /// </summary>
        public bool Alarm1
        {
            get
            {
                return
                    this.SmallCapacity.HasAlarm(EventCode._11_DefectiveCondenserFan)
                    || this.SmallCapacity.HasAlarm(EventCode._46_DefectiveCondenserPressure)
                    || this.SmallCapacity.HasAlarm(EventCode._47_OverloadCompressor)
                    || this.SmallCapacity.HasAlarm(EventCode._48_EvaporatorFanError)
                    || this.SmallCapacity.HasAlarm(EventCode._49_CondenserFanError)
                    || this.SmallCapacity.HasAlarm(EventCode._50_IdealpressureOutputDetected)
                    || this.SmallCapacity.HasAlarm(EventCode._62_EvaporatorCurrentSensorError)
                    || this.SmallCapacity.HasAlarm(EventCode._63_CondenserCurrentSensorError)
                    || this.SmallCapacity.HasAlarm(EventCode._64_CompressorCurrentSensorError)
                    || this.SmallCapacity.HasAlarm(EventCode._67_FaultyMotorCommunication);
            }
        }

        public bool Alarm2
        {
            get
            {
                // Delegates to CondensatorTemp, so each read also builds that ValueItem, reading
                // and formatting the temperature, and keeps only its flag of
                // _12_DefectiveCompressor or _37_LowTempCabinet.
                return this.CondensatorTemp.Alarm;
            }
        }

        public bool Alarm3
        {
            get
            {
                // Same two codes as the ExpansionValvePosition alarm.
                return this.SmallCapacity.HasAlarm(EventCode.expansion_valve_error)
                    || this.SmallCapacity.HasAlarm(EventCode._59_DefectiveExpansionValveStep);
            }
        }

        public bool Alarm4
        {
            get
            {
                // Shares _05_TempInsideHigh and _35_CondensatorOverheat with the EvaporatorTemp
                // alarm but does not check its _14_DefectivePressureGauge.
                return this.SmallCapacity.HasAlarm(EventCode._05_TempInsideHigh)
                    || this.SmallCapacity.HasAlarm(EventCode._35_CondensatorOverheat);
            }
        }

        public bool Alarm5
        {
            get
            {
                return false;
            }
        }

        public bool Alarm6
        {
            get
            {
                // True for _07_TempAmbientHigh, _14_DefectivePressureGauge or
                // _30_TempCompressorGasHigh; the last is the only code behind the GasTemp alarm.
                return this.SmallCapacity.HasAlarm(EventCode._07_TempAmbientHigh)
                    || this.SmallCapacity.HasAlarm(EventCode._14_DefectivePressureGauge)
                    || this.SmallCapacity.HasAlarm(EventCode._30_TempCompressorGasHigh);
            }
        }

        public bool Alarm7
        {
            get
            {
                // The two InnerTemp alarm codes plus _16_LeakageCoolingCircuit.
                return this.SmallCapacity.HasAlarm(EventCode._02_CheckPower)
                    || this.SmallCapacity.HasAlarm(EventCode._16_LeakageCoolingCircuit)
                    || this.SmallCapacity.HasAlarm(EventCode._70_OverheatedCabinet);
            }
        }

        public bool Alarm8
        {
            get
            {
                // The AmbientTemp alarm codes without _03_Safety.
                return this.SmallCapacity.HasAlarm(EventCode._13_DefectiveExpansionValve)
                    || this.SmallCapacity.HasAlarm(EventCode._04_TempInsideLow);
            }
        }

        public bool Alarm9
        {
            get
            {
                return false;
            }
        }

        public bool Alarm10
        {
            get
            {
                // The three EvaporatorFanSpeed alarm codes plus _44_EvaporatorFanSpeedToLow.
                return this.SmallCapacity.HasAlarm(EventCode.evaporation_fan_error)
                    || this.SmallCapacity.HasAlarm(EventCode._40_DefectiveEvaporatorFanSpeed)
                    || this.SmallCapacity.HasAlarm(EventCode._42_TempEvaporatorError)
                    || this.SmallCapacity.HasAlarm(EventCode._44_EvaporatorFanSpeedToLow);
            }
        }

        public bool Alarm11
        {
            get
            {
                // The three CondensatorFanSpeed alarm codes plus _43_CondenserFanSpeedToLow.
                return this.SmallCapacity.HasAlarm(EventCode.condenser_fan_error)
                    || this.SmallCapacity.HasAlarm(EventCode._39_DefectiveCondenserFanSpeed)
                    || this.SmallCapacity.HasAlarm(EventCode._41_TempCondenserError)
                    || this.SmallCapacity.HasAlarm(EventCode._43_CondenserFanSpeedToLow);
            }
        }

        public bool Alarm12
        {
            get
            {
                // Only _06_TempAmbientLow; ElectronicChartAlarmF2 also includes
                // _37_LowTempCabinet.
                return this.SmallCapacity.HasAlarm(EventCode._06_TempAmbientLow);
            }
        }

        /// <summary>
        /// Wraps each device alarm in an AlarmItem and tags it with the active event numbers that
        /// the relay table links to its alarm code; a null alarm list gives an empty list.
        /// </summary>
        public override IList<AlarmItem> Alarms
        {
            get
            {
                List<AlarmItem> alarms;
                if (this._device.Alarms == null)
                {
                    alarms = new List<AlarmItem>();
                }
                else
                {
                    alarms = this._device.Alarms.Select(e => new AlarmItem(e)).ToList();
                    foreach (AlarmItem item in alarms)
                    {
                        // First throws InvalidOperationException when no relay entry has the
                        // alarm's code, so every alarm code the device reports needs an entry in
                        // _relaisConfiguration.
                        var relay = _relaisConfiguration.Where(e => e.Code == item.AlarmCode).First();
                        // Active event codes are cast to int and intersected with the entry's
                        // MsgNoDevice; Intersect keeps each number once, in the order of the
                        // active events.
                        var match = this._device.ActiveEvents.Select(e => (int)e.Code).Intersect(relay.MsgNoDevice);
                        // Example: if events 9 and 41 are active and both appear in MsgNoDevice,
                        // AlarmSource becomes (9,41); with no match it is ().
                        item.AlarmSource = "(" + string.Join(",", match) + ")";
                    }
                }
                return alarms;
            }
        }
        #endregion


        public override string ToString()
        {
            var variants = new[] {
                "custom_variant",
                "300W",
                "500W",
                "750W",
                "900W",
                "1000W"
            };

            var variant = variants[0];
            // DeviceVariant indexes the size list; 3 gives 750W, while a negative value or one of
            // 6 or more falls back to custom_variant.
            if (0 <= Device.DeviceVariant && Device.DeviceVariant < variants.Length)
            {
                variant = variants[Device.DeviceVariant];
            }
            return "Blue e+ " + variant + " [ Name: " + Name + "  Serial: " + Serial + " ]";
        }

        /// <summary>
        /// Maps a ValueDefinition to the matching Datapoint of the device. These direct casts throw
        /// InvalidCastException for a device that is not a SmallCapacity, unlike the SmallCapacity
        /// property, which yields null.
        /// </summary>
        public override Datapoint<double> GetDatapoint(ValueDefinition def)
        {
            switch (def)
            {
                case ValueDefinition.InnerTemp:
                    return ((SmallCapacity)this._device).InnerTemp;
                case ValueDefinition.ExternalTemp:
                    // ExternalTemp is the one case whose device property, ExternalSensorTemp, does
                    // not share the definition's name.
                    return ((SmallCapacity)this._device).ExternalSensorTemp;
                case ValueDefinition.AmbientTemp:
                    return ((SmallCapacity)this._device).AmbientTemp;
                case ValueDefinition.EvaporatorTemp:
                    return ((SmallCapacity)this._device).EvaporatorTemp;
                case ValueDefinition.CondensatorTemp:
                    return ((SmallCapacity)this._device).CondensatorTemp;
                case ValueDefinition.ExpulsionTemp:
                    return ((SmallCapacity)this._device).ExpulsionTemp;
                default:
                    // Any other definition, including Alarms, throws NotImplementedException; the
                    // live chart properties never pass Alarms here, since they branch on it first.
                    throw new NotImplementedException("ValueDefinition " + def);
            }
        }

        public override List<AlarmItem> GetDisplayAlarms()
        {
            // Reads SmallCapacity.Alarms directly and does not look up relay entries, so no
            // AlarmSource is assigned here as it is in Alarms.
            return this.SmallCapacity.Alarms.Select(a => new AlarmItem(a)).ToList();
        }


        public override int FirmwareUpdateCount
        {
            get
            {
                // Reads the count from the shared NorvoLixCommunicator instance, so every item
                // reports the same number whatever its device.
                return NorvoLixCommunicator.Instance.FirmwareUpdateCount;
            }
        }


    }
}
