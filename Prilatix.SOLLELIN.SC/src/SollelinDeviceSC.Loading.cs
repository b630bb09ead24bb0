/*
 * Reads a SOLLELIN small-capacity cooling unit over a connection and copies what it reads into the
 * device model. Measure and LoadValues refresh register variables through Con, scale the raw
 * values and append them to the model's value series, each stamped with the current time and the
 * offset from UpTimeStamp. LoadConfig refreshes the configuration and network registers and maps
 * them onto model properties, using ToIPv6Groups to split IPv6 registers into groups.
 * ReadHistoryFromDevice walks the history sections one at a time through ReadEntireHistorySection;
 * the two share ExpectedHistoricalUpdateCounter and SC_ReadSectionState to check each page and to
 * drive retries. XML file helpers and a thread-culture setter sit alongside.
 */
using Prilatix.Base.ExtendedContainer;
using Prilatix.Cooling.CommisioningProtocol;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Model.Devices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace Prilatix.SOLLELIN.SC
{
    public partial class SollelinDeviceSC : AbstractSOLLELINCoolingDevice
    {
        /// <summary>
        /// Opens the connection at once; use the two-argument overload with false to attach the
        /// connection without opening it.
        /// </summary>
        public SollelinDeviceSC(IConnection connection) : this(connection, true)
        {
        }

        /// <summary>
        /// The parameterless constructor runs before this body, so whatever it sets up already
        /// exists when Con is assigned.
        /// </summary>
        public SollelinDeviceSC(IConnection connection, bool connect) : this()
        {
            Con = connection;
            // The handler is subscribed before OpenConnection, so it is already in place while the
            // connection is being opened.
            Con.ConnectionTimeoutHandler += ConOnConnectionTimeoutHandler;
            Console.WriteLine($"SOLLELIN is connected on {Con}");
            if (connect)
            {
                OpenConnection();
            }
        }

        #region Loading

        /// <summary>
        /// Runs as a timer tick. Only the definitions in _measuringDefs are read, and each series
        /// gets a point only when its definition is in the set, so one tick may add points to some
        /// series and not to others.
        /// </summary>
        public override void Measure(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Captured once, so every point added on this tick uses the same reference time.
            DateTime measurestart = base.UpTimeStamp;
            if (_device is SmallCapacity device)
            {
                base.LoadValues(_measuringDefs);
                DateTime now = DateTime.Now;
                // Elapsed device time is the current time plus TimeDifference, minus UpTimeStamp.
                // For example, at 10:00:00 with TimeDifference +5 s and UpTimeStamp 09:00:00, diff
                // is 01:00:05.
                TimeSpan diff = now.Add(TimeDifference).Subtract(measurestart);

                // Raw registers are fixed-point. A factor of 0.1 turns 235 into 23.5, and 0.01
                // turns 4500 into 45. Fan speeds and input voltage are appended unscaled.
                if (_measuringDefs.Contains(ValueDefinition.CondensatorTemp)) device.CondensatorTemp.AddValue(base.Values[ValueDefinition.CondensatorTemp].ActualValueAsInt * 0.1, now, diff);
                if (_measuringDefs.Contains(ValueDefinition.CondensatorFanSpeed)) device.CondensatorFanSpeed.AddValue(base.Values[ValueDefinition.CondensatorFanSpeed].ActualValueAsInt, now, diff);
                if (_measuringDefs.Contains(ValueDefinition.ExpansionValvePosition)) device.ExpansionValvePosition.AddValue(base.Values[ValueDefinition.ExpansionValvePosition].ActualValueAsInt * 0.1, now, diff);
                if (_measuringDefs.Contains(ValueDefinition.InnerTemp)) device.InnerTemp.AddValue(base.Values[ValueDefinition.InnerTemp].ActualValueAsInt * 0.1, now, diff);
                if (_measuringDefs.Contains(ValueDefinition.EvaporatorTemp)) device.EvaporatorTemp.AddValue(base.Values[ValueDefinition.EvaporatorTemp].ActualValueAsInt * 0.1, now, diff);

                if (_measuringDefs.Contains(ValueDefinition.GasTemp)) device.GasTemp.AddValue(base.Values[ValueDefinition.GasTemp].ActualValueAsInt * 0.1, now, diff);

                if (_measuringDefs.Contains(ValueDefinition.Superheat)) device.Superheat.AddValue(base.Values[ValueDefinition.Superheat].ActualValueAsLong * 0.1, now, diff);
                if (_measuringDefs.Contains(ValueDefinition.CompressorRpm)) device.CompressorRpm.AddValue(base.Values[ValueDefinition.CompressorRpm].ActualValueAsUnsignedInt * 0.01, now, diff);

                if (_measuringDefs.Contains(ValueDefinition.InputVoltage)) device.InputVoltage.AddValue(base.Values[ValueDefinition.InputVoltage].ActualValueAsInt, now, diff);

                if (_measuringDefs.Contains(ValueDefinition.AmbientTemp)) device.AmbientTemp.AddValue(base.Values[ValueDefinition.AmbientTemp].ActualValueAsInt * 0.1, now, diff);
                if (_measuringDefs.Contains(ValueDefinition.ExternalTemp)) device.ExternalSensorTemp.AddValue(base.Values[ValueDefinition.ExternalTemp].ActualValueAsInt * 0.1, now, diff);
                // The capacity register goes to TotalCoolingCapacity2, scaled by 0.001, so 1250
                // becomes 1.25.
                if (_measuringDefs.Contains(ValueDefinition.TotalCoolingCapacity)) device.TotalCoolingCapacity2.AddValue(base.Values[ValueDefinition.TotalCoolingCapacity].ActualValueAsInt * 0.001, now, diff);
                // This feeds the same series as CondensatorFanSpeed, so with both in the set each tick adds
                // two points to it.
                if (_measuringDefs.Contains(ValueDefinition.FanCondensationRpm)) device.CondensatorFanSpeed.AddValue(base.Values[ValueDefinition.FanCondensationRpm].ActualValueAsInt, now, diff);
                if (_measuringDefs.Contains(ValueDefinition.ExpulsionTemp)) device.ExpulsionTemp.AddValue(base.Values[ValueDefinition.ExpulsionTemp].ActualValueAsInt * 0.1, now, diff);
            }
            // This sits outside the SmallCapacity check, so alarms are loaded for any device type
            // when ValueDefinition.Alarms is in the set.
            if (_measuringDefs.Contains(ValueDefinition.Alarms)) { _device.Alarms = LoadAlarms(); }
        }

        /// <summary>
        /// Refreshes each variable in Configuration over Con, one round trip per variable, before
        /// mapping any cached values onto the model.
        /// </summary>
        public override void LoadConfig(CoolingDevice device)
        {
            //Load all config values once
            foreach (var k in Configuration.Values)
            {
                k.Refresh(Con);
            }
            device.TempUnit = (TemperatureUnit)TempUnit.ActualValueAsInt;
            // Integer division drops partial hours: 125 minutes gives 2.
            device.OperatingHours = (UpTimeMinutes.ActualValueAsInt / 60);
            device.PIN = UserPIN.ActualValueAsInt;
            device.NFC = NFC.ActualValueAsBool;

            //SmallCapacity specific values
            if (device is SmallCapacity smallCapacity)
            {
                //Load network config once
                foreach (RdVariableSC k in NetworkConfiguration.Values)
                {
                    // The foreach casts each element to RdVariableSC, so an element of any other
                    // type throws InvalidCastException.
                    k.Refresh(Con);
                }

                smallCapacity.SpecificDisplayLanguage = (BlueEplus_DisplayLanguage)DisplayLanguage.ActualValueAsInt;
                smallCapacity.Color = (BlueEplus_DisplayColor)0;

                // The register value is offset by 10 before the enum cast: a raw 2 becomes enum
                // value 12.
                smallCapacity.LED_Color = (BlueEplus_DisplayColor)(LightBar_colorCode.ActualValueAsInt + 10);
                smallCapacity.TemperatureSensorExternalStatus = TemperatureSensorExternalStatus.ActualValueAsBool;
                smallCapacity.RegulationMode = (RegulationMode)RegulationOption.ActualValueAsInt;
                // Integer division truncates toward zero, so 235 gives 23 and -55 gives -5; tenths
                // are lost.
                smallCapacity.TemperatureSetpoint = TempSetpoint.ActualValueAsInt / 10;
                smallCapacity.TempInsideSetpointMaxRel = TempInsideSetpointMaxRel.ActualValueAsInt / 10;

                smallCapacity.TriggerNewFiltermat = TriggerNewFiltermat.ActualValueAsBool;
                smallCapacity.FiltermatAlarmLevel = (FiltermatAlarmTolerance)FiltermatAlarmLevel.ActualValueAsInt;

                smallCapacity.TemperatureOutletSetpoint = TempOutletSetpoint.ActualValueAsInt / 10;
                smallCapacity.TemperatureAlarmThresholdRel = TempInsideSetpointMaxRel.ActualValueAsInt / 10;

                smallCapacity.MQTT_Enabel = MQTT_Enabel.ActualValueAsBool;
                smallCapacity.MQTT_Status = MQTT_Status.ActualValueAsBool;
                smallCapacity.MQTT_Port = (ushort)MQTT_Port.ActualValueAsInt;
                smallCapacity.MQTT_Protocol = (MQTT_Protocol)MQTT_Protocol.ActualValueAsInt;
                smallCapacity.MQTT_Hostname = MQTT_Hostname.ActualValueAsString;
                // BitConverter.GetBytes uses the host byte order. On a little-endian machine
                // 0x0A000001 becomes {0x01, 0x00, 0x00, 0x0A}, and the same applies to every IPv4
                // field below.
                smallCapacity.MQTT_IPv4_Adress = BitConverter.GetBytes(MQTT_IPv4_Adress.ActualValueAsUnsignedInt);
                smallCapacity.MQTT_UseIpOrHostname = (MQTT_HostnameOrIP)MQTT_UseIpOrHostname.ActualValueAsUnsignedInt;
                smallCapacity.MQTT_TeneantID = MQTT_TeneantID.ActualValueAsString;
                smallCapacity.MQTT_UUID = MQTT_UUID.ActualValueAsString;
                smallCapacity.MQTT_Username = MQTT_Username.ActualValueAsString;
                smallCapacity.MQTT_Password = MQTT_Password.ActualValueAsString;
                smallCapacity.MQTT_SendValueIntervalFast = MQTT_SendValueIntervalFast.ActualValueAsUnsignedInt;
                smallCapacity.MQTT_SendValueIntervalSlow = MQTT_SendValueIntervalSlow.ActualValueAsUnsignedInt;
                smallCapacity.MQTT_TransferMode = (MQTT_TransferMode)MQTT_TransferMode.ActualValueAsInt;
                smallCapacity.MQTT_SoftwareUpdateMode = (MQTT_SoftwareUpdateMode)MQTT_SoftwareUpdateMode.ActualValueAsInt;
                smallCapacity.MQTT_LastWillTimeout = MQTT_LastWillTimeout.ActualValueAsUnsignedInt;
                smallCapacity.MQTT_SecurityFlags = MQTT_SecurityFlags.ActualValueAsUnsignedInt;
                // The four 32-bit registers become eight 16-bit groups.
                smallCapacity.MQTT_IPv6Addr = ToIPv6Groups(MQTT_IPv6Addr1.ActualValueAsUnsignedInt, MQTT_IPv6Addr2.ActualValueAsUnsignedInt, MQTT_IPv6Addr3.ActualValueAsUnsignedInt, MQTT_IPv6Addr4.ActualValueAsUnsignedInt);
                smallCapacity.MQTT_SendValueIntervalAll = MQTT_SendValueIntervalAll.ActualValueAsUnsignedInt;

                smallCapacity.network_ipv4DHCP_En = Network_IPv4DHCP_En.ActualValueAsBool;
                smallCapacity.network_ipv4Address = BitConverter.GetBytes(Network_IPv4Address.ActualValueAsUnsignedInt);
                smallCapacity.network_ipv4Netmask = BitConverter.GetBytes(Network_IPv4Netmask.ActualValueAsUnsignedInt);
                smallCapacity.network_ipv4Gateway = BitConverter.GetBytes(Network_IPv4Gateway.ActualValueAsUnsignedInt);
                smallCapacity.network_ipv4Dns1 = BitConverter.GetBytes(Network_IPv4Dns1.ActualValueAsUnsignedInt);
                smallCapacity.network_ipv4Dns2 = BitConverter.GetBytes(Network_IPv4Dns2.ActualValueAsUnsignedInt);
                smallCapacity.network_hostname = Network_Hostname.ActualValueAsString;
                smallCapacity.network_enable = Network_Enable.ActualValueAsBool;
                smallCapacity.network_ipv6Mode = (SC_Network_ipv6_Mode)Network_IPv6Mode.ActualValueAsInt;
                smallCapacity.network_dnsMode = (SC_Network_DNS_Mode)Network_DnsMode.ActualValueAsInt;
                smallCapacity.network_ntpMode = (SC_Network_NTP_Mode)Network_NtpMode.ActualValueAsInt;
                smallCapacity.network_ipv4Ntp1 = BitConverter.GetBytes(Network_IPv4Ntp1.ActualValueAsUnsignedInt);
                smallCapacity.network_ipv4Ntp2 = BitConverter.GetBytes(Network_IPv4Ntp2.ActualValueAsUnsignedInt);
                smallCapacity.network_ipv6Address = ToIPv6Groups(Network_IPv6Address0.ActualValueAsUnsignedInt, Network_IPv6Address1.ActualValueAsUnsignedInt, Network_IPv6Address2.ActualValueAsUnsignedInt, Network_IPv6Address3.ActualValueAsUnsignedInt);
                smallCapacity.network_ipv6Dns1 = ToIPv6Groups(Network_IPv6Dns10.ActualValueAsUnsignedInt, Network_IPv6Dns11.ActualValueAsUnsignedInt, Network_IPv6Dns12.ActualValueAsUnsignedInt, Network_IPv6Dns13.ActualValueAsUnsignedInt);
                smallCapacity.network_ipv6Dns2 = ToIPv6Groups(Network_IPv6Dns20.ActualValueAsUnsignedInt, Network_IPv6Dns21.ActualValueAsUnsignedInt, Network_IPv6Dns22.ActualValueAsUnsignedInt, Network_IPv6Dns23.ActualValueAsUnsignedInt);
                smallCapacity.network_ipv6Ntp1 = ToIPv6Groups(Network_IPv6Ntp10.ActualValueAsUnsignedInt, Network_IPv6Ntp11.ActualValueAsUnsignedInt, Network_IPv6Ntp12.ActualValueAsUnsignedInt, Network_IPv6Ntp13.ActualValueAsUnsignedInt);
                smallCapacity.network_ipv6Ntp2 = ToIPv6Groups(Network_IPv6Ntp20.ActualValueAsUnsignedInt, Network_IPv6Ntp21.ActualValueAsUnsignedInt, Network_IPv6Ntp22.ActualValueAsUnsignedInt, Network_IPv6Ntp23.ActualValueAsUnsignedInt);
                // The Network_Current_* registers fill separate network_current_* fields, so the
                // model keeps the configured addresses apart from the current ones.
                smallCapacity.network_DHCP_Status = (SC_Network_DHCP_Bound)Network_DHCP_Status.ActualValueAsInt;
                smallCapacity.network_current_ipv4Address = BitConverter.GetBytes(Network_Current_IPv4Address.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv4Netmask = BitConverter.GetBytes(Network_Current_IPv4Netmask.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv4Gateway = BitConverter.GetBytes(Network_Current_IPv4Gateway.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv4Dns1 = BitConverter.GetBytes(Network_Current_IPv4Dns1.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv4Dns2 = BitConverter.GetBytes(Network_Current_IPv4Dns2.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv4Ntp1 = BitConverter.GetBytes(Network_Current_IPv4Ntp1.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv4Ntp2 = BitConverter.GetBytes(Network_Current_IPv4Ntp2.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv6Address = ToIPv6Groups(Network_Current_IPv6Address0.ActualValueAsUnsignedInt, Network_Current_IPv6Address1.ActualValueAsUnsignedInt, Network_Current_IPv6Address2.ActualValueAsUnsignedInt, Network_Current_IPv6Address3.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv6Dns1 = ToIPv6Groups(Network_Current_IPv6Dns10.ActualValueAsUnsignedInt, Network_Current_IPv6Dns11.ActualValueAsUnsignedInt, Network_Current_IPv6Dns12.ActualValueAsUnsignedInt, Network_Current_IPv6Dns13.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv6Dns2 = ToIPv6Groups(Network_Current_IPv6Dns20.ActualValueAsUnsignedInt, Network_Current_IPv6Dns21.ActualValueAsUnsignedInt, Network_Current_IPv6Dns22.ActualValueAsUnsignedInt, Network_Current_IPv6Dns23.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv6Ntp1 = ToIPv6Groups(Network_Current_IPv6Ntp10.ActualValueAsUnsignedInt, Network_Current_IPv6Ntp11.ActualValueAsUnsignedInt, Network_Current_IPv6Ntp12.ActualValueAsUnsignedInt, Network_Current_IPv6Ntp13.ActualValueAsUnsignedInt);
                smallCapacity.network_current_ipv6Ntp2 = ToIPv6Groups(Network_Current_IPv6Ntp20.ActualValueAsUnsignedInt, Network_Current_IPv6Ntp21.ActualValueAsUnsignedInt, Network_Current_IPv6Ntp22.ActualValueAsUnsignedInt, Network_Current_IPv6Ntp23.ActualValueAsUnsignedInt);
            }
        }

        /// <summary>
        /// Splits four IPv6 registers into the eight 16-bit groups, the high half of each register
        /// first, as SetNetworkConfig and SetMQTTConfig pack them. For example, 0x20010DB8 gives
        /// the groups 0x2001 and 0x0DB8.
        /// </summary>
        private static ushort[] ToIPv6Groups(params uint[] registers)
        {
            // The result always has eight groups. With fewer than four registers the trailing
            // groups stay 0, and a fifth register would index past the array and throw.
            ushort[] groups = new ushort[8];
            for (int i = 0; i < registers.Length; i++)
            {
                // Shifting right by 16 gives the high half, and the ushort cast on the next line
                // keeps only the low 16 bits.
                groups[2 * i] = (ushort)(registers[i] >> 16);
                groups[2 * i + 1] = (ushort)registers[i];
            }
            return groups;
        }

        /// <summary>
        /// Unlike Measure, refreshes every entry in Values and appends to every listed series on
        /// each call, with no filtering by _measuringDefs.
        /// </summary>
        public override void LoadValues(CoolingDevice device)
        {
            // Each entry is cast to RdVariableSC for Refresh, so an entry of another type throws
            // InvalidCastException.
            foreach (var k in Values.Values)
            {
                ((RdVariableSC)k).Refresh(Con);
            }
            var now = DateTime.Now;
            // Same elapsed-time offset as in Measure: now plus TimeDifference, minus UpTimeStamp.
            var diff = now.Add(TimeDifference).Subtract(UpTimeStamp);

            if (device is SmallCapacity smallCapacity)
            {
                smallCapacity.AmbientTemp.AddValue(Values[ValueDefinition.AmbientTemp].ActualValueAsInt * 0.1, now, diff);
                smallCapacity.EvaporatorTemp.AddValue(Values[ValueDefinition.EvaporatorTemp].ActualValueAsInt * 0.1, now, diff);
                smallCapacity.CondensatorTemp.AddValue(Values[ValueDefinition.CondensatorTemp].ActualValueAsInt * 0.1, now, diff);
                smallCapacity.ExternalSensorTemp.AddValue(Values[ValueDefinition.ExternalTemp].ActualValueAsInt * 0.1, now, diff);
                smallCapacity.Superheat.AddValue(Values[ValueDefinition.Superheat].ActualValueAsInt * 0.1, now, diff);
                smallCapacity.CompressorCurrent.AddValue(Values[ValueDefinition.CompressorCurrent].ActualValueAsUnsignedInt * 0.01, now, diff);
                smallCapacity.InputVoltage.AddValue(Values[ValueDefinition.InputVoltage].ActualValueAsInt, now, diff);

                // Appended as the raw unsigned register value, without scaling.
                smallCapacity.CompressorRpm.AddValue(Values[ValueDefinition.CompressorRpm].ActualValueAsUnsignedInt, now, diff);
                // Any positive raw value sets the alarm; 0 or a negative value clears it.
                smallCapacity.PressureSwitchAlarm = Values[ValueDefinition.PressurSwitch].ActualValueAsInt > 0;
                smallCapacity.TotalCoolingCapacity2.AddValue(Values[ValueDefinition.TotalCoolingCapacity].ActualValueAsInt * 0.001, now, diff);
                smallCapacity.InnerTemp.AddValue(Values[ValueDefinition.InnerTemp].ActualValueAsInt * 0.1, now, diff);
                smallCapacity.GasTemp.AddValue(Values[ValueDefinition.GasTemp].ActualValueAsInt * 0.1, now, diff);
                smallCapacity.CondensatorFanSpeed.AddValue(Values[ValueDefinition.CondensatorFanSpeed].ActualValueAsInt, now, diff);
                smallCapacity.EvaporatorFanSpeed.AddValue(Values[ValueDefinition.EvaporatorFanSpeed].ActualValueAsInt, now, diff);
                smallCapacity.ExpansionValvePosition.AddValue(Values[ValueDefinition.ExpansionValvePosition].ActualValueAsInt * 0.1, now, diff);
                // Stored as the raw integer register value.
                smallCapacity.Utiliziation = Values[ValueDefinition.DeviceUtilization].ActualValueAsInt;
            }
        }

        public void SerializeObject<T>(T serializableObject, string fileName)
        {
            // A null object writes nothing and returns quietly.
            if (serializableObject == null) { return; }

            // Any exception is caught and discarded, so the caller is not told when the file was
            // not written.
            try
            {
                var xmlDocument = new XmlDocument();
                // Uses the runtime type rather than T, so a derived object is serialized with its
                // own members.
                var serializer = new XmlSerializer(serializableObject.GetType());
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.Serialize(stream, serializableObject);
                    // Rewinding is needed because the stream position is at the end after
                    // Serialize, and Load would otherwise find no root element.
                    stream.Position = 0;
                    xmlDocument.Load(stream);
                    // Save replaces any existing file with this name.
                    xmlDocument.Save(fileName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns default for a null or empty name and for any failure, so a default result does
        /// not tell a missing file apart from a bad one.
        /// </summary>
        public T DeSerializeObject<T>(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) { return default; }

            T objectOut = default;

            try
            {
                var xmlDocument = new XmlDocument();
                // With XmlResolver set to null, the document does not resolve external resources
                // such as external DTDs while loading.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(fileName);
                {
                    // The loaded document is read again from its OuterXml string through a reader
                    // that also has no resolver.
                    using (var reader = new StringReader(xmlDocument.OuterXml))
                    {
                        // The serializer is built for typeof(T), so the file's root element must
                        // match T's XML mapping or deserialization throws and default is returned.
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        using (XmlReader xreader = new XmlTextReader(reader) { XmlResolver = null })
                        {
                            objectOut = (T)serializer.Deserialize(xreader);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return objectOut;
        }

        /// <summary>
        /// Sets both formatting and UI culture, and only for the calling thread.
        /// </summary>
        private void SetThreadCulture()
        {
            string culture = string.Empty;

            // If the file is missing, en-US is used. If the file exists but is blank, the culture
            // is left unchanged.
            if (File.Exists(FilesAndFolders.LANGUAGE_SELECTION_FILE))
            {
                culture = File.ReadAllText(FilesAndFolders.LANGUAGE_SELECTION_FILE);
            }
            else
            {
                culture = "en-US";
            }

            if (!string.IsNullOrWhiteSpace(culture))
            {
                try
                {
                    CultureInfo cui = new CultureInfo(culture);
                    Thread.CurrentThread.CurrentCulture = cui;
                    Thread.CurrentThread.CurrentUICulture = cui;
                }
                catch (CultureNotFoundException cultureNotFoundException)
                {
                    // An unknown culture name is logged, and the thread keeps its previous
                    // culture.
                    Logger.GetLogger(this, "SollelinDevice").WarnFormat("Tried to set invalid culture: {0},\n{1}", culture, cultureNotFoundException);
                }
            }
        }

        /// <summary>
        /// Reads one 28-word page of history section i. It reports the outcome through
        /// SC_ReadSectionState rather than by return value, so callers must check that state after
        /// each call.
        /// </summary>
        public ushort[] ReadEntireHistorySection(int i, SC_LogTypeCMD historicalDataCMD, bool retry)
        {
            // Only a first attempt selects the section, sends the command and advances the
            // expected counter. Retries just re-read the page, so the counter stays in step with a
            // single request.
            if (!retry)
            {
                SelectHistoricalSection.Commit(Con, i);
                HistoryCMD.Commit(Con, historicalDataCMD, false);
                ExpectedHistoricalUpdateCounter++;
            }

            ushort[] values = new ushort[28];
            HistoryIR_Page.Refresh(Con);
            // Page layout: word 0 is the prefix, 1 the echoed command, 2 the echoed section index,
            // 3–30 the data and 31 the update counter. A page needs at least 32 words.
            var ir = ((ushort[])HistoryIR_Page.ActualValue);
            try
            {
                Array.Copy(ir, 3, values, 0, 28);
            }
            catch (Exception)
            {
                throw new Exception("what?");
            }

            ushort prefix = ir[0];
            SC_LogTypeCMD resultHistoricalDataCMD = (SC_LogTypeCMD)ir[1];
            ushort resultI = ir[2];
            ushort resultCounter = ir[31];
            // The checks run in order and the first mismatch decides the state: a zero prefix
            // means busy, then section, command and counter are compared.
            if (prefix == 0)
            {
                SC_ReadSectionState = SC_ReadSectionState.busy;
            }
            else if (resultI != i)
            {
                SC_ReadSectionState = SC_ReadSectionState.wrongSection;
            }
            else if (resultHistoricalDataCMD != historicalDataCMD)
            {
                SC_ReadSectionState = SC_ReadSectionState.wrongCMD;
            }
            else if (resultCounter != ExpectedHistoricalUpdateCounter)
            {
                SC_ReadSectionState = SC_ReadSectionState.wrongCnt;
                SC_ReadSectionState = SC_ReadSectionState.success;

            }
            else
            {
                SC_ReadSectionState = SC_ReadSectionState.success;
            }

            // The data is returned whatever the state, so a page that failed the checks still
            // reaches the caller.
            return values;

        }

        /// <summary>
        /// Reads every section of the chosen history type in order and returns one 28-word array
        /// per section.
        /// </summary>
        public List<ushort[]> ReadHistoryFromDevice(SC_LogTypeCMD historicalDataCMD, ProgressStatus progress)
        {
            int maxSections = 0;
            if (historicalDataCMD == SC_LogTypeCMD.DailyHistory)
            {
                // Daily history has 736 sections and hourly history has 336. Any other command
                // leaves the count at 0 and returns an empty list.
                maxSections = 736;
            }
            if (historicalDataCMD == SC_LogTypeCMD.HourlyHistory)
            {
                maxSections = 336;
            }

            List<ushort[]> historyRaw = new List<ushort[]>();

            // The device's section counter is reset, and the expected counter starts at -1 so that
            // the first request raises it to 0.
            ResetReadHistoricalSectionCounter.Commit(Con, 1);
            ExpectedHistoricalUpdateCounter = -1;
            for (int i = 0; i < maxSections; i++)
            {
                // Progress rises by 5 every 120 sections: 7 times (+35) for daily history and 3
                // times (+15) for hourly history. A null progress object throws at section 0.
                if ((i % 120) == 0) { progress.Value += 5; };
                var values = default(ushort[]);
                SC_ReadSectionState = SC_ReadSectionState.notYetValidated;
                // The first pass (retry 3) sends the request. Passes 2 and 1 only re-read the
                // page, so each section gets at most three reads and one request.
                for (int retry = 3; retry > 0 && SC_ReadSectionState != SC_ReadSectionState.success; retry--)
                {
                    values = ReadEntireHistorySection(i, historicalDataCMD, retry == 3 ? false : true);

                    if (SC_ReadSectionState == SC_ReadSectionState.success)
                    {
                        break;
                    }
                }

                // The last read's data is added even if no attempt succeeded, so the list always
                // holds one entry per section, in section order.
                historyRaw.Add(values);

            }

            return historyRaw;
        }

        public override SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> LoadHistory()
        {
            // Progress updates go to a fresh ProgressStatus that no caller holds, so this overload
            // reports no progress.
            return LoadHistory(new ProgressStatus());
        }

        #endregion Loading
    }
}
