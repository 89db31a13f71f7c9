/*
 * Unpacks every manifest resource whose name contains "embedded." into a new randomly named folder
 * under the temp path, sending names that begin with a listed language code into a subfolder for
 * that code. Main first takes a named mutex so that only one instance goes on. It then starts
 * LogServer.exe from that folder, passing this process id, and runs TalroLor.exe with the caller's
 * arguments, waiting for it to end. The setup's exit code becomes this process's exit code, and
 * then the folder is deleted and the mutex released.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace LanraLioInstallLoader
{
    static class Program
    {
        #region native code
        const Int32 ATTACH_PARENT_PROCESS = -1;
        const UInt32 STANDARD_RIGHTS_REQUIRED = 0x000F0000;
        const UInt32 SYNCHRONIZE = 0x00100000;
        const UInt32 EVENT_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | SYNCHRONIZE | 0x3);
        const UInt32 EVENT_MODIFY_STATE = 0x0002;
        const Int64 INVALID_HANDLE_VALUE = -1;
        /// <summary>
        /// Created and owned by CheckMultipleInstance on the main thread, and released at the end
        /// of Main by that same thread.
        /// </summary>
        static Mutex mutex;
        static string mutexName = "EVDABEX.Mutex";

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern IntPtr OpenEvent(
            uint dwDesiredAccess,
            bool bInheritHandle,
            string lpName);

        [DllImport("kernel32.dll")]
        static extern bool SetEvent(IntPtr hEvent);

        [DllImport("kernel32.dll")]
        static extern bool CloseHandle(IntPtr hEvent);

        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);
        #endregion native code

        /// <summary>
        /// The part of the name after "embedded." becomes the file name. For example,
        /// "X.embedded.de.Setup.resources.dll" is trimmed to "de.Setup.resources.dll", matches
        /// "de.", and is written as DestDir\de\Setup.resources.dll. Other dots stay in the file
        /// name, so no further subfolders are created.
        /// </summary>
        public static void ExtractEmbeddedResourcesTo(
            Assembly AsmLookup,
            string DestDir)
        {
            string[] Languages = { "de", "fr", "es", "it", "pl", "cs" };

            const int BUFFER_SIZE = 1 * 1024 * 1024;

            string[] AllResources = AsmLookup.GetManifestResourceNames();

            foreach (string res in AllResources)
            {
                int ResourcesStringIndex = res.IndexOf("embedded.");
                if (-1 != ResourcesStringIndex)
                {
                    // "embedded".Length + 1 is 9, which skips the word and its trailing dot.
                    int StartAfterResourceString = ResourcesStringIndex + ("embedded".Length + 1);
                    string modifiedResourcePath = res.Substring(StartAfterResourceString, (res.Length - StartAfterResourceString));

                    string fileNameCoded = DestDir + Path.DirectorySeparatorChar + modifiedResourcePath;
                    
                    foreach ( string language in Languages )
                    {
                        // Only a code at the very start and followed by a dot counts, so
                        // IndexOf(language) in the substring below is 0. For "de." that gives a
                        // start of 0 + 2 + 1 = 3.
                        if (modifiedResourcePath.IndexOf(language + ".") == 0)
                        {
                            string destLangDirectory = DestDir + Path.DirectorySeparatorChar + language; // append language directory
                            if(!Directory.Exists(destLangDirectory))
                            {
                                Directory.CreateDirectory(destLangDirectory);
                            }

                            modifiedResourcePath = modifiedResourcePath.Substring(modifiedResourcePath.IndexOf(language) + language.Length + 1, modifiedResourcePath.Length - (modifiedResourcePath.IndexOf(language) + language.Length +1)); // strip language dir from path name

                            fileNameCoded = destLangDirectory + Path.DirectorySeparatorChar + modifiedResourcePath;
                            break;
                        }
                    }
                    
                    Stream fileReadStream = AsmLookup.GetManifestResourceStream(res);

                    MemoryStream memStream = new MemoryStream();
                    
                    byte[] rawDataBlob = new byte[BUFFER_SIZE];

                    try
                    {
                        // extract the mapped resource into a file, streaming with a buffer of fixed size to avoid an OutOfMemoryException on large resources

                        int len;
                        // Read returns 0 at the end of the stream. Each pass copies up to 1 MiB,
                        // and the whole resource builds up in memStream before the single write
                        // below.
                        while ((len = fileReadStream.Read(rawDataBlob, 0, rawDataBlob.Length)) > 0)
                        {
                            memStream.Write(rawDataBlob, 0, len);
                        }

                        // dump file contents to disk:
                        File.WriteAllBytes(fileNameCoded, memStream.ToArray());
                    }
                    finally
                    {
                        if (memStream != null) memStream.Dispose();
                    }
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Returns false when a mutex with this name can already be opened. Any exception from
        /// OpenExisting, not only a missing mutex, leads to creating and owning a new one.
        /// </summary>
        private static Boolean CheckMultipleInstance()
        {
            try
            {
                mutex = Mutex.OpenExisting(mutexName);
                Trace.WriteLine("EVDABEX is already running, exit()");
                return false;
            }
            catch (Exception)
            {
                mutex = new Mutex(true, mutexName);
            }
            return true;
        }

        /// <summary>
        /// OpenEvent yields 0 when it fails, so the event is set only for a real handle, and that
        /// handle is then closed.
        /// </summary>
        private static void StopLogServer()
        {
            IntPtr stopEventHandle = OpenEvent(EVENT_ALL_ACCESS, false, "Global\\TMFDELOG_FetchCmdThreadStop");
            Int64 iStopEvent = stopEventHandle.ToInt64();
            if (iStopEvent != 0 && iStopEvent != INVALID_HANDLE_VALUE)
            {
                SetEvent(stopEventHandle);
                CloseHandle(stopEventHandle);
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static Int32 Main(string[] commandline)
        {
            // A second instance exits with code 0 before extracting anything.
            if (!CheckMultipleInstance()) return 0;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            Int32 ExitCode = 0;
            // With arguments, the process attaches to the console of the process that launched it,
            // so output can appear there.
            if (commandline.Length != 0)
                AttachConsole(ATTACH_PARENT_PROCESS);

            // GetTempPath ends with a separator, so plain concatenation gives a valid folder path.
            string TempEVDABEX = Path.GetTempPath() + Path.GetRandomFileName(); // Create temp directory and extract into it
            Directory.CreateDirectory(TempEVDABEX);
            ExtractEmbeddedResourcesTo(
                Assembly.GetExecutingAssembly(), TempEVDABEX);

            // Kick off log server
            string LogServerPath = Path.Combine(TempEVDABEX, "LogServer.exe");
            Process LogServerProcess = new Process();
            // A failure to start the log server is swallowed, so setup runs either way.
            try
            {
                ProcessStartInfo LogServerInfo = new ProcessStartInfo();
                LogServerInfo.FileName = LogServerPath;
                LogServerInfo.WindowStyle = ProcessWindowStyle.Hidden;
                LogServerInfo.CreateNoWindow = true;
                LogServerInfo.UseShellExecute = false;
                LogServerInfo.Arguments = Process.GetCurrentProcess().Id.ToString();
                LogServerProcess.StartInfo = LogServerInfo;
                LogServerProcess.Start();
            }
            catch (Exception)
            {
                // nothing we can do with this one
            }

            // Call setup
            string SetupPath = Path.Combine(TempEVDABEX, "TalroLor.exe");
            Process SetupProcess = new Process();
            ProcessStartInfo SetupInfo = new ProcessStartInfo();
            SetupInfo.FileName = SetupPath;
            int i;
            // Rebuilds a command line. Arguments that contain a space are quoted, and each one is
            // followed by a space, so ["/s", "C:\My Dir"] becomes /s "C:\My Dir" with a trailing
            // space.
            for (i = 0; i < commandline.Length; i++)
            {
                if (commandline[i].Contains(" "))
                {
                    SetupInfo.Arguments += "\"";
                    SetupInfo.Arguments += commandline[i] + "\" ";
                }
                else
                {
                    SetupInfo.Arguments += commandline[i] + " ";
                }
            }
            SetupProcess.StartInfo = SetupInfo;
            // Unlike the log server start, this call is not inside a try, so a start failure
            // leaves Main by exception before cleanup.
            SetupProcess.Start();
            SetupProcess.WaitForExit();

           // The exit code is read before Close, which frees the process's details.
           ExitCode = SetupProcess.ExitCode;
           Trace.WriteLine("Exit Code: " + ExitCode);
            SetupProcess.Close();

            try
            {
                DirectoryInfo Dir = new DirectoryInfo(TempEVDABEX);
                // Any failure is only logged, and the setup's exit code is still returned.
                Dir.Delete(true); // will fail if process is still busy
            }
            catch (Exception e)
            {
                Trace.WriteLine("Exception thrown while deleteing temp folder:" + e.Message);
            }
            mutex.ReleaseMutex();
            return ExitCode;
        }
    }
}
