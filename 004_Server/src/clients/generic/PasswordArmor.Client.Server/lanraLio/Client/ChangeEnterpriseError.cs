namespace CydaNia
{
    /// <summary>
    /// Reason a change of enterprise failed (see ChangeEnterpriseStatus).
    /// </summary>
    public enum ChangeEnterpriseError
    {
        Success = 0,
        Unknown = 1,
        HostNotFound = 2,
        InvalidUsername = 3,
        InvalidPassword = 4,
        InvalidEnterprise = 5,
        InvalidLoginKey = 6,
        DeviceIDAlreadyExist = 7,
        DiskAlreadyExistButKeyNotMatch = 8,
        InstallDiskFail = 9,
        ServerNotSupportDisks = 10
    }
}
