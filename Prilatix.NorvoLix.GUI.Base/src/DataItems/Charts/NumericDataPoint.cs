/*
 * Chart point with one numeric value, so its value count is always 1. Its text is the value with
 * two decimals plus the unit, such as 3.5 and "V" giving "3.50 V".
 */
using System;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Charts
{
    public class NumericDataPoint : DataPoint<double>
    {
        public NumericDataPoint(DateTime date, TimeSpan operatingTime, bool beforeRestart, double value, string unit) : base(date, operatingTime, beforeRestart, value, unit)
        {
        }

        public override int ValueCount => 1;

        public override string ToString()
        {
            return $"{Value:0.00} {Unit}";
        }
    }
}
