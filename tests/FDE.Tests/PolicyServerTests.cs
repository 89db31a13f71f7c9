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
