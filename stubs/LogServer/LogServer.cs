// Stand-in for LogServer.exe, the FDE log server that the setup's loader, the upgrades and the uninstall start with
// their process id. The product's trace (CydaNia.MATrace) sends each line to the named pipe "TMFDELOG_NamedPipe"
// (one connection a line). This one takes those lines and appends them to FDE.log in the product's log folder
// (<CommonApplicationData>/AlmeZo/Full Disk Encryption, or the folder given with FDE_LOG_DIR) until the process it
// was started for has ended: the one whose id it is given, else the one that started it (the FDE service, which stops
// the real log server with a named event that does not exist here).
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace LogServer
{
    public static class Program
    {
        private const string PipeName = "TMFDELOG_NamedPipe";

        public static int Main(string[] args)
        {
            Process owner = null;
            int pid;
            if (args.Length == 0 && int.TryParse(File.ReadAllText("/proc/self/stat").Split(')')[1].Trim().Split(' ')[1], out pid))
            {
                owner = Process.GetProcessById(pid);
            }
            else if (args.Length > 0 && int.TryParse(args[0], out pid))
            {
                try
                {
                    owner = Process.GetProcessById(pid);
                }
                catch (ArgumentException)
                {
                    return 1;
                }
            }

            string folder = Environment.GetEnvironmentVariable("FDE_LOG_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AlmeZo"), "Full Disk Encryption");
            }
            Directory.CreateDirectory(folder);
            string logFile = Path.Combine(folder, "FDE.log");

            while (owner == null || !owner.HasExited)
            {
                using (NamedPipeServerStream pipe = new NamedPipeServerStream(PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                {
                    IAsyncResult wait = pipe.BeginWaitForConnection(null, null);
                    while (!wait.AsyncWaitHandle.WaitOne(500))
                    {
                        if (owner != null && owner.HasExited)
                        {
                            return 0;
                        }
                    }
                    pipe.EndWaitForConnection(wait);
                    using (StreamReader reader = new StreamReader(pipe))
                    {
                        string line = reader.ReadToEnd();
                        File.AppendAllText(logFile, line.TrimEnd('\r', '\n') + Environment.NewLine);
                    }
                }
            }
            return 0;
        }
    }
}
