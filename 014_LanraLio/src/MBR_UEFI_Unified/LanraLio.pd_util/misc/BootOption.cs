/*
 * Chooses an extra boot option string for the current machine from its hardware identity and disk
 * format. GetWmiInfo runs a WMI query on Win32_ComputerSystem, and the manufacturer and model are
 * read from the result and lowercased. GPT disks use the UEFI table and every other format uses
 * the MBR table. The first entry whose manufacturer and model are prefixes of the machine's values
 * supplies the option. An empty string means no match or a failure, and exceptions are logged
 * instead of thrown.
 */
using CydaNia;
using System;
using System.Collections;
using System.Management;

namespace LanraLio
{
    public class BootOptionMap
    {
        public BootOptionMap(string systemManufacturer, string systemProduct, string customBootOption)
        {
            Manufacturer = systemManufacturer;
            Model = systemProduct;
            BootOption = customBootOption;
        }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string BootOption { get; set; }
    }

    public class BootOption
    {
        /// <summary>
        /// Entries are checked in order and the first prefix match wins. Keys must be lowercase
        /// because they are compared against lowercased WMI values.
        /// </summary>
        private static BootOptionMap[] MBRBootOptionMappings = new BootOptionMap[]
        {
            new BootOptionMap("panasonic", "cf-20", "vga=0x314 pci=routeirq reboot=b,w"),
            new BootOptionMap("panasonic", "cf53", "vga=0x314 pci=routeirq reboot=b,w"),
            new BootOptionMap("fujitsu", "lifebook u748", "i8042.reset i8042.nomux"),
            new BootOptionMap("lenovo", "20rv", "i8042.nopnp=1 pci=nocrs"),
            new BootOptionMap("lenovo", "81w8", "i8042.nopnp=1 pci=nocrs"),
            new BootOptionMap("lenovo", "20jes4ra00", "reboot=pci"),
            new BootOptionMap("lenovo", "20ld0034adb", "reboot=pci"),
            new BootOptionMap("lenovo", "20vjs5tb00", "reboot=pci")
        };
        /// <summary>
        /// Used only when the disk format is GPT, with the same first-match, prefix rules as the
        /// MBR table.
        /// </summary>
        private static BootOptionMap[] UEFIBootOptionMappings = new BootOptionMap[]
        {
            new BootOptionMap("lenovo", "3347a44", "reboot=warm i8042.reset"),
            new BootOptionMap("fujitsu", "lifebook u748", "i8042.reset i8042.nomux"),
            new BootOptionMap("lenovo", "20rv", "i8042.nopnp=1 pci=nocrs"),
            new BootOptionMap("lenovo", "81w8", "i8042.nopnp=1 pci=nocrs"),
            new BootOptionMap("microsoft corporation", "surface pro 7", "reboot=pci"),
            new BootOptionMap("lenovo", "20jes4ra00", "reboot=pci"),
            new BootOptionMap("lenovo", "20ld0034adb", "reboot=pci"),
            new BootOptionMap("lenovo", "20vjs5tb00", "reboot=pci")
        };

        public static string GetBootOptionByDiskFormat(DiskFormat diskFormat)
        {
            // The empty string is the "no extra option" result that every failure path returns.
            string bootOption = string.Empty;
            string manufacturerName = string.Empty;
            string modelName = string.Empty;

            try
            {
                // Win32_ComputerSystem.Manufacturer
                // Win32_ComputerSystem.Model
                ArrayList computerSystemInfo = GetWmiInfo("Win32_ComputerSystem");
                // GetWmiInfo returns an empty list rather than null when its query fails, so this
                // is normally the case that triggers.
                if ((computerSystemInfo == null) || (computerSystemInfo.Count == 0))
                {
                    return bootOption;
                }

                // If a WMI property has a null Value, ToString throws here, and the catch below
                // turns that into an empty result.
                foreach (PropertyData property in computerSystemInfo)
                {
                    if (property.Name.ToLowerInvariant() == "manufacturer")
                    {
                        manufacturerName = property.Value.ToString().ToLowerInvariant();
                    }

                    if (property.Name.ToLowerInvariant() == "model")
                    {
                        modelName = property.Value.ToString().ToLowerInvariant();
                    }
                }

                BootOptionMap[] bootOptionMappings = MBRBootOptionMappings;
                // Any format other than GPT, including unknown ones, falls back to the MBR table.
                if (diskFormat == DiskFormat.GPT)
                {
                    bootOptionMappings = UEFIBootOptionMappings;
                }
                foreach (BootOptionMap optionMap in bootOptionMappings)
                {
                    // For example, manufacturer "lenovo" and model "20rvs0h100" match the
                    // "lenovo"/"20rv" entry and give "i8042.nopnp=1 pci=nocrs". A missing
                    // manufacturer stays empty and matches no entry here.
                    if (manufacturerName.StartsWith(optionMap.Manufacturer) &&
                        modelName.StartsWith(optionMap.Model))
                    {
                        bootOption = optionMap.BootOption;
                        break;
                    }
                }

                // The detected identity is logged even when no entry matched, so the log shows why
                // bootOption is empty.
                MATrace.WriteLine(MATrace.LogLevel.BootAgent, "System manufacturer:" + manufacturerName + " model:" + modelName + " bootOption:" + bootOption);
            }
            catch (Exception exception)
            {
                MATrace.WriteLine(MATrace.LogLevel.Error, "GetBootOptionByDiskFormat failed with exception: " + exception.ToString());
            }

            return bootOption;
        }

        /// <summary>
        /// Flattens the properties of every returned object into one list. On an error it logs and
        /// returns whatever was collected so far, which may be empty but is never null.
        /// </summary>
        private static ArrayList GetWmiInfo(string queryObject)
        {
            ArrayList tempArrayList = new ArrayList();

            try
            {
                // The class name is concatenated into a WQL query, and the using block disposes
                // the searcher after enumeration.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM " + queryObject))
                {
                    foreach (ManagementObject managementObject in searcher.Get())
                    {
                        PropertyDataCollection properties = managementObject.Properties;

                        foreach (PropertyData item in properties)
                        {
                            tempArrayList.Add(item);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MATrace.WriteLine(MATrace.LogLevel.Error, "GetWmiInfo failed with exception: " + exception.ToString());
            }

            return tempArrayList;
        }
    }
}
