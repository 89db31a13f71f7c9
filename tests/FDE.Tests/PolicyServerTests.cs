using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CydaNia;
using CydaNia.Cryptography;
using CydaNia.Data.Types.CommonFramework;
using Xunit;

namespace FDE.Tests
{
    // The 6.x policy-server client (CydaNia.VELNENORServer.VELNENORServer) against the policy-server stand-in
    // (stubs/PolicyServer, PolicyServer.exe beside the tests).
    public class PolicyServerTests
    {
        private static Process RunStandIn(string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PolicyServer.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments);
            start.UseShellExecute = false;
            return Process.Start(start);
        }

        [Fact]
        public void SyncRaisesItsStepsInOrderBringsThePoliciesAndAPendingKill()
        {
            string data = Path.Combine(Path.GetTempPath(), "policyserver-" + Guid.NewGuid().ToString("N"));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Assert.True(RunStandIn(string.Format("add-user \"{0}\" Acme alice S3cret!", data)).WaitForExit(60000));
            Process server = RunStandIn(string.Format("serve \"{0}\" {1}", data, port));
            try
            {
                CydaNia.Install.InstallStatus enrolled = null;
                for (int i = 0; i < 60 && (enrolled == null || !enrolled.Success); i++, Thread.Sleep(500))
                {
                    enrolled = new CydaNia.Install.ServerInstall().Install("alice", new TMSecureString("S3cret!"), "Acme", "127.0.0.1:" + port, ApplicationIndex.FDE);
                }
                Assert.True(enrolled.Success, enrolled.Reason());
                Assert.True(RunStandIn(string.Format("order \"{0}\" {1} kill", data, enrolled.GetServerData.DeviceID)).WaitForExit(60000));

                ServerCommunications serverComm = new ServerCommunications(ApplicationIndex.FDE, enrolled.GetServerData, false);
                StringBuilder steps = new StringBuilder();
                ManualResetEvent done = new ManualResetEvent(false);
                serverComm.ServerSyncProgressConnected += () => steps.Append("Connected ");
                serverComm.ServerSyncProgressPAF += () => steps.Append("PAF ");
                serverComm.ServerSyncProgressPolices += () => steps.Append("Polices ");
                serverComm.DeviceKillRequest += () => steps.Append("Kill ");
                serverComm.ServerSyncProgressFailed += () => { steps.Append("Failed "); done.Set(); };
                serverComm.ServerSyncComplete += () => { steps.Append("Complete"); done.Set(); };

                serverComm.ForcePolicySync();

                Assert.True(done.WaitOne(60000));
                Assert.Equal("Connected PAF Polices Kill Complete", steps.ToString());
                Assert.NotNull(serverComm.GetPolicy("LANRALIO_FAILEDATTEMPTSALLOWED"));
                Assert.True(serverComm.ServerHasKilledDevice());
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void SignInOnTheServerNeedsTheRightPassword()
        {
            string data = Path.Combine(Path.GetTempPath(), "policyserver-" + Guid.NewGuid().ToString("N"));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Process seed = RunStandIn(string.Format("add-user \"{0}\" Acme alice S3cret!", data));
            Assert.True(seed.WaitForExit(60000));
            Assert.Equal(0, seed.ExitCode);

            Process server = RunStandIn(string.Format("serve \"{0}\" {1}", data, port));
            try
            {
                Uri address = CydaNia.Util.ServerAddressUtil.FixURL("127.0.0.1:" + port);
                var serverComm = new CydaNia.VELNENORServer.VELNENORServer(address, Guid.NewGuid(), "box", ApplicationIndex.FDE);
                bool available = false;
                for (int i = 0; i < 60 && !(available = serverComm.IsServerAvailable()); i++)
                {
                    Thread.Sleep(500);
                }
                Assert.True(available);

                AesKey dek = new AesKey(AES_KEY_SIZE.BITS256);
                Assert.True(serverComm.InstallClientDeviceOnServer("box", "Acme", dek, "alice", new TMSecureString("S3cret!")));

                ResponseCode code;
                Assert.Null(serverComm.AuthenticateUserOnDevice("alice", new TMSecureString("wrong"), null, out code));
                Assert.Equal(ResponseCode.InvalidUserNameOrPassword, code);

                DataSet paf = serverComm.AuthenticateUserOnDevice("alice", new TMSecureString("S3cret!"), null, out code);
                Assert.Equal(ResponseCode.Success, code);
                CydaNia.Credentials.User user = new CydaNia.Credentials.User("alice", string.Empty, paf);
                byte[] hash = new byte[32];
                CydaNia.Cryptography.Cryptography.Sha256(Encoding.UTF8.GetBytes(user.UserID + "S3cret!"), hash);
                byte[] openedDek = CydaNia.Cryptography.Cryptography.AesDecryptPadded(user.EncryptedDEK, new AesKey(hash));
                Assert.Equal(dek.Key, openedDek);
                Assert.True(user.CheckTableSpecialValue(new AesKey(openedDek)));
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
                Directory.Delete(data, true);
            }
        }
    }
}
