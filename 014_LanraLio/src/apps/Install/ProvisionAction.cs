namespace LanraLio
{
    /// <summary>
    /// Encryption action handed to drsp!ProvisionDiskWithoutDriver when the policy gives none (otherwise the
    /// CydaNia.EncryptionStatus the policy asks for): provision and encrypt the whole disk.
    /// </summary>
    public enum ProvisionAction
    {
        Complete = 1
    }
}
