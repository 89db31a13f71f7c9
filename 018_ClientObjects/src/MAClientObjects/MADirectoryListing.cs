/*
 * Keeps a device's file directory listing in an MADirectory data set and exchanges it, and file
 * contents, with the server through MAClient.EmbeddedMethod. Callers queue file rows with AddFile
 * and push them with WriteDirectoryListing, which empties the set only after the server answers.
 * The two Get methods instead replace the set with the server's XML. Every server call sends a
 * Hashtable with Category "Attribute" and the client's DeviceID under the client's UserID, and
 * treats a null reply as failure, copying MAClient.ErrorStr or a caught exception's text into
 * ErrorStr.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;

namespace CydaNia
{
	public class MADirectoryListing
	{        
        /// <summary>
        /// Tables[0] of this set is the table every method reads and writes. The Get methods
        /// replace the object rather than emptying it, so a reference taken earlier from GetDataSet
        /// keeps the old rows.
        /// </summary>
        private MADirectory maDirectory;
        private MAClient maClient;
	    /// <summary>
	    /// Only WriteDirectoryListing and the two Get methods clear this first; the other methods
	    /// leave an earlier message in place when they succeed.
	    /// </summary>
	    private string errorStr;

		public MADirectoryListing(MAClient maClient)
		{
            this.maClient = maClient;
		    this.errorStr = string.Empty;

            maDirectory = new MADirectory();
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
		
		public string GetXML()
		{
			return maDirectory.GetXml();
		}
		
        public MADirectory GetDataSet
        {
            get
            {
                return maDirectory;
            }
        }

		/// <summary>
		/// Appends one row and commits it at once; nothing is sent until WriteDirectoryListing. The
		/// signature is stored as Base64, so a 3-byte signature becomes 4 characters. A null
		/// signature makes Convert throw, which lands in the catch and returns false. ModTimestamp
		/// records when the row was added, in UTC, not the file's own time.
		/// </summary>
		public bool AddFile(string fileName, string fileType, DateTime lastModificationTimestamp, long fileSize, string storageLocation,
                            byte[] signature)
		{
            try
            {
                DataRow dr = maDirectory.Tables[0].NewRow();
                dr["FileName"] = fileName;
                dr["FileType"] = fileType;
                dr["LastModificationTimestamp"] = lastModificationTimestamp;
                dr["FileSize"] = fileSize;
                dr["StorageLocation"] = storageLocation;
                dr["Signature"] = Convert.ToBase64String(signature);
                dr["ModTimestamp"] = DateTime.UtcNow;
                maDirectory.Tables[0].Rows.Add(dr);
                maDirectory.AcceptChanges();
                return true;
            }
            catch (System.Exception err)
            {
                errorStr = err.ToString();
            }

            return false;
		}

        /// <summary>
        /// Sends all queued rows as one XML document. An empty set returns false with "NoRecords"
        /// and makes no server call. After a failed send the rows stay queued for another attempt.
        /// </summary>
        public bool WriteDirectoryListing(bool replaceExisting)
		{
            errorStr = string.Empty;
            try
            {
                //Check if there any records
                if (maDirectory.Tables[0].Rows.Count == 0)
                {
                    errorStr = "NoRecords";
					return false;
                }

                Hashtable dirData = new Hashtable(2);
                dirData.Add("Category", "Attribute");
                dirData.Add("DeviceID", maClient.DeviceID);
                dirData.Add("ReplaceExisting", replaceExisting.ToString());
                // The XML is encoded as UTF-16, two bytes per character, then as Base64, so 3
                // characters become 6 bytes and then 8 characters.
                dirData.Add("XMLDirectory", Convert.ToBase64String(Encoding.Unicode.GetBytes(maDirectory.GetXml())));

                byte[] dataBuf = maClient.EmbeddedMethod("WriteDirectoryListing", maClient.UserID, dirData);
                if (dataBuf != null)
                {
                    // Emptying the set only on success keeps the next call from sending the same
                    // rows again.
                    maDirectory.Tables[0].Rows.Clear();
                    maDirectory.AcceptChanges();
                    return true;
                }

                errorStr = MAClient.ErrorStr;
            }
            catch (System.Exception err)
            {
                errorStr = err.ToString();
            }

            return false;
		}

		/// <summary>
		/// Returns the row count of the server's listing for this device. A result of 0 can mean an
		/// empty listing or a failure; ErrorStr, cleared at the start, tells them apart.
		/// </summary>
		public int GetDeviceDirectoryListing()
		{
            errorStr = string.Empty;
            try
            {
                Hashtable dirData = new Hashtable(2);
                dirData.Add("Category", "Attribute");
                dirData.Add("DeviceID", maClient.DeviceID);
                byte[] dataBuf = maClient.EmbeddedMethod("GetDeviceDirectoryListing", maClient.UserID, dirData);
                if (dataBuf != null)
                {
                    // The reply is read as UTF-16 text, the same encoding WriteDirectoryListing
                    // uses for outgoing XML.
                    StringReader sw= new StringReader(Encoding.Unicode.GetString(dataBuf));
                    // A fresh set keeps server rows from mixing with rows queued by AddFile, which
                    // are dropped.
                    maDirectory = new MADirectory();
                    maDirectory.ReadXml(sw);
                    maDirectory.AcceptChanges();

                    int recordCount = maDirectory.Tables[0].Rows.Count;
                    return (recordCount);                    
                }
                
                errorStr = MAClient.ErrorStr;            
            }
            catch (System.Exception err)
            {
                errorStr = err.ToString();
            }

            return 0;
		}

        
		/// <summary>
		/// Follows the same flow as GetDeviceDirectoryListing for the missed listing, with the same
		/// 0 ambiguity and loss of queued rows.
		/// </summary>
		public int GetDeviceMissedDirectoryListing()
		{
            errorStr = string.Empty;
            try
            {
                Hashtable dirData = new Hashtable(2);
                dirData.Add("Category", "Attribute");
                dirData.Add("DeviceID", maClient.DeviceID);               
                byte[] dataBuf = maClient.EmbeddedMethod("GetDeviceMissedDirectoryListing", maClient.UserID, dirData);
                if (dataBuf != null)
                {
                    StringReader sw = new StringReader(Encoding.Unicode.GetString(dataBuf));
                    maDirectory = new MADirectory();
                    maDirectory.ReadXml(sw);
                    maDirectory.AcceptChanges();

                    int recordCount = maDirectory.Tables[0].Rows.Count;
                    return (recordCount);
                }

                errorStr = MAClient.ErrorStr;
            }
            catch (System.Exception err)
            {
                errorStr = err.ToString();
            }
            
            return 0;
		}

        
        /// <summary>
        /// Returns the server's reply as UTF-16 text, or the literal "Failed" on a null reply or
        /// exception. Read ErrorStr only after "Failed", since it is not cleared here.
        /// </summary>
        public string StartBackup(string fileName, string signature)
        {
            try
            {
                Hashtable dirData = new Hashtable(2);
                dirData.Add("Category", "Attribute");
                dirData.Add("DeviceID", maClient.DeviceID);
                dirData.Add("FileName", fileName);
                dirData.Add("Signature", signature);
                byte[] dataBuf = maClient.EmbeddedMethod("StartBackup", maClient.UserID, dirData);
                if (dataBuf != null)
                {
                    string retVal = Encoding.Unicode.GetString(dataBuf);
                    return retVal;
                }

                errorStr = MAClient.ErrorStr;
            }
            catch (System.Exception err)
            {
                errorStr = err.ToString();
            }

            return "Failed";
        }

        public string EndBackup(string fileName, string signature)
        {
            try
            {
                Hashtable dirData = new Hashtable(2);
                dirData.Add("Category", "Attribute");
                dirData.Add("DeviceID", maClient.DeviceID);
                dirData.Add("FileName", fileName);
                dirData.Add("Signature", signature);

                byte[] dataBuf = maClient.EmbeddedMethod("EndBackup", maClient.UserID, dirData);
                if (dataBuf != null)
                {
                    string retVal = Encoding.Unicode.GetString(dataBuf);
                    return retVal;
                }

                errorStr = MAClient.ErrorStr;
            }
            catch (System.Exception err)
            {
                errorStr = err.ToString();
            }

            return "Failed";      
        }

        /// <summary>
        /// Any non-null reply counts as success and its content is ignored. The offset is sent as
        /// decimal text.
        /// </summary>
        public bool BackupFile(string fileName, string signature, int blockOffset, string block)
        {
            try
            {
                Hashtable dirData = new Hashtable(2);
                dirData.Add("Category", "Attribute");
                dirData.Add("DeviceID", maClient.DeviceID);
                dirData.Add("FileName", fileName);
                dirData.Add("Signature", signature);
                dirData.Add("BlockOffset", blockOffset.ToString());
                dirData.Add("Block", block);
                byte[] dataBuf = maClient.EmbeddedMethod("BackupFile", maClient.UserID, dirData);
                if (dataBuf != null)
                {
                    return (true);
                }

                errorStr = MAClient.ErrorStr;
            }
            catch (System.Exception err)
            {
                errorStr = err.ToString();
            }

            return false;          
        }

        /// <summary>
        /// Returns the reply decoded as UTF-16. A null return signals failure, with the reason in
        /// ErrorStr.
        /// </summary>
        public string RestoreFile(string fileName, string signature, int blockOffset, int blockSize)
        {
            try
            {
                Hashtable dirData = new Hashtable(2);
                dirData.Add("Category", "Attribute");
                dirData.Add("DeviceID", maClient.DeviceID);
                dirData.Add("FileName", fileName);
                dirData.Add("Signature", signature);
                dirData.Add("BlockOffset", blockOffset.ToString());
                dirData.Add("BlockSize", blockSize.ToString());
                byte[] dataBuf = maClient.EmbeddedMethod("RestoreFile", maClient.UserID, dirData);
                if (dataBuf != null)
                {
                    string block = Encoding.Unicode.GetString(dataBuf);
                    return block;
                }

                errorStr = MAClient.ErrorStr;
            }
            catch (System.Exception err)
            {
                errorStr = err.ToString();
            }
            
            return null;
        }

    } //class MADirectoryListing

} //namespace CydaNia
