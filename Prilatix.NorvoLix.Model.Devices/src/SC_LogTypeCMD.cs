namespace Prilatix.NorvoLix.Model.Devices
{
    /// <summary>
    /// Log1 and DailyHistory share the value 1, so a value of 1 prints as either name.
    /// </summary>
    public enum SC_LogTypeCMD
    {
		Log1=1,                     // for Devices without date filters
        DailyHistory =1,            // plain Daily history (about 700 entries)
        HourlyHistory=2             // plain hourly history log with min/max/avg for every hour (about 4.000 memory locations max.)
    }
}
