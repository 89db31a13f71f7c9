namespace CydaNia.Data.ClientTypes {
    using System;
    
    
    public partial class ServerSharedResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypt/review the destination contact database..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PPCENCRYPTCONTACTS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCENCRYPTCONTACTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypt/review the destination device database..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PPCENCRYPTDEVICE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCENCRYPTDEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypt/review the destination email files..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PPCENCRYPTEMAIL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCENCRYPTEMAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypt/review other application database, such as SMS, MSN, WLM, etc..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PPCENCRYPTOTHERDATABASES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCENCRYPTOTHERDATABASES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypt/review the destination senstive tasks..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PPCENCRYPTTASKS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCENCRYPTTASKS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Safe Media Wipe..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PPCERASEMEDIAONWIPE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCERASEMEDIAONWIPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Launch the encryption utility at the preboot login stage..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PPCLAUNCHAFTERLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCLAUNCHAFTERLOGIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do not upload log files when log file exceeds specified size..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PPCLOGFILESIZE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCLOGFILESIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bypass preboot authentication until client login has occurred..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PREBOOTBYPASS_CLIENT_LOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PREBOOTBYPASS_CLIENT_LOGIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When enabled, the username of the last successful login attempt will be cached and used to automatically fill in the &quot;Username&quot; field for the next login attempt..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_REMEMBERUSERBETWEENLOGINS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_REMEMBERUSERBETWEENLOGINS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Require # (number) of characters for password..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_REQUIREHOWMANYCHARS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_REQUIREHOWMANYCHARS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Require # (number) of numerals for password..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_REQUIREHOWMANYNUMBERS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_REQUIREHOWMANYNUMBERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Require # (number) of special characters (ex: $%-,*^ etc) for password..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_REQUIREHOWMANYSPECIALS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_REQUIREHOWMANYSPECIALS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable user to change their password..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_SELFHELP {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_SELFHELP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set the Preboot Screen background color (Blue). 0-255.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_SETBGCOLORBLUE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_SETBGCOLORBLUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set the Preboot Screen background color (Green). 0-255..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_SETBGCOLORGREEN {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_SETBGCOLORGREEN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set the Preboot Screen background color (Red). 0-255..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_SETBGCOLORRED {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_SETBGCOLORRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the Source Email is set, be sure to fill in the SMTP Server..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_SMTPSERVER {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_SMTPSERVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter the User Support email address..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_SOURCEEMAIL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_SOURCEEMAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If configuring email, also define support information text..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_SUPPORTINFO {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_SUPPORTINFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Domain LiveCD as Theme..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_THEME {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_THEME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enables smartcard token authentication for preboot login..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_TOKENAUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_TOKENAUTHENTICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enables naked token for operating system login. Token authentication must also be enabled..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_TOKENPASSTHRU {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_TOKENPASSTHRU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable the option to automatically logout from the OS when a SmartCard is removed..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_TOKENREMOVAL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_TOKENREMOVAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable WiFi during Preboot Login..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_WIFI {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_WIFI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WiFi access point password..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_WIFI_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_WIFI_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Desired preference over other access points (0 = no preference, 100 = first attempted connection)..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_WIFI_PRIORITY {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_WIFI_PRIORITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WiFi access point security type..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_WIFI_SECURITYTYPE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_WIFI_SECURITYTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WiFi SSID for attempted WiFi access point..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_WIFI_SSID {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_WIFI_SSID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WiFi access point username..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_WIFI_USERNAME {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_WIFI_USERNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If not set, agent will not install or will be unencrypted ; If set, provide splunk forward server settings..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDEAZ_AGENT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDEAZ_AGENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock device on boot if client does not connect within specified days..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDEAZ_AGENT_LOCK_DEVICE_AFTER_SPECIFIC_DAYS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDEAZ_AGENT_LOCK_DEVICE_AFTER_SPECIFIC_DAYS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync interval between client and server in seconds..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDEAZ_AGENT_SYNCINTERVAL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDEAZ_AGENT_SYNCINTERVAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypt entire device ; Other path settings will be ignored when this set.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDEAZ_ENCRYPTDEVICE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDEAZ_ENCRYPTDEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypt user selected paths or drives ; device encryption must be off and target files/folders specified..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDEAZ_ENCRYPTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDEAZ_ENCRYPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encryption key size ; value must only be 128 or 256..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDEAZ_ENCRYPTION_KEYSIZE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDEAZ_ENCRYPTION_KEYSIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypt only used space or all file space when initial encryption occurs ; applies to FDEAZ_ENCRYPTDEVICE and FDE_ENCRYPTION..
        /// </summary>
        public static string PolicyIndexDesc_TM_FDEAZ_ENCRYPTION_ONLYUSEDSPACE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDEAZ_ENCRYPTION_ONLYUSEDSPACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow BCC Recipients.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_BCC_RECIPIENTS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_BCC_RECIPIENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Browser.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_BROWSER {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_BROWSER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow External Connections.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_EXTERNAL_CONNECTIONS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_EXTERNAL_CONNECTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Internal Connections.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_INTERNAL_CONNECTIONS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_INTERNAL_CONNECTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Outgoing Call When Locked.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_OUTGOING_CALL_WHEN_LOCKED {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_OUTGOING_CALL_WHEN_LOCKED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Peer to Peer Messages.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_PEER_TO_PEER_MESSAGES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_PEER_TO_PEER_MESSAGES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Phone.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_PHONE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_PHONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Resetting of Idle Timer.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_RESETTING_OF_IDLE_TIMER {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_RESETTING_OF_IDLE_TIMER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Screen Shot Capture.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_SCREEN_SHOT_CAPTURE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_SCREEN_SHOT_CAPTURE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Smart Card Password Caching.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_SMART_CARD_PASSWORD_CACHING {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_SMART_CARD_PASSWORD_CACHING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow SMS.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_SMS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_SMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Split Pipe Connections.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_SPLIT_PIPE_CONNECTIONS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_SPLIT_PIPE_CONNECTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Third Party Apps To Use Serial Port.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ALLOW_THIRD_PARTY_APPS_TO_USE_SERIAL_PORT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ALLOW_THIRD_PARTY_APPS_TO_USE_SERIAL_PORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blackberry Smart Card Reader Policies.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_BLACKBERRY_SMART_CARD_READER_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_BLACKBERRY_SMART_CARD_READER_POLICIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bluetooth Policies.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_BLUETOOTH_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_BLUETOOTH_POLICIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Camera Policies.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_CAMERA_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_CAMERA_POLICIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate Status Cache Timeout.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_CERTIFICATE_STATUS_CACHE_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_CERTIFICATE_STATUS_CACHE_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate Status Maximum Expiry Time.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_CERTIFICATE_STATUS_MAXIMUM_EXPIRY_TIME {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_CERTIFICATE_STATUS_MAXIMUM_EXPIRY_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Common Policies.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_COMMON_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_COMMON_POLICIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content Protection Strength.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_CONTENT_PROTECTION_STRENGTH {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_CONTENT_PROTECTION_STRENGTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Browser Config Uid.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DEFAULT_BROWSER_CONFIG_UID {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DEFAULT_BROWSER_CONFIG_UID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Desktop Backup.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DESKTOP_BACKUP {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DESKTOP_BACKUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow specified items to remain unencrypted..
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DEVICE_ONLY_ITEMS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DEVICE_ONLY_ITEMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable 3des Transport Crypto.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_3DES_TRANSPORT_CRYPTO {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_3DES_TRANSPORT_CRYPTO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Bluetooth.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_BLUETOOTH {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_BLUETOOTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Camera.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_CAMERA {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_CAMERA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Cut Copy Paste.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_CUT_COPY_PASTE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_CUT_COPY_PASTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable External Memory.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_EXTERNAL_MEMORY {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_EXTERNAL_MEMORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable File Transfer.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_FILE_TRANSFER {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_FILE_TRANSFER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Forwarding Between Services.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_FORWARDING_BETWEEN_SERVICES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_FORWARDING_BETWEEN_SERVICES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Geo Tagging of Photos.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_GEO_TAGGING_OF_PHOTOS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_GEO_TAGGING_OF_PHOTOS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable GPS.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_GPS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_GPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Invalid Certificate Use.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_INVALID_CERTIFICATE_USE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_INVALID_CERTIFICATE_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable IP Modem.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_IP_MODEM {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_IP_MODEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Key Store Backup.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_KEY_STORE_BACKUP {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_KEY_STORE_BACKUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Media Manager.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_MEDIA_MANAGER {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_MEDIA_MANAGER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Message Normal Send.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_MESSAGE_NORMAL_SEND {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_MESSAGE_NORMAL_SEND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Peer to Peer Normal Send.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_PEER_TO_PEER_NORMAL_SEND {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_PEER_TO_PEER_NORMAL_SEND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Persisted Plain Text.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_PERSISTED_PLAIN_TEXT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_PERSISTED_PLAIN_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Public Photo Sharing Applications.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_PUBLIC_PHOTO_SHARING_APPLICATIONS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_PUBLIC_PHOTO_SHARING_APPLICATIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Public Social Networking Applications.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_PUBLIC_SOCIAL_NETWORKING_APPLICATIONS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_PUBLIC_SOCIAL_NETWORKING_APPLICATIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Radio When Cradled.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_RADIO_WHEN_CRADLED {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_RADIO_WHEN_CRADLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Revoked Certificate Use.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_REVOKED_CERTIFICATE_USE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_REVOKED_CERTIFICATE_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Security Data Low Security.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_SECURITY_DATA_LOW_SECURITY {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_SECURITY_DATA_LOW_SECURITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Smart Password Entry.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_SMART_PASSWORD_ENTRY {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_SMART_PASSWORD_ENTRY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Stale Certificate Status Checks.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_STALE_CERTIFICATE_STATUS_CHECKS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_STALE_CERTIFICATE_STATUS_CHECKS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Stale Status Use.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_STALE_STATUS_USE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_STALE_STATUS_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Untrusted Certificate Use.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_UNTRUSTED_CERTIFICATE_USE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_UNTRUSTED_CERTIFICATE_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Unverified Certificate Use.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_UNVERIFIED_CERTIFICATE_USE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_UNVERIFIED_CERTIFICATE_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Unverified CRLs.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_UNVERIFIED_CRLS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_UNVERIFIED_CRLS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Usb Mass Storage.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_USB_MASS_STORAGE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_USB_MASS_STORAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Video Recorder.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_VIDEO_RECORDER {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_VIDEO_RECORDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Vpn User Profiles.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_VPN_USER_PROFILES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_VPN_USER_PROFILES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Weak Certificate Use.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISABLE_WEAK_CERTIFICATE_USE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISABLE_WEAK_CERTIFICATE_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disallow Third Party Appliation Downloads.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DISALLOW_THIRD_PARTY_APPLIATION_DOWNLOADS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DISALLOW_THIRD_PARTY_APPLIATION_DOWNLOADS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duress Notification Address.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_DURESS_NOTIFICATION_ADDRESS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_DURESS_NOTIFICATION_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Long Term Timeout.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ENABLE_LONG_TERM_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ENABLE_LONG_TERM_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable VPN.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ENABLE_VPN {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ENABLE_VPN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Wap Config.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_ENABLE_WAP_CONFIG {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_ENABLE_WAP_CONFIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External File System Encryption Level.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_EXTERNAL_FILE_SYSTEM_ENCRYPTION_LEVEL {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_EXTERNAL_FILE_SYSTEM_ENCRYPTION_LEVEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fips Level.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FIPS_LEVEL {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FIPS_LEVEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firewall Whitelist Addresses.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FIREWALL_WHITELIST_ADDRESSES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FIREWALL_WHITELIST_ADDRESSES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forbidden Passwords.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FORBIDDEN_PASSWORDS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FORBIDDEN_PASSWORDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force Content Protection of Master Keys.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FORCE_CONTENT_PROTECTION_OF_MASTER_KEYS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FORCE_CONTENT_PROTECTION_OF_MASTER_KEYS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force Erase All Keys on Disconnect Timeout.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FORCE_ERASE_ALL_KEYS_ON_DISCONNECT_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FORCE_ERASE_ALL_KEYS_ON_DISCONNECT_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force Include Address Book In Content Protection.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FORCE_INCLUDE_ADDRESS_BOOK_IN_CONTENT_PROTECTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FORCE_INCLUDE_ADDRESS_BOOK_IN_CONTENT_PROTECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force LED Blinking When Microphone is On.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FORCE_LED_BLINKING_WHEN_MICROPHONE_IS_ON {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FORCE_LED_BLINKING_WHEN_MICROPHONE_IS_ON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force Lock When Holstered.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FORCE_LOCK_WHEN_HOLSTERED {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FORCE_LOCK_WHEN_HOLSTERED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force Memory Clean When Holstered.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FORCE_MEMORY_CLEAN_WHEN_HOLSTERED {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FORCE_MEMORY_CLEAN_WHEN_HOLSTERED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force Memory Clean When Idle.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FORCE_MEMORY_CLEAN_WHEN_IDLE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FORCE_MEMORY_CLEAN_WHEN_IDLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force Smart Card Two Factor Authentication.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FORCE_SMART_CARD_TWO_FACTOR_AUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FORCE_SMART_CARD_TWO_FACTOR_AUTHENTICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force Smart Card Two Factor Challenge Response.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_FORCE_SMART_CARD_TWO_FACTOR_CHALLENGE_RESPONSE {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_FORCE_SMART_CARD_TWO_FACTOR_CHALLENGE_RESPONSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Global Policies.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_GLOBAL_POLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_GLOBAL_POLICIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This configuration section only applies to Blackberry users.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_GROUP_APPLIES_TO_BLACKBERRY {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_GROUP_APPLIES_TO_BLACKBERRY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Home Page Address.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_HOME_PAGE_ADDRESS {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_HOME_PAGE_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Home Page Address Is Read Only.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_HOME_PAGE_ADDRESS_IS_READ_ONLY {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_HOME_PAGE_ADDRESS_IS_READ_ONLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Key Store Password Maximum Timeout.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_KEY_STORE_PASSWORD_MAXIMUM_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_KEY_STORE_PASSWORD_MAXIMUM_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock On Smart Card Removal.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_LOCK_ON_SMART_CARD_REMOVAL {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_LOCK_ON_SMART_CARD_REMOVAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Owner Info.
        /// </summary>
        public static string PolicyIndexName_BLACKBERRY_LOCK_OWNER_INFO {
            get {
                return ResourceManager.GetString("PolicyIndexName_BLACKBERRY_LOCK_OWNER_INFO", resourceCulture);
            }
        }
    }
}
