/*
 * Starts the password-sync Windows Forms application as a single machine-wide instance. Main takes
 * a Global named mutex derived from the executing assembly's name, and only the process that
 * creates it runs RunProgram. RunProgram installs an assembly-resolve handler, optionally attaches
 * to the parent console, sets up IPC and stores the server object for the form. It then runs the
 * form until the form closes. Startup exceptions are turned into message boxes.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;

using CydaNia;

namespace SyncPassword
{
    class Program
    {
        const int ATTACH_PARENT_PROCESS = -1;

        /// <summary>
        /// RunProgram sets this before the form is shown, and SyncPasswordForm reads it in its Load
        /// handler.
        /// </summary>
        public static CydaNia.ServerCommunications server;

        public static bool ConsoleAttached = false;
        
        [DllImport("kernel32.dll")]
        public static extern bool FreeConsole();

        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);

        private static Assembly CurrentDomainAssemblyResolve(Object sender, ResolveEventArgs args)
        {
            string assemblyName = args.Name.Substring(0, args.Name.IndexOf(","));
            assemblyName += ".dll";
            if (ResourceAccess.ResourceByteStream(assemblyName) == null) return null;
            Assembly tmp = Assembly.Load(ResourceAccess.ResourceByteStream(assemblyName));
            return tmp;
        }

        private static void RunProgram(string[] args)
        {
            AppDomain domain = AppDomain.CurrentDomain;
            domain.AssemblyResolve += new ResolveEventHandler(CurrentDomainAssemblyResolve);

            if (args.Length > 0)
            {
                // With any command-line argument, console output goes to the parent process's
                // console; ATTACH_PARENT_PROCESS is the Win32 value -1.
                AttachConsole(ATTACH_PARENT_PROCESS);
                ConsoleAttached = true;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // IPC setup and the server object must exist before Application.Run, because the
            // form's Load handler calls Program.server.
            SyncPassword.SetupIPC();
            server = SyncPassword.GetServerComm();

            Application.Run(new SyncPasswordForm());

            FreeConsole();
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            bool mutexIsCreated;
            bool singleInstance = false;

            string mutextName = "Global\\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

            try
            {
                // initiallyOwned is true, so when mutexIsCreated comes back true this thread
                // already owns the mutex. That is why the finally block calls ReleaseMutex only in
                // that case.
                using (Mutex mutex = new Mutex(true,
                      mutextName,
                      out mutexIsCreated))
                {
                    try
                    {
                        if (!mutexIsCreated)
                        {
                            singleInstance = false;
                        }
                        else
                        {
                            singleInstance = true;
                        }

                        if (singleInstance)
                        {
                            RunProgram(args);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Message_MultipleInstanceIsNotAllowed);
                        }
                    }
                    finally
                    {
                        if (singleInstance)
                        {
                            mutex.ReleaseMutex();
                        }                        
                    }
                }

            }
            catch (Exception e)
            {
                // Opening a named mutex that exists but cannot be accessed throws
                // UnauthorizedAccessException, which is reported the same way as a second
                // instance.
                if (e is UnauthorizedAccessException)
                {
                    MessageBox.Show(Properties.Resources.Message_MultipleInstanceIsNotAllowed);
                }
                else if (e is FileNotFoundException)
                {
                    MessageBox.Show(Properties.Resources.Message_CannotLoadRelatedDll);
                }
                else
                {
                    String str = String.Format(Properties.Resources.Message_Exception, e); 
                    MessageBox.Show(str);
                }
            }
        }
    }
}
