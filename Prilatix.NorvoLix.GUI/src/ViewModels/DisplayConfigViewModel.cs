/*
 * Edits a device's display configuration: message activation flags, display language, PIN, NFC and
 * colour. Each property loads its value from SelectedDevice on its first read and caches it in a
 * backing field, using null, -1 or an empty string to mean "not loaded". ResetPage puts those
 * markers back, so user edits live only in this view model until they are stored. The refresh
 * command synchronizes the device on a worker thread and then resets the caches. The store command
 * sends the cached values to the device and then resets them too, so later reads reflect the
 * device model again.
 */
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.Windows.Input;
using Prilatix.NorvoLix.GUI.Base.Util;
using System.Threading;
using Prilatix.NorvoLix.Communication;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class DisplayConfigViewModel : NorvoLixViewModelBase
    {
        #region Properties

        /// <summary>
        /// Backing field for the MsgConfigs property
        /// </summary>
        private MsgConfig[] _msgConfigTmp;

        /// <summary>
        /// Gets or sets the MsgConfigs
        /// </summary>
        public MsgConfig[] MsgConfigs
        {
            // Every read, not only the first, recomputes Deactivate. A message is deactivated when
            // its customer flag is set, or when its service flag is set and the license level is
            // Customer. For example, DeactivateCustomer=false and DeactivateService=true give true
            // at Customer level and false at any other level.
            get
            {
                if (_msgConfigTmp == null)
                    _msgConfigTmp = SelectedDevice.MessageConfig;

                foreach (MsgConfig msg in _msgConfigTmp)
                    msg.Deactivate = msg.DeactivateCustomer || (msg.DeactivateService && LicenseLevel == LicenseLevel.Customer);

                return _msgConfigTmp;
            }
            set
            {
                _msgConfigTmp = value;
            }
        }

        /// <summary>
        /// Backing field for the AvailableLanguages property
        /// </summary>
        private List<ToggleItem<DisplayLanguage>> _availableLanguages;

        /// <summary>
        /// Gets the available languages
        /// </summary>
        public List<ToggleItem<DisplayLanguage>> AvailableLanguages
        {
            get
            {
                if (_availableLanguages == null)
                {
                    // The device's list object itself is cached, not a copy, so toggles made
                    // through its items act on the device model's list.
                    _availableLanguages = SelectedDevice.AvailableLanguages;
                }

                return _availableLanguages;
            }
        }

        /// <summary>
        /// Backing field for the SelectedLanguage property
        /// </summary>
        private int _selectedLanguage = -1;

        /// <summary>
        /// Gets or sets the selected language
        /// </summary>
        public DisplayLanguage SelectedLanguage
        {
            get
            {
                // -1 means "not loaded", which is why the value is held as an int. This getter
                // reads the _selectedDevice field directly rather than the SelectedDevice property
                // used by the other getters.
                if (_selectedLanguage == -1)
                {
                    _selectedLanguage = (int)_selectedDevice.Device.DisplayLanguage;
                }
                return (DisplayLanguage)_selectedLanguage;
            }
            set
            {
                _selectedLanguage = (int)value;
                OnPropertyChanged("SelectedLanguage");
            }
        }


        /// <summary>
        /// Backing field for the PIN property
        /// </summary>
        private string _pin;

        /// <summary>
        /// Gets or sets the PIN
        /// </summary>
        public string PIN
        {
            get
            {
                // An empty string also counts as not loaded, so if the user clears the PIN, the
                // next read shows the device's PIN again.
                if (string.IsNullOrEmpty(_pin))
                {
                    // Converted to its string form. StoreCommand passes this string on to
                    // SetDisplayConfig.
                    _pin = SelectedDevice.Device.PIN.ToString();
                }

                return _pin;
            }
            set
            {
                _pin = value;
                OnPropertyChanged("PIN");
            }
        }

        /// <summary>
        /// Backing field for the NFC property
        /// </summary>
        private bool? _nfc;

        /// <summary>
        /// Gets or sets the NFC
        /// </summary>
        public bool NFC
        {
            get
            {
                // Nullable so that false can be cached as a real value while null still means not
                // loaded.
                if (!_nfc.HasValue)
                {
                    _nfc = SelectedDevice.Device.NFC;
                }

                return _nfc.Value;
            }
            set
            {
                _nfc = value;
                OnPropertyChanged("NFC");
            }
        }

        /// <summary>
        /// Backing field for the Color property
        /// </summary>
        private BlueEplus_DisplayColor? _color;

        /// <summary>
        /// Gets or sets the Color
        /// </summary>
        public BlueEplus_DisplayColor Color
        {
            get
            {
                // Same pattern as NFC: null means not loaded, and any cached colour is kept until
                // ResetPage.
                if (!_color.HasValue)
                {
                    _color = SelectedDevice.Device.Color;
                }

                return _color.Value;
            }
            set
            {
                _color = value;
                OnPropertyChanged("Color");
            }
        }

        #endregion /Properties

        #region Action-Commands

        /// <summary>
        /// The actions for the content menu
        /// </summary>
        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem> 
                { 
                    new ContentMenuItem
                    { 
                        Command = RefreshCommand,
                        Content = "",
                        Icon = "Icon.Synchronize"
                    },

                    new ContentMenuItem
                    { 
                        Command = StoreCommand,
                        Content = "",
                        Icon = "Icon.UploadDevice"
                    }
                };
            }
        }

        /// <summary>
        /// Gets the refresh command
        /// </summary>
        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        // Progress is set on the calling thread before the worker starts, and the
                        // worker clears it after synchronizing.
                        Progress = true;

                        Thread t = new Thread(() =>
                        {
                            // Pulls both the display and the message configuration in one call, so
                            // both parts of the page are fresh afterwards.
                            NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.DisplayConfig | DeviceDataType.MessageConfig);
                            Progress = false;

                            // ResetPage clears the caches. PropertyChanged with null then tells
                            // bindings that every property changed, so each lazy getter reloads
                            // from the freshly synchronized device. SelectedDevice is notified the
                            // same way for views bound to it.
                            ResetPage();
                            OnPropertyChanged(null);
                            SelectedDevice.OnPropertyChanged(null);
                        });
                        t.Start();
                    },
                    p => SelectedDevice != null && SelectedDevice.Device != null && Connected && !IsSynchronizing);
            }
        }

        /// <summary>
        /// Store the display configuration
        /// </summary>
        public ICommand StoreCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        // Marks the transfer as running and refreshes all bindings before the
                        // worker starts.
                        Transfer = TransferState.Running;
                        OnPropertyChanged(null);

                        Thread t = new Thread(() =>
                        {
                            bool error = false;
                            // Reading MsgConfigs.Length goes through the getter, which fills
                            // _msgConfigTmp if it is null, so the loop over the field below has
                            // data. The array holds one flag per message config, in the same
                            // order.
                            bool[] activeMessages = new bool[MsgConfigs.Length];
                            int i = 0;
                            foreach (MsgConfig msg in _msgConfigTmp)
                            {
                                activeMessages[i++] = msg.IsActive;
                            }
                            // The same error flag is passed by reference to both calls, so it ends
                            // true if either step reported a failure. The display settings are
                            // still sent after a failed message-config step.
                            NorvoLixCommunicator.Instance.SetMessageConfig(ref error, SelectedDevice.Device, activeMessages);
                            NorvoLixCommunicator.Instance.SetDisplayConfig(ref error, SelectedDevice.Device, PIN, NFC, Color, SelectedLanguage);

                            // The caches are cleared after storing, so the page rereads the device
                            // model instead of keeping the edited values.
                            ResetPage();
                            OnPropertyChanged(null);

                            // Transfer is set last, after the bindings have been refreshed.
                            if (error)
                                Transfer = TransferState.Error;
                            else
                                Transfer = TransferState.Success;
                        });
                        t.Start();
                    },
                    p => SelectedDevice != null && SelectedDevice.Device != null && Connected);
            }
        }
        #endregion /Action-Commands

        #region Override from NorvoLixViewModelBase

        /// <summary>
        /// Resets this page
        /// </summary>
        public override void ResetPage()
        {
            // Each field goes back to its own not-loaded marker. The properties reload on their
            // next read, not here.
            _availableLanguages = null;
            _selectedLanguage = -1;
            _pin = null;
            _color = null;
            _nfc = null;
            _msgConfigTmp = null;
        }

        #endregion /Override from NorvoLixViewModelBase

    }
}
