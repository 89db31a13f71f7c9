using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Windows.Forms;
using CydaNia;
using CydaNia.Data.Types.CommonFramework;
using FDEForBitlocker;
using FDESetup.Properties;
using LanraLioInstall;

namespace FDESetup
{
    /// <summary>
    /// Installs FDE for BitLocker: registers the device with the PolicyServer, installs the MSI of the setup, and writes
    /// the scratch space the service FDEForBitlockerService starts from, with the recovery key it enables BitLocker with.
    /// The GUI install asks for the PolicyServer and the credentials first.
    /// </summary>
    class InstallActions
    {
        internal const string ProductFolder = @"\AlmeZo\TMFDE Encryption Management\";
        internal const string TrayName = "TMFDEForBitLocker.exe";

        // the service reads it from its folder at start (FdeForBitlockerService.GetScratchSpace)
        const string ScratchspaceFile = "scratchspace.bin";

        protected string Host;
        protected string Enterprise;
        protected string UserName;
        protected string Password;

        /// <summary>
        /// Why the install failed.
        /// </summary>
        protected string Message;

        /// <summary>
        /// Program Files of the 32 bit programs, where the MSI installs (as Program.GetTrayPath finds it).
        /// </summary>
        internal static string ProgramFilesFolder
        {
            get
            {
                if (8 == IntPtr.Size || !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
                {
                    return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                }
                return Environment.GetEnvironmentVariable("ProgramFiles");
            }
        }

        internal static string InstallFolder
        {
            get { return ProgramFilesFolder + ProductFolder; }
        }

        public virtual int BeginInstall()
        {
            using (InstallForm form = new InstallForm())
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return (int)FDEExitCode.UserCancel;
                }
                Host = form.Host;
                Enterprise = form.Enterprise;
                UserName = form.UserName;
                Password = form.Password;
            }

            int result = Install();
            if (result != (int)FDEExitCode.NoError)
            {
                MessageBox.Show(Message, Resources.FDE_for_Bitlocker);
            }
            return result;
        }

        protected int Install()
        {
            try
            {
                string tempDir = Path.GetTempPath() + Path.GetRandomFileName();
                Directory.CreateDirectory(tempDir);
                if (!ResourceAccess.WriteResourceFile(Resources.SetupMSIFileName, false, true, tempDir))
                {
                    Message = string.Format(Resources.Unable_to_extract_library, Resources.SetupMSIFileName, tempDir);
                    MATrace.WriteLine(MATrace.LogLevel.Support, Message);
                    return (int)FDEExitCode.UnpackFailed;
                }

                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Registering the device with " + Host);
                CydaNia.Install.InstallStatus status = new CydaNia.Install.ServerInstall().Install(UserName, new TMSecureString(Password), Enterprise, Host, ApplicationIndex.FDEForBitlocker);
                if (!status.Success)
                {
                    Message = status.Reason();
                    MATrace.WriteLine(MATrace.LogLevel.Support, "ServerInstall: " + Message + " (" + status.GetResponseCode + ")");
                    if (status.GetResponseCode == (int)ResponseCode.InvalidUserNameOrPassword)
                    {
                        return (int)FDEExitCode.InvalidUsernameOrPassword;
                    }
                    return (int)FDEExitCode.GeneralErrorOrException;
                }
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Device ID: " + status.GetServerData.DeviceID);

                string msi = Path.Combine(tempDir, Resources.SetupMSIFileName);
                int msiexec = RunMsiexec("/i \"" + msi + "\" /norestart /quiet /qn /l*v \"" + msi + ".log\"");
                if (msiexec != 0 && msiexec != 3010)
                {
                    Message = "MSI install failed: " + msiexec;
                    return (int)FDEExitCode.MSIInstallFailed;
                }

                status.GetServerData.OtherItems["RecoveryKey"] = NewRecoveryKey();
                WriteScratchSpace(status.GetServerData);
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Scratch space written to " + InstallFolder);
                return (int)FDEExitCode.NoError;
            }
            catch (Exception e)
            {
                Message = e.Message;
                MATrace.WriteLine(MATrace.LogLevel.Support, "Install failed: " + e);
            }
            return (int)FDEExitCode.GeneralErrorOrException;
        }

        /// <summary>
        /// Runs msiexec in Program Files and returns its exit code.
        /// </summary>
        internal static int RunMsiexec(string arguments)
        {
            Process proc = new Process();
            proc.StartInfo = new ProcessStartInfo
            {
                FileName = "msiexec",
                Arguments = arguments,
                WorkingDirectory = ProgramFilesFolder,
                CreateNoWindow = true,
                ErrorDialog = false
            };
            proc.Start();
            proc.WaitForExit();

            MATrace.WriteLine(MATrace.LogLevel.Engineering, "MSIEXEC " + arguments + " exited with the exit code: " + proc.ExitCode);
            return proc.ExitCode;
        }

        /// <summary>
        /// A BitLocker recovery password: eight blocks of six digits, each a multiple of 11 below 720896.
        /// </summary>
        static string NewRecoveryKey()
        {
            byte[] random = new byte[16];
            new RNGCryptoServiceProvider().GetBytes(random);
            string[] blocks = new string[8];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = (BitConverter.ToUInt16(random, i * 2) * 11).ToString("D6");
            }
            return string.Join("-", blocks);
        }

        /// <summary>
        /// Writes the scratch space as the service reads it: scratchspace.bin in its folder, BinaryFormatter with simple
        /// assembly names.
        /// </summary>
        static void WriteScratchSpace(ServerCommunicationsData serverData)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BinaryFormatter binForm = new BinaryFormatter();
                binForm.AssemblyFormat = FormatterAssemblyStyle.Simple;
                binForm.Serialize(memoryStream, serverData);
                File.WriteAllBytes(InstallFolder + ScratchspaceFile, memoryStream.ToArray());
            }
        }
    }
}
