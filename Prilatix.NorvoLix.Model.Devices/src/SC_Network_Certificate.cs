/*
 * Certificate action: do nothing, or clear the active, the inactive or both.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum SC_Network_Certificate
    {
        doNothing = 0,
        clearActive = 1,
        clearInactive = 2,
        clearBoth = 3,
    }
}
