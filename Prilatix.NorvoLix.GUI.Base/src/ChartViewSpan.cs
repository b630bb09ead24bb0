/*
 * Chart view spans, from Day (0, the default) to Year (3).
 */
namespace Prilatix.NorvoLix.GUI.Base
{
  public enum ChartViewSpan
  {
    Day,
    Week,
    Month,
    Year
  }
}
