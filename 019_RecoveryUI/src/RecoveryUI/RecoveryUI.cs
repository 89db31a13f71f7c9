/*
 * Holds static state shared across the recovery UI, such as the server connection, authentication
 * status and disk lists, and starts the main menu. Start builds the shared ServerCommunications
 * from the supplied data and sets up the MainMenu form. It then shows the form as a modal dialog
 * when a message pump already runs, or starts a new pump with Application.Run.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Management;

using CydaNia.UI.CrossOS;
using CydaNia;
using CydaNia.Authentication;
using CydaNia.Cryptography;
using CydaNia.LanraLio;
using CydaNia.Disk;
using NetworkControl;

namespace RecoveryUI
{
    public class RecoveryUI
    {
        /// <summary>
        /// Shared server connection created by Start; ChangeEnterprise replaces it after a
        /// successful enterprise change.
        /// </summary>
        public static ServerCommunications serverComm = null;

        public static AuthenticationStatus authStatus = null;
        public static AesKey LegacyGroupOrEnterpriseFileFolderKey = null;
        public static DiskInfo[] DiskStatus = null;

        public static DiskEncryptionStatus[] EncryptionStatus { set; get; }

        /// <summary>
        /// The detected disks on the target machine.
        /// </summary>
        public static List<DiskProperty> DetectedDiskList { set; get; }

        /// <summary>
        /// The list of known disks on the server synchronized to the target machine.
        /// </summary>
        public static List<DiskProperty> KnownDiskList { set; get; }

        /// <summary>
        /// The shared data for various UI processes.
        /// </summary>
        public static ZenroDex.IServerMethods SharedData{ get; set; }

        public static bool RequireLogin = true;

        ServerCommunicationsData _data;

        MainMenu m;

        /// <summary>
        /// Stores the disk info and builds serverComm before the QA check below reads it.
        /// </summary>
        public void Start(ServerCommunicationsData data, DiskEncryptionStatus[] encryptionStatus,
            bool alreadyHasMessagePump, DiskInfo[] diskInfo, bool showWiFi)
        {
            _data = data;
            DiskStatus = diskInfo;

            serverComm = new ServerCommunications(CydaNia.ApplicationIndex.Bitmap, _data, false);

            // Visual styles and the text rendering default are set only when this call will create
            // the message pump; SetCompatibleTextRenderingDefault has to run before the first
            // window is created.
            if (!alreadyHasMessagePump)
            {
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            }

            // Copied to MainMenu before the menu is constructed.
            MainMenu.RequireLogin = RequireLogin;

            m = new MainMenu();

            m.DisplayWiFi(showWiFi);
            m.encryptionStatus = encryptionStatus;
            bool isQAAutoTestMode = false;
            // Each level is checked for null or emptiness before reading the LastUser column of
            // the first row of the first table; a missing value is only traced.
            if (serverComm != null && serverComm.SystemInfoDS != null
                && serverComm.SystemInfoDS.Tables != null && serverComm.SystemInfoDS.Tables.Count > 0
                && serverComm.SystemInfoDS.Tables[0].Rows != null && serverComm.SystemInfoDS.Tables[0].Rows.Count > 0)
            {
                string user = serverComm.SystemInfoDS.Tables[0].Rows[0]["LastUser"] as string;
                if (string.IsNullOrEmpty(user))
                {
                    MATrace.WriteLine(MATrace.LogLevel.recoveryMedia, "[RecoveryUI] last userId = NULL");
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.recoveryMedia, "[RecoveryUI] last userId = " + user);
                    // A last user equal to this fixed name turns on QA auto-test mode, which takes
                    // effect only in the branch that runs its own message pump.
                    if (user.Equals("Turing"))
                    {
                        isQAAutoTestMode = true;
                    }
                }
            }
            else
            {
                MATrace.WriteLine(MATrace.LogLevel.recoveryMedia, "[RecoveryUI] last userId = NULL!!!!");
            }
            
            // With an existing pump the menu is shown modally and centred; otherwise
            // Application.Run blocks until the menu closes.
            if (alreadyHasMessagePump)
            {
                m.StartPosition = FormStartPosition.CenterScreen;
                m.ShowDialog();
            }
            else
            {
                if(isQAAutoTestMode)
                {
                    m.StartDecryptingDiskForQAAutoTesting();
                }                
                System.Windows.Forms.Application.Run(m);
            }
        }
    }
}
