namespace Prilatix.NorvoLix.Model.Devices
{
    /// <summary>
    /// Result of a network check, where 0 means no check was done.
    /// </summary>
    public enum SC_Network_State
    {
        /// <summary>
        /// keine Prüfung / not checked
        /// </summary>
        disabledOrNotChecked = 0, 
        checkedAndOk = 1,
        CheckedButNotOk = 2
    }
}
