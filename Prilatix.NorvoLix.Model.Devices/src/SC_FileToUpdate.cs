namespace Prilatix.NorvoLix.Model.Devices
{
    /// <summary>
    /// Target of an update transfer.
    /// </summary>
    public enum SC_FileToUpdate
    {
        /// <summary>
        /// Updates the main controller's software/firmware 
        /// </summary>
        sw_controller,

        /// <summary>
        /// 	Updates the display's software/firmware 
        /// </summary>
        sw_display,

        /// <summary>
        /// Updates the device's certificate 
        /// </summary>
        certificate

    }
}
