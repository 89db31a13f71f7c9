/*
 * Manages Wi-Fi on a Linux host by rebuilding the wpa_supplicant configuration file and driving
 * the wpa_cli and dhclient command-line tools. Two static lists hold the networks: the known list,
 * loaded once from JSON in the server data and reordered by ConnectToAP and DisconnectAP, and the
 * policy list, filled by UpdatePolicyWifiSetting from server policy values. ConstructorHelper is
 * the central path: it rewrites the file, adds one network block per entry, asks wpa_cli to
 * reconfigure and reconnect, polls the status until it reads COMPLETED, then requests addresses
 * with dhclient. ConnectToAP and DisconnectAP raise updateScratch with the new list and run that
 * rebuild on a new thread; TryConnectWifi runs it on the caller's thread. Both lists and both
 * locks are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CydaNia;
using CydaNia.LanraLio;
using CydaNia.Policy;
using System.Diagnostics;
using System.Threading;
using System.IO;


namespace LanraLioLogin.WiFi
{
    public class WiFi
    {

        /// <summary>
        /// Path of the supplicant configuration. ConstructorHelper deletes and recreates it, and
        /// AppendConfig reads it and appends network blocks to it.
        /// </summary>
        private string ConfigFilePath = "/etc/wpa_supplicant/wpa_supplicant.conf";

        /// <summary>
        /// Written first each time the file is recreated. ctrl_interface names the control socket
        /// directory that wpa_cli uses to reach the supplicant, and ctrl_interface_group sets the
        /// group allowed to use that socket.
        /// </summary>
        private string ConfigfileHeader = "ctrl_interface=/var/run/wpa_supplicant \nctrl_interface_group=wheel\n\n";

        /// <summary>
        /// Raised with the whole reordered or trimmed known list after ConnectToAP or DisconnectAP
        /// changes it, so a subscriber can store that list.
        /// </summary>
        public delegate void WiFiUpdate(List<EncryptionInformation> _knownWiFi);
        public event WiFiUpdate updateScratch;

		/// <summary>
		/// Starts the command and returns at once without waiting for it to exit or reading its
		/// redirected output, so the caller carries on while the command is still running.
		/// </summary>
		private void RunProcess (string command, string arguments) {
			Process p = new Process();
			ProcessStartInfo pinf = new ProcessStartInfo();

			pinf.CreateNoWindow = true;
			pinf.UseShellExecute = false;
			pinf.FileName = command;
			pinf.Arguments = arguments;
			pinf.RedirectStandardError = true;
			pinf.RedirectStandardOutput = true;
			p.StartInfo = pinf;
			p.Start();
        }

		/// <summary>
		/// Runs a command to completion and returns its standard output followed by its standard
		/// error. If anything throws, the exception is logged and the empty string is returned,
		/// which ReConfig then treats as a failed attempt.
		/// </summary>
		private string RunProcessWithOutput (string command, string arguments) {
			try
			{
				Process p = new Process();
				ProcessStartInfo pinf = new ProcessStartInfo();

				pinf.CreateNoWindow = true;
				pinf.UseShellExecute = false;
				pinf.FileName = command;
				pinf.Arguments = arguments;
				pinf.RedirectStandardError = true;
				pinf.RedirectStandardOutput = true;
				p.StartInfo = pinf;
				p.Start();
				// Standard error is read asynchronously while the process runs, so the process
				// does not have to wait for that pipe to be drained before it can exit.
				System.Threading.Tasks.Task<string> error = p.StandardError.ReadToEndAsync ();
				p.WaitForExit ();
				string output = p.StandardOutput.ReadToEnd ();
				string outputString = output + error.Result;
				MATrace.WriteLine (MATrace.LogLevel.LL_DEBUG, "WiFi: Command: " + command + " " + arguments + " : Returned: " + outputString);
				return outputString;
			}
			catch(Exception ex)
			{
				MATrace.WriteLine (MATrace.LogLevel.LL_DEBUG, ex.ToString());
			}
			return "";
		}

        public delegate void DisconnectDone();
        public event DisconnectDone disconnectDone;

        private Thread connect;
        private Thread constructThread;

        /// <summary>
        /// Static, so it is shared by every instance and loaded from JSON only by the first
        /// constructor that finds it null.
        /// </summary>
        private static List<EncryptionInformation> _knownWiFi;
        /// <summary>
        /// Policy networks from the server; null until ResetWifiPolicy or InsertWifiPolicy creates
        /// it.
        /// </summary>
        private static List<PSEncryptionInformation> _policyWiFi;

        private ServerCommunicationsData _data;

        /// <summary>
        /// Upper bound on the one-second status checks in ConstructorHelper. With 60, the loop
        /// waits about a minute before it gives up and moves on to dhclient.
        /// </summary>
        public static int Wait_count = 60;

        /// <summary>
        /// Serializes a whole configuration rebuild in ConstructorHelper and each network write in
        /// connectAP. Monitor locks are re-entrant, so connectAP can take it again from inside
        /// ConstructorHelper on the same thread.
        /// </summary>
        private static object _lockObject = new Object();
        /// <summary>
        /// Keeps AppendConfig's read, duplicate check and append together as one step.
        /// </summary>
        private static object _lockFileWrite = new Object();

        /// <summary>
        /// Key of the JSON text for the known networks in the data's OtherItems.
        /// </summary>
        private string Key = "WiFi";

        /// <summary>
        /// Only the first construction loads the known list; later instances keep the static list,
        /// even if they receive different data. If the key is missing, the list starts empty.
        /// </summary>
        public WiFi(ServerCommunicationsData data)
        {
            _data = data;
			if(_knownWiFi == null){
            	if(_data.OtherItems.ContainsKey(Key))
                {
                    _knownWiFi = WiFiScratchSpace.ConvertFromJson((string)_data.OtherItems[Key]);
					MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG,"_knownWiFi.Count=" + _knownWiFi.Count);
                }
                else
                {
                    _knownWiFi = new List<EncryptionInformation>();
                }
			}
        }
        /// <summary>
        /// Rebuilds the configuration from both lists and blocks the calling thread for up to about
        /// Wait_count seconds. It returns false without touching anything when both lists are null
        /// or empty. Both branches make the same call and differ only in what they log.
        /// </summary>
        public bool TryConnectWifi()
        {
            Console.WriteLine("[TryConnectWifi] >>>");
            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[TryConnectWifi] >>>");
            bool bret = false;

            if (_knownWiFi != null && _knownWiFi.Count > 0)
            {
                MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "_knownWiFi.Count=" + _knownWiFi.Count);
                bret = ConstructorHelper(_knownWiFi, _policyWiFi);
            }
            else if (_policyWiFi != null && _policyWiFi.Count > 0)
            {
                MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "No known wifi, but with _policyWiFi.Count="+_policyWiFi.Count);
                bret = ConstructorHelper(_knownWiFi, _policyWiFi);
            }

            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[TryConnectWifi] return code is: " + bret);
            Console.WriteLine("[TryConnectWifi] <<<");

            return bret;
        }

        /// <summary>
        /// Asks the running supplicant to reread its configuration file, trying at most twice.
        /// Example: the first reply lacks "ok", so count becomes 1 after a 1.25 s pause; the second
        /// also lacks it, so count reaches 2 and the loop stops without an exception.
        /// </summary>
        void ReConfig()
        {
            bool bTry = true;
            int count = 0;
            int countmax = 2;
            while (bTry)
            {
                string data = RunProcessWithOutput("/bin/wpa_cli", " reconfigure");
                // Success is any reply containing "ok" in any letter case; an empty reply from a
                // failed run counts as failure.
                if (data.ToLower().Contains("ok"))
                {
                    MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "ReConfig sucessful");
                    break;
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "ReConfig failure");
                    Thread.Sleep(1250);
                    count++;
                }
                if (count >= countmax)
                {
                    MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "ReConfig failure"+countmax+" times");
                    break;
                }
            }
        }

		/// <summary>
		/// Waits for the program to exit and returns only its standard output. BeginErrorReadLine
		/// starts an asynchronous read of standard error, which is never returned.
		/// </summary>
		private static string ExecuteProcess (string program, string argument) {
			Process p = new Process();
			ProcessStartInfo pinf = new ProcessStartInfo();

			pinf.CreateNoWindow = true;
			pinf.UseShellExecute = false;
			pinf.FileName = program;
			pinf.Arguments = argument;
			pinf.RedirectStandardError = true;
			pinf.RedirectStandardOutput = true;
			p.StartInfo = pinf;
			p.Start();
			p.BeginErrorReadLine();
			p.WaitForExit();
			string results = p.StandardOutput.ReadToEnd ();
			return results;
        }

		/// <summary>
		/// Turns the lines of wpa_cli status output into a dictionary. A line such as
		/// "wpa_state=COMPLETED" is split at its first '=' into key "wpa_state" and value
		/// "COMPLETED"; the key is lowercased and the value is kept exactly as it appears.
		/// </summary>
		public static Dictionary<string,string> ParseStatus (string[] status) 
		{
            Dictionary<string, string> _statusDict
                = new Dictionary<string, string>();

			foreach (string stat in status) {
				if (stat.Contains ("=")) {
					int equalsGlyphPos = stat.IndexOf ("=");
					string key = stat.Substring (0, equalsGlyphPos);
					string valueString = stat.Substring (equalsGlyphPos + 1);
                    // Dictionary.Add throws ArgumentException if two lines yield the same
                    // lowercased key.
                    _statusDict.Add(key.ToLowerInvariant(), valueString);
				} else if (stat.ToLowerInvariant().Contains ("selected interface")) {
					int equalsGlyphPos = stat.IndexOf ("'");
					string key = "interface";
					string valueString = stat.Substring (equalsGlyphPos+1);
					equalsGlyphPos = valueString.IndexOf ("'");
					if (equalsGlyphPos >= 0) valueString = valueString.Remove (equalsGlyphPos);
					_statusDict.Add (key, valueString);
				}
			}
			if (_statusDict.ContainsKey ("wpa_state")) {
				CydaNia.MATrace.WriteLine (CydaNia.MATrace.LogLevel.LL_DEBUG, "wpa_state: " + _statusDict["wpa_state"]);
			}
			return _statusDict;
		}

		/// <summary>
		/// Runs wpa_cli status and parses its standard output split on '\n'. ConstructorHelper
		/// relies on the "interface" key and WPA_Completed relies on "wpa_state".
		/// </summary>
		private static Dictionary<string,string> ReturnStatus () 
        {
			CydaNia.MATrace.WriteLine (CydaNia.MATrace.LogLevel.LL_DEBUG, "want to run \"wpa_cli status > /tmp/WiFiStatus\"");
			string[] status = ExecuteProcess ("/bin/wpa_cli", " status > /tmp/WiFiStatus").Split ('\n');
			CydaNia.MATrace.WriteLine (CydaNia.MATrace.LogLevel.LL_DEBUG, "\"wpa_cli status > /tmp/WiFiStatus\" done");

			return ParseStatus (status);
        }

		/// <summary>
		/// True only when wpa_state is exactly "COMPLETED", compared case-sensitively. A missing
		/// key, any other state, or an exception while getting the status gives false.
		/// </summary>
		private static Boolean WPA_Completed () 
        {
            try
            {
                Dictionary<string, string> _currentStatus = ReturnStatus();

                if (_currentStatus.ContainsKey("wpa_state"))
                {
                    switch( _currentStatus["wpa_state"])
                    {
                        case "SCANNING":
                            return false;
                        case "COMPLETED":
                            return true;
                        default:
                            return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[WPA_Completed] " + ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Entry point for the threads started by ConnectToAP and DisconnectAP; it receives the
        /// list passed to Thread.Start.
        /// </summary>
        private void WifiThreadHelper(object wifi)
        {
            ConstructorHelper(wifi);
        }

		/// <summary>
		/// Adds the current static policy list to the given known list. The boolean result is
		/// dropped, since a thread has no use for it.
		/// </summary>
		private void ConstructorHelper (object wifi) 
        {
            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper(object wifi)] >>>");

            ConstructorHelper(wifi, _policyWiFi);

            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper(object wifi)] <<<");
		}

        /// <summary>
        /// Rebuilds the supplicant configuration from scratch and tries to connect. It returns true
        /// only if a status check reads COMPLETED within Wait_count checks. Any exception,
        /// including a failed cast of either argument, is logged and gives false.
        /// </summary>
        private bool ConstructorHelper(object wifi, object pwifi)
        {
            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper(object wifi, object pwifi)] >>>");

            bool bret = false;
            try
            {
                lock (_lockObject)
                {

                    Dictionary<string, string> status = ReturnStatus();
                    // Check if there is a wifi interface
                    if (!status.ContainsKey("interface"))
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "Current wifi interface does not exist, no setting is required.");
                        // When wpa_cli reports no selected interface, nothing is disconnected or
                        // rewritten; returning from inside the lock still releases it.
                        return bret;
                    }

                    // Disconnect the device first
                    RunProcess("/bin/wpa_cli", " disconnect");

                    // disconnectDone is raised right after the disconnect command is started, not
                    // after it has finished, because RunProcess does not wait.
                    if (disconnectDone != null)
                    {
                        disconnectDone();
                    }

                    // This local list hides the static field of the same name; it is whichever
                    // list the caller passed.
                    List<EncryptionInformation> _knownWiFi = (List<EncryptionInformation>)wifi;

                    // The old file is replaced by the header alone, so only the networks added
                    // below remain. Known networks all get priority 0.
                    File.Delete(ConfigFilePath);
                    File.WriteAllText(ConfigFilePath, ConfigfileHeader);
                    foreach (EncryptionInformation ei in _knownWiFi)
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper][knownWiFi] ssid = " + ei.ssid);
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper][knownWiFi] encryption = " + ei.encryption);
                        connectAP(ei, 0);
                    }
                    if (pwifi != null)
                    {
                        // Policy networks are written after the known ones, each with the priority
                        // stored on it.
                        List<PSEncryptionInformation> _policyWiFi = (List<PSEncryptionInformation>)pwifi;
                        foreach (PSEncryptionInformation psei in _policyWiFi)
                        {
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper][policyWiFi] ssid = " + psei.ssid);
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper][policyWiFi] encryption = " + psei.encryption);
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper][policyWiFi] priority = " + psei.priority);
                            connectAP(psei, psei.priority);
                        }
                    }

                    // The supplicant must reread the new file before reconnecting, or it would
                    // keep using the old network list.
                    ReConfig();

                    RunProcess("/bin/wpa_cli", " reconnect");
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper] wpa_cli reconnect DONE");

                    int count = 0;
                    // do-while, so at least one check runs even when Wait_count is 1 or less. Each
                    // pass sleeps one second before checking, so with the default of 60 the last
                    // check comes about 60 s after the reconnect.
                    do
                    {
                        count++;
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper] wait = " + count);
                        Console.WriteLine("[ConstructorHelper] wait = " + count);
						System.Threading.Thread.Sleep (1000);
						if (WPA_Completed ()) {
                            bret = true;
                            break;
                        }
                    } while (Wait_count > count);

                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper] dhclient");
                    RunProcess("/bin/wpa_cli", " status");

                    // Retrieve the IP address via DHCP
					RunProcess("/bin/dhclient", " wlan0");
					RunProcess("/bin/dhclient", " wlan1");
					RunProcess("/bin/dhclient", " wlan2");
					RunProcess("/bin/dhclient", " wlan3");
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper] Wifi complete!!\n" + ExecuteProcess("ifconfig", ""));
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper] " + e.ToString());
            }

            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConstructorHelper(object wifi, object pwifi)] <<<");

            return bret;
        }

        /// <summary>
        /// Removes the first known entry whose ssid equals the given one, notifies subscribers, and
        /// rebuilds the configuration on a background thread. If no entry matches, the list is
        /// unchanged but the rebuild still runs.
        /// </summary>
        public void DisconnectAP(EncryptionInformation ei)
        {
            if (_knownWiFi == null)
            {
                return;
            }

            for (int count = 0; count < _knownWiFi.Count; count++)
            {
                if (_knownWiFi[count].ssid == ei.ssid)
                {
                    _knownWiFi.RemoveAt(count);
                    break;
                }
            }

            // Invoke the UpdateList function to tell the upper function for the update
			if (updateScratch != null) {
				updateScratch (_knownWiFi);
			}

            // Spawn a thread for the next connection
            connect = new Thread(this.WifiThreadHelper);
            // A background thread does not keep the process alive at exit.
            connect.IsBackground = true;
            // The thread gets the shared static list itself, not a copy.
            connect.Start(_knownWiFi);
        }

        /// <summary>
        /// Moves the chosen network to the front of the known list and rebuilds the configuration.
        /// Example: known [A, B, C] and ei with B's ssid gives [B, A, C]; a new ssid D gives [D, A,
        /// B, C]. Entries are matched by ssid alone, so the given ei replaces any stored entry with
        /// that ssid.
        /// </summary>
        public void ConnectToAP(EncryptionInformation ei, bool bTryOtherAPs)
        {
            if (_knownWiFi == null)
            {
                _knownWiFi = new List<EncryptionInformation>();
            }

            List<EncryptionInformation> newList = new List<EncryptionInformation>();
            newList.Insert(0, ei);
            int dex = 1;
            for (int count = 0; count < _knownWiFi.Count; count++)
            {
                if (_knownWiFi[count].ssid != ei.ssid)
                {
                    newList.Insert(dex, _knownWiFi[count]);
                    dex++;
                }
            }

            // Logs the previous order, since the list has not been swapped yet.
            for (int count = 0; count < _knownWiFi.Count; count++)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[ConnectToAP] => " + _knownWiFi[count].ssid);
            }

            _knownWiFi = newList;

            // Invoke the UpdateList function to tell the upper function for the update
            if (updateScratch != null)
            {
                updateScratch(_knownWiFi);
            }

            // Spawn a thread for the next connection
            if(bTryOtherAPs)
            {
                connect = new Thread(this.WifiThreadHelper);
                connect.Start(_knownWiFi);
            }
            else
            {
                List<EncryptionInformation> singleAP = new List<EncryptionInformation>();
                singleAP.Add(ei);
                connect = new Thread(this.WifiThreadHelper);
                connect.Start(singleAP);
            }

        }

        /// <summary>
        /// Empties the policy list, or creates it, before UpdatePolicyWifiSetting refills it.
        /// </summary>
        public void ResetWifiPolicy()
        {
            if (_policyWiFi == null)
            {
                _policyWiFi = new List<PSEncryptionInformation>();
            }
            else
            {
                _policyWiFi.Clear();

            }
        }

        /// <summary>
        /// Inserting at index 0 reverses arrival order. Example: inserting P1 then P2 gives [P2,
        /// P1], so policy blocks are later written last-received first.
        /// </summary>
        public void InsertWifiPolicy(PSEncryptionInformation eiWifi)
        {
            if (_policyWiFi == null)
            {
                _policyWiFi = new List<PSEncryptionInformation>();
            }
            _policyWiFi.Insert(0, eiWifi);
        }

        /// <summary>
        /// Appends every policy network to the existing file without resetting it. It does not call
        /// ReConfig, so the running supplicant picks these up only at a later reconfigure.
        /// </summary>
        public void ApplyPolicyWifiSetting()
        {
            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[ApplyPolicyWifiSetting] >>>");
            if (_policyWiFi == null)
            {
                MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[ApplyPolicyWifiSetting] _policyWiFi == null");
                MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[ApplyPolicyWifiSetting] <<<");
                return;
            }
            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[ApplyPolicyWifiSetting] _policyWiFi.Count = " + _policyWiFi.Count);
            // Apply PolicyWifiSetting 
            List<PSEncryptionInformation> copyWifi = new List<PSEncryptionInformation>(_policyWiFi);
            foreach (PSEncryptionInformation eiWifi in copyWifi)
            {
                SetWifiPolicyToConfig(eiWifi);
            }
            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[ApplyPolicyWifiSetting] <<<");
        }

        /// <summary>
        /// Writes one policy network, placing its priority above the count of known networks.
        /// Example: with 3 known networks, a policy priority of 2 gives 5, and a priority of 0 or
        /// below gives 4.
        /// </summary>
        public void SetWifiPolicyToConfig(object obj)
        {
            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[SetWifiPolicyToConfig] >>>");

            PSEncryptionInformation psencryptionInformation = (PSEncryptionInformation)obj;

            EncryptionInformation ei = new EncryptionInformation();
            ei.ssid = psencryptionInformation.ssid;
            ei.encryption = psencryptionInformation.encryption;
            ei.username = psencryptionInformation.username;
            ei.password = psencryptionInformation.password;

            int priorityWlan = 0;
            if (psencryptionInformation.priority <= 0)
            {
                priorityWlan = _knownWiFi.Count + 1;
            }
            else
            {
                priorityWlan = _knownWiFi.Count + psencryptionInformation.priority;
            }

            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[SetWifiPolicyToConfig] ei.ssid = " + ei.ssid);
            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[SetWifiPolicyToConfig] priority = " + priorityWlan + ",  _knownWiFi.Count = " + _knownWiFi.Count + ", psencryptionInformation.priority = " + psencryptionInformation.priority);
            // We could receive this multiple times so we need to check this to make sure that the network is not already in the configuration.
            this.connectAP(obj, priorityWlan); 

            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[SetWifiPolicyToConfig] <<<");
        }

        /// <summary>
        /// Picks the block writer for the encryption type under the rebuild lock. An unrecognised
        /// type is logged as an error and nothing is written. The cast throws if obj is not an
        /// EncryptionInformation.
        /// </summary>
        private void connectAP(object obj, int priority)
        {
            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[connectAP] >>>");
            lock (_lockObject)
            {
                Console.WriteLine("connectAP: Start");
                EncryptionInformation ei = (EncryptionInformation)obj;
                MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[connectAP] encryptionInformation.ssid = " + ei.ssid);
                MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[connectAP] encryptionInformation.encryption = " + ei.encryption);

                Console.WriteLine("connectAP: After cast");
                switch (ei.encryption)
                {
                    // WPA and WPA2 personal share one writer, which allows both protocols in the
                    // block.
                    case WiFiEncryptionType.WIFIT_WPA_PSK:
                        WriteWPA_PSK(ei, priority);
                        break;
                    case WiFiEncryptionType.WIFIT_WPA2_PSK:
                        WriteWPA_PSK(ei, priority);
                        break;
                    case WiFiEncryptionType.WIFIT_WPA_ENTERPRIZE:
                    case WiFiEncryptionType.WIFIT_WPA2_ENTERPRIZE:
                        WriteWPA_Enterprise(ei, priority);
                        break;
                    case WiFiEncryptionType.WIFIT_NONE:
                        // Open network without encryption
                        ConnectToOpen(ei, priority);
                        break;
                    // WEP_OPEN and WEP_ALL write a block without auth_alg, while WEP_SHARED adds
                    // auth_alg=SHARED.
                    case WiFiEncryptionType.WIFIT_WEP_OPEN:
                    case WiFiEncryptionType.WIFIT_WEP_ALL:
                        WriteWEP(ei, priority, false);
                        break;
                    case WiFiEncryptionType.WIFIT_WEP_SHARED:
                        WriteWEP(ei, priority, true);
                        break;
                    default:
                        MATrace.WriteLine(MATrace.LogLevel.LL_ERROR, "[connectAP] with incorrect input parameter -- EncryptionInformation is not valid.");
                        break;

                }


            }
            MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "[connectAP] <<<");
        }

        /// <summary>
        /// A WEP key of 10 or 26 characters is written bare, as wpa_supplicant takes hex digits for
        /// 40-bit or 104-bit keys; any other length, such as 5 or 13 characters, is quoted as ASCII
        /// text.
        /// </summary>
        private void WriteWEP(EncryptionInformation _ei, int priority, Boolean bShared)
        {
            string StartEnd = "\"";

            if ((_ei.password.Length == 10) || (_ei.password.Length == 26))
            {
                StartEnd = "";
            }

            // The ssid is written in hex without quotes, the form wpa_supplicant reads as raw
            // bytes, while the key goes in as given.
            string newNetwork =
                "\nnetwork={\n" +
                string.Format("\tssid={0}", Hex(_ei.ssid)) +
                "\n\tscan_ssid=1" +
                "\n\tkey_mgmt=NONE" +
                "\n\twep_tx_keyidx=0\n" +
                string.Format("\twep_key0={1}{0}{2}", _ei.password, StartEnd, StartEnd) +
                "\n\tpriority=" + priority.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                "\n";

            if (bShared)
            {
                newNetwork += "\tauth_alg=SHARED\n";
            }

            newNetwork += "}\n";

            AppendConfig(newNetwork);
        }

        /// <summary>
        /// Writes a block with key_mgmt=NONE and no key for an unencrypted network. Exceptions are
        /// logged, not rethrown.
        /// </summary>
        private void ConnectToOpen(EncryptionInformation _ei, int priority)
        {
            try
            {
                string newNetwork =
                 "\nnetwork={\n" +
                 string.Format("\tssid={0}", Hex(_ei.ssid)) +
                 "\n\tscan_ssid=1" +
                 "\n\tkey_mgmt=NONE" +
                 "\n\tpriority=" + priority.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                 "\n}\n";

                AppendConfig(newNetwork);
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, e.ToString());
            }
        }

        /// <summary>
        /// Writes a WPA-EAP block whose phase1 and phase2 lines select MSCHAPv2 as the inner
        /// method. The identity and password are hex-encoded like the ssid.
        /// </summary>
        private void WriteWPA_Enterprise(EncryptionInformation _ei, int priority)
        {
            try
            {
                Console.WriteLine("WriteWPA_Enterprise: Called");
                string newNetwork =
                    "\nnetwork={\n" +
                        string.Format("\tssid={0}", Hex(_ei.ssid)) +
                        "\n\tscan_ssid=1" +
                        "\n\tkey_mgmt=WPA-EAP\n" +
                        string.Format("\tidentity={0}", Hex(_ei.username)) + "\n" +
                        string.Format("\tpassword={0}", Hex(_ei.password)) + "\n" +
                        "\tphase1=\"peaplabel=0\"\n" +
                        "\tphase2=\"auth=MSCHAPV2\"\n" +
                        "\tpriority=" + priority.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                        "\n}\n";

                AppendConfig(newNetwork);
                Console.WriteLine("WriteWPA_Enterprise: Returning");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, e.ToString());
            }
        }

        // A string value of the supplicant's configuration, written in hex so that no character of it ends the value
        private static string Hex(string value)
        {
            // Example: "ab" gives the UTF-8 bytes 0x61 0x62, BitConverter yields "61-62", and
            // removing the dashes leaves "6162".
            return BitConverter.ToString(Encoding.UTF8.GetBytes(value)).Replace("-", string.Empty);
        }

        /// <summary>
        /// Appends one network block unless the file already contains exactly that text. Exceptions
        /// are logged and the block is skipped.
        /// </summary>
        private void AppendConfig(string newNetwork)
        {
            try
            {
                string all;
                lock (_lockFileWrite)
                {
                    all = File.ReadAllText(ConfigFilePath);

                    // Duplicates are found by comparing whole block text, so the same network with
                    // a different priority or key counts as new and is appended again.
                    if (all.Contains(newNetwork))
                    {
                        MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, " wpa_configuration: Do not add network -  The configuration exists in wpa_configuration");
                        return;
                    }

                    File.AppendAllText(ConfigFilePath, newNetwork);
                    Console.WriteLine("wpa_configuration: Add network ");
                    MATrace.WriteLine(MATrace.LogLevel.LL_DEBUG, "wpa_configuration: Add network ");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, e.ToString());
            }
        }



        /// <summary>
        /// A 64-character password is written bare, as wpa_supplicant reads it as the raw 256-bit
        /// key in hex; shorter passphrases are quoted so the supplicant derives the key from them.
        /// </summary>
        private void WriteWPA_PSK(EncryptionInformation _ei, int priority)
        {
            string StartEnd = "\"";

            if (_ei.password.Length == 64)
            {
                StartEnd = "";
            }

            string newNetwork =
                "\nnetwork={\n" +
                string.Format("\tssid={0}", Hex(_ei.ssid)) +
                "\n\tscan_ssid=1" +
                "\n\tkey_mgmt=WPA-PSK" +
                "\n\tpairwise=CCMP TKIP" +
                "\n\tproto=WPA RSN" +
                "\n\tgroup=CCMP TKIP" +
                string.Format("\n\tpsk={1}{0}{2}", _ei.password, StartEnd, StartEnd) +
                "\n\tpriority=" + priority.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                "\n}\n";


            AppendConfig(newNetwork);

        }


        /// <summary>
        /// Maps a lowercased policy security-type string to the enum. Any unrecognised string,
        /// including one with different casing, maps to WIFIT_NONE, so that network is written as
        /// open.
        /// </summary>
        public WiFiEncryptionType CovertStringToType(string strEncryptionType)
        {
            switch (strEncryptionType)
            {
                case "wifi_st_none":
                    {
                        return WiFiEncryptionType.WIFIT_NONE;
                    }
                case "wifi_st_wep_open":
                    {
                        return WiFiEncryptionType.WIFIT_WEP_OPEN;
                    }
                case "wifi_st_wep_shared":
                    {
                        return WiFiEncryptionType.WIFIT_WEP_SHARED;
                    }
                case "wifi_st_wpa_psk":
                    {
                        return WiFiEncryptionType.WIFIT_WPA_PSK;
                    }
                case "wifi_st_wpa2_psk":
                    {
                        return WiFiEncryptionType.WIFIT_WPA2_PSK;
                    }
                case "wifi_st_wpa_enterprise":
                    {
                        return WiFiEncryptionType.WIFIT_WPA_ENTERPRIZE;
                    }
                case "wifi_st_wpa2_enterprise":
                    {
                        return WiFiEncryptionType.WIFIT_WPA2_ENTERPRIZE;
                    }
                case "wifi_st_wep":
                    {
                        return WiFiEncryptionType.WIFIT_WEP_ALL;
                    }
                default:
                    break;
            }
            return WiFiEncryptionType.WIFIT_NONE;
        }

        /// <summary>
        /// Returns null when the id is absent; a direct cast of null to the expected policy type
        /// also gives null.
        /// </summary>
        public PolicyValue GetPolicy(ServerCommunicationsData _dataStore, int policy)
        {
            if (_dataStore.PolicyCollection.ContainsKey(policy))
            {
                return _dataStore.PolicyCollection[policy];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns "" for null or empty input and null when decoding or decryption throws.
        /// Otherwise the Base64 text is decrypted with AES and the result is read as ASCII.
        /// </summary>
        public string DecryptWifiPassword(string strEncryptData)
        {
            string strDesPwd = "";
            if (string.IsNullOrEmpty(strEncryptData))
            {
                return "";
            }

            try
            {
                // The 32-byte AES key is the SHA-256 digest of this fixed ASCII string, so the
                // same key is used for every device and call.
                byte[] bKeyHalf = System.Text.Encoding.ASCII.GetBytes("COMMON_AD_CREDENTIAL_PASSWORD");

                byte[] keyBytes = new byte[32];
                CydaNia.Cryptography.Cryptography.Sha256(bKeyHalf, keyBytes);
                CydaNia.Cryptography.AesKey key = new CydaNia.Cryptography.AesKey(keyBytes);

                byte[] rstBin = CydaNia.Cryptography.Cryptography.AesDecryptPadded(Convert.FromBase64String(strEncryptData), key);
                strDesPwd = Encoding.ASCII.GetString(rstBin);

                return strDesPwd;
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[UpdatePolicyWifiSetting] <<< DecryptWifiPassword, ex.ToString() = " + e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Replaces the policy list with networks read from five parallel policy arrays, used as
        /// ssid, security type, user name, encrypted password and priority, all at the same index.
        /// </summary>
        public void UpdatePolicyWifiSetting(ServerCommunicationsData _dataStore)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[UpdatePolicyWifiSetting] >>>");
            try
            {
                // The list is emptied first, so if the policies are missing or a read throws, the
                // list stays empty or holds only the entries inserted before the failure.
                ResetWifiPolicy();
                // add for wifi preparation
                PolicyValueStringArrayEX pvsaSSID = (PolicyValueStringArrayEX)GetPolicy(_dataStore, 19041);
                PolicyValueStringArrayEX pvsaSecurityType = (PolicyValueStringArrayEX)GetPolicy(_dataStore, 19042);
                PolicyValueStringArrayEX pvsaUserName = (PolicyValueStringArrayEX)GetPolicy(_dataStore, 19043);
                PolicyValueStringArrayEX pvsaPassword = (PolicyValueStringArrayEX)GetPolicy(_dataStore, 19044);
                PolicyValueIntArray pvsaPriority = (PolicyValueIntArray)GetPolicy(_dataStore, 19045);
                // User name, password and priority arrays must match the ssid array in length. The
                // security-type array need only be non-empty; if it is shorter, indexing it throws
                // and the catch below keeps the entries already inserted.
                if (pvsaSSID != null && (pvsaSSID.Value.Length > 0)
                    && pvsaSecurityType != null && (pvsaSecurityType.Value.Length > 0)
                    && pvsaUserName != null && (pvsaUserName.Value.Length == pvsaSSID.Value.Length)
                    && pvsaPassword != null && (pvsaPassword.Value.Length == pvsaSSID.Value.Length)
                    && pvsaPriority != null && (pvsaPriority.Value.Length == pvsaSSID.Value.Length))
                {
                    for (int i = 0; i < pvsaSSID.Value.Length; i++)
                    {
                        // An empty ssid skips its index without shifting the other arrays, so each
                        // remaining entry keeps the values at its own position.
                        if (!string.IsNullOrEmpty(pvsaSSID.Value[i]))
                        {
                            PSEncryptionInformation eiWifi = new PSEncryptionInformation();
                            eiWifi.ssid = pvsaSSID.Value[i];
                            eiWifi.encryption = CovertStringToType(pvsaSecurityType.Value[i].ToLowerInvariant());
                            eiWifi.username = pvsaUserName.Value[i];
                            // A password that fails to decrypt is stored as null; an empty one is
                            // stored as "".
                            eiWifi.password = DecryptWifiPassword(pvsaPassword.Value[i]);
                            eiWifi.priority = pvsaPriority.Value[i];

                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[UpdatePolicyWifiSetting] Wifi ssid = " + eiWifi.ssid);
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[UpdatePolicyWifiSetting] Wifi encryption = " + eiWifi.encryption);
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[UpdatePolicyWifiSetting] Wifi priority = " + eiWifi.priority);



                            InsertWifiPolicy(eiWifi);
                        }
                        else
                        {
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[UpdatePolicyWifiSetting] pvsaSSID.Value IsNullOrEmpty so skip it");
                        }
                    }
                }
                else
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[UpdatePolicyWifiSetting] no wifi policy");
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[UpdatePolicyWifiSetting] Exception : " + e.ToString());
            }
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LL_DEBUG, "[UpdatePolicyWifiSetting] <<<");
        }
    }
}
