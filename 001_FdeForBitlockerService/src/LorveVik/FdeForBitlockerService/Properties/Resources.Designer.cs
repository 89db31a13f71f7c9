namespace FDEForBitlocker.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FDEForBitlocker.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encryption Management for Microsoft BitLocker.
        /// </summary>
        internal static string FDE_for_Bitlocker {
            get {
                return ResourceManager.GetString("FDE_for_Bitlocker");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FDE_BL.
        /// </summary>
        internal static string FDE_for_Bitlocker_short {
            get {
                return ResourceManager.GetString("FDE_for_Bitlocker_short");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Legal Notice.
        /// </summary>
        internal static string LegalNoticeTitle {
            get {
                return ResourceManager.GetString("LegalNoticeTitle");
            }
        }
    }
}
