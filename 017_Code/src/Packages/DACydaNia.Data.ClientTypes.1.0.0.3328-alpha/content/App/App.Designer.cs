namespace CydaNia.Data.ClientTypes {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class ServerSharedResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ServerSharedResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CydaNia.Data.ClientTypes.ServerSharedResources", typeof(ServerSharedResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AttributeId_NET_Version {
            get {
                return ResourceManager.GetString("AttributeId_NET_Version", resourceCulture);
            }
        }
        
        public static string AttributeIdBytes_Encrypted {
            get {
                return ResourceManager.GetString("AttributeIdBytes_Encrypted", resourceCulture);
            }
        }
        
        public static string AttributeIdCommon_Framework_Build_Number {
            get {
                return ResourceManager.GetString("AttributeIdCommon_Framework_Build_Number", resourceCulture);
            }
        }
        
        public static string AttributeIdDisk_Model {
            get {
                return ResourceManager.GetString("AttributeIdDisk_Model", resourceCulture);
            }
        }
        
        public static string AttributeIdDisk_Name {
            get {
                return ResourceManager.GetString("AttributeIdDisk_Name", resourceCulture);
            }
        }
        
        public static string AttributeIdDisk_Partitions {
            get {
                return ResourceManager.GetString("AttributeIdDisk_Partitions", resourceCulture);
            }
        }
        
        public static string AttributeIdDisk_Size {
            get {
                return ResourceManager.GetString("AttributeIdDisk_Size", resourceCulture);
            }
        }
        
        public static string AttributeIdDomain_Name {
            get {
                return ResourceManager.GetString("AttributeIdDomain_Name", resourceCulture);
            }
        }
        
        public static string AttributeIdDrive_Percent_Encrypted {
            get {
                return ResourceManager.GetString("AttributeIdDrive_Percent_Encrypted", resourceCulture);
            }
        }
        
        public static string AttributeIdEndpointID {
            get {
                return ResourceManager.GetString("AttributeIdEndpointID", resourceCulture);
            }
        }
        
        public static string AttributeIdFileArmor_version {
            get {
                return ResourceManager.GetString("AttributeIdFileArmor_version", resourceCulture);
            }
        }
        
        public static string AttributeIdFixed_Drive_Available_Storage {
            get {
                return ResourceManager.GetString("AttributeIdFixed_Drive_Available_Storage", resourceCulture);
            }
        }
        
        public static string AttributeIdFixed_Drive_Format {
            get {
                return ResourceManager.GetString("AttributeIdFixed_Drive_Format", resourceCulture);
            }
        }
        
        public static string AttributeIdFixed_Drive_Total_Size {
            get {
                return ResourceManager.GetString("AttributeIdFixed_Drive_Total_Size", resourceCulture);
            }
        }
        
        public static string AttributeIdFull_Disk_Encryption_User {
            get {
                return ResourceManager.GetString("AttributeIdFull_Disk_Encryption_User", resourceCulture);
            }
        }
        
        public static string AttributeIdFull_Disk_Encryption_Version {
            get {
                return ResourceManager.GetString("AttributeIdFull_Disk_Encryption_Version", resourceCulture);
            }
        }
        
        public static string AttributeIdHostname {
            get {
                return ResourceManager.GetString("AttributeIdHostname", resourceCulture);
            }
        }
        
        public static string AttributeIdIP_Address {
            get {
                return ResourceManager.GetString("AttributeIdIP_Address", resourceCulture);
            }
        }
        
        public static string AttributeIdLast_Updated_UTC_ {
            get {
                return ResourceManager.GetString("AttributeIdLast_Updated_UTC_", resourceCulture);
            }
        }
        
        public static string AttributeIdLocale {
            get {
                return ResourceManager.GetString("AttributeIdLocale", resourceCulture);
            }
        }
        
        public static string AttributeIdMachine_Name {
            get {
                return ResourceManager.GetString("AttributeIdMachine_Name", resourceCulture);
            }
        }
        
        public static string AttributeIdManufacturer {
            get {
                return ResourceManager.GetString("AttributeIdManufacturer", resourceCulture);
            }
        }
        
        public static string AttributeIdModel {
            get {
                return ResourceManager.GetString("AttributeIdModel", resourceCulture);
            }
        }
        
        public static string AttributeIdOfficeScanID {
            get {
                return ResourceManager.GetString("AttributeIdOfficeScanID", resourceCulture);
            }
        }
        
        public static string AttributeIdOperating_System {
            get {
                return ResourceManager.GetString("AttributeIdOperating_System", resourceCulture);
            }
        }
        
        public static string AttributeIdOperating_System_Name {
            get {
                return ResourceManager.GetString("AttributeIdOperating_System_Name", resourceCulture);
            }
        }
        
        public static string AttributeIdOperating_System_Service_Pack {
            get {
                return ResourceManager.GetString("AttributeIdOperating_System_Service_Pack", resourceCulture);
            }
        }
        
        public static string AttributeIdOperating_System_Version {
            get {
                return ResourceManager.GetString("AttributeIdOperating_System_Version", resourceCulture);
            }
        }
        
        public static string AttributeIdPartition_Scheme {
            get {
                return ResourceManager.GetString("AttributeIdPartition_Scheme", resourceCulture);
            }
        }
        
        public static string AttributeIdPolicyServer_Address {
            get {
                return ResourceManager.GetString("AttributeIdPolicyServer_Address", resourceCulture);
            }
        }
        
        public static string AttributeIdProcessor {
            get {
                return ResourceManager.GetString("AttributeIdProcessor", resourceCulture);
            }
        }
        
        public static string AttributeIdProcessor_Count {
            get {
                return ResourceManager.GetString("AttributeIdProcessor_Count", resourceCulture);
            }
        }
        
        public static string AttributeIdProcessor_Revision {
            get {
                return ResourceManager.GetString("AttributeIdProcessor_Revision", resourceCulture);
            }
        }
        
        public static string AttributeIdTablet_PC {
            get {
                return ResourceManager.GetString("AttributeIdTablet_PC", resourceCulture);
            }
        }
        
        public static string AttributeIdTimeZone {
            get {
                return ResourceManager.GetString("AttributeIdTimeZone", resourceCulture);
            }
        }
        
        public static string AttributeIdTotal_Physical_Memory {
            get {
                return ResourceManager.GetString("AttributeIdTotal_Physical_Memory", resourceCulture);
            }
        }
        
        public static string AttributeIdType {
            get {
                return ResourceManager.GetString("AttributeIdType", resourceCulture);
            }
        }
        
        public static string AttributeIdWindows_Username {
            get {
                return ResourceManager.GetString("AttributeIdWindows_Username", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdAddDeviceInGroup {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdAddDeviceInGroup", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdAddGroup {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdAddGroup", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdAddUserInGroup {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdAddUserInGroup", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdAdministratorUpdatedPolicy {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdAdministratorUpdatedPolicy", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdApplicationEquals {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdApplicationEquals", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdAuditLogMissingMessageIs {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdAuditLogMissingMessageIs", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdAuditLogMissingMessageWas {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdAuditLogMissingMessageWas", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdDeleteGroup {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdDeleteGroup", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdDeviceEquals {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdDeviceEquals", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdDeviceIsDuplicatedOnNewVM {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdDeviceIsDuplicatedOnNewVM", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdDeviceStatusActive {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdDeviceStatusActive", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdGroupIsNotSyncWithADByDistinguishedName {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdGroupIsNotSyncWithADByDistinguishedName", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdGroupIsSyncWithADByDistinguishedName {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdGroupIsSyncWithADByDistinguishedName", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdMessageEquals {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdMessageEquals", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdMove_Disk_Failed {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdMove_Disk_Failed", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdMove_Disk_Successful {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdMove_Disk_Successful", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdNewUserFileFolderKeyWasGeneratedForUser {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdNewUserFileFolderKeyWasGeneratedForUser", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdPolicyIndexEquals {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdPolicyIndexEquals", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdPolicyNameAndValue {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdPolicyNameAndValue", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdRemoveDeviceInGroup {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdRemoveDeviceInGroup", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdRemoveUserInGroup {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdRemoveUserInGroup", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdTmcmEquals {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdTmcmEquals", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserAuthenticationFailed {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserAuthenticationFailed", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserAuthenticationSucceed {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserAuthenticationSucceed", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserEquals {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserEquals", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserIDChangedInADSide {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserIDChangedInADSide", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserIsAllowedToInstallToEnterprise {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserIsAllowedToInstallToEnterprise", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserIsAllowedToInstallToGroup {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserIsAllowedToInstallToGroup", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserIsNotAllowedToInstallToEnterprise {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserIsNotAllowedToInstallToEnterprise", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserIsNotAllowedToInstallToGroup {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserIsNotAllowedToInstallToGroup", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserRemovedFromDeviceDeleted {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserRemovedFromDeviceDeleted", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserRemovedFromDeviceException {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserRemovedFromDeviceException", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserRemovedFromDeviceFrozen {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserRemovedFromDeviceFrozen", resourceCulture);
            }
        }
        
        public static string AuditAdditionalDataIdUserRemovedFromDeviceGroupMembership {
            get {
                return ResourceManager.GetString("AuditAdditionalDataIdUserRemovedFromDeviceGroupMembership", resourceCulture);
            }
        }
        
        public static string AuditMessageAccess_Denied_To_Object {
            get {
                return ResourceManager.GetString("AuditMessageAccess_Denied_To_Object", resourceCulture);
            }
        }
        
        public static string AuditMessageAccess_Request_Aborted_Due_To_Failed_Policy_Integrity_Check {
            get {
                return ResourceManager.GetString("AuditMessageAccess_Request_Aborted_Due_To_Failed_Policy_Integrity_Check", resourceCulture);
            }
        }
        
        public static string AuditMessageAD_User_Synchronization_Complete {
            get {
                return ResourceManager.GetString("AuditMessageAD_User_Synchronization_Complete", resourceCulture);
            }
        }
        
        public static string AuditMessageAD_User_Synchronization_Failed {
            get {
                return ResourceManager.GetString("AuditMessageAD_User_Synchronization_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageAdmin_Authentication_Failed {
            get {
                return ResourceManager.GetString("AuditMessageAdmin_Authentication_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageAdmin_Authentication_Succeeded {
            get {
                return ResourceManager.GetString("AuditMessageAdmin_Authentication_Succeeded", resourceCulture);
            }
        }
        
        public static string AuditMessageAdmin_Password_Reset {
            get {
                return ResourceManager.GetString("AuditMessageAdmin_Password_Reset", resourceCulture);
            }
        }
        
        public static string AuditMessageAdmin_User_Locked_Due_To_Failed_Logins {
            get {
                return ResourceManager.GetString("AuditMessageAdmin_User_Locked_Due_To_Failed_Logins", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Added_Device_To_Group {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Added_Device_To_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Added_Group {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Added_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Added_Policy {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Added_Policy", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Added_User {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Added_User", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Added_User_To_Group {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Added_User_To_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Changed_A_File {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Changed_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Copy_Pasted_Group {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Copy_Pasted_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Created_A_File {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Created_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Deleted_A_File {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Deleted_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Deleted_Device {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Deleted_Device", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Deleted_Group {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Deleted_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Deleted_Policy {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Deleted_Policy", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Deleted_User {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Deleted_User", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Disabled_Application {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Disabled_Application", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Enabled_Application {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Enabled_Application", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_Log_In_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_Log_In_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_Log_In_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_Log_In_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_Log_In_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_Log_In_Using_Remote_Authentication", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_Log_In_Using_Remote_Authentication2 {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_Log_In_Using_Remote_Authentication2", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_Log_In_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_Log_In_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_Log_In_Using_Windows_Credentials {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_Log_In_Using_Windows_Credentials", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_To_Login_Using_Color_Code {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_To_Login_Using_Color_Code", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_To_Login_Using_Domain {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_To_Login_Using_Domain", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_To_Login_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_To_Login_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_To_Login_Using_OCSP {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_To_Login_Using_OCSP", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_To_Login_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_To_Login_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_To_Login_Using_Pin {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_To_Login_Using_Pin", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_To_Login_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_To_Login_Using_Remote_Authentication", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Failed_To_Login_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Failed_To_Login_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Logged_In_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Logged_In_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Logged_In_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Logged_In_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Logged_In_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Logged_In_Using_Remote_Authentication", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Logged_In_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Logged_In_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Logged_In_Using_Windows_Credentials {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Logged_In_Using_Windows_Credentials", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Login_Using_Color_Code {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Login_Using_Color_Code", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Login_Using_Domain {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Login_Using_Domain", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Login_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Login_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Login_Using_OCSP {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Login_Using_OCSP", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Login_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Login_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Login_Using_Pin {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Login_Using_Pin", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Login_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Login_Using_Remote_Authentication", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Login_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Login_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Removed_Device_From_Group {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Removed_Device_From_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Removed_Inactive_Devices_From_Enterprise {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Removed_Inactive_Devices_From_Enterprise", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Removed_Inactive_Users_From_Enterprise {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Removed_Inactive_Users_From_Enterprise", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Removed_User_From_Group {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Removed_User_From_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Renamed_A_File {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Renamed_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Updated_Group {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Updated_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Updated_Policy {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Updated_Policy", resourceCulture);
            }
        }
        
        public static string AuditMessageAdministrator_Updated_User {
            get {
                return ResourceManager.GetString("AuditMessageAdministrator_Updated_User", resourceCulture);
            }
        }
        
        public static string AuditMessageAntiVirus_Files_Updated {
            get {
                return ResourceManager.GetString("AuditMessageAntiVirus_Files_Updated", resourceCulture);
            }
        }
        
        public static string AuditMessageApplication_Error {
            get {
                return ResourceManager.GetString("AuditMessageApplication_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageAudit_Log_Connection_Closed {
            get {
                return ResourceManager.GetString("AuditMessageAudit_Log_Connection_Closed", resourceCulture);
            }
        }
        
        public static string AuditMessageAudit_Log_Connection_Opened {
            get {
                return ResourceManager.GetString("AuditMessageAudit_Log_Connection_Opened", resourceCulture);
            }
        }
        
        public static string AuditMessageAudit_Log_Purged_From_Enterprise {
            get {
                return ResourceManager.GetString("AuditMessageAudit_Log_Purged_From_Enterprise", resourceCulture);
            }
        }
        
        public static string AuditMessageAudit_Log_Record_Integrity_Compromised {
            get {
                return ResourceManager.GetString("AuditMessageAudit_Log_Record_Integrity_Compromised", resourceCulture);
            }
        }
        
        public static string AuditMessageAudit_Log_Record_Integrity_Missing {
            get {
                return ResourceManager.GetString("AuditMessageAudit_Log_Record_Integrity_Missing", resourceCulture);
            }
        }
        
        public static string AuditMessageAudit_Log_Record_Integrity_Validation_Started {
            get {
                return ResourceManager.GetString("AuditMessageAudit_Log_Record_Integrity_Validation_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageAudit_Log_Record_Missing {
            get {
                return ResourceManager.GetString("AuditMessageAudit_Log_Record_Missing", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthentication_Method_Set_To_SmartCard {
            get {
                return ResourceManager.GetString("AuditMessageAuthentication_Method_Set_To_SmartCard", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Changed_A_File {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Changed_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Created_A_File {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Created_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Deleted_A_File {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Deleted_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_Log_In_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_Log_In_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_Log_In_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_Log_In_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_Log_In_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_Log_In_Using_Remote_Authentication", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_Log_In_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_Log_In_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_Log_In_Using_Windows_Credentials {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_Log_In_Using_Windows_Credentials", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_To_Login_Using_Color_Code {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_To_Login_Using_Color_Code", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_To_Login_Using_Domain {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_To_Login_Using_Domain", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_To_Login_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_To_Login_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_To_Login_Using_OCSP {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_To_Login_Using_OCSP", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_To_Login_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_To_Login_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_To_Login_Using_Pin {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_To_Login_Using_Pin", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Failed_To_Login_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_To_Login_Using_Remote_Authentication", resourceCulture);
            }
        }
    }
}
