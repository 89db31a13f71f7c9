using System;

namespace CydaNia.LanraLio
{
    /// <summary>
    /// Result of a password sync requested over IPC (ServerMethods.PasswordSyncRequestStatus).
    /// </summary>
    [Serializable]
    public class PasswordSyncStatus
    {
        private bool _success;
        private string _message;

        public PasswordSyncStatus(bool success, string message)
        {
            _success = success;
            _message = message;
        }
    }
}
