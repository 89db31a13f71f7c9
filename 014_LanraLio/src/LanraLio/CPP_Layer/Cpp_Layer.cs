/*
 * Discovers the machine's fixed physical disks and describes each one for the encryption layer.
 * ListFixedDisks pulls Win32_DiskDrive rows over WMI. BuildupSimpleDiskTable turns those rows into
 * DiskProperty entries with name, index, model, caption, serial number and system or data role.
 * BuildupDetailedDiskTable then adds hardware support, encryption kind, scratch-space kind and,
 * where one can be read, a disk ID taken from native library calls. InitializeDiskTable runs these
 * two steps in that order and merges the result into the caller's known table, while
 * GetDiskAttributes builds a summary keyed by disk ID. The class holds only a constant, so every
 * result reflects the disks at the time of the call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.Windows.Forms;
using CydaNia;
using CydaNia.LanraLio;

namespace LanraLio
{
    public static class Disks
    {
        #region Constants
        // The name of the dll where GetDiskID() and ReadDTFileByID() live.
        private const string SCRATCHSPACEDLL = @"drsp.dll";
        #endregion
        #region Private P/Invoke Methods
        /* Used to determine what type of disk integration we have. */
        [System.Runtime.InteropServices.DllImport("FDEInstall", SetLastError = false)]
        static extern int SystemPhysicalDrive();
        #endregion

        #region Public P/Invoke Methods
        /// <summary>
        /// Returns text for the given physical disk number as an ANSI string, which the marshaller
        /// converts to a managed string; DiskIndexToSerialNumber trims it and uses it as the serial
        /// number.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("DRDTL.dll", EntryPoint = "ReadPhysicalDriveInNTWithZeroRights")]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public static extern string ReadPhysicalDriveInNTWithZeroRights(int disk);

        /// <summary>
        /// Fills buf with up to buflen bytes for the given disk number; BuildupDetailedDiskTable
        /// only uses the buffer when this returns 1.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SCRATCHSPACEDLL, EntryPoint = "GetDiskID")]
        public static extern int GetDiskID(byte[] buf, int buflen, int disk);

        /// <summary>
        /// Reads the named file for a disk into Buffer; every caller here treats a positive return
        /// as success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SCRATCHSPACEDLL, EntryPoint = "ReadDTFileByID")]
        public static extern int ReadDTFileByID(string file, byte[] Buffer, int BufferSize, int diskID);
        #endregion


        #region Public Helper Mehotds
        /// <summary>
        /// Coarse encryption kind produced by GetDiskTypeByIndex, which BuildupDetailedDiskTable
        /// maps onto DiskEncryption.
        /// </summary>
        public enum DiskType
        {
            /// <summary>
            /// Neither the software query nor the hardware check claimed the disk;
            /// BuildupDetailedDiskTable maps this to DiskEncryption.None.
            /// </summary>
            Others,
            Software, //DiskEncryption.FDE
            Hardware  //DiskEncryption.eDrive
        }

        /// <summary>
        /// Scratch-space kind produced by GetScratchSpaceTypeByIndex; BuildupDetailedDiskTable maps
        /// Unknown to DiskScratchSpace.None.
        /// </summary>
        public enum ScratchType
        {
            Unknown,
            Full,
            Short
        };
        #endregion

        #region Helper Methods
        /// <summary>
        /// Swaps each adjacent pair of characters, so "abcdef" becomes "badcfe". With an odd length
        /// the last character stays put, so "abcde" becomes "badce". Null input returns null.
        /// </summary>
        private static string FlipStringX2(string aString)
        {
            if (aString == null)
            {
                return null;
            }

            char[] charArray = aString.ToCharArray();

            // Integer division gives the number of complete pairs, so 5 characters give 2 swaps.
            int halfLength = aString.Length / 2;

            for (int i = 0; i < halfLength; i++)
            {

                char temp = charArray[i * 2];

                charArray[i * 2] = charArray[(i * 2) + 1];

                charArray[(i * 2) + 1] = temp;

                Console.WriteLine("count" + i);
            }

            return new string(charArray);
        }

        /// <summary>
        /// Builds one DiskProperty per WMI fixed disk, holding identity fields and a role only; the
        /// encryption fields are filled later by BuildupDetailedDiskTable. A missing DeviceID,
        /// Index or Caption value throws out of this method, so callers must catch the exception.
        /// </summary>
        public static List<DiskProperty> BuildupSimpleDiskTable()
        {
            MATrace.WriteLine(MATrace.LogLevel.Full, "BuildupSimpleDiskTable() in");
            // The native result is compared with each disk's WMI Index below, so it acts as the
            // physical drive number of the system disk.
            int systemDiskIndex = SystemPhysicalDrive();
            MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] systemDiskIndex = " + systemDiskIndex);

            List<DiskProperty> detectDiskTable = new List<DiskProperty>();

            // When the WMI query fails this list is empty, and the method returns an empty table.
            List<ManagementObject> fixedDisks = ListFixedDisks();
            MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] fixedDisks.Count = " + fixedDisks.Count);

            for (int i = 0; (i < fixedDisks.Count); i++)
            {
                DiskProperty simpleDisk = new DiskProperty();

                MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] i = " + i);
                

                // DeviceID contains PHYSICALDRIVE, because ListFixedDisks filters its query on
                // that text.
                simpleDisk.DiskName = fixedDisks[i].Properties["DeviceID"].Value.ToString();
                MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] aDisk.DiskName = " + simpleDisk.DiskName);
                   

                // Index is stored as a string; later steps convert it back with Convert.ToInt32 or
                // int.Parse.
                simpleDisk.DiskIndex = fixedDisks[i].Properties["Index"].Value.ToString();
                MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] aDisk.DiskIndex = " + simpleDisk.DiskIndex);


                // Model may be absent. Its null Value makes ToString throw, and the disk is still
                // kept with an empty model.
                try
                {
                    simpleDisk.Model = fixedDisks[i].Properties["Model"].Value.ToString();
                    MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] aDisk.Model = " + simpleDisk.Model);

                }
                catch (Exception)
                {
                    simpleDisk.Model = string.Empty;
                    MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] aDisk.Model = " + simpleDisk.Model);

                }


                // Example: if the native call returned 0, the disk with Index "0" becomes System
                // and every other disk becomes Data; a negative return marks all disks as Data.
                if (Convert.ToInt32(simpleDisk.DiskIndex) == systemDiskIndex)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] aDisk.Role = DiskRole.System");
                    simpleDisk.Role = DiskRole.System;
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] aDisk.Role = DiskRole.Data");
                    simpleDisk.Role = DiskRole.Data;
                }


                // The serial number comes from the native call for this disk number, not from WMI.
                simpleDisk.SerialNumber = DiskIndexToSerialNumber(simpleDisk.DiskIndex);
                MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] aDisk.SerialNumber = " + simpleDisk.SerialNumber);
                

                simpleDisk.Caption = fixedDisks[i].Properties["Caption"].Value.ToString();
                MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] aDisk.Caption = " + simpleDisk.Caption);
                

                detectDiskTable.Add(simpleDisk);
                MATrace.WriteLine(MATrace.LogLevel.Full, "[BuildupSimpleDiskTable] detectDiskTable add the disk");
                
            }

            MATrace.WriteLine(MATrace.LogLevel.Full, "BuildupSimpleDiskTable() out");
            return detectDiskTable;

        }

        /// <summary>
        /// Adds hardware support, encryption kind, scratch-space kind and disk ID to each entry.
        /// The new list copies references only. DiskProperty must be a class for the element
        /// assignments below to compile, so the entries of the passed-in simple table are updated
        /// as well.
        /// </summary>
        public static List<DiskProperty> BuildupDetailedDiskTable(List<DiskProperty> detectSimpleDiskTable)
        {
            List<DiskProperty> detectDiskTable = new List<DiskProperty>(detectSimpleDiskTable);

            for (int i = 0; i < detectDiskTable.Count; i++)
            {

                // Type comes from IsHardwareSupported alone, while Encryption comes from
                // GetDiskTypeByIndex below. A disk can therefore have Type Hardware but Encryption
                // Software or None.
                if (Native.IsHardwareSupported(int.Parse(detectDiskTable[i].DiskIndex)))
                {
                    detectDiskTable[i].Type = DiskModel.Hardware;
                }
                else
                {
                    detectDiskTable[i].Type = DiskModel.Software;
                }

                Disks.DiskType keyDiskType = Disks.GetDiskTypeByIndex(int.Parse(detectDiskTable[i].DiskIndex));

                if (keyDiskType == Disks.DiskType.Software)
                {
                    detectDiskTable[i].Encryption = DiskEncryption.Software;
                }

                else if (keyDiskType == Disks.DiskType.Hardware)
                {
                    detectDiskTable[i].Encryption = DiskEncryption.Hardware;
                }
                else if (keyDiskType == Disks.DiskType.Others)
                {
                    detectDiskTable[i].Encryption = DiskEncryption.None;
                }

                // The index is passed as a string; GetScratchSpaceTypeByIndex parses it itself and
                // throws on non-numeric text.
                Disks.ScratchType keyPolicyStatus = Disks.GetScratchSpaceTypeByIndex((detectDiskTable[i].DiskIndex));

                if (keyPolicyStatus == Disks.ScratchType.Full)
                {
                    detectDiskTable[i].ScratchSpace = DiskScratchSpace.Full;
                }

                else if (keyPolicyStatus == Disks.ScratchType.Short)
                {
                    detectDiskTable[i].ScratchSpace = DiskScratchSpace.Short;
                }

                else if (keyPolicyStatus == Disks.ScratchType.Unknown)
                {
                    detectDiskTable[i].ScratchSpace = DiskScratchSpace.None;
                }


                // fill the diskID in theat situation:
                //      1.  is SE/FDE2012
                //      2.  is Hardware encrypting
                //      3.      no third part software installled on the hardware encry
                if (detectDiskTable[i].Encryption == DiskEncryption.Software)
                {

                    // Software-encrypted disks get their ID from GetDiskID into a 36-byte buffer.
                    // When the result is not 1, DiskID keeps whatever value it already had.
                    byte[] diskIDBuffer = new byte[36];

                    // The disk number is the WMI Index converted back from its string form.
                    int Result = Disks.GetDiskID(diskIDBuffer, diskIDBuffer.Length, Convert.ToInt32(detectDiskTable[i].DiskIndex));
                    if (Result == 1)
                    {
                        detectDiskTable[i].DiskID = System.Text.Encoding.UTF8.GetString(diskIDBuffer);
                    }
                }
                else if (detectDiskTable[i].Encryption == DiskEncryption.Hardware)
                {
                    // Hardware-encrypted disks read the "DiskID" file only when no third-party
                    // software is on the disk. Trailing NUL characters are trimmed, so a short ID
                    // in the 64-byte buffer comes out without padding.
                    byte[] diskIDBuffer = new byte[64];
                    if (!Native.Is3rdPartyInstalledOnDisk(int.Parse(detectDiskTable[i].DiskIndex)))
                    {
                        int Result = Disks.ReadDTFileByID("DiskID", diskIDBuffer, diskIDBuffer.Length, Convert.ToInt32(detectDiskTable[i].DiskIndex));

                            if (Result > 0)
                            {
                                detectDiskTable[i].DiskID = System.Text.Encoding.UTF8.GetString(diskIDBuffer).TrimEnd(new char[] {'\0'});
                            }
                    }
                }
            }

            return detectDiskTable;

        }

        /// <summary>
        /// Any non-negative GetFDEDiksType result counts as software encryption and wins over the
        /// hardware check. Only a negative result lets IsHardwareEnabled decide between Hardware
        /// and Others.
        /// </summary>
        public static DiskType GetDiskTypeByIndex(int diskId)
        {
            int r = Native.GetFDEDiksType(diskId);

            if (r >= 0)
            {
                return DiskType.Software;
            }
            else if (Native.IsHardwareEnabled(diskId))
            {
                return DiskType.Hardware;
            }
            else
            {
                return DiskType.Others;
            }
        }


        public static ScratchType GetScratchSpaceTypeByIndex(string diskIndex)
        {

            // Throws FormatException if diskIndex is not an integer string.
            int diskIndex_int = int.Parse(diskIndex);

            int result;
            result = Native.GetFDEDiksType(diskIndex_int);
            // Values 1 and 3 give Full, and 0 and 2 give Short. Any other value, including
            // negatives, falls through to the hardware check.
            if (result == 0x01 || result == 0x03)
            {
                return ScratchType.Full;
            }
            else if (result == 0x02 || result == 0x00)
            {
                return ScratchType.Short;
            }
            else if (Native.IsHardwareEnabled(diskIndex_int))
            {

                byte[] py = new byte[32];
                // A positive read of the "locale" file means Full; any other read result means
                // Short. If hardware is enabled but third-party software is on the disk, or
                // hardware is not enabled, the result is Unknown.
                if (!Native.Is3rdPartyInstalledOnDisk(diskIndex_int))
                {
                    result = Disks.ReadDTFileByID("locale", py, py.Length, diskIndex_int);

                    if (result > 0)
                    {
                        return ScratchType.Full;

                    }
                    else
                    {
                        // no scratch found, so it is short scrtach space
                        return ScratchType.Short;
                    }
                }
            }

            return ScratchType.Unknown;
        }

        /// <summary>
        /// Returns the fixed disks for which IsHardwareSupported is false, in WMI order.
        /// </summary>
        public static List<ManagementObject> ListSoftwareDisks()
        {
            List<ManagementObject> disks = new List<ManagementObject>();
            List<ManagementObject> fixedDisks = Disks.ListFixedDisks();
            for (int i = 0; i < fixedDisks.Count; i++)
            {
                // Index is read as a string and parsed, so a missing or non-numeric Index throws
                // out of this method.
                int diskId = int.Parse(fixedDisks[i].Properties["Index"].Value.ToString());
                MATrace.WriteLine(MATrace.LogLevel.Full, "Is Hardware support of Disk %d" + diskId);
                if (!Native.IsHardwareSupported(diskId))
                {
                    MATrace.WriteLine(MATrace.LogLevel.Full, "Hardware support of Disk %d" + diskId);
                    disks.Add(fixedDisks[i]);
                }
            }

            return disks;
        }

        /// <summary>
        /// Throws if DiskIndex is not numeric. It also throws if the native call yields a null
        /// string, since Trim is called on the result.
        /// </summary>
        public static string DiskIndexToSerialNumber(string DiskIndex)
        {
            MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "DiskIndexToSerialNumber() in");
            string SerialNumber = "";
            SerialNumber = Disks.ReadPhysicalDriveInNTWithZeroRights(Convert.ToInt32(DiskIndex));
            SerialNumber = SerialNumber.Trim();

            MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "SerialNumber=" + SerialNumber);
            MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "DiskIndexToSerialNumber() out");
            return SerialNumber;
        }

        /// <summary>
        /// Returns an empty list rather than throwing when WMI fails, because GetWmiInfoEx already
        /// catches query errors. The catch here handles failures in the copy loop, such as a result
        /// item that cannot be cast to ManagementObject.
        /// </summary>
        public static List<ManagementObject> ListFixedDisks()
        {
            MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "ListFixedDisks() in");
            List<ManagementObject> disks = new List<ManagementObject>();
            try
            {
                // Query for fixed disk information         
                string queryString = string.Format("select DeviceID, MediaType, Model, Partitions, Size, Signature, Index, Caption from Win32_DiskDrive where MediaType like '%fixed%' and DeviceID like '%PHYSICALDRIVE%'");
                MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "[ListFixedDisks] >>> GetWmiInfoEx()" );
                // The WHERE clause keeps only drives whose MediaType contains "fixed" and whose
                // DeviceID names a physical drive. Only the selected properties are available to
                // callers such as GetDiskAttributes.
                System.Collections.ArrayList tmpassist = Disks.GetWmiInfoEx(queryString);

                MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "[ListFixedDisks] <<< GetWmiInfoEx()" );
                foreach (ManagementObject info in tmpassist)
                {
                    MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "[ListFixedDisks] Add " + info.ToString());
                    disks.Add(info);
                }

            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Error, "An error occurred while querying for WMI data: " + e.Message);
            }

            MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "[ListFixedDisks] ListFixedDisks() out, disks.Count = " + disks.Count);

            return disks;

        }

        /// <summary>
        /// Runs any WQL query and collects every result object. On error it logs the failure and
        /// returns whatever was collected before it, possibly an empty list.
        /// </summary>
        public static ArrayList GetWmiInfoEx(String queryString)
        {
            ArrayList wmiInfo = new ArrayList();
            try
            {
                ManagementObjectSearcher searcher = new
                    ManagementObjectSearcher(queryString);


                // searcher.Get() runs the query. Enumerating its results can also throw, and the
                // catch below covers that too.
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    wmiInfo.Add(queryObj);
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Error, "An error occurred while getting wmi info: " + e.ToString());
            }
            return wmiInfo;
        }

        /// <summary>
        /// Builds reporting attributes for each fixed disk, keyed by the DiskID of the matching
        /// entry in disks. Disks whose entry has no DiskID are left out. Any exception, including a
        /// duplicate key in Add, ends the loop and returns the entries added so far.
        /// </summary>
        public static Dictionary<string, DiskAttribute> GetDiskAttributes(List<DiskProperty> disks, DiskEncryptionStatus[] stats)
        {
            Dictionary<string, DiskAttribute> diskAttributes = new Dictionary<string, DiskAttribute>();
            try
            {
                List<ManagementObject> driveinfos = ListFixedDisks();

                for (int i = 0; i < driveinfos.Count; i++)
                {
                    DiskAttribute attribute = new DiskAttribute();
                    attribute.model = driveinfos[i]["Model"].ToString();
                    attribute.name = driveinfos[i]["DeviceID"].ToString();
                    attribute.partitions = driveinfos[i]["Partitions"].ToString();
                    attribute.size = driveinfos[i]["Size"].ToString();
                    // scheme is "0" when WMI gives no Signature or a Signature of 0, and "1"
                    // otherwise.
                    attribute.scheme = (driveinfos[i]["Signature"] == null) || driveinfos[i]["Signature"].ToString().Equals("0") ? "0" : "1";

                    int diskIndex = Convert.ToInt32(driveinfos[i]["Index"]);
                    // stats is indexed by the WMI disk Index, not by loop position, so stats[2]
                    // describes the disk with Index 2. An Index beyond the end of stats throws and
                    // ends the loop through the outer catch.
                    if (stats != null && stats.Length > 0)
                    {
                        attribute.encStat = PSEncryptionStatus(stats[diskIndex]);
                        // encType is the numeric value of EncryptionMode written as a decimal
                        // string.
                        attribute.encType = ((int)stats[diskIndex].EncryptionMode).ToString("d");

                    }
                    attribute.serialnumber = DiskIndexToSerialNumber(driveinfos[i]["Index"].ToString());

                    // Looks up this WMI index in disks, which links the WMI data to the DiskID
                    // found during detection.
                    DiskProperty diskInfo = DiskPropertyUtil.GetDiskPropertyByDiskIndex(diskIndex, disks);

                    if (diskInfo.DiskID != null)
                    {
                        diskAttributes.Add(diskInfo.DiskID, attribute);
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Error, "GetDiskAttributes() failed with exception: " + e.Message);


            }
            return diskAttributes;
        }

        /// <summary>
        /// knownDiskTable must be non-null; it is replaced through ref by the merge of detected
        /// details into it. detectDiskTable is set to null first so the out parameter is assigned
        /// even when an exception is caught. After a failure it is either null or the detailed
        /// table, depending on where the failure happened.
        /// </summary>
        public static void InitializeDiskTable(out List<DiskProperty> detectDiskTable, ref List<DiskProperty> knownDiskTable)
        {
            MATrace.WriteLine(MATrace.LogLevel.Full, "DrInstall.Disk.InitializeDiskTable() in");

            detectDiskTable = null;

            try
            {
                List<DiskProperty> detectDiskSimpleTable = Disks.BuildupSimpleDiskTable();

                // Sorts by the index string, so the order is textual: "10" comes before "2".
                detectDiskSimpleTable.Sort(delegate(DiskProperty x, DiskProperty y)
                {
                    return x.DiskIndex.CompareTo(y.DiskIndex);
                });

                MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "Simple detectDiskTable count=" + detectDiskSimpleTable.Count);
                for (int i = 0; i < detectDiskSimpleTable.Count; i++)
                {
                    MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "Simple detectDiskTable[" + i + "]: " + detectDiskSimpleTable[i].ToString());
                }

                // The detailed step works on the sorted list, so detectDiskTable keeps the same
                // order.
                detectDiskTable = Disks.BuildupDetailedDiskTable(detectDiskSimpleTable);

                MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "Detail detectDiskTable count=" + detectDiskTable.Count);
                for (int i = 0; i < detectDiskTable.Count; i++)
                {
                    MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "Detail detectDiskTable[" + i + "]: " + detectDiskTable[i].ToString());
                }

                MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "knownDiskTable count=" + knownDiskTable.Count);
                for (int i = 0; i < knownDiskTable.Count; i++)
                {
                    MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "knownDiskTable[" + i + "]: " + knownDiskTable[i].ToString());
                }
                MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "Start to build detail knownDiskTable");

                // FillDetailInDiskTable receives the sorted, detailed detection table, and its
                // result replaces the caller's list.
                knownDiskTable = DiskPropertyUtil.FillDetailInDiskTable(knownDiskTable, detectDiskTable);

                MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "Detail knownDiskTable count=" + knownDiskTable.Count);
                for (int i = 0; i < knownDiskTable.Count; i++)
                {
                    MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "Detail knownDiskTable[" + i + "]: " + knownDiskTable[i].ToString());
                }


            }

            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, so callers must check detectDiskTable for
                // null.
                MATrace.WriteLine(CydaNia.MATrace.LogLevel.Error, "DrInstall.Disk.InitializeDiskTable() exception: " + ex.ToString());

            }

            MATrace.WriteLine(CydaNia.MATrace.LogLevel.Full, "DrInstall.Disk.InitializeDiskTable() out");

        }

        /// <summary>
        /// Maps a disk's progress state to a status code from "0" to "4". NoOperationMode and
        /// NotSupported share "3", and any unlisted state gives "0". The position of the default
        /// label in the switch has no effect on which case matches.
        /// </summary>
        private static string PSEncryptionStatus(DiskEncryptionStatus diskStat)
        {
            string encStatus = string.Empty;

            switch (diskStat.Encrypting)
            {
                case EncryptionStatus.ReadingDisk:
                    encStatus = "0";
                    break;

                case EncryptionStatus.SavingKey:
                    encStatus = "1";
                    break;

                case EncryptionStatus.Writing:
                    encStatus = "2";
                    break;

                case EncryptionStatus.NoOperationMode:
                case EncryptionStatus.NotSupported:
                    encStatus = "3";
                    break;

                case EncryptionStatus.Decrypting:
                    encStatus = "4";
                    break;

                default:
                    encStatus = "0";
                    break;

                case EncryptionStatus.Encrypting:
                    // For Encrypting, the code depends on EncryptedSize / DiskSize: 100 of 100
                    // gives 1.0 and "2", 40 of 100 gives 0.4 and "4", and 0 of 100 gives "1". With
                    // DiskSize 0, the double division gives Infinity ("2") when some data is
                    // encrypted and NaN ("0") when none is; a negative ratio also gives "0".
                    double percent = (double)diskStat.EncryptedSize / (double)diskStat.DiskSize;

                    if (percent >= 1)
                    {
                        encStatus = "2";
                    }
                    else if (percent < 1 && percent > 0)
                    {
                        encStatus = "4";
                    }
                    else if (percent == 0)
                    {
                        encStatus = "1";
                    }
                    else
                    {
                        encStatus = "0";
                    }

                    break;
            }

            return encStatus;
        }

        /// <summary>
        /// Returns a display name built from cipher, mode and key size. AES_256 and any value not
        /// listed map to "AES-CBC-256".
        /// </summary>
        public static string EncryptionTypeToString(EncryptionType encryption)
        {
            string retStr = string.Empty;

            {
                switch (encryption)
                {

                    case EncryptionType.AES_128:
                        retStr = "AES-CBC-128";
                        break;
                    case EncryptionType.AES_192:
                        retStr = "AES-CBC-192";
                        break;
                    case EncryptionType.AES_128_ECB:
                        retStr = "AES-ECB-128";
                        break;
                    case EncryptionType.AES_192_ECB:
                        retStr = "AES-ECB-192";
                        break;
                    case EncryptionType.AES_256_ECB:
                        retStr = "AES-ECB-256";
                        break;
                    case EncryptionType.AES_128_XTS:
                        retStr = "AES-XTS-128";
                        break;

                    case EncryptionType.AES_192_XTS:
                        retStr = "AES-XTS-192";
                        break;
                    case EncryptionType.AES_256_XTS:
                        retStr = "AES-XTS-256";
                        break;
                    case EncryptionType.Hardware:
                        retStr = "Hardware";
                        break;
                    case EncryptionType.Unknown:
                        retStr = "Unknown";
                        break;
                    case EncryptionType.AES_256:
                    default:
                        retStr = "AES-CBC-256";
                        break;
                }
                return retStr;
            }
        }

        #endregion


    }
}
