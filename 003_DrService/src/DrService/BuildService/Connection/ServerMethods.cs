/*
 * Exposes the service's shared state to remote clients. The class derives from MarshalByRefObject,
 * so callers in another application domain or process hold a proxy and each property access runs
 * here. Nearly every property forwards to a static member of ServerData, so every instance reads
 * and changes the same set of values. Two members do more: VersionOfFDE reads the entry assembly's
 * version and falls back to a fixed string, and setting EnableDiskEncryption also provisions that
 * disk at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CydaNia;

namespace ZenroDex
{
	/// <summary>
	/// Has no fields of its own, so a write made through one client's proxy is seen by every other
	/// client and by the rest of the process.
	/// </summary>
	public class ServerMethods : MarshalByRefObject, IServerMethods
	{
        public CydaNia.LanraLio.DiskEncryptionStatus[] DisksStatus
        {
            get { return (ServerData.DiskStatus); }
        }

        public List<CydaNia.LanraLio.DiskProperty> DetectedDiskList
        {
            // ServerData lists start as null, so a client reading before the first assignment gets
            // null.
            get { return (ServerData.DetectedDiskList); }
            // The setters replace the whole list and do not merge. To add an item, a client must
            // read the list, change it and write it back, and two clients doing this at once can
            // overwrite each other.
            set { ServerData.DetectedDiskList = value; }
        }

        public List<CydaNia.LanraLio.DiskProperty> KnownDiskList
        {
            get { return (ServerData.KnownDiskList); }
            set { ServerData.KnownDiskList = value; }
        }

        public bool IsProvisioningDisks
        {
            get { return (ServerData.IsProvisioningDisks); }
            set { ServerData.IsProvisioningDisks = value; }
        }

        public List<CydaNia.LanraLio.DiskProperty> NewProvisionedDiskList
        {
            get { return (ServerData.NewProvisionedDiskList); }
            set { ServerData.NewProvisionedDiskList = value; }
        }



        /// <summary>
        /// Properties with only a getter (this one and the machine details, LastSyncTime, OS,
        /// UpdateLogInfo and DecryptionCompleted) can be read by clients but not set. Only code
        /// with direct access to ServerData can change them.
        /// </summary>
        public bool ScratchAvailable
        {
            get { return (ServerData.ScratchAvailable); }
        }

        public bool SyncPolicies
        {
            get { return (ServerData.SyncPolicies); }
            set { ServerData.SyncPolicies = value; }
        }

        public bool SyncFailed
        {
            get { return (ServerData.SyncFailed); }
            set { ServerData.SyncFailed = value; }
        }

        public int SyncProgress
        {
            get { return ServerData.SyncProgress; }
            set { ServerData.SyncProgress = value; }
        }

        /// <summary>
        /// The lowercase name maps to ServerData.TotalPhysicalMemory, and the amount is passed on
        /// as a string, not a number.
        /// </summary>
        public string totalPhysicalMemory
        {
            get { return (ServerData.TotalPhysicalMemory); }
        }

        public string ComputerName
        {
            get { return (ServerData.ComputerName); }
        }

        public string DeviceID
        {
            get { return (ServerData.DeviceID); }
        }

        public string UserName
        {
            get { return (ServerData.UserName); }
        }

        public DateTime LastSyncTime
        {
            get { return (ServerData.LastSyncTime); }
        }


        public string OperatingSystem
        {
            get { return (ServerData.OS); }
        }

        public string VersionOfFDE
        {
            get
            {
                // This fallback is returned when the version cannot be read. GetEntryAssembly
                // returns null when called from unmanaged code, and the empty catch turns the
                // resulting exception into this value.
                string _version = "5.1.0";

                try
                {
                    System.Reflection.Assembly app = System.Reflection.Assembly.GetEntryAssembly();
                    _version = app.GetName().Version.ToString();
                    return _version;
                }
                catch { }

                return _version;
            }
        }

        public bool DisplaySyncButton
        {
            get { return ServerData.DisplaySync; }
        }

        public DisableSyncReason ReasonToDisableSync
        {
            get { return (ServerData.ReasonToDisableSync); }
            set { ServerData.ReasonToDisableSync = value; }
        }

        public string UpdateLogInfo
        {
            get { return (ServerData.UpdateLogInfo); }
        }

        public ServerCommunicationsData ScratchSpace
        {
            // ServerData.SS creates a new LanraLioScratchSpace on every get and set, so each
            // access reaches the scratch space again rather than reading a cached copy.
            get { return (ServerData.SS); }
            // Setting this property also raises ServerData.ScratchSpaceUpdated with the new value
            // after it is written.
            set { ServerData.SS = value; }
        }

        public DataSet AdditonalLogs
        {
            get { return (ServerData.AdditonalLogs); }
            set { ServerData.AdditonalLogs = value; }
        }

        public bool DecryptionCompleted
        {
            get { return (ServerData.DecryptionCompleted); }
        }

       
        public CydaNia.LanraLio.DiskEncryptionStatus EnableDiskEncryption
        {
            get { return (ServerData.EnableDiskEncryption); }
            set
            {
                // The value is stored before provisioning starts, so if the native call throws,
                // ServerData already holds the new disk.
                ServerData.EnableDiskEncryption = value;
                DrAService.ProvisionDisk _disk = new DrAService.ProvisionDisk(value);
                // Provision runs synchronously, so the client's property set blocks until drsp.dll
                // returns. The native result is only traced and is not reported back to the
                // client.
                _disk.Provision();
            }
        }

        public bool PasswordSyncAvaliable
        {
            get { return (ServerData.PasswordSyncAvaliable); }
            set { ServerData.PasswordSyncAvaliable = value; }
        }

        public CydaNia.LanraLio.PasswordSyncStatus PasswordSyncRequestStatus
        {
            get { return (ServerData.PasswordSyncRequestStatus); }
            // The status and both passwords are separate properties, so a client sets each one in
            // its own call, and nothing here makes them one atomic update.
            set { ServerData.PasswordSyncRequestStatus = value; }
        }

        public TMSecureString PasswordSyncRequestCurrentPassword
        {
            get { return (ServerData.PasswordSyncRequestCurrentPassword); }
            set { ServerData.PasswordSyncRequestCurrentPassword = value; }
        }

        public TMSecureString PasswordSyncRequestNewPassword
        {
            get { return (ServerData.PasswordSyncRequestNewPassword); }
            set { ServerData.PasswordSyncRequestNewPassword = value; }
        }


        /// <summary>
        /// Save pop up message.
        /// </summary>
        public List<CydaNia.LanraLio.NotifyPopup> notifyList
        {
            get { return (ServerData.notifyList); }
            // Like the disk lists, this replaces the whole popup list.
            set { ServerData.notifyList = value; }
        }
  
	}
}
