namespace CydaNia {
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.Threading;
    using Microsoft.Win32;
    using System.Net.Security;
    using System.Reflection;
    using CydaNia.Tracing;

    /// <summary>
    /// Logs an entry line when constructed and one exit line on Dispose, so it is meant to wrap a
    /// method body in a using block.
    /// </summary>
    public class MALog : IDisposable
    {
        bool _disposed = false;
        string _function = "";
        string _application = "";
        public MALog()
        {
            // Frame 1 is the method that called this constructor, which gives the name shown on
            // the entry and exit lines.
            StackFrame caller = new StackFrame(1, true);
            _function = "[" + caller.GetMethod().DeclaringType + "." + caller.GetMethod().Name + "]";
            _application = Assembly.GetCallingAssembly().GetName().Name;
            MATrace.WriteLog(_application, _function + " in >>>", 9);
        }

        public void Info(string msg)
        {
            MATrace.WriteLog(_application, msg, 7);
        }

        public void Debug(string msg)
        {
            MATrace.WriteLog(_application, msg, 9);
        }
        public void Error(string msg)
        {
            MATrace.WriteLog(_application, "[Error] " + msg, 4);
        }

        public void Dispose()
        {
            // The flag stops a second Dispose from writing a second exit line.
            if (!_disposed)
            {
                _disposed = true;
                MATrace.WriteLog(_application, _function + " out <<<", 9);
            }
        }
    }

    /// <summary>
    /// The logging class provides methods for logging messages to a file or event log
    /// </summary>
    public static class MATrace {
        /// <summary>
        /// Provides the basic log levels. 
        /// The level chosen depends on the type of information that needs to be logged.
        /// </summary>
        public enum LogLevel {
            /// <summary>
            /// WriteLine turns these into pipe priorities: Customer 4, Support 7, Engineering 9.
            /// </summary>
            Customer = 0x0400,
            Support = 0x0800,
            Engineering = 0x1000
        }
        private static MATraceWorker worker;
       
        private static bool LogRunning = false;

        /// <summary>
        /// Method to trace the message
        /// </summary>
        /// <param name="logLevel">Required parameter which determines the type of trace to log</param>
        /// <param name="traceMessage">Required parameter that holds the message to be logged</param>
        public static void WriteLine(LogLevel logLevel, string traceMessage)
        {
            WriteLine(logLevel, traceMessage, TraceEventType.Information, 0);
        }

        public static void WriteLine(string traceMessage)
        {
            WriteLineForC(traceMessage);
        }

        /// <summary>
        /// Method to trace the message
        /// </summary>
        /// <param name="logLevel">Required parameter which determines the type of trace to log</param>
        /// <param name="traceMessage">Required parameter that holds the message to be logged</param>
        /// <param name="logType">TraceEventType value instructing the trace listeners what type of event to log. This parameter is optional with a default value of Information</param>
        public static void WriteLine(LogLevel logLevel, string traceMessage, TraceEventType logType)
        {
            WriteLine(logLevel, traceMessage, logType, 0);
        }

        /// <summary>
        /// Method to trace the message
        /// </summary>
        /// <param name="logLevel">Required parameter which determines the type of trace to log</param>
        /// <param name="traceMessage">Required parameter that holds the message to be logged</param>
        /// <param name="logType">TraceEventType value instructing the trace listeners what type of event to log. This parameter is optional with a default value of Information</param>
        /// <param name="logMessageNumber">Integer number used in logging to uniquely identify a log message. Typically this is used for about marquee purposes. This parameter is optional with a default value of 0</param>
        public static void WriteLine(LogLevel logLevel, string traceMessage, TraceEventType logType, int logMessageNumber)
        {
            // When reached through the shorter WriteLine overloads, the calling assembly is the
            // one holding MATrace itself.
            string applicationName = System.Reflection.Assembly.GetCallingAssembly().GetName().Name;
            WriteLine(applicationName, logLevel, traceMessage, logType, logMessageNumber);
        }

        private static bool IsInit = false;
        private static object malock = new object();
        /// <summary>
        /// This name is used unless a product type supplies a LogNamePipe field.
        /// </summary>
        private static string LogPipeName = "\\\\.\\pipe\\Log_ServerNamePipe";

        private static string m_strProductType = "CydaNia.Product";
        private static string m_strLogNamePipe = "LogNamePipe";
        /// <summary>
        /// </summary>
        /// <param name="application">Required parameter which determines the application name to log,like "OfcDivece"</param>
        /// <param name="traceMessage">Required parameter that holds the message to be logged</param>
        public static void WriteLog(string application, string traceMessage, int priority = 7)
        {
            WriteOfcDebug(application, traceMessage, priority);
            if (!LogRunning)
            {
                worker = MATraceFactory.CreateInstance();
                LogRunning = true;
            }
            worker.WriteLine(application, LogLevel.Engineering, traceMessage, TraceEventType.Information, 0);
        }

        /// <summary>
        /// Walks the stack from innermost frame outward and returns the first assembly that
        /// declares the product type. Returns null if there is none, or on any error such as a
        /// frame with no declaring type.
        /// </summary>
        public static Assembly GetCydaNiaProductAssembly()
        {
            try
            {
                StackTrace currentStack = new StackTrace();
                StackFrame[] stackFrames = currentStack.GetFrames();
                Type productType = null;

                foreach (StackFrame currentFrame in stackFrames)
                {
                    Assembly declaredAssembly = currentFrame.GetMethod().DeclaringType.Assembly;
                    productType = declaredAssembly.GetType(m_strProductType);
                    if (productType != null) return declaredAssembly;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The pipe name is resolved once, under a double-checked lock. IsInit is set even on
        /// failure, so a failed lookup keeps the default name and is never retried.
        /// </summary>
        public static void WriteOfcDebug(string application, string traceMessage, int priority = 7)
        {
            if (!IsInit)
            {
                lock (malock)
                {
                    if (!IsInit)
                    {
                        try
                        {
                            Assembly assemb = GetCydaNiaProductAssembly();
                            if (assemb != null)
                            {
                                Type productType = assemb.GetType(m_strProductType);
                                // LogNamePipe must be a public static string field, because
                                // GetValue(null) reads a static value.
                                LogPipeName = (string)productType.GetField(m_strLogNamePipe).GetValue(null);
                            }
                            else
                            {
                                // GetEntryAssembly returns null under an unmanaged host. The
                                // resulting exception is swallowed and the default name is kept.
                                Type productType = Assembly.GetEntryAssembly().GetType(m_strProductType);
                                LogPipeName = (string)productType.GetField(m_strLogNamePipe).GetValue(null);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    
                        IsInit = true;
                    }
                }
            }

            NamedPipeClient client = new NamedPipeClient();
            // Frame 4 fits the call path through WriteLine(LogLevel, string): that overload, the
            // 4-argument one, the 5-argument one and this method sit in frames 3 to 0. Other entry
            // points have fewer wrappers, so their reported file and line come from further up the
            // stack. Without debug symbols the file name is null and the line is 0.
            StackFrame caller = new StackFrame(4, true);

            // A new client is made for each message. If Initial fails, the message is not sent to
            // the pipe.
            if (client.Initial(LogPipeName))
            {
                string tracelog = string.Format("[{0}][{1}] {2}", AppDomain.CurrentDomain.FriendlyName, application, traceMessage);
                DateTime now = DateTime.Now;
                bool isDst = TimeZone.CurrentTimeZone.IsDaylightSavingTime(now);
                TimeSpan HourOffset = new TimeSpan(1, 0, 0);
                DateTime LocalTime = isDst ? now.Subtract(HourOffset) : now.ToLocalTime();
                DateTime preciseDateTime = LocalTime;
                DateTime Epoch = new DateTime(1970, 1, 1);
                // The epoch is read as UTC and converted at the offset valid on its date. During
                // DST, now runs an hour ahead of that offset, so an hour is taken off to keep the
                // difference close to Unix seconds. The result is a double with fractional
                // seconds.
                TimeSpan epochoffset = preciseDateTime - Epoch.ToLocalTime();
                double timestamp = epochoffset.TotalSeconds;
                // __FILE__ __LINE__ should be replace by Source & Line
                client.PipeSend("LOG_WRITE\t" +
                    timestamp + "\t" +
                    Process.GetCurrentProcess().Id + "\t" +
                    Thread.CurrentThread.ManagedThreadId + "\t" +
                    priority + "\t" +
                    Path.GetFileName(caller.GetFileName()) + "\t" +
                    caller.GetFileLineNumber() + "\t" +
                    tracelog);
            }
        }

        /// <summary>
        /// Method to trace the message
        /// </summary>
        /// <param name="applicationName">Required parameter which determines the application name to log</param>
        /// <param name="logLevel">Required parameter which determines the type of trace to log</param>
        /// <param name="traceMessage">Required parameter that holds the message to be logged</param>
        /// <param name="logType">TraceEventType value instructing the trace listeners what type of event to log. This parameter is optional with a default value of Information</param>
        /// <param name="logMessageNumber">Integer number used in logging to uniquely identify a log message. Typically this is used for about marquee purposes. This parameter is optional with a default value of 0</param>
        public static void WriteLine(string applicationName, LogLevel logLevel, string traceMessage, TraceEventType logType, int logMessageNumber)
        {
            // A LogLevel value not listed below keeps priority 4.
            int priority = 4;

            switch (logLevel)
            {
                case LogLevel.Customer: priority = 4; break;
                case LogLevel.Support: priority = 7; break;
                case LogLevel.Engineering: priority = 9; break;
            }

            WriteOfcDebug(applicationName, traceMessage, priority);
            if (!LogRunning)
            {
                worker = MATraceFactory.CreateInstance();
                LogRunning = true;
            }

            worker.WriteLine(applicationName, logLevel, traceMessage, logType, logMessageNumber);
        }

        /// <summary>
        /// Messages from this path carry the application name "C" and the default priority 7.
        /// </summary>
        public static void WriteLineForC(string traceMessage)
        {
            WriteOfcDebug("C", traceMessage);
            if (!LogRunning)
            {
                worker = MATraceFactory.CreateInstance();
                LogRunning = true;
            }

            worker.WriteLine(traceMessage);
        }
    }


}
