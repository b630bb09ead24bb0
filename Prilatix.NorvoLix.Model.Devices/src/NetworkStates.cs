/*
 * Holds the results of the device's network checks, one SC_Network_State per check. The checks
 * cover link state, DHCP for IPv4 and IPv6, SLAAC, pings to the first and second DNS and NTP
 * servers over each IP version, NTP real-time status, availability and validity of two
 * certificates, and the MQTT host, TLS, authentication and connection stages. It also holds a
 * CRC-32 value from certificate update feedback. The class is plain storage with no logic.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
	[Serializable]
	public class NetworkStates
	{
		public SC_Network_State linkstate       { get; set; }
		public SC_Network_State dhcp_v4         { get; set; }
		public SC_Network_State dhcp_v6         { get; set; }
		public SC_Network_State slaac	        { get; set; }
		public SC_Network_State dns1_v4_ping    { get; set; }
		public SC_Network_State dns2_v4_ping    { get; set; }
		public SC_Network_State dns1_v6_ping    { get; set; }
		public SC_Network_State dns2_v6_ping    { get; set; }
		public SC_Network_State ntp1_v4_ping    { get; set; }
		public SC_Network_State ntp2_v4_ping    { get; set; }
		public SC_Network_State ntp1_v6_ping    { get; set; }
		public SC_Network_State ntp2_v6_ping    { get; set; }
		public SC_Network_State ntp_v4_realTime  { get; set; }
		public SC_Network_State ntp_v6_realTime  { get; set; }
		public SC_Network_State certificate1_available   { get; set; }
		public SC_Network_State certificate2_available   { get; set; }
		public SC_Network_State mqtt_host         { get; set; }
		public SC_Network_State mqtt_tls          { get; set; }
		public SC_Network_State certificate1_valid  { get; set; }
		public SC_Network_State certificate2_valid  { get; set; }
		public SC_Network_State mqtt_auth         { get; set; }
		public SC_Network_State mqtt_connection { get; set; }

		public UInt32 CertificateUpdateFeedbackCertCrc32 { get; set; }
	}
}
