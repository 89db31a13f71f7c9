/*
 * Exposes policy description texts as static read-only string properties of a partial class, one
 * property per resource key. Every getter passes a string literal equal to its own name, together
 * with the shared resourceCulture, to ResourceManager.GetString, so each read does a fresh lookup
 * and no property stores its result. The keys fall into three prefixed families,
 * PolicyIndexDesc_POLICYSERVER_, PolicyIndexDesc_REMOTENETWORK_ and PolicyIndexDesc_TM_FDE_, and
 * some keys join a base setting to a second segment such as _POLICYSERVER_AUTHENTICATOR or
 * _POLICYSERVER_EMAIL. Because all getters read the same ResourceManager and resourceCulture,
 * changing either of those changes the text every property returns.
 */
namespace CydaNia.Data.ClientTypes {
    public partial class ServerSharedResources {

        /// <summary>
        /// Has a getter and no setter, so calling code can only read this text; it changes only
        /// through the resource data or the culture used for the lookup.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_REMOVEDEVICES {
            get {
                // The key is this literal, not the property name, so renaming the property leaves
                // the lookup unchanged but breaks callers using the old name, while editing only
                // the literal makes the lookup miss the resource entry.
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_REMOVEDEVICES", resourceCulture);
            }
        }

        /// <summary>
        /// A separate key from PolicyIndexDesc_POLICYSERVER_REMOVEDEVICES, because the trailing
        /// _POLICYSERVER_AUTHENTICATOR segment is part of the key; the two entries can hold
        /// different text, and editing one leaves the other as it was.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_REMOVEDEVICES_POLICYSERVER_AUTHENTICATOR {
            get {
                // Each read calls GetString again with the value resourceCulture holds at that
                // moment, so if resourceCulture is reassigned between two reads, the second read
                // returns the text for the new culture.
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_REMOVEDEVICES_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }

        /// <summary>
        /// Base key for REMOVEGROUPS; no code here links it to its _POLICYSERVER_AUTHENTICATOR
        /// partner below, so callers choose between the two texts by choosing the property.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_REMOVEGROUPS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_REMOVEGROUPS", resourceCulture);
            }
        }

        /// <summary>
        /// Follows the same pattern as the REMOVEDEVICES pair, a base key plus a key ending in
        /// _POLICYSERVER_AUTHENTICATOR, each looked up by its full name with no fallback from one
        /// to the other.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_REMOVEGROUPS_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_REMOVEGROUPS_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }

        /// <summary>
        /// REMOVEUSERS and REMOVEUSERSFROMENTERPRISE are different keys; the longer name is matched
        /// as a whole string, so neither lookup ever returns the other's text.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_REMOVEUSERS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_REMOVEUSERS", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_POLICYSERVER_REMOVEUSERS_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_REMOVEUSERS_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry, not built from REMOVEUSERS plus a suffix; a change to the REMOVEUSERS
        /// text does not reach this property.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_REMOVEUSERSFROMENTERPRISE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_REMOVEUSERSFROMENTERPRISE", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_POLICYSERVER_REMOVEUSERSFROMENTERPRISE_POLICYSERVER_AUTHENTICATOR {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_REMOVEUSERSFROMENTERPRISE_POLICYSERVER_AUTHENTICATOR", resourceCulture);
            }
        }

        /// <summary>
        /// A plain one-segment key under the POLICYSERVER prefix; it has no paired variant among
        /// these properties.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_SERVERTYPE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SERVERTYPE", resourceCulture);
            }
        }

        /// <summary>
        /// SERVICEPACKDOWNLOAD and its BEGINHOUR and ENDHOUR keys are three independent lookups;
        /// nothing in this class ties the texts together.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_SERVICEPACKDOWNLOAD {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SERVICEPACKDOWNLOAD", resourceCulture);
            }
        }

        /// <summary>
        /// The begin and end hour descriptions are kept apart, so any relation between them, such
        /// as one naming the other, lives only in the resource text itself.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_SERVICEPACKDOWNLOADBEGINHOUR {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SERVICEPACKDOWNLOADBEGINHOUR", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_POLICYSERVER_SERVICEPACKDOWNLOADENDHOUR {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SERVICEPACKDOWNLOADENDHOUR", resourceCulture);
            }
        }

        /// <summary>
        /// Base key for SMS; the SMTPSERVERNAME key ending in _POLICYSERVER_SMS is a different
        /// entry and is not reached through this property.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_SMS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SMS", resourceCulture);
            }
        }

        /// <summary>
        /// The four SMTPSERVERNAME keys share a base and differ only in their last segment, EMAIL,
        /// LOGALERTS, SMS or WELCOMEMESSAGE; adding another variant needs both a new resource entry
        /// and a new property shaped like these.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_EMAIL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_EMAIL", resourceCulture);
            }
        }

        /// <summary>
        /// Matched as one full string, so the LOGALERTS segment must appear in both the literal and
        /// the resource entry for the lookup to succeed.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_LOGALERTS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_LOGALERTS", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_SMS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_SMS", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_WELCOMEMESSAGE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SMTPSERVERNAME_POLICYSERVER_WELCOMEMESSAGE", resourceCulture);
            }
        }

        /// <summary>
        /// SOURCEEMAIL has two variants, one ending in _POLICYSERVER_PDA and one ending in
        /// _POLICYSERVER_WELCOMEMESSAGE, and each is a separate lookup.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_SOURCEEMAIL_POLICYSERVER_PDA {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SOURCEEMAIL_POLICYSERVER_PDA", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_POLICYSERVER_SOURCEEMAIL_POLICYSERVER_WELCOMEMESSAGE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SOURCEEMAIL_POLICYSERVER_WELCOMEMESSAGE", resourceCulture);
            }
        }

        /// <summary>
        /// SUBJECT pairs with the EMAIL and WELCOMEMESSAGE segments in the same way as
        /// SMTPSERVERNAME, each key holding its own text.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_SUBJECT_POLICYSERVER_EMAIL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SUBJECT_POLICYSERVER_EMAIL", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_POLICYSERVER_SUBJECT_POLICYSERVER_WELCOMEMESSAGE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_SUBJECT_POLICYSERVER_WELCOMEMESSAGE", resourceCulture);
            }
        }

        /// <summary>
        /// TETHEREDPDA is a one-segment key and differs from the keys that end in
        /// _POLICYSERVER_PDA; those are never returned here.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_TETHEREDPDA {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_TETHEREDPDA", resourceCulture);
            }
        }

        /// <summary>
        /// WELCOMEMESSAGE combined with the PDA segment; it is not the same key as the base
        /// WELCOMEMESSAGE texts used elsewhere under POLICYSERVER.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_WELCOMEMESSAGE_POLICYSERVER_PDA {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_WELCOMEMESSAGE_POLICYSERVER_PDA", resourceCulture);
            }
        }

        /// <summary>
        /// Both the base and the second segment are WELCOMEMESSAGE here; the key is still matched
        /// whole, so the repeated segment must be kept in the literal and in the resource entry
        /// alike.
        /// </summary>
        public static string PolicyIndexDesc_POLICYSERVER_WELCOMEMESSAGE_POLICYSERVER_WELCOMEMESSAGE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_POLICYSERVER_WELCOMEMESSAGE_POLICYSERVER_WELCOMEMESSAGE", resourceCulture);
            }
        }

        /// <summary>
        /// First key of the REMOTENETWORK family; these getters do the same per-read lookup as the
        /// POLICYSERVER ones and use the same resourceCulture.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_CRL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_CRL", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_DESCRIPTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_DESCRIPTION", resourceCulture);
            }
        }

        /// <summary>
        /// DNS and DNSFLAG are separate keys, so the description of the DNS setting and of its flag
        /// can be edited independently.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_DNS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_DNS", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_DNSFLAG {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_DNSFLAG", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_GWAUTH {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_GWAUTH", resourceCulture);
            }
        }

        /// <summary>
        /// GWIP and GWIPALT are distinct entries; this code does not fall back from one to the
        /// other if a text is missing.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_GWIP {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_GWIP", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_GWIPALT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_GWIPALT", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_GWTYPE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_GWTYPE", resourceCulture);
            }
        }

        /// <summary>
        /// IDENTITY, IDENTITYFILE, IDENTITYPASSWORD and IDENTITYTYPE are four separate lookups
        /// sharing only a prefix in their names.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_IDENTITY {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IDENTITY", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IDENTITYFILE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IDENTITYFILE", resourceCulture);
            }
        }

        /// <summary>
        /// Returns a description string fetched by key; no stored setting value passes through this
        /// property.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_IDENTITYPASSWORD {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IDENTITYPASSWORD", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IDENTITYTYPE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IDENTITYTYPE", resourceCulture);
            }
        }

        /// <summary>
        /// Base key of the IKE group; IKEAUTHENTICATION, IKEENCRYPTION, IKEGROUP, IKELT and IKEPRF
        /// follow as independent entries.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_IKE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IKE", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IKEAUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IKEAUTHENTICATION", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IKEENCRYPTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IKEENCRYPTION", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IKEGROUP {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IKEGROUP", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IKELT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IKELT", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IKEPRF {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IKEPRF", resourceCulture);
            }
        }

        /// <summary>
        /// Base key of the IPSEC group, whose AUTHENTICATION, ENCRYPTION, GROUP and LT keys have
        /// the same shape as the IKE ones but are separate entries with their own text.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_IPSEC {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IPSEC", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IPSECAUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IPSECAUTHENTICATION", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IPSECENCRYPTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IPSECENCRYPTION", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IPSECGROUP {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IPSECGROUP", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_IPSECLT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_IPSECLT", resourceCulture);
            }
        }

        /// <summary>
        /// LOCALAUTH, LOCALID, LOCALPSK and the LOCALXA keys each resolve on their own; editing one
        /// resource entry affects only the property with that exact key.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_LOCALAUTH {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_LOCALAUTH", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_LOCALID {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_LOCALID", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_LOCALPSK {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_LOCALPSK", resourceCulture);
            }
        }

        /// <summary>
        /// Key names are used exactly as written; the literal and the resource entry must match
        /// character for character.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_LOCALXANM {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_LOCALXANM", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_LOCALXAPW {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_LOCALXAPW", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_LOCALXATYPE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_LOCALXATYPE", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_PFSFLAG {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_PFSFLAG", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_RETRIES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_RETRIES", resourceCulture);
            }
        }

        /// <summary>
        /// SUBNET, SUBNETADDRESS and SUBNETNETMASK are three separate keys; the shorter name is not
        /// a prefix match for the longer ones.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_SUBNET {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_SUBNET", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_SUBNETADDRESS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_SUBNETADDRESS", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_SUBNETNETMASK {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_SUBNETNETMASK", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_TIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_TIMEOUT", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_TRUSTED {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_TRUSTED", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_REMOTENETWORK_WINS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_WINS", resourceCulture);
            }
        }

        /// <summary>
        /// Last key of the REMOTENETWORK family; the TM_FDE keys that follow use the same lookup
        /// with a different prefix.
        /// </summary>
        public static string PolicyIndexDesc_REMOTENETWORK_XAUTH {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_REMOTENETWORK_XAUTH", resourceCulture);
            }
        }

        /// <summary>
        /// First key of the TM_FDE family, and a different entry from PPCACCOUNTLOCKOUTACTION
        /// further down, although the names overlap.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_ACCOUNTLOCKOUTACTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ACCOUNTLOCKOUTACTION", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ACCOUNTLOCKOUTPERIOD {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ACCOUNTLOCKOUTPERIOD", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ALLOWAUTODEVICEASSIGNMENT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ALLOWAUTODEVICEASSIGNMENT", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ALLOWEDAUTHENTICATIONMETHODS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ALLOWEDAUTHENTICATIONMETHODS", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ALLOWEDCHARACTERTYPES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ALLOWEDCHARACTERTYPES", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ALLOWEMERGENCYCALL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ALLOWEMERGENCYCALL", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ALLOWUSERRECOVERY {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ALLOWUSERRECOVERY", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ALLOWUSERTOCHANGEWIFI {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ALLOWUSERTOCHANGEWIFI", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ALLOWUSERTOUNINSTALL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ALLOWUSERTOUNINSTALL", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_CANCONTAINUSERID {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_CANCONTAINUSERID", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_CASESENSITIVE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_CASESENSITIVE", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_CHANGEPASSWORDEVERY {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_CHANGEPASSWORDEVERY", resourceCulture);
            }
        }

        /// <summary>
        /// CLIENT_ALL and CLIENT_CLIENT are separate keys; the repeated CLIENT segment is part of
        /// the second key and must be kept in its literal.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_CLIENT_ALL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_CLIENT_ALL", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_CLIENT_CLIENT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_CLIENT_CLIENT", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_COMMON {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_COMMON", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_CONSECUTIVECHARSALLOWED {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_CONSECUTIVECHARSALLOWED", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_DEADMANSWITCH {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_DEADMANSWITCH", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_DEVICELOCKEDACTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_DEVICELOCKEDACTION", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_DOMAINAUTHENTICATION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_DOMAINAUTHENTICATION", resourceCulture);
            }
        }

        /// <summary>
        /// Spelled ENABLETOCHANGBANNER, unlike ENABLETOCHANGEBGCOLOR below; the lookup only
        /// succeeds if the resource entry uses this exact spelling.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_ENABLETOCHANGBANNER {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ENABLETOCHANGBANNER", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ENABLETOCHANGEBGCOLOR {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ENABLETOCHANGEBGCOLOR", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ENCRYPTDEVICE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ENCRYPTDEVICE", resourceCulture);
            }
        }

        /// <summary>
        /// ENCRYPTION_ALL, _CLIENT, _KEYSIZE, _ONLYUSEDSPACE and _PPC form one group, while
        /// ENCRYPTIONKEYUSED, with no underscore, is a separate key outside it.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_ENCRYPTION_ALL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ENCRYPTION_ALL", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ENCRYPTION_CLIENT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ENCRYPTION_CLIENT", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ENCRYPTION_KEYSIZE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ENCRYPTION_KEYSIZE", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ENCRYPTION_ONLYUSEDSPACE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ENCRYPTION_ONLYUSEDSPACE", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_ENCRYPTION_PPC {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ENCRYPTION_PPC", resourceCulture);
            }
        }

        /// <summary>
        /// ENCRYPTIONKEYUSED is matched as written, with no underscore after ENCRYPTION, so it
        /// never resolves to the ENCRYPTION_KEYSIZE text.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_ENCRYPTIONKEYUSED {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_ENCRYPTIONKEYUSED", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_FAILEDATTEMPTSALLOWED {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_FAILEDATTEMPTSALLOWED", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_IFFOUND {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_IFFOUND", resourceCulture);
            }
        }

        /// <summary>
        /// LEGALNOTICE, LEGALNOTICEDISPLAYTIME and LEGALNOTICETEXT are three lookups; the display
        /// time and text descriptions come from their own entries, not from this one.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_LEGALNOTICE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LEGALNOTICE", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_LEGALNOTICEDISPLAYTIME {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LEGALNOTICEDISPLAYTIME", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_LEGALNOTICETEXT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LEGALNOTICETEXT", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_LOCKDEVICETIMEDELAY {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LOCKDEVICETIMEDELAY", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_LOGFILESIZE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LOGFILESIZE", resourceCulture);
            }
        }

        /// <summary>
        /// The LOGGING keys end in CLIENT or PPC, and each suffix selects its own entry.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_LOGGING_CLIENT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LOGGING_CLIENT", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_LOGGING_PPC {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LOGGING_PPC", resourceCulture);
            }
        }

        /// <summary>
        /// LOGIN_ALL, LOGIN_CLIENT and LOGIN_PPC follow the same ALL, CLIENT and PPC suffix pattern
        /// as the ENCRYPTION and PASSWORD groups, each suffix selecting its own entry.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_LOGIN_ALL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LOGIN_ALL", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_LOGIN_CLIENT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LOGIN_CLIENT", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_LOGIN_PPC {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LOGIN_PPC", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_LOGINBANNER {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_LOGINBANNER", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_METHOD {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_METHOD", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_MINIMUMLENGTH {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_MINIMUMLENGTH", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_NUMBEROFQUESTIONS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_NUMBEROFQUESTIONS", resourceCulture);
            }
        }

        /// <summary>
        /// Start of the OCSP keys; the certificate status actions for expired, revoked and unknown
        /// certificates are three separate entries below.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_OCSPCACERTIFICATES {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_OCSPCACERTIFICATES", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_OCSPEXPIREDCERTIFICATESTATUSACTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_OCSPEXPIREDCERTIFICATESTATUSACTION", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_OCSPGRACE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_OCSPGRACE", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_OCSPRESPONDERCERTIFICATE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_OCSPRESPONDERCERTIFICATE", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_OCSPRESPONDERS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_OCSPRESPONDERS", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_OCSPRESPONDERURL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_OCSPRESPONDERURL", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_OCSPREVOKEDCERTIFICATESTATUSACTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_OCSPREVOKEDCERTIFICATESTATUSACTION", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_OCSPSHOWSUCCESS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_OCSPSHOWSUCCESS", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_OCSPUNKNOWNCERTIFICATESTATUSACTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_OCSPUNKNOWNCERTIFICATESTATUSACTION", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_OCSPVALIDATION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_OCSPVALIDATION", resourceCulture);
            }
        }

        /// <summary>
        /// PASSWORD_ALL, PASSWORD_CLIENT and PASSWORD_PPC are distinct keys, and
        /// PASSWORDHISTORYRETENTION is another separate entry, despite the shared start of the
        /// names.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PASSWORD_ALL {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PASSWORD_ALL", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_PASSWORD_CLIENT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PASSWORD_CLIENT", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_PASSWORD_PPC {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PASSWORD_PPC", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_PASSWORDHISTORYRETENTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PASSWORDHISTORYRETENTION", resourceCulture);
            }
        }

        /// <summary>
        /// PC and PPC are different keys; the shorter one is not a prefix lookup for PPC or the
        /// PPC-prefixed keys.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PC {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PC", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_PERSONALCHALLENGE {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PERSONALCHALLENGE", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_PPC {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPC", resourceCulture);
            }
        }

        /// <summary>
        /// PPCACCOUNTLOCKOUTACTION is its own key, separate from TM_FDE_ACCOUNTLOCKOUTACTION, so
        /// the two lockout descriptions can differ.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PPCACCOUNTLOCKOUTACTION {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCACCOUNTLOCKOUTACTION", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_PPCAUTHENTICATIONMETHODS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCAUTHENTICATIONMETHODS", resourceCulture);
            }
        }

        public static string PolicyIndexDesc_TM_FDE_PPCDEVICETIMEOUT {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCDEVICETIMEOUT", resourceCulture);
            }
        }

        /// <summary>
        /// Last property here; a new key added after it needs a matching resource entry and a
        /// literal that equals the property name, as every getter above has.
        /// </summary>
        public static string PolicyIndexDesc_TM_FDE_PPCENCRYPTAPPOINTMENTS {
            get {
                return ResourceManager.GetString("PolicyIndexDesc_TM_FDE_PPCENCRYPTAPPOINTMENTS", resourceCulture);
            }
        }
    }
}
