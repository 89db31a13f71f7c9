namespace CaldeLor
{
    /// <summary>
    /// Handles logging of events from the CAC Card.
    /// </summary>
    public class CACCardLog:CydaNia.ILogWriter
    {

        /// <summary>
        /// Write log data to the custom logger.
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="message"></param>
        public override void Write(CydaNia.LogSeverity severity, string message) {
            // The severity is dropped, and every message goes to the SmartCardModule trace level.
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.SmartCardModule, message);
        }
    }
}
