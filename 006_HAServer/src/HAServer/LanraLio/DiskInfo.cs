/*
 * Per-disk record built from the storage listing: index, device name, encryption kind, mount path,
 * USB flag and caption.
 */
#region Using directives

using System;

using System.Security.Principal;
using System.Security.AccessControl;

#endregion

namespace CydaNia.LanraLio
{
    [Serializable]
    public class DiskInfo
    {
        public Int32 DiskIndex;
        public string DeviceName;
        public DiskType Type;
        public string MountingPath;
        public Boolean IsUSB;
        public string Caption;
        public DiskInfo()
        {
        }
    }
}
