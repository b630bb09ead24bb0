/*
 * Serializable container of MQTT connection, interval and update-mode settings with no logic. The
 * broker can be given as a hostname, as an IPv4 address or as an IPv6 address.
 */
using Prilatix.NorvoLix.Model.Devices;
using System;

namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    [Serializable]
    public class OnboardingSetSmallCapacity
    {
        public bool MQTT_Enable { get; set; }
        public ushort MQTT_Port { get; set; }
        public MQTT_Protocol MQTT_Protocol { get; set; }
        public string MQTT_Hostname { get; set; }
        /// <summary>
        /// The IPv4 address is kept as raw bytes and the IPv6 address as 16-bit words; neither
        /// array length is enforced.
        /// </summary>
        public byte[] MQTT_IPv4_Adress { get; set; }
        public MQTT_HostnameOrIP MQTT_UseIpOrHostname { get; set; }
        public uint MQTT_SendValueIntervalFast { get; set; }
        public uint MQTT_SendValueIntervalSlow { get; set; }
        public MQTT_TransferMode MQTT_TransferMode { get; set; }
        public MQTT_SoftwareUpdateMode MQTT_SoftwareUpdateMode { get; set; }
        public uint MQTT_LastWillTimeout { get; set; }
        public uint MQTT_SecurityFlags { get; set; }
        public ushort[] MQTT_IPv6Addr { get; set; }
        public uint MQTT_SendValueIntervalAll { get; set; }

    }
}
