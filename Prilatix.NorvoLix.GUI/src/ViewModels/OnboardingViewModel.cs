/*
 * Keeps an editable cache of a SmallCapacity device's MQTT settings for an onboarding page and
 * moves it between the device, XML files and a cloud onboarding service. Each backing field starts
 * null, except protocol and hostname-or-IP, and its getter fills it from SelectedDevice.Device on
 * first read. Setters only overwrite the cache and raise change notifications, so edits stay
 * pending until StoreCommand or GetLogin writes them. Those two commands and RefreshCommand do
 * device and network work on new background threads. GetLogin gets credentials and a CA
 * certificate from the service, uploads the certificate, then writes the whole parameter set.
 * ResetPage drops the cache so the next reads come from the device again.
 */
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using System.Xml.Serialization;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// ViewModel class for the onboarding page of the NorvoLix application.
    /// </summary>
    public class OnboardingViewModel : NorvoLixViewModelBase
    {
        /// <summary>
        /// Built only by the MQTT_Hostname setter and read only by GetLogin. It stays null while
        /// the hostname has only been loaded through the getter.
        /// </summary>
        private string _login_url = null;
        /// <summary>
        /// Token endpoint URL, built from the same sanitized hostname as _login_url in the
        /// MQTT_Hostname setter.
        /// </summary>
        private string _authentication_url = null;
        /// <summary>
        /// Service credentials typed in by the user. They are sent only by GetLogin and are never
        /// read from or written to the device.
        /// </summary>
        private string _auth_username = null;
        private string _auth_password = null;
        /// <summary>
        /// Null in these nullable fields means "not loaded yet": the matching getter copies the
        /// device value in on first read, and ResetPage sets them back to null.
        /// </summary>
        private bool? _mqtt_enable = null;
        private bool? _mqtt_status = null;
        private ushort? _mqtt_port = null;
        /// <summary>
        /// Starts at TLS rather than null, so the getter does not consult the device until
        /// ResetPage has cleared this field.
        /// </summary>
        private MQTT_Protocol? _mqtt_protocol = MQTT_Protocol.TLS;
        private string _mqtt_hostname = null;
        /// <summary>
        /// IPv4 address held as a byte array. A null reference, not an empty array, triggers a
        /// reload from the device.
        /// </summary>
        private byte[] _mqtt_ipv4 = null;
        /// <summary>
        /// Like _mqtt_protocol, this has a non-null start value, so the device value is first read
        /// only after a reset.
        /// </summary>
        private MQTT_HostnameOrIP? _mqtt_hostnameOrIP = MQTT_HostnameOrIP.hostname;
        private string _mqtt_teneantID = null;
        private string _mqtt_UUID = null;
        private string _mqtt_username = null;
        private string _mqtt_password = null;
        private uint? _mqtt_sendValueIntervalFast = null;
        private uint? _mqtt_sendValueIntervalSlow = null;
        private MQTT_TransferMode? _mqtt_transferMode = null;
        private MQTT_SoftwareUpdateMode? _mqtt_softwareUpdateMode = null;
        private uint? _mqtt_lastWillTimeout = null;
        private uint? _mqtt_securityFlags = null;
        /// <summary>
        /// IPv6 address held as an array of ushort. As with IPv4, only null causes a reload.
        /// </summary>
        private ushort[] _mqtt_ipv6 = null;
        private uint? _mqtt_sendValueIntervalAll = null;
        /// <summary>
        /// Combined preset whose enum member name carries the fast, slow and all intervals, as
        /// parsed by GetCombinedPreDefine and SetCombinedPreDefine.
        /// </summary>
        private SC_Network_sendIntervalPreDefine? _mqtt_sendValueIntervalPredefine = null;
        /// <summary>
        /// Per-interval presets whose enum member names are "s" followed by a number of seconds.
        /// They are derived from the uint intervals on first read.
        /// </summary>
        private SC_Network_sendIntervalInSeconds? _fastSend_Predefine = null;
        private SC_Network_sendIntervalInSeconds? _slowSend_Predefine = null;
        private SC_Network_sendIntervalInSeconds? _allSend_Predefine = null;

        /// <summary>
        /// Created once on first access to WriteCertificate and reused after that, unlike the other
        /// commands, which build a new RelayCommand on every get.
        /// </summary>
        private RelayCommand _writeCertificate;

        public string Auth_username
        {
            get
            {
                // Null or whitespace-only input is turned into "" on read. For example, "   " is
                // read back as "", which makes AllowOnboarding false.
                if (String.IsNullOrWhiteSpace(_auth_username))
                {
                    _auth_username = "";
                }
                return _auth_username;
            }
            set
            {
                // The raw value is stored unchanged; any normalization happens only in the getter.
                _auth_username = value;
                OnPropertyChanged(nameof(Auth_username));
            }
        }

        public string Auth_password
        {
            get
            {
                // Same normalization as Auth_username: whitespace-only input reads back as "",
                // which blocks AllowOnboarding.
                if (String.IsNullOrWhiteSpace(_auth_password))
                {
                    _auth_password = "";
                }
                return _auth_password;
            }
            set
            {
                _auth_password = value;
                OnPropertyChanged(nameof(Auth_password));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_Enable parameter as a property.
        /// </summary>
        public bool MQTT_Enable
        {
            get
            {
                // The device value is read only once. Later changes on the device are not seen
                // until ResetPage clears the field. The cast throws InvalidCastException if the
                // selected device is not a SmallCapacity.
                if (!_mqtt_enable.HasValue)
                {
                    _mqtt_enable = ((SmallCapacity)SelectedDevice.Device).MQTT_Enabel;
                }

                return _mqtt_enable.Value;
            }
            set
            {
                _mqtt_enable = value;
                OnPropertyChanged(nameof(MQTT_Enable));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_Status parameter as a property, which represents the Acknowledge state between the Service Cloud and Basic Controller over MQTT.
        /// </summary>
        public bool MQTT_Status
        {
            get
            {
                if (!_mqtt_status.HasValue)
                {
                    // Loaded once from the device. SmartserviceIsConnected and
                    // SmartserviceIsNotConnected are computed from this cached value.
                    _mqtt_status = ((SmallCapacity)SelectedDevice.Device).MQTT_Status;
                }

                return _mqtt_status.Value;
            }
            set
            {
                _mqtt_status = value;
                OnPropertyChanged(nameof(MQTT_Status));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_Port parameter as a property.
        /// </summary>
        public ushort MQTT_Port
        {
            get
            {
                if (!_mqtt_port.HasValue)
                {
                    _mqtt_port = ((SmallCapacity)SelectedDevice.Device).MQTT_Port;
                }

                return _mqtt_port.Value;
            }
            set
            {
                _mqtt_port = value;
                OnPropertyChanged(nameof(MQTT_Port));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_Protocol parameter as a property.
        /// </summary>
        public MQTT_Protocol MQTT_Protocol
        {
            get
            {
                // Reached only after ResetPage has cleared the TLS start value.
                if (!_mqtt_protocol.HasValue)
                {
                    _mqtt_protocol = ((SmallCapacity)SelectedDevice.Device).MQTT_Protocol;
                }

                // The TCP fallback is used only when the field is still null after the load above.
                return _mqtt_protocol ?? MQTT_Protocol.TCP;
            }
            set
            {
                _mqtt_protocol = value;
                OnPropertyChanged(nameof(MQTT_Protocol));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_Hostname parameter as a property.
        /// </summary>
        public string MQTT_Hostname
        {
            get
            {
                if (_mqtt_hostname == null)
                {
                    _mqtt_hostname = SanitizeFromNewlinesAndSpaces(((SmallCapacity)SelectedDevice.Device).MQTT_Hostname);
                }

                return _mqtt_hostname;
            }
            set
            {
                _mqtt_hostname = SanitizeFromNewlinesAndSpaces(value);
                _mqtt_hostname = _mqtt_hostname.Replace("https://", "");
                _mqtt_hostname = _mqtt_hostname.Replace("www.", "");
                _mqtt_hostname = _mqtt_hostname.Replace("http://", "");
                _login_url = "https://" + _mqtt_hostname + "/onboarding/v1/device";
                _authentication_url = "https://" + _mqtt_hostname + "/auth/realms/SmartService/protocol/openid-connect/token";
                OnPropertyChanged(nameof(MQTT_Hostname));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_IPv4_Adress parameter as a property.
        /// </summary>
        public byte[] MQTT_IPv4
        {
            get
            {
                if (_mqtt_ipv4 == null)
                {
                    // Holds the device array reference as returned by the device property.
                    _mqtt_ipv4 = ((SmallCapacity)SelectedDevice.Device).MQTT_IPv4_Adress;
                }

                return _mqtt_ipv4;
            }
            set
            {
                _mqtt_ipv4 = value;
                OnPropertyChanged(nameof(MQTT_IPv4));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_UseIpOrHostname parameter as a property.
        /// </summary>
        public MQTT_HostnameOrIP MQTT_HostnameOrIP
        {
            get
            {
                if (!_mqtt_hostnameOrIP.HasValue)
                {
                    // Only reached after a reset, because the field starts at hostname.
                    _mqtt_hostnameOrIP = ((SmallCapacity)SelectedDevice.Device).MQTT_UseIpOrHostname;
                }

                return _mqtt_hostnameOrIP.Value;
            }
            set
            {
                _mqtt_hostnameOrIP = value;
                OnPropertyChanged(nameof(MQTT_HostnameOrIP));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_TeneantID parameter as a property for the Service Cloud.
        /// </summary>
        public string MQTT_TeneantID
        {
            get
            {
                if (_mqtt_teneantID == null)
                {
                    // The check is against null, not empty, so an empty tenant ID from the device
                    // counts as loaded and is not fetched again.
                    _mqtt_teneantID = SanitizeFromNewlinesAndSpaces(((SmallCapacity)SelectedDevice.Device).MQTT_TeneantID);
                }

                return _mqtt_teneantID;
            }
            set
            {
                _mqtt_teneantID = SanitizeFromNewlinesAndSpaces(value);
                OnPropertyChanged(nameof(MQTT_TeneantID));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_UUID parameter as a property.
        /// </summary>
        public string MQTT_UUID
        {
            get
            {
                if (_mqtt_UUID == null)
                {
                    // Loaded and sanitized only once, on first read after a reset.
                    _mqtt_UUID = SanitizeFromNewlinesAndSpaces(((SmallCapacity)SelectedDevice.Device).MQTT_UUID);
                }

                return _mqtt_UUID;
            }
            set
            {
                _mqtt_UUID = SanitizeFromNewlinesAndSpaces(value);
                OnPropertyChanged(nameof(MQTT_UUID));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_Username parameter as a property for the Service Cloud access.
        /// </summary>
        public string MQTT_Username
        {
            get
            {
                if (_mqtt_username == null)
                {
                    // Sanitized on load as well as on set, so the cached username is the same
                    // whichever path filled it.
                    _mqtt_username = SanitizeFromNewlinesAndSpaces(((SmallCapacity)SelectedDevice.Device).MQTT_Username);
                }

                return _mqtt_username;
            }
            set
            {
                _mqtt_username = SanitizeFromNewlinesAndSpaces(value);
                OnPropertyChanged(nameof(MQTT_Username));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_Password parameter as a property for the Service Cloud access.
        /// </summary>
        public string MQTT_Password
        {
            get
            {
                if (_mqtt_password == null)
                {
                    // Loaded once like the other strings. An empty device value is kept and not
                    // re-read.
                    _mqtt_password = SanitizeFromNewlinesAndSpaces(((SmallCapacity)SelectedDevice.Device).MQTT_Password);
                }

                return _mqtt_password;
            }
            set
            {
                _mqtt_password = SanitizeFromNewlinesAndSpaces(value);
                OnPropertyChanged(nameof(MQTT_Password));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_SendValueIntervalFast parameter as a property.
        /// </summary>
        public uint MQTT_SendValueIntervalFast
        {
            get
            {
                if (!_mqtt_sendValueIntervalFast.HasValue)
                {
                    // Seconds value. FastSend_Predefine and the combined predefine are derived
                    // from it.
                    _mqtt_sendValueIntervalFast = ((SmallCapacity)SelectedDevice.Device).MQTT_SendValueIntervalFast;
                }

                return _mqtt_sendValueIntervalFast.Value;
            }
            set
            {
                _mqtt_sendValueIntervalFast = value;
                OnPropertyChanged(nameof(MQTT_SendValueIntervalFast));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_SendValueIntervalSlow parameter as a property.
        /// </summary>
        public uint MQTT_SendValueIntervalSlow
        {
            get
            {
                if (!_mqtt_sendValueIntervalSlow.HasValue)
                {
                    // Slow interval. Unlike fast and all, StoreCommand and GetLogin do not force
                    // it, so the cached value is what gets written.
                    _mqtt_sendValueIntervalSlow = ((SmallCapacity)SelectedDevice.Device).MQTT_SendValueIntervalSlow;
                }

                return _mqtt_sendValueIntervalSlow.Value;
            }
            set
            {
                _mqtt_sendValueIntervalSlow = value;
                OnPropertyChanged(nameof(MQTT_SendValueIntervalSlow));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_TransferMode parameter as a property.
        /// </summary>
        public MQTT_TransferMode MQTT_TransferMode
        {
            get
            {
                if (!_mqtt_transferMode.HasValue)
                {
                    // Loaded lazily. StoreCommand and GetLogin overwrite it with sendOnly before
                    // writing to the device.
                    _mqtt_transferMode = ((SmallCapacity)SelectedDevice.Device).MQTT_TransferMode;
                }

                return _mqtt_transferMode.Value;
            }
            set
            {
                _mqtt_transferMode = value;
                OnPropertyChanged(nameof(MQTT_TransferMode));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_SoftwareUpdateMode parameter as a property.
        /// </summary>
        public MQTT_SoftwareUpdateMode MQTT_SoftwareUpdateMode
        {
            get
            {
                if (!_mqtt_softwareUpdateMode.HasValue)
                {
                    // Loaded lazily. StoreCommand and GetLogin overwrite it with disabled.
                    _mqtt_softwareUpdateMode = ((SmallCapacity)SelectedDevice.Device).MQTT_SoftwareUpdateMode;
                }

                return _mqtt_softwareUpdateMode.Value;
            }
            set
            {
                _mqtt_softwareUpdateMode = value;
                OnPropertyChanged(nameof(MQTT_SoftwareUpdateMode));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_LastWillTimeout parameter as a property.
        /// </summary>
        public uint? MQTT_LastWillTimeout
        {
            // Unlike most properties here this one is exposed as nullable, so the getter returns
            // the field as it is instead of calling .Value.
            get
            {
                if (!_mqtt_lastWillTimeout.HasValue)
                {
                    _mqtt_lastWillTimeout = ((SmallCapacity)SelectedDevice.Device).MQTT_LastWillTimeout;
                }

                return _mqtt_lastWillTimeout;
            }
            set
            {
                _mqtt_lastWillTimeout = value;
                OnPropertyChanged(nameof(MQTT_LastWillTimeout));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_SecurityFlags parameter as a property.
        /// </summary>
        public uint? MQTT_SecurityFlags
        {
            get
            {
                // Exposed as nullable like MQTT_LastWillTimeout. SaveParametersToDisk and the
                // device writes call .Value on it.
                if (!_mqtt_securityFlags.HasValue)
                {
                    _mqtt_securityFlags = ((SmallCapacity)SelectedDevice.Device).MQTT_SecurityFlags;
                }

                return _mqtt_securityFlags;
            }
            set
            {
                _mqtt_securityFlags = value;
                OnPropertyChanged(nameof(MQTT_SecurityFlags));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_IPv6_Adress parameter as a property.
        /// </summary>
        public ushort[] MQTT_IPv6
        {
            get
            {
                if (_mqtt_ipv6 == null)
                {
                    // Loaded once from the device address array; null triggers a reload.
                    _mqtt_ipv6 = ((SmallCapacity)SelectedDevice.Device).MQTT_IPv6Addr;
                }

                return _mqtt_ipv6;
            }
            set
            {
                _mqtt_ipv6 = value;
                OnPropertyChanged(nameof(MQTT_IPv6));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_SendValueIntervalAll parameter as a property.
        /// </summary>
        public uint MQTT_SendValueIntervalAll
        {
            get
            {
                if (!_mqtt_sendValueIntervalAll.HasValue)
                {
                    // Loaded lazily. StoreCommand and GetLogin force it to 0.
                    _mqtt_sendValueIntervalAll = ((SmallCapacity)SelectedDevice.Device).MQTT_SendValueIntervalAll;
                }

                return _mqtt_sendValueIntervalAll.Value;
            }
            set
            {
                _mqtt_sendValueIntervalAll = value;
                OnPropertyChanged(nameof(MQTT_SendValueIntervalAll));
            }
        }

        /// <summary>
        /// Gets/sets MQTT_SendValueIntervalPredefine parameter as combined property for listview selection. MQTT_SendValueIntervalFast, MQTT_SendValueIntervalSlow and MQTT_SendValueIntervalAll will be automatically calculated.
        /// </summary>
        public SC_Network_sendIntervalPreDefine MQTT_SendValueIntervalPredefine
        {
            get
            {
                // Computed from the three current intervals on first read. For fast 1, slow 60 and
                // all 0, the member name "f1s60a0" would be looked up.
                if (!_mqtt_sendValueIntervalPredefine.HasValue)
                {
                    _mqtt_sendValueIntervalPredefine = GetCombinedPreDefine();
                }

                return _mqtt_sendValueIntervalPredefine.Value;
            }
            set
            {
                _mqtt_sendValueIntervalPredefine = value;
                // Splits the chosen member name back into the three intervals and writes each
                // through its property setter, so each one raises its own notification.
                SetCombinedPreDefine(_mqtt_sendValueIntervalPredefine.Value);
                OnPropertyChanged(nameof(MQTT_SendValueIntervalPredefine));
            }
        }

        /// <summary>
        /// Gets/sets FastSend_Predefine parameter as combined property for listview selection of MQTT_SendValueIntervalFast.
        /// </summary>
        public SC_Network_sendIntervalInSeconds FastSend_Predefine
        {
            get
            {
                if (!_fastSend_Predefine.HasValue)
                {
                    // Reads through the MQTT_SendValueIntervalFast getter, which may itself load
                    // the interval from the device first.
                    _fastSend_Predefine = GetPreDefine(MQTT_SendValueIntervalFast);
                }

                return _fastSend_Predefine.Value;
            }
            set
            {
                _fastSend_Predefine = value;
                // Converts the preset to seconds and writes it through the interval property, so
                // both the interval and the preset raise notifications.
                MQTT_SendValueIntervalFast = SetPreDefine(_fastSend_Predefine.Value);
                OnPropertyChanged(nameof(FastSend_Predefine));
            }
        }

        /// <summary>
        /// Gets/sets SlowSend_Predefine parameter as combined property for listview selection of MQTT_SendValueIntervalSlow.
        /// </summary>
        public SC_Network_sendIntervalInSeconds SlowSend_Predefine
        {
            get
            {
                if (!_slowSend_Predefine.HasValue)
                {
                    // Derived from the slow interval through the property, loading it from the
                    // device if needed.
                    _slowSend_Predefine = GetPreDefine(MQTT_SendValueIntervalSlow);
                }

                return _slowSend_Predefine.Value;
            }
            set
            {
                _slowSend_Predefine = value;
                // Writes the seconds value back through MQTT_SendValueIntervalSlow.
                MQTT_SendValueIntervalSlow = SetPreDefine(_slowSend_Predefine.Value);
                OnPropertyChanged(nameof(SlowSend_Predefine));
            }
        }

        /// <summary>
        /// Gets/sets AllSend_Predefine parameter as combined property for listview selection of MQTT_SendValueIntervalAll
        /// </summary>
        public SC_Network_sendIntervalInSeconds AllSend_Predefine
        {
            get
            {
                if (!_allSend_Predefine.HasValue)
                {
                    // Derived from the all interval. With 0 seconds the name looked up is "s0".
                    _allSend_Predefine = GetPreDefine(MQTT_SendValueIntervalAll);
                }

                return _allSend_Predefine.Value;
            }
            set
            {
                _allSend_Predefine = value;
                // Writes the seconds value back through MQTT_SendValueIntervalAll.
                MQTT_SendValueIntervalAll = SetPreDefine(_allSend_Predefine.Value);
                OnPropertyChanged(nameof(AllSend_Predefine));
            }
        }

        /// <summary>
        /// Transfers the seconds value to the corresponding predefined enum value.
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns>The corresponding predefined enum value. If not existing, the value will be 0.</returns>
        private SC_Network_sendIntervalInSeconds GetPreDefine(uint seconds)
        {
            // The seconds are turned into a member name, for example 30 becomes "s30". A value
            // with no such member, for example 45, returns the zero value of the enum.
            if (Enum.TryParse("s" + seconds, out SC_Network_sendIntervalInSeconds parameter))
            {
                return parameter;
            }
            else
            {
                return default(SC_Network_sendIntervalInSeconds);
            }
        }

        /// <summary>
        /// Transfers the predefined enum to the corresponding uint value.
        /// </summary>
        /// <param name="pre"></param>
        /// <returns></returns>
        private uint SetPreDefine(SC_Network_sendIntervalInSeconds pre)
        {
            // Removes every "s" from the member name, so "s30" gives 30. If the zero value is not
            // a named member, ToString returns "0", which also parses to 0.
            return UInt32.Parse(pre.ToString().Replace("s", ""));
        }

        private SC_Network_sendIntervalPreDefine GetCombinedPreDefine()
        {
            // The name is built as "f", fast, "s", slow, "a", all. If no member has that name, the
            // default zero value is returned.
            if (Enum.TryParse("f" + MQTT_SendValueIntervalFast + "s" + MQTT_SendValueIntervalSlow + "a" + MQTT_SendValueIntervalAll, out SC_Network_sendIntervalPreDefine parameter))
            {
                return parameter;
            }
            else
            {
                return default(SC_Network_sendIntervalPreDefine);
            }
        }

        private void SetCombinedPreDefine(SC_Network_sendIntervalPreDefine pre)
        {
            // Splits on every lowercase letter. "f1s60a0" gives "", "1", "60", "0"; index 0 is
            // empty because the name starts with a letter, so the intervals are at indices 1 to 3.
            string[] values = Regex.Split(pre.ToString(), "[a-z]");
            MQTT_SendValueIntervalFast = UInt32.Parse(values[1]);
            MQTT_SendValueIntervalSlow = UInt32.Parse(values[2]);
            MQTT_SendValueIntervalAll = UInt32.Parse(values[3]);
        }

        /// <summary>
        /// These two values have no notifications of their own. They change in the view only when
        /// OnPropertyChanged(null) is raised, as after a refresh, store or onboarding run.
        /// </summary>
        public bool SmartserviceIsConnected => MQTT_Status;
        public bool SmartserviceIsNotConnected => !MQTT_Status;

        /// <summary>
        /// Part of GetLogin's CanExecute: both credentials must be non-empty after normalization,
        /// and MQTT must be enabled in the cached settings.
        /// </summary>
        public bool AllowOnboarding => !string.IsNullOrEmpty(Auth_password) && !string.IsNullOrEmpty(Auth_username) && MQTT_Enable;

        /// <summary>
        /// The list and its items are built again on every read. Each Command property read here
        /// also creates a fresh RelayCommand, except WriteCertificate.
        /// </summary>
        public override List<ContentMenuItem> Actions => new List<ContentMenuItem>()
        {
            new ContentMenuItem()
            {
                // Item order: refresh, load from file, save to file, cloud onboarding, store to
                // device.
                Command = RefreshCommand,
                Content = "",
                Icon = "Icon.Synchronize"
            },
            new ContentMenuItem()
            {
                Command = LoadParametersFromDiskCommand,
                Content = "",
                Icon = "Icon.Folder"
            },
            new ContentMenuItem()
            {
                Command = SaveParametersToDiskCommand,
                Content = "",
                Icon = "Icon.Save"
            },
            new ContentMenuItem()
            {
                Command = GetLogin,
                Content = "",
                Icon = "Icon.Network"
            },
            new ContentMenuItem()
            {
                Command = StoreCommand,
                Content = "",
                Icon = "Icon.UploadDevice"
            }
        };

        /// <summary>
        /// Gets/returns command <see cref="_writeCertificate"/> for the certificate upload button command binding.
        /// </summary>
        public ICommand WriteCertificate
        {
            get
            {
                return _writeCertificate ?? (_writeCertificate = new RelayCommand(o =>
                {
                    // The transfer state is set to Running before the dialog opens, so the page
                    // shows activity while the user picks a file.
                    Transfer = TransferState.Running;
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.DefaultExt = ".bin";
                    // The part after "|" restricts the dialog to files named exactly catest.crt.
                    dialog.Filter = "Echt jetzt! Die Datei muss catest.crt heißen|catest.crt";
                    
                    // ShowDialog returns a nullable bool. Only true counts as a file having been
                    // chosen.
                    bool? result = dialog.ShowDialog();
                    if (result == true)
                    {
                        // Reading the whole file into memory first means the upload works from the
                        // copy and not from the open file.
                        MemoryStream memory = new MemoryStream();
                        //Copy from file to memory (so that you don't lock the file)
                        using (FileStream sourceStream = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read)) { sourceStream.CopyTo(memory); }
                        memory.Seek(0, SeekOrigin.Begin);    //Virtually reset the stream to the beginning
                        // MQTT_Servercertificate
                        var result_ = NorvoLixCommunicator.Instance.uploadFile(memory, SC_FileToUpdate.certificate, dialog.FileName);
                        // Only a refused certificate counts as failure. Every other update state
                        // returned by the upload is reported as success.
                        if (result_ == SollelinUpdateState.CERTIFICATE_INVALID)
                        {
                            // Only this result is reported as Error; every other upload result
                            // leads to Success.
                            Transfer = TransferState.Error;
                        }
                        else
                        {
                            Transfer = TransferState.Success;
                        }
                    }
                    else
                    {
                        // A cancelled dialog is reported as Error here, whereas the file load and
                        // save methods report a cancel as None.
                        Transfer = TransferState.Error;

                    }
                }, p =>
                {
                    // The certificate command is always enabled, with no check of connection or
                    // selected device.
                    return true;
                }));
            }
        }

        /// <summary>
        /// Gets/returns the window refresh <see cref="ICommand"/> for the onboarding parameters.
        /// </summary>
        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    // Progress is set on the calling thread. The slow device calls run on a new
                    // thread so the caller is not blocked.
                    Progress = true;
                    ThreadStart threadStart = new ThreadStart(() =>
                    {
                        // The parameter set is synchronized before the network states are read, so
                        // both come from the device before the cache is dropped.
                        NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.ParameterSet);

                        NorvoLixCommunicator.Instance.GetNetworkStates((SmallCapacity)SelectedDevice.Device);

                        Progress = false;
                        // Discards pending edits, so every getter reloads from the freshly
                        // synchronized device.
                        ResetPage();
                        // Passing null signals that every property changed, making bindings read
                        // them all again, including the derived connection flags.
                        OnPropertyChanged(null);
                        SelectedDevice.OnPropertyChanged(null);
                    });
                    new Thread(threadStart).Start();
                }, p =>
                {
                    // Enabled only with a device selected, a connection open and no
                    // synchronization running.
                    return SelectedDevice?.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        /// <summary>
        /// Gets the command for the loading the parameters from the parameter set file.
        /// </summary>
        private ICommand LoadParametersFromDiskCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    LoadParametersFromDisk();
                }, p =>
                {
                    return SelectedDevice?.Device != null && Connected && !IsSynchronizing;
                });
            }
        }


        private void LoadParametersFromDisk()
        {
            // Running is set before the dialog so the page shows activity while the user chooses a
            // file.
            Transfer = TransferState.Running;
            IDialogService dialogService = new DialogService();
            string[] fileNames = dialogService.GetOpenFileDialog(Language.Resources.networkPage_openFileDialogTitle, Language.Resources.fileDialog_saveOnboardingFilterText);
            // Any count other than exactly one file, including zero on cancel, resets the state to
            // None and imports nothing.
            if (fileNames.Length != 1)
            {
                Transfer = TransferState.None;
                return;
            }

            try
            {
                OnboardingSetSmallCapacity importValues;
                // Reads an OnboardingSetSmallCapacity from XML. A malformed file throws inside the
                // try and ends as Error.
                XmlSerializer deserializer = new XmlSerializer(typeof(OnboardingSetSmallCapacity));

                using (FileStream stream = File.OpenRead(fileNames[0]))
                {
                    importValues = (OnboardingSetSmallCapacity)deserializer.Deserialize(stream);
                }

                // Every value goes through its setter, so each raises a notification and the
                // hostname setter rebuilds the login URLs. Nothing is written to the device here;
                // the values stay pending until a store.
                MQTT_Enable = importValues.MQTT_Enable;
                MQTT_Port = importValues.MQTT_Port;
                MQTT_Protocol = importValues.MQTT_Protocol;
                MQTT_Hostname = importValues.MQTT_Hostname;
                MQTT_IPv4 = importValues.MQTT_IPv4_Adress;
                MQTT_HostnameOrIP = importValues.MQTT_UseIpOrHostname;
                MQTT_SendValueIntervalFast = importValues.MQTT_SendValueIntervalFast;
                MQTT_SendValueIntervalSlow = importValues.MQTT_SendValueIntervalSlow;
                MQTT_TransferMode = importValues.MQTT_TransferMode;
                MQTT_SoftwareUpdateMode = importValues.MQTT_SoftwareUpdateMode;
                MQTT_LastWillTimeout = importValues.MQTT_LastWillTimeout;
                MQTT_SecurityFlags = importValues.MQTT_SecurityFlags;
                MQTT_IPv6 = importValues.MQTT_IPv6Addr;
                // The import sets no tenant ID, UUID, username, password or status, so those keep
                // their cached values.
                MQTT_SendValueIntervalAll = importValues.MQTT_SendValueIntervalAll;

                Transfer = TransferState.Success;
            }
            catch (Exception ex)
            {
                // The log message names the chosen file. The exception is passed to the logger as
                // well.
                Logger.GetLogger(this, nameof(OnboardingViewModel)).Error($"Error while loading parameter set from {fileNames[0]}. Error:", ex);
                Transfer = TransferState.Error;
            }
        }

        public ICommand StoreCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    // The state is set to Running and all properties are announced changed before
                    // the background write starts.
                    Transfer = TransferState.Running;

                    OnPropertyChanged(null);

                    ThreadStart threadStart = new ThreadStart(() =>
                    {
                        // Passed by ref to SetMqttParameterConfig, which can set it. It is read
                        // afterwards to choose between Error and Success.
                        bool abort = false;
                        OnPropertyChanged(nameof(StoreCommand));
                        OnPropertyChanged(nameof(MQTT_HostnameOrIP));
                        OnPropertyChanged(nameof(MQTT_Password));
                        OnPropertyChanged(nameof(MQTT_Port));
                        OnPropertyChanged(nameof(MQTT_Username));
                        OnPropertyChanged(nameof(MQTT_UUID));
                        OnPropertyChanged(nameof(MQTT_TeneantID));
                        OnPropertyChanged(nameof(MQTT_Protocol));
                        // Fixed values overwrite any pending edits: last-will timeout 40, all
                        // interval 0, fast interval 1, send-only transfer and updates disabled.
                        // GetLogin sets the same values.
                        MQTT_LastWillTimeout = 40;
                        MQTT_SendValueIntervalAll = 0;
                        MQTT_SendValueIntervalFast = 1;
                        MQTT_TransferMode = MQTT_TransferMode.sendOnly;
                        MQTT_SoftwareUpdateMode = MQTT_SoftwareUpdateMode.disabled;
                        // Backing fields are read directly, not through the getters, so every
                        // nullable one must already hold a value; .Value on a null field throws
                        // InvalidOperationException.
                        NorvoLixCommunicator.Instance.SetMqttParameterConfig(ref abort, (SmallCapacity)SelectedDevice.Device, _mqtt_enable.Value, _mqtt_port.Value, _mqtt_protocol.Value,
                            _mqtt_hostname, _mqtt_ipv4, _mqtt_hostnameOrIP.Value, _mqtt_teneantID, _mqtt_UUID, _mqtt_username, _mqtt_password,
                            _mqtt_sendValueIntervalFast.Value, _mqtt_sendValueIntervalSlow.Value, _mqtt_transferMode.Value, _mqtt_softwareUpdateMode.Value,
                            _mqtt_lastWillTimeout.Value, _mqtt_securityFlags.Value, _mqtt_ipv6, _mqtt_sendValueIntervalAll.Value);
                        // The cache is dropped after the write, so the page then shows what the
                        // device reports.
                        ResetPage();
                        OnPropertyChanged(null);
                        SelectedDevice.OnPropertyChanged(null);
                        // Set last, after the reset and notifications, so the result state is the
                        // final change the page sees.
                        Transfer = abort ? TransferState.Error : TransferState.Success;
                    });
                    new Thread(threadStart).Start();
                }, p =>
                {
                    // Unlike refresh, load and save, this check does not require that no
                    // synchronization is running.
                    return SelectedDevice != null && SelectedDevice.Device != null && Connected;
                });
            }
        }

        /// <summary>
        /// Gets the command for onboarding the device at the service cloud.
        /// </summary>
        public ICommand GetLogin
        {
            get
            {
                return new RelayCommand(o =>
                {
                    // Running is set and all properties are announced changed before the network
                    // call starts on a worker thread.
                    Transfer = TransferState.Running;
                    OnPropertyChanged(null);

                    ThreadStart threadStart = new ThreadStart(() =>
                    {
                        string serial = SelectedDevice.Serial;
                        // Parsing happens outside the try, so a non-numeric article number throws
                        // on the worker thread rather than setting Failed.
                        int articleNumber = Int32.Parse(SelectedDevice.Device.ArticleNo);
                        try
                        {
                            // Assigning the cached hostname back through the setter builds
                            // _login_url and _authentication_url, which are still null when the
                            // hostname has only been loaded by the getter.
                            MQTT_Hostname = _mqtt_hostname;
                            // The service request uses the article number, the serial number, the
                            // typed-in credentials and the two URLs built from the current
                            // hostname.
                            responseJson responseFromJson = Onboarding.GetLoginJson(articleNumber, serial, _auth_username, _auth_password, _login_url, _authentication_url);

                            // Any state other than exactly "success" stops the run with Error
                            // before anything is changed. A null state throws and is caught below
                            // as Error.
                            if (!responseFromJson.state.Equals("success"))
                            {
                                Transfer = TransferState.Error;
                                return;
                            }

                            // A port value outside the ushort range makes Convert throw, which is
                            // caught below and ends as Error.
                            MQTT_Port = Convert.ToUInt16(responseFromJson.port);
                            MQTT_Protocol = MQTT_Protocol.TLS;
                            MQTT_HostnameOrIP = MQTT_HostnameOrIP.hostname;
                            // Setting the hostname from the response rebuilds the login URLs from
                            // the host the service returned.
                            MQTT_Hostname = responseFromJson.host;
                            MQTT_TeneantID = responseFromJson.tenantId;
                            MQTT_UUID = responseFromJson.uuid;
                            MQTT_Username = responseFromJson.authUser;
                            MQTT_Password = responseFromJson.authPassword;

                            bool abort = false;
                            // new values to be configured
                            MQTT_LastWillTimeout = 40;
                            MQTT_SendValueIntervalAll = 0;
                            MQTT_SendValueIntervalFast = 1;
                            MQTT_TransferMode = MQTT_TransferMode.sendOnly;
                            MQTT_SoftwareUpdateMode = MQTT_SoftwareUpdateMode.disabled;
                            // The CA text from the response is encoded as UTF-8 bytes and uploaded
                            // as the certificate.
                            MemoryStream certificateFile = new MemoryStream(Encoding.UTF8.GetBytes(responseFromJson.ca));
                            var result_ = NorvoLixCommunicator.Instance.UpdateCertificate(certificateFile, (SmallCapacity)SelectedDevice.Device);
                            // The certificate is written before the parameters, so a refused
                            // certificate stops the run before any parameter reaches the device.
                            if(result_ == SollelinUpdateState.CERTIFICATE_INVALID)
                            {
                                Transfer = TransferState.Error;
                                return;
                            }
                            // Like StoreCommand, this reads backing fields with .Value. Enable,
                            // slow interval, security flags and the IP arrays come from whatever
                            // is cached, not from the response.
                            NorvoLixCommunicator.Instance.SetMqttParameterConfig(ref abort, (SmallCapacity)SelectedDevice.Device, _mqtt_enable.Value, _mqtt_port.Value, _mqtt_protocol.Value,
                                _mqtt_hostname, _mqtt_ipv4, _mqtt_hostnameOrIP.Value, _mqtt_teneantID, _mqtt_UUID, _mqtt_username, _mqtt_password,
                                _mqtt_sendValueIntervalFast.Value, _mqtt_sendValueIntervalSlow.Value, _mqtt_transferMode.Value, _mqtt_softwareUpdateMode.Value,
                                _mqtt_lastWillTimeout.Value, _mqtt_securityFlags.Value, _mqtt_ipv6, _mqtt_sendValueIntervalAll.Value);
                            // No ResetPage follows here, so the cache keeps the values that were
                            // just sent instead of reloading them from the device.
                            Transfer = abort ? TransferState.Error : TransferState.Success;
                        }
                        catch (WebException)
                        {
                            // Network failures and all other failures end the same way, as Error,
                            // without logging.
                            Transfer = TransferState.Error;
                        }
                        catch (Exception)
                        {
                            Transfer = TransferState.Error;
                        }
                    });
                    new Thread(threadStart).Start();
                }, p =>
                {
                    // Also needs AllowOnboarding, so the command stays disabled until both
                    // credentials are filled in and MQTT is enabled.
                    return SelectedDevice?.Device != null && Connected && !IsSynchronizing && AllowOnboarding;
                });
            }
        }


        /// <summary>
        /// Gets the command for saving the parameters to the parameter set file.
        /// </summary>
        private ICommand SaveParametersToDiskCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    SaveParametersToDisk();
                }, p =>
                {
                    // Same conditions as the load command: a device, a connection and no
                    // synchronization running.
                    return SelectedDevice?.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        private void SaveParametersToDisk()
        {
            Transfer = TransferState.Running;

            IDialogService dialogService = new DialogService();
            // The suggested file name is built from the static selected device, for example
            // article 1234 and name "Unit" give "1234_Unit_onboarding".
            string filename = dialogService.GetSaveFileDialog(Language.Resources.parameterPage_saveFileDialogTitle, Language.Resources.fileDialog_saveOnboardingFilterText, $"{NorvoLixViewModelBase._selectedDevice.ArtcileNo}_{NorvoLixViewModelBase._selectedDevice.Name}_onboarding");

            // A cancelled dialog returns null or empty, which resets the state to None.
            if (string.IsNullOrEmpty(filename))
            {
                Transfer = TransferState.None;
                return;
            }

            try
            {
                // Values are read through the public getters, so any not yet loaded are fetched
                // from the device. Calling .Value on a null timeout or null flags throws, and that
                // is caught and logged as Error. No tenant ID, UUID, username or password is set
                // in this object.
                SaveSmallCapacityOnboardingParametersToParFile(new OnboardingSetSmallCapacity()
                {
                    MQTT_Enable = MQTT_Enable,
                    MQTT_Port = MQTT_Port,
                    MQTT_Protocol = MQTT_Protocol,
                    MQTT_Hostname = MQTT_Hostname,
                    MQTT_IPv4_Adress = MQTT_IPv4,
                    MQTT_UseIpOrHostname = MQTT_HostnameOrIP,
                    MQTT_SendValueIntervalFast = MQTT_SendValueIntervalFast,
                    MQTT_SendValueIntervalSlow = MQTT_SendValueIntervalSlow,
                    MQTT_TransferMode = MQTT_TransferMode,
                    MQTT_SoftwareUpdateMode = MQTT_SoftwareUpdateMode,
                    MQTT_LastWillTimeout = MQTT_LastWillTimeout.Value,
                    MQTT_SecurityFlags = MQTT_SecurityFlags.Value,
                    MQTT_IPv6Addr = MQTT_IPv6,
                    MQTT_SendValueIntervalAll = MQTT_SendValueIntervalAll
                }, filename);

                Transfer = TransferState.Success;
            }
            catch (Exception exc)
            {
                // The exception is logged together with a fixed message before the state is set to
                // Error.
                Logger.GetLogger(this, nameof(OnboardingViewModel)).Error($"Export of Cooling Device onboarding parameters failed.", exc);
                Transfer = TransferState.Error;
            }
        }

        /// <summary>
        /// Resets all temporary parameters (pending to store) to the values of the current device.
        /// </summary>
        public override void ResetPage()
        {
            // Status is cleared too, so the connection flags reload after a refresh or store.
            _mqtt_enable = null;
            _mqtt_status = null;
            _mqtt_port = null;
            // Clearing to null makes the getter load the device value. The initial TLS and
            // hostname field defaults apply only until the first reset.
            _mqtt_protocol = null;
            _mqtt_hostname = null;
            _mqtt_ipv4 = null;
            // The tenant ID field is not cleared here. ResetPageWithDeviceValues overwrites it
            // directly instead.
            _mqtt_UUID = null;
            _mqtt_username = null;
            _mqtt_password = null;
            _mqtt_hostnameOrIP = null;
            _mqtt_sendValueIntervalFast = null;
            _mqtt_sendValueIntervalSlow = null;
            _mqtt_transferMode = null;
            _mqtt_softwareUpdateMode = null;
            _mqtt_lastWillTimeout = null;
            _mqtt_securityFlags = null;
            _mqtt_ipv6 = null;
            _mqtt_sendValueIntervalAll = null;
            // The preset fields are cleared so they are computed again from the reloaded
            // intervals.
            _fastSend_Predefine = null;
            _slowSend_Predefine = null;
            _allSend_Predefine = null;
            _mqtt_sendValueIntervalPredefine = null;

            // Only seven values are refilled and announced here. The rest stay null until their
            // getters run. The hostname is not among them, so the login URLs keep their last built
            // values.
            ResetPageWithDeviceValues();
        }

        /// <summary>
        /// Resets all temporary parameters (pending to store) to the values of the current device.
        /// </summary>
        public void ResetPageWithDeviceValues()
        {
            // Assigned through setters, so the strings are sanitized exactly as when the user
            // types them, and each assignment raises a notification.
            MQTT_TeneantID = ((SmallCapacity)SelectedDevice.Device).MQTT_TeneantID;
            MQTT_Username = ((SmallCapacity)SelectedDevice.Device).MQTT_Username;
            MQTT_UUID = ((SmallCapacity)SelectedDevice.Device).MQTT_UUID;
            // Replaces the hostname start value or any pending choice with the device setting.
            MQTT_HostnameOrIP = ((SmallCapacity)SelectedDevice.Device).MQTT_UseIpOrHostname;
            MQTT_Password = ((SmallCapacity)SelectedDevice.Device).MQTT_Password;
            // Assigning the device protocol here means the TCP fallback in the getter is used only
            // if the device value is null.
            MQTT_Protocol = ((SmallCapacity)SelectedDevice.Device).MQTT_Protocol;
            MQTT_Port = ((SmallCapacity)SelectedDevice.Device).MQTT_Port;
        }
    }
}
