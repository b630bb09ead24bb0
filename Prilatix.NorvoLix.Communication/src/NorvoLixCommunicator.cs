/*
 * Acts as the single gateway between the application and cooling devices on a USB link. It finds a
 * connected device through the connection detector and keeps a wrapper for it, keyed by serial
 * number. From that wrapper's device info it builds a CoolingDevice model, and once the caller
 * selects a device, it forwards reads, writes, measurements and updates to it. It also saves
 * device snapshots and a license to disk and fronts the firmware and software archives. While a
 * device is selected, a 10 s timer polls the connection and a background thread recounts firmware
 * updates every 20 s. Most device methods do nothing until SelectedDevice has been set to a device
 * returned by Discover.
 */
namespace Prilatix.NorvoLix.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Threading;
    using System.Xml.Serialization;
    using Prilatix.SOLLELIN;
    using Prilatix.NorvoLix.Base;
    using Prilatix.NorvoLix.Base.Diagnostics;
    using Prilatix.NorvoLix.Base.Firmware;
    using Prilatix.NorvoLix.Base.Software;
    using Prilatix.NorvoLix.Model.Devices;
    using Prilatix.SOLLELIN.SC;

    /// <summary>
    /// The main communicator class.
    /// </summary>
    public class NorvoLixCommunicator
    {
        /// <summary>
        /// Created on first access through Instance and then reused for every later call.
        /// </summary>
        private static NorvoLixCommunicator _instance;

        /// <summary>
        /// Firmware archive in its own folder; it answers update counts and downloads for the
        /// firmware queries below.
        /// </summary>
        private readonly RdFirmwareArchiv _firmwareArchiv = new RdFirmwareArchiv(RdSpecialFolder.FirmwareArchivePath);
        private readonly RdSoftwareArchive _rdSoftwareArchive = new RdSoftwareArchive(RdSpecialFolder.SoftwareArchivePath);
        /// <summary>
        /// Runs GetFirmwareUpdateCount. Each selection replaces it with a new thread, because a
        /// started Thread cannot be started again.
        /// </summary>
        private System.Threading.Thread _getFirmwareUpdateCountThread;
        /// <summary>
        /// Written by the background thread and read through FirmwareUpdateCount on other threads;
        /// volatile so readers see the latest value without a lock.
        /// </summary>
        private volatile int _firmwareUpdateCount;
        /// <summary>
        /// Polled by the GetFirmwareUpdateCount loop. Selection, deselection, Close and
        /// ForceCloseSelectedDevice set it from other threads, so it is volatile.
        /// </summary>
        private volatile bool _stopGetFirmwareUpdateCountThread;

        /// <summary>
        /// Keys of the inner dictionaries in _firmwareReleaseNotesDownloadUri.
        /// </summary>
        private const string Firmware = "Firmware";
        private const string ReleaseNotes = "ReleaseNotes";

        /// <summary>
        /// Keys of _norvolixReleaseNotesDownloadUri.
        /// </summary>
        private const string NorvolixSoftware = "NorvolixSoftware";
        private const string NorvolixReleaseNotes = "NorvolixReleaseNotes";

        // Address of the download portal; the program's App.config can point it at another server.
        private static readonly string DownloadPortal = ConfigurationManager.AppSettings["DownloadPortalAddress"] ?? "http://downloads.example";

        /// <summary>
        /// Maps a device model's runtime type to its firmware and release-notes query. Lookups use
        /// device.GetType(), which must equal one of the three keys exactly; any other type throws
        /// KeyNotFoundException in GetFirmwareUpdateCount and DownloadFirmwareFile. When no device
        /// is given, the whole map is iterated instead.
        /// </summary>
        private readonly Dictionary<System.Type, Dictionary<string, string>> _firmwareReleaseNotesDownloadUri = new Dictionary<System.Type, Dictionary<string, string>>
        {
            {
                typeof(BlueEPlus),
                new Dictionary<string, string>
                {
                    {Firmware, DownloadPortal + "/CIP/metadata/search/electronic-media/fields?querystring=({9a82b761-d5a0-11d4-b4e4-0050baeba6c7}: ? blueeplus_firmware)&debug=1"},
                    {ReleaseNotes, DownloadPortal + "/CIP/metadata/search/electronic-media/fields?querystring=({9a82b761-d5a0-11d4-b4e4-0050baeba6c7}: ? blueeplus_releasenotes)&debug=1"},
                }
            },
            {
                typeof(Minichiller),
                new Dictionary<string, string>
                {
                    {Firmware, DownloadPortal + "/CIP/metadata/search/electronic-media/fields?querystring=({9a82b761-d5a0-11d4-b4e4-0050baeba6c7}: ? blueeplus_firmware)&debug=1"},
                    {ReleaseNotes, DownloadPortal + "/CIP/metadata/search/electronic-media/fields?querystring=({9a82b761-d5a0-11d4-b4e4-0050baeba6c7}: ? blueeplus_releasenotes)&debug=1"},
                }
            },
            {
                typeof(SmallCapacity),
                new Dictionary<string, string>
                {
                    {Firmware, DownloadPortal + "/CIP/metadata/search/electronic-media/fields?querystring=({9a82b761-d5a0-11d4-b4e4-0050baeba6c7}: ? blueeplus_firmware)&debug=1"},
                    {ReleaseNotes, DownloadPortal + "/CIP/metadata/search/electronic-media/fields?querystring=({9a82b761-d5a0-11d4-b4e4-0050baeba6c7}: ? blueeplus_releasenotes)&debug=1"},
                }
            }
        };

        /// <summary>
        /// Queries for the application's own update package and its release notes, used by
        /// DownloadSoftwareFiles and AvailableSoftwareDownloads.
        /// </summary>
        private readonly Dictionary<string, string> _norvolixReleaseNotesDownloadUri = new Dictionary<string, string>()
        {
            {NorvolixSoftware, DownloadPortal + "/CIP/metadata/search/cms-download/norvolix?querystring=(norvolix_update * )&debug=1"},
            {NorvolixReleaseNotes, DownloadPortal + "/CIP/metadata/search/cms-download/norvolix?querystring=(norvolix_releasenotes * )&debug=1"},
        };

        /// <summary>
        /// Raises CheckConnection every 10 s. It is started by a selection and stopped by
        /// deselection, by a lost connection and by Close.
        /// </summary>
        private readonly System.Timers.Timer _connectionChecker;
        /// <summary>
        /// USB device wrappers keyed by serial string. The dictionary is also the lock object for
        /// every access to it. Discover and SollelinConnectedHandler clear it before adding one
        /// wrapper, so it holds at most one entry.
        /// </summary>
        private IDictionary<string, AbstractSOLLELINCoolingDevice> _usbDevices = new Dictionary<string, AbstractSOLLELINCoolingDevice>();
        /// <summary>
        /// Wrapper of the selected device. While it is null, most forwarding methods do nothing or
        /// return a default.
        /// </summary>
        private AbstractSOLLELINCoolingDevice _selectedSollelinDevice;
        /// <summary>
        /// Model bound at selection. It is kept so its handlers can be detached on deselection and
        /// so StartMeasurement can fill it.
        /// </summary>
        private CoolingDevice _coolingDevice;

        /// <summary>
        /// Shared detector; it raises SollelinConnected and performs the USB probe in Discover.
        /// </summary>
        private readonly SollelinConnectionDetector _sollelinConnectionDetector = SollelinConnectionDetector.Instance;

        /// <summary>
        /// Backing field of IsSynchronizing.
        /// </summary>
        private bool _isSynchronizing;

        /// <summary>
        /// Private, so instances only come from Instance. The timer is created but not started. The
        /// thread is created unstarted, so the first selection finds ThreadState.Unstarted and
        /// skips the Join.
        /// </summary>
        private NorvoLixCommunicator()
        {
            this._sollelinConnectionDetector.SollelinConnected += this.SollelinConnectedHandler;

            // The interval is in milliseconds: 10000 ms is one check every 10 s.
            this._connectionChecker = new System.Timers.Timer(10000);
            this._connectionChecker.Elapsed += this.CheckConnection;

            this._getFirmwareUpdateCountThread = new System.Threading.Thread(GetFirmwareUpdateCount);
        }

        /// <summary>
        /// Returns the single communicator, building it on the first call.
        /// </summary>
        public static NorvoLixCommunicator Instance
        {
            get
            {
                return _instance ?? (_instance = new NorvoLixCommunicator());
            }
        }

        /// <summary>
        /// Handles connection events from the detector by replacing the dictionary's contents. A
        /// null connection therefore leaves the dictionary empty, and a new one leaves exactly the
        /// new device in it.
        /// </summary>
        private void SollelinConnectedHandler(object sender, SollelinConnectionEventArgs e)
        {
            // The lock is released between clearing and adding, so LoadDeviceInfo, which talks to
            // the device, runs without holding it.
            lock (this._usbDevices)
            {
                this._usbDevices.Clear();
            }

            if (e.Connection != null)
            {
                var device = new SollelinDevice(e.Connection, false);
                // Device info must be loaded before the key is read, because the serial number
                // comes from it.
                device.LoadDeviceInfo();
                lock (this._usbDevices)
                {
                    this._usbDevices.Add(device.DeviceInfo.SerialNumber.ActualValueAsString, device);
                }
            }
        }

        /// <summary>
        /// Runs once, before the type is first used. It ensures the offline devices folder exists,
        /// since LoadDevices lists its subfolders and would throw if it were missing.
        /// </summary>
        static NorvoLixCommunicator()
        {
            if (!Directory.Exists(FilesAndFolders.OFFLINE_DEVICES_DIRECTORY))
            {
                Directory.CreateDirectory(FilesAndFolders.OFFLINE_DEVICES_DIRECTORY);
            }
        }

        /// <summary>
        /// Returns models for the devices reachable in the given mode. USB re-probes the link and
        /// rebuilds the dictionary. Network always returns an empty list. Every other mode loads
        /// the saved snapshots from disk.
        /// </summary>
        public IList<CoolingDevice> Discover(CommunicationMode mode, bool multi)
        {
            // ReSharper disable JoinDeclarationAndInitializer
            IList<CoolingDevice> foundDevices = new List<CoolingDevice>();
            // ReSharper restore JoinDeclarationAndInitializer

            switch (mode)
            {
                case CommunicationMode.USB:
                {
                    // refresh Sollelin Connection
                    var connection = this._sollelinConnectionDetector.Discover();
                    // Cleared even when the probe finds nothing, so a wrapper from an earlier
                    // discovery cannot be selected afterwards.
                    lock (this._usbDevices)
                    {
                        this._usbDevices.Clear();
                    }

                    // No connection: the empty list is returned.
                    if (connection == null)
                    {
                        break;
                    }

                    AbstractSOLLELINCoolingDevice sollelinDevice;
                    // The USB device id picks the wrapper: the SmallCapacity id gets the SC
                    // wrapper, and every other id the generic one.
                    if (connection.Device.UsbDeviceId == Prilatix.USB.PrilatixDeviceID.SmallCapacity)
                    {
                        sollelinDevice = new Prilatix.SOLLELIN.SC.SollelinDeviceSC(connection, false);
                    }
                    else
                    {
                        sollelinDevice = new SollelinDevice(connection, false);
                    }

                    // Reads the device info over the connection; the serial used as key and the
                    // order number used by the assemble methods both come from it.
                    sollelinDevice.LoadDeviceInfo();
                    lock (this._usbDevices)
                    {
                        // The serial key is read through the concrete wrapper's DeviceInfo, so
                        // each wrapper type has its own branch.
                        if (sollelinDevice is Prilatix.SOLLELIN.SC.SollelinDeviceSC)
                            this._usbDevices.Add((sollelinDevice as Prilatix.SOLLELIN.SC.SollelinDeviceSC).DeviceInfo.SerialNumber.ActualValueAsString, sollelinDevice);
                        else if (sollelinDevice is SollelinDevice)
                            this._usbDevices.Add((sollelinDevice as SollelinDevice).DeviceInfo.SerialNumber.ActualValueAsString, sollelinDevice);

                    }

                    // The assemble method is chosen again by wrapper type, matching the choice
                    // made at construction.
                    lock (this._usbDevices)
                    {
                        foreach (KeyValuePair<string, AbstractSOLLELINCoolingDevice> pair in this._usbDevices)
                        {
                            string serialNumber = pair.Key;
                            CoolingDevice result = null;
                            if(pair.Value is SollelinDevice)
                                result = NorvoLixCommunicator.AssambleCoolingDevice(pair.Value as SollelinDevice, serialNumber, mode);
                            else if(pair.Value is Prilatix.SOLLELIN.SC.SollelinDeviceSC)
                                result = NorvoLixCommunicator.AssambleCoolingDeviceSC(pair.Value as Prilatix.SOLLELIN.SC.SollelinDeviceSC, serialNumber, mode);
                            // Devices whose order number has no known prefix come back null, and
                            // serials that are empty or blank fail the check; both are left out of
                            // the result.
                            if (result != null && IsValidSerialNumber(result.SerialNumber))
                            {
                                foundDevices.Add(result);
                            }
                        }
                    }

                    break;
                }


                // Network mode returns the empty list at once.
                case CommunicationMode.Network:
                    return foundDevices;

                // Any other mode, such as Offline, reads the disk snapshots.
                default:
                    foundDevices = this.LoadDevices();
                    break;
            }

            return foundDevices;
        }

        /// <summary>
        /// Builds a model from a generic wrapper, with the order number's leading digits choosing
        /// the type. For example "3312000" starts with "33" and becomes a Minichiller; a number
        /// starting "31" gives a BlueEPlus; anything else returns null. Both branches copy the same
        /// fields from the device info.
        /// </summary>
        private static CoolingDevice AssambleCoolingDevice(SollelinDevice device, string serialNumber, CommunicationMode mode)
        {
            
            if (device.DeviceInfo.OrderNumber.ActualValueAsString.StartsWith("31"))
            {
                return new BlueEPlus
                {
                    SerialNumber = serialNumber,
                    ArticleNo = device.DeviceInfo.OrderNumber.ActualValueAsString,
                    Mode = mode,
                    Name = device.DeviceInfo.DeviceName.ActualValueAsString,
                    DeviceFamily = device.DeviceInfo.Family.ActualValueAsInt,
                    DeviceVariant = device.DeviceInfo.Variant.ActualValueAsInt,
                    DeviceRevision = device.DeviceInfo.Revision.ActualValueAsLong,
                    DeviceControlerModuleSerialNumber = device.DeviceInfo.ControleModuleSerialNumber.ActualValueAsInt,
                    DeviceFirmwareVersion = device.DeviceInfo.FirmwareVersion,
                    DeviceIdentCode = device.DeviceInfo.IdentCode,
                    DeviceApplicationVersion = device.DeviceInfo.ApplicationVersion,
                    HardwareVersion = device.DeviceInfo.HardwareVersion,
                    ProductionDate = device.DeviceInfo.ProductionDate,
                    SerialNumberDeviceId = device.DeviceInfo.SerialNumberDeviceId.ActualValueAsInt
                };
            }

            if (device.DeviceInfo.OrderNumber.ActualValueAsString.StartsWith("33"))
            {
                return new Minichiller
                {
                    SerialNumber = serialNumber,
                    ArticleNo = device.DeviceInfo.OrderNumber.ActualValueAsString,
                    Mode = mode,
                    Name = device.DeviceInfo.DeviceName.ActualValueAsString,
                    DeviceFamily = device.DeviceInfo.Family.ActualValueAsInt,
                    DeviceVariant = device.DeviceInfo.Variant.ActualValueAsInt,
                    DeviceRevision = device.DeviceInfo.Revision.ActualValueAsLong,
                    DeviceControlerModuleSerialNumber = device.DeviceInfo.ControleModuleSerialNumber.ActualValueAsInt,
                    DeviceFirmwareVersion = device.DeviceInfo.FirmwareVersion,
                    DeviceIdentCode = device.DeviceInfo.IdentCode,
                    DeviceApplicationVersion = device.DeviceInfo.ApplicationVersion,
                    HardwareVersion = device.DeviceInfo.HardwareVersion,
                    ProductionDate = device.DeviceInfo.ProductionDate,
                    SerialNumberDeviceId = device.DeviceInfo.SerialNumberDeviceId.ActualValueAsInt
                };
            }

            return null;
        }

        /// <summary>
        /// Builds a model from an SC wrapper. Either known prefix gives a SmallCapacity, so "31…"
        /// and "33…" both qualify, while for example "32…" returns null. The control module serial
        /// is copied into two properties.
        /// </summary>
        private static CoolingDevice AssambleCoolingDeviceSC(Prilatix.SOLLELIN.SC.SollelinDeviceSC device, string serialNumber, CommunicationMode mode)
        {
            
            if (device.DeviceInfo.OrderNumber.ActualValueAsString.StartsWith("33") || device.DeviceInfo.OrderNumber.ActualValueAsString.StartsWith("31"))
            {
                return new SmallCapacity
                {
                    SerialNumber = serialNumber,
                    ArticleNo = device.DeviceInfo.OrderNumber.ActualValueAsString,
                    Mode = mode,
                    Name = device.DeviceInfo.DeviceName.ActualValueAsString,
                    DeviceFamily = device.DeviceInfo.Family.ActualValueAsInt,
                    DeviceVariant = device.DeviceInfo.Variant.ActualValueAsInt,
                    DeviceRevision = device.DeviceInfo.Revision.ActualValueAsLong,
                    DeviceControlerModuleSerialNumber = device.DeviceInfo.ControleModuleSerialNumber.ActualValueAsInt,
                    DeviceFirmwareVersion = device.DeviceInfo.FirmwareVersion,
                    DeviceIdentCode = device.DeviceInfo.IdentCode,
                    DeviceApplicationVersion = device.DeviceInfo.ApplicationVersion,
                    HardwareVersion = device.DeviceInfo.HardwareVersion,
                    ProductionDate = device.DeviceInfo.ProductionDate,
                    SerialNumberDeviceId = device.DeviceInfo.SerialNumberDeviceId.ActualValueAsInt,
                    ControleModuleSerialNumber = device.DeviceInfo.ControleModuleSerialNumber.ActualValueAsInt
                };
            }


            return null;
        }

        /// <summary>
        /// Rejects only null, empty and whitespace-only serials; any other string passes.
        /// </summary>
        private static bool IsValidSerialNumber(string s)
        {
            // atm everything is valid
            return (!string.IsNullOrWhiteSpace(s));
        }

        /// <summary>
        /// Returns &lt;offline folder&gt;/&lt;serial&gt;/&lt;serial&gt;.&lt;extension&gt;. For
        /// example serial "12345" with "rdg" gives …/12345/12345.rdg. The per-device folder is
        /// created even when the caller only reads, so looking up an unknown serial leaves an empty
        /// folder behind. LoadDevices later skips such a folder because it has no file.
        /// </summary>
        private static string GetDeviceFile(string serial, string extension)
        {
            var deviceDir = Path.Combine(FilesAndFolders.OFFLINE_DEVICES_DIRECTORY, serial);

            if (!Directory.Exists(deviceDir))
            {
                Directory.CreateDirectory(deviceDir);
            }

            var deviceFile = Path.Combine(deviceDir, serial + string.Format(".{0}", extension));

            return deviceFile;
        }

        /// <summary>
        /// Saves a device as two snapshots: a binary .rdg file, read by LoadDevice and LoadDevices,
        /// and an XML .xrdg file, read by LoadDeviceFromXml. Both are serialized before either file
        /// is written, so a serialization error writes nothing. If the second write fails, the
        /// binary file stays written. Any exception is logged and reported as false.
        /// </summary>
        public bool SaveDevice(CoolingDevice device)
        {
            MemoryStream binaryMemoryStream = null, xmlMemoryStream = null;

            try
            {
                string binaryFilePath = GetDeviceFile(device.SerialNumber, "rdg");
                string xmlFilePath = GetDeviceFile(device.SerialNumber, "xrdg");

                binaryMemoryStream = GetDeviceAsBinaryStream(device);
                xmlMemoryStream = GetDeviceAsXmlString(device);

                // MemoryStream.WriteTo copies the whole buffer whatever the current Position, so
                // the streams need no rewinding after Serialize.
                WriteMemoryStreamToFile(binaryMemoryStream, binaryFilePath);
                WriteMemoryStreamToFile(xmlMemoryStream, xmlFilePath);
            }
            catch (Exception e)
            {
                Logger.GetLogger(this, "SaveDevice").Error("Could not save device " + device.SerialNumber, e);
                return false;
            }
            finally
            {
                // Both buffers are closed on success and on failure.
                if (binaryMemoryStream != null)
                {
                    binaryMemoryStream.Close();
                }
                if (xmlMemoryStream != null)
                {
                    xmlMemoryStream.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file, and FileShare.None keeps other openers out
        /// while it is written. Null streams and blank paths throw before any file is touched.
        /// </summary>
        private void WriteMemoryStreamToFile(MemoryStream memoryStream, string path)
        {
            if (memoryStream == null)
            {
                throw new System.ArgumentNullException("memoryStream");
            }
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new System.ArgumentNullException("path");
            }

            var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);

            try
            {
                memoryStream.WriteTo(fileStream);
            }
            finally
            {
                fileStream.Close();
            }
        }

        /// <summary>
        /// Returns the serialized device with Position at the end. The caller owns the stream and
        /// must set Position to 0 before reading it. BinaryFormatter needs the runtime type of the
        /// device to be serializable.
        /// </summary>
        public MemoryStream GetDeviceAsBinaryStream(CoolingDevice device)
        {
            var formatter = new BinaryFormatter();
            MemoryStream memoryStream = new MemoryStream();

            formatter.Serialize(memoryStream, device);

            return memoryStream;
        }

        /// <summary>
        /// Returns a MemoryStream holding XML, with Position at the end. The serializer is built
        /// for the base type CoolingDevice, so a derived instance serializes only if CoolingDevice
        /// declares it as a known type.
        /// </summary>
        public MemoryStream GetDeviceAsXmlString(CoolingDevice device)
        {
            // Writes the type name to the console; this has no effect on the result.
            System.Console.WriteLine(typeof(CoolingDevice));

            XmlSerializer formatter = new XmlSerializer(typeof(CoolingDevice));
            MemoryStream memoryStream = new MemoryStream();

            formatter.Serialize(memoryStream, device);

            return memoryStream;
        }

        /// <summary>
        /// Never returns null. A missing file, an unreadable file or content that is not a License
        /// all give a new default License. Only exceptions are logged; a missing file is not.
        /// </summary>
        public License LoadLicense()
        {
            Stream stream = null;
            try
            {
                if (File.Exists(FilesAndFolders.LICENSE_FILE))
                {
                    var formatter = new BinaryFormatter();
                    stream = new FileStream(FilesAndFolders.LICENSE_FILE, FileMode.Open, FileAccess.Read, FileShare.Read);
                    return (License)formatter.Deserialize(stream);
                }

                return new License();
            }
            catch (Exception e)
            {
                Logger.GetLogger(this, "LoadLicense").Error("Could not load license", e);
                return new License();
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Creates the folder if needed and overwrites the license file. Any failure returns false.
        /// For example, a license path with no folder part, such as "lic.dat", gives an empty
        /// folder name and so an ArgumentException.
        /// </summary>
        public bool StoreLicense(License lic)
        {
            Stream stream = null;
            try
            {
                var path = Path.GetDirectoryName(FilesAndFolders.LICENSE_FILE);
                if (string.IsNullOrWhiteSpace(path))
                {
                    throw new ArgumentException("Path to Licensefile must not be null or whitespace/ empty");
                }

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                var formatter = new BinaryFormatter();
                stream = new FileStream(FilesAndFolders.LICENSE_FILE, FileMode.Create, FileAccess.Write, FileShare.None);
                formatter.Serialize(stream, lic);
            }
            catch (Exception e)
            {
                Logger.GetLogger(this, "StoreLicense").Error("Could not save license", e);
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Treats each subfolder's name as a serial and loads its .rdg snapshot. Folders without a
        /// readable snapshot give null and are skipped, so the list can be shorter than the folder
        /// count.
        /// </summary>
        public IList<CoolingDevice> LoadDevices()
        {
            List<CoolingDevice> devices = new List<CoolingDevice>();
            foreach (var deviceDir in Directory.GetDirectories(FilesAndFolders.OFFLINE_DEVICES_DIRECTORY))
            {
                var device = this.LoadDevice(new DirectoryInfo(deviceDir).Name);
                if (device != null)
                {
                    devices.Add(device);
                }
            }

            return devices;
        }

        /// <summary>
        /// Returns null when the snapshot is missing, fails to deserialize, or holds something
        /// other than a CoolingDevice (the as-cast yields null there). Failures are logged.
        /// </summary>
        public CoolingDevice LoadDevice(string serial)
        {
            Stream stream = null;
            try
            {
                var deviceFile = GetDeviceFile(serial, "rdg");
                if (!File.Exists(deviceFile))
                {
                    return null;
                }

                var formatter = new BinaryFormatter();
                stream = new FileStream(deviceFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                return formatter.Deserialize(stream) as CoolingDevice;
            }
            catch (Exception e)
            {
                Logger.GetLogger(this, "LoadDevice").Error("Could not load offline device " + serial, e);
                return null;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Reads the .xrdg snapshot instead. The direct cast throws on the wrong type, and that is
        /// caught, logged and returned as null like the other failures. It logs under the same
        /// "LoadDevice" tag.
        /// </summary>
        public CoolingDevice LoadDeviceFromXml(string serial)
        {
            Stream stream = null;
            try
            {
                var deviceFile = GetDeviceFile(serial, "xrdg");
                if (!File.Exists(deviceFile))
                {
                    return null;
                }

                var formatter = new XmlSerializer(typeof(CoolingDevice));
                stream = new FileStream(deviceFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                return (CoolingDevice)formatter.Deserialize(stream);
            }
            catch (Exception e)
            {
                Logger.GetLogger(this, "LoadDevice").Error("Could not load offline device " + serial, e);
                return null;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Raised from the handler attached at selection, after the timer has been stopped.
        /// </summary>
        public event Action ConnectionLost;
        
        /// <summary>
        /// Set by selection, by the timer and by deselection.
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// System.Timers.Timer calls this on a thread-pool thread. It only refreshes IsConnected
        /// and raises no event; without a selection it leaves the value as it was.
        /// </summary>
        private void CheckConnection(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this._selectedSollelinDevice != null)
            {
                this.IsConnected = this._selectedSollelinDevice.TestConnection();
            }
        }

        /// <summary>
        /// Offline mode blocks selection, and many forwarding methods act only in USB mode.
        /// </summary>
        public CommunicationMode Mode { get; set; }

        /// <summary>
        /// Write-only, and runs entirely under the dictionary lock. A device is selected only when
        /// the value is non-null, Mode is not Offline, its serial is in the dictionary and the
        /// wrapper reports the same serial. Every other value, null included, runs the deselection
        /// path.
        /// </summary>
        public CoolingDevice SelectedDevice
        {
            set
            {
                lock (this._usbDevices)
                {

                    if (value != null && this.Mode != CommunicationMode.Offline && this._usbDevices.ContainsKey(value.SerialNumber) && this._usbDevices[value.SerialNumber].GetSertialNumber() == value.SerialNumber)
                    {
                        // Tells the old polling thread to stop before the Join below. That thread
                        // checks the flag only after its 20 s sleep, so the Join can wait that
                        // long.
                        this._stopGetFirmwareUpdateCountThread = true;
                        var sollelinDevice = this._usbDevices[value.SerialNumber];
                        this._selectedSollelinDevice = sollelinDevice;
                        // Handlers are removed before the new one is added, so selecting the same
                        // device again does not raise ConnectionLost several times.
                        this._selectedSollelinDevice.ClearConnectionLostHandlers();
                        this._selectedSollelinDevice.OpenConnection();
                        // Stopping and then starting restarts the 10 s interval from now.
                        this._connectionChecker.Stop();
                        this._connectionChecker.Start();
                        // On loss, polling stops and the loss is passed to this class's
                        // ConnectionLost subscribers.
                        this._selectedSollelinDevice.ConnectionLost += () =>
                        {
                            this._connectionChecker.Stop();
                            if (this.ConnectionLost != null)
                            {
                                this.ConnectionLost();
                            }
                        };

                        // A failed test leaves IsConnected at its previous value rather than
                        // setting it false.
                        if (this._selectedSollelinDevice.TestConnection())
                        {
                            this.IsConnected = true;
                        }

                        // Binds the model: the device's progress goes to the model, and update
                        // requests on the model reach Update.
                        this._coolingDevice = value;
                        this._selectedSollelinDevice.UpdateProgressHandler += this._coolingDevice.UpdateProgressChanged;
                        this._coolingDevice.RunUpdateHandler += this.Update;

                        // Copies the numeric serial from the device info into the wrapper;
                        // deselection sets it back to -1.
                        if (this._selectedSollelinDevice is SollelinDevice)
                            this._selectedSollelinDevice.SerialNumber = (this._selectedSollelinDevice as SollelinDevice).DeviceInfo.SerialNumber.ActualValueAsInt;
                        else if (this._selectedSollelinDevice is SollelinDeviceSC)
                            this._selectedSollelinDevice.SerialNumber = (this._selectedSollelinDevice as SollelinDeviceSC).DeviceInfo.SerialNumber.ActualValueAsInt;

                        // Waits for the previous thread if it was ever started. The first
                        // selection finds the constructor's unstarted thread and skips this.
                        if (this._getFirmwareUpdateCountThread.ThreadState != ThreadState.Unstarted)
                        {
                            this._getFirmwareUpdateCountThread.Join();
                        }

                        this._stopGetFirmwareUpdateCountThread = false;
                        // The selected model is passed as the thread argument, and its type
                        // chooses the firmware query.
                        this._getFirmwareUpdateCountThread = new Thread(GetFirmwareUpdateCount);
                        this._getFirmwareUpdateCountThread.Start(value);
                    }
                    else
                    {
                        // Deselection detaches both handlers. A NullReferenceException while
                        // detaching is ignored, so deselection always goes on.
                        try
                        {
                            if (this._selectedSollelinDevice != null)
                            {
                                this._selectedSollelinDevice.UpdateProgressHandler -= this._coolingDevice.UpdateProgressChanged;
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }

                        try
                        {
                            if (this._coolingDevice != null)
                            {
                                this._coolingDevice.RunUpdateHandler -= this.Update;
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }

                        // -1 marks the wrapper as no longer selected.
                        if (this._selectedSollelinDevice != null)
                        {
                            this._selectedSollelinDevice.SerialNumber = -1;
                        }

                        this._selectedSollelinDevice = null;
                        // The polling thread is not joined here; it ends after its current sleep.
                        this._stopGetFirmwareUpdateCountThread = true;

                        // Closes the connection of every known wrapper, not only the one that was
                        // selected.
                        foreach (KeyValuePair<string, AbstractSOLLELINCoolingDevice> pair in this._usbDevices)
                        {
                            pair.Value.CloseConnection();
                        }

                        this.IsConnected = false;
                        this._connectionChecker.Stop();
                        // This also raises SynchronizingEvent with false.
                        this.IsSynchronizing = false;
                    }
                }
            }
        }

        /// <summary>
        /// Shuts down: it stops the timer and, if a device is selected, stops the polling thread,
        /// closes the connection and waits for the thread. The selection fields are left unchanged.
        /// </summary>
        public void Close()
        {
            this._connectionChecker.Stop();
            if (this._selectedSollelinDevice != null)
            {
                this._stopGetFirmwareUpdateCountThread = true;
                this._selectedSollelinDevice.CloseConnection();
                this._getFirmwareUpdateCountThread.Join();
            }
        }

        /// <summary>
        /// Does not wait: it force-closes the connection and aborts the polling thread. The
        /// thread's ThreadAbortException handler sets the stop flag.
        /// </summary>
        public void ForceCloseSelectedDevice()
        {
            if (this._selectedSollelinDevice != null)
            {
                this._stopGetFirmwareUpdateCountThread = true;
                this._selectedSollelinDevice.ForceCloseConnection();
                this._getFirmwareUpdateCountThread.Abort();
            }
        }

        /// <summary>
        /// Attached to the selected model's RunUpdateHandler and detached on deselection, so it
        /// runs only while a device is selected. It passes the file base and the three flash flags
        /// on.
        /// </summary>
        public void Update(object sender, SollelinRunUpdateEventArgs e)
        {
            this._selectedSollelinDevice.RunUpdate(e.FileBase, e.FlashFirmware, e.FlashSoftware, e.FlashFirmwareDisplay);
        }

        /// <summary>
        /// Writes the message configuration and then reads it back into the model, so the model
        /// holds what the device reports. It checks for a selection but not for USB mode.
        /// </summary>
        public void SetMessageConfig(ref bool err, CoolingDevice device, bool[] config)
        {
            if (this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetMessageConfig(ref err, config);
                device.MessageConfig = this._selectedSollelinDevice.GetMessageConfig();
            }
        }

        /// <summary>
        /// Applies only in USB mode with a device selected.
        /// </summary>
        public void SetDisplayLanguage(ref bool err, CoolingDevice device, DisplayLanguage lang)
        {
            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetDisplayLanguage(ref err, device, lang);
            }
        }

        /// <summary>
        /// Raised with the new value on every set of IsSynchronizing, even when the value does not
        /// change.
        /// </summary>
        public event Action<bool> SynchronizingEvent;

        /// <summary>
        /// Also guards Synchronize against overlapping runs.
        /// </summary>
        public bool IsSynchronizing
        {
            get
            {
                return this._isSynchronizing;
            }

            set
            {
                this._isSynchronizing = value;
                if (this.SynchronizingEvent != null)
                {
                    this.SynchronizingEvent(this.IsSynchronizing);
                }
            }
        }

        /// <summary>
        /// Runs the full synchronization with a fresh progress object the caller cannot see.
        /// </summary>
        public bool Synchronize(CoolingDevice device, DeviceDataType dataType)
        {
            return this.Synchronize(device, dataType, new ProgressStatus());
        }

        /// <summary>
        /// Copies data from the selected device into the model, as chosen by the flags. It returns
        /// false without doing anything unless Mode is USB, a device is selected and no run is
        /// active. Otherwise it returns true, even when an exception, logged as a warning, stops it
        /// partway. Progress grows whatever the flags: with History set it adds 5+5+10+10 = 30 plus
        /// whatever LoadHistory adds; without it, 35+35+10+10 = 90.
        /// </summary>
        public bool Synchronize(CoolingDevice device, DeviceDataType dataType, ProgressStatus progress)
        {
            var watch = new System.Diagnostics.Stopwatch();

            // DeviceDataType is tested as a set of flags, so each part is chosen on its own.
            bool loadHistory = dataType.HasFlag(global::Prilatix.NorvoLix.Communication.DeviceDataType.History);
            bool loadLog = dataType.HasFlag(global::Prilatix.NorvoLix.Communication.DeviceDataType.Events);
            bool loadValues = dataType.HasFlag(global::Prilatix.NorvoLix.Communication.DeviceDataType.Values);
            bool loadVersions = dataType.HasFlag(global::Prilatix.NorvoLix.Communication.DeviceDataType.Versions);

            // With History requested, the fixed steps shrink to 5 so that LoadHistory, which
            // receives the progress object, can account for the rest.
            int relValValue = loadHistory ? 5 : 35;
            int relHistValue = loadHistory ? 5 : 35;

            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null && !this.IsSynchronizing)
            {
                watch.Start();
                this.IsSynchronizing = true;
                
                try
                {
                    // The message count and configuration are loaded whatever the flags.
                    device.MessageCount = this._selectedSollelinDevice.MessageCount;
                    this._selectedSollelinDevice.LoadConfig(device);
                    
                    if (loadValues)
                    {
                        this._selectedSollelinDevice.LoadValues(device);
                        device.LastMaintenance = this._selectedSollelinDevice.GetLastMaintenanceDate();
                        device.LastUpdate = this._selectedSollelinDevice.GetLastUpdateDate();
                        device.AlarmRelay1Config = this._selectedSollelinDevice.GetOutRelayConfig(0);
                        device.AlarmRelay2Config = this._selectedSollelinDevice.GetOutRelayConfig(1);
                        device.alarmRelayLogic = this._selectedSollelinDevice.GetAlarmRelayLogic();
                        device.Name = this._selectedSollelinDevice.GetDeviceName();
                    }

                    progress.Value += relValValue;
                    
                    if (loadVersions)
                    {
                        device.DeviceApplicationVersion = this._selectedSollelinDevice.GetApplicationVersion();
                        device.DeviceFirmwareVersion = this._selectedSollelinDevice.GetFirmwareVersion();
                        device.HardwareVersion = this._selectedSollelinDevice.GetHardwareVersion();
                        device.DeviceSoftwareDisplayVersion = this._selectedSollelinDevice.GetSoftwareDisplayVersion();
                        device.DeviceFirmwareDisplayVersion = this._selectedSollelinDevice.GetFirmwareDisplayVersion();
                        device.HardwareDisplayVersion = this._selectedSollelinDevice.GetHardwareDisplayVersion();
                    }

                    progress.Value += relHistValue;
                    
                    if (loadLog)
                    {
                        device.HistoryEvents = this._selectedSollelinDevice.LoadEventLog();
                        device.MessageConfig = this._selectedSollelinDevice.GetMessageConfig();
                        device.Alarms = this._selectedSollelinDevice.LoadAlarms();
                    }

                    // Active events are loaded when either Events or Values is requested.
                    if (loadLog || loadValues)
                    {
                        device.ActiveEvents = this._selectedSollelinDevice.LoadActiveEvents();
                    }

                    progress.Value += 10;
                    
                    if (loadHistory)
                    {
                        // The progress object is passed in so the history transfer can advance it
                        // while it runs.
                        device.SetHistory(this._selectedSollelinDevice.LoadHistory(progress));
                    }

                    progress.Value += 10;
                }
                catch (Exception ex)
                {
                    Logger.GetLogger(this, "Synchronize").Warn("Exception during synchronization", ex);
                }

                // The timing is used only for console output.
                watch.Stop();
                var ts = watch.Elapsed;
                string elapsedTime = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
                System.Console.WriteLine("RunTime " + elapsedTime);
                // Reset even after an exception, so later calls are not blocked.
                this.IsSynchronizing = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Samples go into the model bound at selection, at the given interval, for the listed
        /// value definitions; this works only in USB mode with a device selected.
        /// </summary>
        public void StartMeasurement(List<ValueDefinition> defs, int interval)
        {
            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.StartMeasurement(this._coolingDevice, interval, defs);
            }
        }

        public void StopMeasurement()
        {
            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.StopMeasurement();
            }
        }

        /// <summary>
        /// False without USB mode or a selection; otherwise the device's own result for resetting
        /// the event at that index with the code's integer value.
        /// </summary>
        public bool ResetAlarm(int index, AlarmCode code)
        {
            return this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null && this._selectedSollelinDevice.ResetEvent(index, (int)code);
        }

        /// <summary>
        /// Checks a PIN on any discovered device by serial, not only the selected one. If the link
        /// test fails it opens a connection just for the check, and closes it again only in that
        /// case. An unknown serial gives false.
        /// </summary>
        public bool VerifyUserPin(string serial, int pin)
        {
            lock (this._usbDevices)
            {
                if (this._usbDevices.ContainsKey(serial))
                {
                    var device = this._usbDevices[serial];
                    bool openedHere = false;
                    if (!device.TestConnection())
                    {
                        openedHere = true;
                        device.OpenConnection();
                    }

                    var res = device.VerifyUserPin(pin);
                    if (openedHere)
                    {
                        device.CloseConnection();
                    }

                    return res;
                }

                return false;
            }
        }

        /// <summary>
        /// The last count from the background thread, 0 until its first check.
        /// </summary>
        public int FirmwareUpdateCount
        {
            get
            {
                return this._firmwareUpdateCount;
            }
        }

        /// <summary>
        /// Asks the archive synchronously for each device type's firmware query and adds up the
        /// counts; for example, counts of 2, 0 and 1 give 3.
        /// </summary>
        public int FirmwareUpdateCountWithoutDevice()
        {
            return this._firmwareReleaseNotesDownloadUri.Select(e => e.Value).Aggregate(0, (current, uri) => current + this._firmwareArchiv.CheckUpdates(true, uri[Firmware]));
        }

        /// <summary>
        /// Loops until the stop flag is set. Each pass runs one check for the device's type and
        /// then sleeps 20 s, so a stop request takes effect only after the sleep. Only
        /// ThreadAbortException is caught.
        /// </summary>
        private void GetFirmwareUpdateCount(object o)
        {
            var device = o as CoolingDevice;
            while (!this._stopGetFirmwareUpdateCountThread)
            {
                try
                {
                    if (device != null)
                    {
                        this._firmwareUpdateCount = this._firmwareArchiv.CheckUpdates(true, this._firmwareReleaseNotesDownloadUri[device.GetType()][Firmware]);
                    }

                    Thread.Sleep(20000);
                }
                catch (ThreadAbortException)
                {
                    // The runtime raises ThreadAbortException again at the end of this catch, so
                    // setting the flag just records the stop.
                    this._stopGetFirmwareUpdateCountThread = true;
                }
            }
        }

        /// <summary>
        /// Time of the archive's last update, as the archive reports it.
        /// </summary>
        public DateTime LastFirmwareArchiveUpdate
        {
            get
            {
                return this._firmwareArchiv.LastUpdate;
            }
        }

        /// <summary>
        /// Returns the archive's dictionary itself, keyed by string.
        /// </summary>
        public Dictionary<string, RdFirmware> AvailableFirmwares
        {
            get
            {
                return this._firmwareArchiv.AvailableFirmwares;
            }
        }

        /// <summary>
        /// Adds the firmware file at the given path to the archive.
        /// </summary>
        public void AddFirmwareToArchive(string path)
        {
            this._firmwareArchiv.AddFirmware(path);
        }

        public void RemoveFirmwareFile(string file)
        {
            this._firmwareArchiv.RemoveFile(file);
        }

        /// <summary>
        /// With a device, downloads the firmware and release notes for its type. With null, it
        /// downloads for every type. The &amp; operator runs every download even after a failure,
        /// and the result is true only if all succeed; for example, true &amp; false &amp; true
        /// gives false.
        /// </summary>
        public bool DownloadFirmwareFile(CoolingDevice device)
        {
            if (device != null)
            {
                return this._firmwareArchiv.Download(this._firmwareReleaseNotesDownloadUri[device.GetType()][Firmware], this._firmwareReleaseNotesDownloadUri[device.GetType()][ReleaseNotes]);
            }
            return this._firmwareReleaseNotesDownloadUri.Select(e => e.Value).Aggregate(true, (current, uri) => current & this._firmwareArchiv.Download(uri[Firmware], uri[ReleaseNotes]));
        }

        /// <summary>
        /// Downloads the application's update and release notes; onlyReleaseNotes is passed on to
        /// the archive.
        /// </summary>
        public bool DownloadSoftwareFiles(bool onlyReleaseNotes)
        {
            return this._rdSoftwareArchive.Download(_norvolixReleaseNotesDownloadUri[NorvolixSoftware], _norvolixReleaseNotesDownloadUri[NorvolixReleaseNotes], onlyReleaseNotes);
        }

        /// <summary>
        /// Asks the archive how many updates the software query reports.
        /// </summary>
        public int AvailableSoftwareDownloads()
        {
            return this._rdSoftwareArchive.CheckUpdates(true, _norvolixReleaseNotesDownloadUri[NorvolixSoftware]);
        }

        /// <summary>
        /// Each read rescans the archive for files matching the pattern before returning the
        /// result.
        /// </summary>
        public Dictionary<string, RdSoftware> AvailableSoftwareUpdates
        {
            get
            {
                this._rdSoftwareArchive.RefreshAvailableUpdates("NorvoLix_V*.zip");
                return this._rdSoftwareArchive.AvailableUpdates;
            }
        }

        /// <summary>
        /// Tells the firmware archive to refresh itself.
        /// </summary>
        public void RefreshFirmwareArchive()
        {
            this._firmwareArchiv.Refresh();
        }

        /// <summary>
        /// Makes two device writes that share err. The language is written even if the first write
        /// reported an error.
        /// </summary>
        public void SetDisplayConfig(ref bool err, CoolingDevice device, string pin, bool nfc, BlueEplus_DisplayColor color, DisplayLanguage lang)
        {
            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetDisplayConfig(ref err, device, pin, nfc, color);
                this._selectedSollelinDevice.SetDisplayLanguage(ref err, device, lang);
            }
        }

        /// <summary>
        /// Needs the selected wrapper to be the SC type. For any other wrapper the as-cast gives
        /// null and the call throws NullReferenceException.
        /// </summary>
        public void SetLightbarConfig(ref bool err, CoolingDevice device, string pin, BlueEplus_DisplayColor color, bool debug = false, SmallCapacity_LED_forceMode mode = SmallCapacity_LED_forceMode.Auto)
        {
            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null)
            {
                (this._selectedSollelinDevice as Prilatix.SOLLELIN.SC.SollelinDeviceSC).SetLightbarConfig(ref err, device, pin, color, debug, mode);
            }
        }

        public void SetParameterConfig(ref bool err, CoolingDevice device, TemperatureUnit temperatureUnit, RegulationMode mode, int setpoint, int alarmTempRel, string name)
        {
            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetRegulationMode(ref err, device, temperatureUnit, mode, setpoint, alarmTempRel);
                this._selectedSollelinDevice.SetDeviceName(ref err, device, name);
            }
        }

        /// <summary>
        /// Passes the network settings to an SC wrapper: IPv4 values as byte arrays and IPv6 values
        /// as ushort arrays. It also requires a non-null model and, as with the lightbar, an SC
        /// selection.
        /// </summary>
        public void SetNetworkParameterConfig(ref bool err, SmallCapacity device, bool network_ipv4DHCP_En, byte[] network_ipv4Address, byte[] network_ipv4Netmask, byte[] network_ipv4Gateway, byte[] network_ipv4Dns1, byte[] network_ipv4Dns2, string network_hostname, bool network_enable, SC_Network_ipv6_Mode network_ipv6Mode, SC_Network_DNS_Mode network_dnsMode, SC_Network_NTP_Mode network_ntpMode, byte[] network_ipv4Ntp1, byte[] network_ipv4Ntp2, ushort[] network_ipv6Address, ushort[] network_ipv6Dns1, ushort[] network_ipv6Dns2, ushort[] network_ipv6Ntp1, ushort[] network_ipv6Ntp2)
        {
            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null && device!=null)
            {
                (this._selectedSollelinDevice as Prilatix.SOLLELIN.SC.SollelinDeviceSC).SetNetworkConfig(ref err, device, network_ipv4DHCP_En, network_ipv4Address, network_ipv4Netmask, network_ipv4Gateway, network_ipv4Dns1, network_ipv4Dns2, network_hostname, network_enable, network_ipv6Mode, network_dnsMode, network_ntpMode, network_ipv4Ntp1, network_ipv4Ntp2, network_ipv6Address, network_ipv6Dns1, network_ipv6Dns2, network_ipv6Ntp1, network_ipv6Ntp2);
            }
        }

        /// <summary>
        /// Fills the model with the device's network states. There is no mode or null check, so it
        /// needs an SC wrapper to be selected.
        /// </summary>
        public void GetNetworkStates(SmallCapacity device)
        {
            (this._selectedSollelinDevice as Prilatix.SOLLELIN.SC.SollelinDeviceSC).GetNetworkStates(device);
        }

        /// <summary>
        /// Sends the certificate data in the stream to the SC device and returns the device's
        /// update state.
        /// </summary>
        public Prilatix.NorvoLix.Base.SollelinUpdateState UpdateCertificate(MemoryStream ms, SmallCapacity device)
        {
            return (this._selectedSollelinDevice as Prilatix.SOLLELIN.SC.SollelinDeviceSC).UpdateCertificate(ms, device);
        }

        /// <summary>
        /// Uploads the stream under the given file name. The SC method's remaining parameters get
        /// fixed values; the parameter named device is the kind of file to update.
        /// </summary>
        public Prilatix.NorvoLix.Base.SollelinUpdateState uploadFile(MemoryStream ms, SC_FileToUpdate device, String filename)
        {
            return (this._selectedSollelinDevice as Prilatix.SOLLELIN.SC.SollelinDeviceSC).uploadFile(ms, device, false, "", SollelinUpdateState.finished, SollelinUpdateState.finished,0,0, filename);
        }

        /// <summary>
        /// Needs an SC wrapper to be selected.
        /// </summary>
        public void ApplyNewCertificate()
        {
            (this._selectedSollelinDevice as Prilatix.SOLLELIN.SC.SollelinDeviceSC).ApplyNewCertificate();
        }

        /// <summary>
        /// Needs an SC wrapper to be selected.
        /// </summary>
        public void ClearOldCertificates()
        {
            (this._selectedSollelinDevice as Prilatix.SOLLELIN.SC.SollelinDeviceSC).ClearOldCertificates();
        }

        /// <summary>
        /// Passes the MQTT settings to an SC wrapper, only in USB mode with a selection and a
        /// non-null model.
        /// </summary>
        public void SetMqttParameterConfig(ref bool err, SmallCapacity device, bool mqttEnabled, UInt16 mqttPort, MQTT_Protocol mqttProtocol, string mqttHostname, byte[] mqttIPv4, MQTT_HostnameOrIP useIpOrHostname, string mqttTeneantID, string mqttUUID, string mqttUsername, string mqttPassword, UInt32 mqttSendValueIntervalFast, UInt32 mqttSendValueIntervalSlow, MQTT_TransferMode mqttTransferMode, MQTT_SoftwareUpdateMode mqttSoftwareUpdateMode, UInt32 mqttLastWillTimeout, UInt32 mqttSecurityFlags, UInt16[] mqttIPv6, UInt32 mqttSendValueIntervalAll)
        {
            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null && device != null)
            {
                (this._selectedSollelinDevice as Prilatix.SOLLELIN.SC.SollelinDeviceSC).SetMQTTConfig(ref err, device, mqttEnabled, mqttPort, mqttProtocol, mqttHostname, mqttIPv4, useIpOrHostname, mqttTeneantID, mqttUUID, mqttUsername, mqttPassword, mqttSendValueIntervalFast, mqttSendValueIntervalSlow, mqttTransferMode, mqttSoftwareUpdateMode, mqttLastWillTimeout, mqttSecurityFlags, mqttIPv6, mqttSendValueIntervalAll);
            }
        }

        /// <summary>
        /// Makes five writes in order: name, regulation, flow threshold, flow sensor reset and
        /// remote control mode. Each runs whatever came before, and err is passed to every one.
        /// </summary>
        public void SetParameterConfig(ref bool err, CoolingDevice device, string name, TemperatureUnit temperatureUnit, RegulationMode mode, int setpoint, bool subnormalTempActive, int tempInsideSetpointMaxRel, int subnormalSetpoint, int diffExternalTemp, int tempMinExt, int tempMaxExt, int waterflowAlarmMinThreshold, bool ResetFlowSensorManual, int ResetFlowSensorNumberRestarts, RemoteControlModeOption remoteControlModeOption)
        {
            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetDeviceName(ref err, device, name);
                this._selectedSollelinDevice.SetRegulationMode(ref err, device, temperatureUnit, mode, setpoint, subnormalTempActive, tempInsideSetpointMaxRel, subnormalSetpoint, diffExternalTemp, tempMinExt, tempMaxExt);
                this._selectedSollelinDevice.SetFlowWarningThreshold(ref err, device, waterflowAlarmMinThreshold);
                this._selectedSollelinDevice.SetFlowSensorReset(ref err, device, ResetFlowSensorManual, ResetFlowSensorNumberRestarts);
                this._selectedSollelinDevice.SetRemoteControlMode(ref err, device, remoteControlModeOption);
            }
        }
        
        /// <summary>
        /// Applies only in USB mode with a device selected.
        /// </summary>
        public void SetFiltermatConfig(ref bool err, CoolingDevice device, FiltermatAlarmTolerance alarmTolerance, bool newMatInserted)
        {
            if (this.Mode == CommunicationMode.USB && this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetFiltermatConfig(ref err, device, alarmTolerance, newMatInserted);
            }
        }

        /// <summary>
        /// Checks for a selection but not for USB mode.
        /// </summary>
        public void SetAlarmRelayConfig(ref bool err, CoolingDevice device, bool[] relay1Conf, bool[] relay2Conf)
        {
            if (this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetOutRelayConfig(ref err, device, relay1Conf, relay2Conf);
            }
        }

        /// <summary>
        /// Checks for a selection but not for USB mode.
        /// </summary>
        public void SetAlarmRelayLogic(ref bool err, CoolingDevice device, RelayLogic logic)
        {
            if (this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetAlarmRelayLogic(ref err, device, logic);
            }
        }

        /// <summary>
        /// Starts the self test. The device argument is not passed on.
        /// </summary>
        public void SetEnableSelftest(ref bool err, CoolingDevice device)
        {
            if (this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetEnableSelftest(ref err);
            }
        }

        /// <summary>
        /// Writes a new serial number to the selected device.
        /// </summary>
        public void SetSerialNumber(int serialNumber)
        {
            if (this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetSerialNumber(serialNumber);
            }
        }

        /// <summary>
        /// False when no device is selected.
        /// </summary>
        public bool GetSelftestActive()
        {
            return this._selectedSollelinDevice != null && this._selectedSollelinDevice.GetSelftestActive();
        }

        /// <summary>
        /// 0 when no device is selected; otherwise the byte the device reports.
        /// </summary>
        public byte GetSelftestPercentDone()
        {
            if (this._selectedSollelinDevice != null)
            {
                return this._selectedSollelinDevice.GetSelftestPercentDone();
            }

            return 0;
        }

        /// <summary>
        /// 0 when no device is selected.
        /// </summary>
        public Int32 GetSystemMessageNumber()
        {
            if (this._selectedSollelinDevice != null)
            {
                return this._selectedSollelinDevice.GetSystemMessageNumber();
            }

            return 0;
        }

        /// <summary>
        /// Returns the fixed text "Unknown Device" when no device is selected.
        /// </summary>
        public String GetDeviceName()
        {
            if (this._selectedSollelinDevice != null)
            {
                return this._selectedSollelinDevice.GetDeviceName();
            }

            return "Unknown Device";
        }

        /// <summary>
        /// Forwards the factory settings command when a device is selected.
        /// </summary>
        public void SetFactoryDefs(ref bool err, CoolingDevice device)
        {
            if (this._selectedSollelinDevice != null)
            {
                this._selectedSollelinDevice.SetFactoryDefs(ref err, device);
            }
        }

        /// <summary>
        /// Without a selection it sets err to true and returns false. It is the only method here
        /// that sets err itself.
        /// </summary>
        public bool GetFactoryDefsState(ref bool err, CoolingDevice device)
        {
            if (this._selectedSollelinDevice != null)
            {
                return this._selectedSollelinDevice.GetFactoryDefsState(ref err, device);
            }
            err = true;
            return false;
        }

        /// <summary>
        /// Writes service data from the container into the device for the given model. Debug log
        /// lines before and after show the wrapper's ToString text.
        /// </summary>
        public void UpdateServiceData(ref bool err, CoolingDevice deviceToUpdate, BlueEPlus serviceDataContainer)
        {
            if (this._selectedSollelinDevice != null)
            {
                Logger.GetLogger(this, "Communicator").Debug("Updating service data for " + this._selectedSollelinDevice);
                this._selectedSollelinDevice.UpdateServiceData(ref err, deviceToUpdate, serviceDataContainer);
                Logger.GetLogger(this, "Communicator").Debug("Updating service data for" + this._selectedSollelinDevice + " done");
            }
        }

        /// <summary>
        /// Reboots the selected device, with debug log lines before and after.
        /// </summary>
        public void RebootDevice(ref bool err, CoolingDevice device)
        {
            if (this._selectedSollelinDevice != null)
            {
                Logger.GetLogger(this, "Communicator").Debug("Rebooting device " + this._selectedSollelinDevice);
                this._selectedSollelinDevice.RebootDev(ref err, device);
                Logger.GetLogger(this, "Communicator").Debug("Rebooting device " + this._selectedSollelinDevice + " done");
            }
        }
    }
}
