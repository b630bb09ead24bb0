/*
 * Plain pair of a measurement's name and its unit.
 */
namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    public class MeasurementItem
    {
        public string Name { get; set; }

        public string Unit { get; set; }
    }
}
