/*
 * Reads and writes the cooling device's variables over the connection Con. Each read calls Refresh
 * before using ActualValue, and most setters use CommitAndValidate and then copy the value read
 * back, not the requested one, into the passed CoolingDevice model. Private helpers reset and read
 * per-target update counters, split 64-word chunks into two 32-word writes, and drive the
 * parameter save. Certificate upload clears both slots, polls network state, uploads, then waits
 * for a slot to be accepted and checks the CRC. Bitfield readers unpack 32-bit words into bool
 * arrays or event and alarm lists, and the relay setter packs them back.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Prilatix.Cooling.CommisioningProtocol;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.SOLLELIN.SC
{
    public partial class SollelinDeviceSC : AbstractSOLLELINCoolingDevice
    {
        /// <summary>
        /// Forces the processed counter of the chosen target back to 0 by switching its counter to
        /// forced mode and writing 0. Any target other than sw_controller or certificate takes the
        /// display branch.
        /// </summary>
        private void ResetUpdateResetCounter(SC_FileToUpdate device)
        {
            if (device == SC_FileToUpdate.sw_controller)
            {
                // Mode must be set to forcedVal before the value is written, so that the 0 in the
                // next line is taken as the counter value.
                ControllerUpdateProcessedCounterForcedCMD.Commit(this.Con, SC_UpdateProcessedCounterMode.forcedVal);
                ControllerUpdateProcessedCounterForcedVAL.Commit(this.Con, 0);
                ControllerUpdateProcessedCMD.Commit(this.Con, SC_UpdateCMD.inactive);
            }
            // reset counter for generic file update
            else if (device == SC_FileToUpdate.certificate)
            {
                CertificateUpdateProcessedCounterForcedCMD.Commit(this.Con, SC_UpdateProcessedCounterMode.forcedVal);
                CertificateUpdateProcessedCounterForcedVAL.Commit(this.Con, 0);
                CertificateUpdateProcessedCMD.Commit(this.Con, SC_UpdateCMD.inactive);
            }
            else
            {
                // In the display branch the counter mode is put back to autoIncrement after
                // forcing 0, instead of committing an inactive command as the other two branches
                // do.
                DisplayUpdateProcessedCounterForcedCMD.Commit(this.Con, SC_UpdateProcessedCounterMode.forcedVal);
                DisplayUpdateProcessedCounterForcedVAL.Commit(this.Con, 0);
                DisplayUpdateProcessedCounterForcedCMD.Commit(this.Con, SC_UpdateProcessedCounterMode.autoIncrement);
            }
        }

		/// <summary>
		/// Refreshes first, so the result is the device's current processed counter for the target.
		/// The display counter is read for any target other than sw_controller and certificate.
		/// </summary>
		private int GetUpdateCounter(SC_FileToUpdate device)
		{
			int counter;

            if (device == SC_FileToUpdate.sw_controller)
            {
                ControllerUpdateProcessedCounter.Refresh(this.Con);
                counter = ControllerUpdateProcessedCounter.ActualValueAsInt;
            }
            else if (device == SC_FileToUpdate.certificate)
            {
                CertificateUpdateProcessedCounter.Refresh(this.Con);
                counter = CertificateUpdateProcessedCounter.ActualValueAsInt;
            }
            else
            {
                DisplayUpdateProcessedCounter.Refresh(this.Con);
                counter = DisplayUpdateProcessedCounter.ActualValueAsInt;
            }

			return counter;
		}
		/// <summary>
		/// Sends the first 32 words to chunk0 and words 32–63 to chunk1 of the chosen target. Words
		/// past 64 are dropped. A shorter chunk gives shorter arrays, because Skip and Take do not
		/// throw: 40 words become 32 and 8, and 20 words become 20 and 0.
		/// </summary>
		private void WriteChunk(SC_FileToUpdate device, uint[] chunk)
		{
			var chunk0raw = chunk.Skip(0).Take(32).ToArray();
			var chunk1raw = chunk.Skip(32).Take(32).ToArray();
			if (device == SC_FileToUpdate.sw_controller)
			{
				chunk0.Commit(Con, chunk0raw);
				chunk1.Commit(Con, chunk1raw);
			} else if (device == SC_FileToUpdate.certificate) {
				chunk0certificate.Commit(Con, chunk0raw);
				chunk1certificate.Commit(Con, chunk1raw);
			}
			else
			{
				chunk0display.Commit(Con, chunk0raw);
				chunk1display.Commit(Con, chunk1raw);
			}
		}

        private void eeprom_unlock()
        {
            // Commits a fixed constant to pinCode. The value is used as it stands.
            pinCode.SetValue = 0xD81A7D;
            pinCode.Commit(this.Con);
        }

        /// <summary>
        /// Requests a save by writing 1, then polls once per second up to six times (i from 0 to 5)
        /// and stops as soon as the flag reads 0. If it never reads 0, the method returns after
        /// about six seconds without reporting anything.
        /// </summary>
        private void eeprom_save()
        {
            saveParameters.SetValue = 1;
            saveParameters.Commit(this.Con);
            for (var i = 0; i <= 5; ++i)
            {
                Thread.Sleep(1000);
                saveParameters.Refresh(this.Con);
                if (saveParameters.ActualValueAsInt == 0)
                    break;
            }
        }

		public SollelinUpdateState UpdateCertificate(MemoryStream ms, SmallCapacity device)
        {
            // Both slots are cleared first, so the later wait for checkedAndOk is not satisfied by
            // an old certificate.
            ClearOldCertificates();
            GetNetworkStates(device);
            // wait until the device is ready to receive a smallest certificate
            while (device.network_state.certificate1_available != SC_Network_State.disabledOrNotChecked &&
                    device.network_state.certificate2_available != SC_Network_State.disabledOrNotChecked)
            {
                // Polls with no delay and no timeout. The loop ends once either slot reports
                // disabledOrNotChecked.
                GetNetworkStates(device);
            }

            // uploadFile returns idle (Ready) on success; any other result is reported as an
            // invalid certificate.
            var result = uploadFile(ms, SC_FileToUpdate.certificate, false, "", SollelinUpdateState.finished, SollelinUpdateState.finished, 0, 0, "certificate");
            if (result != SollelinUpdateState.idle)
            {
                return SollelinUpdateState.CERTIFICATE_INVALID;
            }

            // This waits until either slot reports finished; a certificate that no slot finishes
            // within 60 seconds is reported as invalid.
            DateTime checkTimeout = DateTime.Now.AddSeconds(60);
            while (device.network_state.certificate1_available != SC_Network_State.checkedAndOk &&
                   device.network_state.certificate2_available != SC_Network_State.checkedAndOk)
            {
                if (DateTime.Now > checkTimeout)
                    return SollelinUpdateState.CERTIFICATE_INVALID;
                GetNetworkStates(device);
            }

            // Writes the network state after the upload to afterCertUpload.xml.
            SerializeObject(device.network_state, "afterCertUpload.xml");
            // ms.ToArray covers the whole stream, whatever its position, so the CRC is over every
            // byte uploaded from it. A mismatch throws instead of returning a state.
            if (MopCRC.NorvirenComputeChecksum32(ms.ToArray()) != device.network_state.CertificateUpdateFeedbackCertCrc32)
            {
                throw new Exception("Device replied the wrong crc32 for the certificate");
            }

            return SollelinUpdateState.finished;
        }

        public void ClearOldCertificates()
        {
            Certificate_Clear.Commit(Con, SC_Network_Certificate.clearBoth);
        }
        
        /// <summary>
        /// Clears the active certificate. If the device reports it has no real-time clock, it also
        /// writes the current UTC time as whole seconds since 1970-01-01 (fractions truncated by
        /// the int cast).
        /// </summary>
        public void ApplyNewCertificate()
        {
            Certificate_Clear.Commit(Con, SC_Network_Certificate.clearActive);
            var seconds_since_epoch = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            IsRealtime.Refresh(Con);
            if (!IsRealtime.ActualValueAsBool)
                Overwrite_seconds_since_epoch.Commit(Con, seconds_since_epoch);
        }

		/// <summary>
		/// Each of the three date fields is committed separately through a newly created variable,
		/// in the order day, month, year.
		/// </summary>
		public override void SetUpdateDate(int day, int month, int year)
		{
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateDay).Commit(this.Con, day);
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateMonth).Commit(this.Con, month);
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateYear).Commit(this.Con, year);
        }

		public override void SetSerialNumber(int serialNumber)
		{
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_serialNumber).Commit(this.Con, serialNumber);
        }

		public override void SetProductionDate(int day, int month, int year)
		{
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionDay).Commit(this.Con, day);
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionMonth).Commit(this.Con, month);
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionYear).Commit(this.Con, year);
		}

		public override void SetArticleNumber(int articleNumber)
		{
            SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_articleNumber).Commit(this.Con, articleNumber);
        }

		/// <summary>
		/// Reads day, month and year separately. If any of them is 0, it returns DateTime.MinValue
		/// as the "never set" value. Other out-of-range values, such as month 13, make the DateTime
		/// constructor throw ArgumentOutOfRangeException.
		/// </summary>
		public override DateTime GetLastUpdateDate()
		{
            RdVariableSC day = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateDay);
            day.Refresh(this.Con);
            var d = day.ActualValueAsInt;
            RdVariableSC month = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateMonth);
            month.Refresh(this.Con);
            var m = month.ActualValueAsInt;
            RdVariableSC year = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastUpdateYear);
            year.Refresh(this.Con);
            var y = year.ActualValueAsInt;

            if (d == 0 || m == 0 || y == 0)
                return DateTime.MinValue;

            return new DateTime(y, m, d);
		}

		/// <summary>
		/// Same rules as GetLastUpdateDate, applied to the three maintenance-date variables.
		/// </summary>
		public override DateTime GetLastMaintenanceDate()
		{
            RdVariableSC day = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceDay);
            day.Refresh(this.Con);
            var d = day.ActualValueAsInt;
            RdVariableSC month = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceMonth);
            month.Refresh(this.Con);
            var m = month.ActualValueAsInt;
            RdVariableSC year = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_lastMaintenanceYear);
            year.Refresh(this.Con);
            var y = year.ActualValueAsInt;

            if (d == 0 || m == 0 || y == 0)
                return DateTime.MinValue;

            return new DateTime(y, m, d);
        }

        public override bool IsUnspecified()
        {
            return DeviceInfo.IsUnspecified();
        }

        /// <summary>
        /// Compares the serial number read from the device with the stored SerialNumber. A mismatch
        /// sets DeviceState to Error. A match returns true but does not change DeviceState.
        /// </summary>
        public override bool DeviceCheck()
        {
            DeviceInfo.SerialNumber.Refresh(Con);
            if (DeviceInfo.SerialNumber.ActualValueAsInt != SerialNumber)
            {
                this.DeviceState = SollelinDeviceStateEnum.Error;
                return false;
            }
            return true;
        }

        /// <summary>
        /// These overrides hand the base class the backing variables of this device.
        /// </summary>
        protected override AbstractSOLLELINVariable RemoteControlMode
        {
            get
            {
                return _remoteControlMode;
            }
        }

        protected override AbstractSOLLELINVariable RebootDevice
        {
            get
            {
                return _rebootDev;
            }
        }

        protected override AbstractSOLLELINVariable UpTimeMinutes
        {
            get
            {
                return _uptimeMinutes;
            }
        }

        protected override AbstractSOLLELINVariable SecondsSinceReboot
        {
            get
            {
                return _secondsSinceReboot;
            }
        }

        protected override AbstractSOLLELINVariable SystemMessageNumber
        {
            get
            {
                return this._systemMessage;
            }
        }

        protected override AbstractSOLLELINVariable UserPIN
        {
            get
            {
                return _userPIN;
            }
        }

        /// <summary>
        /// Decodes four 32-bit words into one event per set bit, with code = word index × 32 + bit
        /// position. For example, bit 3 of ActiveEvents1 gives EventCode 35. BitArray reads each
        /// byte least significant bit first, and BitConverter.GetBytes follows host byte order, so
        /// this numbering holds on little-endian hosts.
        /// </summary>
        public override List<Event> LoadActiveEvents()
        {
            ActiveEvents0.Refresh(Con);
            ActiveEvents1.Refresh(Con);
            ActiveEvents2.Refresh(Con);
            ActiveEvents3.Refresh(Con);

            var a = BitConverter.GetBytes(ActiveEvents0.ActualValueAsUnsignedInt);
            var b = BitConverter.GetBytes(ActiveEvents1.ActualValueAsUnsignedInt);
            var c = BitConverter.GetBytes(ActiveEvents2.ActualValueAsUnsignedInt);
            var d = BitConverter.GetBytes(ActiveEvents3.ActualValueAsUnsignedInt);

            var bits0 = new BitArray(a);
            var bits1 = new BitArray(b);
            var bits2 = new BitArray(c);
            var bits3 = new BitArray(d);

            // bitIndex is shared across all four loops, so numbering continues from 32, 64 and 96
            // rather than restarting.
            var bitIndex = 0;
            var eventList = new List<Event>();
            foreach (var bit in bits0)
            {
                if ((bool)bit)
                {
                    eventList.Add(new Event() { Code = (EventCode)bitIndex });
                }
                bitIndex++;
            }

            foreach (var bit in bits1)
            {
                if ((bool)bit)
                {
                    eventList.Add(new Event() { Code = (EventCode)bitIndex });
                }
                bitIndex++;

            }

            foreach (var bit in bits2)
            {
                if ((bool)bit)
                {
                    eventList.Add(new Event() { Code = (EventCode)bitIndex });
                }
                bitIndex++;
            }

            foreach (var bit in bits3)
            {
                if ((bool)bit)
                {
                    eventList.Add(new Event() { Code = (EventCode)bitIndex });
                }
                bitIndex++;
            }
            return eventList;
        }

        /// <summary>
        ///SMALL CAPACITY
        /// Message page:
        /// Bit 0...5 (6):		<MessageCode> {MessageCode.NONE, MessageCode.TEMP_PROBE_IN, MessageCode.TEMP_PROBE_OUT, MessageCode.SUPPLY_TEMP,
        ///						MessageCode.TEMP_SETPOINT_MAX_EXTERNAL, MessageCode.TEMP_SETPOINT_MIN_EXTERNAL, MessageCode.WATER_FAULT,
        ///						MessageCode.WATER_SHARE, MessageCode.TEMP_LOW, MessageCode.COM_FAULT, MessageCode.DIRT_FILTER, MessageCode.SELF_TEST}
        ///	Bit 6 (1):			<AlarmState> {AlarmState.RESET, AlarmState.SET}
        ///	Bit 7 (1):			unused
        ///	Bit 8...9 (2):		<AlarmVisibility> {AlarmVisibility.VISIBLE, AlarmVisibilityAlarmVisibility.CLOUD, AlarmVisibility.INVISIBLE}
        ///	Bit 10...11 (2):	<AlarmType> {AlarmType.AUTO_RESET, AlarmType.MAN_RESET}
        ///	Bit 12...15 (4):	empty: (99)
        /// </summary>
        /// <returns></returns>
        public override List<Alarm> LoadAlarms()
        {
            var alarms = new List<Alarm>();

            // Only the first MessageCount entries of the page are decoded. A count larger than the
            // page, or below zero, makes Array.Copy throw.
            int currMessageCnt = MessageCount;
            SystemMessage_Page.Refresh(Con);
            ushort[] msgPage = (ushort[])SystemMessage_Page.ActualValue;

            var filteredMessages = new ushort[currMessageCnt];
            Array.Copy(msgPage, filteredMessages, currMessageCnt);

            var index = 1;
            foreach (var message in filteredMessages)
            {
                // Example: message 0x0447 gives code 7 (low six bits), state 1 (bit 6) and type 1
                // (bits 10–11), so ManualReset is true. Any nonzero type counts as manual reset.
                var code = (AlarmCode)(message & 0x3F);
                var state = (message >> 6) & 0x1;
                var type = (message >> 10) & 0x3;

                alarms.Add(new Alarm()
                {
                    Code = code,
                    ManualReset = type == 0 ? false : true,
                    Index = index++
                });
            }
            return alarms;
        }
		
		/// <summary>
		/// System message configuration. Numbers of messages 0 to 29
		/// </summary>
		/// <returns></returns>
		public override bool[] GetMessageConfig()
        {
            MessageConfigLO.Refresh(Con);
            MessageConfigHI.Refresh(Con);

            // LO fills bits 0–31 and HI fills bits 32–63 of a 64-bit value, so the returned array
            // has 64 entries. For example, HI = 1 sets messageConfig[32].
            var a = BitConverter.GetBytes((ulong)MessageConfigLO.ActualValueAsUnsignedInt + ((ulong)MessageConfigHI.ActualValueAsUnsignedInt << 32));
            int i = 0;
            var bits = new BitArray(a);
            var messageConfig = new bool[bits.Length];
            foreach (var bit in bits)
            {
                messageConfig[i++] = (bool)bit;
            }

            return messageConfig;
        }
		
        /// <summary>
        /// relay configuration --> 32 bit array
        /// </summary>
        /// <param name="relayNo">0 or 1</param>
        /// <returns></returns>
        public override bool[] GetOutRelayConfig(int relayNo)
        {
            // read relay configuration
            var relayBytes = new byte[8];
            // Any relayNo other than 0 selects relay 2. Word r fills bytes r×4 to r×4+3 in
            // explicit little-endian order, so entry r×32 + n is bit n of word r on any host. For
            // example, word 1 equal to 1 sets relayConfig[32].
            for (var r = 0; r < 2 ; r++)
            {
                var relay = relayNo == 0 ? this.AlarmOutRelay1[r] : this.AlarmOutRelay2[r];
                relay.Refresh(this.Con);
                var relayWord = relay.ActualValueAsUnsignedInt;

                relayBytes[(r*4)] = (byte)(relayWord & 0xFF);
                relayBytes[(r*4) + 1] = (byte)((relayWord >> 8) & 0xFF);
                relayBytes[(r*4) +2] = (byte)((relayWord >> 16) & 0xFF);
                relayBytes[(r*4) +3] = (byte)((relayWord >> 24) & 0xFF);
            }

            var i = 0;
            var bits = new BitArray(relayBytes);
            var relayConfig = new bool[bits.Length];
            
            foreach (var bit in bits)
            {
                relayConfig[i++] = (bool)bit;
            }

            return relayConfig;
        }

        public override RelayLogic GetAlarmRelayLogic()
        {
            AlarmRelayLogic.Refresh(Con);
            return (RelayLogic)AlarmRelayLogic.ActualValueAsUnsignedInt;
        }

        public override bool GetSelftestActive()
        {
            SelftestActive.Refresh(Con);
            return SelftestActive.ActualValueAsBool;
        }

        /// <summary>
        /// The cast keeps only the low byte of the raw value.
        /// </summary>
        public override byte GetSelftestPercentDone()
        {
            SelftestPercentDone.Refresh(Con);
            return (byte)SelftestPercentDone.ActualValueAsUnsignedInt;
        }

        public override bool GetSelftestFinished()
        {
            SelftestFinished.Refresh(Con);
            return SelftestFinished.ActualValueAsBool;
        }
        public override int GetSystemMessageNumber()
        {
            SystemMessageNumber.Refresh(Con);
            return SystemMessageNumber.ActualValueAsInt;
        }

        public override int GetTemperatureSetPoint()
        {
            // Raw tenths, divided as integers as in LoadConfig.
            TempSetpoint.Refresh(Con);
            // Integer division truncates toward zero: 255 gives 25, and -15 gives -1.
            return TempSetpoint.ActualValueAsInt / 10;
        }

        public override string GetDeviceName()
        {
            DeviceInfo.DeviceName.Refresh(Con);
            return DeviceInfo.DeviceName.ActualValueAsString;
        }

        public override string GetSertialNumber()
        {
            DeviceInfo.SerialNumber.Refresh(Con);
            return DeviceInfo.SerialNumber.ActualValueAsString;
        }

        /// <summary>
        /// The three parts are refreshed before the composed Version is read from DeviceInfo. The
        /// other version getters below follow the same pattern.
        /// </summary>
        public override Version GetApplicationVersion()
        {
            DeviceInfo.ApplicationMajor.Refresh(Con);
            DeviceInfo.ApplicationMinor.Refresh(Con);
            DeviceInfo.ApplicationPatch.Refresh(Con);
            return DeviceInfo.ApplicationVersion;
        }

        public override Version GetFirmwareVersion()
        {
            DeviceInfo.FirmwareMajor.Refresh(Con);
            DeviceInfo.FirmwareMinor.Refresh(Con);
            DeviceInfo.FirmwarePatch.Refresh(Con);
            return DeviceInfo.FirmwareVersion;
        }

        public override Version GetHardwareVersion()
        {
            DeviceInfo.HardwareMajor.Refresh(Con);
            DeviceInfo.HardwareMinor.Refresh(Con);
            DeviceInfo.HardwarePatch.Refresh(Con);
            return DeviceInfo.HardwareVersion;
        }

        public override Version GetSoftwareDisplayVersion()
        {
            DeviceInfo.SoftwareDisplayMajor.Refresh(Con);
            DeviceInfo.SoftwareDisplayMinor.Refresh(Con);
            DeviceInfo.SoftwareDisplayPatch.Refresh(Con);
            return DeviceInfo.SoftwareDisplayVersion;
        }

        public override Version GetFirmwareDisplayVersion()
        {
            DeviceInfo.FirmwareDisplayMajor.Refresh(Con);
            DeviceInfo.FirmwareDisplayMinor.Refresh(Con);
            DeviceInfo.FirmwareDisplayPatch.Refresh(Con);
            return DeviceInfo.FirmwareDisplayVersion;
        }

        public override Version GetHardwareDisplayVersion()
        {
            DeviceInfo.HardwareDisplayMajor.Refresh(Con);
            DeviceInfo.HardwareDisplayMinor.Refresh(Con);
            DeviceInfo.HardwareDisplayPatch.Refresh(Con);
            return DeviceInfo.HardwareDisplayVersion;
        }


        /// <summary>
        /// Allocates ceil(Length/8) bytes, and one byte for an empty array: 9 bits give 2 bytes,
        /// and 0 bits give (−1)/8 + 1 = 1 byte.
        /// </summary>
        public static byte[] BitArrayToByteArray(BitArray bits)
        {
            byte[] ret = new byte[(bits.Length - 1) / 8 + 1];
            bits.CopyTo(ret, 0);
            return ret;
        }

        /// <summary>
        /// Reports connected while an update is running, even if Con is not online.
        /// </summary>
        public override bool TestConnection()
        {
            return IsUpdateRunning || Con.IsOnline;
        }

        /// <summary>
        /// Writes code to the reset-command variable at index and always returns true, without
        /// checking the result.
        /// </summary>
        public override bool ResetEvent(int index, int code)
        {
            var rdVariableSC = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_systemMessageResetCmd, index);
            rdVariableSC.Commit(Con, code);
            return true;
        }

        /// <summary>
        /// configures messages with default time setting and default manual or automatical reset
        /// </summary>
        /// <returns></returns>
        public override void SetMessageConfig(ref bool err, bool[] config)
        {
            // Array.Resize pads or truncates to 4 bytes, so only config entries 0–31 are written,
            // and only to MessageConfigLO. The high word is left as it is.
            var data = BitArrayToByteArray(new BitArray(config));
            Array.Resize(ref data, 4);
            var messCfg = BitConverter.ToUInt32(data, 0);

            CommitAndValidate<uint>(Con, MessageConfigLO, ref err, messCfg);
        }

        public override void SetDisplayLanguage(ref bool err, CoolingDevice device, DisplayLanguage lang)
        {
            // The model language is taken from the value read back.
            CommitAndValidate<int>(Con, DisplayLanguage, ref err, lang);
            // Only BlueEPlus, Minichiller and SmallCapacity models are updated. Any other device
            // type gets no language set.
            if (device is BlueEPlus)
                ((BlueEPlus)device).SpecificDisplayLanguage = (BlueEplus_DisplayLanguage)DisplayLanguage.ActualValueAsInt;
            else if (device is Minichiller)
                ((Minichiller)device).SpecificDisplayLanguage = (BlueEplus_DisplayLanguage)DisplayLanguage.ActualValueAsInt;
            else if (device is SmallCapacity)
                ((SmallCapacity)device).SpecificDisplayLanguage = (BlueEplus_DisplayLanguage)DisplayLanguage.ActualValueAsInt;
        }

        public override void SetDisplayConfig(ref bool err, CoolingDevice device, string pin, bool nfc, BlueEplus_DisplayColor color)
        {
            // The PIN is committed as a string but read back into the model as an int.
            CommitAndValidate<string>(Con, UserPIN, ref err, pin);
            device.PIN = UserPIN.ActualValueAsInt;
            CommitAndValidate<bool>(Con, NFC, ref err, nfc);
            device.NFC = NFC.ActualValueAsBool;
            CommitAndValidate<int>(Con, DisplayColor, ref err, color);
            device.Color = (BlueEplus_DisplayColor)DisplayColor.ActualValueAsInt;
        }

        /// <summary>
        /// device must be a SmallCapacity, or the cast at the end throws InvalidCastException.
        /// </summary>
        public void SetLightbarConfig(ref bool err, CoolingDevice device, string pin, BlueEplus_DisplayColor color, bool debug, SmallCapacity_LED_forceMode mode)
        {
            CommitAndValidate<string>(Con, UserPIN, ref err, pin);
            device.PIN = UserPIN.ActualValueAsInt;

            if (debug)
            {
                // The forced mode applies only in debug. Otherwise no mode is forced (Auto).
                CommitAndValidate<int>(Con, LightBar_forceStatus_Test, ref err, mode);
            }
            else
            {
                CommitAndValidate<int>(Con, LightBar_forceStatus_Test, ref err, SmallCapacity_LED_forceMode.Auto);
            }

            // The device stores the color 10 below the enum value, and the read-back value is
            // shifted up by 10 again. For example, enum 12 is written as 2 and stored back in the
            // model as 12.
            CommitAndValidate<int>(Con, LightBar_colorCode, ref err, (BlueEplus_DisplayColor)((int)color - 10));
            ((SmallCapacity)device).LED_Color = (BlueEplus_DisplayColor)LightBar_colorCode.ActualValueAsInt + 10;
        }


        /// <summary>
        /// Temperatures go to the device in tenths and come back through integer division. For
        /// example, setpoint 22 is written as 220 and read back as 22. ExpulsionTemp writes the
        /// outlet setpoint, and every other mode writes the inner setpoint.
        /// </summary>
        public override void SetRegulationMode(ref bool err, CoolingDevice device, TemperatureUnit temperatureUnit, RegulationMode mode, int setpoint, int alarmTempRel)
        {
            CommitAndValidate<int>(Con, TempUnit, ref err, temperatureUnit);
            device.TempUnit = (TemperatureUnit)TempUnit.ActualValueAsInt;
            CommitAndValidate<int>(Con, RegulationOption, ref err, mode);
            device.RegulationMode = (RegulationMode)RegulationOption.ActualValueAsInt;
            CommitAndValidate<int>(Con, TempInsideSetpointMaxRel, ref err, alarmTempRel * 10);
            device.TemperatureAlarmThresholdRel = TempInsideSetpointMaxRel.ActualValueAsInt / 10;


            if (mode == RegulationMode.ExpulsionTemp)
            {
                CommitAndValidate<int>(Con, TempOutletSetpoint, ref err, setpoint * 10);
                device.TemperatureSetpoint = TempOutletSetpoint.ActualValueAsInt / 10;
            }
            else
            {
                CommitAndValidate<int>(Con, TempSetpoint, ref err, setpoint * 10);
                device.TemperatureSetpoint = TempSetpoint.ActualValueAsInt / 10;
            }
        }

        public override void SetRegulationMode(ref bool err, CoolingDevice device, TemperatureUnit temperatureUnit, RegulationMode mode, int setpoint, bool subnormalTempActive, int tempInsideSetpointMaxRel, int subnormalSetpoint, int diffExternalTemp, int tempMinExt, int tempMaxExt)
        {
            CommitAndValidate<int>(Con, TempUnit, ref err, temperatureUnit);
            device.TempUnit = (TemperatureUnit)TempUnit.ActualValueAsInt;
            CommitAndValidate<int>(Con, RegulationOption, ref err, mode);
            device.RegulationMode = (RegulationMode)RegulationOption.ActualValueAsInt;

            // Only InnerTemp writes the setpoint. Every other mode writes only the relative
            // maximum.
            if (mode == RegulationMode.InnerTemp)
            {
                CommitAndValidate<int>(Con, TempSetpoint, ref err, setpoint * 10);
                device.TemperatureSetpoint = TempSetpoint.ActualValueAsInt / 10;
            }
            else
            {
                // The maximum is sent relative to setpoint. For example, setpoint 20 and maximum
                // 30 give rel 10, which is written as 100. BlueEPlus and SmallCapacity models
                // store the absolute 20 + 10 = 30, and Minichiller stores the relative 10.
                var rel = tempInsideSetpointMaxRel - setpoint;

                CommitAndValidate<int>(Con, TempInsideSetpointMaxRel, ref err, rel * 10);
                if (device is BlueEPlus)
                    device.TempInsideSetpointMaxRel = setpoint + (TempInsideSetpointMaxRel.ActualValueAsInt / 10);
                else if (device is Minichiller)
                    device.TempInsideSetpointMaxRel = (TempInsideSetpointMaxRel.ActualValueAsInt / 10);
                else if (device is SmallCapacity)
                    device.TempInsideSetpointMaxRel = setpoint + (TempInsideSetpointMaxRel.ActualValueAsInt / 10);
            }
        }

        public override void SetDeviceName(ref bool err, CoolingDevice device, string name)
        {
            CommitAndValidate<string>(Con, DeviceInfo.DeviceName, ref err, name);
            device.Name = DeviceInfo.DeviceName.ActualValueAsString;
        }

        public override void SetFiltermatConfig(ref bool err, CoolingDevice device, FiltermatAlarmTolerance alarmTolerance, bool newMatInserted)
        {
            // Only the alarm level is committed.
            CommitAndValidate<int>(Con, FiltermatAlarmLevel, ref err, alarmTolerance);
            device.FiltermatAlarmLevel = (FiltermatAlarmTolerance)FiltermatAlarmLevel.ActualValueAsInt;
        }

        public override void SetOutRelayConfig(ref bool err, CoolingDevice device, bool[] relay1config, bool[] relay2config)
        {
            var relay1Bytes = new byte[8];
            var relay2Bytes = new byte[8];
            // Each array is packed into 8 bytes, the reverse of GetOutRelayConfig. More than 64
            // entries make Array.Copy throw, and missing entries stay 0.
            Array.Copy(BitArrayToByteArray(new BitArray(relay1config)), relay1Bytes, BitArrayToByteArray(new BitArray(relay1config)).Length);
            Array.Copy(BitArrayToByteArray(new BitArray(relay2config)), relay2Bytes, BitArrayToByteArray(new BitArray(relay2config)).Length);

            {
                uint relay1Word = 0;
                uint relay2Word = 0;
                for (var r = 0; r < 2 ; r++)
                {
                    relay1Word = relay2Word = 0;
                    // Bytes r×4 to r×4+3 are rebuilt little-endian into word r, so entry r×32 + n
                    // becomes bit n of that word.
                    relay1Word = ((uint)relay1Bytes[3 + (r*4)]) << 24 | ((uint)relay1Bytes[2 + (r*4)]) << 16 | ((uint)relay1Bytes[1 + (r*4)]) << 8 | ((uint)relay1Bytes[0 + (r*4)]);
                    relay2Word = ((uint)relay2Bytes[3 + (r*4)]) << 24 | ((uint)relay2Bytes[2 + (r*4)]) << 16 | ((uint)relay2Bytes[1 + (r*4)]) << 8 | ((uint)relay2Bytes[0 + (r*4)]);
                    CommitAndValidate<uint>(Con, AlarmOutRelay1[r], ref err, relay1Word);
                    CommitAndValidate<uint>(Con, AlarmOutRelay2[r], ref err, relay2Word);
                }    
            }

            // The model keeps the arrays as passed, not read back, and only when err is false
            // after all commits. If err came in true, nothing is stored.
            if (!err)
            {
                device.AlarmRelay1Config = relay1config;
                device.AlarmRelay2Config = relay2config;
            }
        }

        /// <summary>
        /// Accepts the value and leaves err and the device unchanged.
        /// </summary>
        public override void SetFlowWarningThreshold(ref bool err, CoolingDevice device, int waterflowAlarmThreshold)
        {
            //ignored
        }

        /// <summary>
        /// Does nothing and leaves err unchanged.
        /// </summary>
        public override void SetFlowSensorReset(ref bool err, CoolingDevice device, bool resetFlowSensorManual, int resetFlowSensorNumberRestarts)
        {
        }

        public override void SetFactoryDefs(ref bool err, CoolingDevice device)
        {
            CommitAndValidate<bool>(Con, SetFactoryDefaults, ref err, true);
        }

        public override void SetEnableSelftest(ref bool err)
        {
            CommitAndValidate<bool>(Con, EnableSelftest, ref err, true);
        }

        public override void SetAlarmRelayLogic(ref bool err, CoolingDevice device, RelayLogic logic)
        {
            // The logic is committed as a byte and read back as an int into the model.
            CommitAndValidate<byte>(Con, AlarmRelayLogic, ref err, (byte)logic);
            device.alarmRelayLogic = (RelayLogic)AlarmRelayLogic.ActualValueAsInt;
        }
    }
}
