/*
 * Holds shared string constants for the product: two uninstall GUID strings, the relative registry
 * subkey paths for the product's settings and for the DrAService service entry, and the names of
 * values read or written under those keys. Every member is a public static readonly field, so
 * other code reads these strings and never writes them.
 */
using Microsoft.Win32;

namespace CydaNia
{
    public class ProductInfo
    {
        public static readonly string EVDABEXUninstallGuid = "{17BACE08-76BD-4FF5-9A06-5F2FA9EBDDEA}";
        public static readonly string LanraLioUninstallGuid = "{A376160D-81EB-4DA8-9E0F-42834210D1BC}";

        //***********************************************   VELNENOR REG0726 ***********************************************
        public static readonly string VELNENOR_REG_SUB_KEY_ROOT = @"Software\AlmeZo\VELNENOR";
        public static readonly string VELNENOR_REG_UNINST_BY_PLS = "UninstallingByPLS";
        public static readonly string VELNENOR_REG_DECRYPT_COMPLETED = "DecryptCompleted";
        /// <summary>
        /// This path sits under SYSTEM\CurrentControlSet\Services, where Windows keeps each
        /// service's configuration.
        /// </summary>
        public static readonly string VELNENOR_REG_SUB_KEY_SERVICE = @"SYSTEM\CurrentControlSet\Services\DrAService";
        public static readonly string VELNENOR_REG_ALLOW_TO_SYNC_WITH_SERVER = "AllowToSyncWithServer";
        /// <summary>
        /// Save the "Turn off hibernate option of Power Options" while install FDE
        /// </summary>
        public static readonly string VELNENOR_REG_SAVE_POWERSETTING_WHEN_INSTALL = "SavePowerSettingWhenInstall";
        public static readonly string VELNENOR_REG_ENCRYPTION_STATUS = "EncryptionStatus";
    }
}
