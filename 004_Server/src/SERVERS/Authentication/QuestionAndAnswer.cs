using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using LanraLio;
using CydaNia.Credentials;
using CydaNia.Cryptography;
using CydaNia.Audit;
using CydaNia.Policy;
using DataSet = System.Data.DataSet;
using DataRow = System.Data.DataRow;

namespace CydaNia.Authentication
{
    /// <summary>
    /// This class is for the Q and A authentication type. 
    /// It extends the base authentication class.
    /// </summary>
    public class QuestionAndAnswer : Authentication
    {
        public QuestionAndAnswer(ServerCommunications serverComm)
            : base(serverComm)
        {
            if (serverComm == null)
            {
                throw new ArgumentNullException("serverComm");
            }

            AuthType = AuthenticationStatus.AuthenticationType.QuestionAndAnswer;
            Pwdtype = "Q&A";

            Msgfail = AuditMessage.Failed_Login_Attempt;
            Msgsuccess = AuditMessage.Successful_Login;
        }

        /// <summary>
        /// This function is used to authenticate the user. It returns a AuthenticationStatus object
        /// that informs the caller of whether or not the user is authenticated.
        /// </summary>
        /// <param name="username">The username to be authenticated</param>
        /// <param name="answer">The answer given by the user </param>
        /// <param name="domain"> A string set to the user's domain</param>
        /// <returns>AuthenticationStatus object</returns>
        public AuthenticationStatus AuthenticateUser(string username, string answer, string domain)
        {
            UserIdentity userIdObj = User.SplitUserIdDomain(username);
            if (userIdObj.UserDomain.Length == 0)
                userIdObj = new UserIdentity(userIdObj.UserId, domain);
            return AuthenticateUser(userIdObj.ToString(), new string[] { answer } );
        }

        /// <summary>
        /// This function is used to authenticate the user using the previously supplied answers.
        /// It returns a AuthenticationStatus object that informs the caller of whether 
        /// or not the user is authenticated.
        /// </summary>
        /// <param name="username">The username to be authenticated, must match domain\username</param>
        /// <param name="answers">The answers given by the user</param>
        /// <returns> AuthenticationStatus object</returns>
        public AuthenticationStatus AuthenticateUser(string username, string[] answers)
        {
            User user = ServerComm.GetUser(username);

            UserIdentity id = new UserIdentity(user.UserID, user.Domain);
            DataSet answerSet = ServerComm.AnswerSet;

            if (answerSet == null || answers == null)
            {
                InvalidAttempt(id);
                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, 
                    AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, 
                    ServerComm.ApplicationNameFriendly,"");
                return new AuthenticationStatus(false, 
                    AuthenticationStatus.AuthenticationStatusInfo.InvalidNumberOfAnswers);
            }

            AuthenticationStatus status = ValidateInput(id, new TMSecureString("randomjunknotimportanthere"));

            if (status.Reason != AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials)
            {
                InvalidAttempt(id);

                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High,
                    AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID,
                    ServerComm.ApplicationNameFriendly,"");
                return status;
            }

            //Check if we resolve the correct numbers of questions. Get the number
            // of questions and challenges from the policies.
            PolicyValueInt policyNumCorrect =(PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_NUMBEROFQUESTIONS_ALL_SELFHELP);
            PolicyValueStringArray questions = (PolicyValueStringArray)ServerComm.GetPolicy( PolicyIndex.COMMON_PERSONALCHALLENGE_CLIENT_SELFHELP );

            if( (questions != null) && (questions.Value.Length>0 ) && policyNumCorrect != null )
            {
                // don't allow the number of answers required be greater than the number of questions.
                if( questions.Value.Length < policyNumCorrect.Value )
                {
                    policyNumCorrect.Value = questions.Value.Length;
                }
            }

            if (policyNumCorrect == null || answers.Length == 0 || answers.Length < policyNumCorrect.Value)
            {
                InvalidAttempt(id);
                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High,
                    AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID,
                    ServerComm.ApplicationNameFriendly, "");
                return new AuthenticationStatus(false, 
                    AuthenticationStatus.AuthenticationStatusInfo.InvalidNumberOfAnswers);
            }

            int correctResponses = 0;
            string encryptedDEKs = null;
            string validateAnswer = null;

            DataRow[] rows = null;
            if (answerSet.Tables[0].Columns.Contains("Domain") && !String.IsNullOrEmpty(id.UserDomain))
            { 
                rows = answerSet.Tables[0].Select(String.Format("UserID = '{0}' AND Domain = '{1}'", EscapeFilterValue(id.UserId), EscapeFilterValue(id.UserDomain)));
            }
            else
            {
                rows = answerSet.Tables[0].Select(String.Format("UserID = '{0}'", EscapeFilterValue(id.UserId)));
            }
            if (!ReferenceEquals(rows, null))
            {
                // used to track correct challenge/response
                // in the case the same challenge is duplicated
                bool[] correctA = new bool[rows.Length];

                // Count the number of passed challenges
                foreach (string answer in answers)
                {
                    if (!string.IsNullOrEmpty(answer))
                    {
                        for (int i = 0; i < rows.Length; i++)
                        {
                            string testAnswer = answer.ToLowerInvariant().Trim();
                            string testAnswerHashed = Convert.ToBase64String(CreateKey(testAnswer));

                            // Duplicate challenges not allowed
                            if (!correctA[i] && 
                                !ReferenceEquals(rows[i], null) &&
                                testAnswerHashed == (string)rows[i]["Response"])
                            {
                                encryptedDEKs = (string)rows[i]["DEK"];
                                correctResponses++;

                                validateAnswer = testAnswer; // this value will be the key to get the DEK

                                correctA[i] = true;
                                break;
                            }
                        }
                    }
                }
            }

			MATrace.WriteLine( MATrace.LogLevel.Engineering, "correct answer: " + correctResponses );

            // make sure at least the minimum number of questions are correctly answered
            //        i.e. 'just enough'
            if (correctResponses < policyNumCorrect.Value)
            {
                InvalidAttempt(id);
                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, 
                    AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, 
                    ServerComm.ApplicationNameFriendly,"");
                return new AuthenticationStatus(false, 
                    AuthenticationStatus.AuthenticationStatusInfo.InvalidNumberOfAnswers);
            }

            {
                byte[] KeyCrypt = CreateKey(validateAnswer);
                byte[] KeyEncDek = Convert.FromBase64String(encryptedDEKs);

                AesKey dekKey = new AesKey(KeyCrypt);
                byte[] dekbytes = CydaNia.Cryptography.Cryptography.AesDecryptPadded(KeyEncDek, dekKey);

                dekKey = new AesKey(dekbytes);

                if (!status.User.CheckTableSpecialValue(dekKey))
                {
                    InvalidAttempt(id);
                    ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, 
                        AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, 
                        ServerComm.ApplicationNameFriendly,"");
                    return new AuthenticationStatus(false, 
                        AuthenticationStatus.AuthenticationStatusInfo.InvalidCredentials);
                }

                // Generate the key for local storage from the DEK and the responses
                byte[] key = new byte[32];
                CydaNia.Cryptography.Cryptography.Sha256(user.EncryptedDEK, key);

                string answersToken = Convert.ToBase64String(key) + status.User.UserID[0];

                status = new AuthenticationStatus(true, 
                    AuthenticationStatus.AuthenticationStatusInfo.LoginSuccessful, dekKey, status.User, 
                    status.Domain, new TMSecureString(answersToken), this.AuthType);
                SetSuccessfulLoginInfo(status.User, "Fixed");
                ServerComm.AuditLog.AddAudit(AuditMessage.Successful_Login, AuditSeverity.LogOnly,
                    AuditCategory.LogMessage, UserIdentity.ToString(status.User.UserID, 
                    status.User.Domain), ServerComm.DeviceID,
                    ServerComm.ApplicationNameFriendly,"");

                // Update a pre-login change password in the case that the password being entered is the auto-assigned one
                // we consider their new password expired in case they don't change onto a secure password
                if( status.User.GetUserType() == UserType.Administrator ){
                    status.User.PasswordTimeout = DateTime.UtcNow;
                }
                return status;
            }
        }

        /// <summary>
        /// This function authenticates a given username answer pair. This is a 
        /// challenge resonse dialog, meaning that the answer password is supplied 
        /// by the user according to the specified question for that username.
        /// </summary>
        /// <param name="username">The username to be authenticated, must match domain\username</param>
        /// <param name="questions">The list of questions over which to authenticate</param>
        /// <param name="answers">The list of answers given by the user</param>
        /// <returns> AuthenticationStatus object</returns>
        public AuthenticationStatus AuthenticateUser(string username, string[] questions, string[] answers)
        {
            User user = ServerComm.GetUser(username);

            UserIdentity id = new UserIdentity(user.UserID, user.Domain);
            DataSet answerSet = ServerComm.AnswerSet;

            if (answerSet == null || answers == null)
            {
                InvalidAttempt(id);
                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, 
                    AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, 
                    ServerComm.ApplicationNameFriendly,"");
                return new AuthenticationStatus(false, 
                    AuthenticationStatus.AuthenticationStatusInfo.InvalidNumberOfAnswers);
            }

            AuthenticationStatus status = ValidateInput(id, new TMSecureString("randomjunknotimportanthere"));
            if (status.Reason != AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials)
            {
                InvalidAttempt(id);

                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, 
                    AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, 
                    ServerComm.ApplicationNameFriendly,"");
                return status;
            }

            // Check if we resolved the correct numbers of questions. Get the number
            // of questions and challenges from the policies.
            PolicyValueInt policyNumCorrect = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_NUMBEROFQUESTIONS_ALL_SELFHELP);
            PolicyValueStringArray policyServerSuppliedQues = (PolicyValueStringArray)ServerComm.GetPolicy(PolicyIndex.COMMON_PERSONALCHALLENGE_CLIENT_SELFHELP);

            if ((policyServerSuppliedQues != null) && (policyServerSuppliedQues.Value.Length > 0) && (policyNumCorrect != null))
            {
                // don't allow the number of answers required be greater than the number of questions.
                if (policyServerSuppliedQues.Value.Length < policyNumCorrect.Value)
                {
                    policyNumCorrect.Value = policyServerSuppliedQues.Value.Length;
                }
            }

            if (policyNumCorrect == null || answers.Length == 0 || answers.Length < policyNumCorrect.Value)
            {
                InvalidAttempt(id);
                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, 
                    AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, 
                    ServerComm.ApplicationNameFriendly,"");
                return new AuthenticationStatus(false, 
                    AuthenticationStatus.AuthenticationStatusInfo.InvalidNumberOfAnswers);
            }

            // We will count how many correct answers xthere are. Also, keep track of which row the 
            // correct answers were at, so we increase performance.
            int correctResponses = 0;
            string encryptedDEKs = null;
            string validateAnswer = null;

            try
            {
                DataRow[] rows = null;
                if (answerSet.Tables[0].Columns.Contains("Domain") && !String.IsNullOrEmpty(id.UserDomain))
                {
                    rows = answerSet.Tables[0].Select(String.Format("UserID = '{0}' AND Domain = '{1}'", EscapeFilterValue(id.UserId), EscapeFilterValue(id.UserDomain)));
                }
                else
                {
                    rows = answerSet.Tables[0].Select(String.Format("UserID = '{0}'", EscapeFilterValue(id.UserId)));
                }
                bool[] correctA = new bool[rows.Length];
                for (int i = 0; i < questions.Length; i++)
                {
                    for (int j = 0; j < rows.Length; j++)
                    {
                        if (!((string)rows[j]["Question"] != questions[i]))
                        {
                            string answerTest = answers[i].ToLowerInvariant().Trim();
                            string answerHash = Convert.ToBase64String(CreateKey(answerTest));

                            if (!correctA[j] && !(answerHash != (string)rows[j]["Response"]))
                            {
                                encryptedDEKs = (string)rows[j]["DEK"];
                                correctResponses++;

                                validateAnswer = answerTest; // this value will be the key to get the DEK
                                correctA[j] = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "QandA Find Answer error: " + ex);
            }

            MATrace.WriteLine(MATrace.LogLevel.Engineering, "correct answer: " + correctResponses); 

            // Actually make sure at least the minimum number of questions are correctly answered
            // i.e. 'just enough'
            if (correctResponses < policyNumCorrect.Value)
            {
                InvalidAttempt(id);
                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, 
                    AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, 
                    ServerComm.ApplicationNameFriendly,"");
                return new AuthenticationStatus(false, 
                    AuthenticationStatus.AuthenticationStatusInfo.InvalidNumberOfAnswers);
            }


            byte[] KeyCrypt = CreateKey(validateAnswer);
            byte[] KeyEncDek = Convert.FromBase64String(encryptedDEKs);

            AesKey dekKey = new AesKey(KeyCrypt);
            byte[] dekbytes = CydaNia.Cryptography.Cryptography.AesDecryptPadded(KeyEncDek, dekKey);

            dekKey = new AesKey(dekbytes);

            if (!status.User.CheckTableSpecialValue(dekKey))
            {
                InvalidAttempt(id);
                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, 
                    AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, 
                    ServerComm.ApplicationNameFriendly,"");
                return new AuthenticationStatus(false, 
                    AuthenticationStatus.AuthenticationStatusInfo.InvalidCredentials);
            }

            // Generate the key for local storage from the DEK and the responses
            byte[] key = new byte[32];
            CydaNia.Cryptography.Cryptography.Sha256(user.EncryptedDEK, key);

            string answersToken = Convert.ToBase64String(key) + status.User.UserID[0];

            status = new AuthenticationStatus(true, 
                AuthenticationStatus.AuthenticationStatusInfo.LoginSuccessful, 
                dekKey, status.User, status.Domain, 
                new TMSecureString(answersToken), this.AuthType);
            SetSuccessfulLoginInfo(status.User, "Fixed");
            ServerComm.AuditLog.AddAudit(AuditMessage.Successful_Login, AuditSeverity.LogOnly, 
                AuditCategory.LogMessage,
                UserIdentity.ToString(status.User.UserID, status.User.Domain), ServerComm.DeviceID, 
                ServerComm.ApplicationNameFriendly,"");

            // Update a pre-login change password in the case that the password being entered is the auto-assigned one
            // we consider their new password expired in case they don't change onto a secure password
            if( status.User.GetUserType() == UserType.Administrator ){
                status.User.PasswordTimeout = DateTime.UtcNow;
            }
            return status;
        }
        
        /// <summary>
        /// This function is used to set an answer for the given user with hthe
        /// given question.
        /// </summary>
        /// <param name="username">The username to be authenticated</param>
        /// <param name="question">The challenge for that username</param>
        /// <param name="answer">The answer to that challenge</param>
        /// <param name="DEK">The DEK that has been decrypted</param>
        /// <returns>The updated answer set, or null if an argument is empty</returns>
        public DataSet AddAnswer(string username, string question, string answer, AesKey DEK)
        {
            User user = ServerComm.GetUser(username);

            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(question) || string.IsNullOrEmpty(answer))
            {
                return null;
            }

            DataSet answers = ServerComm.AnswerSet;
            if (ReferenceEquals(answers, null))
            {
                answers = new DataSet("QandA");
                answers.Tables.Add("QuestionAndAnswer");

                answers.Tables[0].Columns.Add("UserID");
                answers.Tables[0].Columns.Add("Question");
                answers.Tables[0].Columns.Add("Response");
                answers.Tables[0].Columns.Add("DEK");
                answers.Tables[0].Columns.Add("ModTimeStamp");
                answers.Tables[0].Columns.Add("Domain");
            }
            else
            {
                if (!answers.Tables[0].Columns.Contains("Domain"))
                {
                    answers.Tables[0].Columns.Add("Domain");
                }
            }

            // remove any duplicate rows for username and question
            for (int i = 0; i < answers.Tables[0].Rows.Count; ++i)
            {
                bool sameUserID = ((String)answers.Tables[0].Rows[i]["UserID"]).Equals(user.UserID, StringComparison.OrdinalIgnoreCase);
                bool sameDomain = (answers.Tables[0].Columns.Contains("Domain") && answers.Tables[0].Rows[i]["Domain"] != DBNull.Value) ? ((String)answers.Tables[0].Rows[i]["Domain"]).Equals(user.Domain, StringComparison.OrdinalIgnoreCase) : true;
                bool sameQuestion = ((string)answers.Tables[0].Rows[i]["Question"] == question);
                if (sameUserID && sameDomain)
                {
                    if (sameQuestion)
                    {
                        answers.Tables[0].Rows[i].Delete();
                    }
                }
            }

            // Generate a answer which can be discovered ONLY with the answer
            byte[] KeyHash = CreateKey(answer);
            DataRow row = answers.Tables[0].NewRow();
            row["UserID"] = user.UserID;
            row["Question"] = question;
            row["Response"] = Convert.ToBase64String(KeyHash);

            // encrypt the DEK with the KeyHash
            AesKey symKeykey = new AesKey(KeyHash);
            byte[] enc = CydaNia.Cryptography.Cryptography.AesEncryptPadded(DEK.Key, symKeykey);
            row["DEK"] = Convert.ToBase64String(enc);

            row["ModTimeStamp"]= DateTime.UtcNow.ToString("u");
            row["Domain"] = user.Domain;
            answers.Tables[0].Rows.Add(row);

            ServerComm.AnswerSet = answers;

            return answers;
        }

        /// <summary>
        /// Creates a hash key given a response. This function is used in the authentication
        /// process, given all user responses, to determine if the user is who they say they are.
        /// </summary>
        /// <param name="response">The response over which to create a key</param>
        /// <returns> The generated key </returns>
        protected byte[] CreateKey(string response)
        {
            //lowercase every char
            string upper = "";
            response = response.ToLowerInvariant();
            char[] letters = response.ToCharArray();

            byte[] hash = new byte[32];

            //add all characters together, hashing them and b64 encoding them
            foreach (char each in letters)
            {
                CydaNia.Cryptography.Cryptography.Sha256(UTF8Encoding.UTF8.GetBytes(each.ToString()), hash);
                upper += Convert.ToBase64String(hash);
            }

            //hash the entire string for storing
            CydaNia.Cryptography.Cryptography.Sha256(UTF8Encoding.UTF8.GetBytes(upper), hash);
            upper = Convert.ToBase64String(hash);

            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] keyBytes = new byte[32];
            Array.Copy(utf8.GetBytes(upper), 0, keyBytes, 0, 32);
            return keyBytes;
        }

        /// <summary>
        /// This function is used to determine if this authentication type is enabled by policy. This 
        /// function should be called as the first function after AuthenticationType is initialized and 
        /// it should be called only once. 
        /// </summary>
        /// <returns>True if this is enabled by policy, false if not</returns>
        public bool IsEnabledByPolicy()
        {
            //Make sure that the policy allows this authentication type
            PolicyValueBool policyEnabled = (PolicyValueBool)ServerComm.GetPolicy(PolicyIndex.COMMON_SELFHELP_ALL_LOCALLOGIN);

            if (policyEnabled != null && policyEnabled.Value == true)
            {
                //Next, check if there are are challenges that should prompt
                PolicyValueStringArray policyQuestions = (PolicyValueStringArray)ServerComm.GetPolicy(PolicyIndex.COMMON_PERSONALCHALLENGE_CLIENT_SELFHELP);

                if (policyQuestions != null && policyQuestions.Value.Length > 0 && !String.IsNullOrEmpty(policyQuestions.Value[0]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This function is used to determine if the user has responses configured yet on this system.
        /// </summary>
        /// <param name="username">The username to determine if answers are configured, must include domain (domain\username)</param>
        /// <returns> True if the user has answers config'd, false if not</returns>
        public bool DoesUserConfigAnswers(string username)
        {
            User user = ServerComm.GetUser(username);
            bool hasAnswers = false;

            DataSet answerSet = ServerComm.GetServerData.Access("QandA");
            if (answerSet != null && answerSet.Tables.Count > 0 &&
                answerSet.Tables["QuestionAndAnswer"].Rows.Count > 0)
            {
                DataRow[] rows = (answerSet.Tables["QuestionAndAnswer"].Columns.Contains("Domain")) ?
                    answerSet.Tables["QuestionAndAnswer"].Select(String.Format("UserID = '{0}' AND Domain = '{1}'", EscapeFilterValue(user.UserID), EscapeFilterValue(user.Domain))) :
                    answerSet.Tables["QuestionAndAnswer"].Select(String.Format("UserID = '{0}'", EscapeFilterValue(user.UserID)));
                if (rows.Length > 0)
                {
                    hasAnswers = true;
                }
            }
            return hasAnswers;
        }

        /// <summary>
        /// This function returns the array of challenge questions configured in policy. This policy
        /// value is settable by an administrator.
        /// </summary>
        /// <returns> A array of questions</returns>
        public PolicyValueStringArray GetQuestions()
        {
            return (PolicyValueStringArray)ServerComm.GetPolicy(PolicyIndex.COMMON_PERSONALCHALLENGE_CLIENT_SELFHELP);
        }

        // Escapes a value placed inside a quoted DataTable filter expression
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
