/*
 * Backs a network settings page for a device handled as SmallCapacity, exposing its IPv4, IPv6,
 * DNS, NTP and hostname settings as bindable properties. Each property copies its value from
 * SelectedDevice.Device into a nullable cache field on first read. Setters change only that cache
 * and raise PropertyChanged. Edits reach the device only when StoreCommand sends the cached fields
 * on a background thread. RefreshCommand pulls fresh device data, and both commands then call
 * ResetPage so the next reads fill the caches from the device again. Network_Option folds the DHCP
 * flag and IPv6 mode into one choice that drives the Show* visibility flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Xml.Serialization;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.SOLRIBEX.ContentMenuPanel;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// Every lazy getter casts SelectedDevice.Device to SmallCapacity, so reading a property while
    /// another device type is selected throws InvalidCastException, and a null SelectedDevice fails
    /// on first access.
    /// </summary>
    public class NetworkSCViewModel : NorvoLixViewModelBase
    {
        #region Private members

        /// <summary>
        /// Each field is a cache in which null means not yet read. The matching getter fills it
        /// from the device, the setter overwrites it, and only ResetPage sets it back to null.
        /// </summary>
        private bool? _network_ipv4DHCP_En;
        private string _network_ipv4Address;
        private string _network_ipv4Netmask;
        private string _network_ipv4Gateway;
        private string _network_ipv4Dns1;
        private string _network_ipv4Dns2;
        private string _network_hostname;
        private bool? _network_enable;
        private SC_Network_ipv6_Mode? _network_ipv6Mode;
        private SC_Network_DNS_Mode? _network_dnsMode;
        private SC_Network_NTP_Mode? _network_ntpMode;
        private string _network_ipv4Ntp1;
        private string _network_ipv4Ntp2;
        private string _network_ipv6Address;
        private string _network_ipv6Dns1;
        private string _network_ipv6Dns2;
        private string _network_ipv6Ntp1;
        private string _network_ipv6Ntp2;
        /// <summary>
        /// The current_* caches have no setters and are never sent to the device or written to a
        /// file; only ResetPage clears them so they can be read again.
        /// </summary>
        private string _network_current_ipv4Address;
        private string _network_current_ipv4Netmask;
        private string _network_current_ipv4Gateway;
        private string _network_current_ipv4Dns1;
        private string _network_current_ipv4Dns2;
        private string _network_current_ipv4Ntp1;
        private string _network_current_ipv4Ntp2;
        private string _network_current_ipv6Address;
        private string _network_current_ipv6Dns1;
        private string _network_current_ipv6Dns2;
        private string _network_current_ipv6Ntp1;
        private string _network_current_ipv6Ntp2;
        #endregion

        #region Public accessors


        /// <summary>
        /// The nullable cache tells false apart from not yet loaded; GetValueOrDefault turns a
        /// cache that is still null into false.
        /// </summary>
        public bool Network_ipv4DHCP_En
        {
            get
            {
                // Because the value is cached on first read, later changes to the device object
                // stay unseen until ResetPage clears the field.
                _network_ipv4DHCP_En = _network_ipv4DHCP_En ?? ((SmallCapacity)SelectedDevice.Device).network_ipv4DHCP_En;
                return _network_ipv4DHCP_En.GetValueOrDefault();
            }
            set
            {
                _network_ipv4DHCP_En = value;
                OnPropertyChanged("Network_ipv4DHCP_En");
            }
        }

        public string Network_ipv4Address
        {
            get
            {
                // Unlike the other address getters, this test also treats an empty or whitespace
                // entry as unloaded. Clearing the box in the UI therefore makes the next read show
                // the device's address again, while the other getters keep an empty string.
                if(string.IsNullOrWhiteSpace(_network_ipv4Address))
                _network_ipv4Address = GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_ipv4Address);
                return _network_ipv4Address;
            }
            set
            {
                _network_ipv4Address = value;
                OnPropertyChanged("Network_ipv4Address");
            }
        }

        public string Network_ipv4Netmask
        {
            get
            {
                _network_ipv4Netmask = _network_ipv4Netmask ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_ipv4Netmask);
                return _network_ipv4Netmask;
            }
            set
            {
                _network_ipv4Netmask = value;
                OnPropertyChanged("Network_ipv4Netmask");
            }
        }

        public string Network_ipv4Gateway
        {
            get
            {
                _network_ipv4Gateway = _network_ipv4Gateway ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_ipv4Gateway);
                return _network_ipv4Gateway;
            }
            set
            {
                _network_ipv4Gateway = value;
                OnPropertyChanged("Network_ipv4Gateway");
            }
        }

        public string Network_ipv4Dns1
        {
            get
            {
                _network_ipv4Dns1 = _network_ipv4Dns1 ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_ipv4Dns1);
                return _network_ipv4Dns1;
            }
            set
            {
                _network_ipv4Dns1 = value;
                OnPropertyChanged("Network_ipv4Dns1");
            }
        }

        public string Network_ipv4Dns2
        {
            get
            {
                _network_ipv4Dns2 = _network_ipv4Dns2 ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_ipv4Dns2);
                return _network_ipv4Dns2;
            }
            set
            {
                _network_ipv4Dns2 = value;
                OnPropertyChanged("Network_ipv4Dns2");
            }
        }

        public string Network_Hostname
        {
            get
            {
                // The hostname passes through SanitizeFromNewlinesAndSpaces both here and in the
                // setter, so names loaded from the device and names typed by the user are cleaned
                // the same way before StoreCommand sends _network_hostname.
                _network_hostname = _network_hostname ?? SanitizeFromNewlinesAndSpaces(((SmallCapacity)SelectedDevice.Device).network_hostname);
                return _network_hostname;
            }
            set
            {
                _network_hostname = SanitizeFromNewlinesAndSpaces(value);
                OnPropertyChanged("Network_Hostname");
            }
        }

        public bool Network_enable
        {
            get
            {
                _network_enable = _network_enable ?? ((SmallCapacity)SelectedDevice.Device).network_enable;
                return _network_enable.GetValueOrDefault();
            }
            set
            {
                _network_enable = value;
                OnPropertyChanged("Network_enable");
            }
        }

        public SC_Network_ipv6_Mode Network_ipv6Mode
        {
            get
            {
                _network_ipv6Mode = _network_ipv6Mode ?? ((SmallCapacity)SelectedDevice.Device).network_ipv6Mode;
                // Value is used instead of GetValueOrDefault, so this getter throws
                // InvalidOperationException if the cache is still null after the ?? step.
                return _network_ipv6Mode.Value;
            }
            set
            {
                _network_ipv6Mode = value;
                // Bound views are told to re-read ShowManualIPv4 and ShowManualIPv6, but those
                // flags read Network_Option, whose cached value this setter does not change.
                OnPropertyChanged("ShowManualIPv4");
                OnPropertyChanged("ShowManualIPv6");
                OnPropertyChanged("Network_ipv6Mode");
            }
        }

        /// <summary>
        /// The DNS mode is left out of both the file load and the file save, and StoreCommand
        /// overwrites it with manual before sending.
        /// </summary>
        public SC_Network_DNS_Mode Network_dnsMode
        {
            get
            {
                _network_dnsMode = _network_dnsMode ?? ((SmallCapacity)SelectedDevice.Device).network_dnsMode;
                return _network_dnsMode.Value;
            }
            set
            {
                _network_dnsMode = value;
                OnPropertyChanged("Network_dnsMode");
            }
        }

        /// <summary>
        /// StoreCommand forces this mode to manual_ip before sending, so a mode loaded from the
        /// device or a file is replaced at store time.
        /// </summary>
        public SC_Network_NTP_Mode Network_ntpMode
        {
            get
            {
                _network_ntpMode = _network_ntpMode ?? ((SmallCapacity)SelectedDevice.Device).network_ntpMode;
                return _network_ntpMode.Value;
            }
            set
            {
                _network_ntpMode = value;
                OnPropertyChanged("Network_ntpMode");
            }
        }

        public string Network_ipv4Ntp1
        {
            get
            {
                _network_ipv4Ntp1 = _network_ipv4Ntp1 ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_ipv4Ntp1);
                return _network_ipv4Ntp1;
            }
            set
            {
                _network_ipv4Ntp1 = value;
                OnPropertyChanged("Network_ipv4Ntp1");
            }
        }

        public string Network_ipv4Ntp2
        {
            get
            {
                _network_ipv4Ntp2 = _network_ipv4Ntp2 ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_ipv4Ntp2);
                return _network_ipv4Ntp2;
            }
            set
            {
                _network_ipv4Ntp2 = value;
                OnPropertyChanged("Network_ipv4Ntp2");
            }
        }

        /// <summary>
        /// IPv6 values go through GetIPv6AsString when loaded and GetIPv6AsUshortArray when stored,
        /// while IPv4 values use GetIPv4AsString and GetIPv4AsByteArray.
        /// </summary>
        public string Network_ipv6Address
        {
            get
            {
                _network_ipv6Address = _network_ipv6Address ?? GetIPv6AsString(((SmallCapacity)SelectedDevice.Device).network_ipv6Address);
                return _network_ipv6Address;
            }
            set
            {
                _network_ipv6Address = value;
                OnPropertyChanged("Network_ipv6Address");
            }
        }

        public string Network_ipv6Dns1
        {
            get
            {
                _network_ipv6Dns1 = _network_ipv6Dns1 ?? GetIPv6AsString(((SmallCapacity)SelectedDevice.Device).network_ipv6Dns1);
                return _network_ipv6Dns1;
            }
            set
            {
                _network_ipv6Dns1 = value;
                OnPropertyChanged("Network_ipv6Dns1");
            }
        }

        public string Network_ipv6Dns2
        {
            get
            {
                _network_ipv6Dns2 = _network_ipv6Dns2 ?? GetIPv6AsString(((SmallCapacity)SelectedDevice.Device).network_ipv6Dns2);
                return _network_ipv6Dns2;
            }
            set
            {
                _network_ipv6Dns2 = value;
                OnPropertyChanged("Network_ipv6Dns2");
            }
        }

        public string Network_ipv6Ntp1
        {
            get
            {
                _network_ipv6Ntp1 = _network_ipv6Ntp1 ?? GetIPv6AsString(((SmallCapacity)SelectedDevice.Device).network_ipv6Ntp1);
                return _network_ipv6Ntp1;
            }
            set
            {
                _network_ipv6Ntp1 = value;
                OnPropertyChanged("Network_ipv6Ntp1");
            }
        }

        public string Network_ipv6Ntp2
        {
            get
            {
                _network_ipv6Ntp2 = _network_ipv6Ntp2 ?? GetIPv6AsString(((SmallCapacity)SelectedDevice.Device).network_ipv6Ntp2);
                return _network_ipv6Ntp2;
            }
            set
            {
                _network_ipv6Ntp2 = value;
                OnPropertyChanged("Network_ipv6Ntp2");
            }
        }

        public string Network_current_ipv4Address
        {
            get
            {
                _network_current_ipv4Address = _network_current_ipv4Address ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv4Address);
                return _network_current_ipv4Address;
            }
        }

        public string Network_current_ipv4Netmask
        {
            get
            {
                _network_current_ipv4Netmask = _network_current_ipv4Netmask ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv4Netmask);
                return _network_current_ipv4Netmask;
            }
        }

        public string Network_current_ipv4Gateway
        {
            get
            {
                _network_current_ipv4Gateway = _network_current_ipv4Gateway ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv4Gateway);
                return _network_current_ipv4Gateway;
            }
        }

        public string Network_current_ipv4Dns1
        {
            get
            {
                _network_current_ipv4Dns1 = _network_current_ipv4Dns1 ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv4Dns1);
                return _network_current_ipv4Dns1;
            }
        }

        public string Network_current_ipv4Dns2
        {
            get
            {
                _network_current_ipv4Dns2 = _network_current_ipv4Dns2 ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv4Dns2);
                return _network_current_ipv4Dns2;
            }
        }

        public string Network_current_ipv4Ntp1
        {
            get
            {
                _network_current_ipv4Ntp1 = _network_current_ipv4Ntp1 ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv4Ntp1);
                return _network_current_ipv4Ntp1;
            }
        }

        public string Network_current_ipv4Ntp2
        {
            get
            {
                _network_current_ipv4Ntp2 = _network_current_ipv4Ntp2 ?? GetIPv4AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv4Ntp2);
                return _network_current_ipv4Ntp2;
            }
        }

        public string Network_current_ipv6Address
        {
            get
            {
                _network_current_ipv6Address = _network_current_ipv6Address ?? GetIPv6AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv6Address);
                return _network_current_ipv6Address;
            }
        }

        public string Network_current_ipv6Dns1
        {
            get
            {
                _network_current_ipv6Dns1 = _network_current_ipv6Dns1 ?? GetIPv6AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv6Dns1);
                return _network_current_ipv6Dns1;
            }
        }

        public string Network_current_ipv6Dns2
        {
            get
            {
                _network_current_ipv6Dns2 = _network_current_ipv6Dns2 ?? GetIPv6AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv6Dns2);
                return _network_current_ipv6Dns2;
            }
        }

        public string Network_current_ipv6Ntp1
        {
            get
            {
                _network_current_ipv6Ntp1 = _network_current_ipv6Ntp1 ?? GetIPv6AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv6Ntp1);
                return _network_current_ipv6Ntp1;
            }
        }

        public string Network_current_ipv6Ntp2
        {
            get
            {
                _network_current_ipv6Ntp2 = _network_current_ipv6Ntp2 ?? GetIPv6AsString(((SmallCapacity)SelectedDevice.Device).network_current_ipv6Ntp2);
                return _network_current_ipv6Ntp2;
            }
        }

        /// <summary>
        /// Null means the combined option must be derived again from Network_ipv4DHCP_En and
        /// Network_ipv6Mode; ResetPage puts it back to null.
        /// </summary>
        private SC_Network_Options_Combined? _network_Option;

        /// <summary>
        /// Combines two device settings into the single choice the page offers. The getter derives
        /// the choice from them, and the setter splits it back into them.
        /// </summary>
        public SC_Network_Options_Combined Network_Option
        {
            get
            {
                // The option is rebuilt from the DHCP flag and IPv6 mode only while
                // _network_Option is null. Once that field holds a value, the getter
                // returns whatever is cached in _network_Option.
                if (_network_Option == null)
                {
                    // The pairings are: DHCP on with IPv6 disabled gives dhcpv4, DHCP off with
                    // IPv6 disabled gives manuel_ipv4, slaac gives slaac, dhcpv6 gives
                    // dhcpv6, and manuel_ip gives manuel_ipv6. The last three apply whatever the
                    // DHCP flag is.
                    if (Network_ipv4DHCP_En && Network_ipv6Mode == SC_Network_ipv6_Mode.disabled)
                    {
                        // Example: with DHCP on and IPv6 disabled the result is dhcpv4. With DHCP
                        // off and IPv6 set to slaac, the first two tests fail and slaac is chosen.
                        _network_Option = SC_Network_Options_Combined.dhcpv4;
                    }
                    else if (!Network_ipv4DHCP_En && Network_ipv6Mode == SC_Network_ipv6_Mode.disabled)
                    {
                        _network_Option = SC_Network_Options_Combined.manuel_ipv4;
                    }
                    else if (Network_ipv6Mode == SC_Network_ipv6_Mode.slaac)
                    {
                        _network_Option = SC_Network_Options_Combined.slaac;
                    }
                    else if (Network_ipv6Mode == SC_Network_ipv6_Mode.dhcpv6)
                    {
                        _network_Option = SC_Network_Options_Combined.dhcpv6;
                    }
                    else if (Network_ipv6Mode == SC_Network_ipv6_Mode.manuel_ip)
                    {
                        _network_Option = SC_Network_Options_Combined.manuel_ipv6;
                    }
                }
                // If Network_ipv6Mode matches none of the tested values, no branch assigns a value
                // and this .Value throws InvalidOperationException.
                return _network_Option.Value;
            }
            set
            {
                // This is the reverse of the getter's pairing. Every option except the default
                // keeps IPv4 DHCP on. manuel_ipv4, and any value not listed, turns DHCP off and
                // disables IPv6.
                switch (value)
                {
                    case SC_Network_Options_Combined.dhcpv4:
                        // The assignment goes through the properties, not the fields, so that each
                        // one raises its own PropertyChanged.
                        Network_ipv4DHCP_En = true;
                        Network_ipv6Mode = SC_Network_ipv6_Mode.disabled;
                        break;
                    case SC_Network_Options_Combined.slaac:
                        Network_ipv4DHCP_En = true;
                        Network_ipv6Mode = SC_Network_ipv6_Mode.slaac;
                        break;
                    case SC_Network_Options_Combined.manuel_ipv6:
                        Network_ipv4DHCP_En = true;
                        Network_ipv6Mode = SC_Network_ipv6_Mode.manuel_ip;
                        break;
                    case SC_Network_Options_Combined.dhcpv6:
                        Network_ipv4DHCP_En = true;
                        Network_ipv6Mode = SC_Network_ipv6_Mode.dhcpv6;
                        break;
                    default:
                        Network_ipv4DHCP_En = false;
                        Network_ipv6Mode = SC_Network_ipv6_Mode.disabled;
                        break;
                }
                // The cache is written before the notifications so that the Show* getters, when
                // bindings re-read them, return the new option instead of deriving one.
                _network_Option = value;
                OnPropertyChanged("ShowManualIPv4");
                OnPropertyChanged("ShowManualIPv6");
                OnPropertyChanged("ShowAutoIPv4");
                OnPropertyChanged("ShowAutoIPv6");
                OnPropertyChanged("ShowManualIPv6_DNS_NTP");
                OnPropertyChanged("ShowAutoIPv6_DNS_NTP");
                OnPropertyChanged("Network_Option");
            }
        }

        /// <summary>
        /// The first three flags each compare against a different option, so at most one of
        /// ShowManualIPv4, ShowManualIPv6 and ShowAutoIPv4 is true at a time.
        /// </summary>
        public bool ShowManualIPv4
        {
            get
            {
                return Network_Option == SC_Network_Options_Combined.manuel_ipv4;
            }
        }

        public bool ShowManualIPv6
        {
            get
            {
                return Network_Option == SC_Network_Options_Combined.manuel_ipv6;
            }
        }
        
        public bool ShowAutoIPv4
        {
            get
            {
                return Network_Option == SC_Network_Options_Combined.dhcpv4;
            }
        }

        /// <summary>
        /// Several flags can be true together. For dhcpv6, ShowAutoIPv6 and ShowManualIPv6_DNS_NTP
        /// are true. For slaac, ShowAutoIPv6 and ShowAutoIPv6_DNS_NTP are true. For manuel_ipv6,
        /// ShowManualIPv6 and ShowManualIPv6_DNS_NTP are true.
        /// </summary>
        public bool ShowAutoIPv6
        {
            get
            {
                return Network_Option == SC_Network_Options_Combined.dhcpv6 || Network_Option == SC_Network_Options_Combined.slaac;
            }
        }
        
        public bool ShowManualIPv6_DNS_NTP
        {
            get
            {
                return Network_Option == SC_Network_Options_Combined.dhcpv6 || Network_Option == SC_Network_Options_Combined.manuel_ipv6;
            }
        }

        public bool ShowAutoIPv6_DNS_NTP
        {
            get
            {
                return Network_Option == SC_Network_Options_Combined.slaac;
            }
        }

        /// <summary>
        /// The body is an expression, so each read builds a new list and reads each command
        /// property again, and each of those returns a new RelayCommand.
        /// </summary>
        public override List<ContentMenuItem> Actions => new List<ContentMenuItem>
        {
            new ContentMenuItem{Command = RefreshCommand, Content = Resources.deviceOverview_GetValuesFromDevice, Icon = "Icon.Synchronize"},
            new ContentMenuItem{Command = LoadParametersFromDiskCommand, Content = Resources.deviceOverview_LoadParametersFromDisk, Icon = "Icon.Folder"},
            new ContentMenuItem{Command = SaveParametersToDiskCommand, Content = Resources.deviceOverview_SaveParametersToDisk, Icon = "Icon.Save"},
            new ContentMenuItem{Command = StoreCommand, Content = Resources.deviceOverview_SendParametersToDevice, Icon = "Icon.UploadDevice"}
        };

        /// <summary>
        /// Each get returns a new RelayCommand. The can-execute predicate disables it when no
        /// device is selected, when disconnected, or while a synchronization runs.
        /// </summary>
        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Progress = true;
                    // The device exchange runs on a new thread so the caller is not blocked.
                    // Progress is set before the thread starts and cleared on that thread once
                    // Synchronize returns.
                    Thread getValuesThread = new Thread(() =>
                    {                        
                        NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.NETWORK);
                        Progress = false;
                        // ResetPage must run before OnPropertyChanged(null). The null name tells
                        // bindings that every property changed, and their re-reads find empty
                        // caches and pull the freshly synchronized device values. In the other
                        // order they would read the old cached values.
                        ResetPage();
                        OnPropertyChanged(null);
                        // The device wrapper is notified as well, so views bound to it rather than
                        // to this view model also refresh.
                        SelectedDevice.OnPropertyChanged(null);
                    });

                    getValuesThread.Start();
                }, p =>
                {
                    return SelectedDevice?.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        /// <summary>
        /// This command is private and reached only through Actions; it uses the same enabling rule
        /// as RefreshCommand.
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

        /// <summary>
        /// Runs on the calling thread, unlike Refresh and Store, and changes only the cached
        /// values; nothing reaches the device until StoreCommand runs.
        /// </summary>
        private void LoadParametersFromDisk()
        {
            Transfer = TransferState.Running;
            string[] files = new DialogService().GetOpenFileDialog(Prilatix.NorvoLix.Language.Resources.networkPage_openFileDialogTitle, Prilatix.NorvoLix.Language.Resources.fileDialog_saveNetFilterText);

            // A cancelled dialog, or a selection of more than one file, sets Transfer back to None
            // and leaves every value untouched.
            if (files.Length != 1)
            {
                Transfer = TransferState.None;
                return;
            }

            try
            {
                NetworkSetSmallCapacity networkSet;
                // The whole file is deserialized before any assignment, so a malformed file throws
                // into the catch before any property changes.
                XmlSerializer mySerializer = new XmlSerializer(typeof(NetworkSetSmallCapacity));

                using (FileStream myFileStream = File.OpenRead(files[0]))
                {
                    networkSet = (NetworkSetSmallCapacity)mySerializer.Deserialize(myFileStream);
                }

                // Values are assigned through the setters, so each raises PropertyChanged and the
                // hostname gets sanitized. The DNS mode is not part of the file set and keeps its
                // current value.
                Network_ipv4DHCP_En = networkSet.Network_IPv4DHCP_En;
                Network_ipv4Address = networkSet.Network_IPv4Address;
                Network_ipv4Netmask = networkSet.Network_IPv4Netmask;
                Network_ipv4Gateway = networkSet.Network_IPv4Gateway;
                Network_ipv4Dns1 = networkSet.Network_IPv4Dns1;
                Network_ipv4Dns2 = networkSet.Network_IPv4Dns2;
                Network_Hostname = networkSet.Network_hostname;
                Network_enable = networkSet.Network_enable;
                Network_ipv6Mode = networkSet.Network_IPv6Mode;
                Network_ntpMode = networkSet.Network_ntpMode;
                Network_ipv4Ntp1 = networkSet.Network_IPv4Ntp1;
                Network_ipv4Ntp2 = networkSet.Network_IPv4Ntp2;
                Network_ipv6Address = networkSet.Network_IPv6Address;
                Network_ipv6Dns1 = networkSet.Network_IPv6Dns1;
                Network_ipv6Dns2 = networkSet.Network_IPv6Dns2;
                Network_ipv6Ntp1 = networkSet.Network_IPv6Ntp1;
                Network_ipv6Ntp2 = networkSet.Network_IPv6Ntp2;

                Transfer = TransferState.Success;
            }
            catch (Exception e)
            {
                // Any failure in opening, parsing or assigning is logged with the file path and
                // reported as TransferState.Error; the exception does not propagate.
                Prilatix.NorvoLix.Base.Diagnostics.Logger.GetLogger(this, "ParameterMinichillerViewModel").Error($"Error while loading parameter set from {files[0]}. Error:", e);
                Transfer = TransferState.Error;
            }
        }

        private ICommand SaveParametersToDiskCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    SaveParametersToDisk();
                }, p =>
                {
                    return SelectedDevice?.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        /// <summary>
        /// Unlike the other commands, this predicate does not check IsSynchronizing. It enables the
        /// command whenever a device is selected and connected.
        /// </summary>
        public ICommand StoreCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Transfer = TransferState.Running;
                    // OnPropertyChanged(null) tells bindings that every property changed before
                    // the background send starts.
                    OnPropertyChanged(null);
                    Thread saveValuesThread = new Thread(() =>
                    {
                        bool failed = false;
                        // Both modes are set through their setters before the send, so the device
                        // always receives manual NTP and manual DNS modes, whatever was loaded.
                        Network_ntpMode = SC_Network_NTP_Mode.manual_ip;
                        Network_dnsMode = SC_Network_DNS_Mode.manual;
                        // The backing fields are passed directly, so each nullable field used with
                        // .Value must already be filled by an earlier get or set; a field still
                        // null after ResetPage makes .Value throw InvalidOperationException. The
                        // variable failed is passed by ref and decides the final Transfer state.
                        NorvoLixCommunicator.Instance.SetNetworkParameterConfig(ref failed, (SmallCapacity)SelectedDevice.Device, _network_ipv4DHCP_En.Value, GetIPv4AsByteArray(_network_ipv4Address), GetIPv4AsByteArray(_network_ipv4Netmask),
                            GetIPv4AsByteArray(_network_ipv4Gateway), GetIPv4AsByteArray(_network_ipv4Dns1), GetIPv4AsByteArray(_network_ipv4Dns2), _network_hostname, _network_enable.Value,
                            _network_ipv6Mode.Value, _network_dnsMode.Value, _network_ntpMode.Value, GetIPv4AsByteArray(_network_ipv4Ntp1), GetIPv4AsByteArray(_network_ipv4Ntp2), 
                            GetIPv6AsUshortArray(_network_ipv6Address), GetIPv6AsUshortArray(_network_ipv6Dns1), GetIPv6AsUshortArray(_network_ipv6Dns2), GetIPv6AsUshortArray(_network_ipv6Ntp1), GetIPv6AsUshortArray(_network_ipv6Ntp2));
                        // The caches are cleared after the send so that the next reads show what
                        // the device now holds instead of what was typed.
                        ResetPage();
                        OnPropertyChanged(null);
                        SelectedDevice.OnPropertyChanged(null);
                        Transfer = failed ? TransferState.Error : TransferState.Success;
                    });

                    saveValuesThread.Start();
                }, p =>
                {
                    return SelectedDevice != null && SelectedDevice.Device != null && Connected;
                });
            }
        }

        private void SaveParametersToDisk()
        {
            Transfer = TransferState.Running;
            // The suggested file name joins the device's ArtcileNo, its Name and a suffix. For
            // example, ArtcileNo 4711 and Name Lab give 4711_Lab_network.
            string filename = new DialogService().GetSaveFileDialog(Resources.parameterPage_saveFileDialogTitle, Resources.fileDialog_saveParFilterText, _selectedDevice.ArtcileNo + "_" + _selectedDevice.Name + "_network");

            // A null or empty name means the dialog was dismissed, so Transfer goes back to None
            // and nothing is written.
            if (string.IsNullOrEmpty(filename))
            {
                Transfer = TransferState.None;
                return;
            }

            try
            {
                // Reading through the public getters instead of the fields fills any cache that is
                // still null from the device. The file therefore holds a full set even for values
                // never shown. The DNS mode and the current_* values are not included.
                NetworkSetSmallCapacity networkSetSmallCapacity = new NetworkSetSmallCapacity
                {
                    Network_IPv4DHCP_En = Network_ipv4DHCP_En,
                    Network_IPv4Address = Network_ipv4Address,
                    Network_IPv4Netmask = Network_ipv4Netmask,
                    Network_IPv4Gateway = Network_ipv4Gateway,
                    Network_IPv4Dns1 = Network_ipv4Dns1,
                    Network_IPv4Dns2 = Network_ipv4Dns2,
                    Network_hostname = Network_Hostname,
                    Network_enable = Network_enable,
                    Network_IPv6Mode = Network_ipv6Mode,
                    Network_ntpMode = Network_ntpMode,
                    Network_IPv4Ntp1 = Network_ipv4Ntp1,
                    Network_IPv4Ntp2 = Network_ipv4Ntp2,
                    Network_IPv6Address = Network_ipv6Address,
                    Network_IPv6Dns1 = Network_ipv6Dns1,
                    Network_IPv6Dns2 = Network_ipv6Dns2,
                    Network_IPv6Ntp1 = Network_ipv6Ntp1,
                    Network_IPv6Ntp2 = Network_ipv6Ntp2,
                };

                SaveSmallCapacityNetworkParameterToParFile(networkSetSmallCapacity, filename);

                Transfer = TransferState.Success;
            }
            catch (Exception e)
            {
                Prilatix.NorvoLix.Base.Diagnostics.Logger.GetLogger(this, "NetworkViewModel").Error("Export of Cooling Device network parameters failed.", e);
                Transfer = TransferState.Error;
            }
        }

        /// <summary>
        /// Every cache, _network_Option included, goes back to null so the next read of each
        /// property comes from the device again. If _network_Option stayed set, the old combined
        /// choice would survive a refresh.
        /// </summary>
        public override void ResetPage()
        {
            _network_ipv4DHCP_En = null;
            _network_ipv4Address = null;
            _network_ipv4Netmask = null;
            _network_ipv4Gateway = null;
            _network_ipv4Dns1 = null;
            _network_ipv4Dns2 = null;
            _network_hostname = null;
            _network_enable = null;
            _network_ipv6Mode = null;
            _network_dnsMode = null;
            _network_ntpMode = null;
            _network_ipv4Ntp1 = null;
            _network_ipv4Ntp2 = null;
            _network_ipv6Address = null;
            _network_ipv6Dns1 = null;
            _network_ipv6Dns2 = null;
            _network_ipv6Ntp1 = null;
            _network_ipv6Ntp2 = null;
            _network_current_ipv4Address = null;
            _network_current_ipv4Netmask = null;
            _network_current_ipv4Gateway = null;
            _network_current_ipv4Dns1 = null;
            _network_current_ipv4Dns2 = null;
            _network_current_ipv4Ntp1 = null;
            _network_current_ipv4Ntp2 = null;
            _network_current_ipv6Address = null;
            _network_current_ipv6Dns1 = null;
            _network_current_ipv6Dns2 = null;
            _network_current_ipv6Ntp1 = null;
            _network_current_ipv6Ntp2 = null;
            _network_Option = null;
        }
        #endregion
    }
}
