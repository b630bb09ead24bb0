/*
 * Backs a settings page for a cooling device by exposing its name, temperature unit, regulation
 * mode, setpoint, absolute alarm threshold and filter-mat settings as bindable properties. Each
 * property copies its value from SelectedDevice.Device on first read and keeps edits in local
 * fields until StoreCommand sends them to the device on a background thread through
 * NorvoLixCommunicator. ResetPage clears those caches so the next read reloads from the device,
 * and RefreshCommand and StoreCommand both call it after talking to the device. Parameters can
 * also be exported to an XML parameter file and imported from one, with imported values passed
 * through the same property setters.
 */
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Xml.Serialization;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class ParameterSCViewModel : NorvoLixViewModelBase
    {
        /// <summary>
        /// Cached setpoint as read from the device, where -1 means not loaded yet; the
        /// TemperatureSetpoint getter reloads both this and _temperatureSetpointExp when it sees
        /// that marker.
        /// </summary>
        private double _temperatureSetpoint = -1;
        /// <summary>
        /// The Exp fields hold the outlet-temperature variants. The getters and setters use them
        /// only when the regulation mode is ExpulsionTemp.
        /// </summary>
        private double _temperatureSetpointExp = -1;
        /// <summary>
        /// Cached absolute alarm thresholds. The device supplies a relative threshold, so the
        /// getter builds these as setpoint plus that value (plus 9 for the outlet variant), and
        /// StoreCommand subtracts the same amounts again before sending; -1 means not loaded.
        /// </summary>
        private double _temperatureAlarmThresholdAbs = -1;
        private double _temperatureAlarmThresholdAbsExp = -1;
        private string _deviceName;
        /// <summary>
        /// Nullable caches, where null means the value has not been read from the device since
        /// construction or the last ResetPage.
        /// </summary>
        private TemperatureUnit? _selectedTemperatureUnit;
        private List<ToggleItem<RegulationMode>> _availableRegulationModes;
        private List<ToggleItem<FiltermatAlarmTolerance>> _availableFiltermatAlarmTolerance;
        private RegulationMode? _selectedRegulationMode;
        private FiltermatAlarmTolerance? _selectedFiltermatAlarmTolerance;
        private bool? _selectedNewFiltermatState;

        public string DeviceName
        {
            get
            {
                if (_deviceName == null)
                {
                    // Loaded from the device name on first read; the setter passes edits through
                    // the same SanitizeFromNewlinesAndSpaces call.
                    _deviceName = SanitizeFromNewlinesAndSpaces(SelectedDevice.Device.Name);
                }
                return _deviceName;
            }

            set
            {
                _deviceName = SanitizeFromNewlinesAndSpaces(value);
                OnPropertyChanged("DeviceName");
            }
        }

        public TemperatureUnit SelectedTemperaturUnit
        {
            get
            {
                if (!_selectedTemperatureUnit.HasValue)
                {
                    _selectedTemperatureUnit = SelectedDevice.Device.TempUnit;
                }

                return _selectedTemperatureUnit.Value;
            }

            set
            {
                // Only the display unit changes and the cached values stay as they are, so the
                // setpoint, threshold and unit string are re-notified to make bindings re-read
                // them converted to the new unit.
                _selectedTemperatureUnit = value;
                OnPropertyChanged("SelectedTemperaturUnit");
                OnPropertyChanged("TemperatureSetpoint");
                OnPropertyChanged("TemperaturAlarmThresholdAbs");
                OnPropertyChanged("TempUnitString");
            }
        }

        public List<ToggleItem<RegulationMode>> AvailableRegulationModes
        {
            get
            {
                if (_availableRegulationModes == null)
                {
                    // Taken from SelectedDevice and kept until ResetPage clears it.
                    _availableRegulationModes = SelectedDevice.AvailableRegulationModes;
                }

                return _availableRegulationModes;
            }
        }

        public List<ToggleItem<FiltermatAlarmTolerance>> AvailableFiltermatAlarmTolerance
        {
            get
            {
                if (_availableFiltermatAlarmTolerance == null)
                {
                    _availableFiltermatAlarmTolerance = SelectedDevice.AvailableFiltermatAlarmTolerance;
                }

                return _availableFiltermatAlarmTolerance;
            }
        }

        public RegulationMode SelectedRegulationMode
        {
            get
            {
                if (!_selectedRegulationMode.HasValue)
                {
                    _selectedRegulationMode = SelectedDevice.Device.RegulationMode;
                }

                return _selectedRegulationMode.Value;
            }

            set
            {
                // The mode decides which of the two cached variants the setpoint and threshold
                // getters return, so both are re-notified.
                _selectedRegulationMode = value;
                OnPropertyChanged("SelectedRegulationMode");
                OnPropertyChanged("TemperatureSetpoint");
                OnPropertyChanged("TemperaturAlarmThresholdAbs");
            }
        }

        public int TemperatureSetpoint
        {
            get
            {
                // The first read after construction or ResetPage loads both variants together, so
                // a later mode switch finds the outlet value already present.
                if (_temperatureSetpoint == -1)
                {
                    _temperatureSetpointExp = _selectedDevice.Device.TemperatureOutletSetpoint;
                    _temperatureSetpoint = _selectedDevice.Device.TemperatureSetpoint;
                }

                // The property loads the mode from the device while _selectedRegulationMode is
                // still null.
                return (int)
                    Math.Round(
                        SelectedRegulationMode == RegulationMode.ExpulsionTemp
                            ? TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit,
                                _temperatureSetpointExp)
                            : TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit,
                                _temperatureSetpoint), MidpointRounding.AwayFromZero);
            }

            set
            {
                // Validation runs on the entered value, before any unit conversion.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", "The value for TemperatureSetpoint must equal to or greater than zero.");
                }

                // This tests the field, not the property: while the mode is still unloaded the
                // nullable comparison is false and the value goes to the non-outlet field.
                // LoadParametersFromDisk sets SelectedRegulationMode first for this reason.
                if (_selectedRegulationMode == RegulationMode.ExpulsionTemp)
                {
                    // Rounds to a whole number with halves away from zero, so 22.5 becomes 23; the
                    // overload with an explicit 0 digits below gives the same result.
                    _temperatureSetpointExp = Math.Round(
                        TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, value, true),
                        MidpointRounding.AwayFromZero);
                }
                else
                {
                    _temperatureSetpoint = Math.Round(
                        TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, value, true),
                        0, MidpointRounding.AwayFromZero);
                }

                OnPropertyChanged("TemperatureSetpoint");
            }
        }

        public int TemperaturAlarmThresholdAbs
        {
            get
            {
                // Only the non-outlet field is tested as the marker, and both variants are
                // reloaded together.
                if (_temperatureAlarmThresholdAbs == -1)
                {
                    // Example: an outlet setpoint of 20 and a relative threshold of 5 give 34
                    // here, and StoreCommand later computes 34 - (20 + 9) = 5 to send the same
                    // value back.
                    _temperatureAlarmThresholdAbsExp = _selectedDevice.Device.TemperatureOutletSetpoint + _selectedDevice.Device.TemperatureAlarmThresholdRel + 9;
                    // Example: a setpoint of 18 and a relative threshold of 3 give 21, and
                    // StoreCommand sends 21 - 18 = 3.
                    _temperatureAlarmThresholdAbs = _selectedDevice.Device.TemperatureSetpoint + _selectedDevice.Device.TemperatureAlarmThresholdRel;
                }

                return (int)
                    Math.Round(
                        SelectedRegulationMode == RegulationMode.ExpulsionTemp
                            ? TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit,
                                _temperatureAlarmThresholdAbsExp)
                            : TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit,
                                _temperatureAlarmThresholdAbs), MidpointRounding.AwayFromZero);
            }

            set
            {
                // As in the setpoint setter, the field is tested, so with the mode still unloaded
                // the value goes to the non-outlet threshold.
                if (_selectedRegulationMode == RegulationMode.ExpulsionTemp)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("Error");
                    }
                    _temperatureAlarmThresholdAbsExp = Math.Round(
                        TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, value, true),
                        MidpointRounding.AwayFromZero);
                }
                else
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("Error");
                    }
                    _temperatureAlarmThresholdAbs = Math.Round(
                        TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, value, true),
                        MidpointRounding.AwayFromZero);
                }

                OnPropertyChanged("TemperaturAlarmThresholdAbs");
            }
        }

        public FiltermatAlarmTolerance SelectedFiltermatAlarmTolerance
        {
            get
            {
                if (!_selectedFiltermatAlarmTolerance.HasValue)
                {
                    _selectedFiltermatAlarmTolerance = SelectedDevice.Device.FiltermatAlarmLevel;
                }

                // The fallback to FilterAlarmToleranceMiddle applies only if the device reports no alarm level.
                return _selectedFiltermatAlarmTolerance ?? FiltermatAlarmTolerance.FilterAlarmToleranceMiddle;
            }

            set
            {
                _selectedFiltermatAlarmTolerance = value;
                OnPropertyChanged("SelectedFiltermatAlarmTolerance");
            }
        }

        public bool SelectedNewFiltermatState
        {
            get
            {
                if (!_selectedNewFiltermatState.HasValue)
                {
                    // Read from the device's TriggerNewFiltermat on first access and sent by
                    // StoreCommand through SetFiltermatConfig.
                    _selectedNewFiltermatState = SelectedDevice.Device.TriggerNewFiltermat;
                }

                return _selectedNewFiltermatState.Value;
            }

            set
            {
                _selectedNewFiltermatState = value;
                OnPropertyChanged("SelectedNewFiltermatState");
            }
        }

        public override List<ContentMenuItem> Actions
        {
            get
            {
                // A new list with new command objects is built on every read; the four items bind
                // the menu entries to refresh, partial import, export and upload.
                return new List<ContentMenuItem>
                {
                    new ContentMenuItem
                    {
                        Command = this.RefreshCommand,
                        Content = Language.Resources.actions_refresh,
                        Icon = "Icon.Synchronize"
                    },
                    new ContentMenuItem
                    {
                        Command = this.LoadParametersFromDiskCommand,
                        Content = Language.Resources.actions_partial_import,
                        Icon = "Icon.Folder"
                    },
                    new ContentMenuItem
                    {
                        Command = this.SaveParametersToDiskCommand,
                        Content = Language.Resources.actions_export,
                        Icon = "Icon.Save"
                    },
                    new ContentMenuItem
                    {
                        Command = this.StoreCommand,
                        Content = Language.Resources.actions_upload_device,
                        Icon = "Icon.UploadDevice"
                    }
                };
            }
        }

        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(o =>
                    {
                        // Progress is set on the calling thread, while the synchronization itself
                        // runs on a new thread so the caller does not wait for the device.
                        Progress = true;

                        new Thread(() =>
                        {
                            NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.Configuration | DeviceDataType.Parameter);
                            Progress = false;
                            // ResetPage runs after Synchronize and before the notifications, so
                            // the lazy getters reload from the freshly synchronized device instead
                            // of returning old cached values. A null property name tells bindings
                            // that every property changed.
                            ResetPage();
                            OnPropertyChanged(null);
                            SelectedDevice.OnPropertyChanged(null);
                        }).Start();
                    },
                    p => (SelectedDevice?.Device != null) && Connected && !IsSynchronizing);
            }
        }

        private ICommand LoadParametersFromDiskCommand
        {
            get
            {
                return new RelayCommand(o =>
                    {
                        LoadParametersFromDisk();
                    },
                    p =>
                        (SelectedDevice?.Device != null) && Connected &&
                        !IsSynchronizing);
            }
        }

        /// <summary>
        /// Imports a parameter set chosen in an open-file dialog. Exactly one selected file is
        /// required; any other count, such as a cancelled dialog, sets Transfer back to None
        /// without an error. Any failure while reading, deserializing or applying the values is
        /// logged and shown as TransferState.Error.
        /// </summary>
        private void LoadParametersFromDisk()
        {
            Transfer = TransferState.Running;

            IDialogService dlgService = new DialogService();

            string[] parameterFiles = dlgService.GetOpenFileDialog(Resources.parameterPage_openFileDialogTitle,
                Resources.fileDialog_saveParFilterText);
            if (parameterFiles.Length != 1)
            {
                Transfer = TransferState.None;
                return;
            }

            try
            {
                var xmlSerializer = new XmlSerializer(typeof(ParameterSetCoolingDevice));

                ParameterSetCoolingDevice parameterSetCoolingDevice;
                using (var reader = File.OpenRead(parameterFiles[0]))
                {
                    parameterSetCoolingDevice = (ParameterSetCoolingDevice) xmlSerializer.Deserialize(reader);
                }

                // Order matters: the mode is set before the setpoint and threshold so their
                // setters write the matching variant, and the unit is set before them so the
                // file's numbers are converted from the file's unit. If a setter throws, the
                // assignments made before it stay applied.
                SelectedRegulationMode = parameterSetCoolingDevice.RegulationMode;
                SelectedTemperaturUnit = parameterSetCoolingDevice.TemperatureUnit;
                SelectedNewFiltermatState = parameterSetCoolingDevice.NewFiltermatState;
                TemperatureSetpoint = parameterSetCoolingDevice.TemperatureSetpoint;
                TemperaturAlarmThresholdAbs = parameterSetCoolingDevice.TemperatureAlarmThresholdAbs;
                SelectedFiltermatAlarmTolerance = parameterSetCoolingDevice.FiltermatAlarmTolerance;

                Transfer = TransferState.Success;
            }
            catch (Exception ex)
            {
                Logger.GetLogger(this, "ParameterMinichillerViewModel")
                    .Error("Error while loading parameter set from " + parameterFiles[0] + ". Error:", ex);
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
                    },
                    p =>
                        (SelectedDevice?.Device != null) && Connected &&
                        !IsSynchronizing);
            }
        }

        public ICommand StoreCommand
        {
            get
            {
                return new RelayCommand(p =>
                    {
                        // Transfer and the notification are raised before the thread starts, and
                        // the device writes happen on the new thread.
                        Transfer = TransferState.Running;
                        OnPropertyChanged(null);

                        new Thread(() =>
                        {
                            var hasErrors = false;
                            int tempTol, tempSet;

                            // Reads the cached fields directly, so the page's getters or setters
                            // must have filled them first, because .Value on an unloaded nullable
                            // throws. The (int) casts truncate toward zero.
                            if (_selectedRegulationMode == RegulationMode.ExpulsionTemp)
                            {
                                // The outlet threshold was built as outlet setpoint plus relative
                                // threshold plus 9, so the 9 is subtracted together with the
                                // setpoint to recover the relative value.
                                tempTol = (int)(_temperatureAlarmThresholdAbsExp - (_temperatureSetpointExp + 9));
                                tempSet = (int)_temperatureSetpointExp;
                            }
                            else
                            {
                                tempTol = (int)(_temperatureAlarmThresholdAbs - _temperatureSetpoint);
                                tempSet = (int)_temperatureSetpoint;
                            }

                            // Both calls share hasErrors, and the second call is made whatever the
                            // first reported.
                            NorvoLixCommunicator.Instance.SetParameterConfig(ref hasErrors, SelectedDevice.Device, _selectedTemperatureUnit.Value, _selectedRegulationMode.Value, tempSet, tempTol, _deviceName);
                            NorvoLixCommunicator.Instance.SetFiltermatConfig(ref hasErrors, SelectedDevice.Device, _selectedFiltermatAlarmTolerance.Value, _selectedNewFiltermatState.Value);

                            // Clearing the caches after the upload makes the next reads come from
                            // the device object instead of the edited fields.
                            ResetPage();
                            OnPropertyChanged(null);
                            SelectedDevice.OnPropertyChanged(null);

                            // Error if either communicator call set hasErrors, otherwise Success.
                            Transfer = hasErrors ? TransferState.Error : TransferState.Success;
                        }).Start();
                    },
                    p => (SelectedDevice != null) && (SelectedDevice.Device != null) && Connected);
            }
        }

        /// <summary>
        /// Exports the current values, in the selected unit and rounded as the page shows them, to
        /// a file chosen in a save dialog that suggests the article number and device name as the
        /// default name. An empty result means the dialog was cancelled and sets Transfer back to
        /// None. After the parameter file is written, a yes/no dialog lets the user also export the
        /// alarm relay configuration.
        /// </summary>
        private void SaveParametersToDisk()
        {
            Transfer = TransferState.Running;

            IDialogService dlgService = new DialogService();

            String filename = dlgService.GetSaveFileDialog(Resources.parameterPage_saveFileDialogTitle,
                Resources.fileDialog_saveParFilterText, _selectedDevice.ArtcileNo + "_" + _selectedDevice.Name);

            if (String.IsNullOrEmpty(filename))
            {
                Transfer = TransferState.None;
                return;
            }

            try
            {
                SaveCoolingDeviceParametersToParFile(new ParameterSetCoolingDevice
                {
                    FiltermatAlarmTolerance = SelectedFiltermatAlarmTolerance,
                    NewFiltermatState = SelectedNewFiltermatState,
                    RegulationMode = SelectedRegulationMode,
                    TemperatureAlarmThresholdAbs = TemperaturAlarmThresholdAbs,
                    TemperatureSetpoint = TemperatureSetpoint,
                    TemperatureUnit = SelectedTemperaturUnit
                }, filename);

                if (dlgService.GetYesNoDialog(Resources.confirm_relaysExportTitle, Resources.confirm_relaysExportMessage))
                {
                    // The relay file name is made by replacing ".par" with ".arc", and Replace
                    // changes every occurrence in the path, not only the extension.
                    SaveAlarmRelayConfigToArcFile(filename.Replace(".par",".arc"));
                }

                Transfer = TransferState.Success;
            }
            catch (Exception ex)
            {
                Logger.GetLogger(this, "ParameterViewModel")
                    .Error("Export of Cooling Device parameters (and alarm relay configs) failed.", ex);
                Transfer = TransferState.Error;
            }
        }

        /// <summary>
        /// Returns the caches to their not-loaded markers so the getters reload from
        /// SelectedDevice.Device on their next read. _temperatureSetpointExp is not listed because
        /// the setpoint getter reloads it whenever _temperatureSetpoint is -1.
        /// </summary>
        public override void ResetPage()
        {
            _availableFiltermatAlarmTolerance = null;
            _availableRegulationModes = null;
            _deviceName = null;
            _selectedTemperatureUnit = null;
            _selectedRegulationMode = null;
            _temperatureSetpoint = -1;
            _temperatureAlarmThresholdAbs = -1;
            _temperatureAlarmThresholdAbsExp = -1;
            _selectedFiltermatAlarmTolerance = null;
            _selectedNewFiltermatState = null;
        }
    }
}
