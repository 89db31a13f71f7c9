using System;

namespace LanraLioInstall
{
    /// <summary>
    /// Whether Windows is 64 bit (the setup then writes the x64 files).
    /// </summary>
    public static class Detect64bit
    {
        public static bool Windows64Bit
        {
            get { return Environment.Is64BitOperatingSystem; }
        }
    }
}
