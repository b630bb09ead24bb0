/*
 * Chart point holding a list of alarms: the alarm count is its value count, and its text is the
 * alarm headlines, one per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
    public class AlarmDataPoint : DataPoint<List<AlarmItem>>
    {
        public AlarmDataPoint(DateTime date, TimeSpan operatingTime, bool beforeRestart, List<AlarmItem> value, string unit) : base(date, operatingTime, beforeRestart, value, unit)
        {
        }

        public override int ValueCount => Value.Count;

        public override string ToString()
        {
            // The empty case is checked first because Aggregate without a seed throws on an empty
            // list. Headlines A and B give "A\nB".
            return ValueCount == 0 ? String.Empty : Value.Select((ai) => ai.Headline).Aggregate((current, next) => $"{current}\n{next}");
        }
    }
}
