/*
 * Result objects for an install attempt: the abstract base exposes a success flag, a message and
 * an error code through read-only properties, and each subclass fixes those values in its
 * constructor. Failures carry a reason and, optionally, a code; every already-installed variant
 * counts as successful.
 */
namespace FDEForBitlocker.Install
{
    public abstract class InstallStatus
    {
        /// <summary>
        /// These are set only by subclass constructors. ErrorCode stays 0 unless the two-argument
        /// InstallFailed constructor is used, and Message stays null for every successful type.
        /// </summary>
        protected bool Sucessful;
        protected string Reason;
        protected int Code;
        public bool IsSucessful { get { return Sucessful; } }
        public string Message { get { return Reason; } }
        public int ErrorCode { get { return Code; } }
    }
    public class InstallFailed : InstallStatus
    {
        public InstallFailed( string reason)
        {
            Sucessful = false;
            Reason = reason;
        }
        public InstallFailed(string reason, int errorCode)
            : this(reason)
        {
            Code = errorCode;
        }
    }
    public class InstallSucessful : InstallStatus
    {
        public bool SoftwareEnabled { get; set; }
        /// <summary>
        /// The flag goes into SoftwareEnabled, which, unlike the base values, stays writable after
        /// construction.
        /// </summary>
        public InstallSucessful(bool software)
        {
            Sucessful = true;
            SoftwareEnabled = software;
        }
    }
    public class InstallAlreadyInstalled : InstallStatus
    {
        /// <summary>
        /// The three subclasses below reach this constructor through an implicit base call, so each
        /// of them also reports IsSucessful as true.
        /// </summary>
        public InstallAlreadyInstalled() { Sucessful = true; }
    }
    public class InstallFDEAlreadyInstalled : InstallAlreadyInstalled
    {
        public InstallFDEAlreadyInstalled()
            : base()
        {
        }
    }
    public class InstallLanraLioAlreadyInstalled : InstallAlreadyInstalled
    {
        public InstallLanraLioAlreadyInstalled() { }
    }
    public class Install3rdPartyInstalled : InstallAlreadyInstalled
    {
        public Install3rdPartyInstalled() { }
    }
}
