/*
 * Reports recovery-tool repair results to an enterprise server. UpdateRepairResult turns the host
 * name into a URI and builds a server object for it. It then checks, in order, that the server
 * answers and that its version is supported, and only then sends the list. Any failed step is
 * logged and makes the method return false.
 */
using System;
using System.Collections.Generic;
using CydaNia.VELNENORServer;
using CydaNia.VELNENORServer.Internal;

namespace CydaNia.RecoveryTool
{
    public class RecoveryTool
    {
        /// <summary>
        /// Server object associated with recovery tool.
        /// </summary>
        VELNENORServer.VELNENORServer server;
        ApplicationIndex AppIndex;

        /// <summary>
        /// Updates RT queue with repair result
        /// </summary>
        /// <param name="hostname"> Enterprise server name </param>
        /// <param name="repairResult"> List of repair results to send to the server </param>
        /// <returns>True if the server accepted the repair result.</returns>
        public bool UpdateRepairResult(string hostname, List<RTRepairResult> repairResult)
        {
            MATrace.WriteLine(MATrace.LogLevel.Engineering, "[UpdateRepairResult] in");
            // A null URI from FixURL means the host name could not be turned into an address, and
            // nothing is contacted.
            Uri serverURI = CydaNia.Util.ServerAddressUtil.FixURL(hostname);
            if (serverURI == null)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "[UpdateRepairResult] hostname is not valid");
                return false;
            }

            MATrace.WriteLine(MATrace.LogLevel.Engineering, "[UpdateRepairResult] update recovery tool repair result to server : " + serverURI.AbsoluteUri);
            // Each call replaces the server field. The device ID is a new random GUID on every
            // call, the name is the local machine name, and the application index is fixed to FDE.
            server = new VELNENORServer.VELNENORServer(serverURI, Guid.NewGuid(), Environment.MachineName, ApplicationIndex.FDE);

            bool isServerAvailable = server.IsServerAvailable();
            if (!isServerAvailable)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "[UpdateRepairResult] server is not available");
                return false;
            }

            Dictionary<string, string> serverVersion = new Dictionary<string, string>();
            // The version check sends one entry, keyed WindowsServiceVersion, holding the minimum
            // server version this client accepts.
            serverVersion.Add("WindowsServiceVersion", ServerCommunications.SupportedPSVersion.ToString());
            bool isServerSupported = server.IsVersionSupported(serverVersion);
            if (!isServerSupported)
            {
                MATrace.WriteLine(MATrace.LogLevel.Customer, string.Format("[UpdateRepairResult] server is not supported. Necessary server version is {0} or higher.", ServerCommunications.SupportedPSVersion));
                return false;
            }

            // This line is reached only after both checks pass, and the server's own answer
            // becomes the method's result.
            bool status = server.UpdateRTReapirResult(repairResult);
            MATrace.WriteLine(MATrace.LogLevel.Engineering, "[UpdateRepairResult] out");
            return status;
        }
    }
}
