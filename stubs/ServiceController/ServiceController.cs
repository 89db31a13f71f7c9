// Stand-in for the Windows service manager, as the setups and the custom action see it through
// System.ServiceProcess.ServiceController and ServiceControllerStatus (Mono's throw NotImplementedException).
// The services it knows are those installed: the msiexec stand-in records each service a package installs as the file
// services/<name> in $FDE_DEVICE_DIR (default /tmp/fde-device), holding the path of the service's program. A service
// runs under mono-service with the lock file services/<name>.lock (mono-service writes its process id there and
// deletes it once the service has stopped): it is Running while that file's process lives and takes SIGTERM (which
// mono-service does once OnStart has returned), else Stopped. Start runs mono-service on the program in the program's
// folder (the service's working folder), Stop sends SIGTERM (mono-service then calls OnStop). An unknown service throws
// InvalidOperationException, as on Windows.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    // what WaitForStatus throws when the time is up
    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message)
        {
        }
    }

    public class ServiceController
    {
        private const int SIGTERM = 15;
        private static readonly string Folder = Path.Combine(Environment.GetEnvironmentVariable("FDE_DEVICE_DIR") ?? "/tmp/fde-device", "services");

        [DllImport("libc")]
        private static extern int kill(int pid, int signal);

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; private set; }

        private string LockFile
        {
            get { return Path.Combine(Folder, ServiceName + ".lock"); }
        }

        private string Program()
        {
            string record = Path.Combine(Folder, ServiceName);
            if (!File.Exists(record))
                throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
            return File.ReadAllText(record).Trim();
        }

        private int ProcessId()
        {
            int pid;
            try
            {
                return int.TryParse(File.ReadAllText(LockFile).Trim(), out pid) ? pid : 0;
            }
            catch (IOException)
            {
                return 0;
            }
        }

        // mono-service takes SIGTERM once OnStart has returned
        private static bool Started(int pid)
        {
            try
            {
                string caught = File.ReadAllLines("/proc/" + pid + "/status").First(l => l.StartsWith("SigCgt:")).Substring(7);
                return pid > 0 && (Convert.ToUInt64(caught.Trim(), 16) & 1UL << SIGTERM - 1) != 0;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                Program();
                return Started(ProcessId()) ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
            }
        }

        public static ServiceController[] GetServices()
        {
            if (!Directory.Exists(Folder))
                return new ServiceController[0];
            return Directory.GetFiles(Folder).Where(f => !f.EndsWith(".lock")).Select(f => new ServiceController(Path.GetFileName(f))).ToArray();
        }

        public void Start()
        {
            if (Status == ServiceControllerStatus.Running)
                throw new InvalidOperationException("Cannot start service " + ServiceName + " on computer '.'. An instance of the service is already running.");
            string program = Program();
            if (!Directory.Exists("/proc/" + ProcessId()))
                File.Delete(LockFile);   // left by a service process that ended without stopping
            ProcessStartInfo start = new ProcessStartInfo("mono-service", "-d:. -l:\"" + LockFile + "\" -m:" + ServiceName + " \"" + Path.GetFileName(program) + "\"");
            start.UseShellExecute = false;
            start.WorkingDirectory = Path.GetDirectoryName(program);
            Process.Start(start).WaitForExit();
        }

        public void Stop()
        {
            Program();
            int pid = ProcessId();
            if (!Started(pid))
                throw new InvalidOperationException("Cannot stop " + ServiceName + " service on computer '.'.");
            kill(pid, SIGTERM);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(250);
            }
        }
    }
}
