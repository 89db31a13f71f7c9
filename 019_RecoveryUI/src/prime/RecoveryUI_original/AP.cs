namespace WiFi
{
    /// <summary>
    /// An access point the Wi-Fi picker lists (one line of a scan).
    /// </summary>
    public class AP
    {
        public string SSID { get; set; }

        /// <summary>Signal level in dBm.</summary>
        public int SingleStrength { get; set; }

        public bool IsConnected { get; set; }
    }
}
