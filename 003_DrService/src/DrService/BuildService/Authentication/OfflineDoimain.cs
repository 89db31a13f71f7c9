namespace CydaNia.Authentication
{
    public class OfflineDoimain : Authentication
    {
        public OfflineDoimain (ServerCommunications serverComm) : base(serverComm)
        {
            Pwdtype = "Domain";
            Msgfail = Audit.AuditMessage.AUTHENFAILDOMAINPASSWORD;
            Msgsuccess = Audit.AuditMessage.AUTHENSUCCESSDOMAINPASSWORD;
        }
    }
}
