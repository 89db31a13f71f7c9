/*
 * Mutable holder for an install account's user name, password, domain and admin flag; each
 * property reads and writes its backing field directly with no checks, and the empty constructor
 * leaves the strings null and the flag false.
 */
namespace LanraLio
{
    public class InstallUser
    {
        private string _username;
        private string _password;
        private string _domainName;
        private bool _isAdmin;

        public bool isAdmin
        {
            get { return _isAdmin; }
            set { _isAdmin = value; }
        }

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string DomainName
        {
            get { return _domainName; }
            set { _domainName = value; }
        }

        public InstallUser()
        {

        }
    }
}
