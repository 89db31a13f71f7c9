using System;
using System.Security.Principal;
using System.Management;
using System.ServiceProcess;

using CydaNia;
using CydaNia.VELNENORServer;
using CydaNia.VELNENORServer.Internal;
using CydaNia.Cryptography;


namespace CydaNia.Install
{
    /// <summary>
    /// Contains code and helper methods for standalone installation of DA product.
    /// </summary>
    public class StandaloneInstall
    {
        /// <summary>
        /// Set only by the overload that generates a device ID.
        /// </summary>
        private string DeviceID;
        /// <summary>
        /// Initiates standalone installation using system-generated DeviceID and system's machine name.
        /// </summary>
        /// <param name="username">Username that will be added or modified to assume management rights during this and/or 
        /// future communication with DA server during Activation.</param>
        /// <param name="passcode">Password to be associated with username when interacting with DA server.</param>
        /// <param name="enterprise">Name of enterprise with which to associate username and setup communication 
        /// with server. Ex. acme-instance\default</param>
        /// <param name="appIndex">Specifies which application installation you want to carry out during installation. 
        /// Ex. ApplicationIndex.FDE.</param>
        /// <returns>Status object indicaing success or failure of installation. Status.Reason will say why installation 
        /// failed.</returns>
        public InstallStatus Install(
            string username,
            string passcode,
            string enterprise,
            ApplicationIndex appIndex)
        {
            // Generates a new device ID on every call, so repeated installs present as different
            // devices.
            DeviceID = DeviceId.GenerateDeviceID().ToString();
            return Install(username, passcode, enterprise, appIndex, DeviceID);
        }
        /// <summary>
        /// Initiates standalone installation using system's machine name.
        /// </summary>
        /// <param name="username">Username that will be added or modified to assume management rights during this and/or 
        /// future communication with DA server during Activation.</param>
        /// <param name="passcode">Password to be associated with username when interacting with DA server.</param>
        /// <param name="enterprise">Name of enterprise with which to associate username and setup communication 
        /// with server. Ex. acme-instance\default</param>
        /// <param name="appIndex">Specifies which application installation you want to carry out during installation. 
        /// Ex. ApplicationIndex.FDE.</param>
        /// <param name="deviceId">ID number that server will know system as.</param>
        /// <returns>Status object indicaing success or failure of installation. Status.Reason will say why installation 
        /// failed.</returns>
        public InstallStatus Install(
            string username,
            string passcode,
            string enterprise,
            ApplicationIndex appIndex,
            string deviceId)
        {
            // Uses the local machine name as the device name.
            return Install(username, passcode, enterprise, appIndex, deviceId, Environment.MachineName);
        }
        /// <summary>
        /// Standalone installation with user-specified device ID and device name.
        /// </summary>
        /// <param name="username">Username that will be added or modified to assume management rights during this and/or 
        /// future communication with DA server during Activation.</param>
        /// <param name="passcode">Password to be associated with username when interacting with DA server.</param>
        /// <param name="enterprise">Name of enterprise with which to associate username and setup communication 
        /// with server. Ex. acme-instance\default</param>
        /// <param name="appIndex">Specifies which application installation you want to carry out during installation. 
        /// Ex. ApplicationIndex.FDE.</param>
        /// <param name="deviceId">ID number that server will know system as.</param>
        /// <param name="deviceName">Name of system, ultimately displayed at the server console. </param>
        /// <returns>Always null.</returns>
        public InstallStatus Install(
            string username,
            string passcode,
            string enterprise,
            ApplicationIndex appIndex,
            string deviceId,
            string deviceName)
        {

            // Returns null without using any argument, so callers of every overload must handle
            // null.
            return null;
        }

    }
}
