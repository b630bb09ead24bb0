/*
 * Absolute is 0, so a default-initialized value reads as Absolute.
 */
namespace Prilatix.NorvoLix.GUI.Base
{
  public enum ChartTimeReference
  {
    Absolute,
    Relative
  }
}
