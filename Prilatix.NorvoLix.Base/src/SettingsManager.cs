using System;
using System.IO;
using System.Xml.Serialization;

namespace Prilatix.NorvoLix.Base
{
    /// <summary>
    /// Loads and stores the Settings as an XML file in the user's application data folder.
    /// </summary>
    public class SettingsManager
    {
        private static readonly Lazy<SettingsManager> _instance = new Lazy<SettingsManager>(() => new SettingsManager(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppFileSystemData.AppNameShort, "Settings.xml")));

        private readonly string _settingsFile;

        public static SettingsManager Instance => _instance.Value;

        public SettingsManager(string settingsFile)
        {
            _settingsFile = settingsFile;
        }

        /// <summary>
        /// Reads the settings file; without one, new empty settings are returned.
        /// </summary>
        public Settings LoadSettings()
        {
            if (!File.Exists(_settingsFile))
            {
                return new Settings();
            }

            using (var reader = new StreamReader(_settingsFile))
            {
                return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);
            }
        }

        public void StoreSettings(Settings settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_settingsFile));
            using (var writer = new StreamWriter(_settingsFile))
            {
                new XmlSerializer(typeof(Settings)).Serialize(writer, settings);
            }
        }
    }
}
