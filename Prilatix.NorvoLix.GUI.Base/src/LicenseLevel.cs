/*
 * License levels: None is 0 and the default, and Service is 2.
 */
namespace Prilatix.NorvoLix.GUI.Base
{
  public enum LicenseLevel
  {
    None,
    Customer,
    Service
  }
}
