using LanraLio;

namespace IxveNix.Status
{
    public class Status
    {
        /// <summary>
        /// Success as 'True' and 'False' is the main object
        /// It indicates the ultimate status of the operation
        /// that we perform
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// Error is an optional return state
        /// You should always specify Error when not Successful (or when you know the result is Undetirmined)
        /// </summary>
        public FDEExitCode Error { get; set; }

        /// <summary>
        /// Leaves Error at its type's default value; the documented rule asks callers to use the
        /// two-argument form when not successful.
        /// </summary>
        public Status(bool success)
        {
            Success = success;
        }

        public Status(bool success, FDEExitCode error)
        {
            Success = success;
            Error = error;
        }
    }
}
