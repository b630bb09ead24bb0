namespace Prilatix.NorvoLix.Base
{
    using System;
    using System.IO;

    /// <summary>
    /// Folders of the firmware archive, the software archive and the update logs. They lie in the
    /// common application data folder, so every user of the machine shares them.
    /// </summary>
    public static class RdSpecialFolder
    {
        internal static readonly string AppDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppFileSystemData.AppNameShort);

        /// <summary>Folder of the firmware packages (*.tar) and their release notes</summary>
        public static string FirmwareArchivePath = Path.Combine(AppDataPath, "Firmware");

        /// <summary>Folder of the software updates (NorvoLix_V*.zip) and their release notes</summary>
        public static string SoftwareArchivePath = Path.Combine(AppDataPath, "Software");

        /// <summary>Folder of the update reports and patch logs</summary>
        public static string LogPath = Path.Combine(AppDataPath, "Log");
    }
}
