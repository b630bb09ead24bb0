namespace Prilatix.NorvoLix.GUI.Base
{
    /// <summary>
    /// Marker texts shared by the device items.
    /// </summary>
    public static class CommonConstants
    {
        /// <summary>
        /// ValueUnit marker that the charts replace by the device's temperature unit.
        /// </summary>
        public const string CurrentSelectedTempUnit = "CurrentSelectedTempUnit";
    }
}
