using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CydaNia;
using FDEForBitlocker;
using Xunit;

namespace FDE.Tests
{
    // The setup of FDE for BitLocker (022, FDESetup.exe beside the tests) run as a user runs it: Program Files is a
    // folder of the test's own, the msiexec stand-in is on the PATH, the policy server is the stand-in.
    public class FDESetupTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private const string ProductCode = "{13A5DCB1-0B16-4392-BAFF-492ACBE0B7BC}";

        private class Machine : IDisposable
        {
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "fdesetup-" + Guid.NewGuid().ToString("N"));
            public string Host;
            private Process _server;
            private Process _display;
            private string _displayName;

            // The setup's Main sets up WinForms first, which needs a display: an Xvfb of the machine's own.
            public Machine()
            {
                Directory.CreateDirectory(ProgramFiles);
                Directory.CreateDirectory(Path.Combine(Folder, "tmp"));
                ProcessStartInfo start = new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp");
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                _display = Process.Start(start);
                _displayName = ":" + _display.StandardOutput.ReadLine();
            }

            public string ProgramFiles { get { return Path.Combine(Folder, "pf"); } }

            public string ProductFolder { get { return Path.Combine(ProgramFiles, "AlmeZo", "TMFDE Encryption Management"); } }

            public string Devices { get { return Path.Combine(Folder, "device"); } }

            // The stand-in with alice of Acme, answering at Host.
            public void StartServer()
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string data = Path.Combine(Folder, "server");
                Assert.Equal(0, Run("mono", string.Format("\"{0}\" add-user \"{1}\" Acme alice S3cret!", Path.Combine(Bin, "PolicyServer.exe"), data), null));
                _server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" serve \"{1}\" {2}", Path.Combine(Bin, "PolicyServer.exe"), data, port)) { UseShellExecute = false });
                Host = "127.0.0.1:" + port;
                for (int i = 0; i < 60 && !Listening(port); i++)
                {
                    Thread.Sleep(500);
                }
            }

            // FDESetup.exe with the arguments; its exit code (as Linux keeps it, the low byte) and what it printed.
            public int Setup(string arguments, out string output, string temp = null)
            {
                ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "FDESetup.exe") + "\" " + arguments);
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                start.WorkingDirectory = Folder;
                start.EnvironmentVariables["DISPLAY"] = _displayName;
                start.EnvironmentVariables["ProgramFiles(x86)"] = ProgramFiles;
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                start.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
                start.EnvironmentVariables["PATH"] = Bin + ":" + Environment.GetEnvironmentVariable("PATH");
                start.EnvironmentVariables["LD_LIBRARY_PATH"] = Bin;
                start.EnvironmentVariables["MONO_PATH"] = Bin;
                start.EnvironmentVariables["FDE_DEVICE_DIR"] = Devices;
                start.EnvironmentVariables["FDE_WIN32_ROOT"] = Path.Combine(Folder, "win32");
                start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Folder, "registry");
                start.EnvironmentVariables["TMPDIR"] = temp ?? Path.Combine(Folder, "tmp");
                Process setup = Process.Start(start);
                StringBuilder read = new StringBuilder();
                setup.OutputDataReceived += (sender, e) => { lock (read) read.AppendLine(e.Data); };
                setup.BeginOutputReadLine();
                Assert.True(setup.WaitForExit(120000));
                Thread.Sleep(1000);   // its last lines: the tray program it starts keeps its output open
                lock (read) output = read.ToString();
                return setup.ExitCode;
            }

            public int Msiexec(string arguments)
            {
                return Run(Path.Combine(Bin, "msiexec"), arguments, ProgramFiles);
            }

            private int Run(string file, string arguments, string folder)
            {
                ProcessStartInfo start = new ProcessStartInfo(file, arguments);
                start.UseShellExecute = false;
                start.WorkingDirectory = folder ?? Folder;
                start.EnvironmentVariables["FDE_DEVICE_DIR"] = Devices;
                Process process = Process.Start(start);
                Assert.True(process.WaitForExit(60000));
                return process.ExitCode;
            }

            private static bool Listening(int port)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", port))
                    {
                        return true;
                    }
                }
                catch (SocketException)
                {
                    return false;
                }
            }

            // whether a process of this machine runs with the text in its command line
            public bool Runs(string text)
            {
                Process pgrep = Process.Start("pgrep", "-f \"" + Folder + ".*" + text + "\"");
                pgrep.WaitForExit();
                return pgrep.ExitCode == 0;
            }

            public void Dispose()
            {
                _display.Kill();
                _display.WaitForExit();
                if (_server != null && !_server.HasExited)
                {
                    _server.Kill();
                    _server.WaitForExit();
                }
                Process.Start("pkill", "-f " + Folder).WaitForExit();   // the service and the tray program the setup started
                for (int i = 0; i < 100 && Runs(""); i++)
                {
                    Thread.Sleep(100);   // a stopped service still writes its scratch space back
                }
                Directory.Delete(Folder, true);
            }
        }

        private static int LinuxExitCode(FDEExitCode code)
        {
            return (int)code & 0xFF;
        }

        [Fact]
        public void InstallRegistersTheDeviceAndWritesTheScratchSpaceTheServiceReads()
        {
            using (Machine machine = new Machine())
            {
                machine.StartServer();
                string output;
                Assert.Equal(0, machine.Setup(string.Format("/host={0} /enterprise=Acme /username=alice /password=S3cret!", machine.Host), out output));

                // the parts are installed, and the service's own reader takes the scratch space written beside them
                Assert.True(File.Exists(Path.Combine(machine.ProductFolder, "TMFDEForBitLocker.exe")));
                Assert.True(File.Exists(Path.Combine(machine.Devices, "msi", ProductCode)));
                Type service = Assembly.Load("FdeForBitlockerService").GetType("FDEForBitlocker.FdeForBitlockerService");
                ServerCommunicationsData data = (ServerCommunicationsData)service.GetMethod("DeSerlizeServerData", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(FormatterServices.GetUninitializedObject(service), new object[] { File.ReadAllBytes(Path.Combine(machine.ProductFolder, "scratchspace.bin")) });
                Assert.Equal("Acme", data.Enterprise);
                Assert.Equal(ApplicationIndex.FDEForBitlocker, data.ApplicationIndex);
                Assert.False(string.IsNullOrEmpty(data.DeviceID));
                Assert.Equal("alice", new ServerCommunications(ApplicationIndex.FDEForBitlocker, data, false).LastLoggedinUser());
                Match recoveryKey = Regex.Match((string)data.OtherItems["RecoveryKey"], @"^(\d{6})(-(\d{6})){7}$");
                Assert.True(recoveryKey.Success);
                Assert.Equal(0, int.Parse(recoveryKey.Groups[1].Value) % 11);
            }
        }

        [Fact]
        public void ABadPasswordAFailedCheckAndAnInstalledProductEndWithTheirExitCodes()
        {
            using (Machine machine = new Machine())
            {
                machine.StartServer();
                string output;
                string install = string.Format("/host={0} /enterprise=Acme /username=alice /password=", machine.Host);

                Assert.Equal(LinuxExitCode(FDEExitCode.InvalidUsernameOrPassword), machine.Setup(install + "wrong", out output));
                Assert.Contains("Verify the credentials", output);
                Assert.Equal(LinuxExitCode(FDEExitCode.InstallTempUnwritableError), machine.Setup(install + "S3cret!", out output, Path.Combine(machine.Folder, "none")));
                Assert.Equal(LinuxExitCode(FDEExitCode.InvalidCommandLine), machine.Setup("/username=alice /password=S3cret!", out output));
                Assert.False(Directory.Exists(machine.ProductFolder));
                // the TPM check: a machine whose TPM is off
                Directory.CreateDirectory(machine.Devices);
                File.WriteAllText(Path.Combine(machine.Devices, "tpm"), "enabled=0\n");
                Assert.Equal(LinuxExitCode(FDEExitCode.TPMCheckFailed), machine.Setup(install + "S3cret!", out output));
                Assert.Contains("No enabled TPM", output);
                File.Delete(Path.Combine(machine.Devices, "tpm"));

                Assert.Equal(0, machine.Setup(install + "S3cret!", out output));
                Assert.Equal(LinuxExitCode(FDEExitCode.AlreadyInstalled), machine.Setup("stopifinstalled=yes", out output));
                Assert.Equal(LinuxExitCode(FDEExitCode.AlreadyInstalled), machine.Setup("/stopifinstalled=yes", out output));
            }
        }

        [Fact]
        public void AnInstalled50IsUpgraded()
        {
            using (Machine machine = new Machine())
            {
                // FDE for BitLocker 5.0: its MSI installed by msiexec, its tray program of version 5.0
                string package = Path.Combine(machine.Folder, "fde50.msi");
                File.WriteAllText(package, "ProductCode=" + ProductCode + "\nProductName=Encryption Management for Microsoft BitLocker\nPublisher=AlmeZo\n"
                    + "File=AlmeZo/TMFDE Encryption Management/TMFDEForBitLocker.exe\n");
                Assert.Equal(0, machine.Msiexec("/i \"" + package + "\""));
                AssemblyBuilder tray = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("EvtaTix") { Version = new Version(5, 0, 0, 0) },
                    AssemblyBuilderAccess.Save, machine.ProductFolder);
                tray.DefineDynamicModule("EvtaTix", "TMFDEForBitLocker.exe");
                tray.Save("TMFDEForBitLocker.exe");
                byte[] tray50 = File.ReadAllBytes(Path.Combine(machine.ProductFolder, "TMFDEForBitLocker.exe"));
                // its device, registered with the server: the scratch space in the product folder
                machine.StartServer();
                ServerCommunicationsData data = new CydaNia.Install.ServerInstall().Install("alice", new TMSecureString("S3cret!"), "Acme", machine.Host, ApplicationIndex.FDEForBitlocker).GetServerData;
                MethodInfo serialize = Assembly.Load("FdeForBitlockerService").GetType("FDEForBitlocker.FdeForBitlockerService").GetMethod("SerlizeServerData", BindingFlags.NonPublic | BindingFlags.Static);
                File.WriteAllBytes(Path.Combine(machine.ProductFolder, "scratchspace.bin"), (byte[])serialize.Invoke(null, new object[] { data }));

                // the quiet upgrade ends by starting the service and the tray program
                string output;
                Assert.Equal(0, machine.Setup("/quiet", out output));
                Assert.Contains("Upgrade: 0", output);
                Assert.NotEqual(tray50, File.ReadAllBytes(Path.Combine(machine.ProductFolder, "TMFDEForBitLocker.exe")));
                Thread.Sleep(5000);
                Assert.True(machine.Runs("FDEForBitlockerService.lock"), output);
                Assert.True(machine.Runs("TMFDEForBitLocker.exe"), output);
            }
        }
    }
}
