/*
 * Declares entry points in two native libraries for disk queries, encryption state, provisioning,
 * preboot install and scratch-space wiping, and wraps them so calls happen one at a time. Native
 * holds the raw P/Invoke declarations; ScratchSpaceLib holds static methods that take a lock on
 * ScratchSpaceLockObject, call the matching Native method and return its result unchanged. The
 * lock is held for the whole native call, so a long install or decrypt blocks every other wrapper
 * call from any thread until it returns. Return codes are passed through untouched, and their
 * meaning is left to callers. All entry points but DataDiskIsInstalled have a wrapper here.
 */
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;

namespace RecoveryUI
{
	public class Native
	{
		/// <summary>
		/// Library names carry no extension, so the runtime adds the platform's library suffix when
		/// probing for the file.
		/// </summary>
		const string  ScratchSpaceLib = "scratchspace";
		const string  DriveTrustLib = "drivetrust";
		
		/// <summary>
		/// String parameters without MarshalAs still go out as ANSI strings, the default character
		/// set for DllImport, the same as the LPStr ones below.
		/// </summary>
		[DllImport(ScratchSpaceLib)]
		public static extern ulong DiskSize(string disk);
		[DllImport(ScratchSpaceLib)]
		public static extern ulong DiskEncryptionAmount(string disk);
		[DllImport(ScratchSpaceLib)]
		public static extern int ScratchEncryptionType(string disk);
		[DllImport(ScratchSpaceLib)]
		public static extern int ScratchEncryptionAction(string disk);
		[DllImport(ScratchSpaceLib)]
		public static extern int IsFIPSForced(string disk);
		[DllImport(ScratchSpaceLib)]
		public static extern int IsFIPSForcedHardware();
		[DllImport(ScratchSpaceLib)]
		public static extern void DecryptDiskTearDown();
		/// <summary>
		/// type, action and encryptSize are passed by reference, so values the native code writes
		/// into them show up in the caller's variables; the ulong result is a separate return
		/// value.
		/// </summary>
		[DllImport(ScratchSpaceLib)]
		public static extern ulong DecryptDiskWithMAed(
			[MarshalAs(UnmanagedType.LPStr)]string MAed,
			[MarshalAs(UnmanagedType.LPStr)]string OrignalDisk,
			ref int type,
			ref int action,
			ref ulong encryptSize);
		[DllImport(ScratchSpaceLib)]
		public static extern int SetScratchEncryptionAction(
			[MarshalAs(UnmanagedType.LPStr)]string disk,
			int EncryptionAction);
		[DllImport(ScratchSpaceLib)]
		public static extern int IsSoftware();

		[DllImport(ScratchSpaceLib)]
		public static extern int RestoreOriginalMBR(
			[MarshalAs(UnmanagedType.LPStr)]string disk);

		[DllImport(ScratchSpaceLib)]
		public static extern int ClearAuthFlagDev(
			[MarshalAs(UnmanagedType.LPStr)]string disk);
		[DllImport(ScratchSpaceLib)]
		public static extern int DelDEKDev(
			[MarshalAs(UnmanagedType.LPStr)]string disk);
		[DllImport(ScratchSpaceLib)]
		public static extern int ProvisionDiskWithoutDriver(
					[MarshalAs(UnmanagedType.LPStr)]string device,
			[MarshalAs(UnmanagedType.LPStr)]string groupGuid,
			[MarshalAs(UnmanagedType.LPStr)]string deviceID,
			[MarshalAs(UnmanagedType.LPStr)]string diskID,
			[MarshalAs(UnmanagedType.LPStr)]string DEK,
			int sizeOfDEK,
			int encryptionStatus,
			int encryptionType,
			int enableBypass,
			int enableFips);

        /// <summary>
        /// A C# bool is marshalled by default as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport(DriveTrustLib)]
		public static extern int DTLInstallToDisk(
			[MarshalAs(UnmanagedType.LPStr)]string prebootImageFile,
			[MarshalAs(UnmanagedType.LPStr)]string diskSN,
			bool bSystemDisk);
        /// <summary>
        /// SizeParamIndex = 2 names dataSize as the element count of data, so callers pass
        /// data.Length or a smaller count.
        /// </summary>
        [DllImport(ScratchSpaceLib)]
        public static extern int WriteDriveFileToDisk(
			[MarshalAs(UnmanagedType.LPStr)]string file,
			[MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)]byte[] data,
			int dataSize,
			[MarshalAs(UnmanagedType.LPStr)]string diskSN);

		[DllImport(ScratchSpaceLib)]
		public static extern int WipeShortScratchSpace(
			[MarshalAs(UnmanagedType.LPStr)]string devicePath
		);


		[DllImport(DriveTrustLib)]
		public static extern int DTLUnInstallToDisk(
			[MarshalAs(UnmanagedType.LPStr)]string diskSN);
		[DllImport(DriveTrustLib)]
		public static extern int LanraLioLoginToDisk(
			[MarshalAs(UnmanagedType.LPStr)]string diskSN);
		/// <summary>
		/// Declared without a ScratchSpaceLib wrapper, so calls to it are not serialised by
		/// ScratchSpaceLockObject.
		/// </summary>
		[DllImport(DriveTrustLib)]
		public static extern int DataDiskIsInstalled(
			[MarshalAs(UnmanagedType.LPStr)]string diskSN);
		[DllImport(ScratchSpaceLib)]
		public static extern int CheckSoftwareEncryption(
			[MarshalAs(UnmanagedType.LPStr)]string devicePath);
		[DllImport(ScratchSpaceLib)]
		public static extern int CheckIsGPT(
			[MarshalAs(UnmanagedType.LPStr)]string devicePath);
		[DllImport(ScratchSpaceLib)]
		public static extern int UnprovisionGPTdisk(
			[MarshalAs(UnmanagedType.LPStr)]string devicePath);
		/// <summary>
		/// A byte array is blittable and pinned during the call, so the native code fills buffer in
		/// place; bufLen tells it how many bytes it may use.
		/// </summary>
		[DllImport(ScratchSpaceLib)]
		public static extern int GetGroupGUID(byte[] buffer, int bufLen,
			[MarshalAs(UnmanagedType.LPStr)]string devicePath);
		[DllImport(DriveTrustLib)]
		public static extern int IsHardwareEnabled(
			[MarshalAs(UnmanagedType.LPStr)]string diskSN);
	}

	/// <summary>
	/// Monitor-based locks are re-entrant, so a thread already holding ScratchSpaceLockObject can
	/// call these wrappers again without deadlocking; other threads wait.
	/// </summary>
	public static class ScratchSpaceLib
	{
		// These need to be protected by critical regions.
		
		 public static int ClearAuthFlagDev(string disk)
		{
			// The lock is released on leaving the block even when the native call throws, for
			// example DllNotFoundException or EntryPointNotFoundException.
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int val = Native.ClearAuthFlagDev(disk);
				return val;
			}
		}

		/// <summary>
		/// The wrapper name drops the Dev suffix of the native entry point it calls.
		/// </summary>
		public static int DelDEK(string disk)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int val = Native.DelDEKDev(disk);
				return val;
			}
		}
		public static ulong DiskSize(string disk)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				ulong diskSize = Native.DiskSize(disk);
				return diskSize;
			}
		}
		public static ulong DiskEncryptionAmount(string disk)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				ulong encryptedAmount = Native.DiskEncryptionAmount(disk);
				return encryptedAmount;
			}
		}
		public static int ScratchEncryptionType(string disk)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int encType = Native.ScratchEncryptionType(disk);
				return encType;
			}
		}
		public static int ScratchEncryptionAction(string disk)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int type = Native.ScratchEncryptionAction(disk);
				return type;
			}
		}
		public static int IsFIPSForced(string disk)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int forceFips = Native.IsFIPSForced(disk);
				return forceFips;
			}
		}
		public static int IsFIPSForcedHardware()
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int forceFipsH = Native.IsFIPSForcedHardware();
				return forceFipsH;
			}
		}
		public static void DecryptDiskTearDown()
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				Native.DecryptDiskTearDown();
			}
		}
		/// <summary>
		/// The ref parameters are passed straight through, so the native outputs reach the caller's
		/// variables while the lock is still held.
		/// </summary>
		public static ulong DecryptDiskWithMAed(string MAed, string OrignalDisk, 
			ref int type, ref int action, ref ulong encryptSize)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				ulong val = Native.DecryptDiskWithMAed(MAed, OrignalDisk, ref type, 
				    ref action, ref encryptSize);
				return val;
			}
		}
		public static int SetScratchEncryptionAction(string disk, int EncryptionAction)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int val = Native.SetScratchEncryptionAction(disk, EncryptionAction);
				return val;
			}
		}
		public static int IsSoftware()
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int software = Native.IsSoftware();
				return software;
			}
		}
		public static int RestoreOriginalMBR(string disk)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int val = Native.RestoreOriginalMBR(disk);
				return val;
			}
		}
		public static int ProvisionDiskWithoutDriver(
			string device,
			string groupGuid,
			string deviceID,
			string diskID,
			string DEK,
			int sizeOfDEK,
			int encryptionStatus,
			int encryptionType,
			int enableBypass,
			int enableFips)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int ret = Native.ProvisionDiskWithoutDriver(
				  device, 
				  groupGuid, 
				  deviceID,
				  diskID,
				  DEK, 
				  sizeOfDEK, 
				  encryptionStatus, 
				  encryptionType,
				  enableBypass,
				  enableFips);
				return ret;
			}
		}
		/// <summary>
		/// The preboot install runs inside the same lock as the scratch-space calls, so the two
		/// libraries are never entered at the same time through these wrappers.
		/// </summary>
		public static int DTLInstallToDisk(
			string prebootImageFile,
			string diskSN,
			bool bSystemDisk)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				return Native.DTLInstallToDisk(prebootImageFile, diskSN, bSystemDisk);
			}
		}
		/// <summary>
		/// data is handed over as is and is not copied, and dataSize gives the count the native
		/// side is told to use.
		/// </summary>
		public static int WriteDriveFileToDisk(string file, byte[] data, int dataSize, string diskSN)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				return Native.WriteDriveFileToDisk(file, data, dataSize, diskSN);
			}
		}
		public static int WipeShortScratchSpace(string devicePath)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				return Native.WipeShortScratchSpace(devicePath);
			}
		}

		/// <summary>
		/// Takes a serial number where the native entry point calls it diskSN; the string is passed
		/// through unchanged.
		/// </summary>
		public static int DTLUnInstallToDisk(string serialNumber)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				return Native.DTLUnInstallToDisk(serialNumber);
			}
		}
		public static int LanraLioLoginToDisk(string serialNumber)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				return Native.LanraLioLoginToDisk(serialNumber);
			}
		}
		public static int CheckSoftwareEncryption(string devicePath)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				return Native.CheckSoftwareEncryption(devicePath);
			}
		}
		public static int CheckIsGPT(string devicePath)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				return Native.CheckIsGPT(devicePath);
			}
		}
		public static int UnprovisionGPTdisk(string devicePath)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				return Native.UnprovisionGPTdisk(devicePath);
			}
		}
		/// <summary>
		/// The caller owns buffer and must size it for bufLen bytes; the result lands in that array
		/// after the lock is released.
		/// </summary>
		public static int GetGroupGUID(byte[] buffer, int bufLen, string devicePath)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				return Native.GetGroupGUID(buffer, bufLen, devicePath);
			}
		}
		public static int IsHardwareEnabled(string diskSN)
		{
			lock (LanraLio.LanraLioScratchSpace.ScratchSpaceLockObject)
			{
				int val = Native.IsHardwareEnabled(diskSN);
				return val;
			}
		}
	}
}
