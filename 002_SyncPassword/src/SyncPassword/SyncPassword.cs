/*
 * Checks a user's new password against the server and reports the outcome as a SyncErrorCode
 * wrapped in a SyncResult. Sync first calls IsUser, which builds a User through reflection so it
 * works with either the older or the newer server assembly. If the user qualifies and the server
 * is connected, Sync authenticates with the new password through AuthenticateUser, which also
 * picks the matching server overload by reflection. All of this reads the shared Program.server
 * object, and the static IPC helpers move server data through the service's scratch space.
 */
using System;
using System.Reflection;
using CydaNia;
using CydaNia.Credentials;
using Authentication = CydaNia.Authentication;
using Credentials = CydaNia.Credentials;

namespace SyncPassword
{
    /// <summary>
    /// Values are numbered 0 to 6 in declaration order, with SYNC_SUCCESS as 0.
    /// </summary>
    enum SyncErrorCode
    {
        SYNC_SUCCESS = 0,
        NOT_A_USER,
        SERVER_IS_NOT_AVAILABLE,
        AUTH_FAILED,
        AUTH_ATTEMPS_EXCEEDED,
        INVALID_ARGUMNET,
        EXCEPTION
    };
    
    class SyncPassword
    {
        String User;
        String NewPass;
        String OldPass;
        /// <summary>
        /// Set to true by Sync when the server reports too many attempts; nothing here resets it.
        /// </summary>
        public static bool AttemptsExceeded = false;

        static CydaNia.Policy.PolicyValueBool isDomainAuth
        {
            get
            {
                // Casts the domain-authentication policy value returned by the server; a value of
                // any other type makes the cast throw.
                return (CydaNia.Policy.PolicyValueBool)Program.server.GetPolicy(CydaNia.Policy.PolicyIndex.LANRALIO_DOMAINAUTHENTICATION);
            }
        }

        public static bool Online
        {
            get
            {
                // Read fresh on every access, so Sync sees the connection state at the moment it
                // checks.
                return Program.server.Connected;
            }
        }

        // domain user pasword sync
        public SyncPassword( string user, string newpass, string oldpass = null )
        {
            User = user;
            NewPass = newpass;
            OldPass = oldpass;
        }

        public static bool SetupIPC()
        {
            // On failure the problem is logged, and also printed when a console is attached.
            bool bStatus = CydaNia.LanraLio.IPC.Setup();
            if (!bStatus)
            {
                MATrace.WriteLine(MATrace.LogLevel.MacInfo, "[SyncPassword] Unable to talk to the service.");
                if (Program.ConsoleAttached)
                {
                    Console.WriteLine("Unable to talk to the service.");
                }
                return false;
            }
            return true;
        }

        public static ServerCommunications GetServerComm()
        {
            // create a server interface
            if (Program.ConsoleAttached)
            {
                Console.WriteLine("getting serverdata");
            }
            // The scratch space shared with the service supplies the data for a new
            // ServerCommunications object.
            ServerCommunicationsData data = CydaNia.LanraLio.IPC.ipcServerInterface.ScratchSpace;
            return new ServerCommunications(CydaNia.ApplicationIndex.Disk_Encryption, data, false);
        }

        public static void WriteScratch()
        {
            // The opposite direction to GetServerComm: current server data is pushed back into the
            // service's scratch space.
            CydaNia.LanraLio.IPC.ipcServerInterface.ScratchSpace = Program.server.GetServerData;
        }

        /// <summary>
        /// Create a User instance to find out whether the user specified is local or domain account.
        /// </summary>
        /// <param name="inputUserName"> the user specified which is about to be created a User instance </param>
        /// <param name="PAFDS"> data set for this client </param>
        /// <returns> User instance if creating successfully, null otherwise </returns>
        private User CreateUser(string inputUserName, System.Data.DataSet PAFDS)
        {
            if (String.IsNullOrEmpty(inputUserName))
            {
                MATrace.WriteLine(MATrace.LogLevel.MacInfo, "[SyncPassword] Input user name is null.");
                return null;
            }
            if (PAFDS == null)
            {
                MATrace.WriteLine(MATrace.LogLevel.MacInfo, "[SyncPassword] PAF is null.");
                return null;
            }

            User user = null;
            ConstructorInfo constructorInfo = null;
            object obj = null;
            Assembly assembly = null;
            MethodInfo method = null;
            object[] parameters = null;
            string trueUserName = null;
            string domainName = null;
            try
            {
                // Version 6.0 has new interfaces to differentiate local and domain user
                // use the interface to do the difference
                assembly = Assembly.GetAssembly(Program.server.GetType());
                // Looks for SplitUserIdDomain(string, out string, out string); finding it selects
                // the three-argument User constructor.
                method = ReflectionObj.GetMethod(assembly, "LanraLio.UserIdentity", "SplitUserIdDomain", new Type[] { typeof(string), typeof(string).MakeByRefType(), typeof(string).MakeByRefType() });

                if (method != null)
                {
                    MATrace.WriteLine(MATrace.LogLevel.MacInfo, "[SyncPassword] Method SplitUserIdDomain exists. This is 6.0 client.");
                    // Invoke writes out-parameter results back into this array, so entries 1 and 2
                    // hold the split user name and domain afterwards.
                    parameters = new object[] { inputUserName, null, null };
                    method.Invoke(null, parameters);
                    trueUserName = (String)parameters[1];
                    domainName = (String)parameters[2];

                    // Construct instance with 3 parameters
                    if (!String.IsNullOrEmpty(trueUserName))
                    {
                         constructorInfo =
                            ReflectionObj.GetConstructor(typeof(User), new Type[] { typeof(string), typeof(string), typeof(System.Data.DataSet) });

                         if (constructorInfo != null)
                         {
                             obj = constructorInfo.Invoke(new object[] { trueUserName, domainName, PAFDS });
                             user = (User)obj;
                             return user;
                         }

                        // Falls through to the two-argument constructor below, which receives the
                        // unsplit input name.
                        MATrace.WriteLine(MATrace.LogLevel.MacInfo, "[SyncPassword] Cannot get specific User constructor from 6.0 server.dll.");
                    }
                    else
                    {
                        MATrace.WriteLine(MATrace.LogLevel.MacInfo, String.Format("Input user name {0} cannot be splitted correctly.", inputUserName));
                    }
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.MacInfo, "[SyncPassword] Method SplitUserIdDomain does not exist. This is 5.0 client.");
                }

                // if it is 5.0 server.dll, new a user as 5.0 way
                MATrace.WriteLine(MATrace.LogLevel.MacInfo, "[SyncPassword] try syncing password with 5.0 server.dll.");
                // Fallback used when the split method is missing, the split name is empty, or the
                // three-argument constructor cannot be found.
                constructorInfo = ReflectionObj.GetConstructor(typeof(User), new Type[] { typeof(string), typeof(System.Data.DataSet) });
                if (constructorInfo != null)
                {
                    obj = constructorInfo.Invoke(new object[] { inputUserName, PAFDS });
                    user = (User)obj;
                    return user;
                }

                MATrace.WriteLine(MATrace.LogLevel.MacInfo, "[SyncPassword] Cannot get specific User constructor from 5.0 server.dll.");
                return null;
            }
            catch (Exception ex)
            {
                // Any reflection or constructor exception is logged and results in null.
                MATrace.WriteLine(MATrace.LogLevel.MacInfo, "[SyncPassword] Failed to new a User instance with exception: " + ex);
            }
            return null;
        }
        
        public bool IsUser()
        {
            try
            {
                // create a user object
                User user = CreateUser(User, Program.server.PAFDS);
                // A null User makes Sync return NOT_A_USER.
                if (user == null)
                {
                    return false;
                }

                CydaNia.Credentials.UserType userType = user.GetUserType();
                // Only UserType.User counts; every other user type returns false.
                return (userType == Credentials.UserType.User);
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.MacInfo, "[SyncPassword] IsUser with exception: " + ex);
                // An exception here returns true, so Sync continues on to authentication.
                return true;
            }
        }

        static Authentication.Authentication AuthenticationFactory()
        {
            // Each call creates a new fixed-password authenticator bound to Program.server.
            return new Authentication.FixedPassword(Program.server);
        }

        internal static Authentication.AuthenticationStatus AuthenticateUser(Authentication.Authentication authObj, String userName, String password)
        {
            // A missing authenticator, user name or password gives a failed status without
            // contacting the server.
            if ( authObj == null || String.IsNullOrEmpty(userName) || String.IsNullOrEmpty(password) )
            {
                return new Authentication.AuthenticationStatus(false);
            }
            // Version 6.0 has new interfaces about secure string
            // use the interface to do authentication
            try
            {
                Assembly assembly = Assembly.GetAssembly(Program.server.GetType());
                // Whether a secure-string object can be created decides which AuthenticateUser
                // overload is called: (string, secure string) if it can, (string, string) if not.
                Object tmSecStringObj = ReflectionObj.CreateInstance(assembly, "CydaNia.TMSecureString", new object[] { password });
                if ( tmSecStringObj != null )
                {
                    MethodInfo method = ReflectionObj.GetMethodByObj(authObj, "AuthenticateUser", new Type[] { typeof(string), tmSecStringObj.GetType() });
                    if (method == null)
                    {
                        // Thrown so that the catch below turns it into a failed status.
                        throw new Exception("Unable to find the method AuthenticateUser from 6.0 server.dll");
                    }
                    object returnObj = method.Invoke(authObj, new Object[] { userName, tmSecStringObj });
                    return (Authentication.AuthenticationStatus)returnObj;
                }
                else
                {
                    // Old version
                    MethodInfo method = ReflectionObj.GetMethodByObj(authObj, "AuthenticateUser", new Type[] { typeof(string), typeof(string) });
                    if (method == null)
                    {
                        throw new Exception("Unable to find the method methodAuthentication from 5.0 server.dll");
                    }
                    object returnObj = method.Invoke(authObj, new Object[] { userName, password });
                    return (Authentication.AuthenticationStatus)returnObj;
                }
            }
            catch ( Exception ex )
            {
                // Every failure, including a missing method or an invalid cast of the result,
                // becomes AuthenticationStatus(false).
                MATrace.WriteLine(MATrace.LogLevel.MacInfo, "Failed to AuthenticateUser with exception: " + ex);
                return new Authentication.AuthenticationStatus( false );
            }
        }

        public SyncResult Sync()
        {
            // The user check runs before the connection check, so a non-qualifying user gets
            // NOT_A_USER even when offline.
            if ( !IsUser() )
            {
                return new SyncResult(SyncErrorCode.NOT_A_USER);
            }

            CydaNia.Authentication.Authentication authObj = AuthenticationFactory();

            if ( Online )
            {
                // Authentice user
                CydaNia.Authentication.AuthenticationStatus authStatus = AuthenticateUser(authObj, User, NewPass);
                if (authStatus.Success())
                {
                    return new SyncResult(SyncErrorCode.SYNC_SUCCESS);
                }
                else if ( authStatus.Reason == Authentication.AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded )
                {
                    // Recorded in the static flag so it stays visible after this call returns.
                    AttemptsExceeded = true;
                    return new SyncResult(SyncErrorCode.AUTH_ATTEMPS_EXCEEDED);
                }

                // Other failures carry the status reason as text.
                return new SyncResult(SyncErrorCode.AUTH_FAILED, authStatus.Reason.ToString());
            }

            // When the server is not connected, Sync returns without attempting authentication.
            return new SyncResult(SyncErrorCode.SERVER_IS_NOT_AVAILABLE);
        }
    }
}
