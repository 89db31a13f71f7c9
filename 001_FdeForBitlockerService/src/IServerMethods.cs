using System;
using System.Data;
using CydaNia;

namespace FDEForBitlocker.ZenroDex {
    /// <summary>
    /// What the FDE for BitLocker service publishes at ipc://EvtaTixChannel/EvtaTixMethods (ServerMethods)
    /// and what EvtaTix reaches through RemotingServices.Connect.
    /// </summary>
    public interface IServerMethods {

        EncryptionStatus[] DisksStatus { get; }

        Boolean ScratchAvailable { get; }

        Boolean SyncPolicies { get; set; }

        bool SyncFailed { get; set; }

        Int32 SyncProgress { get; set; }

        String TotalPhysicalMemory { get; }

        Int64 TotalPhysicalDriveSize { get; }

        String ComputerName { get; }

        String DeviceID { get; }

        String UserName { get; }

        DateTime LastSyncTime { get; }

        String OperatingSystem { get; }

        String VersionOfFDE { get; }

        Boolean DisplaySyncButton { get; }

        String UpdateLogInfo { get; }

        ServerCommunicationsData ScratchSpace { get; set; }

        DataSet AdditonalLogs { get; set; }

        Boolean DecryptionCompleted { get; }
    }
}
