/*
 * Base view model for pages. Its constructor sets the thread culture from a saved language choice.
 * It listens through the event aggregator for device, connection and license changes and turns
 * them into property change notifications for bindings. The selected device sits in a static
 * field, so all instances read the same device. Commands hand work to NorvoLixCommunicator on
 * background threads and report busy state by publishing ProgressMessage. The save helpers read
 * the selected device and write semicolon-separated UTF-16 CSV or XML parameter files; the
 * device-specific ones cast Device and need the matching device type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.GUI.Base.EventAggregator;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Prilatix.NorvoLix.GUI.Base
{
    /// <summary>
    /// Registered with the aggregator in the constructor, so each instance receives all three
    /// message types through the OnEventHandler overloads below.
    /// </summary>
    public class NorvoLixViewModelBase : PropertyChangedSupport, ISubscriber<SelectedDeviceChanged>,
        ISubscriber<ConnectionMessage>, ISubscriber<LicenseLevelChanged>
    {
        protected EventAggregator.EventAggregator _eventAggregator;
        private bool _isSynchronizing;
        /// <summary>
        /// Static, so setting it through one instance changes what every other instance reads,
        /// though only the setting instance raises a notification.
        /// </summary>
        protected static CoolingDeviceItem _selectedDevice;
        private bool _connected;
        protected bool _progress;
        protected TransferState _transfer;
        protected string _transferResult;
        protected LicenseLevel _licLevel;

        public bool IsSmallCapacity => SelectedDevice.IsSmallCapacity();
        /// <summary>
        /// Always the opposite of IsSmallCapacity, so any device that is not small capacity counts
        /// here.
        /// </summary>
        public bool IsMinichillerOrBluEPlus => !SelectedDevice.IsSmallCapacity();
        /// <summary>
        /// Follows the culture the constructor puts on the current thread.
        /// </summary>
        public XmlLanguage CurrentUILanguage =>
            XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag);
        
        public virtual ImageBrush Background
        {
            get
            {
                string imageURL;
                // The chiller check comes first, so a device for which both checks hold shows the
                // Minichiller image; with no device selected the generic cooling device image is
                // used.
                if (SelectedDevice != null && SelectedDevice.IsChiller())
                {
                    imageURL = "Images\\Minichiller.png";
                }
                else if (SelectedDevice != null && SelectedDevice.IsSmallCapacity())
                {
                    imageURL = "Images\\SmallCapacity.png";
                }
                else
                {
                    imageURL = "Images\\CoolingDevice.png";
                }

                // A new brush and bitmap are built on every read, and Uniform stretch keeps the
                // image's aspect ratio.
                return new ImageBrush(new BitmapImage(       
                    new Uri(imageURL, UriKind.Relative)))
                    {Stretch = Stretch.Uniform};
            }
        }

        public NorvoLixViewModelBase() : base()
        {
            //Set language
            string selectedLanguage = string.Empty;
            // A language file takes priority; without one the culture falls back to en-US.
            if (File.Exists(FilesAndFolders.LANGUAGE_SELECTION_FILE))
            {
                selectedLanguage = File.ReadAllText(FilesAndFolders.LANGUAGE_SELECTION_FILE);
            }
            else
            {
                selectedLanguage = "en-US";
            }

            // An existing but blank file skips this block, leaving the thread's culture unchanged.
            if (!String.IsNullOrWhiteSpace(selectedLanguage))
            {
                try
                {
                    // An unknown culture name throws CultureNotFoundException before any
                    // assignment, so Resources and both thread cultures keep their previous values
                    // and only a warning is logged.
                    var ci = new CultureInfo(selectedLanguage);
                    // Resources.Culture picks the language of the resource strings; the thread
                    // cultures drive number and date formatting.
                    Resources.Culture = ci;
                    Thread.CurrentThread.CurrentCulture = ci;
                    Thread.CurrentThread.CurrentUICulture = ci;
                }
                catch (CultureNotFoundException e)
                {
                    Logger.GetLogger(this, "App").WarnFormat("Tried to set invalid culture: {0},\n{1}", selectedLanguage, e);
                }
            }

            //Create EventAggregator and register this class to handle incoming messages [Callback]
            _eventAggregator = EventAggregator.EventAggregator.Instance;
            // Every constructed instance subscribes itself and adds its own handlers to the
            // communicator singleton's events below.
            _eventAggregator.SubsribeEvent(this);

            NorvoLixCommunicator.Instance.ConnectionLost += () => ConnectionLost();
            NorvoLixCommunicator.Instance.SynchronizingEvent += (b) => { IsSynchronizing = b; };
        }

        public bool IsSynchronizing
        {
            get => _isSynchronizing;
            set
            {
                // Only a real change notifies; when synchronizing ends, OnPropertyChanged(null),
                // which WPF treats as every property changed, refreshes all bindings with the
                // synchronized data.
                if (_isSynchronizing != value)
                {
                    _isSynchronizing = value;
                    if (!_isSynchronizing)
                    {
                        OnPropertyChanged(null);
                    }

                    OnPropertyChanged("IsSynchronizing");
                }
            }
        }
        public virtual CoolingDeviceItem SelectedDevice
        {
            get => _selectedDevice;
            set
            {
                // No equality check, so even re-setting the same device refreshes every binding.
                _selectedDevice = value;
                OnPropertyChanged(null);
            }
        }

        public virtual List<ContentMenuItem> Actions { get; set; }

        /// <summary>
        /// Empty hooks for derived view models to override.
        /// </summary>
        public virtual void ResetPage()
        {
        }

        public virtual void LeavePage()
        {
        }

        #region ISubscriber
        public virtual void OnEventHandler(SelectedDeviceChanged e)
        {
            SelectedDevice = e.Device;
        }

        public virtual void OnEventHandler(ConnectionMessage e)
        {
            Connected = e.Connected;
        }

        public virtual bool Connected
        {
            get => _connected;
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                _connected = value;
                OnPropertyChanged("Connected");
            }
        }

        public virtual bool Progress
        {
            get => _progress;
            set
            {
                // Progress raises no PropertyChanged; a change is announced only by publishing
                // ProgressMessage, and assigning the same value again publishes nothing.
                bool oldValue = _progress;
                _progress = value;
                if (oldValue != _progress)
                {
                    _eventAggregator.PublishEvent(new ProgressMessage() {ShowProgress = _progress}, true);
                }
            }
        }

        public virtual TransferState Transfer
        {
            get => _transfer;
            set
            {
                TransferState oldValue = _transfer;
                _transfer = value;
                // The message carries the current _transferResult, so TransferResult has to be
                // assigned before Transfer for the published message to include it.
                if (oldValue != _transfer)
                {
                    _eventAggregator.PublishEvent(new TransferMessage()
                        {ShowTransfer = _transfer, TransferResult = _transferResult}, true);
                }
            }
        }

        public virtual string TransferResult
        {
            get => _transferResult;
            set
            {
                _transferResult = value;
                OnPropertyChanged("TransferResult");
            }
        }

        #endregion ISubscriber
        #region ICommands
        public virtual ICommand RefreshCommand
        {
            get
            {
                // Each read builds a new RelayCommand. Progress turns on in the calling thread; a
                // new thread synchronizes all device data, clears Progress and refreshes this view
                // model and the device item. The command is offered only with a device and its
                // Device set, while connected and not already synchronizing.
                return new RelayCommand((o) =>
                {
                    Progress = true;
                    new Thread(delegate()
                    {
                        NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device,DeviceDataType.AllData); 
                        Progress = false;
                        OnPropertyChanged(null);
                        SelectedDevice.OnPropertyChanged(null);
                    }).Start();
                }, (p) => (SelectedDevice != null && SelectedDevice.Device != null && Connected && !IsSynchronizing));
            }
        }

        public ICommand ReconnectCommand
        {
            get
            {
                // The communicator's SelectedDevice is assigned first, then its IsConnected is
                // read into Connected; only on success is a ConnectionMessage published and all
                // data synchronized. Progress is cleared on both paths, and the command runs only
                // while a device is selected and Connected is false.
                return new RelayCommand((o) =>
                {
                    Progress = true;
                    new Thread(delegate()
                    {
                        NorvoLixCommunicator.Instance.SelectedDevice = SelectedDevice.Device;
                        Connected = NorvoLixCommunicator.Instance.IsConnected;
                        if (Connected)
                        {
                            _eventAggregator.PublishEvent(new ConnectionMessage() {Connected = true});
                            NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.AllData);
                            OnPropertyChanged(null);
                        }

                        Progress = false;
                    }).Start();
                }, (p) => (SelectedDevice != null && SelectedDevice.Device != null && !Connected));
            }
        }
        #endregion ICommands

        public virtual LicenseLevel LicenseLevel
        {
            get => _licLevel;
            set
            {
                // Notifies only when the level actually changes.
                if (_licLevel != value)
                {
                    _licLevel = value;
                    OnPropertyChanged("LicenseLevel");
                }
            }
        }

        public void OnEventHandler(LicenseLevelChanged e)
        {
            this.LicenseLevel = e.LicenseLevel;
        }

        /// <summary>
        /// Called from the communicator's ConnectionLost event; measurement is stopped before
        /// Connected turns false.
        /// </summary>
        public virtual void ConnectionLost()
        {
            NorvoLixCommunicator.Instance.StopMeasurement();
            Connected = false;
        }

        /// <summary>
        /// The first row uses member names as column titles, except the literal "HeadLine" for the
        /// Headline column; one row per history event follows, semicolon-separated without quoting,
        /// written in UTF-16 and overwriting any existing file.
        /// </summary>
        protected void SaveEventsToCsvFile(string fileName)
        {
            List<string> values = new List<string>(256);
            values.Add(string.Format("{0};{1};{2};{3};{4};{5}", nameof(EventItem.EventCode), nameof(EventItem.EventSource), "HeadLine", nameof(EventItem.Service), 
                nameof(EventItem.TimeString), nameof(EventItem.Type)));
            foreach (var eventItem in _selectedDevice.HistoryEvents)
            {
                values.Add(string.Format("{0};{1};{2};{3};{4};{5}", eventItem.EventCode, eventItem.EventSource, eventItem.Headline, eventItem.Service,
                    eventItem.TimeString, eventItem.Type));
            }
            File.WriteAllLines(fileName, values, Encoding.Unicode);
        }
        protected void SaveAllDataPointsToCsvFile(string fileName)
        {
            List<string> values = new List<string>();
            // The temperature label comes from resource strings, so it follows the UI language.
            string temperatureUnit = "[" + (SelectedDevice.Device.TempUnit.Equals(TemperatureUnit.Celsius) ? Resources.temperatureUnitString_Celsius : Resources.tempertureUnitString_Fahrenheit) + "]";
            var valueToUnit = new Dictionary<string, string>
            {
                { "temperature", temperatureUnit },
                { "superheat", "[K]"},
                { "Voltage", "[V]"},
                { "Current", "[A]"},
                { "utilization", "[%]"},
                { "efficiency", string.Empty}
            };
            // Each data point produces its own block in the same file: a header row naming the
            // point and its unit, then one row per historical value.
            foreach (var item in _selectedDevice.Values)
            {
                var unit = string.Empty;
                // Matching is a case-sensitive substring test against every key; a name containing
                // none gets an empty unit, and if several match, the later one overwrites the
                // earlier. E.g. "Voltage L1" gets "[V]", "voltage" gets nothing.
                foreach (var previewUnit in valueToUnit)
                {
                    if (item.Value.Name.Contains(previewUnit.Key))
                    {
                        unit = previewUnit.Value;
                    }
                }
                // The header is date;operatingTime;<name>;<unit>;beforeRestart, so the unit sits
                // above a column left empty in the data rows.
                values.Add(DataPointsCsvHeaderRow("{0};{1};{2};{3};{4}", item.Value.Name, unit));

                var valueInPreviewedUnit = 0.0;
                foreach (var history in item.Value.HistoricalValues)
                {
                    // Only names containing "temperature" are converted; others are written as
                    // stored. Numbers use the current culture, so de-DE writes 21,5.
                    valueInPreviewedUnit = item.Value.Name.Contains("temperature") ? TemperatureInDeviceTemperatureUnit(history) : history.Value.Value;
                    values.Add(string.Format("{0};{1};{2};{3};{4}", TimestampFrom(history), history.Value.OperatingTime, valueInPreviewedUnit, string.Empty, history.Value.BeforeReboot));
                }
            }

            File.WriteAllLines(fileName, values, Encoding.Unicode);
        }

        protected void SaveMinichillerParametersToParFile(string fileName)
        {
            // Each cast throws InvalidCastException if the selected device is not a Minichiller;
            // values are copied with no temperature conversion.
            var parameterSetMinichiller = new ParameterSetMinichiller
            {
                DiffToExternalTemp = ((Minichiller)SelectedDevice.Device).DiffToExternalTemp,
                FlowSensorForceManual = ((Minichiller)SelectedDevice.Device).FlowSensorForceManual,
                FlowSensorNumberRestarts = ((Minichiller)SelectedDevice.Device).FlowSensorNumberRestarts,
                SelectedRegulationMode = ((Minichiller)SelectedDevice.Device).RegulationMode,
                SelectedTemperatureUnit = ((Minichiller)SelectedDevice.Device).TempUnit,
                SubnormalActive = ((Minichiller)SelectedDevice.Device).SubnormalActive,
                SubnormalSetpointMinRel = ((Minichiller)SelectedDevice.Device).SubnormalSetpointMinRel,
                TemperatureSetpoint = ((Minichiller)SelectedDevice.Device).TemperatureSetpoint,
                TempInsideSetpointMaxRel = ((Minichiller)SelectedDevice.Device).TempInsideSetpointMaxRel,
                TempMaxExt = ((Minichiller)SelectedDevice.Device).TempMaxExt,
                TempMinExt = ((Minichiller)SelectedDevice.Device).TempMinExt,
                WaterflowAlarmThreshold = ((Minichiller)SelectedDevice.Device).WaterflowAlarmThreshold,
                RemoteControlMode = ((Minichiller)SelectedDevice.Device).RemoteControlMode
            };     
            SaveMinichillerParametersToParFile(parameterSetMinichiller, fileName);
        }

        protected void SaveMinichillerParametersToParFile(ParameterSetMinichiller parameterSetMinichiller,
            string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ParameterSetMinichiller));
            // StreamWriter creates or overwrites the file in UTF-8, and the using block closes it
            // even if serialization throws.
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                serializer.Serialize(sw, parameterSetMinichiller);
            }
        }


        public void SaveCoolingDeviceParametersToParFile(string fileName)
        {
            var regulationMode = SelectedDevice.Device.RegulationMode;
            var temperatureUnit = SelectedDevice.Device.TempUnit;
            // In ExpulsionTemp mode the outlet setpoint is used, otherwise the plain setpoint. It
            // is translated with flag true and rounded away from zero (21.5 becomes 22, -21.5
            // becomes -22), then translated back with false and rounded again, so the saved
            // integer is derived from a whole value on the translated scale.
            var setPoint = Math.Round(TemperatureTranslator.TranslateTemperature(temperatureUnit,
                    regulationMode == RegulationMode.ExpulsionTemp
                        ? SelectedDevice.Device.TemperatureOutletSetpoint
                        : SelectedDevice.Device.TemperatureSetpoint, true), 0,
                MidpointRounding.AwayFromZero);
            var setPointInDeviceUnit = (int)Math.Round(
                TemperatureTranslator.TranslateTemperature(temperatureUnit, setPoint, false), 0,
                MidpointRounding.AwayFromZero);
            // The relative threshold is added to the same setpoint, plus a constant 9 in
            // ExpulsionTemp mode only: outlet setpoint 20 and relative 5 give 34, plain setpoint
            // 20 and relative 5 give 25, before the same translate and round steps.
            var alarmThreshold = Math.Round(TemperatureTranslator.TranslateTemperature(temperatureUnit,
                    regulationMode == RegulationMode.ExpulsionTemp
                        ? SelectedDevice.Device.TemperatureOutletSetpoint + SelectedDevice.Device.TemperatureAlarmThresholdRel + 9
                        : SelectedDevice.Device.TemperatureSetpoint + _selectedDevice.Device.TemperatureAlarmThresholdRel, true),
                0,
                MidpointRounding.AwayFromZero);
            var alarmThresholdInDeviceUnit = (int)Math.Round(
                TemperatureTranslator.TranslateTemperature(temperatureUnit, alarmThreshold, false), 0,
                MidpointRounding.AwayFromZero);

            // Only the two derived temperatures are converted; filter mat values, mode and unit
            // are copied as read.
            ParameterSetCoolingDevice parameterSetCoolingDevice = new ParameterSetCoolingDevice
            {
                FiltermatAlarmTolerance = SelectedDevice.Device.FiltermatAlarmLevel,
                NewFiltermatState = SelectedDevice.Device.TriggerNewFiltermat,
                RegulationMode = regulationMode,
                TemperatureAlarmThresholdAbs = alarmThresholdInDeviceUnit,
                TemperatureSetpoint = setPointInDeviceUnit,
                TemperatureUnit = temperatureUnit
            };

            SaveCoolingDeviceParametersToParFile(parameterSetCoolingDevice, fileName);
        }

        protected void SaveCoolingDeviceParametersToParFile(ParameterSetCoolingDevice parameterSetCoolingDevice,
            string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ParameterSetCoolingDevice));
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                serializer.Serialize(sw, parameterSetCoolingDevice);
            }
        }

        protected void SaveSmallCapacityParametersToParFile(string fileName)
        {
            // Same setpoint and threshold derivation as the cooling device version, including the
            // added 9 in ExpulsionTemp mode; each cast throws InvalidCastException if the device
            // is not SmallCapacity.
            var regulationMode = ((SmallCapacity)SelectedDevice.Device).RegulationMode;
            var temperatureUnit = ((SmallCapacity)SelectedDevice.Device).TempUnit;
            var setPoint = Math.Round(
                TemperatureTranslator.TranslateTemperature(temperatureUnit,
                    regulationMode == RegulationMode.ExpulsionTemp
                        ? ((SmallCapacity)SelectedDevice.Device).TemperatureOutletSetpoint
                        : ((SmallCapacity)SelectedDevice.Device).TemperatureSetpoint, true), 0,
                MidpointRounding.AwayFromZero);
            var setPointInDeviceUnit =
                (int)Math.Round(TemperatureTranslator.TranslateTemperature(temperatureUnit, setPoint, false), 0,
                    MidpointRounding.AwayFromZero);
            var alarmThreshold = Math.Round(TemperatureTranslator.TranslateTemperature(temperatureUnit,
                    regulationMode == RegulationMode.ExpulsionTemp
                        ? ((SmallCapacity)SelectedDevice.Device).TemperatureOutletSetpoint +
                          ((SmallCapacity)SelectedDevice.Device).TemperatureAlarmThresholdRel + 9
                        : ((SmallCapacity)SelectedDevice.Device).TemperatureSetpoint +
                          ((SmallCapacity)SelectedDevice.Device).TemperatureAlarmThresholdRel, true), 0,
                MidpointRounding.AwayFromZero);
            var alarmThresholdInDeviceUnit = (int)Math.Round(
                TemperatureTranslator.TranslateTemperature(temperatureUnit, alarmThreshold, false), 0,
                MidpointRounding.AwayFromZero);

            // Mode and unit are copied raw, while setpoint and alarm threshold take the integers
            // derived above.
            var parameterSetSmallCapacity = new ParameterSetSmallCapacity
            {
                DiffToExternalTemp = ((SmallCapacity)SelectedDevice.Device).DiffToExternalTemp,
                SelectedRegulationMode = ((SmallCapacity)SelectedDevice.Device).RegulationMode,
                SelectedTemperatureUnit = ((SmallCapacity)SelectedDevice.Device).TempUnit,
                SubnormalActive = ((SmallCapacity)SelectedDevice.Device).SubnormalActive,
                SubnormalSetpointMinRel =
                    ((SmallCapacity)SelectedDevice.Device).SubnormalSetpointMinRel,
                TempInsideSetpointMaxRel =
                    ((SmallCapacity)SelectedDevice.Device).TempInsideSetpointMaxRel,
                TempMaxExt = ((SmallCapacity)SelectedDevice.Device).TempMaxExt,
                TempMinExt = ((SmallCapacity)SelectedDevice.Device).TempMinExt,

                FiltermatAlarmTolerance = ((SmallCapacity)SelectedDevice.Device).FiltermatAlarmLevel,
                NewFiltermatState = ((SmallCapacity)SelectedDevice.Device).TriggerNewFiltermat,
                TemperatureAlarmThresholdAbs = alarmThresholdInDeviceUnit,
                TemperatureSetpoint = setPointInDeviceUnit,
            };

            SaveSmallCapacityParametersToParFile(parameterSetSmallCapacity, fileName);
        }

        protected void SaveSmallCapacityParametersToParFile(ParameterSetSmallCapacity parameterSetSmallCapacity,
            string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ParameterSetSmallCapacity));
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                serializer.Serialize(sw, parameterSetSmallCapacity);
            }
        }

        /// <summary>
        /// Network and onboarding sets are built by the caller and serialized as given, overwriting
        /// the target file.
        /// </summary>
        protected void SaveSmallCapacityNetworkParameterToParFile(NetworkSetSmallCapacity networkSetSmallCapacity,string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(NetworkSetSmallCapacity));
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                serializer.Serialize(sw, networkSetSmallCapacity);
            }
        }
        protected void SaveSmallCapacityOnboardingParametersToParFile(OnboardingSetSmallCapacity onboardingSetSmallCapacity, string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(OnboardingSetSmallCapacity));
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                serializer.Serialize(sw, onboardingSetSmallCapacity);
            }
        }
        protected void SaveAlarmRelayConfigToArcFile(string fileName)
        {
            // Relay logic comes from the device model and the relay list from the device item; the
            // DTO puts both into one XML document.
            var configSet = new AlarmRelayConfigDto
            {
                RelayLogic = SelectedDevice.Device.alarmRelayLogic,
                RelayConfigs = SelectedDevice.RelayConfig
            };

            XmlSerializer serializer = new XmlSerializer(typeof(AlarmRelayConfigDto));
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                serializer.Serialize(sw, configSet);
            }
        }

        private string DataPointsCsvHeaderRow(string csvTemplate, string valueName, string temperatureUnit)
        {
            // The temperatureUnit parameter receives whatever unit was matched, including an empty
            // one.
            return string.Format(csvTemplate, "date", "operatingTime", valueName, temperatureUnit, "beforeRestart");
        }

        private static string TimestampFrom(KeyValuePair<DateTime, HistoryPoint> historyPoint)
        {
            // Points flagged BeforeReboot get "--" instead of a date; other dates use the current
            // culture's format.
            return historyPoint.Value.BeforeReboot == false ? historyPoint.Value.Date.ToString(CultureInfo.CurrentCulture) : "--";
        }

        private double TemperatureInDeviceTemperatureUnit(KeyValuePair<DateTime, HistoryPoint> historyPoint)
        {
            var rawValue = historyPoint.Value.Value;
            // Only a Fahrenheit device goes through TranslateTemperature with flag false; for any
            // other unit the stored value is returned unchanged.
            if (SelectedDevice.Device.TempUnit.Equals(TemperatureUnit.Fahrenheit))
            {
                return TemperatureTranslator.TranslateTemperature(TemperatureUnit.Fahrenheit, rawValue, false);
            }

            return rawValue;
        }

        #region StringHelpers
        protected string SanitizeFromNewlinesAndSpaces(string deviceName)
        {
            if (deviceName == null)
            {
                return "";   
            }
            // Removes only exact Environment.NewLine sequences and trims only spaces, so tabs
            // stay; e.g. " Chiller A\r\n" becomes "Chiller A" on Windows.
            return deviceName.Replace(Environment.NewLine, String.Empty).Trim(' ');
        }
        protected string GetIPv4AsString(byte[] _ipv4)
        {
            var text = new StringBuilder(_ipv4.Length * 2);
            foreach (byte b in _ipv4)
                text.AppendFormat("{0}.", b);
            text.Length--;
            return text.ToString();
        }
        protected byte[] GetIPv4AsByteArray(string _ipv4)
        {
            byte[] tempResult = new byte[4];
            // Null or empty input returns four zero bytes.
            if (String.IsNullOrEmpty(_ipv4))
            {
                return tempResult;
            }
            // Only the first four dot-separated parts are read, and empty ones count as 0, so
            // "10..0.5" gives {10, 0, 0, 5}; fewer than four parts throws
            // IndexOutOfRangeException, and a part outside 0 to 255 or not a number makes
            // byte.Parse throw.
            string[] s = _ipv4.Split('.');
            for (var index = 0; index < tempResult.Length; index++)
            {
                if (string.IsNullOrEmpty(s[index]))
                {
                    s[index] = "0";
                }    
                tempResult[index] = byte.Parse(s[index]);
            }
            
            return tempResult;
        }

        protected string GetIPv6AsString(ushort[] _ipv6)
        {
            // Words are written in decimal, not hexadecimal, joined by colons: {1, 0, 0, 0, 0, 0,
            // 0, 2} gives "1:0:0:0:0:0:0:2"; an empty array throws on the length decrement.
            var text = new StringBuilder(_ipv6.Length * (2 * 2) + (_ipv6.Length - 1));
            foreach (ushort word in _ipv6)
                text.AppendFormat("{0}:", word);
            text.Length--;
            return text.ToString();
        }

        protected ushort[] GetIPv6AsUshortArray(string _ipv6)
        {
            // Null or empty input returns eight zero words.
            ushort[] tempResult = new ushort[8];

            if (String.IsNullOrEmpty(_ipv6))
            {
                return tempResult;
            }
            // Parts are parsed as decimal, matching GetIPv6AsString, so "fe80" throws
            // FormatException; at least eight parts are needed, and the compressed "1::2" splits
            // into three and throws IndexOutOfRangeException. Empty parts count as 0.
            string[] s = _ipv6.Split(':');
            for (var index = 0; index < tempResult.Length; index++)
            {
                if (string.IsNullOrEmpty(s[index]))
                {
                    s[index] = "0";
                }
                tempResult[index] = ushort.Parse(s[index]);
            }
            return tempResult;
        }
        #endregion
    }
}
