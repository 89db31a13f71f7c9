// Part of the WMI stand-in (see Management.cs): the namespaces and the instances of their classes, built anew for
// each query from the current state. root\cimv2 answers for the disks of the device stand-in (the "disks" file in
// $FDE_DEVICE_DIR, else /tmp/fde-device: Win32_DiskDrive, Win32_DiskPartition, Win32_LogicalDisk, Win32_Volume and
// CIM_LogicalDiskBasedOnPartition) and for this machine as Linux shows it (/proc, /sys, its network interfaces), with
// the Windows version of the Windows stand-in (GetVersionEx of kernel32, libwin32.so).
//
// A disk line may set its partitions with the key partitions=N; without it the system disk has two (a 100 MB boot
// partition and the rest, C:) and any other disk none (a new disk). The last partition of the system disk is C:, the
// partitions of the other disks get D:, E:, ... in disk order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace System.Management
{
    internal static class Machine
    {
        public const string DefaultNamespace = @"root\cimv2";
        private const ulong MB = 1024 * 1024;
        private const string DefaultDisks = "# Stand-in disks: index device serial size-in-bytes system(1/0) kind(hdd|sed|rst) model [key=value ...]\n"
            + "# Keys seed a disk's state when it is first used: gpt=1 scratch=full|short status=N percent=P type=N\n"
            + "# startlba=N owner=fde|fde50|drivetrust|thirdparty uninstall=1 fips=1\n"
            + "0 sda STANDIN-0001 64424509440 1 hdd Stand-in_Disk_60GB\n";

        public class Namespace
        {
            public Func<string, IEnumerable<ManagementObject>> Classes;

            public IEnumerable<ManagementObject> Instances(string className)
            {
                IEnumerable<ManagementObject> instances = Classes(className.ToLowerInvariant());
                if (instances == null)
                    throw new ManagementException("Invalid class " + className);
                return instances;
            }
        }

        /// <summary>The namespace of a path such as \\.\root\CIMV2 or root\CIMV2\Security\MicrosoftTpm.</summary>
        public static Namespace Scope(string path)
        {
            string name = path.ToLowerInvariant();
            if (name.StartsWith(@"\\"))
                name = name.Substring(name.IndexOf('\\', 2) + 1);
            switch (name)
            {
                case @"root\cimv2": return new Namespace { Classes = CimV2 };
                case @"root\cimv2\security\microsoftvolumeencryption": return new Namespace { Classes = c => c == "win32_encryptablevolume" ? BitLocker.Volumes() : null };
                case @"root\cimv2\security\microsofttpm": return new Namespace { Classes = c => c == "win32_tpm" ? BitLocker.Tpm() : null };
                case @"root\default": return new Namespace { Classes = c => c == "registrykeychangeevent" ? new ManagementObject[0] : null };
            }
            throw new ManagementException("Invalid namespace " + path);
        }

        private static IEnumerable<ManagementObject> CimV2(string className)
        {
            switch (className)
            {
                case "win32_diskdrive": return Disks().Select(d => d.Drive);
                case "win32_diskpartition": return Disks().SelectMany(d => d.Partitions).Select(p => p.Partition);
                case "win32_logicaldisk": return Disks().SelectMany(d => d.Partitions).Where(p => p.Letter != null).Select(p => p.LogicalDisk);
                case "win32_volume": return Disks().SelectMany(d => d.Partitions).Select(p => Instance("Win32_Volume", "DriveLetter", p.Letter,
                    "DeviceID", string.Format(@"\\?\Volume{0:B}\", p.VolumeId)));
                case "cim_logicaldiskbasedonpartition": return Disks().SelectMany(d => d.Partitions).Where(p => p.Letter != null).Select(p => p.Link);
                case "win32_operatingsystem": return new[] { OperatingSystem() };
                case "win32_computersystem": return new[] { ComputerSystem() };
                case "win32_processor": return new[] { Processor() };
                case "win32_networkadapter": return Adapters(false);
                case "win32_networkadapterconfiguration": return Adapters(true);
                case "win32_keyboard": return Keyboards();
                case "win32_videocontroller": return VideoControllers();
            }
            return null;
        }

        private static ManagementObject Instance(string className, params object[] properties)
        {
            var o = new ManagementObject(className);
            for (int i = 0; i + 1 < properties.Length; i += 2)
                o[(string)properties[i]] = properties[i + 1];
            return o;
        }

        // ---- the stand-in disks ----

        public class Disk
        {
            public int Index;
            public bool System;
            public ManagementObject Drive;
            public List<Part> Partitions = new List<Part>();
        }

        public class Part
        {
            public string Letter;
            public ManagementObject Partition, LogicalDisk, Link;
            public Guid VolumeId;
        }

        public static string DeviceFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("FDE_DEVICE_DIR");
                return string.IsNullOrEmpty(folder) ? "/tmp/fde-device" : folder;
            }
        }

        /// <summary>The disks of the device stand-in's "disks" file (written with one plain system disk when missing).</summary>
        public static List<Disk> Disks()
        {
            string file = Path.Combine(DeviceFolder, "disks");
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(DeviceFolder);
                File.WriteAllText(file, DefaultDisks);
            }
            var disks = new List<Disk>();
            char letter = 'D';
            foreach (string line in File.ReadAllLines(file))
            {
                string[] f = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 7 || f[0].StartsWith("#"))
                    continue;
                var keys = f.Skip(7).Where(k => k.Contains("=")).ToDictionary(k => k.Substring(0, k.IndexOf('=')), k => k.Substring(k.IndexOf('=') + 1));
                var disk = new Disk { Index = int.Parse(f[0]), System = f[4] == "1" };
                ulong size = ulong.Parse(f[3]);
                string model = f[6].Replace('_', ' ');
                bool gpt = keys.ContainsKey("gpt") && keys["gpt"] == "1";
                int count = keys.ContainsKey("partitions") ? int.Parse(keys["partitions"]) : disk.System ? 2 : 0;
                string deviceId = @"\\.\PHYSICALDRIVE" + disk.Index;
                disk.Drive = Instance("Win32_DiskDrive", "Caption", model, "DeviceID", deviceId, "Index", (uint)disk.Index,
                    "InterfaceType", f[5] == "rst" ? "SCSI" : "IDE", "MediaType", "Fixed hard disk media", "Model", model, "Name", deviceId,
                    "Partitions", (uint)count, "PNPDeviceID", string.Format(@"{0}\DISK&VEN_&PROD_{1}\{2}", f[5] == "rst" ? "SCSI" : "IDE", f[6].ToUpperInvariant(), f[2]),
                    "SerialNumber", f[2], "Signature", count == 0 || gpt ? null : (object)Signature(f[2]), "Size", size, "CompressionMethod", null);
                disk.Drive.Related = c => c.Equals("Win32_DiskPartition", StringComparison.OrdinalIgnoreCase) ? disk.Partitions.Select(p => p.Partition) : Enumerable.Empty<ManagementObject>();

                // partitions from 1 MB on: on the system disk a 100 MB boot partition first (when there are two or more)
                ulong start = MB, boot = disk.System && count > 1 ? 100 * MB : 0;
                ulong each = count == 0 ? 0 : (size - start - boot) / (ulong)(boot > 0 ? count - 1 : count) / MB * MB;
                for (int i = 0; i < count; i++)
                {
                    ulong length = i == 0 && boot > 0 ? boot : each;
                    var part = new Part { Letter = disk.System ? (i == count - 1 ? "C:" : null) : (letter++) + ":" };
                    string name = string.Format("Disk #{0}, Partition #{1}", disk.Index, i);
                    part.Partition = Instance("Win32_DiskPartition", "BootPartition", disk.System && i == 0, "Bootable", disk.System && i == 0,
                        "DeviceID", name, "DiskIndex", (uint)disk.Index, "Index", (uint)i, "Name", name, "PrimaryPartition", true, "Size", length,
                        "StartingOffset", start, "Type", gpt ? (disk.System && i == 0 ? "GPT: System" : "GPT: Basic Data") : "Installable File System");
                    if (part.Letter != null)
                    {
                        ulong free = length;
                        if (disk.System)
                            free = Math.Min(length, (ulong)new DriveInfo("/").AvailableFreeSpace);
                        part.LogicalDisk = Instance("Win32_LogicalDisk", "DeviceID", part.Letter, "DriveType", 3u, "FileSystem", "NTFS",
                            "FreeSpace", free, "Name", part.Letter, "Size", length);
                        part.Link = Instance("CIM_LogicalDiskBasedOnPartition",
                            "Antecedent", string.Format("\\\\{0}\\root\\cimv2:Win32_DiskPartition.DeviceID=\"{1}\"", Environment.MachineName, name),
                            "Dependent", string.Format("\\\\{0}\\root\\cimv2:Win32_LogicalDisk.DeviceID=\"{1}\"", Environment.MachineName, part.Letter),
                            "StartingAddress", start, "EndingAddress", start + length - 1);
                        part.LogicalDisk.Related = c => c.Equals("Win32_DiskPartition", StringComparison.OrdinalIgnoreCase) ? new[] { part.Partition } : Enumerable.Empty<ManagementObject>();
                    }
                    part.Partition.Related = c => c.Equals("Win32_LogicalDisk", StringComparison.OrdinalIgnoreCase) && part.LogicalDisk != null ? new[] { part.LogicalDisk }
                        : c.Equals("Win32_DiskDrive", StringComparison.OrdinalIgnoreCase) ? new[] { disk.Drive } : Enumerable.Empty<ManagementObject>();
                    using (MD5 md5 = MD5.Create())
                        part.VolumeId = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(f[2] + i)));
                    disk.Partitions.Add(part);
                    start += length;
                }
                disks.Add(disk);
            }
            return disks;
        }

        /// <summary>The MBR disk signature written when the disk was initialized: here a hash of its serial number.</summary>
        private static uint Signature(string serial)
        {
            uint hash = 2166136261;
            foreach (char c in serial)
                hash = (hash ^ c) * 16777619;
            return hash;
        }

        // ---- this machine ----

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor, wServicePackMinor, wSuiteMask;
            public byte wProductType, wReserved;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern bool GetVersionExA(ref OSVERSIONINFOEX info);

        private static ManagementObject OperatingSystem()
        {
            var info = new OSVERSIONINFOEX { dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX)) };
            if (!GetVersionExA(ref info))
                throw new ManagementException("GetVersionEx failed");
            return Instance("Win32_OperatingSystem", "BuildNumber", info.dwBuildNumber.ToString(CultureInfo.InvariantCulture),
                "ProductType", (uint)info.wProductType, "Version", string.Format("{0}.{1}.{2}", info.dwMajorVersion, info.dwMinorVersion, info.dwBuildNumber));
        }

        private static string Read(string file)
        {
            return File.Exists(file) ? File.ReadAllText(file).Trim('\0', ' ', '\n') : null;
        }

        private static ManagementObject ComputerSystem()
        {
            string memory = File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
            return Instance("Win32_ComputerSystem", "Manufacturer", Read("/sys/class/dmi/id/sys_vendor") ?? string.Empty,
                "Model", Read("/sys/class/dmi/id/product_name") ?? Read("/proc/device-tree/model") ?? string.Empty, "Name", Environment.MachineName,
                "TotalPhysicalMemory", ulong.Parse(memory.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) * 1024);
        }

        // CPUID leaf 1 EDX bits, as /proc/cpuinfo names them (null: reserved)
        private static readonly string[] X86Features = { "fpu", "vme", "de", "pse", "tsc", "msr", "pae", "mce", "cx8", "apic", null, "sep",
            "mtrr", "pge", "mca", "cmov", "pat", "pse36", "pn", "clflush", null, "dts", "acpi", "mmx", "fxsr", "sse", "sse2", "ss", "ht", "tm", "ia64", "pbe" };

        /// <summary>ProcessorId: CPUID leaf 1 EDX and EAX on x86; the main ID register (MIDR) on ARM.</summary>
        private static ManagementObject Processor()
        {
            var cpu = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines("/proc/cpuinfo").TakeWhile(l => l.Trim().Length > 0))
                if (line.Contains(":"))
                    cpu[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
            Func<string, uint> number = key => cpu.ContainsKey(key) ? Convert.ToUInt32(cpu[key], cpu[key].StartsWith("0x") ? 16 : 10) : 0;
            uint high = 0, low;
            if (cpu.ContainsKey("flags"))
            {
                string[] flags = cpu["flags"].Split(' ');
                for (int bit = 0; bit < 32; bit++)
                    if (X86Features[bit] != null && flags.Contains(X86Features[bit]))
                        high |= 1u << bit;
                uint family = number("cpu family"), model = number("model");
                low = number("stepping") | (model & 0xF) << 4 | Math.Min(family, 15) << 8 | (model >> 4) << 16 | (family > 15 ? family - 15 : 0) << 20;
            }
            else
            {
                low = number("CPU implementer") << 24 | number("CPU variant") << 20 | 0xFu << 16 | number("CPU part") << 4 | number("CPU revision");
            }
            return Instance("Win32_Processor", "DeviceID", "CPU0", "Name", cpu.ContainsKey("model name") ? cpu["model name"] : RuntimeInformation.OSArchitecture.ToString(),
                "ProcessorId", high.ToString("X8") + low.ToString("X8"));
        }

        /// <summary>The network interfaces with a hardware address: the adapters, or their configurations.</summary>
        private static IEnumerable<ManagementObject> Adapters(bool configuration)
        {
            uint index = 0;
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).OrderBy(n => n.Name))
            {
                string sys = "/sys/class/net/" + nic.Name, mac = Read(sys + "/address");
                if (string.IsNullOrEmpty(mac) || mac == "00:00:00:00:00:00")
                    continue;
                mac = mac.ToUpperInvariant();
                if (configuration)
                {
                    string[] addresses = nic.GetIPProperties().UnicastAddresses.Select(a => a.Address.ToString()).ToArray();
                    yield return Instance("Win32_NetworkAdapterConfiguration", "Description", nic.Name, "Index", index++,
                        "IPAddress", addresses.Length > 0 ? addresses : null, "IPEnabled", nic.OperationalStatus == OperationalStatus.Up && addresses.Length > 0, "MACAddress", mac);
                    continue;
                }
                // the bus of the device: a PCI or USB parent, else a software interface
                string device = Directory.Exists(sys + "/device") ? RealPath(sys + "/device") : null, pnp = @"ROOT\NET\" + index.ToString("D4");
                for (string dir = device; dir != null && dir.StartsWith("/sys/devices/"); dir = Path.GetDirectoryName(dir))
                {
                    if (File.Exists(dir + "/vendor") && File.Exists(dir + "/device") && Path.GetFileName(dir).Count(c => c == ':') == 2)
                    {
                        pnp = string.Format(@"PCI\VEN_{0}&DEV_{1}\{2}", Read(dir + "/vendor").Substring(2).ToUpperInvariant(), Read(dir + "/device").Substring(2).ToUpperInvariant(), Path.GetFileName(dir));
                        break;
                    }
                    if (File.Exists(dir + "/idVendor"))
                    {
                        pnp = string.Format(@"USB\VID_{0}&PID_{1}\{2}", Read(dir + "/idVendor").ToUpperInvariant(), Read(dir + "/idProduct").ToUpperInvariant(), Path.GetFileName(dir));
                        break;
                    }
                }
                string driver = device != null && Directory.Exists(sys + "/device/driver") ? Path.GetFileName(RealPath(sys + "/device/driver")) : nic.Name + " virtual adapter";
                yield return Instance("Win32_NetworkAdapter", "Caption", string.Format("[{0:D8}] {1}", index, driver), "DeviceID", index.ToString(),
                    "Index", index++, "MACAddress", mac, "Name", driver, "NetConnectionID", nic.Name, "NetEnabled", nic.OperationalStatus == OperationalStatus.Up,
                    "PhysicalAdapter", device != null, "PNPDeviceID", pnp);
            }
        }

        [DllImport("libc", EntryPoint = "realpath")]
        private static extern IntPtr realpath(string path, IntPtr resolved);

        [DllImport("libc", EntryPoint = "free")]
        private static extern void free(IntPtr memory);

        /// <summary>The path with its links followed (a /sys/class entry links to its device).</summary>
        private static string RealPath(string path)
        {
            IntPtr resolved = realpath(path, IntPtr.Zero);
            string real = Marshal.PtrToStringAnsi(resolved);
            free(resolved);
            return real;
        }

        /// <summary>The input devices with a keyboard handler (/proc/bus/input/devices).</summary>
        private static IEnumerable<ManagementObject> Keyboards()
        {
            string text = Read("/proc/bus/input/devices") ?? string.Empty;
            foreach (string block in text.Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] lines = block.Split('\n');
                string name = lines.Where(l => l.StartsWith("N: Name=")).Select(l => l.Substring(8).Trim('"')).FirstOrDefault();
                if (lines.Any(l => l.StartsWith("H: Handlers=") && l.Split(' ', '=').Contains("kbd")))
                    yield return Instance("Win32_Keyboard", "Description", name, "DeviceID", name, "Name", name);
            }
        }

        /// <summary>The frame buffers (/sys/class/graphics/fb*) with their mode.</summary>
        private static IEnumerable<ManagementObject> VideoControllers()
        {
            if (!Directory.Exists("/sys/class/graphics"))
                yield break;
            foreach (string fb in Directory.GetDirectories("/sys/class/graphics", "fb*").OrderBy(d => d))
            {
                string[] size = (Read(fb + "/virtual_size") ?? "0,0").Split(',');
                yield return Instance("Win32_VideoController", "CurrentBitsPerPixel", uint.Parse(Read(fb + "/bits_per_pixel") ?? "0"),
                    "CurrentHorizontalResolution", uint.Parse(size[0]), "CurrentVerticalResolution", uint.Parse(size[1]),
                    "DeviceID", "VideoController" + (int.Parse(Path.GetFileName(fb).Substring(2)) + 1), "Name", Read(fb + "/name"));
            }
        }
    }
}
