using System;
using System.Collections.Generic;

namespace CydaNia.LanraLio
{
    /// <summary>
    /// A message the service keeps for the user interface (ServerMethods.notifyList).
    /// </summary>
    [Serializable]
    public class NotifyPopup
    {
        private Int32 _errorCode;
        private Int32 _kind;
        private List<string> _args;

        /// <param name="errorCode">DiskProperty.ErrorCode or a DiskErrorCode value</param>
        /// <param name="kind">0 information, 1 warning</param>
        /// <param name="args">values shown in the message, e.g. the disk caption</param>
        public NotifyPopup(Int32 errorCode, Int32 kind, List<string> args)
        {
            _errorCode = errorCode;
            _kind = kind;
            _args = args;
        }
    }
}
