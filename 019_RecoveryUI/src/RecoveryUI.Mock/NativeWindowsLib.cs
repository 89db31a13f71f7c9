/*
 * Declares static P/Invoke bindings so managed code can call exports of two native libraries; each
 * method maps to the export of the same name, and the class keeps no state.
 */
using System;
using System.Runtime.InteropServices;

namespace RecoveryUI
{
    class NativeWindowsLib
    {
        /// <summary>
        /// The DLLs are loaded only on the first call, so a missing one raises DllNotFoundException
        /// at that call, not at startup.
        /// </summary>
        private const string SCRATCHSPACEDLL = "drsp.dll";
        private const string DRDTLDLL = "DRDTL.dll";

        /// <summary>
        /// With CharSet.Ansi, string arguments are marshaled as null-terminated single-byte
        /// strings.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi)]
        public static extern int CheckMoveProvissionSystemDisk(string device);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi)]
        public static extern int CheckMoveProvissionDataDisk(string device);
        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi)]
        public static extern int CheckMoveProvissionDataDiskForGPT(string device);
        /// <summary>
        /// A bool return or parameter is marshaled by default as a four-byte Win32 BOOL, nonzero
        /// meaning true.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi)]
        public static extern bool CanFindAllSignatureForNTFS_FAT(int diskID);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi)]
        public static extern int GetForceFipsFlag(int Disk);

        /// <summary>
        /// The byte array is passed as a pointer to the caller's buffer, so BufferSize must not
        /// exceed its length.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi)]
        public static extern int ReadDTFileByID(string file, byte[] Buffer, int BufferSize, int diskID);
        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi)]
        public static extern int WriteDTFileByID(string file, byte[] Buffer, int BufferSize, int diskID);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi)]
        public static extern int ProvisionDiskWithoutDriver(string device, string groupGUID, string deviceID, string diskID, string DEK, int sizeOfDEK, int encryptionStatus, int encryptionType, bool enableBypass, int enableFips);
        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi)]
        public static extern int GetHaveSEDFlag(int Disk);
        [DllImport(SCRATCHSPACEDLL)]
        public static extern int IsFIPSGood();
        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Auto)]
        public static extern int SetHaveSED(int disk, byte Have_SED);

        [DllImport(DRDTLDLL)]
        public static extern int DTLInstallByID(int DiskIndex, bool bSystemDisk);
    }
}
