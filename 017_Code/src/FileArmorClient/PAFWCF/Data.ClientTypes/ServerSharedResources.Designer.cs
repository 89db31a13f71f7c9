namespace CydaNia.Data.ClientTypes {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class ServerSharedResources {
        
        public static string AuditMessageAuthenticator_Failed_To_Login_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Failed_To_Login_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Logged_In_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Logged_In_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Logged_In_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Logged_In_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Logged_In_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Logged_In_Using_Remote_Authentication", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Logged_In_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Logged_In_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Logged_In_Using_Windows_Credentials {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Logged_In_Using_Windows_Credentials", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Login_Using_Color_Code {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Login_Using_Color_Code", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Login_Using_Domain {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Login_Using_Domain", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Login_Using_Fixed_Password {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Login_Using_Fixed_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Login_Using_OCSP {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Login_Using_OCSP", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Login_Using_One_Time_Password {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Login_Using_One_Time_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Login_Using_Pin {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Login_Using_Pin", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Login_Using_Remote_Authentication {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Login_Using_Remote_Authentication", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Login_Using_Smart_Card {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Login_Using_Smart_Card", resourceCulture);
            }
        }
        
        public static string AuditMessageAuthenticator_Renamed_A_File {
            get {
                return ResourceManager.GetString("AuditMessageAuthenticator_Renamed_A_File", resourceCulture);
            }
        }
        
        public static string AuditMessageBroadcast_Address_Changed {
            get {
                return ResourceManager.GetString("AuditMessageBroadcast_Address_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessageCertificate_Expired {
            get {
                return ResourceManager.GetString("AuditMessageCertificate_Expired", resourceCulture);
            }
        }
        
        public static string AuditMessageChange_Password_Error {
            get {
                return ResourceManager.GetString("AuditMessageChange_Password_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageClient_Synchronization_Failed_To_Complete {
            get {
                return ResourceManager.GetString("AuditMessageClient_Synchronization_Failed_To_Complete", resourceCulture);
            }
        }
        
        public static string AuditMessageColorCode_Change_Failure_ColorCode_Does_Not_Meet_Minimum_Length_Requirements {
            get {
                return ResourceManager.GetString("AuditMessageColorCode_Change_Failure_ColorCode_Does_Not_Meet_Minimum_Length_Requirement" +
                        "s", resourceCulture);
            }
        }
        
        public static string AuditMessageColorCode_Change_Failure_ColorCode_Has_Already_Been_Used {
            get {
                return ResourceManager.GetString("AuditMessageColorCode_Change_Failure_ColorCode_Has_Already_Been_Used", resourceCulture);
            }
        }
        
        public static string AuditMessageColorCode_Change_Failure_ColorCodes_Do_Not_Match {
            get {
                return ResourceManager.GetString("AuditMessageColorCode_Change_Failure_ColorCodes_Do_Not_Match", resourceCulture);
            }
        }
        
        public static string AuditMessageColorCode_Change_Failure_Entered_Colorcode_Is_The_Same_As_The_Current_ColorCode {
            get {
                return ResourceManager.GetString("AuditMessageColorCode_Change_Failure_Entered_Colorcode_Is_The_Same_As_The_Current_Col" +
                        "orCode", resourceCulture);
            }
        }
        
        public static string AuditMessageColorCode_Change_Failure_Internal_Error {
            get {
                return ResourceManager.GetString("AuditMessageColorCode_Change_Failure_Internal_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageCorrupted_PAF_DAFolderxml_File {
            get {
                return ResourceManager.GetString("AuditMessageCorrupted_PAF_DAFolderxml_File", resourceCulture);
            }
        }
        
        public static string AuditMessageCritical_Severity {
            get {
                return ResourceManager.GetString("AuditMessageCritical_Severity", resourceCulture);
            }
        }
        
        public static string AuditMessageDAOS_Update_Failed {
            get {
                return ResourceManager.GetString("AuditMessageDAOS_Update_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageDecryption_In_Place_Complete {
            get {
                return ResourceManager.GetString("AuditMessageDecryption_In_Place_Complete", resourceCulture);
            }
        }
        
        public static string AuditMessageDecryption_In_Place_Error {
            get {
                return ResourceManager.GetString("AuditMessageDecryption_In_Place_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageDecryption_In_Place_Started {
            get {
                return ResourceManager.GetString("AuditMessageDecryption_In_Place_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageDecryption_In_Place_Stopped {
            get {
                return ResourceManager.GetString("AuditMessageDecryption_In_Place_Stopped", resourceCulture);
            }
        }
        
        public static string AuditMessageDecryption_To_Removable_Device_Complete {
            get {
                return ResourceManager.GetString("AuditMessageDecryption_To_Removable_Device_Complete", resourceCulture);
            }
        }
        
        public static string AuditMessageDecryption_To_Removable_Device_Error {
            get {
                return ResourceManager.GetString("AuditMessageDecryption_To_Removable_Device_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageDecryption_To_Removable_Device_Started {
            get {
                return ResourceManager.GetString("AuditMessageDecryption_To_Removable_Device_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageDecryption_To_Removable_Device_Stopped {
            get {
                return ResourceManager.GetString("AuditMessageDecryption_To_Removable_Device_Stopped", resourceCulture);
            }
        }
        
        public static string AuditMessageDefault_Theme_Restoration_Error {
            get {
                return ResourceManager.GetString("AuditMessageDefault_Theme_Restoration_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageDefault_Theme_Restored {
            get {
                return ResourceManager.GetString("AuditMessageDefault_Theme_Restored", resourceCulture);
            }
        }
        
        public static string AuditMessageDeleted_Infected_File {
            get {
                return ResourceManager.GetString("AuditMessageDeleted_Infected_File", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Added {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Added", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Added_To_Group {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Added_To_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Decryption_Completed {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Decryption_Completed", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Decryption_Started {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Decryption_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Deleted {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Deleted", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Duplicated_On_a_New_VM {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Duplicated_On_a_New_VM", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Encryption_Complete {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Encryption_Complete", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Encryption_In_Progress {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Encryption_In_Progress", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Encryption_Started {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Encryption_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Kill_Confirmed {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Kill_Confirmed", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Kill_Issued {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Kill_Issued", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Lock_Confirmed {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Lock_Confirmed", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Lock_Issued {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Lock_Issued", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Log_Max_Size_Limit_Reached_Event_Log_Truncated {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Log_Max_Size_Limit_Reached_Event_Log_Truncated", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Modified {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Modified", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Not_In_The_Password_Authentication_File {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Not_In_The_Password_Authentication_File", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Removed_From_Group {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Removed_From_Group", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Status_Reset {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Status_Reset", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Status_Updated {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Status_Updated", resourceCulture);
            }
        }
        
        public static string AuditMessageDevice_Synchronized {
            get {
                return ResourceManager.GetString("AuditMessageDevice_Synchronized", resourceCulture);
            }
        }
        
        public static string AuditMessageDHCP_Port_Number_Changed {
            get {
                return ResourceManager.GetString("AuditMessageDHCP_Port_Number_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessageDomain_Name_Changed {
            get {
                return ResourceManager.GetString("AuditMessageDomain_Name_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessageDomain_Name_Servers_Changed {
            get {
                return ResourceManager.GetString("AuditMessageDomain_Name_Servers_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_Directory_Using_CDDVD_Burning {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_Directory_Using_CDDVD_Burning", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_Directory_Using_Cert_ {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_Directory_Using_Cert_", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_Directory_Using_Cert_And_Made_It_Self_Extracting {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_Directory_Using_Cert_And_Made_It_Self_Extracting", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_Directory_Using_Group_Key {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_Directory_Using_Group_Key", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_Directory_Using_Static_Password {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_Directory_Using_Static_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_Directory_Using_Static_Password_And_Made_It_Self_Extracting {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_Directory_Using_Static_Password_And_Made_It_Self_Extracting", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_File_Using_CDDVD_Burning {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_File_Using_CDDVD_Burning", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_File_Using_Cert_ {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_File_Using_Cert_", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_File_Using_Cert_And_Made_It_Self_Extracting {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_File_Using_Cert_And_Made_It_Self_Extracting", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_File_Using_Group_Key {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_File_Using_Group_Key", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_File_Using_Static_Password {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_File_Using_Static_Password", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_File_Using_Static_Password_And_Made_It_Self_Extracting {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_File_Using_Static_Password_And_Made_It_Self_Extracting", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_File_Using_User_Key {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_File_Using_User_Key", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_Files_Access_Error {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_Files_Access_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_Files_Accessed {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_Files_Accessed", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_Files_Copied_To_Removable_Device {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_Files_Copied_To_Removable_Device", resourceCulture);
            }
        }
        
        public static string AuditMessageEncrypted_Files_Modified {
            get {
                return ResourceManager.GetString("AuditMessageEncrypted_Files_Modified", resourceCulture);
            }
        }
        
        public static string AuditMessageEnterprise_Added {
            get {
                return ResourceManager.GetString("AuditMessageEnterprise_Added", resourceCulture);
            }
        }
        
        public static string AuditMessageEnterprise_Deleted {
            get {
                return ResourceManager.GetString("AuditMessageEnterprise_Deleted", resourceCulture);
            }
        }
        
        public static string AuditMessageEnterprise_Modified {
            get {
                return ResourceManager.GetString("AuditMessageEnterprise_Modified", resourceCulture);
            }
        }
        
        public static string AuditMessageEnterprise_Pool_Created {
            get {
                return ResourceManager.GetString("AuditMessageEnterprise_Pool_Created", resourceCulture);
            }
        }
        
        public static string AuditMessageEnterprise_Pool_Deleted {
            get {
                return ResourceManager.GetString("AuditMessageEnterprise_Pool_Deleted", resourceCulture);
            }
        }
        
        public static string AuditMessageEnterprise_Pool_Modified {
            get {
                return ResourceManager.GetString("AuditMessageEnterprise_Pool_Modified", resourceCulture);
            }
        }
        
        public static string AuditMessageError_Deleting_Infected_File {
            get {
                return ResourceManager.GetString("AuditMessageError_Deleting_Infected_File", resourceCulture);
            }
        }
        
        public static string AuditMessageError_Killing_Device_Due_To_Infected_File {
            get {
                return ResourceManager.GetString("AuditMessageError_Killing_Device_Due_To_Infected_File", resourceCulture);
            }
        }
        
        public static string AuditMessageError_Repairing_Infected_File {
            get {
                return ResourceManager.GetString("AuditMessageError_Repairing_Infected_File", resourceCulture);
            }
        }
        
        public static string AuditMessageError_Updating_AntiVirus_Files {
            get {
                return ResourceManager.GetString("AuditMessageError_Updating_AntiVirus_Files", resourceCulture);
            }
        }
        
        public static string AuditMessageEvent_Executed_Successfully {
            get {
                return ResourceManager.GetString("AuditMessageEvent_Executed_Successfully", resourceCulture);
            }
        }
        
        public static string AuditMessageEvent_Executed_Successfully2 {
            get {
                return ResourceManager.GetString("AuditMessageEvent_Executed_Successfully2", resourceCulture);
            }
        }
        
        public static string AuditMessageEvent_Installed_Successfully {
            get {
                return ResourceManager.GetString("AuditMessageEvent_Installed_Successfully", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_ColorCode_Login {
            get {
                return ResourceManager.GetString("AuditMessageFailed_ColorCode_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_Event_Execution {
            get {
                return ResourceManager.GetString("AuditMessageFailed_Event_Execution", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_Event_Execution2 {
            get {
                return ResourceManager.GetString("AuditMessageFailed_Event_Execution2", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_Fixed_Password_Login {
            get {
                return ResourceManager.GetString("AuditMessageFailed_Fixed_Password_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_Locked_Device_Reset_Attempt {
            get {
                return ResourceManager.GetString("AuditMessageFailed_Locked_Device_Reset_Attempt", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_Login_Attempt {
            get {
                return ResourceManager.GetString("AuditMessageFailed_Login_Attempt", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_Login_Attempts_Exceeded {
            get {
                return ResourceManager.GetString("AuditMessageFailed_Login_Attempts_Exceeded", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_Login_Attempts_Exceeded2 {
            get {
                return ResourceManager.GetString("AuditMessageFailed_Login_Attempts_Exceeded2", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_PIN_Password_Login {
            get {
                return ResourceManager.GetString("AuditMessageFailed_PIN_Password_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_Remote_Help_Login {
            get {
                return ResourceManager.GetString("AuditMessageFailed_Remote_Help_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_SmartCard_Login {
            get {
                return ResourceManager.GetString("AuditMessageFailed_SmartCard_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_To_Connect_To_Policy_Server {
            get {
                return ResourceManager.GetString("AuditMessageFailed_To_Connect_To_Policy_Server", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_To_Get_Policy_Files_From_PolicyServer_With_Valid_Network_Connection {
            get {
                return ResourceManager.GetString("AuditMessageFailed_To_Get_Policy_Files_From_PolicyServer_With_Valid_Network_Connection" +
                        "", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_To_Install_Event {
            get {
                return ResourceManager.GetString("AuditMessageFailed_To_Install_Event", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_To_Modify_User {
            get {
                return ResourceManager.GetString("AuditMessageFailed_To_Modify_User", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_To_Register_SmartCard {
            get {
                return ResourceManager.GetString("AuditMessageFailed_To_Register_SmartCard", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_To_Remove_User {
            get {
                return ResourceManager.GetString("AuditMessageFailed_To_Remove_User", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_Unattended_Boot {
            get {
                return ResourceManager.GetString("AuditMessageFailed_Unattended_Boot", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_WebToken_Login {
            get {
                return ResourceManager.GetString("AuditMessageFailed_WebToken_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageFailed_X99_Login {
            get {
                return ResourceManager.GetString("AuditMessageFailed_X99_Login", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_Armor_Encrypted_Folder_Was_Created {
            get {
                return ResourceManager.GetString("AuditMessageFile_Armor_Encrypted_Folder_Was_Created", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_Armor_Encrypted_Folder_Was_Deleted {
            get {
                return ResourceManager.GetString("AuditMessageFile_Armor_Encrypted_Folder_Was_Deleted", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_In_Folder_Was_Accessed {
            get {
                return ResourceManager.GetString("AuditMessageFile_In_Folder_Was_Accessed", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_In_Folder_Was_Changed {
            get {
                return ResourceManager.GetString("AuditMessageFile_In_Folder_Was_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_In_Folder_Was_Created {
            get {
                return ResourceManager.GetString("AuditMessageFile_In_Folder_Was_Created", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_In_Folder_Was_Deleted {
            get {
                return ResourceManager.GetString("AuditMessageFile_In_Folder_Was_Deleted", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_In_Folder_Was_Last_Written {
            get {
                return ResourceManager.GetString("AuditMessageFile_In_Folder_Was_Last_Written", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_Request_Aborted_Due_To_Failed_Policy_Integrity_Check {
            get {
                return ResourceManager.GetString("AuditMessageFile_Request_Aborted_Due_To_Failed_Policy_Integrity_Check", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_Size_Changed_In_Folder {
            get {
                return ResourceManager.GetString("AuditMessageFile_Size_Changed_In_Folder", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_Was_Deleted_From_Removable_Media {
            get {
                return ResourceManager.GetString("AuditMessageFile_Was_Deleted_From_Removable_Media", resourceCulture);
            }
        }
        
        public static string AuditMessageFile_Was_Moved_To_Removable_Media_And_Was_Encrypted {
            get {
                return ResourceManager.GetString("AuditMessageFile_Was_Moved_To_Removable_Media_And_Was_Encrypted", resourceCulture);
            }
        }
        
        public static string AuditMessageFileArmor_Service_Shutdown {
            get {
                return ResourceManager.GetString("AuditMessageFileArmor_Service_Shutdown", resourceCulture);
            }
        }
        
        public static string AuditMessageFileArmor_Service_Started {
            get {
                return ResourceManager.GetString("AuditMessageFileArmor_Service_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageFixed_Password_Login_Blocked_Due_To_Lockout {
            get {
                return ResourceManager.GetString("AuditMessageFixed_Password_Login_Blocked_Due_To_Lockout", resourceCulture);
            }
        }
        
        public static string AuditMessageFolder_Decryption_Complete {
            get {
                return ResourceManager.GetString("AuditMessageFolder_Decryption_Complete", resourceCulture);
            }
        }
        
        public static string AuditMessageFolder_Decryption_In_Progress {
            get {
                return ResourceManager.GetString("AuditMessageFolder_Decryption_In_Progress", resourceCulture);
            }
        }
        
        public static string AuditMessageFolder_Decryption_Started {
            get {
                return ResourceManager.GetString("AuditMessageFolder_Decryption_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageFolder_Encryption_Complete {
            get {
                return ResourceManager.GetString("AuditMessageFolder_Encryption_Complete", resourceCulture);
            }
        }
        
        public static string AuditMessageFolder_Encryption_In_Progress {
            get {
                return ResourceManager.GetString("AuditMessageFolder_Encryption_In_Progress", resourceCulture);
            }
        }
        
        public static string AuditMessageFolder_Encryption_Started {
            get {
                return ResourceManager.GetString("AuditMessageFolder_Encryption_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageFolder_Scan_Cancelled {
            get {
                return ResourceManager.GetString("AuditMessageFolder_Scan_Cancelled", resourceCulture);
            }
        }
        
        public static string AuditMessageFolder_Scan_Completed {
            get {
                return ResourceManager.GetString("AuditMessageFolder_Scan_Completed", resourceCulture);
            }
        }
        
        public static string AuditMessageFolder_Scan_Requested {
            get {
                return ResourceManager.GetString("AuditMessageFolder_Scan_Requested", resourceCulture);
            }
        }
        
        public static string AuditMessageFolder_Was_Created_And_Covered {
            get {
                return ResourceManager.GetString("AuditMessageFolder_Was_Created_And_Covered", resourceCulture);
            }
        }
        
        public static string AuditMessageFull_Scan_Cancelled {
            get {
                return ResourceManager.GetString("AuditMessageFull_Scan_Cancelled", resourceCulture);
            }
        }
        
        public static string AuditMessageFull_Scan_Completed {
            get {
                return ResourceManager.GetString("AuditMessageFull_Scan_Completed", resourceCulture);
            }
        }
        
        public static string AuditMessageFull_Scan_Started {
            get {
                return ResourceManager.GetString("AuditMessageFull_Scan_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageGateway_Changed {
            get {
                return ResourceManager.GetString("AuditMessageGateway_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessageGeneral_Error {
            get {
                return ResourceManager.GetString("AuditMessageGeneral_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageIdentifying_Device {
            get {
                return ResourceManager.GetString("AuditMessageIdentifying_Device", resourceCulture);
            }
        }
        
        public static string AuditMessageInstall_Completed {
            get {
                return ResourceManager.GetString("AuditMessageInstall_Completed", resourceCulture);
            }
        }
        
        public static string AuditMessageInstall_Disk_Failed {
            get {
                return ResourceManager.GetString("AuditMessageInstall_Disk_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageInstall_Disk_Successful {
            get {
                return ResourceManager.GetString("AuditMessageInstall_Disk_Successful", resourceCulture);
            }
        }
        
        public static string AuditMessageInstall_Error {
            get {
                return ResourceManager.GetString("AuditMessageInstall_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageInstall_Started {
            get {
                return ResourceManager.GetString("AuditMessageInstall_Started", resourceCulture);
            }
        }
        
        public static string AuditMessageInstallation_Of_FileArmor_Failed_Enterprise_Name_Is_Invalid {
            get {
                return ResourceManager.GetString("AuditMessageInstallation_Of_FileArmor_Failed_Enterprise_Name_Is_Invalid", resourceCulture);
            }
        }
        
        public static string AuditMessageInstallation_Of_FileArmor_Failed_Username_Or_Password_Is_Incorrect {
            get {
                return ResourceManager.GetString("AuditMessageInstallation_Of_FileArmor_Failed_Username_Or_Password_Is_Incorrect", resourceCulture);
            }
        }
        
        public static string AuditMessageInstallation_Of_FileArmor_Was_Successful {
            get {
                return ResourceManager.GetString("AuditMessageInstallation_Of_FileArmor_Was_Successful", resourceCulture);
            }
        }
        
        public static string AuditMessageInvalid_Registry_Setting_Detected {
            get {
                return ResourceManager.GetString("AuditMessageInvalid_Registry_Setting_Detected", resourceCulture);
            }
        }
        
        public static string AuditMessageInvoking_Infected_File_Fallback_Action {
            get {
                return ResourceManager.GetString("AuditMessageInvoking_Infected_File_Fallback_Action", resourceCulture);
            }
        }
        
        public static string AuditMessageIP_Address_Changed {
            get {
                return ResourceManager.GetString("AuditMessageIP_Address_Changed", resourceCulture);
            }
        }
        
        public static string AuditMessageKey_Wiped {
            get {
                return ResourceManager.GetString("AuditMessageKey_Wiped", resourceCulture);
            }
        }
        
        public static string AuditMessageKilling_Device_Due_To_Infected_File {
            get {
                return ResourceManager.GetString("AuditMessageKilling_Device_Due_To_Infected_File", resourceCulture);
            }
        }
        
        public static string AuditMessageLDAP_User_Authentication_Failed {
            get {
                return ResourceManager.GetString("AuditMessageLDAP_User_Authentication_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageLDAP_User_Authentication_Succeeded {
            get {
                return ResourceManager.GetString("AuditMessageLDAP_User_Authentication_Succeeded", resourceCulture);
            }
        }
        
        public static string AuditMessageLDAP_User_Password_Change_Failed {
            get {
                return ResourceManager.GetString("AuditMessageLDAP_User_Password_Change_Failed", resourceCulture);
            }
        }
        
        public static string AuditMessageLDAP_User_Password_Change_Succeeded {
            get {
                return ResourceManager.GetString("AuditMessageLDAP_User_Password_Change_Succeeded", resourceCulture);
            }
        }
        
        public static string AuditMessageLicenses_For_User_Exceeded {
            get {
                return ResourceManager.GetString("AuditMessageLicenses_For_User_Exceeded", resourceCulture);
            }
        }
        
        public static string AuditMessageLocally_Stored_Logs_Access_Error {
            get {
                return ResourceManager.GetString("AuditMessageLocally_Stored_Logs_Access_Error", resourceCulture);
            }
        }
        
        public static string AuditMessageLocally_Stored_Logs_Accessed {
            get {
                return ResourceManager.GetString("AuditMessageLocally_Stored_Logs_Accessed", resourceCulture);
            }
        }
    }
}
