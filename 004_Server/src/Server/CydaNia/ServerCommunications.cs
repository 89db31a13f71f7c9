using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using CydaNia.Actions;
using CydaNia.Audit;
using CydaNia.Authentication;
using CydaNia.Communications;
using CydaNia.Credentials;
using CydaNia.Cryptography;
using CydaNia.Data.Types.CommonFramework;
using CydaNia.Install;
using CydaNia.Policy;
using CydaNia.Util;
using LanraLio;
using DevicePolicyResponse = CydaNia.VELNENORServer.Internal.DevicePolicyResponse;
using DiskIdentity = CydaNia.VELNENORServer.Internal.DiskIdentity;
using UserRecord = CydaNia.VELNENORServer.Internal.UserRecord;
using User = CydaNia.Credentials.User;

namespace CydaNia
{
  /// <summary>
  /// A program's session with the policy server: the saved data of the device (ServerCommunicationsData) and the
  /// connection to the server (IServerComm). With startSync a background thread syncs with the server and raises,
  /// in order, ServerSyncProgressConnected, ServerSyncProgressPAF, ServerSyncProgressPolices and ServerSyncComplete
  /// (or ServerSyncProgressFailed); the server's kill/lock/reset orders are raised before ServerSyncComplete.
  /// </summary>
  public class ServerCommunications
  {
    #region delegates and events
    public delegate void PolicyServerUpdateDelegate();
    public delegate void ServerSyncProgressConnectedDelegate();
    public delegate void ServerSyncProgressPAFDelegate();
    public delegate void ServerSyncProgressPolicesDelegate();
    public delegate void ServerSyncProgressFailedDelegate();
    public delegate void DeviceLockActionDelegate();
    public delegate void DeviceResetActionDelegate();
    public delegate void DeviceKillActionDelegate();

    public event PolicyServerUpdateDelegate ServerSyncComplete;
    public event ServerSyncProgressConnectedDelegate ServerSyncProgressConnected;
    public event ServerSyncProgressPAFDelegate ServerSyncProgressPAF;
    public event ServerSyncProgressPolicesDelegate ServerSyncProgressPolices;
    public event ServerSyncProgressFailedDelegate ServerSyncProgressFailed;
    public event DeviceLockActionDelegate DeviceLockRequest;
    public event DeviceResetActionDelegate DeviceResetRequest;
    public event DeviceKillActionDelegate DeviceKillRequest;
    #endregion

    /// <summary>
    /// Response codes given by the client itself (ServerInstall), next to the ResponseCode of the server.
    /// </summary>
    public enum InternalReturnCodeNo
    {
      NotSupportPolicyserverVersion = (int)ResponseCode.ServerNotSupported,
      DeviceNoLongerExist = (int)ResponseCode.DeviceNotFound
    }

    /// <summary>
    /// Lowest policy server version this client works with (the 6.0 server).
    /// </summary>
    public static readonly Version SupportedPSVersion = new Version(6, 0);

    #region members
    private const string PostUpdateActionsKey = "PostUpdateActions";
    internal const string DeviceGroupGUIDKey = "DeviceGroupGUID";
    private const int DefaultSyncIntervalMinutes = 60;

    private readonly ServerCommunicationsData _serverData;
    private readonly ApplicationIndex _applicationIndex;
    private readonly AuditLog _auditLog;
    private readonly object _serverLock = new object();
    private readonly object _syncLock = new object();
    private readonly AutoResetEvent _syncNow = new AutoResetEvent(false);
    private IServerComm _server;
    private Thread _syncThread;
    private volatile bool _stopSyncing;
    private CydaNia.Attributes.Attribute[] _attributes;
    #endregion

    #region constructors
    /// <summary>
    /// Opens a session on the saved data and starts syncing with the server.
    /// </summary>
    public ServerCommunications(ApplicationIndex applicationIndex, ServerCommunicationsData serverData)
      : this(applicationIndex, serverData, true)
    {
    }

    /// <summary>
    /// Opens a session on the saved data; startSync starts the thread that syncs with the server now and then.
    /// </summary>
    public ServerCommunications(ApplicationIndex applicationIndex, ServerCommunicationsData serverData, bool startSync)
    {
      if (serverData == null)
        throw new ArgumentNullException("serverData");

      _applicationIndex = applicationIndex;
      _serverData = serverData;
      _auditLog = new AuditLog(this);

      if (startSync)
      {
        _syncThread = new Thread(SyncThread);
        _syncThread.IsBackground = true;
        _syncThread.Name = "ServerSync";
        _syncThread.Start();
      }
    }
    #endregion

    #region properties
    public ServerCommunicationsData GetServerData
    {
      get { return _serverData; }
    }

    public AuditLog AuditLog
    {
      get { return _auditLog; }
    }

    public string DeviceID
    {
      get { return _serverData.DeviceID; }
    }

    public string DeviceName
    {
      get { return _serverData.DeviceName; }
      set
      {
        _serverData.DeviceName = value;
        ResetServer();
      }
    }

    public string DeviceGroupGUID
    {
      get
      {
        object groupGuid;
        if (_serverData.OtherItems != null && _serverData.OtherItems.TryGetValue(DeviceGroupGUIDKey, out groupGuid) && groupGuid != null)
          return (string)groupGuid;
        return string.Empty;
      }
    }

    /// <summary>
    /// Name the policies of this application start with (see PolicyNames.FixupPolicyName).
    /// </summary>
    public string ApplicationName
    {
      get
      {
        switch (_applicationIndex)
        {
          case ApplicationIndex.FDEForBitlocker:
            return "TM_FDE";
          default:
            return "LANRALIO";
        }
      }
    }

    public string ApplicationNameFriendly
    {
      get { return Product.FullName; }
    }

    /// <summary>
    /// Address of the policy server (SystemInfoFile "ServerURL"); setting it makes the next call go to the new address.
    /// </summary>
    public string ServerAddress
    {
      get { return GetSystemInfo("ServerURL"); }
      set
      {
        SetSystemInfo(_serverData, "ServerURL", value);
        ResetServer();
      }
    }

    /// <summary>
    /// Host (and port, when it is not the default one) of the policy server.
    /// </summary>
    public string ServerHostname
    {
      get
      {
        Uri address = ToServerUri(ServerAddress);
        return address == null ? string.Empty : address.Authority;
      }
    }

    /// <summary>
    /// True when the server answers now.
    /// </summary>
    public bool Connected
    {
      get { return ConnectToServer(); }
    }

    public DataSet PAFDS
    {
      get { return _serverData.Access("PAF"); }
      set
      {
        if (value == null)
          return;
        value.DataSetName = "PAF";
        _serverData.Add(value);
      }
    }

    public DataSet SystemInfoDS
    {
      get { return _serverData.Access("SystemInfoFile"); }
    }

    public DataSet AnswerSet
    {
      get { return _serverData.Access("QandA"); }
      set
      {
        if (value == null)
          return;
        value.DataSetName = "QandA";
        _serverData.Add(value);
      }
    }

    public CydaNia.Attributes.Attribute[] Attributes
    {
      get { return _attributes; }
      set { _attributes = value; }
    }

    public LegalNotice[] InstallLegalNotices
    {
      get { return _serverData.LegalNoticesInstall; }
    }

    public LegalNotice[] StartupLegalNotices
    {
      get { return _serverData.LegalNoticeStartup; }
    }

    /// <summary>
    /// The connection to the server, made from the saved address and device; null when it cannot be made.
    /// </summary>
    private IServerComm Server
    {
      get
      {
        lock (_serverLock)
        {
          if (_server == null)
          {
            try
            {
              _server = ServerFactory(ServerAddress, DeviceID, DeviceName ?? Environment.MachineName, _applicationIndex);
              _server.Enterprise = _serverData.Enterprise;
            }
            catch (Exception e)
            {
              MATrace.WriteLine(MATrace.LogLevel.Engineering, "ServerCommunications: no connection to the server: " + e.Message);
            }
          }
          return _server;
        }
      }
    }
    #endregion

    #region server
    /// <summary>
    /// Makes the connection to the policy server at the given address.
    /// </summary>
    public static VELNENORServer.VELNENORServer ServerFactory(string serverAddress, string deviceId, string deviceName, ApplicationIndex applicationIndex)
    {
      Uri address = ToServerUri(serverAddress);
      if (address == null)
        throw new UriFormatException("Invalid server address: " + serverAddress);
      return new VELNENORServer.VELNENORServer(address, new Guid(deviceId), deviceName, applicationIndex);
    }

    /// <summary>
    /// The address as it is when it is already an http(s) URL; otherwise (a host name, host:port) as ServerAddressUtil makes it.
    /// </summary>
    internal static Uri ToServerUri(string serverAddress)
    {
      if (string.IsNullOrEmpty(serverAddress))
        return null;

      Uri address;
      if (Uri.TryCreate(serverAddress.Trim(), UriKind.Absolute, out address) &&
          (address.Scheme == Uri.UriSchemeHttp || address.Scheme == Uri.UriSchemeHttps))
        return address;

      return ServerAddressUtil.FixURL(serverAddress);
    }

    private void ResetServer()
    {
      lock (_serverLock)
      {
        _server = null;
      }
    }

    public bool ConnectToServer()
    {
      IServerComm server = Server;
      return server != null && server.IsServerAvailable();
    }

    public bool ServerHasKilledDevice()
    {
      IServerComm server = Server;
      return server != null && server.IsKillDevice();
    }

    public DataSet GetDevice()
    {
      return _serverData.Access("Device");
    }

    public string LastLoggedinUser()
    {
      return GetSystemInfo("LastUser") ?? string.Empty;
    }

    private string GetSystemInfo(string column)
    {
      DataSet systemInfo = SystemInfoDS;
      if (systemInfo == null || systemInfo.Tables.Count == 0 || systemInfo.Tables[0].Rows.Count == 0 ||
          !systemInfo.Tables[0].Columns.Contains(column) || systemInfo.Tables[0].Rows[0].IsNull(column))
        return null;
      return Convert.ToString(systemInfo.Tables[0].Rows[0][column]);
    }

    /// <summary>
    /// Writes a value of the SystemInfoFile DataSet (one table, one row), making the DataSet, the row or the column when missing.
    /// </summary>
    internal static void SetSystemInfo(ServerCommunicationsData data, string column, string value)
    {
      DataSet systemInfo = data.Access("SystemInfoFile");
      if (systemInfo == null)
      {
        systemInfo = new DataSet("SystemInfoFile");
        DataTable table = systemInfo.Tables.Add("SystemInfo");
        foreach (string name in new string[] { "ServerURL", "LastSync", "LastUser", "ModTimeStamp", "DomainName", "AuthenticationType" })
          table.Columns.Add(name, typeof(string));
        data.Add(systemInfo);
      }

      lock (systemInfo)
      {
        DataTable table = systemInfo.Tables[0];
        if (!table.Columns.Contains(column))
          table.Columns.Add(column, typeof(string));
        if (table.Rows.Count == 0)
          table.Rows.Add(table.NewRow());
        table.Rows[0][column] = value == null ? (object)DBNull.Value : value;
        systemInfo.AcceptChanges();
      }
    }
    #endregion

    #region policies
    public PolicyValue GetPolicy(PolicyIndex policyIndex)
    {
      return FindPolicy((int)policyIndex);
    }

    /// <summary>
    /// Policy by its name (e.g. "LANRALIO_NETWORKLOGIN"), numbered through PolicyNames; null when the device has no such policy.
    /// </summary>
    public PolicyValue GetPolicy(string policyName)
    {
      int policyIndex = PolicyNames.FindEnumForPolicy(ApplicationName, policyName);
      if (policyIndex == 0)
        return null;
      return FindPolicy(policyIndex);
    }

    private PolicyValue FindPolicy(int policyIndex)
    {
      Dictionary<int, PolicyValue> policies = _serverData.PolicyCollection;
      PolicyValue policy;
      if (policies != null && policies.TryGetValue(policyIndex, out policy))
        return policy;
      return null;
    }

    /// <summary>
    /// Puts the policies of a policy file (DataSet XML with the tables PolicyDefinitions and PolicyValues) into the
    /// saved policies, replacing those with the same index.
    /// </summary>
    internal static void UpdatePolicies(ServerCommunicationsData data, string policyXml)
    {
      DataSet policyFile = new DataSet();
      using (XmlTextReader reader = new XmlTextReader(new StringReader(policyXml)))
      {
        reader.XmlResolver = null;
        policyFile.ReadXml(reader);
      }

      DataTable definitions = policyFile.Tables["PolicyDefinitions"];
      DataTable values = policyFile.Tables["PolicyValues"];
      if (definitions == null || values == null)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, "UpdatePolicies: the policy file has no PolicyDefinitions or PolicyValues");
        return;
      }

      Dictionary<int, PolicyValue> policies = data.PolicyCollection == null ?
        new Dictionary<int, PolicyValue>() : new Dictionary<int, PolicyValue>(data.PolicyCollection);
      foreach (DataRow definition in definitions.Rows)
      {
        try
        {
          int policyIndex = Convert.ToInt32(definition["PolicyIndex"]);
          DataRow[] rows = values.Select(string.Format("PolicyIndex = '{0}'", policyIndex), "ArrayIndex asc");
          if (rows.Length == 0)
            continue;
          policies[policyIndex] = CreatePolicy(definition, rows[0], policyFile);
        }
        catch (Exception e)
        {
          MATrace.WriteLine(MATrace.LogLevel.Engineering, "UpdatePolicies: policy " + definition["PolicyIndex"] + " skipped: " + e.Message);
        }
      }
      data.PolicyCollection = policies;
    }

    private static PolicyValue CreatePolicy(DataRow definition, DataRow value, DataSet policyFile)
    {
      switch (Convert.ToString(definition["PolicyDataType"]))
      {
        case "Boolean":
        case "Complex":
          return new PolicyValueBool(definition, value);
        case "Number":
          return new PolicyValueInt(definition, value);
        case "MultipleSelect":
          return new PolicyValueMultipleSelect(definition, value, policyFile);
        case "File":
          return new PolicyValueFile(definition, value);
        default:
          if (PolicyValueBool.ParseBoolean(definition["PolicyMultipleValue"]))
            return new PolicyValueStringArray(definition, value, policyFile);
          return new PolicyValueString(definition, value);
      }
    }
    #endregion

    #region sync
    /// <summary>
    /// Syncs with the server now (on the sync thread when it runs, else on a thread of its own).
    /// </summary>
    public void ForcePolicySync()
    {
      Thread syncThread = _syncThread;
      if (syncThread != null && syncThread.IsAlive)
      {
        _syncNow.Set();
        return;
      }

      Thread thread = new Thread(SyncWithServer);
      thread.IsBackground = true;
      thread.Name = "ServerForcedSync";
      thread.Start();
    }

    public void StopSyncingWithServerThread()
    {
      _stopSyncing = true;
      _syncNow.Set();
      Thread syncThread = _syncThread;
      if (syncThread != null && syncThread != Thread.CurrentThread)
        syncThread.Join();
      _syncThread = null;
    }

    private void SyncThread()
    {
      while (!_stopSyncing)
      {
        SyncWithServer();
        if (_stopSyncing)
          break;
        _syncNow.WaitOne(SyncInterval());
      }
    }

    private TimeSpan SyncInterval()
    {
      PolicyValueInt interval = GetPolicy(PolicyNames.FixupPolicyName(ApplicationName, "SyncInterval")) as PolicyValueInt;
      return TimeSpan.FromMinutes(interval != null && interval.Value > 0 ? interval.Value : DefaultSyncIntervalMinutes);
    }

    private void SyncWithServer()
    {
      lock (_syncLock)
      {
        bool completed = false;
        try
        {
          IServerComm server = Server;
          if (server == null || !server.IsServerAvailable())
          {
            MATrace.WriteLine(MATrace.LogLevel.Engineering, "SyncWithServer: the server is not available");
            ServerSyncProgressFailedDelegate notAvailable = ServerSyncProgressFailed;
            if (notAvailable != null)
              notAvailable();
            return;
          }

          ServerSyncProgressConnectedDelegate connected = ServerSyncProgressConnected;
          if (connected != null)
            connected();

          UpdatePAFDataFromServer();
          ServerSyncProgressPAFDelegate paf = ServerSyncProgressPAF;
          if (paf != null)
            paf();

          DevicePolicyResponse policies = server.GetDevicePolices(_serverData.PolicySyncDateString);
          if (policies != null)
          {
            if (!string.IsNullOrEmpty(policies.DataSetString))
              UpdatePolicies(_serverData, policies.DataSetString);
            if (!string.IsNullOrEmpty(policies.LastSyncDateTime))
              _serverData.PolicySyncDateString = policies.LastSyncDateTime;
          }
          ServerSyncProgressPolicesDelegate polices = ServerSyncProgressPolices;
          if (polices != null)
            polices();

          if (!ForceLogSync())
            MATrace.WriteLine(MATrace.LogLevel.Engineering, "SyncWithServer: the audit log was not sent");

          if (server.IsKillDevice())
          {
            DeviceKillActionDelegate kill = DeviceKillRequest;
            if (kill != null)
              kill();
          }
          if (server.IsLockDevice())
          {
            DeviceLockActionDelegate lockDevice = DeviceLockRequest;
            if (lockDevice != null)
              lockDevice();
          }
          if (server.IsSoftResetDevice())
          {
            DeviceResetActionDelegate reset = DeviceResetRequest;
            if (reset != null)
              reset();
          }

          _serverData.PolicySyncDate = DateTime.UtcNow;
          SetSystemInfo(_serverData, "LastSync", DateTime.UtcNow.ToString("u"));

          completed = true;
          PolicyServerUpdateDelegate complete = ServerSyncComplete;
          if (complete != null)
            complete();
        }
        catch (ThreadAbortException)
        {
          throw;
        }
        catch (Exception e)
        {
          MATrace.WriteLine(MATrace.LogLevel.Engineering, "SyncWithServer: " + e);
          ServerSyncProgressFailedDelegate failed = ServerSyncProgressFailed;
          if (!completed && failed != null)
            failed();
        }
      }
    }

    public bool ForceLogSync()
    {
      IServerComm server = Server;
      if (server == null)
        return false;
      return _auditLog.SendToServer(server);
    }

    /// <summary>
    /// Sends the attributes (Attributes) of the device to the server, replacing those it has.
    /// </summary>
    public bool UpdateDeviceAttributes()
    {
      CydaNia.Attributes.Attribute[] attributes = _attributes;
      IServerComm server = Server;
      if (attributes == null || server == null)
        return false;

      Dictionary<string, string> values = new Dictionary<string, string>();
      foreach (CydaNia.Attributes.Attribute attribute in attributes)
      {
        if (attribute != null && !string.IsNullOrEmpty(attribute.Name))
          values[attribute.Name] = attribute.Value;
      }
      return server.WriteAttributes(values, true);
    }
    #endregion

    #region users
    /// <summary>
    /// Refreshes the users of the PAF from the server.
    /// </summary>
    public bool UpdatePAFDataFromServer()
    {
      IServerComm server = Server;
      if (server == null)
        return false;

      DataSet paf = PAFDS;
      DataSet updated;
      if (paf == null)
      {
        updated = server.GetAllUsersForDevice();
      }
      else
      {
        lock (paf)
        {
          updated = server.GetAllUsersForDevice(paf);
        }
      }
      if (updated == null)
        return false;
      PAFDS = updated;
      return true;
    }

    public DataSet AuthenticateUserOnDevice(string username, TMSecureString password, DataSet paf)
    {
      IServerComm server = Server;
      return server == null ? null : server.AuthenticateUserOnDevice(username, password, paf);
    }

    public DataSet AuthenticateUserOnDevice(string username, TMSecureString password, DataSet paf, out ResponseCode responseCode)
    {
      IServerComm server = Server;
      if (server == null)
      {
        responseCode = ResponseCode.ServerIsNotAvailable;
        return null;
      }
      return server.AuthenticateUserOnDevice(username, password, paf, out responseCode);
    }

    public DataSet AuthenticateUserOnDevice(string username, byte[] publicCert, DataSet paf, out ResponseCode responseCode)
    {
      IServerComm server = Server;
      if (server == null)
      {
        responseCode = ResponseCode.ServerIsNotAvailable;
        return null;
      }
      return server.AuthenticateUserOnDevice(username, publicCert, paf, out responseCode);
    }

    public bool UpdatePasswordOnServer(string username, TMSecureString oldPassword, TMSecureString newPassword, string domain)
    {
      IServerComm server = Server;
      return server != null && server.ChangePassword(username, oldPassword, newPassword, domain);
    }

    public bool UpdatePasswordOnServer(string username, TMSecureString oldPassword, X509Certificate2 newCert, string domain)
    {
      IServerComm server = Server;
      return server != null && server.ChangePassword(username, oldPassword, newCert, domain);
    }

    public bool UpdatePasswordForQuestionAndAnswerOnServer(string username, TMSecureString encryptedDEK, TMSecureString newPassword, string domain)
    {
      IServerComm server = Server;
      return server != null && server.ChangePasswordForQuestionAndAnswer(username, encryptedDEK, newPassword, domain);
    }

    public bool UpdatePasswordForRemoteHelp(string username, TMSecureString encryptedDEK, TMSecureString newPassword, string domain)
    {
      IServerComm server = Server;
      return server != null && server.ChangePasswordForRemoteHelp(username, encryptedDEK, newPassword, domain);
    }

    /// <summary>
    /// The user of the PAF named "domain\user" (or "user"); null when there is none.
    /// </summary>
    public User GetUser(string username)
    {
      DataSet paf = PAFDS;
      if (paf == null || paf.Tables.Count == 0 || string.IsNullOrEmpty(username))
        return null;

      UserIdentity userIdObj = User.SplitUserIdDomain(username);
      if (string.IsNullOrEmpty(userIdObj.UserId))
        return null;

      lock (paf)
      {
        DataRow found = null;
        foreach (DataRow row in paf.Tables[0].Select(string.Format("UserID = '{0}'", userIdObj.UserId.Replace("'", "''"))))
        {
          if (string.Equals(RowDomain(row), userIdObj.UserDomain, StringComparison.OrdinalIgnoreCase))
          {
            found = row;
            break;
          }
          if (string.IsNullOrEmpty(userIdObj.UserDomain) && found == null)
            found = row;
        }
        if (found == null)
          return null;
        return new User((string)found["UserID"], RowDomain(found), paf);
      }
    }

    private static string RowDomain(DataRow row)
    {
      if (!row.Table.Columns.Contains("Domain") || row.IsNull("Domain"))
        return string.Empty;
      return (string)row["Domain"];
    }

    public IList<User> GetAllUsers()
    {
      List<User> users = new List<User>();
      DataSet paf = PAFDS;
      if (paf == null || paf.Tables.Count == 0)
        return users;

      lock (paf)
      {
        foreach (DataRow row in paf.Tables[0].Rows)
        {
          if (row.RowState != DataRowState.Deleted)
            users.Add(new User((string)row["UserID"], RowDomain(row), paf));
        }
      }
      return users;
    }

    /// <summary>
    /// Adds a user to the PAF whose password unlocks the given DEK.
    /// </summary>
    public User AddNewUser(string username, UserType userType, TMSecureString password, DateTime passwordExpiration, AuthTypes authType,
      AesKey dek, out PasscodeChangeStatus status, AesKey groupKey)
    {
      UserIdentity userIdObj = User.SplitUserIdDomain(username);
      if (string.IsNullOrEmpty(userIdObj.UserId) || dek == null || GetUser(username) != null)
      {
        status = new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.PasscodeChangeParmsInvalid);
        return null;
      }
      if (TMSecureString.IsNullOrEmpty(password))
      {
        status = new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.InvalidPasscodeEmpty);
        return null;
      }

      DataSet paf = PAFDS;
      if (paf == null)
      {
        paf = VELNENORServer.VELNENORServer.ConvertFromServer(new UserRecord[0], null);
        PAFDS = paf;
      }

      MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("AddNewUser: {0} ({1}, {2})", userIdObj, userType, authType));
      User user = User.AddUser(userIdObj, password.ToString(), passwordExpiration, userType, groupKey, dek, paf);
      status = new PasscodeChangeStatus(true);
      return user;
    }

    /// <summary>
    /// Changes the type and password expiration of a user and, when a password is given, the password (with the DEK of authStatus).
    /// </summary>
    public PasscodeChangeStatus ModifyUser(User user, UserType userType, DateTime passwordTimeout, TMSecureString password, AuthenticationStatus authStatus)
    {
      if (user == null)
        return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.PasscodeChangeParmsInvalid);
      if (!TMSecureString.IsNullOrEmpty(password) && (authStatus == null || authStatus.DEK == null))
        return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.PasscodeChangeParmsInvalid);

      user.SetUserType(userType);
      user.PasswordTimeout = passwordTimeout;
      if (!TMSecureString.IsNullOrEmpty(password))
      {
        byte[] hash = new byte[32];
        Cryptography.Cryptography.Sha256(Encoding.UTF8.GetBytes(user.UserID + password), hash);
        user.EncryptedDEK = Cryptography.Cryptography.AesEncryptPadded(authStatus.DEK.Key, new AesKey(hash));
      }
      return new PasscodeChangeStatus(true);
    }

    public void RemoveUser(User user)
    {
      DataSet paf = PAFDS;
      if (user == null || paf == null)
        throw new ArgumentNullException(user == null ? "user" : "PAFDS");

      lock (paf)
      {
        User.RemoveUser(user, paf.Tables[0]);
        paf.AcceptChanges();
      }
    }
    #endregion

    #region RSA
    // The 6.x server has no RSA SecurID calls (IServerComm offers none), so these report that.
    public RsaStatus RSAOpen(string userId)
    {
      return RsaNotSupported("RSAOpen");
    }

    public RsaStatus RSAAuthenticateUser(string userId, TMSecureString passcode)
    {
      return RsaNotSupported("RSAAuthenticateUser");
    }

    public RsaStatus RSANextCode(string userId, TMSecureString passcode)
    {
      return RsaNotSupported("RSANextCode");
    }

    private static RsaStatus RsaNotSupported(string operation)
    {
      MATrace.WriteLine(MATrace.LogLevel.Support, operation + ": the policy server has no RSA SecurID support");
      return new RsaStatus(false, "NotSupported");
    }
    #endregion

    #region post update actions
    public IList<PostUpdateAction> GetActions()
    {
      object actions;
      if (_serverData.OtherItems.TryGetValue(PostUpdateActionsKey, out actions) && actions is List<PostUpdateAction>)
        return new List<PostUpdateAction>((List<PostUpdateAction>)actions);
      return new List<PostUpdateAction>();
    }

    public void SetActions(IList<PostUpdateAction> actions)
    {
      _serverData.OtherItems[PostUpdateActionsKey] = actions == null ? new List<PostUpdateAction>() : new List<PostUpdateAction>(actions);
    }
    #endregion

    #region change enterprise
    /// <summary>
    /// Moves the device to another server and enterprise: registers it there (the user's credentials, the device's DEK),
    /// takes the new users and policies, and registers the disks. On success serverData is the device's new saved data.
    /// </summary>
    public static ChangeEnterpriseStatus ChangeEnterprise(string username, TMSecureString password, Uri serverAddress, string enterprise,
      ServerCommunications serverComm, AesKey dek, List<DiskIdentity> disks)
    {
      try
      {
        ServerCommunicationsData data = Copy(serverComm.GetServerData);

        InstallStatus installed = ServerInstall.InstallDevice(username, password, enterprise, serverAddress, data.ApplicationIndex,
          data.DeviceID, serverComm.DeviceName ?? Environment.MachineName, dek, data);
        if (!installed.Success)
        {
          MATrace.WriteLine(MATrace.LogLevel.Support, string.Format("ChangeEnterprise: {0} ({1})", installed.Reason(), installed.GetResponseCode));
          switch ((ResponseCode)installed.GetResponseCode)
          {
            case ResponseCode.ServerIsNotAvailable:
              return new ChangeEnterpriseStatus(false, ChangeEnterpriseError.HostNotFound);
            case ResponseCode.InvalidUserNameOrPassword:
              return new ChangeEnterpriseStatus(false, ChangeEnterpriseError.InvalidPassword);
            case ResponseCode.UserIsFrozen:
            case ResponseCode.UserIsLockedOut:
            case ResponseCode.UserNotAllowedToRegisterNewDevice:
              return new ChangeEnterpriseStatus(false, ChangeEnterpriseError.InvalidUsername);
            case ResponseCode.UnableInstallToLegacyPS:
              return new ChangeEnterpriseStatus(false, ChangeEnterpriseError.ServerNotSupportDisks);
            default:
              return new ChangeEnterpriseStatus(false, ChangeEnterpriseError.Unknown);
          }
        }

        if (disks != null && disks.Count > 0)
        {
          InstallStatus disksInstalled = new ServerInstall().InstallDisks(serverAddress.ToString(), data, null, disks);
          if (!disksInstalled.Success)
          {
            MATrace.WriteLine(MATrace.LogLevel.Support, string.Format("ChangeEnterprise: disks: {0} ({1})", disksInstalled.Reason(), disksInstalled.GetResponseCode));
            if (disksInstalled.GetResponseCode == (int)InternalReturnCodeNo.NotSupportPolicyserverVersion)
              return new ChangeEnterpriseStatus(false, ChangeEnterpriseError.ServerNotSupportDisks);
            return new ChangeEnterpriseStatus(false, ChangeEnterpriseError.InstallDiskFail);
          }
        }

        return new ChangeEnterpriseStatus(true, ChangeEnterpriseError.Success, data);
      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, "ChangeEnterprise: " + e);
        return new ChangeEnterpriseStatus(false, ChangeEnterpriseError.Unknown, e);
      }
    }

    private static ServerCommunicationsData Copy(ServerCommunicationsData data)
    {
      BinaryFormatter formatter = new BinaryFormatter();
      using (MemoryStream stream = new MemoryStream())
      {
        formatter.Serialize(stream, data);
        stream.Position = 0;
        return (ServerCommunicationsData)formatter.Deserialize(stream);
      }
    }
    #endregion
  }
}
