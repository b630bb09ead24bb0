/*
 * Log kinds daily and hourly history, numbered 0 and 1, unlike SC_LogTypeCMD's 1 and 2.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum SC_LogType
    {
        dailyHistory,
        hourlyHistory
    }
}
