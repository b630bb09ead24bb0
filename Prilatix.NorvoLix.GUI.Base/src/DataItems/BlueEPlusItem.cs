/*
 * Adapts a BlueEPlus device model for display by turning its readings and active event codes into
 * formatted values, grouped alarm flags, option toggles, chart series and message and alarm-relay
 * settings. Nearly every member reads through the BlueEPlus property, which casts whatever was
 * assigned to Device, so Device must hold a BlueEPlus before those getters run. Most getters build
 * their result afresh on each read from the device's current state. The exceptions are the two
 * configuration tables, which live per instance and are updated in place by MessageConfig and
 * RelayConfig. Charts filters the device's logged values through a static key table filled by the
 * static constructor, while the live chart getters build per-call tables and fetch each series'
 * data through GetDatapoint.
 */
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base.DataItems.Charts;
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    /// <summary>
    /// Overrides the device, option, chart, alarm and configuration members of CoolingDeviceItem
    /// for this model, and adds alarm and value members whose state comes from HasAlarm calls and
    /// readings on the cast device.
    /// </summary>
    public class BlueEPlusItem : CoolingDeviceItem
    {
        /// <summary>
        /// Maps device log keys to the chart type, sample rate, chart group and unit that Charts
        /// uses; a device value whose key is missing here is skipped there. It is filled once by
        /// the static constructor and shared by all instances. A daily key and an hourly key of the
        /// same measure share a ChartType and differ only in ChartSampleRate, which places their
        /// series under separate chart keys.
        /// </summary>
        private static readonly Dictionary<string, ChartTranslationItem> ChartItemTranslation;

        /// <summary>
        /// Extra live series shown only by LiveMeasurementChartsService, after the customer set;
        /// both entries start unselected. Their keys are ValueDefinition names, so each must parse
        /// back with Enum.Parse and have a case in GetDatapoint, or the service getter throws.
        /// </summary>
        private static readonly Dictionary<string, ChartTranslationItem> LiveChartItemTranslationService;

        /// <summary>
        /// Per-instance table of 32 message settings, one per AlarmCode. MessageConfig overwrites
        /// IsActive of the first MaxDeviceMessageConfigLength entries by position, so entry i pairs
        /// with flag i of the device's MessageConfig array and the order here must not change.
        /// MaxDeviceMessageConfigLength must not exceed these 32 entries, because the copy loop
        /// indexes this array directly.
        /// </summary>
        private MsgConfig[] _msgConfiguration = new MsgConfig[]
            {
                new MsgConfig(AlarmCode.open_door, true, true, true),
                new MsgConfig(AlarmCode.temp_in_too_high, true, true, true),
                new MsgConfig(AlarmCode.change_filter, true, false, false),
                new MsgConfig(AlarmCode.clean_condenser, true, false, false),
                new MsgConfig(AlarmCode.air_ak, true, false, false),
                new MsgConfig(AlarmCode.air_ik, true, false, true),
                new MsgConfig(AlarmCode.eev_defect, true, false, false),
                new MsgConfig(AlarmCode.external_temp_tooHigh, true, false, false),
                new MsgConfig(AlarmCode.missing_refrigerant, true, false, false),
                new MsgConfig(AlarmCode.condensate_warning, true, false, false),
                new MsgConfig(AlarmCode.infan_alarm1, true, false, false),
                new MsgConfig(AlarmCode.infan_alarm2, true, false, false),
                new MsgConfig(AlarmCode.exfan_alarm1, true, false, false),
                new MsgConfig(AlarmCode.exfan_alarm2, true, false, false),
                new MsgConfig(AlarmCode.inverter_cooling, true, false, false),
                new MsgConfig(AlarmCode.compressor_defect, true, false, false),
                new MsgConfig(AlarmCode.sensor_b1_error, true, false, false),
                new MsgConfig(AlarmCode.sensor_b2_error, true, false, false),
                new MsgConfig(AlarmCode.sensor_b3_error, true, false, false),
                new MsgConfig(AlarmCode.sensor_b4_error, true, false, false),
                new MsgConfig(AlarmCode.sensor_b5_error, true, false, false),
                new MsgConfig(AlarmCode.sensor_b6_error, true, false, false),
                new MsgConfig(AlarmCode.check_voltage, true, false, false),
                new MsgConfig(AlarmCode.electronic_error, true, false, false),
                new MsgConfig(AlarmCode.check_params, true, false, false),
                new MsgConfig(AlarmCode.inverter_error, true, false, false),
                new MsgConfig(AlarmCode.emergency_operation, true, false, false),
                new MsgConfig(AlarmCode.compressor_phase, true, false, false),
                new MsgConfig(AlarmCode.overload, true, false, false),
                new MsgConfig(AlarmCode.alarm_active_cooling, true, false, false),
                new MsgConfig(AlarmCode.master_error, true, false, false),
                new MsgConfig(AlarmCode.slave_error, true, false, false),
            };

        /// <summary>
        /// Per-instance table of 30 relay entries, whose second argument runs 0 to 29 in order.
        /// Alarms finds an entry by its Code and intersects its MsgNoDevice with the device's
        /// active event codes, and RelayConfig passes each entry's MsgNoInt and the whole table to
        /// checkEventGroup. RelayConfig loops exactly 30 times to match this length, so changing
        /// the number of entries needs that bound changed too.
        /// </summary>
        private AlarmRelayConfig[] _relaisConfiguration = new AlarmRelayConfig[]
        {
            new AlarmRelayConfig(AlarmCode.open_door, 0, new int[]{ 1 }),
            new AlarmRelayConfig(AlarmCode.temp_in_too_high, 1, new int[]{ 2 }),
            new AlarmRelayConfig(AlarmCode.change_filter, 2, new int[]{ 3 }),
            new AlarmRelayConfig(AlarmCode.clean_condenser, 3, new int[]{ 74 }),
            new AlarmRelayConfig(AlarmCode.air_ak, 4, new int[]{ 6, 37 }),
            new AlarmRelayConfig(AlarmCode.air_ik, 5, new int[]{ 5 }),
            new AlarmRelayConfig(AlarmCode.eev_defect, 6, new int[]{ 45 }),
            new AlarmRelayConfig(AlarmCode.external_temp_tooHigh, 7, new int[]{ 4 }),
            new AlarmRelayConfig(AlarmCode.missing_refrigerant, 8, new int[]{ 7 }),
            new AlarmRelayConfig(AlarmCode.condensate_warning, 9, new int[]{ }),
            new AlarmRelayConfig(AlarmCode.infan_alarm1, 10, new int[]{ 40 }),
            new AlarmRelayConfig(AlarmCode.infan_alarm2, 11, new int[]{ 10, 42 }),
            new AlarmRelayConfig(AlarmCode.exfan_alarm1, 12, new int[]{ 39 }),
            new AlarmRelayConfig(AlarmCode.exfan_alarm2, 13, new int[]{ 9, 41 }),
            new AlarmRelayConfig(AlarmCode.inverter_cooling, 14, new int[]{ 68 }),
            new AlarmRelayConfig(AlarmCode.compressor_defect, 15, new int[]{ 48, 49, 62, 63, 64, 67 }),
            new AlarmRelayConfig(AlarmCode.sensor_b1_error, 16, new int[]{ 16 }),
            new AlarmRelayConfig(AlarmCode.sensor_b2_error, 17, new int[]{ 14 }),
            new AlarmRelayConfig(AlarmCode.sensor_b3_error, 18, new int[]{ 12 }),
            new AlarmRelayConfig(AlarmCode.sensor_b4_error, 19, new int[]{ 13 }),
            new AlarmRelayConfig(AlarmCode.sensor_b5_error, 20, new int[]{ 30 }),
            new AlarmRelayConfig(AlarmCode.sensor_b6_error, 21, new int[]{ 31 }),
            new AlarmRelayConfig(AlarmCode.check_voltage, 22, new int[]{ 17, 60 }),
            new AlarmRelayConfig(AlarmCode.electronic_error, 23, new int[]{ 32, 33, 54, 66, 73 }),
            new AlarmRelayConfig(AlarmCode.check_params, 24, new int[]{ 18 }),
            new AlarmRelayConfig(AlarmCode.inverter_error, 25, new int[]{ 58 }),
            new AlarmRelayConfig(AlarmCode.emergency_operation, 26, new int[]{ }),
            new AlarmRelayConfig(AlarmCode.compressor_phase, 27, new int[]{ 47 }),
            new AlarmRelayConfig(AlarmCode.overload, 28, new int[]{ 11, 51, 61 }),
            new AlarmRelayConfig(AlarmCode.alarm_active_cooling, 29, new int[]{ 69 }),
        };

        public override CoolingDevice Device
        {
            get
            {
                return this._device;
            }
            set
            {
                _device = value;
                // Any value change on the newly assigned device raises a property change on this
                // item. The value must not be null, because += dereferences it before anything
                // else happens.
                this._device.ValueChanged += v => base.OnPropertyChanged();
                // Notifies listeners immediately, so members are re-read after a device switch
                // without waiting for the new device to report a change.
                base.OnPropertyChanged();
            }
        }

        public BlueEPlus BlueEPlus
        {
            get
            {
                // The as cast yields null when the device is not a BlueEPlus or is unset; every
                // alarm and value getter below dereferences the result and would then throw
                // NullReferenceException.
                return _device as BlueEPlus;
            }
        }

        public override List<ToggleItem<DisplayLanguage>> AvailableLanguages
        {
            get
            {
                // Builds a fresh list on every read, one toggle per DisplayLanguage value in
                // Enum.GetValues order, with the device's current language selected; setting
                // IsSelected on the returned items does not write anything back to the device.
                var result = new List<ToggleItem<DisplayLanguage>>();
                foreach (DisplayLanguage language in Enum.GetValues(typeof(DisplayLanguage)))
                {
                    result.Add(new ToggleItem<DisplayLanguage>()
                    {
                        Key = language,
                        IsSelected = BlueEPlus.DisplayLanguage.Equals(language)
                    });
                }
                return result;
            }
        }

        public override List<ToggleItem<RegulationMode>> AvailableRegulationModes
        {
            get
            {
                // Lists three modes by hand instead of walking the enum, so if the device reports
                // any other RegulationMode value, no toggle in the list is selected.
                var result = new List<ToggleItem<RegulationMode>>
                {
                    new ToggleItem<RegulationMode>()
                    {
                        Key = RegulationMode.InnerTemp,
                        IsSelected = BlueEPlus.RegulationMode.Equals(RegulationMode.InnerTemp)
                    },
                    new ToggleItem<RegulationMode>()
                    {
                        Key = RegulationMode.ExpulsionTemp,
                        IsSelected = BlueEPlus.RegulationMode.Equals(RegulationMode.ExpulsionTemp)
                    },
                    new ToggleItem<RegulationMode>()
                    {
                        Key = RegulationMode.ExternalSensor,
                        IsSelected = BlueEPlus.RegulationMode.Equals(RegulationMode.ExternalSensor)
                    }
                };
                return result;
            }
        }

        public override List<ToggleItem<FiltermatAlarmTolerance>> AvailableFiltermatAlarmTolerance
        {
            get
            {
                // One toggle per FiltermatAlarmTolerance value, with the device's
                // FiltermatAlarmLevel marked selected; like the language list, it is rebuilt on
                // each read and is not bound back to the device.
                var result = new List<ToggleItem<FiltermatAlarmTolerance>>();
                foreach (FiltermatAlarmTolerance level in Enum.GetValues(typeof(FiltermatAlarmTolerance)))
                {
                    result.Add(new ToggleItem<FiltermatAlarmTolerance>()
                    {
                        Key = level,
                        IsSelected = BlueEPlus.FiltermatAlarmLevel.Equals(level)
                    });
                }
                return result;
            }
        }

        /// <summary>
        /// DELTA ALARMS
        /// </summary>
        public bool Alarm1
        {
            // True when any of ten compressor-related event codes is active; || stops at the first
            // hit, so the order only changes how many lookups run. ElectronicChartAlarmM1 checks
            // seven of these codes and leaves out the overload, over-temperature shutdown and
            // lifespan ones.
            get
            {
                return
                    BlueEPlus.HasAlarm(EventCode.compressor_overload_alarm) ||
                    BlueEPlus.HasAlarm(EventCode.overtemperature_deactivation_compressor_warning) ||
                    BlueEPlus.HasAlarm(EventCode.compressor_engine_error) ||
                    BlueEPlus.HasAlarm(EventCode.compressor_speed_error) ||
                    BlueEPlus.HasAlarm(EventCode.compressor_blocked_error) ||
                    BlueEPlus.HasAlarm(EventCode.lifespan_compressor_warning) ||
                    BlueEPlus.HasAlarm(EventCode.compressor_short_circuit) ||
                    BlueEPlus.HasAlarm(EventCode.starting_compressor_alarm) ||
                    BlueEPlus.HasAlarm(EventCode.unexpected_compressor_stop) ||
                    BlueEPlus.HasAlarm(EventCode.compressor_power_tooLow);
            }
        }

        public bool Alarm2
        {
            get
            {
                // Reuses the flag of CondensatorTemp, so it is true for sensor_b3_error or
                // condensation_temp_tooHigh; reading it builds that whole ValueItem, converted and
                // formatted temperature text included, just to get the flag.
                return CondensatorTemp.Alarm;
            }
        }

        public bool Alarm3
        {
            get
            {
                // Same two expansion valve codes as the ExpansionValvePosition flag;
                // ElectronicChartAlarmY1 checks only the first of them.
                return BlueEPlus.HasAlarm(EventCode.expansion_valve_error) || BlueEPlus.HasAlarm(EventCode.running_compressor_exp_valve_closed);
            }
        }

        public bool Alarm4
        {
            get
            {
                // Evaporation temperature out of range in either direction; the EvaporatorTemp
                // flag checks these two codes and adds sensor_b2_error.
                return BlueEPlus.HasAlarm(EventCode.evaporation_tooLow) || BlueEPlus.HasAlarm(EventCode.evaporation_temp_tooHigh);
            }
        }

        //Unused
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
                // Groups missing refrigerant with the B2 and B5 sensor errors, the same sensor
                // codes that flag EvaporatorTemp and GasTemp.
                return BlueEPlus.HasAlarm(EventCode.missing_refrigerant) || BlueEPlus.HasAlarm(EventCode.sensor_b2_error) || BlueEPlus.HasAlarm(EventCode.sensor_b5_error);
            }
        }

        public bool Alarm7
        {
            get
            {
                // Inside temperature too high or too low, or sensor B1 failing; the InnerTemp flag
                // covers the two temperature codes but not sensor_b1_error.
                return BlueEPlus.HasAlarm(EventCode.temp_in_too_high) || BlueEPlus.HasAlarm(EventCode.sensor_b1_error) || BlueEPlus.HasAlarm(EventCode.temp_to_low);
            }
        }

        public bool Alarm8
        {
            get
            {
                // Sensor B4 error or ambient temperature out of range; the AmbientTemp flag checks
                // both and also turns on for dirty_filter_warning.
                return BlueEPlus.HasAlarm(EventCode.sensor_b4_error) || BlueEPlus.HasAlarm(EventCode.environment_temp_tooHighLow);
            }
        }

        //Unused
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
                // Evaporator fan group: the three codes of ElectronicChartAlarmM4 plus the
                // evaporator lifespan warning, so this can be true while M4 is false.
                return BlueEPlus.HasAlarm(EventCode.evaporation_fan_error) || BlueEPlus.HasAlarm(EventCode.evaporation_fan_speed_tooLow) || BlueEPlus.HasAlarm(EventCode.evaporation_fan_speed_tooHigh) || BlueEPlus.HasAlarm(EventCode.lifespan_evaporation_warning);
            }
        }

        public bool Alarm11
        {
            get
            {
                // Condenser fan group: the three codes of ElectronicChartAlarmM2 plus the
                // condensation lifespan warning, so this can be true while M2 is false.
                return BlueEPlus.HasAlarm(EventCode.condenser_fan_error) || BlueEPlus.HasAlarm(EventCode.condensation_fan_speed_tooLow) || BlueEPlus.HasAlarm(EventCode.condensation_fan_speed_tooHigh) || BlueEPlus.HasAlarm(EventCode.lifespan_condensation_warning);
            }
        }

        public bool Alarm12
        {
            get
            {
                // Only the high pressure switch event; the PressureControl flag uses the same
                // code, while ElectronicChartAlarmF2 adds condensation_temp_tooHigh to it.
                return BlueEPlus.HasAlarm(EventCode.highpressureswitch_alarm);
            }
        }
        /// <summary>
        /// VALUES
        /// </summary>

        public ValueItem InnerTemp
        {
            // The reading is shown unchanged when the device unit is Celsius and passed through
            // TemperatureTranslator with that unit otherwise. It is then formatted with
            // CurrentUICulture, so the decimal separator follows the UI language; for example,
            // 21.5 prints as "21,5" under a German UI culture.
            get
            {
                double val = BlueEPlus.InnerTemp.Value;
                return new ValueItem()
                {
                    Value = (Device.TempUnit == TemperatureUnit.Celsius ? val : TemperatureTranslator.TranslateTemperature(Device.TempUnit, val, false)).ToString(System.Globalization.CultureInfo.CurrentUICulture),
                    Alarm = BlueEPlus.HasAlarm(EventCode.temp_in_too_high) || BlueEPlus.HasAlarm(EventCode.temp_to_low)
                };
            }
        }

        public ValueItem ExternalTemp
        {
            // The flag is set by sensor_b6_error, or by temp_in_too_high only while the device
            // regulates on expulsion or external sensor temperature. For example, ExternalSensor
            // mode with temp_in_too_high active and no B6 error gives true; the same events in
            // InnerTemp mode give false, and the high temperature then shows only on InnerTemp.
            get
            {
                double val = BlueEPlus.ExternalTemp.Value;
                return new ValueItem()
                {
                    Value = (Device.TempUnit == TemperatureUnit.Celsius ? val : TemperatureTranslator.TranslateTemperature(Device.TempUnit, val, false)).ToString(System.Globalization.CultureInfo.CurrentUICulture),
                    Alarm = BlueEPlus.HasAlarm(EventCode.sensor_b6_error) || (BlueEPlus.HasAlarm(EventCode.temp_in_too_high) && (BlueEPlus.RegulationMode == RegulationMode.ExpulsionTemp || BlueEPlus.RegulationMode == RegulationMode.ExternalSensor))
                };
            }
        }

        public ValueItem AmbientTemp
        {
            // Same Celsius check and UI-culture formatting as InnerTemp; the flag also turns on
            // for a dirty filter warning, not only for ambient range or sensor B4 codes.
            get
            {
                double val = BlueEPlus.AmbientTemp.Value;
                return new ValueItem()
                {
                    Value = (Device.TempUnit == TemperatureUnit.Celsius ? val : TemperatureTranslator.TranslateTemperature(Device.TempUnit, val, false)).ToString(System.Globalization.CultureInfo.CurrentUICulture),
                    Alarm = BlueEPlus.HasAlarm(EventCode.dirty_filter_warning) || BlueEPlus.HasAlarm(EventCode.environment_temp_tooHighLow) || BlueEPlus.HasAlarm(EventCode.sensor_b4_error)
                };
            }
        }

        public ValueItem EvaporatorTemp
        {
            // The flag combines evaporation temperature too high or too low with sensor B2
            // failing, which are the two codes of Alarm4 plus one from Alarm6.
            get
            {
                double val = BlueEPlus.EvaporatorTemp.Value;
                return new ValueItem()
                {
                    Value = (Device.TempUnit == TemperatureUnit.Celsius ? val : TemperatureTranslator.TranslateTemperature(Device.TempUnit, val, false)).ToString(System.Globalization.CultureInfo.CurrentUICulture),
                    Alarm = BlueEPlus.HasAlarm(EventCode.evaporation_temp_tooHigh) || BlueEPlus.HasAlarm(EventCode.evaporation_tooLow) || BlueEPlus.HasAlarm(EventCode.sensor_b2_error)
                };
            }
        }

        public ValueItem CondensatorTemp
        {
            // Besides feeding the display, this flag is exactly what Alarm2 returns, so changing
            // the codes checked here changes Alarm2 as well.
            get
            {
                double val = BlueEPlus.CondensatorTemp.Value;
                return new ValueItem()
                {
                    Value = (Device.TempUnit == TemperatureUnit.Celsius ? val : TemperatureTranslator.TranslateTemperature(Device.TempUnit, val, false)).ToString(System.Globalization.CultureInfo.CurrentUICulture),
                    Alarm = BlueEPlus.HasAlarm(EventCode.sensor_b3_error) || BlueEPlus.HasAlarm(EventCode.condensation_temp_tooHigh)
                };
            }
        }

        public ValueItem GasTemp
        {
            // The flag depends only on sensor B5. GasTemp has no case in GetDatapoint, so it
            // cannot be added to the live chart tables unless a case is added there too.
            get
            {
                double val = BlueEPlus.GasTemp.Value;
                return new ValueItem()
                {
                    Value = (Device.TempUnit == TemperatureUnit.Celsius ? val : TemperatureTranslator.TranslateTemperature(Device.TempUnit, val, false)).ToString(System.Globalization.CultureInfo.CurrentUICulture),
                    Alarm = BlueEPlus.HasAlarm(EventCode.sensor_b5_error)
                };
            }
        }

        public ValueItem CompressorSpeed
        {
            // Speeds and valve position are not temperatures and are not converted. ToString
            // without arguments formats with CurrentCulture, while the temperature values use
            // CurrentUICulture, so the two kinds can print differently when those cultures differ.
            // The flag checks five compressor codes.
            get
            {
                double val = BlueEPlus.CompressorSpeed.Value;
                return new ValueItem()
                {
                    Value = val.ToString(),
                    Alarm = BlueEPlus.HasAlarm(EventCode.overtemperature_deactivation_compressor_warning) || BlueEPlus.HasAlarm(EventCode.compressor_blocked_error) || BlueEPlus.HasAlarm(EventCode.compressor_engine_error) || BlueEPlus.HasAlarm(EventCode.compressor_speed_error) || BlueEPlus.HasAlarm(EventCode.unexpected_compressor_stop)
                };
            }
        }

        public ValueItem EvaporatorFanSpeed
        {
            // The flag uses the same three evaporator fan codes as ElectronicChartAlarmM4.
            get
            {
                double val = BlueEPlus.EvaporatorFanSpeed.Value;
                return new ValueItem()
                {
                    Value = val.ToString(),
                    Alarm = BlueEPlus.HasAlarm(EventCode.evaporation_fan_speed_tooLow) || BlueEPlus.HasAlarm(EventCode.evaporation_fan_speed_tooHigh) || BlueEPlus.HasAlarm(EventCode.evaporation_fan_error)
                };
            }
        }

        public ValueItem CondensatorFanSpeed
        {
            // Same three condenser fan codes as ElectronicChartAlarmM2, in a different order,
            // which does not change the result.
            get
            {
                double val = BlueEPlus.CondensatorFanSpeed.Value;
                return new ValueItem()
                {
                    Value = val.ToString(),
                    Alarm = BlueEPlus.HasAlarm(EventCode.condensation_fan_speed_tooHigh) || BlueEPlus.HasAlarm(EventCode.condensation_fan_speed_tooLow) || BlueEPlus.HasAlarm(EventCode.condenser_fan_error)
                };
            }
        }

        public ValueItem ExpansionValvePosition
        {
            // The flag matches Alarm3 code for code.
            get
            {
                double val = BlueEPlus.ExpansionValvePosition.Value;
                return new ValueItem()
                {
                    Value = val.ToString(),
                    Alarm = BlueEPlus.HasAlarm(EventCode.expansion_valve_error) || BlueEPlus.HasAlarm(EventCode.running_compressor_exp_valve_closed)
                };
            }
        }

        public ValueItem PressureControl
        {
            // The text follows the device's PressureSwitchAlarm property, while Alarm follows the
            // highpressureswitch_alarm event, so the shown text and the flag come from two
            // separate sources.
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlus.PressureSwitchAlarm ? Resources.flowChart_Alarm : Resources.flowChart_Ok,
                    Alarm = BlueEPlus.HasAlarm(EventCode.highpressureswitch_alarm)
                };
            }
        }

        #region Electronic Flowchart

        public bool ElectronicChartAlarmB1
        {
            get
            {
                // Each B1 to B6 flag maps to the one matching sensor error code, the same codes
                // that flag the temperature values and several grouped alarms.
                return BlueEPlus.HasAlarm(EventCode.sensor_b1_error);
            }
        }

        public bool ElectronicChartAlarmB2
        {
            get
            {
                return BlueEPlus.HasAlarm(EventCode.sensor_b2_error);
            }
        }

        public bool ElectronicChartAlarmB3
        {
            get
            {
                return BlueEPlus.HasAlarm(EventCode.sensor_b3_error);
            }
        }

        public bool ElectronicChartAlarmB4
        {
            get
            {
                return BlueEPlus.HasAlarm(EventCode.sensor_b4_error);
            }
        }

        public bool ElectronicChartAlarmB5
        {
            get
            {
                return BlueEPlus.HasAlarm(EventCode.sensor_b5_error);
            }
        }

        public bool ElectronicChartAlarmB6
        {
            get
            {
                return BlueEPlus.HasAlarm(EventCode.sensor_b6_error);
            }
        }

        public bool ElectronicChartAlarmG1
        {
            get
            {
                // input_voltage_error is read by no other member of this class, so this flag is
                // its only display.
                return BlueEPlus.HasAlarm(EventCode.input_voltage_error);
            }
        }

        public bool ElectronicChartAlarmM1
        {
            get
            {
                // Seven compressor codes. Unlike the CompressorSpeed flag, it includes short
                // circuit, start failure and low power, but not the over-temperature shutdown.
                return BlueEPlus.HasAlarm(EventCode.compressor_engine_error) || BlueEPlus.HasAlarm(EventCode.compressor_speed_error) || BlueEPlus.HasAlarm(EventCode.compressor_blocked_error) || BlueEPlus.HasAlarm(EventCode.compressor_short_circuit) || BlueEPlus.HasAlarm(EventCode.starting_compressor_alarm) || BlueEPlus.HasAlarm(EventCode.unexpected_compressor_stop) || BlueEPlus.HasAlarm(EventCode.compressor_power_tooLow);
            }
        }

        public bool ElectronicChartAlarmM2
        {
            get
            {
                return BlueEPlus.HasAlarm(EventCode.condenser_fan_error) || BlueEPlus.HasAlarm(EventCode.condensation_fan_speed_tooLow) || BlueEPlus.HasAlarm(EventCode.condensation_fan_speed_tooHigh);
            }
        }

        public bool ElectronicChartAlarmM4
        {
            get
            {
                return BlueEPlus.HasAlarm(EventCode.evaporation_fan_error) || BlueEPlus.HasAlarm(EventCode.evaporation_fan_speed_tooLow) || BlueEPlus.HasAlarm(EventCode.evaporation_fan_speed_tooHigh);
            }
        }

        public bool ElectronicChartAlarmS1
        {
            get
            {
                return BlueEPlus.HasAlarm(EventCode.open_door);
            }
        }

        public bool ElectronicChartAlarmF2
        {
            get
            {
                // Combines the pressure switch event with condensation temperature too high, so it
                // can be true while Alarm12 is false.
                return BlueEPlus.HasAlarm(EventCode.highpressureswitch_alarm) || BlueEPlus.HasAlarm(EventCode.condensation_temp_tooHigh);
            }
        }

        public bool ElectronicChartAlarmY1
        {
            get
            {
                // Only expansion_valve_error; a running compressor with a closed valve shows on
                // Alarm3 and ExpansionValvePosition but not here.
                return BlueEPlus.HasAlarm(EventCode.expansion_valve_error);
            }
        }

        public bool ElectronicChartAlarmInverter
        {
            get
            {
                // Checks all four codes of ElectronicChartAlarmIOBoardDisplay plus inverter_error,
                // so whenever that flag is true this one is true as well; only inverter_error
                // tells them apart.
                return BlueEPlus.HasAlarm(EventCode.inverter_error) || BlueEPlus.HasAlarm(EventCode.io_board_communication_error) || BlueEPlus.HasAlarm(EventCode.inverter_communication_error) || BlueEPlus.HasAlarm(EventCode.operating_parameter_error) || BlueEPlus.HasAlarm(EventCode.components_not_compatible);
            }
        }

        public bool ElectronicChartAlarmIOBoardDisplay
        {
            get
            {
                return BlueEPlus.HasAlarm(EventCode.io_board_communication_error) || BlueEPlus.HasAlarm(EventCode.inverter_communication_error) || BlueEPlus.HasAlarm(EventCode.operating_parameter_error) || BlueEPlus.HasAlarm(EventCode.components_not_compatible);
            }
        }

        #endregion

        public override IDictionary<ChartSelectionItem, GraphSeries> Charts
        {
            get
            {
                // Series collect per ChartSelectionItem key made of assignment, sample rate and
                // time reference. ContainsKey merges entries from different device values only if
                // ChartSelectionItem compares by value; with reference equality, each value would
                // get its own GraphSeries.
                var grapgSeriesDictionary = new Dictionary<ChartSelectionItem, GraphSeries>();
                // One counter for the whole call. A relative and absolute pair gets the same
                // index, the counter rises by one after each pair, and by one more whenever the
                // chart assignment differs from the previous pair's.
                var seriesIndex = 0;
                // Starting at Temperature keeps a first Temperature value from bumping the index;
                // a first value with any other assignment bumps it, so its pair gets index 1.
                var lastAssignment = DefaultChartAssignment.Temperature;
                if (_device == null || _device.Values == null)
                {
                    // Returns null, not an empty dictionary, when there is no device or no values,
                    // while the no-data case at the end returns an empty dictionary; callers must
                    // handle both.
                    return null;
                }

                // Device values are walked in their enumeration order, which therefore decides the
                // series indexes; values whose key is not in ChartItemTranslation add nothing.
                foreach (var val in _device.Values)
                {
                    if (ChartItemTranslation.ContainsKey(val.Key))
                    {
                        var translationItem = ChartItemTranslation[val.Key];
                        // Every entry in the static table has a single assignment, so this inner
                        // loop runs once per matched value.
                        foreach (var chartAssignment in ChartItemTranslation[val.Key].ChartDefaultAssignment)
                        {
                            // Trace: values with assignments Temperature, Temperature, Superheat
                            // give pairs indexed 0, 1 and 3, because the switch to Superheat
                            // raises the counter from 2 to 3 before that pair is added, leaving 2
                            // unused.
                            if (!lastAssignment.Equals(chartAssignment))
                            {
                                seriesIndex++;
                                lastAssignment = chartAssignment;
                            }

                            // Two keys per value: the relative view and the absolute view of the
                            // same assignment and sample rate.
                            var val_chartSelectionItem_rel = new ChartSelectionItem()
                            {
                                ChartAssignment = chartAssignment,
                                ChartSampleRate = translationItem.ChartSampleRate,
                                ChartTimeReference = ChartTimeReference.Relative,
                            };

                            var val_chartSelectionItem_abs = new ChartSelectionItem()
                            {
                                ChartAssignment = chartAssignment,
                                ChartSampleRate = translationItem.ChartSampleRate,
                                ChartTimeReference = ChartTimeReference.Absolute,
                            };

                            if (!grapgSeriesDictionary.ContainsKey(val_chartSelectionItem_rel))
                            {
                                // A GraphSeries is created the first time its key is seen; the
                                // relative one is constructed with true and the absolute one with
                                // false.
                                grapgSeriesDictionary.Add(val_chartSelectionItem_rel, new GraphSeries(true));
                            }

                            if (!grapgSeriesDictionary.ContainsKey(val_chartSelectionItem_abs))
                            {
                                grapgSeriesDictionary.Add(val_chartSelectionItem_abs, new GraphSeries(false));
                            }

                            // Each history point is copied into a new HistoryPoint, so conversion
                            // never touches the device's stored history. Only the Temperature
                            // assignment is converted and rounded to whole degrees with ties away
                            // from zero (a converted 71.5 becomes 72, -0.5 becomes -1). Superheat
                            // in K, voltage, current, utilization and efficiency pass through
                            // unchanged. Unlike the value getters, this calls the translator even
                            // for Celsius.
                            var dict_abs = val.Value.HistoricalValues.Select(hp => new KeyValuePair<DateTime, HistoryPoint>(hp.Key, new HistoryPoint()
                            {
                                BeforeReboot = hp.Value.BeforeReboot,
                                Date = hp.Value.Date,
                                OperatingTime = hp.Value.OperatingTime,
                                Value = chartAssignment == DefaultChartAssignment.Temperature ? Math.Round(TemperatureTranslator.TranslateTemperature(Device.TempUnit, hp.Value.Value, false), 0, MidpointRounding.AwayFromZero) : hp.Value.Value
                            })).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                            // The relative series keeps only points not flagged BeforeReboot, and
                            // the absolute series keeps them all; both come from the same
                            // converted copy, so shared points carry equal values.
                            var dict_rel = dict_abs.Where(hp => hp.Value.BeforeReboot == false).ToDictionary(p => p.Key, p => p.Value);

                            // Resolves the CurrentSelectedTempUnit placeholder to the Celsius or
                            // Fahrenheit label, and any unit other than Celsius gets the
                            // Fahrenheit label. Other units such as "K", "V", "A", "%" or the
                            // empty string pass through as written.
                            var valueUnit = translationItem.ValueUnit.Equals("CurrentSelectedTempUnit")
                                ? (Device.TempUnit == TemperatureUnit.Celsius
                                    ? Resources.temperatureUnitString_Celsius
                                    : Resources.tempertureUnitString_Fahrenheit)
                                : translationItem.ValueUnit;

                            grapgSeriesDictionary[val_chartSelectionItem_rel].Add(new NumericDataSeries(translationItem.ChartType, dict_rel, valueUnit, translationItem.IsSelected, seriesIndex));
                            // The post-increment on the absolute add gives both series of the pair
                            // the same index before the counter moves on.
                            grapgSeriesDictionary[val_chartSelectionItem_abs].Add(new NumericDataSeries(translationItem.ChartType, dict_abs, valueUnit, translationItem.IsSelected, seriesIndex++));
                        }
                    }
                }

                // If no series anywhere has a point, an empty dictionary is returned. If at least
                // one has points, the whole dictionary is returned, keys holding only empty series
                // included.
                return !grapgSeriesDictionary.Any(c => c.Value.Any(gs => gs.Values.Count > 0)) ? new Dictionary<ChartSelectionItem, GraphSeries>() : grapgSeriesDictionary;
            }
        }

        public override IDictionary<ChartSelectionItem, GraphSeries> LiveMeasurementChartsCustomer
        {
            get
            {
                // All live series share one key with the Live assignment, the Live sample rate and
                // an absolute time reference.
                var val_chartSelectionItem_abs = new ChartSelectionItem()
                {
                    ChartAssignment = DefaultChartAssignment.Live,
                    ChartSampleRate = ChartSampleRate.Live,
                    ChartTimeReference = ChartTimeReference.Absolute,
                };

                // Each read starts a new LiveMeasurementItems list and calls ReleaseLiveSeries
                // before any SubscribeLiveSeries in the loop; keep that order when changing this
                // getter.
                LiveMeasurementItems = new List<ValueDefinition>();
                ReleaseLiveSeries();

                var newDictionary = new Dictionary<ChartSelectionItem, GraphSeries> { { val_chartSelectionItem_abs, new GraphSeries(true) } };
                // Live indexes start at 1, whereas Charts starts at 0, and rise by one per series,
                // Alarms included.
                var seriesIndex = 1;
                foreach (var val in LiveChartItemTranslationCustomer)
                {
                    // Keys were built from ValueDefinition names, so Enum.Parse turns them back
                    // into the enum; a key that is not such a name throws ArgumentException here.
                    var ed = (ValueDefinition)Enum.Parse(typeof(ValueDefinition), val.Key);
                    LiveMeasurementItems.Add(ed);

                    // Alarms has no datapoint and gets an AlarmDataSeries; every other key needs a
                    // GetDatapoint case, or GetDatapoint throws NotImplementedException.
                    if (ed.Equals(ValueDefinition.Alarms))
                    {
                        var val2 = new AlarmDataSeries(val.Value.ChartType, val.Value.ValueUnit, val.Value.IsSelected, seriesIndex++);
                        SubscribeLiveSeries(val2.ValueChangedHandler);
                        newDictionary[val_chartSelectionItem_abs].Add(val2);
                    }
                    else
                    {
                        // No unit conversion is applied in this getter, and the unit is passed
                        // exactly as stored, CurrentSelectedTempUnit placeholder included, whereas
                        // Charts resolves the placeholder and converts temperatures.
                        var val2 = new NumericDataSeries(val.Value.ChartType, this.GetDatapoint(ed).HistoricalValues, val.Value.ValueUnit, val.Value.IsSelected, seriesIndex++);
                        SubscribeLiveSeries(val2.ValueChangedHandler);
                        newDictionary[val_chartSelectionItem_abs].Add(val2);
                    }
                }

                return newDictionary;
            }
        }

        public override IDictionary<ChartSelectionItem, GraphSeries> LiveMeasurementChartsService
        {
            get
            {
                var val_chartSelectionItem_abs = new ChartSelectionItem()
                {
                    ChartAssignment = DefaultChartAssignment.Live,
                    ChartSampleRate = ChartSampleRate.Live,
                    ChartTimeReference = ChartTimeReference.Absolute,
                };

                // Same reset order as the customer getter: a new item list, the release step, then
                // one subscription per series.
                LiveMeasurementItems = new List<ValueDefinition>();
                ReleaseLiveSeries();

                var newDictionary = new Dictionary<ChartSelectionItem, GraphSeries> { { val_chartSelectionItem_abs, new GraphSeries(true) } };

                // Union yields the four customer entries first and the two service entries after
                // them, giving indexes 1 to 6; the key sets do not overlap, so Union drops no
                // entry.
                var totalLiveChartItemTranslation = LiveChartItemTranslationCustomer.Union(LiveChartItemTranslationService);
                var seriesIndex = 1;
                foreach (var val in totalLiveChartItemTranslation)
                {
                    var ed = (ValueDefinition)Enum.Parse(typeof(ValueDefinition), val.Key);
                    LiveMeasurementItems.Add(ed);

                    if (ed.Equals(ValueDefinition.Alarms))
                    {
                        var val2 = new AlarmDataSeries(val.Value.ChartType, val.Value.ValueUnit, val.Value.IsSelected, seriesIndex++);
                        SubscribeLiveSeries(val2.ValueChangedHandler);
                        newDictionary[val_chartSelectionItem_abs].Add(val2);
                    }
                    else
                    {
                        var val2 = new NumericDataSeries(val.Value.ChartType, this.GetDatapoint(ed).HistoricalValues, val.Value.ValueUnit, val.Value.IsSelected, seriesIndex++);
                        SubscribeLiveSeries(val2.ValueChangedHandler);
                        newDictionary[val_chartSelectionItem_abs].Add(val2);
                    }
                }

                return newDictionary;
            }
        }

        /// <summary>
        /// Filled in series order by whichever live chart getter ran last; its backing value is
        /// null until one of them has run.
        /// </summary>
        public override List<ValueDefinition> LiveMeasurementItems { get; set; }

        private Dictionary<string, ChartTranslationItem> LiveChartItemTranslationCustomer
        {
            // Built anew on each read because the third entry depends on the device's current
            // regulation mode: ExpulsionTemp mode charts the expulsion temperature, and any other
            // mode charts the external temperature. It reads _device through an as cast, so a
            // device that is not a BlueEPlus throws NullReferenceException here.
            get
            {
                var liveChartItemTranslation = new Dictionary<string, ChartTranslationItem>
                {
                    { ValueDefinition.AmbientTemp.ToString(), new ChartTranslationItem { ChartType = ChartType.AmbientTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment=new [] {DefaultChartAssignment.Live}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                    { ValueDefinition.InnerTemp.ToString(), new ChartTranslationItem { ChartType = ChartType.InnerTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment=new [] {DefaultChartAssignment.Live}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                    {
                        (_device as BlueEPlus).RegulationMode != RegulationMode.ExpulsionTemp
                            ? ValueDefinition.ExternalTemp.ToString()
                            : ValueDefinition.ExpulsionTemp.ToString(),
                        (_device as BlueEPlus).RegulationMode != RegulationMode.ExpulsionTemp
                            ? new ChartTranslationItem { ChartType = ChartType.ExternalTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment=new [] {DefaultChartAssignment.Live}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"}
                            : new ChartTranslationItem { ChartType = ChartType.ExpulsionTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment=new [] {DefaultChartAssignment.Live}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"}
                    },
                    { ValueDefinition.Alarms.ToString(), new ChartTranslationItem { ChartType = ChartType.DisplayAlarmsLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment=new [] {DefaultChartAssignment.Live}, IsSelected = true, ValueUnit=""} },
                };
                return liveChartItemTranslation;
            }
        }

        /// <summary>
        /// Runs once before the class is first used and fills both static tables; the customer live
        /// table is not built here because it depends on a device's regulation mode.
        /// </summary>
        static BlueEPlusItem()
        {
            // 54 keys: avg, min_val and max_val for nine measures, once for the last24h logs at
            // Daily rate and once for the currentHour logs at Hourly rate. Only entries with the
            // Temperature assignment are converted in Charts, and exactly those entries carry the
            // temperature unit placeholder.
            ChartItemTranslation = new Dictionary<string, ChartTranslationItem>
            {
                { "Prilatix.logs.temperatureInside.last24h.avg", new ChartTranslationItem { ChartType = ChartType.TemperatureInsideAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureInside.last24h.min_val", new ChartTranslationItem { ChartType = ChartType.TemperatureInsideMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureInside.last24h.max_val", new ChartTranslationItem { ChartType = ChartType.TemperatureInsideMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureAmbient.last24h.avg", new ChartTranslationItem { ChartType = ChartType.TemperatureAmbientAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureAmbient.last24h.min_val", new ChartTranslationItem { ChartType = ChartType.TemperatureAmbientMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureAmbient.last24h.max_val", new ChartTranslationItem { ChartType = ChartType.TemperatureAmbientMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureEvaporation.last24h.avg", new ChartTranslationItem { ChartType = ChartType.TemperatureEvaporationAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureEvaporation.last24h.min_val", new ChartTranslationItem { ChartType = ChartType.TemperatureEvaporationMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureEvaporation.last24h.max_val", new ChartTranslationItem { ChartType = ChartType.TemperatureEvaporationMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureCondensation.last24h.avg", new ChartTranslationItem { ChartType = ChartType.TemperatureCondensationAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureCondensation.last24h.min_val", new ChartTranslationItem { ChartType = ChartType.TemperatureCondensationMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureCondensation.last24h.max_val", new ChartTranslationItem { ChartType = ChartType.TemperatureCondensationMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.superheat.last24h.avg", new ChartTranslationItem { ChartType = ChartType.SuperheatAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Superheat}, IsSelected = true, ValueUnit="K"} },
                { "Prilatix.logs.superheat.last24h.min_val", new ChartTranslationItem { ChartType = ChartType.SuperheatMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Superheat}, IsSelected = true, ValueUnit="K"} },
                { "Prilatix.logs.superheat.last24h.max_val", new ChartTranslationItem { ChartType = ChartType.SuperheatMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Superheat}, IsSelected = true, ValueUnit="K"} },
                { "Prilatix.logs.inputVoltage.last24h.avg", new ChartTranslationItem { ChartType = ChartType.InputVoltageAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.InputVoltage}, IsSelected = true, ValueUnit="V"} },
                { "Prilatix.logs.inputVoltage.last24h.min_val", new ChartTranslationItem { ChartType = ChartType.InputVoltageMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.InputVoltage}, IsSelected = true, ValueUnit="V"} },
                { "Prilatix.logs.inputVoltage.last24h.max_val", new ChartTranslationItem { ChartType = ChartType.InputVoltageMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.InputVoltage}, IsSelected = true, ValueUnit="V"} },
                { "Prilatix.logs.motorCurrent.last24h.avg", new ChartTranslationItem { ChartType = ChartType.MotorCurrentAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.MotorCurrent}, IsSelected = true, ValueUnit="A"} },
                { "Prilatix.logs.motorCurrent.last24h.min_val", new ChartTranslationItem { ChartType = ChartType.MotorCurrentMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.MotorCurrent}, IsSelected = true, ValueUnit="A"} },
                { "Prilatix.logs.motorCurrent.last24h.max_val", new ChartTranslationItem { ChartType = ChartType.MotorCurrentMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.MotorCurrent}, IsSelected = true, ValueUnit="A"} },
                { "Prilatix.logs.utilization.last24h.avg", new ChartTranslationItem { ChartType = ChartType.UtilizationAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Utilization}, IsSelected = true, ValueUnit="%"} },
                { "Prilatix.logs.utilization.last24h.min_val", new ChartTranslationItem { ChartType = ChartType.UtilizationMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Utilization}, IsSelected = true, ValueUnit="%"} },
                { "Prilatix.logs.utilization.last24h.max_val", new ChartTranslationItem { ChartType = ChartType.UtilizationMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Utilization}, IsSelected = true, ValueUnit="%"} },
                { "Prilatix.logs.efficiency.last24h.avg", new ChartTranslationItem { ChartType = ChartType.EfficiencyAvg, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Efficiency}, IsSelected = true, ValueUnit=""} },
                { "Prilatix.logs.efficiency.last24h.min_val", new ChartTranslationItem { ChartType = ChartType.EfficiencyMin, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Efficiency}, IsSelected = true, ValueUnit=""} },
                { "Prilatix.logs.efficiency.last24h.max_val", new ChartTranslationItem { ChartType = ChartType.EfficiencyMax, ChartSampleRate = ChartSampleRate.Daily, ChartDefaultAssignment=new [] {DefaultChartAssignment.Efficiency}, IsSelected = true, ValueUnit=""} },
                { "Prilatix.logs.temperatureInside.currentHour.avg", new ChartTranslationItem { ChartType = ChartType.TemperatureInsideAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureInside.currentHour.min_val", new ChartTranslationItem { ChartType = ChartType.TemperatureInsideMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureInside.currentHour.max_val", new ChartTranslationItem { ChartType = ChartType.TemperatureInsideMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureAmbient.currentHour.avg", new ChartTranslationItem { ChartType = ChartType.TemperatureAmbientAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureAmbient.currentHour.min_val", new ChartTranslationItem { ChartType = ChartType.TemperatureAmbientMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureAmbient.currentHour.max_val", new ChartTranslationItem { ChartType = ChartType.TemperatureAmbientMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureEvaporation.currentHour.avg", new ChartTranslationItem { ChartType = ChartType.TemperatureEvaporationAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureEvaporation.currentHour.min_val", new ChartTranslationItem { ChartType = ChartType.TemperatureEvaporationMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureEvaporation.currentHour.max_val", new ChartTranslationItem { ChartType = ChartType.TemperatureEvaporationMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureCondensation.currentHour.avg", new ChartTranslationItem { ChartType = ChartType.TemperatureCondensationAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureCondensation.currentHour.min_val", new ChartTranslationItem { ChartType = ChartType.TemperatureCondensationMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.temperatureCondensation.currentHour.max_val", new ChartTranslationItem { ChartType = ChartType.TemperatureCondensationMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Temperature}, IsSelected = true, ValueUnit="CurrentSelectedTempUnit"} },
                { "Prilatix.logs.superheat.currentHour.avg", new ChartTranslationItem { ChartType = ChartType.SuperheatAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Superheat}, IsSelected = true, ValueUnit="K"} },
                { "Prilatix.logs.superheat.currentHour.min_val", new ChartTranslationItem { ChartType = ChartType.SuperheatMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Superheat}, IsSelected = true, ValueUnit="K"} },
                { "Prilatix.logs.superheat.currentHour.max_val", new ChartTranslationItem { ChartType = ChartType.SuperheatMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Superheat}, IsSelected = true, ValueUnit="K"} },
                { "Prilatix.logs.inputVoltage.currentHour.avg", new ChartTranslationItem { ChartType = ChartType.InputVoltageAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.InputVoltage}, IsSelected = true, ValueUnit="V"} },
                { "Prilatix.logs.inputVoltage.currentHour.min_val", new ChartTranslationItem { ChartType = ChartType.InputVoltageMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.InputVoltage}, IsSelected = true, ValueUnit="V"} },
                { "Prilatix.logs.inputVoltage.currentHour.max_val", new ChartTranslationItem { ChartType = ChartType.InputVoltageMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.InputVoltage}, IsSelected = true, ValueUnit="V"} },
                { "Prilatix.logs.motorCurrent.currentHour.avg", new ChartTranslationItem { ChartType = ChartType.MotorCurrentAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.MotorCurrent}, IsSelected = true, ValueUnit="A"} },
                { "Prilatix.logs.motorCurrent.currentHour.min_val", new ChartTranslationItem { ChartType = ChartType.MotorCurrentMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.MotorCurrent}, IsSelected = true, ValueUnit="A"} },
                { "Prilatix.logs.motorCurrent.currentHour.max_val", new ChartTranslationItem { ChartType = ChartType.MotorCurrentMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.MotorCurrent}, IsSelected = true, ValueUnit="A"} },
                { "Prilatix.logs.utilization.currentHour.avg", new ChartTranslationItem { ChartType = ChartType.UtilizationAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Utilization}, IsSelected = true, ValueUnit="%"} },
                { "Prilatix.logs.utilization.currentHour.min_val", new ChartTranslationItem { ChartType = ChartType.UtilizationMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Utilization}, IsSelected = true, ValueUnit="%"} },
                { "Prilatix.logs.utilization.currentHour.max_val", new ChartTranslationItem { ChartType = ChartType.UtilizationMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Utilization}, IsSelected = true, ValueUnit="%"} },
                { "Prilatix.logs.efficiency.currentHour.avg", new ChartTranslationItem { ChartType = ChartType.EfficiencyAvg, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Efficiency}, IsSelected = true, ValueUnit=""} },
                { "Prilatix.logs.efficiency.currentHour.min_val", new ChartTranslationItem { ChartType = ChartType.EfficiencyMin, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Efficiency}, IsSelected = true, ValueUnit=""} },
                { "Prilatix.logs.efficiency.currentHour.max_val", new ChartTranslationItem { ChartType = ChartType.EfficiencyMax, ChartSampleRate = ChartSampleRate.Hourly, ChartDefaultAssignment=new [] {DefaultChartAssignment.Efficiency}, IsSelected = true, ValueUnit=""} },
            };

            // Both service entries use the temperature unit placeholder and start unselected, so
            // they are added to the chart but not shown until picked.
            LiveChartItemTranslationService = new Dictionary<string, ChartTranslationItem>
            {
                { ValueDefinition.CondensatorTemp.ToString(), new ChartTranslationItem { ChartType = ChartType.CondensatorTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment=new [] {DefaultChartAssignment.Live}, IsSelected = false, ValueUnit="CurrentSelectedTempUnit"} },
                { ValueDefinition.EvaporatorTemp.ToString(), new ChartTranslationItem { ChartType = ChartType.EvaporatorTempLive, ChartSampleRate = ChartSampleRate.Live, ChartDefaultAssignment=new [] {DefaultChartAssignment.Live}, IsSelected = false, ValueUnit="CurrentSelectedTempUnit"} },
            };
        }

        public override Datapoint<double> GetDatapoint(ValueDefinition def)
        {
            // Maps six definitions to the device's datapoints. Any other value throws
            // NotImplementedException naming it, for example ValueDefinition.Alarms, which is why
            // the live getters branch on Alarms before calling this.
            switch (def)
            {
                case ValueDefinition.InnerTemp:
                    return BlueEPlus.InnerTemp;
                case ValueDefinition.ExternalTemp:
                    return BlueEPlus.ExternalTemp;
                case ValueDefinition.AmbientTemp:
                    return BlueEPlus.AmbientTemp;
                case ValueDefinition.EvaporatorTemp:
                    return BlueEPlus.EvaporatorTemp;
                case ValueDefinition.CondensatorTemp:
                    return BlueEPlus.CondensatorTemp;
                case ValueDefinition.ExpulsionTemp:
                    return BlueEPlus.ExpulsionTemp;
                default:
                    throw new NotImplementedException(string.Format("ValueDefinition {0}", def));
            }
        }

        public override List<AlarmItem> GetDisplayAlarms()
        {
            // Maps each device alarm straight to an AlarmItem without the AlarmSource text that
            // Alarms adds. Select throws ArgumentNullException if BlueEPlus.Alarms is null,
            // whereas Alarms returns an empty list when _device.Alarms is null.
            return BlueEPlus.Alarms.Select(a => new AlarmItem(a)).ToList();
        }

        public override int FirmwareUpdateCount
        {
            get
            {
                // Read from the communicator singleton, so every item reports the same count
                // rather than one tied to this device.
                return NorvoLixCommunicator.Instance.FirmwareUpdateCount;
            }
        }

        public override string ToString()
        {
            return "Blue e+ [ Name: " + this.Name + "  Serial: " + this.Serial + " ]";
        }


        public override MsgConfig[] MessageConfig
        {
            get
            {
                // With no device message array, or fewer flags than MaxDeviceMessageConfigLength,
                // an empty array is returned and the cached table keeps its previous IsActive
                // values.
                if (this._device.MessageConfig== null || this._device.MessageConfig.Length< MaxDeviceMessageConfigLength)
                {
                    return new MsgConfig[] { };
                }
                // Copies flag i into entry i; device flags beyond MaxDeviceMessageConfigLength are
                // ignored, and table entries past that length keep their last IsActive.
                for (int i = 0; i < MaxDeviceMessageConfigLength; ++i)
                {
                    this._msgConfiguration[i].IsActive = this._device.MessageConfig[i];               
                }
                // Returns the cached array itself, so every caller holds the same objects and sees
                // the IsActive updates made by later reads.
                return this._msgConfiguration;
            }
        }

        public override AlarmRelayConfig[] RelayConfig
        {
            get
            {
                // With fewer than 30 relay 1 flags, an empty array is returned and the cached
                // relay table is not updated.
                if (this._device.AlarmRelay1Config == null || this._device.AlarmRelay1Config.Length < 30)
                {
                    return new AlarmRelayConfig[] { };
                }
                // 30 matches the length of the relay table. Each entry's two flags are recomputed
                // from the whole table, its MsgNoInt and the device's flag array for relay 1 or
                // relay 2.
                for (int i = 0; i < 30; ++i)
                {
                    this._relaisConfiguration[i].EnableRelay1 = AlarmRelayConfig.checkEventGroup(this._relaisConfiguration, this._relaisConfiguration[i].MsgNoInt, this._device.AlarmRelay1Config);
                    this._relaisConfiguration[i].EnableRelay2 = AlarmRelayConfig.checkEventGroup(this._relaisConfiguration, this._relaisConfiguration[i].MsgNoInt, this._device.AlarmRelay2Config);
                }
                // Returns the shared cached array, as MessageConfig does, so callers see each
                // other's later reads.
                return this._relaisConfiguration;
            }
        }


        public override IList<AlarmItem> Alarms
        {
            get
            {
                IList<AlarmItem> ret;
                // A null alarm list yields an empty list instead of an exception.
                if (this._device.Alarms != null)
                {
                    // ToList materialises the items, so the AlarmSource set in the loop stays on
                    // the objects that are returned; a deferred Select would build new items on
                    // each enumeration.
                    ret = (this._device.Alarms.Select(e => new AlarmItem(e))).ToList();
                    foreach (AlarmItem e in ret)
                    {
                        // The table covers alarm codes 1 to 30. A code without a relay entry (such
                        // as master_error or slave_error) gets null here and the empty source "()".
                        AlarmRelayConfig alarmRelayConfig = (from a in this._relaisConfiguration where a.Code == e.AlarmCode select a).FirstOrDefault<AlarmRelayConfig>();

                        // Active event codes cast to int so they can be compared with the relay
                        // table's int arrays; the query is rebuilt for each alarm.
                        IEnumerable<int> relevantEventCodes = from x in this._device.ActiveEvents select (int)x.Code;

                        // Intersect keeps the order of the active events and drops duplicates. For
                        // example, with MsgNoDevice {48, 49, 62, 63, 64, 67} and active codes 63,
                        // 5 and 48, the result is 63 then 48, shown as "(63,48)".
                        var alarmSourceIDs = relevantEventCodes.Intersect(alarmRelayConfig?.MsgNoDevice ?? new int[] { });

                        // An alarm whose relay entry matches none of the active events still gets
                        // the text "()".
                        e.AlarmSource = "(" + string.Join(",", alarmSourceIDs) + ")";
                    }
                }
                else
                {
                    ret = new List<AlarmItem>();
                }
                return ret;
            }
        }
    }
}
