/*
 * Keeps a local user table for a device and moves its entries to and from a remote service, so
 * users can be checked on the device while offline. Server calls go through
 * maClient.EmbeddedMethod, which takes a method name, the client's UserID and a Hashtable of
 * string arguments. The reply is either null, read as a failure, or bytes that are decoded as
 * UTF-16 and then parsed as XML into a fresh PAF dataset. The shared paf field is the working
 * copy: Tables[0] holds one row per user keyed by UserID, plus an "Extention" table. Most methods
 * call AcceptChanges on paf first, edit it, and end with RejectChanges on failure, so a failed
 * call rolls back only its own edits.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace CydaNia
{
    /// <summary>
    /// Wraps one PAF dataset and one MAClient; nearly every method records its failure text in
    /// ErrorStr and signals it with false or null instead of throwing.
    /// </summary>
    public class MAPAF
    {
        #region Private Data Members
        /// <summary>
        /// Supplies DeviceID, UserID, Connected and EmbeddedMethod to every server call; it is
        /// public and writable, so replacing it redirects all later calls.
        /// </summary>
        public MAClient maClient;
        /// <summary>
        /// Holds the last failure, either a short code such as "UserIDArgumentError" or a full
        /// exception text; several methods overwrite it without clearing it first, so an old value
        /// can remain after a later call that succeeds.
        /// </summary>
        private string errorStr;
        /// <summary>
        /// The working user table; GetPAFileForClient and PAFVerify replace the whole object, while
        /// the other methods edit its rows in place.
        /// </summary>
        private PAF paf;

        /// <summary>
        /// Convert a string of hex digits into an array of bytes.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public byte[] HexStringToByteArray(string input)
        {
            // Reads two characters per byte in base 16, so the length is halved and an odd
            // trailing character is ignored: "0AFF" gives {0x0A, 0xFF} and "ABC" gives {0xAB}; a
            // pair that is not hex makes Convert.ToByte throw, and nothing here catches it.
            byte[] output = new byte[input.Length / 2];
            for (int i = 0; i < output.Length; i++)
                output[i] = Convert.ToByte(input.Substring(i * 2, 2), 16);
            return output;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Starts with an empty PAF, so the user table has no rows until GetPAFileForClient,
        /// PAFVerify or AddRecord fills it.
        /// </summary>
        public MAPAF(MAClient maClient)
        {
            this.maClient = maClient;
            errorStr = string.Empty;
            paf = new PAF();
        }

        /// <summary>
        /// Uses the given PAF object directly, so changes made through this wrapper also show in
        /// the caller's dataset.
        /// </summary>
        public MAPAF(MAClient maClient, PAF paf)
        {
            this.maClient = maClient;
            errorStr = string.Empty;
            this.paf = paf;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter swaps the dataset without any checks; later calls assume it still has
        /// Tables[0] with a UserID column.
        /// </summary>
        public PAF CurrentPAF
        {
            get { return paf; }
            set { paf = value; }
        }

        /// <summary>
        /// Read-only; it is set only by the methods of this class.
        /// </summary>
        public string ErrorStr
        {
            get { return errorStr; }
        }

        /// <summary>
        /// Forwards to the client each time it is read, so it follows any change to maClient.
        /// </summary>
        public string DeviceID
        {
            get { return maClient.DeviceID; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Deletes only the first row whose UserID matches, then AcceptChanges removes it from the
        /// table for good; RejectChanges cannot bring it back.
        /// </summary>
        public bool RemoveRecord(string userID)
        {
            errorStr = string.Empty;

            try
            {
                // Doubling single quotes keeps the ID a single literal in the DataTable.Select
                // expression, for example O'Brien becomes UserID = 'O''Brien'.
                string filter = "UserID = '" + userID.Replace("'", "''") + "'";
                DataRow[] rows = paf.Tables[0].Select(filter);
                if ((rows != null) && (rows.Length > 0))
                {
                    rows[0].Delete();
                    // Commits right away so the deleted row leaves the table, rather than staying
                    // there marked as deleted.
                    paf.AcceptChanges();
                    return true;
                }
                // Reached only when no row matched; the method then returns false.
                errorStr = "User does not exist.";
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return false;
        }

        /// <summary>
        /// Copies the values of r into a new row of paf's own table, so r may come from another
        /// table; if the values don't fit the columns, the exception is stored in ErrorStr and the
        /// method returns false.
        /// </summary>
        public bool AddRecord(DataRow r)
        {
            errorStr = string.Empty;
            try
            {
                DataRow newRow = paf.Tables[0].NewRow();
                // Assigns values by position, so r's columns must be in the same order as the
                // columns of Tables[0].
                newRow.ItemArray = r.ItemArray;
                paf.Tables[0].Rows.Add(newRow);
                paf.AcceptChanges();
                return true;
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return false;
        }

        /// <summary>
        /// Returns the live row from paf, not a copy, so editing it edits the working table; on no
        /// match or on an error it returns null and does not touch ErrorStr.
        /// </summary>
        public DataRow GetRecord(string userID)
        {
            try
            {
                DataRow[] rows = paf.Tables[0].Select("UserID='" + userID.Replace("'", "''") + "'");
                if ((rows != null) && (rows.Length > 0))
                    return rows[0];
            }
            catch (System.Exception ex)
            {
                // The exception is dropped and the method goes on to return null.
                ex.ToString();
            }
            return null;
        }
        #endregion

        #region Public PAF Server Methods
        /// <summary>
        /// Authenticate a user on the device in disconnected mode.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool AuthenticateUserOnDevice(string userID, string password)
        {
            // Looks up or reserves a row for the user, asks the server to authenticate this device
            // and user, and if the reply has at least one user row, copies it over the reserved
            // row; it falls back to GetGroupPAFEntry when the first call returns nothing.
            PAF dsPaf = null;

            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            try
            {
                // Commits any pending edits first, so the RejectChanges at the end undoes only
                // what this call adds.
                paf.AcceptChanges();
                DataRow r = null;
                int i;
                // The match ignores case. If nothing matches, i ends equal to the old row count,
                // which is exactly the index of the row added below: with 3 rows and no match, i
                // is 3 and the new row becomes Rows[3].
                for (i = 0; i < paf.Tables[0].Rows.Count; i++)
                {
                    r = paf.Tables[0].Rows[i];
                    if (r["UserID"].ToString().ToLower() == userID.ToLower())
                        break;
                    r = null;
                }

                if (r == null)
                {
                    // An empty placeholder row is added only so that Rows[i] exists for the copy
                    // step; if authentication fails, RejectChanges removes it again.
                    r = paf.Tables[0].NewRow();
                    paf.Tables[0].Rows.Add(r);
                }

                Hashtable h = new Hashtable(5);
                h.Add("Category", "PAF");
                h.Add("DeviceID", maClient.DeviceID);
                h.Add("UserID", userID);
                h.Add("Password", password);

                // The call runs under the client's own UserID, while the user being checked
                // travels in the Hashtable.
                byte[] b = maClient.EmbeddedMethod("AuthenticateUserOnDevice", maClient.UserID, h);
                if (b != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(b));
                    XmlTextReader reader = new XmlTextReader(sr);
                    dsPaf = new PAF();
                    dsPaf.ReadXml(reader);
                }
                else
                {
                    // No PAF entry available locally, try synchronizing.
                    dsPaf = new PAF();
                    // The result of the helper is not checked; success is judged only by whether
                    // dsPaf has received a row.
                    GetGroupPAFEntry(maClient.DeviceID, userID, password, dsPaf);
                }

                // Success requires a first table with at least one row; a reply that parses but is
                // empty leads to rollback and false.
                if ((dsPaf != null) && (dsPaf.Tables.Count > 0) && (dsPaf.Tables[0].Rows.Count > 0))
                {
                    // Transfer dsPaf into the global paf
                    foreach (DataColumn c in paf.Tables[0].Columns)
                        paf.Tables[0].Rows[i][c.ColumnName] = dsPaf.Tables[0].Rows[0][c.ColumnName];
                    // Commits the copied user row before the extension merge, so a failure in that
                    // merge cannot roll it back.
                    paf.AcceptChanges();

                    // Now, do the same with extended fields
                    try
                    {
                        // Reply rows are appended as new rows, and existing Extention rows are
                        // left untouched; any error in this block is swallowed and the method
                        // still returns true.
                        if ((dsPaf.Tables.Count > 1) && (dsPaf.Tables["Extention"].Rows.Count > 0))
                        {
                            foreach (DataRow erow in dsPaf.Tables["Extention"].Rows)
                            {
                                DataRow newRow = paf.Tables["Extention"].NewRow();
                                newRow.ItemArray = erow.ItemArray;
                                paf.Tables["Extention"].Rows.Add(newRow);
                            }
                            paf.AcceptChanges();
                        }
                    }
                    catch
                    {
                    }

                    return true;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }

            // Reached on an empty reply or an exception, and removes the placeholder row that was
            // added above.
            paf.RejectChanges();
            return false;
        }

        /// <summary>
        /// Create PAF User Entry
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool CreatePAFUserEntry(string userID, string password)
        {
            // Follows the same lookup, server call, fallback and copy steps as
            // AuthenticateUserOnDevice, but calls "CreatePAFUserEntry" on the server and also
            // sends CheckOneTimePassword as "true".
            PAF dsPaf = null;

            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            try
            {
                paf.AcceptChanges();
                DataRow r = null;
                int i;
                // Matches UserID without regard to case; when no row matches, i equals the index
                // of the placeholder row added next.
                for (i = 0; i < paf.Tables[0].Rows.Count; i++)
                {
                    r = paf.Tables[0].Rows[i];
                    if (r["UserID"].ToString().ToLower() == userID.ToLower())
                        break;
                    r = null;
                }

                if (r == null)
                {
                    r = paf.Tables[0].NewRow();
                    paf.Tables[0].Rows.Add(r);
                }

                Hashtable h = new Hashtable(5);
                h.Add("Category", "PAF");
                h.Add("DeviceID", maClient.DeviceID);
                h.Add("UserID", userID);
                h.Add("Password", password);
                // This is the only extra argument compared with the authenticate call; it is
                // passed as the string "true".
                h.Add("CheckOneTimePassword", "true");

                byte[] b = maClient.EmbeddedMethod("CreatePAFUserEntry", maClient.UserID, h);
                if (b != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(b));
                    XmlTextReader reader = new XmlTextReader(sr);
                    dsPaf = new PAF();
                    dsPaf.ReadXml(reader);
                }
                else
                {
                    // No PAF entry available locally, try synchronizing.
                    dsPaf = new PAF();
                    GetGroupPAFEntry(maClient.DeviceID, userID, password, dsPaf);
                }

                // The copy assumes dsPaf's first table has every column of paf's first table; a
                // missing column throws, and the outer catch then rolls back.
                if ((dsPaf != null) && (dsPaf.Tables.Count > 0) && (dsPaf.Tables[0].Rows.Count > 0))
                {
                    // Transfer dsPaf into the global paf
                    foreach (DataColumn c in paf.Tables[0].Columns)
                        paf.Tables[0].Rows[i][c.ColumnName] = dsPaf.Tables[0].Rows[0][c.ColumnName];
                    paf.AcceptChanges();

                    // Now, do the same with extended fields
                    try
                    {
                        if ((dsPaf.Tables.Count > 1) && (dsPaf.Tables["Extention"].Rows.Count > 0))
                        {
                            foreach (DataRow erow in dsPaf.Tables["Extention"].Rows)
                            {
                                DataRow newRow = paf.Tables["Extention"].NewRow();
                                newRow.ItemArray = erow.ItemArray;
                                paf.Tables["Extention"].Rows.Add(newRow);
                            }
                            // Commits the appended extension rows; if this block fails, the user
                            // row stays, because it was committed before.
                            paf.AcceptChanges();
                        }
                    }
                    catch
                    {
                    }

                    return true;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }

            // Undoes the placeholder row when the server returned nothing usable.
            paf.RejectChanges();
            return false;
        }

        /// <summary>
        /// Create PAF X99 Entry
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public bool CreateX99PAFEntry(string userID, string serialNumber)
        {
            // Updates an existing user's row from the server's "CreateX99PAFEntry" reply; unlike
            // the create methods, it never adds a row, so an unknown user leads to rollback and
            // false.
            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            // The serial number is limited to 50 characters, while IDs and passwords elsewhere may
            // have up to 255.
            if ((serialNumber == null) || (serialNumber.Length == 0) || (serialNumber.Length > 50))
            {
                errorStr = "SerialNumberArgumentError";
                return false;
            }

            PAF dsPaf;
            try
            {
                paf.AcceptChanges();
                string filter = "UserID = '" + userID.Replace("'", "''") + "'";
                DataRow[] rows = paf.Tables[0].Select(filter);
                // With no matching row, or with a null reply, the method falls through to
                // RejectChanges and returns false, and ErrorStr keeps whatever it held before.
                if ((rows != null) && (rows.Length > 0))
                {
                    Hashtable h = new Hashtable(4);
                    h.Add("Category", "PAF");
                    h.Add("DeviceID", maClient.DeviceID);
                    h.Add("UserID", userID);
                    h.Add("SerialNumber", serialNumber);

                    byte[] b = maClient.EmbeddedMethod("CreateX99PAFEntry", maClient.UserID, h);
                    if (b != null)
                    {
                        StringReader sr = new StringReader(Encoding.Unicode.GetString(b));
                        XmlTextReader reader = new XmlTextReader(sr);
                        dsPaf = new PAF();
                        dsPaf.ReadXml(reader);

                        // Copies into the row that was matched, rows[0]; the reply must contain at
                        // least one row in its first table, or the indexer throws and the method
                        // returns false.
                        foreach (DataColumn c in paf.Tables[0].Columns)
                            rows[0][c.ColumnName] = dsPaf.Tables[0].Rows[0][c.ColumnName];
                        paf.AcceptChanges();

                        // Now, do the same with extended fields
                        try
                        {
                            // The extension merge here works just as in the other create methods:
                            // rows are appended and errors ignored.
                            if ((dsPaf.Tables.Count > 1) && (dsPaf.Tables["Extention"].Rows.Count > 0))
                            {
                                foreach (DataRow erow in dsPaf.Tables["Extention"].Rows)
                                {
                                    DataRow newRow = paf.Tables["Extention"].NewRow();
                                    newRow.ItemArray = erow.ItemArray;
                                    paf.Tables["Extention"].Rows.Add(newRow);
                                }
                                paf.AcceptChanges();
                            }
                        }
                        catch
                        {
                        }

                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            paf.RejectChanges();
            return false;
        }


        /// <summary>
        /// Create PAF Domain Entry
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        /// <param name="domain"></param>
        /// <returns></returns>
        public bool CreatePAFDomainEntry(string userID, string password, string domain)
        {
            // Same flow as CreatePAFUserEntry, but it also rejects an empty password and does not
            // fall back to GetGroupPAFEntry when the server returns nothing.
            PAF dsPaf = null;

            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            if ((password == null) || (password.Length == 0) || (password.Length > 255))
            {
                errorStr = "PasswordArgumentError";
                return false;
            }

            try
            {
                paf.AcceptChanges();
                DataRow r = null;
                int i;
                // Matches UserID without regard to case; when nothing matches, i points at the
                // placeholder row that will be appended.
                for (i = 0; i < paf.Tables[0].Rows.Count; i++)
                {
                    r = paf.Tables[0].Rows[i];
                    if (r["UserID"].ToString().ToLower() == userID.ToLower())
                        break;
                    r = null;
                }

                if (r == null)
                {
                    r = paf.Tables[0].NewRow();
                    paf.Tables[0].Rows.Add(r);
                }

                Hashtable h = new Hashtable(5);
                h.Add("Category", "PAF");
                h.Add("DeviceID", maClient.DeviceID);
                h.Add("UserID", userID);
                h.Add("Password", password);

                // A null domain is sent as an empty string, so the Hashtable always contains the
                // Domain key.
                if ((domain == null) || (domain.Length == 0))
                    h.Add("Domain", "");
                else
                    h.Add("Domain", domain);

                byte[] b = maClient.EmbeddedMethod("CreatePAFDomainEntry", maClient.UserID, h);
                if (b != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(b));
                    XmlTextReader reader = new XmlTextReader(sr);
                    dsPaf = new PAF();
                    dsPaf.ReadXml(reader);
                }

                // dsPaf stays null when the reply was null, so this test then fails and the
                // placeholder row is rolled back.
                if ((dsPaf != null) && (dsPaf.Tables.Count > 0) && (dsPaf.Tables[0].Rows.Count > 0))
                {
                    // Transfer dsPaf into the global paf
                    foreach (DataColumn c in paf.Tables[0].Columns)
                        paf.Tables[0].Rows[i][c.ColumnName] = dsPaf.Tables[0].Rows[0][c.ColumnName];
                    paf.AcceptChanges();

                    // Now, do the same with extended fields
                    try
                    {
                        if ((dsPaf.Tables.Count > 1) && (dsPaf.Tables["Extention"].Rows.Count > 0))
                        {
                            foreach (DataRow erow in dsPaf.Tables["Extention"].Rows)
                            {
                                DataRow newRow = paf.Tables["Extention"].NewRow();
                                newRow.ItemArray = erow.ItemArray;
                                paf.Tables["Extention"].Rows.Add(newRow);
                            }
                            paf.AcceptChanges();
                        }
                    }
                    catch
                    {
                    }

                    return true;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }

            // Rolls back to the state committed when the method started.
            paf.RejectChanges();
            return false;
        }

        /// <summary>
        /// Update group PAF entry.
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="userID"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool UpdateGroupPAFEntry(string deviceID, string userID, DataRow r)
        {
            // Sends one user row to the server; the row is first copied into a fresh PAF so that
            // only that row is sent, and success means only that the server returned something
            // non-null.
            PAF dsPaf = new PAF();

            // Unlike most methods, this one also rejects IDs that contain a single quote.
            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255) || (userID.IndexOf("'") != -1))
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            if ((deviceID == null) || (deviceID.Length == 0) || (deviceID.Length > 255))
            {
                errorStr = "DeviceIDArgumentError";
                return false;
            }

            if (r == null)
            {
                errorStr = "DataRowArgumentError";
                return false;
            }

            try
            {
                // Copying by ItemArray lets r come from any table whose columns are in the same
                // order as PAF's first table.
                DataRow newRow = dsPaf.Tables[0].NewRow();
                newRow.ItemArray = r.ItemArray;
                dsPaf.Tables[0].Rows.Add(newRow);
                dsPaf.AcceptChanges();

                Hashtable h = new Hashtable(4);
                h.Add("Category", "PAF");
                h.Add("DeviceID", deviceID);
                h.Add("UserID", userID);
                // The whole one-row dataset goes out as an XML string from GetXml under the key
                // PAFEntry.
                h.Add("PAFEntry", dsPaf.GetXml());

                byte[] b = maClient.EmbeddedMethod("UpdateGroupPAFEntry", maClient.UserID, h);
                // The reply's content is never read.
                if (b != null)
                {
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return false;
        }

        /// <summary>
        /// Get group PAF entry.
        /// </summary>
        /// <param name="deviceID"></param>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        /// <param name="dsPAF"></param>
        /// <returns></returns>
        private bool GetGroupPAFEntry(string deviceID, string userID, string password, PAF dsPAF)
        {
            // Fills the caller's dsPAF with the server's group entry for one user;
            // AuthenticateUserOnDevice and CreatePAFUserEntry call it when their own server call
            // returns null.
            PAF dsPAFile;

            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255) || (userID.IndexOf("'") != -1))
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            if ((deviceID == null) || (deviceID.Length == 0) || (deviceID.Length > 255))
            {
                errorStr = "DeviceIDArgumentError";
                return false;
            }

            if ((password == null) || (password.Length == 0) || (password.Length > 255))
            {
                errorStr = "PasswordArgumentError";
                return false;
            }

            if (dsPAF == null)
            {
                errorStr = "PAFArgumentError";
                return false;
            }

            try
            {
                DataRow r = null;
                // Modify the local PAF object.
                int i;
                // This match is exact and case-sensitive, unlike the ToLower comparison used by
                // the public authenticate and create methods.
                for (i = 0; i < dsPAF.Tables[0].Rows.Count; i++)
                {
                    r = dsPAF.Tables[0].Rows[i];
                    if (r["UserID"].ToString() == userID)
                        break;
                    r = null;
                }

                if (r == null)
                {
                    // When no row matches, i equals the old row count, which is the index of this
                    // new row, so Rows[i] below refers to it.
                    r = dsPAF.Tables[0].NewRow();
                    dsPAF.Tables[0].Rows.Add(r);
                }

                Hashtable h = new Hashtable(4);
                h.Add("Category", "PAF");
                h.Add("DeviceID", deviceID);
                h.Add("UserID", userID);
                h.Add("Password", password);

                byte[] b = maClient.EmbeddedMethod("GetGroupPAFEntry", maClient.UserID, h);
                if (b != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(b));
                    XmlTextReader reader = new XmlTextReader(sr);
                    dsPAFile = new PAF();
                    dsPAFile.ReadXml(reader);

                    // Transfer dsPAFile into dsPAF
                    foreach (DataColumn c in paf.Tables[0].Columns)
                        dsPAF.Tables[0].Rows[i][c.ColumnName] = dsPAFile.Tables[0].Rows[0][c.ColumnName];
                    dsPAF.AcceptChanges();

                    return true;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            // Rolls back dsPAF, which drops the placeholder row if it was added, and leaves the
            // instance's paf alone.
            dsPAF.RejectChanges();
            return false;
        }

        /// <summary>
        /// Get PAFile for Admin
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        private PAF GetPAFileForAdmin(string userID, string deviceID)
        {
            // Returns a new PAF parsed from the server's reply, or null on bad arguments, a null
            // reply or an error; it never changes paf.
            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            if ((deviceID == null) || (deviceID.Length == 0) || (deviceID.Length > 255))
            {
                errorStr = "DeviceIDArgumentError";
                return null;
            }

            try
            {
                Hashtable h = new Hashtable(3);
                h.Add("Category", "PAF");
                h.Add("DeviceID", deviceID);
                h.Add("UserID", userID);

                byte[] b = maClient.EmbeddedMethod("GetPAFileForAdmin", maClient.UserID, h);
                if (b != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(b));
                    XmlTextReader reader = new XmlTextReader(sr);
                    PAF dsPAFile = new PAF();
                    dsPAFile.ReadXml(reader);
                    return dsPAFile;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return null;
        }

        /// <summary>
        /// Replaces paf with the server's file for this device; on a null reply or an error, the
        /// old paf is kept and ErrorStr is not cleared.
        /// </summary>
        public bool GetPAFileForClient()
        {
            try
            {
                Hashtable h = new Hashtable(2);
                h.Add("Category", "PAF");
                h.Add("DeviceID", maClient.DeviceID);

                byte[] b = maClient.EmbeddedMethod("GetPAFileForDevice", maClient.UserID, h);
                if (b != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(b));
                    XmlTextReader reader = new XmlTextReader(sr);
                    // A new dataset is assigned instead of merging, so rows that existed only on
                    // this device are dropped, and any row reference taken earlier goes stale.
                    paf = new PAF();
                    paf.ReadXml(reader);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return false;
        }

        /// <summary>
        /// Get PAFile for device.
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        private PAF GetPAFileForDevice(string deviceID)
        {
            // Fetches the device's file and makes sure it contains a row whose UserID equals the
            // device ID, adding one with default values if needed; the resulting PAF is returned,
            // and paf is not changed.
            if ((deviceID == null) || (deviceID.Length == 0) || (deviceID.Length > 255))
            {
                errorStr = "DeviceIDArgumentError";
                return null;
            }

            try
            {
                Hashtable h = new Hashtable(2);
                h.Add("Category", "PAF");
                h.Add("DeviceID", deviceID);

                byte[] b = maClient.EmbeddedMethod("GetPAFileForDevice", maClient.UserID, h);
                if (b != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(b));
                    XmlTextReader reader = new XmlTextReader(sr);
                    PAF dsPaf = new PAF();
                    dsPaf.ReadXml(reader);

                    // Find the device entry.
                    int i;
                    DataRow r = null;
                    for (i = 0; i < dsPaf.Tables[0].Rows.Count; i++)
                    {
                        r = dsPaf.Tables[0].Rows[i];
                        // The comparison is exact and case-sensitive.
                        if (r["UserID"].ToString() == deviceID)
                            break;
                        r = null;
                    }

                    if (r == null)
                    {
                        // Fills every column used elsewhere in this class, with one-byte arrays,
                        // empty strings and current UTC times, so later reads of these columns
                        // find values and not DBNull; the row is added but not committed.
                        r = dsPaf.Tables[0].NewRow();
                        r["UserID"] = deviceID;
                        r["EDSecretKey"] = new byte[1];
                        r["PasswordTimeout"] = DateTime.UtcNow;
                        r["TableSpecialValue"] = new byte[1];
                        r["LoginTimeStamp"] = DateTime.UtcNow;
                        r["UserType"] = 2;
                        r["EX9dot9DESKey"] = new byte[1];
                        r["NextX9Dot9Challenge"] = "";
                        r["EDResetKey"] = new byte[1];
                        r["ResetChallenge"] = "";
                        r["ResetDESKey"] = new byte[1];
                        r["UserFileFolderKey"] = new byte[1];
                        r["GroupFileFolderKey"] = new byte[1];
                        r["ModTimeStamp"] = DateTime.UtcNow;
                        dsPaf.Tables[0].Rows.Add(r);
                    }

                    return dsPaf;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return null;
        }

        /// <summary>
        /// Retrieve DEK from PAF.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public byte[] RetrieveDEKFromPAF(string userID, string password, DataRow r)
        {
            // Unwraps the stored DEK with a key derived from user ID and password, and then proves
            // it is right by checking the row's TableSpecialValue against Hash("Success").
            CydaNiaCrypto token;
            UTF8Encoding utf8 = new UTF8Encoding();

            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            if ((password == null) || (password.Length == 0) || (password.Length > 255))
            {
                errorStr = "PasswordArgumentError";
                return null;
            }

            if (r == null)
            {
                errorStr = "DataRowArgumentError";
                return null;
            }

            try
            {
                // Retrieve DEK from PAF.
                token = new CydaNiaCrypto(maClient);

                byte[] userBytes = utf8.GetBytes(userID);
                byte[] passwordBytes = utf8.GetBytes(password);
                // The key input is the UTF-8 user ID followed by the UTF-8 password, with nothing
                // between them: user "ab" and password "cd" give the 4 bytes 61 62 63 64 before
                // hashing.
                byte[] keyBytes = new byte[userBytes.Length + passwordBytes.Length];
                Array.Copy(userBytes, 0, keyBytes, 0, userBytes.Length);
                Array.Copy(passwordBytes, 0, keyBytes, userBytes.Length, passwordBytes.Length);

                // The hash of the joined bytes is used as the decryption key for EDSecretKey.
                token.Key = token.Hash(keyBytes);
                token.EncryptedData = (byte[])r["EDSecretKey"];
                byte[] dek = token.Decrypt();
                // An empty or null result means the password-derived key failed, and ErrorStr is
                // set to "DEKError".
                if ((dek == null) || (dek.Length == 0))
                {
                    errorStr = "DEKError";
                    return null;
                }

                token.EncryptedData = (byte[])r["TableSpecialValue"];
                // The second decryption uses the recovered DEK itself as the key, so it checks the
                // DEK, not the password.
                token.Key = dek;
                byte[] hash = token.Decrypt();

                byte[] checkHash = token.Hash(Encoding.ASCII.GetBytes("Success"));
                // Compares byte by byte for the full length of checkHash; the first difference
                // ends the method with "SpecialValueMismatch".
                for (int i = 0; i < checkHash.Length; i++)
                    if (checkHash[i] != hash[i])
                    {
                        errorStr = "SpecialValueMismatch";
                        return null;
                    }

                return dek;
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return null;
        }

        /// <summary>
        /// Encrypt DEK.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        /// <param name="dekKey"></param>
        /// <returns></returns>
        public bool EncryptDEK(string userID, string password, byte[] dekKey)
        {
            // Does the reverse of RetrieveDEKFromPAF for EDSecretKey: it encrypts dekKey under the
            // hash of user ID plus password, stores the result in the user's row and pushes the
            // row to the server.
            UTF8Encoding utf8 = new UTF8Encoding();

            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            if ((password == null) || (password.Length == 0) || (password.Length > 255))
            {
                errorStr = "PasswordArgumentError";
                return false;
            }

            if ((dekKey == null) || (dekKey.Length == 0))
            {
                errorStr = "DEKArgumentError";
                return false;
            }

            try
            {
                // Store DEK in PAF.
                CydaNiaCrypto token = new CydaNiaCrypto(maClient);
                token.Data = dekKey;

                byte[] userBytes = utf8.GetBytes(userID);
                byte[] passwordBytes = utf8.GetBytes(password);
                // Builds the key exactly as RetrieveDEKFromPAF does, so a DEK stored here can be
                // read back with the same user ID and password.
                byte[] keyBytes = new byte[userBytes.Length + passwordBytes.Length];
                Array.Copy(userBytes, 0, keyBytes, 0, userBytes.Length);
                Array.Copy(passwordBytes, 0, keyBytes, userBytes.Length, passwordBytes.Length);

                token.Key = token.Hash(keyBytes);
                byte[] encData = token.Encrypt();

                string filter = "UserID = '" + userID.Replace("'", "''") + "'";
                DataRow[] rows = paf.Tables[0].Select(filter);
                if ((rows != null) && (rows.Length > 0))
                {
                    // Only EDSecretKey is written; TableSpecialValue is left as it is, so the
                    // later check in RetrieveDEKFromPAF passes only if it was made with this same
                    // DEK.
                    rows[0]["EDSecretKey"] = encData;
                    paf.AcceptChanges();
                    // The result of the server update is ignored, so true is returned once the
                    // local row has been written and committed.
                    UpdateGroupPAFEntry(maClient.DeviceID, userID, rows[0]);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return false;
        }

        /// <summary>
        /// Determines if domain is authenticated
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        /// <param name="domain"></param>
        /// <returns></returns>
        public bool IsDomainAuthenticated(string userID, string password, string domain)
        {
            // Asks the server to check user, password and domain; true only when the reply, read
            // as UTF-16, is exactly "Success".
            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            if ((password == null) || (password.Length == 0) || (password.Length > 255))
            {
                errorStr = "PasswordArgumentError";
                return false;
            }

            try
            {
                Hashtable h = new Hashtable(4);
                h.Add("Category", "PAF");
                h.Add("UserID", userID);
                h.Add("Password", password);

                // Only null is turned into an empty string; an empty domain is passed on as it is.
                if (domain == null)
                    h.Add("Domain", "");
                else
                    h.Add("Domain", domain);

                byte[] b = maClient.EmbeddedMethod("IsDomainAuthenticated", maClient.UserID, h);
                if ((b != null) && (Encoding.Unicode.GetString(b) == "Success"))
                    return true;
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return false;
        }

        /// <summary>
        /// Determines if clients authenticated or not.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public byte[] IsAuthenticated(string userID, string password)
        {
            // Offline login: finds the user's row, gets the DEK through RetrieveDEKFromPAF,
            // records the time of access and returns the DEK, or null with ErrorStr set.
            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            if ((password == null) || (password.Length == 0) || (password.Length > 255))
            {
                errorStr = "PasswordArgumentError";
                return null;
            }

            try
            {
                string filter = "UserID = '" + userID.Replace("'", "''") + "'";
                DataRow[] rows = paf.Tables[0].Select(filter);
                if ((rows != null) && (rows.Length > 0))
                {
                    byte[] dek = RetrieveDEKFromPAF(userID, password, rows[0]);
                    // RetrieveDEKFromPAF has already set ErrorStr, so it is passed back unchanged.
                    if (dek == null)
                        return null;

                    // The new timestamp is committed at once, so it stays even if the caller does
                    // nothing more.
                    rows[0]["ModTimeStamp"] = DateTime.UtcNow;
                    paf.AcceptChanges();
                    return dek;
                }
                errorStr = "NoSuchUser";
                // Nothing has been edited at this point, so this only drops edits that were still
                // pending from before.
                paf.RejectChanges();
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return null;
        }

        /// <summary>
        /// One-time-response login: the DEK is wrapped under a key derived from user ID plus the
        /// current token response. After unwrapping and checking it, the method makes a new
        /// challenge, works out the response to it, and wraps the DEK again under that next
        /// response, so each response opens the row only once.
        /// </summary>
        public byte[] IsX99Authenticated(string userID, string response)
        {
            CydaNiaCrypto token;
            UTF8Encoding utf8 = new UTF8Encoding();

            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            if ((response == null) || (response.Length == 0))
            {
                errorStr = "ResponseArgumentError";
                return null;
            }

            try
            {
                // Verify the input.
                string filter = "UserID = '" + userID.Replace("'", "''") + "'";
                DataRow[] rows = paf.Tables[0].Select(filter);
                if ((rows != null) && (rows.Length > 0))
                {
                    // Display to hex converts all 'D' to 'P', and 'B' to 'H', so do the reverse here.
                    response = response.ToUpper();
                    response = response.Replace("P", "D");
                    response = response.Replace("H", "B");
                    byte[] responseArray = utf8.GetBytes(response);

                    token = new CydaNiaCrypto(this);

                    byte[] userBytes = utf8.GetBytes(userID);
                    byte[] responseBytes = responseArray;
                    byte[] keyBytes = new byte[userBytes.Length + responseBytes.Length];
                    Array.Copy(userBytes, 0, keyBytes, 0, userBytes.Length);
                    Array.Copy(responseBytes, 0, keyBytes, userBytes.Length, responseBytes.Length);

                    // The user ID is joined to the normalized response the same way a password is
                    // joined in RetrieveDEKFromPAF.
                    token.Key = token.Hash(keyBytes);
                    token.EncryptedData = (byte[])rows[0]["EDSecretKey"];
                    byte[] dek = token.Decrypt();
                    if ((dek == null) || (dek.Length == 0))
                    {
                        // This path reports "PasswordArgumentError", not a response-specific code.
                        errorStr = "PasswordArgumentError";
                        return null;
                    }

                    token.EncryptedData = (byte[])rows[0]["TableSpecialValue"];
                    token.Key = dek;
                    byte[] hash = token.Decrypt();

                    byte[] checkHash = token.Hash(Encoding.ASCII.GetBytes("Success"));
                    // A mismatch returns null without setting ErrorStr and without rollback;
                    // nothing has changed yet at this point.
                    for (int i = 0; i < checkHash.Length; i++)
                        if (checkHash[i] != hash[i])
                            return null;

                    // token.Key is still the DEK from above, so EX9dot9DESKey is unwrapped with
                    // the DEK.
                    token.EncryptedData = (byte[])rows[0]["EX9dot9DESKey"];
                    byte[] des = token.Decrypt();

                    byte[] challenge = X9Dot9Class.GetChallenge();
                    // The expected response to the new challenge is computed here on the device
                    // from the DES key; it is used as raw bytes, not as text.
                    responseArray = X9Dot9Class.GetResponse(des, challenge);

                    // The plaintext for the new wrap is the same DEK; only the key that wraps it
                    // changes.
                    token.Data = dek;

                    userBytes = utf8.GetBytes(userID);
                    responseBytes = responseArray;
                    keyBytes = new byte[userBytes.Length + responseBytes.Length];
                    Array.Copy(userBytes, 0, keyBytes, 0, userBytes.Length);
                    Array.Copy(responseBytes, 0, keyBytes, userBytes.Length, responseBytes.Length);

                    token.Key = token.Hash(keyBytes);
                    rows[0]["EDSecretKey"] = token.Encrypt();
                    // Stores the challenge in display form, so the user can read it and enter it
                    // into the token for the next login.
                    rows[0]["NextX9Dot9Challenge"] = X9Dot9Class.GetDisplayChallenge(challenge);
                    rows[0]["ModTimeStamp"] = DateTime.UtcNow;
                    paf.AcceptChanges();

                    // When offline, the new wrap stays only in the local table until it is pushed
                    // later.
                    if (maClient.Connected)
                        UpdateGroupPAFEntry(maClient.DeviceID, userID, rows[0]);

                    return dek;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            // Reached on a missing user or an exception; it drops any uncommitted edits to the
            // row.
            paf.RejectChanges();
            return null;
        }

        /// <summary>
        /// Same challenge and response steps as IsX99Authenticated, but on the reset columns:
        /// EDResetKey, ResetChallenge and ResetDESKey. It returns the unwrapped reset key instead
        /// of the DEK.
        /// </summary>
        public byte[] IsResetAuthenticated(string userID, string response)
        {
            CydaNiaCrypto token;
            UTF8Encoding utf8 = new UTF8Encoding();

            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            if ((response == null) || (response.Length == 0))
            {
                errorStr = "ResponseArgumentError";
                return null;
            }

            try
            {
                // Verify the input.
                string filter = "UserID = '" + userID.Replace("'", "''") + "'";
                DataRow[] rows = paf.Tables[0].Select(filter);
                if ((rows != null) && (rows.Length > 0))
                {
                    // Display to hex converts all 'D' to 'P', and 'B' to 'H', so do the reverse here.
                    response = response.ToUpper();
                    response = response.Replace("P", "D");
                    response = response.Replace("H", "B");
                    byte[] responseArray = utf8.GetBytes(response);

                    token = new CydaNiaCrypto(this);

                    byte[] userBytes = utf8.GetBytes(userID);
                    byte[] responseBytes = responseArray;
                    byte[] keyBytes = new byte[userBytes.Length + responseBytes.Length];
                    Array.Copy(userBytes, 0, keyBytes, 0, userBytes.Length);
                    Array.Copy(responseBytes, 0, keyBytes, userBytes.Length, responseBytes.Length);

                    token.Key = token.Hash(keyBytes);
                    token.EncryptedData = (byte[])rows[0]["EDResetKey"];
                    byte[] key = token.Decrypt();
                    if ((key == null) || (key.Length == 0))
                    {
                        errorStr = "PasswordArgumentError";
                        return null;
                    }
                    // From here on, the reset key serves as the key both for the special-value
                    // check and for unwrapping ResetDESKey.
                    token.Key = key;
                    token.EncryptedData = (byte[])rows[0]["TableSpecialValue"];
                    byte[] hash = token.Decrypt();

                    byte[] checkHash = token.Hash(Encoding.ASCII.GetBytes("Success"));
                    // On a mismatch the method returns null with ErrorStr not set; nothing has
                    // been changed yet.
                    for (int i = 0; i < checkHash.Length; i++)
                        if (checkHash[i] != hash[i])
                            return null;

                    token.EncryptedData = (byte[])rows[0]["ResetDESKey"];
                    byte[] des = token.Decrypt();

                    byte[] challenge = X9Dot9Class.GetChallenge();
                    responseArray = X9Dot9Class.GetResponse(des, challenge);

                    // The reset key is wrapped again under the hash of user ID plus the response
                    // to the new challenge.
                    token.Data = key;

                    userBytes = utf8.GetBytes(userID);
                    responseBytes = responseArray;
                    keyBytes = new byte[userBytes.Length + responseBytes.Length];
                    Array.Copy(userBytes, 0, keyBytes, 0, userBytes.Length);
                    Array.Copy(responseBytes, 0, keyBytes, userBytes.Length, responseBytes.Length);

                    token.Key = token.Hash(keyBytes);
                    rows[0]["EDResetKey"] = token.Encrypt();
                    rows[0]["ResetChallenge"] = X9Dot9Class.GetDisplayChallenge(challenge);

                    // ResetDESKey is encrypted again under the unchanged reset key and written
                    // back.
                    token.Data = des;
                    token.Key = key;
                    rows[0]["ResetDESKey"] = token.Encrypt();
                    rows[0]["ModTimeStamp"] = DateTime.UtcNow;
                    paf.AcceptChanges();

                    // Unlike IsX99Authenticated, this also checks maClient for null before pushing
                    // the row to the server.
                    if ((maClient != null) && (maClient.Connected))
                        UpdateGroupPAFEntry(maClient.DeviceID, userID, rows[0]);

                    return key;
                }
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            paf.RejectChanges();
            return null;
        }

        /// <summary>
        /// Determines if one time password is available
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public bool IsOneTimePasswordAvailable(string userID)
        {
            // true means only that the server returned a non-null reply; its content is not looked
            // at.
            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            try
            {
                // Unlike the other account calls, this one sends no password, only device and
                // user.
                Hashtable h = new Hashtable(4);
                h.Add("Category", "PAF");
                h.Add("DeviceID", maClient.DeviceID);
                h.Add("UserID", userID);

                byte[] b = maClient.EmbeddedMethod("IsOneTimePasswordAvailable", maClient.UserID, h);
                if (b != null)
                    return true;
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return false;
        }

        /// <summary>
        /// Updates domain password
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="oldPassword"></param>
        /// <param name="newPassword"></param>
        /// <returns></returns>
        public bool UpdateDomainPassword(string userID, string oldPassword, string newPassword)
        {
            // Only the user ID is checked; both passwords go to the server as they are, even when
            // null. Success requires the UTF-16 reply to be exactly "Success".
            if ((userID == null) || (userID.Length == 0) || (userID.Length > 255))
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            try
            {
                Hashtable h = new Hashtable(4);
                h.Add("Category", "PAF");
                h.Add("UserID", userID);
                h.Add("OldPassword", oldPassword);
                h.Add("NewPassword", newPassword);

                byte[] b = maClient.EmbeddedMethod("UpdateDomainPassword", maClient.UserID, h);
                if ((b != null) && (Encoding.Unicode.GetString(b) == "Success"))
                    return true;
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return false;
        }

        /// <summary>
        /// PAF verify.
        /// </summary>
        public bool PAFVerify()
        {
            // Sends the whole local PAF as XML and, if the server answers, takes its dataset as
            // the new paf. It returns true even when the reply is null, and false only when an
            // exception is thrown.
            try
            {
                Hashtable h = new Hashtable(3);
                h.Add("Category", "PAF");
                // GetXml writes the data only, not the schema, so the server receives rows,
                // including pending changes.
                h.Add("OldPAF", paf.GetXml());
                h.Add("DeviceID", maClient.DeviceID);

                byte[] data = maClient.EmbeddedMethod("PAFVerify", maClient.UserID, h);
                if (data != null)
                {
                    StringReader sr = new StringReader(Encoding.Unicode.GetString(data));
                    XmlTextReader reader = new XmlTextReader(sr);
                    PAF dsPaf = new PAF();
                    dsPaf.ReadXml(reader);
                    // Replaces the working dataset outright; rows obtained earlier through
                    // GetRecord no longer belong to it.
                    paf = dsPaf;
                }
                else
                {
                    // A null reply leaves paf unchanged and is only printed, using the static
                    // MAClient.ErrorStr and not this instance's ErrorStr.
                    Console.WriteLine("PAFVerify returned null with errorstr: " + MAClient.ErrorStr);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                errorStr = ex.ToString();
            }
            return false;
        }
        #endregion
    }
}
