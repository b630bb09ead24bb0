/*
 * Edits a Minichiller's parameter set for a WPF view. The editable properties copy their values
 * from SelectedDevice.Device into private caches on first read, and the view edits only those
 * caches. The setpoint, external limits and alarm offsets are cached as ToCelcius produced them
 * and translated to the selected unit in their getters, so a unit change needs only change
 * notifications, not new stored values. Alarm thresholds are stored as offsets, and absolute views
 * are derived from the setpoint or an external limit. StoreCommand sends the caches to the device
 * on a worker thread, the disk commands move them to and from XML files, and ResetPage empties
 * them so the next reads fetch device values again.
 */
namespace Prilatix.NorvoLix.GUI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Windows.Input;

    using Prilatix.NorvoLix.Base.Diagnostics;
    using Prilatix.NorvoLix.Communication;
    using Prilatix.NorvoLix.GUI.Base;
    using Prilatix.NorvoLix.GUI.Base.DataItems;
    using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
    using Prilatix.NorvoLix.GUI.Base.Util;
    using Prilatix.NorvoLix.Language;
    using Prilatix.NorvoLix.Model.Devices;
    using Prilatix.SOLRIBEX.ContentMenuPanel;

    using System.Xml.Serialization; // XML SERIALIZATION

    /// <summary>
    /// The parameter getters cast SelectedDevice.Device to Minichiller, so any other device type
    /// fails with InvalidCastException on the first read.
    /// </summary>
    public class ParameterMinichillerViewModel : NorvoLixViewModelBase
    {
        #region private constants

        /// <summary>
        /// Allowed distance between an alarm threshold and its base temperature. These constants
        /// are used only to build the OvertempAlarmLimits and SubnormalAlarmLimits hint texts.
        /// </summary>
        private const int DeltaMinTempInC = 2;
        private const int DeltaMaxTempInC = 15;
        /// <summary>
        /// The Celsius deltas scaled by 1.8: 2 × 1.8 = 3.6, which rounds to 4, and 15 × 1.8 = 27.
        /// </summary>
        private const int DeltaMinTempInF = 4;
        private const int DeltaMaxTempInF = 27;

        #endregion

        #region private members

        private string _deviceName;

        /// <summary>
        /// Each nullable cache below is null until its property first reads the device or is set,
        /// and ResetPage returns it to null.
        /// </summary>
        private TemperatureUnit? _selectedTemperatureUnit;

        private List<ToggleItem<RegulationMode>> _availableRegulationModes;

        private RegulationMode? _selectedRegulationMode;

        /// <summary>
        /// -1 marks the setpoint as not yet read, because an int has no null; ResetPage restores
        /// it.
        /// </summary>
        private int _temperatureSetpoint = -1;

        private int? _diffToExternalTemp;

        private int? _tempMinExt;

        private int? _tempMaxExt;

        /// <summary>
        /// Over-temperature alarm kept as an offset above the base temperature, shared by
        /// AlarmMediumOverAbsolute and AlarmExtOverAbsolute.
        /// </summary>
        private int? _tempInsideSetpointMaxRel;

        private bool? _subnormalActive;

        /// <summary>
        /// Under-temperature alarm kept as an offset below the base temperature, shared by the two
        /// subnormal absolute properties.
        /// </summary>
        private int? _subnormalSetpointMinRel;

        private int? _waterflowAlarmThreshold;

        private bool? _flowSensorForceManual;

        private int? _flowSensorNumberRestarts;

        /// <summary>
        /// None doubles as the not-yet-read marker, so a cached None is replaced by the device's
        /// mode on the next read.
        /// </summary>
        private RemoteControlModeOption _remoteControlMode = RemoteControlModeOption.None;

        #endregion

        #region public members / properties

        /// <summary>
        /// Both the device's name and any typed value pass through SanitizeFromNewlinesAndSpaces,
        /// so the cached name is that method's output in both paths.
        /// </summary>
        public string DeviceName
        {
            get
            {
                if (this._deviceName == null)
                {
                    this._deviceName = this.SanitizeFromNewlinesAndSpaces(SelectedDevice.Device.Name);
                }
                return this._deviceName;
            }
            set
            {
                this._deviceName = this.SanitizeFromNewlinesAndSpaces(value);
                this.OnPropertyChanged("DeviceName");
            }
        }

        /// <summary>
        /// Changing the unit leaves every cached temperature as it is; the notifications below make
        /// each converted getter and hint text re-read, so the UI shows the same values in the new
        /// unit.
        /// </summary>
        public TemperatureUnit SelectedTemperaturUnit
        {
            get
            {
                if (this._selectedTemperatureUnit == null)
                {
                    this._selectedTemperatureUnit = SelectedDevice.Device.TempUnit;
                }
                return this._selectedTemperatureUnit.GetValueOrDefault();
            }
            set
            {
                this._selectedTemperatureUnit = value;
                this.OnPropertyChanged("SelectedTemperaturUnit");

                // Tempsetpoint and tempalarms
                this.OnPropertyChanged("TemperatureSetpoint");
                this.OnPropertyChanged("TemperaturAlarmThresholdAbs");

                // Extsensor protection
                this.OnPropertyChanged("TempMinExt");
                this.OnPropertyChanged("TempMaxExt");

                // AlarmParameters
                this.OnPropertyChanged("TempInsideSetpointMaxRel");
                this.OnPropertyChanged("SubnormalSetpointMinRel");

                // AlarmParameteresAbsolute 
                this.OnPropertyChanged("AlarmMediumOverAbsolute");
                this.OnPropertyChanged("AlarmMediumSubnormalAbsolute");
                this.OnPropertyChanged("AlarmExtOverAbsolute");
                this.OnPropertyChanged("AlarmExtSubnormalAbsolute");

                this.OnPropertyChanged("TempUnitString");
                this.OnPropertyChanged("OvertempAlarmLimits");
                this.OnPropertyChanged("SubnormalAlarmLimits");

                /// VISUAL HELPER -> Ranges
                OnPropertyChanged("TempMinExtRange");
                OnPropertyChanged("TempMaxExtRange");
            }
        }

        public String TempUnitString
        {
            get {
                // Compares the cache field, not the property, so before the unit has been read
                // (field still null) this returns °F.
                if (_selectedTemperatureUnit != TemperatureUnit.Celsius)
                {
                    return "°F";
                }
                else
                {
                    return "°C";
                }
            }
        }

        /// <summary>
        /// Comes from SelectedDevice rather than from the Minichiller cast and is never set here;
        /// ResetPage clears it so the list is fetched again.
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

        public RegulationMode SelectedRegulationMode
        {
            get
            {
                if (this._selectedRegulationMode == null)
                {
                    this._selectedRegulationMode = SelectedDevice.Device.RegulationMode;
                }
                return this._selectedRegulationMode.GetValueOrDefault();
            }
            set
            {
                // The absolute alarms and limit hints are notified because their base switches
                // between the setpoint and the external limits with the mode.
                this._selectedRegulationMode = value;
                this.OnPropertyChanged("SelectedRegulationMode");
                this.OnPropertyChanged("IsRegulationModeInnerTemp");
                this.OnPropertyChanged("IsRegulationModeExternalSensor");

                /// AlarmParameteresAbsolute 
                this.OnPropertyChanged("AlarmMediumOverAbsolute");
                this.OnPropertyChanged("AlarmMediumSubnormalAbsolute");
                this.OnPropertyChanged("AlarmExtOverAbsolute");
                this.OnPropertyChanged("AlarmExtSubnormalAbsolute");

                // AlarmParameters
                this.OnPropertyChanged("TempInsideSetpointMaxRel");
                this.OnPropertyChanged("SubnormalSetpointMinRel");

                this.OnPropertyChanged("OvertempAlarmLimits");
                this.OnPropertyChanged("SubnormalAlarmLimits");
            }
        }

        /// <summary>
        /// Reads the field, so it stays false until SelectedRegulationMode has been read or set;
        /// IsRegulationModeExternalSensor behaves the same way.
        /// </summary>
        public bool IsRegulationModeInnerTemp
        {
            get
            {
                return this._selectedRegulationMode == RegulationMode.InnerTemp;
            }
        }

        public bool IsRegulationModeExternalSensor
        {
            get
            {
                return this._selectedRegulationMode == RegulationMode.ExternalSensor;
            }
        }

        /// <summary>
        /// The four Show flags divide the alarm panel by mode and SubnormalActive. For InnerTemp or
        /// ExternalSensor exactly one of them is true; for any other mode none are.
        /// </summary>
        public bool ShowMediumOvertemp
        {
            get
            {
                return this.SelectedRegulationMode == RegulationMode.InnerTemp && !this.SubnormalActive;
            }
        }

        public bool ShowMediumSubnormal
        {
            get
            {
                return this.SelectedRegulationMode == RegulationMode.InnerTemp && this.SubnormalActive;
            }
        }

        public bool ShowExternalOvertemp
        {
            get
            {
                return this.SelectedRegulationMode == RegulationMode.ExternalSensor && !this.SubnormalActive;
            }
        }

        public bool ShowExternalSubnormal
        {
            get
            {
                return this.SelectedRegulationMode == RegulationMode.ExternalSensor && this.SubnormalActive;
            }
        }

        public int TemperatureSetpoint
        {
            // The -1 marker triggers the device read. The getter then converts the cached value
            // for display with the same TranslateTemperature call the other temperatures use.
            get
            {
                if (this._temperatureSetpoint == -1)
                {
                    this._temperatureSetpoint = _selectedDevice.Device.TemperatureSetpoint;
                }
                return Convert.ToInt32(TemperatureTranslator.TranslateTemperature(this.SelectedTemperaturUnit, this._temperatureSetpoint, false));
            }
            set
            {
                // The check runs on the display-unit value before conversion, so 0 passes and any
                // negative input throws ArgumentOutOfRangeException, which LoadParametersFromDisk
                // catches.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Error");
                }
                // Stored after ToCelcius so the cache does not depend on the unit. The dependent
                // absolute alarms and limits are notified because they add to or subtract from
                // this value.
                this._temperatureSetpoint = this.ToCelcius(value);
                this.OnPropertyChanged("TemperatureSetpoint");

                // AlarmParameteresAbsolute
                this.OnPropertyChanged("AlarmMediumOverAbsolute");
                this.OnPropertyChanged("AlarmMediumSubnormalAbsolute");
                this.OnPropertyChanged("AlarmExtOverAbsolute");
                this.OnPropertyChanged("AlarmExtSubnormalAbsolute");

                // AlarmParameters
                this.OnPropertyChanged("TempInsideSetpointMaxRel");
                this.OnPropertyChanged("SubnormalSetpointMinRel");

                this.OnPropertyChanged("OvertempAlarmLimits");
                this.OnPropertyChanged("SubnormalAlarmLimits");
            }
        }

        /// <summary>
        /// Not converted: neither TranslateTemperature nor ToCelcius is applied, so it reads and
        /// writes the device's number as it is.
        /// </summary>
        public int DiffToExternalTemp
        {
            get
            {
                if (this._diffToExternalTemp == null)
                {
                    this._diffToExternalTemp = ((Minichiller)SelectedDevice.Device).DiffToExternalTemp;
                }
                return this._diffToExternalTemp.Value;
            }
            set
            {
                this._diffToExternalTemp = value;
                this.OnPropertyChanged("DiffToExternalTemp");
            }
        }

        public int TempMinExt
        {
            get
            {
                if (this._tempMinExt == null)
                {
                    this._tempMinExt = ((Minichiller)SelectedDevice.Device).TempMinExt;
                }
                return Convert.ToInt32(TemperatureTranslator.TranslateTemperature(this.SelectedTemperaturUnit, this._tempMinExt.Value, false));
            }
            set
            {
                this._tempMinExt = this.ToCelcius(value);
                this.OnPropertyChanged("TempMinExt");
                // AlarmExtSubnormalAbsolute is built on TempMinExt, so its displayed value moves
                // while the stored offset stays the same.
                this.OnPropertyChanged("AlarmExtSubnormalAbsolute");
            }
        }

        /// <summary>
        /// Hint text only. The Fahrenheit bounds are the Celsius ones converted: 5 °C = 41 °F and
        /// 25 °C = 77 °F.
        /// </summary>
        public string TempMinExtRange
        {
            get
            {
                if (this.SelectedTemperaturUnit != TemperatureUnit.Celsius)
                {
                    return "[41 - 77]";
                }
                return "[5 - 25]";
            }
        }

        public int TempMaxExt
        {
            get
            {
                if (this._tempMaxExt == null)
                {
                    this._tempMaxExt = ((Minichiller)SelectedDevice.Device).TempMaxExt;
                }
                return Convert.ToInt32(TemperatureTranslator.TranslateTemperature(this.SelectedTemperaturUnit, this._tempMaxExt.Value, false));
            }
            set
            {
                this._tempMaxExt = this.ToCelcius(value);
                this.OnPropertyChanged("TempMaxExt");
                // AlarmExtOverAbsolute is built on TempMaxExt, so it moves with it while the
                // offset stays the same.
                this.OnPropertyChanged("AlarmExtOverAbsolute");
            }
        }

        /// <summary>
        /// Hint text; 35 °C = 95 °F gives the Fahrenheit upper bound.
        /// </summary>
        public string TempMaxExtRange
        {
            get
            {
                if (this.SelectedTemperaturUnit != TemperatureUnit.Celsius)
                {
                    return "[41 - 95]";
                }
                return "[5 - 35]";
            }
        }

        /// <summary>
        /// An offset rather than a threshold. The absolute over-temperature properties derive from
        /// it and also write it.
        /// </summary>
        public int TempInsideSetpointMaxRel
        {
            get
            {
                if (this._tempInsideSetpointMaxRel == null)
                {
                    this._tempInsideSetpointMaxRel = ((Minichiller)SelectedDevice.Device).TempInsideSetpointMaxRel;
                }
                return Convert.ToInt32(TemperatureTranslator.TranslateTemperature(this.SelectedTemperaturUnit, this._tempInsideSetpointMaxRel.Value, false));
            }
            set
            {
                this._tempInsideSetpointMaxRel = this.ToCelcius(value);
                this.OnPropertyChanged("TempInsideSetpointMaxRel");
            }
        }

        /// <summary>
        /// Builds the allowed range for the over-temperature alarm from the displayed base plus the
        /// deltas. In Celsius, InnerTemp with setpoint 20 gives [22 - 35], and ExternalSensor with
        /// TempMaxExt 30 gives [32 - 45]. Any mode other than InnerTemp takes the external branch.
        /// </summary>
        public string OvertempAlarmLimits
        {
            get
            {
                if (this.SelectedRegulationMode == RegulationMode.InnerTemp)
                {
                    if (this.SelectedTemperaturUnit != TemperatureUnit.Celsius)
                    {
                        return "[" + (this.TemperatureSetpoint + DeltaMinTempInF) + " - " + (this.TemperatureSetpoint + DeltaMaxTempInF) + "]";
                    }
                    return "[" + (this.TemperatureSetpoint + DeltaMinTempInC) + " - " + (this.TemperatureSetpoint + DeltaMaxTempInC) + "]";
                }
                if (this.SelectedTemperaturUnit != TemperatureUnit.Celsius)
                {
                    return "[" + (this.TempMaxExt + DeltaMinTempInF) + " - " + (this.TempMaxExt + DeltaMaxTempInF) + "]";
                }
                return "[" + (this.TempMaxExt + DeltaMinTempInC) + " - " + (this.TempMaxExt + DeltaMaxTempInC) + "]";
            }
        }

        public bool SubnormalActive
        {
            get
            {
                if (this._subnormalActive == null)
                {
                    this._subnormalActive = ((Minichiller)SelectedDevice.Device).SubnormalActive;
                }
                return this._subnormalActive.Value;
            }
            set
            {
                this._subnormalActive = value;
                // OvertempActive and all four Show flags are derived from this value, so each is
                // notified here.
                this.OnPropertyChanged("SubnormalActive");
                this.OnPropertyChanged("OvertempActive");
                this.OnPropertyChanged("ShowMediumOvertemp");
                this.OnPropertyChanged("ShowExternalOvertemp");
                this.OnPropertyChanged("ShowMediumSubnormal");
                this.OnPropertyChanged("ShowExternalSubnormal");
            }
        }

        public bool OvertempActive
        {
            get
            {
                return !this.SubnormalActive;
            }
        }

        /// <summary>
        /// An offset below the base temperature. The two subnormal absolute properties derive from
        /// it and also write it.
        /// </summary>
        public int SubnormalSetpointMinRel
        {
            get
            {
                if (this._subnormalSetpointMinRel == null)
                {
                    this._subnormalSetpointMinRel = ((Minichiller)SelectedDevice.Device).SubnormalSetpointMinRel;
                }
                return Convert.ToInt32(TemperatureTranslator.TranslateTemperature(this.SelectedTemperaturUnit, this._subnormalSetpointMinRel.Value, false));
            }
            set
            {
                this._subnormalSetpointMinRel = this.ToCelcius(value);
                this.OnPropertyChanged("SubnormalSetpointMinRel");
            }
        }

        /// <summary>
        /// Absolute over-temperature threshold for inner-temperature mode. It converts the
        /// displayed setpoint and offset back with ToCelcius, adds them, and translates the sum for
        /// display, rounding half away from zero. In Celsius, setpoint 20 and offset 5 show 25.
        /// </summary>
        public int AlarmMediumOverAbsolute
        {
            get
            {
                return Convert.ToInt32(Math.Round(TemperatureTranslator.TranslateTemperature(this.SelectedTemperaturUnit, this.ToCelcius(this.TemperatureSetpoint) + this.ToCelcius(this.TempInsideSetpointMaxRel), false), 0, MidpointRounding.AwayFromZero));
            }
            set
            {
                // Setting stores only the offset and leaves the setpoint untouched: typing 27 with
                // setpoint 20 stores offset 7.
                this._tempInsideSetpointMaxRel = this.ToCelcius(value) - this.ToCelcius(this.TemperatureSetpoint);
                this.OnPropertyChanged("AlarmMediumOverAbsolute");
                this.OnPropertyChanged("TempInsideSetpointMaxRel");
            }
        }

        /// <summary>
        /// Mirror of the over value, below the setpoint: setpoint 20 and offset 4 show 16, and
        /// setting 15 stores offset 5.
        /// </summary>
        public int AlarmMediumSubnormalAbsolute
        {
            get
            {
                return Convert.ToInt32(Math.Round(TemperatureTranslator.TranslateTemperature(this.SelectedTemperaturUnit, this.ToCelcius(this.TemperatureSetpoint) - this.ToCelcius(this.SubnormalSetpointMinRel), false), 0, MidpointRounding.AwayFromZero));
            }
            set
            {
                this._subnormalSetpointMinRel = this.ToCelcius(this.TemperatureSetpoint) - this.ToCelcius(value);
                this.OnPropertyChanged("AlarmMediumSubnormalAbsolute");
                this.OnPropertyChanged("SubnormalSetpointMinRel");
            }
        }

        /// <summary>
        /// Uses the same offset as AlarmMediumOverAbsolute but is based on TempMaxExt, so writing
        /// either one moves both. TempMaxExt 30 and offset 5 show 35.
        /// </summary>
        public int AlarmExtOverAbsolute
        {
            get
            {
                return Convert.ToInt32(Math.Round(TemperatureTranslator.TranslateTemperature(this.SelectedTemperaturUnit, this.ToCelcius(this.TempMaxExt) + this.ToCelcius(this.TempInsideSetpointMaxRel), false), 0, MidpointRounding.AwayFromZero));
            }
            set
            {
                this._tempInsideSetpointMaxRel = this.ToCelcius(value) - this.ToCelcius(this.TempMaxExt);
                this.OnPropertyChanged("AlarmExtOverAbsolute");
                this.OnPropertyChanged("TempInsideSetpointMaxRel");
            }
        }

        /// <summary>
        /// Based on TempMinExt with the shared subnormal offset: TempMinExt 10 and offset 3 show 7,
        /// and setting 6 stores offset 4.
        /// </summary>
        public int AlarmExtSubnormalAbsolute
        {
            get
            {
                return Convert.ToInt32(Math.Round(TemperatureTranslator.TranslateTemperature(this.SelectedTemperaturUnit, this.ToCelcius(this.TempMinExt) - this.ToCelcius(this.SubnormalSetpointMinRel), false), 0, MidpointRounding.AwayFromZero));
            }
            set
            {
                this._subnormalSetpointMinRel = this.ToCelcius(this.TempMinExt) - this.ToCelcius(value);
                this.OnPropertyChanged("AlarmExtSubnormalAbsolute");
                this.OnPropertyChanged("SubnormalSetpointMinRel");
            }
        }

        /// <summary>
        /// These ranges run downward from the base, so DeltaMax is subtracted for the lower end. In
        /// Celsius, setpoint 20 gives [5 - 18], and external mode with TempMinExt 10 gives [-5 -
        /// 8].
        /// </summary>
        public string SubnormalAlarmLimits
        {
            get
            {
                if (this.SelectedRegulationMode == RegulationMode.InnerTemp)
                {
                    if (this.SelectedTemperaturUnit != TemperatureUnit.Celsius)
                    {
                        return "[" + (this.TemperatureSetpoint - DeltaMaxTempInF) + " - " + (this.TemperatureSetpoint - DeltaMinTempInF) + "]";
                    }
                    return "[" + (this.TemperatureSetpoint - DeltaMaxTempInC) + " - " + (this.TemperatureSetpoint - DeltaMinTempInC) + "]";
                }
                if (this.SelectedTemperaturUnit != TemperatureUnit.Celsius)
                {
                    return "[" + (this.TempMinExt - DeltaMaxTempInF) + " - " + (this.TempMinExt - DeltaMinTempInF) + "]";
                }
                return "[" + (this.TempMinExt - DeltaMaxTempInC) + " - " + (this.TempMinExt - DeltaMinTempInC) + "]";
            }
        }

        /// <summary>
        /// Passed through unconverted, as read from the device.
        /// </summary>
        public int WaterflowAlarmThreshold
        {
            get
            {
                if (this._waterflowAlarmThreshold == null)
                {
                    this._waterflowAlarmThreshold = ((Minichiller)SelectedDevice.Device).WaterflowAlarmThreshold;
                }
                return this._waterflowAlarmThreshold.Value;
            }
            set
            {
                this._waterflowAlarmThreshold = value;
                this.OnPropertyChanged("WaterflowAlarmThreshold");
            }
        }

        /// <summary>
        /// Nullable toward the binding, yet the getter returns the cache's value. Assigning null
        /// clears the cache, so the next read fetches the device value again;
        /// FlowSensorNumberRestarts works the same way.
        /// </summary>
        public bool? FlowSensorForceManual
        {
            get
            {
                if (this._flowSensorForceManual == null)
                {
                    this._flowSensorForceManual = ((Minichiller)SelectedDevice.Device).FlowSensorForceManual;
                }
                return this._flowSensorForceManual.Value;
            }
            set
            {
                this._flowSensorForceManual = value;
                this.OnPropertyChanged("FlowSensorForceManual");
            }
        }

        public int? FlowSensorNumberRestarts
        {
            get
            {
                if (this._flowSensorNumberRestarts == null)
                {
                    this._flowSensorNumberRestarts = ((Minichiller)SelectedDevice.Device).FlowSensorNumberRestarts;
                }
                return this._flowSensorNumberRestarts.Value;
            }
            set
            {
                this._flowSensorNumberRestarts = value;
                this.OnPropertyChanged("FlowSensorNumberRestarts");
            }
        }

        /// <summary>
        /// Because None is the not-read marker, a selected None is replaced by the device's mode
        /// the next time this property is read.
        /// </summary>
        public RemoteControlModeOption RemoteControlMode
        {
            get
            {
                if (this._remoteControlMode == RemoteControlModeOption.None)
                {
                    this._remoteControlMode = ((Minichiller)SelectedDevice.Device).RemoteControlMode;
                }
                return this._remoteControlMode;
            }
            set
            {
                this._remoteControlMode = value;
                this.OnPropertyChanged("RemoteControlMode");
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Builds a new list with new command objects on each read. The four items are icon-only,
        /// with empty Content.
        /// </summary>
        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem>
                {
                    new ContentMenuItem { Command = this.RefreshCommand, Content = "", Icon = "Icon.Synchronize" },
                    new ContentMenuItem { Command = this.LoadParametersFromDiskCommand, Content = "", Icon = "Icon.Folder" },
                    new ContentMenuItem { Command = this.SaveParametersToDiskCommand, Content = "", Icon = "Icon.Save" },
                    new ContentMenuItem { Command = this.StoreCommand, Content = "", Icon = "Icon.UploadDevice" }
                };
            }
        }

        public override ICommand RefreshCommand
        {
            get
            {
                // Enabled only for a connected device that is not already synchronizing; the other
                // commands leave out the IsSynchronizing check.
                return new RelayCommand(
                    o =>
                    {
                        this.Progress = true;
                        // Synchronizes the parameters on a worker thread so the UI thread is not
                        // held. Progress is set before the thread starts and cleared after
                        // Synchronize returns.
                        new Thread(() =>
                        {
                            NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.Parameters);
                            this.Progress = false;
                            // ResetPage drops the cached values so the notifications below make
                            // every getter read the freshly synchronized device; it also syncs
                            // DeviceInfo on this worker thread.
                            this.ResetPage();
                            // A null property name is the INotifyPropertyChanged convention for
                            // marking every property changed; SelectedDevice is refreshed the same
                            // way.
                            this.OnPropertyChanged(null);
                            SelectedDevice.OnPropertyChanged(null);
                        }).Start();
                    },
                    p => SelectedDevice != null && SelectedDevice.Device != null && this.Connected && !this.IsSynchronizing);
            }
        }

        /// <summary>
        /// Loading only fills the caches; nothing reaches the device until StoreCommand runs.
        /// </summary>
        public ICommand LoadParametersFromDiskCommand
        {
            get
            {
                return new RelayCommand(
                    o => this.LoadParametersFromDisk(),
                    p => SelectedDevice != null && SelectedDevice.Device != null && this.Connected);
            }
        }

        public ICommand SaveParametersToDiskCommand
        {
            get
            {
                return new RelayCommand(
                    o => this.SaveParametersToDisk(),
                    p => SelectedDevice != null && SelectedDevice.Device != null && this.Connected);
            }
        }

        /// <summary>
        /// Sends the whole cache, including values that were read from the device and never edited.
        /// </summary>
        public ICommand StoreCommand
        {
            get
            {
                return new RelayCommand(
                    o => this.WriteToDevice(),
                    p => SelectedDevice != null && SelectedDevice.Device != null && this.Connected);
            }
        }

        #endregion

        #region private methods

        private void WriteToDevice()
        {
            // Transfer moves from Running to Success or Error. The write itself runs on a worker
            // thread started below.
            this.Transfer = TransferState.Running;
            this.OnPropertyChanged(null);
            new Thread(() =>
            {
                bool failed = false;
                // Reads the backing fields directly, so each nullable one must already hold a
                // value from its getter or setter, or .Value throws InvalidOperationException.
                // Thresholds are sent as absolute values: the offset plus the setpoint in
                // InnerTemp mode, or plus TempMaxExt otherwise (20 + 5 = 25). The subnormal
                // threshold is the base minus its offset, with TempMinExt as the external base.
                NorvoLixCommunicator.Instance.SetParameterConfig(
                    ref failed,
                    SelectedDevice.Device,
                    this._deviceName,
                    this._selectedTemperatureUnit.Value,
                    this._selectedRegulationMode.Value,
                    this._temperatureSetpoint,
                    this._subnormalActive.Value,
                    this._tempInsideSetpointMaxRel.Value + (this.SelectedRegulationMode == RegulationMode.InnerTemp ? this._temperatureSetpoint : this._tempMaxExt.Value),
                    (this.SelectedRegulationMode == RegulationMode.InnerTemp ? this._temperatureSetpoint : this._tempMinExt.Value) - this._subnormalSetpointMinRel.Value,
                    this._diffToExternalTemp.Value,
                    this._tempMinExt.Value,
                    this._tempMaxExt.Value,
                    this._waterflowAlarmThreshold.Value,
                    this._flowSensorForceManual.Value,
                    this._flowSensorNumberRestarts.Value,
                    this._remoteControlMode);
                // Reloads from the device after the write whether or not it failed, so the page
                // shows what the device now holds.
                this.ResetPage();
                this.OnPropertyChanged(null);
                SelectedDevice.OnPropertyChanged(null);
                // SetParameterConfig sets failed through the ref parameter. Transfer is set after
                // the page refresh.
                if (failed)
                {
                    this.Transfer = TransferState.Error;
                    return;
                }
                this.Transfer = TransferState.Success;
            }).Start();
        }

        private void SaveParametersToDisk()
        {
            this.Transfer = TransferState.Running;
            IDialogService dialogService = new DialogService();
            // Suggests ArtcileNo_Name as the file name; an empty result, as from a cancelled
            // dialog, sets Transfer back to None.
            string fileName = dialogService.GetSaveFileDialog(
                Resources.parameterPage_saveFileDialogTitle,
                Resources.fileDialog_saveParFilterText,
                _selectedDevice.ArtcileNo + "_" + _selectedDevice.Name);
            if (string.IsNullOrEmpty(fileName))
            {
                this.Transfer = TransferState.None;
                return;
            }

            try
            {
                // Saves the raw caches, temperatures as ToCelcius produced them, plus the selected
                // unit so loading can restore it. An unfilled nullable makes .Value throw, and the
                // catch below logs that as an Error transfer.
                this.SaveMinichillerParametersToParFile(
                    new ParameterSetMinichiller
                    {
                        DiffToExternalTemp = this._diffToExternalTemp.Value,
                        FlowSensorForceManual = this._flowSensorForceManual.Value,
                        FlowSensorNumberRestarts = this._flowSensorNumberRestarts.Value,
                        SelectedRegulationMode = this._selectedRegulationMode.Value,
                        SelectedTemperatureUnit = this._selectedTemperatureUnit.Value,
                        SubnormalActive = this._subnormalActive.Value,
                        SubnormalSetpointMinRel = this._subnormalSetpointMinRel.Value,
                        TemperatureSetpoint = this._temperatureSetpoint,
                        TempInsideSetpointMaxRel = this._tempInsideSetpointMaxRel.Value,
                        TempMaxExt = this._tempMaxExt.Value,
                        TempMinExt = this._tempMinExt.Value,
                        WaterflowAlarmThreshold = this._waterflowAlarmThreshold.Value,
                        RemoteControlMode = this._remoteControlMode
                    },
                    fileName);

                if (dialogService.GetYesNoDialog(Resources.confirm_relaysExportTitle, Resources.confirm_relaysExportMessage))
                {
                    // The relay configuration is written beside the .par file. Replace changes
                    // each occurrence of ".par" in the full path.
                    this.SaveAlarmRelayConfigToArcFile(fileName.Replace(".par", ".arc"));
                }
                this.Transfer = TransferState.Success;
            }
            catch (Exception ex)
            {
                Logger.GetLogger(this, "ParameterMinichillerViewModel").Error("Export of Minichiller parameters (and alarm relay configs) failed.", ex);
                this.Transfer = TransferState.Error;
            }
        }

        private void LoadParametersFromDisk()
        {
            this.Transfer = TransferState.Running;
            IDialogService dialogService = new DialogService();
            string[] fileNames = dialogService.GetOpenFileDialog(Resources.parameterPage_openFileDialogTitle, Resources.fileDialog_saveParFilterText);
            // Any result other than exactly one file, including a cancelled dialog, sets Transfer
            // to None and reads nothing.
            if (fileNames.Length != 1)
            {
                this.Transfer = TransferState.None;
                return;
            }

            try
            {
                ParameterSetMinichiller parameterSet;
                // Deserializes the same ParameterSetMinichiller shape that SaveParametersToDisk
                // writes.
                XmlSerializer serializer = new XmlSerializer(typeof(ParameterSetMinichiller));
                using (FileStream stream = File.OpenRead(fileNames[0]))
                {
                    parameterSet = (ParameterSetMinichiller)serializer.Deserialize(stream);
                }

                // The file holds Celsius, and the temperature setters convert through ToCelcius
                // with whatever unit is selected at that moment, so Celsius is selected while they
                // run and the file's unit after them.
                this.SelectedRegulationMode = parameterSet.SelectedRegulationMode;
                this.SelectedTemperaturUnit = TemperatureUnit.Celsius;
                this.SubnormalActive = parameterSet.SubnormalActive;
                this.SubnormalSetpointMinRel = parameterSet.SubnormalSetpointMinRel;
                // A negative setpoint makes this setter throw. The catch then reports Error, and
                // the values assigned above stay in the cache.
                this.TemperatureSetpoint = parameterSet.TemperatureSetpoint;
                this.TempInsideSetpointMaxRel = parameterSet.TempInsideSetpointMaxRel;
                this.DiffToExternalTemp = parameterSet.DiffToExternalTemp;
                this.TempMaxExt = parameterSet.TempMaxExt;
                this.TempMinExt = parameterSet.TempMinExt;
                this.SelectedTemperaturUnit = parameterSet.SelectedTemperatureUnit;
                // The remaining values get no unit conversion, so their order relative to the unit
                // change does not matter.
                this.WaterflowAlarmThreshold = parameterSet.WaterflowAlarmThreshold;
                this.FlowSensorForceManual = parameterSet.FlowSensorForceManual;
                this.FlowSensorNumberRestarts = parameterSet.FlowSensorNumberRestarts;
                this.RemoteControlMode = parameterSet.RemoteControlMode;
                this.Transfer = TransferState.Success;
            }
            catch (Exception ex)
            {
                Logger.GetLogger(this, "ParameterMinichillerViewModel").Error("Error while loading parameter set from " + fileNames[0] + ". Error:", ex);
                this.Transfer = TransferState.Error;
            }
        }

        /// <summary>
        /// Every temperature setter calls this before storing. The direction flag is true here and
        /// false in the getters, the unit is the one selected at call time, and the result is
        /// rounded half away from zero (22.5 becomes 23, -22.5 becomes -23).
        /// </summary>
        private int ToCelcius(int temperatureValue)
        {
            return Convert.ToInt32(Math.Round(TemperatureTranslator.TranslateTemperature(this.SelectedTemperaturUnit, temperatureValue, true), 0, MidpointRounding.AwayFromZero));
        }

        #endregion

        /// <summary>
        /// Empties every cache with the markers the getters test (null, -1 and None), so the next
        /// reads fetch from SelectedDevice.Device. It then synchronizes DeviceInfo on the calling
        /// thread.
        /// </summary>
        public override void ResetPage()
        {
            this._availableRegulationModes = null;
            this._deviceName = null;
            this._selectedTemperatureUnit = null;
            this._selectedRegulationMode = null;
            this._tempInsideSetpointMaxRel = null;
            this._temperatureSetpoint = -1;
            this._diffToExternalTemp = null;
            this._tempMinExt = null;
            this._tempMaxExt = null;
            this._subnormalActive = null;
            this._subnormalSetpointMinRel = null;
            this._waterflowAlarmThreshold = null;
            this._flowSensorForceManual = null;
            this._flowSensorNumberRestarts = null;
            this._remoteControlMode = RemoteControlModeOption.None;
            NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.DeviceInfo);
        }
    }
}
