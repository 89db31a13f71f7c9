namespace CydaNia.Data.ClientTypes {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class ServerSharedResources {
        
        public static string PolicyIndexName_LANRALIO_ALLOWUSERTOUNINSTALL {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_ALLOWUSERTOUNINSTALL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_AUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_CANCONTAINUSERID {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_CANCONTAINUSERID", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_CASESENSITIVE {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_CASESENSITIVE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_CHANGEPASSWORDEVERY {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_CHANGEPASSWORDEVERY", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_COMMUNICATIONS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_COMMUNICATIONS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_COMPUTER {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_COMPUTER", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_CONSECUTIVECHARSALLOWED {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_CONSECUTIVECHARSALLOWED", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_DEADMANSWITCH {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_DEADMANSWITCH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_DEVICELOCKEDACTION_ALL_LOCALLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_DEVICELOCKEDACTION_ALL_LOCALLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_DOMAINAUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_DOMAINAUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_FAILEDATTEMPTSALLOWED {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_FAILEDATTEMPTSALLOWED", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_IFFOUND {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_IFFOUND", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_INFORMATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_INFORMATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_LEGALNOTICE {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_LEGALNOTICE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_LEGALNOTICEDISPLAYTIME {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_LEGALNOTICEDISPLAYTIME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_LEGALNOTICETEXT {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_LEGALNOTICETEXT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_LOCALLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_LOCALLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_LOCKDEVICETIMEDELAY {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_LOCKDEVICETIMEDELAY", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_MINIMUMLENGTH {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_MINIMUMLENGTH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_NETWORKLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_NETWORKLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_NUMBEROFQUESTIONS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_NUMBEROFQUESTIONS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_OCSPCACERTIFICATES {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_OCSPCACERTIFICATES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_OCSPEXPIREDCERTIFICATESTATUSACTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_OCSPEXPIREDCERTIFICATESTATUSACTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_OCSPGRACE {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_OCSPGRACE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_OCSPRESPONDERCERTIFICATE {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_OCSPRESPONDERCERTIFICATE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_OCSPRESPONDERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_OCSPRESPONDERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_OCSPRESPONDERURL {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_OCSPRESPONDERURL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_OCSPREVOKEDCERTIFICATESTATUSACTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_OCSPREVOKEDCERTIFICATESTATUSACTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_OCSPSHOWSUCCESS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_OCSPSHOWSUCCESS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_OCSPUNKNOWNCERTIFICATESTATUSACTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_OCSPUNKNOWNCERTIFICATESTATUSACTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_OCSPVALIDATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_OCSPVALIDATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_PASSWORDHISTORYRETENTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_PASSWORDHISTORYRETENTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_PERSONALCHALLENGE {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_PERSONALCHALLENGE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_PREBOOTBYPASS_CLIENT_COMPUTER {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_PREBOOTBYPASS_CLIENT_COMPUTER", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_REMEMBERUSERBETWEENLOGINS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_REMEMBERUSERBETWEENLOGINS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_REQUIREHOWMANYCHARS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_REQUIREHOWMANYCHARS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_REQUIREHOWMANYLOWERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_REQUIREHOWMANYLOWERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_REQUIREHOWMANYNUMBERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_REQUIREHOWMANYNUMBERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_REQUIREHOWMANYSPECIALS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_REQUIREHOWMANYSPECIALS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_REQUIREHOWMANYUPPERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_REQUIREHOWMANYUPPERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_RSAAUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_RSAAUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_SELFHELP {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_SELFHELP", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_SUPPORTINFO {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_SUPPORTINFO", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_SYNCINTERVAL {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_SYNCINTERVAL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_TOKENAUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_TOKENAUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_LANRALIO_TOKENPASSTHRU {
            get {
                return ResourceManager.GetString("PolicyIndexName_LANRALIO_TOKENPASSTHRU", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_ALLOWEDCHARACTERTYPES {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_ALLOWEDCHARACTERTYPES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_ALLOWEDENCRYPTIONMETHOD {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_ALLOWEDENCRYPTIONMETHOD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_ALLOWEDUSBDEVICES {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_ALLOWEDUSBDEVICES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_ALLOWSECUREDELETE {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_ALLOWSECUREDELETE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_ALLOWUSERTOUNINSTALL {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_ALLOWUSERTOUNINSTALL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_AUTHENTICATIONMETHODS_CLIENT_LOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_AUTHENTICATIONMETHODS_CLIENT_LOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_CANCONTAINUSERID {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_CANCONTAINUSERID", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_CHANGEPASSWORDEVERY {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_CHANGEPASSWORDEVERY", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_COMPUTER {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_COMPUTER", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_CONSECUTIVECHARSALLOWED {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_CONSECUTIVECHARSALLOWED", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_DEVICELOCKEDACTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_DEVICELOCKEDACTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_DISABLEOPTICALDRIVE {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_DISABLEOPTICALDRIVE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_DISABLEUSBDRIVE {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_DISABLEUSBDRIVE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_DOMAINAUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_DOMAINAUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_ENCRYPTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_ENCRYPTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_ENCRYPTIONKEYUSED {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_ENCRYPTIONKEYUSED", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_FAILEDATTEMPTSALLOWED {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_FAILEDATTEMPTSALLOWED", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_FOLDERSTOENCRYPTONREMOVABLEMEDIA {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_FOLDERSTOENCRYPTONREMOVABLEMEDIA", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_FORCETALKINGTOSERVER {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_FORCETALKINGTOSERVER", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_FULLYENCRYPTDEVICE {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_FULLYENCRYPTDEVICE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_LEGALNOTICE {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_LEGALNOTICE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_LEGALNOTICEDISPLAYTIME {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_LEGALNOTICEDISPLAYTIME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_LEGALNOTICETEXT {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_LEGALNOTICETEXT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_LOCKDEVICETIMEDELAY {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_LOCKDEVICETIMEDELAY", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_LOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_LOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_MINIMUMLENGTH {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_MINIMUMLENGTH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_PASSWORDHISTORYRETENTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_PASSWORDHISTORYRETENTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_PHYSICALTOKENREQUIRED {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_PHYSICALTOKENREQUIRED", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_REMEMBERUSERBETWEENLOGINS {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_REMEMBERUSERBETWEENLOGINS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_REMOVABLEMEDIA {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_REMOVABLEMEDIA", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_REQUIREHOWMANYCHARS {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_REQUIREHOWMANYCHARS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_REQUIREHOWMANYNUMBERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_REQUIREHOWMANYNUMBERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_REQUIREHOWMANYSPECIALS {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_REQUIREHOWMANYSPECIALS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_SPECIFYFOLDERSTOENCRYPT {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_SPECIFYFOLDERSTOENCRYPT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_FILEARMOR_USERNAMECASESENSITIVE {
            get {
                return ResourceManager.GetString("PolicyIndexName_FILEARMOR_USERNAMECASESENSITIVE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_ACTIONDUETONOCONTACT {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_ACTIONDUETONOCONTACT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_ALLOWEDCHARACTERTYPES {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_ALLOWEDCHARACTERTYPES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_ALLOWONEUSERPERDEVICE_ALL_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_ALLOWONEUSERPERDEVICE_ALL_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_ANTIVIRUS {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_ANTIVIRUS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_AUTHENTICATIONMETHODS {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_AUTHENTICATIONMETHODS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_CANCONTAINUSERID {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_CANCONTAINUSERID", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_CHANGEPASSWORDEVERY {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_CHANGEPASSWORDEVERY", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_CONSECUTIVECHARSALLOWED {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_CONSECUTIVECHARSALLOWED", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_DEADMANSWITCH {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_DEADMANSWITCH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_DEVICELOCKOUTACTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_DEVICELOCKOUTACTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_FAILEDATTEMPTSALLOWED {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_FAILEDATTEMPTSALLOWED", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_IFFOUND {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_IFFOUND", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_INACTIVITYTIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_INACTIVITYTIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_INFECTEDFILEACTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_INFECTEDFILEACTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_KEYARMOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_KEYARMOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_LEGALNOTICE {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_LEGALNOTICE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_LOCKDEVICETIMEDELAY {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_LOCKDEVICETIMEDELAY", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_LOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_LOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_MINIMUMLENGTH {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_MINIMUMLENGTH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_MUSTBECONNECTTOPOLICYSERVER {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_MUSTBECONNECTTOPOLICYSERVER", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_NOTICEMESSAGES {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_NOTICEMESSAGES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_NUMBEROFQUESTIONS {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_NUMBEROFQUESTIONS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_OFFLINETIMEBEFOREFORCEDCONNECTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_OFFLINETIMEBEFOREFORCEDCONNECTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_PASSWORD_REQUIREHOWMANYLOWERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_PASSWORD_REQUIREHOWMANYLOWERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_PASSWORD_REQUIREHOWMANYUPPERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_PASSWORD_REQUIREHOWMANYUPPERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_PASSWORDHISTORYRETENTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_PASSWORDHISTORYRETENTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_PASSWORDSHARING_ALL_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_PASSWORDSHARING_ALL_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_PERSONALCHALLENGE {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_PERSONALCHALLENGE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_POLICYSERVERCONNECTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_POLICYSERVERCONNECTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_REAUTHENTICATETIME {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_REAUTHENTICATETIME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_REMEMBERUSERBETWEENLOGINS {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_REMEMBERUSERBETWEENLOGINS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_REPAIRINFECTEDFILEFIRST {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_REPAIRINFECTEDFILEFIRST", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_REQUIREHOWMANYCHARS {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_REQUIREHOWMANYCHARS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_REQUIREHOWMANYNUMBERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_REQUIREHOWMANYNUMBERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_REQUIREHOWMANYSPECIALS {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_REQUIREHOWMANYSPECIALS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_SECONDARYACTIONDUETONOCONTACT {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_SECONDARYACTIONDUETONOCONTACT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_SECONDARYACTIONPERIOD {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_SECONDARYACTIONPERIOD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_SELFHELP {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_SELFHELP", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_SHOWLEGALNOTICEONINSERTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_SHOWLEGALNOTICEONINSERTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_SUPPORTINFO {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_SUPPORTINFO", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_UPDATEFREQUENCY {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_UPDATEFREQUENCY", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_UPDATESOURCE {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_UPDATESOURCE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_KEYARMOR_USERNAMECASESENSITIVE {
            get {
                return ResourceManager.GetString("PolicyIndexName_KEYARMOR_USERNAMECASESENSITIVE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILEFIREWALL_BLOCK_DOS_ATTACKS {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILEFIREWALL_BLOCK_DOS_ATTACKS", resourceCulture);
            }
        }
    }
}
