namespace Prilatix.NorvoLix.Base.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using Newtonsoft.Json;
    using Prilatix.NorvoLix.Base.Diagnostics;

    /// <summary>
    /// Reads the file lists of the download portal: the update files and their release notes
    /// </summary>
    public class CipDownloader
    {
        /// <summary>
        /// Entries of the lists read by DownloadFiles
        /// </summary>
        public List<PrilatixCIPRequestEntry> CipRequestEntries = new List<PrilatixCIPRequestEntry>();

        /// <summary>
        /// Reads the file list at fileUri and the release notes list at releaseNotesUri (a null uri is skipped).
        /// </summary>
        /// <returns>false if a list could not be read</returns>
        public bool DownloadFiles(String fileUri, String releaseNotesUri)
        {
            CipRequestEntries.Clear();
            try
            {
                foreach (String uri in new[] { fileUri, releaseNotesUri })
                {
                    if (uri == null)
                        continue;
                    PrilatixCIPRequest request = JsonConvert.DeserializeObject<PrilatixCIPRequest>(PrilatixCIPConnection.DownloadString(uri));
                    if (request != null && request.Items != null)
                        CipRequestEntries.AddRange(request.Items);
                }
                return true;
            }
            catch (WebException e)
            {
                Logger.GetLogger(this, "DownloadFiles").Error("Reading the download list failed.", e);
            }
            catch (JsonException e)
            {
                Logger.GetLogger(this, "DownloadFiles").Error("Reading the download list failed.", e);
            }
            return false;
        }
    }
}
