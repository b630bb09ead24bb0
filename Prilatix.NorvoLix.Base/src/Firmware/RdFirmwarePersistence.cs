/*
 * Keeps the firmware cache, a timestamp plus a list of per-firmware entries, as FirmwareCache.xml
 * in the firmware archive folder. Save serializes the whole object over that file, and Load reads
 * it back into this instance.
 */
namespace Prilatix.NorvoLix.Base.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Xml.Serialization;
    using Prilatix.NorvoLix.Base.Diagnostics;

    /// <summary>
    /// Manage all information
    /// </summary>
    [Serializable()]
    public class RdFirmwarePersistence
    {
        #region properties

        /// <summary>
        /// Starts at a fixed initial timestamp set by the constructor until Load replaces it.
        /// </summary>
        public DateTime LastUpdate;

        [XmlArrayItem("RdFirmwarePersistenceEnrty")]
        public List<RdFirmwarePersistenceEnrty> List = new List<RdFirmwarePersistenceEnrty>();
        #endregion

        public RdFirmwarePersistence()
        {
            this.LastUpdate = new DateTime(2015, 1, 1);
        }

        #region load / save
        public void Save()
        {
            var filepath = Path.Combine(RdSpecialFolder.FirmwareArchivePath, "FirmwareCache.xml");
            var x = new XmlSerializer(typeof(RdFirmwarePersistence));
            // StreamWriter overwrites any existing cache and throws if the archive folder does not
            // exist, because nothing here creates it.
            var writer = new StreamWriter(filepath);
            x.Serialize(writer, this);
            writer.Close();

            // Add security to file
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // On Windows NT platforms the file gains an allow rule granting everyone write and
                // change-permission rights.
                FileSecurity fs = File.GetAccessControl(filepath);
                fs.AddAccessRule(new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.Write | FileSystemRights.ChangePermissions,
                    AccessControlType.Allow));
                File.SetAccessControl(filepath, fs);
            }
        }

        public bool Load()
        {
            try
            {
                if (File.Exists(Path.Combine(RdSpecialFolder.FirmwareArchivePath, "FirmwareCache.xml")))
                {
                    // Deserialize an object. 
                    XmlSerializer s = new XmlSerializer(typeof(RdFirmwarePersistence));
                    // Deserializing into a separate object and then copying its fields keeps this
                    // instance untouched if reading fails partway.
                    RdFirmwarePersistence obj;
                    using (TextReader reader = new StreamReader(Path.Combine(RdSpecialFolder.FirmwareArchivePath, "FirmwareCache.xml")))
                    {
                        obj = (RdFirmwarePersistence)s.Deserialize(reader);
                    }

                    this.LastUpdate = obj.LastUpdate;
                    this.List = obj.List;
                    return true;
                }
            }
            catch(Exception e)
            {
                // Any read or XML error is logged and Load returns false with the previous values
                // kept, just as it does when the file is missing.
                this.GetLogger("RdFirmwarePersistence").Error("Error while loading firmware cache. " + Environment.NewLine + e.Message + Environment.NewLine + e.StackTrace);
            }
            return false;
        }
        #endregion
    }
}
