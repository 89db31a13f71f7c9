using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using CydaNia;
using CydaNia.Install;
using FDEForBitlocker;
using FDEForBitlocker.ZenroDex;
using Xunit;

namespace FDE.Tests
{
    // FDE for BitLocker: the service (001, FdeForBitlockerService.exe under mono-service, beside the tests) started on a
    // scratch space written for a device that alice enrolled on the policy-server stand-in, and its window (021 EvtaTix)
    // connected to it by EvtaTix's own IPC class (the window needs a display: the tests run under xvfb-run).
    public class BitlockerTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly Type EvtaTixIpc = typeof(EvtaTix.AboutEvtaTix).Assembly.GetType("CydaNia.LanraLio.IPC");

        private class Device
        {
            public string Folder, DeviceId;
            public int Port;
            public Process Server, Service;

            public void StartServer()
            {
                Server = Run("mono", string.Format("\"{0}\" serve \"{1}\" {2}", Path.Combine(Bin, "PolicyServer.exe"), Path.Combine(Folder, "server"), Port));
            }

            public void StopServer()
            {
                Server.Kill();
                Server.WaitForExit();
            }

            public void Order(string order)
            {
                Admin("order", DeviceId + " " + order);
            }

            public void Admin(string command, string arguments)
            {
                Process admin = Run("mono", string.Format("\"{0}\" {1} \"{2}\" {3}", Path.Combine(Bin, "PolicyServer.exe"), command, Path.Combine(Folder, "server"), arguments));
                Assert.True(admin.WaitForExit(60000));
                Assert.Equal(0, admin.ExitCode);
            }
        }

        private static Process Run(string file, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(file, arguments);
            start.UseShellExecute = false;
            return Process.Start(start);
        }

        // The service's IPC port is the socket $TMPDIR/EvtaTixChannel: test runs sharing a TMPDIR take turns.
        private static FileStream TakeTurn()
        {
            FileStream turn = new FileStream(Path.Combine(Path.GetTempPath(), "EvtaTixChannel.tests.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            for (int tries = 0; ; tries++)
            {
                try
                {
                    turn.Lock(0, 1);
                    return turn;
                }
                catch (IOException)
                {
                    if (tries > 1200)
                    {
                        throw;
                    }
                    Thread.Sleep(500);
                }
            }
        }

        // The stand-in with alice of Acme; the device she enrolls, its scratch space written by the service's own
        // serializer in the service's folder; the service started there by mono-service, its device stand-in beside it.
        private static void WithService(Action<Device> test)
        {
            using (TakeTurn())
            {
                WithServiceTurn(test);
            }
        }

        private static void WithServiceTurn(Action<Device> test)
        {
            Device device = new Device();
            device.Folder = Path.Combine(Path.GetTempPath(), "bitlocker-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(device.Folder, "service"));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            device.Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Process seed = Run("mono", string.Format("\"{0}\" add-user \"{1}\" Acme alice S3cret!", Path.Combine(Bin, "PolicyServer.exe"), Path.Combine(device.Folder, "server")));
            Assert.True(seed.WaitForExit(60000));
            device.StartServer();
            try
            {
                InstallStatus enrolled = null;
                for (int i = 0; i < 60 && !(enrolled = new ServerInstall().Install("alice", new TMSecureString("S3cret!"), "Acme", "127.0.0.1:" + device.Port, ApplicationIndex.FDEForBitlocker)).Success; i++)
                {
                    Thread.Sleep(500);
                }
                Assert.True(enrolled.Success);
                device.DeviceId = enrolled.GetServerData.DeviceID;
                enrolled.GetServerData.OtherItems["RecoveryKey"] = "111111-222222-333333-444444-555555-666666-000011-000022";
                byte[] scratchSpace = (byte[])typeof(FdeForBitlockerService).GetMethod("SerlizeServerData", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { enrolled.GetServerData });
                File.WriteAllBytes(Path.Combine(device.Folder, "service", "scratchspace.bin"), scratchSpace);

                ProcessStartInfo start = new ProcessStartInfo("mono-service", string.Format("--no-daemon \"-d:{0}\" \"-l:{0}/lock\" \"{1}\"",
                    Path.Combine(device.Folder, "service"), Path.Combine(Bin, "FdeForBitlockerService.exe")));
                start.UseShellExecute = false;
                start.EnvironmentVariables["FDE_DEVICE_DIR"] = Path.Combine(device.Folder, "device");
                device.Service = Process.Start(start);
                try
                {
                    bool connected = false;
                    for (int i = 0; i < 120 && !(connected = (bool)EvtaTixIpc.GetMethod("Setup").Invoke(null, null)); i++)
                    {
                        Thread.Sleep(500);
                    }
                    Assert.True(connected);
                    Thread.Sleep(2000); // the sync the service starts with
                    test(device);
                }
                finally
                {
                    if (!device.Service.HasExited)
                    {
                        device.Service.Kill();
                    }
                    device.Service.WaitForExit();
                }
            }
            finally
            {
                if (!device.Server.HasExited)
                {
                    device.StopServer();
                }
                Directory.Delete(device.Folder, true);
            }
        }

        // Asks the service for a sync, as the window does, and waits until the service has done it; true when it failed.
        private static bool SyncFailed(IServerMethods service)
        {
            service.SyncPolicies = true;
            for (int i = 0; i < 120 && (service.SyncPolicies || service.SyncProgress != ZenroDex.SyncProgress.NotSyncing); i++)
            {
                Thread.Sleep(500);
            }
            Assert.False(service.SyncPolicies);
            Assert.Equal(ZenroDex.SyncProgress.NotSyncing, service.SyncProgress);
            return service.SyncFailed;
        }

        [Fact]
        public void ServiceSyncsWhenAskedOverIpcAnswersAKillOrderAndSavesOnStop()
        {
            WithService(device =>
            {
                IServerMethods service = (IServerMethods)EvtaTixIpc.GetField("ipcServerInterface").GetValue(null);
                Assert.Equal(device.DeviceId, service.DeviceID); // another ID: another service holds the port
                Assert.Equal("alice", service.UserName);
                Assert.NotNull(service.DisksStatus);

                Assert.False(SyncFailed(service));
                // Its attributes reach the server, its version the release's.
                string stored = Path.Combine(device.Folder, "server", "policyserver.xml");
                Regex version = new Regex(@"BitLocker Version</AttributeName>\s*<AttributeValue>5\.5\.0\.0<");
                for (int i = 0; i < 120 && !version.IsMatch(File.ReadAllText(stored)); i++)
                {
                    Thread.Sleep(500);
                }
                Assert.Matches(version, File.ReadAllText(stored));
                device.StopServer();
                Assert.True(SyncFailed(service));
                device.StartServer();

                // The kill order is handed over at the next sync; the service kills the primary disk.
                device.Order("kill");
                string killed = Path.Combine(device.Folder, "device", "device");
                service.SyncPolicies = true;
                for (int i = 0; i < 120 && !(File.Exists(killed) && File.ReadAllText(killed).Contains("killed=1")); i++)
                {
                    Thread.Sleep(500);
                }
                Assert.Contains("killed=1", File.ReadAllText(killed));
                device.Order("cancel");

                // Stopped (SIGTERM), the service writes its scratch space back.
                string scratchSpace = Path.Combine(device.Folder, "service", "scratchspace.bin");
                DateTime written = File.GetLastWriteTimeUtc(scratchSpace);
                Process.Start("kill", device.Service.Id.ToString()).WaitForExit();
                Assert.True(device.Service.WaitForExit(60000));
                Assert.True(File.GetLastWriteTimeUtc(scratchSpace) > written);
            });
        }

        // The encrypt-device policy on, the service protects and encrypts C: (the WMI stand-in's volume) over the next
        // status polls; off, it decrypts it; on again with the TPM off, it leaves it.
        [Fact]
        public void ServiceEncryptsTheSystemVolumeByPolicyAndDecryptsItWhenThePolicyIsOff()
        {
            WithService(device =>
            {
                IServerMethods service = (IServerMethods)EvtaTixIpc.GetField("ipcServerInterface").GetValue(null);
                foreach (bool encrypt in new[] { true, false })
                {
                    device.Admin("set-policy", "Acme 19145 " + (encrypt ? "true" : "false") + " TM_FDE_ENCRYPTDEVICE Boolean");
                    Assert.False(SyncFailed(service));
                    ConversionStatus done = encrypt ? ConversionStatus.FullyEncrypted : ConversionStatus.FullyDecrypted;
                    bool between = false;
                    for (int i = 0; i < 120 && service.DisksStatus[0].Status != done; i++)
                    {
                        between |= service.DisksStatus[0].EncryptionPercentage % 100 != 0;
                        Thread.Sleep(500);
                    }
                    Assert.Equal("C:", service.DisksStatus[0].DriveLetter);
                    Assert.Equal(done, service.DisksStatus[0].Status);
                    Assert.Equal(encrypt ? 100u : 0u, service.DisksStatus[0].EncryptionPercentage);
                    Assert.True(between);
                }
                // With the TPM off, C: is not protected, so it is not encrypted, and the sync still completes.
                File.WriteAllText(Path.Combine(device.Folder, "device", "tpm"), "enabled=0\n");
                device.Admin("set-policy", "Acme 19145 true TM_FDE_ENCRYPTDEVICE Boolean");
                Assert.False(SyncFailed(service));
                Thread.Sleep(2000);
                Assert.Equal(ConversionStatus.FullyDecrypted, service.DisksStatus[0].Status);
            });
        }

        private static void WaitForText(Form window, string control, string text)
        {
            Control shown = window.Controls.Find(control, true)[0];
            for (int i = 0; i < 600 && shown.Text != text; i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            Assert.Equal(text, shown.Text);
        }

        [Fact]
        public void WindowShowsTheServiceAndTheResultOfItsSync()
        {
            WithService(device =>
            {
                using (EvtaTix.AboutEvtaTix window = new EvtaTix.AboutEvtaTix())
                {
                    window.Show();
                    WaitForText(window, "labelDeviceValue", device.DeviceId);
                    WaitForText(window, "labelUserValue", "alice");

                    ((Button)window.Controls.Find("armorButtonSync", true)[0]).PerformClick();
                    WaitForText(window, "labelSyncStatus", "Sync completed.");
                    device.StopServer();
                    ((Button)window.Controls.Find("armorButtonSync", true)[0]).PerformClick();
                    WaitForText(window, "labelSyncStatus", "Sync failed.");
                }
            });
        }

        // What the jobs rest on: the IPC contract is in the shared library, not in the service (remoting matches types by
        // assembly), and a volume's status keeps the numbers WMI's GetConversionStatus gives.
        [Fact]
        public void IpcContractIsSharedAndVolumeStatusKeepsWmiNumbers()
        {
            Assert.Same(typeof(ServerCommunicationsData).Assembly, typeof(IServerMethods).Assembly);
            Assert.Same(typeof(IServerMethods).Assembly, typeof(FDEForBitlocker.EncryptionStatus).Assembly);
            Assert.Null(typeof(FdeForBitlockerService).Assembly.GetType("FDEForBitlocker.EncryptionStatus"));

            FDEForBitlocker.EncryptionStatus encrypting = new FDEForBitlocker.EncryptionStatus(2, 57, 0, 0, 0);
            Assert.Equal(ConversionStatus.EncryptionInProgress, encrypting.Status);
            Assert.Equal(57u, encrypting.EncryptionPercentage);
            Assert.Equal(ConversionStatus.DecryptionPaused, new FDEForBitlocker.EncryptionStatus(5, 0, 0, 0, 0).Status);
        }
    }
}
