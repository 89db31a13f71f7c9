/*
 * Carries a sync outcome as an error code plus an optional reason text; the one-argument
 * constructor sets that text to an empty string.
 */
using System;

namespace SyncPassword
{
    struct SyncResult
    {
        public SyncErrorCode ErrorCode;
        public String Reason;

        public SyncResult(SyncErrorCode code, string detail)
        {
            ErrorCode = code;
            Reason = detail;
        }
        public SyncResult(SyncErrorCode code)
        {
            ErrorCode = code;
            Reason = String.Empty;
        }

    }
}
