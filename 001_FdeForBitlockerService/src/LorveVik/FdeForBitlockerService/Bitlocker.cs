using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using CydaNia;

namespace FDEForBitlocker
{
    /// <summary>
    /// The BitLocker volumes of the primary disk (disk 0), as WMI Win32_EncryptableVolume reports them.
    /// </summary>
    public class Bitlocker
    {
        private const string EncryptableVolumeScope = @"\\.\root\CIMV2\Security\MicrosoftVolumeEncryption";

        public Bitlocker()
        {
            BitlockerVolumesDrive0 = new List<BitLockerVolume>();
            Rescan();
        }

        public List<BitLockerVolume> BitlockerVolumesDrive0 { get; private set; }

        public int PrimaryDisk
        {
            get { return 0; }
        }

        public long VolumeSize
        {
            get { return BitlockerVolumesDrive0.Sum(vol => vol.VolumeSize); }
        }

        /// <summary>
        /// Reads the BitLocker volumes of disk 0 again; true when they are not the ones read before.
        /// </summary>
        public bool Rescan()
        {
            try
            {
                var sizes = new Dictionary<string, long>();
                using (var disks = new ManagementObjectSearcher(string.Format("SELECT * FROM Win32_DiskDrive WHERE Index = {0}", PrimaryDisk)))
                {
                    foreach (ManagementObject disk in disks.Get())
                    {
                        foreach (ManagementObject partition in disk.GetRelated("Win32_DiskPartition"))
                        {
                            foreach (ManagementObject logicalDisk in partition.GetRelated("Win32_LogicalDisk"))
                            {
                                sizes[(string)logicalDisk["DeviceID"]] = Convert.ToInt64(logicalDisk["Size"]);
                            }
                        }
                    }
                }

                var volumes = new List<BitLockerVolume>();
                using (var encryptableVolumes = new ManagementObjectSearcher(EncryptableVolumeScope, "SELECT * FROM Win32_EncryptableVolume"))
                {
                    foreach (ManagementObject volume in encryptableVolumes.Get())
                    {
                        var driveLetter = (string)volume["DriveLetter"];
                        if (driveLetter != null && sizes.ContainsKey(driveLetter))
                        {
                            volumes.Add(new BitLockerVolume(volume, driveLetter, sizes[driveLetter]));
                        }
                    }
                }

                var changed = !volumes.Select(vol => vol.DriveLetter).SequenceEqual(BitlockerVolumesDrive0.Select(vol => vol.DriveLetter));
                BitlockerVolumesDrive0 = volumes;
                return changed;
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, "Can't read the BitLocker volumes: " + ex);
                return false;
            }
        }
    }
}
