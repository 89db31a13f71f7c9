namespace IxveNix.UpgradeClasses
{
    /// <summary>
    /// Boot disk encryption type as FDEUpgrade!GetEncryptionType reports it (the values of Upgrade.EncryptionType).
    /// </summary>
    public enum MA_NETWORKPROTECT_ENCRYPTION_TYPE
    {
        MA_WDE_ENCRYPTION_TYPE_UNSPECIFIED = 0,
        MA_WDE_ENCRYPTION_TYPE_AES_CBC = 1
    }
}
