/*
 * Runs a recovery console UI, taking its disk-layout data either over IPC from a background
 * service or from a local scratch-space object, and writing the UI's server data back to that same
 * source when the UI returns. Main waits for IPC, chooses the data source, optionally builds
 * authentication from two Base64 keys in its arguments, then starts the UI. PrebootStart is a
 * second way in, where the caller supplies authentication and data. On the IPC path, a background
 * thread copies disk encryption status into the UI every 900 ms. PrepareLinuxMountingDirectories
 * creates mount folders for the software-encrypted disks in DiskStatus.
 */
using System;
using System.Threading;
using System.Windows.Forms;


using CydaNia;
using CydaNia.Authentication;
using CydaNia.Cryptography;
using CydaNia.Credentials;
using CydaNia.LanraLio;


namespace RecoveryConsole
{
    public static class Program
    {
        /// <summary>
        /// Set from IPC setup; in Main it decides whether data is read and saved through the
        /// service proxy or through local scratch space.
        /// </summary>
        private static bool UseIPC = false;
        /// <summary>
        /// Set by PrebootStart; if already set when Main runs, it is used in preference to the
        /// command-line keys.
        /// </summary>
        private static AuthenticationStatus _auth = null;
        private static ServerCommunicationsData _data = null;
        /// <summary>
        /// Receives the UI's server data after Start returns, only on the scratch-space path.
        /// </summary>
        public static ServerCommunicationsData changes = null;
        /// <summary>
        /// Handed to the UI and read by PrepareLinuxMountingDirectories, which reads its Length
        /// directly, so it must be assigned first.
        /// </summary>
        public static DiskInfo[] DiskStatus = null;
        private static Thread encryptionProgress;

        private static RecoveryUI.RecoveryUI ui;





        /// <summary>
        /// Creates each FullSoftware or ShortSoftware disk's MountingPath, then asks
        /// ListPartition.sh for a comma-separated partition list and makes one subfolder per entry,
        /// named "Partition " plus the entry with the device name cut off the front. For example,
        /// device /dev/sda with entry /dev/sda1 gives MountingPath + "Partition 1". Each entry is
        /// expected to begin with the device name, since Substring uses its length. Disks of other
        /// types are only logged.
        /// </summary>
        public static void PrepareLinuxMountingDirectories()
        {

            string[] partitions = null;

            for (int i = 0; i < DiskStatus.Length; i++)
            {

                if (DiskType.FullSoftware == DiskStatus[i].Type || DiskType.ShortSoftware == DiskStatus[i].Type)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Limited, "Disk(" + i + ") is software encryption disk");
                    LanraLio.Util.ExecuteShellScriptInLinux("/bin/mkdir", "-p \"" + DiskStatus[i].MountingPath + "\"");
                    String sPartitions = LanraLio.Util.ExecuteShellScriptInLinux("/bin/ListPartition.sh", DiskStatus[i].DeviceName);
                    partitions = sPartitions.Split(',');
                    MATrace.WriteLine(MATrace.LogLevel.Limited, "Partitions:" + string.Join(",", partitions));
                    foreach (String aPartition in partitions)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Limited, "aPartition: " + aPartition);
                        // Skips blank entries, such as the one a trailing comma leaves.
                        if (aPartition.Trim().Length > 0)
                            LanraLio.Util.ExecuteShellScriptInLinux("/bin/mkdir", "-p \"" + DiskStatus[i].MountingPath + "Partition " + aPartition.Trim().Substring(DiskStatus[i].DeviceName.Length) + "\"");
                    }

                    MATrace.WriteLine(MATrace.LogLevel.Limited, "if only create folders for software encryption disks");
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.Limited, "Disk(" + i + ") is not software encryption disk");              

                }

            }
            MATrace.WriteLine(MATrace.LogLevel.Limited, "Total Disk(" + DiskStatus.Length + ") are handled, PrepareLinuxMountingDirectories() exits. ");

        }


        /// <summary>
        /// Caller provides authentication and data, and login is turned off before the UI starts.
        /// IPC.Setup is tried once and not retried. After Start returns, server data is always
        /// written to a new scratch-space object and to changes, whatever UseIPC holds.
        /// </summary>
        public static void PrebootStart(AuthenticationStatus auth, ServerCommunicationsData data, DiskEncryptionStatus[] encryptionStatus, bool eventLoop)
        {
            _auth = auth;
            RecoveryUI.RecoveryUI.authStatus = _auth;
            // Prints exceptions from the UI thread to the console.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            UseIPC = CydaNia.LanraLio.IPC.Setup();            
            ui = new RecoveryUI.RecoveryUI();
 

            RecoveryUI.RecoveryUI.RequireLogin = false;

            ui.Start(data, encryptionStatus, eventLoop, DiskStatus, false);

            LanraLio.LanraLioScratchSpace diskLayout = new LanraLio.LanraLioScratchSpace();

            diskLayout.ServerData = RecoveryUI.RecoveryUI.serverComm.GetServerData;

            changes = RecoveryUI.RecoveryUI.serverComm.GetServerData;
        }

        /// <summary>
        /// Calls IPC.Setup up to 300 times, 3 seconds apart, so it can wait about 15 minutes before
        /// returning false. Setup keeps its channel and proxy between calls, so each retry mainly
        /// probes the connection again.
        /// </summary>
        private static bool WaitForIPCReady()
        {
            bool result = false;
            int retry = 0;
            while (retry < 300 )
            {
                // The assignment inside the condition keeps the last outcome for the check after
                // the loop.
                if (result = CydaNia.LanraLio.IPC.Setup())
                    break;
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Limited, "Failed to setup IPC @ " + (++retry));
                System.Threading.Thread.Sleep(3000);
            }
            if (!result)
            {
                string s = string.Format("Unable to communicate with DraService");
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Limited, s);
            }
            else {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Limited, "Ready to communicate with DraService by IPC");
            }
            return result;
        }


        /// <summary>
        /// The main entry point for the application.
        /// </summary>        
        [STAThread]
        public static void Main(string[] args)
        {

            try
            {
                ServerCommunicationsData data = null;
                DiskEncryptionStatus[] status = null;
                
                UseIPC = WaitForIPCReady();
               
                
                if (!UseIPC)
                {
                    // Without IPC, data comes from local scratch space and status stays null.
                    LanraLio.LanraLioScratchSpace diskLayout = new LanraLio.LanraLioScratchSpace();
                    data = diskLayout.ServerData;
                }
                else
                {
                    // With IPC, shared data, disk lists and current status all come from the
                    // service proxy.
                    RecoveryUI.RecoveryUI.SharedData = CydaNia.LanraLio.IPC.ipcServerInterface;

                    data = CydaNia.LanraLio.IPC.ipcServerInterface.ScratchSpace;
                    status = CydaNia.LanraLio.IPC.ipcServerInterface.DisksStatus;
                    RecoveryUI.RecoveryUI.KnownDiskList = CydaNia.LanraLio.IPC.ipcServerInterface.KnownDiskList;
                    RecoveryUI.RecoveryUI.DetectedDiskList = CydaNia.LanraLio.IPC.ipcServerInterface.DetectedDiskList;
                    encryptionProgress = new Thread(UpdateEncryptionStatues);
                    // As a background thread, the endless poller does not keep the process alive
                    // after Main returns.
                    encryptionProgress.IsBackground = true;
                    encryptionProgress.Start();

                    
                }

                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);                                                      

                   
                ui = new RecoveryUI.RecoveryUI();


                // Authentication comes from an existing _auth, otherwise from exactly two
                // arguments: args[0] is the recovery user's key and args[1] the legacy group or
                // enterprise key, both Base64. With any other argument count, no authStatus is set
                // here. Bad Base64 throws FormatException, which the outer catch prints.
                if (_auth != null)
                {
                    RecoveryUI.RecoveryUI.authStatus = _auth;
                }
                else if (args.Length == 2)
                {
                    User user = new User("RecoveryConsole", "", null);
                    AesKey original = new AesKey(Convert.FromBase64String(args[0]));
                    _auth = new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.RECOVERY_CONSOLE, original, user, AuthenticationStatus.AuthenticationType.AUTH_LOCAL);
                    RecoveryUI.RecoveryUI.LegacyGroupOrEnterpriseFileFolderKey = new AesKey(Convert.FromBase64String(args[1]));
                    RecoveryUI.RecoveryUI.authStatus = _auth;

                }

                ui.Start(data, status, false, DiskStatus, true);

                // Server data is saved back to whichever source it was read from above.
                if (!UseIPC)
                {
                    LanraLio.LanraLioScratchSpace diskLayout = new LanraLio.LanraLioScratchSpace();
                    diskLayout.ServerData = RecoveryUI.RecoveryUI.serverComm.GetServerData;
                    changes = RecoveryUI.RecoveryUI.serverComm.GetServerData;
                }
                else
                {
                    CydaNia.LanraLio.IPC.ipcServerInterface.ScratchSpace = RecoveryUI.RecoveryUI.serverComm.GetServerData;
                }
                    
                
            }
            catch (Exception e) { System.Console.WriteLine(e.ToString()); }


        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs ex)
        {
            System.Console.WriteLine(ex.Exception != null ? ex.Exception.ToString() : ex.ToString());
        }

        /// <summary>
        /// Loops forever, copying disk status from the proxy every 900 ms; exceptions are logged
        /// and printed, and the loop keeps going.
        /// </summary>
        static void UpdateEncryptionStatues()
        {
            while (true)
            {
                try
                {
                    RecoveryUI.RecoveryUI.EncryptionStatus = CydaNia.LanraLio.IPC.ipcServerInterface.DisksStatus;
                }
                catch (Exception ee)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Limited, ee.ToString());
                    System.Console.WriteLine(ee.ToString());
                }
                System.Threading.Thread.Sleep(900);
            }
        }
    }
}
