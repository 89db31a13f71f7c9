using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LoginUI.wifi
{
    /// <summary>
    /// Wi-Fi dialog of the network page: the access point picker and the encryption page, and the state of the
    /// Wi-Fi link as wpa_cli reports it.
    /// </summary>
    public class WiFi : Form
    {
        private WiFiPicker wiFiPicker;
        private WiFiEncryption wiFiEncryption;
        private Label labelMessage;

        public WiFi()
        {
            InitializeComponent();
            this.Icon = RecoveryUI.Properties.Resources.EVDABEX_icon;
        }

        private void InitializeComponent()
        {
            this.wiFiPicker = new LoginUI.wifi.WiFiPicker();
            this.wiFiEncryption = new LoginUI.wifi.WiFiEncryption();
            this.labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // wiFiPicker
            // 
            this.wiFiPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wiFiPicker.Name = "wiFiPicker";
            // 
            // wiFiEncryption
            // 
            this.wiFiEncryption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wiFiEncryption.Name = "wiFiEncryption";
            this.wiFiEncryption.Visible = false;
            // 
            // labelMessage
            // 
            this.labelMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(420, 40);
            // 
            // WiFi
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(420, 380);
            this.Controls.Add(this.wiFiPicker);
            this.Controls.Add(this.wiFiEncryption);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WiFi";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = RecoveryUI.Properties.Resources.Wifi_Status_Title;
            this.ResumeLayout(false);
        }

        private static Dictionary<string, string> Status()
        {
            string status = WiFiControl.ExecuteProcess("/bin/wpa_cli", "status");
            return LanraLioLogin.WiFi.WiFi.ParseStatus(status.Split('\n'));
        }

        /// <summary>
        /// Back to the access point list, without message.
        /// </summary>
        public void Reset()
        {
            labelMessage.Text = String.Empty;
            wiFiEncryption.Visible = false;
            wiFiPicker.Visible = true;
            wiFiPicker.Reset();
        }

        /// <summary>
        /// Whether the Wi-Fi link is up (wpa_state COMPLETED).
        /// </summary>
        public bool checkConnection()
        {
            return getWifiValue("wpa_state") == "COMPLETED";
        }

        public string ConnectedSSID
        {
            get { return getWifiValue("ssid"); }
        }

        public void DisconnectFromAP(CydaNia.LanraLio.EncryptionInformation ei)
        {
            labelMessage.Text = RecoveryUI.Properties.Resources.Wifi_Disconnect_Description_Disconncting;
            WiFiControl.ExecuteProcess("/bin/wpa_cli", "disconnect");
            if (checkConnection())
            {
                labelMessage.Text = RecoveryUI.Properties.Resources.Wifi_Disconnect_Description_Fail;
            }
        }

        public void DisconnectDone()
        {
            labelMessage.Text = RecoveryUI.Properties.Resources.Wifi_Disconnect_Description_Success;
        }

        public string getWifiState()
        {
            return checkConnection() ? RecoveryUI.Properties.Resources.Wifi_Status_Connected : RecoveryUI.Properties.Resources.Wifi_Status_NotConnected;
        }

        /// <summary>
        /// A value of "wpa_cli status" (lower-case key: address, bssid, ssid, ip_address, wpa_state, ...), or an empty string.
        /// </summary>
        public string getWifiValue(string key)
        {
            try
            {
                string value;
                if (Status().TryGetValue(key, out value))
                {
                    return value.Trim();
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.U, "[WiFi] wpa_cli status failed: " + e.Message);
            }
            return String.Empty;
        }

        public void ShowMessageForKeyBoardState(int num, int caps)
        {
            wiFiEncryption.ShowMessageForKeyBoardState(num, caps);
        }
    }
}
