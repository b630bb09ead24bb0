/*
 * Drives a live measurement chart for the selected device: Start and Stop tell the communicator to
 * begin or end a measurement and flip `_measuring`, which gates both command states and data
 * processing. On a device change any running measurement is stopped, the chart for the current
 * license level is looked up, and `ValueChanged` is hooked on each of its series. While measuring,
 * each value change appends the newest history point on the UI dispatcher, widens the chart's
 * time, operating-time and value ranges, and keeps an alarm track along the bottom. `SaveFile`
 * exports every live item's history, plus the alarm track, as semicolon-separated text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems.Charts;
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX.ContentMenuPanel;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class LongtermMeasurementViewModel : NorvoLixViewModelBase
    {
        /// <summary>
        /// Shared by the Start/Stop enable checks and `ValueChanged`. It is set only by the two
        /// commands and by a device change, so data arriving before Start or after Stop is ignored.
        /// </summary>
        private bool _measuring = false;

        /// <summary>
        /// A fresh list with fresh Save command is built on every read. Save is enabled purely by
        /// `Connected`, independent of whether a measurement is running.
        /// </summary>
        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem>()
                {
                    new ContentMenuItem()
                    {
                        Command = StartCommand,
                        Content = "",
                        Icon = "Icon.Start",
                    },
                    new ContentMenuItem()
                    {
                        Command = new RelayCommand(o => SaveFile(), p => Connected),
                        Icon = "Icon.Save",
                    },
                     new ContentMenuItem()
                    {
                        Command = StopCommand,
                        Content = "",
                        Icon = "Icon.Stop",
                    },
                };
            }
        }

        /// <summary>
        /// Each read returns a new `RelayCommand`. The enable check reads `_measuring` when
        /// evaluated, so the state lives in the field, not in the command instance.
        /// </summary>
        public System.Windows.Input.ICommand StartCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        // Measures the device's `LiveMeasurementItems`; `_measuring` is set only
                        // after the call returns, so an exception here leaves Start enabled.
                        NorvoLixCommunicator.Instance.StartMeasurement(SelectedDevice.LiveMeasurementItems, 10);
                        this._measuring = true;
                    },
                    p => !_measuring && Connected);
            }
        }

        /// <summary>
        /// Mirror of Start: enabled only while measuring and connected, and it clears `_measuring`
        /// after the stop call.
        /// </summary>
        public System.Windows.Input.ICommand StopCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        NorvoLixCommunicator.Instance.StopMeasurement();
                        this._measuring = false;
                    },
                    p => this._measuring && Connected);
            }
        }

        /// <summary>
        /// Enumerated as a set of series and also carries the shared axis bounds (`From`/`To`,
        /// `OtStart`/`OtEnd`, `Minimum`/`Maximum`) that `ValueChanged` recomputes.
        /// </summary>
        public GraphSeries CurrentChart { get; set; }

        public DefaultChartAssignment ChartAssignment
        {
            get
            {
                return DefaultChartAssignment.Live;
            }
        }

        /// <summary>
        /// The measurement is stopped before anything else, so points for the old device cannot
        /// reach the new chart.
        /// </summary>
        public override void OnEventHandler(SelectedDeviceChanged e)
        {
            base.OnEventHandler(e);
            _measuring = false;
            NorvoLixCommunicator.Instance.StopMeasurement();

            if (this.SelectedDevice != null)
            {
                ChartSelectionItem chartSelectionItem = new ChartSelectionItem
                {
                    ChartAssignment = DefaultChartAssignment.Live,
                    ChartSampleRate = ChartSampleRate.Live,
                    ChartTimeReference =  Prilatix.NorvoLix.GUI.Base.ChartTimeReference.Absolute
                };
                // The two license checks are independent. With any other level, `CurrentChart`
                // keeps the chart of the previous device.
                if(this.LicenseLevel == Prilatix.NorvoLix.GUI.Base.LicenseLevel.Customer)
                {
                    this.CurrentChart = this.SelectedDevice.LiveMeasurementChartsCustomer[chartSelectionItem];
                }
                if (this.LicenseLevel == Prilatix.NorvoLix.GUI.Base.LicenseLevel.Service)
                {
                    this.CurrentChart = this.SelectedDevice.LiveMeasurementChartsService[chartSelectionItem];
                }

                
                // A missing chart returns before the change notification, so the view is not told
                // about the new `CurrentChart`.
                if (CurrentChart == null)
                {
                    return;
                }
                // Each series' ValueChanged is subscribed on every device change; a handler
                // attached earlier is removed first, so it runs once.
                foreach(var s in this.CurrentChart)
                {
                    s.ValueChanged -= ValueChanged;
                    s.ValueChanged += ValueChanged;
                }
            }
            // Also reached when no device is selected, leaving the last chart in place but
            // re-announced.
            OnPropertyChanged("CurrentChart");
        }

        /// <summary>
        /// Handler for a series' value change; `type` picks the series to append to and `def` the
        /// device datapoint to read. `First` throws if no series in `CurrentChart` has that type.
        /// </summary>
        private void ValueChanged(ChartType type, ValueDefinition def)
        {
            if(!_measuring)
            {
                return;
            }
            var serie = this.CurrentChart.First(c => c.Type.Equals(type));

                        // `Dispatcher.Invoke` runs the block on the UI thread and waits for it, so
                        // the series collections and bounds are only changed there.
                        Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (serie is NumericDataSeries data)
                                {
                                    if (SelectedDevice == null)
                                    {
                                        return;
                                    }
                                    var datapoint = this.SelectedDevice.GetDatapoint(def);
                                    HistoryPoint value;
                                    // The newest history entry is the one with the largest key.
                                    // Without history, a point is built from the datapoint's
                                    // current timestamp and value.
                                    if (datapoint.HistoricalValues.Count > 0)
                                    {
                                        value = datapoint.HistoricalValues
                                            .OrderBy(p => p.Key)
                                            .Last().Value;
                                    }
                                    else
                                    {
                                        value = new HistoryPoint();
                                        value.Date = datapoint.Timestamp;
                                        value.Value = datapoint.Value;

                                    }

                                    var tempUnit = SelectedDevice.Device.TempUnit.Equals(TemperatureUnit.Celsius) ? Resources.temperatureUnitString_Celsius : Resources.tempertureUnitString_Fahrenheit;
                                    var currentValue = value.Value;
                                    var fahrenheitValue = value.Value;
                                    if (SelectedDevice.Device.TempUnit.Equals(TemperatureUnit.Fahrenheit))
                                    {
                                        currentValue = TemperatureTranslator.TranslateTemperature(TemperatureUnit.Fahrenheit,
                                            value.Value);
                                    }
                                    // Series whose unit is the marker "CurrentSelectedTempUnit"
                                    // get the value converted to the device's temperature unit and
                                    // labelled with it. Other series keep the raw value and their
                                    // own unit.
                                    var plottedValue = data.Unit.Equals("CurrentSelectedTempUnit") ? currentValue : value.Value;
                                    var plottedUnit = data.Unit.Equals("CurrentSelectedTempUnit") ? tempUnit : data.Unit;
                                    data.Values.Add(new NumericDataPoint(value.Date, value.OperatingTime, value.BeforeReboot, plottedValue,
                                        plottedUnit));


                                    // Bounds are taken over every series, not just the one
                                    // updated. `values` holds at least the point just added, so
                                    // `Min`/`Max` have input. Operating time covers all points,
                                    // alarm points included.
                                    var dates = this.CurrentChart.SelectMany(v => v.Values.OfType<NumericDataPoint>().Select(iv => iv.Date)).ToList();
                                    var values = this.CurrentChart.SelectMany(v => v.Values.OfType<NumericDataPoint>().Select(iv => iv.Value)).ToList();
                                    var ots = this.CurrentChart.SelectMany(v => v.Values.Select(iv => iv.OperatingTime.TotalHours)).ToList();
                                    var plottedMinimum = values.Min();
                                    var plottedMaximum = values.Max();

                                    this.CurrentChart.OtStart = ots.Min();
                                    this.CurrentChart.OtEnd = ots.Max();
                                    this.CurrentChart.From = dates.Min();
                                    this.CurrentChart.To = dates.Max();

                                    // Pads by 10% of the span, rounded up to a whole number.
                                    // Example: values 20 to 30 give a span of 10 and a pad of 1,
                                    // so the axis runs from 19 to 31.
                                    this.CurrentChart.Minimum = Math.Floor(plottedMinimum - (int)Math.Ceiling((plottedMaximum - plottedMinimum) * 0.1));
                                    this.CurrentChart.Maximum = Math.Ceiling(plottedMaximum + (int)Math.Ceiling((plottedMaximum - plottedMinimum) * 0.1));
                                    // With a single value, or all values equal (for example 25 and
                                    // 25), the pad is 0 and both bounds are 25, so they are pushed
                                    // apart to 24 and 26.
                                    if (Math.Abs(this.CurrentChart.Minimum - this.CurrentChart.Maximum) < 0.1)
                                    {
                                        this.CurrentChart.Minimum = this.CurrentChart.Minimum - 1;
                                        this.CurrentChart.Maximum = this.CurrentChart.Maximum + 1;
                                    }

                                    // `First` throws if the chart has no `AlarmDataSeries`.
                                    var alarmSeries = this.CurrentChart.First(c => c is AlarmDataSeries);
                                    if (alarmSeries.Values.Count > 0)
                                    {
                                        var lastAlarmChange = alarmSeries.Values.Select(v => v.Date).Max();
                                        // Alarm points sit 0.5 above the axis minimum. When the
                                        // minimum has moved, which is checked on the first point
                                        // only, every alarm point is shifted to the new baseline.
                                        if (Math.Abs(alarmSeries.Values.First().YAxisValue - 0.5 - this.CurrentChart.Minimum) > 0.001)
                                        {
                                            // Der Alarmwert für alle Alerts muss in den gewünschten Wertebereich gebracht werden
                                            foreach (var al in alarmSeries.Values)
                                            {
                                                al.YAxisValue = this.CurrentChart.Minimum + 0.5;
                                            }
                                        }

                                        // A new alarm point is added only when the newest alarm
                                        // date is over two seconds older than the local clock.
                                        // This throttles the alarm track independently of the data
                                        // rate.
                                        if (DateTime.Now.Subtract(lastAlarmChange) > new TimeSpan(0, 0, 2))
                                        {
                                            var alarms = this.SelectedDevice.GetDisplayAlarms();
                                            // Turns `OtEnd` hours into a `TimeSpan` via ticks.
                                            // Example: `OtEnd` 12.5 gives 12 h 30 min.
                                            DateTime zero = new DateTime();
                                            zero = zero.AddHours(this.CurrentChart.OtEnd);
                                            TimeSpan dateTimeSpan = new TimeSpan(zero.Ticks);
                                            alarmSeries.Values.Add(new AlarmDataPoint(this.CurrentChart.To, dateTimeSpan, false, alarms, string.Empty)
                                            {
                                                YAxisValue = this.CurrentChart.Minimum + 0.5
                                            });
                                        }
                                    }
                                    else
                                    {
                                        var alarms = this.SelectedDevice.GetDisplayAlarms();
                                        DateTime zero = new DateTime();
                                        zero = zero.AddHours(this.CurrentChart.OtEnd);
                                        TimeSpan dateTimeSpan = new TimeSpan(zero.Ticks);
                                        // The first alarm point, when the series is still empty.
                                        // It is dated at the chart's latest data point, `To`, and
                                        // built the same way as above.
                                        alarmSeries.Values.Add(new AlarmDataPoint(this.CurrentChart.To, dateTimeSpan, false, alarms, string.Empty)
                                        {
                                            YAxisValue = this.CurrentChart.Minimum + 0.5
                                        });
                                    }
                                }

                                OnPropertyChanged(null);
                                OnPropertyChanged("CurrentChart");
                            });
            
            // Raised again after the dispatcher block has finished, in addition to the
            // notifications inside it.
            OnPropertyChanged(null);
            OnPropertyChanged("CurrentChart");    
        }

        /// <summary>
        /// Sets `Transfer` to `Running` first, then ends in `None` (cancelled), `Success` or
        /// `Error`.
        /// </summary>
        private void SaveFile()
        {
            this.Transfer = TransferState.Running;
            IDialogService service = new DialogService();
            var path = service.GetSaveFileDialog(Resources.efficiencyPage_saveFileDialogTitle, Resources.saveFileDialog_saveCsvFilterText);

            // A cancelled dialog yields an empty path and ends with None without
            // writing.
            if (string.IsNullOrEmpty(path))
            {
                this.Transfer = TransferState.None;
                return;
            }
            try
            {
                // Unit label such as "[<unit>]". It is used in the header of every non-alarm item.
                string tempUnit = "[" + (SelectedDevice.Device.TempUnit.Equals(TemperatureUnit.Celsius) ? Resources.temperatureUnitString_Celsius : Resources.tempertureUnitString_Fahrenheit) + "]";
                // `FileMode.Create` overwrites an existing file; `Encoding.Unicode` writes UTF-16
                // with a byte order mark.
                using (var file = new FileStream(path, FileMode.Create))
                using (StreamWriter sw = new StreamWriter(file, System.Text.Encoding.Unicode))
                {
                    // One block per live item, in item order: a header row of
                    // date;operatingTime;<item> <unit>;beforeRestart, followed by its rows.
                    foreach (var i in NorvoLixViewModelBase._selectedDevice.LiveMeasurementItems)
                    {
                        if(i == ValueDefinition.Alarms)
                        {
                            // The alarm block is read from the chart's alarm series, not from
                            // device history, so it holds only the points collected while this
                            // chart was measuring. Its value column is the alarm count.
                            sw.WriteLine("{0};{1};{2} {3};{4}", "date", "operatingTime", i, string.Empty, "beforeRestart");
                            foreach (var alarmData in this.CurrentChart.First(c => c is AlarmDataSeries).Values)
                            {
                                sw.WriteLine("{0};{1};{2} {3};{4}", alarmData.Date, alarmData.OperatingTime, alarmData.ValueCount, string.Empty, alarmData.BeforeRestart);
                            }
                        }
                        else
                        {
                            sw.WriteLine("{0};{1};{2} {3};{4}", "date", "operatingTime", i, tempUnit, "beforeRestart");
                            // History is written in the datapoint's own enumeration order. Each
                            // value is converted when the device uses Fahrenheit, and the empty
                            // fourth field leaves a trailing space after the value.
                            foreach (var latestValue in NorvoLixViewModelBase._selectedDevice.GetDatapoint(i).HistoricalValues)
                            {
                                var value = latestValue.Value.Value;
                                if (SelectedDevice.Device.TempUnit.Equals(TemperatureUnit.Fahrenheit))
                                {
                                    value = TemperatureTranslator.TranslateTemperature(TemperatureUnit.Fahrenheit,
                                        latestValue.Value.Value);
                                }
                                sw.WriteLine("{0};{1};{2} {3};{4}", latestValue.Value.Date, latestValue.Value.OperatingTime, value, string.Empty, latestValue.Value.BeforeReboot);
                            }
                        }
                        
                    }
                    // Set inside the using block, so Success is reported before the writer is
                    // flushed and closed; a failure on close still lands in the catch.
                    this.Transfer = TransferState.Success;
                }

            }
            catch (Exception ex)
            {
                // Logs the path and exception, and marks the transfer failed. An exception from
                // the dialog call itself is outside this `try`.
                Logger.GetLogger(this, "SafeFile").ErrorFormat("Failed to export to {0}.\n{1}", path, ex);
                this.Transfer = TransferState.Error;
            }
        }

        /// <summary>
        /// Runs the Stop action directly, so the communicator stop and the reset of `_measuring`
        /// happen on connection loss.
        /// </summary>
        public override void ConnectionLost()
        {
            base.ConnectionLost();
            StopCommand.Execute(this);
        }
    }
}
