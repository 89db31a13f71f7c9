// Stand-in for the outside company library XLib (assembly "XLib"): only XLib.IO.NativeRegistry, which the installer's
// upgrade uses to open the 64 or 32 bit view of a registry key. It opens the key in that view through
// Microsoft.Win32.RegistryKey.OpenBaseKey (under Mono both views are the one emulated registry).
using System;
using Microsoft.Win32;

namespace XLib.IO
{
    public static class NativeRegistry
    {
        public enum RegWow64Options
        {
            None = 0,
            KeyWow6464Key = 0x0100,
            KeyWow6432Key = 0x0200
        }

        public enum RegOption
        {
            NonVolatile = 0x0000,
            Volatile = 0x0001,
            Create = 0x1000
        }

        /// <summary>
        /// Opens subKeyName of parentKey (a hive) in the registry view of options, for writing; with RegOption.Create
        /// it is created when it does not exist, else null then.
        /// </summary>
        public static RegistryKey NativeOpenSubKey(RegistryKey parentKey, string subKeyName, RegWow64Options options, RegOption regOption)
        {
            RegistryView view = options == RegWow64Options.KeyWow6464Key ? RegistryView.Registry64
                : options == RegWow64Options.KeyWow6432Key ? RegistryView.Registry32 : RegistryView.Default;
            RegistryKey baseKey = RegistryKey.OpenBaseKey(HiveOf(parentKey), view);
            RegistryKey key = baseKey.OpenSubKey(subKeyName, true);
            if (key == null && regOption == RegOption.Create)
                key = baseKey.CreateSubKey(subKeyName);
            return key;
        }

        private static RegistryHive HiveOf(RegistryKey key)
        {
            switch (key.Name)
            {
                case "HKEY_CLASSES_ROOT": return RegistryHive.ClassesRoot;
                case "HKEY_CURRENT_USER": return RegistryHive.CurrentUser;
                case "HKEY_USERS": return RegistryHive.Users;
                case "HKEY_CURRENT_CONFIG": return RegistryHive.CurrentConfig;
                default: return RegistryHive.LocalMachine;
            }
        }
    }
}
