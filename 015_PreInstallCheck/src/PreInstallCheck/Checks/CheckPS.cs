/*
 * Fails when a process with either of two service names is already running, and passes otherwise.
 * Each finding is thrown as an exception, so the single catch logs it and sets Fail.
 */
namespace PreInstallCheck.Checks
{
    using System;
    using CydaNia;
    using System.Diagnostics;

    class CheckPS : Check
    {
        private readonly string _name = Properties.Resource.CheckPS_name;
        private readonly string _description = Properties.Resource.CheckPS_description;
        private const string psWinService = "PolicyServerWindowService";
        private const string psEEService = "VELNENORService";

        private CheckResult _result;

        public override string TestName
        {
            get
            {
                return _name;
            }
        }

        public override CheckResult Result
        {
            get
            {
                return _result;
            }
        }
        public override string Description
        {
            get
            {
                return _description;
            }
        }

        public override CheckResult RunTest()
        {
            try
            {
                Process[] processes;
                // GetProcessesByName matches the process name without its .exe extension and
                // returns an empty array when no instance runs, so a non-zero length means at
                // least one instance exists.
                processes = Process.GetProcessesByName(psWinService);
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Check PolicyServerWinsowService.exe, length = " + processes.Length);
                if (processes.Length != 0)
                {
                    throw new Exception("PolicyServer is already installed");
                }

                processes = Process.GetProcessesByName(psEEService);
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Check VELNENORService.exe, length = " + processes.Length);
                if (processes.Length != 0)
                {
                    throw new Exception("PolicyServer is already installed");
                }

                // Pass is reached only when neither name has a running process.
                _result = CheckResult.Pass;
                return _result;
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            // Any thrown finding or lookup error ends here as Fail.
            _result = CheckResult.Fail;
            return _result;
        }
    }
}
