namespace LanraLio
{
    public class InstallStatus
    {
        protected bool _sucessful;

        /// <description>
        /// Flag to let the caller know if the install was successful
        /// </description>
        public bool IsSucessful
        {
            get { return _sucessful; }
        }
    }

    public class InstallSucessful : InstallStatus
    {
        public InstallSucessful()
        {
            _sucessful = true;
        }
    }

    public class InstallFailed : InstallStatus
    {
        private string _reason;

        public InstallFailed(string reason)
        {
            _sucessful = false;
            _reason = reason;
        }

        /// <description>
        /// Reason the installation failed
        /// </description>
        public string Message
        {
            get { return _reason; }
        }
    }
}
