// Stand-in for Microsoft.VisualBasic.Devices.ComputerInfo (.NET Framework's Microsoft.VisualBasic.dll, absent from
// Mono on Debian). Only OSFullName, which the FDE services report to their clients: the full name of the running
// operating system, read from /etc/os-release where it exists, else the runtime's OS version string.
using System;
using System.IO;

namespace Microsoft.VisualBasic.Devices
{
    public class ComputerInfo
    {
        private const string OsReleaseFile = "/etc/os-release";

        public string OSFullName
        {
            get
            {
                try
                {
                    if (File.Exists(OsReleaseFile))
                    {
                        foreach (string line in File.ReadAllLines(OsReleaseFile))
                        {
                            if (line.StartsWith("PRETTY_NAME=", StringComparison.Ordinal))
                            {
                                return line.Substring("PRETTY_NAME=".Length).Trim('"');
                            }
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                return Environment.OSVersion.ToString();
            }
        }
    }
}
