/*
 * Talks to one cooling controller through the connection in Con, where each field is a device
 * variable that Refresh reads and Commit writes. The constructor groups the measurement variables
 * into Values and the settings into Configuration, and LoadValues, Measure and LoadConfig read
 * those groups and copy scaled numbers into a BlueEPlus or Minichiller model. WaitForReboot is the
 * shared readiness gate: it polls two status flags, reloads DeviceInfo, latches SerialNumber the
 * first time and sets DeviceState. RunUpdate, RunPatch and UpdateServiceData send every step
 * through RefreshSollelinUpdateState, which raises ReportUpdate and feeds WriteUpdateLog and the
 * shared Report. File transfer selects a file and then reads, writes or deletes it in 2048-byte
 * chunks; LoadHistory and LoadEventLog parse the CSV and binary logs fetched this way.
 */
using System;
using System.Globalization;
using System.Timers;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.Cooling.CommisioningProtocol;
using System.Collections.Generic;
using System.Threading;
using Prilatix.Cooling.CommisioningProtocol.Requests;
using System.IO;
using Prilatix.NorvoLix.Base.Firmware;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Base;
using System.Linq;
using Prilatix.SOLLELIN.Properties;
using Prilatix.Base.ExtendedContainer;
using System.Collections;

namespace Prilatix.SOLLELIN
{
    /// <summary>
    /// One controller instance per connection; every public operation reads or writes device
    /// variables over Con, so they are meant to run after a connection has been opened through
    /// OpenConnection or WaitForReboot.
    /// </summary>
    public class SollelinDevice : AbstractSOLLELINCoolingDevice
    {
        /// <summary>
        /// Device-side path that uploadUpdateFile deletes and rewrites with the image and that
        /// ReqUpgradeStart then names; the upload target and the start request must name the same
        /// path.
        /// </summary>
        private const string upgradeTarget = "UPGRADE\\update.ap1";


        /// <summary>
        /// Builds DeviceInfo and the two lookup maps but assigns no connection; the constructors
        /// taking an IConnection run this one first and set Con afterwards. The map entries can
        /// read the variable fields here because field initializers run before the constructor
        /// body.
        /// </summary>
        public SollelinDevice()
        {
            this.DeviceInfo = new SollelinDeviceInfo(this);
            // Measure and LoadValues look entries up by key, so any definition they read must be
            // present here.
            this.Values = new Dictionary<ValueDefinition, AbstractSOLLELINVariable>()
            {
                {ValueDefinition.InnerTemp, this.InnerTemp},
                {ValueDefinition.ExternalTemp,this.ExternalTemp},
                {ValueDefinition.EvaporatorTemp,this.EvaporatorTemp},
                {ValueDefinition.CondensatorTemp,this.CondensatorTemp},


                {ValueDefinition.CompressorSpeed,this.CompressorSpeed},
                {ValueDefinition.CondensatorFanSpeed,this.CondensatorFanSpeed},
                {ValueDefinition.EvaporatorFanSpeed,this.EvaporatorFanSpeed},
                {ValueDefinition.ExpansionValvePosition,this.ExpansionValvePosition},
                {ValueDefinition.GasTemp, this.GasTemp},
                {ValueDefinition.AmbientTemp, this.AmbientTemp},
                {ValueDefinition.PressurSwitch, this.PressurSwitch},
                {ValueDefinition.DeviceUtilization, this.DeviceUtilization},

                {ValueDefinition.WaterInletTemp, this.WaterInletTemp},
                {ValueDefinition.WaterflowActual, this.WaterflowActual},
                {ValueDefinition.Superheat, this.Superheat},
                {ValueDefinition.CompressorRpm, this.CompressorRpm},
                {ValueDefinition.InputPower, this.InputPower},
                {ValueDefinition.CurrentCoolingPower, this.CurrentCoolingPower},
                {ValueDefinition.PumpStatus, this.PumpStatus},
                {ValueDefinition.TempOutletSetpoint, this.TempOutletSetpoint},
                {ValueDefinition.TotalCoolingCapacity, this.TotalCoolingCapacity},
                {ValueDefinition.CompressorPower, this.CompressorPower},
                {ValueDefinition.FanCondensationRpm, this.FanCondensationRpm},
                {ValueDefinition.InputVoltage, this.InputVoltage},
                {ValueDefinition.ExternalTemp2, this.ExternalTemp2},

            };

            // LoadConfig refreshes every entry of this map in one pass, so each setting added here
            // costs one more device read per LoadConfig call. Every value must be an RdVariableNG,
            // because LoadConfig casts each one. The RemoteControlMode, UpTimeMinutes and UserPIN
            // entries come from the overridden properties, which return the variables created by
            // the field initializers.
            Configuration = new Dictionary<ValueDefinition, AbstractSOLLELINVariable>()
            {
                {ValueDefinition.RegulationOption, this.RegulationOption},
                {ValueDefinition.TempUnit, this.TempUnit},
                {ValueDefinition.UpTime,this.UpTimeMinutes},
                {ValueDefinition.DisplayLanguage,this.DisplayLanguage},
                {ValueDefinition.PIN,this.UserPIN},
                {ValueDefinition.NFC,this.NFC},
                {ValueDefinition.DisplayColor, this.DisplayColor},
                {ValueDefinition.TempSetpoint, this.TempSetpoint},
                {ValueDefinition.TempInsideSetpointMaxRel, this.TempInsideSetpointMaxRel},

                {ValueDefinition.TriggerNewFiltermat, this.TriggerNewFiltermat},
                {ValueDefinition.FiltermatAlarmLevel, this.FiltermatAlarmLevel},
                {ValueDefinition.TemperatureSensorExternalStatus, this.TemperatureSensorExternalStatus},

                {ValueDefinition.DiffToExternalTemp, this.DiffToExternalTemp},
                {ValueDefinition.TempMinExt, this.TempMinExt},
                {ValueDefinition.TempMaxExt, this.TempMaxExt},
                {ValueDefinition.SubnormalActive, this.SubnormalActive},
                {ValueDefinition.SubnormalSetpoint, this.SubnormalSetpointMinRel},
                {ValueDefinition.WaterflowAlarmThreshold, this.WaterflowAlarmThreshold},
                {ValueDefinition.FlowSensorForceManual, this.FlowSensorForceManual},
                {ValueDefinition.FlowSensorNumberRestarts, this.FlowSensorNumberRestarts},
                {ValueDefinition.RemoteControlMode, this.RemoteControlMode},




            };
        }

        /// <summary>
        /// Same as the two-argument constructor with connect set to true, so constructing the
        /// device already tries to reach it.
        /// </summary>
        public SollelinDevice(IConnection connection)
            : this(connection, true)
        { }

        /// <summary>
        /// The chained this() call builds the maps before OpenConnection can reload DeviceInfo.
        /// With connect true the constructor blocks inside OpenConnection, for roughly 32 s when
        /// the device does not answer (2 s initial pause plus the 30 s polling window). Its boolean
        /// result is dropped, so the object is returned whether or not the device answered.
        /// </summary>
        public SollelinDevice(IConnection connection, bool connect)
            : this()
        {
            this.Con = connection;
            // Subscribed before any open attempt, so timeouts raised during the first
            // OpenConnection already reach ConOnConnectionTimeoutHandler.
            this.Con.ConnectionTimeoutHandler += this.ConOnConnectionTimeoutHandler;
            Console.WriteLine("SOLLELIN is connected on {0}", this.Con);

            if (connect)
            {
                this.OpenConnection();
            }
        }

        #region public variables
        public IDictionary<ValueDefinition, AbstractSOLLELINVariable> Configuration;
        public SollelinDeviceInfo DeviceInfo;

        // used to abstract old/new access since blueE and Classic are different in implementation
        protected override AbstractSOLLELINVariable RemoteControlMode
        {
            get { return this._remoteControlMode; }
        }

        protected override AbstractSOLLELINVariable RebootDevice
        {
            get { return this._rebootDev; }
        }

        protected override AbstractSOLLELINVariable UpTimeMinutes
        {
            get { return this._uptimeMinutes; }
        }

        protected override AbstractSOLLELINVariable SecondsSinceReboot
        {
            get { return this._secondsSinceReboot; }
        }

        protected override AbstractSOLLELINVariable SystemMessageNumber
        {
            get { return this._systemMessage; }
        }

        protected override AbstractSOLLELINVariable UserPIN
        {
            get { return this._userPIN; }
        }




        /// <summary>
        /// Backing field for Report; null means the next get builds a fresh report.
        /// </summary>
        private RdUpdateReport _report = null;
        /// <summary>
        /// Built lazily on first read from the values DeviceInfo holds at that moment, so the
        /// before-update versions are whatever DeviceInfo contained when Report was first touched.
        /// Assigning null makes the next read rebuild it; WriteUpdateLog and UpdateServiceData
        /// write into whatever instance is current.
        /// </summary>
        public override RdUpdateReport Report {
            get
            {
                if (this._report == null) {
                    this._report = new RdUpdateReport();
                    this._report.SetDeviceInfo(
                        this.DeviceInfo.DeviceName.ActualValueAsString,
                        this.DeviceInfo.IdentCode,
                        this.DeviceInfo.OrderNumber.ActualValueAsString,
                        this.DeviceInfo.FirmwareVersion,
                        this.DeviceInfo.ApplicationVersion,
                        this.DeviceInfo.Family.ActualValueAsString,
                        this.DeviceInfo.Variant.ActualValueAsString,
                        this.DeviceInfo.Revision.ActualValueAsString
                        );
                }
                return this._report;
            }
            set
            {
                this._report = value;
            }
        }


        #region new Values for eplus
        /// <summary>
        /// RunUpdate commits 5 to this counter before querying the upgrade status and 200 before
        /// each firmware or software upload.
        /// </summary>
        private readonly RdVariableNG UpdateCounter = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_counterUpdateLoading);
        /// <summary>
        /// WaitForReboot clears and re-reads this flag together with DataInitialized; either one
        /// reading true counts as the device being ready.
        /// </summary>
        private readonly RdVariableNG DataValid = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_dataValid);
        private readonly RdVariableNG DataInitialized = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_dataInitialized);
        /// <summary>
        /// eeprom_unlock writes a fixed code into this variable before service data or patch writes
        /// go to the eeprom fields.
        /// </summary>
        private readonly RdVariableNG pinCode = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_pinCode);
        private readonly RdVariableNG NFC = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_nfcConfiguration);
        private readonly RdVariableNG DisplayColor = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_displayDesignFlags);
        /// <summary>
        /// eeprom_save writes 1 here and polls until the device reports 0 again or six polls have
        /// passed.
        /// </summary>
        private readonly RdVariableNG saveParameters = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_saveParameters);
        private RdVariableNG var_reboot = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_reboot);
        /// <summary>
        /// Measurement variables from here on hold raw integers; Measure and LoadValues scale most
        /// of them, for example temperatures by 0.1, so a raw 235 becomes 23.5.
        /// </summary>
        private readonly RdVariableNG InnerTemp = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureInside);
        private readonly RdVariableNG ExternalTemp = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureExternal);
        private readonly RdVariableNG EvaporatorTemp = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureEvaporation);
        private readonly RdVariableNG CondensatorTemp = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureCondensation);
        private readonly RdVariableNG GasTemp = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureSuction);
        private readonly RdVariableNG CompressorSpeed = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_speedCompressor);
        private readonly RdVariableNG EvaporatorFanSpeed = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_speedFanEvaporation);
        private readonly RdVariableNG CondensatorFanSpeed = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_speedFanCondensation);
        private readonly RdVariableNG ExpansionValvePosition = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_positionValve);
        private readonly RdVariableNG PressurSwitch = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_statePressureSwitch);
        private readonly RdVariableNG AmbientTemp = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureAmbient);
        private readonly RdVariableNG DeviceUtilization = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_deviceUtilization);
        // minichiller
        private RdVariableNG PumpRpm = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_vars_PumpRpm);
        private RdVariableNG TankLevel = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_vars_tanklevelActual);
        private RdVariableNG TankHeatingActive = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_vars_tankHeatingActive);

        private readonly RdVariableNG PumpStatus = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_vars_PumpStatus);
        private readonly RdVariableNG WaterInletTemp = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureWaterIn);
        private readonly RdVariableNG WaterflowActual = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_vars_waterflowActual);
        private readonly RdVariableNG Superheat = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_superheat);
        private readonly RdVariableNG CompressorRpm = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_compressorRpm);
        private readonly RdVariableNG InputPower = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_inputpower);
        private readonly RdVariableNG CurrentCoolingPower = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_CurrentCoolingPower);
        private readonly RdVariableNG DiffToExternalTemp = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_conf_differenceExternalTemp);
        private readonly RdVariableNG TempMinExt = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_conf_tempMinExtSensor);
        private readonly RdVariableNG TempMaxExt = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_conf_tempMaxExtSensor);
        private readonly RdVariableNG SubnormalActive = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_conf_subnormalTempActive);
        private readonly RdVariableNG SubnormalSetpointMinRel = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_conf_tempSubnormalSetpointMinRel);
        private readonly RdVariableNG WaterflowAlarmThreshold = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_conf_waterflowAlarmMinThreshold);
        private readonly RdVariableNG FlowSensorForceManual = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_conf_resetFlowSensorForceManual);
        private readonly RdVariableNG FlowSensorNumberRestarts = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_conf_resetFlowSensorNumberRestarts);
        private readonly RdVariableNG TotalCoolingCapacity = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_totalCoolingCapacity);
        private readonly RdVariableNG CompressorPower = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_compressorPower);
        private readonly RdVariableNG FanCondensationRpm = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_fanCondensationRpm);
        private readonly RdVariableNG InputVoltage = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_inputVoltage);
        private readonly RdVariableNG ExternalTemp2 = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureExternal2);
        private readonly RdVariableNG DisplayLanguage = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_displayLanguageId);
        /// <summary>
        /// The four ActiveEvents words form one 128-bit event mask; LoadActiveEvents maps bit b of
        /// word w to event code w*32+b.
        /// </summary>
        private readonly RdVariableNG ActiveEvents0 = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_0);
        private readonly RdVariableNG ActiveEvents1 = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_1);
        private readonly RdVariableNG ActiveEvents2 = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_2);
        private readonly RdVariableNG ActiveEvents3 = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_activeEvents_3);
        private readonly RdVariableNG RegulationOption = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_regulationReferenceValueOption);
        private readonly RdVariableNG TempUnit = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_temperatureUnit);
        private readonly RdVariableNG TempSetpoint = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_temperatureSetpoint);
        private readonly RdVariableNG TempOutletSetpoint = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_temperatureOutletSetpoint);
        private readonly RdVariableNG TempInsideSetpointMaxRel = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_temperatureInsideSetpointMaxRel);
        private readonly RdVariableNG TriggerNewFiltermat = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_triggerNewFiltermat);
        private readonly RdVariableNG FiltermatAlarmLevel = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_filtermatAlarmLevel);
        private readonly RdVariableNG TemperatureSensorExternalStatus = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_temperatureSensorExternalStatus);
        private readonly RdVariableNG MessageConfig = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageDisplayConfig);
        /// <summary>
        /// Four 32-bit words per relay, 128 configuration bits in all; GetOutRelayConfig unpacks
        /// them and SetOutRelayConfig packs them, with array index i always pointing at word i.
        /// </summary>
        private readonly RdVariableNG[] AlarmOutRelay1 = new RdVariableNG[] { CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_0), CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_1), CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_2), CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay1_3) };
        private readonly RdVariableNG[] AlarmOutRelay2 = new RdVariableNG[] { CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_0), CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_1), CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_2), CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelay2_3) };
        private readonly RdVariableNG AlarmRelayLogic = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_alarmOutRelayLogic);
        private readonly RdVariableNG SetFactoryDefaults = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_setFactoryDefaults);
        private readonly RdVariableNG EnableSelftest = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_enableSelftest);
        private readonly RdVariableNG SelftestActive = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_selftestActive);
        private readonly RdVariableNG SelftestPercentDone = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_selftestPercentDone);
        private readonly RdVariableNG SelftestFinished = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_selftestFinished);
        /// <summary>
        /// The eeprom identity fields from here to WaNumber are written only by UpdateServiceData,
        /// after eeprom_unlock and before eeprom_save.
        /// </summary>
        private readonly RdVariableNG DatasetVersion = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_DatasetVersion);
        private readonly RdVariableNG Family = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_Family);
        private readonly RdVariableNG Variant = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_Variant);
        private readonly RdVariableNG CustomerOptionCode = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_CustomerOptionCode);
        private readonly RdVariableNG ProductionPlant = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_ProductionPlant);
        private readonly RdVariableNG ProductionYear = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_ProductionYear);
        private readonly RdVariableNG ProductionMonth = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_ProductionMonth);
        private readonly RdVariableNG ProductionDay = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_ProductionDay);
        private readonly RdVariableNG SerialNumberDeviceId = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_SerialNumber);
        private readonly RdVariableNG OrderNumber = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_OrderNumber);
        private readonly RdVariableNG WaNumber = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_WaNumber);

        // replaced by RemoteControl for Classic
        private AbstractSOLLELINVariable _remoteControlMode = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_minichillerUI_conf_remoteControlMode);
        /// <summary>
        /// Returned through the RebootDevice override.
        /// </summary>
        private AbstractSOLLELINVariable _rebootDev = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_reboot);

        /// <summary>
        /// Total operating time in minutes; LoadConfig turns it into whole hours by integer
        /// division by 60, so 125 minutes gives 2 hours.
        /// </summary>
        private AbstractSOLLELINVariable _uptimeMinutes = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_operatingTime_total_total);

        private AbstractSOLLELINVariable _secondsSinceReboot = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_timestamp);
        /// <summary>
        /// Number of pending system messages; MessageCount and GetSystemMessageNumber both re-read
        /// it on every call, and LoadAlarms uses it as the loop bound.
        /// </summary>
        private AbstractSOLLELINVariable _systemMessage = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_systemMessageNumber);
        /// <summary>
        /// Entered in Configuration as the PIN setting and written as a string by SetDisplayConfig.
        /// </summary>
        private AbstractSOLLELINVariable _userPIN = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_pinUser);


        #endregion



        /// <summary>
        /// RunUpdate reads the two live logs before flashing and writes them back under the .bak
        /// names after a successful run; LoadHistory deletes the live logs, lets the device export
        /// them again, and merges them with the .bak copies.
        /// </summary>
        private const string DAILY_LOG = "prilatix_log_daily.csv";
        private const string HOURLY_LOG = "prilatix_log_hourly.csv";
        private const string DAILY_LOG_BAK = "prilatix_log_daily.csv.bak";
        private const string HOURLY_LOG_BAK = "prilatix_log_hourly.csv.bak";

        private SollelinDeviceStateEnum _deviceState;
        /// <summary>
        /// The setter raises DeviceStateHandler only when the value actually changes, and raises it
        /// before storing the new value, so a handler that reads DeviceState still sees the
        /// previous state. Assigning the current state again raises nothing.
        /// </summary>
        public override SollelinDeviceStateEnum DeviceState
        {
            get { return this._deviceState; }
            set
            {
                if (null != this.DeviceStateHandler && value != this._deviceState)
                {
                    this.DeviceStateHandler(this, new SollelinDeviceStateEventArgs(value));
                }
                this._deviceState = value;
            }
        }
        #endregion

        public override event EventHandler<SollelinDeviceStateEventArgs> DeviceStateHandler;


        /// <summary>
        /// uploadUpdateFile reads each chunk into this buffer; a full 2048-byte chunk is handed to
        /// ReqFileWrite as this array itself, a shorter last chunk as an exact-size copy.
        /// </summary>
        private readonly byte[] buf = new byte[2048];
        private const string _errorLog = "Error.log";
        /// <summary>
        /// Binary event log file read by LoadEventLog.
        /// </summary>
        private const string _eventLog = "EVENTLOG01.BIN";

        /// <summary>
        /// Last progress message; starts as an empty string rather than null because
        /// RefreshSollelinUpdateState calls Equals on it.
        /// </summary>
        private string _updateMessage = "";
        /// <summary>
        /// Starting value for the state comparison in WriteUpdateLog. The first entry is logged
        /// once a state other than finished arrives.
        /// </summary>
        private SollelinUpdateState _lastState = SollelinUpdateState.finished;
        /// <summary>
        /// While set, TestConnection reports true without asking Con, so connection checks do not
        /// fail while the device is rebooting during an update.
        /// </summary>
        public bool IsUpdateRunning = false;
        /// <summary>
        /// _updateProgress only rises through RefreshSollelinUpdateState; RunUpdate sets it back to
        /// 1 directly at the start of a run.
        /// </summary>
        private int _updateProgress = 0, _updateSubProgress = 0;
        private SollelinUpdateState _updateState;



        #region connection
        /// <summary>
        /// Returns true at once when already online. Otherwise it opens the link and waits up to 30
        /// s for the device; a device that does not answer, or any exception from either step,
        /// gives false.
        /// </summary>
        public override bool OpenConnection()
        {
            try
            {
                if (this.Con.IsOnline)
                {
                    return true;
                }

                this.Con.Open();
                // A successful WaitForReboot also reloads DeviceInfo and latches SerialNumber on
                // first use, so the first OpenConnection is what gives DeviceCheck a serial number
                // to compare against.
                return this.WaitForReboot(30);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void CloseConnection()
        {
            this.Con.Close();
        }

        public override void ForceCloseConnection()
        {
            this.Con.ForceClose();
        }

        /// <summary>
        /// Waits for the device to answer after a reboot or a fresh open. It pauses 2 s, clears the
        /// communication data, then polls until the deadline: each round reopens Con and reads
        /// DataValid and DataInitialized. When either is true it reloads DeviceInfo, latches the
        /// serial once, sets Online and returns true. Otherwise it sets Offline and waits 1 s. A
        /// round that starts just before the deadline still runs to its end, so WaitForReboot(30)
        /// can take a little over 32 s. On timeout it closes Con and returns false.
        /// </summary>
        public override bool WaitForReboot(int timeoutInSeconds)
        {
            // Gives a device that has just been told to reboot time to go down before polling
            // begins, so the old session is not read as ready.
            Thread.Sleep(2000);
            // Clears the communication data of every known variable before any read in this
            // method.
            this.ClearCommunicationIds();
            var timeOut = DateTime.Now.AddSeconds(timeoutInSeconds);
            while (DateTime.Now < timeOut)
            {
                this.Con.Open();
                // Timeout acceptance and retries are changed only around the two flag reads and
                // restored right after them, so the requests that follow keep the normal handling.
                this.Con.AcceptTimeout = true;
                this.Con.DoRetry = false;
                // Both flags are cleared before being read again, so the readiness test below uses
                // this round's reads.
                DataValid.Clear();
                DataInitialized.Clear();
                DataValid.Refresh(Con);
                DataInitialized.Refresh(Con);
                this.Con.AcceptTimeout = false;
                this.Con.DoRetry = true;
                // Either flag is enough; the device does not have to report both.
                if (this.DataInitialized.ActualValueAsBool || this.DataValid.ActualValueAsBool)
                {
                    this.DeviceState = SollelinDeviceStateEnum.WaitForReboot;
                    this.DeviceInfo.Reload();
                    // SerialNumber is latched only while it still holds -1, so DeviceCheck later
                    // compares every device it meets with the first one seen by this instance.
                    if (this.SerialNumber == -1)
                    {
                        this.SerialNumber = this.DeviceInfo.SerialNumber.ActualValueAsInt;
                    }




                    this.DeviceState = SollelinDeviceStateEnum.Online;
                    return true;
                }
                else
                {
                    // Each failed round sets Offline and waits 1 s before reopening.
                    this.DeviceState = SollelinDeviceStateEnum.Offline;
                    Thread.Sleep(1000);
                }
            }

            // Reached only after the deadline has passed without a ready answer.
            this.Con.Close();
            return false;
        }

        /// <summary>
        /// Clears every entry of the shared communication-data table, affecting all variables, not
        /// only this instance's fields.
        /// </summary>
        private void ClearCommunicationIds()
        {
            foreach (RdCommunicationData comData in CarelVarSpec.BlueECData.Values)
                comData.Clear();
        }
        #endregion

        #region values
        /// <summary>
        /// Opens (possibly waiting for the device), reloads DeviceInfo and closes again. The close
        /// happens even when the connection was already online before the call, because
        /// OpenConnection returns early without recording that.
        /// </summary>
        public override void LoadDeviceInfo()
        {
            this.OpenConnection();
            this.DeviceInfo.Reload();
            this.CloseConnection();
        }

        /// <summary>
        /// Timer callback that records one sample round; sender and e are not used. It refreshes
        /// the definitions listed in _measuringDefs through LoadValues and appends a scaled value
        /// for each listed definition to the matching series of the BlueEPlus or Minichiller model.
        /// Every key it reads must be present in Values, or the dictionary lookup throws. Alarms
        /// are loaded last for any model type.
        /// </summary>
        public override void Measure(object sender, ElapsedEventArgs e)
        {
            // Read once so every point of this round shares the same reference for its operating
            // time.
            DateTime upTimeStamp = this.UpTimeStamp;
            if (this._device is BlueEPlus)
            {
                var blueEPlus = (BlueEPlus)this._device;
                this.LoadValues(this._measuringDefs);
                var now = DateTime.Now;
                // Operating time is the device-adjusted clock minus the uptime stamp; with now at
                // 10:00, TimeDifference +5 min and UpTimeStamp 08:00 the result is 2 h 05 min.
                var operatingTime = now.Add(this.TimeDifference).Subtract(upTimeStamp);
                if (this._measuringDefs.Contains(ValueDefinition.InnerTemp))
                    blueEPlus.InnerTemp.AddValue(this.Values[ValueDefinition.InnerTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.AmbientTemp))
                    blueEPlus.AmbientTemp.AddValue(this.Values[ValueDefinition.AmbientTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.ExternalTemp))
                    blueEPlus.ExternalTemp.AddValue(this.Values[ValueDefinition.ExternalTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.CondensatorTemp))
                    blueEPlus.CondensatorTemp.AddValue(this.Values[ValueDefinition.CondensatorTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.EvaporatorTemp))
                    blueEPlus.EvaporatorTemp.AddValue(this.Values[ValueDefinition.EvaporatorTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.ExpulsionTemp))
                    blueEPlus.ExpulsionTemp.AddValue(this.Values[ValueDefinition.ExpulsionTemp].ActualValueAsInt * 0.1, now, operatingTime);
            }
            else if (this._device is Minichiller)
            {
                var minichiller = (Minichiller)this._device;
                this.LoadValues(this._measuringDefs);
                var now = DateTime.Now;
                var operatingTime = now.Add(this.TimeDifference).Subtract(upTimeStamp);
                if (this._measuringDefs.Contains(ValueDefinition.CondensatorTemp))
                    minichiller.CondensatorTemp.AddValue(this.Values[ValueDefinition.CondensatorTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.CondensatorFanSpeed))
                    minichiller.CondensatorFanSpeed.AddValue(this.Values[ValueDefinition.CondensatorFanSpeed].ActualValueAsInt, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.ExpansionValvePosition))
                    minichiller.ExpansionValvePosition.AddValue(this.Values[ValueDefinition.ExpansionValvePosition].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.PumpStatus))
                    minichiller.PumpStatus.AddValue(this.Values[ValueDefinition.PumpStatus].ActualValueAsBool, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.InnerTemp))
                    minichiller.MediumOutletTemp.AddValue(this.Values[ValueDefinition.InnerTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.WaterInletTemp))
                    minichiller.WaterInletTemp.AddValue(this.Values[ValueDefinition.WaterInletTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.WaterflowActual))
                    minichiller.WaterflowActual.AddValue(this.Values[ValueDefinition.WaterflowActual].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.EvaporatorTemp))
                    minichiller.EvaporatorTemp.AddValue(this.Values[ValueDefinition.EvaporatorTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.GasTemp))
                    minichiller.GasTemp.AddValue(this.Values[ValueDefinition.GasTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.Superheat))
                    minichiller.Superheat.AddValue(this.Values[ValueDefinition.Superheat].ActualValueAsLong * 0.1, now, operatingTime);
                // Compressor RPM arrives in hundredths, so a raw 360000 is stored as 3600.0.
                if (this._measuringDefs.Contains(ValueDefinition.CompressorRpm))
                    minichiller.CompressorRpm.AddValue(this.Values[ValueDefinition.CompressorRpm].ActualValueAsUnsignedInt * 0.01, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.CompressorSpeed))
                    minichiller.CompressorSpeed.AddValue(this.Values[ValueDefinition.CompressorSpeed].ActualValueAsUnsignedInt, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.CompressorPower))
                    minichiller.CompressorPower.AddValue(this.Values[ValueDefinition.CompressorPower].ActualValueAsInt, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.InputVoltage))
                    minichiller.InputVoltage.AddValue(this.Values[ValueDefinition.InputVoltage].ActualValueAsInt, now, operatingTime);
                // Power values are scaled by 0.001, so a raw 1500 becomes 1.5.
                if (this._measuringDefs.Contains(ValueDefinition.InputPower))
                    minichiller.InputPower.AddValue(this.Values[ValueDefinition.InputPower].ActualValueAsInt * 0.001, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.CurrentCoolingPower))
                    minichiller.CurrentCoolingPower.AddValue(this.Values[ValueDefinition.CurrentCoolingPower].ActualValueAsInt * 0.001, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.AmbientTemp))
                    minichiller.AmbientTemp.AddValue(this.Values[ValueDefinition.AmbientTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.ExternalTemp))
                    minichiller.ExternalTemp.AddValue(this.Values[ValueDefinition.ExternalTemp].ActualValueAsInt * 0.1, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.TotalCoolingCapacity))
                    minichiller.TotalCoolingCapacity2.AddValue(this.Values[ValueDefinition.TotalCoolingCapacity].ActualValueAsInt * 0.001, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.FanCondensationRpm))
                    minichiller.FanCondensationRpm.AddValue(this.Values[ValueDefinition.FanCondensationRpm].ActualValueAsInt, now, operatingTime);
                if (this._measuringDefs.Contains(ValueDefinition.ExternalTemp2))
                    minichiller.ExternalTemp2.AddValue(this.Values[ValueDefinition.ExternalTemp2].ActualValueAsInt * 0.1, now, operatingTime);
            }

            // Replaces the model's whole alarm list; this costs one read for the count plus two
            // reads per pending message.
            if (this._measuringDefs.Contains(ValueDefinition.Alarms))
            {
                this._device.Alarms = this.LoadAlarms();
            }
        }

        /// <summary>
        /// Refreshes every Configuration entry, then copies the common settings and the
        /// type-specific ones into the model. Tenth-degree values become whole degrees by integer
        /// division, which truncates toward zero: 225 gives 22, -15 gives -1. A model that is
        /// neither BlueEPlus nor Minichiller receives only the four common settings.
        /// </summary>
        public override void LoadConfig(CoolingDevice device)
        {
            // One device read per entry; the cast requires every Configuration value to be an
            // RdVariableNG.
            foreach (AbstractSOLLELINVariable variable in this.Configuration.Values)
            {
                ((RdVariableNG)variable).Refresh(this.Con);
            }

            device.TempUnit = (TemperatureUnit)this.TempUnit.ActualValueAsInt;
            device.OperatingHours = this.UpTimeMinutes.ActualValueAsInt / 60;
            device.PIN = this.UserPIN.ActualValueAsInt;
            device.NFC = this.NFC.ActualValueAsBool;

            // The two type checks are separate ifs, not an else chain; a model matching neither
            // gets only the settings above.
            if (device is BlueEPlus)
            {
                var blueEPlus = (BlueEPlus)device;
                blueEPlus.SpecificDisplayLanguage = (BlueEplus_DisplayLanguage)this.DisplayLanguage.ActualValueAsInt;
                device.Color = (BlueEplus_DisplayColor)this.DisplayColor.ActualValueAsInt;
                device.RegulationMode = (RegulationMode)this.RegulationOption.ActualValueAsInt;
                device.TemperatureSetpoint = this.TempSetpoint.ActualValueAsInt / 10;
                device.TemperatureOutletSetpoint = this.TempOutletSetpoint.ActualValueAsInt / 10;
                // The same device variable fills TemperatureAlarmThresholdRel for BlueEPlus and
                // TempInsideSetpointMaxRel for Minichiller.
                device.TemperatureAlarmThresholdRel = this.TempInsideSetpointMaxRel.ActualValueAsInt / 10;
                device.TriggerNewFiltermat = this.TriggerNewFiltermat.ActualValueAsBool;
                device.FiltermatAlarmLevel = (FiltermatAlarmTolerance)this.FiltermatAlarmLevel.ActualValueAsInt;
            }

            if (device is Minichiller)
            {
                var minichiller = (Minichiller)device;
                minichiller.SpecificDisplayLanguage = (BlueEplus_DisplayLanguage)this.DisplayLanguage.ActualValueAsInt;
                device.Color = (BlueEplus_DisplayColor)this.DisplayColor.ActualValueAsInt;
                device.TemperatureSensorExternalStatus = this.TemperatureSensorExternalStatus.ActualValueAsBool;
                device.RegulationMode = (RegulationMode)this.RegulationOption.ActualValueAsInt;
                device.TemperatureSetpoint = this.TempSetpoint.ActualValueAsInt / 10;
                device.TempInsideSetpointMaxRel = this.TempInsideSetpointMaxRel.ActualValueAsInt / 10;
                device.TriggerNewFiltermat = this.TriggerNewFiltermat.ActualValueAsBool;
                device.FiltermatAlarmLevel = (FiltermatAlarmTolerance)this.FiltermatAlarmLevel.ActualValueAsInt;
                minichiller.DiffToExternalTemp = this.DiffToExternalTemp.ActualValueAsInt / 10;
                device.TempMinExt = this.TempMinExt.ActualValueAsInt / 10;
                device.TempMaxExt = this.TempMaxExt.ActualValueAsInt / 10;
                minichiller.SubnormalActive = this.SubnormalActive.ActualValueAsBool;
                device.SubnormalSetpointMinRel = this.SubnormalSetpointMinRel.ActualValueAsInt / 10;
                minichiller.WaterflowAlarmThreshold = this.WaterflowAlarmThreshold.ActualValueAsInt;
                minichiller.FlowSensorForceManual = this.FlowSensorForceManual.ActualValueAsBool;
                minichiller.FlowSensorNumberRestarts = this.FlowSensorNumberRestarts.ActualValueAsInt;
                // Read as unsigned, then cast through int to the enum.
                minichiller.RemoteControlMode = (RemoteControlModeOption)(int)this.RemoteControlMode.ActualValueAsUnsignedInt;
            }
        }

        /// <summary>
        /// Refreshes every entry in Values, even those the model type does not use, then appends
        /// one scaled sample per series. BlueEPlus returns early after its block; any model that is
        /// neither type has its variables refreshed but receives no values.
        /// </summary>
        public override void LoadValues(CoolingDevice device)
        {
            foreach (AbstractSOLLELINVariable variable in this.Values.Values)
            {
                ((RdVariableNG)variable).Refresh(this.Con);
            }

            var now = DateTime.Now;
            // Every series in this call shares one timestamp and one operating-time offset,
            // computed as in Measure.
            var operatingTime = now.Add(this.TimeDifference).Subtract(this.UpTimeStamp);

            if (device is BlueEPlus)
            {
                var blueEPlus = (BlueEPlus)device;
                blueEPlus.InnerTemp.AddValue(this.Values[ValueDefinition.InnerTemp].ActualValueAsInt * 0.1, now, operatingTime);
                blueEPlus.ExternalTemp.AddValue(this.Values[ValueDefinition.ExternalTemp].ActualValueAsInt * 0.1, now, operatingTime);
                blueEPlus.AmbientTemp.AddValue(this.Values[ValueDefinition.AmbientTemp].ActualValueAsInt * 0.1, now, operatingTime);
                blueEPlus.CondensatorTemp.AddValue(this.Values[ValueDefinition.CondensatorTemp].ActualValueAsInt * 0.1, now, operatingTime);
                blueEPlus.EvaporatorTemp.AddValue(this.Values[ValueDefinition.EvaporatorTemp].ActualValueAsInt * 0.1, now, operatingTime);
                blueEPlus.GasTemp.AddValue(this.Values[ValueDefinition.GasTemp].ActualValueAsInt * 0.1, now, operatingTime);
                blueEPlus.CondensatorFanSpeed.AddValue(this.Values[ValueDefinition.CondensatorFanSpeed].ActualValueAsInt, now, operatingTime);
                blueEPlus.CompressorSpeed.AddValue(this.Values[ValueDefinition.CompressorSpeed].ActualValueAsInt, now, operatingTime);
                blueEPlus.EvaporatorFanSpeed.AddValue(this.Values[ValueDefinition.EvaporatorFanSpeed].ActualValueAsInt, now, operatingTime);
                blueEPlus.ExpansionValvePosition.AddValue(this.Values[ValueDefinition.ExpansionValvePosition].ActualValueAsInt * 0.1, now, operatingTime);
                // Any positive raw value counts as a pressure-switch alarm; 0 means no alarm.
                blueEPlus.PressureSwitchAlarm = this.Values[ValueDefinition.PressurSwitch].ActualValueAsInt > 0;
                device.Utiliziation = this.Values[ValueDefinition.DeviceUtilization].ActualValueAsInt * 0.1;
                return;
            }

            // Reached only when the model is not a BlueEPlus; a null from the as-cast means no
            // values are copied.
            var minichiller = device as Minichiller;
            if (minichiller != null)
            {
                minichiller.CondensatorTemp.AddValue(this.Values[ValueDefinition.CondensatorTemp].ActualValueAsInt * 0.1, now, operatingTime);
                minichiller.CondensatorFanSpeed.AddValue(this.Values[ValueDefinition.CondensatorFanSpeed].ActualValueAsInt, now, operatingTime);
                minichiller.ExpansionValvePosition.AddValue(this.Values[ValueDefinition.ExpansionValvePosition].ActualValueAsInt * 0.1, now, operatingTime);
                minichiller.PumpStatus.AddValue(this.Values[ValueDefinition.PumpStatus].ActualValueAsBool, now, operatingTime);
                minichiller.MediumOutletTemp.AddValue(this.Values[ValueDefinition.InnerTemp].ActualValueAsInt * 0.1, now, operatingTime);
                minichiller.WaterInletTemp.AddValue(this.Values[ValueDefinition.WaterInletTemp].ActualValueAsInt * 0.1, now, operatingTime);
                minichiller.WaterflowActual.AddValue(this.Values[ValueDefinition.WaterflowActual].ActualValueAsInt * 0.1, now, operatingTime);
                minichiller.EvaporatorTemp.AddValue(this.Values[ValueDefinition.EvaporatorTemp].ActualValueAsInt * 0.1, now, operatingTime);
                minichiller.GasTemp.AddValue(this.Values[ValueDefinition.GasTemp].ActualValueAsInt * 0.1, now, operatingTime);
                minichiller.Superheat.AddValue(this.Values[ValueDefinition.Superheat].ActualValueAsInt * 0.1, now, operatingTime);
                // Compressor RPM uses the unsigned read and hundredths, as in Measure.
                minichiller.CompressorRpm.AddValue(this.Values[ValueDefinition.CompressorRpm].ActualValueAsUnsignedInt * 0.01, now, operatingTime);
                minichiller.InputPower.AddValue(this.Values[ValueDefinition.InputPower].ActualValueAsInt * 0.001, now, operatingTime);
                minichiller.CurrentCoolingPower.AddValue(this.Values[ValueDefinition.CurrentCoolingPower].ActualValueAsInt * 0.001, now, operatingTime);
                minichiller.AmbientTemp.AddValue(this.Values[ValueDefinition.AmbientTemp].ActualValueAsInt * 0.1, now, operatingTime);
                minichiller.ExternalTemp.AddValue(this.Values[ValueDefinition.ExternalTemp].ActualValueAsInt * 0.1, now, operatingTime);
                minichiller.PressureSwitchAlarm = this.Values[ValueDefinition.PressurSwitch].ActualValueAsInt > 0;
                minichiller.TotalCoolingCapacity2.AddValue(this.Values[ValueDefinition.TotalCoolingCapacity].ActualValueAsInt * 0.001, now, operatingTime);
                minichiller.CompressorSpeed.AddValue(this.Values[ValueDefinition.CompressorSpeed].ActualValueAsUnsignedInt, now, operatingTime);
                minichiller.InputVoltage.AddValue(this.Values[ValueDefinition.InputVoltage].ActualValueAsInt, now, operatingTime);
            }
        }
        #endregion

        #region system control
        /// <summary>
        /// Single entry point for update progress. It compares the new values with the stored ones,
        /// stores state and message, lets overall progress only rise, and sets IsUpdateRunning from
        /// the state. When something changed it raises ReportUpdate and passes the same arguments
        /// to WriteUpdateLog. Passing -1 as progress, as uploadUpdateFile does at the end of a
        /// phase, leaves the overall progress where it was.
        /// </summary>
        private void RefreshSollelinUpdateState(SollelinUpdateState state, int progress, int subprogress, string message) {
            // Computed before any field is overwritten, so it compares against the previous call.
            // A call that only lowers progress still counts as changed and raises an event
            // carrying the unchanged stored progress: stored 30, call with 20, event reports 30.
            var changed = this._updateState != state || this._updateProgress != progress || this._updateSubProgress != subprogress || !this._updateMessage.Equals(message);

            // A new state starts its sub-progress from 0.
            if (this._updateState != state)
            {
                this._updateSubProgress = 0;
            }

            this._updateState = state;
            // Overall progress never falls here: stored 57, call with 40, stays 57.
            if (progress > this._updateProgress)
            {
                this._updateProgress = progress;
            }
            this._updateMessage = message;
            if (subprogress > this._updateSubProgress)
            {
                this._updateSubProgress = subprogress;
            }

            this._updateSubProgress = subprogress;

            // idle, ok and finished end a run. Every other state, aborted
            // included, sets IsUpdateRunning here; WriteUpdateLog clears it again for aborted
            // when the call changed anything.
            if (state == SollelinUpdateState.idle || state == SollelinUpdateState.ok || state == SollelinUpdateState.finished)
            {
                this.IsUpdateRunning = false;
            }
            else
            {
                this.IsUpdateRunning = true;
            }

            // The event arguments carry the stored progress values, not the ones passed in, but
            // the message exactly as passed.
            if (changed)
            {
                var args = new UpdateProgressEventArgs() { State = this._updateState, Progress = this._updateProgress, SubProgress = this._updateSubProgress, Message = message };
                this.ReportUpdate(args);

                this.WriteUpdateLog(args);
            }
        }

        /// <summary>
        /// Appends the message to the report only when the state differs from the last logged
        /// state, so repeated progress ticks within one state add a single line. aborted and
        /// finished set Report.Success. date records the versions
        /// DeviceInfo holds at that moment as the after-update versions.
        /// </summary>
        private void WriteUpdateLog(UpdateProgressEventArgs e)
        {
            if (e.State != this._lastState)
            {
                // _lastState starts at finished, so the first entry of a run is written as soon as
                // any other state arrives.
                this.Report.AppendLogEntry(e.Message);
                this._lastState = e.State;

            }
            if (e.State == SollelinUpdateState.aborted)
            {
                this.IsUpdateRunning = false;
                this.Report.Success = false;
            }
            if (e.State == SollelinUpdateState.finished)
            {
                this.IsUpdateRunning = false;
                this.Report.Success = true;
            }
            if (e.State == SollelinUpdateState.date)
            {
                // RunUpdate reaches the date state after its last WaitForReboot, whose
                // DeviceInfo.Reload has just fetched the versions the device now reports.
                this.Report.AfterFirmwareVersion = this.DeviceInfo.FirmwareVersion;
                this.Report.AfterSoftwareVersion = this.DeviceInfo.ApplicationVersion;
                this.Report.AppendLogEntry("new software version {0}/{1}", this.Report.AfterFirmwareVersion, this.Report.AfterSoftwareVersion);
            }
        }
        #endregion

        #region update
        /// <summary>
        /// Uploads one image and drives the device's flash sequence. The bytes come from the
        /// firmware container, or from a local file when firmware is null. Upload progress is
        /// written*0.2*progressScale+progressOffset, so scale 1 with offset 50 gives 50–70. After
        /// the upload it sends ReqUpgradeStart and polls the upgrade status about once a second for
        /// up to flashTimeout*5 rounds, reacting to each confirmation the device asks for. It
        /// returns aborted after more than 10 rejected chunks or when polling runs out, and idle
        /// once a reboot confirmation has been sent.
        /// </summary>
        private SollelinUpdateState uploadUpdateFile(RdFirmware firmware, string filename, bool isFirmware, int progressOffset, int progressScale, bool ignoreDeviceStates) {
            var name = isFirmware ? "firmware" : "software";
            var stateUpload = isFirmware ? SollelinUpdateState.upload_fw : SollelinUpdateState.upload_sw;
            var stateFlash = isFirmware ? SollelinUpdateState.flash_fw : SollelinUpdateState.flash_sw;
            // Seconds of flash progress display and one fifth of the polling rounds: firmware
            // polls at most 150 rounds, software 700.
            var flashTimeout = isFirmware ? 30 : 140;

            var upgradeStatus = new ReqUpgradeStatus();
            var upgradeConfirm = new ReqUpgradeConfirm(true);
            MemoryStream mem = null;
            // A container image is taken from its tar by name; otherwise filename is treated as a
            // path on the local disk.
            if (firmware != null)
            {
                mem = firmware.GetTarFile(filename, false);
            }
            else
            {
                if (File.Exists(filename))
                {
                    mem = new MemoryStream();
                    var file = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    file.CopyTo(mem);
                    mem.Seek(0, SeekOrigin.Begin);
                }
            }
            // Ceiling division by the chunk size: a 5000-byte image gives (5000+2047)/2048 = 3
            // chunks.
            var chunkCount = (int)((mem.Length + 2047) / 2048);
            var writeChunk = 0;
            var failureCount = 0;
            int read;
            int offset = 0;
            bool needsCreate = true;
            ReqBase cop = null;
            // Reads until the stream is exhausted; a rejected chunk seeks back, so the same bytes
            // are read and sent again.
            while ((read = mem.Read(this.buf, 0, this.buf.Length)) > 0)
            {
                // Percent of chunks already accepted; with 3 chunks and one accepted, 100/3 = 33,
                // and at scale 1 offset 50 the overall value is Convert.ToInt32(56.6) = 57.
                int write = Convert.ToInt32((writeChunk * 100) / chunkCount);
                this.RefreshSollelinUpdateState(stateUpload, Convert.ToInt32(write * 0.2 * progressScale + progressOffset), Convert.ToInt32(write), string.Format("upload {0}", name));
                byte[] data;
                // The last chunk is copied into an array of exactly read bytes so no stale bytes
                // from the previous chunk are sent.
                if (read < 2048)
                {
                    data = new byte[read];
                    Array.Copy(this.buf, data, read);
                }
                else
                {
                    data = this.buf;
                }

                // Only before the first chunk: the target is selected, deleted and written fresh,
                // so later chunks append to a new file.
                if (needsCreate)
                {
                    // Each attempt repeats select, delete, a 2 s pause and the first write, and
                    // stops at the first accepted write; 20 failures cost at least 60 s.
                    for (int i = 0; i < 20; i++) // try 20 times to delete and write
                    {
                        cop = new ReqFileSelect(upgradeTarget);
                        cop.Send(this.Con);

                        cop = new ReqFileDelete();
                        cop.Send(this.Con);

                        System.Threading.Thread.Sleep(2000);

                        cop = new ReqFileWrite(data, offset);
                        cop.Send(this.Con);
                        if (((ReqFileWrite)cop).Result.RetState == CopReturnCode.Success)
                        {
                            break;
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                    // Cleared even when all 20 attempts failed; the check below then sees the last
                    // failed write and counts it as one rejected chunk.
                    needsCreate = false;
                }
                else
                {
                    cop = new ReqFileWrite(data, offset);
                    cop.Send(this.Con);
                }

                // offset and writeChunk advance only for a chunk the device accepted; a rejected
                // chunk is read again and resent. More than 10 rejected writes end the upload with
                // aborted.
                if (cop.Result.RetState == CopReturnCode.Success)
                {
                    offset += read;
                    writeChunk++;
                }
                else
                {
                    // Moves the stream back to the start of this chunk so the next loop round
                    // reads it again; offset and writeChunk stay unchanged.
                    mem.Seek(-read, SeekOrigin.Current);
                    failureCount++;
                    // Every rejected chunk reports aborted, so WriteUpdateLog sets Report.Success
                    // to false; a run that recovers sets it true again only when finished arrives.
                    this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "File upload failed");
                    if (failureCount > 10)
                    {
                        return SollelinUpdateState.aborted;
                    }
                }
            }

            // -1 keeps overall progress where the last chunk left it and sets the sub-progress to
            // 100.
            this.RefreshSollelinUpdateState(stateUpload, -1, 100, "File upload ok");

            // Short pause between the last chunk write and the start request.
            System.Threading.Thread.Sleep(1000);
            // The start request stays in cop and is sent again whenever polling reports
            // confirmToExecute.
            cop = new ReqUpgradeStart(upgradeTarget);
            cop.Send(this.Con);

            bool okAppeared = false;
            // Round flashTimeout*5 is the timeout round and returns at once, so at most
            // flashTimeout*5 status queries are made.
            for (int progress = 0; progress <= flashTimeout * 5; progress++)
            {
                if (progress == (flashTimeout * 5))
                {
                    this.RefreshSollelinUpdateState(stateFlash, 100, 100, string.Format("flash {0} failed", name));
                    return SollelinUpdateState.aborted;
                }
                upgradeStatus.Send(this.Con);
                // confirmToExecute is answered by confirming and sending the stored start request
                // again.
                if (upgradeStatus.UpgradeState == ReqUpgradeStatus.ReqUpgradeStatusEnum.confirmToExecute)
                {
                    upgradeConfirm.Send(this.Con);
                    cop.Send(this.Con);
                }
                else if (upgradeStatus.UpgradeState == ReqUpgradeStatus.ReqUpgradeStatusEnum.confirnToRestartApp)
                {
                    // The device has taken the image and asks for the application to restart. It is
                    // restarted and the status confirmed, and from then on each round advances the
                    // flash progress.
                    new ReqApplicationManagement(CopApplicationCmd.start).Send(this.Con);
                    upgradeConfirm.Send(this.Con);
                    okAppeared = true;
                }
                else if (upgradeStatus.UpgradeState == ReqUpgradeStatus.ReqUpgradeStatusEnum.confirmToReboot || upgradeStatus.UpgradeState == ReqUpgradeStatus.ReqUpgradeStatusEnum.FailedWithModulSettingsRestored)
                {
                    // The device reboots once this is confirmed, so the timeout that follows is accepted.
                    upgradeConfirm.Send(this.Con);
                    // The device reboots after this confirmation, so Con is closed and
                    // AcceptTimeout set for the requests that follow.
                    this.Con.Close();

                    this.Con.AcceptTimeout = true;
                    // Marks the end of the flash phase: offset 0 at scale 1 gives 40, offset 50
                    // gives 90, and scale 2 gives 80.
                    this.RefreshSollelinUpdateState(stateFlash, progressOffset + 40 * progressScale, 100, string.Format("flash {0}", name));
                    System.Threading.Thread.Sleep(2000);
                    break;
                }
                // Sets the pace of polling, about one status request per second.
                System.Threading.Thread.Sleep(1000);
                if (okAppeared)
                {
                    // Percent of the nominal flash time elapsed; for firmware (flashTimeout 30) at
                    // round 15, 15*99/30 = 49, and at scale 1 offset 0 the overall value is
                    // 20+Convert.ToInt32(9.8) = 30. Past flashTimeout rounds the bar stops moving
                    // while polling goes on.
                    var progressPercent = Convert.ToInt32((progress * 99) / flashTimeout);
                    if (progress < flashTimeout)
                    {
                        this.RefreshSollelinUpdateState(stateFlash, progressOffset + 20 * progressScale + Convert.ToInt32(progressPercent * 0.2 * progressScale), progressPercent, string.Format("flash {0}", name));
                    }
                }
            }

            // Reached only through the break above, because the last polling round returns
            // aborted.
            this.RefreshSollelinUpdateState(stateFlash, -1, 100, string.Format("flash {0}", name));

            return SollelinUpdateState.idle;
        }

        /// <summary>
        /// Runs the update with the device checks enabled.
        /// </summary>
        public override SollelinUpdateState RunUpdate(RdFileBase upgradeFile, bool flashFirmware, bool flashSoftware, bool flashSoftwareDisplay)
        {
            return RunUpdate(upgradeFile, flashFirmware, flashSoftware, flashSoftwareDisplay, false);
        }

        /// <summary>
        /// Flashes firmware and/or software from an RdFirmware container. When both parts run
        /// (scale 1), firmware uses upload 0–20, flash 20–40 and reboot 40–50, and software uses
        /// upload 50–70, flash 70–90 and reboot 90–100. When only one part runs (scale 2), that
        /// part uses upload 0–40, flash 40–80 and reboot 80–100. After success the method returns
        /// idle.
        /// </summary>
        public override SollelinUpdateState RunUpdate(RdFileBase upgradeFile, bool flashFirmware, bool flashSoftware,
            bool flashSoftwareDisplay, bool ignoreDeviceStates)
        {
            // Any input that is not an RdFirmware, null included, ends the run with aborted before
            // anything is sent.
            if (!(upgradeFile is RdFirmware) || upgradeFile == null)
            {
                this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "input file failed");
                return SollelinUpdateState.aborted;
            }
            // DeviceCheck compares the live serial with the one latched by WaitForReboot, so a
            // different device on the same connection stops the update.
            if (!ignoreDeviceStates && !this.DeviceCheck())
            {
                this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "deviceCheck failed");
                return SollelinUpdateState.aborted;
            }

            // Raises DeviceStateHandler when the state was not already Update.
            this.DeviceState = SollelinDeviceStateEnum.Update;
            // Both parts share the bar at scale 1; a single part, or neither, uses scale 2. With
            // neither flag set the run skips both blocks and still writes the date, restores the
            // logs and reports finished.
            int scale = 1;
            if (flashFirmware & flashSoftware)
            {
                scale = 1;
            }
            else
            {
                scale = 2;
            }


            //Upgrade the device

            var upgradeFirmware = upgradeFile as RdFirmware;
            if (upgradeFirmware == null) return SollelinUpdateState.aborted;
            this.RefreshSollelinUpdateState(SollelinUpdateState.check_device, 1, 0, "check device");
            // Its result is not checked, and WaitForReboot sets DeviceState itself, so afterwards
            // DeviceState reads Online or Offline rather than Update.
            if (!ignoreDeviceStates)
                WaitForReboot(30);

            // Sets the overall progress to 1 directly, bypassing the rising-only rule in
            // RefreshSollelinUpdateState.
            this._updateProgress = 1;

            //Backup log files
            byte[] dailyLog = ReadFile(DAILY_LOG);
            // Both logs are read in full and kept in memory; they are written back as .bak files
            // only after a successful run, so every early return drops these copies.
            byte[] hourlyLog = ReadFile(HOURLY_LOG);

            // Writes 5 to UpdateCounter before the upgrade status is queried; each upload block
            // writes 200 before its transfer starts.
            this.UpdateCounter.Commit(this.Con, 5);

            var upgradeStatus = new ReqUpgradeStatus();
            var upgradeConfirm = new ReqUpgradeConfirm(true);
            // A pending confirmToExecute is acknowledged first. The device must then report
            // idle, or the update stops before anything is uploaded.
            upgradeStatus.Send(this.Con);
            if (upgradeStatus.UpgradeState == ReqUpgradeStatus.ReqUpgradeStatusEnum.confirmToExecute)
            {
                upgradeConfirm.Send(this.Con);
                upgradeStatus.Send(this.Con);
            }
            if (upgradeStatus.UpgradeState != ReqUpgradeStatus.ReqUpgradeStatusEnum.idle)
            {
                this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 1, 0, "system not idle");
                // Returns aborted, which the call above has just stored.
                return this._updateState;
            }
            if (flashFirmware)
            {
                //v1.0 update starten (slow down update timer)
                this.UpdateCounter.Commit(this.Con, 200);
                // Firmware always starts at offset 0; a failed upload or flash returns at once
                // without restoring the log backups.
                if (this.uploadUpdateFile(upgradeFirmware, upgradeFirmware.InfoDataFirmwareFile, true, 0, scale, ignoreDeviceStates) == SollelinUpdateState.aborted)
                {
                    return SollelinUpdateState.aborted;
                }
                try
                {
                    // This thread only advances the displayed reboot progress, in 11 steps 4 s
                    // apart (about 44 s). Meanwhile WaitForReboot blocks the calling thread for up
                    // to 60 s. With scale 1 the ticker moves 40 to 50, with scale 2 80 to 100.
                    // Abort stops it once the device answers, and anything thrown in this block
                    // ends the update as aborted.
                    Thread thread = new Thread(() =>
                    {
                        for (int step = 0; step <= 10; step++) //Wait 4 seconds for each retry
                        {
                            // Ticker steps at scale 1 run 40, 41 … 50; at scale 2 they run 80, 82
                            // … 100.
                            this.RefreshSollelinUpdateState(SollelinUpdateState.reboot_fw, ((scale == 1) ? 40 : 80) + (step * scale), step * 10, "reboot");
                            Thread.Sleep(4000);
                        }
                    });
                    thread.Start();
                    // Up to 60 s of polling after the 2 s initial pause, blocking this thread
                    // while the ticker advances the bar.
                    if (!WaitForReboot(60))
                    {
                        this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "reboot failed");
                        return SollelinUpdateState.aborted;
                    }
                    // Rises only if the ticker has not already gone past this value, since overall
                    // progress never falls.
                    this.RefreshSollelinUpdateState(SollelinUpdateState.reboot_fw, (scale == 1) ? 50 : 100, 100, "reboot");
                    thread.Abort();
                }
                catch
                {
                    this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "reboot failed");
                    return SollelinUpdateState.aborted;
                }
            }
            // Independent of the firmware block; with both flags set it runs after the firmware
            // reboot has completed.
            if (flashSoftware)
            {
                //v1.0 update starten (slow down update timer)
                this.UpdateCounter.Commit(this.Con, 200);
                // Software uses offset 50 at scale 1, so its upload covers 50–70; at scale 2 it
                // uses 0–40 like a lone firmware run.
                if (this.uploadUpdateFile(upgradeFirmware, upgradeFirmware.InfoDataSoftwareFile, false, (scale == 1) ? 50 : 0, scale, ignoreDeviceStates) == SollelinUpdateState.aborted)
                {
                    return SollelinUpdateState.aborted;
                }
                try
                {
                    Thread thread = new Thread(() =>
                    {
                        for (int step = 0; step <= 10; step++) //Wait 4 seconds for each retry
                        {
                            // Ticker steps at scale 1 run 90 … 100; at scale 2 they run 80, 82 …
                            // 100.
                            this.RefreshSollelinUpdateState(SollelinUpdateState.reboot_sw, ((scale == 1) ? 90 : 80) + (step * scale), step * 10, "reboot");
                            Thread.Sleep(4000);
                        }
                    });
                    thread.Start();
                    if (!WaitForReboot(60))
                    {
                        this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "reboot failed");
                        return SollelinUpdateState.aborted;
                    }
                    // Overall progress only rises, so passing 90 or 80 here leaves the ticker's
                    // higher value in place; the sub-progress of 100 is what changes.
                    this.RefreshSollelinUpdateState(SollelinUpdateState.reboot_sw, (scale == 1) ? 90 : 80, 100, "reboot");
                    thread.Abort();
                }
                catch
                {
                    this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "reboot failed");
                    return SollelinUpdateState.aborted;
                }
            }

            #region set version / counter / date
            // The date state makes WriteUpdateLog store the post-update versions in Report.
            this.RefreshSollelinUpdateState(SollelinUpdateState.date, 100, 0, "set date");
            // Uses the local PC date, not the device clock.
            this.SetUpdateDate(DateTime.Today.Day, DateTime.Today.Month, DateTime.Today.Year);

            // The logs read before flashing are stored on the device under the .bak names,
            // replacing any earlier backups.
            this.WriteFile(DAILY_LOG_BAK, dailyLog, true);
            this.WriteFile(HOURLY_LOG_BAK, hourlyLog, true);

            // Cleared before the final states; finished and idle would clear it too.
            this.IsUpdateRunning = false;
            // finished sets Report.Success; idle then ends the run.
            this.RefreshSollelinUpdateState(SollelinUpdateState.finished, 100, 0, "update successful");
            this.RefreshSollelinUpdateState(SollelinUpdateState.idle, 100, 0, "update finished");

            // The last device-state change of the run; it raises DeviceStateHandler if
            // WaitForReboot left another state.
            this.DeviceState = SollelinDeviceStateEnum.Online;
            #endregion
            return this._updateState;
        }


        /// <summary>
        /// Runs the command lines taken from the patch file.
        /// </summary>
        public override SollelinUpdateState RunPatch(RdPatchFile file)
        {
            return RunPatch(file.GetCommands());
        }

        /// <summary>
        /// Runs a patch script line by line. The first word, upper-cased, is the command; the rest
        /// of the line after the first space, trimmed, is its argument. Commands are EEPROM
        /// unlock|save, LOG on|off|encrypt, REBOOT, and SET name="value". Empty lines and unknown
        /// commands are skipped. The first exception stops the script with aborted; lines
        /// already run stay applied.
        /// </summary>
        public override SollelinUpdateState RunPatch(List<string> lines)
        {
            string cmd = null;
            string name = null;
            // Each device writes its own patch log, named after its IdentCode, in the log folder.
            LogFile log = new LogFile(Path.Combine(RdSpecialFolder.LogPath, string.Format("patch{0}.txt", this.DeviceInfo.IdentCode)));

            // Progress is 100*c/count capped at 99, so only finished reaches 100; a three-line
            // script reports 33, 66 and 99.
            int c = 0, p = 0;
            foreach (var l in lines)
            {
                c++;
                p = ((100 * c) / lines.Count);
                if (p >= 100) p = 99;
                this.RefreshSollelinUpdateState(SollelinUpdateState.execute_patch, p, 0, "execute patch");

                try
                {
                    // Empty lines are skipped after their progress has already been reported.
                    if (l.Length == 0)
                        continue;

                    // A line starting with a space has its first space at index 0 and is treated
                    // as a command word with no argument.
                    if (l.IndexOf(' ') > 0)
                    {
                        name = l.Substring(0, l.IndexOf(" ")).ToUpper().Trim();
                        cmd = l.Substring(l.IndexOf(" "), l.Length - name.Length).Trim();
                    }
                    else
                    {
                        name = l.ToUpper().Trim();
                    }

                    // Only unlock and save are acted on; any other EEPROM argument does nothing
                    // and writes no log line.
                    if (name.Equals("EEPROM"))
                    {
                        if (cmd.ToLower().Equals("unlock"))
                        {
                            this.eeprom_unlock();
                            log.WriteLine("connect eeprom data");
                        }
                        else if (cmd.ToLower().Equals("save"))
                        {
                            this.eeprom_save();
                            log.WriteLine("save eeprom data");
                        }
                    }

                    // An if/else chain; an unknown LOG argument leaves the mode as it was but
                    // still writes the mode line.
                    if (name.Equals("LOG"))
                    {
                        if (cmd.ToLower().Equals("on"))
                        {
                            log.Mode = LogFileMode.On;
                        }
                        else if (cmd.ToLower().Equals("off"))
                        {
                            log.Mode = LogFileMode.Off;
                        }
                        else if (cmd.ToLower().Equals("encrypt"))
                        {
                            log.Mode = LogFileMode.Encryted;
                        }
                        log.WriteLine("Logfile mode changed to {0}", log.Mode);
                    }
                    else if (name.Equals("REBOOT"))
                    {
                        // Neither err nor WaitForReboot's result is checked, so the script
                        // continues with the next line either way.
                        bool err = false;
                        this.RefreshSollelinUpdateState(SollelinUpdateState.execute_patch, p, 0, "reboot");
                        this.RebootDev(ref err, this._device);
                        this.WaitForReboot(30);
                    }
                    else if (name.Equals("SET"))
                    {
                        // For SET Foo.bar="12", cmd is Foo.bar="12": posA = 7, posB = 8, posC =
                        // 11, giving name Foo.bar and value 12. With no '=', IndexOf with -1
                        // throws, which also ends the patch with aborted.
                        var posA = cmd.IndexOf('=');
                        var posB = cmd.IndexOf('"', posA);
                        var posC = cmd.IndexOf('"', posB + 1);
                        if (posA < 0 || posB < 0 || posC < 0)
                        {
                            throw new FormatException();
                        }
                        // Everything before '=' is used as the name without trimming, so a space
                        // before '=' becomes part of the name.
                        var varName = cmd.Substring(0, posA);
                        var varValue = cmd.Substring(posB + 1, posC - posB - 1);
                        // The variable is resolved by name at run time and the value is committed
                        // as a string.
                        new RdVariableNG(RdCommunicationData.CreateByName(varName, this.Con)) { SetValue = varValue }.Commit(this.Con);
                        log.WriteLine("set {0}:{1}", varName, varValue);
                    }
                }
                catch (Exception)
                {
                    this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "patch failed");
                    return SollelinUpdateState.aborted;
                }
            }

            this.RefreshSollelinUpdateState(SollelinUpdateState.finished, 100, 0, "patch successful");
            this.RefreshSollelinUpdateState(SollelinUpdateState.idle, 100, 0, "");
            return SollelinUpdateState.idle;
        }

        /// <summary>
        /// Writes a fixed code to pinCode; both UpdateServiceData and the EEPROM unlock command
        /// call it before writing eeprom fields.
        /// </summary>
        private void eeprom_unlock()
        {
            this.pinCode.SetValue = 14162557;
            this.pinCode.Commit(this.Con);
        }

        /// <summary>
        /// Triggers a save and polls for the device to reset the trigger to 0; after six polls,
        /// about 6 s, it returns either way and reports nothing to the caller.
        /// </summary>
        private void eeprom_save()
        {
            this.saveParameters.SetValue = 1;
            this.saveParameters.Commit(this.Con);
            for (var i = 0; i <= 5; i++)
            {
                Thread.Sleep(1000);
                this.saveParameters.Refresh(this.Con);
                if (this.saveParameters.ActualValueAsInt == 0)
                    break;
            }
        }


        #endregion


        #region Metadata changes
        /// <summary>
        /// The three parts are separate commits read back by GetLastUpdateDate.
        /// </summary>
        public override void SetUpdateDate(int day, int month, int year) {
            CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateDay).Commit(this.Con, day);
            CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateMonth).Commit(this.Con, month);
            CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateYear).Commit(this.Con, year);
        }

        public override void SetSerialNumber(int serialNumber) {
            CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_serialNumber).Commit(this.Con, serialNumber);
        }

        public override void SetProductionDate(int day, int month, int year) {
            CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionDay).Commit(this.Con, day);
            CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionMonth).Commit(this.Con, month);
            CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionYear).Commit(this.Con, year);
        }

        public override void SetArticleNumber(int articleNumber) {
            CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_articleNumber).Commit(this.Con, articleNumber);
        }

        /// <summary>
        /// Reads day, month and year as three separate variables; any zero part returns
        /// DateTime.MinValue. Parts that are non-zero but do not form a valid date, such as month
        /// 13 or 31 February, make the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public override DateTime GetLastUpdateDate()
        {
            var dayVariable = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateDay);
            dayVariable.Refresh(this.Con);
            int day = dayVariable.ActualValueAsInt;

            var monthVariable = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateMonth);
            monthVariable.Refresh(this.Con);
            int month = monthVariable.ActualValueAsInt;

            var yearVariable = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateYear);
            yearVariable.Refresh(this.Con);
            int year = yearVariable.ActualValueAsInt;

            if (day == 0 || month == 0 || year == 0)
            {
                return DateTime.MinValue;
            }
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Same reading and zero rule as GetLastUpdateDate, over the maintenance-date variables.
        /// </summary>
        public override DateTime GetLastMaintenanceDate()
        {
            var dayVariable = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceDay);
            dayVariable.Refresh(this.Con);
            int day = dayVariable.ActualValueAsInt;

            var monthVariable = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceMonth);
            monthVariable.Refresh(this.Con);
            int month = monthVariable.ActualValueAsInt;

            var yearVariable = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceYear);
            yearVariable.Refresh(this.Con);
            int year = yearVariable.ActualValueAsInt;

            if (day == 0 || month == 0 || year == 0)
            {
                return DateTime.MinValue;
            }
            return new DateTime(year, month, day);
        }

        #endregion

        #region files
        /// <summary>
        /// Selects the file, then reads at offsets 0, 2048, 4096 … until a read reports failure,
        /// and returns the concatenated data. A file that cannot be read at all gives an empty
        /// array.
        /// </summary>
        public byte[] ReadFile(string fileName)
        {
            Logger.GetLogger(this, "ReadFile").Debug("Reading file: " + fileName);
            new ReqFileSelect(fileName).Send(this.Con);

            var content = new List<byte>();
            // Advances by a fixed 2048 per read regardless of how many bytes the read returned.
            uint offset = 0;
            var readRequest = new ReqFileRead(offset);
            readRequest.Send(this.Con);
            while (readRequest.Success)
            {
                content.AddRange(readRequest.Data);
                offset += 2048;
                readRequest = new ReqFileRead(offset);
                readRequest.Send(this.Con);
            }

            Logger.GetLogger(this, "ReadFile").Debug("Reading file done: " + fileName);
            return content.ToArray();
        }

        /// <summary>
        /// Optionally deletes the file, selects it and writes it in chunks of up to 2048 bytes:
        /// 5000 bytes go as 2048, 2048 and 904 at offsets 0, 2048 and 4096. It stops at the first
        /// failed write and only logs it; nothing is returned or thrown. Null data throws at
        /// data.Length.
        /// </summary>
        public void WriteFile(string fileName, byte[] data, bool clearBeforeWriting = true)
        {
            int offset = 0;
            int length = data.Length;
            if (clearBeforeWriting)
            {
                this.DeleteFile(fileName);
            }

            Logger.GetLogger(this, "WriteFile").Debug("Writing file: " + fileName);
            new ReqFileSelect(fileName).Send(this.Con);

            // Seeded as successful so the loop condition and the final check hold when data is
            // empty: nothing is written and success is logged.
            var writeRequest = new ReqFileWrite(new byte[0], 0);
            writeRequest.Success = true;
            while (offset < length && writeRequest.Success)
            {
                int chunkSize = Math.Min(2048, length - offset);
                writeRequest = new ReqFileWrite(data.Skip(offset).Take(chunkSize).ToArray(), offset);
                writeRequest.Send(this.Con);
                offset += chunkSize;
            }

            if (writeRequest.Success)
            {
                Logger.GetLogger(this, "WriteFile").Debug("File successfully written: " + fileName + "; ");
                return;
            }
            Logger.GetLogger(this, "WriteFile").Error("Error while writing file " + fileName + ". " + writeRequest.Result.RetState.ToString());
        }

        /// <summary>
        /// Failure is only logged; callers such as WriteFile and LoadHistory carry on.
        /// </summary>
        private void DeleteFile(string fileName)
        {
            new ReqFileSelect(fileName).Send(this.Con);
            var deleteRequest = new ReqFileDelete();
            deleteRequest.Send(this.Con);
            if (!deleteRequest.Success)
            {
                // Result can be null, so the return code is read as a nullable and logged as empty
                // in that case.
                CopReturnCode? returnCode = deleteRequest.Result == null ? (CopReturnCode?)null : deleteRequest.Result.RetState;
                Logger.GetLogger(this, "DeleteFile").Error("Error while deleting file " + fileName + ". " + returnCode.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Loads history with a progress object nobody observes.
        /// </summary>
        public override Prilatix.Base.ExtendedContainer.SerializableDictionary<string, Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint>> LoadHistory()
        {
            return LoadHistory(new Prilatix.NorvoLix.Base.ProgressStatus());
        }

        /// <summary>
        /// Lets the device export fresh daily and hourly CSV logs, reads them together with the
        /// .bak copies from the last update, and merges everything into one dictionary keyed by
        /// series name. Returns null when any step throws or the device reports the export failed.
        /// </summary>
        public override Prilatix.Base.ExtendedContainer.SerializableDictionary<string, Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint>> LoadHistory(Prilatix.NorvoLix.Base.ProgressStatus progress) {

            Prilatix.NorvoLix.Base.Diagnostics.Logger.GetLogger(this, "LoadHistory").Debug("Loading history...");

            // Sets the culture before the progress messages are read from resources; ReadLog's
            // DateTime.TryParse also uses this thread culture, since it is given none.
            this.SetThreadCulture();



            try {
                // Both bounds are minutes counted from DateTime's zero tick, truncated to UInt32.
                DateTime exportFrom = DateTime.Now.Subtract(new TimeSpan(0, 0, 1));
                UInt32 startExportFromInMin = (UInt32)TimeSpan.FromTicks(exportFrom.Ticks).TotalMinutes;
                UInt32 startExportToInMin = (UInt32)TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMinutes;


                // delete old logs
                this.DeleteFile(DAILY_LOG);
                // Removing the previous exports first means the reads below can only see files the
                // new export has written.
                this.DeleteFile(HOURLY_LOG);



                progress.Value += 10;
                progress.Msg = Prilatix.SOLLELIN.Properties.Resources.ConnectRemovingOldHistory;
                // Pause after the deletes before the export is requested.
                Thread.Sleep(2000);



                // set the time span
                var cop = new ReqExportLog(0, startExportToInMin + startExportFromInMin);
                cop.Send(this.Con);

                var status = new ReqExportStatus();
                status.Send(this.Con);

                progress.Value += 10;
                progress.Msg = Prilatix.SOLLELIN.Properties.Resources.ConnectCreatingHistoryData;

                Logger.GetLogger(this, "LoadHistory").Debug("Waiting for export of logs...");
                // Loops while the export runs or reports less than 100 percent; an Error status
                // returns null at once.
                while (status.Status == Prilatix.Cooling.CommisioningProtocol.Requests.ExportStatus.Running || status.Progress < 100) {
                    if (status.Status == Prilatix.Cooling.CommisioningProtocol.Requests.ExportStatus.Error) return null;
                    Thread.Sleep(1000);
                    status.Send(this.Con);
                }
                Logger.GetLogger(this, "LoadHistory").Debug("Export is finished");

                progress.Value += 20;
                progress.Msg = Prilatix.SOLLELIN.Properties.Resources.ConnectReadingHistoryData;

                // A file that cannot be read gives empty bytes, which ReadLog turns into an empty
                // dictionary.
                SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> dailyDictionary = this.ReadLog(this.ReadFile(DAILY_LOG));
                SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> hourlyDictionary = this.ReadLog(this.ReadFile(HOURLY_LOG));
                // The .bak copies hold the logs saved by the last successful RunUpdate.
                SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> dailyDictionary2 = this.ReadLog(this.ReadFile(DAILY_LOG_BAK));
                SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> hourlyDictionary2 = this.ReadLog(this.ReadFile(HOURLY_LOG_BAK));


                dailyDictionary = dailyDictionary.Join(dailyDictionary2);
                hourlyDictionary = hourlyDictionary.Join(hourlyDictionary2);

                // Hourly points fill gaps in the daily series: on an equal timestamp the daily
                // point is kept, and a series found only in the hourly data is copied in whole.
                if (dailyDictionary != null && hourlyDictionary != null) {
                    foreach (var hourTableKeyValuePair in hourlyDictionary) {
                        if (dailyDictionary.ContainsKey(hourTableKeyValuePair.Key)) {
                            foreach (var hourRowKeyValuePair in hourlyDictionary[hourTableKeyValuePair.Key]) {
                                if (!dailyDictionary[hourTableKeyValuePair.Key].ContainsKey(hourRowKeyValuePair.Key)) {
                                    dailyDictionary[hourTableKeyValuePair.Key][hourRowKeyValuePair.Key] = hourRowKeyValuePair.Value;
                                }
                            }
                        }
                        else {
                            dailyDictionary[hourTableKeyValuePair.Key] = hourTableKeyValuePair.Value;
                        }
                    }
                }

                Logger.GetLogger(this, "LoadHistory").Debug("...finished");

                progress.Value += 10;
                // The four steps add 10+10+20+10 = 50 to the caller's progress value.
                progress.Msg = progress.Msg = Resources.ConnectReadingHistoryDataComplete;

                return dailyDictionary;
            }
            catch (Exception ex) {
                Logger.GetLogger(this, "LoadHistory").Error("Loading history finished", ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the culture name from the language selection file, or uses en-US when the file is
        /// missing. A blank file leaves the culture unchanged, and an unknown name logs a warning
        /// and leaves it unchanged.
        /// </summary>
        private void SetThreadCulture()
        {
            string loadCulture = string.Empty;

            // load current culture info from file
            if (File.Exists(FilesAndFolders.LANGUAGE_SELECTION_FILE))
            {
                // The whole file content is used as the culture name.
                loadCulture = File.ReadAllText(FilesAndFolders.LANGUAGE_SELECTION_FILE);
            }
            else
            {
                loadCulture = "en-US";
            }

            // get culture info from string and set it on the current thread
            if (!string.IsNullOrWhiteSpace(loadCulture))
            {
                try
                {
                    CultureInfo ci = new CultureInfo(loadCulture);
                    Thread.CurrentThread.CurrentCulture = ci;
                    Thread.CurrentThread.CurrentUICulture = ci;
                }
                catch (CultureNotFoundException cex)
                {
                    Logger.GetLogger(this, "SollelinDevice").WarnFormat("Tried to set invalid culture: {0},\n{1}", loadCulture, cex);
                }
            }
        }

        /// <summary>
        /// Parses one CSV log into a dictionary of series name to timestamp-keyed points. The
        /// header's first two columns are skipped and every later column becomes a series with
        /// quotes removed. Each row's first cell is the timestamp, the second is ignored, and
        /// numeric cells fill the series in header order. Empty or null input gives an empty
        /// dictionary.
        /// </summary>
        public SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> ReadLog(byte[] logBytes)
        {
            if (logBytes == null || logBytes.Length == 0)
            {
                return new SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>>();
            }

            TimeSpan operatingTimeOffsetBeforeLastReboot = new TimeSpan();
            // Both CRLF and LF endings are split, so a trailing newline yields an empty last line
            // that fails the timestamp parse and is skipped.
            string[] lines = System.Text.Encoding.UTF8.GetString(logBytes).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

            var columns = lines[0].Split(',');

            // A header with fewer than two columns makes this size negative and throws;
            // LoadHistory catches that and returns null.
            var entryDictionaries = new KeyValuePair<string, SerializableDictionary<DateTime, HistoryPoint>>[columns.Length - 2];
            int columnsCount = 0;
            for (int i = 2; i < columns.Length; i++)
            {
                entryDictionaries[columnsCount++] = new KeyValuePair<string, SerializableDictionary<DateTime, HistoryPoint>> (columns[i].Replace("\"", ""), new SerializableDictionary<DateTime, HistoryPoint>());
            }
            // Both references are the parse time, so a row stamped an hour ago gets OperatingTime
            // -1 h and BeforeReboot true.
            DateTime operatingTimeReference = DateTime.Now;
            DateTime beforeLastRebootAt = DateTime.Now;

            for (int r = 1; r < lines.Length; r++)
            {
                var row = lines[r].Split(',');

                DateTime timestamp;
                // Rows whose first cell is not a date under the thread culture are skipped whole.
                if (DateTime.TryParse(row[0], out timestamp))
                {
                    // The offset is never changed in this method, so timestamps stay as parsed.
                    timestamp = timestamp.Add(operatingTimeOffsetBeforeLastReboot);
                    TimeSpan operatingTime = timestamp.Subtract(operatingTimeReference);

                    int columnIndex = 0;
                    // Stops at the shorter of the row and the header, so extra cells are ignored
                    // and missing cells leave their series without a point.
                    for (int i = 2; i < row.Length && columnIndex < entryDictionaries.Length; i++, columnIndex++)
                    {
                        double value;
                        // Values use invariant-culture parsing, with '.' as the decimal point,
                        // unlike the timestamps; cells that are not numbers are skipped.
                        if (double.TryParse(row[i], NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                        {
                            // Series whose name starts with the efficiency prefix are stored as
                            // fractions: a raw 85 becomes 0.85.
                            if (entryDictionaries[columnIndex].Key.StartsWith("Prilatix.logs.efficiency"))
                            {
                                value = value * 0.01;
                            }
                            HistoryPoint point = new HistoryPoint()
                            {
                                Value = value,
                                Date = timestamp,
                                OperatingTime = operatingTime
                            };
                            point.BeforeReboot = timestamp < beforeLastRebootAt ? true : false;
                            // A repeated timestamp in one series keeps the point from the later
                            // row.
                            if (entryDictionaries[columnIndex].Value.ContainsKey(timestamp))
                            {
                                entryDictionaries[columnIndex].Value[timestamp] = point;
                            }
                            else
                            {

                                entryDictionaries[columnIndex].Value.Add(timestamp, point);
                            }


                        }
                    }
                }
            }

            var logDictionary = new SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>>();
            foreach (var kvpair in entryDictionaries)
            {
                logDictionary.Add(kvpair.Key, kvpair.Value);
            }
            return logDictionary;
        }


        #region availability

        /// <summary>
        /// Delegated to DeviceInfo.
        /// </summary>
        public override bool IsUnspecified()
        {
            return this.DeviceInfo.IsUnspecified();
        }

        /// <summary>
        /// Fails and sets Error when the connected device's serial number differs from
        /// the one latched in WaitForReboot.
        /// </summary>
        public override bool DeviceCheck()
        {
            // Reads the live serial; SerialNumber still at -1 from an instance that never
            // completed WaitForReboot also fails the check.
            this.DeviceInfo.SerialNumber.Refresh(this.Con);
            if (this.DeviceInfo.SerialNumber.ActualValueAsInt != this.SerialNumber)
            {
                this.DeviceState = SollelinDeviceStateEnum.Error;
                return false;
            }

            return true;
        }

        #endregion

        

        #region get
        /// <summary>
        /// Re-reads the device on every access.
        /// </summary>
        public override int MessageCount
        {
            get
            {
                this.SystemMessageNumber.Refresh(this.Con);
                return this.SystemMessageNumber.ActualValueAsInt;
            }
        }
        #region device events/alarms
        /// <summary>
        /// Reads the four event words and returns one Event per set bit, lowest code first. Bit b
        /// of word w yields code w*32+b, so ActiveEvents1 = 0x5 gives codes 32 and 34.
        /// </summary>
        public override List<Event> LoadActiveEvents()
        {
            this.ActiveEvents0.Refresh(this.Con);
            this.ActiveEvents1.Refresh(this.Con);
            this.ActiveEvents2.Refresh(this.Con);
            this.ActiveEvents3.Refresh(this.Con);


            // GetBytes uses the machine's byte order; on a little-endian machine the BitArray then
            // lists bits from least to most significant.
            byte[] bytes0 = BitConverter.GetBytes(this.ActiveEvents0.ActualValueAsUnsignedInt);
            byte[] bytes1 = BitConverter.GetBytes(this.ActiveEvents1.ActualValueAsUnsignedInt);
            byte[] bytes2 = BitConverter.GetBytes(this.ActiveEvents2.ActualValueAsUnsignedInt);
            byte[] bytes3 = BitConverter.GetBytes(this.ActiveEvents3.ActualValueAsUnsignedInt);

            var activeEvent0 = new System.Collections.BitArray(bytes0);
            var activeEvent1 = new System.Collections.BitArray(bytes1);
            var activeEvent2 = new System.Collections.BitArray(bytes2);
            var activeEvent3 = new System.Collections.BitArray(bytes3);

            // Shared across the four loops, so each word continues the numbering where the
            // previous one ended.
            int index = 0;
            var activeEvents = new List<Event>();
            foreach (bool isActive in activeEvent0)
            {
                if (isActive)
                {
                    activeEvents.Add(
                        new Event()
                        {
                            Code = (EventCode)index,
                        });
                }
                index++;
            }

            foreach (bool isActive in activeEvent1)
            {
                if (isActive)
                {
                    activeEvents.Add(
                        new Event()
                        {
                            Code = (EventCode)index,
                        });
                }
                index++;
            }

            foreach (bool isActive in activeEvent2)
            {
                if (isActive)
                {
                    activeEvents.Add(
                        new Event()
                        {
                            Code = (EventCode)index,
                        });
                }
                index++;
            }

            foreach (bool isActive in activeEvent3)
            {
                if (isActive)
                {
                    activeEvents.Add(
                        new Event()
                        {
                            Code = (EventCode)index,
                        });
                }
                index++;
            }

            return activeEvents;
        }

        /// <summary>
        /// Builds one Alarm per pending message, reading the id and the manual-reset flag at each
        /// index; Index keeps the position so ResetEvent can address the same entry.
        /// </summary>
        public override List<Alarm> LoadAlarms() {
            var messages = new List<Alarm>();
            var messageCount = this.MessageCount;

            for (int i = 0; i < messageCount; i++) {
                var alarmId = CarelVarSpec.CreateIndexVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_systemMessageId, i);
                alarmId.Refresh(this.Con);

                var manualReset = CarelVarSpec.CreateIndexVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_systemMessageManualReset, i);
                manualReset.Refresh(this.Con);
                messages.Add(new Alarm() {
                    Code = (AlarmCode)alarmId.ActualValueAsInt,
                    ManualReset = manualReset.ActualValueAsBool,
                    Index = i
                });
            }
            return messages;
        }

        #endregion
        #region device configuration
        public override bool[] GetMessageConfig()
        {
            this.MessageConfig.Refresh(this.Con);

            // The 32 bits of the word become 32 flags, bit i at index i on a little-endian
            // machine; SetMessageConfig packs them back the same way.
            byte[] bytes0 = BitConverter.GetBytes(this.MessageConfig.ActualValueAsUnsignedInt);

            int index = 0;
            var bitarray = new System.Collections.BitArray(bytes0);
            var messageDisplayConfig = new bool[bitarray.Length];
            foreach (bool isActive in bitarray)
            {
                messageDisplayConfig[index++] = isActive;
            }
            return messageDisplayConfig;
        }

        /// <summary>
        /// relayNo 0 reads relay 1 and any other value reads relay 2. The four words are packed
        /// least significant byte first into 16 bytes, giving 128 flags where bit b of word w sits
        /// at index w*32+b, so word 1 = 0x1 sets index 32.
        /// </summary>
        public override bool[] GetOutRelayConfig(int relayNo)
        {
            byte[] newValue = new byte[16];
            uint v;

            for (int i = 0; i < 4; i++)  //Prilatix_prilatixConfigurationUI_alarmOutRelay1_0 ... _3
            {
                var rdv = relayNo == 0 ? this.AlarmOutRelay1[i] : this.AlarmOutRelay2[i];
                rdv.Refresh(this.Con);

                v = rdv.ActualValueAsUnsignedInt;

                newValue[(i * 4) + 0] = (byte)(v & 0xff);
                newValue[(i * 4) + 1] = (byte)((v >> 8) & 0xff);
                newValue[(i * 4) + 2] = (byte)((v >> 16) & 0xff);
                newValue[(i * 4) + 3] = (byte)((v >> 24) & 0xff);
            }

            int index = 0;
            var bitarray = new System.Collections.BitArray(newValue);
            bool[] relayConfig = new bool[bitarray.Length];
            foreach (bool isActive in bitarray)
            {
                relayConfig[index++] = isActive;
            }
            return relayConfig;
        }

        public override RelayLogic GetAlarmRelayLogic()
        {
            this.AlarmRelayLogic.Refresh(this.Con);
            return (RelayLogic)this.AlarmRelayLogic.ActualValueAsUnsignedInt;
        }

        public override bool GetSelftestActive()
        {
            this.SelftestActive.Refresh(this.Con);
            return this.SelftestActive.ActualValueAsBool;
        }

        /// <summary>
        /// The cast keeps only the low 8 bits, so a raw 300 would read as 44.
        /// </summary>
        public override byte GetSelftestPercentDone()
        {
            this.SelftestPercentDone.Refresh(this.Con);
            return (byte)this.SelftestPercentDone.ActualValueAsUnsignedInt;
        }

        public override bool GetSelftestFinished()
        {
            this.SelftestFinished.Refresh(this.Con);
            return this.SelftestFinished.ActualValueAsBool;
        }

        /// <summary>
        /// The setpoint is held in tenths; integer division gives whole degrees, as LoadConfig does.
        /// </summary>
        public override int GetTemperatureSetPoint()
        {
            this.TempSetpoint.Refresh(this.Con);
            return this.TempSetpoint.ActualValueAsInt / 10;
        }

        #endregion
        /// <summary>
        /// Same read as MessageCount.
        /// </summary>
        public override int GetSystemMessageNumber()
        {
            this.SystemMessageNumber.Refresh(this.Con);
            return this.SystemMessageNumber.ActualValueAsInt;
        }
        #region version
        public override string GetDeviceName()
        {
            this.DeviceInfo.DeviceName.Refresh(this.Con);
            return this.DeviceInfo.DeviceName.ActualValueAsString;
        }

        public override string GetSertialNumber()
        {
            this.DeviceInfo.SerialNumber.Refresh(this.Con);
            return this.DeviceInfo.SerialNumber.ActualValueAsString;
        }
        /// <summary>
        /// The three parts are refreshed before DeviceInfo's composed version is read.
        /// </summary>
        public override Version GetApplicationVersion()
        {
            this.DeviceInfo.ApplicationMajor.Refresh(this.Con);
            this.DeviceInfo.ApplicationMinor.Refresh(this.Con);
            this.DeviceInfo.ApplicationPatch.Refresh(this.Con);

            return this.DeviceInfo.ApplicationVersion;
        }

        public override Version GetFirmwareVersion()
        {
            this.DeviceInfo.FirmwareMajor.Refresh(this.Con);
            this.DeviceInfo.FirmwareMinor.Refresh(this.Con);
            this.DeviceInfo.FirmwarePatch.Refresh(this.Con);

            return this.DeviceInfo.FirmwareVersion;
        }

        public override Version GetHardwareVersion() {
            this.DeviceInfo.HardwareMajor.Refresh(this.Con);
            this.DeviceInfo.HardwareMinor.Refresh(this.Con);
            this.DeviceInfo.HardwarePatch.Refresh(this.Con);

            return this.DeviceInfo.HardwareVersion;
        }

        /// <summary>
        /// The display versions are not read from the device; all three return an empty Version.
        /// </summary>
        public override Version GetSoftwareDisplayVersion() {
            return new Version();
        }

        public override Version GetFirmwareDisplayVersion() {
            return new Version();
        }

        public override Version GetHardwareDisplayVersion() {
            return new Version();
        }


        #endregion
        #endregion

        #region export

        /// <summary>
        /// Packs bits into bytes, least significant bit first.
        /// </summary>
        public static byte[] BitArrayToByteArray(BitArray bits)
        {
            // Ceiling of Length/8: 32 bits give 4 bytes, 33 give 5, and 0 bits give (-1)/8+1 = 1
            // because integer division truncates toward zero.
            byte[] ret = new byte[(bits.Length - 1) / 8 + 1];
            bits.CopyTo(ret, 0);
            return ret;
        }

        /// <summary>
        /// Reads the binary event log in a single read and returns its events newest first, with
        /// times filled in relative to UpTimeStamp. Any exception while parsing is logged and, like
        /// a missing file, ends in the warning and null.
        /// </summary>
        public override List<Event> LoadEventLog()
        {
            Prilatix.NorvoLix.Base.Diagnostics.Logger.GetLogger(this, "LoadEventLog").Debug("Loading events...");

            ReqFileSelect fileSelect = new ReqFileSelect(_eventLog);
            fileSelect.Send(this.Con);

            if (fileSelect.Success)
            {
                // A single read with no offset, so only what one request returns is parsed.
                ReqFileRead readFile = new ReqFileRead();
                readFile.Send(this.Con);

                if (readFile.Success)
                {
                    BinaryReader br = new BinaryReader(new MemoryStream(readFile.Data));
                    try
                    {
                        br.BaseStream.Seek(0, SeekOrigin.Begin);

                        var loggedEvents = new List<Event>();
                        var uptimeUpdate = this.UpTimeStamp;

                        // The 6-byte header carries the entry count in its first field; the value
                        // is used as a position within the record list below.
                        byte[] buffer = br.ReadBytes(6);
                        UInt16 eventCount = Cop.ParseUInt(buffer, 0);

                        // Each record is 6 bytes: a 2-byte event code and a 4-byte minute value. A
                        // code of 0 ends the list early.
                        while (br.PeekChar() > -1)
                        {
                            buffer = br.ReadBytes(6);
                            UInt16 code = Cop.ParseUInt(buffer, 0);
                            if (code == 0)
                                break;
                            UInt32 minute = Cop.ParseUDInt(buffer, 2);
                            loggedEvents.Add(
                                new Event()
                                {
                                    Code = (EventCode)code,
                                    TimeInMin = (int)minute,
                                });
                        }

                        // The first eventCount-1 records are moved behind the rest and the list is
                        // reversed: records A B C D E with eventCount 3 become C D E A B, then B A
                        // E D C. eventCount 0 just reverses the list, and a count past the record
                        // total throws and ends in null.
                        var firstEvents = new List<Event>(loggedEvents.Take(eventCount - 1));
                        var orderedEventlog = new List<Event>(loggedEvents);
                        if (eventCount > 0)
                        {
                            orderedEventlog.RemoveRange(0, eventCount - 1);
                        }
                        orderedEventlog.AddRange(firstEvents);
                        // After the reversal the list runs newest first, which the reboot walk
                        // below relies on.
                        orderedEventlog.Reverse();

                        // Events up to and including the first system_reboot get an absolute
                        // Timestamp, UpTimeStamp plus their minute count. Every later entry in
                        // this newest-first list gets only its minute count as a TimeSpan and is
                        // flagged BeforeReboot.
                        bool beforeReboot = false;
                        foreach (var loggedEvent in orderedEventlog)
                        {
                            if (beforeReboot == false)
                            {
                                loggedEvent.Timestamp = uptimeUpdate.AddMinutes(loggedEvent.TimeInMin);
                                loggedEvent.BeforeReboot = false;

                            }
                            else
                            {
                                loggedEvent.TimeSpan = new TimeSpan(0, loggedEvent.TimeInMin, 0);
                                loggedEvent.BeforeReboot = true;
                            }

                            if (loggedEvent.Code == EventCode.system_reboot)
                            {
                                beforeReboot = true;
                            }
                        }


                        Prilatix.NorvoLix.Base.Diagnostics.Logger.GetLogger(this, "LoadEventLog").Debug("...finished");

                        return orderedEventlog;
                    }
                    catch (Exception ex)
                    {
                        Prilatix.NorvoLix.Base.Diagnostics.Logger.GetLogger(this, "LoadEventLog").Error("Loading events failed!", ex);
                    }
                    finally
                    {
                        br.Close();
                    }

                }
            }

            Prilatix.NorvoLix.Base.Diagnostics.Logger.GetLogger(this, "LoadEventLog").Warn("Eventlog does not exist");
            return null;
        }

        #endregion


        /// <summary>
        /// During an update the link is reported as good even while the device is rebooting.
        /// </summary>
        public override bool TestConnection() {
            if (this.IsUpdateRunning) return true;
            return this.Con.IsOnline;
        }

        #region commit activities
        /// <summary>
        /// Writes the code into the reset command at the message's index; the return value is
        /// always true.
        /// </summary>
        public override bool ResetEvent(int index, int code)
        {
            RdVariableNG eventReset = CarelVarSpec.CreateIndexVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageResetCmd, index);
            eventReset.Commit(this.Con, code);
            return true;
        }


        public override void SetMessageConfig(ref bool err, bool[] config)
        {
            byte[] localValues = SollelinDevice.BitArrayToByteArray(new BitArray(config));
            // Shorter arrays are zero-padded and longer ones cut to 4 bytes, so only the first 32
            // flags count: true,false,true becomes byte 0x05 and word 5.
            Array.Resize(ref localValues, 4);
            var messageConfigWord = BitConverter.ToUInt32(localValues, 0);
            this.CommitAndValidate<uint>(this.Con, this.MessageConfig, ref err, messageConfigWord);
        }

        /// <summary>
        /// The model language is taken from the variable after the commit, not from lang, and is
        /// set for BlueEPlus and Minichiller only.
        /// </summary>
        public override void SetDisplayLanguage(ref bool err, CoolingDevice device, DisplayLanguage lang) {
            this.CommitAndValidate<int>(this.Con, this.DisplayLanguage, ref err, lang);

            if (device is BlueEPlus) {
                ((BlueEPlus) device).SpecificDisplayLanguage = (BlueEplus_DisplayLanguage) this.DisplayLanguage.ActualValueAsInt;
            }
            else if (device is Minichiller) {
                ((Minichiller)device).SpecificDisplayLanguage = (BlueEplus_DisplayLanguage)this.DisplayLanguage.ActualValueAsInt;
            }
        }

        /// <summary>
        /// Three independent commits; each model field is copied from its variable after its own
        /// commit, whether or not err has been set.
        /// </summary>
        public override void SetDisplayConfig(ref bool err, CoolingDevice device, string pin, bool nfc, BlueEplus_DisplayColor color) {
            this.CommitAndValidate<string>(this.Con, this.UserPIN, ref err, pin);
            device.PIN = this.UserPIN.ActualValueAsInt;
            this.CommitAndValidate<bool>(this.Con, this.NFC, ref err, nfc);
            device.NFC = this.NFC.ActualValueAsBool;
            this.CommitAndValidate<int>(this.Con, this.DisplayColor, ref err, color);
            device.Color = (BlueEplus_DisplayColor)this.DisplayColor.ActualValueAsInt;
        }

        /// <summary>
        /// Setpoints are sent in tenths and read back with integer division, so the model holds the
        /// device's value truncated to whole degrees. ExpulsionTemp mode writes the outlet
        /// setpoint; every other mode writes the inside setpoint.
        /// </summary>
        public override void SetRegulationMode(ref bool err, CoolingDevice device, TemperatureUnit temperatureUnit, RegulationMode mode, int setpoint, int alarmTempRel) {
            this.CommitAndValidate<int>(this.Con, this.TempUnit, ref err, temperatureUnit);
            device.TempUnit = (TemperatureUnit)this.TempUnit.ActualValueAsInt;

            this.CommitAndValidate<int>(this.Con, this.RegulationOption, ref err, mode);
            device.RegulationMode = (RegulationMode)this.RegulationOption.ActualValueAsInt;

            // The relative alarm threshold is sent in tenths: 3 degrees go as 30.
            this.CommitAndValidate<int>(this.Con, this.TempInsideSetpointMaxRel, ref err, alarmTempRel * 10);
            device.TemperatureAlarmThresholdRel = this.TempInsideSetpointMaxRel.ActualValueAsInt / 10;

            // Only the setpoint written here is copied into TemperatureSetpoint; the other
            // setpoint variable stays as it was.
            if (mode == RegulationMode.ExpulsionTemp) {
                this.CommitAndValidate<int>(this.Con, this.TempOutletSetpoint, ref err, setpoint * 10);
                device.TemperatureSetpoint = this.TempOutletSetpoint.ActualValueAsInt / 10;
            }
            else {
                this.CommitAndValidate<int>(this.Con, this.TempSetpoint, ref err, setpoint * 10);
                device.TemperatureSetpoint = this.TempSetpoint.ActualValueAsInt / 10;
            }
        }

        /// <summary>
        /// Only InnerTemp writes the setpoint, and only ExternalSensor writes the
        /// external difference and limits; other modes leave these untouched.
        /// </summary>
        public override void SetRegulationMode(ref bool err, CoolingDevice device, TemperatureUnit temperatureUnit, RegulationMode mode, int setpoint, bool subnormalTempActive, int tempInsideSetpointMaxRel, int subnormalSetpoint, int diffExternalTemp, int tempMinExt, int tempMaxExt) {
            this.CommitAndValidate<int>(this.Con, this.TempUnit, ref err, temperatureUnit);
            device.TempUnit = (TemperatureUnit)this.TempUnit.ActualValueAsInt;

            this.CommitAndValidate<int>(this.Con, this.RegulationOption, ref err, mode);
            device.RegulationMode = (RegulationMode)this.RegulationOption.ActualValueAsInt;


            // Other modes still update TempUnit, RegulationOption and the subnormal or threshold
            // values below.
            if (mode == RegulationMode.InnerTemp) {
                this.CommitAndValidate<int>(this.Con, this.TempSetpoint, ref err, setpoint * 10);
                device.TemperatureSetpoint = this.TempSetpoint.ActualValueAsInt / 10;
            }
            else if (mode == RegulationMode.ExternalSensor) {
                this.CommitAndValidate<int>(this.Con, this.DiffToExternalTemp, ref err, diffExternalTemp * 10);
                device.DiffToExternalTemp = this.DiffToExternalTemp.ActualValueAsInt / 10;

                this.CommitAndValidate<int>(this.Con, this.TempMinExt, ref err, tempMinExt * 10);
                device.TempMinExt = this.TempMinExt.ActualValueAsInt / 10;

                this.CommitAndValidate<int>(this.Con, this.TempMaxExt, ref err, tempMaxExt * 10);
                device.TempMaxExt = this.TempMaxExt.ActualValueAsInt / 10;
            }

            if (subnormalTempActive) {
                this.CommitAndValidate<bool>(this.Con, this.SubnormalActive, ref err, true);
                device.SubnormalTempActive = this.SubnormalActive.ActualValueAsBool;

                // Stored as the absolute distance in tenths: setpoint 20 and subnormal 17 send
                // |−3|*10 = 30.
                var subnormalDiffTempRel = subnormalSetpoint - setpoint;
                this.CommitAndValidate<int>(this.Con, this.SubnormalSetpointMinRel, ref err, Math.Abs(subnormalDiffTempRel) * 10);
                device.SubnormalSetpointMinRel = this.SubnormalSetpointMinRel.ActualValueAsInt / 10;
            }
            else {
                this.CommitAndValidate<bool>(this.Con, this.SubnormalActive, ref err, false);
                device.SubnormalTempActive = this.SubnormalActive.ActualValueAsBool;

                // Sent as the signed distance from the setpoint: threshold 25 and setpoint 20 send
                // 50.
                var diffTempRel = tempInsideSetpointMaxRel - setpoint;
                this.CommitAndValidate<int>(this.Con, this.TempInsideSetpointMaxRel, ref err, diffTempRel * 10);
                // BlueEPlus keeps the absolute threshold (20 + 5 = 25), Minichiller the relative
                // one (5).
                if (device is BlueEPlus) {
                    device.TempInsideSetpointMaxRel = setpoint + (this.TempInsideSetpointMaxRel.ActualValueAsInt / 10);
                }
                else if (device is Minichiller) {
                    device.TempInsideSetpointMaxRel = (this.TempInsideSetpointMaxRel.ActualValueAsInt / 10);
                }
            }
        }

		/// <summary>
		/// The model name is read back from the variable after the commit.
		/// </summary>
		public override void SetDeviceName(ref bool err, CoolingDevice device, string name) {
			this.CommitAndValidate<string>(this.Con, this.DeviceInfo.DeviceName, ref err, name);

            device.Name = this.DeviceInfo.DeviceName.ActualValueAsString;
		}

        #region classic
        /// <summary>
        /// Only the alarm tolerance is written and copied back.
        /// </summary>
        public override void SetFiltermatConfig(ref bool err, CoolingDevice device, FiltermatAlarmTolerance alarmTolerance, bool newMatInserted) {
            this.CommitAndValidate<int>(this.Con, this.FiltermatAlarmLevel, ref err, alarmTolerance);

            device.FiltermatAlarmLevel = (FiltermatAlarmTolerance)this.FiltermatAlarmLevel.ActualValueAsInt;
        }

        /// <summary>
        /// Packs each relay's flags into four 32-bit words, least significant byte first, the
        /// layout GetOutRelayConfig unpacks, so a round trip keeps bit positions. Each array needs
        /// at least 121 flags to yield the 16 bytes read below; a shorter one throws
        /// IndexOutOfRangeException before any commit.
        /// </summary>
        public override void SetOutRelayConfig(ref bool err, CoolingDevice device, bool[] relay1config, bool[] relay2config) {
            byte[] valueAlarmOutRelay1 = SollelinDevice.BitArrayToByteArray(new BitArray(relay1config));
            byte[] valueAlarmOutRelay2 = SollelinDevice.BitArrayToByteArray(new BitArray(relay2config));

            for (int i = 0; i < 4; i++)  //Prilatix_prilatixConfigurationUI_alarmOutRelay1_0 ... _3
            {
                UInt32 relay1uint32 = 0;
                UInt32 relay2uint32 = 0;

                // Bytes 4i to 4i+3 become word i, low byte first.
                relay1uint32 |= (UInt32)valueAlarmOutRelay1[3 + (i * 4)] << 24;
                relay1uint32 |= (UInt32)valueAlarmOutRelay1[2 + (i * 4)] << 16;
                relay1uint32 |= (UInt32)valueAlarmOutRelay1[1 + (i * 4)] << 8;
                relay1uint32 |= (UInt32)valueAlarmOutRelay1[0 + (i * 4)];

                relay2uint32 |= (UInt32)valueAlarmOutRelay2[3 + (i * 4)] << 24;
                relay2uint32 |= (UInt32)valueAlarmOutRelay2[2 + (i * 4)] << 16;
                relay2uint32 |= (UInt32)valueAlarmOutRelay2[1 + (i * 4)] << 8;
                relay2uint32 |= (UInt32)valueAlarmOutRelay2[0 + (i * 4)];

                this.CommitAndValidate<uint>(this.Con, this.AlarmOutRelay1[i], ref err, relay1uint32);
                this.CommitAndValidate<uint>(this.Con, this.AlarmOutRelay2[i], ref err, relay2uint32);
            }

            //Update all value if all is ok
            if (!err) {
                // err is shared by all eight commits and never reset here, so an err that arrives
                // already true also keeps the model unchanged.
                device.AlarmRelay1Config = relay1config;
                device.AlarmRelay2Config = relay2config;
            }
        }

        /// <summary>
        /// Only the device is written; the model is not updated.
        /// </summary>
        public override void SetFlowWarningThreshold(ref bool err, CoolingDevice device, int waterflowAlarmThreshold) {
            this.CommitAndValidate<int>(this.Con, this.WaterflowAlarmThreshold, ref err, waterflowAlarmThreshold);
        }

        public override void SetFlowSensorReset(ref bool err, CoolingDevice device, bool resetFlowSensorManual, int resetFlowSensorNumberRestarts) {
            this.CommitAndValidate<bool>(this.Con, this.FlowSensorForceManual, ref err, resetFlowSensorManual);
            // In manual mode the restart count is forced to 2 and the passed count is ignored.
            if (resetFlowSensorManual) {
                this.CommitAndValidate<int>(this.Con, this.FlowSensorNumberRestarts, ref err, 2);
            }
            else {
                this.CommitAndValidate<int>(this.Con, this.FlowSensorNumberRestarts, ref err, resetFlowSensorNumberRestarts);
            }
        }

        /// <summary>
        /// Sets the factory-defaults trigger; GetFactoryDefsState reads it back.
        /// </summary>
        public override void SetFactoryDefs(ref bool err, CoolingDevice device) {
            this.CommitAndValidate<bool>(this.Con, this.SetFactoryDefaults, ref err, true);
        }

        public override void SetEnableSelftest(ref bool err) {
            this.CommitAndValidate<bool>(this.Con, this.EnableSelftest, ref err, true);
        }

        /// <summary>
        /// Written as a byte, read back as int into the model.
        /// </summary>
        public override void SetAlarmRelayLogic(ref bool err, CoolingDevice device, RelayLogic logic) {
            this.CommitAndValidate<byte>(this.Con, this.AlarmRelayLogic, ref err, (byte)logic);
            device.alarmRelayLogic = (RelayLogic)this.AlarmRelayLogic.ActualValueAsInt;
        }

        #endregion





        public override bool GetFactoryDefsState(ref bool err, CoolingDevice device) {
            // set factory is only a trigger - so get current value
            this.SetFactoryDefaults.Refresh(this.Con);
            return this.SetFactoryDefaults.ActualValueAsBool;
        }

        /// <summary>
        /// Writes factory data into the device eeprom: unlock, write every field, then save and
        /// reboot only when no write set err. Progress is shown under the flash_fw state at 0,
        /// 50 and 75. The run ends with aborted when a write set err, else with finished or
        /// aborted depending on whether the device answers within 30 s after the reboot.
        /// </summary>
        public override void UpdateServiceData(ref bool err, CoolingDevice deviceToUpdate, BlueEPlus serviceDataContainer) {
            RefreshSollelinUpdateState(SollelinUpdateState.flash_fw, 0, 0, "service data update");
            this.IsUpdateRunning = true;
            // unlock pin to make writing to eeprom possible
            this.eeprom_unlock();

            // Every field is committed even after an earlier one has set err, because err is
            // checked only once all writes are done.
            this.CommitAndValidate<byte>(this.Con, this.DatasetVersion, ref err, serviceDataContainer.DatasetVersion);
            this.CommitAndValidate<int>(this.Con, this.Family, ref err, serviceDataContainer.DeviceFamily);
            this.CommitAndValidate<int>(this.Con, this.Variant, ref err, serviceDataContainer.DeviceVariant);
            this.CommitAndValidate<int>(this.Con, this.CustomerOptionCode, ref err, serviceDataContainer.CustomerOptionCode);
            this.CommitAndValidate<uint>(this.Con, this.ProductionPlant, ref err, serviceDataContainer.ProductionPlant);
            this.CommitAndValidate<int>(this.Con, this.ProductionYear, ref err, serviceDataContainer.ProductionDate.Year);
            this.CommitAndValidate<byte>(this.Con, this.ProductionMonth, ref err, (byte)serviceDataContainer.ProductionDate.Month);
            this.CommitAndValidate<byte>(this.Con, this.ProductionDay, ref err, (byte)serviceDataContainer.ProductionDate.Day);
            // Convert.ToInt32 throws FormatException on a non-numeric article number; nothing in
            // this method catches it.
            this.CommitAndValidate<int>(this.Con, this.OrderNumber, ref err, Convert.ToInt32(serviceDataContainer.ArticleNo));
            this.CommitAndValidate<int>(this.Con, this.SerialNumberDeviceId, ref err, serviceDataContainer.SerialNumberDeviceId);

            // A blank work-order number is written as 0.
            if (!string.IsNullOrWhiteSpace(serviceDataContainer.WaNumber))
            {
                this.CommitAndValidate<int>(this.Con, this.WaNumber, ref err, Convert.ToInt32(serviceDataContainer.WaNumber));
            }
            else
            {
                this.CommitAndValidate<int>(this.Con, this.WaNumber, ref err, 0);
            }

            // The eeprom is saved and the device rebooted only when every write succeeded.
            if (!err)
            {
                // The second call repeats the progress value but still raises an event, because
                // its message differs.
                this.RefreshSollelinUpdateState(SollelinUpdateState.flash_fw, 50, 0, "data updated");

                this.RefreshSollelinUpdateState(SollelinUpdateState.flash_fw, 50, 0, "save eeprom");
                this.eeprom_save();
                this.RefreshSollelinUpdateState(SollelinUpdateState.flash_fw, 75, 0, "eeprom saved");

                // Reboot Device
                this.RefreshSollelinUpdateState(SollelinUpdateState.flash_fw, 75, 0, "reboot");
                // Reboots through the base class with the same err flag; WaitForReboot then
                // decides between finished and aborted.
                this.RebootDev(ref err, this._device);
                if (this.WaitForReboot(30)) {
                    // Report.Success is set here and again by the finished or aborted state that
                    // follows.
                    this.Report.Success = true;
                    this.RefreshSollelinUpdateState(SollelinUpdateState.finished, 100, 0, "service data updated");
                }
                else {
                    this.Report.Success = false;
                    this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "service data updated");
                }
                // Idle ends the run; it also clears IsUpdateRunning, which the next line sets
                // false as well.
                this.RefreshSollelinUpdateState(SollelinUpdateState.idle, 100, 0, "");
                this.IsUpdateRunning = false;
            }
            else
            {
                this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "service data update failed");
                this.RefreshSollelinUpdateState(SollelinUpdateState.idle, 100, 0, "");
            }
        }
        #endregion
    }
}
