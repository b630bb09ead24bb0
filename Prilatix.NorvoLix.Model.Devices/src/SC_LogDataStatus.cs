/*
 * Log data status: Busy is 0, Ready is 1.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum SC_LogDataStatus
    {
        Busy,
        Ready
    }

}
