namespace LanraLioInstall.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourceNoLocalization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceNoLocalization() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LanraLioInstall.Properties.ResourceNoLocalization", typeof(ResourceNoLocalization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Abstraction_InstallFIPS_MelteDex__x64__msi {
            get {
                return ResourceManager.GetString("Abstraction_InstallFIPS_MelteDex__x64__msi", resourceCulture);
            }
        }
        
        internal static string Abstraction_InstallFIPS_MelteDex_msi {
            get {
                return ResourceManager.GetString("Abstraction_InstallFIPS_MelteDex_msi", resourceCulture);
            }
        }
        
        internal static string Abstraction_InstallFIPS_MelveDor__msi {
            get {
                return ResourceManager.GetString("Abstraction_InstallFIPS_MelveDor__msi", resourceCulture);
            }
        }
        
        internal static string Abstraction_InstallFIPS_MelveDor__x64__msi {
            get {
                return ResourceManager.GetString("Abstraction_InstallFIPS_MelveDor__x64__msi", resourceCulture);
            }
        }
        
        internal static string Abstraction_ProductFolder_FullDiskEncryption {
            get {
                return ResourceManager.GetString("Abstraction_ProductFolder_FullDiskEncryption", resourceCulture);
            }
        }
        
        internal static string Abstraction_Unpack_LanraLioSetup__x64__msi {
            get {
                return ResourceManager.GetString("Abstraction_Unpack_LanraLioSetup__x64__msi", resourceCulture);
            }
        }
        
        internal static string Abstraction_Unpack_LanraLioSetup_msi {
            get {
                return ResourceManager.GetString("Abstraction_Unpack_LanraLioSetup_msi", resourceCulture);
            }
        }
        
        internal static string CommandLine_applicationindex {
            get {
                return ResourceManager.GetString("CommandLine_applicationindex", resourceCulture);
            }
        }
        
        internal static string CommandLine_cachealluser {
            get {
                return ResourceManager.GetString("CommandLine_cachealluser", resourceCulture);
            }
        }
        
        internal static string CommandLine_debug_ {
            get {
                return ResourceManager.GetString("CommandLine_debug_", resourceCulture);
            }
        }
        
        internal static string CommandLine_disk_ {
            get {
                return ResourceManager.GetString("CommandLine_disk_", resourceCulture);
            }
        }
        
        internal static string CommandLine_eenterprise_ {
            get {
                return ResourceManager.GetString("CommandLine_eenterprise_", resourceCulture);
            }
        }
        
        internal static string CommandLine_ehost_ {
            get {
                return ResourceManager.GetString("CommandLine_ehost_", resourceCulture);
            }
        }
        
        internal static string CommandLine_enablefips_ {
            get {
                return ResourceManager.GetString("CommandLine_enablefips_", resourceCulture);
            }
        }
        
        internal static string CommandLine_encryption_ {
            get {
                return ResourceManager.GetString("CommandLine_encryption_", resourceCulture);
            }
        }
        
        internal static string CommandLine_enterprise_ {
            get {
                return ResourceManager.GetString("CommandLine_enterprise_", resourceCulture);
            }
        }
        
        internal static string CommandLine_epassword_ {
            get {
                return ResourceManager.GetString("CommandLine_epassword_", resourceCulture);
            }
        }
        
        internal static string CommandLine_eunmanaged_ {
            get {
                return ResourceManager.GetString("CommandLine_eunmanaged_", resourceCulture);
            }
        }
        
        internal static string CommandLine_eusername_ {
            get {
                return ResourceManager.GetString("CommandLine_eusername_", resourceCulture);
            }
        }
        
        internal static string CommandLine_forcesoftware {
            get {
                return ResourceManager.GetString("CommandLine_forcesoftware", resourceCulture);
            }
        }
        
        internal static string CommandLine_host_ {
            get {
                return ResourceManager.GetString("CommandLine_host_", resourceCulture);
            }
        }
        
        internal static string CommandLine_msioncontrolpanel_ {
            get {
                return ResourceManager.GetString("CommandLine_msioncontrolpanel_", resourceCulture);
            }
        }
        
        internal static string CommandLine_numlock_ {
            get {
                return ResourceManager.GetString("CommandLine_numlock_", resourceCulture);
            }
        }
        
        internal static string CommandLine_password_ {
            get {
                return ResourceManager.GetString("CommandLine_password_", resourceCulture);
            }
        }
        
        internal static string CommandLine_psid_ {
            get {
                return ResourceManager.GetString("CommandLine_psid_", resourceCulture);
            }
        }
        
        internal static string CommandLine_shortcut_ {
            get {
                return ResourceManager.GetString("CommandLine_shortcut_", resourceCulture);
            }
        }
        
        internal static string CommandLine_skipprecheck {
            get {
                return ResourceManager.GetString("CommandLine_skipprecheck", resourceCulture);
            }
        }
        
        internal static string CommandLine_stopifinstalled_ {
            get {
                return ResourceManager.GetString("CommandLine_stopifinstalled_", resourceCulture);
            }
        }
        
        internal static string CommandLine_true {
            get {
                return ResourceManager.GetString("CommandLine_true", resourceCulture);
            }
        }
        
        internal static string CommandLine_unmanaged_ {
            get {
                return ResourceManager.GetString("CommandLine_unmanaged_", resourceCulture);
            }
        }
        
        internal static string CommandLine_username_ {
            get {
                return ResourceManager.GetString("CommandLine_username_", resourceCulture);
            }
        }
        
        internal static string CommandLine_wipesed_ {
            get {
                return ResourceManager.GetString("CommandLine_wipesed_", resourceCulture);
            }
        }
        
        internal static string PreInstallCheckReportFileName {
            get {
                return ResourceManager.GetString("PreInstallCheckReportFileName", resourceCulture);
            }
        }
        
        internal static string PreUpgradeCheckReportFileName {
            get {
                return ResourceManager.GetString("PreUpgradeCheckReportFileName", resourceCulture);
            }
        }
    }
}
