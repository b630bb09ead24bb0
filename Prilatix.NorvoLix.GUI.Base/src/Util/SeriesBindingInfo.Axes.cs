using Infragistics.Controls.Charts;

namespace Prilatix.NorvoLix.GUI.Base.Util
{
    public partial class SeriesBindingInfo
    {
        /// <summary>
        /// Takes the axes a new series is drawn on. Only category series carry axes; for any other
        /// series both stay as given.
        /// </summary>
        private static void GetAxes(Series series, ref Axis xAxis, ref Axis yAxis)
        {
            if (series is CategorySeries categorySeries)
            {
                xAxis = categorySeries.XAxis;
                yAxis = categorySeries.YAxis;
            }
        }
    }
}
