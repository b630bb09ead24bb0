/*
 * Abstract base for one chart series. Subclasses supply the points, the legend and tooltip texts
 * and the current item, while this class keeps the display settings. Callers pass each updated
 * ValueDefinition to ValueChangedHandler, which forwards it to the ValueChanged callback only when
 * it matches the series' ChartType. GraphSeries calls SetCurrentItem to track the point under the
 * mouse.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Infragistics.Controls.Charts;
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
    public abstract class DataSeriesBase : INotifyPropertyChanged
    {
        /// <summary>
        /// This is a plain delegate field rather than an event, so assigning it with = replaces any
        /// earlier handler; it is invoked with this series' Type and the matching definition.
        /// </summary>
        public Action<ChartType, ValueDefinition> ValueChanged;

        /// <summary>
        /// GraphSeries passes null here to clear the selection, for example when the pointer leaves
        /// the chart, so implementations must accept null.
        /// </summary>
        public abstract void SetCurrentItem(DataPointBase item);

        /// <summary>
        /// Text displayed in the chart legend.
        /// </summary>
        public abstract string LegendText { get; }

        public abstract string ToolTipText { get; }

        public bool Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                _visibility = value;
                OnPropertyChanged("Visibility");
            }
        }


        /// <summary>
        /// Implemented by subclasses; SetCurrentItem is the entry point GraphSeries uses, not this
        /// setter.
        /// </summary>
        public abstract DataPointBase CurrentItem { get; set; }


        public bool UseInterpolation { get; set; }

        public MarkerType MarkerType { get; set; }

        /// <summary>
        /// Series start out visible; setting Visibility raises PropertyChanged with the explicit
        /// name "Visibility".
        /// </summary>
        private bool _visibility = true;

        /// <summary>
        /// Raises ValueChanged when this series' ChartType name starts with the definition's name.
        /// InnerTemp (the Minichiller's medium outlet datapoint) also reaches MediumOutletTempLive,
        /// and Alarms the alarm series DisplayAlarmsLive.
        /// </summary>
        public void ValueChangedHandler(ValueDefinition def)
        {
            if (ValueDefinition.InnerTemp == def && ChartType.MediumOutletTempLive == Type)
                ValueChanged?.Invoke(Type, def);
            if (ValueDefinition.Alarms == def && ChartType.DisplayAlarmsLive == Type)
                ValueChanged?.Invoke(Type, def);
            // This test runs whether or not one of the two special cases above matched. StartsWith
            // compares the enum names with the current culture. Neither special pair also matches
            // by prefix ("DisplayAlarmsLive" does not start with "Alarms"), so each of those pairs
            // fires only once.
            if (Type.ToString().StartsWith(def.ToString()))
                if (ValueChanged != null)
                    ValueChanged.Invoke(Type, def);
        }

        public ChartType Type { get; set; }

        /// <summary>
        /// Collection of data points.
        /// </summary>
        public abstract ObservableCollection<DataPointBase> Values { get; set; }

        public string ChartColor { get; set; }

        public string Title { get; set; }

        #region InotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Because of CallerMemberName, a parameterless call from a property passes that property's
        /// name; the Visibility setter passes its name explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
