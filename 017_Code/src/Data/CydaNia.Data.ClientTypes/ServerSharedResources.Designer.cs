namespace CydaNia.Data.ClientTypes {
    using System;
    
    
    public partial class ServerSharedResources {
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlInt32.
        /// </summary>
        public static string PolicyIndexName_TM_FDE_TOKENREMOVAL {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDE_TOKENREMOVAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlString.
        /// </summary>
        public static string PolicyIndexName_TM_FDE_WIFI {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDE_WIFI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlString.
        /// </summary>
        public static string PolicyIndexName_TM_FDE_WIFI_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDE_WIFI_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlInt32.
        /// </summary>
        public static string PolicyIndexName_TM_FDE_WIFI_PRIORITY {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDE_WIFI_PRIORITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlInt32.
        /// </summary>
        public static string PolicyIndexName_TM_FDE_WIFI_SECURITYTYPE {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDE_WIFI_SECURITYTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlString.
        /// </summary>
        public static string PolicyIndexName_TM_FDE_WIFI_SSID {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDE_WIFI_SSID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlString.
        /// </summary>
        public static string PolicyIndexName_TM_FDE_WIFI_USERNAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDE_WIFI_USERNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlInt32.
        /// </summary>
        public static string PolicyIndexName_TM_FDEAZ_AGENT {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDEAZ_AGENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlInt32.
        /// </summary>
        public static string PolicyIndexName_TM_FDEAZ_AGENT_LOCK_DEVICE_AFTER_SPECIFIC_DAYS {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDEAZ_AGENT_LOCK_DEVICE_AFTER_SPECIFIC_DAYS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlInt32.
        /// </summary>
        public static string PolicyIndexName_TM_FDEAZ_AGENT_SYNCINTERVAL {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDEAZ_AGENT_SYNCINTERVAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlInt32.
        /// </summary>
        public static string PolicyIndexName_TM_FDEAZ_ENCRYPTDEVICE {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDEAZ_ENCRYPTDEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlInt32.
        /// </summary>
        public static string PolicyIndexName_TM_FDEAZ_ENCRYPTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDEAZ_ENCRYPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlInt32.
        /// </summary>
        public static string PolicyIndexName_TM_FDEAZ_ENCRYPTION_KEYSIZE {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDEAZ_ENCRYPTION_KEYSIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System.Data.SqlTypes.SqlInt32.
        /// </summary>
        public static string PolicyIndexName_TM_FDEAZ_ENCRYPTION_ONLYUSEDSPACE {
            get {
                return ResourceManager.GetString("PolicyIndexName_TM_FDEAZ_ENCRYPTION_ONLYUSEDSPACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to aes.
        /// </summary>
        public static string PolicyValueEnumaes {
            get {
                return ResourceManager.GetString("PolicyValueEnumaes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to aes128.
        /// </summary>
        public static string PolicyValueEnumaes128 {
            get {
                return ResourceManager.GetString("PolicyValueEnumaes128", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to aes192.
        /// </summary>
        public static string PolicyValueEnumaes192 {
            get {
                return ResourceManager.GetString("PolicyValueEnumaes192", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to aes256.
        /// </summary>
        public static string PolicyValueEnumaes256 {
            get {
                return ResourceManager.GetString("PolicyValueEnumaes256", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aggressive.
        /// </summary>
        public static string PolicyValueEnumAggressive {
            get {
                return ResourceManager.GetString("PolicyValueEnumAggressive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to aka.
        /// </summary>
        public static string PolicyValueEnumaka {
            get {
                return ResourceManager.GetString("PolicyValueEnumaka", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        public static string PolicyValueEnumAll {
            get {
                return ResourceManager.GetString("PolicyValueEnumAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Login.
        /// </summary>
        public static string PolicyValueEnumAllow_Login {
            get {
                return ResourceManager.GetString("PolicyValueEnumAllow_Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AllowAccess.
        /// </summary>
        public static string PolicyValueEnumAllowAccess {
            get {
                return ResourceManager.GetString("PolicyValueEnumAllowAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alpha.
        /// </summary>
        public static string PolicyValueEnumAlpha {
            get {
                return ResourceManager.GetString("PolicyValueEnumAlpha", resourceCulture);
            }
        }

        public static string PolicyValueEnumAlways {
            get {
                return ResourceManager.GetString("PolicyValueEnumAlways", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Any.
        /// </summary>
        public static string PolicyValueEnumAny {
            get {
                return ResourceManager.GetString("PolicyValueEnumAny", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply Recommended Action.
        /// </summary>
        public static string PolicyValueEnumApplyRecommendedAction {
            get {
                return ResourceManager.GetString("PolicyValueEnumApplyRecommendedAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to applyrecommendedaction.
        /// </summary>
        public static string PolicyValueEnumApplyrecommendedactionLower {
            get {
                return ResourceManager.GetString("PolicyValueEnumApplyrecommendedactionLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ask User.
        /// </summary>
        public static string PolicyValueEnumAskUser {
            get {
                return ResourceManager.GetString("PolicyValueEnumAskUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checkpoint.
        /// </summary>
        public static string PolicyValueEnumcheckpoint {
            get {
                return ResourceManager.GetString("PolicyValueEnumcheckpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cisco_unity.
        /// </summary>
        public static string PolicyValueEnumciscoUnity {
            get {
                return ResourceManager.GetString("PolicyValueEnumciscoUnity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CleanDelete.
        /// </summary>
        public static string PolicyValueEnumCleanDelete {
            get {
                return ResourceManager.GetString("PolicyValueEnumCleanDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clean-Skip.
        /// </summary>
        public static string PolicyValueEnumCleanSkip {
            get {
                return ResourceManager.GetString("PolicyValueEnumCleanSkip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color Code.
        /// </summary>
        public static string PolicyValueEnumColorCode {
            get {
                return ResourceManager.GetString("PolicyValueEnumColorCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to colorcodeall.
        /// </summary>
        public static string PolicyValueEnumColorcodeAllLower {
            get {
                return ResourceManager.GetString("PolicyValueEnumColorcodeAllLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to colorcode.
        /// </summary>
        public static string PolicyValueEnumColorcodeLower {
            get {
                return ResourceManager.GetString("PolicyValueEnumColorcodeLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy.
        /// </summary>
        public static string PolicyValueEnumCopy {
            get {
                return ResourceManager.GetString("PolicyValueEnumCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Critical.
        /// </summary>
        public static string PolicyValueEnumCritical {
            get {
                return ResourceManager.GetString("PolicyValueEnumCritical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daily.
        /// </summary>
        public static string PolicyValueEnumDaily {
            get {
                return ResourceManager.GetString("PolicyValueEnumDaily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string PolicyValueEnumDefault {
            get {
                return ResourceManager.GetString("PolicyValueEnumDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string PolicyValueEnumDelete {
            get {
                return ResourceManager.GetString("PolicyValueEnumDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete File.
        /// </summary>
        public static string PolicyValueEnumDeleteFile {
            get {
                return ResourceManager.GetString("PolicyValueEnumDeleteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Object.
        /// </summary>
        public static string PolicyValueEnumDeleteObject {
            get {
                return ResourceManager.GetString("PolicyValueEnumDeleteObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Denial Login.
        /// </summary>
        public static string PolicyValueEnumDenial_Login {
            get {
                return ResourceManager.GetString("PolicyValueEnumDenial_Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Denial_of_Login.
        /// </summary>
        public static string PolicyValueEnumDenial_of_Login {
            get {
                return ResourceManager.GetString("PolicyValueEnumDenial_of_Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to des.
        /// </summary>
        public static string PolicyValueEnumdes {
            get {
                return ResourceManager.GetString("PolicyValueEnumdes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to des3.
        /// </summary>
        public static string PolicyValueEnumdes3 {
            get {
                return ResourceManager.GetString("PolicyValueEnumdes3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Key.
        /// </summary>
        public static string PolicyValueEnumDeviceKey {
            get {
                return ResourceManager.GetString("PolicyValueEnumDeviceKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to dh1.
        /// </summary>
        public static string PolicyValueEnumdh1 {
            get {
                return ResourceManager.GetString("PolicyValueEnumdh1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to dh2.
        /// </summary>
        public static string PolicyValueEnumdh2 {
            get {
                return ResourceManager.GetString("PolicyValueEnumdh2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to dh5.
        /// </summary>
        public static string PolicyValueEnumdh5 {
            get {
                return ResourceManager.GetString("PolicyValueEnumdh5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabled.
        /// </summary>
        public static string PolicyValueEnumDisabled {
            get {
                return ResourceManager.GetString("PolicyValueEnumDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disinfect.
        /// </summary>
        public static string PolicyValueEnumDisinfect {
            get {
                return ResourceManager.GetString("PolicyValueEnumDisinfect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Dialog.
        /// </summary>
        public static string PolicyValueEnumDisplayDialog {
            get {
                return ResourceManager.GetString("PolicyValueEnumDisplayDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain.
        /// </summary>
        public static string PolicyValueEnumDomain {
            get {
                return ResourceManager.GetString("PolicyValueEnumDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string PolicyValueEnumEmail {
            get {
                return ResourceManager.GetString("PolicyValueEnumEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        public static string PolicyValueEnumEnabled {
            get {
                return ResourceManager.GetString("PolicyValueEnumEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 128.
        /// </summary>
        public static string PolicyValueEnumEncryptionKeySize_128 {
            get {
                return ResourceManager.GetString("PolicyValueEnumEncryptionKeySize_128", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 256.
        /// </summary>
        public static string PolicyValueEnumEncryptionKeySize_256 {
            get {
                return ResourceManager.GetString("PolicyValueEnumEncryptionKeySize_256", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EncryptWithCertificate.
        /// </summary>
        public static string PolicyValueEnumEncryptWithCertificate {
            get {
                return ResourceManager.GetString("PolicyValueEnumEncryptWithCertificate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EncryptWithStaticPassword.
        /// </summary>
        public static string PolicyValueEnumEncryptWithStaticPassword {
            get {
                return ResourceManager.GetString("PolicyValueEnumEncryptWithStaticPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enhanced.
        /// </summary>
        public static string PolicyValueEnumEnhanced {
            get {
                return ResourceManager.GetString("PolicyValueEnumEnhanced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enterprise Key.
        /// </summary>
        public static string PolicyValueEnumEnterpriseKey {
            get {
                return ResourceManager.GetString("PolicyValueEnumEnterpriseKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erase.
        /// </summary>
        public static string PolicyValueEnumErase {
            get {
                return ResourceManager.GetString("PolicyValueEnumErase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixed.
        /// </summary>
        public static string PolicyValueEnumFixed {
            get {
                return ResourceManager.GetString("PolicyValueEnumFixed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Friday.
        /// </summary>
        public static string PolicyValueEnumFriday {
            get {
                return ResourceManager.GetString("PolicyValueEnumFriday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to generic.
        /// </summary>
        public static string PolicyValueEnumgeneric {
            get {
                return ResourceManager.GetString("PolicyValueEnumgeneric", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group Key.
        /// </summary>
        public static string PolicyValueEnumGroupKey {
            get {
                return ResourceManager.GetString("PolicyValueEnumGroupKey", resourceCulture);
            }
        }
        
        public static string PolicyValueEnumGroupUniqueKey {
            get {
                return ResourceManager.GetString("PolicyValueEnumGroupUniqueKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to hmac.
        /// </summary>
        public static string PolicyValueEnumhmac {
            get {
                return ResourceManager.GetString("PolicyValueEnumhmac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hourly.
        /// </summary>
        public static string PolicyValueEnumHourly {
            get {
                return ResourceManager.GetString("PolicyValueEnumHourly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore.
        /// </summary>
        public static string PolicyValueEnumIgnore {
            get {
                return ResourceManager.GetString("PolicyValueEnumIgnore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installation.
        /// </summary>
        public static string PolicyValueEnumInstallation {
            get {
                return ResourceManager.GetString("PolicyValueEnumInstallation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Key Armor.
        /// </summary>
        public static string PolicyValueEnumKeyArmor {
            get {
                return ResourceManager.GetString("PolicyValueEnumKeyArmor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kill Device.
        /// </summary>
        public static string PolicyValueEnumKillDevice {
            get {
                return ResourceManager.GetString("PolicyValueEnumKillDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LDAP.
        /// </summary>
        public static string PolicyValueEnumLDAP {
            get {
                return ResourceManager.GetString("PolicyValueEnumLDAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LDAProxy.
        /// </summary>
        public static string PolicyValueEnumLDAProxy {
            get {
                return ResourceManager.GetString("PolicyValueEnumLDAProxy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Workstation.
        /// </summary>
        public static string PolicyValueEnumLockWorkstation {
            get {
                return ResourceManager.GetString("PolicyValueEnumLockWorkstation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logged Out.
        /// </summary>
        public static string PolicyValueEnumLoggedOut {
            get {
                return ResourceManager.GetString("PolicyValueEnumLoggedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual.
        /// </summary>
        public static string PolicyValueEnumManual {
            get {
                return ResourceManager.GetString("PolicyValueEnumManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to md5.
        /// </summary>
        public static string PolicyValueEnummd5 {
            get {
                return ResourceManager.GetString("PolicyValueEnummd5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medium.
        /// </summary>
        public static string PolicyValueEnumMedium {
            get {
                return ResourceManager.GetString("PolicyValueEnumMedium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monday.
        /// </summary>
        public static string PolicyValueEnumMonday {
            get {
                return ResourceManager.GetString("PolicyValueEnumMonday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly.
        /// </summary>
        public static string PolicyValueEnumMonthly {
            get {
                return ResourceManager.GetString("PolicyValueEnumMonthly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to netscreen.
        /// </summary>
        public static string PolicyValueEnumnetscreen {
            get {
                return ResourceManager.GetString("PolicyValueEnumnetscreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Never.
        /// </summary>
        public static string PolicyValueEnumNever {
            get {
                return ResourceManager.GetString("PolicyValueEnumNever", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NONE.
        /// </summary>
        public static string PolicyValueEnumNone {
            get {
                return ResourceManager.GetString("PolicyValueEnumNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to none.
        /// </summary>
        public static string PolicyValueEnumNoneLower {
            get {
                return ResourceManager.GetString("PolicyValueEnumNoneLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        public static string PolicyValueEnumNormal {
            get {
                return ResourceManager.GetString("PolicyValueEnumNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to nortel.
        /// </summary>
        public static string PolicyValueEnumnortel {
            get {
                return ResourceManager.GetString("PolicyValueEnumnortel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NoEncryption.
        /// </summary>
        public static string PolicyValueEnumNullEncryption {
            get {
                return ResourceManager.GetString("PolicyValueEnumNullEncryption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numeric.
        /// </summary>
        public static string PolicyValueEnumNumeric {
            get {
                return ResourceManager.GetString("PolicyValueEnumNumeric", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to p12.
        /// </summary>
        public static string PolicyValueEnump12 {
            get {
                return ResourceManager.GetString("PolicyValueEnump12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to p8.
        /// </summary>
        public static string PolicyValueEnump8 {
            get {
                return ResourceManager.GetString("PolicyValueEnump8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PIN.
        /// </summary>
        public static string PolicyValueEnumPin {
            get {
                return ResourceManager.GetString("PolicyValueEnumPin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to pki.
        /// </summary>
        public static string PolicyValueEnumpki {
            get {
                return ResourceManager.GetString("PolicyValueEnumpki", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to pkixa.
        /// </summary>
        public static string PolicyValueEnumpkixa {
            get {
                return ResourceManager.GetString("PolicyValueEnumpkixa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to psk.
        /// </summary>
        public static string PolicyValueEnumpsk {
            get {
                return ResourceManager.GetString("PolicyValueEnumpsk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to pskxa.
        /// </summary>
        public static string PolicyValueEnumpskxa {
            get {
                return ResourceManager.GetString("PolicyValueEnumpskxa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reboot.
        /// </summary>
        public static string PolicyValueEnumReboot {
            get {
                return ResourceManager.GetString("PolicyValueEnumReboot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record Evidence and Block Reset.
        /// </summary>
        public static string PolicyValueEnumRecordEvidenceBlockReset {
            get {
                return ResourceManager.GetString("PolicyValueEnumRecordEvidenceBlockReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record Evidence and Block Shutdown.
        /// </summary>
        public static string PolicyValueEnumRecordEvidenceBlockShutdown {
            get {
                return ResourceManager.GetString("PolicyValueEnumRecordEvidenceBlockShutdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote.
        /// </summary>
        public static string PolicyValueEnumRemote {
            get {
                return ResourceManager.GetString("PolicyValueEnumRemote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote Authentication.
        /// </summary>
        public static string PolicyValueEnumRemote_Authentication {
            get {
                return ResourceManager.GetString("PolicyValueEnumRemote_Authentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RemoteAuthentication.
        /// </summary>
        public static string PolicyValueEnumRemoteAuthentication {
            get {
                return ResourceManager.GetString("PolicyValueEnumRemoteAuthentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report.
        /// </summary>
        public static string PolicyValueEnumReport {
            get {
                return ResourceManager.GetString("PolicyValueEnumReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Only.
        /// </summary>
        public static string PolicyValueEnumReportOnly {
            get {
                return ResourceManager.GetString("PolicyValueEnumReportOnly", resourceCulture);
            }
        }
        

        public static string PolicyValueEnumRSA {
            get {
                return ResourceManager.GetString("PolicyValueEnumRSA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run.
        /// </summary>
        public static string PolicyValueEnumRun {
            get {
                return ResourceManager.GetString("PolicyValueEnumRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saturday.
        /// </summary>
        public static string PolicyValueEnumSaturday {
            get {
                return ResourceManager.GetString("PolicyValueEnumSaturday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan All Files.
        /// </summary>
        public static string PolicyValueEnumScanAllFiles {
            get {
                return ResourceManager.GetString("PolicyValueEnumScanAllFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan Only Programs and System Folder.
        /// </summary>
        public static string PolicyValueEnumScanOnlyPrograms {
            get {
                return ResourceManager.GetString("PolicyValueEnumScanOnlyPrograms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to securid.
        /// </summary>
        public static string PolicyValueEnumsecurid {
            get {
                return ResourceManager.GetString("PolicyValueEnumsecurid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to sha1.
        /// </summary>
        public static string PolicyValueEnumsha1 {
            get {
                return ResourceManager.GetString("PolicyValueEnumsha1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shutdown.
        /// </summary>
        public static string PolicyValueEnumShutdown {
            get {
                return ResourceManager.GetString("PolicyValueEnumShutdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to sim.
        /// </summary>
        public static string PolicyValueEnumsim {
            get {
                return ResourceManager.GetString("PolicyValueEnumsim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip.
        /// </summary>
        public static string PolicyValueEnumSkip {
            get {
                return ResourceManager.GetString("PolicyValueEnumSkip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smart Card.
        /// </summary>
        public static string PolicyValueEnumSmart_Card {
            get {
                return ResourceManager.GetString("PolicyValueEnumSmart_Card", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SmartCard.
        /// </summary>
        public static string PolicyValueEnumSmartCard {
            get {
                return ResourceManager.GetString("PolicyValueEnumSmartCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMS.
        /// </summary>
        public static string PolicyValueEnumSMS {
            get {
                return ResourceManager.GetString("PolicyValueEnumSMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Special.
        /// </summary>
        public static string PolicyValueEnumSpecial {
            get {
                return ResourceManager.GetString("PolicyValueEnumSpecial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Startup.
        /// </summary>
        public static string PolicyValueEnumStartup {
            get {
                return ResourceManager.GetString("PolicyValueEnumStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to sun.
        /// </summary>
        public static string PolicyValueEnumsun {
            get {
                return ResourceManager.GetString("PolicyValueEnumsun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sunday.
        /// </summary>
        public static string PolicyValueEnumSunday {
            get {
                return ResourceManager.GetString("PolicyValueEnumSunday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thursday.
        /// </summary>
        public static string PolicyValueEnumThursday {
            get {
                return ResourceManager.GetString("PolicyValueEnumThursday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time Delay.
        /// </summary>
        public static string PolicyValueEnumTime_Delay {
            get {
                return ResourceManager.GetString("PolicyValueEnumTime_Delay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TimeDelay.
        /// </summary>
        public static string PolicyValueEnumTimeDelay {
            get {
                return ResourceManager.GetString("PolicyValueEnumTimeDelay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to tls.
        /// </summary>
        public static string PolicyValueEnumtls {
            get {
                return ResourceManager.GetString("PolicyValueEnumtls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tuesday.
        /// </summary>
        public static string PolicyValueEnumTuesday {
            get {
                return ResourceManager.GetString("PolicyValueEnumTuesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to username and password.
        /// </summary>
        public static string PolicyValueEnumunandpw {
            get {
                return ResourceManager.GetString("PolicyValueEnumunandpw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Key.
        /// </summary>
        public static string PolicyValueEnumUserKey {
            get {
                return ResourceManager.GetString("PolicyValueEnumUserKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users Unique Key.
        /// </summary>
        public static string PolicyValueEnumUsersUniqueKey {
            get {
                return ResourceManager.GetString("PolicyValueEnumUsersUniqueKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Web Token.
        /// </summary>
        public static string PolicyValueEnumWebToken {
            get {
                return ResourceManager.GetString("PolicyValueEnumWebToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wednesday.
        /// </summary>
        public static string PolicyValueEnumWednesday {
            get {
                return ResourceManager.GetString("PolicyValueEnumWednesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weekly.
        /// </summary>
        public static string PolicyValueEnumWeekly {
            get {
                return ResourceManager.GetString("PolicyValueEnumWeekly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string PolicyValueEnumWifi_ST_None {
            get {
                return ResourceManager.GetString("PolicyValueEnumWifi_ST_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WEP.
        /// </summary>
        public static string PolicyValueEnumWifi_ST_WEP {
            get {
                return ResourceManager.GetString("PolicyValueEnumWifi_ST_WEP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WEP/Open.
        /// </summary>
        public static string PolicyValueEnumWifi_ST_WEP_Open {
            get {
                return ResourceManager.GetString("PolicyValueEnumWifi_ST_WEP_Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WEP/Shared.
        /// </summary>
        public static string PolicyValueEnumWifi_ST_WEP_Shared {
            get {
                return ResourceManager.GetString("PolicyValueEnumWifi_ST_WEP_Shared", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WPA-Enterprise.
        /// </summary>
        public static string PolicyValueEnumWifi_ST_WPA_Enterprise {
            get {
                return ResourceManager.GetString("PolicyValueEnumWifi_ST_WPA_Enterprise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WPA-PSK.
        /// </summary>
        public static string PolicyValueEnumWifi_ST_WPA_PSK {
            get {
                return ResourceManager.GetString("PolicyValueEnumWifi_ST_WPA_PSK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WPA2-Enterprise.
        /// </summary>
        public static string PolicyValueEnumWifi_ST_WPA2_Enterprise {
            get {
                return ResourceManager.GetString("PolicyValueEnumWifi_ST_WPA2_Enterprise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WPA2-PSK.
        /// </summary>
        public static string PolicyValueEnumWifi_ST_WPA2_PSK {
            get {
                return ResourceManager.GetString("PolicyValueEnumWifi_ST_WPA2_PSK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wipe.
        /// </summary>
        public static string PolicyValueEnumWipe {
            get {
                return ResourceManager.GetString("PolicyValueEnumWipe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to X9.9.
        /// </summary>
        public static string PolicyValueEnumX9_9 {
            get {
                return ResourceManager.GetString("PolicyValueEnumX9_9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot Repair Duplicate User File Folder Key.
        /// </summary>
        public static string ResponseCodeCannotRepairDuplicateUserFileFolderKey {
            get {
                return ResourceManager.GetString("ResponseCodeCannotRepairDuplicateUserFileFolderKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database update error has occurred. Contact your System Administrator..
        /// </summary>
        public static string ResponseCodeDatabaseUpdateError {
            get {
                return ResourceManager.GetString("ResponseCodeDatabaseUpdateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data has not changed.
        /// </summary>
        public static string ResponseCodeDataHasNotChanged {
            get {
                return ResourceManager.GetString("ResponseCodeDataHasNotChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error updating database.
        /// </summary>
        public static string ResponseCodeDBUpdateError {
            get {
                return ResourceManager.GetString("ResponseCodeDBUpdateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to decrypt.
        /// </summary>
        public static string ResponseCodeDecryptionFailed {
            get {
                return ResourceManager.GetString("ResponseCodeDecryptionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A device with the same information already exist.
        /// </summary>
        public static string ResponseCodeDeviceAlreadyExist {
            get {
                return ResourceManager.GetString("ResponseCodeDeviceAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has already been killed.
        /// </summary>
        public static string ResponseCodeDeviceHasAlreadyBeenKilled {
            get {
                return ResourceManager.GetString("ResponseCodeDeviceHasAlreadyBeenKilled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device has no groups.
        /// </summary>
        public static string ResponseCodeDeviceHasNoGroups {
            get {
                return ResourceManager.GetString("ResponseCodeDeviceHasNoGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No device licenses are available for the enterprise. Contact your administrator for assistance..
        /// </summary>
        public static string ResponseCodeDeviceLicenseNotAvailable {
            get {
                return ResourceManager.GetString("ResponseCodeDeviceLicenseNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device id not found..
        /// </summary>
        public static string ResponseCodeDeviceNotFound {
            get {
                return ResourceManager.GetString("ResponseCodeDeviceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disk does not exist.
        /// </summary>
        public static string ResponseCodeDiskNotFound {
            get {
                return ResourceManager.GetString("ResponseCodeDiskNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disk not supported.
        /// </summary>
        public static string ResponseCodeDiskNotSupported {
            get {
                return ResourceManager.GetString("ResponseCodeDiskNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain Authenticated Failed.
        /// </summary>
        public static string ResponseCodeDomainAuthenticatedFailed {
            get {
                return ResourceManager.GetString("ResponseCodeDomainAuthenticatedFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain Policy Disabled.
        /// </summary>
        public static string ResponseCodeDomainPolicyDisabled {
            get {
                return ResourceManager.GetString("ResponseCodeDomainPolicyDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain Request Failed.
        /// </summary>
        public static string ResponseCodeDomainRequestFailed {
            get {
                return ResourceManager.GetString("ResponseCodeDomainRequestFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain Server Connection Failed.
        /// </summary>
        public static string ResponseCodeDomainServerConnectionFailed {
            get {
                return ResourceManager.GetString("ResponseCodeDomainServerConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Is Restricted To Machine.
        /// </summary>
        public static string ResponseCodeDomainUserIsRestrictedToMachine {
            get {
                return ResourceManager.GetString("ResponseCodeDomainUserIsRestrictedToMachine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enterprise does not match with device.
        /// </summary>
        public static string ResponseCodeEnterpriseMismatch {
            get {
                return ResourceManager.GetString("ResponseCodeEnterpriseMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enterprise not found.
        /// </summary>
        public static string ResponseCodeEnterpriseNotFound {
            get {
                return ResourceManager.GetString("ResponseCodeEnterpriseNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred while adding device. Contact your administrator for support..
        /// </summary>
        public static string ResponseCodeErrorAddingDevice {
            get {
                return ResourceManager.GetString("ResponseCodeErrorAddingDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred while adding device to group. Contact your administrator for support..
        /// </summary>
        public static string ResponseCodeErrorAddingDeviceToGroup {
            get {
                return ResourceManager.GetString("ResponseCodeErrorAddingDeviceToGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error installing Disk.
        /// </summary>
        public static string ResponseCodeErrorInstallDisk {
            get {
                return ResourceManager.GetString("ResponseCodeErrorInstallDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error reading XML.
        /// </summary>
        public static string ResponseCodeErrorReadingXml {
            get {
                return ResourceManager.GetString("ResponseCodeErrorReadingXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error requesting Disk.
        /// </summary>
        public static string ResponseCodeErrorRequestDisk {
            get {
                return ResourceManager.GetString("ResponseCodeErrorRequestDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error has occurred. Contact your administrator for support..
        /// </summary>
        public static string ResponseCodeException {
            get {
                return ResourceManager.GetString("ResponseCodeException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The provided device license has expired..
        /// </summary>
        public static string ResponseCodeExpiredLicense {
            get {
                return ResourceManager.GetString("ResponseCodeExpiredLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expired Token.
        /// </summary>
        public static string ResponseCodeExpiredToken {
            get {
                return ResourceManager.GetString("ResponseCodeExpiredToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fail.
        /// </summary>
        public static string ResponseCodeFail {
            get {
                return ResourceManager.GetString("ResponseCodeFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to apply license.
        /// </summary>
        public static string ResponseCodeFailToApplyLicense {
            get {
                return ResourceManager.GetString("ResponseCodeFailToApplyLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to submit report.
        /// </summary>
        public static string ResponseCodeFailToSubmitReport {
            get {
                return ResourceManager.GetString("ResponseCodeFailToSubmitReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified group could not be found. This operation may have resulted in an orphaned enterprise group.  Please see your administrator..
        /// </summary>
        public static string ResponseCodeGroupNotFound {
            get {
                return ResourceManager.GetString("ResponseCodeGroupNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The provided device license is invalid..
        /// </summary>
        public static string ResponseCodeInvalidLicense {
            get {
                return ResourceManager.GetString("ResponseCodeInvalidLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid parameter error.
        /// </summary>
        public static string ResponseCodeInvalidParameterError {
            get {
                return ResourceManager.GetString("ResponseCodeInvalidParameterError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Token.
        /// </summary>
        public static string ResponseCodeInvalidToken {
            get {
                return ResourceManager.GetString("ResponseCodeInvalidToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid username and/or password.
        /// </summary>
        public static string ResponseCodeInvalidUserNameOrPassword {
            get {
                return ResourceManager.GetString("ResponseCodeInvalidUserNameOrPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LDAP Communication Error.
        /// </summary>
        public static string ResponseCodeLdapCommunicationError {
            get {
                return ResourceManager.GetString("ResponseCodeLdapCommunicationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The maximum number of licensed devices has been exceeded. No more licenses are available..
        /// </summary>
        public static string ResponseCodeLicensesForDeviceExceeded {
            get {
                return ResourceManager.GetString("ResponseCodeLicensesForDeviceExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The device user license limit has been reached. No more licenses are available..
        /// </summary>
        public static string ResponseCodeLicensesForUserExceeded {
            get {
                return ResourceManager.GetString("ResponseCodeLicensesForUserExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Shared Password Found.
        /// </summary>
        public static string ResponseCodeNoSharedPasswordFound {
            get {
                return ResourceManager.GetString("ResponseCodeNoSharedPasswordFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password cannot contain alpha characters.
        /// </summary>
        public static string ResponseCodePasswordCannotContainAlphaError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordCannotContainAlphaError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password cannot contain numeric characters.
        /// </summary>
        public static string ResponseCodePasswordCannotContainNumericError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordCannotContainNumericError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password cannot contain alpha or numeric or special characters.
        /// </summary>
        public static string ResponseCodePasswordCannotContainSpecialError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordCannotContainSpecialError", resourceCulture);
            }
        }
    }
}
