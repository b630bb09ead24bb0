/*
 * Chart series of numeric points, built from a history dictionary keyed by timestamp. Each entry
 * becomes a NumericDataPoint carrying its operating time, reboot flag, value and the series unit.
 * The first point is preselected, or a zero placeholder when the history is empty. The chart later
 * moves the selection through SetCurrentItem, which raises change notifications so the legend and
 * tooltip update.
 */
using Infragistics.Controls.Charts;
using Prilatix.NorvoLix.Model.Devices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
    public class NumericDataSeries : DataSeriesBase
    {
        public String Unit { get; set; }

        /// <summary>
        /// The legend and tooltip show the same formatted value; a null or non-numeric selection
        /// shows "--".
        /// </summary>
        public override string LegendText => !(CurrentItem is NumericDataPoint) ? "--" : ((NumericDataPoint)CurrentItem).ToString();

        public override string ToolTipText => !(CurrentItem is NumericDataPoint) ? "--" : ((NumericDataPoint)CurrentItem).ToString();

        public override sealed DataPointBase CurrentItem { get; set; }

        public override sealed ObservableCollection<DataPointBase> Values { get; set; }

        public NumericDataSeries(ChartType type, IDictionary<DateTime, HistoryPoint> values, String unit, bool visibility, int index) : base()
        {
            UseInterpolation = true;
            MarkerType = MarkerType.None;
            Unit = unit;
            Type = type;
            Title = Type.GetType().Name + "_" + Type.ToString();
            Visibility = visibility;
             
            if (Values == null)
            {
                Values = new ObservableCollection<DataPointBase>();
            }

            // Points are added in the dictionary's enumeration order; no sorting is done here.
            foreach (NumericDataPoint point in values.Select((p) =>  new NumericDataPoint(p.Key, p.Value.OperatingTime, p.Value.BeforeReboot, p.Value.Value, unit)))
            {
                Values.Add(point);
            }

            // An empty history still yields a selected point at the current time with value 0 and
            // no unit, so the legend reads "0.00 " rather than "--".
            CurrentItem = Values.Count == 0 ? new NumericDataPoint(DateTime.Now, new TimeSpan(0), false, 0d, String.Empty) : (NumericDataPoint)Values.First<DataPointBase>();
            ChartColor = $"Color.ChartLine{index}";
        }

        #region Infragistics interface

        public override void SetCurrentItem(DataPointBase item)
        {
            // For any other point type, as yields null, which the getters display as "--".
            CurrentItem = item as NumericDataPoint;

            OnPropertyChanged("CurrentItem");
            OnPropertyChanged("LegendText");
            OnPropertyChanged("ToolTipText");
        }

        #endregion
    }
}
