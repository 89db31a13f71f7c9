namespace CydaNia.Data.ClientTypes {
    public partial class ServerSharedResources {
        
        public static string AuditMessageLog_Message {
            get {
                return ResourceManager.GetString("AuditMessageLog_Message", resourceCulture);
            }
        }
        
        public static string AuditMessageMounted_Encrypted_Partition {
            get {
                return ResourceManager.GetString("AuditMessageMounted_Encrypted_Partition", resourceCulture);
            }
        }
        
        public static string AuditMessageMove_Disk_Failed {
            get {
                return ResourceManager.GetString("AuditMessageMove_Disk_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageMove_Disk_Successful {
            get {
                return ResourceManager.GetString("AuditMessageMove_Disk_Successful", resourceCulture);
            }
        }
        
        public static string AuditMessageNetmask_Changed {
            get {
                return ResourceManager.GetString("AuditMessageNetmask_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessageNetwork_Administration_Accessed {
            get {
                return ResourceManager.GetString("AuditMessageNetwork_Administration_Accessed", resourceCulture);
            }
        }
        
        public static string AuditMessageNetwork_Administration_Error {
            get {
                return ResourceManager.GetString("AuditMessageNetwork_Administration_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageNot_Recorded {
            get {
                return ResourceManager.GetString("AuditMessageNot_Recorded", resourceCulture);
            }
        }
        
        public static string AuditMessageObject_Clean {
            get {
                return ResourceManager.GetString("AuditMessageObject_Clean", resourceCulture);
            }
        }
        
        public static string AuditMessageObject_Cleaned {
            get {
                return ResourceManager.GetString("AuditMessageObject_Cleaned", resourceCulture);
            }
        }
        
        public static string AuditMessageObject_Corrupt {
            get {
                return ResourceManager.GetString("AuditMessageObject_Corrupt", resourceCulture);
            }
        }
        
        public static string AuditMessageObject_Deleted {
            get {
                return ResourceManager.GetString("AuditMessageObject_Deleted", resourceCulture);
            }
        }
        
        public static string AuditMessageObject_Disinfected {
            get {
                return ResourceManager.GetString("AuditMessageObject_Disinfected", resourceCulture);
            }
        }
        
        public static string AuditMessageObject_Quarantined {
            get {
                return ResourceManager.GetString("AuditMessageObject_Quarantined", resourceCulture);
            }
        }
        
        public static string AuditMessageObject_Scan_Cancelled {
            get {
                return ResourceManager.GetString("AuditMessageObject_Scan_Cancelled", resourceCulture);
            }
        }
        
        public static string AuditMessageObject_Scan_Completed {
            get {
                return ResourceManager.GetString("AuditMessageObject_Scan_Completed", resourceCulture);
            }
        }
        
        public static string AuditMessageObject_Scan_Requested {
            get {
                return ResourceManager.GetString("AuditMessageObject_Scan_Requested", resourceCulture);
            }
        }
        
        public static string AuditMessageObject_Suspicious {
            get {
                return ResourceManager.GetString("AuditMessageObject_Suspicious", resourceCulture);
            }
        }
        
        public static string AuditMessageOCSP_Certificate_Status_Good {
            get {
                return ResourceManager.GetString("AuditMessageOCSP_Certificate_Status_Good", resourceCulture);
            }
        }
        
        public static string AuditMessageOCSP_Certificate_Status_Revoked {
            get {
                return ResourceManager.GetString("AuditMessageOCSP_Certificate_Status_Revoked", resourceCulture);
            }
        }
        
        public static string AuditMessageOCSP_Certificate_Status_Unknown {
            get {
                return ResourceManager.GetString("AuditMessageOCSP_Certificate_Status_Unknown", resourceCulture);
            }
        }
        
        public static string AuditMessageOriginal_MBR_Restoration_Error {
            get {
                return ResourceManager.GetString("AuditMessageOriginal_MBR_Restoration_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageOriginal_MBR_Restored {
            get {
                return ResourceManager.GetString("AuditMessageOriginal_MBR_Restored", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_Device_Attributes_Received {
            get {
                return ResourceManager.GetString("AuditMessageOTA_Device_Attributes_Received", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_Device_Backup {
            get {
                return ResourceManager.GetString("AuditMessageOTA_Device_Backup", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_Device_Killed {
            get {
                return ResourceManager.GetString("AuditMessageOTA_Device_Killed", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_Device_Restore {
            get {
                return ResourceManager.GetString("AuditMessageOTA_Device_Restore", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_Device_Restricted {
            get {
                return ResourceManager.GetString("AuditMessageOTA_Device_Restricted", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_Directory_Listing_Received {
            get {
                return ResourceManager.GetString("AuditMessageOTA_Directory_Listing_Received", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_Install_Completed {
            get {
                return ResourceManager.GetString("AuditMessageOTA_Install_Completed", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_Install_Started {
            get {
                return ResourceManager.GetString("AuditMessageOTA_Install_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_Object_Missing_or_Corrupt {
            get {
                return ResourceManager.GetString("AuditMessageOTA_Object_Missing_or_Corrupt", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_SMS_Message_Sent {
            get {
                return ResourceManager.GetString("AuditMessageOTA_SMS_Message_Sent", resourceCulture);
            }
        }
        
        public static string AuditMessageOTA_Sync_Successful {
            get {
                return ResourceManager.GetString("AuditMessageOTA_Sync_Successful", resourceCulture);
            }
        }
        
        public static string AuditMessagePalm_Encryption_Error {
            get {
                return ResourceManager.GetString("AuditMessagePalm_Encryption_Error", resourceCulture);
            }
        }
        
        public static string AuditMessagePalm_Policy_Database_is_missing {
            get {
                return ResourceManager.GetString("AuditMessagePalm_Policy_Database_is_missing", resourceCulture);
            }
        }
        
        public static string AuditMessagePalmVirusDefense {
            get {
                return ResourceManager.GetString("AuditMessagePalmVirusDefense", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Attempts_Exceeded {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Attempts_Exceeded", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failed {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Alphabet_Characters_Are_Not_Permitted {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Alphabet_Characters_Are_Not_Permitted", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Empty_Password {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Empty_Password", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Entered_Password_Does_Not_Meet_The_Minimum_Length_Requirements {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Entered_Password_Does_Not_Meet_The_Minimum_Length" +
                    "_Requirements", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Entered_Password_Is_The_Same_As_The_Current_Password {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Entered_Password_Is_The_Same_As_The_Current_Passw" +
                    "ord", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Internal_Error {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Internal_Error", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Numeric_Characters_Are_Not_Permitted {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Numeric_Characters_Are_Not_Permitted", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Password_Contains_Too_Many_Consecutive_Characters {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Password_Contains_Too_Many_Consecutive_Characters" +
                    "", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Password_Contains_User_Name {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Password_Contains_User_Name", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Password_Does_Not_Contain_Enough_Characters {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Password_Does_Not_Contain_Enough_Characters", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Password_Does_Not_Contain_Enough_Numbers {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Password_Does_Not_Contain_Enough_Numbers", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Password_Does_Not_Contain_Enough_Special_Characters {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Password_Does_Not_Contain_Enough_Special_Character" +
                    "s", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Password_Has_Already_Been_Used {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Password_Has_Already_Been_Used", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Passwords_Do_Not_Match {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Passwords_Do_Not_Match", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Failure_Special_Ccharacters_Are_Not_Permitted {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Failure_Special_Ccharacters_Are_Not_Permitted", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Change_Succeeded {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Change_Succeeded", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Reset_to_ColorCode {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Reset_to_ColorCode", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Reset_To_Domain {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Reset_To_Domain", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Reset_To_Domain2 {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Reset_To_Domain2", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Reset_To_Fixed {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Reset_To_Fixed", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Reset_To_Fixed2 {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Reset_To_Fixed2", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Reset_To_Fixed3 {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Reset_To_Fixed3", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Reset_to_PIN {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Reset_to_PIN", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Reset_To_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Reset_To_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessagePassword_Reset_To_Smart_Card2 {
            get {
                return ResourceManager.GetString("AuditMessagePassword_Reset_To_Smart_Card2", resourceCulture);
            }
        }
        
        public static string AuditMessagePDA_To_Desktop_Sync_Authentication_Failed {
            get {
                return ResourceManager.GetString("AuditMessagePDA_To_Desktop_Sync_Authentication_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessagePIN_Change_Failure_Empty_PIN {
            get {
                return ResourceManager.GetString("AuditMessagePIN_Change_Failure_Empty_PIN", resourceCulture);
            }
        }
        
        public static string AuditMessagePIN_Change_Failure_Entered_PIN_Does_Not_Meet_Minimum_Length_Requirements {
            get {
                return ResourceManager.GetString("AuditMessagePIN_Change_Failure_Entered_PIN_Does_Not_Meet_Minimum_Length_Requirements", resourceCulture);
            }
        }
        
        public static string AuditMessagePIN_Change_Failure_Entered_PIN_Is_The_Same_As_The_Current_PIN {
            get {
                return ResourceManager.GetString("AuditMessagePIN_Change_Failure_Entered_PIN_Is_The_Same_As_The_Current_PIN", resourceCulture);
            }
        }
        
        public static string AuditMessagePIN_Change_Failure_Internal_Error {
            get {
                return ResourceManager.GetString("AuditMessagePIN_Change_Failure_Internal_Error", resourceCulture);
            }
        }
        
        public static string AuditMessagePIN_Change_Failure_PIN_Contains_Username {
            get {
                return ResourceManager.GetString("AuditMessagePIN_Change_Failure_PIN_Contains_Username", resourceCulture);
            }
        }
        
        public static string AuditMessagePIN_Change_Failure_PIN_Has_Already_Been_Used {
            get {
                return ResourceManager.GetString("AuditMessagePIN_Change_Failure_PIN_Has_Already_Been_Used", resourceCulture);
            }
        }
        
        public static string AuditMessagePIN_Change_Failure_PINs_Do_Not_Match {
            get {
                return ResourceManager.GetString("AuditMessagePIN_Change_Failure_PINs_Do_Not_Match", resourceCulture);
            }
        }
        
        public static string AuditMessagePIN_Change_Failure_PINs_Do_Not_Match2 {
            get {
                return ResourceManager.GetString("AuditMessagePIN_Change_Failure_PINs_Do_Not_Match2", resourceCulture);
            }
        }
        
        public static string AuditMessagePolicy_Change_Failed {
            get {
                return ResourceManager.GetString("AuditMessagePolicy_Change_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessagePolicy_Request_Aborted_Due_To_Failed_Policy_Integrity_Check {
            get {
                return ResourceManager.GetString("AuditMessagePolicy_Request_Aborted_Due_To_Failed_Policy_Integrity_Check", resourceCulture);
            }
        }
        
        public static string AuditMessagePolicy_Updates_Applied {
            get {
                return ResourceManager.GetString("AuditMessagePolicy_Updates_Applied", resourceCulture);
            }
        }
        
        public static string AuditMessagePolicy_Value_Integrity_Check_Failed {
            get {
                return ResourceManager.GetString("AuditMessagePolicy_Value_Integrity_Check_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessagePolicyServer_Address_Changed {
            get {
                return ResourceManager.GetString("AuditMessagePolicyServer_Address_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessagePolicyServer_Managed_By_TMCM {
            get {
                return ResourceManager.GetString("AuditMessagePolicyServer_Managed_By_TMCM", resourceCulture);
            }
        }
        
        public static string AuditMessagePolicyServer_Not_Managed_By_TMCM {
            get {
                return ResourceManager.GetString("AuditMessagePolicyServer_Not_Managed_By_TMCM", resourceCulture);
            }
        }
        
        public static string AuditMessagePolicyServer_Port_Number_Changed {
            get {
                return ResourceManager.GetString("AuditMessagePolicyServer_Port_Number_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessagePolicyServer_Update_Applied {
            get {
                return ResourceManager.GetString("AuditMessagePolicyServer_Update_Applied", resourceCulture);
            }
        }
        
        public static string AuditMessagePPC_Database_Encryption_Error {
            get {
                return ResourceManager.GetString("AuditMessagePPC_Database_Encryption_Error", resourceCulture);
            }
        }
        
        public static string AuditMessagePPC_Device_Encryption_Changed {
            get {
                return ResourceManager.GetString("AuditMessagePPC_Device_Encryption_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessagePPCVirusDefense {
            get {
                return ResourceManager.GetString("AuditMessagePPCVirusDefense", resourceCulture);
            }
        }
        
        public static string AuditMessagePrimary_Action_Enforced_Due_To_No_PS_Connection {
            get {
                return ResourceManager.GetString("AuditMessagePrimary_Action_Enforced_Due_To_No_PS_Connection", resourceCulture);
            }
        }
        
        public static string AuditMessageProduct_Uninstall {
            get {
                return ResourceManager.GetString("AuditMessageProduct_Uninstall", resourceCulture);
            }
        }
        
        public static string AuditMessageProduct_Uninstall_Denied_By_Policy {
            get {
                return ResourceManager.GetString("AuditMessageProduct_Uninstall_Denied_By_Policy", resourceCulture);
            }
        }
        
        public static string AuditMessageRecovery_Console_Accessed {
            get {
                return ResourceManager.GetString("AuditMessageRecovery_Console_Accessed", resourceCulture);
            }
        }
        
        public static string AuditMessageRecovery_Console_Error {
            get {
                return ResourceManager.GetString("AuditMessageRecovery_Console_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageRegistered_SmartCard {
            get {
                return ResourceManager.GetString("AuditMessageRegistered_SmartCard", resourceCulture);
            }
        }
        
        public static string AuditMessageReinstallation_Of_FDE_SED_Failed {
            get {
                return ResourceManager.GetString("AuditMessageReinstallation_Of_FDE_SED_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageReinstallation_Of_FDEAzure_Failed {
            get {
                return ResourceManager.GetString("AuditMessageReinstallation_Of_FDEAzure_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageReinstallation_Of_FDEAzure_Was_Successful {
            get {
                return ResourceManager.GetString("AuditMessageReinstallation_Of_FDEAzure_Was_Successful", resourceCulture);
            }
        }
        
        public static string AuditMessageRemovable_Media_Blocked {
            get {
                return ResourceManager.GetString("AuditMessageRemovable_Media_Blocked", resourceCulture);
            }
        }
        
        public static string AuditMessageRemovable_Media_Created_And_Covered_Folders {
            get {
                return ResourceManager.GetString("AuditMessageRemovable_Media_Created_And_Covered_Folders", resourceCulture);
            }
        }
        
        public static string AuditMessageRemovable_Media_Device_Was_Fully_Encrypted {
            get {
                return ResourceManager.GetString("AuditMessageRemovable_Media_Device_Was_Fully_Encrypted", resourceCulture);
            }
        }
        
        public static string AuditMessageRemovable_Media_Folder_Was_Created_And_Covered {
            get {
                return ResourceManager.GetString("AuditMessageRemovable_Media_Folder_Was_Created_And_Covered", resourceCulture);
            }
        }
        
        public static string AuditMessageRemovable_Media_Scan_Cancelled {
            get {
                return ResourceManager.GetString("AuditMessageRemovable_Media_Scan_Cancelled", resourceCulture);
            }
        }
        
        public static string AuditMessageRemovable_Media_Scan_Completed {
            get {
                return ResourceManager.GetString("AuditMessageRemovable_Media_Scan_Completed", resourceCulture);
            }
        }
        
        public static string AuditMessageRemovable_Media_Scan_Requested {
            get {
                return ResourceManager.GetString("AuditMessageRemovable_Media_Scan_Requested", resourceCulture);
            }
        }
        
        public static string AuditMessageRemovable_Media_Was_Fully_Encrypted {
            get {
                return ResourceManager.GetString("AuditMessageRemovable_Media_Was_Fully_Encrypted", resourceCulture);
            }
        }
        
        public static string AuditMessageRepaired_Infected_File {
            get {
                return ResourceManager.GetString("AuditMessageRepaired_Infected_File", resourceCulture);
            }
        }
        
        public static string AuditMessageReset_Password_Error {
            get {
                return ResourceManager.GetString("AuditMessageReset_Password_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageRestored_Native_OS_MBR {
            get {
                return ResourceManager.GetString("AuditMessageRestored_Native_OS_MBR", resourceCulture);
            }
        }
        
        public static string AuditMessageRestored_EVDABEX_MBR {
            get {
                return ResourceManager.GetString("AuditMessageRestored_EVDABEX_MBR", resourceCulture);
            }
        }
        
        public static string AuditMessageScratchspace_Corruption {
            get {
                return ResourceManager.GetString("AuditMessageScratchspace_Corruption", resourceCulture);
            }
        }
        
        public static string AuditMessageScratchspace_Repair_Failed {
            get {
                return ResourceManager.GetString("AuditMessageScratchspace_Repair_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageScratchspace_Repair_Success {
            get {
                return ResourceManager.GetString("AuditMessageScratchspace_Repair_Success", resourceCulture);
            }
        }
        
        public static string AuditMessageSecondary_Action_Enforced_Due_To_No_PS_Connection {
            get {
                return ResourceManager.GetString("AuditMessageSecondary_Action_Enforced_Due_To_No_PS_Connection", resourceCulture);
            }
        }
        
        public static string AuditMessageSecurity_Violation {
            get {
                return ResourceManager.GetString("AuditMessageSecurity_Violation", resourceCulture);
            }
        }
        
        public static string AuditMessageSelfHelp_Password_Change_Failure_Invalid_Response_To_Personal_Challenge {
            get {
                return ResourceManager.GetString("AuditMessageSelfHelp_Password_Change_Failure_Invalid_Response_To_Personal_Challenge", resourceCulture);
            }
        }
        
        public static string AuditMessageShortScratch_Corruption {
            get {
                return ResourceManager.GetString("AuditMessageShortScratch_Corruption", resourceCulture);
            }
        }
        
        public static string AuditMessageShortScratch_Repair_Failed {
            get {
                return ResourceManager.GetString("AuditMessageShortScratch_Repair_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageShortScratch_Repair_Success {
            get {
                return ResourceManager.GetString("AuditMessageShortScratch_Repair_Success", resourceCulture);
            }
        }
        
        public static string AuditMessageSkipping_Infected_File_Repair_Unsupported {
            get {
                return ResourceManager.GetString("AuditMessageSkipping_Infected_File_Repair_Unsupported", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_ColorCode_Login {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_ColorCode_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_Fixed_Password_Change {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_Fixed_Password_Change", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_Fixed_Password_Login {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_Fixed_Password_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_Installation {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_Installation", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_Login {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_Logout {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_Logout", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_PIN_Password_Login {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_PIN_Password_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_Remote_Login {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_Remote_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_SmartCard_Login {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_SmartCard_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_Unattended_Boot {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_Unattended_Boot", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_WebToken_Login {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_WebToken_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageSuccessful_X99_Login {
            get {
                return ResourceManager.GetString("AuditMessageSuccessful_X99_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageSwitched_To_Dynamic_IP_Configuration {
            get {
                return ResourceManager.GetString("AuditMessageSwitched_To_Dynamic_IP_Configuration", resourceCulture);
            }
        }
        
        public static string AuditMessageSwitched_To_IPv4 {
            get {
                return ResourceManager.GetString("AuditMessageSwitched_To_IPv4", resourceCulture);
            }
        }
        
        public static string AuditMessageSwitched_To_IPv6 {
            get {
                return ResourceManager.GetString("AuditMessageSwitched_To_IPv6", resourceCulture);
            }
        }
        
        public static string AuditMessageSwitched_To_Static_IP_Configuration {
            get {
                return ResourceManager.GetString("AuditMessageSwitched_To_Static_IP_Configuration", resourceCulture);
            }
        }
        
        public static string AuditMessageSystem_DAOS_Kernel_Deleted {
            get {
                return ResourceManager.GetString("AuditMessageSystem_DAOS_Kernel_Deleted", resourceCulture);
            }
        }
        
        public static string AuditMessageSystem_MBR_Corrupt {
            get {
                return ResourceManager.GetString("AuditMessageSystem_MBR_Corrupt", resourceCulture);
            }
        }
        
        public static string AuditMessageEVDABEX_Shutdown {
            get {
                return ResourceManager.GetString("AuditMessageEVDABEX_Shutdown", resourceCulture);
            }
        }
        
        public static string AuditMessageEVDABEX_Startup {
            get {
                return ResourceManager.GetString("AuditMessageEVDABEX_Startup", resourceCulture);
            }
        }
        
        public static string AuditMessageUnable_To_Send_Log_Alert {
            get {
                return ResourceManager.GetString("AuditMessageUnable_To_Send_Log_Alert", resourceCulture);
            }
        }
        
        public static string AuditMessageUnsupported_Configuration {
            get {
                return ResourceManager.GetString("AuditMessageUnsupported_Configuration", resourceCulture);
            }
        }
        
        public static string AuditMessageUpdate_Cancelled {
            get {
                return ResourceManager.GetString("AuditMessageUpdate_Cancelled", resourceCulture);
            }
        }
        
        public static string AuditMessageUpdate_Failed {
            get {
                return ResourceManager.GetString("AuditMessageUpdate_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageUpdate_Started {
            get {
                return ResourceManager.GetString("AuditMessageUpdate_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageUpdate_Sucessful {
            get {
                return ResourceManager.GetString("AuditMessageUpdate_Sucessful", resourceCulture);
            }
        }
        
        public static string AuditMessageUpdate_Was_Successful_In_DAOS {
            get {
                return ResourceManager.GetString("AuditMessageUpdate_Was_Successful_In_DAOS", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Added {
            get {
                return ResourceManager.GetString("AuditMessageUser_Added", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Added_To_Device {
            get {
                return ResourceManager.GetString("AuditMessageUser_Added_To_Device", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Added_To_Group {
            get {
                return ResourceManager.GetString("AuditMessageUser_Added_To_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Added2 {
            get {
                return ResourceManager.GetString("AuditMessageUser_Added2", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Administration_Accessed {
            get {
                return ResourceManager.GetString("AuditMessageUser_Administration_Accessed", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Administration_Error {
            get {
                return ResourceManager.GetString("AuditMessageUser_Administration_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Changed_A_File {
            get {
                return ResourceManager.GetString("AuditMessageUser_Changed_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Could_Not_Log_In_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageUser_Could_Not_Log_In_Using_Remote_Authentication", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Created_A_File {
            get {
                return ResourceManager.GetString("AuditMessageUser_Created_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Deleted {
            get {
                return ResourceManager.GetString("AuditMessageUser_Deleted", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Deleted_A_File {
            get {
                return ResourceManager.GetString("AuditMessageUser_Deleted_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Failed_Log_In_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_Log_In_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Failed_Log_In_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_Log_In_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Failed_Log_In_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_Log_In_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Failed_Log_In_Using_Windows_Credentials {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_Log_In_Using_Windows_Credentials", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Failed_To_Login_Using_Color_Code {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_To_Login_Using_Color_Code", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Failed_To_Login_Using_Domain {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_To_Login_Using_Domain", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Failed_To_Login_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_To_Login_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageUser_Failed_To_Login_Using_OCSP {
            get {
                return ResourceManager.GetString("AuditMessageUser_Failed_To_Login_Using_OCSP", resourceCulture);
            }
        }
    }
}
