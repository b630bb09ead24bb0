/*
 * Holds one cooling device's identity, settings, live values with their history, alarms and
 * events, and is written to and read from XML through the subtypes listed by XmlInclude. With a
 * serializer that runs the OnSerializing and OnDeserialized callbacks, saving stamps the UTC save
 * time and the running program's version into the object, and each object restored that way is
 * flagged as offline data. Alarms raises ValueChanged only when its content changes, RunUpdate and
 * UpdateProgressChanged pass update requests and progress on to subscribers, and SetHistory
 * replaces the history of each loaded value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Prilatix.Base.ExtendedContainer;
using Prilatix.Base.ExtendedTypes;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Base.Firmware;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    [XmlRoot("CoolingDevice")]
    [XmlInclude(typeof(BlueEPlus))]
    [XmlInclude(typeof(Minichiller))]
    [XmlInclude(typeof(SmallCapacity))]
    public abstract class CoolingDevice : IDevice
    {
        public bool SubnormalTempActive = false;
        public int SubnormalSetpointMinRel = 0;
        public int DiffToExternalTemp = 0;
        public int TempMinExt = 0;
        public int TempMaxExt = 0;
        public int TempInsideSetpointMaxRel = 0;
        /// <summary>
        /// Backing field for Alarms; it stays null until the first assignment, which is what makes
        /// that first set always notify.
        /// </summary>
        private List<Alarm> _alarms;

        /// <summary>
        /// NonSerialized on the event's backing field keeps subscribers out of binary
        /// serialization, so listeners are not saved and a restored device starts with none.
        /// </summary>
        [field: NonSerialized()]
        public virtual event Action<ValueDefinition> ValueChanged;

        /// <summary>
        /// Invokes ValueChanged only when there are subscribers, so raising it with none attached
        /// does nothing instead of throwing.
        /// </summary>
        protected void FireValueChanged(ValueDefinition def)
        {
            if (ValueChanged != null)
            {
                ValueChanged.Invoke(def);
            }
        }

        /// <summary>
        /// Written as SerializableVersion because XmlSerializer handles only public read/write
        /// members and System.Version exposes its parts read-only; the same holds for every Version
        /// property below.
        /// </summary>
        [XmlElement(Type = typeof(SerializableVersion))]
        public Version NorvoLixVersion { get; set; }

        //a serialized/saved file has no file-timestamp at the time to read/open this file.
        //So we add the timestamp from here on storing
        public string FileTimeStampUtc { get; set; }

        /// <summary>
        /// Runs just before each runtime serialization, so the stored FileTimeStampUtc and
        /// NorvoLixVersion describe the moment and program of saving, overwriting any values loaded
        /// earlier.
        /// </summary>
        [OnSerializing]
        public void SetFileTimeStampUtcAndNorvoLixVersionForSerializing(StreamingContext context)
        {
            // InvariantCulture keeps the text format independent of regional settings, so the same
            // instant gives the same string on any machine.
            FileTimeStampUtc = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture); //as UTC-time will find that the timestamp is in the past
            NorvoLixVersion = Assembly.GetEntryAssembly().GetName().Version;
        }

        //This device is not live connected to a real device, but contsisting of data read from a file
        [XmlIgnore]
        public bool IsOfflineData { get; private set; }

        /// <summary>
        /// Runs after runtime deserialization; devices built in code keep IsOfflineData false, only
        /// restored ones become true, and the private setter stops other code from changing it.
        /// </summary>
        [OnDeserialized]
        public void SetIsOfflineDataOnDeserializing(StreamingContext context)
        {
            IsOfflineData = true;
        }
        public string Name { get; set; }
        public SerializableDictionary<string, Datapoint<double>> Values { get; set; }
        public CommunicationMode Mode { get; set; }

        public string SerialNumber { get; set; }
        public string ArticleNo { get; set; }
        public string WaNumber { get; set; }                        //Bestell-Nr (erste 6 Ziffern der Seriennummer)
        public byte DatasetVersion { get; set; }
        public int CustomerOptionCode { get; set; }
        public UInt32 ProductionPlant { get; set; }                 //Fertigungsstätte

        public int DeviceFamily { get; set; }
        public int DeviceVariant { get; set; }
        public long DeviceRevision { get; set; }
        public int DeviceControlerModuleSerialNumber { get; set; }
        [XmlElement(Type = typeof(SerializableVersion))]
        public Version DeviceFirmwareVersion { get; set; }
        public string DeviceIdentCode { get; set; }
        public int ControleModuleSerialNumber { get; set; }
        [XmlElement(Type = typeof(SerializableVersion))]
        public Version DeviceApplicationVersion { get; set; }
        [XmlElement(Type = typeof(SerializableVersion))]
        public Version HardwareVersion { get; set; }               
        [XmlElement(Type = typeof(SerializableVersion))]
        public Version DeviceFirmwareDisplayVersion { get; set; }
        [XmlElement(Type = typeof(SerializableVersion))]
        public Version DeviceSoftwareDisplayVersion { get; set; }
        [XmlElement(Type = typeof(SerializableVersion))]
        public Version HardwareDisplayVersion { get; set; }
        public DateTime ProductionDate { get; set; }
        public int SerialNumberDeviceId { get; set; }

        /// <summary>
        /// True only when variant, family and revision are all zero; for example variant 7 with
        /// family and revision 0 gives false.
        /// </summary>
        public bool IsUnspecified
        {
            get { return this.DeviceVariant == 0 && DeviceFamily == 0 && DeviceRevision == 0; }
        }
        public bool Master { get; set; }
        public virtual DisplayLanguage DisplayLanguage { get; set; }
        public TemperatureUnit TempUnit { get; set; }
        public int PIN { get; set; }
        public bool NFC { get; set; }
        public BlueEplus_DisplayColor Color { get; set; }
        public virtual RegulationMode RegulationMode { get; set; }
        public int TemperatureSetpoint { get; set; }

        public int TemperatureOutletSetpoint { get; set; }
        public int TemperatureAlarmThresholdRel { get; set; }
 
        public bool TriggerNewFiltermat { get; set; }
        public FiltermatAlarmTolerance FiltermatAlarmLevel { get; set; }
        public bool TemperatureSensorExternalStatus { get; set; }
        public List<Event> HistoryEvents { get; set; }
        public List<Alarm> Alarms
        {
            get { return _alarms; }
            set
            {
                // The first set always stores and notifies because _alarms is null; after that the
                // list is replaced and ValueChanged(Alarms) fires only if the new list differs
                // element by element, in order, by Alarm equality. Assigning the current list
                // again therefore does nothing, and assigning null once a list is stored makes
                // SequenceEqual throw ArgumentNullException.
                if (_alarms == null || !value.SequenceEqual(_alarms))
                {
                    _alarms = value;
                    FireValueChanged(ValueDefinition.Alarms);
                }
            }
        }

        public List<Event> ActiveEvents { get; set; }

        public int MessageCount { get; set; }
        [field: NonSerialized()]
        public event EventHandler<UpdateProgressEventArgs> UpdateProgressChangedHandler;

        /// <summary>
        /// Relays progress to subscribers under the original sender, so this method can itself be
        /// attached to another object's progress event.
        /// </summary>
        public void UpdateProgressChanged(object sender, UpdateProgressEventArgs e)
        {
            if (UpdateProgressChangedHandler != null)
            {
                UpdateProgressChangedHandler(sender, e);
            }
        }

        /// <summary>
        /// Subscribes only while no handler is attached, so through this method at most one handler
        /// is registered and a second call with a different handler is silently ignored.
        /// </summary>
        public void SetEventHandler(EventHandler<UpdateProgressEventArgs> handler)
        {
            if (UpdateProgressChangedHandler == null)
            {
                UpdateProgressChangedHandler += handler;
            }
        }
        public void RemoveEventHandler(EventHandler<UpdateProgressEventArgs> handler)
        {
            if (UpdateProgressChangedHandler != null)
            {
                UpdateProgressChangedHandler -= handler;
            }
        }
        [field: NonSerialized()]
        public event EventHandler<SollelinRunUpdateEventArgs> RunUpdateHandler;
        /// <summary>
        /// Packs the file and flash flags into SollelinRunUpdateEventArgs and raises
        /// RunUpdateHandler with this device as sender; with no subscriber the request is dropped
        /// without error.
        /// </summary>
        public void RunUpdate(RdFileBase fileBase, bool flashFirmware, bool flashSoftware, bool flashFirmwareDisplay)
        {
            if (RunUpdateHandler != null)
            {
                SollelinRunUpdateEventArgs e = new SollelinRunUpdateEventArgs
                {
                    FileBase = fileBase,
                    FlashFirmware = flashFirmware,
                    FlashSoftware = flashSoftware,
                    FlashFirmwareDisplay = flashFirmwareDisplay
                };
                RunUpdateHandler(this, e);
            }
        }


        /// <summary>
        /// For each loaded value name, makes sure a Datapoint exists (created with that name if
        /// missing) and replaces its HistoricalValues with a copy of the loaded dictionary, so
        /// existing history is not merged. The dictionary is new but the HistoryPoint objects are
        /// shared. Example: loading {"Temp": {t1: p1}} into empty Values creates Values["Temp"]
        /// named "Temp" holding only t1 → p1.
        /// </summary>
        public void SetHistory(SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> loadHistory)
        {
            // A null input is logged as an error and leaves Values untouched.
            if (loadHistory == null)
            {
                Logger.GetLogger(this, "SetHistory").Error("Could not load History");
                return;
            }

            if (Values == null) Values = new SerializableDictionary<string, Datapoint<double>>();
            foreach (var kv in loadHistory)
            {
                if (!Values.ContainsKey(kv.Key)) Values[kv.Key] = new Datapoint<double> { Name = kv.Key };
                SerializableDictionary<DateTime, HistoryPoint> history = new SerializableDictionary<DateTime, HistoryPoint>();
                foreach (var item in kv.Value)
                {
                    history.Add(item.Key, item.Value);
                }
                Values[kv.Key].HistoricalValues = history;

            }
        }
        // All Message bits from configguard, true-> output will be an [A]. False empty spot. Value 0,13 and 15 are allways true, as they are not in use
        public bool[] MessageConfig { get; set; }

        // All Alarmrelay-1 bits from configguard, true-> output will be an [A]. False empty spot
        public bool[] AlarmRelay1Config { get; set; }

        public bool[] AlarmRelay2Config { get; set; }
        public RelayLogic alarmRelayLogic { get; set; }
        public bool EnableSelftest { get; set; }
        public bool SelftestActive { get; set; }
        public byte SelftestPercentDone { get; set; }
        public bool SelftestFinished { get; set; }

        public int TotalCoolingCapacity { get; set; }
        public virtual double Temperature { get; set; }
        public double Utiliziation { get; set; }
        public virtual double EER { get; set; }
        public virtual double SEER { get; set; }
        public DateTime LastUpdate { get; set; }
        public DateTime LastMaintenance { get; set; }
        public int OperatingHours { get; set; }
    }
}
