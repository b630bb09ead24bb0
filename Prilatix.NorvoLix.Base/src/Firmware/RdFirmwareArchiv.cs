using System.Collections.Generic;
using Prilatix.NorvoLix.Base.Diagnostics;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net;
using System.IO;
using System.Linq;

namespace Prilatix.NorvoLix.Base.Firmware
{
    public class RdFirmwareArchiv
    {
        /// <summary>
        /// Physical path to firmware archive
        /// </summary>
        public string ArchivPath;
        /// <summary>
        /// Name of zip-archive from the download server
        /// </summary>
        public string FileName;

        /// <summary>
        /// Stores all available firmwares. A firmware can not be downloaded, but available from list via file
        /// </summary>
        public Dictionary<string, RdFirmware> AvailableFirmwares;
        /// <summary>
        /// Count of available firmwares in archive
        /// </summary>
        public int FirmwareCount => AvailableFirmwares.Count;

        public DateTime LastUpdate;

        private bool _isPrilatixDotComReachable;

        #region Variables

        private int availableDownloads = -2; // count of available downloads, -1 error, -2 not initialized 

        #endregion
        /// <summary>
        /// Default constructor initializes all paths and creates the directory if it does not exist.
        /// </summary>
        public RdFirmwareArchiv(string archivPath)
        {
            try
            {
                // App.config's DownloadPortalAddress can point the portal at another server, as in NorvoLixCommunicator.
                string portal = ConfigurationManager.AppSettings["DownloadPortalAddress"];
                _isPrilatixDotComReachable = Dns.GetHostEntry(portal == null ? "www.downloads.example" : new Uri(portal).Host).AddressList.Any();
            }
            catch (Exception)
            {
                _isPrilatixDotComReachable = false;
            }

            //get lastUpdate from xml
            RdFirmwarePersistence firmwarePersistence = new RdFirmwarePersistence();
            firmwarePersistence.Load();
            LastUpdate = firmwarePersistence.LastUpdate;
            ArchivPath = archivPath;
            try
            {
                Directory.CreateDirectory(ArchivPath);
            }
            catch (Exception e)
            {
                Logger.GetLogger(this, "RdFirmwareArchiv").Warn("Could not create directory " + ArchivPath + " . " + Environment.NewLine + e.Message);
            }
            AvailableFirmwares = new Dictionary<string, RdFirmware>();
            Refresh(); // Read in existing tar files

        }

        /// <summary>
        /// Returns the firmware instance at index
        /// </summary>
        /// <param name="index">Index-number of firmware instance in firmware archive</param>
        /// <returns></returns>
        public RdFirmware GetFirmware(int index)
        {
            return AvailableFirmwares.ElementAt(index).Value;
        }
        /// <summary>
        /// Gets the RdFirmware instance of the specified file name.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public RdFirmware GetFirmware(string filename)
        {
            if (!AvailableFirmwares.ContainsKey(filename))
                return null;
            return AvailableFirmwares[filename];
        }
        /// <summary>
        /// Adds a firware from a given full path file name. The added firmware could be invalid.
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public string AddFirmware(string fullPath)
        {
            
            string fileName = Path.GetFileName(fullPath);
            if (AvailableFirmwares.ContainsKey(Path.GetFileName(fileName))) // Already exists
                return fileName;
          
            RdFirmware firmware = new RdFirmware(fullPath);

            if (firmware.FileState != RdFileState.OK)
            {
                RemoveFile(fileName);
                return null;
            }
            // Copy firmware to archiv
            if (!Path.GetDirectoryName(fullPath).Equals(ArchivPath))
            {
                firmware.CopyTo(ArchivPath);
            }

            AvailableFirmwares.Add(firmware.InfoDataFileName, firmware);
            return firmware.InfoDataFileName;



        }

        public int CheckUpdates(string uri)
        {
            return CheckUpdates(false, uri);
        }

        /// <summary>
        /// Checks the availability of remote available firmwares compared to local avialbale firmwares
        /// </summary>
        /// <returns>Count of available downloads</returns>
        public int CheckUpdates(bool force, string uri)
        {
            // check connection to the download server
            if (!_isPrilatixDotComReachable)
            {
                return 0;
            }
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
                    if (!AvailableFirmwares.ContainsKey(item.LocalFileName) || !File.Exists(Path.Combine(RdSpecialFolder.FirmwareArchivePath, item.LocalFileName)))
                        availableDownloads++;
                }
                return availableDownloads;

            }
            catch (WebException e)
            {
                Logger.GetLogger(this, "CheckUpdates").Error("Checking for new firmware failed.", e);
                availableDownloads = 0;
            }
            catch (JsonReaderException e)
            {
                Logger.GetLogger(this, "CheckUpdates").Error("Checking for new firmware failed.", e);
                availableDownloads = 0;
            }
            return availableDownloads;
        }


        public bool Download(string fwUri, string rlUri)
        {
            CipDownloader cipdl = new CipDownloader();
            if (!cipdl.DownloadFiles(fwUri, rlUri))
                return false;
            foreach (PrilatixCIPRequestEntry entry in cipdl.CipRequestEntries)
            {

                string localPath = GetArchiveFilePath(entry.LocalFileName);
                if (localPath == null)
                {
                    Logger.GetLogger(this, "RdFirmwareArchiv").Warn("Skipping download with invalid file name " + entry.LocalFileName);
                    continue;
                }
                if (!File.Exists(localPath))
                {
                    Logger.GetLogger(this, "RdFirmwareArchiv").Info("Download" + entry.LocalFileName);
                    PrilatixCIPConnection.DownloadFile(entry.Download, localPath);
                }
                if (AvailableFirmwares.ContainsKey(entry.LocalFileName))
                {
                    AvailableFirmwares[entry.LocalFileName].IsLocalFile = false;
                }

            }

            Refresh();
            RdFirmwarePersistence fw = new RdFirmwarePersistence();
            LastUpdate = DateTime.Now;
            fw.LastUpdate = LastUpdate;
            fw.Save();

            return true;
        }


        /// <summary>
        /// Returns the full path of a file in the firmware archive folder, or null if the name points outside of it.
        /// </summary>
        private static string GetArchiveFilePath(string fileName)
        {
            string archiveDir = RdSpecialFolder.FirmwareArchivePath;
            string baseDir = string.IsNullOrEmpty(archiveDir) ? Directory.GetCurrentDirectory() : Path.GetFullPath(archiveDir);
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        /// <summary>
        /// Looks for new firmware archives in the firmware archiv folder. Newly found firmwares are listed as virtual firmwares.
        /// </summary>
        public void Refresh()
        {
            AvailableFirmwares.Clear();
            var sollelin_upgFileList = Directory.GetFiles(RdSpecialFolder.FirmwareArchivePath, "*sollelin_upg*.tar").ToList();
            sollelin_upgFileList.AddRange(Directory.GetFiles(RdSpecialFolder.FirmwareArchivePath, "*chiller_upg*.tar").ToList());
            sollelin_upgFileList.AddRange(Directory.GetFiles(RdSpecialFolder.FirmwareArchivePath, "*scu_upg*.tar").ToList());
            string[] files = sollelin_upgFileList.ToArray();
            Array.Sort(files);
            Array.Reverse(files);
            foreach (string file in files)
            {
                AddFirmware(file);
            }
        }

        /// <summary>
        /// Removes a file from firmware archive
        /// </summary>
        /// <param name="fileName"></param>
        public void RemoveFile(string fileName)
        {
            if (File.Exists(Path.Combine(RdSpecialFolder.FirmwareArchivePath, fileName)))
            {
                try
                {
                    File.Delete(Path.Combine(RdSpecialFolder.FirmwareArchivePath, fileName));
                    File.Delete(Path.Combine(RdSpecialFolder.FirmwareArchivePath, fileName.Replace(".tar", ".xml")));
                    AvailableFirmwares.Remove(fileName);
                }
                catch (Exception e)
                {
                    Logger.GetLogger(this, "RdFirmwareArchiv").Info("Error while removing firmware archive file " + fileName + " failed." + Environment.NewLine + e.Message + Environment.NewLine + e.StackTrace);
                }
            }
        }
    }
}
