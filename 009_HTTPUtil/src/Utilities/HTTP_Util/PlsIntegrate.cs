/*
 * Tracks an installation's progress and exit code as string values under a registry key in
 * HKEY_LOCAL_MACHINE, so one process can mark install stages and another can poll for completion.
 * Every read or write opens the key through the nested helper. The helper calls the Win32 registry
 * API by P/Invoke and always asks for a volatile key. Value names are a fixed prefix with the
 * product short name appended, so several products can share the key. Setting the exit code can
 * also mark the install complete, and WaitInstallComplete polls the progress value once per
 * second.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;

namespace VELNENOR
{
    public class PlsIntegrate
    {
        //For Setup: PlsIntegrate.InstallStarted
        //For Normal Install: PlsIntegrate.InstallCompleted
        //For Site License Install: PlsIntegrate.ExitCode=00000000
        //For Site License Install Failed: PlsIntegrate.ExitCode=error_code
        private volatile string _ProductShortName;

        /// <summary>
        /// Appended to each value name, so "Abc" gives the value names "InstProgressAbc" and
        /// "InstResultAbc". Outside the class it can only be set through the constructor.
        /// </summary>
        public string ProductShortName // Just for support multi-product
        {
            get { return _ProductShortName; }
            protected set { _ProductShortName = value; }
        }

        /// <summary>
        /// The getter ignores the status that the query returns, so it hands back whatever text the
        /// helper's buffer holds.
        /// </summary>
        public string ExitCode
        {
            get{
                MyRegHelper RegHelper = new MyRegHelper(true);

                string strExitCode;
                RegHelper.GetKeyValue(KeyInstResult, out strExitCode);

                return strExitCode;
            }
            // The exit code is written before progress is set to complete. A process waiting in
            // WaitInstallComplete therefore finds the result already stored when it sees
            // completion.
            set{
                MyRegHelper RegHelper = new MyRegHelper(true);

                RegHelper.SetKeyValue(KeyInstResult, value);
                if (_bAutoCompleteWhenSetExitCode)
                {
                    InstallCompleted();
                }
            }
        }

        /// <summary>
        /// Defaults to true, and the constructor's optional argument overrides it.
        /// </summary>
        private volatile bool _bAutoCompleteWhenSetExitCode = true;

        public PlsIntegrate(string ShortName,bool autoComplete=true)
        {
            ProductShortName = ShortName;
            _bAutoCompleteWhenSetExitCode = autoComplete;
        }

        public void InstallStarted(){
            SetProgress(ENUM_INST_PROGRESS.EIP_IN_PROGRESS);
        }

        public bool IsInstallCompleted(){
            return ENUM_INST_PROGRESS.EIP_COMPLETE == GetProgress();
        }

        public void InstallCompleted(){
            SetProgress(ENUM_INST_PROGRESS.EIP_COMPLETE);
        }

        public enum WaitInstallReturnCode{
            WIRC_SUCCESS,
            WIRC_TIMEOUT,
        }

        /// <summary>
        /// Counts down roughly in seconds, and 0 means wait forever. With timeout 3 the loop checks
        /// at 2 and 1, then stops at 0: two checks and about two seconds. With timeout 1 it returns
        /// WIRC_TIMEOUT without checking at all.
        /// </summary>
        public WaitInstallReturnCode WaitInstallComplete(ulong timeout)
        {
            bool bNoTimeout = timeout == 0;

            // When bNoTimeout is true the || short-circuits, so timeout is never decremented and
            // cannot wrap below zero.
            while(bNoTimeout || (--timeout)>0)
            {
                if( IsInstallCompleted() )
                {
                    return WaitInstallReturnCode.WIRC_SUCCESS;
                }
                Thread.Sleep(1000);
            }

            return WaitInstallReturnCode.WIRC_TIMEOUT;
        }

        public WaitInstallReturnCode WaitInstallComplete()
        {
            return WaitInstallComplete(0);
        }

        protected static readonly string VELNENOR_REG_SUB_KEY_ROOT = @"Software\AlmeZo\VELNENOR\TMP";
        private static readonly string PrefixInstProgress = "InstProgress";
        private static readonly string PrefixInstResult = "InstResult";

        /// <summary>
        /// Stored as decimal text of these numbers, so EIP_COMPLETE is written as "100".
        /// </summary>
        protected enum ENUM_INST_PROGRESS{
            EIP_DEFAULT     = 0,
            EIP_IN_PROGRESS = 50,
            EIP_COMPLETE    = 100,
        }

        /// <summary>
        /// Maps the stored text back to the enum. An empty string counts as the default state, and
        /// any other unknown text throws. That exception passes up through IsInstallCompleted and
        /// WaitInstallComplete.
        /// </summary>
        private ENUM_INST_PROGRESS GetProgress(){
            MyRegHelper RegHelper = new MyRegHelper(true);
            string strProgressValue;

            RegHelper.GetKeyValue(KeyInstProgress, out strProgressValue);

            switch (strProgressValue)
            {
                case "":
                case "0":
                    return ENUM_INST_PROGRESS.EIP_DEFAULT;
                case "50":
                    return ENUM_INST_PROGRESS.EIP_IN_PROGRESS;
                case "100":
                    return ENUM_INST_PROGRESS.EIP_COMPLETE;
                default:
                    throw new Exception("Unknown progress <" + strProgressValue + ">");
            }

        }

        /// <summary>
        /// Writes the enum's integer value as decimal text, which is the form GetProgress parses.
        /// </summary>
        private void SetProgress(ENUM_INST_PROGRESS NewProgress)
        {
            MyRegHelper RegHelper = new MyRegHelper(true);

            RegHelper.SetKeyValue(KeyInstProgress, ((int) NewProgress).ToString());
        }

        protected string KeyInstProgress{
            get{
                return PrefixInstProgress + ProductShortName;
            }
        }

        protected string KeyInstResult{
            get{
                return PrefixInstResult + ProductShortName;
            }
        }

        /// <summary>
        /// Each instance opens or creates the key in its constructor and holds that handle. The
        /// handle is released only by the finalizer, so it stays open until garbage collection.
        /// </summary>
        protected class MyRegHelper
        {
            private enum LAST_ERROR {
                ERROR_SUCCESS = 0x0,
            }
            private enum REG_OPTION {
                REG_OPTION_BACKUP_RESTORE = 0x00000004,
                REG_OPTION_CREATE_LINK = 0x00000002,
                REG_OPTION_NON_VOLATILE = 0x00000000,
                REG_OPTION_VOLATILE = 0x00000001,
            }

            private enum REG_SAM {
                KEY_ALL_ACCESS = ((0x000F0000 | 0x1 | 0x2 | 0x4 | 0x8 | 0x10 | 0x20) & (~0x00100000)),
                KEY_CREATE_LINK = 0x0020,
                KEY_CREATE_SUB_KEY = 0x0004,
                KEY_ENUMERATE_SUB_KEYS = 0x0008,
                KEY_EXECUTE = ((0x20000 | 0x1 | 0x8 | 0x10) & (~0x00100000)),
                KEY_NOTIFY = 0x0010,
                KEY_QUERY_VALUE = 0x0001,
                KEY_READ = ((0x20000 | 0x1 | 0x8 | 0x10) & (~0x00100000)),
                KEY_SET_VALUE = 0x0002,
                KEY_WOW64_32KEY = 0x0200,
                KEY_WOW64_64KEY = 0x0100,
                KEY_WRITE = ((0x20000 | 0x2 | 0x4) & (~0x00100000)),
            }

            private enum REG_TYPE
            {
                REG_SZ = 1,
                REG_DWORD = 4,
            }

            /// <summary>
            /// unchecked is needed because 0x80000002 exceeds int.MaxValue, and the resulting
            /// negative int becomes the predefined handle value.
            /// </summary>
            private static readonly IntPtr HKEY_LOCAL_MACHINE = new IntPtr(unchecked((int)0x80000002));
            
		    /// <summary>
		    /// These imports use the default ANSI character set, so the ANSI entry points are
		    /// bound. That matches the ANSI bytes that SetKeyValue writes.
		    /// </summary>
		    [DllImport("advapi32.dll")]
		    private static extern uint RegCreateKeyEx(
			    IntPtr hKey,
			    string lpSubKey,
			    uint Reserved,
			    string lpClass,
			    uint dwOptions,
			    int samDesired,
			    IntPtr lpSecurityAttributes,
			    out IntPtr phkResult,
			    out uint lpdwDisposition
		    );

		    [DllImport("advapi32.dll")]
		    private static extern uint RegSetValueEx(
			    IntPtr hKey,
			    string lpValueName,
			    uint Reserved,
			    uint dwType,
			    IntPtr lpData,
			    uint cbData
		    );
		
		    [DllImport("advapi32.dll")]
		    private static extern uint RegQueryValueEx(
			    IntPtr hKey,
			    string lpValueName,
			    uint lpReserved,
			    out uint lpType,
			    StringBuilder lpData, 
			    out uint lpcbData
		    );
		
		    [DllImport("advapi32.dll")]
		    private static extern uint RegCloseKey(IntPtr hKey);

            private IntPtr _hKey = IntPtr.Zero;

            public MyRegHelper(bool bVolatile)
            {
                uint dwDisposition;
                // Opens the key if it exists and creates it otherwise, with read and write access.
                // KEY_WOW64_64KEY makes 32-bit and 64-bit processes reach the same 64-bit registry
                // view.
                uint dwRetVal = RegCreateKeyEx(
                    HKEY_LOCAL_MACHINE,
                    VELNENOR_REG_SUB_KEY_ROOT,
                    0,
                    null,
                    bVolatile ? (uint)REG_OPTION.REG_OPTION_VOLATILE : (uint)REG_OPTION.REG_OPTION_NON_VOLATILE,
                    (int)(REG_SAM.KEY_READ | REG_SAM.KEY_WRITE | REG_SAM.KEY_WOW64_64KEY),
                    IntPtr.Zero,
                    out _hKey,
                    out dwDisposition
                );
                // A failed call or a zero handle leaves the helper unusable, so the constructor
                // throws instead of returning a half-built object.
                if (dwRetVal != (uint)LAST_ERROR.ERROR_SUCCESS || _hKey == IntPtr.Zero)
                {
                    throw new Exception("Unable to access REG - " + VELNENOR_REG_SUB_KEY_ROOT);
                }
            }

            /// <summary>
            /// Closes the handle from the constructor and clears the field so it is not reused.
            /// </summary>
            ~MyRegHelper()
            {
                RegCloseKey(_hKey);
                _hKey = IntPtr.Zero;
            }

            public void SetKeyValue(string ValueName, string Value)
            {
                // The unmanaged ANSI copy is freed in finally, whether or not the native call
                // throws.
                IntPtr dwData = Marshal.StringToHGlobalAnsi(Value);
                uint retVal;
                try
                {
                    // The byte count is Value.Length, which leaves out the terminating null: "100"
                    // is written as 3 bytes.
                    retVal = RegSetValueEx(
                        _hKey,
                        ValueName,
                        0,
                        (uint)REG_TYPE.REG_SZ,
                        dwData,
                        (uint)Value.Length
                    );
                }
                finally
                {
                    Marshal.FreeHGlobal(dwData);
                }

                if (retVal != (uint)LAST_ERROR.ERROR_SUCCESS)
                {
                    throw new Exception("Unable to set key <" + ValueName + "> = <" + Value + ">");
                }
            }

            /// <summary>
            /// Reads into a 32-character buffer and returns the native status. Both callers in this
            /// class discard that status.
            /// </summary>
            public uint GetKeyValue(string ValueName, out string Value)
            {
                uint lpType = 0;
                uint lpcbData = 32;
                StringBuilder lpData = new StringBuilder(32);

                uint retVal = RegQueryValueEx(
                    _hKey,
                    ValueName,
                    0,
                    out lpType,
                    lpData,
                    out lpcbData
                    );

                Value = lpData.ToString();
                return retVal;
            }
        
	    }
    }
}
