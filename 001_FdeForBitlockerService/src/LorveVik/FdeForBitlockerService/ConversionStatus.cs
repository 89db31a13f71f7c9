namespace FDEForBitlocker
{
    /// <summary>
    /// Conversion status of a BitLocker volume, as WMI Win32_EncryptableVolume.GetConversionStatus returns it.
    /// </summary>
    public enum ConversionStatus
    {
        FullyDecrypted = 0,
        FullyEncrypted = 1,
        EncryptionInProgress = 2,
        DecryptionInProgress = 3,
        EncryptionPaused = 4,
        DecryptionPaused = 5
    }
}
