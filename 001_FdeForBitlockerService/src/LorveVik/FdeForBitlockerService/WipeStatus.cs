namespace FDEForBitlocker
{
    /// <summary>
    /// Free-space wiping status of a BitLocker volume: the value WMI Win32_EncryptableVolume.GetConversionStatus
    /// returns (0 not wiped, 1 wiped, 2 wiping in progress, 3 wiping paused), cast as it is. No code names a value.
    /// </summary>
    public enum WipeStatus
    {
    }
}
