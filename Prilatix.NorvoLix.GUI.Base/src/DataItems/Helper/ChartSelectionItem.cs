/*
 * Key for a chart selection made of assignment, sample rate and time reference. Two items are
 * equal only when all three match, and the hash and text are built from the same three values.
 */
namespace Prilatix.NorvoLix.GUI.Base.DataItems.Helper
{
    public class ChartSelectionItem
    {
        public DefaultChartAssignment ChartAssignment { get; set; }

        public ChartSampleRate ChartSampleRate { get; set; }

        public ChartTimeReference ChartTimeReference { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is ChartSelectionItem chartSelectionItem))
            {
                return false;
            }

            if (ChartAssignment == chartSelectionItem.ChartAssignment && ChartSampleRate == chartSelectionItem.ChartSampleRate && ChartTimeReference == chartSelectionItem.ChartTimeReference)
            {
                return true;
            }

            return false;
        }

        protected bool Equals(ChartSelectionItem other)
        {
            if (ChartAssignment == other.ChartAssignment && ChartSampleRate == other.ChartSampleRate && ChartTimeReference == other.ChartTimeReference)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The enum numbers are joined as decimal digits: 1, 2 and 3 give "123", which is
            // parsed to 123.
            return int.Parse($"{(int)ChartAssignment}{(int)ChartSampleRate}{(int)ChartTimeReference}");
        }

        public override string ToString()
        {
            return $"{ChartAssignment}{ChartSampleRate}{ChartTimeReference}";
        }
    }
}
