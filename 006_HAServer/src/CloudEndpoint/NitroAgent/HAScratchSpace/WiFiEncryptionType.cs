namespace CydaNia.LanraLio
{
    /// <summary>
    /// Wi-Fi security of a network; the order follows the recovery console's encryption list.
    /// </summary>
    public enum WiFiEncryptionType
    {
        WIFIT_NONE = 0,
        WIFIT_WEP_OPEN = 1,
        WIFIT_WEP_SHARED = 2,
        WIFIT_WPA_PSK = 3,
        WIFIT_WPA2_PSK = 4,
        WIFIT_WPA_ENTERPRIZE = 5,
        WIFIT_WPA2_ENTERPRIZE = 6,
        WIFIT_WEP_ALL = 7
    }
}
