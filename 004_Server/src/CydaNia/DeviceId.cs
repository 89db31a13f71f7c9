/*
 * Builds a device identifier as a Guid from three hardware values: the processor id, a chosen
 * network adapter's MAC address, and a 4-digit hex CRC-16 of the serial number of the disk holding
 * the C: volume. Processor and adapter data come from WMI queries, either on the local machine or
 * on a named remote machine with NTLM domain credentials. The disk serial is always read locally:
 * the volume driver is asked for its disk number, then Win32_DiskDrive is queried. The three
 * strings are joined, stripped of colons and split with dashes into the braced Guid form, and any
 * failure while building the Guid falls back to a random Guid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.Text;
using System.Runtime.InteropServices;

namespace CydaNia
{
    /// <summary>
    /// Encapsulates methods for generating a globally unique device ID.
    /// </summary>
    public static class DeviceId
    {
        /// <summary>
        /// The WMI Namespace for querying CPU details
        /// </summary>
        const string WmiNameSpace = @"root\CIMV2";

        /// <summary>
        /// Win32 values for the kernel32 calls; opening the volume uses GENERIC_READ,
        /// FILE_SHARE_READ | FILE_SHARE_WRITE and OPEN_EXISTING.
        /// </summary>
        const uint FILE_SHARE_READ = 0x00000001;
        const uint FILE_SHARE_WRITE = 0x00000002;
        const uint FILE_SHARE_DELETE = 0x00000004;

        const uint OPEN_EXISTING = 3;
        const uint GENERIC_READ = (0x80000000);
        const uint GENERIC_WRITE = (0x40000000);

        const uint FILE_FLAG_NO_BUFFERING = 0x20000000;
        const uint FILE_READ_ATTRIBUTES = (0x0080);
        const uint FILE_WRITE_ATTRIBUTES = 0x0100;
        const uint ERROR_INSUFFICIENT_BUFFER = 122;

        const uint IOCTL_VOLUME_BASE = 0x00000056;
        const uint METHOD_BUFFERED = 0;
        const uint FILE_ANY_ACCESS = 0;

        /// <summary>
        /// Computed once when the class is first used; with volume device type 0x56, function 0,
        /// buffered method and any access, CTL_CODE yields 0x00560000.
        /// </summary>
        private static uint IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS = CTL_CODE(IOCTL_VOLUME_BASE, 0, METHOD_BUFFERED, FILE_ANY_ACCESS);
        static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// Managed mirror of one Win32 disk extent: which physical disk holds the volume's bytes,
        /// and where on it they lie.
        /// </summary>
        struct DISK_EXTENT
        {
            public uint DiskNumber;
            public long StartingOffset;
            public long ExtentLength;
        }

        /// <summary>
        /// SizeConst = 1 gives room for exactly one extent, and Marshal.SizeOf of this struct is
        /// the output buffer size passed to DeviceIoControl, so the reply can only describe a
        /// volume that fits in one extent entry.
        /// </summary>
        struct VOLUME_DISK_EXTENTS
        {
            public uint NumberOfDiskExtents;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public DISK_EXTENT[] Extents;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateFile(
                                        string lpFileName,
                                        uint dwDesiredAccess,
                                        uint dwShareMode,
                                        IntPtr lpSecurityAttributes,
                                        uint dwCreationDisposition,
                                        uint dwFlagsAndAttributes,
                                        IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern Int32 CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool DeviceIoControl(
                                            IntPtr hDevice,
                                            uint dwIoControlCode,
                                            IntPtr lpInBuffer,
                                            uint nInBufferSize,
                                            ref VOLUME_DISK_EXTENTS lpOutBuffer,
                                            uint nOutBufferSize,
                                            ref uint lpBytesReturned,
                                            IntPtr lpOverlapped);

        /// <summary>
        /// Packs the four fields as the Windows CTL_CODE macro does: device type from bit 16 up,
        /// access in bits 14–15, function in bits 2–13 and method in bits 0–1.
        /// </summary>
        static uint CTL_CODE(uint DeviceType, uint Function, uint Method, uint Access)
        {
            return (DeviceType << 16) | (Access << 14) | (Function << 2) | Method;
        }

        /// <summary>
        /// Returns the number n of the physical disk holding the C: volume, as in PHYSICALDRIVE{n};
        /// every failure also returns 0, so an error cannot be told apart from disk 0.
        /// </summary>
        static uint SystemPhysicalDrive()
        {
            //Invoke the IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS IOCTL
            string sysDrive = "\\\\.\\C:";
            VOLUME_DISK_EXTENTS diskExtents = new VOLUME_DISK_EXTENTS();
            bool result = false;
            uint bytesReturned = 0;

            // Opens the volume itself, not a file; read and write sharing let the open succeed
            // while the system keeps using the volume.
            IntPtr diskHandle = CreateFile(sysDrive,
                                GENERIC_READ,
                                FILE_SHARE_READ | FILE_SHARE_WRITE,
                                IntPtr.Zero,
                                OPEN_EXISTING,
                                0,
                                IntPtr.Zero);

            if (diskHandle == INVALID_HANDLE_VALUE) //Error occurred in opening the physical drive
                return 0;

            result = DeviceIoControl(diskHandle,
                                    IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS,
                                    IntPtr.Zero,
                                    0,
                                    ref diskExtents,
                                    (uint)Marshal.SizeOf(diskExtents),
                                    ref bytesReturned,
                                    IntPtr.Zero);
            // The handle is closed before the result is checked, so it is released on both the
            // success and the failure path.
            CloseHandle(diskHandle);

            if (!result)
                return 0;

            // After a successful call the marshaller has filled the one-element Extents array, so
            // the first entry's disk number is the answer.
            if (diskExtents.Extents.Length > 0)
                return diskExtents.Extents[0].DiskNumber;
            else
                return 0;
        }

        // average # of bits needed to represent a character
        private static double log2(double num)
        {
            return (Math.Log(num, 2));
        }

        // average uncertainty removed every time we see each character
        // called "self information"
        private static double Entropy(string input)
        {
            // Computes Shannon entropy in bits per character: count each distinct character, then
            // sum -p·log2(p) over the counts. For "AABB", p is 0.5 for both letters and the result
            // is 1.0; for "AAAA" it is 0; an empty string leaves the map empty and returns zero.
            double entropy = 0.0;
            Dictionary<char, double> map = new Dictionary<char, double>();
            char c;
            foreach (char ch in input)
            {
                c = ch;

                if (map.ContainsKey(c))
                    map[c] += 1;
                else
                    map.Add(c, 1);
            }

            double px;
            foreach (KeyValuePair<char, double> dictEntry in map)
            {
                // input.Length is never zero here, because this loop only runs when at least one
                // character was counted.
                px = dictEntry.Value / input.Length;
                entropy += (px * log2(px));
            }

            // Each log2(px) is zero or negative since px is at most 1, so negating the sum makes
            // the result non-negative.
            entropy *= -1;

            return entropy;
        }

        /// <summary>
        /// Picks one local MAC address in the colon-separated form WMI gives. Among non-virtual
        /// adapters, the first with a PCI device path is taken over any SD-path one, and a later
        /// PCI adapter replaces it only if its MAC has higher character entropy. SD adapters are
        /// compared by entropy only until a PCI adapter is chosen. Returns an empty string when
        /// nothing matches or any WMI call throws.
        /// </summary>
        static string GetMacAddress()
        {
            try
            {
                string whereClause = string.Empty;

                //Retrieve PhysicalAdapter if W2K8
                var objMosC = new ManagementObjectSearcher(WmiNameSpace, "SELECT * FROM Win32_OperatingSystem WHERE Version LIKE '6.%'");
                // On Windows versions 6.x the adapter lookup is narrowed to physical adapters;
                // elsewhere the extra clause stays empty.
                if (objMosC.Get().Count > 0)
                {
                    whereClause = "AND PhysicalAdapter = True";
                }

                //Select all instance where IPEnbaled and MACAddress not NULL
                var objMosA = new ManagementObjectSearcher(WmiNameSpace, "SELECT * FROM Win32_NetworkAdapterConfiguration");

                // firstValue holds the entropy of the MAC chosen so far, and found turns true once
                // a PCI adapter has been chosen; an SD pick updates firstValue but leaves found
                // false.
                double firstValue = 0.0;
                double secondValue = 0.0;
                string mac = string.Empty;
                bool found = false;

                foreach (ManagementObject E in objMosA.Get())
                {
                    //Check for PNP in PNPDeviceID and select that instance.
                    if (E["MACAddress"] != null)
                    {
                        // Looks up the adapter that owns this configuration's MAC address, with
                        // the optional physical-adapter filter appended.
                        var moQuery = new ManagementObjectSearcher(WmiNameSpace, string.Format("SELECT *,PNPDeviceID FROM Win32_NetworkAdapter WHERE MACAddress = '{0}' {1} ", E["MACAddress"], whereClause));
                        foreach (ManagementObject objMo in moQuery.Get())
                        {
                            // Adapters whose caption contains "virtual", in any letter case, are
                            // not considered.
                            if (!objMo["Caption"].ToString().ToLowerInvariant().Contains("virtual"))
                            {
                                MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("MAC Address: {0} PNPDeviceID: {1}", E["MACAddress"].ToString(), objMo["PNPDeviceID"].ToString()));
                                // PNP device ids are matched in lower case, so "PCI\" and "pci\"
                                // both count.
                                if (objMo["PNPDeviceID"].ToString().ToLowerInvariant().Contains("pci\\"))
                                {
                                    secondValue = Entropy(E["MACAddress"].ToString().Replace(":", ""));
                                    // break leaves only the inner adapter loop, and the outer loop
                                    // goes on to the next configuration. E.g. with a chosen PCI
                                    // MAC of entropy 2.5, a later PCI MAC of 2.5 is skipped and
                                    // one of 3.0 replaces it.
                                    if (found && !(firstValue < secondValue))
                                        break;
                                    else
                                    {
                                        mac = E["MACAddress"].ToString();
                                        firstValue = secondValue;
                                        found = true;
                                        break;
                                    }
                                }
                                else if (!found && objMo["PNPDeviceID"].ToString().ToLowerInvariant().Contains("sd\\"))
                                {
                                    // An SD-path adapter is considered only while no PCI adapter
                                    // has been chosen, and wins only with strictly higher entropy
                                    // than the current pick, so a MAC of entropy 0 is never taken
                                    // this way.
                                    secondValue = Entropy(E["MACAddress"].ToString().Replace(":", ""));
                                    if (firstValue < secondValue)
                                    {
                                        mac = E["MACAddress"].ToString();
                                        firstValue = secondValue;
                                    }
                                }
                            }
                        }
                    }
                }

                return mac;
            }
            catch (Exception ex)
            {
                // Any exception in the queries, including a null Caption or PNPDeviceID value, is
                // logged and ends in an empty result.
                MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("GetMACAddress error: {0}", ex.ToString()));
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs "SELECT * FROM queryObject whereClause" and returns every property of every
        /// returned object as one flat list of PropertyData, with one object's properties following
        /// the previous one's. whereClause is appended after a space and must hold the whole WHERE
        /// text.
        /// </summary>
        static ArrayList GetWmiInfo(string queryObject, string whereClause)
        {
            int objectcount = 0;
            var systeminfo = new ArrayList();
            try
            {
                var moc = new ManagementObjectSearcher("SELECT * FROM " + queryObject + " " + whereClause);

                foreach (ManagementObject mo in moc.Get())
                {
                    objectcount++;

                    PropertyDataCollection colDataObj = mo.Properties;
                    foreach (PropertyData PropObj in colDataObj)
                    {
                        systeminfo.Add(PropObj);
                    }
                }
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("GetWmiInfo error: {0}", ex.ToString()));
            }

            // Exceptions are only logged, so whatever properties were collected before a failure
            // are still returned, possibly none.
            return systeminfo;
        }


        /// <summary>
        /// Returns the ProcessorId of the first processor WMI lists, or an empty string if there is
        /// none or the query throws.
        /// </summary>
        static string GetCpuId()
        {
            try
            {
                var cpuQuery = new ManagementObjectSearcher(WmiNameSpace, "SELECT * FROM Win32_Processor");
                foreach (ManagementObject cpuInfo in cpuQuery.Get())
                {
                    return cpuInfo["ProcessorId"].ToString();
                }
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("GetCpuId error: {0}", ex.ToString()));
            }

            return string.Empty;
        }

        /// <summary>
        /// Bitwise CRC-16 with polynomial 0x1021 and a starting value of 0, taking each byte most
        /// significant bit first. An empty array gives 0, and so does a single zero byte, since no
        /// set bit ever reaches the top position.
        /// </summary>
        private static ushort ComputeCrc16(byte[] data)
        {
            ushort crc = 0;
            for (int i = 0; i < data.Length; i++)
            {
                // Places the byte in the upper 8 bits so its bits line up with the CRC's top bit;
                // the largest value, 0xFF00, fits in a ushort.
                var gaugeValue = Convert.ToUInt16(data[i] << 8);
                for (int j = 0; j < 8; j++)
                {
                    // 32768 is 0x8000, the top bit; when the next data bit XOR the CRC's top bit
                    // is set, the shifted CRC is XORed with the polynomial.
                    if (((gaugeValue ^ crc) & 32768) != 0)
                    {
                        //ref-- http://en.wikipedia.org/wiki/Cyclic_redundancy_check#Computation
                        // 0x1021 = x16 + x12 + x 5 + x0 ignoring MSB
                        crc = (ushort) ((crc << 1) ^ 0x1021);
                    }
                    else
                    {
                        crc <<= 1;
                    }
                    gaugeValue <<= 1;
                }
            }
            return crc;
        }

        /// <summary>
        /// Returns the CRC-16 of the trimmed serial number of the disk holding C: as four
        /// upper-case hex digits, or "0000" if no SerialNumber value is found. Because
        /// SystemPhysicalDrive returns 0 on failure, a failed lookup reads PHYSICALDRIVE0 instead.
        /// </summary>
        private static string GetSystemDriveSerial()
        {
            string serial = "0000";

            // Backslashes are doubled for WQL, so the query compares DeviceID with a path such as
            // \\.\PHYSICALDRIVE1.
            var whereClause = string.Format(" where DeviceID=\"\\\\\\\\.\\\\PHYSICALDRIVE{0}\"", SystemPhysicalDrive());

            var driveInfo = GetWmiInfo("Win32_DiskDrive", whereClause);

            if (driveInfo != null && driveInfo.Count > 0)
            {
                foreach (PropertyData prop in driveInfo)
                {
                    if (prop.Name == "SerialNumber")
                    {
                        if (prop.Value != null)
                        {
                            // Surrounding whitespace is trimmed before hashing, so padded and
                            // unpadded forms of the same serial give the same CRC.
                            var data = System.Text.Encoding.Default.GetBytes(prop.Value.ToString().Trim());
                            // X4 always gives exactly four zero-padded hex digits, e.g. 0x0A3F
                            // becomes "0A3F", which keeps the Guid string at a fixed length.
                            serial = ComputeCrc16(data).ToString("X4");
                            break;
                        }
                    }
                }
            }

            return serial;
        }


        /// <summary>
        /// Generates the device ID.
        /// </summary>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="domain">The domain.</param>
        /// <returns></returns>
        public static Guid GenerateDeviceID(string computerName, string domain)
        {
            // Null arguments are rejected before the try block, so these exceptions reach the
            // caller instead of falling back to a random Guid.
            if (computerName == null)
                throw new ArgumentNullException("computerName");
            if (domain == null)
                throw new ArgumentNullException("domain");

            try
            {
                // Processor id and MAC come from the remote machine, but the drive serial always
                // comes from the local one. Either remote helper returns an empty string on
                // failure, which shortens the string and makes the Guid parse below throw.
                var deviceID = string.Format("{{{0}{1}{2}}}", GetCpuId(computerName, domain), GetMacAddress(computerName, domain), GetSystemDriveSerial());
                //Currently GUID contains Drive Serial number of sector 0, However sector 0 may contain the MBR of the disk and hence may not be unque
                //Prefix CRC of drive serial number of drive with partition and convert it to Guid. The concatenated value is of the qualifier L-8B46D103 F-41A445DA S-28D1 H-CD93 D1EAFC450DF8

                deviceID = deviceID.Replace(":", string.Empty);
                // With 32 hex digits inside the braces, e.g. 16 from the processor id, 12 from the
                // MAC without colons and 4 from the CRC, dashes at 9, 14, 19 and 24 give the
                // {8-4-4-4-12} form; each index counts the brace and the dashes already inserted.
                deviceID = deviceID.Insert(9, "-");
                deviceID = deviceID.Insert(14, "-");
                deviceID = deviceID.Insert(19, "-");
                deviceID = deviceID.Insert(24, "-");
                // Any other digit count or a non-hex character makes the Guid constructor throw,
                // which the catch below turns into a random Guid.
                return new Guid(deviceID);
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Support, string.Format("GenerateDeviceID error: {0}", ex.ToString()));
                MATrace.WriteLine(MATrace.LogLevel.Support, "DeviceID will be generated randomly");
            }

            // The random fallback differs on every call, so a failed generation gives the device a
            // new id each time.
            return Guid.NewGuid();
        }

        /// <summary>
        /// Generates the device ID.
        /// </summary>
        /// <returns></returns>
        public static Guid GenerateDeviceID()
        {
            // Same layout and fallback as the overload above, but every value is read from the
            // local machine, and the MAC is chosen by the PCI, SD and entropy rules.
            try
            {
                //Currently GUID contains Drive Serial number of sector 0, However sector 0 may contain the MBR of the disk and hence may not be unque
                //Prefix CRC of drive serial number of drive with partition and convert it to Guid. The concatenated value is of the qualifier L-8B46D103 F-41A445DA S-28D1 H-CD93 D1EAFC450DF8
                string deviceID = string.Format("{{{0}{1}{2}}}", GetCpuId(), GetMacAddress(), GetSystemDriveSerial());

                //Remove the colon from the MAC Address
                deviceID = deviceID.Replace(":", string.Empty);
                //Instert dash to convert to Guid.
                deviceID = deviceID.Insert(9, "-");
                deviceID = deviceID.Insert(14, "-");
                deviceID = deviceID.Insert(19, "-");
                deviceID = deviceID.Insert(24, "-");
                //Convert to guid.
                return new Guid(deviceID);
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Support, string.Format("GenerateDeviceID error: {0}", ex.ToString()));
                MATrace.WriteLine(MATrace.LogLevel.Support, "DeviceID will be generated randomly");
            }

            return Guid.NewGuid();
        }


        /// <summary>
        /// Connects to the named machine's WMI namespace with impersonation and an NTLM authority
        /// for the given domain. It returns the MAC of the first IP-enabled configuration whose
        /// adapter caption lacks "virtual", with no PCI or entropy ranking as in the local version.
        /// Returns an empty string on any failure.
        /// </summary>
        static string GetMacAddress(string computerName, string domain)
        {
            if (computerName == null)
                throw new ArgumentNullException("computerName");
            if (domain == null)
                throw new ArgumentNullException("domain");

            try
            {
                var con = new ConnectionOptions
                              {
                                  Impersonation = ImpersonationLevel.Impersonate,
                                  Authority = "ntlmdomain:" + domain
                              };
                // Builds a path like \\computerName\root\CIMV2; any failure thrown by Connect is
                // caught below.
                var moCscope = new ManagementScope(string.Format(@"\\{0}\{1}", computerName, WmiNameSpace), con);

                moCscope.Connect();

                string whereClause = string.Empty;

                //Retrieve PhysicalAdapter if W2K8
                var objMosC = new ObjectQuery("SELECT * FROM Win32_OperatingSystem WHERE Version LIKE '6.%'");
                var objMosSC = new ManagementObjectSearcher(moCscope, objMosC);
                if (objMosSC.Get().Count > 0)
                {
                    whereClause = "AND PhysicalAdapter = True";
                }

                //Select all instance where IPEnbaled
                var objMosQ = new ObjectQuery("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = True");
                var objMosS = new ManagementObjectSearcher(moCscope, objMosQ);

                foreach (ManagementObject e in objMosS.Get())
                {
                    // The MAC is inserted into the WQL text as a quoted literal, together with the
                    // same optional physical-adapter filter.
                    var moQuery = new ObjectQuery(string.Format("SELECT * FROM Win32_NetworkAdapter WHERE MACAddress = '{0}' {1}", e["MACAddress"], whereClause));
                    var mos = new ManagementObjectSearcher(moCscope, moQuery);
                    foreach (ManagementObject objMo in mos.Get())
                    {
                        if (!objMo["Caption"].ToString().ToLowerInvariant().Contains("virtual"))
                        {
                            return e["MACAddress"].ToString();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("GetMACAddress error: {0}", ex.ToString()));
            }

            return string.Empty;
        }

        /// <summary>
        /// Same as the local GetCpuId but over its own authenticated connection to the remote
        /// machine; each call opens a new scope.
        /// </summary>
        static string GetCpuId(string computerName, string domain)
        {
            if (computerName == null)
                throw new ArgumentNullException("computerName");
            if (domain == null)
                throw new ArgumentNullException("domain");

            try
            {
                var con = new ConnectionOptions
                              {
                                  Impersonation = ImpersonationLevel.Impersonate,
                                  Authority = "ntlmdomain:" + domain
                              };
                var moCscope = new ManagementScope(string.Format(@"\\{0}\{1}", computerName, WmiNameSpace), con);

                moCscope.Connect();

                var moQuery = new ObjectQuery("SELECT * FROM Win32_Processor");
                var objMos = new ManagementObjectSearcher(moCscope, moQuery);
                foreach (ManagementObject E in objMos.Get())
                {
                    return E["ProcessorId"].ToString();
                }
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("GetCpuId error: {0}", ex.ToString()));
            }

            return string.Empty;
        }
    }
}
