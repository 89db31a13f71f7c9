namespace SyncPassword.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("SyncPassword.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string Message_AuthAttemptsExceeded {
            get {
                return ResourceManager.GetString("Message_AuthAttemptsExceeded");
            }
        }
        
        internal static string Message_AuthFailed {
            get {
                return ResourceManager.GetString("Message_AuthFailed");
            }
        }
        
        internal static string Message_CannotLoadRelatedDll {
            get {
                return ResourceManager.GetString("Message_CannotLoadRelatedDll");
            }
        }
        
        internal static string Message_DefaultError {
            get {
                return ResourceManager.GetString("Message_DefaultError");
            }
        }
        
        internal static string Message_Exception {
            get {
                return ResourceManager.GetString("Message_Exception");
            }
        }
        
        internal static string Message_InvalidArgument {
            get {
                return ResourceManager.GetString("Message_InvalidArgument");
            }
        }
        
        internal static string Message_MultipleInstanceIsNotAllowed {
            get {
                return ResourceManager.GetString("Message_MultipleInstanceIsNotAllowed");
            }
        }
        
        internal static string Message_ServerIsNotAvailable {
            get {
                return ResourceManager.GetString("Message_ServerIsNotAvailable");
            }
        }
        
        internal static string Message_SyncSuccess {
            get {
                return ResourceManager.GetString("Message_SyncSuccess");
            }
        }
    }
}
