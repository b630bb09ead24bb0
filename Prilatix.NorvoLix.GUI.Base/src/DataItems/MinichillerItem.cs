using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base.DataItems.Charts;
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Model.Devices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    /// <summary>
    /// View model for one minichiller: live readings with alarm flags, daily and hourly history
    /// charts, live charts, and the message and relay settings per alarm.
    /// </summary>
    public class MinichillerItem : CoolingDeviceItem
    {
        #region fields
        /// <summary>
        /// Equals the number of entries in _relaisConfiguration. RelayConfig loops over exactly
        /// this many entries and needs the device relay arrays to be longer than this.
        /// </summary>
        public const int NumberOfAlarms = 43;
        /// <summary>
        /// minichiller alarm event <-> codes are crazy off...
        /// </summary>
        public const int MinichillerAlarmCodeOffset = 40;
        #endregion
        #region properties
        /// <summary>
        /// Setting the device also subscribes to its ValueChanged, so any value change raises a
        /// property change for the whole item.
        /// </summary>
        public override CoolingDevice Device
        {
            get
            {
                return _device;
            }
            set
            {
                _device = value;
                // Each assignment adds a handler to the newly assigned device. No handler is
                // removed here.
                _device.ValueChanged += (v) =>
                {
                    OnPropertyChanged();
                };
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Null when the assigned device is not a Minichiller. Every member that reads through it
        /// then throws NullReferenceException.
        /// </summary>
        public Minichiller BlueEPlusMiniChiller => _device as Minichiller;
        /// <summary>
        /// Builds one toggle per DisplayLanguage value, with IsSelected set only on the device's
        /// current language. The list is rebuilt on every read.
        /// </summary>
        public override List<ToggleItem<DisplayLanguage>> AvailableLanguages
        {
            get
            {
                List<ToggleItem<DisplayLanguage>> retVal = new List<ToggleItem<DisplayLanguage>>();
                foreach (DisplayLanguage lang in Enum.GetValues(typeof(DisplayLanguage)))
                {
                    retVal.Add(new ToggleItem<DisplayLanguage> { Key = lang, IsSelected = this.BlueEPlusMiniChiller.DisplayLanguage.Equals(lang) });
                }
                return retVal;
            }
        }

        /// <summary>
        /// Only InnerTemp and FanSpeed are offered here. If the device holds another mode,
        /// neither toggle is selected.
        /// </summary>
        public override List<ToggleItem<RegulationMode>> AvailableRegulationModes
        {
            get
            {
                return new List<ToggleItem<RegulationMode>> {
                    new ToggleItem<RegulationMode> { Key = RegulationMode.InnerTemp, IsSelected = this.BlueEPlusMiniChiller.RegulationMode.Equals(RegulationMode.InnerTemp)},
                    new ToggleItem<RegulationMode> { Key = RegulationMode.FanSpeed, IsSelected = this.BlueEPlusMiniChiller.RegulationMode.Equals(RegulationMode.FanSpeed)}
                };
            }
        }

        /// <summary>
        /// One toggle per FiltermatAlarmTolerance value, marking the device's current level.
        /// </summary>
        public override List<ToggleItem<FiltermatAlarmTolerance>> AvailableFiltermatAlarmTolerance
        {
            get
            {
                List<ToggleItem<FiltermatAlarmTolerance>> retVal = new List<ToggleItem<FiltermatAlarmTolerance>>();
                foreach (FiltermatAlarmTolerance level in Enum.GetValues(typeof(FiltermatAlarmTolerance)))
                {
                    retVal.Add(new ToggleItem<FiltermatAlarmTolerance> { Key = level, IsSelected = this.BlueEPlusMiniChiller.FiltermatAlarmLevel.Equals(level) });
                }
                return retVal;
            }
        }
        /// <summary>
        /// The numbered flags reuse the Alarm state of the ValueItems below. The ones fixed to
        /// false never raise.
        /// </summary>
        public bool Alarm1 => false;
        public bool Alarm2 => CondensatorTemp.Alarm;
        public bool Alarm3 => false;
        public bool Alarm4 => ExpansionValvePosition.Alarm;
        public bool Alarm5 => BlueEPlusMiniChiller.HasAlarm(EventCode.dirty_filter_warning);
        public bool Alarm6 => false;
        public bool Alarm7 => false;
        public bool Alarm8 => false;
        public bool Alarm9 => PumpStatus.Alarm;
        public bool Alarm10 => BlueEPlusMiniChiller.HasAlarm(EventCode.dirty_filter_warning);
        public bool Alarm11 => WaterflowActual.Alarm;
        public bool Alarm12 => EvaporatorTemp.Alarm;
        /// <summary>
        /// Set when either the compressor speed group or InputPower reports an alarm. InputPower's
        /// own Alarm is always false, so only the compressor group counts.
        /// </summary>
        public bool Alarm13 => CompressorSpeed.Alarm || InputPower.Alarm;
        public bool Alarm14 => BlueEPlusMiniChiller.HasAlarm(EventCode.ExternalFluidLeak);
        /// <summary>
        /// The raw value is in Celsius. Other units go through TemperatureTranslator, and the text
        /// uses CurrentUICulture, so 21.5 shows as "21,5" under a German UI culture.
        /// </summary>
        public ValueItem CondensatorTemp
        {
            get
            {
                double value = BlueEPlusMiniChiller.CondensatorTemp.Value;
                return new ValueItem
                {
                    Value = (Device.TempUnit.Equals(TemperatureUnit.Celsius)
                        ? value
                        : TemperatureTranslator.TranslateTemperature(Device.TempUnit, value)).ToString(CultureInfo.CurrentUICulture),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.ExternalTemperatureCondensation)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.highpressureswitch_alarm)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.condensation_temp_tooHigh)
                };
            }
        }
        public ValueItem CondensatorFanSpeed
        {
            get
            {
                return new ValueItem
                {
                    Value = BlueEPlusMiniChiller.CondensatorFanSpeed.Value.ToString(),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.RotationspeedCondensationFan)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.dirty_condensator_warning)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.highpressureswitch_alarm)
                };
            }
        }
        public ValueItem ExpansionValvePosition
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.ExpansionValvePosition.Value.ToString(),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.Superheat) || BlueEPlusMiniChiller.HasAlarm(EventCode.UnsufficientSuperheat)
                };
            }
        }
        /// <summary>
        /// Raised by any of five setpoint-related event codes, including dirty_filter_warning.
        /// </summary>
        public ValueItem TemperatureOutletSetpoint
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.TemperatureOutletSetpoint.ToString(),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.operating_parameter_error)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.SetpointExceedsMaximumExternalTemp)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.dirty_filter_warning)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.TemperatureOutletSetpointLimit)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.medium_level_warning)
                };
            }
        }
        /// <summary>
        /// The on/off text is the fixed pair "Ein" and "Aus" and does not pass through the language
        /// resources.
        /// </summary>
        public ValueItem PumpStatus
        {
            get
            {
                var stateValue = BlueEPlusMiniChiller.PumpStatus.Value ? "Ein" : "Aus";
                return new ValueItem()
                {
                    Value = stateValue,
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.pump_error) //pump failure
                };
            }
        }
        /// <summary>
        /// Reads the same MediumOutletTemp datapoint and alarm as the MediumOutletTemp property.
        /// </summary>
        public ValueItem InnerTemp
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.MediumOutletTemp.Value.ToString(),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.temp_in_too_high)
                };
            }
        }
        public ValueItem MediumOutletTemp
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.MediumOutletTemp.Value.ToString(),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.temp_in_too_high)
                };
            }
        }
        public ValueItem WaterInletTemp
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.WaterInletTemp.Value.ToString(),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.TemperatureWaterInlet)
                };
            }
        }
        public ValueItem WaterflowActual
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.WaterflowActual.Value.ToString(),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.sensor_flow_error)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.flow_below_limit)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.flow_below_pump_characteristic)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.flow_above_characteristic)
                };
            }
        }
        /// <summary>
        /// Same unit handling as CondensatorTemp. Four evaporator-side event codes raise the alarm.
        /// </summary>
        public ValueItem EvaporatorTemp
        {
            get
            {
                double value = BlueEPlusMiniChiller.EvaporatorTemp.Value;
                return new ValueItem
                {
                    Value = (Device.TempUnit.Equals(TemperatureUnit.Celsius)
                        ? value
                        : TemperatureTranslator.TranslateTemperature(Device.TempUnit, value)).ToString(CultureInfo.CurrentUICulture),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.TemperatureEvaporator)
                         || BlueEPlusMiniChiller.HasAlarm(EventCode.SuctiontemperatureTooLow)
                         || BlueEPlusMiniChiller.HasAlarm(EventCode.LowPressureEvaporation)
                         || BlueEPlusMiniChiller.HasAlarm(EventCode.evaporation_tooLow)
                };
            }
        }
        /// <summary>
        /// Same unit handling as CondensatorTemp.
        /// </summary>
        public ValueItem GasTemp
        {
            get
            {
                double value = BlueEPlusMiniChiller.GasTemp.Value;
                return new ValueItem
                {
                    Value = (Device.TempUnit.Equals(TemperatureUnit.Celsius) ? value : TemperatureTranslator.TranslateTemperature(Device.TempUnit, value)).ToString(CultureInfo.CurrentUICulture),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.envelope_leave_alarm)
                };
            }
        }
        public ValueItem Superheat
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.Superheat.Value.ToString(),
                    Alarm = false
                };
            }
        }
        /// <summary>
        /// Raised by any inverter, speed-limit, operation-ceased or compressor-current event.
        /// </summary>
        public ValueItem CompressorSpeed
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.CompressorSpeed.Value.ToString(),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.inverter_communication_error)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.inverter_error)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.MaximumCompressorSpeedReached)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.MinimumCompressorSpeedReached)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.MinimumCompressorDifference)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.OperationCompletelyCeased)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.OperationCompletelyCeased2)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.OperationCompletelyCeased3)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.OperationCompletelyCeased4)
                        || BlueEPlusMiniChiller.HasAlarm(EventCode.compressor_overload)
                };
            }
        }
        public ValueItem InputPower
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.InputPower.Value.ToString(),
                    Alarm = false
                };
            }
        }

        public ValueItem CurrentCoolingPower
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.CurrentCoolingPower.Value.ToString(),
                    Alarm = false
                };
            }
        }
        /// <summary>
        /// Same unit handling as CondensatorTemp. Either the external or the internal temperature
        /// event raises the alarm.
        /// </summary>
        public ValueItem AmbientTemp
        {
            get
            {
                double value = BlueEPlusMiniChiller.AmbientTemp.Value;
                return new ValueItem
                {
                    Value = (Device.TempUnit.Equals(TemperatureUnit.Celsius)
                        ? value
                        : TemperatureTranslator.TranslateTemperature(Device.TempUnit, value)).ToString(CultureInfo.CurrentUICulture),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.environment_temp_tooHighLow)
                         || BlueEPlusMiniChiller.HasAlarm(EventCode.InternalTemperature)

                };
            }
        }
        /// <summary>
        /// The value is shown without unit translation, unlike AmbientTemp.
        /// </summary>
        public ValueItem ExternalTemp
        {
            get
            {
                return new ValueItem()
                {
                    Value = BlueEPlusMiniChiller.ExternalTemp.Value.ToString(),
                    Alarm = BlueEPlusMiniChiller.HasAlarm(EventCode.environment_temp_tooHighLow)
                         || BlueEPlusMiniChiller.HasAlarm(EventCode.TemperatureFiltermatMax)
                };
            }
        }

        public bool TemperatureSensorExternalStatus
        {
            get
            {
                return this.BlueEPlusMiniChiller.TemperatureSensorExternalStatus;
            }
        }
        /// <summary>
        /// Rebuilt on every read. Each device value whose key appears in ChartItemTranslation adds
        /// series to every chart category that key is assigned to.
        /// </summary>
        public override IDictionary<ChartSelectionItem, GraphSeries> Charts
        {
            get
            {
                Dictionary<ChartSelectionItem, GraphSeries> theSeries = new Dictionary<ChartSelectionItem, GraphSeries>();
                int imageIndex = 0;
                DefaultChartAssignment lastChartAssigned = DefaultChartAssignment.Temperature;
                // Null means there is no device or value set. An empty dictionary further down
                // means values exist but none produced points.
                if (_device == null || _device.Values == null) { return null; }
                // iterate over named values in device
                foreach (var ma in _device.Values)
                {
                    // create result data
                    if (ChartItemTranslation.ContainsKey(ma.Key))
                    {
                        ChartTranslationItem translationItem = ChartItemTranslation[ma.Key];
                        // Keys with an empty ChartDefaultAssignment, such as the motorCurrent
                        // entries, add no series.
                        foreach (DefaultChartAssignment chartCategory in ChartItemTranslation[ma.Key].ChartDefaultAssignment)
                        {
                            if (!lastChartAssigned.Equals(chartCategory))
                            {
                                imageIndex++;
                                lastChartAssigned = chartCategory;
                            }
                            // Each category gets two series sets. The relative one
                            // (GraphSeries(true)) is based on operating time and drops points from
                            // before the last reboot. The absolute one is based on timestamps and
                            // keeps every point.
                            ChartSelectionItem counterItem = new ChartSelectionItem()
                            {
                                ChartAssignment = chartCategory,
                                ChartSampleRate = translationItem.ChartSampleRate,
                                ChartTimeReference = ChartTimeReference.Relative
                            };
                            ChartSelectionItem timestampItem = new ChartSelectionItem()
                            {
                                ChartAssignment = chartCategory,
                                ChartSampleRate = translationItem.ChartSampleRate,
                                ChartTimeReference = ChartTimeReference.Absolute
                            };
                            // ChartSelectionItem works as a dictionary key, so several value keys
                            // sharing category, sample rate and time reference add into one
                            // GraphSeries.
                            if (!theSeries.ContainsKey(counterItem))
                            { theSeries.Add(counterItem, new GraphSeries(true)); }
                            if (!theSeries.ContainsKey(timestampItem))
                            { theSeries.Add(timestampItem, new GraphSeries(false)); }

                            // get output timebased
                            Dictionary<DateTime, HistoryPoint> translatedTimeHistoryPoints = ma.Value.HistoricalValues
                                .Select(hp => new KeyValuePair<DateTime, HistoryPoint>(hp.Key, new HistoryPoint
                                {
                                    BeforeReboot = hp.Value.BeforeReboot,
                                    Date = hp.Value.Date,
                                    OperatingTime = hp.Value.OperatingTime,
                                    Value = CalculatedValue(translationItem, hp.Value)
                                })).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                            // get output timebased and filtered to remove values before restart (counter reset)
                            Dictionary<DateTime, HistoryPoint> timeHistoryPoints = translatedTimeHistoryPoints.Where(hp => !hp.Value.BeforeReboot).ToDictionary(p => p.Key, p => p.Value);
                            // The placeholder "CurrentSelectedTempUnit" becomes the Celsius or
                            // Fahrenheit resource string for the device's unit. Any other
                            // ValueUnit text is shown as it stands.
                            string counterUnit = translationItem.ValueUnit.Equals("CurrentSelectedTempUnit") ? this.Device.TempUnit.Equals(TemperatureUnit.Celsius) ? Language.Resources.temperatureUnitString_Celsius : Language.Resources.tempertureUnitString_Fahrenheit : translationItem.ValueUnit;
                            theSeries[counterItem].Add(new NumericDataSeries(translationItem.ChartType, timeHistoryPoints, counterUnit, translationItem.IsSelected, imageIndex));
                            // Both series of a pair share the same imageIndex. The post-increment
                            // gives the next pair a new index.
                            theSeries[timestampItem].Add(new NumericDataSeries(translationItem.ChartType, translatedTimeHistoryPoints, counterUnit, translationItem.IsSelected, imageIndex++));
                        }
                    }
                }

                // Returns an empty dictionary rather than a set of series that all have no points.
                if (!theSeries.Any(c => c.Value.Any(gs => gs.Values.Count > 0)))
                {
                    return new Dictionary<ChartSelectionItem, GraphSeries>();
                }
                return theSeries;
            }
        }
        /// <summary>
        /// Scales raw history values to the units named in ChartItemTranslation. Chart types not
        /// matched here pass through unchanged.
        /// </summary>
        private double CalculatedValue(ChartTranslationItem chartTranslationItem, HistoryPoint historyPoint)
        {
            if (IsTemperatureItem(chartTranslationItem))
            {
                // Translates to the device unit and rounds to whole degrees away from zero. A
                // translated 22.5 becomes 23, and -22.5 becomes -23. The call is made for Celsius
                // as well.
                return Math.Round(TemperatureTranslator.TranslateTemperature(Device.TempUnit, historyPoint.Value), 0, MidpointRounding.AwayFromZero);
            }
            else if (IsCondensationFanRpm(chartTranslationItem))
            {
                // Matches the "x100 1/min" unit label. A raw 2450 is plotted as 24.5.
                return Math.Round(historyPoint.Value / 100.0, 2);
            }
            else if (IsVoltage(chartTranslationItem))
            {
                // A raw 2304 is plotted as 230.4.
                return Math.Round(historyPoint.Value / 10.0, 2);
            }
            else if (IsPower(chartTranslationItem))
            {
                // A raw 1850 is plotted as 1.85.
                return Math.Round(historyPoint.Value / 1000.0, 2);
            }
            return historyPoint.Value;
        }
        /// <summary>
        /// Only the cooling power types listed here are divided by 1000.
        /// </summary>
        private bool IsPower(ChartTranslationItem chartTranslationItem)
        {
            return chartTranslationItem.ChartType.Equals(ChartType.CurrentCoolingPowerAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.CurrentCoolingPowerMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.CurrentCoolingPowerMax) ||
                                chartTranslationItem.ChartType.Equals(ChartType.CurrentCoolingPowerLive);
        }

        private bool IsVoltage(ChartTranslationItem chartTranslationItem)
        {
            return chartTranslationItem.ChartType.Equals(ChartType.InputVoltageAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.InputVoltageMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.InputVoltageMax);
        }
        private static bool IsCondensationFanRpm(ChartTranslationItem chartTranslationItem)
        {
            return chartTranslationItem.ChartType.Equals(ChartType.RPMCondensationFanAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.RPMCondensationFanMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.RPMCondensationFanMax);
        }
        /// <summary>
        /// Only the temperature types listed here are converted to the device unit. Setpoint types
        /// are not in the list and stay raw.
        /// </summary>
        private static bool IsTemperatureItem(ChartTranslationItem chartTranslationItem)
        {
            return chartTranslationItem.ChartType.Equals(ChartType.TemperatureAmbientAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureAmbientMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureAmbientMax) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureCondensationAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureCondensationMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureCondensationMax) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureEvaporationAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureEvaporationMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureEvaporationMax) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureExternalAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureExternalMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureExternalMax) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureInsideAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureInsideMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureInsideMax) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureSuctionAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureSuctionMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureSuctionMax) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureWaterInletAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureWaterInletMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureWaterInletMax) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureWaterOutletAvg) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureWaterOutletMin) ||
                                chartTranslationItem.ChartType.Equals(ChartType.TemperatureWaterOutletMax);
        }
        /// <summary>
        /// get charts for a miniChiller (slightly different in a standard chiller)
        /// </summary>
        public override IDictionary<ChartSelectionItem, GraphSeries> LiveMeasurementChartsCustomer
        {
            // Rebuilt on every read. All live series share one Live/Absolute key, and image
            // indices start at 1 in dictionary order.
            get
            {
                ChartSelectionItem counterItem = new ChartSelectionItem()
                {
                    ChartAssignment = DefaultChartAssignment.Live,
                    ChartSampleRate = ChartSampleRate.Live,
                    ChartTimeReference = ChartTimeReference.Absolute
                };
                // Replaced on every read, in the same order as the series.
                this.LiveMeasurementItems = new List<ValueDefinition>();
                ReleaseLiveSeries();
                Dictionary<ChartSelectionItem, GraphSeries> theSeries = new Dictionary<ChartSelectionItem, GraphSeries>()
                {
                    { counterItem, new GraphSeries(true) },
                };
                int index = 1;
                foreach (var ma in LiveChartItemTranslationCustomer)
                {
                    // Enum.Parse throws ArgumentException when a key is not a ValueDefinition
                    // name.
                    ValueDefinition definition = (ValueDefinition)Enum.Parse(typeof(ValueDefinition), ma.Key);
                    LiveMeasurementItems.Add(definition);
                    // Alarms has no numeric datapoint, so it gets an AlarmDataSeries fed
                    // only by ValueChanged.
                    if (definition.Equals(ValueDefinition.Alarms))
                    {
                        AlarmDataSeries alarmSeries = new AlarmDataSeries(ma.Value.ChartType, ma.Value.ValueUnit, ma.Value.IsSelected, index++);
                        // Every read subscribes the new series to the device. Subscriptions
                        // from the previous read were released above.
                        SubscribeLiveSeries(alarmSeries.ValueChangedHandler);
                        theSeries[counterItem].Add(alarmSeries);
                    }
                    else
                    {
                        // GetDatapoint throws NotImplementedException for a definition without a
                        // case.
                        NumericDataSeries numSeries = new NumericDataSeries(ma.Value.ChartType, this.GetDatapoint(definition).HistoricalValues, ma.Value.ValueUnit, ma.Value.IsSelected, index++);
                        SubscribeLiveSeries(numSeries.ValueChangedHandler);
                        theSeries[counterItem].Add(numSeries);
                    }
                }

                return theSeries;
            }
        }
        /// <summary>
        /// get charts for a Service
        /// </summary>
        public override IDictionary<ChartSelectionItem, GraphSeries> LiveMeasurementChartsService
        {
            // Same as the customer charts, extended with the service entries.
            get
            {
                ChartSelectionItem counterItem = new ChartSelectionItem()
                {
                    ChartAssignment = DefaultChartAssignment.Live,
                    ChartSampleRate = ChartSampleRate.Live,
                    ChartTimeReference = ChartTimeReference.Absolute
                };
                this.LiveMeasurementItems = new List<ValueDefinition>();
                ReleaseLiveSeries();
                Dictionary<ChartSelectionItem, GraphSeries> theSeries = new Dictionary<ChartSelectionItem, GraphSeries>()
                {
                    { counterItem, new GraphSeries(true) },
                };
                int index = 1;
                // Union drops pairs that compare equal as key/value pairs. With the service
                // dictionary empty, the result equals the customer items.
                IEnumerable<KeyValuePair<string, ChartTranslationItem>> allSourceItems = this.LiveChartItemTranslationCustomer.Union(LiveChartItemTranslationService);
                foreach (var ma in allSourceItems)
                {
                    ValueDefinition definition = (ValueDefinition)Enum.Parse(typeof(ValueDefinition), ma.Key);
                    LiveMeasurementItems.Add(definition);
                    if (definition.Equals(ValueDefinition.Alarms))
                    {
                        AlarmDataSeries alarmSeries = new AlarmDataSeries(ma.Value.ChartType, ma.Value.ValueUnit, ma.Value.IsSelected, index++);
                        SubscribeLiveSeries(alarmSeries.ValueChangedHandler);
                        theSeries[counterItem].Add(alarmSeries);
                    }
                    else
                    {
                        NumericDataSeries numSeries = new NumericDataSeries(ma.Value.ChartType, this.GetDatapoint(definition).HistoricalValues, ma.Value.ValueUnit, ma.Value.IsSelected, index++);
                        SubscribeLiveSeries(numSeries.ValueChangedHandler);
                        theSeries[counterItem].Add(numSeries);
                    }
                }

                return theSeries;
            }
        }
        public override List<ValueDefinition> LiveMeasurementItems { get; set; }

        #endregion
        #region methods
        /// <summary>
        /// Maps a definition to the device datapoint used for live charts. Wrapped cases carry the
        /// requested definition in Definition, while direct cases return the device's own object.
        /// Unknown definitions throw NotImplementedException.
        /// </summary>
        public override Datapoint<double> GetDatapoint(ValueDefinition def)
        {
            switch (def)
            {
                case ValueDefinition.CondensatorTemp:
                    return this.BlueEPlusMiniChiller.CondensatorTemp;
                case ValueDefinition.WaterInletTemp:
                    return this.BlueEPlusMiniChiller.WaterInletTemp;
                case ValueDefinition.EvaporatorTemp:
                    return this.BlueEPlusMiniChiller.EvaporatorTemp;
                case ValueDefinition.GasTemp:
                    return this.BlueEPlusMiniChiller.GasTemp;
                case ValueDefinition.WaterflowActual:
                    return this.BlueEPlusMiniChiller.WaterflowActual;
                case ValueDefinition.AmbientTemp:
                    return this.BlueEPlusMiniChiller.AmbientTemp;
                case ValueDefinition.ExternalTemp:
                    return this.BlueEPlusMiniChiller.ExternalTemp;
                case ValueDefinition.CondensatorFanSpeed:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.CondensatorFanSpeed.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.CondensatorFanSpeed.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.CondensatorFanSpeed.Name,
                        Timestamp = this.BlueEPlusMiniChiller.CondensatorFanSpeed.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.CondensatorFanSpeed.Unit,
                        Value = this.BlueEPlusMiniChiller.CondensatorFanSpeed.Value
                    };
                case ValueDefinition.WaterOutletTemp:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.MediumOutletTemp.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.MediumOutletTemp.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.MediumOutletTemp.Name,
                        Timestamp = this.BlueEPlusMiniChiller.MediumOutletTemp.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.MediumOutletTemp.Unit,
                        Value = this.BlueEPlusMiniChiller.MediumOutletTemp.Value
                    };
                case ValueDefinition.Superheat:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.Superheat.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.Superheat.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.Superheat.Name,
                        Timestamp = this.BlueEPlusMiniChiller.Superheat.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.Superheat.Unit,
                        Value = this.BlueEPlusMiniChiller.Superheat.Value
                    };
                case ValueDefinition.ExpansionValvePosition:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.ExpansionValvePosition.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.ExpansionValvePosition.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.ExpansionValvePosition.Name,
                        Timestamp = this.BlueEPlusMiniChiller.ExpansionValvePosition.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.ExpansionValvePosition.Unit,
                        Value = this.BlueEPlusMiniChiller.ExpansionValvePosition.Value
                    };
                case ValueDefinition.InputPower:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.InputPower.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.InputPower.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.InputPower.Name,
                        Timestamp = this.BlueEPlusMiniChiller.InputPower.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.InputPower.Unit,
                        Value = this.BlueEPlusMiniChiller.InputPower.Value
                    };
                case ValueDefinition.CompressorRpm:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.CompressorRpm.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.CompressorRpm.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.CompressorRpm.Name,
                        Timestamp = this.BlueEPlusMiniChiller.CompressorRpm.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.CompressorRpm.Unit,
                        Value = this.BlueEPlusMiniChiller.CompressorRpm.Value
                    };
                case ValueDefinition.CompressorSpeed:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.CompressorSpeed.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.CompressorSpeed.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.CompressorSpeed.Name,
                        Timestamp = this.BlueEPlusMiniChiller.CompressorSpeed.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.CompressorSpeed.Unit,
                        Value = this.BlueEPlusMiniChiller.CompressorSpeed.Value
                    };
                case ValueDefinition.CurrentCoolingPower:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.CurrentCoolingPower.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.CurrentCoolingPower.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.CurrentCoolingPower.Name,
                        Timestamp = this.BlueEPlusMiniChiller.CurrentCoolingPower.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.CurrentCoolingPower.Unit,
                        Value = this.BlueEPlusMiniChiller.CurrentCoolingPower.Value
                    };
                case ValueDefinition.CompressorPower:
                    // The source value is cast to double for the Datapoint<double> result.
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.CompressorPower.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.CompressorPower.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.CompressorPower.Name,
                        Timestamp = this.BlueEPlusMiniChiller.CompressorPower.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.CompressorPower.Unit,
                        Value = (double)this.BlueEPlusMiniChiller.CompressorPower.Value
                    };
                case ValueDefinition.ExternalTemp2:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.ExternalTemp2.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.ExternalTemp2.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.ExternalTemp2.Name,
                        Timestamp = this.BlueEPlusMiniChiller.ExternalTemp2.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.ExternalTemp2.Unit,
                        Value = this.BlueEPlusMiniChiller.ExternalTemp2.Value
                    };
                case ValueDefinition.InputVoltage:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.InputVoltage.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.InputVoltage.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.InputVoltage.Name,
                        Timestamp = this.BlueEPlusMiniChiller.InputVoltage.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.InputVoltage.Unit,
                        Value = (double)this.BlueEPlusMiniChiller.InputVoltage.Value
                    };
                case ValueDefinition.UpTime:
                    return new Datapoint<double>() { Definition = def, Value = this.BlueEPlusMiniChiller.OperatingHours };
                case ValueDefinition.TotalCoolingCapacity:
                    return new Datapoint<double>()
                    {
                        Definition = def,
                        Displayname = this.BlueEPlusMiniChiller.TotalCoolingCapacity2.Displayname,
                        HistoricalValues = this.BlueEPlusMiniChiller.TotalCoolingCapacity2.HistoricalValues,
                        Name = this.BlueEPlusMiniChiller.TotalCoolingCapacity2.Name,
                        Timestamp = this.BlueEPlusMiniChiller.TotalCoolingCapacity2.Timestamp,
                        Unit = this.BlueEPlusMiniChiller.TotalCoolingCapacity2.Unit,
                        Value = this.BlueEPlusMiniChiller.TotalCoolingCapacity2.Value
                    };
                default:
                    throw new NotImplementedException(string.Format("ValueDefinition {0}", def));
            }
        }
        /// <summary>
        /// Code 0 is kept as 0. Every other device code is shifted by MinichillerAlarmCodeOffset
        /// into the display code range.
        /// </summary>
        public override List<AlarmItem> GetDisplayAlarms()
        {
            return (_device.Alarms.Select(a => new AlarmItem(new Prilatix.NorvoLix.Model.Devices.Alarm()
            { Code = a.Code == AlarmCode.NULL ? AlarmCode.NULL : a.Code + MinichillerAlarmCodeOffset, Index = a.Index, ManualReset = a.ManualReset }))).ToList();
        }
        public override int FirmwareUpdateCount
        {
            get
            {
                // Taken from the shared communicator instance, not from this device.
                return NorvoLixCommunicator.Instance.FirmwareUpdateCount;
            }
        }
        public override string ToString()
        {
            return "Blue e+ Chiller [ Name: " + this.Name + "  Serial: " + this.Serial + " ]";
        }

        /// <summary>
        /// Array position is the index into the device MessageConfig flags. Reordering entries
        /// moves flags onto other alarms. The entries are reused and mutated by MessageConfig.
        /// </summary>
        private readonly MsgConfig[] _msgConfiguration = new MsgConfig[]
          {
            new MsgConfig(AlarmCode.mc_pump_error, true, true, true),
            new MsgConfig(AlarmCode.mc_exfan_alarm1, true, true, true),
            new MsgConfig(AlarmCode.mc_check_voltage, true, false, false),
            new MsgConfig(AlarmCode.FilterWashingPosition, true, false, false),
            new MsgConfig(AlarmCode.FiltermatOff, true, false, false),
            new MsgConfig(AlarmCode.FiltermatWeekNote, true, false, true),
            new MsgConfig(AlarmCode.mc_medium_level_warning, true, false, false),
            new MsgConfig(AlarmCode.mc_change_filter, true, false, false),
            new MsgConfig(AlarmCode.HighPressureCompressor, true, false, false),
            new MsgConfig(AlarmCode.HotGasAlarm, true, false, false),
            new MsgConfig(AlarmCode.HotGasCommunicationError, true, false, false),
            new MsgConfig(AlarmCode.mc_inverter_error, true, false, false),
            new MsgConfig(AlarmCode.InverterCommunication, true, false, false),
            new MsgConfig(AlarmCode.LowPressureEvaporation, true, false, false),
            new MsgConfig(AlarmCode.LowTemperatureEvaporation, true, false, false),
            new MsgConfig(AlarmCode.MaximumCompressor, true, false, false),
            new MsgConfig(AlarmCode.MinimumCompressor, true, false, false),
            new MsgConfig(AlarmCode.mc_flow_warning, true, false, false),
            new MsgConfig(AlarmCode.mc_flow_alarm, true, false, false),
            new MsgConfig(AlarmCode.OperationCompletelyCeased, true, false, false),
            new MsgConfig(AlarmCode.OperationCompletelyCeased2, true, false, false),
            new MsgConfig(AlarmCode.OperationCompletelyCeased3, true, false, false),
            new MsgConfig(AlarmCode.OperationCompletelyCeased4, true, false, false),
            new MsgConfig(AlarmCode.Superheat, true, false, false),
            new MsgConfig(AlarmCode.SuctiontemperatureTooLow, true, false, false),
            new MsgConfig(AlarmCode.WaitingTimeCompressorProtection, true, false, false),
            new MsgConfig(AlarmCode.WaterFlow, true, false, false),
            new MsgConfig(AlarmCode.ExternalTemperatureCondensation, true, false, false),
            new MsgConfig(AlarmCode.FanCondensationTemperature, true, false, false),
            new MsgConfig(AlarmCode.HighPressureCondensation, true, false, false),
            new MsgConfig(AlarmCode.HighTemperatureCondensation, true, false, false),
            new MsgConfig(AlarmCode.mc_overload, true, false, false),
            new MsgConfig(AlarmCode.InternalTemperature, true, true, true),
            new MsgConfig(AlarmCode.TemperatureEvaporator, true, false, false),
            new MsgConfig(AlarmCode.mc_medium_temp_too_high, true, false, false),
            new MsgConfig(AlarmCode.TemperatureOutsideOperatingRange, true, false, false),
            new MsgConfig(AlarmCode.TemperatureWaterInlet, true, false, false),
            new MsgConfig(AlarmCode.ModbusTimeoutMasterMissing, true, false, false),
            new MsgConfig(AlarmCode.RotationspeedCondensationFan, true, false, false),
            new MsgConfig(AlarmCode.Note, true, false, false),
            new MsgConfig(AlarmCode.DewPoint, true, false, false),
            new MsgConfig(AlarmCode.mc_external_temp_tooHigh, true, false, false),
            new MsgConfig(AlarmCode.MaximumInverterPower, true, false, false),
          };
        public override MsgConfig[] MessageConfig
        {
            get
            {
                // A missing flag array, or one with fewer than 32 flags, yields an empty array
                // instead of partly set entries.
                if ((_device.MessageConfig == null) || (_device.MessageConfig.Length < MaxDeviceMessageConfigLength))
                {
                    return new MsgConfig[0];
                }
                // Writes IsActive into the shared entries, so every caller holds the same objects.
                for (int i = 0; i < MaxDeviceMessageConfigLength; i++)
                {
                    _msgConfiguration[i].IsActive = _device.MessageConfig[i];
                }
                return _msgConfiguration;
            }
        }
        /// <summary>
        /// The second argument must equal the array position; it is the alarm's relay index. The
        /// int array lists the device event codes behind that alarm, and Alarms shows them as the
        /// alarm source. An empty array gives "()".
        /// </summary>
        private readonly AlarmRelayConfig[] _relaisConfiguration = new AlarmRelayConfig[]
          {
            new AlarmRelayConfig(AlarmCode.mc_pump_error, 0, new int[]{2}),
            new AlarmRelayConfig(AlarmCode.mc_exfan_alarm1, 1, new int[]{3}),
            new AlarmRelayConfig(AlarmCode.mc_check_voltage, 2, new int[]{74}),
            new AlarmRelayConfig(AlarmCode.FilterWashingPosition, 3, new int[]{6, 37}),
            new AlarmRelayConfig(AlarmCode.FiltermatOff, 4, new int[]{45}),
            new AlarmRelayConfig(AlarmCode.FiltermatWeekNote, 5, new int[]{4}),
            new AlarmRelayConfig(AlarmCode.mc_medium_level_warning, 6, new int[]{7}),
            new AlarmRelayConfig(AlarmCode.mc_change_filter, 7, new int[]{39}),
            new AlarmRelayConfig(AlarmCode.HighPressureCompressor, 8, new int[]{9, 41}),
            new AlarmRelayConfig(AlarmCode.HotGasAlarm, 9, new int[]{68}),
            new AlarmRelayConfig(AlarmCode.HotGasCommunicationError, 10, new int[]{48,49,62,63,64,67}),
            new AlarmRelayConfig(AlarmCode.mc_inverter_error, 11, new int[]{75}),
            new AlarmRelayConfig(AlarmCode.InverterCommunication, 12, new int[]{76}),
            new AlarmRelayConfig(AlarmCode.LowPressureEvaporation, 13, new int[]{77}),
            new AlarmRelayConfig(AlarmCode.LowTemperatureEvaporation, 14, new int[]{78}),
            new AlarmRelayConfig(AlarmCode.MaximumCompressor, 15, new int[]{79}),
            new AlarmRelayConfig(AlarmCode.MinimumCompressor, 16, new int[]{80}),
            new AlarmRelayConfig(AlarmCode.mc_flow_warning, 17, new int[]{81}),
            new AlarmRelayConfig(AlarmCode.mc_flow_alarm, 18, new int[]{82}),
            new AlarmRelayConfig(AlarmCode.OperationCompletelyCeased, 19, new int[]{83}),
            new AlarmRelayConfig(AlarmCode.OperationCompletelyCeased2, 20, new int[]{17,60}),
            new AlarmRelayConfig(AlarmCode.OperationCompletelyCeased3, 21, new int[]{32,33,54,66,73}),
            new AlarmRelayConfig(AlarmCode.OperationCompletelyCeased4, 22, new int[]{18}),
            new AlarmRelayConfig(AlarmCode.Superheat, 23, new int[]{58}),
            new AlarmRelayConfig(AlarmCode.SuctiontemperatureTooLow, 24, new int[]{}),
            new AlarmRelayConfig(AlarmCode.WaitingTimeCompressorProtection, 25, new int[]{47}),
            new AlarmRelayConfig(AlarmCode.WaterFlow, 26, new int[]{11,51,61}),
            new AlarmRelayConfig(AlarmCode.ExternalTemperatureCondensation, 27, new int[]{69}),
            new AlarmRelayConfig(AlarmCode.FanCondensationTemperature, 28, new int[]{84}),
            new AlarmRelayConfig(AlarmCode.HighPressureCondensation, 29, new int[]{85}),
            new AlarmRelayConfig(AlarmCode.HighTemperatureCondensation, 30, new int[]{86}),
            new AlarmRelayConfig(AlarmCode.mc_overload, 31, new int[]{87}),
            new AlarmRelayConfig(AlarmCode.InternalTemperature, 32, new int[]{88}),
            new AlarmRelayConfig(AlarmCode.TemperatureEvaporator, 33, new int[]{89}),
            new AlarmRelayConfig(AlarmCode.mc_medium_temp_too_high, 34, new int[]{90}),
            new AlarmRelayConfig(AlarmCode.TemperatureOutsideOperatingRange, 35, new int[]{91}),
            new AlarmRelayConfig(AlarmCode.TemperatureWaterInlet, 36, new int[]{92}),
            new AlarmRelayConfig(AlarmCode.ModbusTimeoutMasterMissing, 37, new int[]{93, 94}),
            new AlarmRelayConfig(AlarmCode.RotationspeedCondensationFan, 38, new int[]{97}),
            new AlarmRelayConfig(AlarmCode.Note, 39, new int[]{98}),
            new AlarmRelayConfig(AlarmCode.DewPoint, 40, new int[]{99}),
            new AlarmRelayConfig(AlarmCode.mc_external_temp_tooHigh, 41, new int[]{100}),
            new AlarmRelayConfig(AlarmCode.MaximumInverterPower, 42, new int[]{101}),
          };
        public override AlarmRelayConfig[] RelayConfig
        {
            get
            {
                // Both relay arrays must be non-null and hold more than NumberOfAlarms entries,
                // otherwise an empty array is returned. Only AlarmRelay1Config is checked here.
                if ((_device.AlarmRelay1Config == null) || (_device.AlarmRelay1Config.Length <= NumberOfAlarms))
                {
                    return new AlarmRelayConfig[0];
                }
                for (int i = 0; i < NumberOfAlarms; i++)
                {
                    // checkEventGroup gets the whole table and the entry's message number, so it
                    // can evaluate grouped events. Results are written into the shared entries.
                    _relaisConfiguration[i].EnableRelay1 = AlarmRelayConfig.checkEventGroup(_relaisConfiguration, _relaisConfiguration[i].MsgNoInt, _device.AlarmRelay1Config);
                    _relaisConfiguration[i].EnableRelay2 = AlarmRelayConfig.checkEventGroup(_relaisConfiguration, _relaisConfiguration[i].MsgNoInt, _device.AlarmRelay2Config);
                }
                return _relaisConfiguration;
            }
        }
        /// <summary>
        /// Get all alarms of the 'blueEPlus' Miniichiller
        /// </summary>
        public override IList<AlarmItem> Alarms
        {
            // Null device alarms give an empty list. Each alarm gets its source as the active
            // event codes that belong to its relay entry.
            get
            {
                var retVal = new List<AlarmItem>();
                if (_device.Alarms == null) { return retVal; }
                retVal = _device.Alarms.Select(a =>
                {
                    // A copy, so that SetMinichillerAlarm shifts the item's code, not the device's.
                    return new AlarmItem(new Prilatix.NorvoLix.Model.Devices.Alarm() { Code = a.Code, Index = a.Index, ManualReset = a.ManualReset });
                }).ToList();
                foreach (var item in retVal)
                {
                    try
                    {
                        // Must run before the lookup, because the lookup reads AlarmCode
                        // afterwards.
                        item.SetMinichillerAlarm();
                        // First throws InvalidOperationException when no relay entry has this
                        // code. The catch logs it, and the item keeps no AlarmSource.
                        var lookupCode = _relaisConfiguration.First(rc => rc.Code == item.AlarmCode).MsgNoDevice;

                        var eventCodes = this._device.ActiveEvents.Select(e => (int)e.Code);
                        // Active events {9, 41, 5} against the entry {9, 41} give "(9,41)". No
                        // overlap gives "()".
                        var associatedAlarmCodes = eventCodes.Intersect(lookupCode);
                        item.AlarmSource = "(" + string.Join(",", associatedAlarmCodes) + ")";
                    }
                    catch (Exception ex)
                    {
                        Logger.GetLogger(this, "MinichillerItem").Warn("No relay config for alarm code" + item.AlarmCode + ": " + ex.Message);
                    }
                }
                // Only alarms whose code is 83 or lower are returned, including those whose lookup
                // failed.
                return retVal.Where(ai => ai.AlarmCode <= AlarmCode.mc_medium_pressure_low).ToList();
            }
        }
        /// <summary>
        /// Rebuilt on every read, so the second entry follows the current RegulationMode.
        /// ExpulsionTemp gives the ExpulsionTemp key with ExpulsionTempLive. Any other mode gives
        /// ExternalTemp with ExternalTempLive.
        /// </summary>
        private Dictionary<string, ChartTranslationItem> LiveChartItemTranslationCustomer => new Dictionary<string, ChartTranslationItem>
            {
                {
                    ValueDefinition.AmbientTemp.ToString(),
                    new ChartTranslationItem()
                    {
                        ChartType = ChartType.AmbientTempLive,
                        ChartSampleRate = ChartSampleRate.Live,
                        ChartDefaultAssignment = new []{ DefaultChartAssignment.Live },
                        IsSelected = true,
                        ValueUnit = "CurrentSelectedTempUnit"
                    }
                },
                {
                    ((BlueEPlusMiniChiller as Minichiller).RegulationMode == RegulationMode.ExpulsionTemp ? ValueDefinition.ExpulsionTemp.ToString() : ValueDefinition.ExternalTemp.ToString()),
                    new ChartTranslationItem()
                    {
                        ChartType = ((BlueEPlusMiniChiller as Minichiller).RegulationMode != RegulationMode.ExpulsionTemp ? ChartType.ExternalTempLive : ChartType.ExpulsionTempLive),
                        ChartSampleRate = ChartSampleRate.Live,
                        ChartDefaultAssignment = new []{ DefaultChartAssignment.Live },
                        IsSelected = true,
                        ValueUnit = "CurrentSelectedTempUnit"
                    }
                },
                {
                    ValueDefinition.WaterInletTemp.ToString(),
                    new ChartTranslationItem()
                    {
                        ChartType = ChartType.WaterInletTempLive,
                        ChartSampleRate = ChartSampleRate.Live,
                        ChartDefaultAssignment = new []{ DefaultChartAssignment.Live },
                        IsSelected = true,
                        ValueUnit = "CurrentSelectedTempUnit"
                    }
                },
                {
                    ValueDefinition.EvaporatorTemp.ToString(),
                    new ChartTranslationItem()
                    {
                        ChartType = ChartType.EvaporatorTempLive,
                        ChartSampleRate = ChartSampleRate.Live,
                        ChartDefaultAssignment = new []{ DefaultChartAssignment.Live },
                        IsSelected = true,
                        ValueUnit = "CurrentSelectedTempUnit"
                    }
                },
                {
                    ValueDefinition.GasTemp.ToString(),
                    new ChartTranslationItem()
                    {
                        ChartType = ChartType.GasTempLive,
                        ChartSampleRate = ChartSampleRate.Live,
                        ChartDefaultAssignment = new []{ DefaultChartAssignment.Live },
                        IsSelected = true,
                        ValueUnit = "CurrentSelectedTempUnit"
                    }
                },
                {
                    ValueDefinition.Alarms.ToString(),
                    new ChartTranslationItem()
                    {
                        ChartType = ChartType.DisplayAlarmsLive,
                        ChartSampleRate = ChartSampleRate.Live,
                        ChartDefaultAssignment = new []{ DefaultChartAssignment.Live },
                        IsSelected = true,
                        ValueUnit = ""
                    }
                }
            };
        /// <summary>
        /// Empty, so the service live charts show the same series as the customer ones.
        /// </summary>
        private static readonly Dictionary<string, ChartTranslationItem> LiveChartItemTranslationService = new Dictionary<string, ChartTranslationItem>{};
        /// <summary>
        /// Keys must match the names of the device values. ".last24h" keys feed the Daily charts
        /// and ".currentHour" keys the Hourly ones. ChartType drives the scaling in
        /// CalculatedValue, and ValueUnit is the label shown.
        /// </summary>
        private static readonly Dictionary<string, ChartTranslationItem> ChartItemTranslation = new Dictionary<string, ChartTranslationItem>
        {
          #region Temperature and consumtion 1800s
          {
            "Prilatix.logs.temperatureCondensation.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureCondensationAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureCondensation.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureCondensationMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureCondensation.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureCondensationMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
           {
            "Prilatix.logs.RPMCondensationFan.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCondensationFanAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x100 1/min"
            }
          },
          {
            "Prilatix.logs.RPMCondensationFan.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCondensationFanMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x100 1/min"
            }
          },
          {
            "Prilatix.logs.RPMCondensationFan.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCondensationFanMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "x100 1/min"
            }
          },
          {
            "Prilatix.logs.EEV.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.EEV.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyMin,
              ChartSampleRate = ChartSampleRate.Daily ,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.EEV.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
           {
            "Prilatix.logs.temperatureSetpoint.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSetpointAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureSetpoint.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSetpointMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureSetpoint.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSetpointMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.pumpStatus.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.PumpStatusAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.pumpStatus.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.PumpStatusMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.pumpStatus.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.PumpStatusMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
           {
            "Prilatix.logs.temperatureInside.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterOutletAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureInside.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterOutletMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureInside.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterOutletMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
           {
            "Prilatix.logs.temperatureWaterIn.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterInletAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Max },
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureWaterIn.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterInletMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Max },
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureWaterIn.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterInletMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Max },
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.waterflow.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.WaterflowAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "l/min"
            }
          },
          {
            "Prilatix.logs.waterflow.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.WaterflowMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "l/min"
            }
          },
          {
            "Prilatix.logs.waterflow.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.WaterflowMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "l/min"
            }
          },
          {
            "Prilatix.logs.temperatureEvaporation.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureEvaporationAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureEvaporation.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureEvaporationMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureEvaporation.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureEvaporationMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
           {
            "Prilatix.logs.temperatureSuction.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSuctionAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureSuction.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSuctionMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureSuction.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSuctionMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
           {
            "Prilatix.logs.superheat.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.SuperheatAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "K"
            }
          },
          {
            "Prilatix.logs.superheat.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.SuperheatMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "K"
            }
          },
          {
            "Prilatix.logs.superheat.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.SuperheatMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "K"
            }
          },
           {
            "Prilatix.logs.RPMCompressor.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCompressorAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "1/min"
            }
          },
          {
            "Prilatix.logs.RPMCompressor.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCompressorMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "1/min"
            }
          },
          {
            "Prilatix.logs.RPMCompressor.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCompressorMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "1/min"
            }
          },
           {
            "Prilatix.logs.inputVoltage.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.InputVoltageAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x10 V"
            }
          },
          {
            "Prilatix.logs.inputVoltage.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.InputVoltageMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x10 V"
            }
          },
          {
            "Prilatix.logs.inputVoltage.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.InputVoltageMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x10 V"
            }
          },
           {
            "Prilatix.logs.currentCoolingPower.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.CurrentCoolingPowerAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "W"
            }
          },
          {
            "Prilatix.logs.currentCoolingPower.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.CurrentCoolingPowerMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "W"
            }
          },
          {
            "Prilatix.logs.currentCoolingPower.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.CurrentCoolingPowerMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Precision,
                                              DefaultChartAssignment.Utilization,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "W"
            }
          },
          {
            "Prilatix.logs.temperatureAmbient.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureAmbientAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureAmbient.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureAmbientMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureAmbient.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureAmbientMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
           {
            "Prilatix.logs.temperatureExternal.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureExternalAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureExternal.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureExternalMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureExternal.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureExternalMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature,
                                              DefaultChartAssignment.Condenser,
                                              DefaultChartAssignment.Efficiency,
                                              DefaultChartAssignment.Max},
              IsSelected = true,
               ValueUnit = "CurrentSelectedTempUnit"
            }
          },
           {
            "Prilatix.logs.utilization.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.UtilizationAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization},
              IsSelected = true,
              ValueUnit = "%"
            }
          },
          {
            "Prilatix.logs.utilization.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.UtilizationMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization},
              IsSelected = true,
              ValueUnit = "%"
            }
          },
          {
            "Prilatix.logs.utilization.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.UtilizationMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization},
              IsSelected = true,
              ValueUnit = "%"
            }
          },
           {
            "Prilatix.logs.efficiency.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.efficiency.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.efficiency.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
           {
            "Prilatix.logs.motorCurrent.last24h.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.MotorCurrentAvg,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new DefaultChartAssignment[]{},
              IsSelected = true,
              ValueUnit = "A"
            }
          },
          {
            "Prilatix.logs.motorCurrent.last24h.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.MotorCurrentMin,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new DefaultChartAssignment[]{},
              IsSelected = true,
              ValueUnit = "A"
            }
          },
          {
            "Prilatix.logs.motorCurrent.last24h.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.MotorCurrentMax,
              ChartSampleRate = ChartSampleRate.Daily,
              ChartDefaultAssignment = new DefaultChartAssignment[]{},
              IsSelected = true,
              ValueUnit = "A"
            }
          },
          #endregion
          #region Temperature and consumtion hourly
          {
            "Prilatix.logs.temperatureCondensation.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureCondensationAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.Condenser, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureCondensation.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureCondensationMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.Condenser, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureCondensation.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureCondensationMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.Condenser, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.RPMCondensationFan.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCondensationFanAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser, DefaultChartAssignment.Utilization, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x100 1/min"
            }
          },
          {
            "Prilatix.logs.RPMCondensationFan.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCondensationFanMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser, DefaultChartAssignment.Utilization, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x100 1/min"
            }
          },
          {
            "Prilatix.logs.RPMCondensationFan.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCondensationFanMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser, DefaultChartAssignment.Utilization, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x100 1/min"
            }
          },
          {
            "Prilatix.logs.EEV.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV, DefaultChartAssignment.Utilization, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.EEV.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV, DefaultChartAssignment.Utilization, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.EEV.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV, DefaultChartAssignment.Utilization, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.temperatureSetpoint.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSetpointAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization, DefaultChartAssignment.Precision, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureSetpoint.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSetpointMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization, DefaultChartAssignment.Precision, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureSetpoint.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSetpointMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization, DefaultChartAssignment.Precision, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.pumpStatus.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.PumpStatusAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.pumpStatus.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.PumpStatusMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.pumpStatus.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.PumpStatusMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.temperatureInside.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterOutletAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureInside.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterOutletMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureInside.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterOutletMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureWaterIn.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterInletAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Precision, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureWaterIn.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterInletMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Precision, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureWaterIn.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureWaterInletMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Precision, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.waterflow.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.WaterflowAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow, DefaultChartAssignment.EEV, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "l/min"
            }
          },
          {
            "Prilatix.logs.waterflow.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.WaterflowMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow, DefaultChartAssignment.EEV, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "l/min"
            }
          },
          {
            "Prilatix.logs.waterflow.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.WaterflowMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Flow, DefaultChartAssignment.EEV, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "l/min"
            }
          },
          {
            "Prilatix.logs.temperatureEvaporation.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureEvaporationAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureEvaporation.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureEvaporationMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureEvaporation.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureEvaporationMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureSuction.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSuctionAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureSuction.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSuctionMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureSuction.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureSuctionMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.EEV, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.superheat.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.SuperheatAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "K"
            }
          },
          {
            "Prilatix.logs.superheat.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.SuperheatMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "K"
            }
          },
          {
            "Prilatix.logs.superheat.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.SuperheatMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.EEV, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "K"
            }
          },
          {
            "Prilatix.logs.RPMCompressor.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCompressorAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x100 1/min"
            }
          },
          {
            "Prilatix.logs.RPMCompressor.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCompressorMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x100 1/min"
            }
          },
          {
            "Prilatix.logs.RPMCompressor.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.RPMCompressorMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x100 1/min"
            }
          },
          {
            "Prilatix.logs.inputVoltage.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.InputVoltageAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x 10 V"
            }
          },
          {
            "Prilatix.logs.inputVoltage.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.InputVoltageMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x 10 V"
            }
          },
          {
            "Prilatix.logs.inputVoltage.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.InputVoltageMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "x 10 V"
            }
          },
          {
            "Prilatix.logs.currentCoolingPower.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.CurrentCoolingPowerAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "kW"
            }
          },
          {
            "Prilatix.logs.currentCoolingPower.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.CurrentCoolingPowerMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "kW"
            }
          },
          {
            "Prilatix.logs.currentCoolingPower.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.CurrentCoolingPowerMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Condenser, DefaultChartAssignment.Precision, DefaultChartAssignment.Utilization, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "kW"
            }
          },
          {
            "Prilatix.logs.temperatureAmbient.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureAmbientAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.Condenser, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureAmbient.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureAmbientMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.Condenser, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureAmbient.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureAmbientMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.Condenser, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureExternal.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureExternalAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.Condenser, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureExternal.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureExternalMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.Condenser, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.temperatureExternal.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.TemperatureExternalMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Temperature, DefaultChartAssignment.Condenser, DefaultChartAssignment.Efficiency, DefaultChartAssignment.Max},
              IsSelected = true,
              ValueUnit = "CurrentSelectedTempUnit"
            }
          },
          {
            "Prilatix.logs.utilization.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.UtilizationAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization},
              IsSelected = true,
              ValueUnit = "%"
            }
          },
          {
            "Prilatix.logs.utilization.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.UtilizationMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization},
              IsSelected = true,
              ValueUnit = "%"
            }
          },
          {
            "Prilatix.logs.utilization.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.UtilizationMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Utilization},
              IsSelected = true,
              ValueUnit = "%"
            }
          },
          {
            "Prilatix.logs.efficiency.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.efficiency.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.efficiency.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.EfficiencyMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new []{DefaultChartAssignment.Efficiency},
              IsSelected = true,
              ValueUnit = String.Empty
            }
          },
          {
            "Prilatix.logs.motorCurrent.currentHour.avg",
            new ChartTranslationItem()
            {
              ChartType = ChartType.MotorCurrentAvg,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new DefaultChartAssignment[]{},
              IsSelected = true,
              ValueUnit = "A"
            }
          },
          {
            "Prilatix.logs.motorCurrent.currentHour.min_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.MotorCurrentMin,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new DefaultChartAssignment[]{},
              IsSelected = true,
              ValueUnit = "A"
            }
          },
          {
            "Prilatix.logs.motorCurrent.currentHour.max_val",
            new ChartTranslationItem()
            {
              ChartType = ChartType.MotorCurrentMax,
              ChartSampleRate = ChartSampleRate.Hourly,
              ChartDefaultAssignment = new DefaultChartAssignment[]{},
              IsSelected = true,
              ValueUnit = "A"
            }
          },
          #endregion
         }; // end active minichiller charts
        #endregion

    }
}
