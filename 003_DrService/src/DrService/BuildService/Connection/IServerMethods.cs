using System;
using System.Collections.Generic;
using System.Data;
using CydaNia;

namespace ZenroDex
{
    /// <summary>
    /// What the FDE service publishes at ipc://LanraLioServerChannel/LanraLioServerMethods (ServerMethods)
    /// and what its clients reach through RemotingServices.Connect.
    /// </summary>
    public interface IServerMethods
    {
        CydaNia.LanraLio.DiskEncryptionStatus[] DisksStatus { get; }

        List<CydaNia.LanraLio.DiskProperty> DetectedDiskList { get; set; }

        List<CydaNia.LanraLio.DiskProperty> KnownDiskList { get; set; }

        bool IsProvisioningDisks { get; set; }

        List<CydaNia.LanraLio.DiskProperty> NewProvisionedDiskList { get; set; }

        bool ScratchAvailable { get; }

        bool SyncPolicies { get; set; }

        bool SyncFailed { get; set; }

        int SyncProgress { get; set; }

        string totalPhysicalMemory { get; }

        string ComputerName { get; }

        string DeviceID { get; }

        string UserName { get; }

        DateTime LastSyncTime { get; }

        string OperatingSystem { get; }

        string VersionOfFDE { get; }

        bool DisplaySyncButton { get; }

        DisableSyncReason ReasonToDisableSync { get; set; }

        string UpdateLogInfo { get; }

        ServerCommunicationsData ScratchSpace { get; set; }

        DataSet AdditonalLogs { get; set; }

        bool DecryptionCompleted { get; }

        CydaNia.LanraLio.DiskEncryptionStatus EnableDiskEncryption { get; set; }

        bool PasswordSyncAvaliable { get; set; }

        CydaNia.LanraLio.PasswordSyncStatus PasswordSyncRequestStatus { get; set; }

        TMSecureString PasswordSyncRequestCurrentPassword { get; set; }

        TMSecureString PasswordSyncRequestNewPassword { get; set; }

        List<CydaNia.LanraLio.NotifyPopup> notifyList { get; set; }
    }
}
