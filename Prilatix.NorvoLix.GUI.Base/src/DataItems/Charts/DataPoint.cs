/*
 * Generic base for chart points. The constructor fills in the shared date, operating time, restart
 * flag and unit, and stores one typed value.
 */
using System;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
    public abstract class DataPoint<T> : DataPointBase
    {
        protected DataPoint(DateTime date, TimeSpan operatingTime, bool beforeRestart, T value, string unit)
        {
            Date = date;
            OperatingTime = operatingTime;
            BeforeRestart = beforeRestart;
            Value = value;
            Unit = unit;
        }

        public T Value { get; set; }
    }
}
