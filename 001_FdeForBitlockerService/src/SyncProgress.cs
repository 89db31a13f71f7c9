using System;

namespace ZenroDex {
    /// <summary>
    /// Stages of a sync with the server, as ServerData.SyncProgress (and IServerMethods.SyncProgress) carries them.
    /// </summary>
    public static class SyncProgress {

        public const Int32 NotSyncing = 0;

        public const Int32 BeginingSync = 1;

        public const Int32 Connected = 2;

        public const Int32 NotifyPAF = 3;

        public const Int32 ReceivingPolicies = 4;
    }
}
