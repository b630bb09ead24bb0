namespace Prilatix.NorvoLix.Base.Firmware
{
    using System;
    using System.Net;
    using System.Text;

    /// <summary>
    /// Connection to the download portal
    /// </summary>
    public static class PrilatixCIPConnection
    {
        /// <summary>
        /// Reads the text at the given uri
        /// </summary>
        public static String DownloadString(String uri)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                return client.DownloadString(uri);
            }
        }

        /// <summary>
        /// Stores the file at the given uri under path
        /// </summary>
        public static void DownloadFile(String uri, String path)
        {
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(uri, path);
            }
        }
    }
}
