namespace LanraLio
{
    using System;
    using System.Runtime.InteropServices;

    /// <description>
    /// An interface to unmanaged code
    /// </description>
    public class Native
    {
        public const string SCRATCHSPACEDLL = @"drsp.dll";
        public const string SOFTWAREINSTALLDLL = @"FDEInstall.dll";
        public const string DRDTLDLL = @"DRDTL.dll";

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int InstallFDEForUEFI(
            [MarshalAs(UnmanagedType.LPTStr)] string UEFIBoot,
            [MarshalAs(UnmanagedType.LPTStr)] string prebootImageFile,
            [MarshalAs(UnmanagedType.LPTStr)] string stage2Image,
            [MarshalAs(UnmanagedType.LPTStr)] string mbrImage,
            [MarshalAs(UnmanagedType.LPTStr)] string finalPrebootFile,
            byte[] key,
            UInt32 LengthOfKey,
            bool enableBypass,
            byte[] bootOption,
            UInt32 LengthOfBootOption);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int UpdateUEFIBootVars([MarshalAs(UnmanagedType.LPTStr)] string UEFIBootloader);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int IsUEFISystem();

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int CleanupUEFIBoot();

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int UninstallUEFIBoot();

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int ShouldRollbackWindowsBootManagerUEFIBoot();



        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int InstallPreboot(
            [MarshalAs(UnmanagedType.LPStr)]string prebootImageFile);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int InstallPrebootEx(
            [MarshalAs(UnmanagedType.LPStr)]string prebootImageFile,
            [MarshalAs(UnmanagedType.LPStr)]string SystemDriveSN);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int InstallSoftwarePreboot(
            [MarshalAs(UnmanagedType.LPTStr)] string prebootImageFile,
            [MarshalAs(UnmanagedType.LPTStr)] string stage2Image,
            [MarshalAs(UnmanagedType.LPTStr)] string mbrImage,
            [MarshalAs(UnmanagedType.LPTStr)] string finalPrebootFile,
            byte[] key,
            UInt32 LengthOfKey,
            bool enableBypass, 
            byte[] bootOption,
            UInt32 LengthOfBootOption);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int SetEncryptionType(
            [MarshalAs(UnmanagedType.I4)]int encryptionType);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int SetEncryptionStatus(
            [MarshalAs(UnmanagedType.I4)]int encryptionStatus);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int SetEncryptionStatus(
            [MarshalAs(UnmanagedType.I4)]
            int diskIndex,
            [MarshalAs(UnmanagedType.I4)]
            int encryptionStatus);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void SetNumLock(
            [MarshalAs(UnmanagedType.I4)]int encryptionStatus);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void SetEnableDebug([MarshalAs(UnmanagedType.I4)] int enabledDebug);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void SetEnableFips([MarshalAs(UnmanagedType.I4)] int enabledFips);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void SetDiskID([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] diskID);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int SetFramebuffer(
            [MarshalAs(UnmanagedType.I4)]int framebuffer);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void SetUnattendedBootFalg([MarshalAs(UnmanagedType.I4)] int unattendedBootFalgValue);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int UnInstallPreboot(
            [Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]byte[] magic);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int setIsHardwareRegistry(
            [MarshalAs(UnmanagedType.I4)]int isHardware);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int setHardwareSNRegistry([MarshalAs(UnmanagedType.LPArray)]byte[] DiskSN);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int setPrograms();

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Auto, SetLastError = false)]
        public static extern void SetTimeZone([MarshalAs(UnmanagedType.I4)]int timeZoneOffset);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int WriteDTFile(
            [MarshalAs(UnmanagedType.LPStr)] string file, 
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 256, ArraySubType = UnmanagedType.I1)]
            byte[] Data, 
            [MarshalAs(UnmanagedType.I4)] int DataSize);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int ProvisionDiskWithoutDriver(
            [MarshalAs(UnmanagedType.LPStr)]
            string device,
            [MarshalAs(UnmanagedType.LPStr)]
            string groupGUID,
            [MarshalAs(UnmanagedType.LPStr)]
            string deviceID,
            [MarshalAs(UnmanagedType.LPStr)]
            string diskID,
            [MarshalAs(UnmanagedType.LPStr)]
            string DEK,
            [MarshalAs(UnmanagedType.I4)]
            int sizeOfDEK,
            [MarshalAs(UnmanagedType.I4)]
            int encryptionStatus,
            [MarshalAs(UnmanagedType.I4)]
            int encryptionType,
            bool enableBypass,
            int enableFips);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int CheckMoveProvissionSystemDisk(
            [MarshalAs(UnmanagedType.LPStr)]
            string device);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int CheckMoveProvissionDataDisk(
            [MarshalAs(UnmanagedType.LPStr)]
            string device);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int CheckMoveProvissionDataDiskForGPT(
            [MarshalAs(UnmanagedType.LPStr)]
            string device);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern bool CanFindAllSignatureForNTFS_FAT(
            [MarshalAs(UnmanagedType.I4)]
            int diskID);

        [DllImport(SOFTWAREINSTALLDLL, EntryPoint = "WriteInstallXMLs", CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int WriteInstallData(
            byte[] Data,
            int DataSize,
            byte[] locale,
            int    localeLength,
            UInt32 keyboardMap,
            byte haveSED,
            byte[] devId,
            byte[] groupGuid);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int FindNumberOfDisks();

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int WipeShortScratchSpaceWithoutDriver(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int WipeSystemDisk(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int WipeShortScratchSpace(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int WipeDataDisk(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int RecoveryGPT(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int DriverUnLockKernel(
            int DiskIndex,
            [MarshalAs(UnmanagedType.LPStr)] string DeviceID);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int GetFDEDiksType(
            [MarshalAs(UnmanagedType.I4)]int disk);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern ulong CurrentDiskBFSC(
            [MarshalAs(UnmanagedType.I4)]int disk);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern ulong CurrentDiskStartEncryption(
            [MarshalAs(UnmanagedType.I4)]int disk);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int IsUninstallFlagSet(
            [MarshalAs(UnmanagedType.I4)]int disk);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int SetUninstallFlagSet(
            [MarshalAs(UnmanagedType.I4)]int Disk);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int EnableBypass();

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int DisableBypass();

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int IsBypassEnabled();

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int SetNoBackup(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(SCRATCHSPACEDLL, EntryPoint = "FindPrimaryDisk", SetLastError = false)]
        public static extern int SystemDiskIndex();

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int IsFDE50OrEariler(int PhysicalDiskNum);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int SetRestrictiveAccess(
            [MarshalAs(UnmanagedType.I4)]int Disk,
            bool bAllowAccess);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        public static extern int IsDriverRunning(
            [MarshalAs(UnmanagedType.I4)]int disk);

        [DllImport(DRDTLDLL, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsHardwareEnabled(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(DRDTLDLL, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsHardwareSupported(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(DRDTLDLL, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Is3rdPartyInstalledOnDisk(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(DRDTLDLL, SetLastError = false)]
        public static extern int GetIs3rdPartyInstalledOnDisk(uint diskIndex);

        [DllImport(DRDTLDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool HasFDESystemHardwareSignature(
            [MarshalAs(UnmanagedType.LPStr)]
            string device);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int ReadDTFileByID(
            [MarshalAs(UnmanagedType.LPStr)] string file,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            byte[] Buffer,
            [MarshalAs(UnmanagedType.I4)] int BufferSize,
            [MarshalAs(UnmanagedType.I4)] int diskID);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int WriteDTFileByID(
            [MarshalAs(UnmanagedType.LPStr)] string file,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] Buffer,
            [MarshalAs(UnmanagedType.I4)] int BufferSize,
            [MarshalAs(UnmanagedType.I4)] int diskID);

        [DllImport(SCRATCHSPACEDLL, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPrebootLocation(ref ulong prebootStart, ref ulong prebootLength);

        [DllImport(DRDTLDLL, SetLastError = false)]
        public static extern int DTLUnInstallByID(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(DRDTLDLL, SetLastError = false)]
        public static extern int LanraLioLoginByID(
            [MarshalAs(UnmanagedType.I4)]int diskIndex);

        [DllImport(DRDTLDLL, SetLastError = false)]
        public static extern int DTLInstallByID(
            [MarshalAs(UnmanagedType.I4)]int DiskIndex,
            [MarshalAs(UnmanagedType.I1)]bool bSystemDisk);

        [DllImport(DRDTLDLL, CharSet = CharSet.Ansi, SetLastError = false)]
        public static extern int DTLInstallPrebootByID(
            [MarshalAs(UnmanagedType.I4)]int DiskIndex,
            [MarshalAs(UnmanagedType.LPStr)]string PrebootImage,
            [MarshalAs(UnmanagedType.I1)]bool bSystemDisk);

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int BuildSEDPreboot(
            [MarshalAs(UnmanagedType.LPTStr)]string UEFIBoot,
            [MarshalAs(UnmanagedType.LPTStr)]string PrebootImage,
            [MarshalAs(UnmanagedType.LPTStr)]string SEDUefiPartition,
            [MarshalAs(UnmanagedType.LPTStr)]string MBRImage,
            [MarshalAs(UnmanagedType.LPTStr)]string FinalPrebootFile,
            [MarshalAs(UnmanagedType.I1)]bool bWriteFlag
            );
        

        [DllImport(SOFTWAREINSTALLDLL, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int InstallUEFISEDBootVars();

        // Errors of provisioning a disk that the disk's ErrorCode keeps (the service shows such a disk as
        // CachedEncryptionError instead of encrypting it).
        public enum ENUM_SCRATCH_SPACE_ACTION_ERROR_CODE
        {
            LACK_SCRRACH_SPACE_ERROR = -401,
        }

        public enum ENUM_SUBFUNCTION_ERROR
        {
            SUBFUNCTION_ERROR_DISK_BUSY = -501,
        }

        public enum ENUM_PARTITION_ERROR
        {
            ERROR_PARTITION_STATE = -601,
            ERROR_NO_PREBOOT_SPACE = -602,
        }
    }
}
