/*
 * Upgrades an earlier MSI install. Start removes the old package, extracts the new MSI from
 * embedded resources into a fresh random temp folder, and installs it, with InstallExitCode
 * carrying the result between steps.
 */
using System;
using System.IO;
using FDESetup.Properties;
using CydaNia;
using LanraLioInstall;
using Microsoft.Win32;
using System.Windows.Forms;

namespace FDESetup
{
    class Upgrade50 : Upgrader
    {
        /// <summary>
        /// Set in Start just before ExtractMSI, which creates the folder if it is missing.
        /// </summary>
        string TempDir = null;
        protected int InstallExitCode
        {
            get;
            private set;
        }

        public override int Start()
        {
            InstallExitCode = (int)FDEForBitlocker.FDEExitCode.NoError;

            //
            // remove v5.0 MSI.
            //
            InstallExitCode = UninstallOldMSI();
            // If removal fails, its code is returned and nothing is extracted.
            if (InstallExitCode != (int)FDEForBitlocker.FDEExitCode.NoError)
            {
                // something is wrong, return
                return InstallExitCode;
            }

            //
            // extract new MSI.
            //            
            TempDir = Path.GetTempPath() + Path.GetRandomFileName();

            MATrace.WriteLine(MATrace.LogLevel.Engineering, "TempFolder: " + TempDir);

            // Start checks InstallExitCode, not this method's return value. An extraction failure
            // throws out of Start instead of returning.
            ExtractMSI();
            if (InstallExitCode == (int)FDEForBitlocker.FDEExitCode.NoError)
            {
                return InstallPassthroughMSI(TempDir + "\\" + Resources.SetupMSIFileName);
            }

            return InstallExitCode;
        }

        int ExtractMSI()
        {
            if (!Directory.Exists(TempDir))
            {
                Directory.CreateDirectory(TempDir);
            }

            // On failure, the exit code is set to InstallTempUnwritableError before the exception
            // is thrown, so the property records the cause.
            if (!ResourceAccess.WriteResourceFile(Resources.SetupMSIFileName, false, false, this.TempDir))
            {
                MATrace.WriteLine(MATrace.LogLevel.Support, Resources.Unable_to_extract_library);

                InstallExitCode = (int)FDEForBitlocker.FDEExitCode.InstallTempUnwritableError;
                //throw installer specific exception
                throw new Exception(string.Format(Resources.Unable_to_extract_library, Resources.SetupMSIFileName, this.TempDir));
            }

            return InstallExitCode = (int)FDEForBitlocker.FDEExitCode.NoError;
        }
    }
}
