/*
 * Holds one adapter's settings as public fields: identity (MAC, wireless flag, DNS suffix),
 * per-family enable and auto flags, and address lists for IPv4 and IPv6. The constructor creates
 * every list empty so callers can Add without null checks, and starts both families enabled; every
 * other flag starts false, and MAC and DNSSuffix start null.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace NetworkControl
{
    [Serializable]
    public class NetworkConfig
    {
        public bool isWireless;

        public bool  IPv4Enabled;
        public bool IPv6Enabled;
        public bool IPv4SettingsFromWindows;
        public bool IPv6SettingsFromWindows;
        public string MAC;
        public string DNSSuffix;

        public bool IPv4DHCP;
        public List<IPAddress> IPv4Addresses;
        public List<IPAddress> IPv4DNS;
        public List<IPAddress> IPv4Gateway;
        public List<IPAddress> IPv4Subnet;

        public bool IPv6Automatic;
        public List<IPAddress> IPv6Addresses;
        public List<IPAddress> IPv6DNS;
        public List<IPAddress> IPv6Gateway;
        /// <summary>
        /// Holds a prefix length rather than a mask and stays 0 unless set, unlike IPv4Subnet,
        /// which holds masks.
        /// </summary>
        public int IPv6SubnetPrefix;

        public bool IPv4AutoDNS;
        public bool IPv4AutoGateway;
        public bool IPv6AutoDNS;
        public bool IPv6AutoGateway;
        
        public NetworkConfig()
        {
            IPv4Addresses = new List<IPAddress>();
            IPv4DNS = new List<IPAddress>();
            IPv4Gateway = new List<IPAddress>();
            IPv4Subnet = new List<IPAddress>();

            IPv6Addresses = new List<IPAddress>();
            IPv6DNS = new List<IPAddress>();
            IPv6Gateway = new List<IPAddress>();

            IPv4Enabled = true;
            IPv6Enabled = true;
        }
    }
}
