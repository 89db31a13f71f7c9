/*
 * Sets up the shared Authentication logic for domain passwords by filling in the password type
 * label and the audit messages for failed and successful logins.
 */
namespace CydaNia.Authentication
{
    public class OfflineDoimain : Authentication
    {
        public OfflineDoimain (ServerCommunications serverComm) : base(serverComm)
        {
            Pwdtype = "Domain";
            Msgfail = Audit.AuditMessage.User_Failed_To_Login_Using_Domain;
            Msgsuccess = Audit.AuditMessage.User_Login_Using_Domain;
        }
    }
}
