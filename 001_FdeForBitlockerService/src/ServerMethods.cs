/*
 * Exposes the service's state through IServerMethods by forwarding each property to static
 * ServerData members, so every instance and every caller reads and writes one shared set of
 * values. Setters write straight through, so a change made by one client is what all others see
 * next. Only VersionOfFDE computes anything: it reads the entry assembly's version and falls back
 * to a fixed string.
 */
using System;
using System.Data;
using System.Reflection;
using FDEForBitlocker;
using CydaNia;

namespace ZenroDex {
    /// <summary>
    /// Deriving from MarshalByRefObject lets a caller in another application domain or process hold
    /// a proxy, so each property access runs here against the current ServerData.
    /// </summary>
    public class ServerMethods : MarshalByRefObject, FDEForBitlocker.ZenroDex.IServerMethods {

        public FDEForBitlocker.EncryptionStatus[] DisksStatus {
            get {
                return ServerData.DiskStatus;
            }
        }

        public Boolean ScratchAvailable {
            get {
                return ServerData.ScratchAvailable;
            }
        }

        /// <summary>
        /// Writable from the client side; the value lands in shared static state, not in this
        /// instance.
        /// </summary>
        public Boolean SyncPolicies {
            get {
                return ServerData.SyncPolicies;
            }
            set {
                ServerData.SyncPolicies = value;
            }
        }

        public bool SyncFailed {
            get {
                return ServerData.SyncFailed;
            }
            set {
                ServerData.SyncFailed = value;
            }
        }

        public Int32 SyncProgress {
            get{
                return ServerData.SyncProgress;
            }
            set {
                ServerData.SyncProgress = value;
            }
        }

        public String TotalPhysicalMemory {
            get {
                return ServerData.TotalPhysicalMemory;
            }
        }

        public Int64 TotalPhysicalDriveSize {
            get {
                return ServerData.TotalPhysicalDriveSize;
            }
        }

        public String ComputerName {
            get {
                return ServerData.ComputerName;
            }
        }

        public String DeviceID {
            get {
                return ServerData.DeviceID;
            }
        }

        public String UserName {
            get {
                return ServerData.UserName;
            }
        }

        public DateTime LastSyncTime {
            get {
                return ServerData.LastSyncTime;
            }
        }

        public String OperatingSystem {
            get {
                return ServerData.OS;
            }
        }

        public String VersionOfFDE {
            get {
                // Fallback returned when the entry assembly or its version cannot be read.
                String fde = "5.0.0";
                try {
                    // GetEntryAssembly can return null, which makes the next line throw; the empty
                    // catch then leaves the fallback in place.
                    Assembly assembly = Assembly.GetEntryAssembly();
                    fde = assembly.GetName().Version.ToString();
                    return fde;
                } catch { }
                return fde;
            }
        }

        public Boolean DisplaySyncButton {
            get {
                return ServerData.DisplaySync;
            }
        }

        public String UpdateLogInfo {
            get {
                return ServerData.UpdateLogInfo;
            }
        }

        public ServerCommunicationsData ScratchSpace {
            get {
                return ServerData.SS;
            }
            set {
                ServerData.SS = value;
            }
        }

        public DataSet AdditonalLogs {
            get {
                return ServerData.AdditonalLogs;
            }
            set {
                ServerData.AdditonalLogs = value;
            }
        }

        public Boolean DecryptionCompleted {
            get {
                return ServerData.DecryptionCompleted;
            }
        }
    }
}
