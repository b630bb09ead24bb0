namespace Prilatix.NorvoLix.GUI.Base.DataItems.Helper
{
    /// <summary>
    /// How a device value or log series is shown as a chart: its chart type, sample rate, the
    /// charts it goes to by default, whether it starts selected and its unit text.
    /// </summary>
    public class ChartTranslationItem
    {
        public ChartType ChartType { get; set; }

        public ChartSampleRate ChartSampleRate { get; set; }

        public DefaultChartAssignment[] ChartDefaultAssignment { get; set; }

        public bool IsSelected { get; set; }

        public string ValueUnit { get; set; }
    }
}
