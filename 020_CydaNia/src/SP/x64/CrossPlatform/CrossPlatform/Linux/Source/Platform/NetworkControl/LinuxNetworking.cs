/*
 * Configures and reports Linux network interfaces by running command-line tools (cat on sysfs,
 * ifconfig, dhclient, route, lspci and shell scripts) and editing resolv.conf. SetupNetwork is the
 * main write path. For each config it maps a MAC to an interface name, runs DHCP or static
 * addressing for IPv4 and IPv6, and collects nameserver lines in a temporary file. It then merges
 * that file into resolv.conf and finally opens firewall ports. The read path starts at
 * GetNetDetailInfo, which gathers card lists, parsed ifconfig data, DNS text, host resolution and
 * server reachability into one CNetDetailInfo. GetNetworkStatus and GetPSConnStatus then turn that
 * object into a status code.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using CydaNia;
using LanraLio;
using System.Collections.Generic;
using System.Threading;
using CydaNia.VELNENORServer;

namespace NetworkControl
{
    /// <summary>
    /// Holds no mutable state beyond the fixed interface lists and file paths, so every call
    /// rebuilds what it needs from the system. The resolv.conf files are the only state shared
    /// between methods.
    /// </summary>
    public class LinuxNetworking
    {
        /// <summary>
        /// Wired candidates probed in this order by ConvertToEth and GenerateDefaultConfig, so an
        /// earlier name wins when several interfaces qualify.
        /// </summary>
        private readonly string[] ethList = { "eth0", "eth1", "eth2", "eth3", "eth4", "eth5", "eth6", "eth7", "eth8", "eth9", "usb0" };
        /// <summary>
        /// Wired plus wireless names that ListNetworkInterfaceInfo reports on, in this order.
        /// </summary>
        private readonly string[] EthWlanList = { "eth0", "eth1", "eth2", "eth3", "eth4", "eth5", "eth6", "eth7", "eth8", "eth9", "usb0","wlan0", "wlan1", "wlan2", "wlan3" };
        /// <summary>
        /// Wireless names that CheckOneWifiInterfaceReady scans when no wired setup took place.
        /// </summary>
        private readonly string[] WlanList = { "wlan0", "wlan1", "wlan2", "wlan3" };
        /// <summary>
        /// System resolver file that DNS suffix, search domain and merge steps rewrite in place and
        /// GetDNSInfo reads back.
        /// </summary>
        private const string m_strResolvConf = "/etc/resolv.conf";
        /// <summary>
        /// Staging file where SetupIPv4 and SetupIPv6 append nameserver lines. SetupNetwork deletes
        /// it before configuring and MergeDNSFile folds it into resolv.conf, then deletes it again.
        /// </summary>
        private string m_strResolvConfTemp = "/etc/resolv.temp";

        /// <summary>
        /// Every message from this class goes out at the debug trace level, so none of it appears
        /// at stricter log levels.
        /// </summary>
        private void Output(string s)
        {
            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, s);
        }

        /// <summary>
        /// Returns the raw text of the sysfs carrier file, normally "1" or "0" followed by a
        /// newline. ConvertToEth only compares its first character. If testEth is null or empty, no
        /// path argument is set.
        /// </summary>
        private string GetEthCarrier(string testEth)
        {
            Output("GetEthCarrier: Start-----");
            Process p = new Process();
            p.StartInfo.FileName = "cat";
            if (!string.IsNullOrEmpty(testEth))
            {
                p.StartInfo.Arguments = "/sys/class/net/" + testEth + "/carrier";
            }
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.UseShellExecute = false;
            p.Start();
            p.WaitForExit();
            string s = p.StandardOutput.ReadToEnd();
            Output(testEth + " carrier signal is: " + s + " (1: with carrier");
            Output("GetEthCarrier: End-----");
            return s;
        }

        /// <summary>
        /// Returns the raw sysfs operstate text, for example "up\n". Callers lower-case it and test
        /// it with Contains, so the trailing newline does no harm.
        /// </summary>
        private string GetEthOperstate(string testEth)
        {
            Output("GetEthOperstate: Start-----");
            Process p = new Process();
            p.StartInfo.FileName = "cat";
            if (!string.IsNullOrEmpty(testEth))
            {
                p.StartInfo.Arguments = "/sys/class/net/" + testEth + "/operstate";
            }
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.UseShellExecute = false;
            p.Start();
            p.WaitForExit();
            string s = p.StandardOutput.ReadToEnd();
            Output(s);
            Output("GetEthOperstate: End-----");
            return s;
        }

        /// <summary>
        /// Returns the whole ifconfig output for one interface. The parsers in this class expect
        /// the older net-tools layout, with "HWaddr", "inet addr:" and "inet6 addr:" markers.
        /// </summary>
        private string Getifconfig(string testEth)
        {
            Output("Getifconfig: Start-----");
            Process p = new Process();
            p.StartInfo.FileName = "ifconfig";
            if (!string.IsNullOrEmpty(testEth))
            {
                p.StartInfo.Arguments = testEth;
            }
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.UseShellExecute = false;
            p.Start();
            p.WaitForExit();
            string s = p.StandardOutput.ReadToEnd();
            Output(s);
            Output("Getifconfig: End-----");
            return s;
        }

        /// <summary>
        /// Runs the iptables init script with a fixed list of port numbers plus the server port.
        /// Any failure, including a missing script, is only logged, so callers never see an
        /// exception.
        /// </summary>
        public void EnableIPTables(string ServerPort)
        {
            try
            {
                string exe = "/etc/init.d/iptables.sh";

                // Only all-digit ports pass. An empty or null port is let through, which leaves
                // just the fixed numbers in the argument string.
                if (!string.IsNullOrEmpty(ServerPort) && !Regex.IsMatch(ServerPort, "^[0-9]+$"))
                {
                    Output("EnableIPTables: invalid port " + ServerPort);
                    return;
                }

                // For example, ServerPort "8080" gives the arguments " 53 68 67 8080 546 547 ".
                // The leading and trailing spaces are harmless to argument splitting.
                string argument = (" 53 68 67 " + ServerPort + " 546 547 ");
                Output("EnableIPTables: Start");

                Process p = new Process();

                p.StartInfo.FileName = exe;
                p.StartInfo.Arguments = argument;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.Start();
                // Standard output is read to the end before waiting for exit, so the child cannot
                // block on a full pipe while this thread waits.
                string s = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Output(s);
 
                Output("EnableIPTables: command: " + exe + argument); 
            }
            catch (Exception e)
            {
                Output(e.ToString());
            }
        }

        /// <summary>
        /// Adds an IPv4 default route through gw. Output is not redirected, and a failing exit code
        /// is only logged, so the caller carries on either way.
        /// </summary>
        private void CallRoute(string gw)
        {
            Output("CallRoute: Start");
            Process p = new Process();
 
            p.StartInfo.FileName = "route";
            p.StartInfo.Arguments = "add default gw " + gw;
 
            p.Start();
            p.WaitForExit();
            Output("CallRoute: command: route add default gw " + gw + " with exit code of " + p.ExitCode);
         }

        /// <summary>
        /// Same as CallRoute but for IPv6, using route's "-A inet6" family switch. SetupIPv6 passes
        /// the gateway after FixWindowsIP has reordered its bytes.
        /// </summary>
        private void CallRoute6(string gw)
        {
            Output("CallRoute6: Start");
            Process p = new Process();
 
            p.StartInfo.FileName = "route";
            p.StartInfo.Arguments = "-A inet6 add default gw " + gw;

            p.Start();
            p.WaitForExit();
            Output("CallRoute6: command: route -A inet6 add default gw " + gw + " with exit code of " + p.ExitCode);
        }

        // this function will send dhcpv6 client on Linux, this is done via dhclient -6. do not confuse this with dhclient -V.
        private string CallDHCP6(string eth, int timeout = 0)
        {
            Output("CallDHCP6: Start");
            Process p = new Process();

            // dhclient is started with "-6 -v" on the given interface. If eth is null or empty,
            // dhclient gets no arguments at all.
            p.StartInfo.FileName = "dhclient";
            if (!String.IsNullOrEmpty(eth))
            {
                p.StartInfo.Arguments = "-6 -v " + eth;
            }

            p.StartInfo.RedirectStandardOutput = false;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardError = true;
            p.Start();
            // Reading stderr starts asynchronously before the wait, so verbose dhclient output
            // keeps draining and the child cannot stall on a full pipe.
            System.Threading.Tasks.Task<string> error = p.StandardError.ReadToEndAsync();

            // A zero timeout does not mean wait forever here, unlike CallDHCP. It falls through to
            // a fixed 2000 ms limit, and the process is killed if still running after that.
            if (0 != timeout)
            {
                if (false == p.WaitForExit(timeout))
                {
                    p.Kill();
                    Output("CallDHCP6: Kill Process with timeout " + timeout);
                }
            }
            else
            {
                if (false == p.WaitForExit(2000))
                {
                    p.Kill();
                    Output("CallDHCP6: Kill Process with timeout " + 2000);
                }
            }

            // Blocks until stderr closes. That happens when the process exits or is killed, so the
            // wait is bounded by the timeout above.
            string strRestfulResult = error.Result;

            // Since we may block main service in this case, add an additional log file only for dhclient -6
            using (StreamWriter w = File.AppendText("/var/log/dhcpV6.log"))
            {
                // The captured dhclient text is appended to a dedicated log file and also
                // returned. SetupIPv6 ignores the return value.
                w.WriteLine(strRestfulResult);
            }

            Output("CallDHCP6: Exit");

            return strRestfulResult;
        }

        private string CallDHCP(string eth, int timeout = 0)
        {
            // IPv4 counterpart of CallDHCP6, with "-4 -v". Its timeout rule differs: 0 waits
            // without limit, any other value kills dhclient after that many milliseconds.
            Output("CallDHCP: Start, eth = " + (String.IsNullOrEmpty(eth) ? "NULL" : eth));

            Process p = new Process();
            p.StartInfo.FileName = "dhclient";
            if (!String.IsNullOrEmpty(eth))
            {
                p.StartInfo.Arguments = "-4 -v " + eth;
            }

            p.StartInfo.RedirectStandardOutput = false;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.UseShellExecute = false;
            p.Start();
            // Stderr is read asynchronously for the same reason as in CallDHCP6: verbose output
            // must keep flowing while the wait below runs.
            System.Threading.Tasks.Task<string> error = p.StandardError.ReadToEndAsync();

            // With the default timeout of 0, SetupNetwork can block here for as long as dhclient
            // runs. A caller that cannot afford that should pass a positive iDHCPTimeout.
            if (timeout == 0)
            {
                p.WaitForExit();
            }
            else
            {
                if (false == p.WaitForExit(timeout))
                {
                    p.Kill();
                    Output("CallDHCP: Kill Process with timeout " + timeout);
                }
            }

            string strRestfulResult = error.Result;

            // Since we may block main service in this case, add an additional log file only for dhclient -4
            using (StreamWriter w = File.AppendText("/var/log/dhcpV4.log"))
            {
                // Appends the captured output to the IPv4 DHCP log. SetupIPv4 discards the
                // returned string.
                w.WriteLine(strRestfulResult);
            }

            Output("CallDHCP: Exit");

            return strRestfulResult;
        }

        /// <summary>
        /// Builds and runs "ifconfig eth [ip [netmask subnet]]" and returns its output. With ip
        /// null, ifconfig merely shows the interface.
        /// </summary>
        private string ifconfig(string eth, string ip, string subnet)
        {
            Output("ifconfig: Start");
            Process p = new Process();
            p.StartInfo.FileName = "ifconfig";
            p.StartInfo.Arguments = eth;
            p.StartInfo.UseShellExecute = false;
  
            if (!string.IsNullOrEmpty(ip))
            {
                p.StartInfo.Arguments += " " + ip;
                if (!string.IsNullOrEmpty(subnet))
                {
                    p.StartInfo.Arguments += " netmask " + subnet;
                }
            }
 
            p.StartInfo.RedirectStandardOutput = true;
            p.Start();
            string s = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
 
            Output("ifconfig: command was \"ifconfig " + p.StartInfo.Arguments+"\"");
            Output("rtv is: "+s);
            Output("ifconfig: End");

            return s;
        }
        
        /// <summary>
        /// Maps a MAC address to an interface name. It returns the interface whose ifconfig output
        /// contains the MAC and sets matched to true. Otherwise it returns the first interface that
        /// had carrier, or an empty string if none did, with matched false. SetupNetwork relies on
        /// this difference between a real match and a fallback.
        /// </summary>
        private string ConvertToEth(string mac, ref bool matched)
        {
            string result = "";
            matched = false;
            int trytimes = 0;
            int maxtries = 2;
            string stringMac = mac.ToUpper();
            // mac must hold at least 12 characters with no separators, or Substring throws before
            // the retry loop, and that exception is not caught here. For example, "001a2b3c4d5e"
            // becomes "00:1A:2B:3C:4D:5E" to match ifconfig's HWaddr text.
            string stringMacToCompare = stringMac.Substring(0,2).ToUpper()+":"
                                       +stringMac.Substring(2, 2).ToUpper()+":"
                                       +stringMac.Substring(4, 2).ToUpper()+":"
                                       +stringMac.Substring(6, 2).ToUpper()+":"
                                       +stringMac.Substring(8, 2).ToUpper()+":"
                                       +stringMac.Substring(10, 2).ToUpper();
            Output("\tstringMac is " + stringMacToCompare);
            //This is a retry because there seems to be race conditions at boot where the drivers may not be done establishing.
            //We are therefore allowing for that short amount of time.

            //Firstly we need to check if the NIC is wired which is connected. If we don't do that, we may end up matching NIC which is no wire connection,
            // and leading to NetworkControl failed.
            while (trytimes < maxtries && false == matched)
            {
                // Each pass walks ethList in order. It runs at most maxtries (2) times and sleeps
                // one second after every pass that finds no match.
                Output("\tFind the eth with wire connection, try=" + trytimes);
                foreach (string eth in ethList)
                {

                    try
                    {
                        char[] newLine = new char[] { '\n' };
                        string ifconfig = Getifconfig(eth);
                        Output("\tifconfig returned " + ifconfig.ToString());
                        string[] results = ifconfig.Split(newLine);

                        // Only the first character of the carrier text is compared, ignoring case.
                        // An interface with no cable, or whose carrier file cannot be read, is
                        // skipped before its ifconfig output is searched.
                        if (String.Compare(GetEthCarrier(eth), 0, "1", 0, 1, true) != 0)
                        {
                            Output(eth + " is not present");
                            continue;
                        }

                        Output(eth + " is present");
                        if (results != null && results.Length > 0)
                        {
                            foreach (string item in results)
                            {
                                Output("Each line is " + item);
                                // Any line of the ifconfig output that contains the formatted MAC
                                // counts as a match, and the method returns at once with matched
                                // set.
                                if (item.Contains(stringMacToCompare.ToUpper()))
                                {
                                    Output("\t***Returning " + eth);
                                    matched = true;
                                    result = eth;
                                    return result;
                                }
                            }
                        }

                        // Keeps the first interface with carrier as a fallback. Later carrier
                        // interfaces do not replace it, and it survives into the second pass.
                        if (string.IsNullOrEmpty(result))
                        {
                            result = eth;
                        }

                    }
                    catch (Exception e)
                    {
                        Output(e.ToString());
                    }
                }

                Output("\tFind the eth with wire connection failed, try another time");
                // The pause allows for drivers that are still starting at boot. A full miss
                // therefore costs about two seconds plus the time the child processes take.
                Thread.Sleep(1000);
                trytimes++;
            }

            // Reaching this point means no MAC match was found in any pass, so result is either
            // the carrier fallback or empty.
            matched = false;
            return result;
        }

        /// <summary>
        /// Applies the IPv4 part of one config to eth. Addressing comes first, by DHCP or by static
        /// ifconfig. DNS servers are then staged in the temp file and the first gateway becomes the
        /// default route. Any exception is only logged.
        /// </summary>
        private void SetupIPv4(NetworkConfig setting, string eth, int iDHCPTimeout)
        {
            try
            {
                Output("SetupIPv4: Setting up eth: " + eth + " DHCP setting:" + setting.IPv4DHCP);

                // DHCP and static addressing are mutually exclusive. When IPv4DHCP is true, any
                // listed static addresses are ignored.
                if (setting.IPv4DHCP)
                {
                    CallDHCP(eth, iDHCPTimeout);
                }

                // we need to handle the condition when a static IP is assigned instead of DHCP.
                if (!setting.IPv4DHCP)
                {
                    // Only the first static address and first subnet are applied. Additional
                    // entries in these lists have no effect on the interface.
                    if (setting.IPv4Addresses != null
                        && setting.IPv4Addresses.Count > 0)
                    {
                        if (setting.IPv4Subnet != null
                          && setting.IPv4Subnet.Count > 0)
                        {
                            // ifconfig is given the address and mask together, so the interface
                            // gets both in one call.
                            ifconfig(eth, setting.IPv4Addresses[0].ToString(), setting.IPv4Subnet[0].ToString());
                        }
                        else
                        {
                            // the subnet is obtained from DHCP
                            ifconfig(eth, setting.IPv4Addresses[0].ToString(), null);
                        }
                    }
                }

                // Nameservers go to the temp file, not resolv.conf. SetupNetwork merges them once
                // after all interfaces are done, so servers from several configs end up together.
                if (setting.IPv4DNS != null && setting.IPv4DNS.Count > 0)
                {
                    foreach (System.Net.IPAddress ip in setting.IPv4DNS)
                    {
                        SetupDNSToFile(ip, m_strResolvConfTemp);
                    }
                }

                if (setting.IPv4Gateway != null && setting.IPv4Gateway.Count > 0)
                {
                    // Only the first gateway is used. The route command's exit code is logged but
                    // not checked.
                    CallRoute(setting.IPv4Gateway[0].ToString());
                }

                Output("SetupIPv4: End");
            }
            catch (Exception e)
            {
                Output(e.ToString());
            }
        }

        /// <summary>
        /// If resolv.conf exists, the suffix is merged into its search line. Otherwise a new file
        /// is created that holds only "search suffix". Errors are logged, not thrown.
        /// </summary>
        private void SetupDNSSuffix(string suffix)
        {
            Output("SetupDNSSuffix: " + suffix);
            try
            {
                if (File.Exists(m_strResolvConf))
                {
                    SetupSearchDomain(suffix);
                }
                else
                {
                    File.WriteAllText(m_strResolvConf, "search " + suffix + "\n");
                }
            }
            catch (Exception e)
            {
                Output(e.ToString());
            }
        }

        /// <summary>
        /// Deletes the given file if present. SetupNetwork calls it first so stale nameserver lines
        /// from an earlier run are not merged again.
        /// </summary>
        private void ClearTempFile(string strCustomFile)
        {
            if (File.Exists(strCustomFile))
            {
                // Clear temporary file
                Output("ClearTempFile: " + strCustomFile.ToString());
                File.Delete(strCustomFile);
            }
        }

        /// <summary>
        /// Adds one "nameserver &lt;ip&gt;" line to the given file, creating the file when absent.
        /// Repeated calls with the same address produce duplicate lines, which MergeDNSFile later
        /// removes.
        /// </summary>
        private void SetupDNSToFile(IPAddress ip,string strToCustomFile)
        {
            try
            {
                Output("SetupDNSToFile: ip = " + ip.ToString() + ", file = " + strToCustomFile.ToString());
                if (File.Exists(strToCustomFile))
                {
                    File.AppendAllText(strToCustomFile, "nameserver " + ip + "\n");
                }
                else
                {
                    File.WriteAllText(strToCustomFile, "nameserver " + ip + "\n");
                }
            }
            catch (Exception e)
            {
                Output(e.ToString());
            }
        }

        /// <summary>
        /// Builds the new resolv.conf from the staged file's lines, followed by the current
        /// resolv.conf lines. Exact duplicates are dropped, keeping the first copy, and the result
        /// is written back before the staging file is deleted. If the staging file is missing,
        /// resolv.conf is left untouched.
        /// </summary>
        private void MergeDNSFile(string strFromCustomFile)
        {
            if (File.Exists(strFromCustomFile))
            {
                List<string> strContent = new List<string>();

                // Copy from DNS server from Endpoint Security custom file
                using (FileStream fsCustom = File.Open(strFromCustomFile, FileMode.Open, FileAccess.Read))
                {
                    string strLine =string.Empty;
                    StreamReader customFileReader = new StreamReader(fsCustom);
                    while ((strLine = customFileReader.ReadLine())!=null)
                    {
                        Output("MergeDNSFile: [strFromCustomFile] Add line: "+strLine.ToString());
                        // Staged lines are collected first, so the nameservers configured here
                        // come before any that were already in resolv.conf.
                        strContent.Add(string.Format("{0}", strLine));
                    }
                }

                // Keep other DNS servers from System DNS server, we will need to check if customfile has the same IP address as m_strResolvConf
                if (File.Exists(m_strResolvConf))
                {
                    using (FileStream fsSys = File.Open(m_strResolvConf, FileMode.Open, FileAccess.Read))
                    {
                        string strLine = string.Empty;
                        StreamReader sysFileReader = new StreamReader(fsSys);
                        while ((strLine = sysFileReader.ReadLine())!=null)
                        {
                            Output("MergeDNSFile: [m_strResolvConf] Add line: "+strLine.ToString());
                            strContent.Add(string.Format("{0}", strLine));
                        }
                    }
                }
                else
                {
                    Output("MergeDNSFile: [m_strResolvConf] does not exist, will not be duplicated.");
                }

                // Now we need to remove the line which has the same DNS server name
                Output("MergeDNSFile: Remove duplicate string...");
                strContent = removeDuplicates(strContent);

                //Write back to Or configure File.
                Output("MergeDNSFile: input file = " + strFromCustomFile.ToString()+", output file = "+m_strResolvConf.ToString());
                // resolv.conf is overwritten even when it did not exist before, so the staged
                // nameservers always end up there.
                File.WriteAllLines(m_strResolvConf,strContent.ToArray());
                // The staging file is removed only after a successful write. If WriteAllLines
                // throws, it stays for the next run, since SetupNetwork clears it first.
                ClearTempFile(strFromCustomFile);
            }
            else
            {
                Output("MergeDNSFile: Don't need to integrate DNS file. strFromCustomFile = "+strFromCustomFile.ToString()+" doesnot exist.");
            }

        }

        /// <summary>
        /// Merges space-separated domains into the single search line of resolv.conf and moves that
        /// line to the top. It does nothing when the input is empty or resolv.conf is missing.
        /// </summary>
        public void SetupSearchDomain(string strSrhDom)
        {
            if (string.IsNullOrEmpty(strSrhDom))
                return;

            // Given domains come first and domains from existing search lines follow. For example,
            // input "a.com b.com" with an existing "search b.com c.com" gives "search a.com b.com
            // c.com".
            List<string> strSearchDomains = new List<string>(strSrhDom.Split(' '));
            List<string> strContent = new List<string>();

            if (File.Exists(m_strResolvConf))
            {
                using (StreamReader sr = new StreamReader(m_strResolvConf))
                {
                    string strCurLine;
                    while ((strCurLine = sr.ReadLine())!=null)
                    {
                        // Any line starting with "search", in any case, is absorbed. Several
                        // search lines collapse into the one written below.
                        if (strCurLine.ToLowerInvariant().StartsWith("search"))
                        {
                            // Takes everything after the first space as the domain list. Runs of
                            // spaces yield empty entries, which stay in the list.
                            string[] strTempSrhDom = strCurLine.Substring(strCurLine.IndexOf(' ')+1).Split(' ');
                            strSearchDomains.AddRange(strTempSrhDom);
                        }
                        else
                        {
                            strContent.Add(string.Format("{0}", strCurLine));
                        }
                       
                    }
                }

                // Duplicate domains are removed case-sensitively, keeping the first occurrence.
                strSearchDomains = removeDuplicates(strSearchDomains);

                List<string> strContentMerged = new List<string>();
                // The merged search line is placed before every other line, so any earlier
                // position of the search line is not kept.
                strContentMerged.Add(string.Format("search {0}", String.Join(" ", strSearchDomains.ToArray())));
                strContentMerged.AddRange(strContent);

                // Rewrites the whole file. Non-search lines keep their original order after the
                // new search line.
                File.WriteAllLines(m_strResolvConf, strContentMerged.ToArray());
            }

        }

        /// <summary>
        /// Order-preserving de-duplication that keeps the first copy of each string. The cost grows
        /// with the square of the list length because Contains scans the output list, which is fine
        /// for resolv.conf-sized lists.
        /// </summary>
        private List<string> removeDuplicates(List<string> inputList)
        {
            List<string> outputList = new List<string>();
            foreach (string item in inputList)
            {
                if (!outputList.Contains(item))
                {
                    outputList.Add(item);
                }
            }
            return outputList;
        }

        /// <summary>
        /// Logs every field of every config. The IPv6 lists are shown after FixWindowsIP, in the
        /// byte order that SetupIPv6 will actually apply.
        /// </summary>
        private void DebugPrint(NetworkConfig[] config)
        {
            foreach (NetworkConfig h in config)
            {
                Output(h.MAC);
                Output("\tIPv4 Enabled: " + h.IPv4Enabled);
                Output("\t\tDHCP: " + h.IPv4DHCP);
                Output("\t\tIPv4SettingsFromWindows: "+h.IPv4SettingsFromWindows);
                Output("\t\tIPv4AutoDNS: " + h.IPv4AutoDNS);
                Output("\t\tIPv4AutoGateway: " + h.IPv4AutoGateway);

                Output("\t\tDNS Servers:");
                foreach (System.Net.IPAddress ip in h.IPv4DNS)
                {
                    Output("\t\t\t" + ip);
                }

                Output("\t\tGateway Servers:");
                foreach (System.Net.IPAddress ip in h.IPv4Gateway)
                {
                    Output("\t\t\t" + ip);
                }

                Output("\t\tAddresses:");
                foreach (System.Net.IPAddress ip in h.IPv4Addresses)
                {
                    Output("\t\t\t" + ip);
                }

                Output("\t\tIPv4Subnet:");
                foreach (IPAddress ip in h.IPv4Subnet)
                {
                    Output("\t\t\t" + ip);
                }

                Output("\tIPv6 Enabled: " + h.IPv6Enabled);
                Output("\t\tIPv6 IPv6Automatic: " + h.IPv6Automatic);
                Output("\t\tIPv6 IPv6SubnetPrefix: "+h.IPv6SubnetPrefix);
                Output("\t\tIPv6 IPv6SettingsFromWindows: "+h.IPv6SettingsFromWindows);
                Output("\t\tIPv6AutoDNS: " + h.IPv6AutoDNS);
                Output("\t\tIPv6AutoGateway: " + h.IPv6AutoGateway);

                Output("\t\tIPv6 Addresses:");
                foreach (System.Net.IPAddress ip in h.IPv6Addresses)
                {
                    // Printing the converted form lets the log be compared directly with the
                    // ifconfig and route commands that SetupIPv6 issues.
                    Output("\t\t\t" + FixWindowsIP(ip));
                }
                Output("\t\tIPv6 DNS:");
                foreach (System.Net.IPAddress ip in h.IPv6DNS)
                {
                    Output("\t\t\t" + FixWindowsIP(ip));
                }
                Output("\t\tIPv6 Gateway:");
                foreach (System.Net.IPAddress ip in h.IPv6Gateway)
                {
                    Output("\t\t\t" + FixWindowsIP(ip));
                }
            }
        }

        /// <summary>
        /// Applies each config to the interface its MAC maps to, then rebuilds resolv.conf. If
        /// nothing was configured, it falls back to wifi or a fast DHCP script. Firewall setup
        /// always runs last through the finally block, even after an exception.
        /// </summary>
        public void SetupNetwork(NetworkConfig[] networkSettings, Uri server, string strSrhDom, 
                                 int iDHCPTimeout = 0)
        {
            // set up our firewall stuff
            bool settingUp = false;
            // Holds interfaces claimed by a real MAC match. A later config that only gets the
            // carrier fallback is skipped when that fallback is already claimed, so one interface
            // is not configured twice by guesswork.
            List<string> mathchedList = new List<string>();
            try
            {
                Output("SetupNetwork Start");

                // Clears staged nameservers left from an earlier run before any SetupIPv4 or
                // SetupIPv6 call can append new ones.
                ClearTempFile(m_strResolvConfTemp);

                bool foundEth = false;
                string ethTest;
                foreach (NetworkConfig setting in networkSettings)
                {
                    foundEth = false;
                    Output("SetupNetwork: Setting up " + setting.MAC);
                    // foundEth is reset before each call and reports whether the name came from a
                    // real MAC match or from the carrier fallback.
                    ethTest = ConvertToEth(setting.MAC, ref foundEth);
                    if (foundEth == true)
                    {
                        // The first config that truly matches an interface claims it. A true match
                        // is applied even if the same interface was matched before.
                        mathchedList.Add(ethTest);
                        Output("Add matched eth "+ethTest);
                    }
                    else if (mathchedList.Contains(ethTest))
                    {
                        // Reached only for a fallback name that an earlier config matched exactly,
                        // so the fallback cannot override that config.
                        Output("Already matched eth "+ethTest); 
                        continue;
                    }

                    // An empty name means no interface in ethList had carrier, so nothing is
                    // configured for this MAC.
                    if (ethTest != "")
                    {
                        Output("SetupNetwork: The MAC address " + setting.MAC + " is mapped to " + ethTest);
                        settingUp = true;
                        Output("SetupNetwork:  setting.IPv4Enabled is " + setting.IPv4Enabled);
                        Output("SetupNetwork:  setting.IPv6Enabled is " + setting.IPv6Enabled);

                        // Setting DNS suffix for current ethernet card
                        if (!string.IsNullOrEmpty(setting.DNSSuffix))
                        {
                            Output("SetupNetwork:  setting.DNSSuffix is "+setting.DNSSuffix);
                            // The suffix goes straight into resolv.conf now. The later merge and
                            // search-domain steps keep it, because both carry the existing search
                            // line forward.
                            SetupDNSSuffix(setting.DNSSuffix);
                        }

                        if (setting.IPv4Enabled)
                        {
                            Output("SetupNetwork: I see IPv4 as enabled");
                            // The interface is configured for IPv4 first, so IPv4 DHCP finishes
                            // before IPv6 is touched on the same interface.
                            SetupIPv4(setting, ethTest, iDHCPTimeout);
                        }

                        // configure IPv6
                        if (setting.IPv6Enabled)
                        {
                            Output("SetupNetwork: I see IPv6 as enabled");
                            // IPv6 runs after IPv4. Its nameservers are appended to the temp file
                            // after the IPv4 ones, so they follow them in resolv.conf.
                            SetupIPv6(setting, ethTest, iDHCPTimeout);
                        }

                    }
                    else
                    {
                        Output("[Warning:] SetupNetwork: The MAC address " + setting.MAC + " is not mapped to ethernet card.");
                    }
                }

                // Merge and get resolv.conf
                MergeDNSFile(m_strResolvConfTemp);
                // This runs after the merge so the caller's domains are combined with any
                // per-interface suffixes and the single search line ends up at the top of the
                // rebuilt file.
                SetupSearchDomain(strSrhDom);

                // settingUp is true as soon as any config maps to a non-empty interface name,
                // whether by real match or fallback, even if its setup steps then failed.
                if (false == settingUp)
                {
                    Output("No ethernet interface is brought up with NetworkConfig setting -- no Network setting exists or no ethernet which matched MAC address is enabled.");

                    // Check wifi interface availability
                    bool bWifiInterUp = CheckOneWifiInterfaceReady();
                    if (bWifiInterUp)
                    {
                        Output("Wifi interface is up, no need to invoke FastNetwork DHCP");
                    }
                    else
                    {
                        Output("Wifi interface is not available, need to invoke FastNetwork DHCP");
                        Output("FastNetwork DHCP: Start");
                        // The script is started without waiting and its result is not checked, so
                        // SetupNetwork returns while it may still be running.
                        Process.Start("/bin/FastNetwork.sh");
                        Output("FastNetwork DHCP: Exit");
                    }
                }
                Output("SetupNetwork: Exit");
            }
            catch (Exception e)
            {
                Output(e.ToString());
            }
            finally
            {
                // Runs whether setup succeeded or threw. Only the port number of server is used.
                EnableIPTables(server.Port.ToString());
            }
        }

        /// <summary>
        /// Reverses the array in place and returns the same array, swapping from both ends toward
        /// the middle. For a two-byte array, { 0x12, 0x34 } becomes { 0x34, 0x12 }.
        /// </summary>
        private static byte[] ReverseBytes(byte[] inArray)
        {
            byte temp;
            Int32 highCtr = inArray.Length - 1;

            for (int ctr = 0; ctr < inArray.Length / 2; ctr++)
            {
                temp = inArray[ctr];
                inArray[ctr] = inArray[highCtr];
                inArray[highCtr] = temp;
                highCtr -= 1;
            }
            return inArray;
        }

        /// <summary>
        /// Swaps the two bytes inside each of the eight 16-bit groups of an IPv6 address. For
        /// example, bytes 20 01 0d b8 … become 01 20 b8 0d …. Applying it twice gives back the
        /// original address.
        /// </summary>
        private IPAddress FixWindowsIP(IPAddress address)
        {
            try
            {
                // Needs a 16-byte address. For a 4-byte IPv4 address the read at offset 4 throws,
                // and the catch below returns the input unchanged.
                byte[] test = address.GetAddressBytes();
                UInt16 ipv6_0 = BitConverter.ToUInt16(test, 0);
                UInt16 ipv6_2 = BitConverter.ToUInt16(test, 2);
                UInt16 ipv6_4 = BitConverter.ToUInt16(test, 4);
                UInt16 ipv6_6 = BitConverter.ToUInt16(test, 6);

                UInt16 ipv6_8 = BitConverter.ToUInt16(test, 8);
                UInt16 ipv6_10 = BitConverter.ToUInt16(test, 10);
                UInt16 ipv6_12 = BitConverter.ToUInt16(test, 12);
                UInt16 ipv6_14 = BitConverter.ToUInt16(test, 14);

                // ToUInt16 and GetBytes use the same machine byte order, so they cancel out, and
                // ReverseBytes alone decides the result. Each group ends up with its two bytes
                // swapped whatever the machine's endianness.
                ipv6_0 = BitConverter.ToUInt16(ReverseBytes(BitConverter.GetBytes(ipv6_0)), 0);
                ipv6_2 = BitConverter.ToUInt16(ReverseBytes(BitConverter.GetBytes(ipv6_2)), 0);
                ipv6_4 = BitConverter.ToUInt16(ReverseBytes(BitConverter.GetBytes(ipv6_4)), 0);
                ipv6_6 = BitConverter.ToUInt16(ReverseBytes(BitConverter.GetBytes(ipv6_6)), 0);

                ipv6_8 = BitConverter.ToUInt16(ReverseBytes(BitConverter.GetBytes(ipv6_8)), 0);
                ipv6_10 = BitConverter.ToUInt16(ReverseBytes(BitConverter.GetBytes(ipv6_10)), 0);
                ipv6_12 = BitConverter.ToUInt16(ReverseBytes(BitConverter.GetBytes(ipv6_12)), 0);
                ipv6_14 = BitConverter.ToUInt16(ReverseBytes(BitConverter.GetBytes(ipv6_14)), 0);

                // The swapped pairs are written back into the same buffer returned by
                // GetAddressBytes. That buffer is a copy, so address itself is not modified.
                Array.Copy(BitConverter.GetBytes(ipv6_0), 0, test, 0, 2);
                Array.Copy(BitConverter.GetBytes(ipv6_2), 0, test, 2, 2);
                Array.Copy(BitConverter.GetBytes(ipv6_4), 0, test, 4, 2);
                Array.Copy(BitConverter.GetBytes(ipv6_6), 0, test, 6, 2);

                Array.Copy(BitConverter.GetBytes(ipv6_8), 0, test, 8, 2);
                Array.Copy(BitConverter.GetBytes(ipv6_10), 0, test, 10, 2);
                Array.Copy(BitConverter.GetBytes(ipv6_12), 0, test, 12, 2);
                Array.Copy(BitConverter.GetBytes(ipv6_14), 0, test, 14, 2);

                // Builds the result from the reordered 16 bytes. Any scope id of the input address
                // is not carried over.
                IPAddress newAddress = new IPAddress(test);
                return newAddress;
            }
            catch (Exception e)
            {
                Output(e.ToString());
            }
            // Reached only after an exception. The caller then gets the unconverted address and
            // continues.
            return address;
        }

        /// <summary>
        /// Applies the IPv6 part of one config. It optionally runs DHCPv6, stages converted
        /// nameservers, assigns each converted address with a prefix length, and sets the first
        /// converted gateway. Each list entry has its own try, so one bad entry does not stop the
        /// rest.
        /// </summary>
        private void SetupIPv6(NetworkConfig setting, string eth, int iDHCPTimeout)
        {
            try
             {
                 // DHCPv6 runs with the caller's timeout. A zero timeout becomes the 2000 ms limit
                 // inside CallDHCP6.
                 if (setting.IPv6Automatic)
                 {
                     CallDHCP6(eth,iDHCPTimeout);
                 }

                 if (setting.IPv6DNS != null && setting.IPv6DNS.Count > 0)
                 {
                     foreach (System.Net.IPAddress ip in setting.IPv6DNS)
                     {
                         try
                         {
                             // Nameservers pass through the byte swap before they are written, so
                             // the staged line shows the address in the order expected here.
                             IPAddress fixNew = FixWindowsIP(ip);
                             SetupDNSToFile(fixNew, m_strResolvConfTemp);
                         }
                         catch (Exception e)
                         {
                             Output(e.ToString());
                         }
                     }
                 }

                Output("Start IPv6 address");
                if (setting.IPv6Addresses != null && setting.IPv6Addresses.Count > 0)
                {
                    foreach (System.Net.IPAddress ip in setting.IPv6Addresses)
                    {
                        try
                        {
                           
                                IPAddress fixNew = FixWindowsIP(ip);
                                string tmp=fixNew.ToString();
                                Output("Waypoint 2: " + tmp);
                                // A positive prefix is used as given. Zero or less falls back to
                                // /64. For example, prefix 48 on 2001:db8::5 gives
                                // "2001:db8::5/48".
                                if (setting.IPv6SubnetPrefix > 0)
                                {

                                    tmp = tmp + "/" + setting.IPv6SubnetPrefix.ToString();
                                }
                                else
                                {
                                    // This default also covers configs that leave IPv6SubnetPrefix
                                    // unset, assuming it then reads as zero.
                                    tmp += "/64";
                                }
                                // Every listed address is applied with its own ifconfig call,
                                // unlike IPv4, which applies only the first.
                                ifconfig(eth,tmp,null);
                        }
                        catch (Exception e)
                        {
                            Output(e.ToString());
                        }
                    }
                }

                if (setting.IPv6Gateway != null && setting.IPv6Gateway.Count > 0)
                {
                    try
                    {
                        Output("SetupIPv6: CallRoute6");
                        // Only the first gateway is used, after the same byte swap as the
                        // addresses.
                        IPAddress fixNew = FixWindowsIP(setting.IPv6Gateway[0]);
                        CallRoute6(fixNew.ToString());
                    }
                    catch (Exception e)
                    {
                        Output(e.ToString());
                    }
                }

            }
            catch (Exception e)
            {
                Output(e.ToString());
            }
        }

        /// <summary>
        /// Returns a one-element array holding a DHCP config whose MAC is taken from the first
        /// interface in ethList whose ifconfig output shows an HWaddr. If none does, the MAC is
        /// empty.
        /// </summary>
        public NetworkConfig[] GenerateDefaultConfig()
        {
            NetworkConfig[] configs = new NetworkConfig[1];

            NetworkConfig tmpSetting = new NetworkConfig();
            configs[0] = tmpSetting;
            tmpSetting.IPv4SettingsFromWindows = false;
            tmpSetting.IPv4AutoDNS = false;
            tmpSetting.IPv4AutoGateway = false;
            tmpSetting.IPv4DHCP = true;
            // IPv6 is enabled but IPv6Automatic is false, so with this config SetupIPv6 skips
            // DHCPv6 and applies only what the empty lists provide.
            tmpSetting.IPv6Enabled = true;
            tmpSetting.IPv6SettingsFromWindows = false;
            tmpSetting.IPv6AutoDNS = false;
            tmpSetting.IPv6AutoGateway = false;
            tmpSetting.IPv6Automatic = false;

            // Interfaces are tried in list order, and the first one with a hardware address wins.
            // An ifconfig failure on one name is logged and the next is tried.
            foreach (string eth in ethList)
            {
                try
                {
                    string rtv = Getifconfig(eth);
                    string[] results = rtv.Split('\n');

                    foreach (string item in results)
                    {
                        if (item.Contains("HWaddr"))
                        {
                            string[] items = item.Split(' ');
                            // In net-tools output the HWaddr line ends with two spaces, which
                            // leave two empty tokens when split on single spaces. The MAC is
                            // therefore the third token from the end, for example
                            // "00:11:22:33:44:55", in colon-separated form.
                            tmpSetting.MAC = items[items.Length - 3];
                            return configs;
                        }
                    }

                }
                catch (Exception e)
                {
                    Output("[GenerateDefaultConfig] exception : " + e);
                }
            }

            Output("There are no any NICs found");
            // An empty MAC is returned instead of null, so callers that read config.MAC do not hit
            // a null.
            tmpSetting.MAC = string.Empty;

            return configs;
        }


        /// <summary>
        /// Get Network Ethernet card list in the system, include both PCI interface and USB interface 
        /// </summary>
        /// <returns>Returned string array to contain all the network interface information</returns>
        public string[] GetNetEthCard()
        {
            // Returns the lines of PCI devices whose "lspci -nn" line contains 0200 or 0280,
            // followed by every line from the USB listing script. It returns null when any step
            // throws, which GetNetDetailInfo treats the same as no card.
            try
            {
                Output("GetNetEthCard: Start-----");

                // List PCI interface device
                List<string> netItemList = new List<string>();
                Output("GetNetEthCard: List PCI interface device -----");
                Process p = new Process();
                p.StartInfo.FileName = "lspci";
                p.StartInfo.Arguments = "-nn";
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.UseShellExecute = false;
                p.Start();
                p.WaitForExit();
                string strLspci = p.StandardOutput.ReadToEnd();
                // The RemoveAll that follows keeps only lines containing 0200 or 0280 anywhere,
                // such as the class tag in "Ethernet controller [0200]". The empty line left after
                // the final newline is dropped as well.
                List<string> netPciItemList = new List<string>(strLspci.Split('\n'));

                // remove unnecessary msg from 'lspci -nn'
                netPciItemList.RemoveAll(x => !(x.ToLowerInvariant().Contains("0200")) && !(x.ToLowerInvariant().Contains("0280")));

                netItemList.AddRange(netPciItemList);
                foreach (string netItem in netItemList)
                {
                    Output(netItem);
                }

                // List USB interface device
                Output("GetNetEthCard: List USB interface device -----");
                Process p1 = new Process();
                // The USB listing comes from a local script. Its lines are added without
                // filtering, so an empty trailing line from the split stays in the result.
                p1.StartInfo.FileName = "/bin/lsusb.sh";
                p1.StartInfo.RedirectStandardOutput = true;
                p1.StartInfo.UseShellExecute = false;
                p1.Start();
                p1.WaitForExit();
                strLspci = p1.StandardOutput.ReadToEnd();
                // Split on '\n' keeps every line, including blank ones, so the PCI part plus this
                // part can contain empty entries that GetNetDetailInfo then formats.
                List<string> netUsbItemList = new List<string>(strLspci.Split('\n'));
                netItemList.AddRange(netUsbItemList);
                foreach (string netItem in netItemList)
                {
                    Output(netItem);
                }

                Output("GetNetEthCard: End-----");

                // PCI lines come first and USB lines after, each in the order the tools printed
                // them.
                return netItemList.ToArray();

            }
            catch (Exception)
            {
                // Catching blocking exceptions arise from processes Start/ReadToEnd functions.
                return null;
            }

        }


        #region Network Info Util
        /// <summary>
        /// To return first IP of ip address
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public uint ReturnFirtsOctet(string ipAddress)
        {

            System.Net.IPAddress ipAdd = System.Net.IPAddress.Parse(ipAddress);
            byte[] ipBytes = ipAdd.GetAddressBytes();
            uint firstOctat = (uint)ipBytes[0]; ;
            return firstOctat;
        }

        /// <summary>
        /// Reports whether the runtime sees any usable network interface, logging the answer on the
        /// way in and out.
        /// </summary>
        public bool CheckNetworkAvailable()
        {
            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckNetworkAvailable() >>>");

            bool networkIsAvailable = false;
            networkIsAvailable = NetworkInterface.GetIsNetworkAvailable();

            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, string.Format("CheckNetworkAvailable() Network Is {0}", networkIsAvailable ? "available" : "not available"));
            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckNetworkAvailable() <<<");

            return networkIsAvailable;
        }

        public IPAddress HostToIP(string hostname)
        {
            // Get the IP
            IPHostEntry ipEntry = Dns.GetHostEntry(hostname);
            IPAddress[] ip = ipEntry.AddressList;

            foreach (IPAddress i in ip)
            {
                MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "   " + i);
            }
            return null;
        }

        /// <summary>
        /// Lets GetReverseDNS call Dns.GetHostEntry through BeginInvoke and EndInvoke so it can
        /// wait with a timeout.
        /// </summary>
        private delegate IPHostEntry GetHostEntryHandler(string ip);

        /// <summary>
        /// Codes returned as int by GetNetworkStatus and GetPSConnStatus. SUCCESS is 0 and the
        /// others follow in order, so FAILED is 1 and UnknownError is 6.
        /// </summary>
        private enum NetworkStat : int
        {
            SUCCESS = 0,
            FAILED,
            NoNICDetected,
            NoIP,
            NoLinkStatUp,
            NoDNSResolv,
            UnknownError
        }

        /// <summary>
        /// Returns the raw script output, which the callers split into "interface gateway" lines.
        /// It returns an empty string on exception, which yields no gateway entries.
        /// </summary>
        public string GetDefaultGateway()
        {
            try
            {
                Output("GetDefaultGateway: Start-----");

                string rtv = LanraLio.Util.ExecuteShellScriptInLinux("/bin/getDefaultGateway.sh", "");

                Output(rtv);

                Output("GetDefaultGateway: End-----");

                return rtv;
            }
            catch (Exception e)
            {
                Output("GetDefaultGateway() Exception: " + e.Message);
            }
            return string.Empty;
        }

        public bool CheckOneWifiInterfaceReady()
        {
            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckOneWifiInterfaceReady() >>>");
            bool bIPDetected = false;
            bool bLinkStatusUp = false;
            try
            {

                // Get the gateway
                // The result format is '** gateway'
                string[] results = this.GetDefaultGateway().Split('\n');
                Dictionary<string, string> gatewayMapping = new Dictionary<string, string>();
                foreach (string item in results)
                {
                    string[] iter = item.Split(' ');
                    if (2 == iter.Length && !string.IsNullOrEmpty(iter[0]) && !string.IsNullOrEmpty(iter[1]))
                    {
                        if (!gatewayMapping.ContainsKey(iter[0]))
                        {
                            gatewayMapping.Add(iter[0], iter[1]);
                        }
                        else
                        {
                            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, string.Format("CheckOneWifiInterfaceReady() duplicate gateway [{0}|{1}]", iter[0], iter[1]));
                        }
                    }
                }

                string MAC;
                string netmask;
                string gateway;
                string operstate;
                // Returns true at the first wlan interface that is up and has an IPv4 address or a
                // global IPv6 address. An exception anywhere ends the scan with false.
                foreach (string eth in WlanList)
                {
                    bIPDetected = false;
                    bLinkStatusUp = false;
                    MAC = Properties.Resource.String_None;
                    string ipv4Addr = Properties.Resource.String_None;
                    string ipv6Addr = Properties.Resource.String_None;
                    netmask = Properties.Resource.String_None;
                    gateway = Properties.Resource.String_None;
                    operstate = Properties.Resource.String_None;
                    List<string> listIPv6Addresses = new List<string>();
                    bool hasGlobalAddress = false;

                    // Contains is a substring test, so any operstate text that includes "up"
                    // counts as up. Interfaces that are not up are skipped without running
                    // ifconfig.
                    string tmpEthOperstate = GetEthOperstate(eth).ToLowerInvariant();
                    // interface is enabled
                    if (tmpEthOperstate.Contains("up"))
                    {
                        bLinkStatusUp = true;

                        string ifconfig = Getifconfig(eth);
                        string[] allresults = ifconfig.Split('\n');

                        foreach (string item in allresults)
                        {
                            if (!string.IsNullOrEmpty(item) && item.Trim().Length != 0)
                            {
                                if (item.Contains("HWaddr"))
                                {
                                    string[] items = item.Split(' ');
                                    // MAC comes from the same HWaddr layout as in
                                    // GenerateDefaultConfig, third token from the end.
                                    MAC = items[items.Length - 3];
                                }
                                else if (item.Contains("inet addr"))
                                {
                                    string[] items = item.Split(' ');
                                    
                                    // Bcast
                                    //Netmask
                                    netmask = items[items.Length - 1].Split(':')[1];
                                    ipv4Addr = items[items.Length - 5].Split(':')[1];
                                }
                                else if (item.Contains("inet6 addr"))
                                {
                                    string[] items = item.Split(' ');
                                    if (items.Length >= 2)
                                    {
                                        // For "inet6 addr: fe80::1/64 Scope:Link" the address with
                                        // its prefix is the second-to-last token. Only a last
                                        // token of exactly "Scope:Global" marks a routable
                                        // address.
                                        ipv6Addr = items[items.Length - 2];
                                        if ("Scope:Global" == items[items.Length - 1])
                                        {
                                            // We found at lease one global address Ipv6 address ready.
                                            hasGlobalAddress = true;
                                        }
                                        listIPv6Addresses.Add(ipv6Addr);
                                    }
                                    else
                                    {
                                        MATrace.WriteLine(MATrace.LogLevel.Error, "ListNetworkInterfaceInfo() ifconfig output line inet6 addr format is incorrect: " + item);
                                    }
                                }
                            }
                        }// end of processing ifconfig output

                        // A MAC or any IPv4 address is enough to enter this block. Only then does
                        // the interface become eligible for the readiness check below.
                        if (!MAC.Equals(Properties.Resource.String_None)
                            || !ipv4Addr.Equals(Properties.Resource.String_None)
                            || !netmask.Equals(Properties.Resource.String_None)
                            || !gateway.Equals(Properties.Resource.String_None)
                            || !operstate.Equals(Properties.Resource.String_None)
                            || hasGlobalAddress)
                        {

                            if (gatewayMapping.ContainsKey(eth))
                            {
                                // The gateway is only filled in for the log line here. Readiness
                                // does not depend on having one.
                                gateway = gatewayMapping[eth];
                            }

                            string rtv = FormattingNetworkInfo(eth, MAC, ipv4Addr, listIPv6Addresses, netmask, gateway, operstate);
                            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckOneWifiInterfaceReady() " + rtv);

                            // Check IP
                            if (!ipv4Addr.Equals(Properties.Resource.String_None) || hasGlobalAddress)
                            {
                                // A link-local-only IPv6 address does not count, so an up
                                // interface with just fe80:: addresses is not treated as ready.
                                bIPDetected = true;
                            }

                        }// end of non-null interface

                        if (bLinkStatusUp)
                        {
                            if (bIPDetected)
                            {
                                MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckOneWifiInterfaceReady() return true. Interface is " + eth);
                                MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckOneWifiInterfaceReady() <<<");
                                // The first ready interface ends the scan, so later wlan names are
                                // not examined.
                                return true;
                            }
                        }

                        MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckOneWifiInterfaceReady() bLinkStatusUp is: " + bLinkStatusUp);
                        MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckOneWifiInterfaceReady() bIPDetected is: " + bIPDetected);

                    }// end of iteration interface
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckOneWifiInterfaceReady() exception: " + e.Message.ToString());
            }
            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckOneWifiInterfaceReady() return false. No wlan interface is up and gets ip address.");
            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "CheckOneWifiInterfaceReady() <<<");
            // Reached when no wlan interface qualified or the scan threw.
            return false;
        }

        /// <summary>
        /// Builds one formatted text block per interface in EthWlanList that shows any data.
        /// bLinkStatusUp is set when any interface is up, and bIPDetected when any has IPv4 or
        /// global IPv6. If an exception occurs, the blocks gathered so far are still returned.
        /// </summary>
        public string[] ListNetworkInterfaceInfo(out bool bIPDetected, out bool bLinkStatusUp)
        {
            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "ListNetworkInterfaceInfo() >>>");
            List<string> nics = new List<string>();
            bIPDetected = false;
            bLinkStatusUp = false;
            
            try
            {
                
                // Get the gateway
                // The result format is '** gateway'
                string[] results = this.GetDefaultGateway().Split('\n');
                Dictionary<string, string> gatewayMapping = new Dictionary<string, string>();
                foreach (string item in results)
                {
                    string[] iter = item.Split(' ');
                    if (2 == iter.Length && !string.IsNullOrEmpty(iter[0]) && !string.IsNullOrEmpty(iter[1]))
                    {
                        if (!gatewayMapping.ContainsKey(iter[0]))
                        {
                            gatewayMapping.Add(iter[0], iter[1]);
                        }
                        else
                        {
                            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, string.Format("ListNetworkInterfaceInfo() duplicate gateway [{0}|{1}]", iter[0], iter[1]));
                        }
                    }
                }

                string MAC;
                string ipv4Addr;
                string netmask;
                string gateway;
                string operstate;
                // Unlike CheckOneWifiInterfaceReady, ifconfig runs for every listed interface
                // whatever its link state, so down interfaces are reported too.
                foreach (string eth in EthWlanList)
                {
                    MAC = Properties.Resource.String_None;
                    ipv4Addr = Properties.Resource.String_None;
                    string ipv6Addr = Properties.Resource.String_None;
                    netmask = Properties.Resource.String_None;
                    gateway = Properties.Resource.String_None;
                    operstate = Properties.Resource.String_None;
                    List<string> listIPv6Addresses = new List<string>();
                    bool hasGlobalAddress = false;

                    // Link status of interface
                    // operstate is one of 'up', 'down','dormant'
                    string tmpEthOperstate = GetEthOperstate(eth).ToLowerInvariant();
                    // Up and down states are shown as localized resource text. Dormant text is
                    // shown raw. Any other state leaves operstate at the none marker.
                    if (tmpEthOperstate.Contains("up") || tmpEthOperstate.Contains("down") || tmpEthOperstate.Contains("dormant"))
                    {
                        // The out flag is set once and never cleared, so it reports "at least one
                        // interface up".
                        if(!bLinkStatusUp && tmpEthOperstate.Contains("up"))
                            bLinkStatusUp = true;
                        if (tmpEthOperstate.Contains("up"))
                        {
                            operstate = Properties.Resource.NetInfo_OpeStat_up;
                        }
                        else if (tmpEthOperstate.Contains("down"))
                        {
                            operstate = Properties.Resource.NetInfo_OpeStat_down;
                        }
                        else
                        {
                            operstate = tmpEthOperstate;
                        }
                    }

                    // A missing interface normally gives ifconfig output with no matching markers,
                    // so all fields stay at the none marker and the interface is left out below.
                    string ifconfig = Getifconfig(eth);
                    string[] allresults = ifconfig.Split('\n');
                     
                    foreach (string item in allresults)
                    {
                        if (!string.IsNullOrEmpty(item) && item.Trim().Length != 0)
                        {
                            if (item.Contains("HWaddr"))
                            {
                                string[] items = item.Split(' ');
                                MAC = items[items.Length - 3];
                            }
                            else if (item.Contains("inet addr"))
                            {
                                string[] items = item.Split(' ');
                                
                                // Bcast
                                //Netmask
                                netmask = items[items.Length - 1].Split(':')[1];
                                // Same token positions as in CheckOneWifiInterfaceReady: the last
                                // token holds Mask:…, the fifth from the end holds addr:….
                                ipv4Addr = items[items.Length - 5].Split(':')[1];
                            }
                            else if (item.Contains("inet6 addr"))
                            {
                                string[] items = item.Split(' ');
                                if (items.Length >= 2)
                                {
                                    ipv6Addr = items[items.Length - 2];
                                    if ("Scope:Global" == items[items.Length - 1])
                                    {
                                         hasGlobalAddress = true;
                                    }
                                    listIPv6Addresses.Add(ipv6Addr);
                                }
                                else
                                {
                                    MATrace.WriteLine(MATrace.LogLevel.Error, "ListNetworkInterfaceInfo() ifconfig output line inet6 addr format is incorrect: " + item);
                                }
                            }
                        }
                    }// end of processing ifconfig output

                    // An interface is listed if any field was found, including just an operstate.
                    // An interface with only link-local IPv6 and no other data is not listed.
                    if (!MAC.Equals(Properties.Resource.String_None) || 
                        !ipv4Addr.Equals(Properties.Resource.String_None) || 
                        !netmask.Equals(Properties.Resource.String_None) || 
                        !gateway.Equals(Properties.Resource.String_None) || 
                        !operstate.Equals(Properties.Resource.String_None) ||
                        hasGlobalAddress)
                    {
                        
                        if (gatewayMapping.ContainsKey(eth))
                        {
                            gateway = gatewayMapping[eth];
                        }

                        // bIPDetected becomes true at the first interface with IPv4 or a global
                        // IPv6 address and stays true.
                        if (!ipv4Addr.Equals(Properties.Resource.String_None) || hasGlobalAddress)
                        {
                            if (false == bIPDetected)
                            {
                                bIPDetected = true;
                            }
                        }

                        string rtv = FormattingNetworkInfo(eth, MAC, ipv4Addr, listIPv6Addresses, netmask, gateway, operstate);
    
                        nics.Add(rtv);

                        MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "ListNetworkInterfaceInfo() "+ rtv);

                    }// end of non-null interface
                }// end of iteration interface
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "ListNetworkInterfaceInfo() exception: " + e.Message.ToString());
            }

            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "ListNetworkInterfaceInfo() <<<");

            // The array may be empty when no interface produced data or when the gateway lookup
            // threw early.
            return nics.ToArray();
        }

        /// <summary>
        /// Formats one interface as a tab-indented text block: the name line, then MAC, IPv4, one
        /// line per IPv6 address, netmask, gateway and link state, each labelled with a resource
        /// string.
        /// </summary>
        private string FormattingNetworkInfo(string eth, string macAddr, string ipv4Addr, List<string> listIPv6Addresses, string netmask, string gateway, string operstate)
        {
            string strNetInfoItem = string.Empty;
            strNetInfoItem += string.Format("\t{0}\n", eth);
            strNetInfoItem += string.Format("\t\t{0} {1}\n", Properties.Resource.NetInfo_MACAddr, macAddr);
            strNetInfoItem += string.Format("\t\t{0} {1}\n", Properties.Resource.NetInfo_IPv4, ipv4Addr);
     
            // An empty IPv6 list adds no lines, so the block then goes straight from IPv4 to
            // netmask.
            for (int i = 0; i < listIPv6Addresses.Count; i++)
            {
                strNetInfoItem += string.Format("\t\t{0} {1}\n", Properties.Resource.NetInfo_IPv6, listIPv6Addresses[i]);
            }

            strNetInfoItem += string.Format("\t\t{0} {1}\n", Properties.Resource.NetInfo_Netmask, netmask);
            strNetInfoItem += string.Format("\t\t{0} {1}\n", Properties.Resource.NetInfo_Gateway, gateway);
            // The last line has no trailing newline. ListNetworkInterfaceInfo's caller adds one
            // when it joins the blocks.
            strNetInfoItem += string.Format("\t\t{0} {1}", Properties.Resource.NetInfo_LinkStat, operstate);

            return strNetInfoItem;
        }
        #endregion Network Info Util

        /// <summary>
        /// Resolve the host name and print its ip addresses.
        /// </summary>
        /// <param name="hostname"></param>
        public void HostNameResolve(string hostname)
        {

            // Get the IP
            IPHostEntry ipEntry = Dns.GetHostEntry(hostname);
            // Dns.GetHostEntry is called with no timeout and no catch, so a failed lookup throws
            // to the caller.
            IPAddress[] ip = ipEntry.AddressList;

            foreach (IPAddress i in ip)
            {
                MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "   " + i);
            }
        }

        /// <summary>
        /// Show Interface summary.
        /// </summary>
        public void ShowInterfaceSummary()
        {
            // Logs the name, description, type, status and supported IP versions of every
            // interface the runtime reports. Exceptions are logged, not thrown.
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "ShowInterfaceSummary() >>>");
                NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface adapter in nics)
                {
                     
                    MATrace.WriteLine(MATrace.LogLevel.DEBUGger, string.Format("Name: {0}", adapter.Name.ToString()));
                    MATrace.WriteLine(MATrace.LogLevel.DEBUGger, adapter.Description);
                    // Underlines the description with '=' characters of the same length.
                    MATrace.WriteLine(MATrace.LogLevel.DEBUGger, string.Empty.PadLeft(adapter.Description.Length, '='));
                    MATrace.WriteLine(MATrace.LogLevel.DEBUGger, String.Format("  Interface type .......................... : {0}", adapter.NetworkInterfaceType.ToString()));
                    MATrace.WriteLine(MATrace.LogLevel.DEBUGger, String.Format("  Operational status ...................... : {0}", adapter.OperationalStatus.ToString()));

                    // Becomes "IPv4", "IPv6", "IPv4 IPv6" or an empty string, depending on which
                    // protocols the adapter reports.
                    string versions = "";

                    // Create a display string for the supported IP versions.
                    if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                    {
                        versions = "IPv4";
                    }
                    if (adapter.Supports(NetworkInterfaceComponent.IPv6))
                    {
                        if (versions.Length > 0)
                        {
                            versions += " ";
                        }
                        versions += "IPv6";
                    }
                    MATrace.WriteLine(MATrace.LogLevel.DEBUGger, String.Format("  IP version .............................. : {0}", versions));

                }
                    MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "ShowInterfaceSummary() <<<");
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "ShowInterfaceSummary() Exception = " + e.Message);
            }
 
        }
        #region GetReverseDNS

        /// <summary>
        /// Resolve a host name within the given timeout.
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="timeout"></param>
        /// <param name="IsResolved"></param>
        /// <returns></returns>
        public string GetReverseDNS(string ip, int timeout, out bool IsResolved)
        {
            // Looks up the given name or address through Dns.GetHostEntry and waits at most
            // timeout milliseconds. On success it returns the first address as text with
            // IsResolved true. Otherwise it returns an explanatory message with IsResolved false.
            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "GetReverseDNS() >>>");
            string theHost = string.Empty;
            
            try
            {
                // Calling through a delegate lets the wait handle below bound the lookup time.
                GetHostEntryHandler gHEH = new GetHostEntryHandler(Dns.GetHostEntry);
                IAsyncResult aR = gHEH.BeginInvoke(ip, null, null);

                // The second argument false means no synchronization context is exited while
                // waiting. With timeout 3000, as GetNetDetailInfo passes, a lookup slower than
                // three seconds is reported as a timeout.
                if (aR.AsyncWaitHandle.WaitOne(timeout, false))
                {
                    MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "GetReverseDNS() waitsuccess");
                    IPAddress[] arrayIpAdd = gHEH.EndInvoke(aR).AddressList;

                    if(arrayIpAdd.Length > 0)
                    {
                        // Only the first address is returned, in the order the resolver gave.
                        theHost = arrayIpAdd[0].ToString();
                        IsResolved = true;
                    }
                    else
                    {
                        theHost = string.Format("HostEntry not found: Unable to resolve {0}", ip);
                        IsResolved = false;
                    }
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "GetReverseDNS() timeout");
                    // The message includes the queried text. GetNetDetailInfo shows it as the host
                    // resolution line.
                    theHost = string.Format("Timeout: Unable to resolve {0}", ip);
                    IsResolved = false;
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "GetReverseDNS() Exception: " + e.Message);
                theHost = "Exception: "+e.Message.ToString();
                IsResolved = false;
            }

            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "GetReverseDNS() <<<");
            return theHost;
        }

        #endregion //GetReverseDNS

 
        #region GetPSConnectStatus
        /// <summary>
        /// The result depends only on bPSConnected and is the success or cannot-connect resource
        /// text followed by a newline.
        /// </summary>
        public string GetPSConnectStatus(string PSAddr, string deviceID, bool bPSConnected)
        {   
            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "GetPSConnectStatus() >>>");
            string restfulResult = string.Empty;
           
            if (false == bPSConnected)
            {
                restfulResult = restfulResult + Properties.Resource.NetInfo_ConnStat_CantConnPS + Environment.NewLine;
            }
            else
            {
                restfulResult = restfulResult + Properties.Resource.NetInfo_ConnStat_Success + Environment.NewLine;
            }

            MATrace.WriteLine(MATrace.LogLevel.DEBUGger, "GetPSConnectStatus() <<<");
            return restfulResult;
        }

        /// <summary>
        /// Builds a server object for the given address and device, asks whether it is available,
        /// and returns the success or cannot-connect resource text followed by a newline.
        /// </summary>
        public string GetPSConnectStatus(CydaNia.ServerCommunications _serverComm)
        {
            string restfulResult = string.Empty;

            CydaNia.VELNENORServer.VELNENORServer tmp_server;
            // A new server object is created on every call from the stored address and device ID,
            // with fixed "FDE" and SubApp arguments.
            tmp_server = CydaNia.ServerCommunications.ServerFactory(_serverComm.ServerAddress, _serverComm.DeviceID, "FDE", CydaNia.ApplicationIndex.SubApp);
            bool bFlag = tmp_server.IsServerAvailable();
            if (false == bFlag)
            {
                restfulResult = restfulResult + Properties.Resource.NetInfo_ConnStat_CantConnPS + Environment.NewLine;
            }
            else
            {
                restfulResult = restfulResult + Properties.Resource.NetInfo_ConnStat_Success + Environment.NewLine;
            }

            return restfulResult;
        }
        #endregion


        #region GetDNSInfo
        /// <summary>
        /// Returns every line of resolv.conf prefixed with a tab. bDNSInfoExist is true whenever
        /// the file exists, because even an empty file yields "\t\n".
        /// </summary>
        public string GetDNSInfo(out bool bDNSInfoExist)
        {
            Output("GetDNSInfo() >>>");
            bDNSInfoExist = false;
            string strDNSInfo = string.Empty;

            // Read from /etc/resolv.conf
            if (File.Exists(m_strResolvConf))
            {
                using (StreamReader sr = new StreamReader(m_strResolvConf))
                {
                    string strContent = sr.ReadToEnd();
                    foreach (string str in strContent.Split('\n'))
                    {
                        // Splitting on '\n' leaves a final empty entry when the file ends with a
                        // newline, so the text ends with an extra tab line.
                        strDNSInfo += string.Format("\t{0}\n", str);
                    }
                }
            }

            // False only when resolv.conf is absent, since the loop above always adds at least one
            // line for an existing file.
            if (!string.IsNullOrEmpty(strDNSInfo))
            {
                bDNSInfoExist = true;
                Output("GetDNSInfo() resolv.conf: "+strDNSInfo);
            }
            else
            {
                Output("GetDNSInfo() Unable to read file resolv.conf");
            }

            Output("GetDNSInfo() <<<");
            return strDNSInfo;
        }
        #endregion

        /// <summary>
        /// Return the network status of linux machine.
        /// </summary>
        /// <param name="cNetInfo">The detailed network information</param>
        /// <returns> 
        /// Return the status of network 
        /// - Network not available 
        /// - No IP 
        /// - No link state up 
        /// - No DNS resolved
        /// </returns>
        public int GetNetworkStatus(CNetDetailInfo cNetInfo)
        {
            // If no NIC
            if (!cNetInfo.bNetCardExist)
                return (int)NetworkStat.NoNICDetected;
            // Checks run in this fixed order and the first failure wins. For example, no IP
            // together with no DNS gives NoIP (3), not NoDNSResolv (5). All checks passing gives
            // SUCCESS (0).
            if (!cNetInfo.bIPDetected)
                return (int)NetworkStat.NoIP;
            if (!cNetInfo.bLinkStatusUp)
                return (int)NetworkStat.NoLinkStatUp;
            if (!cNetInfo.bHostResolved)
                return (int)NetworkStat.NoDNSResolv;

            return (int)NetworkStat.SUCCESS;
        }

        /// <summary>
        /// Returns FAILED (1) when bPSConnected is false and SUCCESS (0) otherwise.
        /// </summary>
        public int GetPSConnStatus(CNetDetailInfo cNetInfo)
        {
            if (false == cNetInfo.bPSConnected)
                return (int)NetworkStat.FAILED;

            return (int)NetworkStat.SUCCESS;
        }

        /// <summary>
        /// Fills a CNetDetailInfo section by section: card list, interface details, DNS text,
        /// server address, host resolution and server connection. Each section sets its flag and
        /// its text. The flags later feed GetNetworkStatus and GetPSConnStatus.
        /// </summary>
        public CNetDetailInfo GetNetDetailInfo(string deviceID, string PSHost, string PSAddr, bool PSConn = false)
        {
            Output("GetNetDetailInfo() >>>");
            //Print NIC Hardware detailed information
            CNetDetailInfo netInfo = new CNetDetailInfo();

            string strPSConn = string.Empty;
            string strNetInfo = string.Empty;
            strNetInfo += string.Format("{0}\n", Properties.Resource.NetInfo_Title_HardwareInfo);

            // A null result, from an exception in GetNetEthCard, and an empty list both mean no
            // card was found.
            string[] netCards = this.GetNetEthCard();
            if (null == netCards || 0 == netCards.Length)
            {
                netInfo.bNetCardExist = false;
            }
            else
            {
                netInfo.bNetCardExist = true;
                // Each line loses the text up to its first space. "04:08.0 Ethernet controller
                // [0200]: …" becomes "Ethernet controller [0200]: …". An empty line has no space,
                // so Substring(0) keeps it as empty.
                foreach (string netcard in netCards)
                {

                    // Remove PCI-ID, only show acutual name of network card
                    // 04:08.0 Ethernet controller [0200]: Red Hat, Inc Virtio network device [1af4:1000]
                    strNetInfo += string.Format("\t{0} \n", netcard.Substring(netcard.IndexOf(' ') + 1));
                }
            }
            netInfo.strNICInfo = strNetInfo;

            //Print NIC Network detailed information
            bool bReady = false;
            bool liveup = false;
            strNetInfo = string.Empty;
            strNetInfo += string.Format("{0}\n", Properties.Resource.NetInfo_Title_NetworkInfo);
            // bReady and liveup are reused below to choose the connection message, so the order of
            // these sections matters.
            string[] networkInfo = this.ListNetworkInterfaceInfo(out bReady, out liveup);
            netInfo.bIPDetected = bReady;
            netInfo.bLinkStatusUp = liveup;
            foreach (string nic in networkInfo)
            {
                strNetInfo += string.Format("{0}\n", nic);
            }
            netInfo.strNetworkInfo = strNetInfo;

            //Print DNS detailed information
            strNetInfo = string.Empty;
            bool bDNS = false;
            strNetInfo += string.Format("{0}\n", Properties.Resource.NetInfo_Title_DNSInfo);
            // The DNS flag only reflects whether resolv.conf exists, not whether any nameserver
            // line is present.
            string strDNS = this.GetDNSInfo(out bDNS);
            if (bDNS)
            {
                strNetInfo += string.Format("{0}\n", strDNS);
            }
            else
            {
                strNetInfo += string.Format("{0}\n", Properties.Resource.NetInfo_ErrMsg_CantGetDNSInfo);
            }
            netInfo.bDNSInfoExist = bDNS;
            netInfo.strDNSInfo = strNetInfo;


            //Print policy server detailed information
            strNetInfo = string.Empty;
            strNetInfo += string.Format("{0}\n\t", Properties.Resource.NetInfo_Title_PSAddr);
            // An empty address marks the address as not detected but does not stop the later
            // sections.
            if (!string.IsNullOrEmpty(PSAddr))
            {
                netInfo.bPSAddrDetected = true;
                strNetInfo += string.Format("{0} {1}", Properties.Resource.NetInfo_Tag_IPAddr, PSAddr);
            }
            else
            {
                netInfo.bPSAddrDetected = false;
                strNetInfo += string.Format("{0}", Properties.Resource.NetInfo_ErrMsg_CantGetPSInfo);
            }
            netInfo.strPolicyAddr = strNetInfo;
 
            //Print host resolution information
            strNetInfo = string.Empty;
            string strHostRes = string.Empty;
            bool bResolved = false;

            IPAddress addr = null;
            // A literal IP needs no lookup and counts as resolved. Anything else goes through
            // GetReverseDNS with a 3000 ms limit.
            if (IPAddress.TryParse(PSHost, out addr))
            {
                strNetInfo += string.Format("{0}\n", Properties.Resource.NetInfo_ErrMsg_NoNeedResolveHost);
                strHostRes = strNetInfo;
                bResolved = true;
            }
            else
            {
                // On failure the message from GetReverseDNS, such as the timeout text, becomes the
                // host resolution section.
                strNetInfo += string.Format("{0}\n", this.GetReverseDNS(PSHost, 3000, out bResolved));
                strHostRes = strNetInfo;
            }
            netInfo.bHostResolved = bResolved;
            netInfo.strHostResolve = strNetInfo;

            //Print connection status of PolicyServer
            strNetInfo = string.Empty;
            bool bSucceed = false;

            // A caller-supplied PSConn true wins outright. Otherwise the first of no link, no IP
            // and unresolved host picks the message, in that order.
            if (PSConn)
            {
                bSucceed = true;
                strPSConn = string.Format("{0}\n", Properties.Resource.NetInfo_ConnStat_Success);
            }
            else if (!liveup)
            {
                strPSConn += string.Format("{0}\n", Properties.Resource.NetInfo_ConnStat_NoLinkUp);
            }
            else if (!bReady)
            {
                strPSConn += string.Format("{0}\n", Properties.Resource.NetInfo_ConnStat_NOIP);
            }
            else if (!bResolved)
            {
                strPSConn += string.Format(Properties.Resource.NetInfo_ConnStat_CantResolveHost,PSHost,strHostRes);
            }
            else
            {
                // Reached when link, IP and resolution are all fine but PSConn was false. bSucceed
                // is still false here, so GetPSConnectStatus appends its cannot-connect text.
                strPSConn = strPSConn + Properties.Resource.NetInfo_ConnStat_RestfulResult + this.GetPSConnectStatus(PSAddr, deviceID, bSucceed) + Environment.NewLine;
            }

            netInfo.bPSConnected = bSucceed;
            strNetInfo += string.Format("{0}\n\t", Properties.Resource.NetInfo_Title_PSConnect);
            // Two blank lines end the section, and bPSConnected was set just before from bSucceed.
            strNetInfo = strNetInfo + strPSConn + Environment.NewLine + Environment.NewLine;
            netInfo.strPSConnect = strNetInfo;
            
            //reset strNetInfo for future usage
            strNetInfo = string.Empty;

            Output("GetNetDetailInfo() <<<");
            return netInfo;    
        }
    }
 
 
}
