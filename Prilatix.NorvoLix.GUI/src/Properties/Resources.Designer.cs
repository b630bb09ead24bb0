namespace Prilatix.NorvoLix.GUI.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The program's own strings (Resources.resx), looked up in the current UI culture.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Prilatix.NorvoLix.GUI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string FLASH_SERVICE_DATA => ResourceManager.GetString("FLASH_SERVICE_DATA", Culture);

        internal static string UPDATES_DOWNLOAD_SOFTWARE => ResourceManager.GetString("UPDATES_DOWNLOAD_SOFTWARE", Culture);

        internal static string UPDATES_INSTALL_SOFTWARE => ResourceManager.GetString("UPDATES_INSTALL_SOFTWARE", Culture);
    }
}
