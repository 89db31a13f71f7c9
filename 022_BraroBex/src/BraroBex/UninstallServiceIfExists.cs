using System;
using System.Diagnostics;
using System.ServiceProcess;
using CydaNia;

namespace FDESetup
{
    /// <summary>
    /// Removes the service of FDE for BitLocker under its former name (TmSecMB) when it is still there.
    /// </summary>
    static class UninstallServiceIfExists
    {
        const string OldServiceName = "TmSecMB";

        public static void Check()
        {
            try
            {
                foreach (ServiceController service in ServiceController.GetServices())
                {
                    if (string.Compare(service.ServiceName, OldServiceName, StringComparison.OrdinalIgnoreCase) != 0)
                        continue;

                    if (service.Status != ServiceControllerStatus.Stopped)
                    {
                        service.Stop();
                        service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 1, 0));
                    }

                    Process proc = new Process();
                    proc.StartInfo = new ProcessStartInfo { FileName = "sc.exe", Arguments = "delete " + OldServiceName, CreateNoWindow = true, ErrorDialog = false };
                    proc.Start();
                    proc.WaitForExit();
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, "Service " + OldServiceName + " deleted: " + proc.ExitCode);
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "UninstallServiceIfExists: " + e.Message);
            }
        }
    }
}
