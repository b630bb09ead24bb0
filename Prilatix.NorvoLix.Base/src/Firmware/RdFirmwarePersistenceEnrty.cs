/*
 * Stores per-firmware flags, IsVisible and IsLocal, in an XML file beside the firmware archive.
 * The file's name is the firmware name with its extension replaced by .xml. The constructors load
 * an existing file, and Save writes the flags back.
 */
namespace Prilatix.NorvoLix.Base.Firmware
{
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using System.Security.AccessControl;
    using System.Security.Principal;

    /// <summary>
    /// available/visble Firmware list
    /// </summary>
    [Serializable()]
    public class RdFirmwarePersistenceEnrty
    {
        /// <summary>
        /// XmlSerializer needs this constructor. It leaves fileName null, so Save or Load on such
        /// an instance fails inside Path.Combine.
        /// </summary>
        public RdFirmwarePersistenceEnrty()
        {
        }

        public RdFirmwarePersistenceEnrty(string firmwareName)
        {
            this.fileName = Path.GetFileNameWithoutExtension(firmwareName) + ".xml";
            // When no file exists, nothing is written and the defaults, visible and not local,
            // stay in memory until Save.
            if (File.Exists(Path.Combine(RdSpecialFolder.FirmwareArchivePath, this.fileName)))
            {
                try
                {
                    this.Load();
                }
                catch
                {
                    // An unreadable file is overwritten with the current values, which are the
                    // defaults unless Load assigned some before it threw.
                    this.Save();
                }
            }
        }

        public RdFirmwarePersistenceEnrty(string firmwareName, bool isVisible)
            : this(firmwareName)
        {
            // Runs after the chained constructor has loaded the stored file, so the argument
            // overrides the saved visibility in memory only.
            this.IsVisible = isVisible;
        }
        #region property

        public bool IsLocal;

        public bool IsVisible = true;
        /// <summary>
        /// Being private, this name is not serialized, so each instance must get it from the
        /// firmware-name constructor.
        /// </summary>
        private String fileName;
        #endregion

        #region  load /save

        public void Save()
        {
            var filepath = Path.Combine(RdSpecialFolder.FirmwareArchivePath, this.fileName);
            var x = new XmlSerializer(typeof(RdFirmwarePersistenceEnrty));
            var writer = new StreamWriter(filepath);
            x.Serialize(writer, this);
            writer.Close();

            // Add security to file
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                FileSecurity fs = File.GetAccessControl(filepath);
                fs.AddAccessRule(new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.Write | FileSystemRights.ChangePermissions,
                    AccessControlType.Allow));
                File.SetAccessControl(filepath, fs);
            }
        }

        public void Load()
        {
            // Deserialize an object. 
            XmlSerializer s = new XmlSerializer(typeof(RdFirmwarePersistenceEnrty));
            RdFirmwarePersistenceEnrty obj;
            using (TextReader reader = new StreamReader(Path.Combine(RdSpecialFolder.FirmwareArchivePath, this.fileName)))
            {
                obj = (RdFirmwarePersistenceEnrty)s.Deserialize(reader);
            }

            // Only the two flags are copied, because they are the only public state the serializer
            // writes.
            this.IsVisible = obj.IsVisible;
            this.IsLocal = obj.IsLocal;
        }
        #endregion
    }
}
