/*
 * Persists one ServerCommunicationsData object through native functions in drsp.dll, using
 * BinaryFormatter to turn it into bytes and back. Reading ServerData runs ReadServerData, then
 * ReadFile (length query, buffer, copy), then a byte patch on one platform, then deserialization
 * through a binder that resolves every type against the executing assembly. Writing runs Commit,
 * serialization and WriteFile. Both native calls are serialized on the shared static lock. A
 * failed read sets the status flag to 1 and flips the driver's active scratch flag before
 * throwing, and the next successful write sets the flag back to 0.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using CydaNia;

#endregion

namespace LanraLio {
    public class LanraLioScratchSpace : Scratchspace {
        /// <summary>
        /// Static and public, so one lock covers the native reads and writes of every instance and
        /// of any other code that locks on it.
        /// </summary>
        public static object ScratchSpaceLockObject = new object();
        /// <summary>
        /// ReadFile treats this name specially: it asks the driver for the exact length instead of
        /// allocating a fixed 10 MB buffer.
        /// </summary>
        private const String ServerDataFile = "ServerData";
        private const String SCRATCHSPACEDLL = "drsp.dll";
        private bool _scratchReady;
        /// <summary>
        /// Set to 2 by the constructor, to 1 by a failed read and to 0 by a successful write after
        /// a failure. The public setter can also change it.
        /// </summary>
        private int _statusFlag;
        public int[] shortStatus;
        private ServerCommunicationsData _localStore;

        /// <summary>
        /// Ignores the assembly name stored in the stream and resolves typeName against the
        /// executing assembly. Data written under a different assembly name can therefore still map
        /// onto the types defined here.
        /// </summary>
        private sealed class CustomizedDeserializationBinder : SerializationBinder {
            public override Type BindToType(string assemblyName, string typeName) {
                Type deserializationType = null;
                var executingAssemblyName = Assembly.GetExecutingAssembly().FullName;

                assemblyName = executingAssemblyName;
                deserializationType = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));

                return deserializationType;
            }
        }

        /// <summary>
        /// WriteFile counts a call as successful only when the return value equals DataSize.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "WriteDTFile", CharSet = CharSet.Ansi)]
        public static extern int WriteDriveFile(String file, byte[] Data, int DataSize);

        /// <summary>
        /// Returns the number of bytes read. ReadFile treats zero or a negative value as an error
        /// code.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "ReadDTFile", CharSet = CharSet.Ansi)]
        public static extern int ReadDriveFile(String file, byte[] Data, int DataSize);

        /// <summary>
        /// Used only on the read-failure path, together with GetActiveScratchFlag, to switch the
        /// active flag between 0 and 1.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "SetActiveScratchFlag", CharSet = CharSet.Auto)]
        public static extern int SetActiveScratchFlag(int bypassFlag);

        [DllImport(SCRATCHSPACEDLL, EntryPoint = "GetActiveScratchFlag", CharSet = CharSet.Auto)]
        public static extern int GetActiveScratchFlag();

        /// <summary>
        /// ReadFile accepts only values from 1 to 10,485,760.
        /// </summary>
        [DllImport(SCRATCHSPACEDLL, EntryPoint = "ReadServerDataLength", CharSet = CharSet.Auto)]
        public static extern int ReadServerDataLength();

        /// <summary>
        /// Scans each start position. On a match it emits the replacement and skips past the
        /// pattern; otherwise it copies one byte. Example: input {1,2,3,2,3}, pattern {2,3},
        /// replacement {9}. At i=0 it adds 1, at i=1 it adds 9 and moves to 3, and at i=3 it adds 9
        /// and moves to 5. Result: {1,9,9}.
        /// </summary>
        private static byte[] Replace(byte[] input, byte[] pattern, byte[] replacement) {
            // With an empty pattern the same array is returned without copying.
            if (pattern.Length == 0) {
                return input;
            }

            var result = new List<byte>();
            int i;
            for (i = 0; i <= input.Length - pattern.Length; i++) {
                var foundMatch = true;
                for (var j = 0; j < pattern.Length; j++) {
                    if (input[i + j] != pattern[j]) {
                        foundMatch = false;
                        break;
                    }
                }
                if (foundMatch) {
                    result.AddRange(replacement);
                    // Subtracts one because the loop's own i++ supplies the final step past the
                    // match.
                    i += pattern.Length - 1;
                } else {
                    result.Add(input[i]);
                }
            }
            // Copies the trailing bytes that are too few to start a full match. When the input is
            // shorter than the pattern, the first loop never runs, i stays 0 and the whole input
            // is copied.
            for (; i < input.Length; i++) {
                result.Add(input[i]);
            }
            return result.ToArray();
        }

        public int StatusFlag {
            get { return _statusFlag; }
            set { _statusFlag = value; }
        }

        /// <summary>
        /// The class constructor
        /// </summary>
        public LanraLioScratchSpace() {
            _scratchReady = true;
            // The value 2 differs from both 0 and 1 used by the failure and repair cycle, so
            // Commit logs no repair on a fresh instance.
            _statusFlag = 2;
        }

        /// <summary>
        /// Sets the sso values.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="PIN">The PIN.</param>
        /// <param name="domain">The domain.</param>
        public void SetSsoValues(String username, TMSecureString password, TMSecureString PIN, String domain) {
            #region setSSO

            // Each value is encoded to UTF-16 and the result is discarded. Username has no null
            // check, so a null username throws inside this try and is only logged. Null password,
            // PIN or domain values are skipped.
            try {
                Encoding.Unicode.GetBytes(username);

                if (password != null) {
                    Encoding.Unicode.GetBytes(password.ToCharArray());
                }

                if (PIN != null) {
                    Encoding.Unicode.GetBytes(PIN.ToCharArray());
                }

                if (domain != null) {
                    Encoding.Unicode.GetBytes(domain);
                }
            } catch (Exception ex) {
                MATrace.WriteLine(MATrace.LogLevel.MA_TRACE_TIVOLI, ex.ToString());
            }

            #endregion
        }

        /// <summary>
        /// Gets or sets the server data.
        /// </summary>
        /// <value>
        /// The server data.
        /// </value>
        public ServerCommunicationsData ServerData {
            // A first failure is logged and the read is tried once more. Because that failure
            // already flipped the active scratch flag, the retry reads after the flip. A second
            // failure propagates to the caller.
            get {
                try {
                    return ReadServerData();
                } catch (Exception e) {
                    MATrace.WriteLine(MATrace.LogLevel.MA_TRACE_TIVOLI, e.ToString());
                    return ReadServerData();
                }
            }
            // Exceptions are logged and swallowed, including the ArgumentNullException that Commit
            // throws for null, so callers see no error.
            set {
                try {
                    _localStore = value;
                    Commit(_localStore);
                } catch (Exception e) {
                    MATrace.WriteLine(MATrace.LogLevel.MA_TRACE_TIVOLI, e.ToString());
                }
            }
        }

        private static bool IsWindowsXP() {
            // Matches only NT-family version 5.1.
            return Environment.OSVersion.Platform == PlatformID.Win32NT &&
                   Environment.OSVersion.Version.Major == 5 &&
                   Environment.OSVersion.Version.Minor == 1;
        }

        /// <summary>
        /// Determines whether [is scratch space ready].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is scratch space ready]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsScratchSpaceReady {
            get { return _scratchReady; }
            set { _scratchReady = value; }
        }

        private ServerCommunicationsData ReadServerData() {
            // This local shadows the public shortStatus field and is used only to choose the
            // failure path below.
            int shortStatus = 0;
            try {
                int result;
                var data = ReadFile(ServerDataFile, out result);

                // Both checks are needed. An out-of-range length of 0 returns null data with
                // result 0.
                if (data != null && result == 0) {
                    // Remove this code if Windows XP is no longer supported.
                    if (IsWindowsXP()) {
                        data = Replace(data,
                            /* find: Version=4.0.0.0  */ new Byte[]
                                {86, 101, 114, 115, 105, 111, 110, 61, 52, 46, 48, 46, 48, 46, 48},
                            /* replace: Version=2.0.0.0  */ new Byte[]
                                {86, 101, 114, 115, 105, 111, 110, 61, 50, 46, 48, 46, 48, 46, 48});
                    }

                    using (var st = new MemoryStream(data)) {
                        var bf = GetFormatter();
                        bf.Binder = new CustomizedDeserializationBinder();
                        // The custom binder and the simple assembly format keep assembly version
                        // differences from blocking type resolution.
                        bf.AssemblyFormat = FormatterAssemblyStyle.Simple;

                        var dataStore = (ServerCommunicationsData)bf.Deserialize(st);

                        return dataStore;
                    }
                }
                // Reached only when ReadFile returned null or a nonzero code.
                using (var mLog = new MALog()) {
                    mLog.Error("Failed to read server data with errCode = " + result);
                }
                shortStatus = 1;
            } catch (Exception e) {
                MATrace.WriteLine("Unable to deserialize the ServerCommunicationsData: " + e);
                shortStatus = 1;
            }

            if (shortStatus == 1) {
                _statusFlag = 1;
                // An active flag of 1 becomes 0 and any other value becomes 1. The exception is
                // thrown afterwards, so callers always see the failure.
                var flag = GetActiveScratchFlag() == 1 ? 0 : 1;
                var result = SetActiveScratchFlag(flag);
                MATrace.WriteLine(MATrace.LogLevel.MA_TRACE_TIVOLI, "set ScratchActiveFlag=" + flag + ", result=" + result);
                throw new ApplicationException("Unable to deserialize the ServerCommunicationsData.");
            }
            return null;
        }

        /// <summary>
        /// Throws ArgumentNullException for null data. A native write failure is only logged, while
        /// serialization or other exceptions are wrapped in ApplicationException.
        /// </summary>
        private void Commit(ServerCommunicationsData data) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            using (var st = new MemoryStream()) {
                var bf = GetFormatter();
                try {
                    bf.AssemblyFormat = FormatterAssemblyStyle.Simple;

                    bf.Serialize(st, data);
                    var stBytes = st.ToArray();

                    var result = WriteFile(ServerDataFile, stBytes);
                    // Success while the flag is 1 means this write follows a failed read, so the
                    // flag is cleared to 0. Success while the flag is 2 logs nothing.
                    if (result == 0 && _statusFlag == 1) {
                        MATrace.WriteLine(MATrace.LogLevel.MA_TRACE_TIVOLI,
                            "Repair FDE database successfully.");
                        _statusFlag = 0;
                    } else if (result != 0) {
                        MATrace.WriteLine(MATrace.LogLevel.MA_TRACE_TIVOLI,
                            string.Format("Failed to write server data, errno={0}.", result));
                    }
                    stBytes = null;
                    // Drops the serialized buffer and forces a collection right away.
                    GC.Collect();
                } catch (Exception e) {
                    throw new ApplicationException("ServerCommunicationsData failed to serialize.", e);
                }
            }
        }

        private BinaryFormatter GetFormatter() {
            return new BinaryFormatter();
        }

        private static byte[] ReadFile(String file, out int errCode) {
            byte[] ret;
            lock (ScratchSpaceLockObject) {
                ret = null;
                if (file == ServerDataFile) {
                    // call driver to get server data length
                    var datalen = ReadServerDataLength();
                    // 10*1024*1024 is 10,485,760 bytes. An out-of-range length is passed back as
                    // the error code itself.
                    if (datalen > 10*1024*1024 || datalen <= 0) {
                        errCode = datalen;
                        MATrace.WriteLine(MATrace.LogLevel.MA_TRACE_ERROR, "Decompression server data exceeds 10 MB or can't read server data length.");
                        return null;
                    }
                    ret = new byte[datalen];
                } else {
                    // Any other file name gets a fixed 10 MB buffer.
                    ret = new byte[10*1024*1024];
                }
                var readLength = ReadDriveFile(file, ret, ret.Length);
                // On failure the native result becomes errCode, and the buffer is released before
                // returning null.
                if (readLength <= 0) {
                    ret = null;
                    GC.Collect();
                    errCode = readLength;
                    return null;
                }

                // Copies only the bytes actually read into an array of exact size.
                var actualData = new byte[readLength];
                for (var i = 0; i < readLength; i++) {
                    actualData[i] = ret[i];
                }

                ret = null;
                GC.Collect();
                errCode = 0;
                return actualData;
            }
        }

        private static int WriteFile(String file, byte[] data) {
            lock (ScratchSpaceLockObject) {
                var length = WriteDriveFile(file, data, data.Length);
                // Returns 0 only when the driver reports the whole array written. Partial writes
                // and native errors both become -1.
                if (length == data.Length) {
                    return 0;
                }
                return -1;
            }
        }
    }
}
