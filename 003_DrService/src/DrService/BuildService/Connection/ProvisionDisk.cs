/*
 * Passes the selected disk's name to the native ProvisionDisk export of drsp.dll and traces the
 * integer code it returns.
 */
using System.Runtime.InteropServices;
using CydaNia;

namespace DrAService
{
    class ProvisionDisk
    {
        const string SCRATCHSPACEDLL = "drsp.dll";

        CydaNia.LanraLio.DiskEncryptionStatus _disk;

        /// <summary>
        /// The DLL is loaded on the first call, so if drsp.dll is missing, Provision throws
        /// DllNotFoundException at that point.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "ProvisionDisk")]
        static extern int ProvisionSelectedDisk(string Disk);

        public ProvisionDisk(CydaNia.LanraLio.DiskEncryptionStatus disk)
        {
            _disk = disk;
        }

        public void Provision()
        {
            int retVal = 0;

            retVal = ProvisionSelectedDisk(_disk.DiskName);

            // The return code is only logged, because Provision itself returns nothing.
            MATrace.WriteLine(MATrace.LogLevel.Information, "Provision disk returned: " + retVal);
        }
    }
}
