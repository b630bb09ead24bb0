/*
 * Serializable container for network settings with no logic. It holds the hostname, an enable
 * flag, the IPv6, DNS and NTP mode selections, and the IPv4 and IPv6 addresses for host, gateway,
 * DNS and NTP. All addresses are kept as strings and none of their formats is checked.
 */
using Prilatix.NorvoLix.Model.Devices;
using System;

namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    [Serializable]
    public class NetworkSetSmallCapacity
    {
        public string Network_hostname { get; set; }
        public bool Network_enable { get; set; }
        public SC_Network_ipv6_Mode Network_IPv6Mode { get; set; }
        public SC_Network_DNS_Mode Network_dnsMode { get; set; }
        public SC_Network_NTP_Mode Network_ntpMode { get; set; }
        public bool Network_IPv4DHCP_En { get; set; }
        public string Network_IPv4Address { get; set; }
        public string Network_IPv4Netmask { get; set; }
        public string Network_IPv4Gateway { get; set; }
        public string Network_IPv4Dns1 { get; set; }
        public string Network_IPv4Dns2 { get; set; }
        public string Network_IPv4Ntp1 { get; set; }
        public string Network_IPv4Ntp2 { get; set; }


        /// <summary>
        /// The IPv6 group has only an address, with no netmask or gateway fields alongside it as
        /// the IPv4 group has.
        /// </summary>
        public string Network_IPv6Address { get; set; }
        public string Network_IPv6Dns1 { get; set; }
        public string Network_IPv6Dns2 { get; set; }
        public string Network_IPv6Ntp1 { get; set; }
        public string Network_IPv6Ntp2 { get; set; }
    }
}
