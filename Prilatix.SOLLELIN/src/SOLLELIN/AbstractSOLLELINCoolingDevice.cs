/*
 * Abstract base for a cooling device reached through the IConnection held in Con. Most operations
 * are abstract. The concrete members read or write device variables that subclasses supply through
 * the protected abstract properties: they refresh the variable over Con and then read its
 * ActualValue. Writes go through CommitAndValidate, which commits a value, reads it back and
 * raises the caller's err flag on a mismatch. StartMeasurement drives periodic polling by wiring a
 * timer to the abstract Measure.
 */
using Prilatix.Base.ExtendedContainer;
using Prilatix.Cooling.CommisioningProtocol;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Base.Firmware;
using Prilatix.NorvoLix.Model.Devices;
using System;
using System.Timers;
using System.Collections.Generic;

namespace Prilatix.SOLLELIN {
    /// <summary>
    /// provides all public methods for a device using SOLLELIN commands.
    /// </summary>
    public abstract class AbstractSOLLELINCoolingDevice {
        /// <summary>
        /// TimeDifference measures from this fixed reference.
        /// </summary>
        protected readonly DateTime MIN_TIMESTAMP = new DateTime(2000, 01, 01);

        public IConnection Con;

        /// <summary>
        /// Each read refreshes SystemMessageNumber, so every get costs a round trip over Con.
        /// </summary>
        public virtual int MessageCount {
            get {
                this.SystemMessageNumber.Refresh(this.Con);
                return this.SystemMessageNumber.ActualValueAsInt;
            }
        }

        /// <summary>
        /// calculates UpTimeStamp from UpTimeMinutes and current time. This is safer than to simply trust in the device clock.
        /// </summary>
        public DateTime UpTimeStamp {
            get {
                this.UpTimeMinutes.Refresh(this.Con);
                // Drops seconds and fractions of the current local time, so the result is accurate
                // to the minute. For example, at 10:37:45 with 100 uptime minutes: 10:37:00 minus
                // 1:40 gives 08:57:00.
                var dt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);

                // TimeSpan(days, hours, minutes, seconds): only the minutes slot is filled from
                // the device value.
                return dt.Subtract(new TimeSpan(0, 0, this.UpTimeMinutes.ActualValueAsInt, 0));
            }
        }

        public virtual SollelinDeviceStateEnum DeviceState { get; set; }

        public virtual RdUpdateReport Report { get; set; }

        public virtual event EventHandler<SollelinDeviceStateEventArgs> DeviceStateHandler;

        public event Action ConnectionLost;
        /// <summary>
        /// Removes every subscriber of ConnectionLost at once.
        /// </summary>
        public void ClearConnectionLostHandlers() {
            this.ConnectionLost = null;
        }

        /// <summary>
        /// Its (object, EventArgs) signature matches EventHandler. Both arguments are ignored, and
        /// ConnectionLost is raised only when at least one subscriber exists.
        /// </summary>
        public void ConOnConnectionTimeoutHandler(object sender, EventArgs eventArgs) {
            if (ConnectionLost != null)
                ConnectionLost();
        }

        public DateTime LastRebootTimeStamp {
            get {
                this.SecondsSinceReboot.Refresh(this.Con);

                // Unlike UpTimeStamp, the current time is not truncated, so the result keeps
                // second precision. A value of 3600 gives now minus one hour.
                return DateTime.Now.Subtract(new TimeSpan(0, 0, 0, this.SecondsSinceReboot.ActualValueAsInt));
            }
        }

        public TimeSpan TimeDifference {
            get {
                // Span from MIN_TIMESTAMP to UpTimeStamp. Reading it therefore refreshes
                // UpTimeMinutes from the device.
                return this.UpTimeStamp.Subtract(this.MIN_TIMESTAMP);
            }
        }
        /// <summary>
        /// Holds -1 until a value is assigned.
        /// </summary>
        private int _serialNumber = -1;
        public int SerialNumber {
            get {
                return _serialNumber;
            }
            set {
                _serialNumber = value;
            }
        }
        /// <summary>
        /// StartMeasurement sets this to true.
        /// </summary>
        protected bool _isMeasuring = false;
        protected System.Timers.Timer _timer;
        protected List<ValueDefinition> _measuringDefs;
        protected CoolingDevice _device;
        /// <summary>
        /// LoadValues refreshes only the definitions present as keys here.
        /// </summary>
        public IDictionary<ValueDefinition, AbstractSOLLELINVariable> Values;

        public event EventHandler<UpdateProgressEventArgs> UpdateProgressHandler;

        /// <summary>
        /// Raises UpdateProgressHandler with this object as sender. It does nothing when there are
        /// no subscribers.
        /// </summary>
        protected void ReportUpdate(UpdateProgressEventArgs e) {
            if (UpdateProgressHandler != null) {
                UpdateProgressHandler(this, e);
            }
        }

        /// <summary>
        /// intervall is in seconds; for example, 5 becomes 5000 ms. Any running timer is stopped
        /// first, and then a new one replaces it. With the default AutoReset, Measure fires
        /// repeatedly on thread-pool threads. A value of 0 or less makes the Interval setter throw
        /// ArgumentException. device and defs are stored in _device and _measuringDefs before the
        /// timer starts.
        /// </summary>
        public void StartMeasurement(CoolingDevice device, int intervall, List<ValueDefinition> defs) {
            this.StopMeasurement();
            this._timer = new Timer();
            this._timer.Interval = 1000 * intervall;
            this._timer.Elapsed += new ElapsedEventHandler(this.Measure);
            this._device = device;
            this._measuringDefs = defs;
            _isMeasuring = true;
            this._timer.Start();
        }

        /// <summary>
        /// Only stops the timer; it is neither disposed nor detached from Measure. The null check
        /// makes a call before any StartMeasurement harmless.
        /// </summary>
        public void StopMeasurement() {
            if (this._timer != null) {
                this._timer.Stop();
            }

        }

        /// <summary>
        /// Subclasses supply these device variables, which the concrete members use.
        /// </summary>
        protected abstract AbstractSOLLELINVariable RemoteControlMode { get; }

        protected abstract AbstractSOLLELINVariable UpTimeMinutes { get; }

        protected abstract AbstractSOLLELINVariable RebootDevice { get; }

        protected abstract AbstractSOLLELINVariable SecondsSinceReboot { get; }

        protected abstract AbstractSOLLELINVariable UserPIN { get; }

        protected abstract AbstractSOLLELINVariable SystemMessageNumber { get; }

        public void SetRemoteControlMode(ref bool err, CoolingDevice device, RemoteControlModeOption remoteControlMode) {
            // Passes the option boxed as object, with T fixed to int, so CommitAndValidate both
            // casts it to int and converts the read-back value to int for comparison.
            this.CommitAndValidate<int>(this.Con, this.RemoteControlMode, ref err, remoteControlMode);
        }

        /// <summary>
        /// Sends setValue, refreshes rdVar and compares setValue against rdVar.ActualValue
        /// converted to T. err is only ever set to true here, never cleared, so callers can chain
        /// several writes and check the flag once. (T)setValue throws InvalidCastException if
        /// setValue does not unbox to T.
        /// </summary>
        protected void CommitAndValidate<T>(IConnection Con, AbstractSOLLELINVariable rdVar, ref bool err, object setValue) {
            rdVar.Commit(Con, setValue);
            var v = rdVar.Refresh(Con);
            var v2 = (T)setValue;
            var v3 = default(T);

            // Only int, long, bool, string, uint and byte are converted. For any other T, v3 stays
            // default(T) and is compared as such.
            if (typeof(T).Equals(typeof(Int32))) {
                v3 = (T)(object)Convert.ToInt32(rdVar.ActualValue);
            } else if (typeof(T).Equals(typeof(Int64))) {
                v3 = (T)(object)Convert.ToInt64(rdVar.ActualValue);
            } else if (typeof(T).Equals(typeof(Boolean))) {
                v3 = (T)(object)Convert.ToBoolean(rdVar.ActualValue);
            } else if (typeof(T).Equals(typeof(string))) {
                v3 = (T)(object)Convert.ToString(rdVar.ActualValue);
            } else if (typeof(T).Equals(typeof(uint))) {
                v3 = (T)(object)Convert.ToUInt32(rdVar.ActualValue);
            } else if (typeof(T).Equals(typeof(byte))) {
                v3 = (T)(object)Convert.ToByte(rdVar.ActualValue);
            }

            // Uses the boxed Equals of T. For example, with T = bool, setValue true and a
            // read-back of 0, Convert.ToBoolean gives false, so err becomes true.
            if (!v2.Equals(v3))
                err = true;
        }

        /// <summary>
        /// The PIN is refreshed from the device on every call and compared as an int.
        /// </summary>
        public bool VerifyUserPin(int userPin) {
            this.UserPIN.Refresh(this.Con);

            return this.UserPIN.ActualValueAsInt == userPin;
        }

        /// <summary>
        /// fires refresh on all values in list
        /// </summary>
        /// <param name="defs">List of ValueDefinitions</param>
        public void LoadValues(List<ValueDefinition> defs) {
            // The catch covers a null Values or a null defs, and also any NullReferenceException
            // raised inside Refresh. Each is logged as the same warning, and the loop stops at
            // that point.
            try {
                foreach (var def in defs) {
                    // Definitions without an entry in Values are skipped without notice.
                    if (this.Values.ContainsKey(def)) {
                        Values[def].Refresh(this.Con);
                    }
                }
            } catch (NullReferenceException) {
                Logger.GetLogger(this, "AbstractSOLLELINDevice").Warn("No values defined.");
            }
        }

        public abstract bool[] GetMessageConfig();

        public abstract void SetMessageConfig(ref bool err, bool[] config);

        /// <summary>
        /// Returns true if device is in the unspecified state, for instance after power outage during factory reset process.
        /// </summary>
        public abstract bool IsUnspecified();

        /// <summary>
        /// Resets device via serial connection.
        /// </summary>
        public void RebootDev(ref bool err, CoolingDevice device) {
            // Writes true to RebootDevice and reads it back as a bool, so a read-back other than
            // true marks err.
            this.CommitAndValidate<bool>(this.Con, this.RebootDevice, ref err, true);
        }

        public abstract void SetArticleNumber(int articleNumber);

        public abstract void SetProductionDate(int day, int month, int year);

        public abstract void SetSerialNumber(int serialNumber);

        public abstract void SetUpdateDate(int day, int month, int year);

        public abstract Version GetApplicationVersion();

        public abstract Prilatix.NorvoLix.Model.Devices.RelayLogic GetAlarmRelayLogic();

        public abstract string GetDeviceName();

        public abstract bool GetFactoryDefsState(ref bool err, CoolingDevice device);

        public abstract Version GetFirmwareDisplayVersion();

        public abstract Version GetFirmwareVersion();

        public abstract Version GetHardwareDisplayVersion();

        public abstract Version GetHardwareVersion();

        public abstract DateTime GetLastMaintenanceDate();

        public abstract DateTime GetLastUpdateDate();

        public abstract bool[] GetOutRelayConfig(int relayNo);

        public abstract bool GetSelftestActive();

        public abstract bool GetSelftestFinished();

        public abstract byte GetSelftestPercentDone();

        public abstract string GetSertialNumber();

        public abstract int GetSystemMessageNumber();

        public abstract Version GetSoftwareDisplayVersion();

        public abstract int GetTemperatureSetPoint();

        public abstract SollelinUpdateState RunPatch(List<string> lines);

        public abstract SollelinUpdateState RunPatch(RdPatchFile file);

        public abstract SollelinUpdateState RunUpdate(RdFileBase upgradeFile, bool flashFirmware, bool flashSoftware, bool flashFirmwareDisplay);

        public abstract SollelinUpdateState RunUpdate(RdFileBase upgradeFile, bool flashFirmware, bool flashSoftware, bool flashFirmwareDisplay, bool ignoreDeviceStates);

        public abstract void SetAlarmRelayLogic(ref bool err, CoolingDevice device, RelayLogic logic);

        public abstract void SetDeviceName(ref bool err, CoolingDevice device, string name);

        public abstract void SetDisplayConfig(ref bool err, CoolingDevice device, string pin, bool nfc, BlueEplus_DisplayColor color);

        public abstract void SetDisplayLanguage(ref bool err, CoolingDevice device, DisplayLanguage lang);

        public abstract void SetEnableSelftest(ref bool err);

        public abstract void SetFactoryDefs(ref bool err, CoolingDevice device);

        public abstract void SetFiltermatConfig(ref bool err, CoolingDevice device, FiltermatAlarmTolerance alarmTolerance, bool newMatInserted);

        public abstract void SetFlowSensorReset(ref bool err, CoolingDevice device, bool resetFlowSensorManual, int resetFlowSensorNumberRestarts);

        public abstract void SetFlowWarningThreshold(ref bool err, CoolingDevice device, int waterflowAlarmThreshold);

        public abstract void SetOutRelayConfig(ref bool err, CoolingDevice device, bool[] relay1config, bool[] relay2config);

        public abstract void SetRegulationMode(ref bool err, CoolingDevice device, TemperatureUnit temperatureUnit, RegulationMode mode, int setpoint, bool subnormalTempActive, int tempInsideSetpointMaxRel, int subnormalSetpoint, int diffExternalTemp, int tempMinExt, int tempMaxExt);

        public abstract void SetRegulationMode(ref bool err, CoolingDevice device, TemperatureUnit temperatureUnit, RegulationMode mode, int setpoint, int alarmTempRel);

        public abstract void UpdateServiceData(ref bool err, CoolingDevice deviceToUpdate, BlueEPlus serviceDataContainer);

        public abstract bool WaitForReboot(int timeoutInSeconds);

        public abstract void LoadConfig(CoolingDevice device);

        public abstract void LoadDeviceInfo();

        public abstract List<Event> LoadEventLog();

        public abstract SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> LoadHistory();

        public abstract SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> LoadHistory(ProgressStatus progress);

        public abstract void LoadValues(CoolingDevice device);

        public abstract bool ResetEvent(int index, int code);

        public abstract bool OpenConnection();

        public abstract bool DeviceCheck();

        public abstract bool TestConnection();

        public abstract void CloseConnection();

        public abstract void ForceCloseConnection();

        public abstract List<Event> LoadActiveEvents();

        public abstract List<Alarm> LoadAlarms();

        /// <summary>
        /// Its signature matches ElapsedEventHandler, which is how StartMeasurement attaches it to
        /// the timer.
        /// </summary>
        public abstract void Measure(object sender, System.Timers.ElapsedEventArgs e);
    }
}
