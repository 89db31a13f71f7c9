/*
 * Static tracing front end. Every WriteLine overload and WriteLog first sends the message to a
 * logging server over a named pipe, then hands it to one shared MATraceWorker that is created on
 * first use. Log levels are turned into numeric priorities on the way: Customer 4, Support 7,
 * Engineering 9, anything else 4. The pipe name is resolved once, from a static field of a product
 * type found on the call stack or in the entry assembly, and is kept for all later calls.
 */
using CydaNia.UI.CrossOS;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CydaNia;
using System.Management;
using System.ServiceProcess;
using System.Threading;
using System.Security;
using System.Diagnostics.Eventing;
using Microsoft.Win32;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using CydaNia.LanraLio;
using CydaNia.Tracing;

namespace CydaNia
{
    /// <summary>
    /// Provides simplified tracing capabilities to the Win UI
    /// </summary>
    public static class MATrace
    {

		/// <summary>
		/// Set when the shared worker is first created by WriteLog, the five-argument WriteLine or
		/// WriteLineForC; after that, each of these reuses worker.
		/// </summary>
		static bool LogRunning = false;
        static MATraceWorker worker;
        /// <summary>
        /// Supported log level values
        /// </summary>
        public enum LogLevel
        {
            /// <summary>
            /// Only these three members change the priority chosen in the five-argument WriteLine;
            /// every other member maps to priority 4 there, the same as Customer.
            /// </summary>
            Customer = 0x00000400,
            Support = 0x00000800,
            Engineering = 0x00001000,
            LOG_LEVEL_CRITICAL = 0x00000001,
            LOG_LEVEL_ERROR = 0x00000002,
            LOG_ERROR = 0x00000003,
            LOG_DEBUG = 0x00000004,
            LL_ERROR = 0x00000005,
            LL_DEBUG = 0x00000006,
            LLDEBUG2 = 0x00000007,
            Error = 0x00000008,
            Warning = 0x00000009,
            Info = 0x0000000A,
            Information = 0x0000000B,
            Verbose = 0x0000000C,
            Log = 0x0000000D,
            LogInfo = 0x0000000E,
            MacInfo = 0x0000000F,
            Message = 0x00000010,
            Full = 0x00000011,
            Flow = 0x00000012,
            Finer = 0x00000013,
            Assert = 0x00000014,
            Any = 0x00000015,
            Limited = 0x00000016,
            DebugStop = 0x00000017,
            DEBUGger = 0x00000018,
            No_Cache = 0x00000019,
            U = 0x0000001A,
            X = 0x0000001B,
            LEVEL_SUMMARY = 0x0000001C,
            LEVEL_DETAILED = 0x0000001D,
            eERROR = 0x0000001E,
            eVERBOSE = 0x0000001F,
            LvVerbose = 0x00000020,
            MA_TRACE_ERROR = 0x00000021,
            MA_TRACE_TIVOLI = 0x00000022,
            recoveryMedia = 0x00000023,
            BootAgent = 0x00000024,
            DATrace = 0x00000025,
            SmartCardModule = 0x00000026,
            General = 0x00000027
        }

		public static void WriteLine(LogLevel logLevel, string traceMessage) {
			WriteLine(logLevel, traceMessage, TraceEventType.Information, 0);
        }

        /// <summary>
        /// Writes a line to the tracing framework via the applications MATraceWorker instance
        /// </summary>
        /// <param name="traceMessage">Message to be written to the trace.</param>
        public static void WriteLine(string traceMessage) {
            // Takes the C-tagged path, which uses the default priority 7 and the worker's
            // one-argument WriteLine.
            WriteLineForC(traceMessage);
        }

        /// <summary>
        /// Writes a line to the tracing framework via the applications MATraceWorker instance
        /// </summary>
        /// <param name="logLevel">Log Level.</param>
        /// <param name="traceMessage">Message to be written to the trace.</param>
        /// <param name="logType">Indicates the Event Type.</param>
        public static void WriteLine(LogLevel logLevel, string traceMessage, TraceEventType logType) {
			WriteLine(logLevel, traceMessage, logType, 0);
        }

        /// <summary>
        /// Writes a line to the tracing framework via the applications MATraceWorker instance
        /// </summary>
        /// <param name="logLevel">Log Level.</param>
        /// <param name="traceMessage">Message to be written to the trace.</param>
        /// <param name="logType">Indicates the Event Type.</param>
        /// <param name="logMessageNumber">ID for the trace message</param>
        public static void WriteLine(LogLevel logLevel, string traceMessage, TraceEventType logType, int logMessageNumber) {
            // The short name of the calling assembly becomes the application name in both trace
            // outputs.
            string applicationName = System.Reflection.Assembly.GetCallingAssembly().GetName().Name;
            WriteLine(applicationName, logLevel, traceMessage, logType, logMessageNumber);
        }

		/// <summary>
		/// Takes the priority directly instead of mapping a LogLevel, while the worker always
		/// receives Engineering.
		/// </summary>
		public static void WriteLog(String application, string traceMessage, int priority = 7) {
			WriteOfcDebug(application, traceMessage, priority);
			if (!LogRunning) {
				worker = MATraceFactory.CreateInstance ();
				LogRunning = true;
			}
			worker.WriteLine (application, LogLevel.Engineering, traceMessage, TraceEventType.Information, 0);
		}


        /// <summary>
        /// Find out whether the program includes Adminstrator Agent or not
        /// </summary>
        /// <returns>Product Assembly if the product is Adminstrator Agent</returns>
        public static Assembly GetCydaNiaProductAssembly()
        {
            try
            {
                StackTrace st = new StackTrace();
                StackFrame[] frames = st.GetFrames();
                Type type = null;
                foreach (StackFrame stackFrame in frames)
                {
                    // Frames are visited from the innermost outward, so the first assembly on the
                    // stack that defines the product type wins. A frame whose method has no
                    // declaring type throws, and the catch then returns null.
                    Assembly assablyCheck = stackFrame.GetMethod().DeclaringType.Assembly;
                    type = assablyCheck.GetType(m_strProductType);
                    if (!(type is null))
                    {
                        return assablyCheck;
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool IsInit = false;
        private static object malock = new object();
        /// <summary>
        /// Default pipe, used when the product type or its pipe-name field cannot be found.
        /// </summary>
        private static string LogPipeName = @"\\.\pipe\Log_ServerNamePipe";
        /// <summary>
        /// Full name of the type looked up by reflection; m_strLogNamePipe names the public static
        /// field on it that holds the pipe name.
        /// </summary>
        private static string m_strProductType = "CydaNia.Product";
        private static string m_strLogNamePipe = "LogNamePipe";

		public static void WriteOfcDebug(string application, string traceMessage, int priority = 7)
        {
            // Double-checked locking lets only one thread run the reflection lookup. IsInit is set
            // even when the lookup throws, so a failed lookup is not retried and the default pipe
            // stays.
            if (!IsInit)
            {
                lock (malock)
                {
                    if (!IsInit)
                    {
                        try
                        {
                            Assembly assembly = GetCydaNiaProductAssembly();
                            //If Adminstrator Agent's aseemembly
                            if (assembly != null)
                            {
                                Type type = assembly.GetType(m_strProductType);
                                LogPipeName = (string)type.GetField(m_strLogNamePipe).GetValue(null);
                            }
                            //If Enduser Agents's aseemembly
                            else
                            {
                                // With no product assembly on the stack, the entry assembly is
                                // tried. If it lacks the type, the resulting exception is
                                // swallowed and the default pipe stays.
                                Type type = Assembly.GetEntryAssembly().GetType(m_strProductType);
                                LogPipeName = (string)type.GetField(m_strLogNamePipe).GetValue(null);
                            }
                        }
                        catch(Exception)
                        {
                            //nothing need to do
                        }
                        IsInit = true;
                    }
                }
            }

            // A new pipe client is made for each message. If Initial fails, nothing is sent over
            // the pipe, but the callers still pass the message to the worker.
            NamedPipeClient client = new NamedPipeClient();
            // Skipping four frames reaches the original caller on the two-argument WriteLine path
            // (WriteOfcDebug, then the five-, four- and two-argument overloads); other entry paths
            // have different depths. File and line are filled in only when debug symbols are
            // available.
            StackFrame st = new StackFrame(4,true);
            if(client.Initial(LogPipeName))
            {
                string strLogMsg = string.Format("[{0}][{1}] {2}", AppDomain.CurrentDomain.FriendlyName, application, traceMessage);

                DateTime NowTime = DateTime.Now;
                bool bIsDST = TimeZone.CurrentTimeZone.IsDaylightSavingTime(NowTime);
                TimeSpan IncreaseHour = new TimeSpan(0, 1, 0, 0);
                // DateTime.Now is already local, so ToLocalTime leaves it unchanged; during
                // daylight saving, one hour is taken off instead. The epoch literal has
                // unspecified kind, so ToLocalTime treats it as UTC and shifts it by the zone's
                // offset for January 1970. dblTime is the difference between the two in fractional
                // seconds.
                DateTime LocalTime = bIsDST ? NowTime.Subtract(IncreaseHour) : NowTime.ToLocalTime();
                double dblTime = (LocalTime - new DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds;

                // The record is tab-separated: LOG_WRITE, the time value, process id, managed
                // thread id, priority, source file name, line number, and the message prefixed
                // with the AppDomain name and application.
                client.PipeSend(string.Concat("LOG_WRITE\t", dblTime, "\t", Process.GetCurrentProcess().Id, "\t",
                                   Thread.CurrentThread.ManagedThreadId, "\t",
								   priority, "\t",
                                   Path.GetFileName(st.GetFileName()), "\t", st.GetFileLineNumber(), "\t",
                                   strLogMsg));
            }
        }

        public static void WriteLine(string applicationName, LogLevel logLevel, string traceMessage, TraceEventType logType, int logMessageNumber) {
			// Priority starts at 4, so levels outside the three cases below keep that value.
			int priority = 4;
			switch(logLevel) {
			case LogLevel.Customer:
				priority = 4;
				break;
			case LogLevel.Support:
				priority = 7;
				break;
			case LogLevel.Engineering:
				priority = 9;
				break;
			}
			WriteOfcDebug (applicationName, traceMessage, priority);
			if (!LogRunning) {
				worker = MATraceFactory.CreateInstance ();
				LogRunning = true;
			}
			worker.WriteLine (applicationName, logLevel, traceMessage, logType, logMessageNumber);
        }

        public static void WriteLineForC(string traceMessage)
        {
			WriteOfcDebug("C", traceMessage);
			if (!LogRunning) {
				worker = MATraceFactory.CreateInstance ();
				LogRunning = true;
			}
			worker.WriteLine (traceMessage);
        }
    }
}
