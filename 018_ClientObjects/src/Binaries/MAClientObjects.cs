/*
 * Client-side wrappers that turn device and attribute operations into named remote calls through a
 * shared MAClient. Each request is a Hashtable of string parameters, usually with a Category
 * entry, passed to maClient.EmbeddedMethod under a method name. The returned byte array is then
 * decoded as UTF-16 text, parsed as XML into a DataSet, or only checked for null. MAAttributes
 * buffers attribute rows locally and sends them in one batch, clearing the buffer only after a
 * non-null reply. MADevice mostly issues single calls, but SetupPDADevice chains three: register
 * the device, fetch its PAF, and merge a newly created user entry into it. Failures surface as
 * false or null, with the reason left in ErrorStr.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml.XPath;
using System.Xml;

namespace CydaNia
{
    /// <summary>
    /// Collects attribute rows for the current client in an Attributes table and uploads them
    /// together. Every row is tagged with this instance's device type and the client's DeviceID.
    /// </summary>
    public class MAAttributes
    {
        /// <summary>
        /// Each value maps to the AttributeTarget string written by AddDeviceAttribute: CLIENT to
        /// "Client", PALM to "Palm", PPC to "PPC", DEVICE to "Device".
        /// </summary>
        public enum DeviceType{CLIENT=0,PALM=1,PPC=2,DEVICE=3};

        /// <summary>
        /// Local buffer of pending rows in Tables[0]. It grows with each AddDeviceAttribute call
        /// and is emptied only by a successful WriteAttributes.
        /// </summary>
        private Attributes attributes;
        private MAClient maClient;
        /// <summary>
        /// Holds the last failure text. AddDeviceAttribute never clears it, so an old message can
        /// remain after a later successful add. WriteAttributes resets it at the start.
        /// </summary>
        private string errorStr;
        private DeviceType deviceType;

        /// <summary>
        /// maClient supplies the DeviceID, the UserID and the remote call used by WriteAttributes.
        /// deviceType is fixed for the life of this instance.
        /// </summary>
        public MAAttributes(MAClient maClient, DeviceType deviceType)
        {
            this.maClient = maClient;
            this.errorStr = string.Empty;
            this.attributes = new Attributes();
            this.deviceType = deviceType;
        }

        public string ErrorStr 
        { 
            get 
            { 
                return errorStr; 
            } 
        }

        /// <summary>
        /// Read from maClient on every access, so it reflects the client's current value rather
        /// than a copy taken at construction.
        /// </summary>
        public string DeviceID
        {
            get
            {
                return maClient.DeviceID;
            }
        }

        /// <summary>
        /// Convenience overload that files the attribute under the "DeviceAttributes" category.
        /// </summary>
        public bool AddDeviceAttribute(string attributeName, string attributeValue)
        {
            return AddDeviceAttribute(attributeName, attributeValue, "DeviceAttributes");
        }

        /// <summary>
        /// Appends one row to the local buffer and makes no remote call. Duplicates are not
        /// checked, so adding the same name twice yields two rows that are both sent on the next
        /// write.
        /// </summary>
        public bool AddDeviceAttribute(string attributeName, string attributeValue, string attributeCategory)
        {
            try
            {
                DataRow row = attributes.Tables[0].NewRow();
                
                // A deviceType outside the four enum members, such as one cast from another
                // integer, matches no branch and leaves AttributeTarget unset.
                if (deviceType == DeviceType.CLIENT)
                {
                    row["AttributeTarget"] = "Client";
                }
                else if (deviceType == DeviceType.DEVICE)
                {
                    row["AttributeTarget"] = "Device";
                }
                else if (deviceType == DeviceType.PALM)
                {
                    row["AttributeTarget"] = "Palm";
                }
                else if (deviceType == DeviceType.PPC)
                {
                    row["AttributeTarget"] = "PPC";
                }
                // The DeviceID is captured when the row is added. If the client's DeviceID changes
                // before WriteAttributes, earlier rows still carry the old value.
                row["UniqueID"] = maClient.DeviceID;
                row["AttributeCategory"] = attributeCategory;
                row["AttributeName"] = attributeName;
                row["AttributeValue"] = attributeValue;
                attributes.Tables[0].Rows.Add(row);
                // Marks the buffered rows as unchanged. GetXml in WriteAttributes still serialises
                // every current row regardless of row state.
                attributes.AcceptChanges();
                return true;
            }
            catch (Exception e)
            {
                // If the failure happens before Rows.Add, for example on a missing column, the row
                // is not buffered and false is returned.
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Sends every buffered row in one call and returns true only when a reply arrives.
        /// replaceExisting is passed through for the remote side to interpret.
        /// </summary>
        public bool WriteAttributes(bool replaceExisting)
        {
            errorStr = string.Empty;

            try
            {
                // An empty buffer is reported as "NoRecords" without contacting the remote side.
                if (attributes.Tables[0].Rows.Count == 0)
                {
                    errorStr = "NoRecords";
                    return false;
                }

                // Prepare the request struct

                Hashtable hashtable = new Hashtable(3);
                hashtable.Add("Category", "Attribute");
                // bool.ToString yields "True" or "False", so the flag travels as text like every
                // other parameter.
                hashtable.Add("ReplaceExisting", replaceExisting.ToString());
                // The XML is turned into UTF-16 bytes and then into Base64, so it travels as a
                // plain ASCII string. For example, "<a/>" is 4 characters, which becomes 8 bytes
                // and then 12 Base64 characters.
                hashtable.Add("XMLAttributes", Convert.ToBase64String(Encoding.Unicode.GetBytes(attributes.GetXml())));

                byte[] unencryptedData = maClient.EmbeddedMethod("WriteAttributes", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    // Rows are dropped only after a non-null reply. On failure they stay buffered,
                    // so a retry resends them together with any rows added in between.
                    attributes.Tables[0].Rows.Clear();
                    attributes.AcceptChanges();
                    return true;
                }
                else
                {
                    // The failure text is read from the static MAClient.ErrorStr, not from the
                    // maClient instance.
                    errorStr = CydaNia.MAClient.ErrorStr;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }
    }

    /// <summary>
    /// Wraps device queries and updates as remote calls through a shared MAClient. Every method
    /// catches exceptions into ErrorStr and signals failure with false or null. When a call merely
    /// returns null without throwing, ErrorStr keeps whatever value it had before.
    /// </summary>
    public class MADevice
    {
        private MAClient maClient;
        private string errorStr;

        public MADevice(MAClient maClient)
        {
            this.maClient = maClient;
            this.errorStr = string.Empty;
        }

        public string ErrorStr 
        { 
            get 
            { 
                return errorStr; 
            } 
        }

        public string DeviceID
        {
            get
            {
                return maClient.DeviceID;
            }
        }

        /// <summary>
        /// Returns a page of devices for a group, parsed from the XML reply. whereClause is
        /// forwarded as given, and the three numbers are sent as decimal strings.
        /// </summary>
        public DataSet GetGroupFilteredDevices(int groupIndex, string whereClause, int startRecord, int maxRecord)
        {
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(5);
                hashtable.Add("Category", "Group");
                hashtable.Add("GroupIndex", groupIndex.ToString());
                hashtable.Add("WhereClause", whereClause);
                hashtable.Add("StartRecord", startRecord.ToString());
                hashtable.Add("MaxRecord", maxRecord.ToString());

                byte[] unencryptedData = maClient.EmbeddedMethod("GetGroupFilteredDevices", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    // Encoding.Unicode decodes the reply as UTF-16 little-endian. ReadXml into an
                    // empty DataSet infers tables and columns from the XML itself.
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(unencryptedData));
                    XmlTextReader reader = new XmlTextReader(sr);

                    DataSet ds = new DataSet("Device");
                    ds.ReadXml(reader);
                    return ds;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            // Also reached when the remote call returns null without throwing, in which case
            // errorStr is left untouched.
            return null;
        }

        /// <summary>
        /// Sends an empty string in place of a user id. Any non-null reply counts as true, and its
        /// content is not inspected.
        /// </summary>
        public bool IsDeviceInGroup(int deviceIndex, int groupIndex)
        {
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(3);
                hashtable.Add("Category", "Device");
                hashtable.Add("DeviceIndex", deviceIndex.ToString());
                hashtable.Add("GroupIndex", groupIndex.ToString());

                byte[] unencryptedData = maClient.EmbeddedMethod("IsDeviceInGroup", "", hashtable);
                if (unencryptedData != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Same remote method as the integer overload, but keyed by device ID strings. Each ID must
        /// be 1 to 255 characters, and the first argument is checked first.
        /// </summary>
        public bool IsDeviceInGroup(string firstDeviceID, string secondDeviceID)
        {
            if (firstDeviceID == null || firstDeviceID.Length == 0 || firstDeviceID.Length > 255)
            {
                errorStr = "FirstDeviceIDArgumentError";
                return false;
            }
            if (secondDeviceID == null || secondDeviceID.Length == 0 || secondDeviceID.Length > 255)
            {
                errorStr = "SecondDeviceIDArgumentError";
                return false;
            }
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(3);
                hashtable.Add("Category", "Device");
                hashtable.Add("FirstDeviceID", firstDeviceID);
                hashtable.Add("SecondDeviceID", secondDeviceID);

                byte[] unencryptedData = maClient.EmbeddedMethod("IsDeviceInGroup", "", hashtable);
                if (unencryptedData != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Returns the groups of the given device as an inferred DataSet. Like IsDeviceInGroup, it
        /// sends an empty user id.
        /// </summary>
        public DataSet GetDeviceGroups(string deviceID)
        {
            if (deviceID == null || deviceID.Length == 0 || deviceID.Length > 255)
            {
                errorStr = "DeviceIDArgumentError";
                return null;
            }
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(2);
                hashtable.Add("Category", "Device");
                hashtable.Add("DeviceID", deviceID);

                byte[] unencryptedData = maClient.EmbeddedMethod("GetDeviceGroups", "", hashtable);
                if (unencryptedData != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(unencryptedData));
                    XmlTextReader reader = new XmlTextReader(sr);

                    DataSet ds = new DataSet();
                    ds.ReadXml(reader); 
                    return ds;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return null;
        }

        /// <summary>
        /// Asks for the name of the client's own device, with no length check on the DeviceID. The
        /// reply bytes are returned as UTF-16 text.
        /// </summary>
        public string GetDeviceName()
        {
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(2);
                hashtable.Add("Category", "Device");
                hashtable.Add("DeviceID", maClient.DeviceID);

                byte[] unencryptedData = maClient.EmbeddedMethod("GetDeviceName", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    string strDeviceName = Encoding.Unicode.GetString(unencryptedData);
                    return strDeviceName;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return null;
        }

        /// <summary>
        /// A whereClause containing a semicolon is rejected before any call. A null or empty clause
        /// passes, so "Name='x'; y" fails while "" is sent as is.
        /// </summary>
        public DataSet GetAllFilteredDevices(string whereClause, int startRecord, int maxRecord)
        {
            if (whereClause != null && whereClause.Length > 0 && whereClause.IndexOf(";") != -1)
            {
                errorStr = "ArgumentError";
                return null;
            }
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(5);
                hashtable.Add("Category", "Device");
                hashtable.Add("WhereClause", whereClause);
                // Sent as the string "False".
                hashtable.Add("CountRecords", false.ToString());
                hashtable.Add("StartRecord", startRecord.ToString());
                hashtable.Add("MaxRecord", maxRecord.ToString());

                byte[] unencryptedData = maClient.EmbeddedMethod("GetAllFilteredDevices", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(unencryptedData));
                    XmlTextReader reader = new XmlTextReader(sr);

                    DataSet ds = new DataSet();
                    ds.ReadXml(reader);
                    return ds;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return null;
        }

        /// <summary>
        /// Besides the 1 to 255 length rule, any apostrophe is rejected. For example, "Bob's phone"
        /// fails with DeviceNameArgumentError.
        /// </summary>
        public bool UpdateDeviceName(int deviceIndex, string deviceName)
        {
            if (deviceName == null || deviceName.Length == 0 || deviceName.Length > 255 || deviceName.IndexOf("'") != -1)
            {
                errorStr = "DeviceNameArgumentError";
                return false;
            }
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(3);
                hashtable.Add("Category", "Device");
                hashtable.Add("DeviceIndex", deviceIndex.ToString());
                hashtable.Add("DeviceName", deviceName);

                byte[] unencryptedData = maClient.EmbeddedMethod("UpdateDeviceName", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Both IDs must be 1 to 255 characters. A true result only means a reply arrived, because
        /// its content is not read.
        /// </summary>
        public bool UpdateDeviceID(string oldDeviceID, string deviceID)
        {
            if (oldDeviceID == null || oldDeviceID.Length == 0 || oldDeviceID.Length > 255)
            {
                errorStr = "OldDeviceIDArgumentError";
                return false;
            }
            if (deviceID == null || deviceID.Length == 0 || deviceID.Length > 255)
            {
                errorStr = "DeviceIDArgumentError";
                return false;
            }
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(3);
                hashtable.Add("Category", "Device");
                hashtable.Add("OldDeviceID", oldDeviceID);
                hashtable.Add("DeviceID", deviceID);

                byte[] unencryptedData = maClient.EmbeddedMethod("UpdateDeviceID", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Same remote method as the parameterless overload, but for an arbitrary device ID
        /// validated to 1 to 255 characters.
        /// </summary>
        public string GetDeviceName(string deviceID)
        {
            if (deviceID == null || deviceID.Length == 0 || deviceID.Length > 255)
            {
                errorStr = "DeviceIDArgumentError";
                return null;
            }
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(2);
                hashtable.Add("Category", "Device");
                hashtable.Add("DeviceID", deviceID);

                byte[] unencryptedData = maClient.EmbeddedMethod("GetDeviceName", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    return Encoding.Unicode.GetString(unencryptedData);
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return null;
        }

        /// <summary>
        /// Looks up a device ID by user, enterprise and device name, plus the two data strings.
        /// Unlike most methods here, it clears errorStr up front, so a leftover message cannot
        /// survive a successful lookup.
        /// </summary>
        public string FindDeviceId(string userID, string enterpriseName, string deviceName, string unencryptedData, string encryptedData)
        {
            try
            {
                errorStr = string.Empty;

                // Prepare the request struct

                Hashtable hashtable = new Hashtable(3);
                hashtable.Add("UserID", userID);
                // Category is sent in lower case here, as the remote side receives it.
                hashtable.Add("Category", "device");
                hashtable.Add("EnterpriseName", enterpriseName);
                hashtable.Add("DeviceName", deviceName);
                hashtable.Add("UnencryptedData", unencryptedData);
                hashtable.Add("EncryptedData", encryptedData);

                // The UserID in the hashtable comes from the argument, while the caller identity
                // passed alongside it is maClient.UserID.
                byte[] unencryptedDeviceID = maClient.EmbeddedMethod("FindDeviceId", maClient.UserID, hashtable);
                if (unencryptedDeviceID != null)
                {
                    string strDeviceID = Encoding.Unicode.GetString(unencryptedDeviceID);
                    if (strDeviceID != null && strDeviceID.Length > 0)
                    {
                        // The reply is classified by a case-insensitive prefix. "FAILURE..." or
                        // "error: x" is stored in errorStr and null is returned, while any other
                        // non-empty text is returned as the device ID.
                        if (strDeviceID.ToUpper().StartsWith("FAIL") || strDeviceID.ToUpper().StartsWith("ERROR"))
                        {
                            errorStr = strDeviceID;
                        }
                        else
                        {
                            return strDeviceID;
                        }
                    }
                    else
                    {
                        // An empty reply is treated as no match.
                        errorStr = "No valid device could be located.";
                    }
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return null;
        }

        /// <summary>
        /// Returns true only for a reply reading "true" in any letter case. Any other text, a null
        /// reply or an exception all give false, so a caller cannot tell a negative answer from a
        /// failure by the return value alone.
        /// </summary>
        public bool IsKillDevice(string deviceID)
        {
            if (deviceID == null || deviceID.Length == 0 || deviceID.Length > 255)
            {
                errorStr = "DeviceIDArgumentError";
                return false;
            }
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(2);
                hashtable.Add("Category", "Device");
                hashtable.Add("DeviceID", deviceID);

                byte[] unencryptedData = maClient.EmbeddedMethod("IsKillDevice", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    string strIsKillDevice = Encoding.Unicode.GetString(unencryptedData);
                    if (strIsKillDevice.ToLower() == "true")
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Same contract as IsKillDevice, using the IsLockDevice remote method.
        /// </summary>
        public bool IsLockDevice(string deviceID)
        {
            if (deviceID == null || deviceID.Length == 0 || deviceID.Length > 255)
            {
                errorStr = "DeviceIDArgumentError";
                return false;
            }
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(2);
                hashtable.Add("Category", "Device");
                hashtable.Add("DeviceID", deviceID);

                byte[] unencryptedData = maClient.EmbeddedMethod("IsLockDevice", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    string strIsLockDevice = Encoding.Unicode.GetString(unencryptedData);
                    if (strIsLockDevice.ToLower() == "true")
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Same contract as IsKillDevice, using the IsSoftResetDevice remote method.
        /// </summary>
        public bool IsSoftResetDevice(string deviceID)
        {
            if (deviceID == null || deviceID.Length == 0 || deviceID.Length > 255)
            {
                errorStr = "DeviceIDArgumentError";
                return false;
            }
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(2);
                hashtable.Add("Category", "Device");
                hashtable.Add("DeviceID", deviceID);

                byte[] unencryptedData = maClient.EmbeddedMethod("IsSoftResetDevice", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    string strIsSoftResetDevice = Encoding.Unicode.GetString(unencryptedData);
                    if (strIsSoftResetDevice.ToLower() == "true")
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Builds a 32-byte key by concatenating the 16-byte arrays of two freshly generated GUIDs.
        /// </summary>
        private byte[] GenerateKey()
        {
            byte[] key = new byte[32];
            try
            {
                // Get 2 seperate 16 byte arrays, each containing a guid
                Array.Copy(Guid.NewGuid().ToByteArray(), 0, key, 0, 16);
                Array.Copy(Guid.NewGuid().ToByteArray(), 0, key, 16, 16);
                return key;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Registers the client itself as a "Client" device with no parent. Its CommKey and a fresh
        /// random key are stored encrypted under a key derived only from the client's DeviceID.
        /// </summary>
        public bool SetupClientDevice(string deviceName, string enterpriseName)
        {
            DataSet ds = new DeviceTable();
            DataRow row;
            byte[] encryptionKey;
            CydaNiaCrypto crypter;

            if (deviceName == null || deviceName.Length == 0 || deviceName.Length > 255)
            {
                errorStr = "DeviceNameArgumentError";
                return false;
            }
            if (enterpriseName == null || enterpriseName.Length == 0 || enterpriseName.Length > 255)
            {
                errorStr = "EnterpriseNameArgumentError";
                return false;
            }

            try
            {
                // Set to null rather than empty, so after a successful call ErrorStr returns null.
                errorStr = null;

                // Create a row to add to the dataset

                row = ds.Tables["Device"].NewRow();
                row["DeviceName"] = deviceName;
                row["EnterpriseName"] = enterpriseName;

                // The device is the client itself
                row["DeviceID"] = maClient.DeviceID;
                row["DeviceType"] = "Client";
                row["DeviceParentID"] = "";

                // encrypt the commKey and put in the 'CommEncryptionKey' field
                // The client key is encrypted with a key thats base on a hash of its DeviceID

                byte[] deviceHashKey = new byte[32];
                // new Guid throws FormatException when DeviceID is not GUID text. The catch block
                // turns that into an error string and a false result.
                Guid deviceGuid = new Guid(maClient.DeviceID);

                // The 16 GUID bytes are written twice to fill 32 bytes, which Hash32 then reduces
                // to the key. The same DeviceID therefore always yields the same key.
                Array.Copy(deviceGuid.ToByteArray(), 0, deviceHashKey, 0, 16);
                Array.Copy(deviceGuid.ToByteArray(), 0, deviceHashKey, 16, 16);

                crypter = new CydaNiaCrypto(maClient);
                crypter.Key = crypter.Hash32(deviceHashKey);
                // The first encryption under this key protects the client's existing CommKey.
                crypter.Data = maClient.CommKey;
                row["CommEncryptionKey"] = crypter.Encrypt();

                // encrypt a random encryption key for 'DeviceEncryptionKey'
                encryptionKey = GenerateKey();
                // The same key is reused to encrypt the newly generated random key.
                crypter.Data = encryptionKey;
                row["DeviceEncryptionKey"] = crypter.Encrypt();

                row["CanOnlyBeInOneGroup"] = (int)0;
                // Timestamps are taken in UTC.
                row["ModTimestamp"] = DateTime.UtcNow;

                // Put the row in
                ds.Tables["Device"].Rows.Add(row);

                // Add the device
                Hashtable hashtable = new Hashtable(3);
                hashtable.Add("Category", "Device");
                hashtable.Add("DeviceID", maClient.DeviceID);
                // The device row goes as raw XML text here, unlike WriteAttributes, which
                // Base64-encodes its XML.
                hashtable.Add("XMLData", ds.GetXml());

                byte[] unencryptedData = maClient.EmbeddedMethod("SetupClientDevice", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Fetches the PAF for a device and guarantees it contains a row whose UserID equals
        /// deviceID. If none is found, a placeholder row is appended with one-byte arrays, empty
        /// challenges, UserType 2 and UTC times. The placeholder is added without AcceptChanges, so
        /// it stays in the Added state.
        /// </summary>
        private PAF GetPAFileForDevice(string deviceID)
        {
            if (deviceID == null || deviceID.Length == 0 || deviceID.Length > 255)
            {
                errorStr = "DeviceIDArgumentError";
                return null;
            }
            try
            {
                // Prepare the request struct

                Hashtable hashtable = new Hashtable(2);
                hashtable.Add("Category", "PAF");
                hashtable.Add("DeviceID", deviceID);

                byte[] unencryptedData = maClient.EmbeddedMethod("GetPAFileForDevice", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(unencryptedData));
                    XmlTextReader reader = new XmlTextReader(sr);

                    PAF paf = new PAF();
                    paf.ReadXml(reader);

                    int i;
                    DataRow row = null;
                    // Linear search by string comparison. row is reset to null after each
                    // mismatch, so it is non-null after the loop only when break fired. For
                    // example, with three rows and no match, row ends null and the placeholder is
                    // created.
                    for (i = 0; i < paf.Tables[0].Rows.Count; i++)
                    {
                        row = paf.Tables[0].Rows[i];
                        if (row["UserID"].ToString() == deviceID)
                        {
                            break; // exit the for loop
                        }
                        row = null;
                    }
                    if (row == null)
                    {
                        row = paf.Tables[0].NewRow();
                        row["UserID"] = deviceID;
                        row["EDSecretKey"] = new byte[1];
                        row["PasswordTimeout"] = DateTime.UtcNow;
                        row["TableSpecialValue"] = new byte[1];
                        row["LoginTimeStamp"] = DateTime.UtcNow;
                        row["UserType"] = (int)2;
                        row["EX9dot9DESKey"] = new byte[1];
                        row["NextX9Dot9Challenge"] = "";
                        row["EDResetKey"] = new byte[1];
                        row["ResetChallenge"] = "";
                        row["ResetDESKey"] = new byte[1];
                        row["ModTimeStamp"] = DateTime.UtcNow;
                        paf.Tables[0].Rows.Add(row);
                    }
                    return paf;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return null;
        }

        /// <summary>
        /// Creates a new PDA device parented to this client, then creates a PAF user entry for it
        /// and returns the merged PAF. All five strings must be 1 to 255 characters, checked in the
        /// order shown, and the first failing check sets errorStr.
        /// </summary>
        public PAF SetupPDADevice(string deviceName, string deviceType, string userID, string password, string enterpriseName)
        {
            byte[] pdaEncryptionKey = new byte[32];
            byte[] pdaCommKey = new byte[32];
            Guid pdaDeviceGuid;
            DataSet ds = new DeviceTable();
            DataRow row;
            Guid pdaGuid;
            CydaNiaCrypto crypter;

            // The DeviceID of the PDA is 32 Bytes
            byte[] pdaKey = new byte[32];

            if (deviceName == null || deviceName.Length == 0 || deviceName.Length > 255)
            {
                errorStr = "DeviceNameArgumentError";
                return null;
            }
            if (userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return null;
            }
            if (password == null || password.Length == 0 || password.Length > 255)
            {
                errorStr = "PasswordArgumentError";
                return null;
            }
            if (deviceType == null || deviceType.Length == 0 || deviceType.Length > 255)
            {
                errorStr = "DeviceTypeArgumentError";
                return null;
            }
            if (enterpriseName == null || enterpriseName.Length == 0 || enterpriseName.Length > 255)
            {
                errorStr = "EnterpriseNameArgumentError";
                return null;
            }

            try
            {
                // Create a row to add to the dataset

                row = ds.Tables["Device"].NewRow();
                row["DeviceName"] = deviceName;
                row["EnterpriseName"] = enterpriseName;

                // Generate a guid for the new device ID
                pdaDeviceGuid = Guid.NewGuid();
                // A fresh GUID becomes the PDA's DeviceID. It is used again in the key derivation
                // and in the later PAF calls.
                row["DeviceID"] = pdaDeviceGuid.ToString();
                row["DeviceType"] = deviceType;
                // DeviceParentID links the PDA to the client performing the setup.
                row["DeviceParentID"] = maClient.DeviceID;

                // NOTES: The first 16 bytes of the encryption key is the first guid
                // The next 16 bytes of the encryption key is the second guid
                // The first 16 bytes of the DeviceID is the first guid
                // The next 16 bytes of the DeviceID is the first guid
                pdaGuid = Guid.NewGuid();
                // Two fresh GUIDs fill the 32-byte pdaEncryptionKey, 16 bytes each.
                Array.Copy(pdaGuid.ToByteArray(), 0, pdaEncryptionKey, 0, 16);
                pdaGuid = Guid.NewGuid();
                Array.Copy(pdaGuid.ToByteArray(), 0, pdaEncryptionKey, 16, 16);

                // add the DeviceID to the device ID repeated twice
                Array.Copy(pdaDeviceGuid.ToByteArray(), 0, pdaKey, 0, 16);
                // The PDA's GUID is repeated twice to make 32 bytes, mirroring how
                // SetupClientDevice derives its key from the client's DeviceID.
                Array.Copy(pdaDeviceGuid.ToByteArray(), 0, pdaKey, 16, 16);

                // encrypt the commkey and put in the 'CommEncryptionKey' field
                crypter = new CydaNiaCrypto(maClient);
                crypter.Data = pdaEncryptionKey;
                // The key is Hash32 of the doubled PDA GUID. The PDA can therefore rebuild it from
                // its own DeviceID alone.
                crypter.Key = crypter.Hash32(pdaKey);
                row["CommEncryptionKey"] = crypter.Encrypt();

                // encrypt a random encryption key for 'DeviceEncryptionKey'
                pdaGuid = Guid.NewGuid();
                // Two more fresh GUIDs fill pdaCommKey. That buffer is then encrypted under the
                // same key and stored in DeviceEncryptionKey.
                Array.Copy(pdaGuid.ToByteArray(), 0, pdaCommKey, 0, 16);
                pdaGuid = Guid.NewGuid();
                Array.Copy(pdaGuid.ToByteArray(), 0, pdaCommKey, 16, 16);
                crypter.Data = pdaCommKey;
                row["DeviceEncryptionKey"] = crypter.Encrypt();

                row["CanOnlyBeInOneGroup"] = (int)0;
                row["ModTimestamp"] = DateTime.UtcNow;

                // Put the row in
                ds.Tables["Device"].Rows.Add(row);

                // Add the PDA device to the database
                Hashtable hashtable = new Hashtable(3);
                hashtable.Add("Category", "Device");
                hashtable.Add("XMLData", ds.GetXml());
                // This UserID is the argument naming the PDA user, distinct from maClient.UserID,
                // which is passed as the caller.
                hashtable.Add("UserID", userID);

                byte[] unencryptedData = maClient.EmbeddedMethod("SetupPDADevice", maClient.UserID, hashtable);
                if (unencryptedData != null)
                {
                    // Runs only after SetupPDADevice answers. If the server's PAF has no row for
                    // the new ID, a placeholder row is added locally.
                    PAF paf = GetPAFileForDevice(pdaDeviceGuid.ToString());

                    hashtable = new Hashtable(5);
                    hashtable.Add("Category", "PAF");
                    hashtable.Add("DeviceID", pdaDeviceGuid.ToString());
                    hashtable.Add("UserID", userID);
                    hashtable.Add("Password", password);
                    // Sent as the lowercase string "true".
                    hashtable.Add("CheckOneTimePassword", "true");

                    unencryptedData = maClient.EmbeddedMethod("CreatePAFUserEntry", maClient.UserID, hashtable);
                    if (unencryptedData != null)
                    {
                        PAF newPaf;

                        StringReader sr = new StringReader(Encoding.Unicode.GetString(unencryptedData));
                        XmlTextReader reader = new XmlTextReader(sr);

                        newPaf = new PAF();
                        // Only the first row of the reply is used. Its columns are copied one by
                        // one into a new row of paf, alongside whatever rows GetPAFileForDevice
                        // returned, including any placeholder.
                        newPaf.ReadXml(reader);

                        row = paf.Tables[0].NewRow();
                        row["UserID"] = newPaf.Tables[0].Rows[0]["UserID"];
                        row["EDSecretKey"] = newPaf.Tables[0].Rows[0]["EDSecretKey"];
                        row["PasswordTimeout"] = newPaf.Tables[0].Rows[0]["PasswordTimeout"];
                        row["TableSpecialValue"] = newPaf.Tables[0].Rows[0]["TableSpecialValue"];
                        row["LoginTimeStamp"] = newPaf.Tables[0].Rows[0]["LoginTimeStamp"];
                        row["UserType"] = newPaf.Tables[0].Rows[0]["UserType"];
                        row["EX9dot9DESKey"] = newPaf.Tables[0].Rows[0]["EX9dot9DESKey"];
                        row["NextX9Dot9Challenge"] = newPaf.Tables[0].Rows[0]["NextX9Dot9Challenge"];
                        row["EDResetKey"] = newPaf.Tables[0].Rows[0]["EDResetKey"];
                        row["ResetChallenge"] = newPaf.Tables[0].Rows[0]["ResetChallenge"];
                        row["ResetDESKey"] = newPaf.Tables[0].Rows[0]["ResetDESKey"];
                        row["ModTimeStamp"] = newPaf.Tables[0].Rows[0]["ModTimeStamp"];
                        paf.Tables[0].Rows.Add(row);
                        // Marks every row in paf as unchanged, the placeholder included.
                        paf.AcceptChanges();

                        return paf;
                    }
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            // Returned when any of the three steps fails. If the first remote call succeeded, the
            // device row has already been sent by then.
            return null;
        }
    }
}
