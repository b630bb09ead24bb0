/*
 * Two values: Start is 0 and therefore the default, and Stop is 1.
 */
namespace Prilatix.NorvoLix.GUI.Base.Messages
{
  public enum State
  {
    Start, Stop
  }
}
