using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Base.Firmware;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Prilatix.NorvoLix.Base.Software
{
    /// <summary>
    /// Archive of the software updates (NorvoLix_V&lt;version&gt;.zip) with their release notes in the folders NorvoLix_V&lt;version&gt;
    /// </summary>
    public class RdSoftwareArchive
    {
        /// <summary>
        /// Physical path to software archive
        /// </summary>
        public string ArchivPath;

        /// <summary>
        /// Software updates in the archive, keyed by their version
        /// </summary>
        public Dictionary<string, RdSoftware> AvailableUpdates = new Dictionary<string, RdSoftware>();

        private int availableDownloads = -2; // count of available downloads, -1 error, -2 not initialized 

        public RdSoftwareArchive(string archivPath)
        {
            ArchivPath = archivPath;
            try
            {
                Directory.CreateDirectory(ArchivPath);
            }
            catch (Exception e)
            {
                Logger.GetLogger(this, "RdSoftwareArchive").Warn("Could not create directory " + ArchivPath + " . " + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Counts the files of the download list that are not in the archive
        /// </summary>
        /// <returns>Count of available downloads</returns>
        public int CheckUpdates(bool force, string uri)
        {
            if (availableDownloads != -2 && !force)
            {
                return availableDownloads;
            }
            availableDownloads = -1; //error default
            try
            {
                PrilatixCIPRequest x = JsonConvert.DeserializeObject<PrilatixCIPRequest>(PrilatixCIPConnection.DownloadString(uri));
                availableDownloads = 0;
                foreach (PrilatixCIPRequestEntry item in x.Items)
                {
                    string localPath = GetArchiveFilePath(item.LocalFileName);
                    if (localPath != null && !File.Exists(localPath))
                        availableDownloads++;
                }
            }
            catch (WebException e)
            {
                Logger.GetLogger(this, "CheckUpdates").Error("Checking for new software failed.", e);
                availableDownloads = 0;
            }
            catch (JsonException e)
            {
                Logger.GetLogger(this, "CheckUpdates").Error("Checking for new software failed.", e);
                availableDownloads = 0;
            }
            return availableDownloads;
        }

        /// <summary>
        /// Downloads the files of the software list (unless onlyReleaseNotes) and of the release notes list into the archive
        /// </summary>
        public bool Download(string swUri, string rlUri, bool onlyReleaseNotes)
        {
            CipDownloader cipdl = new CipDownloader();
            if (!cipdl.DownloadFiles(onlyReleaseNotes ? null : swUri, rlUri))
                return false;
            try
            {
                foreach (PrilatixCIPRequestEntry entry in cipdl.CipRequestEntries)
                {
                    string localPath = GetArchiveFilePath(entry.LocalFileName);
                    if (localPath == null)
                    {
                        Logger.GetLogger(this, "Download").Warn("Skipping download with invalid file name " + entry.LocalFileName);
                        continue;
                    }
                    if (!File.Exists(localPath))
                    {
                        Logger.GetLogger(this, "Download").Info("Download " + entry.LocalFileName);
                        Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                        PrilatixCIPConnection.DownloadFile(entry.Download, localPath);
                    }
                }
            }
            catch (WebException e)
            {
                Logger.GetLogger(this, "Download").Error("Downloading software failed.", e);
                return false;
            }
            RefreshAvailableUpdates(UpdateFileNamePattern.NorvoLix);
            return true;
        }

        /// <summary>
        /// Lists the updates in the archive that match the pattern (NorvoLix_V&lt;version&gt;.zip)
        /// </summary>
        public void RefreshAvailableUpdates(string pattern)
        {
            AvailableUpdates.Clear();
            if (!Directory.Exists(ArchivPath))
                return;
            foreach (string file in Directory.GetFiles(ArchivPath, pattern))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                Version version;
                if (!Version.TryParse(name.Substring(name.LastIndexOf("_V") + 2), out version))
                    continue;
                RdSoftware software = new RdSoftware(file);
                software.InfoDataFileName = Path.GetFileName(file);
                software.InfoDataSoftwareFile = file;
                AvailableUpdates[version.ToString()] = software;
            }
        }

        /// <summary>
        /// Returns the full path of a file in the archive folder, or null if the name points outside of it.
        /// </summary>
        private string GetArchiveFilePath(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;
            string baseDir = Path.GetFullPath(ArchivPath);
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }
    }
}
