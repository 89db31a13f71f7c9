using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using CydaNia;
using CydaNia.Cryptography;
using Xunit;

namespace FDE.Tests
{
    // SyncPassword (002): the password typed in its form is checked against the policy server (the stand-in,
    // PolicyServer.exe beside the tests) by SyncPassword.Sync, on the service's server data, as the form does it.
    public class SyncPasswordTests
    {
        private static readonly Assembly SyncPasswordExe = Assembly.Load("SyncPassword");

        private static Process RunStandIn(string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PolicyServer.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments);
            start.UseShellExecute = false;
            return Process.Start(start);
        }

        private static void AddUser(string data, string user, string password)
        {
            Process seed = RunStandIn(string.Format("add-user \"{0}\" Acme {1} {2}", data, user, password));
            Assert.True(seed.WaitForExit(60000));
            Assert.Equal(0, seed.ExitCode);
        }

        // The server data of a device registered with the server by the user and synced with it, as the service holds it.
        private static ServerCommunicationsData SyncedDevice(int port, string user, string password)
        {
            ServerCommunicationsData data = new ServerCommunicationsData();
            data.DeviceID = Guid.NewGuid().ToString();
            data.Enterprise = "Acme";
            ServerCommunications service = new ServerCommunications(ApplicationIndex.FDE, data, false);
            service.ServerAddress = "127.0.0.1:" + port;

            var serverComm = new CydaNia.VELNENORServer.VELNENORServer(CydaNia.Util.ServerAddressUtil.FixURL("127.0.0.1:" + port),
                new Guid(data.DeviceID), "box", ApplicationIndex.FDE);
            bool available = false;
            for (int i = 0; i < 60 && !(available = serverComm.IsServerAvailable()); i++)
            {
                Thread.Sleep(500);
            }
            Assert.True(available);
            Assert.True(serverComm.InstallClientDeviceOnServer("box", "Acme", new AesKey(AES_KEY_SIZE.BITS256), user, new TMSecureString(password)));

            ManualResetEvent synced = new ManualResetEvent(false);
            service.ServerSyncComplete += () => synced.Set();
            service.ForcePolicySync();
            Assert.True(synced.WaitOne(60000));
            return data;
        }

        // What the form does on Continue: a SyncPassword for the typed user ID and new password, then Sync().
        private static string Sync(ServerCommunications server, string user, string password)
        {
            SyncPasswordExe.GetType("SyncPassword.Program").GetField("server").SetValue(null, server);
            Type sync = SyncPasswordExe.GetType("SyncPassword.SyncPassword");
            object result = sync.GetMethod("Sync").Invoke(Activator.CreateInstance(sync, user, password, ""), null);
            return result.GetType().GetField("ErrorCode").GetValue(result).ToString();
        }

        private static bool Opens(ServerCommunicationsData data, string user, string password)
        {
            try
            {
                CydaNia.Credentials.User cached = new CydaNia.Credentials.User(user, string.Empty, data.Access("PAF"));
                byte[] hash = new byte[32];
                CydaNia.Cryptography.Cryptography.Sha256(Encoding.UTF8.GetBytes(cached.UserID + password), hash);
                return cached.CheckTableSpecialValue(new AesKey(CydaNia.Cryptography.Cryptography.AesDecryptPadded(cached.EncryptedDEK, new AesKey(hash))));
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void WithStandIn(string user, string password, Action<string, int, Process> test)
        {
            string data = Path.Combine(Path.GetTempPath(), "policyserver-" + Guid.NewGuid().ToString("N"));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            AddUser(data, user, password);
            Process server = RunStandIn(string.Format("serve \"{0}\" {1}", data, port));
            try
            {
                test(data, port, server);
            }
            finally
            {
                if (!server.HasExited)
                {
                    server.Kill();
                }
                server.WaitForExit();
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void NewPasswordCheckedOnTheServerIsCachedInTheServiceData()
        {
            WithStandIn("alice", "Old1pass!", (folder, port, standIn) =>
            {
                ServerCommunicationsData data = SyncedDevice(port, "alice", "Old1pass!");
                Assert.True(Opens(data, "alice", "Old1pass!"));

                // The password changes on the server; the device still holds the old one until the user syncs it.
                AddUser(folder, "alice", "New2pass!");
                Assert.Equal("SYNC_SUCCESS", Sync(new ServerCommunications(ApplicationIndex.Disk_Encryption, data, false), "alice", "New2pass!"));

                Assert.True(Opens(data, "alice", "New2pass!"));
                Assert.False(Opens(data, "alice", "Old1pass!"));
            });
        }

        [Fact]
        public void WrongPasswordFailsUntilTheAllowedAttemptsLockOutAndAStoppedServerIsNotAvailable()
        {
            WithStandIn("bob", "Right3pass!", (folder, port, standIn) =>
            {
                ServerCommunicationsData data = SyncedDevice(port, "bob", "Right3pass!");
                ServerCommunications server = new ServerCommunications(ApplicationIndex.Disk_Encryption, data, false);

                // The stand-in's enterprise allows 5 failed attempts (LANRALIO_FAILEDATTEMPTSALLOWED).
                for (int attempt = 1; attempt < 5; attempt++)
                {
                    Assert.Equal("AUTH_FAILED", Sync(server, "bob", "Wrong" + attempt));
                }
                Assert.Equal("AUTH_ATTEMPS_EXCEEDED", Sync(server, "bob", "Wrong5"));
                Assert.True((bool)SyncPasswordExe.GetType("SyncPassword.SyncPassword").GetField("AttemptsExceeded").GetValue(null));
                Assert.True(Opens(data, "bob", "Right3pass!"));

                standIn.Kill();
                standIn.WaitForExit();
                Assert.Equal("SERVER_IS_NOT_AVAILABLE", Sync(server, "bob", "Right3pass!"));
            });
        }
    }
}
