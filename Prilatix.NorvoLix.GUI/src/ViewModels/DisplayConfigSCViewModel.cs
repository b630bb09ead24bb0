/*
 * Edits a small-capacity device's display settings: which messages are active, display language,
 * PIN, NFC, and display and LED colour. Each value is cached in a nullable or sentinel field that
 * is filled from the device on first read, and ResetPage clears them all so the next reads pull
 * device values again. The store command sends the message flags, display settings and lightbar
 * settings on a worker thread, then clears the caches.
 */
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class DisplayConfigSCViewModel : NorvoLixViewModelBase
    {
        #region Constructors

        public DisplayConfigSCViewModel() : base()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until MsgConfigs is first read; ResetPage sets it back to null.
        /// </summary>
        private MsgConfig[] _msgConfigTmp;
        public MsgConfig[] MsgConfigs
        {
            get
            {
                if (_msgConfigTmp == null)
                {
                    _msgConfigTmp = SelectedDevice.MessageConfig;
                }

                // Deactivate is recalculated on every read: a message counts as deactivated if the
                // customer turned it off, or if service turned it off and the license level is
                // Customer.
                foreach (var mc in _msgConfigTmp)
                {
                    mc.Deactivate = (mc.DeactivateCustomer || (mc.DeactivateService && LicenseLevel == LicenseLevel.Customer));
                }
                return _msgConfigTmp; 
            }
            set
            {
                _msgConfigTmp = value;
            }
        }

        private List<ToggleItem<DisplayLanguage>> _availableLanguages;
        public List<ToggleItem<DisplayLanguage>> AvailableLanguages
        {
            get
            {
                if (_availableLanguages == null)
                {
                    _availableLanguages = SelectedDevice.AvailableLanguages;
                }
                return _availableLanguages;
            }
        }

        /// <summary>
        /// -1 marks the language as not yet read; once read, the enum is stored as its int value.
        /// </summary>
        private int _selectedLanguage = -1;
        public DisplayLanguage SelectedLanguage
        {
            get
            {
                if (_selectedLanguage == -1)
                {
                    _selectedLanguage = (int)NorvoLixViewModelBase._selectedDevice.Device.DisplayLanguage;
                }
                return (DisplayLanguage)_selectedLanguage;
            }
            set
            {
                _selectedLanguage = (int)value;
                OnPropertyChanged("SelectedLanguage");
            }
        }

        private string _pin;
        public string PIN
        {
            get
            {
                // An empty string also counts as not loaded, so clearing the PIN field makes the
                // next read show the device PIN again.
                if (string.IsNullOrEmpty(_pin))
                {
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

        private bool? _nfc;
        public bool NFC
        {
            get
            {
                if (_nfc == null)
                {
                    _nfc = SelectedDevice.Device.NFC;
                }
                return (bool)_nfc;
            }
            set
            {
                _nfc = value;
                OnPropertyChanged("NFC");
            }
        }

        private BlueEplus_DisplayColor? _color;
        public BlueEplus_DisplayColor Color
        {
            get
            {
                if (_color == null)
                {
                    // Requires the device to be a SmallCapacity, since the cast throws for any
                    // other type; LED_Color below has the same requirement.
                    _color = ((SmallCapacity)SelectedDevice.Device).Color;
                }
                return (BlueEplus_DisplayColor)_color;
            }
            set
            {
                _color = value;
                OnPropertyChanged("Color");
            }
        }

        private BlueEplus_DisplayColor? _LEDcolor;
        public BlueEplus_DisplayColor LED_Color
        {
            get
            {
                if (_LEDcolor == null)
                {
                    _LEDcolor = ((SmallCapacity)SelectedDevice.Device).LED_Color;
                }
                // Falls back to SC_Off if the device reports no LED colour.
                return _LEDcolor ?? BlueEplus_DisplayColor.SC_Off;
            }
            set
            {
                _LEDcolor = value;
                OnPropertyChanged("LED_Color");
            }
        }

        #endregion

        #region Commands

        #region Actions

        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem>
                {
                    new ContentMenuItem() { Command = RefreshCommand, Content = Resources.generic_refresh, Icon="Icon.Synchronize" },
                    new ContentMenuItem() { Command = StoreCommand, Content = Resources.sendToDevice, Icon="Icon.UploadDevice" }
                };
            }
        }

        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    Progress = true;
                    Thread refreshThread = new Thread(new ThreadStart(() =>
                    {
                        // After the synchronize, ResetPage clears the caches, so the notification
                        // that follows makes every getter reload the fresh device values.
                        NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.DEVICE_INFORMATIONS);
                        Progress = false;
                        ResetPage();
                        OnPropertyChanged(null);

                        SelectedDevice.OnPropertyChanged(null);

                    }));
                    refreshThread.Start();
                }, (p) =>
                {
                    return SelectedDevice != null && SelectedDevice.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        public ICommand StoreCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    // Running is set and bindings are notified before the worker starts, so the UI
                    // shows the transfer at once.
                    Transfer = TransferState.Running;
                    OnPropertyChanged(null);
                    Thread transferMessageConfigThread = new Thread(new ThreadStart(() =>
                    {
                        bool hasErrors = false;
                        // _msgConfigTmp is only filled by the MsgConfigs getter, so it is read
                        // through that getter here.
                        bool[] messageConfigBools = new bool[MsgConfigs.Length];
                        int nr = 0;
                        // Walks the same array in the same order, so message i on the page maps to
                        // index i of the flags sent.
                        foreach (var conf in _msgConfigTmp)
                        {
                            // IsActive is what gets sent, not the Deactivate value the MsgConfigs
                            // getter computes.
                            messageConfigBools[nr++] = conf.IsActive;
                        }
                        NorvoLixCommunicator.Instance.SetMessageConfig(ref hasErrors, SelectedDevice.Device, messageConfigBools);
                        // All three calls share the hasErrors flag, and it holds only the result of
                        // the last one that wrote to it.
                        NorvoLixCommunicator.Instance.SetDisplayConfig(ref hasErrors, SelectedDevice.Device, PIN, NFC, Color, SelectedLanguage);
                        NorvoLixCommunicator.Instance.SetLightbarConfig(ref hasErrors, SelectedDevice.Device, PIN, LED_Color);
                        // The caches are cleared after the writes, so the next reads come from the
                        // device model again.
                        ResetPage();
                        OnPropertyChanged(null);
                        if (hasErrors)
                        {
                            Transfer = TransferState.Error;
                        }
                        else
                        {
                            Transfer = TransferState.Success;
                        }
                    }));
                    transferMessageConfigThread.Start();
                }, (p) =>
                {
                    // Unlike refresh, storing is allowed while a synchronization is running.
                    return SelectedDevice != null && SelectedDevice.Device != null && Connected;
                });
            }
        }

        #endregion

        public override void ResetPage()
        {
            // Only clears the caches and does not contact the device; the next read of each
            // property reloads it.
            _availableLanguages = null;
            _selectedLanguage = -1;
            _pin = null;
            _color = null;
            _LEDcolor = null;
            _nfc = null;
            _msgConfigTmp = null;
        }

        #endregion
    }
}
