/*
 * Pushes network and MQTT settings from caller arguments to device parameters over Con, reads
 * packed network status words back into the SmallCapacity model, and writes service data followed
 * by an eeprom save and a reboot. Each setting follows one pattern: CommitAndValidate writes the
 * value and records failure in the shared ref err flag, then the model field is filled from the
 * parameter's ActualValue. The model therefore mirrors what the parameter holds after the write,
 * not the argument. Address arrays are packed into 32-bit values on the way out and unpacked on
 * the way back. SetMQTTConfig calls GetNetworkStates repeatedly to follow certificate status after
 * its save.
 */
using System;


using Prilatix.NorvoLix.Base;

namespace Prilatix.SOLLELIN.SC
{


   using Prilatix.NorvoLix.Model.Devices;

   /// <summary>base functions for SOLLELIN SC devices </summary>
   public partial class SollelinDeviceSC : AbstractSOLLELINCoolingDevice
   {
      #region command interface
      /// <summary> Set the network settigs</summary>
      public void SetNetworkConfig(
      ref bool err,
      SmallCapacity device,
      bool network_ipv4DHCP_En,
      byte[] network_ipv4Address,
      byte[] network_ipv4Netmask,
      byte[] network_ipv4Gateway,
      byte[] network_ipv4Dns1,
      byte[] network_ipv4Dns2,
      string network_hostname,
      bool network_enable,
      SC_Network_ipv6_Mode network_ipv6Mode,
      SC_Network_DNS_Mode network_dnsMode,
      SC_Network_NTP_Mode network_ntpMode,
      byte[] network_ipv4Ntp1,
      byte[] network_ipv4Ntp2,
      ushort[] network_ipv6Address,
      ushort[] network_ipv6Dns1,
      ushort[] network_ipv6Dns2,
      ushort[] network_ipv6Ntp1,
      ushort[] network_ipv6Ntp2)
      {
         // Every write in this method shares err, and there is no early return on it. A failed
         // field does not stop later fields from being written, and the Network_Save commit at the
         // end still runs.
         CommitAndValidate<bool>(Con, Network_IPv4DHCP_En, ref err, network_ipv4DHCP_En);
         device.network_ipv4DHCP_En = Network_IPv4DHCP_En.ActualValueAsBool;

         // Each IPv4 array needs at least four bytes, or BitConverter throws. ToUInt32 and
         // GetBytes both use the machine's byte order, so the round trip returns the same byte
         // order. For example, on a little-endian host the bytes 192,168,1,10 become 0x0A01A8C0
         // and come back as 192,168,1,10.
         CommitAndValidate<uint>(Con, Network_IPv4Address, ref err, BitConverter.ToUInt32(network_ipv4Address, 0));
         device.network_ipv4Address = BitConverter.GetBytes(Network_IPv4Address.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, Network_IPv4Netmask, ref err, BitConverter.ToUInt32(network_ipv4Netmask, 0));
         device.network_ipv4Netmask = BitConverter.GetBytes(Network_IPv4Netmask.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, Network_IPv4Gateway, ref err, BitConverter.ToUInt32(network_ipv4Gateway, 0));
         device.network_ipv4Gateway = BitConverter.GetBytes(Network_IPv4Gateway.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, Network_IPv4Dns1, ref err, BitConverter.ToUInt32(network_ipv4Dns1, 0));
         device.network_ipv4Dns1 = BitConverter.GetBytes(Network_IPv4Dns1.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, Network_IPv4Dns2, ref err, BitConverter.ToUInt32(network_ipv4Dns2, 0));
         device.network_ipv4Dns2 = BitConverter.GetBytes(Network_IPv4Dns2.ActualValueAsUnsignedInt);

         // Strings go through the same commit and read-back, so the model gets whatever string the
         // parameter reports after the write.
         CommitAndValidate<string>(Con, Network_Hostname, ref err, network_hostname);
         device.network_hostname = Network_Hostname.ActualValueAsString;

         CommitAndValidate<bool>(Con, Network_Enable, ref err, network_enable);
         device.network_enable = Network_Enable.ActualValueAsBool;

         // Enums travel as int and are cast back. A read-back number with no matching enum member
         // still casts without error and lands in the model as that raw value.
         CommitAndValidate<int>(Con, Network_IPv6Mode, ref err, (int)network_ipv6Mode);
         device.network_ipv6Mode = (SC_Network_ipv6_Mode)Network_IPv6Mode.ActualValueAsInt;

         CommitAndValidate<int>(Con, Network_DnsMode, ref err, (int)network_dnsMode);
         device.network_dnsMode = (SC_Network_DNS_Mode)Network_DnsMode.ActualValueAsInt;

         CommitAndValidate<int>(Con, Network_NtpMode, ref err, (int)network_ntpMode);
         device.network_ntpMode = (SC_Network_NTP_Mode)Network_NtpMode.ActualValueAsInt;

         CommitAndValidate<uint>(Con, Network_IPv4Ntp1, ref err, BitConverter.ToUInt32(network_ipv4Ntp1, 0));
         device.network_ipv4Ntp1 = BitConverter.GetBytes(Network_IPv4Ntp1.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, Network_IPv4Ntp2, ref err, BitConverter.ToUInt32(network_ipv4Ntp2, 0));
         device.network_ipv4Ntp2 = BitConverter.GetBytes(Network_IPv4Ntp2.ActualValueAsUnsignedInt);

         // Two 16-bit groups are packed per 32-bit register, with the even index in the high half.
         // For example, groups 0x2001 and 0x0DB8 give 0x20010DB8. Each IPv6 array needs at least
         // eight elements, or indexing throws.
         CommitAndValidate<uint>(Con, Network_IPv6Address0, ref err, (uint)((network_ipv6Address[0] << 16) | network_ipv6Address[1]));
         CommitAndValidate<uint>(Con, Network_IPv6Address1, ref err, (uint)((network_ipv6Address[2] << 16) | network_ipv6Address[3]));
         CommitAndValidate<uint>(Con, Network_IPv6Address2, ref err, (uint)((network_ipv6Address[4] << 16) | network_ipv6Address[5]));
         CommitAndValidate<uint>(Con, Network_IPv6Address3, ref err, (uint)((network_ipv6Address[6] << 16) | network_ipv6Address[7]));
         // The four read-back registers are handed to ToIPv6Groups in the same order they were
         // written, from the first group pair to the last.
         device.network_ipv6Address = ToIPv6Groups(Network_IPv6Address0.ActualValueAsUnsignedInt, Network_IPv6Address1.ActualValueAsUnsignedInt, Network_IPv6Address2.ActualValueAsUnsignedInt, Network_IPv6Address3.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, Network_IPv6Dns10, ref err, (uint)((network_ipv6Dns1[0] << 16) | network_ipv6Dns1[1]));
         CommitAndValidate<uint>(Con, Network_IPv6Dns11, ref err, (uint)((network_ipv6Dns1[2] << 16) | network_ipv6Dns1[3]));
         CommitAndValidate<uint>(Con, Network_IPv6Dns12, ref err, (uint)((network_ipv6Dns1[4] << 16) | network_ipv6Dns1[5]));
         CommitAndValidate<uint>(Con, Network_IPv6Dns13, ref err, (uint)((network_ipv6Dns1[6] << 16) | network_ipv6Dns1[7]));
         device.network_ipv6Dns1 = ToIPv6Groups(Network_IPv6Dns10.ActualValueAsUnsignedInt, Network_IPv6Dns11.ActualValueAsUnsignedInt, Network_IPv6Dns12.ActualValueAsUnsignedInt, Network_IPv6Dns13.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, Network_IPv6Dns20, ref err, (uint)((network_ipv6Dns2[0] << 16) | network_ipv6Dns2[1]));
         CommitAndValidate<uint>(Con, Network_IPv6Dns21, ref err, (uint)((network_ipv6Dns2[2] << 16) | network_ipv6Dns2[3]));
         CommitAndValidate<uint>(Con, Network_IPv6Dns22, ref err, (uint)((network_ipv6Dns2[4] << 16) | network_ipv6Dns2[5]));
         CommitAndValidate<uint>(Con, Network_IPv6Dns23, ref err, (uint)((network_ipv6Dns2[6] << 16) | network_ipv6Dns2[7]));
         device.network_ipv6Dns2 = ToIPv6Groups(Network_IPv6Dns20.ActualValueAsUnsignedInt, Network_IPv6Dns21.ActualValueAsUnsignedInt, Network_IPv6Dns22.ActualValueAsUnsignedInt, Network_IPv6Dns23.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, Network_IPv6Ntp10, ref err, (uint)((network_ipv6Ntp1[0] << 16) | network_ipv6Ntp1[1]));
         CommitAndValidate<uint>(Con, Network_IPv6Ntp11, ref err, (uint)((network_ipv6Ntp1[2] << 16) | network_ipv6Ntp1[3]));
         CommitAndValidate<uint>(Con, Network_IPv6Ntp12, ref err, (uint)((network_ipv6Ntp1[4] << 16) | network_ipv6Ntp1[5]));
         CommitAndValidate<uint>(Con, Network_IPv6Ntp13, ref err, (uint)((network_ipv6Ntp1[6] << 16) | network_ipv6Ntp1[7]));
         device.network_ipv6Ntp1 = ToIPv6Groups(Network_IPv6Ntp10.ActualValueAsUnsignedInt, Network_IPv6Ntp11.ActualValueAsUnsignedInt, Network_IPv6Ntp12.ActualValueAsUnsignedInt, Network_IPv6Ntp13.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, Network_IPv6Ntp20, ref err, (uint)((network_ipv6Ntp2[0] << 16) | network_ipv6Ntp2[1]));
         CommitAndValidate<uint>(Con, Network_IPv6Ntp21, ref err, (uint)((network_ipv6Ntp2[2] << 16) | network_ipv6Ntp2[3]));
         CommitAndValidate<uint>(Con, Network_IPv6Ntp22, ref err, (uint)((network_ipv6Ntp2[4] << 16) | network_ipv6Ntp2[5]));
         CommitAndValidate<uint>(Con, Network_IPv6Ntp23, ref err, (uint)((network_ipv6Ntp2[6] << 16) | network_ipv6Ntp2[7]));
         device.network_ipv6Ntp2 = ToIPv6Groups(Network_IPv6Ntp20.ActualValueAsUnsignedInt, Network_IPv6Ntp21.ActualValueAsUnsignedInt, Network_IPv6Ntp22.ActualValueAsUnsignedInt, Network_IPv6Ntp23.ActualValueAsUnsignedInt);

         // The save command is issued once, after every field has been written, and it is issued
         // regardless of err.
         Network_Save.Commit(Con, 1);
      }

      /// <summary> read the state of the network configuration</summary>
      /// <param name="device">device to update</param>
      public void GetNetworkStates(SmallCapacity device)
      {
         // All status registers and the CRC value are refreshed before any is decoded, so every
         // field below comes from one read pass.
         Network_State_1.Refresh(Con);
         Network_State_2.Refresh(Con);
         Network_State_3.Refresh(Con);
         Network_State_4.Refresh(Con);
         CertificateUpdateFeedbackCertCrc32.Refresh(Con);
         uint state1 = Network_State_1.ActualValueAsUnsignedInt;
         uint state2 = Network_State_2.ActualValueAsUnsignedInt;
         uint state3 = Network_State_3.ActualValueAsUnsignedInt;
         uint state4 = Network_State_4.ActualValueAsUnsignedInt;

         // The certificate CRC value is copied unchanged, with no nibble decoding.
         device.network_state.CertificateUpdateFeedbackCertCrc32 = CertificateUpdateFeedbackCertCrc32.ActualValueAsUnsignedInt;
         // Each state word holds eight 4-bit fields, lowest nibble first. For example, state1 =
         // 0x00000321 gives linkstate 1, dhcp_v4 2 and dhcp_v6 3, and all remaining fields are 0.
         device.network_state.linkstate = (SC_Network_State)(state1 & 0xF);
         device.network_state.dhcp_v4 = (SC_Network_State)((state1 >> 4) & 0xF);
         device.network_state.dhcp_v6 = (SC_Network_State)((state1 >> 8) & 0xF);
         device.network_state.slaac = (SC_Network_State)((state1 >> 12) & 0xF);
         device.network_state.dns1_v4_ping = (SC_Network_State)((state1 >> 16) & 0xF);
         device.network_state.dns2_v4_ping = (SC_Network_State)((state1 >> 20) & 0xF);
         device.network_state.dns1_v6_ping = (SC_Network_State)((state1 >> 24) & 0xF);
         device.network_state.dns2_v6_ping = (SC_Network_State)((state1 >> 28) & 0xF);

         // state2 uses the same nibble layout for the NTP reachability, real-time and certificate
         // availability fields.
         device.network_state.ntp1_v4_ping = (SC_Network_State)((state2 >> 0) & 0xF);
         device.network_state.ntp2_v4_ping = (SC_Network_State)((state2 >> 4) & 0xF);
         device.network_state.ntp1_v6_ping = (SC_Network_State)((state2 >> 8) & 0xF);
         device.network_state.ntp2_v6_ping = (SC_Network_State)((state2 >> 12) & 0xF);
         device.network_state.ntp_v4_realTime = (SC_Network_State)((state2 >> 16) & 0xF);
         device.network_state.ntp_v6_realTime = (SC_Network_State)((state2 >> 20) & 0xF);
         device.network_state.certificate1_available = (SC_Network_State)((state2 >> 24) & 0xF);
         device.network_state.certificate2_available = (SC_Network_State)((state2 >> 28) & 0xF);

         // state3 fills only six nibbles, bits 0 to 23. The MQTT connection chain and certificate
         // validity are read from this word.
         device.network_state.mqtt_host = (SC_Network_State)((state3 >> 0) & 0xF);
         device.network_state.mqtt_tls = (SC_Network_State)((state3 >> 4) & 0xF);
         device.network_state.certificate1_valid = (SC_Network_State)((state3 >> 8) & 0xF);
         device.network_state.certificate2_valid = (SC_Network_State)((state3 >> 12) & 0xF);
         device.network_state.mqtt_auth = (SC_Network_State)((state3 >> 16) & 0xF);
         device.network_state.mqtt_connection = (SC_Network_State)((state3 >> 20) & 0xF);
      }

      /// <summary> set the MQTT configuration</summary>
      public void SetMQTTConfig(
      ref bool err,
      SmallCapacity device,
      bool mqttEnabled,
      ushort mqttPort,
      Prilatix.NorvoLix.Model.Devices.MQTT_Protocol mqttProtocol,
      string mqttHostname,
      byte[] mqttIPv4,
      MQTT_HostnameOrIP useIpOrHostname,
      string mqttTeneantID,
      string mqttUUID,
      string mqttUsername,
      string mqttPassword,
      uint mqttSendValueIntervalFast,
      uint mqttSendValueIntervalSlow,
      Prilatix.NorvoLix.Model.Devices.MQTT_TransferMode mqttTransferMode,
      Prilatix.NorvoLix.Model.Devices.MQTT_SoftwareUpdateMode mqttSoftwareUpdateMode,
      uint mqttLastWillTimeout,
      uint mqttSecurityFlags,
      ushort[] mqttIPv6,
      uint mqttSendValueIntervalAll)
      {
         // This method uses the same pattern as SetNetworkConfig: each write may set err, nothing
         // returns early, and the model takes the read-back value.
         CommitAndValidate<bool>(Con, MQTT_Enabel, ref err, mqttEnabled);
         device.MQTT_Enabel = MQTT_Enabel.ActualValueAsBool;

         CommitAndValidate<uint>(Con, MQTT_Port, ref err, (uint)mqttPort);
         // The port is written as uint and read back through ActualValueAsInt. The cast to ushort
         // keeps the low 16 bits.
         device.MQTT_Port = (ushort)MQTT_Port.ActualValueAsInt;

         CommitAndValidate<uint>(Con, MQTT_Protocol, ref err, (uint)mqttProtocol);
         device.MQTT_Protocol = (Prilatix.NorvoLix.Model.Devices.MQTT_Protocol)MQTT_Protocol.ActualValueAsInt;

         CommitAndValidate<string>(Con, MQTT_Hostname, ref err, mqttHostname);
         device.MQTT_Hostname = MQTT_Hostname.ActualValueAsString;

         // mqttIPv4 needs at least four bytes. It round-trips through BitConverter in machine byte
         // order, like the network IPv4 fields.
         CommitAndValidate<uint>(Con, MQTT_IPv4_Adress, ref err, BitConverter.ToUInt32(mqttIPv4, 0));
         device.MQTT_IPv4_Adress = BitConverter.GetBytes(MQTT_IPv4_Adress.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, MQTT_UseIpOrHostname, ref err, (uint)useIpOrHostname);
         device.MQTT_UseIpOrHostname = (MQTT_HostnameOrIP)MQTT_UseIpOrHostname.ActualValueAsUnsignedInt;

         CommitAndValidate<string>(Con, MQTT_TeneantID, ref err, mqttTeneantID);
         device.MQTT_TeneantID = MQTT_TeneantID.ActualValueAsString;

         CommitAndValidate<string>(Con, MQTT_UUID, ref err, mqttUUID);
         device.MQTT_UUID = MQTT_UUID.ActualValueAsString;

         CommitAndValidate<string>(Con, MQTT_Username, ref err, mqttUsername);
         device.MQTT_Username = MQTT_Username.ActualValueAsString;

         CommitAndValidate<string>(Con, MQTT_Password, ref err, mqttPassword);
         device.MQTT_Password = MQTT_Password.ActualValueAsString;

         CommitAndValidate<uint>(Con, MQTT_SendValueIntervalFast, ref err, mqttSendValueIntervalFast);
         device.MQTT_SendValueIntervalFast = MQTT_SendValueIntervalFast.ActualValueAsUnsignedInt;

         CommitAndValidate<uint>(Con, MQTT_SendValueIntervalSlow, ref err, mqttSendValueIntervalSlow);
         device.MQTT_SendValueIntervalSlow = MQTT_SendValueIntervalSlow.ActualValueAsUnsignedInt;

         CommitAndValidate<uint>(Con, MQTT_TransferMode, ref err, (uint)mqttTransferMode);
         device.MQTT_TransferMode = (Prilatix.NorvoLix.Model.Devices.MQTT_TransferMode)MQTT_TransferMode.ActualValueAsInt;

         CommitAndValidate<uint>(Con, MQTT_SoftwareUpdateMode, ref err, (uint)mqttSoftwareUpdateMode);
         device.MQTT_SoftwareUpdateMode = (Prilatix.NorvoLix.Model.Devices.MQTT_SoftwareUpdateMode)MQTT_SoftwareUpdateMode.ActualValueAsInt;

         CommitAndValidate<uint>(Con, MQTT_LastWillTimeout, ref err, mqttLastWillTimeout);
         device.MQTT_LastWillTimeout = MQTT_LastWillTimeout.ActualValueAsUnsignedInt;

         CommitAndValidate<uint>(Con, MQTT_SecurityFlags, ref err, mqttSecurityFlags);
         device.MQTT_SecurityFlags = MQTT_SecurityFlags.ActualValueAsUnsignedInt;

         // The broker IPv6 address is packed two groups per register and read back into the eight
         // groups, the same way as the network IPv6 fields.
         CommitAndValidate<uint>(Con, MQTT_IPv6Addr1, ref err, (uint)((mqttIPv6[0] << 16) | mqttIPv6[1]));
         CommitAndValidate<uint>(Con, MQTT_IPv6Addr2, ref err, (uint)((mqttIPv6[2] << 16) | mqttIPv6[3]));
         CommitAndValidate<uint>(Con, MQTT_IPv6Addr3, ref err, (uint)((mqttIPv6[4] << 16) | mqttIPv6[5]));
         CommitAndValidate<uint>(Con, MQTT_IPv6Addr4, ref err, (uint)((mqttIPv6[6] << 16) | mqttIPv6[7]));
         device.MQTT_IPv6Addr = ToIPv6Groups(MQTT_IPv6Addr1.ActualValueAsUnsignedInt, MQTT_IPv6Addr2.ActualValueAsUnsignedInt, MQTT_IPv6Addr3.ActualValueAsUnsignedInt, MQTT_IPv6Addr4.ActualValueAsUnsignedInt);

         CommitAndValidate<uint>(Con, MQTT_SendValueIntervalAll, ref err, mqttSendValueIntervalAll);
         device.MQTT_SendValueIntervalAll = MQTT_SendValueIntervalAll.ActualValueAsUnsignedInt;

         // The MQTT save runs once after all writes and before the certificate step, whether or
         // not err was set above.
         MQTT_SaveCommand.Commit(Con, 1);

         // ApplyNewCertificate runs after the save. The status read that follows is what judges
         // its outcome.
         ApplyNewCertificate();

         // need to know what happens after the certificate update
         GetNetworkStates(device); // update state
         // Polling starts only if at least one certificate is reported available and checked. If
         // neither is, err is set at once and no waiting happens.
         if (device.network_state.certificate1_available == SC_Network_State.checkedAndOk || device.network_state.certificate2_available == SC_Network_State.checkedAndOk)
         {
            // The loop polls until either certificate is valid. It ends early with err set as soon
            // as either one is reported invalid or expired, or when neither is valid within 60 s.
            DateTime validTimeout = DateTime.Now.AddSeconds(60);
            // Each pass re-reads all status words through GetNetworkStates, with no pause between
            // passes. The loop exits normally once either certificate reports checkedAndOk.
            while ((device.network_state.certificate1_valid != SC_Network_State.checkedAndOk) && (device.network_state.certificate2_valid != SC_Network_State.checkedAndOk))
            {
               GetNetworkStates(device); // update state
               // The deadline is fixed once before the loop, using local time. A pass that starts
               // after 60 seconds sets err even if a later read might have shown a valid
               // certificate.
               if ((device.network_state.certificate1_valid == SC_Network_State.CheckedButNotOk) || (device.network_state.certificate2_valid == SC_Network_State.CheckedButNotOk) || DateTime.Now > validTimeout)
               {
                  err = true;
                  break;
               }
            }
         }
         else
         {
            err = true;
         }

         // The final status snapshot is written to the file on every path: success, timeout,
         // invalid certificate or no certificate available.
         SerializeObject(device.network_state, "afterCertCheck.xml");
      }
      #endregion

      /// <summary>
      /// This override reads the factory-defaults flag fresh from the device on each call, rather
      /// than using a cached value, and returns it as a bool.
      /// </summary>
      public override bool GetFactoryDefsState(ref bool err, CoolingDevice device)
      {
         SetFactoryDefaults.Refresh(Con);
         return SetFactoryDefaults.ActualValueAsBool;
      }
      /// <summary>
      /// interface between common iDiag and device specific code
      /// </summary>
      /// <param name="err">true if a general error occurs</param>
      /// <param name="deviceToUpdate">device to update</param>
      /// <param name="serviceDataContainer">new data set</param>
      public override void UpdateServiceData(ref bool err, CoolingDevice deviceToUpdate, BlueEPlus serviceDataContainer)
      {
         // IsUpdateRunning is set before any write and is cleared when the run ends. If err is
         // set, the run ends as aborted.
         this.RefreshSollelinUpdateState(SollelinUpdateState.upload_fw, 0, 0, "service data update");
         // Progress is reported at 0 before the flag is raised. Later calls move it through 50 and
         // 75 to 100.
         this.IsUpdateRunning = true;

         // The eeprom is unlocked before any service-data write. eeprom_save below is reached only
         // when every write succeeded.
         eeprom_unlock();

         // All identity fields share err and are written in sequence. A failure in one does not
         // skip the rest, but it blocks the save and the reboot.
         CommitAndValidate<byte>(Con, DatasetVersion, ref err, serviceDataContainer.DatasetVersion);
         CommitAndValidate<int>(Con, Family, ref err, serviceDataContainer.DeviceFamily);
         CommitAndValidate<int>(Con, Variant, ref err, serviceDataContainer.DeviceVariant);
         CommitAndValidate<int>(Con, CustomerOptionCode, ref err, serviceDataContainer.CustomerOptionCode);
         CommitAndValidate<uint>(Con, ProductionPlant, ref err, serviceDataContainer.ProductionPlant);
         // The production date is split into three parameters: the year as int, and the month (1
         // to 12) and day (1 to 31) as bytes.
         CommitAndValidate<int>(Con, ProductionYear, ref err, serviceDataContainer.ProductionDate.Year);
         CommitAndValidate<byte>(Con, ProductionMonth, ref err, (byte)serviceDataContainer.ProductionDate.Month);
         CommitAndValidate<byte>(Con, ProductionDay, ref err, (byte)serviceDataContainer.ProductionDate.Day);
         // The article number goes through Convert.ToInt32. A conversion failure throws out of the
         // method instead of setting err.
         CommitAndValidate<int>(Con, OrderNumber, ref err, Convert.ToInt32(serviceDataContainer.ArticleNo));

         CommitAndValidate<int>(Con, SerialNumberDeviceId, ref err, serviceDataContainer.SerialNumberDeviceId);
         // A null, empty or whitespace WaNumber writes 0. Any other text must parse as an int, or
         // Convert.ToInt32 throws.
         if (!string.IsNullOrWhiteSpace(serviceDataContainer.WaNumber))
         {
            CommitAndValidate<int>(Con, WaNumber, ref err, Convert.ToInt32(serviceDataContainer.WaNumber));
         }
         else
         {
            CommitAndValidate<int>(Con, WaNumber, ref err, 0);
         }
         // The save and the reboot happen only if every write above left err false. Otherwise the
         // device keeps unsaved values and the run ends as aborted.
         if (!err)
         {
            this.RefreshSollelinUpdateState(SollelinUpdateState.upload_fw, 50, 0, "data updated");

            this.RefreshSollelinUpdateState(SollelinUpdateState.upload_fw, 50, 0, "save eeprom");
            // Progress stays at 50 while the save runs and moves to 75 once it returns.
            eeprom_save();

            this.RefreshSollelinUpdateState(SollelinUpdateState.upload_fw, 75, 0, "eeprom saved");

            this.RefreshSollelinUpdateState(SollelinUpdateState.upload_fw, 75, 0, "reboot");
            // The reboot is requested on the device held in _device, not on deviceToUpdate.
            this.RebootDev(ref err, this._device);

            // The success or failure of the run is decided by WaitForReboot's result.
            bool rebootSuccess = WaitForReboot(30);

            // Report.Success records the reboot outcome. The state then passes through finished or
            // aborted before returning to idle.
            if (rebootSuccess)
            {
               this.Report.Success = true;
               this.RefreshSollelinUpdateState(SollelinUpdateState.finished, 100, 0, "service data updated");
            }
            else
            {
               this.Report.Success = false;
               this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "service data updated");
            }
            // The state is returned to idle after the finished or aborted report, and the running
            // flag is cleared.
            this.RefreshSollelinUpdateState(SollelinUpdateState.idle, 100, 0, "");
            this.IsUpdateRunning = false;
         }
         else
         {
            // Failed writes skip the save and the reboot. The run is reported as aborted, and the
            // state is then set to idle.
            this.RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "service data update failed");
            this.RefreshSollelinUpdateState(SollelinUpdateState.idle, 100, 0, "");
         }
      }
   }
}
