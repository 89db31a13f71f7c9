namespace CydaNia
{
    /// <summary>
    /// Severity of a log entry.
    /// </summary>
    public enum LogSeverity
    {
        /// <summary>
        /// Lower values are more severe, and ReleaseThreshold sits between Error and Warning.
        /// </summary>
        Critical = 1,
        Error = 5,
        ReleaseThreshold = 10,
        Warning = 20,
        Information = 100,
    }
}
