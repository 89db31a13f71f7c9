using System;
using FDEForBitlocker;
using FDEForBitlocker.Properties;

namespace FDESetup
{
    /// <summary>
    /// The install from the command line: /host=, /enterprise=, /username= and /password= (the switches of
    /// ResourceNoLocalization) instead of the install form. Other arguments (/quiet, stopifinstalled=) are left to Program.
    /// </summary>
    class SilentInstallAction : InstallActions
    {
        private readonly string[] _commandline;

        public SilentInstallAction(string[] commandline)
        {
            _commandline = commandline;
        }

        public override int BeginInstall()
        {
            foreach (string argument in _commandline)
            {
                string value;
                if (Switch(argument, ResourceNoLocalization.CommandLine_host_, out value))
                    Host = value;
                else if (Switch(argument, ResourceNoLocalization.CommandLine_enterprise_, out value))
                    Enterprise = value;
                else if (Switch(argument, ResourceNoLocalization.CommandLine_username_, out value))
                    UserName = value;
                else if (Switch(argument, ResourceNoLocalization.CommandLine_password_, out value))
                    Password = value;
            }

            string error = null;
            if (UserName != null && Host == null)
                error = ResourceNoLocalization.CommandLine_eusername_;
            else if (Password != null && UserName == null)
                error = ResourceNoLocalization.CommandLine_epassword_;
            else if (UserName != null && string.IsNullOrEmpty(Password))
                error = ResourceNoLocalization.InstallForm_armorButtonInstall_Click_A_password_is_required_;

            if (error != null || Host == null || Enterprise == null || UserName == null)
            {
                if (error != null)
                    Console.WriteLine(error);
                return (int)FDEExitCode.InvalidCommandLine;
            }

            int result = Install();
            if (result != (int)FDEExitCode.NoError)
            {
                Console.WriteLine(Message);
            }
            return result;
        }

        // "/name=value"
        private static bool Switch(string argument, string name, out string value)
        {
            value = null;
            if (!argument.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
                return false;
            value = argument.Substring(name.Length + 1);
            return true;
        }
    }
}
