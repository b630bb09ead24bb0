using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Xml.Serialization;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLRIBEX.ContentMenuPanel;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// Page model for the unit parameters. Each field caches the value shown to the user and is
    /// filled lazily from the selected device on first read; ResetPage clears the caches so the
    /// next read takes the device values again.
    /// </summary>
    public class ParameterViewModel : NorvoLixViewModelBase
    {
        #region Fields

        private string _deviceName;

        private TemperatureUnit? _selectedTemperatureUnit = null;

        private List<ToggleItem<RegulationMode>> _availableRegulationModes;
        private List<ToggleItem<FiltermatAlarmTolerance>> _availableFiltermatAlarmTolerance;

        private RegulationMode? _selectedRegulationMode = null;
        private FiltermatAlarmTolerance? _selectedFiltermatAlarmTolerance = null;

        private bool? _selectedNewFiltermatState = null;

        // Temperature value needed to be stored (always) in celcius, but temperature unit
        // can be set to fahrenheit. Therefore the need to internal translation, which needs
        // those additional variables.
        double _temperatureSetpoint = -1;
        // Since the RH today is given in two different temperatures there is a need to track two values for the 
        // Setpoint also. If the variable is set to -1 it will read the setpoint from the device.
        double _temperatureSetpointExp = -1;



        // Same here, but for alarm thresholds.
        double _temperatureAlarmThresholdAbs = -1;
        /// <summary>
        /// All four temperature fields hold Celsius and use -1 to mean "not yet read". The "Exp"
        /// pair is used when the regulation mode is ExpulsionTemp, the other pair for every other mode.
        /// </summary>
        double _temperatureAlarmThresholdAbsExp = -1;

        #endregion

        #region Properties

        #region Temperature Setpoint

        public string DeviceName
        {
            get
            {
                if (this._deviceName == null)
                {
                    this._deviceName = SanitizeFromNewlinesAndSpaces(SelectedDevice.Device.Name);
                }

                return this._deviceName;
            }

            set
            {
                this._deviceName = SanitizeFromNewlinesAndSpaces(value);
                OnPropertyChanged("DeviceName");
            }
        }

        /// <summary>
        ///     use this property to get and set the temperature unit, which will be displayed to the user
        /// </summary>
        public TemperatureUnit SelectedTemperaturUnit
        {
            get
            {
                if (!this._selectedTemperatureUnit.HasValue)
                {
                    this._selectedTemperatureUnit = SelectedDevice.Device.TempUnit;
                }

                return this._selectedTemperatureUnit.Value;
            }
            set
            {
                this._selectedTemperatureUnit = value;

                OnPropertyChanged("SelectedTemperaturUnit");
                OnPropertyChanged("TemperatureSetpoint");
                OnPropertyChanged("TemperaturAlarmThresholdAbs");
                OnPropertyChanged("TempUnitString");
            }
        }

        /// <summary>
        ///     use this property to get the regulation modes, which will be displayed to the user
        /// </summary>
        public List<ToggleItem<RegulationMode>> AvailableRegulationModes
        {
            get
            {
                if (this._availableRegulationModes == null)
                {
                    this._availableRegulationModes = SelectedDevice.AvailableRegulationModes;
                }

                return this._availableRegulationModes;
            }
        }


        public List<ToggleItem<FiltermatAlarmTolerance>> AvailableFiltermatAlarmTolerance
        {
            get
            {
                if (this._availableFiltermatAlarmTolerance == null)
                {
                    this._availableFiltermatAlarmTolerance = SelectedDevice.AvailableFiltermatAlarmTolerance;
                }

                return this._availableFiltermatAlarmTolerance;
            }
        }

        /// <summary>
        ///     use this property to get and set the regulation mode, which will be displayed to the user
        /// </summary>
        public RegulationMode SelectedRegulationMode
        {
            get
            {
                if (!this._selectedRegulationMode.HasValue)
                {
                    this._selectedRegulationMode = SelectedDevice.Device.RegulationMode;
                }
                return this._selectedRegulationMode.Value;
            }
            set
            {
                this._selectedRegulationMode = value;

                OnPropertyChanged("SelectedRegulationMode");
                OnPropertyChanged("TemperatureSetpoint");
                OnPropertyChanged("TemperaturAlarmThresholdAbs");
            }
        }

        /// <summary>
        ///     this property returns the temperature setpoint in the temperature unit,
        ///     which has been choosen by the user or was read from hardware (see TemperatureUnit property)
        /// </summary>
        public int TemperatureSetpoint
        {
            get
            {
                // Only the non-Exp field is tested, so both fields are loaded together. A stored
                // setpoint of exactly -1 would be read from the device again on every access.
                if (_temperatureSetpoint == -1 )
                {
                    // always read from device on first read attempt
                    _temperatureSetpointExp = _selectedDevice.Device.TemperatureOutletSetpoint;
                    _temperatureSetpoint = _selectedDevice.Device.TemperatureSetpoint;
                }
                // alwyas convert on read to the desired unit
                return (int)Math.Round(this.SelectedRegulationMode == RegulationMode.ExpulsionTemp ? 
                    TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _temperatureSetpointExp, false) :
                    TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _temperatureSetpoint, false), MidpointRounding.AwayFromZero);
            }
            set
            {
                // Negative input is rejected after conversion to the display unit. A Fahrenheit
                // entry below zero is refused even though its Celsius value would be valid.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value",
                        "The value for TemperatureSetpoint must equal to or greater than zero.");
                // on write always store value in celcius 
                if (this._selectedRegulationMode == RegulationMode.ExpulsionTemp)
                    _temperatureSetpointExp = Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, (double)value, true), MidpointRounding.AwayFromZero);
                else
                     _temperatureSetpoint = Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, (double)value, true), MidpointRounding.AwayFromZero);
                OnPropertyChanged("TemperatureSetpoint");
            }
        }
        #endregion
        #region Temperature Alarm Threshold

        /// <summary>
        ///     this property returns the temperatur alarm threshold n the temperature unit,
        ///     which has been choosen by the user or was read from hardware (see TemperatureUnit property)
        /// </summary>
        public int TemperaturAlarmThresholdAbs
        {
            get
            {
                // The threshold is stored as an absolute value, built from setpoint plus relative
                // threshold. The ExpulsionTemp variant adds 9 more, and StoreCommand subtracts that same
                // 9 again, so both places must change together.
                if (_temperatureAlarmThresholdAbs == -1)
                {
                    _temperatureAlarmThresholdAbsExp = ((_selectedDevice.Device.TemperatureOutletSetpoint + _selectedDevice.Device.TemperatureAlarmThresholdRel) + 9);
                    _temperatureAlarmThresholdAbs = (_selectedDevice.Device.TemperatureSetpoint + _selectedDevice.Device.TemperatureAlarmThresholdRel);
                }
                // always convert on read to the desired unit
                return (int)Math.Round(this.SelectedRegulationMode == RegulationMode.ExpulsionTemp ?
                    TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _temperatureAlarmThresholdAbsExp, false):
                    TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _temperatureAlarmThresholdAbs, false), MidpointRounding.AwayFromZero);
            }
            set
            {
                // on write always store value in celcius
                if (this._selectedRegulationMode == RegulationMode.ExpulsionTemp) 
                    {
                    if (value < 0)
                        throw new ArgumentOutOfRangeException("Error");
                    _temperatureAlarmThresholdAbsExp = Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, (double)value, true), MidpointRounding.AwayFromZero);
                }
                else
                {
                    if (value < 0)
                        throw new ArgumentOutOfRangeException("Error");

                    _temperatureAlarmThresholdAbs = Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, (double)value, true),
                        MidpointRounding.AwayFromZero);
                }
                OnPropertyChanged("TemperaturAlarmThresholdAbs");
            }
        }

        #endregion

        public FiltermatAlarmTolerance SelectedFiltermatAlarmTolerance
        {
            get
            {
                if (!this._selectedFiltermatAlarmTolerance.HasValue)
                {
                    this._selectedFiltermatAlarmTolerance = SelectedDevice.Device.FiltermatAlarmLevel;
                }
                // Once HasValue has been filled in, this null check can only be false unless the
                // device value itself is null. In that case the value falls back to
                // FilterAlarmDisabled, and the null stays cached, so the device is asked again on
                // each read.
                return this._selectedFiltermatAlarmTolerance == null ? FiltermatAlarmTolerance.FilterAlarmDisabled : this._selectedFiltermatAlarmTolerance.Value;
            }

            set
            {
                this._selectedFiltermatAlarmTolerance = value;

                OnPropertyChanged("SelectedFiltermatAlarmTolerance");
            }
        }

        public bool SelectedNewFiltermatState
        {
            get
            {
                if (!this._selectedNewFiltermatState.HasValue)
                {
                    this._selectedNewFiltermatState = SelectedDevice.Device.TriggerNewFiltermat;
                }
                return this._selectedNewFiltermatState.Value;
            }
            set
            {
                this._selectedNewFiltermatState = value;

                OnPropertyChanged("SelectedNewFiltermatState");
            }
        }

        /// <summary>
        /// Icons only with empty text. The order here is the order of the buttons in the content
        /// menu.
        /// </summary>
        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem>
                {
                    new ContentMenuItem { Command = RefreshCommand, Content = "", Icon = "Icon.Synchronize" },
                    new ContentMenuItem { Command = LoadParametersFromDiskCommand, Content = "", Icon = "Icon.Folder" },
                    new ContentMenuItem { Command = SaveParametersToDiskCommand, Content = "", Icon = "Icon.Save" },
                    new ContentMenuItem { Command = StoreCommand, Content = "", Icon = "Icon.UploadDevice" }
                };
            }
        }

        /// <summary>
        ///     this command refreshes the devices values
        /// </summary>
        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Progress = true;

                    var t = new Thread(() =>
                    {
                        // Runs on a worker thread, so Progress and the property notifications are
                        // raised off the UI thread. ResetPage must run after Synchronize, so the
                        // cleared caches refill from the new device data.
                        NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.ParameterData | DeviceDataType.AlarmRelayConfig);
                        Progress = false;
                        ResetPage();

                        // A null property name tells bindings that every property has changed,
                        // which forces all lazy getters to run again.
                        OnPropertyChanged(null);
                        SelectedDevice.OnPropertyChanged(null);
                    });
                    t.Start();
                },
                    p =>
                    {
                        return SelectedDevice?.Device != null && Connected && !IsSynchronizing;
                    });
            }
        }


        /// <summary>
        ///     This command will be called to load values from disk
        /// </summary>
        private ICommand LoadParametersFromDiskCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        LoadParametersFromDisk();
                    },
                    p => SelectedDevice?.Device != null && Connected && !IsSynchronizing);
            }
        }




        /// <summary>
        ///     Implements loading of parameters from disk
        /// </summary>
        private void LoadParametersFromDisk()
        {
            Transfer = TransferState.Running;

            var filename = ((IDialogService)new DialogService()).GetOpenFileDialog(Resources.parameterPage_openFileDialogTitle,
                Resources.fileDialog_saveParFilterText);

            // The dialog returns an array. Anything other than exactly one file, including a
            // cancelled dialog, is treated as "nothing loaded".
            if (filename.Length != 1)
            {
                Transfer = TransferState.None;

                return;
            }
            try
            {
                ParameterSetCoolingDevice parameterSet;
                var ser = new XmlSerializer(typeof(ParameterSetCoolingDevice));

                using (Stream stream = File.OpenRead(filename[0]))
                {
                    parameterSet = (ParameterSetCoolingDevice)ser.Deserialize(stream);
                }

                // Order matters. The regulation mode must be set before the setpoint and
                // threshold, because their setters pick the Celsius field by mode. The unit must
                // be set before them, because the file values are in that unit.
                SelectedRegulationMode = parameterSet.RegulationMode;
                SelectedTemperaturUnit = parameterSet.TemperatureUnit;
                SelectedNewFiltermatState = parameterSet.NewFiltermatState;
                TemperatureSetpoint = parameterSet.TemperatureSetpoint;
                TemperaturAlarmThresholdAbs = parameterSet.TemperatureAlarmThresholdAbs;
                SelectedFiltermatAlarmTolerance = parameterSet.FiltermatAlarmTolerance;

                Transfer = TransferState.Success;
            }
            catch (Exception e)
            {
                // Any failure, from a bad XML file or a setter throwing on a negative value,
                // leaves the values assigned up to that point in place.
                Logger.GetLogger(this, "ParameterMinichillerViewModel").Error("Error while loading parameter set from " + filename[0] + ". Error:", e);

                Transfer = TransferState.Error;
            }
        }
        /// <summary>
        /// Gets the command used to save the current values to disk.
        /// </summary>
        private ICommand SaveParametersToDiskCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        SaveParametersToDisk();
                    },
                    p => SelectedDevice?.Device != null && Connected && !IsSynchronizing);
            }
        }




        /// <summary>
        ///     Gets the command used to save all changed values to device.
        /// </summary>
        public ICommand StoreCommand
        {
            get
            {
                return new RelayCommand(
                    o =>
                    {
                        Transfer = TransferState.Running;
                        // Raised before the worker starts, which also fills every lazy cache. The
                        // worker then reads the backing fields directly and calls .Value on them.
                        OnPropertyChanged(null);

                        var t = new Thread(() =>
                        {
                            var hasErrors = false;


                            var coolingStop = 0;

                            var coolingStopExp = 0;

                            // Both numbers are whole Celsius values. In the default branch the
                            // first is the threshold relative to the setpoint, for example 35 − 25
                            // = 10, sent as the cooling-stop offset with 25 as the setpoint.
                            if (this._selectedRegulationMode == RegulationMode.ExpulsionTemp)
                            {
                                // exhaust controller treats offsets as absolute values 
                                coolingStop = (int)(_temperatureAlarmThresholdAbsExp - (_temperatureSetpointExp + 9));
                                coolingStopExp = (int)_temperatureSetpointExp;

                            }
                            else
                            {
                                // cooling controller expects relative alarm temperature !
                                coolingStop = (int)(_temperatureAlarmThresholdAbs - _temperatureSetpoint);
                                // We know that the _temperatureSetpoint is already in the Celcius values so no conversion needed
                                coolingStopExp = (int)_temperatureSetpoint;
                            }

                            NorvoLixCommunicator.Instance.SetParameterConfig(ref hasErrors, SelectedDevice.Device,
                                _selectedTemperatureUnit.Value,
                                _selectedRegulationMode.Value, coolingStopExp, coolingStop, _deviceName);

                            NorvoLixCommunicator.Instance.SetFiltermatConfig(ref hasErrors, SelectedDevice.Device, _selectedFiltermatAlarmTolerance.Value, _selectedNewFiltermatState.Value);


                            // Clears the cached values, so the page shows what the device reports
                            // afterwards rather than what was typed in.
                            ResetPage();

                            OnPropertyChanged(null);
                            SelectedDevice.OnPropertyChanged(null);


                            Transfer = hasErrors ? TransferState.Error : TransferState.Success;
                        });
                        t.Start();
                    },
                    p =>
                    {
                        return SelectedDevice != null && SelectedDevice.Device != null && Connected;
                    });
            }
        }

        /// <summary>
        /// Implements command for saving current values to disk as par file.
        /// </summary>
        private void SaveParametersToDisk()
        {
            Transfer = TransferState.Running;

            IDialogService dialogService = new DialogService();

            var filename = dialogService.GetSaveFileDialog(Resources.parameterPage_saveFileDialogTitle,
                Resources.fileDialog_saveParFilterText,
                _selectedDevice.ArtcileNo + "_" + _selectedDevice.Name);

            if (string.IsNullOrEmpty(filename))
            {
                Transfer = TransferState.None;

                return;
            }

            try
            {
                SaveCoolingDeviceParametersToParFile(
                    new ParameterSetCoolingDevice
                    {
                        FiltermatAlarmTolerance = SelectedFiltermatAlarmTolerance,
                        NewFiltermatState = SelectedNewFiltermatState,
                        RegulationMode = SelectedRegulationMode,
                        TemperatureAlarmThresholdAbs = TemperaturAlarmThresholdAbs,
                        TemperatureSetpoint = TemperatureSetpoint,
                        TemperatureUnit = SelectedTemperaturUnit
                    },
                    filename);


                // The alarm-relay file gets the same name with ".arc" in place of ".par". Every
                // occurrence of ".par" in the path is replaced, not only the extension.
                if (dialogService.GetYesNoDialog(Resources.confirm_relaysExportTitle,
                    Resources.confirm_relaysExportMessage))
                    SaveAlarmRelayConfigToArcFile(filename.Replace(".par", ".arc"));

                Transfer = TransferState.Success;
            }
            catch (Exception e)
            {
                Logger.GetLogger(this, "ParameterViewModel").Error(
                    "Export of Cooling Device parameters (and alarm relay configs) failed.", e);

                Transfer = TransferState.Error;
            }
        }

        /// <summary>
        ///     this command resets the pages values to devices values
        /// </summary>
        public override void ResetPage()
        {
            // reset locals

            _availableFiltermatAlarmTolerance = null;
            _availableRegulationModes = null;
            _deviceName = null;
            _selectedTemperatureUnit = null;
            _selectedRegulationMode = null;
            // _temperatureSetpointExp is not cleared. It is only reloaded together with
            // _temperatureSetpoint, because the getter tests just that field.
            _temperatureSetpoint = -1;
            _temperatureAlarmThresholdAbs = -1;
            _temperatureAlarmThresholdAbsExp = -1;
            _selectedFiltermatAlarmTolerance = null;
            _selectedNewFiltermatState = null;
        }

        #endregion
    }
}
