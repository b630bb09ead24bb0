/*
 * Chart sampling granularities, with implicit values 0 to 3 in declared order.
 */
namespace Prilatix.NorvoLix.GUI.Base
{
  public enum ChartSampleRate
  {
    Daily,
    Hourly,
    Live,
    Monthly
  }
}
