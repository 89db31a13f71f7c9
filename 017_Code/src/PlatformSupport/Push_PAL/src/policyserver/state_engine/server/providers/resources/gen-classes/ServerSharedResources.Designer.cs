namespace CydaNia.Data.ClientTypes {
    public partial class ServerSharedResources {
        
        public static string PolicyIndexName_MOBILEFIREWALL_DOS_ACTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILEFIREWALL_DOS_ACTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILEFIREWALL_DOS_THRESHOLD_PER_PORT {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILEFIREWALL_DOS_THRESHOLD_PER_PORT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILEFIREWALL_PORT_NUMBER {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILEFIREWALL_PORT_NUMBER", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILEFIREWALL_PORT_STATUS {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILEFIREWALL_PORT_STATUS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILEFIREWALL_PORT_TO_MONITOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILEFIREWALL_PORT_TO_MONITOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILEFIREWALL_PPC {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILEFIREWALL_PPC", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILEFIREWALL_SERVICE_NAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILEFIREWALL_SERVICE_NAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILEFIREWALL_SOUND_ALARM_ON_INTRUSION {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILEFIREWALL_SOUND_ALARM_ON_INTRUSION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_COLLECTDEVICEATTRIBUTESINTERVAL {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_COLLECTDEVICEATTRIBUTESINTERVAL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_COLLECTDIRECTORYINFOINTERVAL {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_COLLECTDIRECTORYINFOINTERVAL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_COMMON {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_COMMON", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_COMPLIANCE_ALL {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_COMPLIANCE_ALL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_COMPLIANCE_PPC {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_COMPLIANCE_PPC", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_COMPLIANCENETWORKADDRESS {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_COMPLIANCENETWORKADDRESS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_COMPLIANCENETWORKNETMASK {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_COMPLIANCENETWORKNETMASK", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_COMPLIANCESERVERADDRESS {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_COMPLIANCESERVERADDRESS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_DEVICEMANAGEMENT {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_DEVICEMANAGEMENT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_MOBILESENTINELSYNCINTERVAL {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_MOBILESENTINELSYNCINTERVAL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_NETWORKCOMPLIANCE {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_NETWORKCOMPLIANCE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PC {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PC", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPC {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPC", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCAUTORESTOREOBJECT {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCAUTORESTOREOBJECT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCAUTORESTOREOBJECTRUNFLAG {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCAUTORESTOREOBJECTRUNFLAG", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCCOMPLIANCENETWORKRESTRICTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCCOMPLIANCENETWORKRESTRICTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCCOMPLIANCEOBJECTLIST {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCCOMPLIANCEOBJECTLIST", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCDISABLEBLUETOOTH {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCDISABLEBLUETOOTH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCDISABLECAMERA {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCDISABLECAMERA", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCDISABLENEWAPPS {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCDISABLENEWAPPS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCDISABLEOBEX {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCDISABLEOBEX", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCOBJECTAUTORESTORE {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCOBJECTAUTORESTORE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCOBJECTCOMPLIANCEINFO {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCOBJECTCOMPLIANCEINFO", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCOBJECTNAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCOBJECTNAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCOBJECTVERSION {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCOBJECTVERSION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_PPCREMEDIATIONURL {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_PPCREMEDIATIONURL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_SERVICEPACKDOWNLOAD {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_SERVICEPACKDOWNLOAD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_SERVICEPACKDOWNLOADBEGINHOUR {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_SERVICEPACKDOWNLOADBEGINHOUR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_SERVICEPACKDOWNLOADENDHOUR {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_SERVICEPACKDOWNLOADENDHOUR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_MOBILESENTINEL_SYNCHRONIZATIONTIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_MOBILESENTINEL_SYNCHRONIZATIONTIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_1 {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_1", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_2 {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_2", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_COMPLIANCE {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_COMPLIANCE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_AUTORESTORE {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_AUTORESTORE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_AUTORESTORE_OBJECT {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_AUTORESTORE_OBJECT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_AUTORESTORE_RUNFLAG {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_AUTORESTORE_RUNFLAG", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_INFO {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_INFO", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_NAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_NAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_NETWORK_RESTRICTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_NETWORK_RESTRICTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_REDEMPTIONURL {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_REDEMPTIONURL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_VERSION {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_COMPLIANCE_OBJECTLIST_VERSION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_DEVICEMANAGEMENT {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_DEVICEMANAGEMENT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_DEVICEMANAGEMENT_COLLECTDEVICEATTRIBUTESINTERVAL {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_DEVICEMANAGEMENT_COLLECTDEVICEATTRIBUTESINTERVAL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_DEVICEMANAGEMENT_COLLECTDIRECTORYINFOINTERVAL {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_DEVICEMANAGEMENT_COLLECTDIRECTORYINFOINTERVAL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_ENCRYPTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_ENCRYPTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_ENCRYPTION_ENCRYPTDEVICE {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_ENCRYPTION_ENCRYPTDEVICE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_LOGGING {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_LOGGING", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_LOGGING_LOGFILESIZE {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_LOGGING_LOGFILESIZE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_LOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_LOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_LOGIN_ACCOUNTLOCKOUTACTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_LOGIN_ACCOUNTLOCKOUTACTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_LOGIN_DEVICETIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_LOGIN_DEVICETIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_LOGIN_LAUNCHAFTERLOGIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_LOGIN_LAUNCHAFTERLOGIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_LOGIN_PREVENTSNEWAPPS {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_LOGIN_PREVENTSNEWAPPS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_LOGIN_SECURITYLEVEL {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_LOGIN_SECURITYLEVEL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_PASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_PASSWORD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_PALM_PASSWORD_AUTHENTICATIONMETHODS {
            get {
                return ResourceManager.GetString("PolicyIndexName_PALM_PASSWORD_AUTHENTICATIONMETHODS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADDDEVICES {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADDDEVICES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADDDEVICES_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADDDEVICES_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADDMODIFYGROUPS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADDMODIFYGROUPS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADDMODIFYGROUPS_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADDMODIFYGROUPS_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADDUSERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADDUSERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADDUSERS_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADDUSERS_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADDUSERSTOENTERPRISE {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADDUSERSTOENTERPRISE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADDUSERSTOENTERPRISE_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADDUSERSTOENTERPRISE_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMIN_CONSOLE {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMIN_CONSOLE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINISTRATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINISTRATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_ADMINPASSWORDINDEX {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_ADMINPASSWORDINDEX", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_ALLOWEDCHARACTERTYPES {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_ALLOWEDCHARACTERTYPES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_CANCONTAINUSERID {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_CANCONTAINUSERID", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_CONSECUTIVECHARSALLOWED {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_CONSECUTIVECHARSALLOWED", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_MINIMUMLENGTH {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_MINIMUMLENGTH", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_PASSWORDHISTORYRETENTION {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_PASSWORDHISTORYRETENTION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_REQUIREHOWMANYCHARS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_REQUIREHOWMANYCHARS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_REQUIREHOWMANYLOWERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_REQUIREHOWMANYLOWERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_REQUIREHOWMANYNUMBERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_REQUIREHOWMANYNUMBERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_REQUIREHOWMANYSPECIALS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_REQUIREHOWMANYSPECIALS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_ADMINPASSWORD_REQUIREHOWMANYUPPERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_ADMINPASSWORD_REQUIREHOWMANYUPPERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_AUTHENTICATOR_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_AUTHENTICATOR_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_CELLPHONEPDA {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_CELLPHONEPDA", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_CHANGEPOLICIES {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_CHANGEPOLICIES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_CONSOLETIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_CONSOLETIMEOUT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_COPYPASTEGROUPS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_COPYPASTEGROUPS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_COPYPASTEGROUPS_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_COPYPASTEGROUPS_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_DISTINGUISHEDNAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_DISTINGUISHEDNAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_DOMAINNAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_DOMAINNAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_EMAIL {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_EMAIL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_EMAILDOMAIN {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_EMAILDOMAIN", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_FAILEDLOGINLOCKOUTCOUNT {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_FAILEDLOGINLOCKOUTCOUNT", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_FROMEMAILADDRESS_POLICYSERVER_LOGALERTS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_FROMEMAILADDRESS_POLICYSERVER_LOGALERTS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_HOSTNAME {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_HOSTNAME", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_LDAPAUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_LDAPAUTHENTICATION", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_LEGALNOTICE {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_LEGALNOTICE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_LOGALERTS_POLICYSERVER_LOGALERTS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_LOGALERTS_POLICYSERVER_LOGALERTS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_MESSAGE {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_MESSAGE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_PDA {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_PDA", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_PORTNUMBER {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_PORTNUMBER", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_PREWELCOMELABEL {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_PREWELCOMELABEL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_REMOVEDEVICES {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_REMOVEDEVICES", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_REMOVEDEVICES_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_REMOVEDEVICES_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_REMOVEGROUPS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_REMOVEGROUPS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_REMOVEGROUPS_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_REMOVEGROUPS_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_REMOVEUSERS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_REMOVEUSERS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_REMOVEUSERS_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_REMOVEUSERS_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_REMOVEUSERSFROMENTERPRISE {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_REMOVEUSERSFROMENTERPRISE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_REMOVEUSERSFROMENTERPRISE_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_REMOVEUSERSFROMENTERPRISE_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_SERVERTYPE {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_SERVERTYPE", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_SERVICEPACKDOWNLOAD {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_SERVICEPACKDOWNLOAD", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_SERVICEPACKDOWNLOADBEGINHOUR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_SERVICEPACKDOWNLOADBEGINHOUR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_SERVICEPACKDOWNLOADENDHOUR {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_SERVICEPACKDOWNLOADENDHOUR", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_SMS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_SMS", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_EMAIL {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_EMAIL", resourceCulture);
            }
        }
        
        public static string PolicyIndexName_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_LOGALERTS {
            get {
                return ResourceManager.GetString("PolicyIndexName_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_LOGALERTS", resourceCulture);
            }
        }
    }
}
