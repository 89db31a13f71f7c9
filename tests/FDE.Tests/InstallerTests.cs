using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LanraLio;
using LanraLioInstall;
using Xunit;

namespace FDE.Tests
{
    // The FDE setup TalroLor (016), its loader and the MSI custom actions (014 LanraLio.Install, 008 DummyCustomAction).
    // The programs run as a user runs them: each in a machine folder of its own (the current folder stands for Program
    // Files and System32 under Mono, and for the temporary folder), with the device, Windows-registry and Mono-registry
    // stand-ins kept in that folder, against the policy-server stand-in on 127.0.0.1.
    public class InstallerTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        private class Machine
        {
            public readonly string Dir = Path.Combine(Path.GetTempPath(), "fde-installer-" + Guid.NewGuid().ToString("N"));
            public string Output;

            public Machine()
            {
                Directory.CreateDirectory(Path.Combine(Dir, "device"));
            }

            // Runs a program of bin/ in this machine (windows under xvfb-run); returns the exit code as the shell sees it.
            public int Run(string program, string arguments, bool x = true)
            {
                program = "\"" + Path.Combine(Bin, program) + "\"";
                string command = "mono " + program + " " + arguments;
                ProcessStartInfo start = Prepare(x ? new ProcessStartInfo("xvfb-run", "-a " + command) : new ProcessStartInfo("mono", program + " " + arguments));
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;
                start.WorkingDirectory = Dir;
                using (Process p = Process.Start(start))
                {
                    string err = p.StandardError.ReadToEndAsync().Result;
                    Output = p.StandardOutput.ReadToEnd() + err;
                    Assert.True(p.WaitForExit(180000), Output);
                    return p.ExitCode;
                }
            }

            // Starts the installed DrAService by hand as the README does, with the lock file the service manager's
            // stand-in reads; returns its process id.
            public int StartDrAService()
            {
                string lockFile = Path.Combine(Dir, "device/services/DrAService.lock");
                ProcessStartInfo start = Prepare(new ProcessStartInfo("mono-service", "-d:. -l:" + lockFile + " -m:DrAService DrAService.exe"));
                start.WorkingDirectory = Path.Combine(Dir, "AlmeZo/Full Disk Encryption");
                Process.Start(start).WaitForExit();
                // started: mono-service takes SIGTERM (its stop) once OnStart has returned
                Assert.True(DrAServiceFixture.WaitFor(() =>
                {
                    string status = File.ReadAllText("/proc/" + File.ReadAllText(lockFile).Trim() + "/status");
                    return (Convert.ToUInt64(status.Substring(status.IndexOf("SigCgt:") + 7, 17).Trim(), 16) & 0x4000) != 0;
                }, 60));
                return int.Parse(File.ReadAllText(lockFile));
            }

            private ProcessStartInfo Prepare(ProcessStartInfo start)
            {
                start.UseShellExecute = false;
                start.EnvironmentVariables["FDE_DEVICE_DIR"] = Path.Combine(Dir, "device");
                start.EnvironmentVariables["FDE_WIN32_ROOT"] = Path.Combine(Dir, "win32");
                start.EnvironmentVariables["FDE_LOG_DIR"] = Path.Combine(Dir, "log");
                start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Dir, "registry");
                start.EnvironmentVariables["MONO_PATH"] = Bin;
                start.EnvironmentVariables["TMPDIR"] = Dir;
                start.EnvironmentVariables["PATH"] = Bin + ":" + Environment.GetEnvironmentVariable("PATH");
                return start;
            }

            public string InstalledVersion
            {
                get
                {
                    string values = Path.Combine(Dir, "registry/LocalMachine/software/microsoft/windows/currentversion/uninstall/{17bace08-76bd-4ff5-9a06-5f2fa9ebddea}/values.xml");
                    return File.Exists(values) ? File.ReadAllText(values) : null;
                }
            }
        }

        private static int Code(FDEExitCode code)
        {
            return (byte)(int)code;
        }

        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // A policy server with the enterprise Acme and its user admin/secret, answering on the port returned.
        private static Process PolicyServer(string data, out int port)
        {
            Process seed = Process.Start("mono", "\"" + Path.Combine(Bin, "PolicyServer.exe") + "\" add-user \"" + data + "\" Acme admin secret admin");
            Assert.True(seed.WaitForExit(60000));
            port = FreePort();
            ProcessStartInfo serve = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "PolicyServer.exe") + "\" serve \"" + data + "\" " + port);
            serve.UseShellExecute = false;
            serve.RedirectStandardOutput = true;
            Process server = Process.Start(serve);
            server.StandardOutput.ReadLine();
            return server;
        }

        // A fresh install (pre-install checks, device registered, MSI and parts installed), its failures
        // (a failed check, a wrong password), then the same setup again takes the upgrade path of the installed version,
        // which stops the running service, as the custom action's uninstall does.
        [Fact]
        public void InstallRegistersTheDevice_AndRunAgainUpgrades()
        {
            Machine machine = new Machine();
            int port;
            string services = "";
            using (Process server = PolicyServer(Path.Combine(machine.Dir, "ps"), out port))
            {
                try
                {
                    string install = "/host=127.0.0.1:" + port + " /enterprise=Acme /username=admin /password=";

                    // two disks of the same serial number and model fail a pre-install check
                    string disks = Path.Combine(machine.Dir, "device", "disks");
                    File.WriteAllText(disks, "0 sda SN-1 64424509440 1 hdd Disk\n1 sdb SN-1 64424509440 0 hdd Disk partitions=1\n");
                    Assert.Equal(Code(FDEExitCode.PrecheckChecksOrPreparationsFailed), machine.Run("TalroLor.exe", install + "secret"));
                    Assert.Matches(@"Duplicated HDD\s+Description:[^\n]*\s+Status:\s+Fail", File.ReadAllText(Path.Combine(machine.Dir, "PreInstallCheckReport.txt")));
                    File.Delete(disks);

                    Assert.Equal(Code(FDEExitCode.InvalidUsernameOrPassword), machine.Run("TalroLor.exe", install + "wrong"));
                    Assert.Null(machine.InstalledVersion);

                    // the checks pass on a plain machine: the system disk gets the preboot and the scratch space
                    Assert.Equal(0, machine.Run("TalroLor.exe", install + "secret"));
                    Assert.True(File.Exists(Path.Combine(machine.Dir, "device", "disk0", "files", "ServerData")));
                    Assert.True(File.Exists(Path.Combine(machine.Dir, "device", "preboot")));
                    Assert.Contains("Install Complete", machine.Output);
                    Assert.True(File.Exists(Path.Combine(machine.Dir, "AlmeZo/Full Disk Encryption/EVDABEX.exe")));
                    Assert.Contains("DisplayVersion", machine.InstalledVersion);
                    Assert.Contains(Environment.MachineName, File.ReadAllText(Path.Combine(machine.Dir, "ps/policyserver.xml")));

                    // installed now: only the upgrade path knows /stopifinstalled=yes
                    Assert.Equal(Code(FDEExitCode.AlreadyInstalled), machine.Run("TalroLor.exe", "/stopifinstalled=yes"));

                    // with DrAService running, the upgrade class of the installed version stops it (Upgrade_Preboot: the
                    // restart it asks for starts the service again); the uninstall of the custom action stops it too
                    string lockFile = Path.Combine(machine.Dir, "device/services/DrAService.lock");
                    services += machine.StartDrAService() + " ";
                    Assert.Equal(0, machine.Run("TalroLor.exe", "/quiet"));
                    Assert.Contains("restart your computer", machine.Output);
                    Assert.False(File.Exists(lockFile));
                    services += machine.StartDrAService() + " ";
                    machine.Run("/usr/lib/mono/4.5/installutil.exe", "/u \"AlmeZo/Full Disk Encryption/DRInstall.dll\"", false);
                    Assert.Contains("OnAfterUninstall", machine.Output);
                    Assert.False(File.Exists(lockFile));
                }
                finally
                {
                    server.Kill();
                    Process.Start("kill", "-9 " + services).WaitForExit();   // the service's process outlives OnStop
                }
            }
        }

        // The rules: the upgrade class for the installed version, and an install without its switches.
        [Fact]
        public void UpgradeClassFollowsTheInstalledVersion_AndSwitchesAreRequired()
        {
            Version setup = new Version(6, 1, 0, 0);
            Upgrader upgrader = new Upgrader();
            Assert.Equal("Upgrade_Preboot", upgrader.GetUpgrade(setup, new Version(6, 1, 0, 0)).GetType().Name);
            Assert.Equal("Upgrade_3_1_3", upgrader.GetUpgrade(setup, new Version(3, 1, 3, 7)).GetType().Name);
            Assert.Equal("Upgrade_5_0_0", upgrader.GetUpgrade(setup, new Version(5, 0, 1)).GetType().Name);
            Assert.Equal("Upgrade_6_0_0", upgrader.GetUpgrade(setup, new Version(6, 0, 0, 12)).GetType().Name);
            Assert.Null(upgrader.GetUpgrade(setup, new Version(4, 0)));
            upgrader.allowUnsafe = true;
            Assert.Equal("Upgrade_6_0_0", upgrader.GetUpgrade(setup, new Version(4, 0)).GetType().Name);

            Assert.Equal((int)FDEExitCode.InvalidCommandLine, new Abstraction().Main(new string[] { "/host=127.0.0.1:1", "/username=admin" }));
            Assert.Equal((int)FDEExitCode.InvalidCommandLine, new Abstraction().Main(new string[] { "/host=127.0.0.1:1", "/enterprise=Acme", "/username=admin", "/password=x", "/nosuchswitch" }));
            Assert.Equal((int)FDEExitCode.InvalidCommandLine, new Abstraction().Main(new string[] { "/host=127.0.0.1:1", "/enterprise=Acme", "/username=admin", "/password=x", "/encryption=AES-256" }));
        }

        // The loader unpacks the setup and its files, runs it with the same arguments and returns its exit code.
        [Fact]
        public void LoaderRunsTheSetupAndReturnsItsExitCode()
        {
            Machine machine = new Machine();
            Assert.Equal(Code(FDEExitCode.InvalidCommandLine), machine.Run("LanraLioInstallLoader.exe", "/host=127.0.0.1:1 /username=\"the admin\""));
            Assert.Contains("Invalid command line", machine.Output);
        }

        // The custom actions under Mono's installutil. DummyCustomAction does nothing on install and uninstall;
        // LanraLio.Install refuses to uninstall while a disk is encrypted and uninstalls the preboot once it is decrypted.
        [Fact]
        public void CustomActionsUnderInstallUtil()
        {
            const string installUtil = "/usr/lib/mono/4.5/installutil.exe";
            Machine machine = new Machine();
            Process.Start("ln", "-s \"" + Bin.TrimEnd('/') + "\" \"" + Path.Combine(machine.Dir, "bin") + "\"").WaitForExit();

            Assert.Equal(0, machine.Run(installUtil, "bin/DummyCustomAction.dll", false));
            Assert.Contains("OnCommitted", machine.Output);
            Assert.Equal(0, machine.Run(installUtil, "/u bin/DummyCustomAction.dll", false));
            Assert.Contains("OnAfterUninstall", machine.Output);

            string state = Path.Combine(machine.Dir, "device/disk0/state");
            File.WriteAllText(Path.Combine(machine.Dir, "device/disks"), "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk scratch=full status=2 percent=100\n");
            machine.Run(installUtil, "/u bin/DRInstall.dll", false);
            Assert.DoesNotContain("OnAfterUninstall", machine.Output);
            Assert.Contains("scratch=full", File.ReadAllText(state));

            machine = new Machine();
            Process.Start("ln", "-s \"" + Bin.TrimEnd('/') + "\" \"" + Path.Combine(machine.Dir, "bin") + "\"").WaitForExit();
            File.WriteAllText(Path.Combine(machine.Dir, "device/disks"), "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk scratch=full status=4 percent=0\n");
            machine.Run(installUtil, "/u bin/DRInstall.dll", false);
            Assert.Contains("OnAfterUninstall", machine.Output);
            Assert.Contains("scratch=none", File.ReadAllText(Path.Combine(machine.Dir, "device/disk0/state")));
        }
    }
}
