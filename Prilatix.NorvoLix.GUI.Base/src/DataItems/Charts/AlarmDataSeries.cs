/*
 * Chart series for alarm points. It keeps the selected point, shows that point's alarm count as
 * the legend and its headlines as the tooltip, and shows "--" when nothing is selected.
 */
using Infragistics.Controls.Charts;
using System.Collections.ObjectModel;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
    public class AlarmDataSeries : DataSeriesBase
    {
        public override void SetCurrentItem(DataPointBase item)
        {
            // Any point that is not an AlarmDataPoint becomes null here, so the legend and tooltip
            // fall back to "--".
            CurrentItem = item as AlarmDataPoint;

            // All three notifications are needed because the legend and tooltip getters are
            // computed from CurrentItem.
            OnPropertyChanged("CurrentItem");
            OnPropertyChanged("LegendText");
            OnPropertyChanged("ToolTipText");
        }

        public override string LegendText => CurrentItem == null ? "--" : CurrentItem.ValueCount.ToString();

        public override string ToolTipText => CurrentItem == null ? "--" : CurrentItem.ToString();

        public override sealed DataPointBase CurrentItem { get; set; }

        public override sealed ObservableCollection<DataPointBase> Values { get; set; }

        public AlarmDataSeries(ChartType type, string unit, bool visibility, int index)
            : base()
        {
            UseInterpolation = true;
            MarkerType = MarkerType.None;
            Type = type;
            Title = Type.GetType().Name + "_" + Type.ToString();
            Visibility = visibility;

            if (Values == null)
            {
                Values = new ObservableCollection<DataPointBase>();
            }

            // Index 2 yields the resource key "Color.ChartLine2".
            ChartColor = $"Color.ChartLine{index}";
        }
    }
}
