using System.Globalization;
using System.Resources;

namespace Prilatix.SOLLELIN.Properties
{
    /// <summary>
    /// The device layer's progress messages (Resources.resx beside this file). Looked up in
    /// Culture, or in the current UI culture while Culture is null.
    /// </summary>
    public class Resources
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Prilatix.SOLLELIN.Properties.Resources", typeof(Resources).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string ConnectRemovingOldHistory => ResourceManager.GetString("ConnectRemovingOldHistory", Culture);

        public static string ConnectCreatingHistoryData => ResourceManager.GetString("ConnectCreatingHistoryData", Culture);

        public static string ConnectReadingHistoryData => ResourceManager.GetString("ConnectReadingHistoryData", Culture);

        public static string ConnectReadingHistoryDataComplete => ResourceManager.GetString("ConnectReadingHistoryDataComplete", Culture);
    }
}
