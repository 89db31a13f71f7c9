using System.Collections.Generic;
using CydaNia.VELNENORServer.Internal;

namespace CydaNia
{
    /// <summary>
    /// Result of Disk.RequestDisks: the server's response code, the disks as it answered them (each with its
    /// Response) and the device's server data with the granted disks kept in it.
    /// </summary>
    public class RequestDiskStatus
    {
        public RequestDiskStatus(int responseCode, List<DiskIdentity> diskList, ServerCommunicationsData serverData)
        {
            GetResponseCode = responseCode;
            GetDiskList = diskList;
            GetServerData = serverData;
        }

        public int GetResponseCode { get; private set; }

        public List<DiskIdentity> GetDiskList { get; private set; }

        public ServerCommunicationsData GetServerData { get; private set; }
    }
}
