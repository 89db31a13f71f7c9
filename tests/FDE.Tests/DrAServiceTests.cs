using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using CydaNia;
using CydaNia.Data.Types.CommonFramework;
using CydaNia.LanraLio;
using CydaNia.VELNENORServer.Internal;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace FDE.Tests
{
    // The FDE service DrAService (003) as the README starts it: under mono-service, with the policy-server stand-in
    // (PolicyServer.exe) and the device stand-ins (libdrsp.so ..., state in $FDE_DEVICE_DIR), driven over its IPC
    // channel ipc://LanraLioServerChannel/LanraLioServerMethods. The tests run in name order: the kill and the stop
    // come last.
    public class DrAServiceFixture : IDisposable
    {
        public const string User = "alice";
        public const string Domain = "corp";
        public const string Password = "S3cret!";
        public const int EncryptUsedSpacePolicy = 19160;

        public readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public readonly string Data = Path.Combine(Path.GetTempPath(), "dra-ps-" + Guid.NewGuid().ToString("N"));
        public readonly string Device = Path.Combine(Path.GetTempPath(), "dra-dev-" + Guid.NewGuid().ToString("N"));
        public readonly string LockFile = Path.Combine(Path.GetTempPath(), "dra-" + Guid.NewGuid().ToString("N") + ".lock");
        public readonly int Port;
        public readonly string DeviceId;
        public readonly Process Service;
        public readonly ZenroDex.IServerMethods Ipc;
        private readonly Process _server;

        public DrAServiceFixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // A domain user, and the policies of domain sign-in: the service offers him the password sync.
            PolicyServer(string.Format("add-user \"{0}\" Acme {1} {2} user {3}", Data, User, Password, Domain));
            PolicyServer(string.Format("set-policy \"{0}\" Acme 5002 true LANRALIO_NETWORKLOGIN Boolean", Data));
            PolicyServer(string.Format("set-policy \"{0}\" Acme 5050 true LANRALIO_DOMAINAUTHENTICATION Boolean", Data));
            PolicyServer(string.Format("set-policy \"{0}\" Acme 19145 true TM_FDE_ENCRYPTDEVICE Boolean", Data));
            PolicyServer(string.Format("set-policy \"{0}\" Acme {1} true TM_FDE_ENCRYPTION_ONLYUSEDSPACE Boolean", Data, EncryptUsedSpacePolicy));
            _server = Run("mono", string.Format("\"{0}\" serve \"{1}\" {2}", Path.Combine(Bin, "PolicyServer.exe"), Data, Port), null);

            // An enrolled device: a system disk with a full scratch space that holds the device's server data and its
            // disk ID, as the installer writes them; and a plain data disk.
            Directory.CreateDirectory(Path.Combine(Device, "disk0", "files"));
            File.WriteAllText(Path.Combine(Device, "disks"), "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk_60GB scratch=full\n"
                + "1 sdb STANDIN-0002 32212254720 0 hdd Data_Disk partitions=1\n");
            CydaNia.Install.InstallStatus enrolled = null;
            for (int i = 0; i < 60 && (enrolled == null || enrolled.GetResponseCode == (int)ResponseCode.ServerIsNotAvailable); i++, Thread.Sleep(500))
            {
                enrolled = new CydaNia.Install.ServerInstall().Install(Domain + "\\" + User, new TMSecureString(Password), "Acme",
                    "127.0.0.1:" + Port, ApplicationIndex.FDE);
            }
            Assert.True(enrolled.Success, enrolled.Reason());
            DeviceId = enrolled.GetServerData.DeviceID;
            RequestDiskStatus disks = new CydaNia.Disk.Disk().RequestDisks("127.0.0.1:" + Port, null, enrolled.GetServerData,
                new List<DiskIdentity> { new DiskIdentity { DiskSN = "STANDIN-0001", DiskModel = "Stand-in Disk 60GB", DiskID = "system" } }, false);
            File.WriteAllText(Path.Combine(Device, "disk0", "files", "DiskID"), disks.GetDiskList[0].DiskID);
            using (FileStream scratch = File.Create(Path.Combine(Device, "disk0", "files", "ServerData")))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.AssemblyFormat = FormatterAssemblyStyle.Simple;
                bf.Serialize(scratch, disks.GetServerData);
            }

            Dictionary<string, string> env = new Dictionary<string, string>();
            env["FDE_DEVICE_DIR"] = Device;
            env["FDE_WIN32_ROOT"] = Path.Combine(Device, "win32");
            env["MONO_REGISTRY_PATH"] = Path.Combine(Device, "registry");
            Service = Run("mono-service", string.Format("--no-daemon -l:\"{0}\" -d:\"{1}\" -m:DrAService \"{2}\"",
                LockFile, Bin, Path.Combine(Bin, "DrAService.exe")), env);

            if (!ChannelServices.RegisteredChannels.Any(c => c is IpcClientChannel))
            {
                ChannelServices.RegisterChannel(new IpcClientChannel(), false);
            }
            Ipc = (ZenroDex.IServerMethods)Activator.GetObject(typeof(ZenroDex.IServerMethods),
                "ipc://LanraLioServerChannel/LanraLioServerMethods");
        }

        public void PolicyServer(string arguments)
        {
            Process p = Run("mono", "\"" + Path.Combine(Bin, "PolicyServer.exe") + "\" " + arguments, null);
            Assert.True(p.WaitForExit(60000));
            Assert.Equal(0, p.ExitCode);
        }

        public static Process Run(string file, string arguments, Dictionary<string, string> env)
        {
            ProcessStartInfo start = new ProcessStartInfo(file, arguments);
            start.UseShellExecute = false;
            if (env != null)
            {
                foreach (KeyValuePair<string, string> e in env)
                {
                    start.EnvironmentVariables[e.Key] = e.Value;
                }
            }
            return Process.Start(start);
        }

        public static bool WaitFor(Func<bool> done, int seconds)
        {
            for (int i = 0; i < seconds * 4; i++)
            {
                try
                {
                    if (done())
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
                Thread.Sleep(250);
            }
            return false;
        }

        public string DeviceFlag(string key)
        {
            string file = Path.Combine(Device, "device");
            string line = File.Exists(file) ? File.ReadAllLines(file).FirstOrDefault(l => l.StartsWith(key + "=")) : null;
            return line == null ? null : line.Substring(key.Length + 1);
        }

        public void Dispose()
        {
            if (!Service.HasExited)
            {
                Service.Kill();
            }
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(Data, true);
            Directory.Delete(Device, true);
        }
    }

    public class ByNameOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }

    [Collection("LanraLioServerChannel")]
    [TestCaseOrderer("FDE.Tests.ByNameOrderer", "FDE.Tests")]
    public class DrAServiceTests : IClassFixture<DrAServiceFixture>
    {
        private readonly DrAServiceFixture _f;

        public DrAServiceTests(DrAServiceFixture fixture)
        {
            _f = fixture;
        }

        [Fact]
        public void Job1_StartPublishesTheDeviceOfTheScratchSpaceOverIpc()
        {
            Assert.True(DrAServiceFixture.WaitFor(() => _f.Ipc.DeviceID == _f.DeviceId, 120), "no DeviceID over IPC");
            Assert.Equal(DrAServiceFixture.User, _f.Ipc.UserName);
            Assert.True(_f.Ipc.ScratchAvailable);
            Assert.NotNull(_f.Ipc.KnownDiskList);
            Assert.True(_f.Ipc.DisplaySyncButton);
        }

        [Fact]
        public void Job2_SyncRequestedOverIpcBringsAPolicyChangeIntoTheScratchSpace()
        {
            Assert.True(DrAServiceFixture.WaitFor(() => _f.Ipc.DeviceID == _f.DeviceId, 120));
            _f.PolicyServer(string.Format("set-policy \"{0}\" Acme {1} false", _f.Data, DrAServiceFixture.EncryptUsedSpacePolicy));

            _f.Ipc.SyncPolicies = true;

            Assert.True(DrAServiceFixture.WaitFor(() => _f.Ipc.SyncProgress == 0 &&
                !((CydaNia.Policy.PolicyValueBool)_f.Ipc.ScratchSpace.PolicyCollection[DrAServiceFixture.EncryptUsedSpacePolicy]).Value, 60),
                "the policy change did not reach the scratch space");
            Assert.False(_f.Ipc.SyncFailed);
        }

        [Fact]
        public void Job3_EncryptDevicePolicyEncryptsTheSystemDiskAndListsBothDisks()
        {
            Assert.True(DrAServiceFixture.WaitFor(() => _f.Ipc.DisksStatus[0].Encrypting == EncryptionStatus.Encrypting, 120), "the system disk does not encrypt");
            Assert.True(DrAServiceFixture.WaitFor(() => _f.Ipc.DisksStatus[0].Encrypting == EncryptionStatus.Encrypted, 60), "the system disk was not encrypted");
            DiskEncryptionStatus[] disks = _f.Ipc.DisksStatus;
            Assert.Equal(disks[0].DiskSize, disks[0].EncryptedSize);
            Assert.Equal(@"\\.\PHYSICALDRIVE1", disks[1].DiskName);
            Assert.Equal(EncryptionStatus.None, disks[1].Encrypting);
            Assert.Equal("C:", disks[0].DriveInfomation[0].PartitionDriveLetter);
        }

        [Fact]
        public void Job3_CipherFollowsTheFipsFlagOfTheDisk()
        {
            DrAService.DrAService service = new DrAService.DrAService();

            Assert.Equal(EncryptionType.AES_CBC_256, service.SetEncKeySizeByPolicy(EncryptionType.AES_CBC_128, 1));
            Assert.Equal(EncryptionType.AES_XTS_256, service.SetEncKeySizeByPolicy(EncryptionType.AES_CBC_128, 0));
        }

        [Fact]
        public void Job5_PasswordSyncRequestedOverIpcChangesThePasswordOnTheServer()
        {
            Assert.True(DrAServiceFixture.WaitFor(() => _f.Ipc.DeviceID == _f.DeviceId, 120));
            Assert.True(DrAServiceFixture.WaitFor(() => _f.Ipc.PasswordSyncAvaliable, 60), "the service does not offer the password sync");
            _f.Ipc.PasswordSyncRequestStatus = null;
            _f.Ipc.PasswordSyncRequestCurrentPassword = new TMSecureString(DrAServiceFixture.Password);
            _f.Ipc.PasswordSyncRequestNewPassword = new TMSecureString("N3wSecret!");

            Assert.True(DrAServiceFixture.WaitFor(() => _f.Ipc.PasswordSyncRequestStatus != null, 60));
            var server = new CydaNia.VELNENORServer.VELNENORServer(CydaNia.Util.ServerAddressUtil.FixURL("127.0.0.1:" + _f.Port),
                new Guid(_f.DeviceId), "box", ApplicationIndex.FDE);
            ResponseCode code;
            string user = DrAServiceFixture.Domain + "\\" + DrAServiceFixture.User;
            Assert.NotNull(server.AuthenticateUserOnDevice(user, new TMSecureString("N3wSecret!"), null, out code));
            Assert.Null(server.AuthenticateUserOnDevice(user, new TMSecureString(DrAServiceFixture.Password), null, out code));
        }

        [Fact]
        public void Job4_KillOrderedByTheServerKillsTheDevice()
        {
            Assert.True(DrAServiceFixture.WaitFor(() => _f.Ipc.DeviceID == _f.DeviceId, 120));
            _f.PolicyServer(string.Format("order \"{0}\" {1} kill", _f.Data, _f.DeviceId));

            _f.Ipc.SyncPolicies = true;

            Assert.True(DrAServiceFixture.WaitFor(() => _f.DeviceFlag("killed") == "1", 60), "the device was not killed");
            // caller: the service, reason: remote wipe ordered, disk: the system disk
            Assert.Equal((0x01 | 0x0001 << 8 | 0x01 << 24).ToString(), _f.DeviceFlag("killreason"));
        }

        [Fact]
        public void Job6_StopEndsTheService()
        {
            Assert.True(DrAServiceFixture.WaitFor(() => _f.Ipc.DeviceID == _f.DeviceId, 120));

            Process kill = DrAServiceFixture.Run("kill", File.ReadAllText(_f.LockFile).Trim(), null);
            kill.WaitForExit();

            Assert.True(_f.Service.WaitForExit(60000), "the service process did not end");
        }
    }
}
