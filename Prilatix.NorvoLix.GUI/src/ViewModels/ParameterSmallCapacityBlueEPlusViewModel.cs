/*
 * Backs a parameter page for a device whose model is cast to SmallCapacity. Most properties read
 * their device value once into a nullable or -1-marked cache field and then serve edits from that
 * cache. Temperatures stay in the device's scale in the fields; they are converted to the selected
 * unit for display and back through ToCelcius on entry, so the unit and regulation mode decide how
 * the temperature getters and setters behave. Setters raise change notices for the properties
 * computed from them. Commands write the caches to the device on a worker thread, save or load
 * them as files, or resync, and ResetPage empties the caches so the next reads come from the
 * device.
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
    /// <summary>
    /// Relies on SelectedDevice, _selectedDevice, Connected, IsSynchronizing, Progress, Transfer
    /// and OnPropertyChanged from its base view model. The device behind SelectedDevice must be a
    /// SmallCapacity, because many getters cast to it and would otherwise throw
    /// InvalidCastException.
    /// </summary>
    public class ParameterSmallCapacityBlueEPlusViewModel : NorvoLixViewModelBase
    {
        /// <summary>
        /// Delta between internal setpoint and internal regulation overtemperature alarmThreshold in Celsius
        /// </summary>
        private const int DeltaMinTempInC = 2;
        /// <summary>
        /// Delta between min possible external regulation temperature and external regulation overtemperature alarm threshold in Celsius
        /// </summary>
        private const int DeltaMaxTempInC = 15;
        /// <summary>
        /// Delta between internal setpoint and internal regulation overtemperature alarmThreshold in Fahrenheit
        /// </summary>
        private const int DeltaMinTempInF = 4;
        /// <summary>
        /// Delta between min possible external regulation temperature and external regulation overtemperature alarm threshold in Fahrenheit
        /// </summary>
        private const int DeltaMaxTempInF = 27;
        #region FIELDS

        #region Basic Data

        /// <summary>
        /// Caches the editable name of the device.
        /// </summary>
        private string _deviceName = null;

        /// <summary>
        /// The selected temperature unit
        /// </summary>
        private TemperatureUnit? _selectedTemperatureUnit = null;

        /// <summary>
        /// Available regulation modes.
        /// </summary>
        private List<ToggleItem<RegulationMode>> _availableRegulationModes = null;

        /// <summary>
        /// Available filter mat alarm tolerances.
        /// </summary>
        private List<ToggleItem<FiltermatAlarmTolerance>> _availableFiltermatAlarmTolerance = null;

        /// <summary>
        /// Selected regulation mode.
        /// </summary>
        private RegulationMode? _selectedRegulationMode = null;

      

        #endregion

        #region SmallCapacity

        /// <summary>
        /// The diff to external temperature in Celsius
        /// </summary>
        private int? _diffToExternalTemp = null;

        /// <summary>
        /// The minimum temperature of external primary circuit sensor in Celsius
        /// </summary>
        private int? _tempMinExt = null;

        /// <summary>
        /// The temperature maximum external in Celsius
        /// </summary>
        private int? _tempMaxExt = null;

        /// <summary>
        /// Maximum temperature difference above the setpoint in Celsius
        /// </summary>
        private int? _tempInsideSetpointMaxRel = null;

        /// <summary>
        /// Caches if the subnormal temperature should be monitored
        /// </summary>
        private bool? _subnormalActive = null;

        /// <summary>
        /// The min temperature difference in Celsius relative to setpoint. 
        /// </summary>
        private int? _subnormalSetpointMinRel = null;

        /// <summary>
        /// Cached filter mat alarm level and new-filter-mat flag; null means not read from the
        /// device yet, and ResetPage sets both back to null.
        /// </summary>
        private FiltermatAlarmTolerance? _selectedFiltermatAlarmTolerance = null;
        private bool? _selectedNewFiltermatState = null;


        #endregion

        #endregion

        #region PROPERTIES

        #region General Parameters

        /// <summary>
        /// Gets/Sets the editable name of the device.
        /// </summary>
        public string DeviceName
        {
            get
            {
                // Reads the name from the device only while the cache is null, so edits survive
                // later reads until ResetPage clears it; the device name passes through the same
                // sanitizer as typed input.
                if (_deviceName == null) _deviceName = SanitizeFromNewlinesAndSpaces(SelectedDevice.Device.Name);
                return _deviceName;
            }
            set
            {
                // Typed input is sanitized before caching, and this sanitized text is what
                // WriteToDevice later sends.
                _deviceName = SanitizeFromNewlinesAndSpaces(value);
                OnPropertyChanged("DeviceName");
            }
        }

        #endregion

        #region Basic Data
        /// <summary>
        /// Get/Set the selected temperatur unit
        /// </summary>
        public TemperatureUnit SelectedTemperaturUnit
        {
            get
            {
                // The device unit is loaded on first read and then kept until ResetPage, even if
                // the device's own value changes meanwhile.
                if (_selectedTemperatureUnit == null) _selectedTemperatureUnit = SelectedDevice.Device.TempUnit;
                return _selectedTemperatureUnit.GetValueOrDefault();
            }
            set
            {
                // Changing the unit changes the displayed number of the converted temperatures
                // without touching the stored values, so their bindings and the range and limit
                // texts are told to re-read.
                _selectedTemperatureUnit = value;
                OnPropertyChanged("SelectedTemperaturUnit");
                OnPropertyChanged("TemperatureSetpoint");
                OnPropertyChanged("TemperaturAlarmThresholdAbs");
                OnPropertyChanged("TempMinExt");
                OnPropertyChanged("TempMaxExt");
                OnPropertyChanged("TempInsideSetpointMaxRel");
                OnPropertyChanged("SubnormalSetpointMinRel");
                OnPropertyChanged("AlarmMediumOverAbsolute");
                OnPropertyChanged("AlarmMediumSubnormalAbsolute");
                OnPropertyChanged("AlarmExtOverAbsolute");
                OnPropertyChanged("AlarmExtSubnormalAbsolute");
                OnPropertyChanged("TempUnitString");
                OnPropertyChanged("OvertempAlarmLimits");
                OnPropertyChanged("SubnormalAlarmLimits");
                OnPropertyChanged("TempMinExtRange");
                OnPropertyChanged("TempMaxExtRange");
            }
        }
        /// <summary>
        ///  Get the selected temperatur unit as String
        /// </summary>
        public string TempUnitString
        {
            get
            {
                // Reads the raw field rather than SelectedTemperaturUnit, so it yields °F for any
                // unit other than Celsius and also while the unit has not been loaded yet.
                if (_selectedTemperatureUnit == TemperatureUnit.Celsius)
                {
                    return "°C";
                }
                else
                {
                    return "°F";
                }
            }
        }


        /// <summary>
        /// Gets the available regulation modes.
        /// </summary>
        public List<ToggleItem<RegulationMode>> AvailableRegulationModes
        {
            get
            {
                // The list comes from SelectedDevice and is cached by reference; ResetPage drops
                // it so the next read fetches it again.
                if (_availableRegulationModes == null) _availableRegulationModes = SelectedDevice.AvailableRegulationModes;
                return _availableRegulationModes;
            }
        }


        /// <summary>
        /// Gets the available filter mat alarm tolerances.
        /// </summary>
        public List<ToggleItem<FiltermatAlarmTolerance>> AvailableFiltermatAlarmTolerance
        {
            get
            {
                if (_availableFiltermatAlarmTolerance == null) _availableFiltermatAlarmTolerance = SelectedDevice.AvailableFiltermatAlarmTolerance;
                return _availableFiltermatAlarmTolerance;
            }
        }

        /// <summary>
        /// Gets/Sets the selected regulation mode.
        /// </summary>
        public RegulationMode SelectedRegulationMode
        {
            get
            {
                // Loaded from the device once; after that the value is the user's choice until
                // ResetPage clears it.
                if (_selectedRegulationMode == null)
                {
                    _selectedRegulationMode = SelectedDevice.Device.RegulationMode;
                }
                return _selectedRegulationMode.GetValueOrDefault();
            }
            set
            {
                // The mode picks which setpoint and threshold cache the getters read, which base
                // temperature the alarm values and limits use, and which alarm textboxes are
                // shown, so all of those are notified.
                _selectedRegulationMode = value;
                OnPropertyChanged("SelectedRegulationMode");
                OnPropertyChanged("IsRegulationModeInnerTemp");
                OnPropertyChanged("IsRegulationModeExternalSensor");
                OnPropertyChanged("AlarmMediumOverAbsolute");
                OnPropertyChanged("AlarmMediumSubnormalAbsolute");
                OnPropertyChanged("AlarmExtOverAbsolute");
                OnPropertyChanged("AlarmExtSubnormalAbsolute");
                OnPropertyChanged("TempInsideSetpointMaxRel");
                OnPropertyChanged("SubnormalSetpointMinRel");
                OnPropertyChanged("OvertempAlarmLimits");
                OnPropertyChanged("SubnormalAlarmLimits");
                OnPropertyChanged("ShowMediumOvertemp");
                OnPropertyChanged("ShowMediumSubnormal");
                OnPropertyChanged("ShowExternalOvertemp");
                OnPropertyChanged("ShowExternalSubnormal");
                OnPropertyChanged("TemperatureSetpoint");
                OnPropertyChanged("TemperaturAlarmThresholdAbs");
            }
        }
        /// <summary>
        /// Gets if the regulation mode is 'internal temperature' (true) or not (false).
        /// </summary>
        public bool IsRegulationModeInnerTemp
        {
            get
            {
                // Compares the cached field directly and does not load it, so this and
                // IsRegulationModeExternalSensor are false until SelectedRegulationMode has been
                // read or set.
                return _selectedRegulationMode == RegulationMode.InnerTemp;
            }
        }
        /// <summary>
        /// Gets if the regulation mode is 'external sensor' (true) or not (false).
        /// </summary>
        public bool IsRegulationModeExternalSensor
        {
            get
            {
                return _selectedRegulationMode == RegulationMode.ExternalSensor;
            }
        }

        /// <summary>
        /// Gets if Medium Overtemp Textboxes should be visible or not
        /// </summary>
        public bool ShowMediumOvertemp
        {
            get
            {
                // The four Show properties split by mode and SubnormalActive: in InnerTemp mode
                // exactly one of the two medium flags is true, in ExternalSensor mode exactly one
                // of the two external flags, and in any other mode all four are false.
                return SelectedRegulationMode == RegulationMode.InnerTemp && SubnormalActive == false;
            }
        }

        /// <summary>
        /// Gets if Medium Subnormal Textboxes should be visible or not
        /// </summary>
        public bool ShowMediumSubnormal
        {
            get
            {
                return SelectedRegulationMode == RegulationMode.InnerTemp && SubnormalActive == true;
            }
        }

        /// <summary>
        /// Gets if External Overtemp Textboxes should be visible or not
        /// </summary>
        public bool ShowExternalOvertemp
        {
            get
            {
                return SelectedRegulationMode == RegulationMode.ExternalSensor && SubnormalActive == false;
            }
        }

        /// <summary>
        /// Gets if External Subnormal Textboxes should be visible or not
        /// </summary>
        public bool ShowExternalSubnormal
        {
            get
            {
                return SelectedRegulationMode == RegulationMode.ExternalSensor && SubnormalActive == true;
            }
        }

        /// <summary>
        /// -1 marks the setpoint caches as not loaded; _temperatureSetpoint holds the normal
        /// setpoint and _temperatureSetpointExp the outlet setpoint used in ExpulsionTemp mode,
        /// both in the device's scale.
        /// </summary>
        private int _temperatureSetpoint = -1;
        // cached temperature (value needed for data transfer to device)
        private int _temperatureSetpointExp = -1;
        /// <summary>
        /// Gets/Sets the absolute temperature setpoint
        /// </summary>
        public int TemperatureSetpoint
        {
            get
            {
                // in GUI always show the Celsius value, so convert from cache
                if (_temperatureSetpoint == -1)
                {
                    // Both setpoints are loaded together whenever the normal cache holds -1, which
                    // is why ResetPage only has to reset _temperatureSetpoint.
                    _temperatureSetpointExp = _selectedDevice.Device.TemperatureOutletSetpoint; // celsius value
                    _temperatureSetpoint = _selectedDevice.Device.TemperatureSetpoint;
                }
                // SelectedRegulationMode loads the mode from the device if it has not been loaded
                // yet.
                if (SelectedRegulationMode == RegulationMode.ExpulsionTemp)
                {
                    // The cached value is converted to the selected unit and rounded half away
                    // from zero, so a converted 20.5 shows as 21 and -0.5 as -1.
                    return (int)Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _temperatureSetpointExp), 0, MidpointRounding.AwayFromZero);
                }
                else
                {
                    return (int)Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _temperatureSetpoint), 0, MidpointRounding.AwayFromZero);
                }
            }
            set
            {
                // validate setpoint parameter
                if (value < 0)
                {
                    // The check applies to the number in the selected unit, before conversion, so
                    // a negative entry is refused whichever unit is active.
                    throw new ArgumentOutOfRangeException("value", "The value for TemperatureSetpoint must equal to or greater than zero.");
                }

                // convert from temperature unit to internal stored unit celsius
                if (_selectedRegulationMode == RegulationMode.ExpulsionTemp)
                {
                    // Uses the raw mode field, so while the mode is still unloaded (null) the
                    // value goes to _temperatureSetpoint; the input is converted with the flag set
                    // to true, as ToCelcius does, and rounded half away from zero.
                    _temperatureSetpointExp = (int)Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, value, true), 0, MidpointRounding.AwayFromZero);
                }
                else
                {
                    _temperatureSetpoint = (int)Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, value, true), 0, MidpointRounding.AwayFromZero);
                }
                
                // The absolute alarm values and the limit ranges in InnerTemp mode are built from
                // this setpoint, so they are re-read too.
                OnPropertyChanged("TemperatureSetpoint");
                OnPropertyChanged("AlarmMediumOverAbsolute");
                OnPropertyChanged("AlarmMediumSubnormalAbsolute");
                OnPropertyChanged("AlarmExtOverAbsolute");
                OnPropertyChanged("AlarmExtSubnormalAbsolute");
                OnPropertyChanged("TempInsideSetpointMaxRel");
                OnPropertyChanged("SubnormalSetpointMinRel");
                OnPropertyChanged("OvertempAlarmLimits");
                OnPropertyChanged("SubnormalAlarmLimits");
            }
        }

        #endregion

        #region SmallCapacity

        /// <summary>
        /// Gets/Sets the diff to external temperature in Celsius
        /// </summary>
        public int DiffToExternalTemp
        {
            get
            {
                // Stored and shown as is, without any unit conversion, unlike the other
                // SmallCapacity temperatures.
                if (_diffToExternalTemp == null) _diffToExternalTemp = ((SmallCapacity)SelectedDevice.Device).DiffToExternalTemp;
                return _diffToExternalTemp.Value;
            }
            set
            {
                _diffToExternalTemp = value;
                OnPropertyChanged("DiffToExternalTemp");
            }
        }

        /// <summary>
        /// Gets/Sets the TempMinExt value in Celsius
        /// </summary>
        public int TempMinExt
        {
            get
            {
                if (_tempMinExt == null) _tempMinExt = ((SmallCapacity)SelectedDevice.Device).TempMinExt;
                // Convert.ToInt32 on a double rounds to the nearest integer with ties to even, so
                // a converted 12.5 shows as 12 and 13.5 as 14, unlike the half-away-from-zero
                // rounding of the setpoint getter.
                return Convert.ToInt32(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _tempMinExt.Value, false));
            }
            set
            {
                // Stored back in the device scale through ToCelcius; AlarmExtSubnormalAbsolute is
                // re-notified because it is computed from this value.
                _tempMinExt = ToCelcius(value);
                OnPropertyChanged("TempMinExt");
                OnPropertyChanged("AlarmExtSubnormalAbsolute");
            }
        }

        /// <summary>
        /// Fixed display ranges for the selected unit; the Fahrenheit texts are not derived from
        /// the Celsius ones in code, so both pairs need editing together.
        /// </summary>
        public string TempMinExtRange
        {
            get
            {
                if (SelectedTemperaturUnit == TemperatureUnit.Celsius)
                {
                    return "[5 - 25]";
                }
                return "[41 - 77]";
            }
        }

        /// <summary>
        /// Gets/Sets the Temp max external parameter
        /// </summary>
        public int TempMaxExt
        {
            get
            {
                if (_tempMaxExt == null) _tempMaxExt = ((SmallCapacity)SelectedDevice.Device).TempMaxExt;
                return Convert.ToInt32(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _tempMaxExt.Value, false));
            }
            set
            {
                _tempMaxExt = ToCelcius(value);
                OnPropertyChanged("TempMaxExt");
                OnPropertyChanged("AlarmExtOverAbsolute");
            }
        }

        /// <summary>
        /// Same scheme as TempMinExtRange, with its own bounds.
        /// </summary>
        public string TempMaxExtRange
        {
            get
            {
                if (SelectedTemperaturUnit == TemperatureUnit.Celsius)
                {
                    return "[5 - 35]";
                }
                return "[41 - 95]";
            }
        }

        /// <summary>
        /// Gets/Sets the Temp InsideSetpointMaxRel parameter in Celsius
        /// </summary>
        public int TempInsideSetpointMaxRel
        {
            get
            {
                if (_tempInsideSetpointMaxRel == null) _tempInsideSetpointMaxRel = ((SmallCapacity)SelectedDevice.Device).TempInsideSetpointMaxRel;
                // Shown in the selected unit through TranslateTemperature with the flag false and
                // Convert.ToInt32 rounding; the cache itself stays in the device scale.
                return Convert.ToInt32(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _tempInsideSetpointMaxRel.Value, false));
            }
            set
            {
                _tempInsideSetpointMaxRel = ToCelcius(value);
                OnPropertyChanged("TempInsideSetpointMaxRel");
            }
        }

        /// <summary>
        /// Builds the allowed overtemperature alarm range as text from a base temperature plus the
        /// two deltas of the selected unit: TemperatureSetpoint in InnerTemp mode, TempMaxExt in
        /// every other mode.
        /// </summary>
        public string OvertempAlarmLimits
        {
            get
            {
                if(SelectedRegulationMode == RegulationMode.InnerTemp)
                {
                    // Example: in Fahrenheit with TemperatureSetpoint 68 the text is [72 - 95]; in
                    // Celsius with setpoint 20 it is [22 - 35].
                    if (SelectedTemperaturUnit != TemperatureUnit.Celsius) return "[" + (TemperatureSetpoint + DeltaMinTempInF) + " - " + (TemperatureSetpoint + DeltaMaxTempInF) + "]";
                    else return "[" + (TemperatureSetpoint + DeltaMinTempInC) + " - " + (TemperatureSetpoint + DeltaMaxTempInC) + "]";
                }
                // Example: in Celsius with TempMaxExt 30 the text is [32 - 45]; in Fahrenheit with
                // 86 it is [90 - 113].
                if (SelectedTemperaturUnit != TemperatureUnit.Celsius) return "[" + (TempMaxExt + DeltaMinTempInF) + " - " + (TempMaxExt + DeltaMaxTempInF) + "]";
                else return "[" + (TempMaxExt + DeltaMinTempInC) + " - " + (TempMaxExt + DeltaMaxTempInC) + "]";
            }
        }

        /// <summary>
        /// Gets/Sets if the subnormal temperature should be monitored
        /// </summary>
        public bool SubnormalActive
        {
            get
            {
                // SubnormalActive chooses between the subnormal and overtemperature alarm views;
                // OvertempActive is its negation.
                if(_subnormalActive == null) _subnormalActive = ((SmallCapacity)SelectedDevice.Device).SubnormalActive;
                return _subnormalActive.Value;
            }
            set
            {
                // Flipping the flag switches which pair of alarm textboxes is visible, so
                // OvertempActive and all four Show flags are notified.
                _subnormalActive = value;
                OnPropertyChanged("SubnormalActive");
                OnPropertyChanged("OvertempActive");

                OnPropertyChanged("ShowMediumOvertemp");
                OnPropertyChanged("ShowExternalOvertemp");
                OnPropertyChanged("ShowMediumSubnormal");
                OnPropertyChanged("ShowExternalSubnormal");
            }
        }
        /// <summary>
        /// Gets if the overtemp temperature should be monitored
        /// </summary>
        public bool OvertempActive
        {
            get
            {
                return !SubnormalActive;
            }
        }

        /// <summary>
        /// Offset below the base temperature for the subnormal alarm. It is cached in the device
        /// scale and shown in the selected unit with Convert.ToInt32 rounding, and both subnormal
        /// absolute setters write the same cache.
        /// </summary>
        public int SubnormalSetpointMinRel
        {
            get
            {
                if (_subnormalSetpointMinRel == null) _subnormalSetpointMinRel = ((SmallCapacity)SelectedDevice.Device).SubnormalSetpointMinRel;
                return Convert.ToInt32(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _subnormalSetpointMinRel.Value, false));
            }
            set
            {
                _subnormalSetpointMinRel = ToCelcius(value);
                OnPropertyChanged("SubnormalSetpointMinRel");
            }
        }

        public int AlarmMediumOverAbsolute
        {
            get
            {
                // Takes the shown setpoint and offset back through ToCelcius, adds them and
                // converts the sum to the selected unit, rounding half away from zero; in
                // ExpulsionTemp mode TemperatureSetpoint already returns the outlet setpoint.
                return Convert.ToInt32(Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, ToCelcius(TemperatureSetpoint) + ToCelcius(TempInsideSetpointMaxRel)), 0, MidpointRounding.AwayFromZero));
            }
            set
            {
                // Stores the offset rather than the absolute value. If ToCelcius gives 30 for the
                // entry and 25 for the current setpoint, 5 is cached, and the displayed absolute
                // value then follows later setpoint changes.
                _tempInsideSetpointMaxRel = ToCelcius(value) - ToCelcius(TemperatureSetpoint);
                OnPropertyChanged("AlarmMediumOverAbsolute");
                OnPropertyChanged("TempInsideSetpointMaxRel");
            }
        }

        public int AlarmMediumSubnormalAbsolute
        {
            get
            {
                // Subtracts the offset from the setpoint in the device scale, then converts the
                // result back for display.
                return Convert.ToInt32(Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, ToCelcius(TemperatureSetpoint) - ToCelcius(SubnormalSetpointMinRel)), 0, MidpointRounding.AwayFromZero));
            }
            set
            {
                // Example: ToCelcius of 25 for the setpoint and 18 for the entry caches an offset
                // of 7; an entry above the setpoint gives a negative offset.
                _subnormalSetpointMinRel = ToCelcius(TemperatureSetpoint) - ToCelcius(value);
                OnPropertyChanged("AlarmMediumSubnormalAbsolute");
                OnPropertyChanged("SubnormalSetpointMinRel");
            }
        }

        public int AlarmExtOverAbsolute
        {
            get
            {
                // Shares the _tempInsideSetpointMaxRel cache with AlarmMediumOverAbsolute but
                // measures it from TempMaxExt. One offset therefore serves both modes, and
                // changing the mode changes which absolute value it stands for.
                return Convert.ToInt32(Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, ToCelcius(TempMaxExt) + ToCelcius(TempInsideSetpointMaxRel)), 0, MidpointRounding.AwayFromZero));
            }
            set
            {
                // Example: ToCelcius of 40 for the entry and 30 for TempMaxExt caches 10, after
                // which AlarmMediumOverAbsolute would show the setpoint plus 10.
                _tempInsideSetpointMaxRel = ToCelcius(value) - ToCelcius(TempMaxExt);
                OnPropertyChanged("AlarmExtOverAbsolute");
                OnPropertyChanged("TempInsideSetpointMaxRel");
            }
        }

        public int AlarmExtSubnormalAbsolute
        {
            get
            {
                // Mirrors AlarmMediumSubnormalAbsolute with TempMinExt as the base, sharing the
                // _subnormalSetpointMinRel cache.
                return Convert.ToInt32(Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, ToCelcius(TempMinExt) - ToCelcius(SubnormalSetpointMinRel)), 0, MidpointRounding.AwayFromZero));
            }
            set
            {
                // Example: ToCelcius of 10 for TempMinExt and 4 for the entry caches an offset of
                // 6.
                _subnormalSetpointMinRel = ToCelcius(TempMinExt) - ToCelcius(value);
                OnPropertyChanged("AlarmExtSubnormalAbsolute");
                OnPropertyChanged("SubnormalSetpointMinRel");
            }
        }

        public string SubnormalAlarmLimits
        {
            get
            {
                // Mirrors OvertempAlarmLimits below the base. The range runs from the base minus
                // the larger delta to the base minus the smaller one, with TemperatureSetpoint as
                // the base in InnerTemp mode and TempMinExt otherwise.
                if (SelectedRegulationMode == RegulationMode.InnerTemp)
                {
                    // Example: in Celsius with setpoint 20 the text is [5 - 18]; in Fahrenheit
                    // with 68 it is [41 - 64].
                    if (SelectedTemperaturUnit != TemperatureUnit.Celsius) return "[" + (TemperatureSetpoint - DeltaMaxTempInF) + " - " + (TemperatureSetpoint - DeltaMinTempInF) + "]";
                    else return "[" + (TemperatureSetpoint - DeltaMaxTempInC) + " - " + (TemperatureSetpoint - DeltaMinTempInC) + "]";
                }
                if (SelectedTemperaturUnit != TemperatureUnit.Celsius) return "[" + (TempMinExt - DeltaMaxTempInF) + " - " + (TempMinExt - DeltaMinTempInF) + "]";
                else return "[" + (TempMinExt - DeltaMaxTempInC) + " - " + (TempMinExt - DeltaMinTempInC) + "]";
            }
        }

        #endregion

        #region Alarm

        /// <summary>
        /// Absolute alarm thresholds as doubles, with -1 meaning not loaded;
        /// _temperatureAlarmThresholdAbsExp belongs to ExpulsionTemp mode and pairs with
        /// _temperatureSetpointExp.
        /// </summary>
        private double _temperatureAlarmThresholdAbs = -1;
        // cached temperature (value needed for data transfer to device)
        private double _temperatureAlarmThresholdAbsExp = -1;

        /// <summary>
        /// Gets/Sets the absolute temperature alarm threshold
        /// </summary>
        public int TemperaturAlarmThresholdAbs
        {
            get
            {
                if (_temperatureAlarmThresholdAbs == -1)
                {// cache temperature
                    // Both thresholds are rebuilt from the device's relative threshold: the normal
                    // one as setpoint plus offset, the outlet one as outlet setpoint plus offset
                    // plus 9. WriteToDevice subtracts the same 9 again, so an unchanged value
                    // sends back the device's offset; outlet 25 and offset 5 give 39 here and 39 -
                    // (25 + 9) = 5 on write.
                    _temperatureAlarmThresholdAbsExp = _selectedDevice.Device.TemperatureOutletSetpoint + _selectedDevice.Device.TemperatureAlarmThresholdRel + 9;  // is stored in celcius
                    _temperatureAlarmThresholdAbs = _selectedDevice.Device.TemperatureSetpoint + _selectedDevice.Device.TemperatureAlarmThresholdRel;
                }
                // in GUI always show the value, so convert from cache
                if (SelectedRegulationMode == RegulationMode.ExpulsionTemp)
                {
                    // Converted to the selected unit and rounded half away from zero, like the
                    // setpoint.
                    return (int)Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _temperatureAlarmThresholdAbsExp), 0, MidpointRounding.AwayFromZero);

                }
                else
                {
                    return (int)Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, _temperatureAlarmThresholdAbs), 0, MidpointRounding.AwayFromZero);

                }
            }
            set
            {
                // convert from temperature unit to internal stored unit celsius (which will be used to compare alarm threshold with measured sensor extern)
                if (_selectedRegulationMode == RegulationMode.ExpulsionTemp)
                {
                    // Negative entries in the selected unit are refused before conversion, in both
                    // modes.
                    if (value < 0) throw new ArgumentOutOfRangeException("Error");
                    _temperatureAlarmThresholdAbsExp = Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, value, true), 0, MidpointRounding.AwayFromZero);
                }
                else
                {
                    if (value < 0) throw new ArgumentOutOfRangeException("Error");
                    // As with the setpoint, the mode is read from the raw field, so before the
                    // mode is loaded the normal threshold receives the value; the rounded result
                    // is kept as a double.
                    _temperatureAlarmThresholdAbs = Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, value, true), 0, MidpointRounding.AwayFromZero);
                }
                OnPropertyChanged("TemperaturAlarmThresholdAbs");
            }
        }
        #endregion

        #region Filter
        public FiltermatAlarmTolerance SelectedFiltermatAlarmTolerance
        {
            get
            {
                if (_selectedFiltermatAlarmTolerance == null) _selectedFiltermatAlarmTolerance = ((SmallCapacity)SelectedDevice.Device).FiltermatAlarmLevel;
                // If the device gives no level, FilterAlarmToleranceMiddle is shown and will be written back.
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
                // Read once from the device like the other values; the ?? false covers a device
                // value that is missing.
                if (_selectedNewFiltermatState == null) _selectedNewFiltermatState = ((SmallCapacity)SelectedDevice.Device).TriggerNewFiltermat;
                return _selectedNewFiltermatState ?? false;
            }
            set
            {
                _selectedNewFiltermatState = value;
                OnPropertyChanged("SelectedNewFiltermatState");
            }
        }
        #endregion

        #endregion
        #region Process menu items

        /// <summary>
        /// Gets all actions for the selected page.
        /// </summary>
        public override List<ContentMenuItem> Actions
        {
            get
            {
                // A new list is built on each read, ordered refresh, load from disk, save to disk,
                // store to device; Content is empty, so only the icon keys tell the items apart.
                List<ContentMenuItem> actions = new List<ContentMenuItem>();
                actions.Add(new ContentMenuItem() { Command = RefreshCommand, Content = "", Icon = "Icon.Synchronize" });
                actions.Add(new ContentMenuItem() { Command = LoadParametersFromDiskCommand, Content = "", Icon = "Icon.Folder" });
                actions.Add(new ContentMenuItem() { Command = SaveParametersToDiskCommand, Content = "", Icon = "Icon.Save" });
                actions.Add(new ContentMenuItem() { Command = StoreCommand, Content = "", Icon = "Icon.UploadDevice" });
                return actions;
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Gets the command to refresh the data.
        /// </summary>
        public override ICommand RefreshCommand
        {
            get
            {
                // A new RelayCommand is created on every read of the property; it can run only
                // while a device is present and connected and no synchronization is in progress.
                return new RelayCommand(
                    (o) =>
                    {
                        Progress = true;
                        // Synchronization runs on a new thread. Progress is set before the thread
                        // starts and cleared once Synchronize returns; ResetPage then drops the
                        // caches, and the null notifications make the page and the device entry
                        // re-read.
                        new Thread(() =>
                        {
                            NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.Parameter);
                            Progress = false;
                            ResetPage();
                            OnPropertyChanged(null);
                            SelectedDevice.OnPropertyChanged(null);
                        }).Start();
                    },
                    (p) => SelectedDevice != null && SelectedDevice.Device != null && Connected && !IsSynchronizing);
            }
        }
        /// <summary>
        /// Gets the command to load data from a file.
        /// </summary>
        public ICommand LoadParametersFromDiskCommand
        {
            get
            {
                // Unlike refresh, the load, save and store commands do not check IsSynchronizing.
                return new RelayCommand(
                    (o) => { LoadParametersFromDisk(); },
                    (p) => SelectedDevice != null && SelectedDevice.Device != null && Connected);
            }
        }

        /// <summary>
        /// Gets the command to save data to a file.
        /// </summary>
        public ICommand SaveParametersToDiskCommand
        {
            get
            {
                return new RelayCommand(
                    (o) => { SaveParametersToDisk(); },
                    (p) => SelectedDevice != null && SelectedDevice.Device != null && Connected);
            }
        }

        /// <summary>
        /// Gets the command to store the current settings to the device.
        /// </summary>
        public ICommand StoreCommand
        {
            get
            {
                return new RelayCommand(
                    (o) => { WriteToDevice(); },
                    (p) => SelectedDevice != null && SelectedDevice.Device != null && Connected);
            }
        }

        #endregion
        #region Command actions

        /// <summary>
        /// Writes the current values to the device
        /// </summary>
        private void WriteToDevice()
        {
            // Transfer is set and all bindings are notified on the calling thread before the
            // worker starts.
            Transfer = TransferState.Running;
            OnPropertyChanged(null);
            (new Thread(() =>
            {
                bool hasErrors = false;
                int alarmThresholdOffset;
                int setpoint;

                if (_selectedRegulationMode == RegulationMode.ExpulsionTemp) {
                    // Converts the absolute threshold back to the offset the device takes. With
                    // untouched caches this returns the device's own offset in either mode; a
                    // normal threshold of 30 and setpoint of 25 send 5. The cast truncates the
                    // double, but the setter has already rounded it.
                    alarmThresholdOffset = (int)(_temperatureAlarmThresholdAbsExp - (_temperatureSetpointExp + 9));
                    setpoint = _temperatureSetpointExp;
                }
                else
                {
                    alarmThresholdOffset = (int)(_temperatureAlarmThresholdAbs - _temperatureSetpoint);
                    setpoint = _temperatureSetpoint;
                }


                // The same hasErrors flag is passed by ref to both device calls, so the final state
                // reflects whatever the second call leaves in it.
                NorvoLixCommunicator.Instance.SetParameterConfig(ref hasErrors, //result indicator
                                                               SelectedDevice.Device,
                                                               (TemperatureUnit)_selectedTemperatureUnit,
                                                               (RegulationMode)_selectedRegulationMode,
                                                               setpoint,
                                                               alarmThresholdOffset,
                                                               _deviceName);

                // This cast, like the unit and mode casts above, needs its cache to be filled by
                // the getter or by loading a file; a null there makes the cast throw
                // InvalidOperationException on the worker thread.
                FiltermatAlarmTolerance selectedFiltermatAlarmTolerance = (FiltermatAlarmTolerance)_selectedFiltermatAlarmTolerance;
                NorvoLixCommunicator.Instance.SetFiltermatConfig(ref hasErrors, //result indicator
                                                               SelectedDevice.Device,
                                                               selectedFiltermatAlarmTolerance,
                                                               (bool)_selectedNewFiltermatState);

                // Clearing the caches after both writes makes the next reads show what the device
                // now reports.
                ResetPage(); // read back from device
                OnPropertyChanged(null);
                SelectedDevice.OnPropertyChanged(null);
                // Transfer is set last, after the page has been reloaded and notified.
                Transfer = hasErrors ? TransferState.Error : TransferState.Success;
            })).Start();

        }

        /// <summary>
        /// Saves the parameters to a par file
        /// </summary>
        private void SaveParametersToDisk()
        {
            Transfer = TransferState.Running;
            IDialogService dialogService = new DialogService();
            // The suggested file name joins the article number and the device name with an
            // underscore.
            string path = dialogService.GetSaveFileDialog(Resources.parameterPage_saveFileDialogTitle, Resources.fileDialog_saveParFilterText, _selectedDevice.ArtcileNo + "_" + _selectedDevice.Name);
            // An empty or null path means the dialog was dismissed, so Transfer goes back to None
            // instead of Error.
            if (string.IsNullOrEmpty(path))
            {
                Transfer = TransferState.None;
                return;
            }
            try
            {
                // Most values come from the raw caches in the device scale. The threshold is read
                // through its property in the selected unit, and the filter values through their
                // getters, which also load them. The other casts need their caches loaded; a null
                // throws, and the catch below turns that into TransferState.Error.
                SaveSmallCapacityParametersToParFile(new ParameterSetSmallCapacity()
                {
                    DiffToExternalTemp = (int)_diffToExternalTemp,
                    SelectedRegulationMode = (RegulationMode)_selectedRegulationMode,
                    SelectedTemperatureUnit = (TemperatureUnit)_selectedTemperatureUnit,
                    SubnormalActive = (bool)_subnormalActive,
                    SubnormalSetpointMinRel = (int)_subnormalSetpointMinRel,
                    TemperatureSetpoint = _selectedRegulationMode == RegulationMode.ExpulsionTemp ? _temperatureSetpointExp : _temperatureSetpoint,
                    TempInsideSetpointMaxRel = (int)_tempInsideSetpointMaxRel,
                    TempMaxExt = (int)_tempMaxExt,
                    TempMinExt = (int)_tempMinExt,
                    FiltermatAlarmTolerance = SelectedFiltermatAlarmTolerance,
                    NewFiltermatState = SelectedNewFiltermatState,
                    TemperatureAlarmThresholdAbs = TemperaturAlarmThresholdAbs
                }, path);
                if (dialogService.GetYesNoDialog(Resources.confirm_relaysExportTitle, Resources.confirm_relaysExportMessage))
                {
                    // The relay configuration goes to a second file whose path has ".par" replaced
                    // by ".arc", so unit.par becomes unit.arc.
                    SaveAlarmRelayConfigToArcFile(path.Replace(".par", ".arc"));
                }
                Transfer = TransferState.Success;
            }
            catch (Exception ex)
            {
                // Failures in either file are logged and reported through Transfer; a par file
                // written before a failing arc export stays on disk.
                Logger.GetLogger(this, "ParameterSmallCapacityViewModel").Error("Export of SmallCapacity parameters (and alarm relay configs) failed.", ex);
                Transfer = TransferState.Error;
            }
        }

        /// <summary>
        /// Loads the parameters from a par file.
        /// </summary>
        private void LoadParametersFromDisk()
        {
            Transfer = TransferState.Running;

            // Ask to pick a path.
            IDialogService dialogService = new DialogService();
            string[] paths = dialogService.GetOpenFileDialog(Resources.parameterPage_openFileDialogTitle, Resources.fileDialog_saveParFilterText);
            // Cancelling or picking more than one file aborts with TransferState.None.
            if (paths.Length != 1)
            {
                Transfer = TransferState.None;
                return;
            }
            // Read config from file
            try
            {
                ParameterSetSmallCapacity deserializedParameterSetSmallCapacity;
                // The file is read as XML into ParameterSetSmallCapacity, the same type that
                // SaveSmallCapacityParametersToParFile is given on save.
                XmlSerializer serializer = new XmlSerializer(typeof(ParameterSetSmallCapacity));
                using (FileStream fileStream = File.OpenRead(paths[0]))
                {
                    deserializedParameterSetSmallCapacity = (ParameterSetSmallCapacity)serializer.Deserialize(fileStream);
                }
                // Unit and mode are set first because the following setters convert with the
                // selected unit, and the setpoint and threshold setters choose their field by
                // mode. The file holds Celsius up to TempMaxExt and the threshold in its own unit,
                // so Celsius is selected until the file's unit is set before the threshold.
                SelectedTemperaturUnit = TemperatureUnit.Celsius;
                SelectedRegulationMode = deserializedParameterSetSmallCapacity.SelectedRegulationMode;
                TemperatureSetpoint = deserializedParameterSetSmallCapacity.TemperatureSetpoint;
                SubnormalActive = deserializedParameterSetSmallCapacity.SubnormalActive;
                TempInsideSetpointMaxRel = deserializedParameterSetSmallCapacity.TempInsideSetpointMaxRel;
                SubnormalSetpointMinRel = deserializedParameterSetSmallCapacity.SubnormalSetpointMinRel;
                DiffToExternalTemp = deserializedParameterSetSmallCapacity.DiffToExternalTemp;
                TempMinExt = deserializedParameterSetSmallCapacity.TempMinExt;
                TempMaxExt = deserializedParameterSetSmallCapacity.TempMaxExt;
                SelectedTemperaturUnit = deserializedParameterSetSmallCapacity.SelectedTemperatureUnit;
                TemperaturAlarmThresholdAbs = deserializedParameterSetSmallCapacity.TemperatureAlarmThresholdAbs;
                SelectedFiltermatAlarmTolerance = deserializedParameterSetSmallCapacity.FiltermatAlarmTolerance;
                SelectedNewFiltermatState = deserializedParameterSetSmallCapacity.NewFiltermatState;
                Transfer = TransferState.Success;
            }
            catch (Exception ex)
            {
                // Any exception from reading or from a setter, such as a negative setpoint, lands
                // here. Setters that already ran keep their new values, so the page can show a
                // partly loaded set.
                Logger.GetLogger(this, "ParameterSmallCapacityViewModel").Error("Error while loading parameter set from " + paths[0] + ". Error:", ex);
                Transfer = TransferState.Error;
            }
        }

        /// <summary>
        /// Resets the page and reloads the values from the device.
        /// </summary>
        public override void ResetPage()
        {
            // Clearing a cache makes the next getter read from the device again.
            _availableFiltermatAlarmTolerance = null;
            _availableRegulationModes = null;
            _deviceName = null;
            _selectedTemperatureUnit = null;
            _selectedRegulationMode = null;
            _tempInsideSetpointMaxRel = null;
            // Only the normal setpoint is reset, because the TemperatureSetpoint getter reloads
            // _temperatureSetpointExp together with it.
            _temperatureSetpoint = -1;
            _diffToExternalTemp = null;
            _tempMinExt = null;
            _tempMaxExt = null;
            _subnormalActive = null;
            _subnormalSetpointMinRel = null;
            // Both thresholds are reset, although the getter also reloads them together.
            _temperatureAlarmThresholdAbs = -1;
            _temperatureAlarmThresholdAbsExp = -1;
            _selectedFiltermatAlarmTolerance = null;
            _selectedNewFiltermatState = null;
            // After the caches are cleared, the new filter mat data is synchronized from the
            // device on the caller's thread, which for RefreshCommand and WriteToDevice is their
            // worker thread.
            NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.NewFiltermat);
        }

        /// <summary>
        /// Converts a value in the selected unit into the stored scale with the same flag and
        /// half-away-from-zero rounding as the setpoint setter; the alarm properties use it to move
        /// displayed values back before combining them.
        /// </summary>
        private int ToCelcius(int temperatureValue)
        {
            return Convert.ToInt32(Math.Round(TemperatureTranslator.TranslateTemperature(SelectedTemperaturUnit, temperatureValue, true), 0, MidpointRounding.AwayFromZero));
        }
        #endregion
    }
}
