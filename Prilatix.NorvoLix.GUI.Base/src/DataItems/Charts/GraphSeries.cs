/*
 * Stored ranges (From/To, OtStart/OtEnd, Minimum/Maximum) notify through OnPropertyChanged when
 * set. The ...Max/...Min extremes are recomputed from every point of every series on each read and
 * raise no notification. ResetCurrentItem and SetCurrentItem are mouse handlers for a
 * XamDataChart: they map the pointer to a data point, or to null, and push it into each series'
 * SetCurrentItem.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Infragistics.Controls.Charts;
using Prilatix.NorvoLix.GUI.Base.Util;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
    /// <summary>
    /// Collection of chart series plus the shared time, operating-hour and value ranges that the
    /// chart axes bind to. The collection's own PropertyChanged carries the notifications for these
    /// range properties too.
    /// </summary>
    public class GraphSeries : ObservableCollection<DataSeriesBase>
    {
        private bool _isAbsolute;
        private SeriesTemplateSelector _seriesTemplateSelector;
        private XAxisLableSelector _xAxisLableSelector;
        private DateTime _from;
        private DateTime _to;
        private double _otStart;
        private double _otEnd;

        public GraphSeries(bool isLive)
        {
            // A live graph is relative, so IsAbsolute is false; any other graph is absolute.
            IsAbsolute = !isLive;
            
        }

        public bool IsAbsolute
        {
            get
            {
                return _isAbsolute;
            }

            set
            {
                _isAbsolute = value;
                OnPropertyChanged("IsAbsolute");
            }
        }

        public SeriesTemplateSelector SeriesTemplateSelector
        {
            get
            {
                // The selector is created on first read and the same instance is returned
                // afterwards, because the field is assigned only here.
                return _seriesTemplateSelector ?? (_seriesTemplateSelector = new SeriesTemplateSelector());
            }
        }

        public XAxisLableSelector XAxisLableSelector
        {
            get
            {
                // This selector is also created lazily on first read and then reused.
                return _xAxisLableSelector ?? (_xAxisLableSelector = new XAxisLableSelector());
            }
        }

        public DateTime From
        {
            get
            {
                return _from;
            }

            set
            {
                _from = value;
                OnPropertyChanged("From");
            }
        }

        public DateTime DateTimeMax
        {
            get
            {
                // Takes the latest Date in each series, then the latest across all series.
                // Enumerable.Max throws InvalidOperationException if there are no series or if any
                // series has no values.
                return this.Items.Select(ds => ds.Values.Select(dp => dp.Date).Max()).Max();
            }
        }

        public DateTime To
        {
            get
            {
                return _to;
            }

            set
            {
                _to = value;
                OnPropertyChanged("To");
            }
        }

        public DateTime DateTimeMin
        {
            get
            {
                // Uses the same two-level scan as DateTimeMax, but with Min, and throws the same
                // exception on empty input.
                return this.Items.Select(ds => ds.Values.Select(dp => dp.Date).Min()).Min();
            }
        }

        public double OtStart
        {
            get
            {
                return _otStart;
            }

            set
            {
                _otStart = value;
                OnPropertyChanged("OtStart");
            }
        }

        public double OtEnd
        {
            get
            {
                return _otEnd;
            }

            set
            {
                _otEnd = value;
                OnPropertyChanged("OtEnd");
            }
        }

        public double OtEndMax
        {
            get
            {
                // Works in hours through OperatingTimeHours; for example, a point with 90 minutes
                // of OperatingTime counts as 1.5.
                return this.Items.Select(ds => ds.Values.Select(dp => dp.OperatingTimeHours).Max()).Max();
            }
        }

        public double OtEndMin
        {
            get
            {
                // Lower counterpart of OtEndMax over the same hour values, with the same exception
                // when a sequence is empty.
                return this.Items.Select(ds => ds.Values.Select(dp => dp.OperatingTimeHours).Min()).Min();
            }
        }

        public double Minimum
        {
            get
            {
                return _minimum;
            }

            set
            {
                _minimum = value;
                OnPropertyChanged("Minimum");
            }
        }

        public double Maximum
        {
            get
            {
                return _maximum;
            }

            set
            {
                _maximum = value;
                OnPropertyChanged("Maximum");
            }
        }

        /// <summary>
        /// These back Minimum and Maximum for the value axis; both are 0 until set.
        /// </summary>
        private double _minimum;
        private double _maximum;


        public void ResetCurrentItem(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Expects sender to be a XamDataChart and each line series' DataContext to be a
            // SeriesDataContext. Only items that are NumericDataSeries get their current item
            // cleared.
            var chart = sender as XamDataChart;
            foreach (LineSeries ls in chart.Series.OfType<LineSeries>())
            {
                NumericDataSeries nds = (ls.DataContext as SeriesDataContext).Item as NumericDataSeries;
                if (nds != null)
                {
                    nds.SetCurrentItem(null);
                }
            }
        }

        public void SetCurrentItem(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var chart = sender as XamDataChart;
            foreach (var series in chart.Series.OfType<CategorySeries>())
            {
                // The position is taken relative to each series separately, so each series
                // resolves its own item under the pointer.
                var position = e.GetPosition(series);
                object item = series.GetItemFromSeriesPixel(position);
                var worldPos = series.ToWorldPosition(position);
                // These two indices bracket the pointer's world position along the category axis.
                var idx0 = series.GetPreviousOrExactIndex(worldPos, false);
                var idx1 = series.GetNextOrExactIndex(worldPos, false);

                // When the previous-or-exact and next-or-exact indices are equal, the found item
                // is dropped and the series receives null.
                if (idx0 == idx1)
                {
                    item = null;
                }

                DataSeriesBase dataSeries = (series.DataContext as SeriesDataContext).Item as DataSeriesBase;
                if (dataSeries != null)
                {
                    // An item that is not a DataPointBase becomes null through the as cast, which
                    // clears the series' current item.
                    dataSeries.SetCurrentItem(item as DataPointBase);
                }
            }
        }

        #region INotifyPropertyChanged

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Raises the collection's inherited PropertyChanged, the same event
            // ObservableCollection uses for Count and the indexer. The setters pass explicit
            // names, so CallerMemberName only applies to parameterless calls.
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
