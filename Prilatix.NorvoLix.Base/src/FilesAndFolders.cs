namespace Prilatix.NorvoLix.Base
{
    using System.IO;

    /// <summary>
    /// Files and folders the application keeps its settings and data in.
    /// </summary>
    public static class FilesAndFolders
    {
        private static readonly string AppDataPath = RdSpecialFolder.AppDataPath;

        /// <summary>Holds the name of the selected culture (e.g. "de")</summary>
        public static string LANGUAGE_SELECTION_FILE = Path.Combine(AppDataPath, "Language.txt");

        /// <summary>The stored licence</summary>
        public static string LICENSE_FILE = Path.Combine(AppDataPath, "License.lic");

        /// <summary>One sub folder per device saved for offline use</summary>
        public static string OFFLINE_DEVICES_DIRECTORY = Path.Combine(AppDataPath, "OfflineDevices");
    }
}
