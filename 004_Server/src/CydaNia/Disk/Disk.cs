using System;
using System.Collections.Generic;
using System.Data;
using CydaNia.Cryptography;
using CydaNia.Data.Types.CommonFramework;
using CydaNia.VELNENORServer.Internal;

namespace CydaNia.Disk
{
    /// <summary>
    /// The disks a device holds keys for, kept in its server data: the DataSet "DiskInfo" has one table per device
    /// (named by the device ID) with a row per disk (DiskID, DiskSN, DiskModel, and DiskEncryptionKey and
    /// ValidationValue in base64). RequestDisks asks the policy server for disks and keeps what it grants there.
    /// </summary>
    public class Disk
    {
        public const string DiskInfoDataSetName = "DiskInfo";

        public List<DiskIdentity> GetAllDisksInfoFromServerData(ServerCommunicationsData scData)
        {
            List<DiskIdentity> disks = new List<DiskIdentity>();
            DataTable diskInfo = GetDiskDataTableFromServerData(scData, scData.DeviceID);
            if (diskInfo == null)
            {
                return disks;
            }
            foreach (DataRow row in diskInfo.Rows)
            {
                DiskIdentity disk = new DiskIdentity();
                disk.DeviceID = scData.DeviceID;
                disk.DiskID = row["DiskID"].ToString();
                disk.DiskSN = row["DiskSN"].ToString();
                disk.DiskModel = row["DiskModel"].ToString();
                disk.DiskEncryptionKey = FromBase64(row["DiskEncryptionKey"].ToString());
                disk.ValidationValue = FromBase64(row["ValidationValue"].ToString());
                disks.Add(disk);
            }
            return disks;
        }

        /// <summary>
        /// Asks the server at serverAddress for the disks. With bNewDisks the disks go with their keys (new to the
        /// server); without, the server hands over the keys it keeps for them. The disks it grants (Response 0, with a
        /// key) are kept in scData as the server sends them; the copies handed back have their keys encrypted with key when
        /// one is given.
        /// </summary>
        public RequestDiskStatus RequestDisks(string serverAddress, AesKey key, ServerCommunicationsData scData, List<DiskIdentity> disks, bool bNewDisks)
        {
            List<DiskIdentity> request = new List<DiskIdentity>();
            foreach (DiskIdentity disk in disks)
            {
                DiskIdentity asked = new DiskIdentity();
                asked.DeviceID = scData.DeviceID;
                asked.DiskID = disk.DiskID;
                asked.DiskSN = disk.DiskSN;
                asked.DiskModel = disk.DiskModel;
                if (bNewDisks)
                {
                    asked.DiskEncryptionKey = disk.DiskEncryptionKey;
                    asked.ValidationValue = disk.ValidationValue;
                }
                request.Add(asked);
            }

            int responseCode = (int)ResponseCode.Exception;
            try
            {
                VELNENORServer.VELNENORServer server = ServerCommunications.ServerFactory(serverAddress, scData.DeviceID,
                    scData.DeviceName ?? Environment.MachineName, scData.ApplicationIndex);
                server.Enterprise = scData.Enterprise;

                List<DiskIdentity> granted = server.InstallDisks(request, out responseCode);
                if (granted == null)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, "Disk.RequestDisks: " + (ResponseCode)responseCode);
                    return new RequestDiskStatus(responseCode, new List<DiskIdentity>(), scData);
                }

                DataTable diskInfo = GetDiskDataTableFromServerData(scData, scData.DeviceID) ?? NewDiskInfoTable(scData.DeviceID);
                foreach (DiskIdentity disk in granted)
                {
                    if (disk.Response != 0 || disk.DiskEncryptionKey == null || disk.DiskEncryptionKey.Length == 0)
                    {
                        continue;
                    }
                    SetDiskRow(diskInfo, disk);
                    if (key != null)
                    {
                        disk.DiskEncryptionKey = Cryptography.Cryptography.AesEncryptPadded(disk.DiskEncryptionKey, key);
                    }
                }
                scData = SetDiskInfoTableToServerData(scData, scData.DeviceID, diskInfo);
                return new RequestDiskStatus(responseCode, granted, scData);
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Disk.RequestDisks: " + e);
            }
            return new RequestDiskStatus(responseCode, new List<DiskIdentity>(), scData);
        }

        public static string DiskIdentityToString(DiskIdentity disk)
        {
            if (disk == null)
            {
                return "null";
            }
            return "DeviceID=" + disk.DeviceID +
                   ", DiskID=" + disk.DiskID +
                   ", DiskSN=" + disk.DiskSN +
                   ", DiskModel=" + disk.DiskModel +
                   ", Response=" + disk.Response +
                   ", HasKey=" + (disk.DiskEncryptionKey != null && disk.DiskEncryptionKey.Length > 0);
        }

        /// <summary>
        /// A copy of the disk table of the device, or null when the server data has none.
        /// </summary>
        public static DataTable GetDiskDataTableFromServerData(ServerCommunicationsData scData, string deviceId)
        {
            if (scData == null || string.IsNullOrEmpty(deviceId))
            {
                return null;
            }
            DataSet diskInfo = scData.Access(DiskInfoDataSetName);
            if (diskInfo == null || !diskInfo.Tables.Contains(deviceId))
            {
                return null;
            }
            return diskInfo.Tables[deviceId].Copy();
        }

        public static ServerCommunicationsData SetDiskInfoTableToServerData(ServerCommunicationsData scData, string deviceId, DataTable table)
        {
            DataSet diskInfo = scData.Access(DiskInfoDataSetName) ?? new DataSet(DiskInfoDataSetName);
            if (diskInfo.Tables.Contains(deviceId))
            {
                diskInfo.Tables.Remove(deviceId);
            }
            DataTable copy = table.Copy();
            copy.TableName = deviceId;
            diskInfo.Tables.Add(copy);
            diskInfo.AcceptChanges();
            scData.Add(diskInfo);
            return scData;
        }

        private static DataTable NewDiskInfoTable(string deviceId)
        {
            DataTable table = new DataTable(deviceId);
            table.Columns.Add("DiskID", typeof(string));
            table.Columns.Add("DiskSN", typeof(string));
            table.Columns.Add("DiskModel", typeof(string));
            table.Columns.Add("DiskEncryptionKey", typeof(string));
            table.Columns.Add("ValidationValue", typeof(string));
            return table;
        }

        private static void SetDiskRow(DataTable table, DiskIdentity disk)
        {
            DataRow row = null;
            foreach (DataRow existing in table.Rows)
            {
                if (disk.DiskID == existing["DiskID"].ToString())
                {
                    row = existing;
                    break;
                }
            }
            if (row == null)
            {
                row = table.NewRow();
                table.Rows.Add(row);
            }
            row["DiskID"] = disk.DiskID;
            row["DiskSN"] = disk.DiskSN ?? string.Empty;
            row["DiskModel"] = disk.DiskModel ?? string.Empty;
            row["DiskEncryptionKey"] = Convert.ToBase64String(disk.DiskEncryptionKey);
            row["ValidationValue"] = disk.ValidationValue == null ? string.Empty : Convert.ToBase64String(disk.ValidationValue);
        }

        private static byte[] FromBase64(string value)
        {
            return string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
        }
    }
}
