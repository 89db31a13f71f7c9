namespace LanraLioLogin
{
    /// <summary>
    /// Builds the reason code that the disk library keeps with a killed disk (drsp KillDevice / KillDeviceToDisk):
    /// bits 0-7 who ordered the kill, bits 8-23 the reasons (one bit each), bits 24-31 the kind of disk.
    /// </summary>
    public class KillReasonGenerator
    {
        public enum KILL_CALLER_TYPE
        {
            KILL_CALLER_SERVICE = 1,
        }

        public enum KILL_REASON_TYPE
        {
            KILL_REASON_REMOTE_WIPE_ORDERED = 0x0001,
        }

        public enum KILL_DISK_TYPE
        {
            KILL_TYPE_SYSTEM_DISK = 1,
            KILL_TYPE_DATA_DISK = 2,
        }

        private KILL_CALLER_TYPE _caller;
        private int _reasons;
        private KILL_DISK_TYPE _diskType;

        public void SetCaller(KILL_CALLER_TYPE caller)
        {
            _caller = caller;
        }

        public void AddReason(KILL_REASON_TYPE reason)
        {
            _reasons |= (int)reason;
        }

        public void SetDiskType(KILL_DISK_TYPE diskType)
        {
            _diskType = diskType;
        }

        public int Generate()
        {
            return ((int)_caller & 0xFF) | ((_reasons & 0xFFFF) << 8) | (((int)_diskType & 0xFF) << 24);
        }
    }
}
