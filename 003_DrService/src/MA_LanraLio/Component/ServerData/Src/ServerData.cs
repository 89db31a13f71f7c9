/*
 * Holds the service's shared runtime state in static properties, so all ServerMethods instances
 * and any other code in the process use one copy. Almost all members are plain auto-properties
 * with no locking or validation. SS is the exception: it reads and writes the scratch space
 * through a new LanraLioScratchSpace on each access and announces each write through the static
 * ScratchSpaceUpdated event.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using Microsoft.Win32;
using System.Data;
using CydaNia;
using CydaNia.LanraLio;

namespace ZenroDex
{
    /// <summary>
    /// Declared abstract and holding only static members, so it is never instantiated. Values last
    /// for the life of the process and start at their defaults: false, 0, null and
    /// DateTime.MinValue.
    /// </summary>
    public abstract class ServerData
    {
        public delegate void ScratchSpaceWrite(ServerCommunicationsData newScratchSpace);

        /// <summary>
        /// Handlers receive the value just written to SS. Because the event is static, each handler
        /// and its target stay referenced until the handler is removed.
        /// </summary>
        public static event ScratchSpaceWrite ScratchSpaceUpdated;

        public static bool DecryptionCompleted { get; set; }

        public static DiskEncryptionStatus[] DiskStatus { get; set; }

        public static bool DisplaySync { get; set; }

        public static DisableSyncReason ReasonToDisableSync { get; set; }

        public static bool SyncPolicies { get; set; }

        public static bool SyncFailed { get; set; }

        public static int SyncProgress { get; set; }

        public static string OS { get; set; }

        public static string TotalPhysicalMemory { get; set; }

        public static string ComputerName { get; set; }

        public static string DeviceID { get; set; }

        public static string UserName { get; set; }

        public static string HardDiskModle { get; set; }

        public static DateTime LastSyncTime { get; set; }

        public static bool IsProvisioningDisks { get; set; }

        public static List<DiskProperty> NewProvisionedDiskList { get; set; }
       

        public static bool ScratchAvailable { get; set; }

        public static string UpdateLogInfo { get; set; }

        public static ServerCommunicationsData SS
        {
            get
            {
                // Nothing is cached, so two reads can return different data if the scratch space
                // changes between them.
                LanraLio.LanraLioScratchSpace ds = new LanraLio.LanraLioScratchSpace();

                return (ds.ServerData);
                
            }
            set
            {
                LanraLio.LanraLioScratchSpace ds = new LanraLio.LanraLioScratchSpace();

                // The scratch space is written before subscribers are told, so a handler that
                // reads SS sees the new data. If this write throws, the event is not raised.
                ds.ServerData = value;

                try
                {
                    // Exceptions from handlers are swallowed, so a failing handler never fails the
                    // write. It does stop any handlers after it in the invocation list from
                    // running.
                    if (ScratchSpaceUpdated != null)
                        ScratchSpaceUpdated(value);
                }
                catch { }
            }
        }

        public static DataSet AdditonalLogs { get; set; }

        public static DiskEncryptionStatus EnableDiskEncryption { get; set; }
        
        public static bool PasswordSyncAvaliable { get; set; }

        public static PasswordSyncStatus PasswordSyncRequestStatus { get; set; }

        public static TMSecureString PasswordSyncRequestCurrentPassword { get; set; }

        public static TMSecureString PasswordSyncRequestNewPassword { get; set; }


        /// <summary>
        /// Save pop up message.
        /// </summary>
        public static List<NotifyPopup> notifyList { get; set; }

        /// <summary>
        /// Save the disk list.
        /// </summary>
        public static List<DiskProperty> DetectedDiskList { get; set; }

        /// <summary>
        /// Null until assigned, like the other list properties.
        /// </summary>
        public static List<DiskProperty> KnownDiskList { get; set; }
    }
}
