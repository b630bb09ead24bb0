namespace Prilatix.NorvoLix.Base.Diagnostics
{
    using System.IO;

    using log4net;
    using log4net.Config;

    public static class Logger
    {
        private const string LOG_FILE = "log4net.xml";

        /// <summary>
        /// Create Logger
        /// </summary>
        static Logger()
        {
            XmlConfigurator.Configure(new FileInfo(Logger.LOG_FILE));
        }


        /// <summary>
        /// Add log class type 
        /// </summary>
        public static ILog GetLogger(this object instance, string member)
        {
            return LogManager.GetLogger(instance.GetType().FullName + "." + member);
        }

    }


    public static class Log
    {
        public static bool DebugEnable = true;
        /// <summary>
        /// Shows the communication with UpDevice Stack
        /// </summary>
        public static bool CommunicationBytes = Log.DebugEnable;

        /// <summary>
        /// Shows the communication status with all CAN and prilatix stack based commands
        /// </summary>
        public static bool Communication = Log.DebugEnable;

        /// <summary>
        /// Show update process
        /// </summary>
        public static bool Update = Log.DebugEnable ? false : false;

        /// <summary>
        /// Show number of bytes to be upload send
        /// </summary>
        public static bool Device = Log.DebugEnable ? false : false;

        public static bool RdFileParser = Log.DebugEnable ? false : false;
    }
}
