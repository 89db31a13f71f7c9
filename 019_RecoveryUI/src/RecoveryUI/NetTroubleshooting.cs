/*
 * Runs two network diagnostics on a recovery page and shows their output in two read-only log
 * boxes on separate tabs. The DHCP side runs network setup on a BackgroundWorker, then shows the
 * IPv4 and IPv6 DHCP log files. The traceroute side runs on a plain background thread: it briefly
 * opens outbound UDP with iptables, streams traceroute output line by line into the box, and
 * appends it to a log file. Worker code reaches controls only through DoOnUIThread, while two busy
 * flags stop a run from being queued twice. GetActiveInfo and the tab-change handler keep the
 * host's menu button matched to the selected tab.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using CydaNia;
using NetworkControl;

namespace RecoveryUI 
{
    public partial class NetTroubleshooting : OptionPageBase
    {
        /// <summary>
        /// Gathers every traceroute line received since the page was built; it is never reset, so
        /// each run appends all lines gathered so far to the log file.
        /// </summary>
        private string traceroutLog = string.Empty;
        /// <summary>
        /// Serialises reads of the server data's OtherItems table from the worker thread.
        /// </summary>
        private object _theLock = new object();

        public NetTroubleshooting()
        {
            InitializeComponent();
            // Must run before any click, since btnDhclient_Click calls RunWorkerAsync on the
            // worker created here.
            InitBackgroundWorker();
            // Shows any existing DHCP logs at once, without waiting for a new run.
            if(string.IsNullOrEmpty(tbNetDhcLog.Text))
                tbNetDhcLog.AppendText(GetDhclientLog());
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }


        void InitBackgroundWorker()
        {
            // Set up the background
            this.bw = new System.ComponentModel.BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted +=new System.ComponentModel.RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
        }
        /// <summary>
        /// Runs on a worker thread, so every control access is marshalled through DoOnUIThread.
        /// dhClientOnDoing is set here and cleared in bw_RunWorkerCompleted.
        /// </summary>
        private void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            this.dhClientOnDoing = true;
            this.DoOnUIThread(delegate { this.LodingDhc.Show(); });
            this.DoOnUIThread(delegate { this.tbNetDhcLog.AppendText(global::RecoveryUI.Properties.Resources.NetTroubleshooting_SetNetwork_Start + Environment.NewLine); });
            LinuxNetworking netApi = new LinuxNetworking();            
            NetworkControl.NetworkConfig[] config = null;
            lock (_theLock)
            {
                // A missing "network" key leaves config null and it is passed on as null.
                if (RecoveryUI.serverComm.GetServerData.OtherItems.ContainsKey("network"))
                {
                    config = (NetworkControl.NetworkConfig[])RecoveryUI.serverComm.GetServerData.OtherItems["network"];
                }
            }
            string domain = string.Empty;
            lock (_theLock)
            {
                if (RecoveryUI.serverComm.GetServerData.OtherItems.ContainsKey("SearchDomain"))
                {
                    domain = (string)RecoveryUI.serverComm.GetServerData.OtherItems["SearchDomain"];
                }
            }

            // The server URL comes from the first row of the first table in "SystemInfoFile", and
            // 60000 is passed through unchanged. The call blocks this worker until setup returns,
            // and only then are the fresh DHCP logs read.
            netApi.SetupNetwork(config,
                new Uri(RecoveryUI.serverComm.GetServerData.Access("SystemInfoFile").Tables[0].Rows[0]["ServerURL"].ToString()),
                 domain, 60000);
            this.DoOnUIThread(delegate
            {
                this.tbNetDhcLog.AppendText(global::RecoveryUI.Properties.Resources.NetTroubleshooting_SetNetwork_finished + Environment.NewLine + Environment.NewLine);
                this.tbNetDhcLog.AppendText(GetDhclientLog());
                // Appends a blank line twice as wide as the longest text line; the same padding
                // follows every append in this class.
                this.tbNetDhcLog.AppendText(string.Format("{0}\n", new string(' ', this.get_longest_line(this.tbNetDhcLog.Text) * 2)));
            });
        }
        /// <summary>
        /// Splits only on '\n' and skips blank lines, so earlier padding lines never count.
        /// Example: "ab\nabcd\n   \n" gives lines "ab", "abcd", "   " and "", and the result is 4,
        /// so callers pad with 8 spaces.
        /// </summary>
        int get_longest_line(string text)
        {
            int ret = 0;

            if (string.IsNullOrEmpty(text))
                return 0;
             
            var lines = text.Split('\n');

            foreach (var l in lines)
            {
                if(this.IsNullOrWhiteSpace(l))
                    continue;
                 
                if (ret < l.Length)
                    ret = l.Length;

            }
            return ret;
        }
        /// <summary>
        /// Runs after bw_DoWork ends, whether or not it threw, so the spinner is hidden and the
        /// busy flag cleared in both cases.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            this.DoOnUIThread(delegate { this.LodingDhc.Hide(); });
            this.dhClientOnDoing = false;
        }
        private void btnDhclient_Click(object sender, EventArgs e)
        {
            // While a run is in progress, a second click only logs a notice. The text is non-empty
            // after that append, so Length - 1 is never negative.
            if (this.dhClientOnDoing)
            {
                this.tbNetDhcLog.AppendText(global::RecoveryUI.Properties.Resources.NetTroubleshooting_Dhclient_Ondoing + Environment.NewLine );
                this.tbNetDhcLog.SelectionStart = this.tbNetDhcLog.Text.Length - 1;
                this.tbNetDhcLog.SelectionLength = 0;
                this.tbNetDhcLog.AppendText(string.Format("{0}\n", new string(' ', this.get_longest_line(this.tbNetDhcLog.Text) * 2)));
                return;
            }
            this.bw.RunWorkerAsync();
        }

        private void btnTraceroute_Click(object sender, EventArgs e)
        {
            // The spinner is hidden again before this handler returns; while the trace runs,
            // GetTraceroute shows and hides it on its own.
            this.LoadingTrarou.Show();
            if (this.tracerouteOnDoing)
            {
                this.tbNetTroLog.AppendText(global::RecoveryUI.Properties.Resources.NetTroubleshooting_Traceroute_Ondoing + Environment.NewLine);
                this.tbNetTroLog.SelectionStart = this.tbNetTroLog.Text.Length - 1;
                this.tbNetTroLog.SelectionLength = 0;
            }
            else if (RecoveryUI.serverComm != null)
            {
                thread = new Thread(new ThreadStart(GetTraceroute));
                // A background thread does not keep the process alive if the UI closes mid-trace.
                thread.IsBackground = true;
                thread.Start();
            }
            else
            {
                this.tbNetTroLog.AppendText(global::RecoveryUI.Properties.Resources.NetTroubleshooting_Unable_ReadHostname + Environment.NewLine);
                this.tbNetTroLog.SelectionStart = this.tbNetTroLog.Text.Length - 1;
                this.tbNetTroLog.SelectionLength = 0;                
            }
            this.LoadingTrarou.Hide();
            this.tbNetTroLog.AppendText(string.Format("{0}\n", new string(' ', this.get_longest_line(this.tbNetTroLog.Text) * 2)));
        }

        void DebugLog(string s)
        {
            MATrace.WriteLine(MATrace.LogLevel.LLDEBUG2, s);
        }

        private string GetDhclientLog()
        {
            DebugLog("GetDhClientLog() >>>");
            string dhcpV4path = "/var/log/dhcpV4.log";
            string dhcpV6path = "/var/log/dhcpV6.log";
            string log = string.Empty;
            if (File.Exists(dhcpV4path))
            {
                using (StreamReader sr = new StreamReader(dhcpV4path))
                {
                    log += global::RecoveryUI.Properties.Resources.NetTroubleshooting_IPv4_DHCP + Environment.NewLine;
                    log += sr.ReadToEnd();
                    log += Environment.NewLine + Environment.NewLine;
                }
                
            }
            if (File.Exists(dhcpV6path))
            {
                using (StreamReader sr = new StreamReader(dhcpV6path))
                {
                    log += global::RecoveryUI.Properties.Resources.NetTroubleshooting_IPv6_DHCP + Environment.NewLine;                                        
                   log += sr.ReadToEnd();
                }
            }
            DebugLog("GetDhClientLog() <<<");
            return log;

        }

        /// <summary>
        /// Removes every backslash and double quote, then wraps the value in quotes, so a hostname
        /// stays one argument. Example: a"b\c becomes "abc". Null or empty input is returned as is.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return "\"" + value.Replace("\\", string.Empty).Replace("\"", string.Empty) + "\"";
        }

        /// <summary>
        /// Runs on its own thread and blocks on each process in turn: iptables, traceroute,
        /// iptables. tracerouteOnDoing is set only once this thread starts.
        /// </summary>
        private void GetTraceroute()
        {
            DebugLog("GetTraceroute() >>>");
            this.tracerouteOnDoing = true;
            this.DoOnUIThread(delegate { this.LoadingTrarou.Show(); });
            process = new Process();
            process.StartInfo.FileName = "iptables";
            // Inserts, at the head of OUTPUT, a rule accepting new outbound UDP to ports 33434
            // through 33524 for the duration of the trace.
            process.StartInfo.Arguments = "-I OUTPUT -p udp --dport 33434:33524 -m state --state NEW -j ACCEPT";
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = false;
            process.Start();
            process.WaitForExit();

            process = new Process();
            process.StartInfo.FileName = "traceroute";
            process.StartInfo.Arguments = QuoteArgument(RecoveryUI.serverComm.ServerHostname);
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.OutputDataReceived += new DataReceivedEventHandler(OutputTracerout);
            process.Start();
            // Output lines arrive on OutputTracerout while WaitForExit blocks this thread until
            // traceroute ends.
            process.BeginOutputReadLine();
            process.WaitForExit();
            this.DoOnUIThread(delegate { this.tbNetTroLog.AppendText(string.Format("{0}\n", new string(' ', this.get_longest_line(this.tbNetTroLog.Text) * 2))); });
            // Reuses the same Process object with new start info; because -I inserts at the head,
            // this DROP rule for the same port range ends up ahead of the earlier ACCEPT rule.
            process.StartInfo.FileName = "iptables";
            process.StartInfo.Arguments = "-I OUTPUT -p udp --dport 33434:33524 -m state --state NEW -j DROP";
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = false;
            process.Start();
            process.WaitForExit();
            process.Close();


            // Appends to the file that tabNetTroubleshooting_SelectedIndexChanged reloads when the
            // traceroute box is empty.
            using (StreamWriter sw = File.AppendText("/var/log/traceroute.log"))
            {
                sw.WriteLine(this.traceroutLog);
            }

            this.DoOnUIThread(delegate { 
                this.LoadingTrarou.Hide();
            });
            this.tracerouteOnDoing = false;
            DebugLog("GetTraceroute() <<<");
        }

        #region ------ Bindings ------

        /// <summary>
        /// Index 1 is the traceroute tab, as it is the second page added to the tab control. Each
        /// branch returns one working button wired to the matching click handler, plus three empty
        /// slots.
        /// </summary>
        public override ActiveInfo GetActiveInfo()
        {
            int id = tabNetTroubleshooting.SelectedIndex;

            if (id == 1)
            {
                return new ActiveInfo(
                    ActiveInfo.MainMenuButtonSet.Cancel,
                    new ActiveInfo.ButtonInfo[]
                    {
                        new ActiveInfo.ButtonInfo(
                            global::RecoveryUI.Properties.Resources.MainMenu_Button_Traceroute,
                            new EventHandler(btnTraceroute_Click),
                            null),
                        new ActiveInfo.ButtonInfo(),
                        new ActiveInfo.ButtonInfo(),
                        new ActiveInfo.ButtonInfo()
                    });
            }
            else
            {
                return new ActiveInfo(
                    ActiveInfo.MainMenuButtonSet.Cancel,
                    new ActiveInfo.ButtonInfo[]
                    {
                        new ActiveInfo.ButtonInfo(
                            global::RecoveryUI.Properties.Resources.MainMenu_Button_Dhclient,
                            new EventHandler(btnDhclient_Click),
                            null),
                        new ActiveInfo.ButtonInfo(),
                        new ActiveInfo.ButtonInfo(),
                        new ActiveInfo.ButtonInfo()
                    });
            }
        }
        #endregion
        /// <summary>
        /// Called on a process I/O thread for each line. When the stream closes, Data is null, so
        /// an empty line is added.
        /// </summary>
        void OutputTracerout(object s, DataReceivedEventArgs e)
        {
           
            this.DoOnUIThread(delegate { this.tbNetTroLog.AppendText(e.Data + '\n'); this.tbNetTroLog.AppendText(string.Format("{0}\n", new string(' ', this.get_longest_line(this.tbNetTroLog.Text) * 2))); });
            this.traceroutLog += (e.Data + "\n");
        }

        private void tabNetTroubleshooting_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Signals the change before anything else, so the button set from GetActiveInfo, which
            // depends on SelectedIndex, can follow the new tab.
            NotifyPageInfoUpdated();
            int id = this.tabNetTroubleshooting.SelectedIndex;
            if (id == 1)
            {
                // Loads the saved traceroute log only into an empty box, so live output is never
                // overwritten.
                if (string.IsNullOrEmpty(this.tbNetTroLog.Text) && File.Exists("/var/log/traceroute.log"))
                {
                    using (StreamReader sr = new StreamReader("/var/log/traceroute.log"))
                    {
                        this.tbNetTroLog.Text = sr.ReadToEnd();
                    }
                }
            }
            else
            {
                 if(string.IsNullOrEmpty(this.tbNetDhcLog.Text))
                    this.tbNetDhcLog.AppendText(GetDhclientLog());
            }

            
        }
        /// <summary>
        /// Invoke is synchronous, so a worker thread waits here until the UI thread has run the
        /// delegate.
        /// </summary>
        void DoOnUIThread(MethodInvoker d)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(d);
            }
            else
            {
                d.Invoke();
            }
        }

        /// <summary>
        /// Null and empty strings count as whitespace and return true.
        /// </summary>
        private bool IsNullOrWhiteSpace(string value)
        {
            if (value != null)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    if (!char.IsWhiteSpace(value[i])) return false;
                }
            }
            return true;
        }
    }
}
