/*
 * Result of a server change: the base success flag plus an optional ChangeServerError reason,
 * exception and ServerCommunicationsData. Each constructor sets only the values it takes, and the
 * rest keep their defaults, so callers must check which one is present.
 */
using System;
using CydaNia;

namespace CydaNia
{
    public class ChangeServerStatus : Status
    {
        public Exception exception { get; set; }
        public ChangeServerError error { get; set; }
        public ServerCommunicationsData serverData { get; set; }

        public ChangeServerStatus(bool status) : base(status)
        {
        }

        public ChangeServerStatus(bool status, ChangeServerError reason)
            : base(status)
        {
            error = reason;
        }

        public ChangeServerStatus(bool status, ChangeServerError reason, Exception e)
            : base(status)
        {
            exception = e;
            error = reason;
        }

        public ChangeServerStatus(bool status, ChangeServerError reason, ServerCommunicationsData data)
            : base(status)
        {
            serverData = data;
            error = reason;
        }
    }
}
