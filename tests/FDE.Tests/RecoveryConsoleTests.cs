using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using CydaNia;
using CydaNia.Authentication;
using CydaNia.Credentials;
using CydaNia.Cryptography;
using CydaNia.LanraLio;
using CydaNia.Policy;
using CydaNia.VELNENORServer.Internal;
using Xunit;

namespace FDE.Tests
{
    // The recovery console (013 Program + 019 RecoveryUI): its pages and the calls they make, on the server data of a
    // device enrolled with the policy-server stand-in (PolicyServer.exe beside the tests). The pages are WinForms
    // controls: the tests need a display (CI runs them under xvfb-run).
    public class RecoveryConsoleFixture : IDisposable
    {
        public const string User = "alice";
        public const string Password = "S3cret!";
        public readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public readonly string Data = Path.Combine(Path.GetTempPath(), "rc-ps-" + Guid.NewGuid().ToString("N"));
        public readonly string DeviceDir = Path.Combine(Path.GetTempPath(), "rc-dev-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        private readonly byte[] _enrolled;
        private readonly Process _server;

        public RecoveryConsoleFixture()
        {
            // The scratch space of the device is the system disk of the device stand-in in DeviceDir.
            Directory.CreateDirectory(DeviceDir);
            File.WriteAllText(Path.Combine(DeviceDir, "disks"), "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk_60GB scratch=full\n"
                + "1 sdb STANDIN-0002 32212254720 0 hdd New_Disk\n2 sdc STANDIN-0003 32212254720 0 hdd Data_Disk partitions=1\n");
            Environment.SetEnvironmentVariable("FDE_DEVICE_DIR", DeviceDir);

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            PolicyServer(string.Format("add-user \"{0}\" Acme {1} {2} admin", Data, User, Password));
            PolicyServer(string.Format("add-user \"{0}\" Globex bob B0bPass! admin", Data));
            PolicyServer(string.Format("set-policy \"{0}\" Acme 30009 5 MaxConsecutiveLoginFailures Number", Data));
            _server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" serve \"{1}\" {2}", Path.Combine(Bin, "PolicyServer.exe"), Data, Port)) { UseShellExecute = false });

            _enrolled = Serialize(Enroll().GetServerData);
        }

        /// <summary>A new device enrolled in Acme by alice, as the installer registers it.</summary>
        public ServerCommunications Enroll()
        {
            CydaNia.Install.InstallStatus enrolled = null;
            for (int i = 0; i < 60 && (enrolled == null || !enrolled.Success); i++, Thread.Sleep(500))
            {
                enrolled = new CydaNia.Install.ServerInstall().Install(User, new TMSecureString(Password), "Acme", "127.0.0.1:" + Port, ApplicationIndex.FDE);
            }
            Assert.True(enrolled.Success, enrolled.Reason());
            return new ServerCommunications(ApplicationIndex.Bitmap, enrolled.GetServerData, false);
        }

        private void PolicyServer(string arguments)
        {
            Process p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "PolicyServer.exe") + "\" " + arguments) { UseShellExecute = false });
            Assert.True(p.WaitForExit(60000));
            Assert.Equal(0, p.ExitCode);
        }

        public static byte[] Serialize(ServerCommunicationsData data)
        {
            using (MemoryStream st = new MemoryStream())
            {
                new BinaryFormatter { AssemblyFormat = FormatterAssemblyStyle.Simple }.Serialize(st, data);
                return st.ToArray();
            }
        }

        /// <summary>The console's session on a fresh copy of the enrolled device's server data, as RecoveryUI.Start opens it.</summary>
        public ServerCommunications Session()
        {
            using (MemoryStream st = new MemoryStream(_enrolled))
            {
                ServerCommunicationsData data = (ServerCommunicationsData)new BinaryFormatter().Deserialize(st);
                RecoveryUI.RecoveryUI.serverComm = new ServerCommunications(ApplicationIndex.Bitmap, data, false);
                return RecoveryUI.RecoveryUI.serverComm;
            }
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
        }
    }

    public class RecoveryConsoleTests : IClassFixture<RecoveryConsoleFixture>
    {
        private readonly RecoveryConsoleFixture _fixture;

        public RecoveryConsoleTests(RecoveryConsoleFixture fixture)
        {
            _fixture = fixture;
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static T Find<T>(Control parent, string name = null) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T && (name == null || c.Name == name))
                    return (T)c;
                T inner = Find<T>(c, name);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        private static AuthenticationStatus SignIn(ServerCommunications serverComm, string user, string password)
        {
            return new FixedPassword(serverComm).AuthenticateUser(user, new TMSecureString(password));
        }

        // Without the service the console reads the server data from the scratch space, and saves its
        // changes there on exit (Program.Main).
        [Fact]
        public void StartReadsTheScratchSpaceAndExitSavesIt()
        {
            ServerCommunications enrolled = _fixture.Session();
            new LanraLio.LanraLioScratchSpace().ServerData = enrolled.GetServerData;

            ServerCommunicationsData data = new LanraLio.LanraLioScratchSpace().ServerData;
            ServerCommunications session = new ServerCommunications(ApplicationIndex.Bitmap, data, false);
            Assert.Equal(enrolled.DeviceID, session.DeviceID);
            session.GetServerData.OtherItems["SearchDomain"] = "example.test";
            new LanraLio.LanraLioScratchSpace().ServerData = session.GetServerData;

            Assert.Equal("example.test", new LanraLio.LanraLioScratchSpace().ServerData.OtherItems["SearchDomain"]);
        }

        // The sign-in panel of the main menu refuses a wrong password and lets the right one in; the menu is
        // offered only after it.
        [Fact]
        public void SignInRefusesAWrongPasswordAndOpensTheDiskPage()
        {
            _fixture.Session();
            RecoveryUI.RecoveryUI.authStatus = null;
            using (RecoveryUI.MainMenu menu = new RecoveryUI.MainMenu())
            {
                menu.Show();
                LoginUI.FixedLoginControl login = Field<LoginUI.FixedLoginControl>(menu, "fixedLoginControl1");
                MethodInfo fixedLogin = typeof(RecoveryUI.MainMenu).GetMethod("fixedLogin", BindingFlags.NonPublic | BindingFlags.Instance);

                login.textBoxFixedUsername.Text = RecoveryConsoleFixture.User;
                login.TextboxFixedPassword.Text = "wrong";
                fixedLogin.Invoke(menu, null);
                Assert.Null(RecoveryUI.RecoveryUI.authStatus);
                Assert.True(Field<Panel>(menu, "panelLogin").Visible);
                Assert.False(Field<Panel>(menu, "panelMenu").Visible);

                login.TextboxFixedPassword.Text = RecoveryConsoleFixture.Password;
                // a letter typed on the focused sign-in button does not press it
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Field<CydaNia.UI.CrossOS.button>(login, "buttonLogin"), new object[] { new KeyPressEventArgs('a') });
                Assert.Null(RecoveryUI.RecoveryUI.authStatus);
                fixedLogin.Invoke(menu, null);
                Assert.Equal(RecoveryConsoleFixture.User, RecoveryUI.RecoveryUI.authStatus.User.UserID);
                Assert.False(Field<Panel>(menu, "panelLogin").Visible);
                Assert.True(Field<Panel>(menu, "panelMenu").Visible);
                Assert.True(Field<RecoveryUI.DiskSelection>(menu, "diskSelection").Visible);
            }
        }

        // The disk page lists each disk with its status, and the handler MainMenu binds offers to
        // provision a plain disk (and nothing for the device's own encrypted disk).
        [Fact]
        public void DiskPageShowsTheStatusesAndOffersToProvisionAPlainDisk()
        {
            _fixture.Session();
            using (Form form = new Form())
            {
                RecoveryUI.DiskSelection page = new RecoveryUI.DiskSelection();
                CydaNia.UI.CrossOS.button action = new CydaNia.UI.CrossOS.button();
                form.Controls.Add(page);
                form.Controls.Add(action);
                form.Show();

                DiskProperty system = new DiskProperty { DiskIndex = "0", DiskName = "sda", DiskID = Guid.NewGuid().ToString(), Role = DiskRole.System,
                    Type = DiskModel.Software, Encryption = DiskEncryption.Software, ScratchSpace = DiskScratchSpace.Full };
                DiskProperty plain = new DiskProperty { DiskIndex = "1", DiskName = "sdb", Role = DiskRole.Data, Type = DiskModel.Software };
                page.UpdateDetectedDisksList(new List<DiskProperty> { system, plain });
                page.UpdateKnownDisksList(new List<DiskProperty> { system });
                page.UpdateDisksStatus(new[]
                {
                    new DiskEncryptionStatus { DiskName = "sda", DiskSize = 100, EncryptedSize = 100, Encrypting = EncryptionStatus.Encrypted },
                    new DiskEncryptionStatus { DiskName = "sdb", DiskSize = 100, Encrypting = EncryptionStatus.None }
                });

                DataGridView grid = Find<DataGridView>(page);
                Assert.Equal("Finished encryption. (100.00%)", grid.Rows[0].Cells[2].Value);
                Assert.Equal("Others", grid.Rows[1].Cells[2].Value);

                Type handlerType = typeof(RecoveryUI.MainMenu).Assembly.GetType("RecoveryUI.DecryptDiskOnWindows");
                object handler = Activator.CreateInstance(handlerType, page, new MenuStrip(), action);
                // a disk without any partition is not provisioned (WMI: Win32_DiskDrive.Partitions)
                MethodInfo unallocated = handlerType.GetMethod("IsOneSelectedDiskUnallocated", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True((bool)unallocated.Invoke(handler, new object[] { "1" }));
                Assert.False((bool)unallocated.Invoke(handler, new object[] { "2" }));
                ComboBox pages = Find<ComboBox>(page);
                Assert.Equal(3, pages.Items.Count);
                pages.SelectedIndex = 2;
                Assert.True(action.Visible);
                Assert.Equal("Provision disk", action.Text);
                pages.SelectedIndex = 1;
                Assert.False(action.Visible);
            }
        }

        // Provisioning registers the plain disk with the server (ServerInstall.InstallDisks, as
        // DecryptDiskOnWindows.ProvisionDisks calls it); the disk key comes back under the device's hashed DEK.
        [Fact]
        public void ProvisioningRegistersTheDiskAndItsKeyOpensWithTheHashedDeviceKey()
        {
            ServerCommunications serverComm = _fixture.Session();
            AuthenticationStatus auth = SignIn(serverComm, RecoveryConsoleFixture.User, RecoveryConsoleFixture.Password);
            AesKey recoveryKey = CydaNia.Disk.DeviceUtils.GetHashedDeviceDEK(((EncryptionKey)auth.DEK).Key, serverComm.DeviceID);
            List<DiskIdentity> disks = new List<DiskIdentity> { new DiskIdentity { DiskID = Guid.NewGuid().ToString(), DiskSN = "STANDIN-0002", DiskModel = "Stand-in" } };

            CydaNia.Install.InstallStatus result = new CydaNia.Install.ServerInstall().InstallDisks(serverComm.ServerAddress, serverComm.GetServerData, recoveryKey, disks);

            Assert.True(result.Success, result.Reason());
            Assert.Equal(0, result.GetDiskList[0].Response);
            Assert.Equal(32, CydaNia.Cryptography.Cryptography.AesDecryptPadded(result.GetDiskList[0].DiskEncryptionKey, recoveryKey).Length);
        }

        // Users added, changed and removed the way ManageUsers does it; the added user signs in.
        [Fact]
        public void UsersAreAddedChangedAndRemovedAsManageUsersDoes()
        {
            // The console offers Manage users only when the policy server cannot be reached (MainMenu: Connected).
            ServerCommunications serverComm = _fixture.Session();
            serverComm.ServerAddress = "127.0.0.1:1";
            Assert.False(serverComm.Connected);
            AuthenticationStatus admin = SignIn(serverComm, RecoveryConsoleFixture.User, RecoveryConsoleFixture.Password);
            Assert.True(admin.Success());

            PasscodeChangeStatus status;
            CydaNia.Credentials.User added = serverComm.AddNewUser("carol", UserType.User, new TMSecureString("Carol1!x"), DateTime.Now.AddDays(30), AuthTypes.FixedPassword,
                admin.DEK, out status, admin.User.GetLegacyGroupOrEnterpriseFileFolderKey(admin.DEK));
            Assert.True(status.Success);
            Assert.True(SignIn(serverComm, "carol", "Carol1!x").Success());
            Assert.False(SignIn(serverComm, "carol", "wrong").Success());

            Assert.True(serverComm.ModifyUser(serverComm.GetUser("carol"), UserType.Authenticator, DateTime.Now.AddDays(60), new TMSecureString(""), admin).Success);
            Assert.Equal(UserType.Authenticator, serverComm.GetUser("carol").GetUserType());

            serverComm.RemoveUser(serverComm.GetUser("carol"));
            Assert.Null(serverComm.GetUser("carol"));
            Assert.Single(serverComm.GetAllUsers());
        }

        // A value changed in the policy editor is what its Save hands over, and the editor shows it again.
        [Fact]
        public void PolicyChangedInTheEditorIsSavedAndReadBack()
        {
            ServerCommunications serverComm = _fixture.Session();
            RecoveryUI.PolicyEditor editor = new RecoveryUI.PolicyEditor();
            editor.UpdatePolices(serverComm.GetServerData.PolicyCollection);
            Dictionary<int, PolicyValue> saved = null;
            editor.Save += collection => saved = collection;

            Find<NumericUpDown>(Find<RecoveryUI.PolicyInt>(editor)).Value = 7;
            editor.GetActiveInfo().ButtonInfoSet[0].ClickedEventHandler(null, EventArgs.Empty);

            Assert.Equal(7, ((PolicyValueInt)saved[(int)PolicyIndex.MaxConsecutiveLoginFailures]).Value);
            RecoveryUI.PolicyEditor reopened = new RecoveryUI.PolicyEditor();
            reopened.UpdatePolices(saved);
            Assert.Equal(7, Find<NumericUpDown>(Find<RecoveryUI.PolicyInt>(reopened)).Value);
        }

        // The log page lists the events of the server data's event log, with their names.
        [Fact]
        public void LogPageListsTheEventLog()
        {
            ServerCommunications serverComm = _fixture.Session();
            serverComm.AuditLog.AddAudit(CydaNia.Audit.AuditMessage.Failed_Login_Attempt, CydaNia.Audit.AuditSeverity.High,
                CydaNia.Audit.AuditCategory.SecurityViolation, "mallory", serverComm.DeviceID, "FDE", "bad password");

            RecoveryUI.ViewLogs page = new RecoveryUI.ViewLogs();
            page.Logs = serverComm.GetServerData.Access("EventLog");

            DataTable shown = (DataTable)Find<DataGridView>(page).DataSource;
            DataRow last = shown.Rows[shown.Rows.Count - 1];
            Assert.Equal("mallory", last["User ID"]);
            Assert.Equal("Failed_Login_Attempt", last["Message"]);
            Assert.Equal("High", last["Severity"]);
        }

        // Network settings typed into the network page are what its Save hands over, and shown again; the
        // adapter is this machine's first eth, as the ifconfig stand-in first on the console's PATH prints it.
        [Fact]
        public void NetworkSettingsAreSavedAndReloaded()
        {
            _fixture.Session();
            RecoveryUI.networkControl page = new RecoveryUI.networkControl();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", Path.Combine(_fixture.Bin, "recovery-scripts") + ":" + path);
            page.AllConfigs = new NetworkControl.LinuxNetworking().GenerateDefaultConfig();
            Environment.SetEnvironmentVariable("PATH", path);
            NetworkControl.NetworkConfig[] saved = null;
            page.Save += () => saved = page.AllConfigs;

            Find<CheckBox>(page, "checkBoxIPv4DNSFromDHCP").Checked = false;
            Find<TextBox>(page, "textBoxIPv4DHCPDns1").Text = "10.0.0.53";
            Find<TextBox>(page, "textBoxIPv4DHCPDns2").Text = "10.0.0.54";
            page.GetActiveInfo().ButtonInfoSet[0].ClickEventHandler(null, EventArgs.Empty);

            Assert.Equal(new[] { IPAddress.Parse("10.0.0.53"), IPAddress.Parse("10.0.0.54") }, saved[0].IPv4DNS.ToArray());
            string[] eths = Directory.GetFileSystemEntries("/sys/class/net", "eth?");
            Array.Sort(eths);
            Assert.Equal(eths.Length == 0 ? "" : File.ReadAllText(eths[0] + "/address").Trim().ToUpper(), saved[0].MAC);
            RecoveryUI.networkControl reopened = new RecoveryUI.networkControl();
            reopened.AllConfigs = saved;
            Assert.Equal("10.0.0.53", Find<TextBox>(reopened, "textBoxIPv4DHCPDns1").Text);
        }

        // A new server address is taken only when a policy server answers there (ChangeServer.TestNewAddress); an
        // https address keeps its scheme.
        [Fact]
        public void ChangeServerTakesOnlyAServerThatAnswers()
        {
            ServerCommunications serverComm = _fixture.Session();
            Assert.Equal("https://fde.example:8443/VELNENORService", CydaNia.Util.ServerAddressUtil.FixURL("https://fde.example:8443").AbsoluteUri);
            Uri dead = CydaNia.Util.ServerAddressUtil.FixURL("127.0.0.1:1");
            Assert.False(new CydaNia.VELNENORServer.VELNENORServer(dead, new Guid(serverComm.DeviceID), serverComm.DeviceName, serverComm.GetServerData.ApplicationIndex).IsServerAvailable());

            CydaNia.VELNENORServer.VELNENORServer server = new CydaNia.VELNENORServer.VELNENORServer(CydaNia.Util.ServerAddressUtil.FixURL("127.0.0.1:" + _fixture.Port),
                new Guid(serverComm.DeviceID), serverComm.DeviceName, serverComm.GetServerData.ApplicationIndex);
            Assert.True(server.IsServerAvailable());
            serverComm.ServerAddress = server.ServerAddress.ToString();
            Assert.Equal(server.ServerAddress, new Uri(new ServerCommunications(ApplicationIndex.Bitmap, serverComm.GetServerData, false).ServerAddress));
        }

        // The device moves to another enterprise with the credentials of a user of that enterprise only
        // (ChangeEnterprise.DoChangeEnterprise); that user then signs in.
        [Fact]
        public void ChangeEnterpriseNeedsTheNewEnterprisesCredentials()
        {
            ServerCommunications serverComm = _fixture.Enroll();
            AuthenticationStatus auth = SignIn(serverComm, RecoveryConsoleFixture.User, RecoveryConsoleFixture.Password);
            Uri address = CydaNia.Util.ServerAddressUtil.FixURL("127.0.0.1:" + _fixture.Port);
            List<DiskIdentity> disks = new CydaNia.Disk.Disk().GetAllDisksInfoFromServerData(serverComm.GetServerData);

            ChangeEnterpriseStatus refused = ServerCommunications.ChangeEnterprise("bob", new TMSecureString("wrong"), address, "Globex", serverComm, auth.DEK, disks);
            Assert.False(refused.Success);

            ChangeEnterpriseStatus moved = ServerCommunications.ChangeEnterprise("bob", new TMSecureString("B0bPass!"), address, "Globex", serverComm, auth.DEK, disks);
            Assert.True(moved.Success, moved.error.ToString());
            Assert.Equal("Globex", moved.serverData.Enterprise);
            Assert.True(SignIn(new ServerCommunications(ApplicationIndex.Bitmap, moved.serverData, false), "bob", "B0bPass!").Success());

            // the device (one ID for this machine) goes back to Acme for the other tests
            Assert.True(ServerCommunications.ChangeEnterprise(RecoveryConsoleFixture.User, new TMSecureString(RecoveryConsoleFixture.Password), address, "Acme",
                new ServerCommunications(ApplicationIndex.Bitmap, moved.serverData, false), auth.DEK, disks).Success);
        }

        // Rule: the known disks that count are the connected ones, with the details of the detected disk.
        [Fact]
        public void KnownDisksAreTheConnectedOnesWithTheirDetails()
        {
            List<DiskProperty> detected = new List<DiskProperty> { new DiskProperty { DiskID = "A", DiskName = "sda", DiskIndex = "0", Encryption = DiskEncryption.Software } };
            List<DiskProperty> known = new List<DiskProperty> { new DiskProperty { DiskID = "A" }, new DiskProperty { DiskID = "B" } };

            List<DiskProperty> connected = DiskPropertyUtil.IntersectDiskTable(DiskPropertyUtil.FillDetailInDiskTable(known, detected), detected);

            Assert.Single(connected);
            Assert.Equal("sda", connected[0].DiskName);
            Assert.Equal(DiskEncryption.Software, connected[0].Encryption);
            Assert.True(DiskPropertyUtil.IsMineByDiskID("A", connected));
            Assert.False(DiskPropertyUtil.IsMineByDiskID("B", connected));
        }
    }
}
