namespace CydaNia
{
    /// <summary>
    /// Encryption status of a disk (DiskEncryptionStatus.Encrypting). The service's disk library keeps it per disk
    /// (GetEncryptionStatus/SetEncryptionStatus) and the scratch-space library per scratch space
    /// (ScratchEncryptionAction); both hand it over as this int value.
    /// </summary>
    public enum EncryptionStatus
    {
        NotEncrypted = 0,
        Encrypting = 1,
        Encrypted = 2,
        Decrypting = 3,
        Decrypted = 4,
        Uninstalling = 5,
        None = 6,
        CachedEncryptionError = 7,
        TakeNoAction = 8,
        Orphan = 9,
        ReadingDisk = 10,
        SavingKey = 11,
        Writing = 12,
        NoOperationMode = 13,
        NotSupported = 14,
        Never = 15,
        SystemErrorForceDecrypt = 16,
        InstallAnyDecrypted = 17,
        InstallAllDecrypt = 18
    }
}
