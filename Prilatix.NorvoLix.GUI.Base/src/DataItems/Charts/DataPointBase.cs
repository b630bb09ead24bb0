using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Prilatix.NorvoLix.GUI.Base.Annotations;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
    /// <summary>
    /// One time-stamped measurement. Subclasses supply the value count and display text.
    /// </summary>
    public abstract class DataPointBase : INotifyPropertyChanged
    {
        public abstract int ValueCount { get; }

        /// <summary>
        /// Date to wich the single value belongs to.
        /// </summary>
        public DateTime Date { get; set; }
        
        /// <summary>
        /// Runtime of the device at the point in time the single value is written.
        /// </summary>
        public TimeSpan OperatingTime { get; set; }

        /// <summary>
        /// Returns operating time in hours as a double
        /// </summary>
        public double OperatingTimeHours
        {
            // Fractional hours, e.g. 1 day 6 h 30 min gives 30.5. No change notification is raised
            // here or for OperatingTime, Date, BeforeRestart or Unit.
            get
            {
                return OperatingTime.TotalHours;
            }
        }

        /// <summary>
        /// Value of the single data point.
        /// </summary>
        private double _yAxisValue;

        /// <summary>
        /// Flag for marking Point as outdated (after restart)
        /// </summary>
        public bool BeforeRestart { get; set; }

        public double YAxisValue {
            get
            {
                return _yAxisValue;
            }

            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                _yAxisValue = value;
                OnPropertyChanged("YAxisValue");
            }
        }

        public string Unit { get; set; }

        protected DataPointBase()
        {

        }
        public abstract override string ToString();

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
