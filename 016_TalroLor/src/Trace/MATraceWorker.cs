using System.Diagnostics;

namespace CydaNia.Tracing
{
    /// <summary>
    /// The tracing service that MATrace hands its lines to (created by MATraceFactory)
    /// </summary>
    public abstract class MATraceWorker
    {
        public abstract void WriteLine(string applicationName, MATrace.LogLevel logLevel, string traceMessage, TraceEventType logType, int logMessageNumber);

        public abstract void WriteLine(string traceMessage);
    } // MATraceWorker

    /// <summary>
    /// Tracing service that writes each line to the process's trace listeners
    /// </summary>
    public class MATraceWorkerObvoTor : MATraceWorker
    {
        public override void WriteLine(string applicationName, MATrace.LogLevel logLevel, string traceMessage, TraceEventType logType, int logMessageNumber)
        {
            Trace.WriteLine(string.Format("[{0}][{1}][{2}] {3}", applicationName, logLevel, logType, traceMessage));
        }

        public override void WriteLine(string traceMessage)
        {
            Trace.WriteLine(traceMessage);
        }
    } // MATraceWorkerObvoTor
} // CydaNia.Tracing
