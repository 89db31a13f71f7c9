using System.Collections.Generic;
using CydaNia.Authentication;
using CydaNia.VELNENORServer.Internal;

namespace CydaNia.Install
{
    /// <summary>
    /// Result of a ServerInstall call: the device's server data after the call, the disks as the server answered them,
    /// the server's response code and, after Install, the sign-in of the installing user (with the device's DEK).
    /// </summary>
    public class InstallStatus : Status
    {
        public InstallStatus(bool successful, string reason, int responseCode, ServerCommunicationsData serverData,
            List<DiskIdentity> diskList, AuthenticationStatus authenticationStatus)
            : base(successful, reason)
        {
            GetResponseCode = responseCode;
            GetServerData = serverData;
            GetDiskList = diskList ?? new List<DiskIdentity>();
            AuthenticationStatus = authenticationStatus;
        }

        public ServerCommunicationsData GetServerData { get; private set; }

        public List<DiskIdentity> GetDiskList { get; private set; }

        public int GetResponseCode { get; private set; }

        public AuthenticationStatus AuthenticationStatus { get; private set; }
    }
}
