using System;
using System.Data;
using CydaNia;

namespace ZenroDex {
    /// <summary>
    /// What the FDE for BitLocker service shares with ServerMethods (and so with EvtaTix over IPC).
    /// </summary>
    public abstract class ServerData {

        public static FDEForBitlocker.EncryptionStatus[] DiskStatus { get; set; }

        public static Boolean ScratchAvailable { get; set; }

        public static Boolean SyncPolicies { get; set; }

        public static bool SyncFailed { get; set; }

        public static Int32 SyncProgress { get; set; }

        public static String TotalPhysicalMemory { get; set; }

        public static Int64 TotalPhysicalDriveSize { get; set; }

        public static String ComputerName { get; set; }

        public static String DeviceID { get; set; }

        public static String UserName { get; set; }

        public static DateTime LastSyncTime { get; set; }

        public static String OS { get; set; }

        public static Boolean DisplaySync { get; set; }

        public static String UpdateLogInfo { get; set; }

        public static ServerCommunicationsData SS { get; set; }

        public static DataSet AdditonalLogs { get; set; }

        public static Boolean DecryptionCompleted { get; set; }
    }
}
