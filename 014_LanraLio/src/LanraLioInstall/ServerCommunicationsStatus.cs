/*
 * Models the outcome of a server exchange: each subclass constructor sets the shared Success flag,
 * with a failure holding a reason message and a successful install optionally holding notices.
 */
namespace LanraLio
{
    public class ServerCommunicationsStatus
    {
        /// <summary>
        /// The base class never assigns this, so it stays at the bool default of false unless a
        /// subclass constructor sets it.
        /// </summary>
        protected bool _success;
        public bool Success { get { return _success; } }
    }

    public class ServerCommunicationsFailure :ServerCommunicationsStatus
    {
        private string _reason;

        public ServerCommunicationsFailure(string message )
        {
            _reason = message;
            _success = false;
        }

        public string Reason { get { return _reason; } }
    }

    public class ServerCommunicationsInstallSucessful : ServerCommunicationsStatus
    {
        private string[] _notices;

        public ServerCommunicationsInstallSucessful()
        {
            _success = true;
        }
        public ServerCommunicationsInstallSucessful(string[] notces)
        {
            _notices = notces;
            _success = true;
        }
    }
}
