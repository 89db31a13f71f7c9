/*
 * Records and checks EULA acceptance under HKCU\Software\FDESyncPassword. The two private helpers
 * open the keys writable and return null on any error, and the public methods build on them.
 * SetEulaStatus creates the subkey if needed and writes the value, while CheckEulaStatus reports
 * whether the value exists.
 */
using System;
using Microsoft.Win32;

namespace SyncPassword
{
    class RegistryTools
    {
        const string RegName_Accepted = "EULA Accepted";

        static RegistryKey HKCUSoftware()
        {
            try
            {
				RegistryKey regKey;
                regKey = Registry.CurrentUser.OpenSubKey("Software", true);
                return regKey;
            }

            catch (Exception e1)
            {
                return null;
            }
        }

        static RegistryKey HKCUSoftwarePSChangeSettings()
        {
            try
            {
                RegistryKey regKey;

                // If HKCUSoftware returned null, this call throws and the catch returns null.
                // OpenSubKey also returns null when the subkey does not exist.
                regKey = HKCUSoftware().OpenSubKey("FDESyncPassword", true);
                
                return regKey;
            }

            catch (Exception e1)
            {
                return null;
            }
        }

        public static bool CheckEulaStatus()
        {
            try
            {
                // Only the presence of the "EULA Accepted" value counts; its data is never
                // examined.
                RegistryKey settingsKey = HKCUSoftwarePSChangeSettings();
                // If it doesn't exist, it hasn't been accepted yet
                if (settingsKey != null &&
                    settingsKey.GetValue(RegistryTools.RegName_Accepted) != null &&
                    settingsKey.GetValue(RegistryTools.RegName_Accepted) != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e3)
            {
                return false;
            }
        }

        public static void SetEulaStatus()
        {
            if (HKCUSoftwarePSChangeSettings() == null)
            {
                try
                {
                    // Creation errors are ignored, and the second lookup below decides whether the
                    // DWORD 1 is written.
                    HKCUSoftware().CreateSubKey("FDESyncPassword");
                }
                catch (Exception e3)
                {
                }
            }
            if (HKCUSoftwarePSChangeSettings() != null)
            try
            {
                HKCUSoftwarePSChangeSettings().SetValue(RegistryTools.RegName_Accepted, 1, RegistryValueKind.DWord);
            }
            catch (Exception e5)
            {
            }
        }   
    }
}
