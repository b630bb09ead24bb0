namespace Prilatix.NorvoLix.Base.Firmware
{
    using System;

    public partial class RdFireware
    {
        /// <summary>
        /// Define Interface for managing the current firmware repository
        /// </summary>
        public interface IRdArchive
        {
            bool IsVisible { get; set; }
            String FilePath { get; set; }
            String InfoDataFileName { get; set; }
        }
    }
}
