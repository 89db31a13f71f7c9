using System;

namespace CydaNia.Data.Types.CommonFramework
{
    /// <summary>
    /// <remarks>
    /// Client/Server Communications Initialization.
    /// </remarks>
    /// </summary>
    public enum ClientCommVersion
    {
        /// <summary>
        /// Members take values in declaration order from 0, so Giovanni is 0 and PS_3_1_2 is 5.
        /// Append new versions at the end so existing values stay the same.
        /// </summary>
        Giovanni,
        Splinter,
        Enigma,
        Darkstar,
        Firebrand,
        /// <summary>
        /// Current is an alias of this member and has the same value, 5. When a newer version is
        /// appended, Current has to be pointed at it.
        /// </summary>
        PS_3_1_2,

        // Set Current to the last known version. New versions fold into 
        // the previous versions
        Current = PS_3_1_2,
    }

    /// <summary>
    /// <remarks>
    /// Client/Server Communications Response Codes.
    /// </remarks>
    /// </summary>
    public enum ResponseCode
    {
        /// <summary>
        /// A member without an explicit value is one more than the member before it, so Success is
        /// 0. Inserting a member here shifts every later implicit code.
        /// </summary>
        Success,
        Fail,
        Exception,
        UnknownCommand,
        NoSharedPasswordFound,
        InvalidUserNameOrPassword,
        UserIsFrozen,
        UserIsLockedOut,        
        DomainPolicyDisabled,
        DomainRequestFailed,
        UserNotAllowedToRegisterNewDevice,
        DBUpdateError,

        //
        // Password policy failure code
        //
        PasswordMinimumLengthError,
        PasswordCannotContainUserNameError,
        PasswordConsecutiveCharactersError,
        PasswordCannotContainAlphaError,        
        PasswordCannotContainNumericError,        
        PasswordCannotContainSpecialError,
        PasswordRequireHowManyAlphaError,
        PasswordRequireHowManyNumericError,
        PasswordRequireHowManySpecialError,
        PasswordRequireHowManyUpperError,
        PasswordRequireHowManyLowerError,
        PasswordHistoryRetentionError,

        /// <summary>
        /// The twelve password-policy codes run from 12 to 23, so this one is 24.
        /// </summary>
        InvalidParameterError,
        DeviceNotFound,
        /// <summary>
        /// The implicit codes end at UnableInstallToLegacyPS, which is 27. The explicit codes from
        /// 59 upward do not shift when members above are added.
        /// </summary>
        DeviceHasNoGroups,

        // Request errors
        UnableInstallToLegacyPS,

        // Valid Windows Domain
        DomainAuthenticatedFailed = 59,
        // Connection error to domain server 
        DomainServerConnectionFailed = 61,

        //Domain User is "Logon to Windows Only". don't update Domain Password. 
        DomainUserIsRestrictedToMachine = 75,
        // Drive Trust result code

        // Disk not found on PolicyServer
        ErrorRequestDisk = 68,
        // Compatible disk not found on device
        DiskNotFound = 69,
        // Disk state and policy sync failed
        UnableToUpdateDisk = 70,
        // Unable to register/sync disk
        UnableToAccessDisk = 71,
        // Come from Bootstrap but need to request disk
        ErrorInstallDisk = 72,
        // Unable to provision new disk or unable to add disk
        UnableToAddDisk = 73,
        // Device platform is not supported
        DiskNotSupported = 74,

        // First client side error code
        ClientSideErrorCode = 1000,

        // NOT FROM SERVER, Client Assigned Codes 
        // The policyserver doesn't support boot disk encryption
        ServerNotSupported,
        // Failed to set diskkey to driver which is critical should be shutdown
        FailToSetDiskKeyToDriver,
        // Fail to set disk to non-DAE state. Pfad will NOT write to DIskHeader
        FailToEnableFDEOnDisk,
        // Fail to get disk key from server. Maybe the network is unavailable
        FailToGetDiskKeyFromServer,
        // Entire pre-boot module failed. IE array provisioning
        PrebootFailed,
        /// <summary>
        /// Numbering continues from ClientSideErrorCode at 1000, so ServerNotSupported is 1001 and
        /// this one is 1006.
        /// </summary>
        CannotProvisionFDEDisk,
        DiskKeyIsCorrupted,
        UnableToMoveLegacyDisk,
        DuplicateDiskId,
        DiskIsNotAllocated,
        FailDriveTrustDiskIsNotSupportedInFDE6, // The policy server doesn't support FDE 6 so that the FDE6 disk can not be provsioned.

        // Driver or APP provisioning flow
        DriverHasNoDiskKey,
        SysHardwareWithNormalDisk,

        // NOT RETURNED FROM SERVER
        ServerIsNotAvailable,
        /// <summary>
        /// This is 1015. Client error codes must stay at or below ClientSideErrorCodeEnd, which is
        /// 1999.
        /// </summary>
        FailedToPassFIPSTest,

        // marker
        ClientSideErrorCodeEnd = ClientSideWarningCode - 1,

        // Let second range be 1000 higher
        ClientSideWarningCode = 2000,
        // NOT FROM SERVER, Client Assigned Codes
        // Need shutdown after provision
        WarningProvisionNeedShutdown,
        // PFAD1-FDE6 shutdown or PFAD2-DAE reboot after provison
        WarningProvisionNeedReboot,
        // Need shutdown after disk request
        WarningRequestNeedShutdown,
        // Need reboot after disk request
        WarningRequestNeedReboot,

        // marker
        ClientSideWarningCodeEnd = ClientSideWarningCode + 999,

    }



}
