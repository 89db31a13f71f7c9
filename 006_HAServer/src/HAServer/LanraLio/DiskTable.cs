using System;
using System.Collections.Generic;
using CydaNia.VELNENORServer.Internal;

namespace CydaNia.LanraLio
{
    /// <summary>
    /// The known disks of a device: the disks whose keys its server data (the scratch space) holds. Only what the
    /// server data knows is filled in (DiskID, serial number, model); the rest comes from the detected disks.
    /// </summary>
    public class DiskTable
    {
        private ServerCommunicationsData _serverData;

        public DiskTable(ServerCommunicationsData serverData)
        {
            _serverData = serverData;
        }

        public List<DiskProperty> LoadDiskTableFromScrtachSpace()
        {
            List<DiskProperty> knownDiskTable = new List<DiskProperty>();
            if (_serverData == null)
            {
                return knownDiskTable;
            }

            foreach (DiskIdentity disk in new CydaNia.Disk.Disk().GetAllDisksInfoFromServerData(_serverData))
            {
                DiskProperty knownDisk = new DiskProperty();
                knownDisk.DiskID = disk.DiskID;
                knownDisk.SerialNumber = disk.DiskSN;
                knownDisk.Model = disk.DiskModel;
                knownDiskTable.Add(knownDisk);
            }
            return knownDiskTable;
        }
    }
}
