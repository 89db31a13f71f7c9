/*
 * Drives per-disk encryption and decryption through native calls into drsp.dll, running one
 * low-priority worker thread per detected disk and publishing progress in a shared
 * DiskEncryptionStatus array that GetDiskStatus returns. Start has two modes. When the auto-repair
 * flag reports a first try, it only logs in to hardware-encrypted data disks. Otherwise it sizes
 * the thread and status arrays from the detected-disk table and starts EncryptionProcess with each
 * index. Each worker fills its status slot from WMI, falling back to a native size call. It
 * returns early for unmanaged, failed, hardware or unprotected disks; otherwise it calls
 * EncryptBlock or DecryptBlock until the BFSC position reaches the disk size or zero, or until
 * Stop sets the shutdown flag. Audit events go through PostLogInfo and are gated by static flags
 * shared by every worker, so a start event is not repeated until the direction changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Management;
using CydaNia;
using CydaNia.LanraLio;
using LanraLio;
using Microsoft.Win32;
using CydaNia.Audit;
using System.Net.NetworkInformation;

namespace DrAService
{
    /// <summary>
    /// Holds both disk tables and the per-disk status shared by the worker threads; the DrAService
    /// passed in supplies encryption policy and receives the audit logs. Both table properties must
    /// be set before Start, which reads them at once.
    /// </summary>
    public class FullDiskEncryption
    {
        #region "dll imports"
        /// <summary>
        /// Every entry point below that takes a disk number is called by the workers with their own
        /// thread index, which is also their slot in the status array and the DiskIndex they look
        /// up in the detected table.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "FindNumberOfDisks")]
        private static extern int FindNumberOfDisks();

        [DllImport(SCRATCHSPACEDLL, EntryPoint = "GetEncryptionType")]
        private static extern int GetEncryptionType(int disk);

        /// <summary>
        /// The worker compares this position with the disk's total size from WMI. Encryption runs
        /// while it is below that size and decryption runs while it is above zero. PostLogInfo sums
        /// it as the encrypted amount.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "CurrentDiskBFSC")]
        private static extern ulong CurrentDiskBFSC(int disk);

        /// <summary>
        /// Copied into both EncryptedSize and StartingEncryptState of the disk's slot, so it is
        /// what callers of GetDiskStatus see as progress.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "GetEncryptionAmount")]
        private static extern ulong GetEncryptionAmount(int disk);

        /// <summary>
        /// A return of 1 makes the worker sleep 25 ms before the next block. A return of 2 goes
        /// straight on to the next block. Any other value ends the worker thread.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "EncryptBlock")]
        private static extern int EncryptBlock(int disk);

        /// <summary>
        /// Used in place of EncryptBlock when the service's GetEncryptUsedSector policy is false;
        /// its return values are handled the same way.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "EncryptAllBlock")]
        private static extern int EncryptAllBlock(int disk);

        /// <summary>
        /// Unlike the encrypt calls, only a return of 1 counts as success here; anything else ends
        /// the worker.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "DecryptBlock")]
        private static extern int DecryptBlock(int disk);

        /// <summary>
        /// Fallback size source, used when the WMI lookup throws, both in the worker and in
        /// PostLogInfo.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "GetDiskSize")]
        private static extern ulong GetDiskSize(int disk);

        /// <summary>
        /// Any nonzero result is read as true and sends the worker into the decryption branch.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "IsUninstallFlagSet")]
        private static extern int IsUninstallFlagSet(int disk);

        /// <summary>
        /// The value is cast straight to EncryptionStatus. It is re-read after every block and
        /// compared with the status cached at the start of the pass, and any difference restarts
        /// the outer loop.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "GetEncryptionStatus")]
        private static extern int GetEncryptionStatus(int disk);

        [DllImport(SCRATCHSPACEDLL, EntryPoint = "SetEncryptionStatus")]
        private static extern int SetEncryptionStatus(int disk, int encStatus);

        /// <summary>
        /// Called only when the policy-adjusted type differs from the type currently stored for the
        /// disk; a negative return is logged and encryption continues.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "SetEncryptionType")]
        private static extern int SetEncryptionType(int disk, uint encType);

        /// <summary>
        /// Queried for disks with full scratch space. A nonnegative result becomes the subtype
        /// passed to the key-size policy, and a negative one is logged and leaves the subtype at 0.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int GetForceFipsFlag(int Disk);

        /// <summary>
        /// The short-scratch-space counterpart of GetForceFipsFlag, with the same handling of its
        /// result.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int GetForceFipsForShortSpace(int disk);

        /// <summary>
        /// Start compares this with PrebootStatus.CurrentlyFirstTry to decide between unlocking
        /// hardware data disks and starting workers.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int GetAutoRepairFlag();
        #endregion

        #region "constants"
        /// <summary>
        /// Native library name shared by every DllImport in this class.
        /// </summary>
        private const string SCRATCHSPACEDLL = "drsp.dll";
        /// <summary>
        /// Divisor for the size totals in PostLogInfo. Each disk is divided on its own with integer
        /// division, so remainders are dropped before summing: a disk of 3,000,000 bytes
        /// contributes 3000000 / 1048600 = 2.
        /// </summary>
        private const ulong MB_IN_BYTES = 1048600;
        #endregion

        /// <summary>
        /// State of the preboot: drsp GetAutoRepairFlag() for a software system disk (CurrentlyFirstTry: the preboot is
        /// on its first, unconfirmed start), the bypass state for a hardware one; sent as the "Preboot Status" attribute.
        /// </summary>
        public enum PrebootStatus
        {
            NotAuthorized = 0,
            Authorized = 1,
            CurrentlyFirstTry = 2,
        }

        #region "members"        
        /// <summary>
        /// Disks recorded as managed by this machine, with role, encryption kind and a DiskIndex
        /// string. Start reads it to find hardware data disks, each worker reads it to decide
        /// ownership, and PostLogInfo reads it for the totals.
        /// </summary>
        private List<DiskProperty> _knownDiskTable;
        /// <summary>
        /// Disks currently detected. Its count sizes the thread and status arrays, and each worker
        /// looks up its own index in it.
        /// </summary>
        private List<DiskProperty> _detectDiskTable;
        /// <summary>
        /// Source of the key-size and used-sector policy, and the target of PostAuditLog.
        /// </summary>
        private DrAService _DrAService;

        /// <summary>
        /// Set by Stop and checked only as a block-loop condition, so a worker still in its 20
        /// second first wait or inside a native call finishes that first.
        /// </summary>
        private bool _shutdown = false;
        /// <summary>
        /// Stays null unless Start takes the worker branch with at least one disk; Stop returns at
        /// once in that case.
        /// </summary>
        private Thread[] _encryptionThreads;        
        /// <summary>
        /// One slot per detected disk, indexed by the thread index. GetDiskStatus hands out this
        /// same array. The updates made inside the block loops are done under _lock.
        /// </summary>
        private DiskEncryptionStatus[] _diskStatus;
        /// <summary>
        /// Guards status updates in the loops, the static audit flags and the all-disks scans
        /// before an audit post.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Static, so a completed decryption is visible across instances; it is written only
        /// through DecryptionCompleted.
        /// </summary>
        private static bool _decryption_completed = false;
        #endregion

        #region "properties"
        public List<DiskProperty> KnownDiskTable
        {
            get { return _knownDiskTable; }
            set { _knownDiskTable = value; }
        }
        public List<DiskProperty> DetectDiskTable
        {
            get { return _detectDiskTable; }
            set { _detectDiskTable = value; }
        }
        /// <summary>
        /// Setting true also writes the decrypt-completed registry value as 1, but only when the
        /// uninstall value under the same key exists and equals 1. Setting false only clears the
        /// field. The getter never touches the registry.
        /// </summary>
        public static bool DecryptionCompleted
        {
            set
            {
                _decryption_completed = value;
                if (_decryption_completed)
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(ProductInfo.VELNENOR_REG_SUB_KEY_ROOT, true);
                    if (key != null)
                    {
                        try
                        {
                            // Checking for null before the (int) cast avoids unboxing a missing
                            // value. A value that is not a DWORD throws InvalidCastException,
                            // which the catch below logs.
                            if (key.GetValue(ProductInfo.VELNENOR_REG_UNINST_BY_PLS) != null && 1 == (int)key.GetValue(ProductInfo.VELNENOR_REG_UNINST_BY_PLS))
                            {
                                key.SetValue(ProductInfo.VELNENOR_REG_DECRYPT_COMPLETED, 1);

                                key.Flush();
                            }

                            key.Close();
                        }
                        catch (Exception ex)
                        {
                            CydaNia.MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "DecryptionCompleted: " + ex);
                        }
                    }
                }
            }
            get
            {
                return _decryption_completed;
            }
        }
        #endregion

        #region "methods"
        public FullDiskEncryption(DrAService DrAsvc)
        {
            _DrAService = DrAsvc;
        }
        /// <summary>
        /// Returns the live shared array, not a copy. It is null before Start allocates it, and it
        /// stays null when Start runs in repair mode or finds no disks. The lock covers only
        /// fetching the reference; the fields are the ones workers keep writing.
        /// </summary>
        public DiskEncryptionStatus[] GetDiskStatus()
        {
            DiskEncryptionStatus[] stat = null;
            lock (_lock)
            {
                stat = _diskStatus;
            }

            return stat;
        }
        /// <summary>
        /// Needs both tables to be set. In repair mode no worker starts, so the status array is
        /// never allocated.
        /// </summary>
        public void Start()
        {
            MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Number of Disks: " + _detectDiskTable.Count);

            int autoRepairFlag = GetAutoRepairFlag();
            if (autoRepairFlag == (int)PrebootStatus.CurrentlyFirstTry)
            {//Pre-repairing stage, unlock Hardware Encryption Data Disk, disable Encrypting
                MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "[FullDiskEncryption] autoRepairFlag == CurrentlyFirstTry, disable encrypting. Unlock the Hardware Encryption Data Disk.");

                // A disk is unlocked only if it is in the known table, is also found by ID in the
                // detected table, and has the Data role and Hardware encryption. Its DiskIndex is
                // taken from the detected entry, and one that does not parse as an int is skipped.
                for (int i = 0; i < _knownDiskTable.Count; i++)
                {
                    DiskProperty dp = DiskPropertyUtil.GetDiskPropertyByDiskID(_knownDiskTable[i].DiskID, _detectDiskTable);
                    if (dp != null && _knownDiskTable[i].Role == DiskRole.Data
                        && _knownDiskTable[i].Encryption == DiskEncryption.Hardware)
                    {//Hardware Data Disk. Unlock it
                        int iDiskIndex;
                        if (int.TryParse(dp.DiskIndex, out iDiskIndex))
                        {
                            MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Disk " + iDiskIndex+" is hardware encrypted data disk, unlock it");

                            // The login result is only logged; a failure does not stop the loop
                            // over the remaining disks.
                            int iRet = LanraLio.Native.LanraLioLoginByID(iDiskIndex);
                            MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Unlock on Disk " + iDiskIndex+", result="+iRet);
                        }
                    }
                }
            }
            else 
            {
                // An empty detected table starts nothing and leaves both arrays null.
                if (_detectDiskTable.Count > 0)
                {
                    _encryptionThreads = new Thread[_detectDiskTable.Count];

                    _diskStatus = new DiskEncryptionStatus[_detectDiskTable.Count];

                    // Each slot is created before its thread starts because the worker writes to
                    // it at once. Lowest priority keeps block encryption in the background, and
                    // Stop raises it before joining.
                    for (int i = 0; i < _detectDiskTable.Count; i++)
                    {
                        _diskStatus[(int)i] = new DiskEncryptionStatus();
                        _encryptionThreads[i] = new Thread(new ParameterizedThreadStart(EncryptionProcess));
                        _encryptionThreads[i].Priority = ThreadPriority.Lowest;
                        // The boxed index i arrives in EncryptionProcess as diskNumber.
                        _encryptionThreads[i].Start(i);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag and then blocks until every live worker has left. Raising each worker to
        /// Highest lets a lowest-priority thread reach its shutdown check sooner, and Join waits
        /// for it in turn.
        /// </summary>
        public void Stop()
        {
            _shutdown = true;
            if (_encryptionThreads == null)
            {
                return;
            }
            foreach (Thread t in _encryptionThreads)
            {
                if (t != null && t.IsAlive)
                {
                    t.Priority = ThreadPriority.Highest;
                    t.Join();
                }
            }
        }

        /// <summary>
        /// Static audit gates shared by every worker: set when the encryption-started event is
        /// posted, and cleared when decryption starts.
        /// </summary>
        private static bool bEncryptStartedAudited = false;
        /// <summary>
        /// Set when the decryption-started event is posted, and cleared when an encryption-started
        /// event is posted.
        /// </summary>
        private static bool bDecryptStartedAudited = false;
        /// <summary>
        /// Lets the in-progress event be posted only once, on the first block of any disk; cleared
        /// when decryption starts.
        /// </summary>
        private static bool bEncryptingAudited = false;
        /// <summary>
        /// Thread body for one disk; parm is the boxed slot index. It fills the slot, returns early
        /// for disks it only reports, and otherwise runs one pass of encrypt or decrypt blocks,
        /// repeating the pass when the native status changes mid-loop. Any exception ends the
        /// thread after a verbose log, and the slot keeps whatever was last written.
        /// </summary>
        protected void EncryptionProcess(object parm)
        {
            try
            {
                bool isDecrypting = false;
                // EncryptBlock return values of 1 or 2 are OK for encryption calls.
                int result = 1; 
                ulong currentBFSC, encryptedAmount;
                DiskInfo diskInfo;
                EncryptionType encType;
                EncryptionStatus encStatus;

                // One number serves as the DiskIndex lookup key, the _diskStatus index and the
                // native disk argument.
                int diskNumber = (int)parm;


                // Despite its name, this entry comes from the detected table. When none matches,
                // the slot stays at its defaults and the thread ends.
                DiskProperty knownDP = DiskPropertyUtil.GetDiskPropertyByDiskIndex(diskNumber, _detectDiskTable);
                if (knownDP == null)
                {
                    MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Can't get DiskProperty object for the disk " + diskNumber);
                    
                    return;
                }
                //We need to check whether the disk is managed by the machine.
                //If yes, we don't need to do below actions with a disk which is not managed by the machine, just like a removable disk.
                bool bIsMine = DiskPropertyUtil.IsMineByDiskID(knownDP.DiskID, _knownDiskTable);
                // Ownership is decided by DiskID against the known table; an unmanaged disk is
                // later only reported, never encrypted.
                if (bIsMine)
                {
                    MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Disk " + diskNumber + " is managed by the machine.");
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Disk " + diskNumber + " is not managed by the machine.");
                }

                //Get the physical disk information
                    
                try
                {
                    // Partition data is filled first. If either call throws, the fallback below
                    // runs even when only generate_stats failed.
                    generate_stats(diskNumber);

                    diskInfo = GetDiskInfo(diskNumber);                    

                }
                catch (System.Exception ex)
                {
                    //if WMI is broken, then fallback to the old implementation
                    diskInfo = new DiskInfo();
                    diskInfo.Caption = "Hard disk"; // A reasonable default
                    diskInfo.Name = "\\\\PhysicalDisk" + diskNumber.ToString(); // This is what the old name looked like
                    diskInfo.TotalSize = GetDiskSize(diskNumber); // C API only returns disk size 

                    MATrace.WriteLine(MATrace.LogLevel.eERROR, "WMI appears to be broken, C API returned disk size as " + diskInfo.TotalSize);
                    
                }
                
                // Only system-role disks record where the preboot area lies, taken from LanraLio.
                if (knownDP.Role == DiskRole.System)
                {
                    _diskStatus[diskNumber].IsSystemDrive = true;
                    ulong ullPrebootStart = 0;
                    ulong ullPrebootLength = 0;
                    LanraLio.Native.GetPrebootLocation(ref ullPrebootStart, ref ullPrebootLength);
                    _diskStatus[diskNumber].PrebootStart = ullPrebootStart;
                    _diskStatus[diskNumber].PrebootLength = ullPrebootLength;
                }

                // A nonzero code, like an unmanaged disk, sends the worker down the report-only
                // branch below.
                _diskStatus[diskNumber].ErrorCode = knownDP.ErrorCode;

                MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Disk " + diskNumber + " uses the " + knownDP.Encryption + " encryption.");
                MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Disk " + diskNumber + " ErrorCode: " + _diskStatus[diskNumber].ErrorCode);
                // Report-only branch with no block calls. A hardware disk is shown fully encrypted
                // at its total size, a software disk as decrypting with 0 encrypted, and any other
                // kind as None. The thread then ends.
                if (bIsMine == false
                    || _diskStatus[diskNumber].ErrorCode != 0)
                {
                    _diskStatus[diskNumber].DiskSize = diskInfo.TotalSize;
                    _diskStatus[diskNumber].DiskName = diskInfo.Name;
                    _diskStatus[diskNumber].Caption = diskInfo.Caption;
                    if (knownDP.Encryption == DiskEncryption.Hardware)
                    {
                        _diskStatus[diskNumber].EncryptedSize = diskInfo.TotalSize;

                        _diskStatus[diskNumber].Encrypting = EncryptionStatus.Encrypted;
                        _diskStatus[diskNumber].StartingEncryptState = _diskStatus[diskNumber].EncryptedSize;
                        _diskStatus[diskNumber].StartTime = DateTime.UtcNow;
                        _diskStatus[diskNumber].ReportTime = _diskStatus[diskNumber].StartTime.AddSeconds(1); // one second between the real report
                        _diskStatus[diskNumber].FIPSEnabled = false;
                        _diskStatus[diskNumber].IsHardware = true;
                        _diskStatus[diskNumber].EncryptionMode = EncryptionType.Hardware;
                    }
                    else if (knownDP.Encryption == DiskEncryption.Software)
                    {
                        _diskStatus[diskNumber].StartingEncryptState = 0;
                        _diskStatus[diskNumber].StartTime = DateTime.UtcNow;
                        _diskStatus[diskNumber].EncryptedSize = 0;
                        _diskStatus[diskNumber].Encrypting = EncryptionStatus.Decrypting;
                        _diskStatus[diskNumber].FIPSEnabled = false;
                    }
                    else
                    {
                        _diskStatus[diskNumber].StartingEncryptState = 0;
                        _diskStatus[diskNumber].StartTime = DateTime.UtcNow;
                        _diskStatus[diskNumber].EncryptedSize = 0;
                        _diskStatus[diskNumber].Encrypting = EncryptionStatus.None;
                        _diskStatus[diskNumber].FIPSEnabled = false;
                    }

                    // Only these four error codes override the status chosen above with
                    // CachedEncryptionError; other nonzero codes keep it.
                    if (_diskStatus[diskNumber].ErrorCode == (int)LanraLio.Native.ENUM_SCRATCH_SPACE_ACTION_ERROR_CODE.LACK_SCRRACH_SPACE_ERROR
                        || _diskStatus[diskNumber].ErrorCode == (int)LanraLio.Native.ENUM_SUBFUNCTION_ERROR.SUBFUNCTION_ERROR_DISK_BUSY
                        || _diskStatus[diskNumber].ErrorCode == (int)LanraLio.Native.ENUM_PARTITION_ERROR.ERROR_PARTITION_STATE
                        || _diskStatus[diskNumber].ErrorCode == (int)LanraLio.Native.ENUM_PARTITION_ERROR.ERROR_NO_PREBOOT_SPACE)
                    {
                        _diskStatus[diskNumber].Encrypting = EncryptionStatus.CachedEncryptionError;
                    }
                    
                    return;
                }

                // A managed, error-free disk that is not software encrypted is also only reported:
                // hardware as fully encrypted, anything else as unprotected. Neither case calls
                // the native block functions.
                if (knownDP.Encryption != DiskEncryption.Software)
                {
                    _diskStatus[diskNumber].DiskSize = diskInfo.TotalSize;
                    _diskStatus[diskNumber].DiskName = diskInfo.Name;
                    _diskStatus[diskNumber].Caption = diskInfo.Caption;

                    if (knownDP.Encryption == DiskEncryption.Hardware)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Hardware encryption on Disk " + diskNumber);
                        _diskStatus[diskNumber].EncryptedSize = diskInfo.TotalSize;
                        _diskStatus[diskNumber].Encrypting = EncryptionStatus.Encrypted;
                        _diskStatus[diskNumber].StartingEncryptState = _diskStatus[diskNumber].EncryptedSize;
                        _diskStatus[diskNumber].StartTime = DateTime.UtcNow;
                        _diskStatus[diskNumber].ReportTime = _diskStatus[diskNumber].StartTime.AddSeconds(1); // one second between the real report
                        _diskStatus[diskNumber].FIPSEnabled = false;
                        _diskStatus[diskNumber].IsHardware = true;
                        _diskStatus[diskNumber].EncryptionMode = EncryptionType.Hardware;

                    }
                    else
                    {
                        MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Protection is not enforced on disk " + diskNumber);

                        _diskStatus[diskNumber].StartingEncryptState = 0;
                        _diskStatus[diskNumber].StartTime = DateTime.UtcNow;
                        _diskStatus[diskNumber].EncryptedSize = 0;
                        _diskStatus[diskNumber].Encrypting = EncryptionStatus.None;
                        _diskStatus[diskNumber].FIPSEnabled = false;
                    }

                    return;
                }

                // Only the first pass waits 20 seconds. Passes restarted after a status change
                // skip the wait.
                bool bFirstLoop = true;
                // Each pass re-reads the native state. A status change inside a block loop
                // continues to a new pass; otherwise the break at the bottom leaves after one
                // pass.
                while (true)
                {
                    ///
                    /// Gather the system state
                    int rawEncType = GetEncryptionType(diskNumber);
                    // A negative raw type maps to Unknown; any other value is cast directly,
                    // whether or not the enum defines it.
                    encType = rawEncType < 0 ? EncryptionType.Unknown : (EncryptionType)rawEncType;
                    encStatus = (EncryptionStatus)GetEncryptionStatus(diskNumber);
                    isDecrypting = Convert.ToBoolean(IsUninstallFlagSet(diskNumber));

                    MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "EncryptionProcess on diskNumer[" + diskNumber + "] - EncType=[" + encType 
                                                                    + "]EncStatus=[" + encStatus + "], isDecrypting=[" + isDecrypting + "]");
                    
                    // A native Decrypting status forces decryption even with the uninstall flag
                    // clear. With the flag set, NotEncrypted, Encrypting and Encrypted disks move
                    // to Uninstalling both natively and in the cached status. Other statuses are
                    // left as read.
                    if (encStatus == EncryptionStatus.Decrypting)
                    {
                        isDecrypting = true;
                    }
                    else if (encStatus == EncryptionStatus.NotEncrypted ||
                             encStatus == EncryptionStatus.Encrypting ||
                             encStatus == EncryptionStatus.Encrypted)
                    {
                        if (isDecrypting)
                        {
                            SetEncryptionStatus(diskNumber, (int)EncryptionStatus.Uninstalling);
                            encStatus = EncryptionStatus.Uninstalling;
                        }
                    }

                    // Read once per pass; this value decides whether the block loop below runs at
                    // all.
                    currentBFSC = CurrentDiskBFSC(diskNumber);
                    encryptedAmount = GetEncryptionAmount(diskNumber);
                    ///
                    /// Update the disk's status
                    /// 
                    lock (_lock)
                    {
                        // The progress baseline, amount and time, is reset on every pass, so it
                        // reflects the state at the start of the current pass.
                        _diskStatus[diskNumber].StartingEncryptState = encryptedAmount;
                        _diskStatus[diskNumber].StartTime = DateTime.UtcNow;
                        _diskStatus[diskNumber].DiskSize = diskInfo.TotalSize;
                        _diskStatus[diskNumber].EncryptedSize = encryptedAmount;
                        _diskStatus[diskNumber].DiskName = diskInfo.Name;
                        _diskStatus[diskNumber].Caption = diskInfo.Caption;
                        _diskStatus[diskNumber].Encrypting = encStatus;
                        _diskStatus[diskNumber].EncryptionMode = encType;
                        _diskStatus[diskNumber].FIPSEnabled = false;
                        // FIPSEnabled is true only for the three SoftAesFips modes and false for
                        // every other mode.
                        if( _diskStatus[diskNumber].EncryptionMode == EncryptionType.SoftAesFips
                            || _diskStatus[diskNumber].EncryptionMode == EncryptionType.SoftAesFipsSha256
                            || _diskStatus[diskNumber].EncryptionMode == EncryptionType.SoftAesFipsSha384
                           )
                        {
                            _diskStatus[diskNumber].FIPSEnabled = true;
                        }
                    }

                    ///
                    /// Check the first condition and sleep for 20 seconds if needed
                    ///

                    if (bFirstLoop)
                    {
                        Thread.Sleep(20000);
                        bFirstLoop = false;
                    }

                    lock (_lock)
                    {
                        // StartTime is refreshed after the first-pass wait so the baseline time
                        // excludes it.
                        _diskStatus[diskNumber].StartTime = DateTime.UtcNow;
                    }
                    
                    MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "EncryptionProcess for Disk " + diskNumber + " - isDecrypting=[" + isDecrypting + "]");
                    /// If we are encrypting...
                    ///
                    if (!isDecrypting)
                    {
                        //1. ForceFips flag Check with SP.
                        try
                        {
                            // Re-read without the Unknown mapping used above.
                            EncryptionType encTypePM = (EncryptionType)GetEncryptionType(diskNumber);
                            uint u32SubType = 0;
                            int forceFips = 0;
                            // Scratch-space kinds other than Full and Short query no flag, leaving
                            // the subtype at 0.
                            if (knownDP.ScratchSpace == DiskScratchSpace.Full)
                            {
                                forceFips = GetForceFipsFlag(diskNumber);
                            }
                            else if (knownDP.ScratchSpace == DiskScratchSpace.Short)
                            {
                                forceFips = GetForceFipsForShortSpace(diskNumber);
                            }

                            if (forceFips < 0)
                            {
                                MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, String.Format("[SetEncryptionType] Fips flag get failed with return code => {0}", forceFips));
                            }
                            else
                            {
                                MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, String.Format("[SetEncryptionType] Fips flag => {0}", forceFips));
                                u32SubType = (uint)forceFips;
                            }

                            // The policy decides the final type; forceFips is reused below to hold
                            // the return code of SetEncryptionType.
                            EncryptionType encTypeTagSet = _DrAService.SetEncKeySizeByPolicy(encTypePM, (int)u32SubType);

                            if (encTypeTagSet != encTypePM)
                            {
                                forceFips = SetEncryptionType(diskNumber, (uint)encTypeTagSet);

                                if (forceFips < 0)
                                {
                                    MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, String.Format("[SetEncryptionType] failed with return code => {0}", forceFips));
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // Any failure in the FIPS step is logged, and encryption continues
                            // with the type left as it was.
                            MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, String.Format("[EncryptionProcess] failed with exception => {0}", ex.Message.ToString()));
                        }

                        // 2. Check Encrypt used or all of the disk
                        bool bEncryptUsed = _DrAService.GetEncryptUsedSector();
                        MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, String.Format("[EncryptionProcess] bEncryptUsed => {0}", bEncryptUsed.ToString()));
                        // Only the native status changes here; the cached encStatus does not.
                        // Example: a disk read as NotEncrypted becomes Encrypting natively, so
                        // after its first block the comparison below differs. The outer loop then
                        // restarts without the 20 second wait, and the next pass caches
                        // Encrypting.
                        SetEncryptionStatus(diskNumber, (int)EncryptionStatus.Encrypting);

                        // A zero position means nothing has been processed yet, so a disk resuming
                        // part-way posts no started event.
                        if (currentBFSC == 0)
                        {
                            lock (_lock)
                            {
                                if (false == bEncryptStartedAudited)
                                {
                                    this.PostLogInfo(SystemEncryptionStatus.EncryptionStarted);
                                    bEncryptStartedAudited = true;
                                    bDecryptStartedAudited = false;
                                }
                            }
                        }

                        ///
                        /// Go until Finished
                        ///
                        bool statusChanged = false;
                        // Runs until the position reaches the total size from WMI or the native
                        // fallback, or until Stop sets the shutdown flag.
                        while (currentBFSC < diskInfo.TotalSize && false == _shutdown)
                        {
                            lock (_lock)
                            {
                                if (false == bEncryptingAudited)
                                {
                                    this.PostLogInfo(SystemEncryptionStatus.Encrypting);
                                    bEncryptingAudited = true;
                                }
                            }
                            
                            DateTime start = DateTime.UtcNow;

                            if (bEncryptUsed == true)
                            {
                                result = EncryptBlock(diskNumber);
                            }
                            else
                            {
                                result = EncryptAllBlock(diskNumber);
                            }

                            DateTime end = DateTime.UtcNow;

                            // A failed block ends the thread. The native status stays as set
                            // above, and the slot keeps its last values.
                            if ((result != 1) && (result != 2))
                            {
                                MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Failed call to EncryptBlock with " + result);
                                return;
                            }

                            currentBFSC = CurrentDiskBFSC(diskNumber);
                            encryptedAmount = GetEncryptionAmount(diskNumber);
                            ///
                            /// Update the Server
                            /// 
                            lock (_lock)
                            {
                                _diskStatus[diskNumber].EncryptedSize = encryptedAmount;
                                _diskStatus[diskNumber].ReportTime = DateTime.UtcNow;
                                _diskStatus[diskNumber].InstantTime = end - start;
                                // The slot shows the status cached at the start of the pass, not
                                // the Encrypting value just written natively.
                                _diskStatus[diskNumber].Encrypting = encStatus;
                            }
                                                            
                            // Detects a status changed by other code between blocks, such as an
                            // uninstall, and leaves the loop so the next pass can re-evaluate the
                            // disk.
                            if ((int)encStatus != GetEncryptionStatus(diskNumber))
                            {
                                statusChanged = true;
                                break;
                            }
                            // A result of 2 goes straight to the next block with no pause.
                            if (result == 1)
                            {
                                Thread.Sleep(25);
                            }
                        }

                        if (statusChanged)
                        {
                            continue;
                        }

                        // A loop left by shutdown still has the position below the size, so
                        // nothing is marked and the pass ends.
                        if (currentBFSC >= diskInfo.TotalSize)
                        {
                            encStatus = EncryptionStatus.Encrypted;
                            SetEncryptionStatus(diskNumber, (int)encStatus);
                            lock (_lock)
                            {
                                _diskStatus[diskNumber].Encrypting = encStatus;
                            }
                            bool isAllEncrypted = true;
                            // Every slot must be Encrypted or None, so report-only hardware disks
                            // count as done and a CachedEncryptionError disk blocks the event.
                            // Example: a finished software disk plus a hardware disk posts
                            // Encrypted; the same disk alongside a disk still Encrypting does not.
                            foreach (DiskEncryptionStatus disk in _diskStatus)
                            {
                                if (EncryptionStatus.Encrypted != disk.Encrypting && EncryptionStatus.None != disk.Encrypting)
                                {
                                    isAllEncrypted = false;
                                    break;
                                }
                            }
                            lock (_lock)
                            {
                                if (isAllEncrypted)
                                {//Post the encryption complete audit log for this device
                                    this.PostLogInfo(SystemEncryptionStatus.Encrypted);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Posted at most once until an encryption start. Clearing the encrypt
                        // flags lets a later encryption post its started and in-progress events
                        // again.
                        lock (_lock)
                        {
                            if (false == bDecryptStartedAudited)
                            {
                                this.PostLogInfo(SystemEncryptionStatus.DecryptionStarted);
                                bDecryptStartedAudited = true;
                                bEncryptStartedAudited = false;
                                bEncryptingAudited = false;
                            }
                        }

                        MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Decrypt Disk " + diskNumber + ": BFSC is " + currentBFSC);

                        bool statusChanged = false;
                        // Runs while any block remains encrypted, or until shutdown.
                        while (currentBFSC > 0 && false == _shutdown)
                        {
                            DateTime start = DateTime.UtcNow;
                            result = DecryptBlock(diskNumber);
                            DateTime end = DateTime.UtcNow;

                            if (result != 1)
                            {
                                MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Failed call to DecryptBlock with " + result);
                                return;
                            }

                            currentBFSC = CurrentDiskBFSC(diskNumber);
                            encryptedAmount = GetEncryptionAmount(diskNumber);

                            lock (_lock)
                            {
                                _diskStatus[diskNumber].EncryptedSize = encryptedAmount;
                                _diskStatus[diskNumber].ReportTime = DateTime.UtcNow;
                                _diskStatus[diskNumber].InstantTime = end - start;
                                _diskStatus[diskNumber].Encrypting = encStatus;
                            }
                           
                            // Same status-change check as in the encryption loop.
                            if ((int)encStatus != GetEncryptionStatus(diskNumber))
                            {
                                statusChanged = true;
                                break;
                            }

                            Thread.Sleep(25);
                        }

                        if (statusChanged)
                        {
                            continue;
                        }

                        // The position is unsigned, so this is true only at exactly zero.
                        if (currentBFSC <= 0)
                        {
                            // Reached for a cached status such as Uninstalling. The disk is marked
                            // Decrypted natively and in its slot. When every non-hardware slot is
                            // Decrypted or None, DecryptionCompleted is set, which may write the
                            // registry value. No audit event is posted on this path.
                            if (encStatus != EncryptionStatus.Decrypting)
                            {

                                encStatus = EncryptionStatus.Decrypted;
                                SetEncryptionStatus(diskNumber, (int)encStatus);
                                lock (_lock)
                                {
                                    _diskStatus[diskNumber].Encrypting = encStatus;
                                    bool isAllDecrypted = true;
                                    foreach (DiskEncryptionStatus disk in _diskStatus)
                                    {
                                        if (false == disk.IsHardware && EncryptionStatus.Decrypted != disk.Encrypting && EncryptionStatus.None != disk.Encrypting)
                                        {
                                            isAllDecrypted = false;
                                            break;
                                        }
                                    }
                                    if (isAllDecrypted)
                                    {
                                        DecryptionCompleted = true;
                                    }
                                }
                            }
                            else //encStatus==EncryptionStatus.Decrypting
                            {
                                // Reached when the disk was cached as Decrypting. The native
                                // status is left unchanged, and DecryptionCompleted is not set
                                // here.
                                MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, String.Format("EncryptionProcess, Check whether all disks in this device are decrypted."));
                                lock (_lock)
                                {
                                    bool isAllDecrypted = true;
                                    foreach (DiskEncryptionStatus disk in _diskStatus)
                                    {
                                        // Only non-hardware slots still marked Decrypting are
                                        // checked; Decrypted, Encrypted and None slots are
                                        // ignored.
                                        if (false == disk.IsHardware && EncryptionStatus.Decrypting == disk.Encrypting)
                                        {
                                            // The ratio is zero only when EncryptedSize is 0 and
                                            // DiskSize is nonzero. Example: 0 of 500 gives 0 and
                                            // counts as done, while 0 of 0 gives NaN, which is not
                                            // equal to 0, so that disk blocks the Decrypted event.
                                            double current = ((double)disk.EncryptedSize) / (double)disk.DiskSize;
                                            if (0 != current)
                                            {
                                                MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, String.Format("EncryptionProcess, Disk[{0}] is still decrypting yet.", disk.DiskName));
                                                isAllDecrypted = false;
                                                break;
                                            }
                                        }
                                    }
                                    if (isAllDecrypted)
                                    {
                                        MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, String.Format("EncryptionProcess, all disks in the device are decrypted, send decrypted auditLog to server"));
                                        PostLogInfo(SystemEncryptionStatus.Decrypted);
                                    }
                                }
                            }
                        }
                    }
                    
                    // Ends the pass; only the statusChanged continues above start another one.
                    break; 
                }// while (true)
            }//try

            catch (Exception e)
            {
                // Logs and ends this worker only; the other threads keep running.
                MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, e.ToString());
            }
        }

        /// <summary>
        /// Value type filled by GetDiskInfo or by the fallback in the worker. A null Name after the
        /// WMI scan means no drive matched.
        /// </summary>
        private struct DiskInfo
        {
            string m_Name;
            string m_Caption;
            ulong m_TotalSize;

            public string Name
            {
                get { return m_Name; }
                set { m_Name = value; }
            }

            public string Caption
            {
                get { return m_Caption; }
                set { m_Caption = value; }
            }

            public ulong TotalSize
            {
                get { return m_TotalSize; }
                set { m_TotalSize = value; }
            }
        }

        /// <summary>
        /// Scans every Win32_DiskDrive instance for a DeviceID equal, ignoring case, to
        /// \\.\PhysicalDriveN, where N is the disk number; disk 1 looks for \\.\PhysicalDrive1. A
        /// missing Size converts to 0. When no instance matches, it throws so callers fall back to
        /// GetDiskSize.
        /// </summary>
        private DiskInfo GetDiskInfo(int disk)
        {
            DiskInfo retInfo = new DiskInfo();

            using (ManagementClass mc = new ManagementClass("Win32_Diskdrive"))
            {
                ManagementObjectCollection moc = mc.GetInstances();
                int index = 0;
                string deviceId = @"\\.\PhysicalDrive" + disk;

                foreach (ManagementObject dev in moc)
                {
                    if (deviceId != null && deviceId.Equals((string)dev["DeviceID"], StringComparison.OrdinalIgnoreCase))
                    {
                        retInfo.Name = Convert.ToString(dev["Name"]);
                        retInfo.Caption = Convert.ToString(dev["Caption"]);
                        retInfo.TotalSize = Convert.ToUInt64(dev["Size"]);
                        MATrace.WriteLine(MATrace.LogLevel.eVERBOSE, "Disk size is: " + retInfo.TotalSize);
                        break;
                    }
                    else
                    {
                        index++;
                    }
                }
            }

            if (retInfo.Name == null)
            {
                throw new InvalidOperationException("Win32_DiskDrive does not list disk " + disk);
            }

            return retInfo;

        }

         /// <summary>
         /// Collects the partitions of one disk by matching "Disk #N" in each
         /// partition-to-logical-disk association and appends a Drive per match to the slot's
         /// DriveInfomation. Entries are written from index 0 on each call, and the array grows by
         /// one only when more matches are found than it holds. It needs the slot to exist; a throw
         /// here sends the worker to its fallback.
         /// </summary>
         private void generate_stats(int diskNumber)
        {
            int outlen = 0;
            using (ManagementObjectSearcher ms = new ManagementObjectSearcher(new SelectQuery("Select * from CIM_LogicalDiskBasedOnPartition")))
            {
                using (ManagementObjectCollection mc = ms.Get())
                {
                    foreach (ManagementObject m in mc)
                    {                        
                            string s = m["Antecedent"].ToString();
                            if (s.IndexOf("Disk #" + diskNumber, System.StringComparison.InvariantCulture) != -1)
                            {

                                Drive tmpDrive = new Drive();
                                tmpDrive.disk = s;

                                // now lets extract the drive letter out of the Dependent paramater from m
                                tmpDrive.PartitionDriveLetter = m["Dependent"].ToString().Substring(m["Dependent"].ToString().IndexOf("\"", System.StringComparison.InvariantCulture) + 1, 2);

                                // These are unboxing casts, so the properties must hold ulong
                                // values; anything else throws into the worker's fallback.
                                tmpDrive.Start = (ulong)m["StartingAddress"];
                                tmpDrive.End = (ulong)m["EndingAddress"];
                                
                                
                                if (_diskStatus[diskNumber].DriveInfomation == null)
                                {
                                    _diskStatus[diskNumber].DriveInfomation = new Drive[1];
                                }


                                if (outlen >= _diskStatus[diskNumber].DriveInfomation.Length)
                                {
                                    Drive[] d = _diskStatus[diskNumber].DriveInfomation;
                                    Array.Resize(ref d, _diskStatus[diskNumber].DriveInfomation.Length + 1);
                                    _diskStatus[diskNumber].DriveInfomation = d;
                                }

                                _diskStatus[diskNumber].DriveInfomation[outlen] = tmpDrive;

                                outlen++;
                            }
                            m.Dispose();                        
                    }
                }
            }
        }

        /// <summary>
        /// PostLogInfo maps each value to an audit event and message; the order of posts is set by
        /// the static flags in EncryptionProcess.
        /// </summary>
        enum SystemEncryptionStatus
        {
            EncryptionStarted =0,   //	<eventid>400004</eventid>
            Encrypting = 1,         //<eventid>400010</eventid>
            Encrypted = 2,          //<eventid>400008</eventid>
            DecryptionStarted = 3,  //	<eventid>400003</eventid> 
            Decrypted = 4,          //	<eventid>400009</eventid>
        }

        /// <summary>
        /// Builds device-wide totals over known disks whose index falls inside the status array and
        /// whose slot has no error. Size comes from WMI or, failing that, from the native call, and
        /// the encrypted amount comes from the BFSC position. Workers call it while holding _lock,
        /// so the WMI queries here delay their status updates. It needs the status array allocated.
        /// </summary>
        private void PostLogInfo(SystemEncryptionStatus status)
        {
            ulong totalSize = 0, totalEncryptedSize = 0;

            for (int i = 0; i < _knownDiskTable.Count; i++)
            {
                // The DiskIndex string must convert to an int; indexes outside the status array
                // are left out of both totals.
                int knownIndex = Convert.ToInt32(_knownDiskTable[i].DiskIndex);
                if (knownIndex >= 0 && knownIndex < _diskStatus.Length && _diskStatus[knownIndex].ErrorCode == 0)
                { 
                    try
                    {
                        totalSize += GetDiskInfo(knownIndex).TotalSize / MB_IN_BYTES;
                    }
                    catch (System.Exception ex)
                    {
                        totalSize += GetDiskSize(knownIndex) / MB_IN_BYTES;
                    }
                    totalEncryptedSize += CurrentDiskBFSC(knownIndex) / MB_IN_BYTES;
                }

            }

            // Any status not matched below posts with this default event and the not-assigned
            // message.
            AuditMessage eventID = AuditMessage.EventRoleAssignmentChanged;
            string message = Resource.DrAService_NotAssigned;
            
            switch (status)
            {
                case SystemEncryptionStatus.EncryptionStarted:
                    eventID = AuditMessage.Device_Encryption_Started;
                    message = Resource.DrAService_EncryptionStarted;
                    break;
                case SystemEncryptionStatus.Encrypted:
                    eventID = AuditMessage.Device_Encryption_Complete;
                    // The complete message reports the total size in both places, treating the
                    // device as fully encrypted.
                    message = string.Format(Resource.DrAService_EncryptionComplete, totalSize, totalSize);
                    break;
                case SystemEncryptionStatus.Encrypting:
                    eventID = AuditMessage.Device_Encryption_In_Progress;
                    message = string.Format(Resource.DrAService_EncryptionIncomplete, totalEncryptedSize, totalSize);
                    break;
                case SystemEncryptionStatus.DecryptionStarted:
                    eventID = AuditMessage.Device_Decryption_Started;
                    message = Resource.DrAService_DecryptionStarted;
                    break;
                case SystemEncryptionStatus.Decrypted:
                    eventID = AuditMessage.Device_Decryption_Completed;
                    message = Resource.DrAService_DecryptionComplete;
                    break;
            }

            // Every event is posted with HighCritical severity in the DrAgentRelated category.
            _DrAService.PostAuditLog(eventID, AuditSeverity.HighCritical, AuditCategory.DrAgentRelated, message);
        }
        #endregion
    }
}
