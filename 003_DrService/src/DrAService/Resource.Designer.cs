namespace DrAService {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DrAService.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The FDE database was corrupted and has been repaired.
        /// </summary>
        internal static string DrAService_AuditLog_Database_Corruption {
            get {
                return ResourceManager.GetString("DrAService_AuditLog_Database_Corruption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The FDE database was repaired.
        /// </summary>
        internal static string DrAService_AuditLog_Database_Fix {
            get {
                return ResourceManager.GetString("DrAService_AuditLog_Database_Fix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DrAService
        /// </summary>
        internal static string DrAService_AuditLog_ModuleName {
            get {
                return ResourceManager.GetString("DrAService_AuditLog_ModuleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decryption complete.
        /// </summary>
        internal static string DrAService_DecryptionComplete {
            get {
                return ResourceManager.GetString("DrAService_DecryptionComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decryption started.
        /// </summary>
        internal static string DrAService_DecryptionStarted {
            get {
                return ResourceManager.GetString("DrAService_DecryptionStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encryption complete: {0} MB of {1} MB encrypted.
        /// </summary>
        internal static string DrAService_EncryptionComplete {
            get {
                return ResourceManager.GetString("DrAService_EncryptionComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encryption in progress: {0} MB of {1} MB encrypted.
        /// </summary>
        internal static string DrAService_EncryptionIncomplete {
            get {
                return ResourceManager.GetString("DrAService_EncryptionIncomplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encryption started.
        /// </summary>
        internal static string DrAService_EncryptionStarted {
            get {
                return ResourceManager.GetString("DrAService_EncryptionStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not assigned.
        /// </summary>
        internal static string DrAService_NotAssigned {
            get {
                return ResourceManager.GetString("DrAService_NotAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SleepStopper.exe
        /// </summary>
        internal static string DrAService_StartSleepStoper_SleepStopper_exe {
            get {
                return ResourceManager.GetString("DrAService_StartSleepStoper_SleepStopper_exe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The device was killed by a remote order. Erased disks:
        /// </summary>
        internal static string LanraLioLogin_Audit_Erase_Disk {
            get {
                return ResourceManager.GetString("LanraLioLogin_Audit_Erase_Disk", resourceCulture);
            }
        }
    }
}
