/*
 * Drives a chart page that picks one graph series from the selected device's chart dictionary and
 * sets that series' value bounds and visible time window. The dictionary is read lazily from
 * SelectedDevice and cached in _charts. A device change, leaving the page or a failed reset clears
 * the cache, so the next read fetches it again. ResetPage seeds the selectors from the data, and
 * each selector setter moves the time reference to one flagged as having values in the
 * availability lists. CurrentChart and SetChartViewSpan share the window arithmetic that GoBack
 * and GoForward reuse, and SaveValuesToCsvFile exports the data to CSV.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems.Charts;
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.SOLRIBEX.ContentMenuPanel;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class EfficiencyViewModel : NorvoLixViewModelBase
    {
        private DefaultChartAssignment _chartAssignment = DefaultChartAssignment.Efficiency;
        private List<KeyValuePair<bool, DefaultChartAssignment>> _chartAssignmentList;
        private ChartSampleRate _chartSampleRate = ChartSampleRate.Daily;
        private List<ChartSampleRate> _chartSampleRateList;
        /// <summary>
        /// Cache of SelectedDevice.Charts; null means the next read of Charts fetches it again.
        /// </summary>
        private IDictionary<ChartSelectionItem, GraphSeries> _charts;
        private ChartTimeReference _chartTimeReference;
        private ChartViewSpan _chartViewSpan = ChartViewSpan.Year;
        /// <summary>
        /// Series last returned by CurrentChart; its bounds and window are recomputed only when the
        /// selection maps to a different series.
        /// </summary>
        private GraphSeries _currentChart;

        public EfficiencyViewModel()
        {
            // ChartSelection is the dictionary key that CurrentChart looks up; the selector
            // setters below copy each new value into it.
            ChartSelection = new ChartSelectionItem
            {
                ChartAssignment = DefaultChartAssignment.Efficiency,
                ChartSampleRate = ChartSampleRate.Monthly,
                ChartTimeReference = ChartTimeReference.Absolute
            };
        }

        #region Prop

        public System.Resources.ResourceManager ResMan { get { return Resources.ResourceManager; } }

        public IDictionary<ChartSelectionItem, GraphSeries> Charts
        {
            get
            {
                if (_charts != null)
                    return _charts;

                _charts = SelectedDevice.Charts;
                return _charts;
            }
        }

        public DefaultChartAssignment ChartAssignment
        {
            get { return _chartAssignment; }
            set
            {
                _chartAssignment = value;
                ChartSelection.ChartAssignment = value;

                // If the current time reference is flagged as having no data under the new
                // assignment, switch to the first reference that has data. First throws
                // InvalidOperationException when the list is empty (no charts) or no reference has
                // data; ResetPage catches that.
                if (!ChartTimeReferenceList.First(i => i.Value.Equals(ChartTimeReference)).Key)
                    ChartTimeReference = ChartTimeReferenceList.First(i => i.Key).Value;

                OnPropertyChanged("ChartTimeReferenceList");
                OnPropertyChanged(null);
            }
        }

        public List<KeyValuePair<bool, DefaultChartAssignment>> ChartAssignmentList
        {
            get { return _chartAssignmentList; }
            set
            {
                _chartAssignmentList = value;
                OnPropertyChanged();

            }
        }

        public ChartSampleRate ChartSampleRate
        {
            get { return _chartSampleRate; }
            set
            {
                _chartSampleRate = value;
                ChartSelection.ChartSampleRate = value;
                // Same time-reference correction as in ChartAssignment, done after ChartSelection
                // carries the new rate so the flags reflect it.
                if (!ChartTimeReferenceList.First(i => i.Value.Equals(ChartTimeReference)).Key)
                    ChartTimeReference = ChartTimeReferenceList.First(i => i.Key).Value;
                OnPropertyChanged("ChartTimeReferenceList");
                OnPropertyChanged();
                // The selection key changed, so bindings must read CurrentChart again to get the
                // series for the new rate.
                OnPropertyChanged("CurrentChart");
            }
        }

        public List<KeyValuePair<bool, ChartSampleRate>> ChartSampleRateList
        {
            get
            {
                var intermediatResult = new List<KeyValuePair<bool, ChartSampleRate>>();

                // One reusable selection per time reference under the current assignment; the loop
                // below overwrites their sample rate in place for each rate it tests.
                var localListSelection = Enum.GetValues(typeof(ChartTimeReference))
                    .Cast<ChartTimeReference>()
                    .Select(ctr => new ChartSelectionItem
                    {
                        ChartAssignment = ChartSelection.ChartAssignment,
                        ChartTimeReference = ctr
                    }).ToList();

                if (Charts == null || !Charts.Any())
                    return new List<KeyValuePair<bool, ChartSampleRate>>();

                // Only rates that appear in at least one chart key, under any assignment, are
                // tested.
                foreach (var csr in Enum.GetValues(typeof(ChartSampleRate))
                    .Cast<ChartSampleRate>().Where(csr => Charts.Any(csi => csi.Key.ChartSampleRate == csr)))
                {
                    foreach (var localChartSelection in localListSelection)
                    {
                        localChartSelection.ChartSampleRate = csr;
                        // Lookups use newly built items, so they find entries only if
                        // ChartSelectionItem equality compares the field values.
                        if (!Charts.ContainsKey(localChartSelection))
                            continue;
                        // A rate counts as having data here when the first series of that chart
                        // has any values.
                        intermediatResult.Add(new KeyValuePair<bool, ChartSampleRate>(Charts[localChartSelection].First().Values.Any(), csr));
                    }

                }

                // Rates come in the order their keys enumerate in Charts, and a rate is kept only
                // if it has a chart under the current assignment. Its flag ORs all time
                // references: Daily with no Absolute values but some Relative values yields (true,
                // Daily).
                return Charts.Select(ci => ci.Key.ChartSampleRate).Distinct().Where(csr => intermediatResult.Any(kvp => kvp.Value == csr))
                    .Select(csr => new KeyValuePair<bool, ChartSampleRate>(intermediatResult.Where(ir => ir.Value.Equals(csr)).Aggregate(false, (current, next) => current || next.Key), csr)).ToList();
            }
        }

        public ChartViewSpan ChartViewSpan
        {
            get { return _chartViewSpan; }
            set
            {
                _chartViewSpan = value;
                // Keep the time reference on one with data, then recompute the window because its
                // width depends on the span.
                if (!ChartTimeReferenceList.First(i => i.Value.Equals(ChartTimeReference)).Key)
                    ChartTimeReference = ChartTimeReferenceList.First(i => i.Key).Value;
                // Reading CurrentChart may itself pick and size a new series before this call
                // resizes the window up to today.
                SetChartViewSpan(CurrentChart, DateTime.Now);
                OnPropertyChanged("ChartTimeReferenceList");
                OnPropertyChanged();
            }
        }

        public List<ChartViewSpan> ChartViewSpanList
        {
            get { return Enum.GetValues(typeof(ChartViewSpan)).Cast<ChartViewSpan>().ToList(); }
        }

        public ChartTimeReference ChartTimeReference
        {
            get { return _chartTimeReference; }
            set
            {
                _chartTimeReference = value;
                ChartSelection.ChartTimeReference = value;
                OnPropertyChanged();
                OnPropertyChanged("CurrentChart");
            }
        }

        public List<KeyValuePair<bool, ChartTimeReference>> ChartTimeReferenceList
        {
            get
            {
                var intermediateChartSelection = new ChartSelectionItem
                {
                    ChartAssignment = ChartSelection.ChartAssignment,
                    ChartSampleRate = ChartSelection.ChartSampleRate
                };

                var result = new List<KeyValuePair<bool, ChartTimeReference>>();

                if (Charts == null || !Charts.Any())
                    return result;

                // Entries follow enum order, one per time reference, so the setters' First calls
                // pick the earliest reference that has data.
                foreach (var ctr in Enum.GetValues(typeof(ChartTimeReference)).Cast<ChartTimeReference>())
                {
                    intermediateChartSelection.ChartTimeReference = ctr;
                    // A time reference with no chart for the current assignment and sample rate
                    // is marked as having no data.
                    result.Add(new KeyValuePair<bool, ChartTimeReference>(
                        Charts.ContainsKey(intermediateChartSelection) &&
                        Charts[intermediateChartSelection].First().Values.Any(), ctr));
                }

                return result;
            }
        }

        public ChartSelectionItem ChartSelection { get; set; }

        public override void OnEventHandler(SelectedDeviceChanged e)
        {
            base.OnEventHandler(e);
            // The next read of Charts then loads the new device's charts.
            _charts = null;
        }

        /// <summary>
        /// The current selected chart
        /// </summary>
        public GraphSeries CurrentChart
        {
            get
            {
                // No charts means no series; the navigation properties test for this null.
                if (Charts == null || !Charts.Any())
                    return null;
                // A selection with no matching chart falls back to a copy of the first chart key,
                // which replaces the whole selection.
                if (!Charts.ContainsKey(ChartSelection))
                {
                    // Only ChartSelection is replaced here; the fields behind ChartAssignment,
                    // ChartSampleRate and ChartTimeReference keep their values.
                    var firstKey = Charts.First().Key;
                    ChartSelection = new ChartSelectionItem
                    {
                        ChartAssignment = firstKey.ChartAssignment,
                        ChartSampleRate = firstKey.ChartSampleRate,
                        ChartTimeReference = firstKey.ChartTimeReference
                    };
                }

                // An unchanged series is returned as is, so the window set by GoBack, GoForward or
                // ChartViewSpan is not reset on every read.
                if (Charts[ChartSelection].Equals(_currentChart))
                    return _currentChart;

                _currentChart = Charts[ChartSelection];

                // Only DataPoint<double> values count toward the bounds; with none, min and max
                // stay 0.
                var allValues =
                    _currentChart.SelectMany(v => v.Values.OfType<DataPoint<double>>().Select(iv => iv.Value))
                        .ToList();

                double min = 0;
                double max = 0;

                if (allValues.Any())
                {
                    min = allValues.Min();
                    max = allValues.Max();
                }

                // Runs before the bounds are set; it may switch ChartSampleRate, which raises a
                // CurrentChart change while this getter is still running.
                SetChartViewSpan(_currentChart, DateTime.Now);

                // The padding is 10% of the range rounded up to a whole number: min 12.3 and max
                // 87.9 give a range of 75.6, padding ceil(7.56) = 8, so Minimum floor(4.3) = 4 and
                // Maximum ceil(95.9) = 96.
                _currentChart.Minimum = Math.Floor(min - (int)Math.Ceiling((max - min) * 0.1));
                _currentChart.Maximum = Math.Ceiling(max + (int)Math.Ceiling((max - min) * 0.1));

                // Both bounds are whole numbers, so this only triggers when they are equal, e.g.
                // all values 50 gives 50..50, widened to 49..51.
                if (_currentChart.Maximum - _currentChart.Minimum < 0.1)
                {
                    _currentChart.Minimum -= 1;
                    _currentChart.Maximum += 1;
                }
                return _currentChart;
            }
        }

        private void SetChartViewSpan(GraphSeries chart, DateTime endTime)
        {
            if (chart == null)
                return;
            // The window ends at the last tick of the requested day (23:59:59.9999999), but never
            // on a day after the chart's last data day.
            var timeRelativeToEndTime = endTime.Date > chart.DateTimeMax.Date ? chart.DateTimeMax.Date.AddDays(1).AddTicks(-1) : endTime.Date.AddDays(1).AddTicks(-1);

            TimeSpan fixedViewWidthForInventory;

            switch (ChartViewSpan)
            {
                case ChartViewSpan.Day:
                    // Every width is one tick short of whole days, so a window ending at
                    // 23:59:59.9999999 starts at 00:00:00 (the same day for Day, six days earlier
                    // for Week).
                    fixedViewWidthForInventory = new TimeSpan(1, 0, 0, 0).Add(new TimeSpan(-1));
                    if (ChartSampleRate != ChartSampleRate.Daily)
                    {
                        // Switches to the daily rate only when the series now shown is itself
                        // stored under a daily key. It tests the _currentChart field, not the
                        // chart argument.
                        if (Charts.Where(c => c.Key.ChartSampleRate == ChartSampleRate.Daily).Any(c => c.Value.Equals(_currentChart)))
                            ChartSampleRate = ChartSampleRate.Daily;
                    }
                    break;
                case ChartViewSpan.Week:
                    fixedViewWidthForInventory = new TimeSpan(7, 0, 0, 0).Add(new TimeSpan(-1));
                    break;
                case ChartViewSpan.Month:
                    // Month and year lengths come from the window's end date, so a February view
                    // is 28 or 29 days wide.
                    fixedViewWidthForInventory = new TimeSpan(DateTime.DaysInMonth(timeRelativeToEndTime.Year, timeRelativeToEndTime.Month), 0, 0, 0).Add(new TimeSpan(-1));
                    break;
                default:
                    fixedViewWidthForInventory = new TimeSpan(DateTime.IsLeapYear(timeRelativeToEndTime.Year) ? 366 : 365, 0, 0, 0).Add(new TimeSpan(-1));
                    if (ChartSampleRate != ChartSampleRate.Monthly)
                    {
                        // Year span does the same as Day but for the monthly rate.
                        if (Charts.Where(c => c.Key.ChartSampleRate == ChartSampleRate.Monthly).Any(c => c.Value.Equals(_currentChart)))
                            ChartSampleRate = ChartSampleRate.Monthly;
                    }
                    break;
            }

            var startOfFixedView = timeRelativeToEndTime.Subtract(fixedViewWidthForInventory);
            // A window that would begin before the first data is pinned to DateTimeMin and keeps
            // its full width, so its end can fall mid-day and past DateTimeMax.
            if (startOfFixedView < chart.DateTimeMin)
            {
                startOfFixedView = chart.DateTimeMin;
                timeRelativeToEndTime = startOfFixedView.Add(fixedViewWidthForInventory);
            }

            // The Ot range shifts by the same hours as the date window: an end 48 hours before
            // DateTimeMax gives OtEnd = OtEndMax - 48, and OtStart lies one window width in hours
            // earlier, rounded outward.
            var offset = timeRelativeToEndTime.Subtract(chart.DateTimeMax);
            var otEndMax = chart.OtEndMax + offset.TotalHours;
            var otStart = otEndMax - fixedViewWidthForInventory.TotalHours;

            chart.From = startOfFixedView;
            chart.To = timeRelativeToEndTime;
            chart.OtStart = Math.Floor(otStart);
            chart.OtEnd = Math.Ceiling(otEndMax);
        }

        public RelayCommand GoBackCommand
        {
            // A new command is built on each read; CanGoBack is evaluated when the command asks
            // whether it can run.
            get { return new RelayCommand((a) => GoBack(), (o) => CanGoBack); }
        }

        public void GoBack()
        {
            // One tick before From lies in the previous period, e.g. From at 00:00 gives an end on
            // the prior day, which SetChartViewSpan widens to that day's last tick.
            SetChartViewSpan(CurrentChart, CurrentChart.From.Add(new TimeSpan(-1)));
        }

        public bool CanGoBack
        {
            // Going back is possible while data exists before the window start.
            get { return CurrentChart != null && CurrentChart.DateTimeMin < CurrentChart.From; }
        }

        public RelayCommand GoForwardCommand
        {
            get { return new RelayCommand((a) => GoForward(), (o) => CanGoForward); }
        }

        public void GoForward()
        {
            var now = DateTime.Now;
            TimeSpan fixedViewWidth;
            switch (ChartViewSpan)
            {
                case ChartViewSpan.Day:
                    fixedViewWidth = new TimeSpan(1, 0, 0, 0).Add(new TimeSpan(-1));
                    break;
                case ChartViewSpan.Week:
                    fixedViewWidth = new TimeSpan(7, 0, 0, 0).Add(new TimeSpan(-1));
                    break;
                case ChartViewSpan.Month:
                    // Month and year widths here use today's date, not the window's, unlike
                    // SetChartViewSpan.
                    fixedViewWidth = new TimeSpan(DateTime.DaysInMonth(now.Year, now.Month), 0, 0, 0).Add(new TimeSpan(-1));
                    break;
                default:
                    fixedViewWidth = new TimeSpan(DateTime.IsLeapYear(now.Year) ? 366 : 365, 0, 0, 0).Add(new TimeSpan(-1));
                    break;
            }

            var newTimeRelativeToEndTime = CurrentChart.To.Add(fixedViewWidth);
            // A window pinned at DateTimeMin ends mid-day, so one width is taken back off.
            // Example: Day width, To at 09:59:59.9999999 on day 1 plus one width reaches day 2,
            // and the subtraction returns to day 1, whose end-of-day becomes the new window end.
            if (CurrentChart.To.TimeOfDay < new TimeSpan(1, 0, 0, 0).Add(new TimeSpan(-1))) newTimeRelativeToEndTime = newTimeRelativeToEndTime.Subtract(new TimeSpan(1, 0, 0, 0).Add(new TimeSpan(-1)));
            SetChartViewSpan(CurrentChart, newTimeRelativeToEndTime);

        }

        public bool CanGoForward
        {
            // Going forward is possible while data exists after the window end.
            get { return CurrentChart != null && CurrentChart.DateTimeMax > CurrentChart.To; }
        }

        #endregion

        public override void LeavePage()
        {
            // Drops the cache so returning to the page reads the charts again.
            _charts = null;
        }

        public override void ResetPage()
        {
            // With no charts, the selector lists are emptied and no selection is made.
            if (Charts == null || !Charts.Any())
            {
                try
                {
                    if (ChartAssignmentList != null)
                        ChartAssignmentList.Clear();
                    if (ChartSampleRateList != null)
                        ChartSampleRateList.Clear();
                }
                catch (ArgumentNullException ex)
                {
                    Logger.GetLogger(this, "ResetPage").Error("Error clearing selection list not to bad", ex);
                }
                return;
            }

            ChartAssignmentList = new List<KeyValuePair<bool, DefaultChartAssignment>>();

            var chartAssignments = Charts.Select(ci => ci.Key.ChartAssignment).Distinct().ToList();

            // One entry per chart. Here a chart counts as having data when any of its series has a
            // non-empty Values list, not just the first.
            var intermediateResultCharAssignmentList = Charts.Select(chart =>
                new KeyValuePair<bool, DefaultChartAssignment>
                    (chart.Value.Any(gs => gs.Values != null && gs.Values.Count > 0), chart.Key.ChartAssignment))
                .ToList();

            var finalResult = new List<KeyValuePair<bool, DefaultChartAssignment>>();

            foreach (var chartAssignmnnt in chartAssignments)
            {
                // Each assignment's flag ORs over all its charts, e.g. Efficiency with one empty
                // chart and one filled chart gives (true, Efficiency).
                finalResult.Add(new KeyValuePair<bool, DefaultChartAssignment>(
                    intermediateResultCharAssignmentList.Where(cal => cal.Value.Equals(chartAssignmnnt))
                        .Aggregate(false, (current, next) => current || next.Key), chartAssignmnnt));
            }


            ChartAssignmentList = finalResult;

            _chartSampleRateList = Charts.Select(ci => ci.Key.ChartSampleRate).Distinct().ToList();

            try
            {
                // The rate comes first so the assignment setter checks time references under it.
                // The picks are the last rate with data, in Charts key order, and the first
                // assignment with data. Last and First throw InvalidOperationException when
                // nothing is flagged true.
                ChartSampleRate = ChartSampleRateList.Last(csr => csr.Key).Value;
                ChartAssignment = ChartAssignmentList.First(ca => ca.Key).Value;
                // Day also forces the daily rate when the shown chart is a daily one.
                ChartViewSpan = ChartViewSpan.Day;
            }
            catch (ArgumentNullException ex)
            {
                // Every failure drops the cache and asks bindings to reread CurrentChart, so the
                // page is left without a stale series.
                _charts = null;
                OnPropertyChanged("CurrentChart");
                Logger.GetLogger(this, "ResetPage").Error("Propably no historical data.", ex);
            }
            catch (IndexOutOfRangeException ex)
            {
                _charts = null;
                OnPropertyChanged("CurrentChart");
                Logger.GetLogger(this, "ResetPage").Error("Propably no historical data.", ex);
            }
            catch (InvalidOperationException ex)
            {
                _charts = null;
                OnPropertyChanged("CurrentChart");
                Logger.GetLogger(this, "ResetPage").Error("Propably no historical data.", ex);
            }
            catch (Exception ex)
            {
                _charts = null;
                OnPropertyChanged("CurrentChart");
                Logger.GetLogger(this, "ResetPage").Error("Unknown error", ex);
            }
        }

        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem>
                {
                    new ContentMenuItem
                    {
                        // Two menu entries: a refresh using the base RefreshCommand, and a CSV
                        // export that is always enabled.
                        Command = RefreshCommand,
                        Content = "",
                        Icon = "Icon.Synchronize"
                    },
                    new ContentMenuItem
                    {
                        Command = new RelayCommand(p => SaveValuesToCsvFile(), p => true),
                        Icon = "Icon.Save"
                    }
                };
            }
        }

        private void SaveValuesToCsvFile()
        {
            // Transfer ends as None when the dialog is cancelled, Success after export, or Error
            // on any exception.
            Transfer = TransferState.Running;
            IDialogService dialogService = new DialogService();
            var saveFilePath = dialogService.GetSaveFileDialog(Resources.efficiencyPage_saveFileDialogTitle,
                Resources.saveFileDialog_saveCsvFilterText, _selectedDevice.Name + "_effciencyData");
            if (string.IsNullOrEmpty(saveFilePath))
            {
                Transfer = TransferState.None;
                return;
            }
            try
            {
                SaveAllDataPointsToCsvFile(saveFilePath);
                // The events file reuses the chosen name with "_events" inserted before the last
                // four characters, so "data.csv" becomes "data_events.csv". It is written only
                // after the data file has been saved and the user confirms.
                if (dialogService.GetYesNoDialog(Resources.confirm_eventsExportTitle,
                    Resources.confirm_eventsExportMessage)) SaveEventsToCsvFile(saveFilePath.Insert(saveFilePath.Length - 4, "_events"));

                Transfer = TransferState.Success;
            }
            catch (Exception e)
            {
                Logger.GetLogger(this, "SaveFile").ErrorFormat("Failed to export to {0}.\n{1}", saveFilePath, e);
                Transfer = TransferState.Error;
            }
        }
    }
}
