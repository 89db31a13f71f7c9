using System;
using CydaNia;

namespace IxveNix.UI
{
    /// <summary>
    /// Events of the setup and its upgrades, handed to the product trace.
    /// </summary>
    public static class Emit
    {
        public static void LogEvent(string message)
        {
            MATrace.WriteLine(MATrace.LogLevel.Customer, message);
        }

        public static void DebugEvent(string message)
        {
            MATrace.WriteLine(MATrace.LogLevel.Engineering, message);
        }

        public static void LogError(string message)
        {
            MATrace.WriteLine(MATrace.LogLevel.Support, "Error: " + message);
        }

        public static void LogError(Exception ex)
        {
            MATrace.WriteLine(MATrace.LogLevel.Support, "Error: " + ex.ToString());
        }
    }
}
