using System;
using System.Data;
using System.Text;
using CydaNia;
using CydaNia.Audit;
using CydaNia.Authentication;
using CydaNia.Credentials;
using CydaNia.Cryptography;
using CydaNia.Policy;
using Xunit;

namespace FDE.Tests
{
    // CydaNia.ServerCommunications on the saved server data alone (no server: the session is opened without syncing).
    public class ServerCommunicationsTests
    {
        private static PolicyValueInt IntPolicy(int index, string name, int value)
        {
            DataSet policyFile = new DataSet();
            DataTable definitions = policyFile.Tables.Add("PolicyDefinitions");
            foreach (string column in new[] { "PolicyIndex", "PolicyName", "ApplicationName", "ApplicationIndex", "PolicyDescription", "PolicyDataType",
                "PolicyEnforcer", "PolicyParentID", "PolicyMultipleValue", "ApplicationType", "State", "PolicyType", "PolicyDefaultValue" })
            {
                definitions.Columns.Add(column, typeof(string));
            }
            DataTable values = policyFile.Tables.Add("PolicyValues");
            foreach (string column in new[] { "PolicyIndex", "ValueIndex", "GroupIndex", "ArrayIndex", "ComplexParentIndex", "PolicyActivated",
                "PolicyUserType", "PolicyCopiedFromParent", "PolicyCreatorID", "ModTimestamp", "TableName", "PolicyValue" })
            {
                values.Columns.Add(column, typeof(string));
            }
            DataRow definition = definitions.Rows.Add(index.ToString(), name, "FDE", "0", name, "Number", "All", "0", "false", "Client", "Active", "Normal", "0");
            DataRow row = values.Rows.Add(index.ToString(), "1", "0", "0", "0", "true", "0", "false", Guid.Empty.ToString(), "2020-01-01 00:00:00Z", "PolicyValues", value.ToString());
            return new PolicyValueInt(definition, row);
        }

        [Fact]
        public void PolicyByNameAndByIndexIsTheSavedOne()
        {
            ServerCommunicationsData data = new ServerCommunicationsData();
            data.PolicyCollection[5010] = IntPolicy(5010, "LANRALIO_FAILEDATTEMPTSALLOWED", 7);
            ServerCommunications serverComm = new ServerCommunications(ApplicationIndex.FDE, data, false);

            PolicyValueInt byName = (PolicyValueInt)serverComm.GetPolicy("LANRALIO_FAILEDATTEMPTSALLOWED");
            PolicyValueInt byIndex = (PolicyValueInt)serverComm.GetPolicy(PolicyIndex.LANRALIO_FAILEDATTEMPTSALLOWED);

            Assert.Equal(7, byName.Value);
            Assert.Same(byIndex, byName);
            Assert.Null(serverComm.GetPolicy("LANRALIO_NETWORKLOGIN"));
            Assert.Null(serverComm.GetPolicy("NO_SUCH_POLICY"));
        }

        [Fact]
        public void AuditsAndMergedLogsLandInTheSavedEventLog()
        {
            ServerCommunicationsData data = new ServerCommunicationsData();
            data.DeviceID = Guid.NewGuid().ToString();
            ServerCommunications serverComm = new ServerCommunications(ApplicationIndex.FDE, data, false);

            serverComm.AuditLog.AddAudit(AuditMessage.Failed_Login_Attempt, AuditSeverity.High, AuditCategory.SecurityViolation, "alice", data.DeviceID, "FDE", "bad password");
            serverComm.AuditLog.AddAudit(AuditMessage.Log_Message);

            DataSet fromClient = new DataSet("EventLog");
            DataTable clientLog = fromClient.Tables.Add("Log");
            clientLog.Columns.Add("UserID", typeof(string));
            clientLog.Columns.Add("MessageID", typeof(string));
            clientLog.Rows.Add("bob", ((int)AuditMessage.Successful_Login).ToString());
            serverComm.AuditLog.MergeAuditLogs(fromClient);

            DataTable saved = data.Access("EventLog").Tables["ErrorLog"];
            Assert.Equal(3, saved.Rows.Count);
            Assert.Equal("alice", saved.Rows[0]["UserID"]);
            Assert.Equal(((int)AuditMessage.Failed_Login_Attempt).ToString(), saved.Rows[0]["MessageID"]);
            Assert.Equal(((int)AuditSeverity.High).ToString(), saved.Rows[0]["Severity"]);
            Assert.Equal("bad password", saved.Rows[0]["Other"]);
            Assert.Equal(data.DeviceID, saved.Rows[1]["DeviceID"]);
            Assert.Equal("bob", saved.Rows[2]["UserID"]);
            Assert.Equal(((int)AuditMessage.Successful_Login).ToString(), saved.Rows[2]["MessageID"]);
        }

        [Fact]
        public void AddedUserIsOpenedByTheNewPasswordAfterModify()
        {
            ServerCommunicationsData data = new ServerCommunicationsData();
            ServerCommunications serverComm = new ServerCommunications(ApplicationIndex.FDE, data, false);
            AesKey dek = new AesKey(AES_KEY_SIZE.BITS256);

            PasscodeChangeStatus status;
            User added = serverComm.AddNewUser("carol", UserType.User, new TMSecureString("First1!"), DateTime.UtcNow.AddDays(30),
                AuthTypes.FixedPassword, dek, out status, null);
            Assert.True(status.Success);
            Assert.Equal("carol", serverComm.GetUser("carol").UserID);

            AuthenticationStatus admin = new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.LoginSuccessful, dek, added,
                AuthenticationStatus.AuthenticationType.FixedPassword);
            Assert.True(serverComm.ModifyUser(added, UserType.Administrator, DateTime.UtcNow.AddDays(60), new TMSecureString("Second2!"), admin).Success);

            User user = serverComm.GetUser("carol");
            Assert.Equal(UserType.Administrator, user.GetUserType());
            Assert.True(Opens(user, "Second2!"));
            Assert.False(Opens(user, "First1!"));
        }

        [Fact]
        public void PasscodeShorterThanThePolicyIsRejectedByTheChangeChecks()
        {
            ServerCommunicationsData data = new ServerCommunicationsData();
            int minimum = (int)PolicyIndex.COMMON_MINIMUMLENGTH_ALL_USER_PASSWORD;
            data.PolicyCollection[minimum] = IntPolicy(minimum, "COMMON_MINIMUMLENGTH_ALL_USER_PASSWORD", 8);
            ServerCommunications serverComm = new ServerCommunications(ApplicationIndex.FDE, data, false);
            PasscodeChangeStatus added;
            serverComm.AddNewUser("dave", UserType.User, new TMSecureString("Initial1"), DateTime.UtcNow.AddDays(30),
                AuthTypes.FixedPassword, new AesKey(AES_KEY_SIZE.BITS256), out added, null);

            PasscodeChangeStatus tooShort = new FixedPassword(serverComm).IsSimpleFixedPasscodeValid("dave", new TMSecureString("Ab1!"));

            Assert.False(tooShort.Success);
            Assert.Equal(PasscodeChangeStatus.PasscodeChangeStatusInfo.MinimumLengthPolicyViolation, tooShort.Reason);
            Assert.True(new FixedPassword(serverComm).IsSimpleFixedPasscodeValid("dave", new TMSecureString("Longer12")).Success);
        }

        // As Authentication does it: the password opens the DEK, the DEK opens the user's special value.
        private static bool Opens(User user, string password)
        {
            try
            {
                byte[] hash = new byte[32];
                CydaNia.Cryptography.Cryptography.Sha256(Encoding.UTF8.GetBytes(user.UserID + password), hash);
                return user.CheckTableSpecialValue(new AesKey(CydaNia.Cryptography.Cryptography.AesDecryptPadded(user.EncryptedDEK, new AesKey(hash))));
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
