/*
 * Declares plain serializable record types that hold users, groups, devices, disks, policies,
 * files, alerts, versions, and request and response shapes for login, passcode change, install
 * permission, device install and repair. They hold data only, with no logic. Every type except
 * ServerResponce uses public fields, and ServerResponce uses auto-properties. Reference-type
 * fields left unset stay null and numeric fields stay 0, so readers must allow for both. Field
 * names form the serialized shape, so renaming one, even a misspelt one, changes the stored or
 * transmitted form.
 */
namespace CydaNia.VELNENORServer.Internal
{
	using System;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.Configuration;
	using System.Data.Common;
	using System.Security.Principal;
	using System.Security.Cryptography;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml.Serialization;
	using CydaNia;
	using CydaNia.Authentication;
	using CydaNia.Policy;
	using LanraLio;
	using CydaNia.Audit;
	using CydaNia.Credentials;
	using Microsoft.VisualBasic;
	using System.Management;

	/// <summary>
	/// Pairs a numeric response code with an array of strings; nothing here ties the array's length
	/// to the code.
	/// </summary>
	[System.Serializable()]
	public class VelnenorResponse
	{
		public int ResponseCode;
		public string[] ResponseCodeSubstitutionValues;
	}

	/// <summary>
	/// Holds every field of Group plus MemberIndex and AllowInstall, but the two classes are not
	/// linked by inheritance, so any field added to one must be added to the other by hand.
	/// </summary>
	[System.Serializable()]
	public class UserGroup
	{
		public int MemberIndex;
		public int GroupIndex;
		public string GroupName;
		public string Description;
		public int DEPTH;
		public int ParentGroupID;
		public bool IsUnicodeSupported;
		/// <summary>
		/// Timestamps in these records are plain strings, so their format is whatever the code that
		/// fills them writes and is never checked here.
		/// </summary>
		public string ModTimeStamp;
		public bool AllowInstall;
	}

	[System.Serializable()]
	public class Group
	{
		public int GroupIndex;
		public string GroupName;
		public string Description;
		public int DEPTH;
		public int ParentGroupID;
		public bool IsUnicodeSupported;
		public string ModTimeStamp;
	}

	[System.Serializable()]
	public class GroupStatus
	{
		public string GroupName;
		public int ParentGroup;
		public int TotalSubGroups;
		public int TotalDevices;
		public int TotalUsers;
	}

	/// <summary>
	/// Inside this namespace the simple name User resolves to this class rather than to
	/// CydaNia.Credentials.User, because types declared in the enclosing namespace are found before
	/// those imported by using directives; Group and Attribute follow the same rule.
	/// </summary>
	[System.Serializable()]
	public class User
	{
		public string UserID;
		public string FirstName;
		public string LastName;
		public int UserIndex;
		public int EnterpriseIndex;
		public int GroupIndex;
		public int UserType;
		public bool CanOnlyBeInOneGroup;
		public bool Freeze;
		public bool AllowInstallToEnterprise;
		public string EmployeeID;
		public string EmailAddress;
		public string UserFileFolderKey;
		public string DistinguishedName;
		public string DirectoryObjectID;
		public string ModTimestamp;
		public int GROUPUSERTYPE;
		public bool AllowInstall;
		public int PasswordType;
		public bool MustChangePassword;
		public int ParentGroup;
		public int GroupCount;
		public int GroupDepth;
		public byte[] ResetPassword;
	}

	/// <summary>
	/// Holds two identity fields of User plus a ResponseCode, so a single object carries both the
	/// identity and the outcome.
	/// </summary>
	[System.Serializable()]
	public class UserShort
	{
		public int UserIndex;
		public string UserID;
		public int ResponseCode;
	}

	[System.Serializable()]
	public class ApplicationRecord
	{
		public int ApplicationIndex;
		public string ApplicationName;
		public string ApplicationType;
		public string Description;
		public bool Enabled;
	}

	[System.Serializable()]
	public class FilterUser
	{
		public int UserIndex;
		public string UserID;
		public string FirstName;
		public string LastName;
	}

	[System.Serializable()]
	public class FilterDevice
	{
		public int DeviceType;
		public string DeviceID;
		public string DeviceName;
	}

	[System.Serializable()]
	public class Device
	{
		public int DeviceIndex;
		public string DeviceID;
		public string DeviceName;
		public int DeviceType;
		public string DeviceParentID;
		public bool CanOnlyBeInOneGroup;
		public int Application;
		public string Version;
		public string LastSyncDate;
		public int DeviceStatus;
		public int EncryptionStatus;
	}

	[System.Serializable()]
	public class DirectoryList
	{
		public int DirectoryFileIndex;
		public int DirectoryParentIndex;
		public string FileName;
		public string FileType;
		/// <summary>
		/// FileSize is a long here but an int in FileHeaderData, so values over Int32.MaxValue fit
		/// only in this record.
		/// </summary>
		public long FileSize;
		/// <summary>
		/// SorageLocation and Sinature are spelt this way in the serialized form, so code that
		/// matches them by name must use these exact spellings.
		/// </summary>
		public string SorageLocation;
		public string Sinature;
		public string LastModifiedTime;
		public string ModTimeStamp;
	}

	[System.Serializable()]
	public class Alert
	{
		public int LogAlertIndex;
		public string Name;
		/// <summary>
		/// SeverityIds, MessageIds and RecipientEmails are each one string, and any splitting of
		/// them into separate values happens outside this class.
		/// </summary>
		public string SeverityIds;
		public string MessageIds;
		public string RecipientEmails;
		public int GroupIndex;
		public int LastAuditLogIndex;
		public int AlertWindowMinutes;
		public int EventThresholdCount;
	}

	[System.Serializable()]
	public class AlertConfig
	{
		public int EnterpriseIndex;
		public string FromEmailAddress;
		public string SmtpServerAddress;
	}

	[System.Serializable()]
	public class InstallDeviceResult
	{
		public string DeviceID;
		public string UserID;
		public string PolicyXml;
		/// <summary>
		/// An unset result has a null Users list rather than an empty one.
		/// </summary>
		public System.Collections.Generic.List<UserRecord> Users;
		public int GroupIndex;
		public string ServerTime;
		public string DomainName;
	}

	/// <summary>
	/// Because this class is named Attribute, code in this namespace that means System.Attribute
	/// must use the fully qualified name.
	/// </summary>
	[System.Serializable()]
	public class Attribute
	{
		public int AttributeIndex;
		/// <summary>
		/// AttributeId is nullable, so a missing id can be told apart from an id of 0.
		/// </summary>
		public int? AttributeId;
		public string AttributeName;
		public string AttributeValue;
		public string AttributeIdSubstitutionValue;
	}

	[System.Serializable()]
	public class PolicyShort
	{
		public int GroupIndex;
		public int ComplexParentIndex;
		public int ArrayIndex;
		public int ValueIndex;
	}

	/// <summary>
	/// The nullable ints let ArrayIndex, GroupIndex, ValueIndex and the parent indices be absent
	/// rather than 0, and ModTimeStampTemp and ModTimeStamp are separate fields that nothing here
	/// keeps in agreement.
	/// </summary>
	[System.Serializable()]
	public class PolicyRecord
	{
		public int Application;
		public int? ArrayIndex;
		public int? ComplexParentValueIndex;
		public int Enforcer;
		public bool EnterpriseControlled;
		public int? GroupIndex;
		public bool IsDefaultValue;
		public DateTime? ModTimeStampTemp;
		public string ModTimeStamp;
		public bool MultipleValue;
		public int PolicyDataType;
		public int PolicyIndex;
		public int? PolicyParentIndex;
		public string PolicyRangeDisplay;
		public string PolicyValue;
		public int? ValueIndex;
		public string PolicyDefaultValue;
		public int EnterpriseIndex;
		public byte[] PolicyValueHmac;
		public string PolicyDefaultRange;
		public string LegacyPolicyName;
	}

	[System.Serializable()]
	public class FileHeaderData
	{
		public int FileIndex;
		public string FileName;
		public int FileSize;
		public string Status;
		public string ModTimestamp;
		public int PolicyDataType;
		public string PolicySubType;
	}

	[System.Serializable()]
	public class PolicyServerResponse5
	{
		public int ResponseCode;
		public string[] ResponseCodeSubstitutionValues;
		public string ResponseValue;
	};

	[System.Serializable()]
	public class VelnenorServerVersion
	{
		public string CommunicationVersion;
		public string WindowsServiceVersion;
		public string DatabaseVersion;
	}

	/// <summary>
	/// Every member is a string, including KeyingBytes and IVBytes, so binary values must be
	/// converted to text by the caller.
	/// </summary>
	[System.Serializable()]
	public class CommKeyRequest
	{
		public string CommKeyVersion;
		public string CommKeyType;
		public string KnownValue;
		public string KeyingBytes;
		public string IVBytes;
	}

	/// <summary>
	/// Declared with auto-properties, unlike the field-based classes around it.
	/// </summary>
	[System.Serializable()]
	public class ServerResponce
	{
        public bool Encrypted { get; set; }
		public int DecompLen { get; set; }
		public int Result { get; set; }
		public string Token { get; set; }
		public string Value { get; set; }
		public string Tag { get; set; }
		public string TokenTag { get; set; }
	}

	[System.Serializable()]
	public class AuthenticateUserResponse
	{
		public int EnterpriseIndex;
		public string Token;
		public string ePK;
	}

	[System.Serializable()]
	public class AuthenticateUserRequest
	{
		public string EnterpriseName;
		public string Username;
		public string Passcode;
		public string Domain;
		public string DeviceID;
		public int ApplicationIndex;
		public string AdminAppName;
		public string DeviceName;
		public string DateInstalled;
		public string Version;
	}

	[System.Serializable()]
	public class ChangePasscodeRequest
	{
		public string Username;
		public string CurrentPasscode;
		public string NewPasscode;
		public string Evidance;
		public int PasscodeType;
		public string Domain;
	}

	[System.Serializable()]
	public class ChangePasscodeResponce
	{
		public bool Sucessful;
		public int ResponseCode;
		public string Reason;
		public string Username;
		public string Domain;
	}

	[System.Serializable()]
	public class AllowInstallRequest
	{
		public string Username;
		public int UserIndex;
		public int GroupIndex;
		public bool AllowInstall;
	}

	[System.Serializable()]
	public class AllowInstallResponce
	{
		public bool Sucessful;
		public int UserIndex;
		public string Reason;
	}

	/// <summary>
	/// PasswordHistory is a string array whose length and order are not fixed by this class.
	/// </summary>
	[System.Serializable()]
	public class UserRecord
	{
		public string UserId;
		public byte[] EDSecretKey;
		public string NextX9Dot9Challenge;
		public string PasswordTimeout;
		public byte[] TableSpecialValue;
		public string LoginTimeStamp;
		public int UserType;
		public byte[] EX9Dot9DESKey;
		public string ResetChallenge;
		public byte[] EDResetKey;
		public byte[] ResetDESKey;
		public byte[] UserFileFolderKey;
		public byte[] GroupFileFolderKey;
		public byte[] EnterpriseFileFolderKey;
		public string ModTimeStamp;
		public string[] PasswordHistory;
		public string DiskKeys;
		public string Domain;
		public string GroupGUID;
	}
	
	[Serializable()]
// ReSharper disable once InconsistentNaming
	public class ClientDisk
	{
		public string DeviceID;
		public string DiskID;
		public byte[] DiskEncryptionKey;
		public string DiskSN;
		public string Name;
		public string Model;
		public string Partition;
		public string Size;
		public int Type;
		public int EncryptionStatus;
		public string ModTimestamp;
		public byte[] ValidationValue;
	}

	/// <summary>
	/// Repeats ClientDisk's DeviceID, DiskID, DiskEncryptionKey, DiskSN and ValidationValue, names
	/// the model DiskModel instead of Model, and adds an int Response.
	/// </summary>
	[Serializable()]
	public class DiskIdentity
	{
		public string DeviceID;
		public string DiskID;
		public byte[] DiskEncryptionKey;
		public string DiskSN;
		public string DiskModel;
		public int Response;
		public byte[] ValidationValue;
		/// <summary>
		/// Public parameterless constructor, which serializers that create an object before filling
		/// its fields, such as XmlSerializer, require.
		/// </summary>
		public DiskIdentity() {
		}
	}
	
	/// <summary>
	/// Holds the same three string fields as VelnenorServerVersion but in a different declaration
	/// order, which changes the element order when written by XmlSerializer.
	/// </summary>
	[System.Serializable()]
	public class PSVersion
	{
		public string CommunicationVersion;
		public string DatabaseVersion;
		public string WindowsServiceVersion;
	}

	[System.Serializable()]
	public class InstallDisksResult
	{
		/// <summary>
		/// A null Disks list and a Response value travel together, so readers should check both.
		/// </summary>
		public System.Collections.Generic.List<ClientDisk> Disks;
		public int Response;
	}

	[System.Serializable()]
// ReSharper disable once InconsistentNaming
	public class InstallClientDevice
	{
		public string DeviceName;
		public string EnterpriseName;
		public string DeviceID;
		public int DeviceType;
		public string DeviceParentID;
		public byte[] CommEncryptionKey;
		public byte[] DeviceEncryptionKey;
		public bool CanOnlyBeInOneGroup;
		public string ModTimestamp;
		public string UserID;
		public string Password;
		public string HostVmId;
		public string Domain;
	}
	
	[System.Serializable()]
	public class InstallDeviceResponce
	{
		public string DevicdID;
		/// <summary>
		/// EnterprisePolices is an array of PolicyRecord and is null when it is not set.
		/// </summary>
		public PolicyRecord[] EnterprisePolices;
		
	}
		
	[System.Serializable()]
	public class ClientRequest
	{
		/// <summary>
		/// Field names here are lowercase, so serialized names differ in case from the Tag and
		/// DecompLen properties of ServerResponce.
		/// </summary>
		public string tag;
		public string jsonRequest;
		public int decompLen;
	}

	[System.Serializable()]
	public class ClientAuditRecordJson
	{
		public string UserId;
		public int AuditMessageId;
		public int AuditCategoryId;
		public int AuditSeverityId;
		/// <summary>
		/// AuditAdditionalDataId is nullable, so an audit record can carry no additional data id at
		/// all.
		/// </summary>
		public int? AuditAdditionalDataId;
		public string AuditAdditionalDataDisplay;
		public string[] AuditSubstitutionValues;
		public string EventDateTime;
		public string UserDomain;
	}

	[System.Serializable()]
	public class DevicePolicyResponse
    {
        public string LastSyncDateTime;
        public string DataSetString;
    }

	[System.Serializable()]
// ReSharper disable once InconsistentNaming
	public class UnattendedBootRequest
	{
		public string DeviceID;
		public string RequesTime;
		public byte[] EncrptedKey;
	}
	
	/// <summary>
	/// This class and RTRepairResult lack the Serializable attribute that the other types carry, so
	/// runtime serialization rejects them.
	/// </summary>
	public class CheckClientExistRequest
	{
		public string HostVmId;
	}

	public class RTRepairResult
	{
		public string RepairedTime;
		public string DeviceID;
		public string DiskID;
		/// <summary>
		/// The per-action results are kept as string keys and values in a dictionary, whereas
		/// RepairRecord holds a single Result string.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,string> ActionResult;
	}

	[System.Serializable()]
	public class RepairRecord
	{
		public string RepairedTime;
		public string DeviceID;
		public string DiskID;
		public string Result;
	}
}
