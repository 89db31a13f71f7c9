// Part of the WMI stand-in (see Management.cs): BitLocker and the TPM, with their state in the device stand-in's
// folder ($FDE_DEVICE_DIR, see Machine.cs).
//   Win32_EncryptableVolume (root\CIMV2\Security\MicrosoftVolumeEncryption): one per logical disk of the stand-in
//     disks (C: of the system disk is the operating-system volume, VolumeType 0). Its state is bitlocker/<letter>
//     (key=value: status = ConversionStatus, percent, tpm = 1 with a TPM protector, password = the recovery password).
//     ProtectKeyWithTPM, ProtectKeyWithNumericalPassword, Encrypt and Decrypt change it; each GetConversionStatus moves
//     an encryption or decryption in progress by 5 percent, until the volume is fully encrypted or decrypted (a
//     decrypted volume has no protectors left).
//   Win32_Tpm (root\CIMV2\Security\MicrosoftTpm): the file tpm (present=0|1, enabled=0|1); present and enabled when
//     the file or a key is missing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    internal static class BitLocker
    {
        private const uint FullyDecrypted = 0, FullyEncrypted = 1, EncryptionInProgress = 2, DecryptionInProgress = 3;
        private const uint Step = 5;
        // BitLocker's and the TPM's errors (winerror.h)
        private const uint FVE_E_NOT_ENCRYPTED = 0x80310001, FVE_E_NOT_OS_VOLUME = 0x80310028, FVE_E_CANNOT_ENCRYPT_NO_KEY = 0x8031002E,
            FVE_E_PROTECTOR_EXISTS = 0x80310031, FVE_E_INVALID_PASSWORD_FORMAT = 0x80310035, FVE_E_NOT_DECRYPTED = 0x80310039,
            TPM_E_DISABLED = 0x80280007, TBS_E_TPM_NOT_FOUND = 0x8028400F;

        private static Dictionary<string, string> ReadState(string file)
        {
            return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
                : new Dictionary<string, string>();
        }

        private static uint Number(Dictionary<string, string> state, string key, uint value)
        {
            return state.ContainsKey(key) ? uint.Parse(state[key]) : value;
        }

        public static IEnumerable<ManagementObject> Tpm()
        {
            var state = ReadState(Path.Combine(Machine.DeviceFolder, "tpm"));
            if (Number(state, "present", 1) == 0)
                yield break;
            bool enabled = Number(state, "enabled", 1) == 1;
            yield return new ManagementObject("Win32_Tpm") { ["IsActivated_InitialValue"] = enabled, ["IsEnabled_InitialValue"] = enabled, ["IsOwned_InitialValue"] = enabled };
        }

        public static IEnumerable<ManagementObject> Volumes()
        {
            foreach (Machine.Disk disk in Machine.Disks())
            {
                foreach (Machine.Part part in disk.Partitions.Where(p => p.Letter != null))
                {
                    string file = Path.Combine(Machine.DeviceFolder, "bitlocker", part.Letter.TrimEnd(':'));
                    var state = ReadState(file);
                    uint status = Number(state, "status", FullyDecrypted);
                    bool protectors = state.ContainsKey("tpm") || state.ContainsKey("password");
                    Guid id = part.VolumeId;
                    var volume = new ManagementObject("Win32_EncryptableVolume")
                    {
                        ["ConversionStatus"] = status,
                        ["DeviceID"] = string.Format(@"\\?\Volume{0:B}\", id),
                        ["DriveLetter"] = part.Letter,
                        ["PersistentVolumeID"] = id.ToString("B").ToUpperInvariant(),
                        ["ProtectionStatus"] = status != FullyDecrypted && protectors ? 1u : 0u,
                        ["VolumeType"] = disk.System ? 0u : 1u
                    };
                    volume.Parameters = new Dictionary<string, string[]>
                    {
                        { "GetConversionStatus", new string[0] },
                        { "ProtectKeyWithTPM", new[] { "FriendlyName", "PlatformValidationProfile" } },
                        { "ProtectKeyWithNumericalPassword", new[] { "FriendlyName", "NumericalPassword" } },
                        { "Encrypt", new[] { "EncryptionMethod", "EncryptionFlags" } },
                        { "Decrypt", new string[0] }
                    };
                    volume.Method = (method, parameters) => Invoke(file, disk.System, method, parameters);
                    yield return volume;
                }
            }
        }

        private static ManagementBaseObject Invoke(string file, bool systemVolume, string method, ManagementBaseObject parameters)
        {
            var state = ReadState(file);
            uint status = Number(state, "status", FullyDecrypted), percent = Number(state, "percent", 0), result = 0;
            var output = new ManagementBaseObject("__PARAMETERS");
            switch (method)
            {
                case "GetConversionStatus":
                    if (status == EncryptionInProgress && (percent = Math.Min(100, percent + Step)) == 100)
                        status = FullyEncrypted;
                    if (status == DecryptionInProgress && (percent = percent < Step ? 0 : percent - Step) == 0)
                    {
                        status = FullyDecrypted;
                        state.Remove("tpm");
                        state.Remove("password");
                    }
                    output["ConversionStatus"] = status;
                    output["EncryptionPercentage"] = percent;
                    output["EncryptionFlags"] = 0u;
                    output["WipingStatus"] = 0u;
                    output["WipingPercentage"] = 0u;
                    break;
                case "ProtectKeyWithTPM":
                    var tpm = Tpm().FirstOrDefault();
                    if (!systemVolume)
                        result = FVE_E_NOT_OS_VOLUME;
                    else if (tpm == null)
                        result = TBS_E_TPM_NOT_FOUND;
                    else if (!(bool)tpm["IsEnabled_InitialValue"])
                        result = TPM_E_DISABLED;
                    else if (state.ContainsKey("tpm"))
                        result = FVE_E_PROTECTOR_EXISTS;
                    else
                        state["tpm"] = "1";
                    break;
                case "ProtectKeyWithNumericalPassword":
                    // 48 digits in eight groups of six, each group a multiple of 11 below 720896
                    string password = Convert.ToString(parameters["NumericalPassword"]);
                    string[] groups = password.Split('-');
                    if (groups.Length != 8 || groups.Any(g => g.Length != 6 || !g.All(char.IsDigit) || int.Parse(g) % 11 != 0 || int.Parse(g) >= 720896))
                        result = FVE_E_INVALID_PASSWORD_FORMAT;
                    else
                        state["password"] = password;
                    break;
                case "Encrypt":
                    if (status != FullyDecrypted && status != DecryptionInProgress)
                        result = FVE_E_NOT_DECRYPTED;
                    else if (!state.ContainsKey("tpm") && !state.ContainsKey("password"))
                        result = FVE_E_CANNOT_ENCRYPT_NO_KEY;
                    else
                        status = EncryptionInProgress;
                    break;
                case "Decrypt":
                    if (status == FullyDecrypted)
                        result = FVE_E_NOT_ENCRYPTED;
                    else
                        status = DecryptionInProgress;
                    break;
            }
            state["status"] = status.ToString();
            state["percent"] = percent.ToString();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file + ".tmp", state.Select(kv => kv.Key + "=" + kv.Value));
            File.Copy(file + ".tmp", file, true);
            File.Delete(file + ".tmp");
            output["ReturnValue"] = result;
            return output;
        }
    }
}
