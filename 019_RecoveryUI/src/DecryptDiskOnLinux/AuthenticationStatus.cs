namespace CydaNia.Disk.IO
{
    /// <summary>
    /// Answers of the DriveTrust library about a self-encrypting drive (DataDiskIsInstalled, IsHardwareEnabled).
    /// </summary>
    public enum AuthenticationStatus
    {
        Authenticated = 1
    }
}
