/*
 * Reads the machine's disks through shell scripts under /bin and native calls into two libraries,
 * and turns the results into per-disk records. Disk rows come from ListStorage.sh as
 * semicolon-separated rows of comma-separated fields. For each non-USB row, the native
 * CheckSoftwareEncryption result decides between software handling and a serial-number match
 * against enabled self-encrypting drives. That match decides hardware or plain handling.
 * BuildupDiskInformation produces DiskInfo records whose Type and IsUSB drive BuildupDiskTable and
 * RecoveryBuildupDiskTable, so it has to run first. The two table builders differ only in whether
 * a hardware disk's DiskID is read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace LanraLio
{
    /// <summary>
    /// Static helpers with no state of their own; each Buildup method starts its script calls and
    /// SED lookups afresh, so results reflect the system at call time.
    /// </summary>
    public class Util
    {
        /// <summary>
        /// Library name shared by the scratch-space imports below; the runtime applies its usual
        /// platform prefix and suffix probing when resolving it.
        /// </summary>
        private const string ScratchSpaceLib = "scratchspace";

        #region Import function
        /// <summary>
        /// The caller passes a buffer it allocated together with that buffer's length, and receives
        /// an int back through byteUsed as well as the return value.
        /// </summary>
        [DllImport("drivetrust", EntryPoint = "SerialNumberOfDriveTrustDrives")]
        public static extern int SerialNumberOfDriveTrustDrives(byte[] SerialNumbersBuffer,
            Int32 bufferLen,
            ref int byteUsed);

        /// <summary>
        /// Same buffer, length and byteUsed shape as the import above, bound to a different native
        /// entry point.
        /// </summary>
        [DllImport("drivetrust", EntryPoint = "SerialNumberOfEnabledDriveTrustDrives")]
        public static extern int SerialNumberOfEnabledDriveTrustDrives(byte[] SerialNumbersBuffer,
            Int32 bufferLen,
            ref int byteUsed);

        /// <summary>
        /// The Buildup methods read a return of 1 or 2 as a software-encrypted disk and any other
        /// value as not software-encrypted.
        /// </summary>
        [DllImport(ScratchSpaceLib, EntryPoint = "CheckSoftwareEncryption")]
        public static extern int CheckSoftwareEncryption(String device);
        /// <summary>
        /// The result is multiplied by 512 before it is stored as DiskSize; the software path also
        /// subtracts 4096 first.
        /// </summary>
        [DllImport(ScratchSpaceLib, EntryPoint = "DiskSize")]
        public static extern UInt64 DiskSize(string disk);

        /// <summary>
        /// Multiplied by 512 before it is stored as EncryptedSize, the same scaling the plain and
        /// hardware paths apply to DiskSize.
        /// </summary>
        [DllImport(ScratchSpaceLib, EntryPoint = "DiskEncryptionAmount")]
        public static extern UInt64 DiskEncryptionAmount(string disk);

        /// <summary>
        /// The returned int is cast directly to CydaNia.EncryptionType, so the numeric values must
        /// line up with that enum.
        /// </summary>
        [DllImport(ScratchSpaceLib, EntryPoint = "ScratchEncryptionType")]
        public static extern Int32 ScratchEncryptionType(string disk);

        /// <summary>
        /// Cast directly to CydaNia.EncryptionStatus and stored as the disk's Encrypting state.
        /// </summary>
        [DllImport(ScratchSpaceLib, EntryPoint = "ScratchEncryptionAction")]
        public static extern Int32 ScratchEncryptionAction(string disk);

        [DllImport(ScratchSpaceLib, EntryPoint = "IsFIPSForced")]
        public static extern Int32 IsFIPSForced(string disk);

        /// <summary>
        /// The table builders pass a 36-byte buffer and treat a return of 1 as success before
        /// decoding the buffer.
        /// </summary>
        [DllImport(ScratchSpaceLib, EntryPoint = "GetDiskID")]
        public static extern Int32 GetDiskID(byte[] DiskIDBuf, Int32 bufLen, string disk);

        /// <summary>
        /// The table builder passes "DiskID" as File, a 36-byte buffer and the disk serial number,
        /// and treats any positive return as success. The call is made only while holding
        /// LanraLioScratchSpace.ScratchSpaceLockObject.
        /// </summary>
        [DllImport(ScratchSpaceLib, EntryPoint="ReadDriveFileToDisk")]
        public static extern Int32 ReadDriveFileToDisk(
            String File,
            Byte[] data,
            Int32 DataLength,
            String DiskSN);

        /// <summary>
        /// The table builders read a positive return as Full scratch space and any other value as
        /// Short. A return of 2 also makes the disk's role System.
        /// </summary>
        [DllImport(ScratchSpaceLib, EntryPoint="CheckHardwareSignature")]
        public static extern Int32 CheckHardwareSignature(String device);
        #endregion

        /// <summary>
        /// Runs a program directly, without a shell, and returns everything it wrote to standard
        /// output. Exactly one trailing newline is removed. Arguments must not be null, because its
        /// Length is read.
        /// </summary>
        public static string ExecuteShellScriptInLinux(string Path, string Arguments)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "Running: " + Path + " " + Arguments);
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo procInfo = new System.Diagnostics.ProcessStartInfo();
            procInfo.FileName = Path;
            procInfo.RedirectStandardOutput = true;
            procInfo.UseShellExecute = false;
            // An empty argument string leaves ProcessStartInfo.Arguments at its default, so the
            // program starts with no arguments.
            if (Arguments.Length > 0)
            {
                procInfo.Arguments = Arguments;
            }
            proc.StartInfo = procInfo;
            proc.Start();

            // Standard output is read to the end before WaitForExit. Waiting first could block
            // forever if the child fills the pipe buffer while nobody reads it.
            String metadata = proc.StandardOutput.ReadToEnd();

            proc.WaitForExit();

            int len = metadata.Length;
            // Only a single '\n' is removed: "sda\n" becomes "sda", but "sda\n\n" becomes "sda\n"
            // and "sda\r\n" keeps its '\r'. Callers compare this text exactly against disk names
            // and serials.
            if (len > 0 && metadata[len - 1] == '\n')
            {
                metadata = metadata.Substring(0, len - 1);
            }

            return metadata;
        }

        /// <summary>
        /// Fills a record for a disk that CheckSoftwareEncryption reported as 1 or 2, using native
        /// size, progress, mode and action queries. Unlike the hardware and plain paths, it sets
        /// neither StartTime, ReportTime nor IsHardware.
        /// </summary>
        private static void SoftwareDiskEncryptionStatus(ref CydaNia.LanraLio.DiskEncryptionStatus OneDisk, string devicePath)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "SoftwareDiskEncryptionStatus() in");
            // 4096 is subtracted before scaling. For example, a native size of 1,000,000 gives
            // (1,000,000 - 4096) * 512 = 509,902,848, whereas the other two paths would give
            // 512,000,000 for the same disk.
            OneDisk.DiskSize = (DiskSize(devicePath) - 4096) * 512;
            OneDisk.EncryptedSize = DiskEncryptionAmount(devicePath) * 512;
            OneDisk.EncryptionMode = (CydaNia.EncryptionType)ScratchEncryptionType(devicePath);
            OneDisk.Encrypting = (CydaNia.EncryptionStatus)ScratchEncryptionAction(devicePath);
            // The starting encryption state is whatever amount is already encrypted now, so later
            // progress can be measured from this point.
            OneDisk.StartingEncryptState = OneDisk.EncryptedSize;
            OneDisk.FIPSEnabled = false;

            // FIPSEnabled becomes true only for the three AES_CBC modes; every other mode value
            // returned by ScratchEncryptionType leaves it false.
            if (OneDisk.EncryptionMode == CydaNia.EncryptionType.AES_CBC_256 ||
                OneDisk.EncryptionMode == CydaNia.EncryptionType.AES_CBC_192 ||
                OneDisk.EncryptionMode == CydaNia.EncryptionType.AES_CBC_128)
            {
                OneDisk.FIPSEnabled = true;
            }
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "SoftwareDiskEncryptionStatus() out");
        }

        /// <summary>
        /// Fills a record for a disk whose name matched an enabled self-encrypting drive. Such a
        /// disk is reported as fully encrypted, so EncryptedSize and StartingEncryptState both
        /// equal DiskSize.
        /// </summary>
        private static void HardwareDiskEncryptionStatus(ref CydaNia.LanraLio.DiskEncryptionStatus OneDisk, string devicePath)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "HardwareDiskEncryptionStatus() in");
            OneDisk.DiskSize = DiskSize(devicePath) * 512;
            OneDisk.EncryptedSize = OneDisk.DiskSize;
            OneDisk.StartingEncryptState = OneDisk.EncryptedSize;
            OneDisk.Encrypting = CydaNia.EncryptionStatus.Encrypted;
            OneDisk.StartTime = DateTime.UtcNow;
            // ReportTime is set one second after StartTime, which keeps the two timestamps
            // distinct.
            OneDisk.ReportTime = OneDisk.StartTime.AddSeconds(1);
            OneDisk.FIPSEnabled = true;
            OneDisk.IsHardware = true;
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "HardwareDiskEncryptionStatus() out");
        }

        /// <summary>
        /// Fills a record for a disk that is neither software-encrypted nor a matched
        /// self-encrypting drive. It reports zero encrypted bytes, status None and FIPS off, with
        /// the same one-second timestamp gap as the hardware path.
        /// </summary>
        private static void PlainDiskEncryptionStatus(ref CydaNia.LanraLio.DiskEncryptionStatus OneDisk, string devicePath)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "PlainDiskEncryptionStatus() in");
            OneDisk.DiskSize = DiskSize(devicePath) * 512;
            OneDisk.EncryptedSize = 0;
            OneDisk.StartingEncryptState = OneDisk.EncryptedSize;
            OneDisk.Encrypting = CydaNia.EncryptionStatus.None;
            OneDisk.StartTime = DateTime.UtcNow;
            OneDisk.ReportTime = OneDisk.StartTime.AddSeconds(1);
            OneDisk.FIPSEnabled = false;
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "PlainDiskEncryptionStatus() out");
        }

        /// <summary>
        /// Builds one DiskEncryptionStatus for each non-USB row of ListStorage.sh, in row order.
        /// Rows whose second field is exactly "ID_BUS=usb" are skipped entirely, so the output can
        /// be shorter than the row count.
        /// </summary>
        public static void BuildupDiskEncryptionStatus(out CydaNia.LanraLio.DiskEncryptionStatus[] DiskStatus)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "BuildupDiskEncryptionStatus() in");
            // Left null until the first disk needs it. It is then filled once and reused, so the
            // SED query and serial-to-name scripts run at most once per call.
            List<String> SEDs = null;
            string Diskreport = ExecuteShellScriptInLinux("/bin/ListStorage.sh", "");
            string[] rowDisk = Diskreport.Split(';');

            List<CydaNia.LanraLio.DiskEncryptionStatus> DiskStatusList = new List<CydaNia.LanraLio.DiskEncryptionStatus>();

            string[] column = null;
            CydaNia.LanraLio.Drive[] drives = null;
            string devicePath = "";
            Int32 Software_type = -1;
            CydaNia.LanraLio.DiskEncryptionStatus oneDisk = null;

            for (int i = 0; i < rowDisk.Length; i++)
            {
                // Field 0 is the device name without "/dev/", field 1 is the bus tag, and field 2
                // is a key=value pair whose value becomes the caption.
                column = rowDisk[i].Split(',');

                if (String.Compare(column[1], "ID_BUS=usb") != 0)
                {
                    oneDisk = new CydaNia.LanraLio.DiskEncryptionStatus();
                    oneDisk.DiskName = column[0];
                    // Takes the part after the first '=' and turns underscores into spaces, e.g.
                    // "ID_MODEL=Some_Disk_500" gives "Some Disk 500". Anything after a second '='
                    // is dropped.
                    oneDisk.Caption = column[2].Split('=')[1].Replace("_", " ");
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "DiskName = " + oneDisk.DiskName);
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "Caption = " + oneDisk.Caption);

                    string PartitionsInDisk = ExecuteShellScriptInLinux("/bin/ListPartition.sh", oneDisk.DiskName);
                    // The comma-separated partition list is rejoined with ", ", so "sda1,sda2"
                    // becomes "sda1, sda2" and is stored as a single string in a one-element Drive
                    // array.
                    string[] PartitionList = PartitionsInDisk.Split(',');
                    drives = new CydaNia.LanraLio.Drive[1];
                    drives[0].PartitionDriveLetter = String.Join(", ", PartitionList);
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "drives[0].PartitionDriveLetter = " + drives[0].PartitionDriveLetter);
                    oneDisk.DriveInfomation = drives;
                    
                    // The native queries take a full device path, while DiskName and the SED
                    // matching use the bare name.
                    devicePath = "/dev/" + oneDisk.DiskName;
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "devicePath = " + devicePath);
                    Software_type = CheckSoftwareEncryption(devicePath);
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "SoftwareEncryptionType = " + Software_type);

                    // Values 1 and 2 both go down the software path here; BuildupDiskInformation
                    // tells them apart as FullSoftware and ShortSoftware.
                    if (Software_type == 1 || Software_type == 2)
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "Call SoftwareDiskEncryptionStatus()");
                        SoftwareDiskEncryptionStatus(ref oneDisk, devicePath);
                    }
                    else
                    {
                        if (SEDs == null)
                        {
                            // Only enabled SEDs are used here, whereas the table builders compare
                            // against SerialNumberOfSEDs.
                            SEDs = CydaNia.LanraLio.SEDUtil.SerialNumberOfEnabledSEDs();

                            for (Int32 j = 0; j < SEDs.Count; j++)
                            {
                                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "k = " + j + ", SEDs[" + j + "]=" + SEDs[j]);
                                // Each serial is translated to a disk name, trying
                                // getDiskNameBySN.sh first and falling back to
                                // getNVMEDiskNameBySN.sh when the first returns nothing.
                                String strDiskName = ExecuteShellScriptInLinux("/bin/getDiskNameBySN.sh", SEDs[j]);
                                if (String.IsNullOrEmpty(strDiskName))
                                {
                                    strDiskName = ExecuteShellScriptInLinux("/bin/getNVMEDiskNameBySN.sh", SEDs[j]);
                                }
                                // The list is overwritten in place, so from here on it holds disk
                                // names rather than serials. This is why the translation is
                                // guarded by the null check and must not run twice on the same
                                // list. A serial that neither script resolves becomes an empty
                                // entry.
                                SEDs[j] = strDiskName;
                                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "SEDs[" + j + "]=" + SEDs[j]);
                            }
                        }

                        bool bPlain = true;

                        for (Int32 j = 0; j < SEDs.Count; j++)
                        {
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "oneDisk.DiskName = " + oneDisk.DiskName);
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "SEDs[j] = " + SEDs[j]);
                            // An ordinal comparison of the bare device name against each
                            // translated SED name. The first match decides hardware, and the loop
                            // stops there.
                            if (String.Compare(oneDisk.DiskName, SEDs[j]) == 0)
                            {
                                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "Call HardwareDiskEncryptionStatus()");
                                HardwareDiskEncryptionStatus(ref oneDisk, devicePath);
                                bPlain = false;
                                break;
                            }
                        }

                        // Reached when the disk is not software-encrypted and no SED name matched,
                        // including when the SED list is empty.
                        if (bPlain)
                        {
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "Call PlainDiskEncryptionStatus()");
                            PlainDiskEncryptionStatus(ref oneDisk, devicePath);
                        }
                    }
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "Call DiskStatusList.Add()");
                    DiskStatusList.Add(oneDisk);
                }
            }

            // The array is built only after all rows are processed, so the out parameter receives
            // only the non-USB entries, in row order.
            DiskStatus = DiskStatusList.ToArray();

            #region Debug info
            // Every entry went through the loop above and received a one-element Drive array, so
            // DriveInfomation[0] can be read here.
            for (int i = 0; i < DiskStatus.Length; i++)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "BuildupDiskEncryptionStatus: Disk " + i +
                                                                                    ", Caption: " + DiskStatus[i].Caption +
                                                                                    ", DiskName: " + DiskStatus[i].DiskName +
                                                                                    ", DiskSize: " + DiskStatus[i].DiskSize +
                                                                                    ", DriveInfomation: " + DiskStatus[i].DriveInfomation[0].PartitionDriveLetter +
                                                                                    ", EncryptedSize: " + DiskStatus[i].EncryptedSize +
                                                                                    ", Encrypting: " + DiskStatus[i].Encrypting +
                                                                                    ", EncryptionMode: " + DiskStatus[i].EncryptionMode +
                                                                                    ", FIPSEnabled: " + DiskStatus[i].FIPSEnabled +
                                                                                    ", InstantTime: " + DiskStatus[i].InstantTime +
                                                                                    ", IsHardware: " + DiskStatus[i].IsHardware +
                                                                                    ", ReportTime: " + DiskStatus[i].ReportTime +
                                                                                    ", StartTime: " + DiskStatus[i].StartTime +
                                                                                    ", StartingEncryptState: " + DiskStatus[i].StartingEncryptState);
            }
            #endregion
        }

        /// <summary>
        /// Builds one DiskInfo for every ListStorage.sh row, USB rows included, so the array length
        /// equals the row count. It assigns index, caption, mount path and DiskType. The results
        /// feed BuildupDiskTable and RecoveryBuildupDiskTable.
        /// </summary>
        public static void BuildupDiskInformation(out CydaNia.LanraLio.DiskInfo[] DiskStatus)
        {
            List<String> SEDs = null;
            string Diskreport = ExecuteShellScriptInLinux("/bin/ListStorage.sh", "");
            string[] rowDisk = Diskreport.Split(';');

            // Sized to every row, USB rows included. DiskIndex therefore equals the row's
            // position, and the table builders carry that index over.
            DiskStatus = new CydaNia.LanraLio.DiskInfo[rowDisk.Length];

            string[] column = null;
            string DiskLabel = null;
            Int32 Software_type = -1;
            // Holds the disk name that one serial number resolves to, while the SED list is
            // translated in place below.
            String strSEDDiskName = "";

            for (int i = 0; i < DiskStatus.Length; i++)
            {
                column = rowDisk[i].Split(',');

                DiskStatus[i] = new CydaNia.LanraLio.DiskInfo();
                DiskStatus[i].DiskIndex = i;
                DiskStatus[i].DeviceName = column[0];
                DiskStatus[i].Caption = column[2].Split('=')[1].Replace("_", " ");
                // Labels are 1-based, so row 0 becomes "Disk 1" and mounts at "/mnt/harddisk/Disk
                // 1/", or "/mnt/usb/Disk 1/" for USB. The path contains a space.
                DiskLabel = "Disk " + (i + 1).ToString();
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "DiskStatus[" + i + "].DiskIndex = " + DiskStatus[i].DiskIndex);
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "DiskStatus[" + i + "].DeviceName = " + DiskStatus[i].DeviceName);
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "DiskStatus[" + i + "].Caption = " + DiskStatus[i].Caption);
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "DiskLabel = " + DiskLabel);

                // Set if the drive is USB
                if (String.Compare(column[1], "ID_BUS=usb") == 0)
                {
                    DiskStatus[i].MountingPath = "/mnt/usb/" + DiskLabel + "/";
                    DiskStatus[i].IsUSB = true;
                }
                else
                {
                    DiskStatus[i].MountingPath = "/mnt/harddisk/" + DiskLabel + "/";
                    DiskStatus[i].IsUSB = false;
                }

                if (DiskStatus[i].IsUSB)
                {
                    // USB disks are typed Others without any encryption query, so the table
                    // builders, which skip USB entries, never see them.
                    DiskStatus[i].Type = CydaNia.LanraLio.DiskType.Others;
                }
                else
                {
                    // A return of 1 maps to FullSoftware and 2 to ShortSoftware; any other value
                    // falls through to the SED name check.
                    Software_type = CheckSoftwareEncryption("/dev/" + DiskStatus[i].DeviceName);
                    if (Software_type == 1)
                    {
                        DiskStatus[i].Type = CydaNia.LanraLio.DiskType.FullSoftware;
                    }
                    else if (Software_type == 2)
                    {
                        DiskStatus[i].Type = CydaNia.LanraLio.DiskType.ShortSoftware;
                    }
                    else
                    {
                        if (SEDs == null)
                        {
                            // The same lazy, once-per-call translation as in
                            // BuildupDiskEncryptionStatus. Enabled SED serials are turned into
                            // disk names in place, trying the SATA-style lookup script before the
                            // NVMe one.
                            SEDs = CydaNia.LanraLio.SEDUtil.SerialNumberOfEnabledSEDs();

                            for (Int32 j = 0; j < SEDs.Count; j++)
                            {
                                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "[Before] SEDs[" + j + "]=" + SEDs[j]);
                                strSEDDiskName = "";
                                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "[BuildupDiskInformation] Try original /bin/getDiskNameBySN.sh");
                                strSEDDiskName = ExecuteShellScriptInLinux("/bin/getDiskNameBySN.sh", SEDs[j]);
                                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "[BuildupDiskInformation] strSEDDiskName = " + strSEDDiskName);
                                if (String.IsNullOrEmpty(strSEDDiskName))
                                {
                                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "[BuildupDiskInformation] Try /bin/getNVMEDiskNameBySN.sh");
                                    strSEDDiskName = ExecuteShellScriptInLinux("/bin/getNVMEDiskNameBySN.sh", SEDs[j]);
                                }
                                SEDs[j] = strSEDDiskName;
                                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "[After] SEDs[" + j + "]=" + SEDs[j]);
                            }
                        }

                        // Others is the default; only an exact name match against a translated SED
                        // entry upgrades a disk to Hardware.
                        DiskStatus[i].Type = CydaNia.LanraLio.DiskType.Others;

                        for (Int32 j = 0; j < SEDs.Count; j++)
                        {
                            if (String.Compare(DiskStatus[i].DeviceName, SEDs[j]) == 0)
                            {
                                DiskStatus[i].Type = CydaNia.LanraLio.DiskType.Hardware;
                                break;
                            }
                        }
                    }
                }
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "BuildupDiskInformation: Disk " + DiskStatus[i].DiskIndex +
                                                                                    ", Device Name: " + DiskStatus[i].DeviceName +
                                                                                    ", Disk Type: " + DiskStatus[i].Type +
                                                                                    ", IsUSB: " + DiskStatus[i].IsUSB +
                                                                                    ", Mount on: " + DiskStatus[i].MountingPath);
            }
        }
        /// <summary>
        /// Turns the non-USB DiskInfo entries into DiskProperty rows, adding role, serial number,
        /// model, encryption kind, scratch-space size and DiskID. The input's Type values, normally
        /// set by BuildupDiskInformation, decide most of the fields.
        /// </summary>
        public static List<CydaNia.LanraLio.DiskProperty> BuildupDiskTable(CydaNia.LanraLio.DiskInfo[] DiskStatus)
        {
            // All SED serials are fetched here, not only enabled ones, so a disk can be Hardware
            // by model while its Type, and hence its Encryption, is Others.
            List<String> SEDsSN = CydaNia.LanraLio.SEDUtil.SerialNumberOfSEDs();
            string systemDisk = ExecuteShellScriptInLinux("/bin/getSystemDisk.sh", "");

            List<CydaNia.LanraLio.DiskProperty> DiskTable = new List<CydaNia.LanraLio.DiskProperty>();
            CydaNia.LanraLio.DiskProperty aDiskProperty;
            bool bFoundData = false;

            foreach (CydaNia.LanraLio.DiskInfo aDisk in DiskStatus)
            {
                if (!aDisk.IsUSB)
                {
                    aDiskProperty = new CydaNia.LanraLio.DiskProperty();
                    aDiskProperty.DiskIndex = aDisk.DiskIndex.ToString();
                    aDiskProperty.DiskName = aDisk.DeviceName;
                    aDiskProperty.Caption = aDisk.Caption;
                    // The role is System when the disk name exactly equals the trimmed output of
                    // getSystemDisk.sh. A hardware signature result of 2 below can also promote a
                    // disk to System.
                    if (String.Compare(aDiskProperty.DiskName, systemDisk) == 0)
                    {
                        aDiskProperty.Role = CydaNia.LanraLio.DiskRole.System;
                    }
                    else
                    {
                        aDiskProperty.Role = CydaNia.LanraLio.DiskRole.Data;
                    }
                    // The serial comes from getSNByDiskName.sh for the bare name and must equal an
                    // SED serial exactly for the model to be Hardware.
                    aDiskProperty.SerialNumber = ExecuteShellScriptInLinux("/bin/getSNByDiskName.sh", aDiskProperty.DiskName);
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "[BuildupDiskTable] aDiskProperty.SerialNumber = " + aDiskProperty.SerialNumber.ToString());

                    bFoundData = false;
                    for (Int32 i = 0; i < SEDsSN.Count; i++)
                    {
                        // Empty SED serials are skipped, so a disk whose serial lookup printed
                        // nothing cannot match an empty list entry.
                        if (!String.IsNullOrEmpty(SEDsSN[i]) && (String.Compare(aDiskProperty.SerialNumber, SEDsSN[i]) == 0))
                        {
                            aDiskProperty.Type = CydaNia.LanraLio.DiskModel.Hardware;
                            bFoundData = true;
                            break;
                        }
                    }
                    if (!bFoundData)
                    {
                        aDiskProperty.Type = CydaNia.LanraLio.DiskModel.Software;

                    }
                    // A disk of type Others gets neither branch, so its Encryption and
                    // ScratchSpace keep their default values and no DiskID is read for it.
                    if (aDisk.Type == CydaNia.LanraLio.DiskType.FullSoftware ||
                            aDisk.Type == CydaNia.LanraLio.DiskType.ShortSoftware)
                    {
                        aDiskProperty.Encryption = CydaNia.LanraLio.DiskEncryption.Software;
                    }
                    else if (aDisk.Type == CydaNia.LanraLio.DiskType.Hardware)
                    {
                        aDiskProperty.Encryption = CydaNia.LanraLio.DiskEncryption.Hardware;
                    }

                    if (aDisk.Type == CydaNia.LanraLio.DiskType.FullSoftware)
                    {
                        aDiskProperty.ScratchSpace = CydaNia.LanraLio.DiskScratchSpace.Full;
                    }
                    else if (aDisk.Type == CydaNia.LanraLio.DiskType.ShortSoftware)
                    {
                        aDiskProperty.ScratchSpace = CydaNia.LanraLio.DiskScratchSpace.Short;
                    }
                    else if (aDisk.Type == CydaNia.LanraLio.DiskType.Hardware)
                    {
                        // Only hardware-typed disks are probed. For example, a result of 2 gives
                        // Full scratch space and System role, 1 gives Full only, and 0 or a
                        // negative value gives Short.
                        Int32 result = CheckHardwareSignature("/dev/" + aDiskProperty.DiskName);
                        if (result > 0)
                        {
                            aDiskProperty.ScratchSpace = CydaNia.LanraLio.DiskScratchSpace.Full;
                            if (result == 2)
                            {
                                aDiskProperty.Role = CydaNia.LanraLio.DiskRole.System;
                            }
                        }
                        else
                        {
                            aDiskProperty.ScratchSpace = CydaNia.LanraLio.DiskScratchSpace.Short;
                        }
                    }

                    // Both native readers fill a fixed 36-byte buffer, which is decoded as UTF-8
                    // in full. Unused trailing bytes therefore stay in the string as '\0'
                    // characters.
                    System.Int32 DiskIDLenthT = 36;
                    byte[] DiskIDT = new byte[DiskIDLenthT];
                    if (aDiskProperty.Encryption == CydaNia.LanraLio.DiskEncryption.Software)
                    {
                        // Software disks are read straight from the device, and only a return of
                        // exactly 1 sets DiskID; otherwise DiskID keeps its default.
                        System.Int32 Result = GetDiskID(DiskIDT, DiskIDLenthT, "/dev/" + aDiskProperty.DiskName);
                        if (Result == 1)
                        {
                            aDiskProperty.DiskID = Encoding.UTF8.GetString(DiskIDT);
                        }
                    }
                    else if (aDiskProperty.Encryption == CydaNia.LanraLio.DiskEncryption.Hardware)
                    {
                        System.Int32 Result;
                        // The read of the "DiskID" file from the drive is serialized with any
                        // other code that takes the same lock object, so it is not interleaved
                        // with other scratch-space native calls made under that lock.
                        lock (LanraLioScratchSpace.ScratchSpaceLockObject)
                        {
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "[BuildupDiskTable] call ReadDriveFileToDisk, aDiskProperty.SerialNumber = " + aDiskProperty.SerialNumber.ToString());
                            Result = ReadDriveFileToDisk("DiskID", DiskIDT, DiskIDLenthT, aDiskProperty.SerialNumber);
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "[BuildupDiskTable] ret = " + Result);
                        }
                        // Unlike the software path, any positive return counts as success here.
                        if (Result > 0)
                        {
                            aDiskProperty.DiskID = Encoding.UTF8.GetString(DiskIDT);
                        }
                    }

                    DiskTable.Add(aDiskProperty);
                }
            }

            return DiskTable;
        }

        /// <summary>
        /// Produces the same rows as BuildupDiskTable with one difference: a hardware-encrypted
        /// disk gets no DiskID here, and the caller is expected to read it later once credentials
        /// are checked.
        /// </summary>
        public static List<CydaNia.LanraLio.DiskProperty> RecoveryBuildupDiskTable(CydaNia.LanraLio.DiskInfo[] DiskStatus)
        {
            List<String> SEDsSN = CydaNia.LanraLio.SEDUtil.SerialNumberOfSEDs();
            string systemDisk = ExecuteShellScriptInLinux("/bin/getSystemDisk.sh", "");

            List<CydaNia.LanraLio.DiskProperty> DiskTable = new List<CydaNia.LanraLio.DiskProperty>();
            CydaNia.LanraLio.DiskProperty aDiskProperty;
            bool bFoundData = false;

            foreach (CydaNia.LanraLio.DiskInfo aDisk in DiskStatus)
            {
                if (!aDisk.IsUSB)
                {
                    aDiskProperty = new CydaNia.LanraLio.DiskProperty();
                    aDiskProperty.DiskIndex = aDisk.DiskIndex.ToString();
                    aDiskProperty.DiskName = aDisk.DeviceName;
                    aDiskProperty.Caption = aDisk.Caption;
                    if (String.Compare(aDiskProperty.DiskName, systemDisk) == 0)
                    {
                        aDiskProperty.Role = CydaNia.LanraLio.DiskRole.System;
                    }
                    else
                    {
                        aDiskProperty.Role = CydaNia.LanraLio.DiskRole.Data;
                    }
                    // No trace is written for the serial here. Matching against SED serials works
                    // the same way as in BuildupDiskTable.
                    aDiskProperty.SerialNumber = ExecuteShellScriptInLinux("/bin/getSNByDiskName.sh", aDiskProperty.DiskName);

                    bFoundData = false;
                    for (Int32 i = 0; i < SEDsSN.Count; i++)
                    {
                        if (!String.IsNullOrEmpty(SEDsSN[i]) && (String.Compare(aDiskProperty.SerialNumber, SEDsSN[i]) == 0))
                        {
                            aDiskProperty.Type = CydaNia.LanraLio.DiskModel.Hardware;
                            bFoundData = true;
                            break;
                        }
                    }
                    if (!bFoundData)
                    {
                        aDiskProperty.Type = CydaNia.LanraLio.DiskModel.Software;
                    }
                    // Type Others again leaves Encryption and ScratchSpace at their defaults, and
                    // neither DiskID branch runs for such a disk.
                    if (aDisk.Type == CydaNia.LanraLio.DiskType.FullSoftware || aDisk.Type == CydaNia.LanraLio.DiskType.ShortSoftware)
                    {
                        aDiskProperty.Encryption = CydaNia.LanraLio.DiskEncryption.Software;
                    }
                    else if (aDisk.Type == CydaNia.LanraLio.DiskType.Hardware)
                    {
                        aDiskProperty.Encryption = CydaNia.LanraLio.DiskEncryption.Hardware;
                    }

                    if (aDisk.Type == CydaNia.LanraLio.DiskType.FullSoftware)
                    {
                        aDiskProperty.ScratchSpace = CydaNia.LanraLio.DiskScratchSpace.Full;
                    }
                    else if (aDisk.Type == CydaNia.LanraLio.DiskType.ShortSoftware)
                    {
                        aDiskProperty.ScratchSpace = CydaNia.LanraLio.DiskScratchSpace.Short;
                    }
                    else if (aDisk.Type == CydaNia.LanraLio.DiskType.Hardware)
                    {
                        // The result is traced before it is used, and is then mapped the same way
                        // as in BuildupDiskTable: positive gives Full, 2 also gives System,
                        // anything else gives Short.
                        Int32 result = CheckHardwareSignature("/dev/" + aDiskProperty.DiskName);
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "CheckHardwareSignature return = " + result);
                        if (result > 0)
                        {
                            aDiskProperty.ScratchSpace = CydaNia.LanraLio.DiskScratchSpace.Full;
                            if (result == 2)
                            {
                                aDiskProperty.Role = CydaNia.LanraLio.DiskRole.System;
                            }
                        }
                        else
                        {
                            aDiskProperty.ScratchSpace = CydaNia.LanraLio.DiskScratchSpace.Short;
                        }
                    }

                    // The buffer is still allocated for every disk, but only the software branch
                    // below fills it.
                    System.Int32 DiskIDLenthT = 36;
                    byte[] DiskIDT = new byte[DiskIDLenthT];
                    if (aDiskProperty.Encryption == CydaNia.LanraLio.DiskEncryption.Software)
                    {
                        System.Int32 Result = GetDiskID(DiskIDT, DiskIDLenthT, "/dev/" + aDiskProperty.DiskName);
                        if (Result == 1)
                        {
                            aDiskProperty.DiskID = Encoding.UTF8.GetString(DiskIDT);
                        }
                    }
                    else if (aDiskProperty.Encryption == CydaNia.LanraLio.DiskEncryption.Hardware)
                    {
                        // If Disk is SED, we don't know the disk credentials to read. So let's RecoveryTool implementation call reading later.
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "Don't read DiskID if disk is SED, RecoveyTool will Check cred. of SED and read DiskID later.");
                    }

                    // Every non-USB disk is added whether or not its DiskID was read, so the table
                    // keeps the input order minus the USB entries.
                    DiskTable.Add(aDiskProperty);
                }
            }

            return DiskTable;
        }
    }
}
