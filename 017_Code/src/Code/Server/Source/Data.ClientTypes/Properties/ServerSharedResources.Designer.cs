namespace CydaNia.Data.ClientTypes {
    public partial class ServerSharedResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Password cannot contain username.
        /// </summary>
        public static string ResponseCodePasswordCannotContainUserNameError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordCannotContainUserNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully changed the Antivirus status to &quot;ChangePasswordRequired&quot;.
        /// </summary>
        public static string ResponseCodePasswordChangeRequired {
            get {
                return ResourceManager.GetString("ResponseCodePasswordChangeRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum allowed consecutive characters exceeded.
        /// </summary>
        public static string ResponseCodePasswordConsecutiveCharactersError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordConsecutiveCharactersError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password cannot match any of the last {0} passwords: {1}.
        /// </summary>
        public static string ResponseCodePasswordHistoryRetentionError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordHistoryRetentionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password must be at least {0} character(s) long..
        /// </summary>
        public static string ResponseCodePasswordMinimumLengthError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordMinimumLengthError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expecting at least {0} alpha characters. You have typed {1}.
        /// </summary>
        public static string ResponseCodePasswordRequireHowManyAlphaError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordRequireHowManyAlphaError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expecting at least {0} lower case letters. You have typed {1}.
        /// </summary>
        public static string ResponseCodePasswordRequireHowManyLowerError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordRequireHowManyLowerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expecting at least {0} numeric characters. You have typed {1}.
        /// </summary>
        public static string ResponseCodePasswordRequireHowManyNumericError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordRequireHowManyNumericError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expecting at least {0} special characters. You have typed {1}.
        /// </summary>
        public static string ResponseCodePasswordRequireHowManySpecialError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordRequireHowManySpecialError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expecting at least {0} upper case characters. You have typed {1}.
        /// </summary>
        public static string ResponseCodePasswordRequireHowManyUpperError {
            get {
                return ResourceManager.GetString("ResponseCodePasswordRequireHowManyUpperError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} has been modified.
        /// </summary>
        public static string ResponseCodePolicyIntegrityCompromised {
            get {
                return ResourceManager.GetString("ResponseCodePolicyIntegrityCompromised", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to add new ServicePack {0} for device {1}.
        /// </summary>
        public static string ResponseCodeServicePackAddFailed {
            get {
                return ResourceManager.GetString("ResponseCodeServicePackAddFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update {0} is not allowed during {1} - {2}.
        /// </summary>
        public static string ResponseCodeServicePackDownloadAllowedViolation {
            get {
                return ResourceManager.GetString("ResponseCodeServicePackDownloadAllowedViolation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update {0} is not allowed after {1}.
        /// </summary>
        public static string ResponseCodeServicePackDownloadTimeRangeViolation {
            get {
                return ResourceManager.GetString("ResponseCodeServicePackDownloadTimeRangeViolation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The record with ID {0} could not be found on the disk {1}.
        /// </summary>
        public static string ResponseCodeServicePackFileBlockNotFound {
            get {
                return ResourceManager.GetString("ResponseCodeServicePackFileBlockNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service pack {0} is not available for the selected groups or user.
        /// </summary>
        public static string ResponseCodeServicePackNotAvailable {
            get {
                return ResourceManager.GetString("ResponseCodeServicePackNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service pack {0} does not exist on the server.
        /// </summary>
        public static string ResponseCodeServicePackNotExist {
            get {
                return ResourceManager.GetString("ResponseCodeServicePackNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to update device {0} with latest ServicePack {1}.
        /// </summary>
        public static string ResponseCodeServicePackUpdateFailed {
            get {
                return ResourceManager.GetString("ResponseCodeServicePackUpdateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        public static string ResponseCodeSuccess {
            get {
                return ResourceManager.GetString("ResponseCodeSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The device is using a trial license. The features are limited until the license is activated..
        /// </summary>
        public static string ResponseCodeTrailLicense {
            get {
                return ResourceManager.GetString("ResponseCodeTrailLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot access disk {0}.
        /// </summary>
        public static string ResponseCodeUnableToAccessDisk {
            get {
                return ResourceManager.GetString("ResponseCodeUnableToAccessDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to add disk {0}.
        /// </summary>
        public static string ResponseCodeUnableToAddDisk {
            get {
                return ResourceManager.GetString("ResponseCodeUnableToAddDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to add user {0} which duplicates user {1}.
        /// </summary>
        public static string ResponseCodeUnableToAddDuplicateUserID {
            get {
                return ResourceManager.GetString("ResponseCodeUnableToAddDuplicateUserID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to generate new PAF entry for New Computer Only rule.
        /// </summary>
        public static string ResponseCodeUnableToGenereatePafEntry {
            get {
                return ResourceManager.GetString("ResponseCodeUnableToGenereatePafEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to restore device {0}.
        /// </summary>
        public static string ResponseCodeUnableToRestoreDevice {
            get {
                return ResourceManager.GetString("ResponseCodeUnableToRestoreDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to change the status of device {0}.
        /// </summary>
        public static string ResponseCodeUnableToUpdateDevice {
            get {
                return ResourceManager.GetString("ResponseCodeUnableToUpdateDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to update disk {0}.
        /// </summary>
        public static string ResponseCodeUnableToUpdateDisk {
            get {
                return ResourceManager.GetString("ResponseCodeUnableToUpdateDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown client command {0}.
        /// </summary>
        public static string ResponseCodeUnknownCommand {
            get {
                return ResourceManager.GetString("ResponseCodeUnknownCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User is a member of one or more groups without Root and Enterprise roles cannot be assigned. Use a dynamic rule or a directly assigned user..
        /// </summary>
        public static string ResponseCodeUserIsAMemberOfOneOrMoreGroupsEnterpriseRolesCannotBeAssigned {
            get {
                return ResourceManager.GetString("ResponseCodeUserIsAMemberOfOneOrMoreGroupsEnterpriseRolesCannotBeAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User {0} is deleted. Authentication requests cannot be processed. Restore the user or log in using another user.
        ///Service shutdown in {1} seconds....
        /// </summary>
        public static string ResponseCodeUserIsDeleted {
            get {
                return ResourceManager.GetString("ResponseCodeUserIsDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User {0} is frozen. Authentication requests cannot be processed. Unfreeze the user or login using another user.
        ///Service shutdown in {1} seconds....
        /// </summary>
        public static string ResponseCodeUserIsFrozen {
            get {
                return ResourceManager.GetString("ResponseCodeUserIsFrozen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User {0} is locked out. Authentication requests cannot be processed. Unlock the user or login using another user.
        ///Service shutdown in {1} seconds....
        /// </summary>
        public static string ResponseCodeUserIsLockedOut {
            get {
                return ResourceManager.GetString("ResponseCodeUserIsLockedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device {0} is not allowed to register new user.
        /// </summary>
        public static string ResponseCodeUserNotAllowedToRegisterNewDevice {
            get {
                return ResourceManager.GetString("ResponseCodeUserNotAllowedToRegisterNewDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User {0} is not found. Authentication requests cannot be processed. Login using an authorized user.
        ///Service shutdown in {1} seconds....
        /// </summary>
        public static string ResponseCodeUserNotFound {
            get {
                return ResourceManager.GetString("ResponseCodeUserNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to s.
        /// </summary>
        public static string SecondAbbreviation {
            get {
                return ResourceManager.GetString("SecondAbbreviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Administrator.
        /// </summary>
        public static string UserTypeAdministrator {
            get {
                return ResourceManager.GetString("UserTypeAdministrator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firewall.
        /// </summary>
        public static string UserTypeAuthenticator {
            get {
                return ResourceManager.GetString("UserTypeAuthenticator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device.
        /// </summary>
        public static string UserTypeDevice {
            get {
                return ResourceManager.GetString("UserTypeDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string UserTypeUser {
            get {
                return ResourceManager.GetString("UserTypeUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Domain Account.
        /// </summary>
        public static string WindowsLogonTypeDomainAccount {
            get {
                return ResourceManager.GetString("WindowsLogonTypeDomainAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local Service.
        /// </summary>
        public static string WindowsLogonTypeLocalService {
            get {
                return ResourceManager.GetString("WindowsLogonTypeLocalService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local System.
        /// </summary>
        public static string WindowsLogonTypeLocalSystem {
            get {
                return ResourceManager.GetString("WindowsLogonTypeLocalSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network Service.
        /// </summary>
        public static string WindowsLogonTypeNetworkService {
            get {
                return ResourceManager.GetString("WindowsLogonTypeNetworkService", resourceCulture);
            }
        }
    }
}
