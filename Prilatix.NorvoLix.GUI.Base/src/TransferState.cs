/*
 * None is 0, so default-initialized values read as None rather than Running.
 */
namespace Prilatix.NorvoLix.GUI.Base
{
  public enum TransferState
  {
    None,
    Running,
    Error,
    Success
  }
}
