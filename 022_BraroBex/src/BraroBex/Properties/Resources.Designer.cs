namespace FDESetup.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("FDESetup.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Cryptography {
            get {
                return ((byte[])(ResourceManager.GetObject("Cryptography")));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Server {
            get {
                return ((byte[])(ResourceManager.GetObject("Server")));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] XLib {
            get {
                return ((byte[])(ResourceManager.GetObject("XLib")));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FDE is already installed..
        /// </summary>
        internal static string Abstraction_DetectAlreadyInstalled_FDE_ {
            get {
                return ResourceManager.GetString("Abstraction_DetectAlreadyInstalled_FDE_");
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
        ///   Looks up a localized string similar to FDEForBitlockerService.
        /// </summary>
        internal static string FDE_MBsvcServiceName {
            get {
                return ResourceManager.GetString("FDE_MBsvcServiceName");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FDEForBitlockerSetup.msi.
        /// </summary>
        internal static string SetupMSIFileName {
            get {
                return ResourceManager.GetString("SetupMSIFileName");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to extract library {0} to {1}..
        /// </summary>
        internal static string Unable_to_extract_library {
            get {
                return ResourceManager.GetString("Unable_to_extract_library");
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify the credentials and PolicyServer information before continuing..
        /// </summary>
        internal static string Verify_the_credentials {
            get {
                return ResourceManager.GetString("Verify_the_credentials");
            }
        }
    }
}
