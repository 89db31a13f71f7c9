namespace CydaNia.Data.ClientTypes {
    public partial class ServerSharedResources {
        
        public static string AuditMessageUser_Failed_To_Login_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_To_Login_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Failed_To_Login_Using_Pin {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_To_Login_Using_Pin", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Failed_To_Login_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_To_Login_Using_Remote_Authentication", resourceCulture);
            }
        }

        public static string AuditMessageUser_Failed_To_Login_Using_Self_Help {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_To_Login_Using_Self_Help", resourceCulture);
            }
        }

        public static string AuditMessageUser_Failed_To_Login_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_To_Login_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Locked_For_Failed_Login_Attempts {
            get {
                return ResourceManager.GetString("AuditMessageUser_Locked_For_Failed_Login_Attempts", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Logged_In_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageUser_Logged_In_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Logged_In_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageUser_Logged_In_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Logged_In_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageUser_Logged_In_Using_Remote_Authentication", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Logged_In_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageUser_Logged_In_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Logged_In_Using_Windows_Credentials {
            get {
                return ResourceManager.GetString("AuditMessageUser_Logged_In_Using_Windows_Credentials", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Failed {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Successfully_Unlocked {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Successfully_Unlocked", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Using_Color_Code {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Using_Color_Code", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Using_Domain {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Using_Domain", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Using_OCSP {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Using_OCSP", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Using_Pin {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Using_Pin", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Using_Remote_Authentication", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Using_RSA {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Using_RSA", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Login_Using_Self_Help {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Using_Self_Help", resourceCulture);
            }
        }

        public static string AuditMessageUser_Login_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageUser_Login_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Modified {
            get {
                return ResourceManager.GetString("AuditMessageUser_Modified", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Not_Allowed_To_Register_New_Device {
            get {
                return ResourceManager.GetString("AuditMessageUser_Not_Allowed_To_Register_New_Device", resourceCulture);
            }
        }

        public static string AuditMessageUser_Removed {
            get {
                return ResourceManager.GetString("AuditMessageUser_Removed", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Removed_From_Device {
            get {
                return ResourceManager.GetString("AuditMessageUser_Removed_From_Device", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Removed_From_Group {
            get {
                return ResourceManager.GetString("AuditMessageUser_Removed_From_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Renamed_A_File {
            get {
                return ResourceManager.GetString("AuditMessageUser_Renamed_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Successfully_Logged_In {
            get {
                return ResourceManager.GetString("AuditMessageUser_Successfully_Logged_In", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Updated {
            get {
                return ResourceManager.GetString("AuditMessageUser_Updated", resourceCulture);
            }
        }
        
        public static string AuditMessageVirus_Detected {
            get {
                return ResourceManager.GetString("AuditMessageVirus_Detected", resourceCulture);
            }
        }
        
        public static string AuditMessageVirusDefense {
            get {
                return ResourceManager.GetString("AuditMessageVirusDefense", resourceCulture);
            }
        }
        
        public static string AuditMessageVirusDefense_Up_To_Date {
            get {
                return ResourceManager.GetString("AuditMessageVirusDefense_Up_To_Date", resourceCulture);
            }
        }
        
        public static string AuditMessageX99_Password_Change_Failure_Can_Not_Connect_To_PolicyServer_Host {
            get {
                return ResourceManager.GetString("AuditMessageX99_Password_Change_Failure_Can_Not_Connect_To_PolicyServer_Host", resourceCulture);
            }
        }
        
        public static string AuditMessageX99_Password_Change_Failure_Empty_Serial_Number {
            get {
                return ResourceManager.GetString("AuditMessageX99_Password_Change_Failure_Empty_Serial_Number", resourceCulture);
            }
        }
        
        public static string AuditMessageX99_Password_Change_Failure_Internal_Error {
            get {
                return ResourceManager.GetString("AuditMessageX99_Password_Change_Failure_Internal_Error", resourceCulture);
            }
        }
        
        public static string AuditSeverityCritical {
            get {
                return ResourceManager.GetString("AuditSeverityCritical", resourceCulture);
            }
        }
        
        public static string AuditSeverityDescCritical {
            get {
                return ResourceManager.GetString("AuditSeverityDescCritical", resourceCulture);
            }
        }
        
        public static string AuditSeverityDescHigh {
            get {
                return ResourceManager.GetString("AuditSeverityDescHigh", resourceCulture);
            }
        }
        
        public static string AuditSeverityDescLogOnly {
            get {
                return ResourceManager.GetString("AuditSeverityDescLogOnly", resourceCulture);
            }
        }
        
        public static string AuditSeverityDescLow {
            get {
                return ResourceManager.GetString("AuditSeverityDescLow", resourceCulture);
            }
        }
        
        public static string AuditSeverityDescMedium {
            get {
                return ResourceManager.GetString("AuditSeverityDescMedium", resourceCulture);
            }
        }
        
        public static string AuditSeverityDescNotRecorded {
            get {
                return ResourceManager.GetString("AuditSeverityDescNotRecorded", resourceCulture);
            }
        }
        
        public static string AuditSeverityHigh {
            get {
                return ResourceManager.GetString("AuditSeverityHigh", resourceCulture);
            }
        }
        
        public static string AuditSeverityLogOnly {
            get {
                return ResourceManager.GetString("AuditSeverityLogOnly", resourceCulture);
            }
        }
        
        public static string AuditSeverityLow {
            get {
                return ResourceManager.GetString("AuditSeverityLow", resourceCulture);
            }
        }
        
        public static string AuditSeverityMedium {
            get {
                return ResourceManager.GetString("AuditSeverityMedium", resourceCulture);
            }
        }
        
        public static string AuditSeverityNotRecorded {
            get {
                return ResourceManager.GetString("AuditSeverityNotRecorded", resourceCulture);
            }
        }
        
        public static string HourAbbreviation {
            get {
                return ResourceManager.GetString("HourAbbreviation", resourceCulture);
            }
        }
        
        public static string InstallingPolicyServerServices {
            get {
                return ResourceManager.GetString("InstallingPolicyServerServices", resourceCulture);
            }
        }
        
        public static string MinuteAbbreviation {
            get {
                return ResourceManager.GetString("MinuteAbbreviation", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_BCC_RECIPIENTS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_BCC_RECIPIENTS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_BROWSER {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_BROWSER", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_EXTERNAL_CONNECTIONS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_EXTERNAL_CONNECTIONS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_INTERNAL_CONNECTIONS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_INTERNAL_CONNECTIONS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_OUTGOING_CALL_WHEN_LOCKED {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_OUTGOING_CALL_WHEN_LOCKED", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_PEER_TO_PEER_MESSAGES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_PEER_TO_PEER_MESSAGES", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_PHONE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_PHONE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_RESETTING_OF_IDLE_TIMER {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_RESETTING_OF_IDLE_TIMER", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_SCREEN_SHOT_CAPTURE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_SCREEN_SHOT_CAPTURE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_SMART_CARD_PASSWORD_CACHING {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_SMART_CARD_PASSWORD_CACHING", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_SMS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_SMS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_SPLIT_PIPE_CONNECTIONS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_SPLIT_PIPE_CONNECTIONS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ALLOW_THIRD_PARTY_APPS_TO_USE_SERIAL_PORT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ALLOW_THIRD_PARTY_APPS_TO_USE_SERIAL_PORT", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_BLACKBERRY_SMART_CARD_READER_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_BLACKBERRY_SMART_CARD_READER_POLICIES", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_BLUETOOTH_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_BLUETOOTH_POLICIES", resourceCulture);
            }
        }
        public static string PolicyIndexDesc_BLACKBERRY_CAMERA_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_CAMERA_POLICIES", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_CERTIFICATE_STATUS_CACHE_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_CERTIFICATE_STATUS_CACHE_TIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_CERTIFICATE_STATUS_MAXIMUM_EXPIRY_TIME {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_CERTIFICATE_STATUS_MAXIMUM_EXPIRY_TIME", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_COMMON_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_COMMON_POLICIES", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_CONTENT_PROTECTION_STRENGTH {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_CONTENT_PROTECTION_STRENGTH", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DEFAULT_BROWSER_CONFIG_UID {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DEFAULT_BROWSER_CONFIG_UID", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DESKTOP_BACKUP {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DESKTOP_BACKUP", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DEVICE_ONLY_ITEMS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DEVICE_ONLY_ITEMS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_3DES_TRANSPORT_CRYPTO {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_3DES_TRANSPORT_CRYPTO", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_BLUETOOTH {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_BLUETOOTH", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_CAMERA {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_CAMERA", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_CUT_COPY_PASTE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_CUT_COPY_PASTE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_EXTERNAL_MEMORY {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_EXTERNAL_MEMORY", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_FILE_TRANSFER {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_FILE_TRANSFER", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_FORWARDING_BETWEEN_SERVICES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_FORWARDING_BETWEEN_SERVICES", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_GEO_TAGGING_OF_PHOTOS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_GEO_TAGGING_OF_PHOTOS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_GPS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_GPS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_INVALID_CERTIFICATE_USE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_INVALID_CERTIFICATE_USE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_IP_MODEM {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_IP_MODEM", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_KEY_STORE_BACKUP {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_KEY_STORE_BACKUP", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_MEDIA_MANAGER {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_MEDIA_MANAGER", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_MESSAGE_NORMAL_SEND {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_MESSAGE_NORMAL_SEND", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_PEER_TO_PEER_NORMAL_SEND {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_PEER_TO_PEER_NORMAL_SEND", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_PERSISTED_PLAIN_TEXT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_PERSISTED_PLAIN_TEXT", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_PUBLIC_PHOTO_SHARING_APPLICATIONS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_PUBLIC_PHOTO_SHARING_APPLICATIONS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_PUBLIC_SOCIAL_NETWORKING_APPLICATIONS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_PUBLIC_SOCIAL_NETWORKING_APPLICATIONS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_RADIO_WHEN_CRADLED {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_RADIO_WHEN_CRADLED", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_REVOKED_CERTIFICATE_USE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_REVOKED_CERTIFICATE_USE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_SECURITY_DATA_LOW_SECURITY {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_SECURITY_DATA_LOW_SECURITY", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_SMART_PASSWORD_ENTRY {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_SMART_PASSWORD_ENTRY", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_STALE_CERTIFICATE_STATUS_CHECKS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_STALE_CERTIFICATE_STATUS_CHECKS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_STALE_STATUS_USE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_STALE_STATUS_USE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_UNTRUSTED_CERTIFICATE_USE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_UNTRUSTED_CERTIFICATE_USE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_UNVERIFIED_CERTIFICATE_USE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_UNVERIFIED_CERTIFICATE_USE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_UNVERIFIED_CRLS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_UNVERIFIED_CRLS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_USB_MASS_STORAGE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_USB_MASS_STORAGE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_VIDEO_RECORDER {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_VIDEO_RECORDER", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_VPN_USER_PROFILES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_VPN_USER_PROFILES", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISABLE_WEAK_CERTIFICATE_USE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISABLE_WEAK_CERTIFICATE_USE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DISALLOW_THIRD_PARTY_APPLIATION_DOWNLOADS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DISALLOW_THIRD_PARTY_APPLIATION_DOWNLOADS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_DURESS_NOTIFICATION_ADDRESS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_DURESS_NOTIFICATION_ADDRESS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ENABLE_LONG_TERM_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ENABLE_LONG_TERM_TIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ENABLE_VPN {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ENABLE_VPN", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_ENABLE_WAP_CONFIG {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_ENABLE_WAP_CONFIG", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_EXTERNAL_FILE_SYSTEM_ENCRYPTION_LEVEL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_EXTERNAL_FILE_SYSTEM_ENCRYPTION_LEVEL", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FIPS_LEVEL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FIPS_LEVEL", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FIREWALL_WHITELIST_ADDRESSES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FIREWALL_WHITELIST_ADDRESSES", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FORBIDDEN_PASSWORDS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FORBIDDEN_PASSWORDS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FORCE_CONTENT_PROTECTION_OF_MASTER_KEYS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FORCE_CONTENT_PROTECTION_OF_MASTER_KEYS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FORCE_ERASE_ALL_KEYS_ON_DISCONNECT_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FORCE_ERASE_ALL_KEYS_ON_DISCONNECT_TIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FORCE_INCLUDE_ADDRESS_BOOK_IN_CONTENT_PROTECTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FORCE_INCLUDE_ADDRESS_BOOK_IN_CONTENT_PROTECTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FORCE_LED_BLINKING_WHEN_MICROPHONE_IS_ON {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FORCE_LED_BLINKING_WHEN_MICROPHONE_IS_ON", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FORCE_LOCK_WHEN_HOLSTERED {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FORCE_LOCK_WHEN_HOLSTERED", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FORCE_MEMORY_CLEAN_WHEN_HOLSTERED {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FORCE_MEMORY_CLEAN_WHEN_HOLSTERED", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FORCE_MEMORY_CLEAN_WHEN_IDLE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FORCE_MEMORY_CLEAN_WHEN_IDLE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FORCE_SMART_CARD_TWO_FACTOR_AUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FORCE_SMART_CARD_TWO_FACTOR_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_FORCE_SMART_CARD_TWO_FACTOR_CHALLENGE_RESPONSE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_FORCE_SMART_CARD_TWO_FACTOR_CHALLENGE_RESPONSE", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_GLOBAL_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_GLOBAL_POLICIES", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_GROUP_APPLIES_TO_BLACKBERRY {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_GROUP_APPLIES_TO_BLACKBERRY", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_HOME_PAGE_ADDRESS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_HOME_PAGE_ADDRESS", resourceCulture);
            }
        }
        
        public static string PolicyIndexDesc_BLACKBERRY_HOME_PAGE_ADDRESS_IS_READ_ONLY {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_BLACKBERRY_HOME_PAGE_ADDRESS_IS_READ_ONLY", resourceCulture);
            }
        }
    }
}
