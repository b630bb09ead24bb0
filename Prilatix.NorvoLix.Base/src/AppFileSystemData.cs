using System;

namespace Prilatix.NorvoLix.Base
{
    public static class AppFileSystemData
    {
        /// <summary>
        /// Application name
        /// </summary>
        public const String AppName = "BlueEPlusUpdater";
        /// <summary>
        /// Application name for folder path
        /// </summary>
        public const String AppNameShort = "BepUpdater";
    }
}
