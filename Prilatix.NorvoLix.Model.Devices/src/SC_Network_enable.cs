/*
 * Network setting switch: disabled is 0, enabled is 1.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum SC_Network_enable
    {
        disabled = 0,
        enabled = 1
    }
}
