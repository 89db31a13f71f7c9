namespace LanraLio
{
    using System;
    using System.Security.Cryptography.X509Certificates;
    using System.IO;
    using Microsoft.Win32;
    using System.Collections.Generic;

    public class DriverInstall
    {
        private static void FixTheServiceKey()
        {
            byte[] sigOrig = { 0xC5, 0xC6, 0x49, 0x86, 0xE4, 0xF8, 0x30, 0x06, 0x9E, 0xF9, 0xAE, 0xC2, 0x6C, 0xEE, 0xE8, 0xC7, 0x82, 0xB6, 0x07, 0x9C, 0xE7, 0x93, 0x32, 0xB9, 0x5B, 0xEA, 0x95, 0xE1, 0x36, 0xB1, 0x7C, 0x48 };
            byte[] sigNew = { 0x69, 0xDA, 0x54, 0x7F, 0x03, 0x94, 0x8C, 0xA7, 0x14, 0x07, 0x87, 0xAA, 0x37, 0x31, 0x18, 0x20, 0xE1, 0xA5, 0xDD, 0x92 };

            RegistryKey srvKey = Registry.LocalMachine.OpenSubKey(ServicesKey, true);
            srvKey.CreateSubKey("MAWHDD");
            srvKey = srvKey.OpenSubKey("MAWHDD", true);
            srvKey.SetValue("DisplayName", "Disk Encryption/Decryption Filter Driver");
            srvKey.SetValue("ImagePath", "System32\\Drivers\\MAWHDD.SYS");
            srvKey.SetValue("Start", 0);
            srvKey.SetValue("Type", 1);
            srvKey.SetValue("ErrorControl", 1);
            srvKey.SetValue("IntVerify", sigOrig);
            srvKey.SetValue("IntVerifyNew", sigNew);
            srvKey.Flush();
            srvKey.Close();
        }

        public static void InstallDriver()
        {
            try
            {
                RegistryKey key;

                key = Registry.LocalMachine.OpenSubKey(DriverUpperFilterKey, true);
                string[] upperFilters = (string[])key.GetValue("UpperFilters");
                int count = upperFilters.Length;
                bool found = false;
                string[] newFilters = new string[count + 1];
                for (int i = 0; i < count; i++)
                {
                    newFilters[i + 1] = upperFilters[i];
                    if (String.Equals(upperFilters[i], "mawhdd", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        found = true;
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "driver is already in the Registry UpperFilters.");
                    }
                }
                if (!found)
                {
                    newFilters[0] = "MAWHDD";
                    key.SetValue("UpperFilters", newFilters);
                    key.Flush();
                }
                key.Close();

                FixTheServiceKey();
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "Successfully install driver.");
            }
            catch (Exception e)
            {
				CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Error, "Failed to install driver with exception: " + e.ToString());
            }
        }

        public static bool UninstallDriver()
        {
            try
            {
                RegistryKey key;

                key = Registry.LocalMachine.OpenSubKey(DriverUpperFilterKey, true);
                int count = 0;
                String[] upperFilters = (string[])key.GetValue("UpperFilters");
                int length = upperFilters.Length;
                String[] newUpperFilters = new String[length];

                for (int i = 0; i < length; i++)
                {
                    if (!(String.Equals(upperFilters[i], "MAWHDD", System.StringComparison.InvariantCultureIgnoreCase)))
                    {
                        newUpperFilters[count] = upperFilters[i];
                        count++;
                    }
                }

                Array.Resize<string>(ref newUpperFilters, count);
                key.SetValue("UpperFilters", newUpperFilters);
                key.Flush();

                // remove the mawhdd subkey of services
                key = Registry.LocalMachine.OpenSubKey(ServicesKey, true);
                if (key != null)
                {
                    key.DeleteSubKeyTree("MAWHDD");
                    key.Flush();
                    key.Close();
                }

                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "Successfully uninstall driver.");
                return true;
            }
            catch (System.Exception e)
            {
				CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Error, "Failed to uninstall driver with exception: " + e.ToString());
            }
            return false;
        }

        private static bool IsHibDumpFilterSupported()
        {
            if (System.Environment.OSVersion.Version.Major < 6)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "HibDumpFilter is not supported because OS major version < 6.");
                return false;
            }
            // Vista RTM version uses NTFS for hibernation. In this case. Hibernation works without mawhdd driver.
            if (System.Environment.OSVersion.Version.Major == 6 && System.Environment.OSVersion.Version.Minor == 0
                && System.Environment.OSVersion.ServicePack == string.Empty)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "HibDumpFilter is not supported.");
                return false;
            }
            return true;
        }

        private static bool FindHibDumpFilter(string filter)
        {
            bool IgnoreCase = true;
            if (0 == string.Compare(HibDumpFilter, filter, IgnoreCase))
                return true;
            else
                return false;
        }

        public static void InstallHibDumpFilter()
        {
            if (IsHibDumpFilterSupported())
            {
                try
                {
                    String[] DumpFilter = (String[])(Registry.GetValue(CrashControlKey, DumpFilterValueName, new String[] { "" }));
                    if (DumpFilter == null)
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "Can't open " + CrashControlKey);
                        return;
                    }

                    List<String> DumpFilterList = new List<String>(DumpFilter);
                    if (null != DumpFilterList.Find(FindHibDumpFilter))
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "InstallHibDumpFilter(): " + HibDumpFilter + " already exists");
                        return;
                    }

                    DumpFilterList.Add(HibDumpFilter);
                    Registry.SetValue(CrashControlKey, DumpFilterValueName, DumpFilterList.ToArray());
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "Successfully install HibDumpFilter.");
                }
                catch (System.Exception e)
                {
                	CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Error, "Failed to install HibDumpFilter with exception: " + e.ToString());
                }
            }
        }

        public static bool UninstallHibDumpFilter()
        {
            if (IsHibDumpFilterSupported())
            {
                try
                {
                    String[] DumpFilter = (String[])(Registry.GetValue(CrashControlKey, DumpFilterValueName, new String[] { "" }));
                    if (DumpFilter == null)
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "Can't open " + CrashControlKey);
                        return true;
                    }
                    if (0 < DumpFilter.Length)
                    {
                        List<String> DumpFilterList = new List<String>(DumpFilter);
                        DumpFilterList.Remove("HibDumpFilter.sys");
                        Registry.SetValue(CrashControlKey, DumpFilterValueName, DumpFilterList.ToArray());
                    }

                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "Successfully uninstall HibDumpFilter.");
                    return true;
                }
                catch (System.Exception e)
                {
                	CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Error, "Failed to uninstall HibDumpFilter with exception: " + e.ToString());
                }
                return false;
            }
            else
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "no need to uninstall HibDumpFilter.");
                return true;
            }
        }

        public static bool IsDriverInstalled()
        {
            string system = Environment.GetFolderPath(Environment.SpecialFolder.System);
            string mawhddPath = system + "\\drivers\\mawhdd.sys";
            try
            {
                // Check if mawhdd.sys is in the system directory.
                if (!File.Exists(mawhddPath))
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "mawhdd.sys is not installed correctly because the file does not exist.");
                    return false;
                }

                // Check registry UpperFilters
                RegistryKey key;
                key = Registry.LocalMachine.OpenSubKey(DriverUpperFilterKey, true);
                string[] upperFilters = (string[])key.GetValue("UpperFilters");
                int count = upperFilters.Length;
                bool found = false;
                for (int i = 0; i < count; i++)
                {
                    if (String.Equals(upperFilters[i], "mawhdd", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
                key.Close();
                if (!found)
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "mawhdd.sys is not installed correctly because it cannot be found in Registry UpperFilters.");
                    return false;
                }

                // Check registry service for mawhdd.sys
                key = Registry.LocalMachine.OpenSubKey(ServicesKey, true);
                key = key.OpenSubKey("MAWHDD", true);
                if (key == null)
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "mawhdd.sys is not installed correctly because registry MAWHDD is null.");
                    return false;
                }

                object objStart = key.GetValue("Start");
                if (objStart == null)
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "mawhdd.sys is not installed correctly because registry Start is null.");
                    return false;
                }
                int start = (int)objStart;
                if (start != 0)
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "mawhdd.sys is not installed correctly because registry Start is not 0. Current value is " + start);
                    return false;
                }

                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "mawhdd.sys is installed correctly.");
                return true;
            }
            catch (Exception e)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Error, "Failed to check mawhdd install status with exception: " + e);
                return false;
            }
        }

        public static bool IsHibDumpFilterInstalled()
        {
            if (IsHibDumpFilterSupported())
            {
                string system = Environment.GetFolderPath(Environment.SpecialFolder.System);
                string hibDumpFilterPath = system + "\\drivers\\HibDumpFilter.sys";
                try
                {
                    // Check if HibDumpFilter.sys is in the system directory.
                    if (!File.Exists(hibDumpFilterPath))
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "HibDumpFilter.sys is not installed correctly because the file does not exist.");
                        return false;
                    }
                    // Check registry
                    String[] DumpFilter = (String[])(Registry.GetValue(CrashControlKey, DumpFilterValueName, new String[] { "" }));
                    if (DumpFilter == null)
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "HibDumpFilter.sys is not installed correctly because can't open " + CrashControlKey);
                        return false;
                    }

                    List<String> DumpFilterList = new List<String>(DumpFilter);
                    if (null == DumpFilterList.Find(FindHibDumpFilter))
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "HibDumpFilter.sys is not installed correctly because " + HibDumpFilter + " does not exists in " + DumpFilterValueName);
                        return false;
                    }

                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "HibDumpFilter.sys is installed correctly.");
                    return true;
                }
                catch (Exception e)
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Error, "Failed to check HibDumpFilter install status with exception: " + e);
                    return false;
                }
            }
            else
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Verbose, "No need to check HibDumpFilter because it is not supported on the device.");
                return true;
            }
        }

        private static readonly string CrashControlKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\CrashControl";
        private static readonly string DumpFilterValueName = "DumpFilters";
        private static readonly string HibDumpFilter = @"HibDumpFilter.sys";

        private static readonly string DriverUpperFilterKey = @"system\currentcontrolset\control\class\{4D36E967-E325-11CE-BFC1-08002BE10318}";
        private static readonly string ServicesKey = @"system\currentcontrolset\services";
    }
}
