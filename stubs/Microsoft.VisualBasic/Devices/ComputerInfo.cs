// Stand-in for Microsoft.VisualBasic.Devices.ComputerInfo (.NET Framework's Microsoft.VisualBasic.dll, absent from
// Mono on Debian). Only what the FDE services report to their clients: OSFullName, the full name of the running
// operating system (/etc/os-release, else the runtime's OS version string), and TotalPhysicalMemory, the bytes of
// memory the machine has (MemTotal of /proc/meminfo).
using System;
using System.IO;

namespace Microsoft.VisualBasic.Devices
{
    public class ComputerInfo
    {
        private const string OsReleaseFile = "/etc/os-release";
        private const string MemInfoFile = "/proc/meminfo";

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

        public ulong TotalPhysicalMemory
        {
            get
            {
                foreach (string line in File.ReadAllLines(MemInfoFile))
                {
                    if (line.StartsWith("MemTotal:", StringComparison.Ordinal))
                    {
                        // "MemTotal:       16384000 kB"
                        return ulong.Parse(line.Substring("MemTotal:".Length).Trim().Split(' ')[0]) * 1024;
                    }
                }
                return 0;
            }
        }
    }
}
