/*
 * Runs as a Windows service that keeps a machine's full disk encryption in step with a policy
 * server. OnStart starts a log server and collects preboot logs, then a worker thread runs
 * SyncWithServer: it loads stored server data from the scratch space, builds the known and
 * detected disk tables, requests unowned disks from the server and wires the sync events. Only
 * after that does the worker start the encryption engine and the network thread. Most methods
 * share _serverComm, _knownDiskTable, _detectDiskTable and the static ZenroDex.ServerData object
 * polled by the UI thread. _serverComm is rebuilt in many places, and each rebuild must re-attach
 * all eight event handlers. Sync callbacks apply policy (bypass, encryption, key size, group
 * GUID), carry out pending lock, reset and kill requests, and persist results back to the scratch
 * space.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Channels;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using Ionic.Zip;

using TMCommon = CydaNia;
using MATrace = CydaNia.MATrace;

namespace DrAService
{
    /// <summary>
    /// Service class that owns all threads and shared state. Instance methods run on the service
    /// control thread, the start thread, the sync thread, the UI polling thread, the attributes
    /// thread, the network thread, and on whatever thread raises the ServerCommunications events.
    /// </summary>
    public class DrAService : ServiceBase
    {
        // for drsp.dll
        private const int   DELAY_START_SERVICE_SECONDS = 10;
        /// <summary>
        /// Size of the buffer passed to GetDiskGroupGUID. A GUID written in braces is 36 characters
        /// plus 2 braces, which gives 38. CheckAndUpdateGroupGUID also caps its comparison length
        /// at this value.
        /// </summary>
        private const int   LENGTH_OF_GROUPGUID = 38;
        /// <summary>
        /// Name of the native library. The DllImport attributes below spell the same name as a
        /// literal instead of referring to this constant.
        /// </summary>
        private const string SCRATCHSPACEDLL = "drsp.dll";
        /// <summary>
        /// Return codes of the native library, grouped into negative ranges by the comments inside.
        /// In this class only ERROR_MAWHDD_RS_SEDK_DISK_KEY_IS_INVALID is compared against a native
        /// result, in RequestDisks. ERROR_MAWHDD_HANDLE_INVALID is produced locally by
        /// CheckAndUpdateGroupGUID.
        /// </summary>
        public enum eDLLReturnCode
        {
            // 0...99 general output
            ERROR_SUCCESS = 0,
            // -100...-199 for MA WHDD general failed
            ERROR_MAWHDD_GENERAL_FAILED     = -100,
            ERROR_MAWHDD_HANDLE_INVALID     = -101,
            ERROR_INVALID_PARAMETER         = -102,
            ERROR_OUT_OF_MEMORY             = -103,
            ERROR_MAWHDD_NOT_MBR_SYSTEM_DISK = -104,
            ERROR_MAWHDD_IO_FAILED          = -105,
            /// <summary>
            /// The *_END members mark the lower bound of each range, so a code can be classed by
            /// comparing it against the first member and the matching end member.
            /// </summary>
            ERROR_MAWHDD_GENERAL_FAILED_END = -199,
            // -200..-299 for getting data failed
            ERROR_MAWHDD_GET_FAILED                 = -200,
            ERROR_MAWHDD_GET_SCRATCH_SPACE_FAILED   = -201,
            ERROR_MAWHDD_GET_ALLOW_TO_ACCESS_FLAG   = -202,
            ERROR_MAWHDD_GET_FAILED_END             = -299,
            // -300..-399 for setting data failed
            ERROR_MAWHDD_SET_FAILED                 = -300,
            ERROR_MAWHDD_SET_SCRATCH_SPACE_FAILED   = -301,
            ERROR_MAWHDD_SET_NO_BACKUP              = -302,
            ERROR_MAWHDD_WIPE_SCRATCH               = -303,
            ERROR_MAWHDD_SET_RESTRICTIVE_ACCESS     = -304,
            ERROR_MAWHDD_WRITE_TEST_SECTOR          = -305,
            ERROR_MAWHDD_SET_GROUP_GUID_FAILED      = -306,
            /// <summary>
            /// Upper values of this range are reserved; the members between the first and the end
            /// marker are the specific set failures.
            /// </summary>
            ERROR_MAWHDD_SET_FAILED_END             = -399,
            // -10000..-10099 for MA WHDD response status
            ERROR_MAWHDD_RESPONSE_STATUS_GENERAL_FAILED = -10000,
            ERROR_MAWHDD_RS_INVALID_INPUT               = -10001,
            ERROR_MAWHDD_RS_ACCESS_SYSTEM_DISK_VIOLATION= -10002,
            ERROR_MAWHDD_RS_INSUFFICIENT_RESOURCES      = -10003,
            ERROR_MAWHDD_RS_SET_DATA_TO_SCRATCHSPACE_FAILED= -10004,
            ERROR_MAWHDD_RESPONSE_STATUS_GENERAL_FAILED_END   = -10099,
            // -10100..-10199 for response status: set encrypt disk key failed
            ERROR_MAWHDD_RESPONSE_STATUS_SET_ENCRYPT_DISK_KEY_FAILED = -10100,
            ERROR_MAWHDD_RS_SEDK_DEK_EXIST                 = -10101,
            ERROR_MAWHDD_RS_SEDK_SYSTEM_DISK_NO_DEK        = -10102,
            /// <summary>
            /// SetEncryptedDiskKey returns this in RequestDisks. The disk is then marked as having
            /// a revoked key and its stored key is blanked in the server data.
            /// </summary>
            ERROR_MAWHDD_RS_SEDK_DISK_KEY_IS_INVALID       = -10103,
            ERROR_MAWHDD_RESPONSE_STATUS_SET_ENCRYPT_DISK_KEY_FAILED_END = -10199,
        }
        /// <summary>
        /// Resets the device. The argument is the ASCII bytes of a braced GUID string, and the
        /// entry point is marshalled with the ANSI character set. Called from DeviceResetRequest
        /// and as the last step of a confirmed kill.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="DeviceReset", CharSet = CharSet.Ansi)]
        private static extern void DeviceReset(byte[] guid );
        /// <summary>
        /// Shuts the device down. DeviceLockRequest calls it after it has persisted the remote-auth
        /// marker to the scratch space.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="DeviceShutdown", CharSet = CharSet.Auto)]
        public static extern void DeviceShutdown(byte[] guid );
        /// <summary>
        /// Final step of DoDeviceKillRequestIfMarked. The reason code comes from
        /// KillReasonGenerator after the disk type has been set to system disk.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="KillDevice", CharSet = CharSet.Auto)]
        public static extern void KillDevice(byte[] guid, int reason);
        /// <summary>
        /// Per-data-disk kill. bSoftware is false for hardware-encrypted disks, and diskSN is an
        /// empty string when the serial number is unknown.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="KillDeviceToDisk", CharSet = CharSet.Auto)]
        public static extern void KillDeviceToDisk(byte[] guid, int disk, string diskSN, bool bSoftware, int reason);
        /// <summary>
        /// Takes a device path string rather than a disk index, unlike most imports here.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="CheckIsGPT")]
        public static extern int CheckIsGPT( string devicePath );
        /// <summary>
        /// Returns a negative value on failure, which is how RecoverGptPartition tests the Native
        /// wrapper of the same name.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="RecoveryGPT")]
        public static extern int RecoveryGPT( int diskIndex );
        [DllImport("drsp.dll", EntryPoint="GetFDEDiksType")] 
        public static extern int GetFDEDiksType( int disk );
        /// <summary>
        /// Receives only the whole-hours part of the local UTC offset, so a +05:30 zone arrives as
        /// 5. Called once by SyncWithServer and again by the WMI time-zone handler.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="SetTimeZone", CharSet = CharSet.Auto)]
        public static extern void SetTimeZone( int timeZoneOffset );
        /// <summary>
        /// A result above 0 selects the software-encryption log path in CollectPrebootLogs. A
        /// result of 0 selects the self-encrypting-drive path.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="SoftwareEnabled")]
        public static extern Int32 SoftwareEnabled();
        /// <summary>
        /// Sets the bypass byte for one software-encrypted disk. SetByPassFlagForAllDisk passes 1
        /// to enable and 0 to disable.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="SetByPassFlagSet", CharSet = CharSet.Auto)]
        private static extern int SetByPassFlagSet(int disk, byte bypassFlag);
        /// <summary>
        /// Writes a TMCommon.EncryptionStatus value, cast to int, for one disk. TakePolicyAction
        /// restarts the encryption engine after each change.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="SetEncryptionStatus")]
        private static extern int SetEncryptionStatus(int disk, int encStatus);
        /// <summary>
        /// A non-zero result is treated as true through Convert.ToBoolean. TakePolicyAction then
        /// switches the disk to decrypting instead of encrypting.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="IsUninstallFlagSet")]
        private static extern int IsUninstallFlagSet(int disk);
        /// <summary>
        /// The result is cast straight to TMCommon.EncryptionStatus by TakePolicyAction.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="GetEncryptionStatus")]
        private static extern int GetEncryptionStatus(int disk);
        /// <summary>
        /// A negative result is mapped to EncryptionType.Unknown in TakePolicyAction. Otherwise the
        /// value is cast to the enum.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="GetEncryptionType")]
        private static extern int GetEncryptionType(int disk);
        /// <summary>
        /// Takes the new type as an unsigned cast of the enum. A negative return is logged as a
        /// failure.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="SetEncryptionType")]
        private static extern int SetEncryptionType(int disk, uint encType);
        /// <summary>
        /// Copies the stored group GUID, as ASCII bytes, into the caller's buffer. A result of 0
        /// means success.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint = "GetDiskGroupGUID")]
        private static extern Int32 GetDiskGroupGUID(byte[] groupGuid, Int32 groupGuidSize, int disk);
        /// <summary>
        /// Writes the group GUID as raw ASCII bytes of the given length, without a terminator added
        /// here.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint = "SetDiskGroupGUID")]
        private static extern Int32 SetDiskGroupGUID(byte[] groupGuid, Int32 groupGuidSize, int disk);
        /// <summary>
        /// Bypass toggle used only for a hardware-encrypted system disk. Software disks use the
        /// per-disk SetByPassFlagSet instead.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="EnableBypass")]
        private static extern Int32 EnableBypass();
        [DllImport("drsp.dll", EntryPoint="DisableBypass")]
        private static extern Int32 DisableBypass();
        /// <summary>
        /// Its result indexes the array from _fullDiskEncr.GetDiskStatus() in UpdateAttributes.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint="FindPrimaryDisk")]
        private static extern Int32 FindPrimaryDisk();
        /// <summary>
        /// Comes from a separate native library and takes a Unicode path. Flag 1 asks for the
        /// preboot log and flag 2 for the recovery tool's log. A result of 0 means success.
        /// </summary>
        [DllImport("FDEInstall", CharSet = CharSet.Unicode)]
        private static extern Int32 WriteLogData(string fileName, int flag);
        /// <summary>
        /// Fills Data with up to DataSize bytes of a named drive file and returns how many bytes it
        /// wrote. CollectSEDLogs keeps only that many bytes.
        /// </summary>
        [DllImport("drsp.dll", EntryPoint = "ReadDTFile", CharSet = CharSet.Ansi)]
        public static extern int ReadDriveFile(string file, byte[] Data, int DataSize);
        /// <summary>
        /// Fills key with the device identity bytes from the given disk. A result of 0 means
        /// success, and the managed overload below returns null on any other value.
        /// </summary>
        [DllImport("drsp.dll", CharSet = CharSet.Ansi)]
        public static extern int GetDeviceIdentity(int Disk, byte[] key, int keySize);
        /// <summary>
        /// Sets the Have_SED byte on the system disk. CheckSEDExist keeps it in step with whether
        /// an owned hardware-encrypted disk is attached.
        /// </summary>
        [DllImport("drsp.dll", CharSet = CharSet.Auto)]
        private static extern int SetHaveSED(int disk, byte Have_SED);
        /// <summary>
        /// Hands the driver a disk key and its validation value. RequestDisks passes both as UTF-8
        /// bytes of Base64 text. A result of 0 means success.
        /// </summary>
        [DllImport("drsp.dll", CharSet = CharSet.Ansi)]
        public static extern int SetEncryptedDiskKey(int Disk, byte[] key, int keySize, byte[] validationValue, int validationValueSize);
        /// <summary>
        /// FIPS flag read for disks with a full scratch space. A negative value is an error, and 1
        /// selects the FIPS mapping in SetEncKeySizeByPolicy.
        /// </summary>
        [DllImport("drsp.dll", CharSet = CharSet.Ansi)]
        public static extern int GetForceFipsFlag(int Disk);
        [DllImport("drsp.dll", CharSet = CharSet.Ansi)]
        public static extern int GetHaveSEDFlag(int Disk);
        /// <summary>
        /// Same flag as GetForceFipsFlag, but for disks with a short scratch space.
        /// </summary>
        [DllImport("drsp.dll", CharSet = CharSet.Ansi)]
        public static extern int GetForceFipsForShortSpace(int disk);
        /// <summary>
        /// Writes the server-assigned disk ID. Unlike most imports here, success is 1, not 0.
        /// </summary>
        [DllImport("drsp.dll", CharSet = CharSet.Ansi)]
        public static extern int SetDiskID(byte[] DiskId, int DisIdSize, int Disk);
        /// <summary>
        /// Compared against FullDiskEncryption.PrebootStatus.CurrentlyFirstTry to detect a failed
        /// preboot install. Also reported as the preboot status attribute for software encryption.
        /// </summary>
        [DllImport("drsp.dll", CharSet = CharSet.Ansi)]
        public static extern int GetAutoRepairFlag();
        [DllImport("drsp.dll", CharSet = CharSet.Auto)]
        public static extern int GetActiveScratchFlag();
        /// <summary>
        /// Returns 0 on success. WriteTestSectorForSystemDisk stops at the first non-zero result.
        /// </summary>
        [DllImport("drsp.dll", CharSet = CharSet.Auto)]
        public static extern int WriteTestSector(int disk);
        /// <summary>
        /// Writes one ASCII byte into the buffer; "1" means the driver allows access to the disk. A
        /// result of 0 means the read succeeded.
        /// </summary>
        [DllImport("drsp.dll")]
        private static extern int GetAllowToAccessFlag(byte[] byteReturnValueBuf, int nLentOfBuf, int nDisk);
        /// <summary>
        /// MoveDiskHandler treats a software disk that is already known but has no key in the
        /// driver as a disk to request again.
        /// </summary>
        [DllImport("drsp.dll")]
        private static extern Boolean IsKeySetForDisk(int diskIndex);

        // for Kernel32.dll 
        [DllImport("Kernel32.dll",SetLastError=true)]
        private static extern IntPtr OpenEvent(
        UInt32 dwDesiredAccess, Boolean bInheritHandle, String lpName);
        /// <summary>
        /// Signals the named event opened in StopLogServer.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern Boolean SetEvent(IntPtr hEvent);
        /// <summary>
        /// Releases the handle returned by OpenEvent.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern Boolean CloseHandle(IntPtr hEvent); 

        /// <summary>
        /// Access mask for RegOpenKeyEx in SetRegKeyNamedValue. It is added to one view flag and
        /// KEY_SET_VALUE; the bits do not overlap, so the sum equals a bitwise OR.
        /// </summary>
        private const int KEY_READ = 0x20019;
        private const int KEY_SET_VALUE = 0x0002;
        /// <summary>
        /// View flags for the registry. SetRegKeyNamedValue tries the 32-bit view first and falls
        /// back to the 64-bit view.
        /// </summary>
        private const int KEY_WOW64_64KEY = 0x0100;
        private const int KEY_WOW64_32KEY = 0x0200;
        private const UInt32 STANDARD_RIGHTS_REQUIRED = 0x000F0000;
        private const UInt32 SYNCHRONIZE = 0x00100000;
        /// <summary>
        /// 0x000F0000 | 0x00100000 | 0x3 = 0x001F0003, the full access mask passed to OpenEvent in
        /// StopLogServer.
        /// </summary>
        private const UInt32 EVENT_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | SYNCHRONIZE | 0x3);
        private const UInt32 EVENT_MODIFY_STATE = 0x0002;

        /// <summary>
        /// OpenEvent's result is compared as an Int64 against this value and against 0.
        /// </summary>
        private const Int64 INVALID_HANDLE_VALUE = -1;

        // for Advapi32.dll, Hive Constant for HKEY_LOCAL_MACHINE
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        // for Hive Constant for HKEY_CURRENT_USER
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);

        /// <summary>
        /// Returns 0 (ERROR_SUCCESS) when the key opens. On success hkResult must be closed with
        /// RegCloseKey.
        /// </summary>
        [DllImport("Advapi32.dll",CharSet = CharSet.Unicode)]
        public static extern UInt32 RegOpenKeyEx(
            UIntPtr hKey,
            [In] string subKey,
            Int32 ulOptions,
            Int32 samDesired,
            out UIntPtr hkResult);

        /// <summary>
        /// Called twice by SetRegKeyNamedValue: first with a null data pointer to learn the size in
        /// lpcbData, then with a buffer of that size.
        /// </summary>
        [DllImport("advapi32.dll",CharSet = CharSet.Unicode)]
        private static extern UInt32 RegQueryValueEx(
            UIntPtr hKey,
            [In] string lpValueName,
            Int32 lpReserved,
            ref Microsoft.Win32.RegistryValueKind lpType,
            IntPtr lpData,
            ref Int32 lpcbData
        );

        /// <summary>
        /// cbData is a byte count. For a UTF-16 string that is two bytes per character.
        /// </summary>
        [DllImport("advapi32.dll",CharSet = CharSet.Unicode)]
        private static extern UInt32 RegSetValueEx(
             UIntPtr hKey,
             [In] string lpValueName,
             Int32 lpReserved,
             Microsoft.Win32.RegistryValueKind dwType,
             IntPtr lpData,
             Int32 cbData
        );

        /// <summary>
        /// Closes a key opened by RegOpenKeyEx.
        /// </summary>
        [DllImport("advapi32.dll",CharSet = CharSet.Unicode)]
        public static extern UInt32 RegCloseKey( UIntPtr hKey );

        /// <summary>
        /// Set from the scratch data in SyncWithServer. It decides the VELNENOR200-specific paths
        /// (clone check, version label, unattended boot data) and is passed to every new
        /// ServerCommunications.
        /// </summary>
        CydaNia.ApplicationIndex localAppIndex;
        /// <summary>
        /// Encryption engine. OnStartImpl creates it, RestartEncryption replaces it, and OnStop and
        /// OnShutdown stop it. Several readers check it for null because it does not exist until
        /// the sync thread has finished its setup.
        /// </summary>
        FullDiskEncryption _fullDiskEncr;

        /// <summary>
        /// Disk identities collected by MoveDiskHandler and sent to the server in one call by
        /// RequestDisks.
        /// </summary>
        private List<TMCommon.VELNENORServer.Internal.DiskIdentity> _requestDisks = new List<CydaNia.VELNENORServer.Internal.DiskIdentity>();

        /// <summary>
        /// Remoting server channel kept so it stays registered for the life of the service.
        /// </summary>
        System.Runtime.Remoting.Channels.Ipc.IpcServerChannel channel;
        /// <summary>
        /// Runs SyncWithServer; it is not a background thread, and OnStop aborts it if it is still
        /// alive.
        /// </summary>
        private Thread _syncThread;
        /// <summary>
        /// Runs WatchForUI, the 750 ms polling loop over the shared UI data.
        /// </summary>
        private Thread _UIThread;
        /// <summary>
        /// Runs updateNetworkSettings, which refreshes network settings every 60 s.
        /// </summary>
        private Thread _networkThread;
        /// <summary>
        /// Runs UpdateAttributes. OnStop aborts it before it stops the encryption engine.
        /// </summary>
        private Thread _updateAttributes;
        /// <summary>
        /// Store for server data on disk. Each method here persists its changes by assigning to
        /// ServerData, and reads StatusFlag to learn whether the store was repaired.
        /// </summary>
        LanraLio.LanraLioScratchSpace _scratchspace;
        /// <summary>
        /// Current server connection and data holder. It is replaced by new instances in many
        /// methods. Each replacement needs all eight event handlers attached again, and the third
        /// constructor argument carries the allow-to-sync decision.
        /// </summary>
        TMCommon.ServerCommunications _serverComm;
        /// <summary>
        /// Supplies the OS name and total physical memory shown in the UI data.
        /// </summary>
        Microsoft.VisualBasic.Devices.ComputerInfo ci =
            new Microsoft.VisualBasic.Devices.ComputerInfo();
        /// <summary>
        /// Built from the scratch data in SyncWithServer. InitializeDiskTable reads the stored
        /// known-disk list from it.
        /// </summary>
        private TMCommon.LanraLio.DiskTable _diskTable;
        /// <summary>
        /// Set by the sync thread once the disk tables are ready and the events are attached.
        /// OnStartImpl polls it every 200 ms before it starts encryption.
        /// </summary>
        private bool _bMoveDiskDone;
        /// <summary>
        /// Makes RemoveDiskHandler run only on the first WriteScratchSpace after start.
        /// </summary>
        private bool _bRemoveDiskDone;
        /// <summary>
        /// Gates both MoveDiskHandler and RemoveDiskHandler. CheckPrebootValid and
        /// HandlePostUpdateActions clear it when the preboot install or the system disk install
        /// failed.
        /// </summary>
        private bool _bEnableMoveDisk = true;
        /// <summary>
        /// Disks this device owns: the stored list intersected with the attached disks. Many
        /// methods look up entries here by DiskID and then find the live entry in _detectDiskTable.
        /// </summary>
        private List<TMCommon.LanraLio.DiskProperty> _knownDiskTable;
        /// <summary>
        /// Disks currently attached, filled by LanraLio.Disks.InitializeDiskTable. DiskIndex is
        /// kept as a string and parsed wherever a native call needs it.
        /// </summary>
        private List<TMCommon.LanraLio.DiskProperty> _detectDiskTable;
        /// <summary>
        /// Set by DeviceKillRequest. The kill itself runs later in DoDeviceKillRequestIfMarked,
        /// after the server confirms it.
        /// </summary>
        private bool _bMarkedKillingDevice;
        /// <summary>
        /// Static flag, so the version is written into the server data once per process, by either
        /// the network thread or OnShutdown.
        /// </summary>
        private static bool bUpdateVersion = false;
        /// <summary>
        /// Handle of the LogServer.exe process started in OnStart.
        /// </summary>
        private System.Diagnostics.Process logger = new System.Diagnostics.Process();
        /// <summary>
        /// Builds the numeric kill reasons passed to the native kill calls. The constructor marks
        /// the service as the caller.
        /// </summary>
        private LanraLioLogin.KillReasonGenerator killReasonGenerator = new LanraLioLogin.KillReasonGenerator();
        /// <summary>
        /// HandleUEFIBoot can be entered from start, power events, logoff, stop and shutdown. This
        /// lock keeps two mountvol/copy runs from overlapping.
        /// </summary>
        private readonly object handleUEFIBootLock = new object();
        /// <summary>
        /// Guards attributeData between the UpdateAttributes thread, which writes it, and
        /// ServerSyncProgressConnected, which reads it.
        /// </summary>
        private readonly object attributeDataLock = new object();

        // The start of WMI for listening the event of changing the TimeZoneInfo
        private ManagementEventWatcher WMIWatcher;
        // The end of WMI for listening the event of changing the TimeZoneInfo

        private TMCommon.Attributes.Attribute[] attributeData;

        /// <summary>
        /// Container disposed in Dispose.
        /// </summary>
        private IContainer components;


        /// <summary>
        /// Enables power and session-change notifications. Without them OnPowerEvent and
        /// OnSessionChange would not be called.
        /// </summary>
        public DrAService()
        {
            _bMarkedKillingDevice = false;
            this.CanHandlePowerEvent = true;
            this.CanHandleSessionChangeEvent = true;

            // The kill reasons generated later in DoDeviceKillRequestIfMarked include the service
            // as their caller.
            killReasonGenerator.SetCaller(LanraLioLogin.KillReasonGenerator.KILL_CALLER_TYPE.KILL_CALLER_SERVICE);

            InitializeComponent();
        }
        /// <summary>
        /// When the policy value dontdisplaylastusername is 1, this checks the last logged-on
        /// provider. If it equals one fixed GUID, it is replaced with another fixed GUID. Any
        /// failure, including a missing key that leaves key null, is logged and ignored.
        /// </summary>
        private void OtherUserTile()
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", false);
                // The (int) cast throws if the value is not a DWORD. The catch below logs it.
                if (key.GetValue("dontdisplaylastusername") != null &&
                    1 == (int)(key.GetValue("dontdisplaylastusername")))
                {
                    // Opened writable because the provider value may be rewritten.
                    Microsoft.Win32.RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Authentication\LogonUI", true);
                    if (subKey.GetValue("LastLoggedOnProvider") != null &&
                        "{5077AF65-B1B6-417B-A1E0-A05B2837A752}" == (string)(subKey.GetValue("LastLoggedOnProvider")))
                    {
                        subKey.SetValue("LastLoggedOnProvider", "{6f45dc1e-5384-457a-bc13-2cd81b0d28ed}");
                    }
                }
            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
                return;
            }
        }
        /// <summary>
        /// Replaces the encryption engine with a fresh one that reads the current disk tables. The
        /// old one is stopped first, so two engines never run at once.
        /// </summary>
        public void RestartEncryption()
        {
            try
            {
                if (_fullDiskEncr == null)
                {
                    _fullDiskEncr = new FullDiskEncryption(this);
                    _fullDiskEncr.DetectDiskTable = _detectDiskTable;
                    _fullDiskEncr.KnownDiskTable = _knownDiskTable;
                    _fullDiskEncr.Start();
                }
                else
                {
                    // Stop before recreating, so that disks are not driven by two engines.
                    _fullDiskEncr.Stop();
                    _fullDiskEncr = new FullDiskEncryption(this);
                    _fullDiskEncr.DetectDiskTable = _detectDiskTable;
                    _fullDiskEncr.KnownDiskTable = _knownDiskTable;
                    _fullDiskEncr.Start();
                }
            }
            catch (ThreadAbortException e)
            {
                // Kept apart from the general catch so that a thread abort from OnStop is not
                // logged as an error.
                throw e;
            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
                return;
            }
        }

        /// <summary>
        /// Resolves the well-known SID S-1-5-32-545 to its local account name and drops the domain
        /// prefix, so "BUILTIN\Users" becomes "Users". Without a backslash, IndexOf returns -1 and
        /// Substring(0) keeps the whole name.
        /// </summary>
        private String GetLocalizedBuiltinUsersGroupName()
        {	
            SecurityIdentifier Sid = new SecurityIdentifier("S-1-5-32-545");
            string bultinUsers = Sid.Translate(typeof(NTAccount)).Value;
            int index = bultinUsers.IndexOf("\\"); 
            string strBaseUsersGroupName = bultinUsers.Substring(index+1);
            return strBaseUsersGroupName;
        }
        /// <summary>
        /// Opens a secure local IPC remoting channel named LanraLioServerChannel and publishes
        /// ZenroDex.ServerMethods as a singleton at "LanraLioServerMethods". Failures are logged
        /// and leave no channel.
        /// </summary>
        public void InitIPCInterface()
        {
            try
            {            
                IDictionary properties = new Hashtable();
                properties["name"] = "LanraLioServerChannel";
                // Lets the server side impersonate the calling client.
                properties["tokenImpersonationLevel"] = TokenImpersonationLevel.Impersonation;
                properties["includeVersions"] = false;
                properties["portName"] = "LanraLioServerChannel";
                properties["strictBinding"] = false;	 
                // With secure set, authorizedGroup limits connecting clients to the local Users
                // group, looked up by SID so it works under any display language.
                properties["secure"] = true;
                properties["authorizedGroup"] = GetLocalizedBuiltinUsersGroupName();
                properties["exclusiveAddressUse"]="false";

                channel = new System.Runtime.Remoting.Channels.Ipc.IpcServerChannel(properties, null);
                // Second argument is ensureSecurity. It is true except when running on Mono, where
                // the Mono.Runtime type exists.
                System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(channel, Type.GetType("Mono.Runtime") == null);
                // A single shared ServerMethods instance serves every client. Its data reaches
                // this service through the static ZenroDex.ServerData.
                System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(ZenroDex.ServerMethods),
                    "LanraLioServerMethods",
                    System.Runtime.Remoting.WellKnownObjectMode.Singleton
                    );

            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
                return;
            }
        }
        /// <summary>
        /// Every 60 s, reads the current network configuration. Where the stored server data has a
        /// saved entry with the same MAC whose "settings from Windows" flag is off, it overlays the
        /// saved IPv4 and/or IPv6 settings. The merged array is written back under "network".
        /// Starts with a 15 s delay, and any exception ends the loop.
        /// </summary>
        private void updateNetworkSettings()
        {
            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Start of UpdateNetworkSettings -- sleep for 15 secs");
            // 15 × 1000 = 15000 ms initial wait.
            Thread.Sleep(15 * 1000);
            
            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Start of UpdateNetworkSettings");

            NetworkControl.WindowsNetworking windowsNetwork = new NetworkControl.WindowsNetworking();
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "UpdateNetworkSettings: Waypoint 1");
                while (true)
                {
                    NetworkControl.NetworkConfig[] netInfo = windowsNetwork.GetWindowsNetworking(true, true);
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "UpdateNetworkSettings: Waypoint 2");

                    // Skips the merge while the sync thread has not yet created _serverComm; the
                    // loop still sleeps and tries again.
                    if (_serverComm != null)
                    {
                        try
                        {
                            // Writes the assembly version into the server data once. The static
                            // flag is shared with OnShutdown.
                            if (!bUpdateVersion)
                            {
                                updateAssemblyVersionToServerData();
                                bUpdateVersion = true;
                            }
                        }
                        catch (Exception e) 
                        {
                            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
                        }

                        if (_serverComm.GetServerData.OtherItems.ContainsKey("network"))
                        {
                            NetworkControl.NetworkConfig[] savedNetInfo = (NetworkControl.NetworkConfig[])_serverComm.GetServerData.OtherItems["network"];
                            for (int i = 0; i < netInfo.Length; i++)
                            {
                                for (int j = 0; j < savedNetInfo.Length; j++)
                                {
                                    // MACs are compared with an exact, case-sensitive string
                                    // comparison.
                                    if (string.Compare(netInfo[i].MAC, savedNetInfo[j].MAC) == 0)
                                    {
                                        // Static IPv4 settings stored earlier win over what
                                        // Windows reports, for this interface only.
                                        if (savedNetInfo[j].IPv4SettingsFromWindows == false)
                                        {
                                            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                                string.Format("The network interface {0} will use saved IPv4 settings because its \"IPv4 Get settings from Windows\" is not checked", netInfo[i].MAC));
                                            
                                            netInfo[i].IPv4SettingsFromWindows = savedNetInfo[j].IPv4SettingsFromWindows;
                                            netInfo[i].IPv4DHCP = savedNetInfo[j].IPv4DHCP;
                                            netInfo[i].IPv4Addresses = savedNetInfo[j].IPv4Addresses;
                                            netInfo[i].IPv4DNS = savedNetInfo[j].IPv4DNS;
                                            netInfo[i].IPv4Gateway = savedNetInfo[j].IPv4Gateway;
                                            netInfo[i].IPv4Subnet = savedNetInfo[j].IPv4Subnet;
                                            netInfo[i].IPv4AutoDNS = savedNetInfo[j].IPv4AutoDNS;
                                            netInfo[i].IPv4AutoGateway = savedNetInfo[j].IPv4AutoGateway;
                                        }

                                        // IPv6 is handled independently, so an interface can keep
                                        // saved IPv6 settings while taking IPv4 from Windows.
                                        if (savedNetInfo[j].IPv6SettingsFromWindows == false)
                                        {
                                            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                                string.Format("The network interface {0} will use saved IPv6 settings because its \"IPv6 Get settings from Windows\" is not checked", netInfo[i].MAC));
                                            
                                            netInfo[i].IPv6SettingsFromWindows = savedNetInfo[j].IPv6SettingsFromWindows;
                                            netInfo[i].IPv6Automatic = savedNetInfo[j].IPv6Automatic;
                                            netInfo[i].IPv6Addresses = savedNetInfo[j].IPv6Addresses;
                                            netInfo[i].IPv6DNS = savedNetInfo[j].IPv6DNS;
                                            netInfo[i].IPv6Gateway = savedNetInfo[j].IPv6Gateway;
                                            netInfo[i].IPv6SubnetPrefix = savedNetInfo[j].IPv6SubnetPrefix;
                                            netInfo[i].IPv6AutoDNS = savedNetInfo[j].IPv6AutoDNS;
                                            netInfo[i].IPv6AutoGateway = savedNetInfo[j].IPv6AutoGateway;
                                        }

                                        // Stops at the first saved entry with a matching MAC.
                                        break;
                                    }
                                }
                            }
                            // The stored list is replaced by the current list. An interface that
                            // is no longer present drops out, and a new one is stored as Windows
                            // reports it.
                            _serverComm.GetServerData.OtherItems["network"] = netInfo;
                        }
                        else
                        {
                            // First run with no saved "network" entry: the current list is stored
                            // unchanged.
                            _serverComm.GetServerData.OtherItems.Add("network", netInfo);
                        }
                    }
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "UpdateNetworkSettings: Waypoint 3");
                    // 60000 ms between refreshes.
                    Thread.Sleep(60000);
                }
            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
                return;
            }
        }
        /// <summary>
        /// Runs on its own thread started by OnStart. It starts the sync thread, waits for the disk
        /// tables, then starts UEFI boot checking, encryption, network refresh and time-zone
        /// watching, in that order.
        /// </summary>
        private void OnStartImpl()
        {
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "DrAServiceStart -- sleep for " + DELAY_START_SERVICE_SECONDS + " secs");
                // 10 × 1000 = 10000 ms delay before any disk or server work.
                Thread.Sleep(DELAY_START_SERVICE_SECONDS * 1000);
                
                _syncThread = new Thread(SyncWithServer);
                // this thread needs to do work, don't set to background
                _syncThread.IsBackground = false;
                _syncThread.Start();

                // Blocks until SyncWithServer sets _bMoveDiskDone, or until that thread ends, so
                // encryption does not start before the disk tables exist.
                while (!_bMoveDiskDone && _syncThread.IsAlive)
                    Thread.Sleep(200);

                // Publishes the tables to the shared UI data.
                ZenroDex.ServerData.DetectedDiskList = _detectDiskTable;
                ZenroDex.ServerData.KnownDiskList = _knownDiskTable;

                // Needs _knownDiskTable filled, which is why it follows the wait above.
                HandleUEFIBoot();
                
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "enabling the encryption");

                // First engine instance; RestartEncryption replaces it later.
                _fullDiskEncr = new FullDiskEncryption(this);
                _fullDiskEncr.DetectDiskTable = _detectDiskTable;
                _fullDiskEncr.KnownDiskTable = _knownDiskTable;
                _fullDiskEncr.Start();
                
                _networkThread = new Thread(updateNetworkSettings);
                _networkThread.Start();

                // Native install step run once per start.
                LanraLio.InstallActions.SetReflectDriversForWindowsSetup();

                // Start WMI for listening the event of changing the TimeZoneInfo
                WMIEventWatcherAsync();
                // If registration failed, WMIWatcher is still null and this throws into the catch
                // below, after every other startup step has already run.
                WMIWatcher.Start();
            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }

        /// <summary>
        /// Returns true when any known disk has the System role and Software encryption. It checks
        /// every entry without stopping early.
        /// </summary>
        private bool IsSystemDiskSoftEncrypted()
        {
            bool bSystemDiskSoftEncrypted = false;

            for (int i = 0; i < _knownDiskTable.Count; i++)
            {
                if (_knownDiskTable[i].Role == TMCommon.LanraLio.DiskRole.System &&
                    _knownDiskTable[i].Encryption == TMCommon.LanraLio.DiskEncryption.Software)
                {
                    bSystemDiskSoftEncrypted = true;
                }
            }

            return bSystemDiskSoftEncrypted;
        }
        
        /// <summary>
        /// Only a UEFI machine whose system disk is software-encrypted needs its EFI boot loaders
        /// checked. Other machines just take and release the lock.
        /// </summary>
        private void HandleUEFIBoot()
        {
            try
            {
                lock (handleUEFIBootLock)
                {
                    if (((BootMode)LanraLio.Native.IsUEFISystem()) == BootMode.UEFI &&
                        IsSystemDiskSoftEncrypted())
                    {
                        // UEFIBootUpdate handles its own failures and returns false instead of
                        // throwing.
                        bool ret = UEFIBootUpdate();
                        TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                           "UEFI boot fixup returned " + ret);
                    }
                }
            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }

        /// <summary>
        /// For Azure: when the image was generated from this machine once,
        /// reinstall the device.
        /// </summary>
        private int ReInstallDeviceForAzure()
        {
            // Result codes: 1 = reinstall done or nothing to do, -1 = a server step failed (also
            // stored as the service ExitCode), 0 = an exception was caught.
            int ret = 1;
            try
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "ReInstallDevice() want to re-install device");
                // get global param, user name, device name, server name
                string userName = _serverComm.LastLoggedinUser();
                // These values come from the current server data and are reused to register this
                // machine again under its old device ID.
                string enterprise = _serverComm.GetServerData.Enterprise;
                string hostname = _serverComm.ServerHostname;
                string deviceName = _serverComm.DeviceName;

                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "ReInstallDevice() " +
                            "username=" + userName + " ,enterprise=" + enterprise +
                            " ,hostname=" + hostname + " ,devicename=" + deviceName);

                CydaNia.Install.ServerInstall serverInstall = new CydaNia.Install.ServerInstall();

                // Generate and CSR and keypair for the device
                TMCommon.Cryptography.AesKey aesKey = GetDeviceIdentity();

                // The old device GUID and name are sent with a freshly read device identity key so
                // the server can re-create the device.
                TMCommon.Install.InstallStatus status =
                    serverInstall.Reinstall(userName, enterprise, hostname, this.localAppIndex,
                        _serverComm.DeviceID, // old device GUID
                        deviceName,           // device name
                        aesKey);              // device identity key

                if (!status.Success)
                {
                    // Reports the failure through the service exit code as well as the return
                    // value.
                    this.ExitCode = -1;
                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                        "ReInstallDevice() ReInstall device failed: " + this.ExitCode);
                    return ret = this.ExitCode;
                }

                // Later install actions read this status.
                LanraLio.InstallActions.InstallStatus = status;

                // call InstallDisk()
                TMCommon.Install.InstallStatus reInstallDiskStatus =
                        this.InstallDisks(serverInstall, status);
                // Disk install is a separate server step and can fail after the device reinstall
                // has succeeded.
                if (!reInstallDiskStatus.Success)
                {
                    this.ExitCode = -1;
                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                        "ReInstallDevice() Install disks failed: " + this.ExitCode);
                    return ret = this.ExitCode;
                }

                // A missing HostVMId is only logged; the reinstall still counts as successful.
                if (!reInstallDiskStatus.GetServerData.OtherItems.ContainsKey("HostVMId"))
                {
                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                            "DraService:ReInstallDevice() finish reinstallation with NULL VMId ");
                }
            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                "ReInstallDevice() excption: " + e.ToString());
                ret = 0;
            }
            return ret;
        }

        /// <summary>
        /// Re-registers this device's known disks with the server. The server data is rebuilt from
        /// the reinstall status first. Each matching disk's ID is sent as "system" (system disk) or
        /// empty (data disk). The IDs the server returns are mapped back by position and written to
        /// the disks, and the disk tables are reloaded.
        /// </summary>
        TMCommon.Install.InstallStatus InstallDisks(TMCommon.Install.ServerInstall si, TMCommon.Install.InstallStatus status)
        {            

            TMCommon.Disk.Disk diskHandler = new TMCommon.Disk.Disk();
            List<TMCommon.VELNENORServer.Internal.DiskIdentity> listOfDisks =
                diskHandler.GetAllDisksInfoFromServerData(_serverComm.GetServerData);

            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                "InstallDisks() listOfDisks.Count = " + listOfDisks.Count);
            for (int i = 0; i < listOfDisks.Count; i++)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "InstallDisks() listOfDisks[" + i + "]=" + TMCommon.Disk.Disk.DiskIdentityToString(listOfDisks[i]));
            }
            // New connection built from the reinstall status, so ServerHostname and the server
            // data below belong to the reinstalled device.
            _serverComm = new TMCommon.ServerCommunications(this.localAppIndex, status.GetServerData, false);
            _serverComm.DeviceName = Environment.MachineName;
            _serverComm.ServerSyncComplete +=
                new TMCommon.ServerCommunications.PolicyServerUpdateDelegate(WriteScratchSpace);
            _serverComm.ServerSyncProgressConnected +=
                new TMCommon.ServerCommunications.ServerSyncProgressConnectedDelegate(ServerSyncProgressConnected);
            _serverComm.ServerSyncProgressPAF +=
                new TMCommon.ServerCommunications.ServerSyncProgressPAFDelegate(ServerSyncProgressPAF);
            _serverComm.ServerSyncProgressPolices +=
                new TMCommon.ServerCommunications.ServerSyncProgressPolicesDelegate(ServerSyncProgressPolices);
            _serverComm.ServerSyncProgressFailed +=
                new TMCommon.ServerCommunications.ServerSyncProgressFailedDelegate(ServerSyncProgressFail);
            _serverComm.DeviceLockRequest +=
                new TMCommon.ServerCommunications.DeviceLockActionDelegate(DeviceLockRequest);
            _serverComm.DeviceResetRequest +=
                new TMCommon.ServerCommunications.DeviceResetActionDelegate(DeviceResetRequest);
            _serverComm.DeviceKillRequest +=
                new TMCommon.ServerCommunications.DeviceKillActionDelegate(DeviceKillRequest);
            // Persists the reinstall data before the disk install call.
            _scratchspace.ServerData = _serverComm.GetServerData;

            for (int i = 0; i < _knownDiskTable.Count; i++)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "InstallDisks() _knownDiskTable[" + i + "]=" + _knownDiskTable[i].ToString());
            }
            // Iterates backwards so RemoveAt does not shift entries that are still to be checked.
            // Disks not in the known table are dropped, and the system disk's key is cleared.
            for (int i = listOfDisks.Count - 1; i >= 0; i--)
            {
                TMCommon.LanraLio.DiskProperty diskPr = TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(
                    listOfDisks[i].DiskID, _knownDiskTable);
                if (diskPr == null)
                {
                    listOfDisks.RemoveAt(i);
                }
                else if (diskPr.Role == TMCommon.LanraLio.DiskRole.System)
                {
                    listOfDisks[i].DiskEncryptionKey = null;
                }
            }

            // Holds the old IDs in the same order as listOfDisks. Position i here, in listOfDisks,
            // and in the server's result list refer to the same disk.
            List<String> listOfOriDiskID = new List<String>();
            
            for (int i = 0; i < listOfDisks.Count; i++)
            {
                listOfOriDiskID.Add(listOfDisks[i].DiskID);

                // A null key marks the system disk, which the server expects as "system". A data
                // disk gets an empty ID. For example, [A (system), B (data, has key)] is sent as
                // ["system", ""] with the old IDs kept as [A, B].
                if (listOfDisks[i].DiskEncryptionKey == null)
                {
                    listOfDisks[i].DiskID = "system";
                }
                else
                {
                    listOfDisks[i].DiskID = System.String.Empty;
                }
            }

            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                "InstallDisks() After check _knownDiskTable");
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "InstallDisks() listOfDisks.Count = " + listOfDisks.Count);
            for (int i = 0; i < listOfDisks.Count; i++)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "InstallDisks() listOfDisks[" + i + "]=" + TMCommon.Disk.Disk.DiskIdentityToString(listOfDisks[i]));
            }
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "InstallDisks() ListOfOriDiskID.Count = " + listOfOriDiskID.Count);
            for (int i = 0; i < listOfOriDiskID.Count; i++)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "InstallDisks() ListOfOriDiskID[" + i + "]=" + listOfOriDiskID[i]);
            }

            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "InstallDisks() with Hashed Key");

            // No key is sent with this install request.
            TMCommon.Cryptography.AesKey aesKey = null;

            TMCommon.Install.InstallStatus resultStatus =
                si.InstallDisks(_serverComm.ServerHostname, _serverComm.GetServerData, aesKey, listOfDisks);
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "InstallDisks() resultStatus.GetDiskList.Count=" + resultStatus.GetDiskList.Count);
            for (int i = 0; i < resultStatus.GetDiskList.Count; i++)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "InstallDisks() resultStatus.GetDiskList[" + i + "]: " +
                    TMCommon.Disk.Disk.DiskIdentityToString(resultStatus.GetDiskList[i]));
            }

            // On failure, the connection and tables are left as they were after the reinstall
            // step.
            if (!resultStatus.Success)
            {
                return resultStatus;
            }

            // Rebuilt again, now from the disk install result data.
            _serverComm = new TMCommon.ServerCommunications(this.localAppIndex, resultStatus.GetServerData, false);
            _serverComm.DeviceName = Environment.MachineName;
            _serverComm.ServerSyncComplete +=
                new TMCommon.ServerCommunications.PolicyServerUpdateDelegate(WriteScratchSpace);
            _serverComm.ServerSyncProgressConnected +=
                new TMCommon.ServerCommunications.ServerSyncProgressConnectedDelegate(ServerSyncProgressConnected);
            _serverComm.ServerSyncProgressPAF +=
                new TMCommon.ServerCommunications.ServerSyncProgressPAFDelegate(ServerSyncProgressPAF);
            _serverComm.ServerSyncProgressPolices +=
                new TMCommon.ServerCommunications.ServerSyncProgressPolicesDelegate(ServerSyncProgressPolices);
            _serverComm.ServerSyncProgressFailed +=
                new TMCommon.ServerCommunications.ServerSyncProgressFailedDelegate(ServerSyncProgressFail);
            _serverComm.DeviceLockRequest +=
                new TMCommon.ServerCommunications.DeviceLockActionDelegate(DeviceLockRequest);
            _serverComm.DeviceResetRequest +=
                new TMCommon.ServerCommunications.DeviceResetActionDelegate(DeviceResetRequest);
            _serverComm.DeviceKillRequest +=
                new TMCommon.ServerCommunications.DeviceKillActionDelegate(DeviceKillRequest);
            _scratchspace.ServerData = _serverComm.GetServerData;

            // Maps each returned ID back to the old ID at the same position. A disk is updated
            // only when it is still known and the server gave it a non-empty ID.
            for (int i = 0; i < listOfOriDiskID.Count; i++)
            {
                TMCommon.LanraLio.DiskProperty curDisk = TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(
                    listOfOriDiskID[i], _knownDiskTable);
                if (curDisk != null && !String.IsNullOrEmpty(resultStatus.GetDiskList[i].DiskID))
                {
                    curDisk.DiskID = resultStatus.GetDiskList[i].DiskID;
                    TMCommon.LanraLio.DiskPropertyUtil.SetDiskPropertyByDiskID(
                        listOfOriDiskID[i], _knownDiskTable, curDisk);
                }
            }
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                "Update new DiskID to _knownDiskTable");

            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                "_knownDiskTable count=" + _knownDiskTable.Count);
            for (int i = 0; i < _knownDiskTable.Count; i++)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "_knownDiskTable[" + i + "]: " + _knownDiskTable[i].ToString());
            }

            // Writes each known disk's ID to the disk: SetDiskID for software encryption (1 =
            // success), WriteDTFileByID for hardware. Disks with no encryption are skipped.
            for (int i = 0; i < _knownDiskTable.Count; i++)
            {
                byte[] diskIdData = System.Text.Encoding.UTF8.GetBytes(_knownDiskTable[i].DiskID);
                if (_knownDiskTable[i].Encryption == TMCommon.LanraLio.DiskEncryption.Software)
                {
                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                        "SetDiskID() to disk " + _knownDiskTable[i].DiskIndex);
                    int ret = SetDiskID(diskIdData, diskIdData.Length,
                                    Convert.ToInt32(_knownDiskTable[i].DiskIndex));
                    if (1 != ret)
                    {
                        TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "SetDiskID() to failed with return code => " + ret);
                    }
                }
                else if (_knownDiskTable[i].Encryption == TMCommon.LanraLio.DiskEncryption.Hardware)
                {
                    LanraLio.Native.WriteDTFileByID("DiskID", diskIdData, diskIdData.Length,
                           Convert.ToInt32(_knownDiskTable[i].DiskIndex));
                }
            }

            // Reloads both tables from the updated scratch space, so they pick up the new IDs.
            InitializeDiskTable();

            return resultStatus;
        }
        
        /// <summary>
        /// For VELNENOR200 only, asks the server whether this device ID exists. If it does not, the
        /// machine is treated as a clone and is reinstalled. Returns 1 when no reinstall is needed,
        /// the reinstall result otherwise, or 0 on an exception.
        /// </summary>
        private int CheckVMClone()
        {
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "CheckVMClone() in");

            int ret = 1;
            try
            {
                bool bCloneVM = false;
                // Check whether it is a clone machine or not for Azure
                if (CydaNia.ApplicationIndex.VELNENOR200 == this.localAppIndex)
                {
                    Uri ps = new Uri(_serverComm.ServerAddress);
                    Guid deviceGUID = new Guid(_serverComm.DeviceID);
                    TMCommon.VELNENORServer.VELNENORServer VELNENOR = new TMCommon.VELNENORServer.VELNENORServer(ps, deviceGUID,
                                        System.Environment.MachineName, this.localAppIndex);
                    // A clone carries the original machine's device ID, which the server no longer
                    // knows.
                    if (TMCommon.VELNENORServer.Internal.DeviceExistStatus.VELNENOR_SERVER_DEVICE_NOT_EXIST ==
                        VELNENOR.CheckDeviceExist())
                    {
                        bCloneVM = true;
                    }
                }
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "CheckVMClone() bCloneVM=" + bCloneVM);
                
                // Reinstall the device for Azure 
                if (bCloneVM)
                {
                    ret = ReInstallDeviceForAzure();
                }
            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "CheckVMClone() exception: " + e.ToString());
                ret = 0;
            }

            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "CheckVMClone() out");
            return ret;
        }

        /// <summary>
        /// Keeps the Have_SED flag on a software-encrypted system disk in step with whether an
        /// owned hardware-encrypted disk is attached. It sets the flag and disables standby when
        /// such a disk appears, and clears the flag when none remains.
        /// </summary>
        private void CheckSEDExist()
        {
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "CheckSEDExist() in");
            try
            {
                int iHaveSEDFlag = 0;
                TMCommon.LanraLio.DiskProperty systemDisk = null;
                for (int i = 0; i < _detectDiskTable.Count; i++)
                {
                    if (_detectDiskTable[i].Role == TMCommon.LanraLio.DiskRole.System)
                    {
                        // Returns early when the system disk is not software-encrypted, since the
                        // flag lives on that disk.
                        if (_detectDiskTable[i].Encryption != TMCommon.LanraLio.DiskEncryption.Software)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Non-software encryption system disk is found. No need to check SED exist.");
                            return;
                        }

                        systemDisk = _detectDiskTable[i];
                        // Reads the flag from the first system disk found; later system entries
                        // are ignored.
                        iHaveSEDFlag = GetHaveSEDFlag(Convert.ToInt32(systemDisk.DiskIndex));
                        break;
                    }
                }

                bool bSEDExist = false;
                for (int i = 0; i < _detectDiskTable.Count; i++)
                {
                    // Counts only hardware disks that have an ID and appear in _knownDiskTable. An
                    // unowned hardware disk does not count.
                    if (_detectDiskTable[i].Encryption == TMCommon.LanraLio.DiskEncryption.Hardware &&
                        !string.IsNullOrEmpty(_detectDiskTable[i].DiskID) &&
                        TMCommon.LanraLio.DiskPropertyUtil.IsMineByDiskID(_detectDiskTable[i].DiskID, _knownDiskTable))
                    {
                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "_detectDiskTable[" + i + "]: " + _detectDiskTable[i].ToString() + " is my SED");
                        bSEDExist = true;
                        break;
                    }
                }
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "bSEDExist=" + bSEDExist + ", iHaveSEDFlag=" + iHaveSEDFlag);

                if (systemDisk != null)
                {
                    // Transition 0 → 1: set the flag, disable standby and save the power settings.
                    // Only this transition changes power settings.
                    if (bSEDExist && iHaveSEDFlag == 0)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Want to set Have_SED to 1");
                        SetHaveSED(Convert.ToInt32(systemDisk.DiskIndex), (byte)1);

                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Want to DisableStandby (S3) to avoid SED disk being locked after ");
                        LanraLio.PowerSettings.DisableStandby();

                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Want to SavePowerSetting when EVDABEX DisableStandby(), such that uninstall EVDABEX can restore.");
                        LanraLio.PowerSettings.SavePowerSetting();
                    }
                    else if (!bSEDExist && iHaveSEDFlag == 1)
                    {
                        // Transition 1 → 0 only clears the flag. Standby is left disabled, as the
                        // next log line states.
                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Want to set Have_SED to 0");
                        SetHaveSED(Convert.ToInt32(systemDisk.DiskIndex), (byte)0);

                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Not automatically EnableStandby (S3) by spec");
                    }
                }
            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "CheckSEDExist() exception: " + e.ToString());
            }
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "CheckSEDExist() out");
        }

        /// <summary>
        /// Loads the stored known disks and detects attached disks (the ref parameter lets
        /// detection adjust the known list). It then keeps only known disks that are attached, so
        /// both tables describe the present hardware.
        /// </summary>
        private void InitializeDiskTable()
        {
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "InitializeDiskTable() in");

            _knownDiskTable = _diskTable.LoadDiskTableFromScrtachSpace();

            LanraLio.Disks.InitializeDiskTable(out _detectDiskTable, ref _knownDiskTable);

            // Known disks that are not attached are dropped from _knownDiskTable.
            _knownDiskTable = TMCommon.LanraLio.DiskPropertyUtil.IntersectDiskTable(_knownDiskTable, _detectDiskTable);

            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "connected knownDiskTable count=" + _knownDiskTable.Count);
            for (int i = 0; i < _knownDiskTable.Count; i++)
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "connected knownDiskTable[" + i + "]: " + _knownDiskTable[i].ToString());
            }

            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "InitializeDiskTable() out");
        }

        /// <summary>
        /// Reloads the known-disk list from current server data and keeps only attached disks. When
        /// the count differs from _knownDiskTable, it replaces the table, rechecks the Have_SED
        /// flag, makes sure the system disk is listed, and restarts encryption. Runs once, from the
        /// first WriteScratchSpace.
        /// </summary>
        private void RemoveDiskHandler()
        {
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "RemoveDiskHandler() in");

            try
            {
                TMCommon.LanraLio.DiskTable diskTable =
                    new TMCommon.LanraLio.DiskTable(this._serverComm.GetServerData);

                List<TMCommon.LanraLio.DiskProperty> newKnownDiskTable =
                    diskTable.LoadDiskTableFromScrtachSpace();
                
                // keep only the disks which are connected to the device
                newKnownDiskTable =
                    TMCommon.LanraLio.DiskPropertyUtil.IntersectDiskTable(
                    newKnownDiskTable, _detectDiskTable);

                TMCommon.MATrace.WriteLine(TMCommon.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "Fill out the disks which are not connected to the devcie. " +
                    "newKnownDiskTable count=" + newKnownDiskTable.Count);

                // Only a change in the number of entries counts here. For example, 3 stored known
                // disks with 2 attached gives a new table of 2 against an old one of 3, so the
                // table is replaced.
                if (newKnownDiskTable.Count != _knownDiskTable.Count)
                {
                    _knownDiskTable = newKnownDiskTable;

                    TMCommon.MATrace.WriteLine(TMCommon.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                        "updated _knownDiskTable count=" + _knownDiskTable.Count + " due to delete disk");
                    for (int i = 0; i < _knownDiskTable.Count; i++)
                    {
                        TMCommon.MATrace.WriteLine(TMCommon.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "updated _knownDiskTable[" + i + "]: " + _knownDiskTable[i].ToString());
                    }

                    CheckSEDExist();
                    // If the intersection left nothing, the attached system disk with full scratch
                    // space is added back.
                    ManipulateKnownDiskTableWhenItIsEmpty();

                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                        "Restart encryption threads due to delete disk");

                    // The running engine was built with the old table, so it is replaced.
                    this.RestartEncryption();

                    // should update to shared data for UI
                    ZenroDex.ServerData.KnownDiskList = _knownDiskTable;
                }
                else
                {
                    TMCommon.MATrace.WriteLine(TMCommon.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                        "count of knownDiskTable is not changed");
                }
            }
            catch (Exception exp)
            {
                TMCommon.MATrace.WriteLine(TMCommon.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "RemoveDiskHandler() exception: " + exp.ToString());
            }

            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "RemoveDiskHandler() out");
        }

        /// <summary>
        /// Decides, for each attached disk, whether it must be requested from the server.
        /// Candidates are disks not in _knownDiskTable, and known software disks whose key the
        /// driver lacks. Each candidate passes a version check before its identity is queued in
        /// _requestDisks, and queued disks are requested together at the end.
        /// </summary>
        private void MoveDiskHandler()
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "MoveDiskHandler() in");

                try
                {
                    bool bMoveOrNot;

                    List<TMCommon.LanraLio.DiskProperty> moveDiskTable = new List<TMCommon.LanraLio.DiskProperty>();
                    for (int i = 0; i < _detectDiskTable.Count; i++)
                    {
                        // Starts as a candidate; only a known disk whose key is present clears it.
                        bMoveOrNot = true;

                        TMCommon.LanraLio.DiskProperty modifyDiskTable = null;
                        foreach (TMCommon.LanraLio.DiskProperty kd in _knownDiskTable)
                        {
                            // Known disks are matched on DiskID only.
                            if (string.Compare(_detectDiskTable[i].DiskID, kd.DiskID) == 0)
                            {
                                bool driverHasKey;
                                // A hardware disk is treated as having its key, so a known
                                // hardware disk is never requested again here.
                                if (_detectDiskTable[i].Encryption == TMCommon.LanraLio.DiskEncryption.Hardware)
                                    driverHasKey = true;
                                else
                                    driverHasKey = DrAService.IsKeySetForDisk(Convert.ToInt32(_detectDiskTable[i].DiskIndex));

                                // Known disk without a key in the driver: both table entries are
                                // marked DISK_VIOLATION_VOLUME_NO_KEY, and the disk is requested
                                // so its key can be fetched again.
                                if (!driverHasKey)
                                {
                                    malog.Debug("The disk is managed by current device but driver has no key for disk " + _detectDiskTable[i].DiskID);
                                    kd.ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_VOLUME_NO_KEY;
                                    _detectDiskTable[i].ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_VOLUME_NO_KEY;
                                    bMoveOrNot = true;
                                    break;
                                }
                                else
                                {
                                    bMoveOrNot = false;
                                    break;
                                }
                            }
                        }

                        if (bMoveOrNot)
                        {
                            modifyDiskTable = _detectDiskTable[i];

                            // Software disks, and disks with no encryption, go through the
                            // scratch-space format checks. Hardware disks go through the SED
                            // locking check below.
                            if (modifyDiskTable.Encryption != TMCommon.LanraLio.DiskEncryption.Hardware)
                            {
                                DrAService.eMoveOrProvisionCheckResult checkResult = DrAService.eMoveOrProvisionCheckResult.NeedToCheckInFurther;
                                // Only a disk written by this version passes. A disk from an older
                                // version becomes a popup that asks for it to be moved with the
                                // older tool.
                                if (!CanMoveDisk(modifyDiskTable.ScratchSpace, modifyDiskTable.DiskName, out checkResult))
                                {
                                    malog.Debug(string.Format("Doesn't support this Disk[{0}]. Can't move... (Role = {1})", modifyDiskTable.DiskName, modifyDiskTable.Role));
                                    bMoveOrNot = false;

                                    if (checkResult == DrAService.eMoveOrProvisionCheckResult.IsFDE_Old_Version)
                                    {
                                        malog.Debug(string.Format("Show popup window Disk[{0}], Caption = {1}", modifyDiskTable.DiskName, modifyDiskTable.Caption));
                                        modifyDiskTable.ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_VOLUME_REQUIRE_MOVE_BY_OLD_FDE;
                                        modifyDiskTable.Encryption = TMCommon.LanraLio.DiskEncryption.Software;
                                        AddAboutPageNotification(modifyDiskTable);
                                    }
                                }

                                // When the registry marks the system as using hardware encryption,
                                // a software-encrypted disk is refused and flagged with a popup.
                                int IsHardware = LanraLio.InstallActions.GetRegKeyIsHardware();
                                malog.Debug(string.Format("IsHardware = {0}", IsHardware));
                                if (bMoveOrNot == true && IsHardware == 1
                                    && modifyDiskTable.Encryption == TMCommon.LanraLio.DiskEncryption.Software)
                                {
                                    bMoveOrNot = false;
                                    modifyDiskTable.ErrorCode = (int) TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_BITLOCK_ON_SYSTEM_DISK;
                                    modifyDiskTable.Encryption = TMCommon.LanraLio.DiskEncryption.Software;
                                    AddAboutPageNotification(modifyDiskTable);
                                    malog.Debug(string.Format("Cannot move disk [{0}] because only support SED data disk when system disk is hardware encryption", modifyDiskTable.Caption));
                                } 
                                
                                // A disk with no encryption has nothing to request.
                                if (bMoveOrNot == true && modifyDiskTable.Encryption == TMCommon.LanraLio.DiskEncryption.None)
                                {
                                    malog.Debug(string.Format("Doesn't support this Disk[{0}]. Encryption status is no encryption, it can't move... (Role = {1})", modifyDiskTable.DiskName, modifyDiskTable.Role));
                                    bMoveOrNot = false;
                                }
                                
                            }
                            else
                            {
                                // modifyDiskTable is passed by ref so CanMoveSED can set its error
                                // code. A disk locked by the older tool then gets a popup here.
                                bMoveOrNot = CanMoveSED(ref modifyDiskTable);
                                if (!bMoveOrNot && modifyDiskTable != null && modifyDiskTable.ErrorCode == (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_VOLUME_REQUIRE_MOVE_BY_OLD_FDE)
                                {
                                    AddAboutPageNotification(modifyDiskTable);
                                }
                            }
                        }
                        if (bMoveOrNot)
                        {
                            moveDiskTable.Add(modifyDiskTable);
                        }
                    } //end of for (int i = 0; i < _detectDiskTable.Count; i++)

                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                        "moveDiskTable count=" + moveDiskTable.Count);
                    for (int i = 0; i < moveDiskTable.Count; i++)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "moveDiskTable[" + i + "]: " + moveDiskTable[i].ToString());
                    }

                    if (moveDiskTable.Count != 0)
                    {
                        TMCommon.VELNENORServer.Internal.DiskIdentity diskId;
                        for (int i = 0; i < moveDiskTable.Count; i++)
                        {
                            diskId = new CydaNia.VELNENORServer.Internal.DiskIdentity();

                            // A candidate without a DiskID cannot be identified to the server, so
                            // it is logged and left out.
                            if (String.IsNullOrEmpty(moveDiskTable[i].DiskID))
                            {
                                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                    "cannot get diskId to move the disk: " + moveDiskTable[i].ToString());
                            }
                            else
                            {
                                diskId.DiskID = moveDiskTable[i].DiskID;
                                diskId.DiskSN = moveDiskTable[i].SerialNumber;
                                diskId.DiskModel = moveDiskTable[i].Model;
                                _requestDisks.Add(diskId);
                            }
                        }

                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "_requestDisks.Count=" + this._requestDisks.Count);
                        for (int i = 0; i < _requestDisks.Count; i++)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                "_requestDisks[" + i + "]: " + TMCommon.Disk.Disk.DiskIdentityToString(
                                _requestDisks[i]));
                        }
                    }
                    else
                    {
                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "No move disk");
                    }

                    // move disk if exist...
                    if (_requestDisks.Count != 0)
                    {
                        // UI sync is shown as disabled while the request is in progress.
                        // RequestDisks enables it again only if no data disk was unlocked.
                        EnalbeSyncingOnUI(false, ZenroDex.DisableSyncReason.Connecting_to_the_server_Please_wait__);
                        this.RequestDisks();
                    }

                }
                catch (Exception e)
                {
                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                        "MoveDiskHandler() exception: " + e.ToString());
                }

                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                "MoveDiskHandler() out");
            }
        }

        /// <summary>
        /// Queues a popup for the shared UI data using the disk's error code and caption. A null
        /// disk is ignored, and the list is created on first use.
        /// </summary>
        private void AddAboutPageNotification(TMCommon.LanraLio.DiskProperty aDisk)
        {
            if (aDisk == null) return;

            if (ZenroDex.ServerData.notifyList == null)
                ZenroDex.ServerData.notifyList = new List<TMCommon.LanraLio.NotifyPopup>();
            ZenroDex.ServerData.notifyList.Add(new TMCommon.LanraLio.NotifyPopup(aDisk.ErrorCode, 1, new List<string>() { aDisk.Caption }));
        }

        /// <summary>
        /// Result of GetSEDLockingSPStatus. NotSED and Unkonwn stop CanMoveSED the same way as the
        /// third-party states.
        /// </summary>
        public enum SEDLockingSPStatus
        {
            NotSED = -1,
            Unkonwn = 0,
            Unlocked = 1,
            LockedByFDE60 = 2,
            LockedByFDE50 = 3,
            LockedByThirdParty = 4
        }

        /// <summary>
        /// Maps the native locking code of a hardware disk to a status: 0 unlocked, 1 locked by FDE
        /// 6.0, 2 locked by FDE 5.0 (when an FDE system hardware signature is present) or by a
        /// third party (when it is not), 3 also third party, anything else unknown. Null input, a
        /// non-SED disk and an unparsable index are caught first.
        /// </summary>
        private SEDLockingSPStatus GetSEDLockingSPStatus(TMCommon.LanraLio.DiskProperty unmanagedDisk)
        {
            if (unmanagedDisk == null)
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Unable to know the SED locking status because invalid parameter.");
                return SEDLockingSPStatus.Unkonwn;
            }

            // Both the encryption kind and the disk model must be Hardware.
            if (unmanagedDisk.Encryption != TMCommon.LanraLio.DiskEncryption.Hardware ||
                unmanagedDisk.Type != TMCommon.LanraLio.DiskModel.Hardware)
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, 
                    string.Format("Unable to know the SED locking status of disk {0} because the disk is not a SED and hardware encryption.", unmanagedDisk.DiskName));
                return SEDLockingSPStatus.NotSED;
            }

            uint diskIndex = 0;
            // DiskIndex is a string. A value that is not a non-negative integer ends the check as
            // unknown.
            if (!uint.TryParse(unmanagedDisk.DiskIndex, out diskIndex))
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, 
                    string.Format("Unable to know the SED locking status of disk {0} because the disk index is unkonwn.", unmanagedDisk.DiskName));
                return SEDLockingSPStatus.Unkonwn;
            }

            int statusCode = LanraLio.Native.GetIs3rdPartyInstalledOnDisk(diskIndex);
            if (statusCode == 0)
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, string.Format("The SED {0} is unlocked.", unmanagedDisk.DiskName));
                return SEDLockingSPStatus.Unlocked;
            }
            else if (statusCode == 1)
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, string.Format("The SED {0} is locked by FDE 6.0.", unmanagedDisk.DiskName));
                return SEDLockingSPStatus.LockedByFDE60;
            }
            else if (statusCode == 2)
            {
                // Native code 2 alone cannot tell the older tool from a third party, so the disk
                // signature decides.
                if (LanraLio.Native.HasFDESystemHardwareSignature(unmanagedDisk.DiskName))
                {
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, string.Format("The SED {0} is locked by FDE 5.0 or 6.0 EB version.", unmanagedDisk.DiskName));
                    return SEDLockingSPStatus.LockedByFDE50;
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, string.Format("The SED {0} is locked by third party.", unmanagedDisk.DiskName));
                    return SEDLockingSPStatus.LockedByThirdParty;
                }
            }
            else if (statusCode == 3)
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, string.Format("The SED {0} is locked by Windwos eDrive.", unmanagedDisk.DiskName));
                return SEDLockingSPStatus.LockedByThirdParty;
            }
            else
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, string.Format("The SED locking status of disk {0} is unknown because of the statusCode is {1}.", unmanagedDisk.DiskName, statusCode));
                return SEDLockingSPStatus.Unkonwn;
            }
        }

        /// <summary>
        /// Only a SED locked by FDE 6.0 and carrying a DiskID can be requested. A SED locked by FDE
        /// 5.0 gets DISK_VIOLATION_VOLUME_REQUIRE_MOVE_BY_OLD_FDE on the caller's object so a popup
        /// can follow. Every other status returns false.
        /// </summary>
        private bool CanMoveSED(ref TMCommon.LanraLio.DiskProperty unmanagedDisk)
        {
            if (unmanagedDisk == null)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Unable to detect whether the SED can be moved because of invalid parameter.");
                return false;
            }
            SEDLockingSPStatus statusCode = GetSEDLockingSPStatus(unmanagedDisk);

            // Locked by 6.0 is the only status that returns true.
            if (statusCode == SEDLockingSPStatus.LockedByFDE60)
            {
                if (string.IsNullOrEmpty(unmanagedDisk.DiskID))
                {
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_ERROR, 
                        string.Format("SED [{0}] is not supported to move disk because its diskId is null.", unmanagedDisk.DiskName));
                    return false;
                }

                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_ERROR, 
                    string.Format("SED [{0}] is supported to move disk. (Role = {1})", unmanagedDisk.DiskName, unmanagedDisk.Role));
                return true;
            }
            else if (statusCode == SEDLockingSPStatus.LockedByFDE50)
            {
                // Sets the code on the caller's disk object through the ref parameter; the method
                // still returns false.
                unmanagedDisk.ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_VOLUME_REQUIRE_MOVE_BY_OLD_FDE;
            }
            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_ERROR, 
                string.Format("SED [{0}] is not supported to move disk.", unmanagedDisk.DiskName));
            return false;
        }

        /// <summary>
        /// Runs native format checks chosen by the disk's scratch-space kind, each returning an
        /// eMoveOrProvisionCheckResult, until one gives an answer other than NeedToCheckInFurther.
        /// Full uses the system-disk check. Short uses the data-disk check, then the GPT data-disk
        /// check. Any other kind tries all three in that order. Only IsFDE_This_Version gives true,
        /// and the final result is returned through eCheckResult.
        /// </summary>
        private bool CanMoveDisk(TMCommon.LanraLio.DiskScratchSpace dssScratchSpace, string strDiskName, out eMoveOrProvisionCheckResult eCheckResult)
        {
            using (CydaNia.MALog localLogger = new CydaNia.MALog())
            {
                bool bOK = false;
                // Default when no check answers; the caller treats it like any other refusal.
                eCheckResult = eMoveOrProvisionCheckResult.NeedToCheckInFurther;
                localLogger.Debug(string.Format("It is Move Disk case."));
                localLogger.Debug(string.Format("dssScratchSpace = {0}, strDiskName = {1}, eCheckResult = {2}", dssScratchSpace, strDiskName, eCheckResult));

                switch (dssScratchSpace)
                {
                    case TMCommon.LanraLio.DiskScratchSpace.Full:
                    {
                        eCheckResult = (eMoveOrProvisionCheckResult)LanraLio.Native.CheckMoveProvissionSystemDisk(strDiskName);
                        localLogger.Debug(string.Format("CheckMoveProvissionSystemDisk() return [{0}]", eCheckResult));
                        break;
                    }

                    case TMCommon.LanraLio.DiskScratchSpace.Short:
                    {
                        eCheckResult = (eMoveOrProvisionCheckResult)LanraLio.Native.CheckMoveProvissionDataDisk(strDiskName);
                        localLogger.Debug(string.Format("CheckMoveProvissionDataDisk() return [{0}]", eCheckResult));
                        if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                        {
                            eCheckResult = (eMoveOrProvisionCheckResult)LanraLio.Native.CheckMoveProvissionDataDiskForGPT(strDiskName);
                            localLogger.Debug(string.Format("CheckMoveProvissionDataDiskForGPT() return [{0}]", eCheckResult));
                        }
                        break;
                    }

                    default:
                    {
                        eCheckResult = (eMoveOrProvisionCheckResult)LanraLio.Native.CheckMoveProvissionSystemDisk(strDiskName);
                        localLogger.Debug(string.Format("CheckMoveProvissionSystemDisk() return [{0}]", eCheckResult));
                        if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                        {
                            eCheckResult = (eMoveOrProvisionCheckResult)LanraLio.Native.CheckMoveProvissionDataDisk(strDiskName);
                            localLogger.Debug(string.Format("CheckMoveProvissionDataDisk() return [{0}]", eCheckResult));
                            if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                            {
                                eCheckResult = (eMoveOrProvisionCheckResult)LanraLio.Native.CheckMoveProvissionDataDiskForGPT(strDiskName);
                                localLogger.Debug(string.Format("CheckMoveProvissionDataDiskForGPT() return [{0}]", eCheckResult));
                            }
                        }
                        break;
                    }
                }

                // IsFDE_Old_Version and NeedToCheckInFurther both return false; the caller uses
                // eCheckResult to tell them apart.
                if (eMoveOrProvisionCheckResult.IsFDE_This_Version == eCheckResult)
                {
                    bOK = true;
                }

                string strOut = "Can Move Disk result is [{0}]";
                localLogger.Debug(string.Format(strOut, bOK));

                return bOK;
            }
        }


        /// <summary>
        /// Builds the device identity key from the first detected system disk. A hardware-encrypted
        /// system disk gets a new random 256-bit key. A software one has 32 bytes (256 bits) read
        /// from the disk by the native call. Returns null when no system disk is found or the
        /// native read fails.
        /// </summary>
        private TMCommon.Cryptography.AesKey GetDeviceIdentity()
        {
            byte[] key = new byte[32];
            int ret;
            bool bFoundSystemDisk = false;
            for (int i = 0; i < _detectDiskTable.Count; i++)
            {
                if (_detectDiskTable[i].Role == TMCommon.LanraLio.DiskRole.System)
                {
                    bFoundSystemDisk = true;

                    if (_detectDiskTable[i].Encryption == TMCommon.LanraLio.DiskEncryption.Hardware)
                    {
                        return new CydaNia.Cryptography.AesKey(TMCommon.Cryptography.AES_KEY_SIZE.BITS256);
                    }

                    int DiskIndex = Convert.ToInt32(_detectDiskTable[i].DiskIndex);
                    // The managed method shares its name with the native import; the
                    // three-argument call binds to the native one.
                    ret = GetDeviceIdentity(DiskIndex, key, key.Length);
                    if (ret == 0)
                    {
                        // Success leaves the loop with key filled; the key is built after the
                        // loop.
                        break;
                    }
                    else
                    {
                        TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_ERROR,
                            "GetDeviceIdentity() error:" + ret);
                        return null;
                    }
                }
            }

            if (!bFoundSystemDisk)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_ERROR,
                    "Cannot find system disk.");
                return null;
            }

            return new TMCommon.Cryptography.AesKey(key);
        }

        /// <summary>
        /// Blanks DiskEncryptionKey and ValidationValue in the first DiskInfo row whose DiskID
        /// equals diskId, then writes the table back into the server data. An empty ID, a null
        /// connection or an empty table leaves everything unchanged.
        /// </summary>
        private void RemoveInvalidKeyFromDiskKeysTable(string diskId, TMCommon.ServerCommunications serverComm)
        {
            if (String.IsNullOrEmpty(diskId) || serverComm == null) return;

            // Data to PAF
            TMCommon.ServerCommunicationsData scData = serverComm.GetServerData;
            // Read DiskInfo Table
            DataTable DiskInfo = TMCommon.Disk.Disk.GetDiskDataTableFromServerData(scData, scData.DeviceID);
            if (DiskInfo != null && DiskInfo.Rows.Count > 0)
            {
                // Remove the disk key because it is not valid
                for (int i = 0; i < DiskInfo.Rows.Count; i++)
                {
                    // Only the first matching row is blanked.
                    if (diskId.Equals(DiskInfo.Rows[i]["DiskID"].ToString()))
                    {
                        TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "[RemoveInvalidKeyFromDiskKeysTable] remove the invalid key for disk " + diskId);
                        DiskInfo.Rows[i]["DiskEncryptionKey"] = String.Empty;
                        DiskInfo.Rows[i]["ValidationValue"] = String.Empty;
                        break;
                    }
                }

                // Write DiskInfo Table
                scData = TMCommon.Disk.Disk.SetDiskInfoTableToServerData(scData, scData.DeviceID, DiskInfo);
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "[RemoveInvalidKeyFromDiskKeysTable] update KeysTable in PAF end.");
            }
        }

        /// <summary>
        /// Sends _requestDisks to the server and rebuilds _serverComm from the reply. For each
        /// returned disk that is attached: an accepted disk gets its key handed to the driver or
        /// its SED logged in, and is added to or updated in both tables. A refused disk gets the
        /// server's error code. Each returned disk that is attached also gets a popup. Finally the
        /// data is persisted, Have_SED is rechecked, and UI sync is enabled again unless a data
        /// disk was unlocked.
        /// </summary>
        private void RequestDisks()
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                try
                {
                    TMCommon.Disk.Disk diskHandler = new TMCommon.Disk.Disk();
                    malog.Debug("Start to request disks from server");

                    TMCommon.Cryptography.AesKey aesKey = null;
                    // The request is sent without a key; the last argument is false.
                    TMCommon.RequestDiskStatus resultStatus =
                        diskHandler.RequestDisks(this._serverComm.ServerAddress, aesKey,
                                    this._serverComm.GetServerData, this._requestDisks, false);
                    // Overall response code. It becomes a disk's error code when that disk's own
                    // Response is 0 but no key came back.
                    int requestResponseCode = resultStatus.GetResponseCode;
                    malog.Debug("Result of requesting disk from server: requestResponseCode = " + requestResponseCode);

                    malog.Debug("resultStatus.GetDiskList.Count=" + resultStatus.GetDiskList.Count);
                    for (int i = 0; i < resultStatus.GetDiskList.Count; i++)
                    {
                        malog.Debug("resultStatus.GetDiskList[" + i + "]: " +
                            TMCommon.Disk.Disk.DiskIdentityToString(resultStatus.GetDiskList[i]));
                    }
                    // The reply carries updated server data, so the connection is rebuilt and
                    // re-wired from it.
                    _serverComm = new TMCommon.ServerCommunications(this.localAppIndex, resultStatus.GetServerData, false);
                    _serverComm.DeviceName = Environment.MachineName;
                    _serverComm.ServerSyncComplete +=
                        new TMCommon.ServerCommunications.PolicyServerUpdateDelegate(WriteScratchSpace);
                    _serverComm.ServerSyncProgressConnected +=
                        new TMCommon.ServerCommunications.ServerSyncProgressConnectedDelegate(ServerSyncProgressConnected);
                    _serverComm.ServerSyncProgressPAF +=
                        new TMCommon.ServerCommunications.ServerSyncProgressPAFDelegate(ServerSyncProgressPAF);
                    _serverComm.ServerSyncProgressPolices +=
                        new TMCommon.ServerCommunications.ServerSyncProgressPolicesDelegate(ServerSyncProgressPolices);
                    _serverComm.ServerSyncProgressFailed +=
                        new TMCommon.ServerCommunications.ServerSyncProgressFailedDelegate(ServerSyncProgressFail);
                    _serverComm.DeviceLockRequest +=
                        new TMCommon.ServerCommunications.DeviceLockActionDelegate(DeviceLockRequest);
                    _serverComm.DeviceResetRequest +=
                        new TMCommon.ServerCommunications.DeviceResetActionDelegate(DeviceResetRequest);
                    _serverComm.DeviceKillRequest +=
                        new TMCommon.ServerCommunications.DeviceKillActionDelegate(DeviceKillRequest);

                    // Set when a data disk is unlocked. In that case the UI sync stays disabled
                    // and the registry blocks server sync, as the later step shows.
                    bool bIsNotRecoveryDisk = false;
                    for (int i = 0; i < resultStatus.GetDiskList.Count; i++)
                    {
                        TMCommon.VELNENORServer.Internal.DiskIdentity diskId = resultStatus.GetDiskList[i];
                        TMCommon.LanraLio.DiskProperty modifyDiskTable =
                            TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(diskId.DiskID, _detectDiskTable);

                        // Acceptance needs Response 0 and a non-empty key. Response 0 without a
                        // key is treated as a refusal below.
                        if (resultStatus.GetDiskList[i].Response == 0 &&
                            resultStatus.GetDiskList[i].DiskEncryptionKey != null &&
                            resultStatus.GetDiskList[i].DiskEncryptionKey.Length > 0)
                        {
                            if (modifyDiskTable != null)
                            {
                                malog.Debug(string.Format("Disk {0} , index {1} is allowed to the machine", modifyDiskTable.DiskName, modifyDiskTable.DiskIndex));
                                int nDiskIndex = 0;
                                // A disk whose index cannot be parsed is skipped entirely: no
                                // table update and no popup.
                                if (!int.TryParse(modifyDiskTable.DiskIndex, out nDiskIndex))
                                {
                                    malog.Error(string.Format("Failed to parse the invalid disk index {0} to Int", modifyDiskTable.DiskIndex));
                                    continue;
                                }

                                if (modifyDiskTable.Encryption == TMCommon.LanraLio.DiskEncryption.Software)
                                {
                                    // The disk must carry the device's current group GUID before
                                    // the driver will let it be accessed.
                                    CheckAndUpdateGroupGUID(this._serverComm.DeviceGroupGUID, nDiskIndex);
                                    bool enableBypass = false;
                                    TMCommon.Policy.PolicyValueBool policyBypass = (TMCommon.Policy.PolicyValueBool)_serverComm.GetPolicy(
                                    TMCommon.Policy.PolicyIndex.LANRALIO_PREBOOTBYPASS_CLIENT_COMPUTER);
                                    if (policyBypass != null && policyBypass.Value == true)
                                    {
                                        enableBypass = true;
                                    }

                                    // The key goes to the driver only when the preboot bypass
                                    // policy is on. Otherwise the disk is marked normal without
                                    // one.
                                    if (enableBypass)
                                    {
                                        malog.Debug(string.Format("enableBypass. Start to set disk key to driver for disk {0}.", modifyDiskTable.DiskID));
                                        // The key is sent as UTF-8 bytes of its Base64 text. For
                                        // example, a 32-byte key becomes 44 Base64 characters, so
                                        // 44 bytes.
                                        string unattendedBootDiskKey = Convert.ToBase64String(diskId.DiskEncryptionKey);
                                        byte[] unattendedKeyBytes = System.Text.Encoding.UTF8.GetBytes(unattendedBootDiskKey);

                                        string unattendedBootValidationValue = Convert.ToBase64String(diskId.ValidationValue);
                                        byte[] unattendedValidationValBytes = System.Text.Encoding.UTF8.GetBytes(unattendedBootValidationValue);

                                        int retCode = SetEncryptedDiskKey(nDiskIndex, unattendedKeyBytes, unattendedKeyBytes.Length,
                                            unattendedValidationValBytes, unattendedValidationValBytes.Length);

                                        if (retCode == 0)
                                        {
                                            modifyDiskTable.ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_STATUS_NORMAL;
                                            malog.Debug(string.Format("Set disk key to driver for disk {0} successfully.", modifyDiskTable.DiskID));
                                        }
                                        else
                                        {
                                            // An invalid key is treated as revoked. The disk's
                                            // Response and error code both change, and the stored
                                            // key is blanked so it is not offered again.
                                            if (retCode == (int)DrAService.eDLLReturnCode.ERROR_MAWHDD_RS_SEDK_DISK_KEY_IS_INVALID)
                                            {
                                                diskId.Response = (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATIOIN_SYMMETRIC_KEY_REVOKED;
                                                modifyDiskTable.ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATIOIN_SYMMETRIC_KEY_REVOKED;

                                                // should remove the disk key from PAF server data
                                                RemoveInvalidKeyFromDiskKeysTable(modifyDiskTable.DiskID, _serverComm);
                                                malog.Error(string.Format("Failed to set disk key to driver for disk {0} because the key is invalid, ret = {1}", modifyDiskTable.DiskID, retCode));
                                            }

                                            malog.Error(string.Format("Disk {0} is allowed to the machine. However, failed to set disk key to driver with return code = {1}", modifyDiskTable.DiskName, retCode));
                                        }
                                    }
                                    else
                                    {
                                        malog.Debug(string.Format("disableBypass. no need to set key to driver for disk {0}.", modifyDiskTable.DiskID));
                                        modifyDiskTable.ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_STATUS_NORMAL;
                                    }
                                }
                                else if (TMCommon.LanraLio.DiskEncryption.Hardware == modifyDiskTable.Encryption)
                                {
                                    malog.Debug("Login SED SN = " + modifyDiskTable.SerialNumber);
                                    // A SED is logged in by index instead of being given a key.
                                    LanraLio.Native.LanraLioLoginByID(nDiskIndex);
                                    modifyDiskTable.ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_STATUS_NORMAL;
                                }

                                // A data disk that is now usable gets a save-data notice code
                                // instead of normal status (software and hardware use different
                                // codes). Server sync is then blocked in the registry and on the
                                // UI.
                                if (TMCommon.LanraLio.DiskRole.Data == modifyDiskTable.Role)
                                {
                                    if (modifyDiskTable.ErrorCode == (int)TMCommon.LanraLio.DiskErrorCode.DISK_STATUS_NORMAL)
                                    {
                                        if (TMCommon.LanraLio.DiskEncryption.Software == modifyDiskTable.Encryption)
                                        {
                                            modifyDiskTable.ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_WINDOWS_BITLOCK_SAVE_DATA;
                                        }
                                        else if (TMCommon.LanraLio.DiskEncryption.Hardware == modifyDiskTable.Encryption)
                                        {
                                            modifyDiskTable.ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_WINDOWS_EDRIVE_SAVE_DATA;
                                        }

                                        bIsNotRecoveryDisk = true;

                                        ZenroDex.DisableSyncReason enableDiskStatus;
                                        // The registry is written only if sync is currently
                                        // allowed, so an existing block reason is not overwritten.
                                        if (AllowToSyncWithServer(out enableDiskStatus))
                                        {
                                            DisallowToSyncWithServer(ZenroDex.DisableSyncReason.Allow_to_enable_data_disk);
                                            EnalbeSyncingOnUI(false, ZenroDex.DisableSyncReason.Allow_to_enable_data_disk);
                                        }
                                   }
                                }
                                else
                                {
                                    malog.Debug("System disk is required successfully. If only the system disk is requested, will enable policy synchronization on UI.");                                
                                }
                                TMCommon.LanraLio.DiskProperty tempDiskTable = new TMCommon.LanraLio.DiskProperty();
                                // A separate copy is stored in the known table, so later changes
                                // to the detected entry do not reach it through a shared object.
                                tempDiskTable.SetValue(modifyDiskTable);
                                if (!TMCommon.LanraLio.DiskPropertyUtil.IsMineByDiskID(tempDiskTable.DiskID, _knownDiskTable))
                                {
                                    malog.Debug("Add Disk " + tempDiskTable.DiskName + " to _knownDiskTable");
                                    _knownDiskTable.Add(tempDiskTable);
                                }
                                else
                                {
                                    malog.Debug("Modify _knownDiskTable for " + tempDiskTable.DiskID);
                                    TMCommon.LanraLio.DiskProperty knownDisk =
                                        TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(tempDiskTable.DiskID, _knownDiskTable);
                                    // A disk that was known but keyless shows up here once its key
                                    // has been regained.
                                    if (knownDisk.ErrorCode == (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_VOLUME_NO_KEY)
                                    {
                                        malog.Debug(string.Format("Key of disk {0} is re-gained from server.", tempDiskTable.DiskID));
                                    }
                                    _knownDiskTable = TMCommon.LanraLio.DiskPropertyUtil.SetDiskPropertyByDiskID(tempDiskTable.DiskID, _knownDiskTable, tempDiskTable);
                                }
                                // The detected entry takes the new error code and other state.
                                _detectDiskTable = TMCommon.LanraLio.DiskPropertyUtil.SetDiskPropertyByDiskID(modifyDiskTable.DiskID, _detectDiskTable, modifyDiskTable);
                            }
                        }
                        else if(modifyDiskTable != null)
                        {
                            // Refused or keyless disk.
                            malog.Error("Disk " + modifyDiskTable.DiskName + " is not allowed to the machine with response code = " + 
                                resultStatus.GetDiskList[i].Response);
                            // The disk's own response code is used when it is non-zero; otherwise
                            // the overall request code.
                            if (diskId.Response == 0)
                            {
                                modifyDiskTable.ErrorCode = requestResponseCode;
                            }
                            else
                            {
                                modifyDiskTable.ErrorCode = diskId.Response;
                            }
                            _detectDiskTable =
                                 TMCommon.LanraLio.DiskPropertyUtil.SetDiskPropertyByDiskID(modifyDiskTable.DiskID, _detectDiskTable, modifyDiskTable);

                            // A known disk keeps its entry but takes on the refusal code.
                            if (TMCommon.LanraLio.DiskPropertyUtil.IsMineByDiskID(modifyDiskTable.DiskID, _knownDiskTable))
                            {
                                TMCommon.LanraLio.DiskProperty knownDisk =
                                    TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(modifyDiskTable.DiskID, _knownDiskTable);
                                if (knownDisk.ErrorCode == (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_VOLUME_NO_KEY)
                                {
                                    malog.Debug(string.Format("Failed to re-gained the disk key from server for disk {0}.", modifyDiskTable.DiskID));
                                }
                                _knownDiskTable = TMCommon.LanraLio.DiskPropertyUtil.SetDiskPropertyByDiskID(modifyDiskTable.DiskID, _knownDiskTable, modifyDiskTable);
                            }
                        }

                        // Every returned disk that is attached gets a popup carrying its final
                        // error code, including normal status.
                        if (modifyDiskTable != null)
                        {
                            if (ZenroDex.ServerData.notifyList == null)
                                ZenroDex.ServerData.notifyList = new List<TMCommon.LanraLio.NotifyPopup>();
                            ZenroDex.ServerData.notifyList.Add(new TMCommon.LanraLio.NotifyPopup(modifyDiskTable.ErrorCode, 1, new List<string>() { modifyDiskTable.Caption }));
                        }
                    }
                    // Persists the rebuilt connection's data, including any blanked keys.
                    _scratchspace.ServerData = _serverComm.GetServerData;
                    malog.Debug("_knownDiskTable count=" + _knownDiskTable.Count +
                        " due to move disk");
                    for (int i = 0; i < _knownDiskTable.Count; i++)
                    {
                        malog.Debug("_knownDiskTable[" + i + "]: " + _knownDiskTable[i].ToString());
                    }
                    malog.Debug("_detectDiskTable count=" + _detectDiskTable.Count +
                        " due to move disk");
                    for (int i = 0; i < _detectDiskTable.Count; i++)
                    {
                        malog.Debug("_detectDiskTable[" + i + "]: " + _detectDiskTable[i].ToString());
                    }

                    // Newly added SEDs may change the Have_SED flag.
                    CheckSEDExist();

                    if (!bIsNotRecoveryDisk)
                    {
                        // resume to enable policy synchronization on UI
                        malog.Info("Enable policy synchronization on UI.");
                        EnalbeSyncingOnUI(true, ZenroDex.DisableSyncReason.None);
                    }
                }
                catch (Exception e)
                {
                    malog.Error("RequestDisks() exception: " + e.ToString());
                    return;
                }
            }
        }

        /// <summary>
        /// Copies a named drive file into logName, then, if the file is non-empty, packs it into a
        /// password-protected zip at logZipName and deletes the plain copy. The read is capped at 8
        /// × 1024 × 1024 = 8388608 bytes.
        /// </summary>
        private void CollectSEDLogs(String fileName, String logName, String logZipName)
        {
            String log1 = String.Format("CollectSEDLogs >>> Is Hardware Encryption, collect {0} log", fileName);
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, log1);

            byte[] BufData = new byte[8 * 1024 * 1024]; //8M
            int size = ReadDriveFile(fileName, BufData, BufData.Length);
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "ActualSize is " + size.ToString());

            // Keeps only the byte count the native read reported. For example, 1200 bytes read
            // gives a 1200-byte file.
            byte[] outputBuffer = new byte[size];
            for (int i = 0; i < size; i++) outputBuffer[i] = BufData[i];
            BufData = null;
            // The 8 MiB buffer is released before the file is written.
            System.GC.Collect();
            File.WriteAllBytes(logName, outputBuffer);

            if(File.Exists(logName))            
            {
                FileInfo fileInfo = new FileInfo(logName);
                if (fileInfo.Length > 0)
                {
                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Write hardware log to file");
                    // Only a non-empty file is zipped, at best compression. The entry is added
                    // with an empty directory path, so it sits at the zip root.
                    using (ZipFile zip = new ZipFile())
                    {
                        zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                        zip.Password = "<zip-password>";
                        ZipEntry e1 = zip.AddFile(logName, "");
                        e1.Password = "<zip-password>";
                        zip.Save(logZipName);
                    }
                }
                // The plain copy is deleted whether or not a zip was made.
                File.Delete(logName);
            }
        }

        /// <summary>
        /// This function is called when we want to collect pre-boot logs.
        /// </summary>
        private void CollectPrebootLogs()
        {
            // Writes the preboot log and the recovery tool log into a log folder next to the
            // service executable, each zipped with a password and the plain file removed. The
            // software path uses WriteLogData; the SED path uses CollectSEDLogs. Outputs of
            // earlier runs are deleted first, and any exception is logged.
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "CollectPrebootLogs");
            try
            {
	            string strExePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                strExePath += "\\log";
                bool exists = false;               
                string outputFile = strExePath + "\\preboot.tbz2";
                string outputZipFile = strExePath + "\\preboot.zip";
                
	            // Old results are removed first, so a missing zip afterwards means nothing was
	            // collected this time.
	            if(File.Exists(outputFile))
		            File.Delete(outputFile);

                if (File.Exists(outputZipFile))
                    File.Delete(outputZipFile);

                exists = Directory.Exists(strExePath);
                if (!exists)
                {
                    Directory.CreateDirectory(strExePath);
                }

                // The software preboot log is collected only when bypass is off and software
                // encryption is enabled.
                if ((LanraLio.Native.IsBypassEnabled() == 0) && (SoftwareEnabled() > 0))
                {
                    int iWriteLogRtv = WriteLogData(outputFile, 1);
                    if(iWriteLogRtv == 0)
                        TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Write preboot log successfully");
                    else
                        TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Failed to write preboot log, WriteLogData return = " + iWriteLogRtv);

                    if (File.Exists(outputFile))
                    {
                        FileInfo fileInfo = new FileInfo(outputFile);
                        if (fileInfo.Length > 0)
                        {
                            using (ZipFile zip = new ZipFile())
                            {
                                zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                                zip.Password = "<zip-password>";
                                ZipEntry e1 = zip.AddFile(outputFile, "");
                                e1.Password = "<zip-password>";
                                zip.Save(outputZipFile);
                            }
                        }
                        // The unzipped file is deleted once it has been zipped or found empty.
                        File.Delete(outputFile);
                    }
                }

                // A result of 0 means no software encryption, so the log is read from the SED
                // instead.
                if (0 == SoftwareEnabled())
                {
                    CollectSEDLogs("preboot", outputFile, outputZipFile);
                }


                //
                // [Collect Preboot Log] Because there is no preboot log file in repair disk
                //                      We must collect the recovery tool's preboot log file
                //                      which is the same as that in normal preboot
                //
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Check the log of recovery tool.");
                {
                    string prebootLog = strExePath + "\\repair.tbz2";
                    string prebootZip = strExePath + "\\repair.zip";

                    if (File.Exists(prebootLog))
                        File.Delete(prebootLog);

                    if (File.Exists(prebootZip))
                        File.Delete(prebootZip);

                    exists = Directory.Exists(strExePath);
                    if (!exists)
                    {
                        Directory.CreateDirectory(strExePath);
                    }

                    // Same choice as above, but for the recovery tool log: flag 2 on the software
                    // path, or the "repair" drive file on the SED path. Unlike the preboot log,
                    // this branch does not check bypass.
                    if (SoftwareEnabled() > 0)
                    {
                        int iWriteLogRtv = WriteLogData(prebootLog, 2);
                        if (iWriteLogRtv == 0)
                            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Write recovery tool's log successfully");
                        else
                            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Failed to write recovery log, WriteLogData return = " + iWriteLogRtv);

                        if (File.Exists(prebootLog))
                        {
                            FileInfo fileInfo = new FileInfo(prebootLog);
                            if (fileInfo.Length > 0)
                            {
                                using (ZipFile zip = new ZipFile())
                                {
                                    zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                                    zip.Password = "<zip-password>";
                                    ZipEntry e1 = zip.AddFile(prebootLog, "");
                                    e1.Password = "<zip-password>";
                                    zip.Save(prebootZip);
                                }
                            }
                            File.Delete(prebootLog);
                        }
                    }
                    else
                    {
                        CollectSEDLogs("repair", prebootLog, prebootZip);
                    }
                }
            }
            catch(Exception e)
            {
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Exception at get preboot log: " + e.ToString());
            }
        }

        /// <summary>
        /// After an automatic resume, collects preboot logs and rechecks the UEFI boot files.
        /// Before suspend, only rechecks the boot files. Called only because the constructor sets
        /// CanHandlePowerEvent.
        /// </summary>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                malog.Info("PowerStatus change triggered becuase " + powerStatus.ToString());

                if (powerStatus == PowerBroadcastStatus.ResumeAutomatic)
                {
                    malog.Info("Collect preboot log because of " + powerStatus.ToString());
                    CollectPrebootLogs();
                    HandleUEFIBoot();
                }

                if (powerStatus == PowerBroadcastStatus.Suspend)
                {
                    malog.Info("Check the EFI files because of " + powerStatus.ToString());
                    HandleUEFIBoot();
                }

                return base.OnPowerEvent(powerStatus);
            }
        }

        /// <summary>
        /// On logoff, fixes the last-provider registry value and rechecks the UEFI boot files.
        /// Other session changes are ignored. Requires CanHandleSessionChangeEvent from the
        /// constructor.
        /// </summary>
        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                if (changeDescription.Reason == SessionChangeReason.SessionLogoff)
                {
                    malog.Info("OnSessionChange - SessionChangeReason.SessionLogoff. Check OtherUserTile");
                    OtherUserTile();
                    HandleUEFIBoot();
                }
            }
        }

        /// <summary>
        /// Starts the hidden LogServer.exe next to the executable, waits 1 s, collects preboot
        /// logs, and forces the FIPS library to load. It checks preboot validity before starting
        /// OnStartImpl, so a failed preboot clears _bEnableMoveDisk before the sync thread reads
        /// it. The long work runs on a separate thread so this method can return to the service
        /// control manager.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                try
                {
	                string strExePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    string loggerPath = strExePath + "\\LogServer.exe";
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = loggerPath;
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    psi.CreateNoWindow = true;
                    psi.UseShellExecute = false;
                    logger.StartInfo = psi;
                    logger.Start();//启动进程

                    // 1000 ms for the log server to start before logs are written.
                    System.Threading.Thread.Sleep(1000);

                    malog.Info("Start LogServer");
                    CollectPrebootLogs();
                }
                catch (Exception e)
                {
                    malog.Error("Exception at start LogServer: " + e.ToString());
                }

                try
                {
                    malog.Info("Force to load TMFips.dll by generating a AES key");
                    // The key object is discarded; only its creation matters.
                    new TMCommon.Cryptography.AES.AesGcmKey(TMCommon.Cryptography.AES_KEY_SIZE.BITS256);
                }
                catch (Exception e)
                {
                    malog.Error("Fail to generate AES key with exception: " + e.ToString());
                }

                // Check the validation of preboot
                CheckPrebootValid();

                malog.Debug("Would like to start OnStartImpl thread");
                // Not a background thread, so it keeps running even if it outlives this handler.
                Thread onStartThread = new Thread(OnStartImpl);
                // this thread needs to do work, don't set to background
                onStartThread.IsBackground = false;
                onStartThread.Start();
                // Runs after the start thread is launched, on the service control thread.
                OtherUserTile();
            }
        }

        /// <summary>
        /// Opens the named global event that the log server waits on, then signals it and closes
        /// the handle.
        /// </summary>
        private void StopLogServer()
        {
            IntPtr pEvent = OpenEvent(EVENT_ALL_ACCESS, false, "Global\\TMFDELOG_FetchCmdThreadStop");
            Int64 hHandle = pEvent.ToInt64();
            if (hHandle != 0 && hHandle != INVALID_HANDLE_VALUE)
            {
                SetEvent(pEvent);
                CloseHandle(pEvent);
            }
            else
            {
                SetEvent(pEvent);   //do it any way
                CloseHandle(pEvent);
            }
        }
        /// <summary>
        /// Handler for ZenroDex.ServerData.ScratchSpaceUpdated. It stops the current sync thread,
        /// builds a new connection from the supplied data with the current allow-to-sync decision,
        /// and re-attaches every handler. It then applies policy and group GUIDs and refreshes the
        /// user name and last-sync time for the UI.
        /// </summary>
        private void ScratchSpaceWrite(TMCommon.ServerCommunicationsData newScratchSpace)
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                try
                {
                    // Stopped first so the old connection cannot sync while it is being replaced.
                    _serverComm.StopSyncingWithServerThread();
                    ZenroDex.DisableSyncReason pDisableSyncReason;
                    bool bAllow = AllowToSyncWithServer(out pDisableSyncReason);
                    TMCommon.ServerCommunications tempServerComm = new TMCommon.ServerCommunications(
                                            _serverComm.GetServerData.ApplicationIndex,
                                            newScratchSpace, bAllow);
                    // The old reference is dropped and a collection run before the new connection
                    // is stored.
                    _serverComm = null;
                    GC.Collect();
                    _serverComm = tempServerComm;
                    _serverComm.ServerSyncComplete +=
                        new TMCommon.ServerCommunications.PolicyServerUpdateDelegate(WriteScratchSpace);
                    _serverComm.ServerSyncProgressConnected +=
                        new TMCommon.ServerCommunications.ServerSyncProgressConnectedDelegate(ServerSyncProgressConnected);
                    _serverComm.ServerSyncProgressPAF +=
                        new TMCommon.ServerCommunications.ServerSyncProgressPAFDelegate(ServerSyncProgressPAF);
                    _serverComm.ServerSyncProgressPolices +=
                        new TMCommon.ServerCommunications.ServerSyncProgressPolicesDelegate(ServerSyncProgressPolices);
                    _serverComm.ServerSyncProgressFailed +=
                        new TMCommon.ServerCommunications.ServerSyncProgressFailedDelegate(ServerSyncProgressFail);
                    _serverComm.DeviceLockRequest +=
                        new TMCommon.ServerCommunications.DeviceLockActionDelegate(DeviceLockRequest);
                    _serverComm.DeviceResetRequest +=
                        new TMCommon.ServerCommunications.DeviceResetActionDelegate(DeviceResetRequest);
                    _serverComm.DeviceKillRequest +=
                        new TMCommon.ServerCommunications.DeviceKillActionDelegate(DeviceKillRequest);

                    // tempServerComm is the same object now held in _serverComm.
                    TakePolicyAction(tempServerComm);
                    UpdateGroupGuidToAllDisks(_serverComm);

                    ZenroDex.ServerData.UserName = this._serverComm.LastLoggedinUser();
                    // Parsed with the invariant culture so the stored text reads the same under
                    // any locale.
                    ZenroDex.ServerData.LastSyncTime = DateTime.Parse(
                        (String)_serverComm.SystemInfoDS.Tables[0].Rows[0]["LastSync"],
                        DateTimeFormatInfo.InvariantInfo);
                }
                catch (Exception e)
                {
                    malog.Error(e.ToString());
                }
            }
        }
        /// <summary>
        /// Keeps the sleep-stopper process running: it starts it, waits for it to exit, logs,
        /// pauses 250 ms and starts it again. Only an exception ends the loop.
        /// </summary>
        private void StartSleepStoper()
        {
            try
            {
                while (true)
                {
                    Process Proc = new Process();
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.UseShellExecute = false;
                    startInfo.FileName = Resource.DrAService_StartSleepStoper_SleepStopper_exe;
                    Proc.StartInfo = startInfo;
                    Proc.Start();
                    Proc.WaitForExit();
                    TMCommon.MATrace.WriteLine(TMCommon.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                        "Sleep Stoper has stoped, we will restart.");
                    System.Threading.Thread.Sleep(250);		// Wait for 0.25 sec, and then start again, if needed.	
                }
            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(TMCommon.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    e.ToString());
                Console.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// Converts an encryption type to a display label. AES_CBC_256 and any value not listed
        /// share the "AES-CBC-256" label.
        /// </summary>
        private string EncryptionTypeToString(TMCommon.EncryptionType encryption)
        {
            string sRet = String.Empty;

            switch (encryption)
            {
                case TMCommon.EncryptionType.AES_CBC_128:
                    {
                        sRet = "AES-CBC-128";
                        break;
                    }
                case TMCommon.EncryptionType.AES_CBC_192:
                    {
                        sRet = "AES-CBC-192";
                        break;
                    }
                case TMCommon.EncryptionType.AES_ECB_128:
                    {
                        sRet = "AES-ECB-128";
                        break;
                    }
                case TMCommon.EncryptionType.AES_ECB_192:
                    {
                        sRet = "AES-ECB-192";
                        break;
                    }
                case TMCommon.EncryptionType.AES_ECB_256:
                    {
                        sRet = "AES-ECB-256";
                        break;
                    }
                case TMCommon.EncryptionType.AES_XTS_128:
                    {
                        sRet = "AES-XTS-128";
                        break;
                    }
                case TMCommon.EncryptionType.AES_XTS_192:
                    {
                        sRet = "AES-XTS-192";
                        break;
                    }
                case TMCommon.EncryptionType.AES_XTS_256:
                    {
                        sRet = "AES-XTS-256";
                        break;
                    }
                case TMCommon.EncryptionType.Unknown:
                    {
                        sRet = "Unknown";
                        break;
                    }
                case TMCommon.EncryptionType.AES_CBC_256:
                default:
                    {
                        sRet = "AES-CBC-256";
                        break;
                    }
            }

            return sRet;
        }
        /// <summary>
        /// Every 60 s, gathers device attributes: preboot offset, length and status, per-disk
        /// details, product version, user and server address, disk filter drivers, boot mode. It
        /// publishes them as a new array under attributeDataLock. ServerSyncProgressConnected
        /// copies that array to the server on each connection. The loop runs until OnStop aborts
        /// the thread.
        /// </summary>
        private void UpdateAttributes()
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                while (true)
                {
                    System.Collections.ArrayList attributes = null;

                    try
                    {
                        System.Reflection.Assembly assy = System.Reflection.Assembly.GetExecutingAssembly();
                        AssemblyName assyName = assy.GetName();

                        // Wait to gather some stats...
                        Thread.Sleep(60000);
                        // A fresh list each round; an empty list is not published, so the previous
                        // snapshot stays.
                        attributes = new System.Collections.ArrayList();

                        if (_fullDiskEncr != null)
                        {
                            // Preboot...
                            int prebootStatus = -1;

                            // The preboot status starts at -1, meaning not yet known. The finally
                            // block below fills it from the auto-repair flag if no branch set it.
                            try
                            {
                                // Index of the primary disk in the status array returned by the
                                // engine.
                                int primaryDisk = FindPrimaryDisk();

                                TMCommon.LanraLio.DiskEncryptionStatus[] diskStatus = _fullDiskEncr.GetDiskStatus();
                                if (diskStatus != null)
                                {
                                    attributes.Add(new
                                        TMCommon.Attributes.Attribute { Name = "Preboot Offset", Value = diskStatus[primaryDisk].PrebootStart.ToString("") });

                                    attributes.Add(new
                                        TMCommon.Attributes.Attribute { Name = "Preboot Length", Value = diskStatus[primaryDisk].PrebootLength.ToString("") });

                                    // For a hardware system disk, the preboot status comes from
                                    // the bypass state: bypass off means NotAuthorized.
                                    if(diskStatus[primaryDisk].IsHardware)
                                    {
                                        if (LanraLio.Native.IsBypassEnabled() == 0)
                                        {
                                            prebootStatus = (int)FullDiskEncryption.PrebootStatus.NotAuthorized;
                                        }
                                        else
                                        {
                                            prebootStatus = (int)FullDiskEncryption.PrebootStatus.Authorized;
                                        }
                                    }
                                    else
                                    {
                                        // For software encryption, the auto-repair flag itself is
                                        // reported as the preboot status.
                                        prebootStatus = GetAutoRepairFlag();
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                malog.Error(e.ToString());
                            }
                            finally
                            {
                                // Also covers a null status array or an exception above.
                                if (prebootStatus == -1)
                                {
                                    prebootStatus = GetAutoRepairFlag();
                                }
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute { Name = "Preboot Status", Value = prebootStatus.ToString() });
                            }
                        }

                        // Disk Attributes...
                        Dictionary<String, TMCommon.LanraLio.DiskAttribute> diskAttribs =
                            LanraLio.Disks.GetDiskAttributes(_detectDiskTable, _fullDiskEncr.GetDiskStatus());
                        // Each disk adds up to eight attributes named
                        // "DiskAttribute;DiskID=<id>;<Field>", and fields that are null are left
                        // out. If _fullDiskEncr is null, the call above throws. The catch logs it,
                        // the finally still publishes whatever was gathered, and the loop
                        // continues.
                        foreach (KeyValuePair<String, TMCommon.LanraLio.DiskAttribute> diskAttributes in diskAttribs)
                        {
                            if (diskAttributes.Value.name != null)
                            {
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute {
                                    Name = string.Format("DiskAttribute;DiskID={0};Name", diskAttributes.Key.ToString()),
                                    Value = diskAttributes.Value.name });
                            }
                            if (diskAttributes.Value.model != null)
                            {
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute {
                                    Name = string.Format("DiskAttribute;DiskID={0};Model", diskAttributes.Key.ToString()),
                                    Value = diskAttributes.Value.model });
                            }
                            if (diskAttributes.Value.partitions != null)
                            {
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute {
                                    Name = string.Format("DiskAttribute;DiskID={0};Partitions", diskAttributes.Key.ToString()),
                                    Value = diskAttributes.Value.partitions });
                            }
                            if (diskAttributes.Value.size != null)
                            {
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute {
                                    Name = string.Format("DiskAttribute;DiskID={0};Size", diskAttributes.Key.ToString()),
                                    Value = diskAttributes.Value.size });
                            }
                            if (diskAttributes.Value.scheme != null)
                            {
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute {
                                    Name = string.Format("DiskAttribute;DiskID={0};Scheme", diskAttributes.Key.ToString()),
                                    Value = diskAttributes.Value.scheme });
                            }
                            if (diskAttributes.Value.encStat != null)
                            {
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute {
                                    Name = string.Format("DiskAttribute;DiskID={0};EncStat", diskAttributes.Key.ToString()),
                                    Value = diskAttributes.Value.encStat });
                            }
                            if (diskAttributes.Value.encType != null)
                            {
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute {
                                    Name = string.Format("DiskAttribute;DiskID={0};EncType", diskAttributes.Key.ToString()),
                                    Value = diskAttributes.Value.encType });
                            }

                            if (diskAttributes.Value.serialnumber != null)
                            {
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute {
                                    Name = string.Format("DiskAttribute;DiskID={0};SerialNumber", diskAttributes.Key.ToString()),
                                    Value = diskAttributes.Value.serialnumber });
                            }

                        }

                        // Version...
                        string versionString;
                        // The version label depends on the application index. The value is this
                        // assembly's version.
                        if (TMCommon.ApplicationIndex.VELNENOR200 == this.localAppIndex)
                        {
                            versionString = "Full Disk Encryption for Azure Version";
                        }
                        else
                        {
                            versionString = "Full Disk Encryption Version";
                        }
                        attributes.Add(new
                                TMCommon.Attributes.Attribute { Name = versionString,
                                Value = assyName.Version.ToString() });

                        // User...
                        if (_serverComm != null)
                        {
                            // User and server address are reported only once the connection
                            // exists.
                            attributes.Add(new
                                TMCommon.Attributes.Attribute { Name = "Full Disk Encryption user",
                                Value = _serverComm.LastLoggedinUser() });
                            attributes.Add(new
                                TMCommon.Attributes.Attribute { Name = "PolicyServer Address",
                                Value = _serverComm.ServerAddress });
                        }

                        // Upper and Lower Filters.
                        using (Microsoft.Win32.RegistryKey key =
                            Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                                "SYSTEM\\CurrentControlSet\\Control\\Class\\{4D36E967-E325-11CE-BFC1-08002BE10318}"))
                        {
                            // Reads the UpperFilters and LowerFilters multi-string values of the
                            // device class key opened above and reports each list joined with
                            // spaces. A missing value is reported as an empty string.
                            if (key != null)
                            {
                                string[] upper = new string[0];
                                string[] lower = new string[0];
                                object temp;

                                temp = key.GetValue("UpperFilters");
                                // The cast expects REG_MULTI_SZ, which .NET returns as string[].
                                if (temp != null)
                                    upper = (String[])temp;
                                temp = key.GetValue("LowerFilters");
                                if (temp != null)
                                    lower = (String[])temp;

                                attributes.Add(new
                                    TMCommon.Attributes.Attribute { Name = "Disk Upper Filters",
                                    Value = string.Join(" ", upper) });
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute { Name = "Disk Lower Filters",
                                    Value = string.Join(" ", lower) });
                            }
                        }

                        // Boot Mode
                        if (1 == (LanraLio.Native.IsUEFISystem()))
                        {
                            // The native result 1 is reported as BootMode.UEFI (1); any other
                            // value as Legacy (0).
                            attributes.Add(new
                                TMCommon.Attributes.Attribute { Name = "Boot Mode",
                                Value = Convert.ToString((int)BootMode.UEFI) });
                        }
                        else
                        {
                            attributes.Add(new
                                TMCommon.Attributes.Attribute { Name = "Boot Mode",
                                Value = Convert.ToString((int)BootMode.Legacy) });
                        }
                    }
                    catch (Exception e)
                    {
                        malog.Error("UpdateAttributes thread exiting. " + e);
                    }
                    finally
                    {
                        try
                        {
                            // A timestamp in the "u" format (yyyy-MM-dd HH:mm:ssZ) is added last,
                            // and only to a non-empty list.
                            if (attributes != null && attributes.Count > 0)
                            {
                                attributes.Add(new
                                    TMCommon.Attributes.Attribute { Name = "Last Updated (UTC)",
                                    Value = DateTime.UtcNow.ToString("u") });

                                // A typed array is built outside the lock, so the lock is held
                                // only for the swap.
                                TMCommon.Attributes.Attribute[] attributeDataTemp = new TMCommon.Attributes.Attribute[attributes.Count];
                                for (int i = 0; i < attributes.Count; i++)
                                {
                                    attributeDataTemp[i] = (TMCommon.Attributes.Attribute)attributes[i];
                                }

                                lock (attributeDataLock)
                                {
                                    attributeData = attributeDataTemp;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            malog.Error("UpdateAttributes set attribute data exceptin: " + e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If _knownDiskTable is null or empty, adds the first attached disk that has the System
        /// role and a Full scratch space. A non-empty table is left alone. This keeps the policy
        /// and encryption steps from running with no owned disk.
        /// </summary>
        private void ManipulateKnownDiskTableWhenItIsEmpty()
        {
            using (TMCommon.MALog localLogger = new CydaNia.MALog())
            {
                try
                {
                    if (_knownDiskTable == null)
                    {
                        _knownDiskTable = new List<TMCommon.LanraLio.DiskProperty>();
                    }

                    if (_knownDiskTable.Count == 0)
                    {
                        localLogger.Info("knowDiskTable is empty! Current system disk is added to the knownDiskTable.");
                        if (_detectDiskTable == null || _detectDiskTable.Count == 0)
                        {
                            localLogger.Error("Because of detectDiskTable is empty, unable to add current system disk to knowDiskTable.");
                            return;
                        }
                        foreach (TMCommon.LanraLio.DiskProperty diskProperty in _detectDiskTable)
                        {
                            // Only a system disk with a full scratch space qualifies. If none
                            // exists, the table stays empty.
                            if (diskProperty.Role == CydaNia.LanraLio.DiskRole.System &&
                                diskProperty.ScratchSpace == CydaNia.LanraLio.DiskScratchSpace.Full)
                            {
                                localLogger.Info(string.Format("System disk {0} is added into knowDiskTable.", diskProperty.DiskName));
                                _knownDiskTable.Add(diskProperty);
                                break;
                            }
                        }
                        for (int i = 0; i < _knownDiskTable.Count; i++)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                "manipulated _knownDiskTable[" + i + "]: " + _knownDiskTable[i].ToString());
                        }
                    }
                    else
                    {
                        localLogger.Info("KnownDiskTable is not empty. No need to manipulate it.");
                    }
                }
                catch (Exception e)
                {
                    localLogger.Error("Failed with exception: " + e);
                }
            }
        }

        /// <summary>
        /// Sets whether the UI shows sync as available. Enabling always clears the reason;
        /// disabling stores the given one.
        /// </summary>
        private void EnalbeSyncingOnUI(bool enabled, ZenroDex.DisableSyncReason reasonToDisable)
        {
            ZenroDex.ServerData.DisplaySync = enabled;
            if (enabled)
            {
                ZenroDex.ServerData.ReasonToDisableSync = ZenroDex.DisableSyncReason.None;
            }
            else
            {
                ZenroDex.ServerData.ReasonToDisableSync = reasonToDisable;
            }
        }

        /// <summary>
        /// Main initialisation on the sync thread. It reads the scratch space, creates the
        /// connection and disk table, starts the attributes thread, loads disk tables, and handles
        /// post-update actions. Unless the server address is localhost, it also requests new disks.
        /// It then attaches events, releases OnStartImpl through _bMoveDiskDone, fills the UI data,
        /// subscribes to scratch-space updates, starts the IPC channel and the UI thread, and posts
        /// an audit entry if the store had been repaired.
        /// </summary>
        private void SyncWithServer()
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                try
                {
                    TMCommon.ServerCommunicationsData scratchData;
                    malog.Info("Sync thread started - getting scratchspace");

                    // Sends the current whole-hours UTC offset to the driver before any disk work.
                    SetTimeZone(TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).Hours);

                    _scratchspace = new LanraLio.LanraLioScratchSpace();
                    scratchData = _scratchspace.ServerData;
                    // Per the log messages, StatusFlag 1 means a second copy of the database is in
                    // use. Reading and writing it back brings both copies into line.
                    if (_scratchspace.StatusFlag == 1)
                    {
                        malog.Info("Read the other FDE database");
                        scratchData = _scratchspace.ServerData;
                        if (scratchData != null)
                        {
                            malog.Info("Update two FDE databases");
                            _scratchspace.ServerData = scratchData;
                        }
                    }

                    // Without scratch data nothing else can run; the method ends after the error
                    // log below.
                    ZenroDex.ServerData.ScratchAvailable = scratchData != null;
                    if (scratchData != null)
                    {
                        ZenroDex.DisableSyncReason disableReason;

                        this.localAppIndex = scratchData.ApplicationIndex;
                        _serverComm = new TMCommon.ServerCommunications(this.localAppIndex, scratchData, false);
                        _serverComm.DeviceName = Environment.MachineName;
                        _diskTable = new CydaNia.LanraLio.DiskTable(scratchData);

                        // Started here because it needs _serverComm to report the user and
                        // address.
                        _updateAttributes = new Thread(UpdateAttributes);
                        _updateAttributes.Start();

                        malog.Debug("Sync thread - ServerCommData is non-null");
                        if (_serverComm.SystemInfoDS == null)
                            malog.Debug("SystemInfo is null");
                        else if (_serverComm.SystemInfoDS.Tables[0] == null)
                            malog.Debug("SystemInfo table0 is null");
                        else if (_serverComm.SystemInfoDS.Tables[0].Rows[0] == null)
                            malog.Debug("SystemInfo table0.Rows[0] is null");
                        else
                        {
                            malog.Info("SystemInfo table0.Rows[0] is good");
                        }

                        // Disk and sync setup runs only when the stored system info exists.
                        if (_serverComm.SystemInfoDS != null)
                        {
                            // Order matters: the tables must exist before the Have_SED check.
                            // Post-update actions may install the system disk, which needs the
                            // detected table.
                            this.InitializeDiskTable();
                            this.CheckSEDExist();
                            this.HandlePostUpdateActions();

                            String ps = _serverComm.ServerAddress;
                            if (ps == null)
                                malog.Error("ps is null");

                            ps = ps.ToLowerInvariant();
                            // A localhost address means no real server. Disk requests are skipped,
                            // and sync is later shown as unavailable.
                            if (ps.StartsWith("http://localhost/"))
                            {
                                malog.Info("Address of ps is " + ps);
                            }
                            else
                            {
                                if(_bEnableMoveDisk)
                                {
                                    this.MoveDiskHandler();
                                }
                                else
                                {
                                    malog.Info("The function MoveDiskHandler() is disabled.");
                                }
                                // Runs after the move step, so newly requested disks are counted
                                // before the system disk is added back.
                                this.ManipulateKnownDiskTableWhenItIsEmpty();
                                bool bAllow = AllowToSyncWithServer(out disableReason);
                                // Rebuilt so the connection starts with the current allow-to-sync
                                // decision.
                                _serverComm = new TMCommon.ServerCommunications(this.localAppIndex, _serverComm.GetServerData, bAllow);
                            }

                            // Both branches above end with the connection that must receive the
                            // handlers.
                            _serverComm.ServerSyncComplete += new TMCommon.ServerCommunications.PolicyServerUpdateDelegate(WriteScratchSpace);
                            _serverComm.ServerSyncProgressConnected +=
                                new TMCommon.ServerCommunications.ServerSyncProgressConnectedDelegate(ServerSyncProgressConnected);
                            _serverComm.ServerSyncProgressPAF +=
                                new TMCommon.ServerCommunications.ServerSyncProgressPAFDelegate(ServerSyncProgressPAF);
                            _serverComm.ServerSyncProgressPolices +=
                                new TMCommon.ServerCommunications.ServerSyncProgressPolicesDelegate(ServerSyncProgressPolices);
                            _serverComm.ServerSyncProgressFailed +=
                                new TMCommon.ServerCommunications.ServerSyncProgressFailedDelegate(ServerSyncProgressFail);
                            _serverComm.DeviceLockRequest +=
                                new TMCommon.ServerCommunications.DeviceLockActionDelegate(DeviceLockRequest);
                            _serverComm.DeviceResetRequest +=
                                new TMCommon.ServerCommunications.DeviceResetActionDelegate(DeviceResetRequest);
                            _serverComm.DeviceKillRequest +=
                                new TMCommon.ServerCommunications.DeviceKillActionDelegate(DeviceKillRequest);
                            // Releases OnStartImpl, which is waiting on this flag, to start
                            // encryption.
                            this._bMoveDiskDone = true;

                            SetupPasswordSync();

                            try
                            {
                                ZenroDex.ServerData.UserName = _serverComm.LastLoggedinUser();
                                ZenroDex.ServerData.ComputerName = System.Environment.MachineName;
                                ZenroDex.ServerData.OS = ci.OSFullName;
                                ZenroDex.ServerData.TotalPhysicalMemory = ci.TotalPhysicalMemory.ToString();

                            }
                            catch (Exception e)
                            {
                                malog.Error("Excetpion here 5: " + e.ToString());
                            }

                            try
                            {
                                // An unreadable last-sync value becomes DateTime's default value.
                                DateTime lastSync = DateTime.Parse(
                                    (String)_serverComm.SystemInfoDS.Tables[0].Rows[0]["LastSync"],
                                    DateTimeFormatInfo.InvariantInfo);
                                ZenroDex.ServerData.LastSyncTime = lastSync;
                            }
                            catch (Exception e)
                            {
                                malog.Error("Excetpion here 1: " + e.ToString());
                                ZenroDex.ServerData.LastSyncTime = new DateTime();
                            }

                            try
                            {
                                // UI sync state: localhost disables it, the registry block
                                // disables it with its reason, otherwise it is enabled.
                                if (ps.StartsWith("http://localhost/"))
                                {
                                    EnalbeSyncingOnUI(false, ZenroDex.DisableSyncReason.No_Connection_Avaliable);
                                }
                                else if (AllowToSyncWithServer(out disableReason))
                                {
                                    EnalbeSyncingOnUI(true, ZenroDex.DisableSyncReason.None); 
                                }
                                else
                                {
                                    EnalbeSyncingOnUI(false, disableReason);
                                }
                            }
                            catch (Exception e)
                            {
                                malog.Error("Excetpion here 2: " + e);
                                EnalbeSyncingOnUI(false, ZenroDex.DisableSyncReason.Unable_to_connect_to_the_server);
                            }
                        }

                        try
                        {
                            if (_serverComm.GetDevice() == null)
                                malog.Debug("GetDevice is blank");
                            lock (_serverComm.PAFDS)
                            {
                                if (_serverComm.PAFDS == null)
                                    malog.Debug("PAF is blank");
                            }

                            ZenroDex.ServerData.DeviceID = _serverComm.DeviceID;

                            // From here on, UI-driven scratch-space changes replace the connection
                            // through ScratchSpaceWrite.
                            ZenroDex.ServerData.ScratchSpaceUpdated +=
                                new ZenroDex.ServerData.ScratchSpaceWrite(ScratchSpaceWrite);

                            // The IPC channel opens only after the shared data is filled, so
                            // clients never see it empty.
                            this.InitIPCInterface();
                            this._UIThread = new Thread(WatchForUI);
                            this._UIThread.IsBackground = false;
                            this._UIThread.Start();
                        }
                        catch (Exception e)
                        {
                            malog.Error("Exception here 4: " + e);
                        }

                        // Per the log, StatusFlag 0 means the database was corrupted and repaired.
                        // An audit entry records it. WriteScratchSpace later posts a repair entry
                        // and moves the flag to 2.
                        if(_scratchspace.StatusFlag == 0)
                        {
                            malog.Info("FDE database was corrupted and then repaired, post audit log.");
                            this.PostAuditLog(TMCommon.Audit.AuditMessage.Scratchspace_Corruption, TMCommon.Audit.AuditSeverity.Warning,
                            TMCommon.Audit.AuditCategory.PolicyEnforcement, Resource.DrAService_AuditLog_Database_Corruption);
                        }
                    }
                    else
                    {
                        malog.Error("Sync thread - ServerCommData is null");
                    }
                }
                catch (Exception e)
                {
                    malog.Error("Exception here 3: " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Password sync is offered only to a domain user, and only when both the network-login and
        /// domain-authentication policies are true. Any exception turns it off.
        /// </summary>
        private void SetupPasswordSync()
        {
            try
            {
                if (_serverComm.GetUser(_serverComm.LastLoggedinUser()).GetUserType() != CydaNia.Credentials.UserType.Domain)
                {
                    ZenroDex.ServerData.PasswordSyncAvaliable = false;
                    return;
                }

                CydaNia.Policy.PolicyValueBool loginPolicy = (CydaNia.Policy.PolicyValueBool)_serverComm.GetPolicy("LANRALIO_NETWORKLOGIN");
                CydaNia.Policy.PolicyValueBool adPolicy = (CydaNia.Policy.PolicyValueBool)_serverComm.GetPolicy("LANRALIO_DOMAINAUTHENTICATION");

                if (loginPolicy != null && loginPolicy.Value == true &&
                    adPolicy != null && adPolicy.Value == true)
                {
                    ZenroDex.ServerData.PasswordSyncAvaliable = true;
                }
                else
                {
                    ZenroDex.ServerData.PasswordSyncAvaliable = false;
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
                ZenroDex.ServerData.PasswordSyncAvaliable = false;
            }
        }

        /// <summary>
        /// For each known software-encrypted system or data disk that is attached and has a GPT
        /// layout, sets restrictive access and no-backup on it and asks the native library to
        /// recover its GPT. The result is logged.
        /// </summary>
        private void RecoverGptPartition()
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                int ret = 0;
                bool bResult = true;
                for (int i = 0; i < _knownDiskTable.Count; i++)
                {
                    TMCommon.LanraLio.DiskProperty currentDisk =
                        TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(_knownDiskTable[i].DiskID,
                        _detectDiskTable);
                    if (currentDisk != null)
                    {
                        if (_knownDiskTable[i].Role == TMCommon.LanraLio.DiskRole.Data ||
                            _knownDiskTable[i].Role == TMCommon.LanraLio.DiskRole.System)
                        {
                            if (_knownDiskTable[i].Encryption == TMCommon.LanraLio.DiskEncryption.Software)
                            {
                                int iDiskIndex = Convert.ToInt32(currentDisk.DiskIndex);
                                malog.Info("[RecoverGptPartition] Disk " + iDiskIndex);
                                // A `continue` inside this switch moves to the next disk of the
                                // for loop, so only the two GPT types go on.
                                switch (LanraLio.Native.GetFDEDiksType(iDiskIndex))
                                {
                                    case (int)DiskType.GptFull:
                                    case (int)DiskType.GptShort:
                                        break;
                                    default:
                                        continue;
                                }
                                iDiskIndex = Convert.ToInt32(currentDisk.DiskIndex);
                                ret = LanraLio.Native.SetRestrictiveAccess(iDiskIndex, bResult);
                                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                    "SetRestrictiveAccess() returns result = " + ret);

                                ret = LanraLio.Native.SetNoBackup(iDiskIndex);
                                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                    "SetNoBackup() returns result = " + ret);

                                string logString = "[RecoverGptPartition] Recover GPT partition on disk " + iDiskIndex + ", result is ";
                                if (LanraLio.Native.RecoveryGPT(iDiskIndex) < 0)
                                {
                                    logString += "failed!";
                                }
                                else
                                {
                                    logString += "successful.";
                                }
                                malog.Info(logString);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs a kill that DeviceKillRequest marked, but only after the server confirms the device
        /// is killed; otherwise the mark is cleared. It uploads the audit log first. Each attached
        /// data disk is killed through KillDeviceToDisk, with restrictive access and no-backup set
        /// first on software disks. A software system disk gets only those two settings. Finally
        /// the device is killed and reset.
        /// </summary>
        private void DoDeviceKillRequestIfMarked()
        {
            try
            {
                if (_bMarkedKillingDevice)
                {
                    int diskIndex = 0;
                    int ret = 0;
                    int iReason = 0;
                    bool bResult = true;
                    CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Killing Device");
                    // Asks the server directly, so a kill request alone cannot destroy data.
                    bool confirmKillDevice = _serverComm.ServerHasKilledDevice();

                    if (!confirmKillDevice)
                    {
                        _bMarkedKillingDevice = false;
                        CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Kill aborted - server does not agree. ");
                        return;
                    }

                    CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Killing Device");

                    CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Force sync audit log before kill device");
                    // force sync audit log before kill device ...
                    this.UploadAuditLogBeforeKillDevice();

                    // The remote-wipe reason is added once and is part of every reason generated
                    // below.
                    this.killReasonGenerator.AddReason(LanraLioLogin.KillReasonGenerator.KILL_REASON_TYPE.KILL_REASON_REMOTE_WIPE_ORDERED);
                    for (int i = 0; i < _knownDiskTable.Count; i++)
                    {
                        TMCommon.LanraLio.DiskProperty currentDisk =
                            TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(_knownDiskTable[i].DiskID,
                            _detectDiskTable);
                        if (currentDisk != null && currentDisk.Role == TMCommon.LanraLio.DiskRole.Data)
                        {
                            bool bIsSoft = true;
                            // bIsSoft decides both the preparation steps and the flag passed to
                            // KillDeviceToDisk.
                            if (currentDisk.Encryption == TMCommon.LanraLio.DiskEncryption.Hardware)    //for sed
                            {
                                bIsSoft = false;
                            }
                            string serialNumStr = "";
                            if (!string.IsNullOrEmpty(currentDisk.SerialNumber))
                            {
                                serialNumStr = currentDisk.SerialNumber;
                            }

                            // Kill only those data
                            CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Kill the data disk. DiskName = " + currentDisk.DiskName);
                            if (bIsSoft)
                            {
                                diskIndex = Convert.ToInt32(currentDisk.DiskIndex);
                                ret = LanraLio.Native.SetRestrictiveAccess(diskIndex, bResult);
                                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                    "SetRestrictiveAccess() returns result = " + ret);

                                ret = LanraLio.Native.SetNoBackup(diskIndex);
                                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                    "SetNoBackup() returns result = " + ret);
                            }

                            // The disk type must be set before Generate, which is why the reason
                            // is regenerated for each disk.
                            killReasonGenerator.SetDiskType(LanraLioLogin.KillReasonGenerator.KILL_DISK_TYPE.KILL_TYPE_DATA_DISK);
                            iReason = killReasonGenerator.Generate();

                            KillDeviceToDisk(System.Text.Encoding.ASCII.GetBytes("{E9DA18B0-B253-4fb0-B251-E820F038CE12}"),
                                             Convert.ToInt32(currentDisk.DiskIndex), serialNumStr, bIsSoft, iReason);

                        }
                        else if (currentDisk != null && currentDisk.Role == TMCommon.LanraLio.DiskRole.System && currentDisk.Encryption == TMCommon.LanraLio.DiskEncryption.Software)
                        {
                            // The system disk is not killed on its own. It is prepared here and
                            // handled by KillDevice after the loop.
                            diskIndex = Convert.ToInt32(currentDisk.DiskIndex);
                            ret = LanraLio.Native.SetRestrictiveAccess(diskIndex, bResult);
                            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                "SetRestrictiveAccess() returns result = " + ret);

                            ret = LanraLio.Native.SetNoBackup(diskIndex);
                            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                "SetNoBackup() returns result = " + ret);
                        }
                    }

                    // Switches the generator to the system-disk type for the device-wide kill.
                    killReasonGenerator.SetDiskType(LanraLioLogin.KillReasonGenerator.KILL_DISK_TYPE.KILL_TYPE_SYSTEM_DISK);
                    iReason = killReasonGenerator.Generate();

                    KillDevice(System.Text.Encoding.ASCII.GetBytes("{E9DA18B0-B253-4fb0-B251-E820F038CE12}"), iReason );
                    // Reset runs after the kill, so a reboot follows.
                    DeviceResetRequest();
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }
        /// <summary>
        /// Only records the request. The kill runs at the next sync completion or failure, through
        /// DoDeviceKillRequestIfMarked.
        /// </summary>
        private void DeviceKillRequest()
        {
            try
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "DeviceKill action was requested.");
                _bMarkedKillingDevice = true;
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }
        /// <summary>
        /// Resets immediately through the native call with a fixed GUID argument.
        /// </summary>
        private void DeviceResetRequest()
        {
            try
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "DeviceReset action was requested.");
                DeviceReset(System.Text.Encoding.ASCII.GetBytes("{6966BC47-6D6E-215e-8AB9-4EA4AD35D481}"));
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }
        /// <summary>
        /// Adds an empty DataSet named "RemoteAuth" to the server data and persists it before
        /// shutting the device down, so the marker is on disk when the machine goes off.
        /// </summary>
        private void DeviceLockRequest()
        {
            try
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "DeviceLock action was requested.");

                DataSet authObject = new DataSet("RemoteAuth");
                authObject.AcceptChanges();
                this._serverComm.GetServerData.Add(authObject);

                this._scratchspace.ServerData = this._serverComm.GetServerData;

                DeviceShutdown(System.Text.Encoding.ASCII.GetBytes("{6966BC47-6D6E-215e-8AB9-4EA4AD35D481}"));
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }

        /// <summary>
        /// Stores the entry assembly's version under "Version" in the server data. The value is
        /// written only when it is missing or has changed, and the caller sets bUpdateVersion
        /// afterwards.
        /// </summary>
        private void updateAssemblyVersionToServerData()
        {
            try
            {
                AssemblyName assyInfo = System.Reflection.Assembly.GetEntryAssembly().GetName();
                string version = assyInfo.Version.ToString();
                if (_serverComm.GetServerData.OtherItems.ContainsKey("Version"))
                {
                    if ((string)_serverComm.GetServerData.OtherItems["Version"] != version)
                    {
                        _serverComm.GetServerData.OtherItems["Version"] = version;
                    }
                }
                else
                {
                    _serverComm.GetServerData.OtherItems.Add("Version", version);
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }

        /// <summary>
        /// Polls the shared UI data every 750 ms. It pauses server sync while the user provisions
        /// disks, publishes encryption status, runs a requested policy sync or password change,
        /// merges audit logs, absorbs newly provisioned disks, and enables sync again when
        /// provisioning ends.
        /// </summary>
        private void WatchForUI()
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                bool bProvisinoingDisks = false;
                while (true)
                {
                    // Check whether the user is provisioning disks or not
                    // if yes then stop syncing policies
                    // if not then resume to sync policies
                    if (ZenroDex.ServerData.IsProvisioningDisks)
                    {
                        // Acts only on the change into provisioning; bProvisinoingDisks remembers
                        // that the change was handled.
                        if (!bProvisinoingDisks)
                        {
                            bProvisinoingDisks = true;
                            _serverComm.StopSyncingWithServerThread();
                            ZenroDex.ServerData.SyncPolicies = false;
                            EnalbeSyncingOnUI(false, ZenroDex.DisableSyncReason.Provisioning_disks_Please_wait__);
                        }
                    }

                    // Pushed every cycle so the UI sees current progress.
                    ZenroDex.ServerData.DecryptionCompleted = FullDiskEncryption.DecryptionCompleted;
                    if (_fullDiskEncr != null)
                    {
                        ZenroDex.ServerData.DiskStatus = _fullDiskEncr.GetDiskStatus();
                    }
                    else
                    {
                        malog.Error("we should never come here.");
                    }


                    ZenroDex.DisableSyncReason disableSyncReason;
                    // SyncPolicies is the UI's one-shot request and is cleared whether or not a
                    // sync starts.
                    if (ZenroDex.ServerData.SyncPolicies)
                    {
                        if (!bProvisinoingDisks && AllowToSyncWithServer(out disableSyncReason))
                        {
                            malog.Info("Force to sync with server.");
                            ZenroDex.ServerData.SyncPolicies = false;
                            // SyncProgress steps: 1 requested here, 2 connected, 3 PAF received, 4
                            // policies received, back to 0 on completion or failure.
                            ZenroDex.ServerData.SyncProgress = 1;
                            ZenroDex.ServerData.SyncFailed = false;
                            _serverComm.ForcePolicySync();
                        }
                        else
                        {
                            if (ZenroDex.ServerData.IsProvisioningDisks)
                            {
                                malog.Info("Syncing with server is not allowed because user is provisoning disks.");
                            }
                            ZenroDex.ServerData.SyncPolicies = false;
                        }
                    }

                    // Runs only when password sync is allowed and both passwords are present.
                    if (ZenroDex.ServerData.PasswordSyncAvaliable &&
                         !TMCommon.TMSecureString.IsNullOrEmpty(ZenroDex.ServerData.PasswordSyncRequestCurrentPassword) &&
                         !TMCommon.TMSecureString.IsNullOrEmpty(ZenroDex.ServerData.PasswordSyncRequestNewPassword))
                    {
                        string username = ZenroDex.ServerData.UserName;
                        TMCommon.TMSecureString oldpassword = ZenroDex.ServerData.PasswordSyncRequestCurrentPassword;
                        TMCommon.TMSecureString newpassword = ZenroDex.ServerData.PasswordSyncRequestNewPassword;

                        // Set the client to none, because they should no longer need the data.
                        ZenroDex.ServerData.PasswordSyncRequestNewPassword = null;
                        // Cleared before the sync runs, so the request is not run twice.
                        ZenroDex.ServerData.PasswordSyncRequestCurrentPassword = null; 

                        PreformPasswordSync(username, oldpassword, newpassword);
                    }

                    MergeAuditLogsFromSharedData();

                    // Check whether the disks have been provisioned or not
                    // if yes then update the attributes from sharedData into UnmangedMethod
                    // example: DiskState, DiskOwner, DiskStatus, EnabledTime
                    UpdateRelatedTableAfterProvisioningDisks();

                    // Provisioning has ended. If sync is allowed, a policy sync is requested for
                    // the next cycle and the UI is enabled again. If not, bProvisinoingDisks stays
                    // true and the check repeats each cycle.
                    if (bProvisinoingDisks && !ZenroDex.ServerData.IsProvisioningDisks)
                    {
                        if (AllowToSyncWithServer(out disableSyncReason))
                        {
                            malog.Info("Provisioning disks finished and it failed, so start ragular syncing again");
                            ZenroDex.ServerData.SyncPolicies = true;
                            bProvisinoingDisks = false;
                            EnalbeSyncingOnUI(true, ZenroDex.DisableSyncReason.None);
                        }
                    }

                    Thread.Sleep(750);
                }
            }
        }
        /// <summary>
        /// Posts a critical audit entry that lists every known disk ID, then forces an immediate
        /// log upload so the record reaches the server before the disks are destroyed. IDs are
        /// separated by ",\r\n" except after the last; for example [A, B, C] gives "A,\r\nB,\r\nC".
        /// </summary>
        private void UploadAuditLogBeforeKillDevice()
        {
            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "[UploadAuditLogBeforeKillDevice]");
            string logDetail = string.Empty;
            string diskIDStr = string.Empty;

            for(int i = 0 ; i<_knownDiskTable.Count ; i++)
	        {
                TMCommon.LanraLio.DiskProperty disk = _knownDiskTable[i];
                string Fmt = (i < _knownDiskTable.Count - 1) ? "{0},\r\n" : "{0}";
                diskIDStr += String.Format(Fmt, disk.DiskID);
	        }

            logDetail = string.Format(Resource.LanraLioLogin_Audit_Erase_Disk + "\r\n{0}",
                diskIDStr);
            this.PostAuditLog(TMCommon.Audit.AuditMessage.Device_Kill_Confirmed, TMCommon.Audit.AuditSeverity.Critical,
                TMCommon.Audit.AuditCategory.PolicyEnforcement, logDetail);

            if (this._serverComm != null)
            {
                // The upload result is only logged; the kill goes ahead either way.
                bool ret = this._serverComm.ForceLogSync();
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "[UploadAuditLogBeforeKillDevice] SyncLogs ret:" + ret);
            }

        }
        /// <summary>
        /// Merges audit logs the UI placed in shared data into the connection's audit log and
        /// persists them. The shared slot is cleared in finally, so a failed merge is not retried.
        /// </summary>
        private void MergeAuditLogsFromSharedData()
        {
            if (ZenroDex.ServerData.AdditonalLogs != null)
            {
                try
                {
                    _serverComm.AuditLog.MergeAuditLogs(ZenroDex.ServerData.AdditonalLogs);
                    TMCommon.ServerCommunicationsData scratchData = _serverComm.GetServerData;
                    _scratchspace.ServerData = scratchData;
                }
                catch (Exception e)
                {
                    CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
                }
                finally
                {
                    ZenroDex.ServerData.AdditonalLogs = null;
                }
            }
        }

        /// <summary>
        /// After provisioning ends, copies each newly provisioned disk into _knownDiskTable (adding
        /// or replacing) and into _detectDiskTable. It also updates the engine's status entry at
        /// that disk's index. The shared list is cleared in finally, so the work happens once.
        /// </summary>
        private void UpdateRelatedTableAfterProvisioningDisks()
        {
            if (!ZenroDex.ServerData.IsProvisioningDisks &&
                ZenroDex.ServerData.NewProvisionedDiskList != null &&
                ZenroDex.ServerData.NewProvisionedDiskList.Count > 0)
            {
                try
                {
                    foreach (TMCommon.LanraLio.DiskProperty diskProperty in ZenroDex.ServerData.NewProvisionedDiskList)
                    {
                        // Update _knownDiskTable with diskProperty
                        if (!TMCommon.LanraLio.DiskPropertyUtil.IsMineByDiskID(diskProperty.DiskID, _knownDiskTable))
                        {
                            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Add a new provisioned disk " + diskProperty.DiskName + " to _knownDiskTable");
                            _knownDiskTable.Add(diskProperty);
                        }
                        else
                        {
                            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Modify _knownDiskTable for the new provisioned disk " + diskProperty.DiskID);
                            _knownDiskTable = TMCommon.LanraLio.DiskPropertyUtil.SetDiskPropertyByDiskID(
                                diskProperty.DiskID, _knownDiskTable, diskProperty);
                        }

                        // DiskIndex doubles as the position in the engine's status array. An index
                        // at or past the array length is skipped; for example, with 2 entries,
                        // index 2 is not updated.
                        int diskIndex = Convert.ToInt32(diskProperty.DiskIndex);

                        // Update _fullDiskEncr.GetDiskStatus() with diskProperty
                        TMCommon.LanraLio.DiskEncryptionStatus[] encryptionStatus = _fullDiskEncr.GetDiskStatus();
                        if (_fullDiskEncr.GetDiskStatus() != null && encryptionStatus.Length > diskIndex)
                        {
                            encryptionStatus[diskIndex].IsHardware = diskProperty.Encryption == TMCommon.LanraLio.DiskEncryption.Hardware;
                            encryptionStatus[diskIndex].ErrorCode = diskProperty.ErrorCode;
                        }

                        // Update _detectDiskTable with diskProperty
                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Update detectDiskTable for the new provisioned disk " + diskProperty.DiskID);
                        _detectDiskTable = TMCommon.LanraLio.DiskPropertyUtil.SetDiskPropertyByDiskID(
                                diskProperty.DiskID, _detectDiskTable, diskProperty);
                    }

                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Updated knownDiskTable count=" + _knownDiskTable.Count);
                    for (int i = 0; i < _knownDiskTable.Count; i++)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Updated knownDiskTable[" + i + "]: " + _knownDiskTable[i].ToString());
                    }

                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Updated detectDiskTable count=" + _detectDiskTable.Count);
                    for (int i = 0; i < _detectDiskTable.Count; i++)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Updated detectDiskTable[" + i + "]: " + _detectDiskTable[i].ToString());
                    }
                }
                catch (Exception e)
                {
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Failed to update _knownDiskTable and _detectDiskTable for new provisioned disks with exception: " + e.ToString());
                }
                finally
                {
                    // Cleared even after an exception, so a bad entry is not retried every 750 ms.
                    ZenroDex.ServerData.NewProvisionedDiskList = null;
                }
            }
        }

        /// <summary>
        /// Checks the old password and, if it is correct, changes it. Active Directory is used
        /// while connected, offline domain data otherwise. The outcome is written to shared data
        /// for the UI, and the server data is persisted only on success.
        /// </summary>
        private void PreformPasswordSync(string username, TMCommon.TMSecureString oldpassword, TMCommon.TMSecureString newpassword)
        {
            try
            {
                TMCommon.Authentication.Authentication authentication = null;
                if (_serverComm.Connected)
                {
                    authentication = new TMCommon.Authentication.ActiveDirectory(_serverComm);
                }
                else
                {
                    authentication = new TMCommon.Authentication.OfflineDoimain(_serverComm);
                }

                TMCommon.Authentication.AuthenticationStatus authenticationStatus = authentication.AuthenticateUser(username, oldpassword);
                if (authenticationStatus.Success())
                {
                    TMCommon.Authentication.PasscodeChangeStatus pcs = authentication.ChangePasscode(authenticationStatus, newpassword);
                    if (pcs.Success)
                    {
                        // Persisted so the changed credentials outlive a restart.
                        _scratchspace.ServerData = _serverComm.GetServerData;
                        ZenroDex.ServerData.PasswordSyncRequestStatus =
                            new TMCommon.LanraLio.PasswordSyncStatus(true, "Sucessful");

                    }
                    else
                    {
                        ZenroDex.ServerData.PasswordSyncRequestStatus =
                            new TMCommon.LanraLio.PasswordSyncStatus(false, "Unable to change your password to the new one.");
                    }
                }
                else
                {
                    ZenroDex.ServerData.PasswordSyncRequestStatus =
                        new TMCommon.LanraLio.PasswordSyncStatus(false, "Incorrect current password.");
                }
            }
            catch (Exception e)
            {
                ZenroDex.ServerData.PasswordSyncRequestStatus =
                    new TMCommon.LanraLio.PasswordSyncStatus(false, "Unable to change your password due to internal error. Please contact Northwind support.");
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }

        /// <summary>
        /// Sync-failed event. A marked kill is still attempted (it needs server confirmation), then
        /// the UI is told that progress is 0 and the sync failed.
        /// </summary>
        private void ServerSyncProgressFail()
        {
            try
            {
                DoDeviceKillRequestIfMarked();

                ZenroDex.ServerData.SyncProgress = 0;
                ZenroDex.ServerData.SyncFailed = true;
            }
            catch (ThreadAbortException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }
        /// <summary>
        /// Connected event. It copies the latest attribute snapshot to the connection and uploads
        /// it. WriteScratchSpace clears Attributes after each sync, so an upload happens only when
        /// a snapshot exists.
        /// </summary>
        private void ServerSyncProgressConnected()
        {
            try
            {
                ZenroDex.ServerData.SyncProgress = 2;
                if (_serverComm != null)
                {
                    lock (attributeDataLock)
                    {
                        // Before the first snapshot, any attributes already on the connection are
                        // used unchanged.
                        if (attributeData != null)
                        {
                            _serverComm.Attributes = attributeData;
                        }
                    }

                    if (_serverComm.Attributes != null)
                    {
                        _serverComm.UpdateDeviceAttributes();
                    }
                }
            }
            catch (ThreadAbortException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }
        /// <summary>
        /// PAF-received step of the progress counter shown by the UI.
        /// </summary>
        private void ServerSyncProgressPAF()
        {
            try
            {
                ZenroDex.ServerData.SyncProgress = 3;
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }
        /// <summary>
        /// Policies-received step of the progress counter.
        /// </summary>
        private void ServerSyncProgressPolices()
        {
            try
            {
                ZenroDex.ServerData.SyncProgress = 4;
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }

        /// <summary>
        /// Applies the bypass value to every known disk that is attached. Software disks get the
        /// per-disk flag. A hardware system disk switches the global bypass (1 enables, anything
        /// else disables). Other hardware disks are left alone.
        /// </summary>
        private void SetByPassFlagForAllDisk(byte value)
        {
            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "set Bypass flag, value is " + value);
            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "_knownDiskTable.count: " + _knownDiskTable.Count);

            int result = 0;
            for (int i = 0; i < _knownDiskTable.Count; i++)
            {
                TMCommon.LanraLio.DiskProperty currentDisk =
                    TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(_knownDiskTable[i].DiskID,
                    _detectDiskTable);
                if (null != currentDisk)
                {
                    if (currentDisk.Encryption == TMCommon.LanraLio.DiskEncryption.Software)
                    {
                        result = SetByPassFlagSet(Convert.ToInt32(currentDisk.DiskIndex), value);

                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "Bypass flag set to " + value + " for Disk " + currentDisk.DiskIndex + ", unmanaged returned " + result);
                    }
                    else if (currentDisk.Encryption == TMCommon.LanraLio.DiskEncryption.Hardware && currentDisk.Role == TMCommon.LanraLio.DiskRole.System)
                    {
                        if (1 == value)
                            result = EnableBypass();
                        else
                            result = DisableBypass();

                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "Bypass flag set to " + value + " for SED, unmanaged returned " + result);
                    }
                }
            }
        }

        /// <summary>
        /// Applies server policy to the disks. The bypass policy sets the bypass flag. The
        /// encryption policy decides, for each attached known software disk with a scratch space,
        /// whether to start encrypting, start decrypting, or stop. Any change restarts the engine
        /// once at the end.
        /// </summary>
        private void TakePolicyAction(TMCommon.ServerCommunications serverComm)
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {

                // Handle Bypass here...
                try
                {
                    TMCommon.Policy.PolicyValueBool bypass = (TMCommon.Policy.PolicyValueBool)serverComm.GetPolicy(
                        TMCommon.Policy.PolicyIndex.LANRALIO_PREBOOTBYPASS_CLIENT_COMPUTER);
                    // A missing bypass policy leaves all bypass flags as they are.
                    if (bypass == null)
                    {
                        malog.Debug("bypass policy is null");
                    }
                    else
                    {
                        if (bypass.Value == true)
                        {
                            SetByPassFlagForAllDisk(1);
                        }
                        else
                        {
                            SetByPassFlagForAllDisk(0);
                        }
                    }
                }
                catch (Exception e)
                {
                    malog.Error("Failed to set ByPass flag with exception: " + e);
                }

                try
                {
                    bool restart = false;
                    // Here we turn on or off Encrypting for all controlled disks...
                    TMCommon.Policy.PolicyValueBool encryption =
                        TMCommon.LanraLio.PolicyUtil.GetEncryptionDevicePolicyValue(serverComm);                        

                    // A missing encryption policy leaves every disk as it is.
                    if (encryption == null)
                    {
                        malog.Debug("encryption device policy is null");
                    }
                    else
                    {
                        malog.Info("_knownDiskTable.count: " + _knownDiskTable.Count);
                        for (int i = 0; i < _knownDiskTable.Count; i++)
                        {
                            TMCommon.LanraLio.DiskProperty currentDisk =
                                TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(_knownDiskTable[i].DiskID,
                                _detectDiskTable);
                            // Only attached, known, software-encrypted disks that have a scratch
                            // space are touched.
                            if (currentDisk != null &&
                                currentDisk.Encryption == TMCommon.LanraLio.DiskEncryption.Software &&
                                currentDisk.ScratchSpace != TMCommon.LanraLio.DiskScratchSpace.None)
                            {
                                int iDiskIndex = Convert.ToInt32(currentDisk.DiskIndex);
                                TMCommon.EncryptionStatus currEncStatus =
                                    (TMCommon.EncryptionStatus)GetEncryptionStatus(iDiskIndex);
                                malog.Info(string.Format("Encryption status of disk {0} is {1}", iDiskIndex, currEncStatus));
                                int autoRepairFlag = GetAutoRepairFlag();
                                // During the first preboot try, encryption is turned off for this
                                // disk by clearing the policy's Value. The same object is read for
                                // every later disk in the loop, so they all see it as false too.
                                if (autoRepairFlag == (int)FullDiskEncryption.PrebootStatus.CurrentlyFirstTry)
                                {
                                    encryption.Value = false;
                                    currEncStatus = TMCommon.EncryptionStatus.TakeNoAction;
                                    malog.Debug("autoRepairFlag=CurrentlyFirstTry, disable encrypting and set current encryption status to TakeNoAction");
                                }

                                if (encryption.Value == true)
                                {
                                    // Only a disk in TakeNoAction is started. A disk already
                                    // encrypting, encrypted or decrypting keeps its state.
                                    if (currEncStatus == TMCommon.EncryptionStatus.TakeNoAction)
                                    {
                                        // uninstall flag has to be checked before ActiveScratch
                                        bool uninstallFlag = Convert.ToBoolean(IsUninstallFlagSet(iDiskIndex));
                                        // A set uninstall flag turns the start into decryption.
                                        if (uninstallFlag)
                                        {
                                            malog.Info("SetEncryptionStatus to Decrypt for disk " + iDiskIndex);
                                            SetEncryptionStatus(iDiskIndex,
                                                    (int)TMCommon.EncryptionStatus.Decrypting);
                                            restart = true;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // A negative result becomes Unknown, which
                                                // SetEncKeySizeByPolicy leaves unchanged.
                                                int ret = GetEncryptionType(iDiskIndex);
                                                TMCommon.EncryptionType currEncryption = ret < 0 ? TMCommon.EncryptionType.Unknown :
                                                                            (TMCommon.EncryptionType)GetEncryptionType(iDiskIndex);
                                                int enabledfips = 0;
                                                int fipsFlag = 0;
                                                // The FIPS flag is read from the location that
                                                // matches the disk's scratch-space kind. A disk with
                                                // neither kind keeps fipsFlag 0.
                                                if (currentDisk.ScratchSpace == TMCommon.LanraLio.DiskScratchSpace.Full)
                                                {
                                                    fipsFlag = GetForceFipsFlag(iDiskIndex);
                                                }
                                                else if (currentDisk.ScratchSpace == TMCommon.LanraLio.DiskScratchSpace.Short)
                                                {
                                                    fipsFlag = GetForceFipsForShortSpace(iDiskIndex);
                                                }
                                                if (fipsFlag < 0)
                                                {
                                                    malog.Error(string.Format("Failed to get Fips flag with return code = {0}", fipsFlag));
                                                }
                                                else
                                                {
                                                    malog.Info(string.Format("Success to get Fips flag = {0}", fipsFlag));
                                                    enabledfips = fipsFlag;
                                                }
                                                // The algorithm is rewritten only when the policy
                                                // mapping changes it. The variable fipsFlag is
                                                // reused for the write's return code.
                                                TMCommon.EncryptionType currEncryptionNew = SetEncKeySizeByPolicy(currEncryption, enabledfips);
                                                if (currEncryptionNew != currEncryption)
                                                {
                                                    fipsFlag = SetEncryptionType(iDiskIndex, (uint)currEncryptionNew);
                                                    if (fipsFlag < 0)
                                                    {
                                                        malog.Error(string.Format("Failed to set EncryptionType with return code = {0}", fipsFlag));
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                malog.Error(string.Format("[TakePolicyAction] failed with exception: {0}", ex.Message.ToString()));
                                            }
                                            // Encryption starts even if the type update above
                                            // failed, since that failure is only logged.
                                            SetEncryptionStatus(iDiskIndex,
                                                    (int)TMCommon.EncryptionStatus.Encrypting);
                                            restart = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Take no action, not even turning off
                                    if (currEncStatus != TMCommon.EncryptionStatus.TakeNoAction)
                                    {
                                        // Policy off: a disk not already in TakeNoAction is set to
                                        // TakeNoAction, which pauses it without decrypting.
                                        SetEncryptionStatus(iDiskIndex,
                                                    (int)TMCommon.EncryptionStatus.TakeNoAction);
                                        restart = true;
                                    }
                                    malog.Info("SetEncryptionStatus to Take No Action for disk " + iDiskIndex);
                                }
                            }
                        }
                    }

                    // One restart covers every disk changed in the loop.
                    if (restart)
                    {
                        this.RestartEncryption();
                    }
                }
                catch (ThreadAbortException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    malog.Error(e.ToString());
                    return;
                }
            }
        }

        /// <summary>
        /// For VELNENOR200 data that has an "UnattendedBoot" entry, sets its expiration to now
        /// (UTC) plus the policy's number of days, in the "u" format. Other data, a missing entry
        /// or a missing policy leave it unchanged.
        /// </summary>
        private void UpdateUnattendedBootData(TMCommon.ServerCommunicationsData data)
        {
            if (null == data)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "UpdateUnattendedBootData: serverCommData = NULL");
                return;
            }

            if (data.ApplicationIndex == CydaNia.ApplicationIndex.VELNENOR200)
            {
                if (data.OtherItems.ContainsKey("UnattendedBoot"))
                {
                    CydaNia.UnattendedBootData bootData = (CydaNia.UnattendedBootData)data.OtherItems["UnattendedBoot"];
                    if (null != bootData)
                    {
                        try
                        {
                            TMCommon.Policy.PolicyValue pValue = 
                                _serverComm.GetPolicy(TMCommon.Policy.PolicyIndex.LANRALIO_UNATTENDED_BOOT_EXPIRATION_DAYS);
                            if (null != pValue)
                            {
                                int expiredDays = ((TMCommon.Policy.PolicyValueInt)pValue).Value;
                                // For example, a policy of 30 days sets the expiration to 30 days
                                // after the current UTC time.
                                bootData.ExperationTime = DateTime.UtcNow.AddDays(expiredDays).ToString("u");
                                data.OtherItems["UnattendedBoot"] = bootData;

                                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                     string.Format("UpdateUnattendedBootData: extended days={0}, changed expiredDate={1}", expiredDays, bootData.ExperationTime));
                            }
                        }
                        catch (Exception)
                        {
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                                String.Format("Fail to convert bootData.ExperationTime = {0}", bootData.ExperationTime));
                        }
                    }
                    else
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "UpdateUnattendedBootData: Cannot get bootData!!!!");
                        return;
                    }
                }
                else
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                            "UpdateUnattendedBootData: bootData==null");
                }
            }
        }

        /// <summary>
        /// Reads the allow-to-sync DWORD from the product's registry key. The values
        /// Allow_to_enable_data_disk and My_Ubuntu_VM_not_protected block sync and return their
        /// reason. Any other value, a missing key or value, or a read error allows sync with reason
        /// None.
        /// </summary>
        private bool AllowToSyncWithServer(out ZenroDex.DisableSyncReason reasonOfDisallow)
        {
            bool bAllowToSyncWithSever = true;
            reasonOfDisallow = ZenroDex.DisableSyncReason.None;

             // Read REG key to see whether to allow syncing with server or not.
            String allowToSyncKey = System.IO.Path.Combine(TMCommon.ProductInfo.VELNENOR_REG_SUB_KEY_ROOT,
                TMCommon.ProductInfo.VELNENOR_REG_ALLOW_TO_SYNC_WITH_SERVER);

            try
            {
                Microsoft.Win32.RegistryKey keyForAllowToSync = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                        allowToSyncKey, true);
                if (keyForAllowToSync != null)
                {
                    Object objAllowToSync = keyForAllowToSync.GetValue(TMCommon.ProductInfo.VELNENOR_REG_ALLOW_TO_SYNC_WITH_SERVER);
                    if (objAllowToSync != null)
                    {
                        // The (int) cast throws on a non-DWORD value. The catch then leaves the
                        // result true.
                        if ((int)objAllowToSync == (int)ZenroDex.DisableSyncReason.Allow_to_enable_data_disk)
                        {
                            reasonOfDisallow = ZenroDex.DisableSyncReason.Allow_to_enable_data_disk;
                            bAllowToSyncWithSever = false;
                        }
                        else if ((int)objAllowToSync == (int)ZenroDex.DisableSyncReason.My_Ubuntu_VM_not_protected)
                        {
                            reasonOfDisallow = ZenroDex.DisableSyncReason.My_Ubuntu_VM_not_protected;
                            bAllowToSyncWithSever = false;
                        }
                        else
                        {
                            bAllowToSyncWithSever = true;
                        }
                    }
                    else
                    {
                        bAllowToSyncWithSever = true;
                    }
                    keyForAllowToSync.Close();
                }
            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(TMCommon.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    String.Format("Allow to sync with server. Unable to read REG key : {0} because of exception: {1}", allowToSyncKey, e));
            }

            return bAllowToSyncWithSever;
        }

        /// <summary>
        /// Records a reason that blocks server sync. It is set in shared UI data and written as a
        /// DWORD under the product key, which is created if missing. AllowToSyncWithServer reads
        /// this value back, and per the log it lasts until the user reboots.
        /// </summary>
        private void DisallowToSyncWithServer(ZenroDex.DisableSyncReason reason)
        {
            ZenroDex.ServerData.ReasonToDisableSync = reason;

            // Read REG key to see whether to allow syncing with server or not.
            String allowToSyncKey = System.IO.Path.Combine(TMCommon.ProductInfo.VELNENOR_REG_SUB_KEY_ROOT,
                TMCommon.ProductInfo.VELNENOR_REG_ALLOW_TO_SYNC_WITH_SERVER);

            try
            {
                Microsoft.Win32.RegistryKey keyForAllowToSync = XLib.IO.NativeRegistry.NativeOpenSubKey(
                    Microsoft.Win32.Registry.LocalMachine, allowToSyncKey, XLib.IO.NativeRegistry.RegWow64Options.None,
                    XLib.IO.NativeRegistry.RegOption.Create);
                if (keyForAllowToSync != null)
                {
                    TMCommon.MATrace.WriteLine(String.Format("[DisallowToSyncWithServer] Disallow syncing with server until user reboots. Set REG key : {0}", allowToSyncKey));
                    keyForAllowToSync.SetValue(TMCommon.ProductInfo.VELNENOR_REG_ALLOW_TO_SYNC_WITH_SERVER, (int)reason);
                    // Flushed so the block survives an immediate shutdown.
                    keyForAllowToSync.Flush();
                    keyForAllowToSync.Close();
                }
                else
                {
                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                        String.Format("Unable to open sub key : {0}", TMCommon.ProductInfo.VELNENOR_REG_SUB_KEY_ROOT));
                }

            }
            catch (Exception e)
            {
                TMCommon.MATrace.WriteLine(TMCommon.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    String.Format("Unable to create sub key : {0} because of exception: {1}", allowToSyncKey, e));
            }
        }

        /// <summary>
        /// Sync-complete handler, also called directly by OnStop and OnShutdown. It runs a pending
        /// kill, clears uploaded attributes, extends unattended boot data, and persists the server
        /// data. On the first call it handles removed disks. It posts the repair audit entry if the
        /// store was repaired, updates the UI data, applies policy and group GUIDs, and writes
        /// per-disk status to the registry.
        /// </summary>
        private void WriteScratchSpace()
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                try
                {
                    malog.Info("Write scratchspace has fired.");
                    // The kill check comes first so a confirmed kill is not delayed by the rest of
                    // the work.
                    DoDeviceKillRequestIfMarked();

                    // Attributes were uploaded during this sync; clearing them keeps them from
                    // being sent again unchanged.
                    _serverComm.Attributes = null;
                    TMCommon.ServerCommunicationsData serverCommData = _serverComm.GetServerData;
                    if (serverCommData.ApplicationIndex == TMCommon.ApplicationIndex.VELNENOR200)
                    {
                        // Modify expired date of Unattended Boot data.
                        this.UpdateUnattendedBootData(serverCommData);
                    }
                    _scratchspace.ServerData = serverCommData;

                    // Removed disks are reconciled only once per run, and only when disk requests
                    // are enabled.
                    if (!_bRemoveDiskDone)
                    {
                        if (_bEnableMoveDisk)
                        {
                            this.RemoveDiskHandler();
                        }
                        else
                        {
                            malog.Info("The function RemoveDiskHandler() is disabled.");
                        }
                        this._bRemoveDiskDone = true;
                    }
                    if (_scratchspace.StatusFlag == 0)
                    {
                        malog.Info("Repair scratchspace successfully, post auditlog");
                        this.PostAuditLog(TMCommon.Audit.AuditMessage.Scratchspace_Repair_Success, TMCommon.Audit.AuditSeverity.Information,
                            TMCommon.Audit.AuditCategory.PolicyEnforcement, Resource.DrAService_AuditLog_Database_Fix);
                        // Moves the flag from 0 (repaired) to 2, so the repair entry is posted
                        // only once.
                        _scratchspace.StatusFlag = 2;
                    }

                    ZenroDex.ServerData.SyncFailed = false;
                    ZenroDex.ServerData.SyncProgress = 0;
                    ZenroDex.ServerData.UserName = this._serverComm.LastLoggedinUser();
                    ZenroDex.ServerData.ComputerName = Environment.MachineName;
                    ZenroDex.ServerData.OS = ci.OSFullName;
                    ZenroDex.ServerData.DeviceID = _serverComm.DeviceID;
                    DateTime lastSync = DateTime.Parse(
                        (String)_serverComm.SystemInfoDS.Tables[0].Rows[0]["LastSync"],
                        DateTimeFormatInfo.InvariantInfo);
                    ZenroDex.ServerData.LastSyncTime = lastSync;

                    // Policy is applied after every completed sync, so server changes take effect
                    // without a restart.
                    TakePolicyAction(this._serverComm);
                    this.UpdateGroupGuidToAllDisks(_serverComm);

                    malog.Info("[WriteScratchSpace] Sync status");
                    this.SyncEncryptStatusToRegistry();

                }
                catch (ThreadAbortException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    malog.Error(e.ToString());
                    return;
                }
            }
        }

        /// <summary>
        /// For each attached known software disk with a scratch space, makes sure it carries the
        /// device's group GUID. It then reads the driver's access flag; if the flag is not "1", the
        /// disk gets a save-data notice code and a popup.
        /// </summary>
        private void UpdateGroupGuidToAllDisks(TMCommon.ServerCommunications serverComm)
        {
            using (TMCommon.MALog malog = new TMCommon.MALog())
            { 
                int diskIndex = 0;
                int ret = 0;
                // The driver writes exactly one ASCII character into this buffer.
                byte[] byteReturnValue = new byte[1];
                for (int i = 0; i < _knownDiskTable.Count; i++)
                {
                    TMCommon.LanraLio.DiskProperty curDisk =
                        TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(_knownDiskTable[i].DiskID, _detectDiskTable);
                    if (curDisk != null && TMCommon.LanraLio.DiskEncryption.Software == curDisk.Encryption && curDisk.ScratchSpace != TMCommon.LanraLio.DiskScratchSpace.None)
                    {
                        if (!Int32.TryParse(curDisk.DiskIndex, out diskIndex))
                        {
                            malog.Error(string.Format("Invalid DiskIndex. Failed to convert DiskIndex {0} to Int.", curDisk.DiskIndex));
                            // A disk whose index cannot be parsed is skipped.
                            continue;
                        }

                        CheckAndUpdateGroupGUID(serverComm.DeviceGroupGUID, diskIndex);

                        ret = GetAllowToAccessFlag(byteReturnValue, 1, diskIndex);
                        malog.Info(string.Format("GetAllowToAccessFlag() is {0}({1})", (ret == 0) ? "SUCCESS" : "ERROR", ret));
                        if (ret == 0)
                        {
                            // Only the first character counts; "1" means the driver grants access.
                            String temp = System.Text.Encoding.ASCII.GetString(byteReturnValue).Substring(0, 1);
                            malog.Info(string.Format("DiskIndex = {0}, AllowToAccessFlag is {1}", diskIndex, CanAccess(temp)?"true":"false"));
                            if (!CanAccess(temp))
                            {
                                malog.Error(string.Format("This disk[{0}] is refused to access by driver due to the different group guid. Should popup alert to reboot", curDisk.DiskIndex));
                                curDisk.ErrorCode = (int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_WINDOWS_BITLOCK_SAVE_DATA;
                                AddToNotifyList(curDisk);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the disk's stored group GUID and compares it with the new one over the new GUID's
        /// length, capped at 38 characters. It writes the new GUID if they differ, including when
        /// the read failed. Returns true when the last native call returned 0, and false for an
        /// empty new GUID.
        /// </summary>
        private bool CheckAndUpdateGroupGUID(string strNewDeviceGroupGUID, int diskIndex)
        {
            using (TMCommon.MALog malog = new TMCommon.MALog())
            {
                int ret = 0;
                String temp = String.Empty;
                byte[] byteReturnValueGroupGUID = new byte[LENGTH_OF_GROUPGUID];
                if (!string.IsNullOrEmpty(strNewDeviceGroupGUID))
                {
                    ret = GetDiskGroupGUID(byteReturnValueGroupGUID, byteReturnValueGroupGUID.Length, diskIndex);
                    if (ret == 0)
                    {
                        // For example, a 38-character braced GUID is compared over all 38 read
                        // bytes. A shorter value is compared only over its own length.
                        temp = System.Text.Encoding.ASCII.GetString(byteReturnValueGroupGUID).
                            Substring(0, strNewDeviceGroupGUID.Length <= LENGTH_OF_GROUPGUID ? strNewDeviceGroupGUID.Length : LENGTH_OF_GROUPGUID);
                    }
                    malog.Info(string.Format("DiskIndex = {0}", diskIndex));
                    // A failed read leaves temp empty, so the new GUID is written.
                    if (temp != strNewDeviceGroupGUID)
                    {
                        byte[] byteArrayNewDeviceGroupGUID = System.Text.Encoding.ASCII.GetBytes(strNewDeviceGroupGUID);
                        ret = SetDiskGroupGUID(byteArrayNewDeviceGroupGUID, byteArrayNewDeviceGroupGUID.Length, diskIndex);
                        malog.Info(string.Format("Current Group Guid DOES NOT match the new Group Guid from server"));
                        malog.Info(string.Format("Update Group Guid to disk {0}. ret = {1}", diskIndex, ret));
                    }
                    else
                    {
                        malog.Info(string.Format("Current Group Guid matches the new Group Guid from server"));
                    }
                }
                else
                {
                    // An empty GUID from the server is reported with a local code; the disk is not
                    // touched.
                    ret = (int)eDLLReturnCode.ERROR_MAWHDD_HANDLE_INVALID;
                    malog.Error(string.Format("The new Group Guid from server is null or empty"));
                }

                // On a match, ret still holds the successful read's 0. After a write, it holds the
                // write's result.
                return ret == 0 ? true : false;
            }
        }

        /// <summary>
        /// Same popup as AddAboutPageNotification, but without the null check.
        /// </summary>
        private void AddToNotifyList(TMCommon.LanraLio.DiskProperty aDisk)
        {
            if (ZenroDex.ServerData.notifyList == null)
                ZenroDex.ServerData.notifyList = new List<TMCommon.LanraLio.NotifyPopup>();
            ZenroDex.ServerData.notifyList.Add(new TMCommon.LanraLio.NotifyPopup(aDisk.ErrorCode, 1, new List<string>() { aDisk.Caption }));
        }
        /// <summary>
        /// Stores the version if the network thread has not done so, stops the engine, runs a final
        /// WriteScratchSpace (policy, registry and scratch-space update), checks the UEFI boot
        /// files, then signals the log server to stop.
        /// </summary>
        protected override void OnShutdown()
        {
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "OnShutdown has fired.");

                if (!bUpdateVersion)
                {
                    updateAssemblyVersionToServerData();
                    bUpdateVersion = true;
                }

                if (_fullDiskEncr != null)
                {
                    _fullDiskEncr.Stop();
                }
                WriteScratchSpace();
                HandleUEFIBoot();
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
            // Outside the try, so the log server is told to stop even if the steps above threw.
            StopLogServer();
        }
        /// <summary>
        /// Stops the time-zone watcher and the attributes thread, stops the engine, runs a final
        /// WriteScratchSpace, checks the UEFI boot files, then aborts the sync, network and UI
        /// threads if they are still alive.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Stopping the service");
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Stop watching the change event of TimeZoneInfo");
                if (WMIWatcher != null) WMIWatcher.Stop();

                if (_updateAttributes != null && _updateAttributes.IsAlive)
                {
                    // Aborted before the final write so it cannot swap the attribute snapshot
                    // during shutdown.
                    _updateAttributes.Abort();
                }

                if (_fullDiskEncr != null)
                {
                    _fullDiskEncr.Stop();
                }
                // Final write runs after the engine has stopped, so the registry shows the settled
                // state.
                WriteScratchSpace();
                HandleUEFIBoot();

                if (_syncThread != null)
                {
                    if (_syncThread.IsAlive)
                    {
                        _syncThread.Abort();
                    }
                }

                if (this._networkThread != null)
                {
                    if (this._networkThread.IsAlive)
                    {
                        this._networkThread.Abort();
                    }
                }

                if (_UIThread != null)
                {
                    if (_UIThread.IsAlive)
                    {
                        _UIThread.Abort();
                    }
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }

        /// <summary>
        /// Adds an audit entry under the last logged-in user and the device ID. If the connection
        /// does not exist yet, it waits up to 120 × 500 ms = 60 s. If the connection is still
        /// missing after that, the call throws and the catch logs it.
        /// </summary>
        public void PostAuditLog(TMCommon.Audit.AuditMessage msgID, TMCommon.Audit.AuditSeverity severity, 
            TMCommon.Audit.AuditCategory category, string details)
        {
            try
            {
                if (null == _serverComm)
                {
                    CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "null == _serverComm");
                    int count = 120;
                    while ((count-- > 0) && (null == _serverComm))
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                }
                this._serverComm.AuditLog.AddAudit(msgID, severity, category, 
                    this._serverComm.LastLoggedinUser(),
                    this._serverComm.DeviceID, 
                    Resource.DrAService_AuditLog_ModuleName, 
                    details);
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL, e.ToString());
            }
        }
    
        /// <summary>
        /// Returns the only-used-space encryption policy. A missing policy gives false; true
        /// remains only when reading the policy throws.
        /// </summary>
        public bool GetEncryptUsedSector()
        {
            bool bEncryptUsedSector = true;
            try
            {
                // Default bEncryptUsedSector is true - the driver will do quick re-encryption
                // It is read from the LANRALIO_ENCRYPT_USED_SECTOR policy
                TMCommon.Policy.PolicyValue pValue = _serverComm.GetPolicy(TMCommon.Policy.PolicyIndex.TM_FDE_ENCRYPTION_ONLYUSEDSPACE);
                if (null != pValue)
                {
                    bEncryptUsedSector = ((TMCommon.Policy.PolicyValueBool)pValue).Value;
                }
                else 
                {
                    bEncryptUsedSector = false;
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    string.Format("[DrAService] GetEncryptUsedSector with exception {0} ", (e.Message.ToString())));
            }
            
            return bEncryptUsedSector;
        }
        /// <summary>
        /// Chooses the encryption type from the current type, the FIPS flag and the key-size policy
        /// ("encryptionkeysize_128" means 128-bit, otherwise 256). With FIPS on: any CBC becomes
        /// CBC-256, ECB follows the key size, and other types stay unchanged. With FIPS off: CBC
        /// and XTS become XTS, ECB stays ECB, both sized by policy, and Unknown stays. For example,
        /// FIPS 0 with CBC-192 and a 128-bit policy gives XTS-128.
        /// </summary>
        public TMCommon.EncryptionType SetEncKeySizeByPolicy(TMCommon.EncryptionType encType, int EnabledFips)
        {
            bool isAESKey128 = false;
            try
            {
                TMCommon.Policy.PolicyValueString value = (TMCommon.Policy.PolicyValueString)_serverComm.GetPolicy(TMCommon.Policy.PolicyIndex.TM_FDE_ENCRYPTION_KEYSIZE);
                if (value != null)
                {
                    // The comparison ignores case. A missing policy or a read error keeps 256-bit.
                    isAESKey128 = (value.Value.ToLowerInvariant() == "encryptionkeysize_128") ? true : false;
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
            string.Format("[DrAService][SetEncKeySizeByPolicy] Get Encryption Key size failed with exception => {0} ", e.Message.ToString()));
            }
            TMCommon.EncryptionType currEncryptionNew;
            if (1 == EnabledFips)
            {
                switch (encType)
                {
                    case TMCommon.EncryptionType.AES_CBC_128:
                    case TMCommon.EncryptionType.AES_CBC_192:
                    case TMCommon.EncryptionType.AES_CBC_256:
                        currEncryptionNew = TMCommon.EncryptionType.AES_CBC_256;
                        break;
                    case TMCommon.EncryptionType.AES_ECB_128:
                    case TMCommon.EncryptionType.AES_ECB_192:
                    case TMCommon.EncryptionType.AES_ECB_256:
                        currEncryptionNew = isAESKey128 ? TMCommon.EncryptionType.AES_ECB_128 : TMCommon.EncryptionType.AES_ECB_256;
                        break;
                    default:
                        currEncryptionNew = encType;
                        break;
                }
            }
            else
            {
                switch (encType)
                {
                    case TMCommon.EncryptionType.AES_CBC_128:
                    case TMCommon.EncryptionType.AES_CBC_192:
                    case TMCommon.EncryptionType.AES_CBC_256:
                        currEncryptionNew = isAESKey128 ? TMCommon.EncryptionType.AES_XTS_128 : TMCommon.EncryptionType.AES_XTS_256;
                        break;
                    case TMCommon.EncryptionType.AES_ECB_128:
                    case TMCommon.EncryptionType.AES_ECB_192:
                    case TMCommon.EncryptionType.AES_ECB_256:
                        currEncryptionNew = isAESKey128 ? TMCommon.EncryptionType.AES_ECB_128 : TMCommon.EncryptionType.AES_ECB_256;
                        break;
                    case TMCommon.EncryptionType.AES_XTS_128:
                    case TMCommon.EncryptionType.AES_XTS_192:
                    case TMCommon.EncryptionType.AES_XTS_256:
                        currEncryptionNew = isAESKey128 ? TMCommon.EncryptionType.AES_XTS_128 : TMCommon.EncryptionType.AES_XTS_256;
                        break;
                    default:
                        currEncryptionNew = encType;
                        break;
                }
            }
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                string.Format("[DrAService][SetEncKeySizeByPolicy] , EncryptionType is {0}: ", currEncryptionNew.ToString()));
            return currEncryptionNew;
        }
        /// <summary>
        /// If _knownDiskTable is empty, installs the first detected system disk to the server and
        /// returns that result (1 = success). A non-empty table, no system disk, or an exception
        /// returns 0. HandlePostUpdateActions removes its action only on 1.
        /// </summary>
        private int CheckEmptyKnownDiskTable()
        {
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                int ret = 0;
                try
                {
                    if (_knownDiskTable.Count == 0)
                    {
                        // knownDiskTable doesn't have data.
                        // This is the first FDE680 provisioning device. Need to install the sytem disk to policy server.
                        malog.Info("knownDiskTable doesn't have data, will install the system disk to PolicyServer");
                        for (int i = 0; i < _detectDiskTable.Count; i++)
                        {
                            if (_detectDiskTable[i].Role == TMCommon.LanraLio.DiskRole.System)
                            {
                                // Install the system disk to policy server.
                                malog.Info(string.Format("Start to install the system disk {0} to server.", _detectDiskTable[i].DiskName));
                                ret = this.InstallSystemDiskToServer(_detectDiskTable[i]);
                                malog.Info("InstallSystemDiskToServer returns " + ret);
                                break;
                            }
                        }
                    }
                    else
                    {
                        malog.Error("KnownDiskTable is not empty. Cannot install the system disk to PolicyServer.");
                        ret = 0;
                    }
                }
                catch (Exception e)
                {
                    malog.Error("CheckEmptyKnownDiskTable() excpetion: " + e);
                    ret = 0;
                }

                return ret;
            }
        }

        /// <summary>
        /// Sends the system disk's serial number and model to the server with the ID "system". The
        /// connection is rebuilt from the reply and persisted. If the first returned disk matches
        /// on serial number and model and carries a key, its new ID is written to the disk and the
        /// disk is added to _knownDiskTable. Returns 1 on success and 0 otherwise.
        /// </summary>
        private int InstallSystemDiskToServer(TMCommon.LanraLio.DiskProperty SysDisk)
        {
            using (TMCommon.MALog malog = new TMCommon.MALog())
            {
                int ret = 0;
                try
                {
                    TMCommon.Install.ServerInstall serverInstall = new TMCommon.Install.ServerInstall();
                    List<TMCommon.VELNENORServer.Internal.DiskIdentity> diskIdentList =
                        new List<TMCommon.VELNENORServer.Internal.DiskIdentity>();

                    // send disk identity to server.
                    TMCommon.VELNENORServer.Internal.DiskIdentity diskId = new TMCommon.VELNENORServer.Internal.DiskIdentity();
                    diskId.DiskSN = SysDisk.SerialNumber;
                    diskId.DiskModel = SysDisk.Model;
                    diskId.DiskID = "system";
                    diskIdentList.Add(diskId);

                    // No key is sent with this install request.
                    TMCommon.Install.InstallStatus resultStatus =
                        serverInstall.InstallDisks(_serverComm.ServerAddress, _serverComm.GetServerData, null, diskIdentList);

                    // The connection is rebuilt and persisted even when the install failed.
                    _serverComm = new TMCommon.ServerCommunications(this.localAppIndex, resultStatus.GetServerData, false);
                    _serverComm.DeviceName = Environment.MachineName;
                    _serverComm.ServerSyncComplete += new TMCommon.ServerCommunications.PolicyServerUpdateDelegate(WriteScratchSpace);
                    _serverComm.ServerSyncProgressConnected +=
                        new TMCommon.ServerCommunications.ServerSyncProgressConnectedDelegate(ServerSyncProgressConnected);
                    _serverComm.ServerSyncProgressPAF +=
                        new TMCommon.ServerCommunications.ServerSyncProgressPAFDelegate(ServerSyncProgressPAF);
                    _serverComm.ServerSyncProgressPolices +=
                        new TMCommon.ServerCommunications.ServerSyncProgressPolicesDelegate(ServerSyncProgressPolices);
                    _serverComm.ServerSyncProgressFailed +=
                        new TMCommon.ServerCommunications.ServerSyncProgressFailedDelegate(ServerSyncProgressFail);
                    _serverComm.DeviceLockRequest +=
                        new TMCommon.ServerCommunications.DeviceLockActionDelegate(DeviceLockRequest);
                    _serverComm.DeviceResetRequest +=
                        new TMCommon.ServerCommunications.DeviceResetActionDelegate(DeviceResetRequest);
                    _serverComm.DeviceKillRequest +=
                        new TMCommon.ServerCommunications.DeviceKillActionDelegate(DeviceKillRequest);

                    _scratchspace.ServerData = _serverComm.GetServerData;

                    if (!resultStatus.Success)
                    {
                        malog.Error(string.Format("Fail to install system disk to server with reason: {0}, response code: {1}", resultStatus.Reason(), resultStatus.GetResponseCode));
                        return 0;
                    }

                    malog.Info("Install the system disk to server successfully.");

                    // Only the first returned entry is used, since exactly one disk was sent.
                    String diskID = resultStatus.GetDiskList[0].DiskID;
                    byte[] diskIDBuffer;

                    // The reply must describe the same disk (same serial number and model) and
                    // include a key before anything is written.
                    if (string.Compare(SysDisk.SerialNumber, resultStatus.GetDiskList[0].DiskSN) == 0 &&
                        string.Compare(SysDisk.Model, resultStatus.GetDiskList[0].DiskModel) == 0 &&
                        resultStatus.GetDiskList[0].DiskEncryptionKey != null &&
                        resultStatus.GetDiskList[0].DiskEncryptionKey.Length > 0)
                    {
                        diskIDBuffer = System.Text.Encoding.UTF8.GetBytes(diskID);
                        if (SysDisk.Encryption == TMCommon.LanraLio.DiskEncryption.Software)
                        {               
                            ret = SetDiskID(diskIDBuffer, diskIDBuffer.Length, Convert.ToInt32(SysDisk.DiskIndex));
                            if (1 != ret)
                            {
                                malog.Error(string.Format("Failed to write disk Id {0} to the system disk by SetDiskID() with return code {1}", diskID, ret.ToString()));
                            }
                            else
                            {
                                malog.Info(string.Format("Write disk Id {0} to the system disk successfully.", diskID));
                            }
                        }
                        else if (SysDisk.Encryption == TMCommon.LanraLio.DiskEncryption.Hardware)
                        {
                            ret = LanraLio.Native.WriteDTFileByID("DiskID", diskIDBuffer, diskIDBuffer.Length,
                            Convert.ToInt32(SysDisk.DiskIndex));
                            malog.Info(string.Format("Write disk Id {0} to the SED system disk successfully. ret = {1}", diskID, ret));
                            // A hardware disk counts as success however the write returned; the
                            // write result is only logged.
                            ret = 1;
                        }
                        
                        malog.Debug("Add th system disk to _knownDiskTable.");
                        SysDisk.DiskID = diskID;
                        // SysDisk now carries the server ID, so later lookups by ID find it.
                        _knownDiskTable.Add(SysDisk);
                        this.CheckSEDExist();
                    }

                    // Any result other than 1, including no matching reply, becomes 0 for the
                    // caller.
                    if (1 != ret)
                    {
                        malog.Error("InstallSystemDiskToServer() failed with return code => " + ret);
                        ret = 0;
                    }
                }
                catch (Exception e)
                {
                    malog.Error(string.Format("InstallSystemDiskToServer() exception with failed => {0}", e.Message.ToString()));
                    ret = 0;
                }

                return ret;       
            }
        }

        /// <summary>
        /// Checks whether the preboot install failed. If it did, it queues a network-error popup,
        /// sets the install tool's message value to "60", and disables disk requests. Otherwise the
        /// message value is set to "61". Runs in OnStart before the sync thread reads
        /// _bEnableMoveDisk.
        /// </summary>
        public void CheckPrebootValid()
        {
            try
            {
                int autoRepairFlag = GetAutoRepairFlag();
                if (autoRepairFlag == (int)FullDiskEncryption.PrebootStatus.CurrentlyFirstTry)
                {
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Preboot install failed, popup alert to notify user and set RetnMsg registry to 60 if installed by PLM.");
                    if (ZenroDex.ServerData.notifyList == null)
                        ZenroDex.ServerData.notifyList = new List<TMCommon.LanraLio.NotifyPopup>();
                    ZenroDex.ServerData.notifyList.Add(new TMCommon.LanraLio.NotifyPopup((int)TMCommon.LanraLio.DiskErrorCode.DISK_VIOLATION_POLICY_NETWORK_ERROR, 1, new List<string>() { }));
                    SetPLMRetnMsg("60");
                    _bEnableMoveDisk = false;
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_ERROR, "Preboot install failed, so the function of requesting disk is disabled.");
                }
                else
                {
                    SetPLMRetnMsg("61");
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "Fail to CheckPrebootValid with exception: " + e);
            }
        }

        /// <summary>
        /// Writes the given message ID into the install tool's result key. SetRegKeyNamedValue only
        /// replaces a current value of "06".
        /// </summary>
        public void SetPLMRetnMsg(string value)
        {
            try
            {
                String strPath = @"SOFTWARE\AlmeZo\VELNENOR_RetnMsg\605";
                String strValue = "Message ID";
                SetRegKeyNamedValue(strPath, strValue, value);
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "Fail to SetPLMRetnMsg with exception: " + e);
            }
        }

        /// <summary>
        /// Replaces a string value under HKLM only when it currently reads "06". It opens the key
        /// in the 32-bit view, or in the 64-bit view if that fails. It queries the value size, then
        /// the value, checks the type is String and the content is "06", then writes the new string
        /// as UTF-16. Every other outcome is only logged.
        /// </summary>
        public void SetRegKeyNamedValue(string strPath, string strName, string strNewValue) 
        {
            UIntPtr hKey_returnvalue = UIntPtr.Zero;
            IntPtr ptrValue = IntPtr.Zero;
            IntPtr ptrNewValue = IntPtr.Zero;
            int nBufferSize = 0;
            int nNewBufferSize = 0;
            uint open_returnStatus = 0;
            uint open64_returnStatus = 0;
            String retvalue = null;
            Microsoft.Win32.RegistryValueKind pType = Microsoft.Win32.RegistryValueKind.Unknown;

            try
            {   
                // 0x20019 + 0x200 + 0x2 = 0x2021B: read and set-value access in the 32-bit view.
                open_returnStatus = RegOpenKeyEx(HKEY_LOCAL_MACHINE, strPath, 0, KEY_READ + KEY_WOW64_32KEY + KEY_SET_VALUE, out hKey_returnvalue);
                if (open_returnStatus != 0)
                {
                    // If the target OS is a 64 bit version...
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Try to open 64-bit key");
                    // 0x20019 + 0x100 + 0x2 = 0x2011B: the same access in the 64-bit view, tried
                    // only if the first open failed.
                    open64_returnStatus = RegOpenKeyEx(HKEY_LOCAL_MACHINE, strPath, 0, KEY_READ + KEY_WOW64_64KEY + KEY_SET_VALUE, out hKey_returnvalue);
                }

                if (open_returnStatus == 0 || open64_returnStatus == 0)
                {
                    // A null data pointer asks only for the size, which arrives in nBufferSize.
                    uint query_size_returnstatus = RegQueryValueEx(hKey_returnvalue, strName, 0, ref pType, IntPtr.Zero, ref nBufferSize);
                    if (query_size_returnstatus == 0)
                    {
                        ptrValue = Marshal.AllocHGlobal(nBufferSize);
                        uint query_value_returnstatus = RegQueryValueEx(hKey_returnvalue, strName, 0, ref pType, ptrValue, ref nBufferSize);
                        if (query_value_returnstatus == 0)
                        {
                            if (pType == Microsoft.Win32.RegistryValueKind.String)
                            {
                                retvalue = Marshal.PtrToStringUni(ptrValue);
                                if ("06" == retvalue)
                                {
                                    // Byte count is two per UTF-16 character, without the
                                    // terminator; for example, "60" is 4 bytes.
                                    nNewBufferSize = strNewValue.Length * 2;
                                    ptrNewValue = Marshal.StringToHGlobalUni(strNewValue);
                                    uint set_value_returnstatus = RegSetValueEx(hKey_returnvalue, strName, 0, pType, ptrNewValue, nNewBufferSize);
                                    if (set_value_returnstatus == 0)
                                    {
                                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Preboot install successfully");
                                    }
                                    else
                                    {
                                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Preboot install failed. Set registry got error code = " + set_value_returnstatus);
                                    }
                                }
                                else
                                {
                                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "PLM execute tool action failed. Got error code = " + retvalue);
                                }
                            }
                            else
                            {
                                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Key type = " + pType);
                            }
                        }
                        else
                        {
                            MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Query value got error code = " + query_value_returnstatus);
                        }
                    }
                    else
                    {
                        MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Query value size got error code = " + query_size_returnstatus);
                    }
                    RegCloseKey(hKey_returnvalue);
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "Open key returns error code. 32-bit key error code = " + open_returnStatus + ". 64-bit key error code = " + open64_returnStatus);
                }
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "Fail to SetPLMRetnMsg with exception: " + e);
            }
        }
	
	    /// <summary>
	    /// Mounts the EFI system partition as B:, finds the product's Preboot.efi under EFI, and
	    /// compares its SHA-256 hash with the Windows boot manager and with the fallback loader.
	    /// For each one that differs, the loader is copied to a name with "_" in place of its first
	    /// letter and Preboot.efi is written over it. It then moves the preboot DEBUG.log into the
	    /// log folder and unmounts B: in finally. Returns true unless a check fails or an exception
	    /// occurs.
	    /// </summary>
	    private bool UEFIBootUpdate()
        {
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "UEFIBootUpdate() in");
            bool bRetVal = false;
            // Backup name for the x64 fallback loader. It changes to the ia32 name when
            // bootx64.efi is missing.
            String _ootx64EFI = "_ootx64.efi";
            String system32Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);

            Process p = new Process();
            ProcessStartInfo psi = new ProcessStartInfo();

            try
            {
                // mountvol with /s mounts the EFI system partition at B:.
                psi.Arguments = "B: /s";
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                psi.FileName = System.IO.Path.Combine(system32Path, "mountvol");
                psi.ErrorDialog = false;
                p.StartInfo = psi;
                p.Start();
                p.WaitForExit();

                String EFIBootLoaderPath = String.Format(@"B:\EFI\AlmeZo");
                Console.WriteLine("Creating path " + EFIBootLoaderPath);
                DirectoryInfo DirInfoBootLoader = new DirectoryInfo(EFIBootLoaderPath);

                // Without the product directory or Preboot.efi there is nothing to install, so the
                // method returns false. finally still unmounts B:.
                if (!DirInfoBootLoader.Exists)
                {
                    String ErrMsg = "Failed to locate AlmeZo dir in EFI partition - " + EFIBootLoaderPath;
                    Console.WriteLine(ErrMsg);
                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, ErrMsg);
                    return false;
                }

                FileInfo FileInfoPreboot = new FileInfo(Path.Combine(EFIBootLoaderPath, "Preboot.efi"));

                if (!FileInfoPreboot.Exists)
                {
                    String ErrMsg = "Master copy of AlmeZo Preboot.efi is not found in EFI partition - " + FileInfoPreboot.FullName;
                    Console.WriteLine(ErrMsg);
                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, ErrMsg);
                    return false;
                }

                // Get MS Boot loaders
                FileInfo FileInfoMSBootMgrW8 = new FileInfo(Path.Combine(@"B:\EFI\Microsoft\Boot", "bootmgfw.efi"));
                FileInfo FileInfoMSBootW8 = new FileInfo(Path.Combine(@"B:\EFI\Boot", "bootx64.efi"));
                // On a 32-bit UEFI system the fallback loader is bootia32.efi. If neither file
                // exists, ReadAllBytes below throws and the method returns false.
                if (!FileInfoMSBootW8.Exists) {
                     _ootx64EFI = "_ootia32.efi";
                     FileInfoMSBootW8 = new FileInfo(Path.Combine(@"B:\EFI\Boot", "bootia32.efi"));
                     if (FileInfoMSBootW8.Exists) {
                         CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "is x86 UEFI");
                     }
                }


                byte[] PrebootData = File.ReadAllBytes(FileInfoPreboot.FullName);
                byte[] MSBootMgrW8Data = File.ReadAllBytes(FileInfoMSBootMgrW8.FullName);
                byte[] MSBootW8Data = File.ReadAllBytes(FileInfoMSBootW8.FullName);

                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "preboot file:" + FileInfoPreboot.FullName + "size: " + FileInfoPreboot.Length);
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "msBoot  file:" + FileInfoMSBootMgrW8.FullName + "size: " + FileInfoMSBootMgrW8.Length);
                MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "msBootx file:" + FileInfoMSBootW8.FullName + "size: " + FileInfoMSBootW8.Length);

                byte[] hash1 = TMCommon.Cryptography.Cryptography.Sha256(PrebootData);
                byte[] hash2 = TMCommon.Cryptography.Cryptography.Sha256(MSBootMgrW8Data);
                byte[] hash3 = TMCommon.Cryptography.Cryptography.Sha256(MSBootW8Data);

                // Each flag becomes true when any of the 32 hash bytes differs, so a loader
                // already replaced by Preboot.efi is left alone on later runs and its backup is
                // not overwritten.
                bool flag1 = false, flag2 = false;
                for (int i = 0; i < hash1.Length; i++) { 
                    if (hash1[i] != hash2[i]) flag1 = true; 
                    if (hash1[i] != hash3[i]) flag2 = true; 
                }

                if (flag1)
                {
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "UEFI boot repair needed! Replacing MSBoot file: " + FileInfoMSBootMgrW8.Name);
                    // The original is copied to its backup before being overwritten, so the
                    // Windows loader is kept beside Preboot.efi.
                    FileInfoMSBootMgrW8.CopyTo(Path.Combine(@"B:\EFI\Microsoft\Boot", "_ootmgfw.efi"), true);
                    FileInfoPreboot.CopyTo(FileInfoMSBootMgrW8.FullName, true);
                }

                if (flag2) {
                    MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "UEFI boot repair needed! Replacing MSBoot file: " + FileInfoMSBootW8.Name);
                    FileInfoMSBootW8.CopyTo(Path.Combine(@"B:\EFI\Boot", _ootx64EFI), true);
                    FileInfoPreboot.CopyTo(FileInfoMSBootW8.FullName, true);
                }

                Console.WriteLine("Sucessful");
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "UEFI boot repair Sucessful");
                bRetVal = true;

                // Copy the Preboot.efi exit log to the log path, whether a repair was necessary or not.
                FileInfo FileInfoDEBUGlog = new FileInfo(Path.Combine(@"B:", "DEBUG.log"));
                // The log is copied whether or not a repair happened, then deleted from the
                // partition.
                if (FileInfoDEBUGlog.Exists)
                {
                    TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "UEFI log file exists, copy and delete.");
                    string logPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    logPath += "\\log\\DEBUG.log";
                    FileInfoDEBUGlog.CopyTo(logPath, true);
                    FileInfoDEBUGlog.Delete();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, ex.ToString());
                bRetVal = false;
            }
            finally
            {
                // mountvol /d unmounts B: even after an error. The same ProcessStartInfo is
                // reused, so UseShellExecute stays false.
                System.GC.Collect();
                psi.Arguments = "B: /d";
                psi.CreateNoWindow = true;
                psi.FileName = System.IO.Path.Combine(system32Path, "mountvol");
                psi.ErrorDialog = false;
                p.StartInfo = psi;
                p.Start();
                p.WaitForExit();
            }
            TMCommon.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL, "UEFIBootUpdate() out");
            return bRetVal;
        }
        // Start WMI for listening the event of changing the TimeZoneInfo
        private void WmiEventHandler(object sender, EventArrivedEventArgs e)
        {
            // Event handler for the time-zone registry watcher. It clears cached culture and
            // time-zone data so TimeZone.CurrentTimeZone reads the new setting, then sends the
            // whole-hours UTC offset to the driver.
            try
            {
	            CultureInfo.CurrentCulture.ClearCachedData();
                int newValue = TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).Hours;
                DrAService.SetTimeZone(newValue);
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL, string.Format("WmiEventHandler(): update the TimeZone offset {0} to ScratchSpace.", newValue));
            }
            catch (Exception ex)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL, "WmiEventHandler(): Failed to update the TimeZone offset to ScratchSpace with Exception: " + ex);
            }
        }

        /// <summary>
        /// Connects to the local root\default WMI namespace and creates a watcher for changes to
        /// the TimeZoneInformation key under HKLM, attaching WmiEventHandler. It does not start the
        /// watcher; OnStartImpl calls Start. On failure WMIWatcher stays null.
        /// </summary>
        private void WMIEventWatcherAsync()
        {
            MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                "WMIEventWatcherAsync() start to registry the change event of TimeZoneInfo");
            try
            {
                string host = "localhost";

                ManagementScope theScope = new ManagementScope(string.Format("\\\\{0}\\root\\default", host), null);
                theScope.Connect();

                // Backslashes in KeyPath are doubled because WQL string literals treat the
                // backslash as an escape character.
                string query = "SELECT * FROM RegistryKeyChangeEvent WHERE Hive='HKEY_LOCAL_MACHINE' AND " + @"KeyPath='SYSTEM\\CurrentControlSet\\Control\\TimeZoneInformation'";

                WMIWatcher = new ManagementEventWatcher(theScope, new EventQuery(query));
                WMIWatcher.EventArrived += new EventArrivedEventHandler(WmiEventHandler);
            }
            catch (Exception ex)
            {
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.LOG_LEVEL_CRITICAL,
                    "WMIEventWatcherAsync() Failed to register the change event of TimeZoneInfo with Exception: " + ex);
            }
        }
        // End WMI

        /// <summary>
        /// This function is speed up the first sync time of the checkbot and FDE service.
        /// It only works for system disk.
        /// </summary>

        private int WriteTestSectorForSystemDisk()
        {
            // Writes a test sector to each attached known software system disk that has a scratch
            // space. Returns 0 on success, the first non-zero native result, or -1 when the table
            // is empty or no such disk exists.
            using (TMCommon.MALog malog = new CydaNia.MALog())
            {
                int ret = -1;

                if (_knownDiskTable == null || _knownDiskTable.Count == 0)
                {
                    malog.Error("_knownDiskTable is empty. Cannot write test sector for the system disk.");
                    return ret;
                }

                int diskIndex = 0;
                for (int i = 0; i < _knownDiskTable.Count; i++)
                {
                    diskIndex = 0;
                    TMCommon.LanraLio.DiskProperty currentDisk = TMCommon.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(_knownDiskTable[i].DiskID, _detectDiskTable);
                    if (currentDisk != null &&
                        currentDisk.Encryption == TMCommon.LanraLio.DiskEncryption.Software &&
                        currentDisk.ScratchSpace != TMCommon.LanraLio.DiskScratchSpace.None &&
                        currentDisk.Role == TMCommon.LanraLio.DiskRole.System)
                    {
                        // A disk whose index cannot be parsed is skipped, which leaves ret
                        // unchanged.
                        if (!Int32.TryParse(currentDisk.DiskIndex, out diskIndex))
                        {
                            malog.Error(string.Format("Invalid DiskIndex. Failed to convert DiskIndex {0} to Int.", currentDisk.DiskIndex));
                            continue;
                        }

                        MATrace.WriteLine("write test sector to system disk " + diskIndex);
                        ret = WriteTestSector(diskIndex);
                        if (ret != 0)
                        {
                            malog.Error("Fail to write test sector in disk(" + diskIndex + ")  rtv: " + ret);
                            return ret;
                        }

                        malog.Info(string.Format("Successfully write test sector to disk {0}.", currentDisk.DiskID));
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Runs post-update actions stored in the server data. First, the first InstallSystemDisk
        /// action is run: on success it is removed, on failure disk requests are disabled. Then the
        /// list is walked backwards: ReAuthorTestSectors is removed when the test sector write
        /// succeeds, and unknown types are logged and kept. The remaining list is saved back, and
        /// the scratch space is written only if some action completed.
        /// </summary>
        private void HandlePostUpdateActions()
        {
            using (TMCommon.MALog malog = new TMCommon.MALog())
            {
                IList<TMCommon.Actions.PostUpdateAction> postUpdateActionList = _serverComm.GetActions();
                if (postUpdateActionList.Count > 0)
                {
                    malog.Info("Has post update actions");
                    bool isCurrentActionsComplete = false;
                    int ret = 0;

                    foreach (TMCommon.Actions.PostUpdateAction actionItem in postUpdateActionList)
                    {
                        ret = 0;
                        if (actionItem.type == TMCommon.Actions.PostUpdateType.InstallSystemDisk)
                        { 
                            // install system disk to ps after upgrade
                            malog.Info("First Handle PostUpdateType.InstallSystemDisk...");
                            // Succeeds (1) only when no disk is known yet, which is the state
                            // right after an upgrade.
                            ret = CheckEmptyKnownDiskTable();
                            if (ret == 1)
                            {
                                malog.Info("Install the system disk to server successfully. Post update action is removed.");
                                // Removing from the list inside foreach is followed at once by
                                // break, so the enumerator is never advanced over a changed list.
                                postUpdateActionList.Remove(actionItem);
                                isCurrentActionsComplete = true;
                                break;
                            }
                            else
                            {
                                _bEnableMoveDisk = false;
                                malog.Error("Failed to install system disk to server after upgrading FDE to 6.0, and then the function of requesting disk is disabled.");
                                break;
                            }
                        }
                    }

                    malog.Debug("curretn action count = " + postUpdateActionList.Count);
                    // Walks backwards so RemoveAt(i) does not shift entries still to be visited.
                    for (int i = postUpdateActionList.Count - 1; i > -1; i--)
                    {
                        ret = -1;
                        TMCommon.Actions.PostUpdateAction actionItem = postUpdateActionList[i];
                        switch (actionItem.type)
                        {
                            case TMCommon.Actions.PostUpdateType.InstallSystemDisk:
                                // Already handled in the first pass; a failed install stays in the
                                // list for the next start.
                                continue;
                            case TMCommon.Actions.PostUpdateType.ReAuthorTestSectors:
                                malog.Info("Handle PostUpdateType.ReAuthorTestSectors...");
                                ret = WriteTestSectorForSystemDisk();
                                if (ret == 0)
                                {
                                    malog.Info("Write test sector for the system disk successfully. Post update action is removed.");
                                    postUpdateActionList.RemoveAt(i);
                                    isCurrentActionsComplete = true;
                                    continue;
                                }
                                else
                                {
                                    malog.Error("Failed to write test sector for the system disk.");
                                }
                                break;
                            default:
                                malog.Error("Undifined post update action! type:" + actionItem.type + " details: " + (string.IsNullOrEmpty(actionItem.details) ? string.Empty : actionItem.details));
                                break;
                        }
                    }

                    malog.Info("Last post update action count = " + postUpdateActionList.Count);
                    // Failed actions stay in the list and are retried on the next start.
                    _serverComm.SetActions(postUpdateActionList);

                    if (isCurrentActionsComplete)
                    {
                        malog.Info("Scratch space is updated for these post update actions." + postUpdateActionList.Count);
                        _scratchspace.ServerData = this._serverComm.GetServerData;
                    }
                }
                else
                {
                    malog.Info("No post update actions");
                }
            }
        }

        /// <summary>
        /// Only the single character "1" grants access.
        /// </summary>
        private bool CanAccess(string strVale)
        {
            if ("1" == strVale)
            {
                return true;
            }
            return false;
        }
        //
        // [Because there is no owner concept of disk encryption status registry]
        // We will erase all registries when this windows app is started.
        // And then set all registries later.
        //
        private void CleanRegistryForEncryptionStatus()
        {
            // Deletes the per-disk status values numbered 01 through 32 under the product key. The
            // false argument ignores values that are missing. Failures are logged.
            using (TMCommon.MALog malog = new TMCommon.MALog())
            {
                try
                {
                    Microsoft.Win32.RegistryKey keyVELNENORRootKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                        CydaNia.ProductInfo.VELNENOR_REG_SUB_KEY_ROOT, true);
                    if (keyVELNENORRootKey == null)
                    {
                        malog.Info("keyVELNENORRootKey == null");
                    }
                    else
                    {
                        malog.Info("keyVELNENORRootKey != null");

                        for (int i = 1; i <= 32; ++i)
                        {
                            // D2 pads to two digits; for example, i = 3 gives the suffix "03".
                            keyVELNENORRootKey.DeleteValue(CydaNia.ProductInfo.VELNENOR_REG_ENCRYPTION_STATUS + string.Format("{0:D2}", i), false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    malog.Info("UpdateRegistryForEncryptionStatus exception: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Writes one disk's status as a multi-string value named with the status prefix and the
        /// disk number. Each part except the last ends with "|", and a hardware disk gets a fourth
        /// entry with a hardware label. Returns 1 when written and -1 on an exception.
        /// </summary>
        private int UpdateRegistryForEncryptionStatus(String strDiskNumber, String strDiskSize, String strActionStatus, bool bIsHardware)
        {
            using (TMCommon.MALog malog = new TMCommon.MALog())
            {
                try
                {
                    Microsoft.Win32.RegistryKey keyVELNENORRootKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                        CydaNia.ProductInfo.VELNENOR_REG_SUB_KEY_ROOT, true);
                    if (keyVELNENORRootKey == null)
                    {
                        malog.Info("keyVELNENORRootKey == null");
                    }
                    else
                    {
                        malog.Info("keyVELNENORRootKey != null");
                    }

                    if (keyVELNENORRootKey != null)
                    {    
                        string[] testValue;
                        if (bIsHardware)
                        {
                            // For example, disk "03" on a SED produces four strings: "03|", the
                            // size text plus "|", the status text plus "|", and the hardware
                            // label.
                            testValue = new string[] { strDiskNumber + "|", strDiskSize + "|", strActionStatus + "|", RecoveryUI.Properties.Resources.DiskProgress_UpdateDisk_Hardware_Label };
                        }
                        else
                        {
                            testValue = new string[] { strDiskNumber + "|", strDiskSize + "|", strActionStatus };
                        }
                        keyVELNENORRootKey.SetValue(CydaNia.ProductInfo.VELNENOR_REG_ENCRYPTION_STATUS + strDiskNumber, testValue, Microsoft.Win32.RegistryValueKind.MultiString);

                        keyVELNENORRootKey.Flush();
                        keyVELNENORRootKey.Close();
                        return 1;
                    }
                    keyVELNENORRootKey.Flush();
                    keyVELNENORRootKey.Close();
                    malog.Info("Set regfistry " + CydaNia.ProductInfo.VELNENOR_REG_SUB_KEY_ROOT + " failed. ");
                    return 0;
                }
                catch (Exception ex)
                {
                    malog.Info("UpdateRegistryForEncryptionStatus exception: " + ex.ToString());
                    return -1;
                }
            }
        }

        /// <summary>
        /// Maps an encryption status to its localized display text. NotEncrypted and any status not
        /// listed show the encrypting text, and None shows the "others" owner label.
        /// </summary>
        private static String GetEncryptStatusString(TMCommon.LanraLio.DiskEncryptionStatus diskUpdate)
        {
            string sDiskEncryptingStatus = diskUpdate.Encrypting.ToString();
            switch (diskUpdate.Encrypting)
            {
                case CydaNia.EncryptionStatus.None:
                    {
                        sDiskEncryptingStatus = RecoveryUI.Properties.Resources.DiskSelection_DiskOwner_Others;
                        break;
                    }
                case CydaNia.EncryptionStatus.Orphan:
                    {
                        sDiskEncryptingStatus = RecoveryUI.Properties.Resources.DiskSelection_DiskOwner_Orphan;
                        break;
                    }
                case CydaNia.EncryptionStatus.Decrypting:
                    {
                        sDiskEncryptingStatus = RecoveryUI.Properties.Resources.DiskProgress_UpdateDisk_Decrypting;
                        break;
                    }
                case CydaNia.EncryptionStatus.Decrypted:
                    {
                        sDiskEncryptingStatus = RecoveryUI.Properties.Resources.DiskProgress_UpdateDisk_Finished_decryption_;
                        break;
                    }
                case CydaNia.EncryptionStatus.Encrypted:
                    {
                        sDiskEncryptingStatus = RecoveryUI.Properties.Resources.DiskProgress_UpdateDisk_Finished_encryption_;
                        break;
                    }
                case CydaNia.EncryptionStatus.TakeNoAction:
                    {
                        sDiskEncryptingStatus = RecoveryUI.Properties.Resources.DiskProgress_UpdateDisk_Disabled_by_policy_;
                        break;
                    }
                case CydaNia.EncryptionStatus.NotEncrypted:
                default:
                    {
                        sDiskEncryptingStatus = RecoveryUI.Properties.Resources.DiskProgress_UpdateDisk_Encrypting;
                        break;
                    }
            }

            return sDiskEncryptingStatus;
        }

        /// <summary>
        /// Converts the disk size from bytes to whole gigabytes by dividing by 1073741824 (2^30)
        /// and rounding halves away from zero, then formats it with the localized GB pattern. For
        /// example, 500107862016 bytes is about 465.76, shown as 466.
        /// </summary>
        private String GetDiskSizeString(TMCommon.LanraLio.DiskEncryptionStatus statusByDiskName)
        {
            ulong diskSizeValueInGB = 0;
            double dDiskSizeValueInGB = 0;
            try
            {
                // Filter the device to get only the highest max hard drive value ...
                dDiskSizeValueInGB = System.Math.Round((float)statusByDiskName.DiskSize / 1073741824.0f, MidpointRounding.AwayFromZero);
                diskSizeValueInGB = (ulong)dDiskSizeValueInGB;
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_ERROR, "Status.DiskSize: " + statusByDiskName.DiskSize + " convert to GB: " + dDiskSizeValueInGB);
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LOG_LEVEL_ERROR, "GetDiskSizeString exception: " + e.ToString());
            }

            return String.Format(RecoveryUI.Properties.Resources.DiskSelection_DiskSize_UnitGB, diskSizeValueInGB);
        }

        /// <summary>
        /// Orphan disks show the orphan label. A disk this device owns, with a status other than
        /// None, shows its status plus the encrypted percentage, capped at 100%. Every other disk
        /// shows the "others" label. For example, 250 of 1000 bytes encrypted gives "&lt;status&gt;
        /// (25.00%)".
        /// </summary>
        private String GetActionStatusString(TMCommon.LanraLio.DiskEncryptionStatus status)
        {
            if (status.Encrypting == TMCommon.EncryptionStatus.Orphan)
            {
                return RecoveryUI.Properties.Resources.DiskSelection_DiskOwner_Orphan;
            }
            else if (TMCommon.LanraLio.DiskPropertyUtil.IsMineByDiskName(status.DiskName, _knownDiskTable)
                && status.Encrypting != TMCommon.EncryptionStatus.None)
            {
                double percentage = ((double)status.EncryptedSize) / ((double)(status.DiskSize));
                if (percentage > 1)
                {
                    percentage = 1;
                }
                return String.Format("{0} ({1})", GetEncryptStatusString(status), string.Format("{0:0.00}%", (double)(100 * percentage)));
            }
            return RecoveryUI.Properties.Resources.DiskSelection_DiskOwner_Others;
        }

        /// <summary>
        /// Rewrites the per-disk status values in the registry from the engine's status array. All
        /// 32 slots are cleared first, then slot i (from 01) is written for array entry i-1. Does
        /// nothing while the engine does not exist.
        /// </summary>
        private void SyncEncryptStatusToRegistry()
        {
            using (TMCommon.MALog malog = new TMCommon.MALog())
            {
                try
                {
                    if (_fullDiskEncr == null)
                    {
                        malog.Info("_fullDiskEncr is null");
                        return;
                    }

                    TMCommon.LanraLio.DiskEncryptionStatus[] diskArray = _fullDiskEncr.GetDiskStatus();

                    int i = 0;
                    TMCommon.LanraLio.DiskEncryptionStatus diskUpdate;

                    string sDiskEncryptionStatus = string.Empty;
                    string sDiskSizeStatus = string.Empty;

                    // Erase all registries at the begining.
                    this.CleanRegistryForEncryptionStatus();
                    for (i = 1; i <= diskArray.Length; ++i)
                    {
                        diskUpdate = diskArray[i - 1];
                        // Waits in 500 ms steps until the entry has a DiskName, since the size and
                        // owner lookups need it.
                        while (String.IsNullOrEmpty(diskUpdate.DiskName))
                        {
                            malog.Info("Sleep 500");
                            Thread.Sleep(500);
                        }

                        // Write the information of the disk (whose owner may be others) to the registry
                        // Get the information by DiskName instead of i(i = 1, diskArray.Length)
                        TMCommon.LanraLio.DiskEncryptionStatus statusByDiskName = TMCommon.LanraLio.DiskPropertyUtil.GetDiskStatusByDiskName(diskUpdate.DiskName, diskArray);

                        sDiskSizeStatus = GetDiskSizeString(statusByDiskName);
                        sDiskEncryptionStatus = GetActionStatusString(diskUpdate);

                        malog.Info("Disk Number = " + string.Format("{0:D2}", i));
                        malog.Info("Disk Size = " + sDiskSizeStatus);
                        malog.Info("Action Status = " + sDiskEncryptionStatus);
                        malog.Info("DiskStatus.IsHardware = " + diskUpdate.IsHardware);

                        UpdateRegistryForEncryptionStatus(string.Format("{0:D2}", i), sDiskSizeStatus, sDiskEncryptionStatus, diskUpdate.IsHardware);
                    }
                }
                catch (Exception ex)
                {
                    malog.Info("SyncEncryptStatusToRegistry exception: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Standard component disposal, then the base service cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the service name the service control manager uses.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "DrAService";
        }

        /// <summary>
        /// Values match the native IsUEFISystem result: 1 is UEFI.
        /// </summary>
        public enum BootMode
        {
            Legacy = 0,
            UEFI = 1,
        }

        /// <summary>
        /// Values returned by the native disk type query. RecoverGptPartition goes on only for the
        /// two GPT kinds.
        /// </summary>
        public enum DiskType
        {
            MbrShort = 0,
            MbrFull = 1,
            GptShort = 2,
            GptFull = 3,
        }

        /// <summary>
        /// Cast from the native move/provision checks in CanMoveDisk; only IsFDE_This_Version
        /// allows a disk to be requested.
        /// </summary>
        public enum eMoveOrProvisionCheckResult
        {
            NeedToCheckInFurther = 0,
            IsFDE_This_Version = 1,
            IsFDE_Old_Version = 2,
        }
    }
}
