namespace Prilatix.NorvoLix.Base.Firmware
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// File list of the download portal (JSON): { "Items": [ { "LocalFileName": ..., "Download": ... } ] }
    /// </summary>
    public class PrilatixCIPRequest
    {
        public List<PrilatixCIPRequestEntry> Items = new List<PrilatixCIPRequestEntry>();
    }

    /// <summary>
    /// One file of the download portal
    /// </summary>
    public class PrilatixCIPRequestEntry
    {
        /// <summary>Name of the file in the local archive</summary>
        public String LocalFileName;

        /// <summary>URI the file is downloaded from</summary>
        public String Download;
    }
}
