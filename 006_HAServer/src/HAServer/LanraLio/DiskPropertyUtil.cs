using System;
using System.Collections.Generic;

namespace CydaNia.LanraLio
{
    /// <summary>
    /// Look-ups in the disk tables (lists of DiskProperty: the detected disks and the known disks): by disk ID,
    /// index or name, replace an entry, intersect the known disks with the connected ones.
    /// </summary>
    public static class DiskPropertyUtil
    {
        public static DiskProperty GetDiskPropertyByDiskID(string diskID, List<DiskProperty> diskTable)
        {
            if (String.IsNullOrEmpty(diskID) || diskTable == null)
                return null;
            foreach (DiskProperty disk in diskTable)
            {
                if (disk != null && String.Compare(diskID, disk.DiskID, StringComparison.OrdinalIgnoreCase) == 0)
                    return disk;
            }
            return null;
        }

        public static DiskProperty GetDiskPropertyByDiskIndex(int diskIndex, List<DiskProperty> diskTable)
        {
            if (diskTable == null)
                return null;
            foreach (DiskProperty disk in diskTable)
            {
                if (disk != null && disk.DiskIndex == diskIndex.ToString())
                    return disk;
            }
            return null;
        }

        public static DiskProperty GetSystemDiskProperty(List<DiskProperty> diskTable)
        {
            if (diskTable == null)
                return null;
            foreach (DiskProperty disk in diskTable)
            {
                if (disk != null && disk.Role == DiskRole.System)
                    return disk;
            }
            return null;
        }

        public static bool IsMineByDiskID(string diskID, List<DiskProperty> knownDiskTable)
        {
            return GetDiskPropertyByDiskID(diskID, knownDiskTable) != null;
        }

        public static bool IsMineByDiskName(string diskName, List<DiskProperty> knownDiskTable)
        {
            if (String.IsNullOrEmpty(diskName) || knownDiskTable == null)
                return false;
            foreach (DiskProperty disk in knownDiskTable)
            {
                if (disk != null && disk.DiskName == diskName)
                    return true;
            }
            return false;
        }

        public static List<DiskProperty> SetDiskPropertyByDiskID(string diskID, List<DiskProperty> diskTable, DiskProperty newDisk)
        {
            return SetDiskProperty(diskTable, newDisk, delegate(DiskProperty disk) { return String.Compare(diskID, disk.DiskID, StringComparison.OrdinalIgnoreCase) == 0; });
        }

        public static List<DiskProperty> SetDiskPropertyByDiskName(string diskName, List<DiskProperty> diskTable, DiskProperty newDisk)
        {
            return SetDiskProperty(diskTable, newDisk, delegate(DiskProperty disk) { return disk.DiskName == diskName; });
        }

        public static List<DiskProperty> SetDiskPropertyByDiskIndex(string diskIndex, List<DiskProperty> diskTable, DiskProperty newDisk)
        {
            return SetDiskProperty(diskTable, newDisk, delegate(DiskProperty disk) { return disk.DiskIndex == diskIndex; });
        }

        private static List<DiskProperty> SetDiskProperty(List<DiskProperty> diskTable, DiskProperty newDisk, Predicate<DiskProperty> match)
        {
            if (diskTable == null || newDisk == null)
                return diskTable;
            foreach (DiskProperty disk in diskTable)
            {
                if (disk != null && match(disk))
                {
                    disk.SetValue(newDisk);
                    break;
                }
            }
            return diskTable;
        }

        /// <summary>
        /// The disks of the known disk table that are connected (in the detected disk table), in the known table's order.
        /// </summary>
        public static List<DiskProperty> IntersectDiskTable(List<DiskProperty> knownDiskTable, List<DiskProperty> detectDiskTable)
        {
            List<DiskProperty> connected = new List<DiskProperty>();
            if (knownDiskTable == null || detectDiskTable == null)
                return connected;
            foreach (DiskProperty known in knownDiskTable)
            {
                if (known != null && IsMineByDiskID(known.DiskID, detectDiskTable))
                    connected.Add(known);
            }
            return connected;
        }

        /// <summary>
        /// The known disk table (which keeps only disk IDs and keys) with the details of the detected disk of the same ID:
        /// index, name, caption, serial number, model, role, type, encryption and scratch space.
        /// </summary>
        public static List<DiskProperty> FillDetailInDiskTable(List<DiskProperty> knownDiskTable, List<DiskProperty> detectDiskTable)
        {
            List<DiskProperty> filled = new List<DiskProperty>();
            if (knownDiskTable == null)
                return filled;
            foreach (DiskProperty known in knownDiskTable)
            {
                if (known == null)
                    continue;
                DiskProperty disk = new DiskProperty();
                disk.SetValue(known);
                DiskProperty detected = GetDiskPropertyByDiskID(known.DiskID, detectDiskTable);
                if (detected != null)
                {
                    disk.SetValue(detected);
                    disk.DiskID = known.DiskID;
                    disk.ErrorCode = known.ErrorCode;
                }
                filled.Add(disk);
            }
            return filled;
        }

        public static DiskEncryptionStatus GetDiskStatusByDiskName(string diskName, DiskEncryptionStatus[] diskStatus)
        {
            if (String.IsNullOrEmpty(diskName) || diskStatus == null)
                return null;
            foreach (DiskEncryptionStatus status in diskStatus)
            {
                if (status != null && status.DiskName == diskName)
                    return status;
            }
            return null;
        }
    }
}
