namespace CydaNia.Data.ClientTypes {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class ServerSharedResources {
        
        public static string PolicyIndexName_BLACKBERRY_MAX_BLUETOOTH_ENCRYPTION_KEY_REGEN_PERIOD {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAX_BLUETOOTH_ENCRYPTION_KEY_REGEN_PERIOD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAX_BLUETOOTH_TRAFFIC_INACTIVITY_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAX_BLUETOOTH_TRAFFIC_INACTIVITY_TIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAX_SMART_CARD_AUTH_CERT_STATUS_CHECK_PERIOD {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAX_SMART_CARD_AUTH_CERT_STATUS_CHECK_PERIOD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAXIMUM_BLACKBERRY_DISCONNECTED_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAXIMUM_BLACKBERRY_DISCONNECTED_TIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAXIMUM_BLACKBERRY_LONG_TERM_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAXIMUM_BLACKBERRY_LONG_TERM_TIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAXIMUM_BLUETOOTH_RANGE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAXIMUM_BLUETOOTH_RANGE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAXIMUM_CONNECTION_HEARTBEAT_PERIOD {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAXIMUM_CONNECTION_HEARTBEAT_PERIOD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAXIMUM_NUMBER_OF_BLACKBERRY_TRANSACTIONS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAXIMUM_NUMBER_OF_BLACKBERRY_TRANSACTIONS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAXIMUM_PASSWORD_AGE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAXIMUM_PASSWORD_AGE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAXIMUM_PASSWORD_HISTORY {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAXIMUM_PASSWORD_HISTORY", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAXIMUM_SECURITY_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAXIMUM_SECURITY_TIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MAXIMUM_SMART_CARD_NOT_PRESENT_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MAXIMUM_SMART_CARD_NOT_PRESENT_TIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MEMORY_CLEANER_MAXIMUM_IDLE_TIME {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MEMORY_CLEANER_MAXIMUM_IDLE_TIME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MEMORY_CLEANER_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MEMORY_CLEANER_POLICIES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MESSAGE_CLASSIFICATION_TITLE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MESSAGE_CLASSIFICATION_TITLE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MINIMAL_ENCRYPTION_KEY_STORE_SECURITY_LEVEL {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MINIMAL_ENCRYPTION_KEY_STORE_SECURITY_LEVEL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MINIMAL_SIGNING_KEY_STORE_SECURITY_LEVEL {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MINIMAL_SIGNING_KEY_STORE_SECURITY_LEVEL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_MINIMUM_PASSWORD_LENGTH {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_MINIMUM_PASSWORD_LENGTH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_PASSWORD_PATTERN_CHECKS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_PASSWORD_PATTERN_CHECKS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_PASSWORD_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_PASSWORD_POLICIES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_PASSWORD_REQUIRED {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_PASSWORD_REQUIRED", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_PASSWORD_REQUIRED_FOR_APPLICATION_DOWNLOAD {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_PASSWORD_REQUIRED_FOR_APPLICATION_DOWNLOAD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_PERIODIC_CHALLENGE_TIME {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_PERIODIC_CHALLENGE_TIME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_REMOTE_WIPE_RESET_TO_FACTORY_DEFAULTS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_REMOTE_WIPE_RESET_TO_FACTORY_DEFAULTS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_REQUIRE_ENCRYPTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_REQUIRE_ENCRYPTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_REQUIRE_SECURE_APB_MESSAGES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_REQUIRE_SECURE_APB_MESSAGES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_REQUIRED_PASSWORD_PATTERN {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_REQUIRED_PASSWORD_PATTERN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_SECURE_WIPE_IF_LOW_BATTERY {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_SECURE_WIPE_IF_LOW_BATTERY", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_SECURITY_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_SECURITY_POLICIES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_SECURITY_SERVICE_COLORS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_SECURITY_SERVICE_COLORS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_SECURITY_TRANSCODER_COD_FILE_HASHES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_SECURITY_TRANSCODER_COD_FILE_HASHES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_SET_MAXIMUM_PASSWORD_ATTEMPTS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_SET_MAXIMUM_PASSWORD_ATTEMPTS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_SET_OWNER_INFO {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_SET_OWNER_INFO", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_SET_OWNER_NAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_SET_OWNER_NAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_SET_PASSWORD_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_SET_PASSWORD_TIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_SUPPRESS_PASSWORD_ECHO {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_SUPPRESS_PASSWORD_ECHO", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_TRUSTED_CERTIFICATE_THUMBPRINTS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_TRUSTED_CERTIFICATE_THUMBPRINTS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_USE_VPN_XAUTH {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_USE_VPN_XAUTH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_USER_CAN_CHANGE_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_USER_CAN_CHANGE_TIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_USER_CAN_DISABLE_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_USER_CAN_DISABLE_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_ALLOW_HANDHELD_CHANGES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_ALLOW_HANDHELD_CHANGES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_ALLOW_PASSWORD_SAVE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_ALLOW_PASSWORD_SAVE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_DISABLE_PROMPT_FOR_CREDENTIALS_RE_ENTRY {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_DISABLE_PROMPT_FOR_CREDENTIALS_RE_ENTRY", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_DNS_CONFIGURATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_DNS_CONFIGURATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_DOMAIN_NAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_DOMAIN_NAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_GATEWAY_ADDRESS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_GATEWAY_ADDRESS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_GROUP_NAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_GROUP_NAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_GROUP_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_GROUP_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_IKE_CIPHER {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_IKE_CIPHER", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_IKE_DH_GROUP {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_IKE_DH_GROUP", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_IKE_HASH {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_IKE_HASH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_IPSEC_CIPHER_AND_HASH {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_IPSEC_CIPHER_AND_HASH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_MIN_CERT_ENCRYPTION_KEY_SECURITY_LEVEL {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_MIN_CERT_ENCRYPTION_KEY_SECURITY_LEVEL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_NAT_KEEP_ALIVE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_NAT_KEEP_ALIVE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_PASSWORD_HIDDEN_ON_INPUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_PASSWORD_HIDDEN_ON_INPUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_PFS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_PFS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_POLICIES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_PRIMARY_DNS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_PRIMARY_DNS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_SECONDARY_DNS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_SECONDARY_DNS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_USER_NAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_USER_NAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_VENDOR_TYPE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_VENDOR_TYPE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_BLACKBERRY_VPN_XAUTH_TYPE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_VPN_XAUTH_TYPE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_ACTIVE_DIRECTORY_SYNC {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_ACTIVE_DIRECTORY_SYNC", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_AD_CREDENTIAL_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_AD_CREDENTIAL_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_AD_CREDENTIAL_USERNAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_AD_CREDENTIAL_USERNAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_ADMIN_PASSWORD_ALL_LOCALLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_ADMIN_PASSWORD_ALL_LOCALLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_AGENT {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_AGENT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_ALLOWEDCHARACTERTYPES_ALL_ADMIN_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_ALLOWEDCHARACTERTYPES_ALL_ADMIN_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_ALLOWEDCHARACTERTYPES_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_ALLOWEDCHARACTERTYPES_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_ALLOWOFFLINEPASSWORDCHANGE_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_ALLOWOFFLINEPASSWORDCHANGE_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_AUTHENTICATION_ALL_AUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_AUTHENTICATION_ALL_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_CANCONTAINUSERID_ALL_ADMIN_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_CANCONTAINUSERID_ALL_ADMIN_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_CANCONTAINUSERID_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_CANCONTAINUSERID_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_CHANGEPASSWORDEVERY_ADMIM_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_CHANGEPASSWORDEVERY_ADMIM_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_CHANGEPASSWORDEVERY_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_CHANGEPASSWORDEVERY_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_CONSECUTIVECHARSALLOWED_ALL_ADMIN_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_CONSECUTIVECHARSALLOWED_ALL_ADMIN_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_CONSECUTIVECHARSALLOWED_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_CONSECUTIVECHARSALLOWED_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_DISTINGUISHEDNAME_POLICYSERVER_NETWORKLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_DISTINGUISHEDNAME_POLICYSERVER_NETWORKLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_DOMAINAUTHENTICATION_CLIENT_NETWORKLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_DOMAINAUTHENTICATION_CLIENT_NETWORKLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_DOMAINNAME_CLIENT_NETWORKLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_DOMAINNAME_CLIENT_NETWORKLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_HOSTNAME_POLICYSERVER_NETWORKLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_HOSTNAME_POLICYSERVER_NETWORKLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_LOCALLOGIN_ALL_AUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_LOCALLOGIN_ALL_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_MINIMUMLENGTH_ALL_ADMIN_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_MINIMUMLENGTH_ALL_ADMIN_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_MINIMUMLENGTH_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_MINIMUMLENGTH_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_NETWORKLOGIN_ALL_AUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_NETWORKLOGIN_ALL_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_NUMBEROFQUESTIONS_ALL_SELFHELP {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_NUMBEROFQUESTIONS_ALL_SELFHELP", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_PASSWORDHISTORYRETENTION_ALL_ADMIN_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_PASSWORDHISTORYRETENTION_ALL_ADMIN_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_PASSWORDHISTORYRETENTION_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_PASSWORDHISTORYRETENTION_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_PERSONALCHALLENGE_CLIENT_SELFHELP {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_PERSONALCHALLENGE_CLIENT_SELFHELP", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_PORTNUMBER_POLICYSERVER_NETWORKLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_PORTNUMBER_POLICYSERVER_NETWORKLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REMEMBERUSERBETWEENLOGINS_ALL_AUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REMEMBERUSERBETWEENLOGINS_ALL_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REQUIREHOWMANYCHARS_ALL_ADMIN_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REQUIREHOWMANYCHARS_ALL_ADMIN_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REQUIREHOWMANYCHARS_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REQUIREHOWMANYCHARS_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REQUIREHOWMANYLOWERS_ALL_ADMIN_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REQUIREHOWMANYLOWERS_ALL_ADMIN_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REQUIREHOWMANYLOWERS_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REQUIREHOWMANYLOWERS_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REQUIREHOWMANYNUMBERS_ALL_ADMIN_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REQUIREHOWMANYNUMBERS_ALL_ADMIN_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REQUIREHOWMANYNUMBERS_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REQUIREHOWMANYNUMBERS_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REQUIREHOWMANYSPECIALS_ALL_ADMIN_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REQUIREHOWMANYSPECIALS_ALL_ADMIN_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REQUIREHOWMANYSPECIALS_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REQUIREHOWMANYSPECIALS_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REQUIREHOWMANYUPPERS_ALL_ADMIN_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REQUIREHOWMANYUPPERS_ALL_ADMIN_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_REQUIREHOWMANYUPPERS_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_REQUIREHOWMANYUPPERS_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_SELFHELP_ALL_LOCALLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_SELFHELP_ALL_LOCALLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_SERVERTYPE_POLICYSERVER_NETWORKLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_SERVERTYPE_POLICYSERVER_NETWORKLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_SYNCINTERVAL {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_SYNCINTERVAL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_USER_PASSWORD_CLIENT_LOCALLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_USER_PASSWORD_CLIENT_LOCALLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_COMMON_USERNAMECASESENSITIVE_ALL_USER_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_COMMON_USERNAMECASESENSITIVE_ALL_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_ACCOUNTLOCKOUTACTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_ACCOUNTLOCKOUTACTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_ACCOUNTLOCKOUTPERIOD {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_ACCOUNTLOCKOUTPERIOD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_ALLOWEDAUTHENTICATIONMETHODS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_ALLOWEDAUTHENTICATIONMETHODS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_ALLOWEDCHARACTERTYPES {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_ALLOWEDCHARACTERTYPES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_ALLOWUSERADMINISTRATIONACCESS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_ALLOWUSERADMINISTRATIONACCESS", resourceCulture);
            }
        }
    }
}
