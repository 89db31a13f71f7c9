/*
 * Builds one NetworkConfig per wired physical adapter by joining two sources. A WMI query supplies
 * the MAC addresses of adapters whose PNP device IDs carry a PCI, USB, VMBUS or ROOT\KDNIC marker.
 * NetworkInterface supplies the live IP settings of interfaces whose physical address matches one
 * of those MACs. For each match, gateways, DNS servers and unicast addresses are copied into the
 * config's lists, filtered by address family. The three-argument overload calls the two-argument
 * one with both families on. Diagnostics go through Output, and a final count goes to MATrace.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Management;
using System.Collections.Generic;
using NetworkControl;

namespace NetworkControl
{
    public class WindowsNetworking
    {
		/// <summary>
		/// Receives every diagnostic message in this class; its body is empty, so those messages,
		/// including caught exceptions, are dropped.
		/// </summary>
		private void Output(string outstr)
		{
		}

        /// <summary>
        /// Gathers the current adapters through the two-argument overload with both IPv4 and IPv6
        /// on.
        /// </summary>
        public NetworkConfig[] GetWindowsNetworking(bool IPv4, bool IPv6, NetworkConfig[] current)
        {
            NetworkConfig[] newConfig= GetWindowsNetworking(true, true);

            if (current != null)//RO perspective
            {
                List<NetworkConfig> changes = new List<NetworkConfig>();
                foreach (NetworkConfig currentSetting in current)
                {
                    foreach (NetworkConfig newSetting in newConfig)
                    {
                        if (newSetting.MAC.ToLower().CompareTo(currentSetting.MAC.ToLower()) == 0)
                        {
                            continue;
                        }
                    }
                }
            }
            else//init client
            {
                // With no earlier snapshot to compare against, the freshly gathered array is
                // returned as it is.
                return newConfig;
                
            }

            return null;
        }

        /// <summary>
        /// Returns null when both flags are false, otherwise an array that may be empty; a wireless
        /// interface or one that throws contributes no entry.
        /// </summary>
        public NetworkConfig[] GetWindowsNetworking(bool IPv4, bool IPv6)
        {
            // Holds normalised WMI MACs with colons removed and letters upper-cased, so they
            // compare equal to PhysicalAddress.ToString() output; for example, 00:1A:2B:3C:4D:5E
            // becomes 001A2B3C4D5E.
            List<string> MACAddresses = new List<string>();
            
            //获得 win32_NetworkAdapter. PCI、USB、VMBUS
            ManagementObjectSearcher wql = new ManagementObjectSearcher("Select MACAddress,PNPDeviceID FROM Win32_NetworkAdapter WHERE MACAddress IS NOT NULL AND PNPDeviceID IS NOT NULL");
            ManagementObjectCollection wmiSet = wql.Get();
            foreach (ManagementObject wmi in wmiSet)
            {
                String PNPDeviceID = wmi["PNPDeviceID"].ToString();
                // Contains matches the marker anywhere in the ID and is case-sensitive; adapters
                // whose ID has none of the four markers are left out.
                if ((PNPDeviceID.Contains("PCI\\"))             /*PCI network card*/       || 
                    PNPDeviceID.Contains("USB\\")               /*USB network card */      ||
                    PNPDeviceID.Contains("VMBUS\\")             /*Virtual Machine*/        ||
                    PNPDeviceID.Contains("ROOT\\KDNIC\\")       )
                {
                    String MACAddress = wmi["MACAddress"].ToString();
                    MACAddress = MACAddress.Replace(":", string.Empty);

                    MACAddresses.Add(MACAddress.ToUpperInvariant());
                }
            }

            List<NetworkConfig> configs = new List<NetworkConfig>();
            // This null differs from the empty array returned when no interface matches, so
            // callers must handle both.
            if (!IPv6 && !IPv4) return null;

            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Any exception for one interface is handed to Output and that interface is
                // skipped, and the loop goes on with the next.
                try
                {
                    // Only interfaces whose MAC was found by the WMI query go on, which ties the
                    // PNP filter above to the live interface list.
                    if (MACAddresses.Contains(networkInterface.GetPhysicalAddress().ToString().ToUpperInvariant()))
                    {
                        // Of the matched interfaces, only Wi-Fi and the listed Ethernet types go
                        // further; | evaluates every comparison, which gives the same result as ||
                        // here.
                        if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 | networkInterface.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet | networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT | networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet3Megabit | networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                        {

                            NetworkConfig config = new NetworkConfig();
                            config.MAC = networkInterface.GetPhysicalAddress().ToString();

                            if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                            {
                                // continue moves to the next interface before configs.Add, so a
                                // wireless adapter yields no config even though isWireless is set.
                                config.isWireless = true; continue;
                            }
                            config.isWireless = false;
                            IPInterfaceProperties network = networkInterface.GetIPProperties();
                            // DNSSuffix starts null, and concatenating null gives an empty string,
                            // so a suffix of corp.example yields corp.example followed by one
                            // space.
                            config.DNSSuffix += network.DnsSuffix + " ";

                            var address = networkInterface.GetPhysicalAddress();
                            if (IPv4)
                            {
                                // The SettingsFromWindows and Auto flags are set true for every
                                // gathered interface, whatever is read below.
                                config.IPv4Enabled = true;
                                config.IPv4SettingsFromWindows = true;
                                config.IPv4AutoDNS = true;
                                config.IPv4AutoGateway = true;
                                IPv4InterfaceProperties ip4 = network.GetIPv4Properties();
                                if (ip4 != null)
                                    config.IPv4DHCP = ip4.IsDhcpEnabled;

                                // GatewayAddresses and DnsAddresses mix both families, so each
                                // loop keeps only InterNetwork entries; the IPv6 block filters the
                                // same collections for InterNetworkV6.
                                foreach (GatewayIPAddressInformation address2 in network.GatewayAddresses)
                                {
                                    if (address2.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                    {
                                        config.IPv4Gateway.Add(address2.Address);
                                    }
                                }

                                foreach (IPAddress address2 in network.DnsAddresses)
                                {
                                    
                                    if (address2.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                    {
                                        config.IPv4DNS.Add(address2);
                                    }
                                }

                                foreach (UnicastIPAddressInformation address2 in network.UnicastAddresses)
                                {

                                    if (address2.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                    {
                                        if (address2.Address != null)
                                            config.IPv4Addresses.Add(address2.Address);
                                        // Address and mask are added together, so IPv4Addresses[i]
                                        // and IPv4Subnet[i] describe the same address as long as
                                        // each address has a mask.
                                        if (address2.IPv4Mask != null)
                                            config.IPv4Subnet.Add(address2.IPv4Mask);
                                    }
                                }
                            }

                            if (IPv6)
                            {
                                try
                                {
                                    config.IPv6Enabled = true;
                                    config.IPv6SettingsFromWindows = true;
                                    // The prefix is fixed at 64; the prefix lengths of the unicast
                                    // addresses are not read.
                                    config.IPv6SubnetPrefix = 64;
                                    config.IPv6AutoDNS = true;
                                    config.IPv6AutoGateway = true;

                                    // GetIPv6Properties throws NetworkInformationException when
                                    // IPv6 is not available on the interface, which lands in the
                                    // catch below.
                                    IPv6InterfaceProperties ipv6Properties = network.GetIPv6Properties();

                                    foreach (GatewayIPAddressInformation address2 in network.GatewayAddresses)
                                    {
                                        Output("IPv6 Gateway processing: " + address2.Address.ToString());
                                        if (address2.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                                        {
                                            Output("IPv6 Gateway selected is " + address2.Address.ToString());
                                            config.IPv6Gateway.Add(address2.Address);
                                        }
                                    }

                                    foreach (IPAddress address2 in network.DnsAddresses)
                                    {
                                        Output("IPv6 DNS processing: " + address2.ToString());
                                        if (address2.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                                        {
                                            Output("IPv6 DNS selected is " + address2.ToString());
                                            config.IPv6DNS.Add(address2);
                                        }
                                    }

                                    Output("Defaulting IPv6Automatic is false");
                                    // IPv6Automatic starts false and is turned on by any
                                    // automatically configured non-link-local address, or below
                                    // when no manual address was kept. For example, fe80::1 plus a
                                    // router-advertised address leaves IPv6Addresses empty and
                                    // IPv6Automatic true.
                                    config.IPv6Automatic = false;

                                    foreach (UnicastIPAddressInformation address2 in network.UnicastAddresses)
                                    {
                                        Output("IPv6 IP processing: " + address2.Address.ToString());
                                        if (address2.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                                        {
                                            Output("\tAddress is IPv6");

                                            // Link-local addresses are ignored, so they neither
                                            // fill IPv6Addresses nor set IPv6Automatic.
                                            if (address2.Address.IsIPv6LinkLocal == false)
                                            {
                                                Output("\tAddress is not linkLocal");
                                                Output("\tAddress is address.SuffixOrigin " + address2.SuffixOrigin);
                                                Output("\tAddress is address.PrefixOrigin " + address2.PrefixOrigin);
                                                // A manual suffix or a manual prefix is enough for
                                                // the address to count as manually set and be kept.
                                                if (address2.SuffixOrigin == SuffixOrigin.Manual | address2.PrefixOrigin == PrefixOrigin. Manual)
                                                {
                                                    Output("\tAddress added");
                                                    config.IPv6Addresses.Add(address2.Address);
                                                }
                                                else
                                                {
                                                    Output("\tAddress is automatic");
                                                    config.IPv6Automatic = true;
                                                }
                                            }
                                        }
                                    }
                                    // An interface with no manual non-link-local address is marked
                                    // automatic, even if no IPv6 address was seen at all.
                                    if (config.IPv6Addresses.Count == 0)
                                    {
                                        Output("IPv6 address is count=0 - enabling IPv6Automatic");
                                        config.IPv6Automatic = true;
                                    }
                                }
                                catch (NetworkInformationException)
                                {
                                    // Clearing the IPv6 parameter skips the IPv6 block for every
                                    // later interface in this call, while this config is still
                                    // added with IPv6Enabled false.
                                    IPv6 = false;
                                    config.IPv6Enabled = false;
                                }
                            }

                            configs.Add(config);
                        }
                    }
                }

                catch (Exception e)
                {
                    Output(e.ToString());
                }
            }
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Any, String.Format("GetWindowsNetworking() Network conut: {0}", configs.Count.ToString()));
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Any, "GetWindowsNetworking <<<");
            return configs.ToArray();
        }
    }
}
