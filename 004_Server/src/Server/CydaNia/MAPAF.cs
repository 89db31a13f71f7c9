/*
 * Keeps a local PAF dataset of user entries for a device and keeps it in step with a server. Local
 * edits and lookups work on the first table by UserID. Server calls send a Hashtable to
 * maClient.EmbeddedMethod, decode the UTF-16 reply, pass it through
 * XMLDateTime.transformForReading, parse it into a new PAF and copy its first row into the local
 * one. Local logins hash the user ID plus a password or one-time response into a key that unwraps
 * EDSecretKey, then check the unwrapped key against TableSpecialValue. Most editing methods call
 * AcceptChanges first, so their RejectChanges on failure undoes only that call's edits.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.DirectoryServices;
using System.Data;

namespace CydaNia
{
    /// <summary>
    /// Each instance pairs one MAClient with one PAF dataset held in paf. The client supplies the
    /// device ID, the acting UserID and the transport. Most methods below read or replace that
    /// pair, and report failure through ErrorStr.
    /// </summary>
    public class MAPAF
    {
        /// <summary>
        /// Reads the input as two-character hex pairs, taking pair i from positions 2i and 2i+1:
        /// "0aFF" gives {0x0A, 0xFF}. The output length is input.Length / 2 with integer division,
        /// so a trailing odd character is ignored ("abc" yields one byte). A non-hex pair makes
        /// Convert.ToByte throw FormatException, and a null input throws before the loop.
        /// </summary>
        public byte[] HexStringToByteArray(string input)
        {
            byte[] outputBytes = (new byte[input.Length/2]);
            for (int i = 0; i < outputBytes.Length; i++)
            {
                outputBytes[i] = Convert.ToByte(input.Substring(2*i, 2), 16);
            }
            return outputBytes;
        }
        /// <summary>
        /// Starts from a freshly constructed PAF rather than a loaded one. GetPAFileForClient,
        /// PAFVerify or the CurrentPAF setter later replace it with populated data.
        /// </summary>
        public MAPAF(MAClient maClient)
        {
            this.maClient = maClient;
        	errorStr = string.Empty;
            paf = new PAF();
        }

        /// <summary>
        /// Keeps the caller's PAF reference rather than a copy. Row edits, AcceptChanges and
        /// RejectChanges made here are therefore visible to anyone else holding that dataset.
        /// </summary>
        public MAPAF(MAClient maClient, PAF paf)
        {
            this.maClient = maClient;
            errorStr = string.Empty;
            this.paf = paf;
        }

        /// <summary>
        /// Exposes the live dataset by reference, and setting it redirects every later lookup and
        /// edit. GetPAFileForClient and PAFVerify also reassign it, so a reference taken earlier
        /// can stop matching the one in use.
        /// </summary>
        public PAF CurrentPAF
        {
            get{return paf;}
            set{paf = value;}
        }


        /// <summary>
        /// Text of the last recorded failure: either a fixed code such as "UserIDArgumentError" or
        /// a full exception string. Only RemoveRecord and AddRecord clear it first. The other
        /// methods leave an older message in place when they fail without setting one, for example
        /// on a null server reply.
        /// </summary>
        public string ErrorStr
        {
            get
            {
                return errorStr;
            }
        }

        /// <summary>
        /// Reads through to the client at each call, so it always reports the same device identity
        /// that the requests below send.
        /// </summary>
        public string DeviceID
        {
            get
            {
                return maClient.DeviceID;
            }
        }

        /// <summary>
        /// Deletes the first row of the first table whose UserID matches and commits at once.
        /// AcceptChanges then drops the deleted row from the table instead of leaving it marked
        /// Deleted. Only the local dataset changes; nothing is sent to the server.
        /// </summary>
        public bool RemoveRecord(string userID)
        {
        	errorStr = string.Empty;
            try
            {
                // find the corresponding user in the PAF.
                string filter = "UserID = '"+userID.Replace("'", "''")+"'";
                // Apostrophes are doubled so they stay inside the quoted filter literal: "O'Hara"
                // becomes UserID = 'O''Hara'. A null userID throws at Replace, and the catch
                // stores the exception text in ErrorStr.
                DataRow[] rows = paf.Tables[0].Select(filter);

                if(rows != null && rows.Length > 0 )
                {
                    // delete the user.
                    rows[0].Delete();
                    paf.AcceptChanges();
                    return true;
                }
                else
                {
                    errorStr = "User does not exist.";
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Copies r's values by position through ItemArray into a new row of the first table; r may
        /// belong to another table. Its columns must therefore line up with the first table's. Too
        /// many values or a constraint violation is caught, reported through ErrorStr, and returns
        /// false.
        /// </summary>
        public bool AddRecord(DataRow r)
        {
        	errorStr = string.Empty;
            try
            {
                DataRow newRow = paf.Tables[0].NewRow();
                newRow.ItemArray = r.ItemArray;
                paf.Tables[0].Rows.Add(newRow);
                paf.AcceptChanges();
                return true;
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Returns the first row whose UserID matches, or null when none matches or the lookup
        /// throws. It leaves ErrorStr untouched, so a null here carries no reason. The returned row
        /// is live in paf, and edits to it change the dataset.
        /// </summary>
        public DataRow GetRecord(string userID)
        {
            try
            {
                DataRow[] rows = paf.Tables[0].Select("UserID='" + userID.Replace("'", "''") + "'");
                return rows == null ? null : (rows.Length == 0 ? null : rows[0]);
            }
            catch(Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Refreshes the local entry for userID from the server. It finds or appends the user's
        /// row, asks the server to authenticate userID and password for this device, and overwrites
        /// every column of that row with the first row of the reply. With no reply it falls back to
        /// GetGroupPAFEntry. Returns true only when a source yields at least one row; otherwise an
        /// appended row is removed again by RejectChanges.
        /// </summary>
        public bool AuthenticateUserOnDevice(string userID, string password)
        {
            PAF newPAF = null;
            // User IDs of 1 to 255 characters pass; the password is not checked here before being
            // sent.
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            try
            {
                // Committing first makes the current state the baseline, so the RejectChanges at
                // the end undoes only rows added or changed during this call.
                paf.AcceptChanges();
                DataRow existingUser = null;
                int index = 0;
                // The loop leaves index at the matching row, compared case-insensitively, or at
                // Rows.Count when none matches. In that case the row appended below lands exactly
                // at Rows[index], so the later copy writes into the right row either way. Example:
                // two rows and no match give index 2, and the new row becomes Rows[2].
                for (; index < paf.Tables[0].Rows.Count; index++)
                {
                    existingUser = paf.Tables[0].Rows[index];
                    if(existingUser["UserID"].ToString().ToLowerInvariant() == userID.ToLowerInvariant())
                    {
                        break;
                    }
                    existingUser = null;
                }
                // add the user.
                if( existingUser == null)
                {
                    existingUser = paf.Tables[0].NewRow();
                    paf.Tables[0].Rows.Add(existingUser);
                }

                // Every request in this class carries Category "PAF". The acting user,
                // maClient.UserID, is passed separately from the UserID named in the table.
                Hashtable h = new Hashtable(5);
                h.Add("Category", "PAF");
                h.Add("DeviceID", maClient.DeviceID);
                h.Add("UserID", userID);
                h.Add("Password", password);
                
                byte[] responseMsg = maClient.EmbeddedMethod("AuthenticateUserOnDevice", maClient.UserID, h);
                if(responseMsg != null)
                {
                    string responseXml = System.Text.Encoding.Unicode.GetString(responseMsg);
                    // When the local row already holds UserType "1", "2" or "3", each
                    // "<UserType>0" in the reply text is rewritten to that value before parsing,
                    // so the local type survives the refresh. Example: a local "2" turns
                    // "<UserType>0</UserType>" into "<UserType>2</UserType>". A freshly appended
                    // row has no UserType, its ToString is empty, and no rewrite happens.
                    if (existingUser["UserType"].ToString() == "1" ||
                        existingUser["UserType"].ToString() == "2" ||
                        existingUser["UserType"].ToString() == "3"
                       )
                    {
                        responseXml = responseXml.Replace("<UserType>0", "<UserType>"+existingUser["UserType"].ToString());
                    }
                    // Dates in the reply go through XMLDateTime.transformForReading before
                    // ReadXml, a step every reply parsed in this class gets.
                    responseXml = XMLDateTime.transformForReading(responseXml);
                    StringReader stringReader = new StringReader(responseXml);
                    XmlTextReader xr = new XmlTextReader(stringReader);
                    // A null XmlResolver stops the reader from fetching external resources named
                    // in the reply, such as a DTD.
                    xr.XmlResolver = null;
                    newPAF  = new PAF();
                    newPAF.ReadXml(xr);
                }
                else
                { 
                    newPAF = new PAF();
                    // Fallback when EmbeddedMethod returns null: GetGroupPAFEntry fills newPAF's
                    // first table itself. If its remote call fails, it rolls back the row it
                    // appended, so the row check below fails and this method returns false.
                    GetGroupPAFEntry(maClient.DeviceID, userID, password, newPAF);
                }
                if(newPAF != null && newPAF.Tables.Count > 0 && newPAF.Tables[0].Rows.Count > 0)
                {
                    // Columns are copied by name, driven by the local table's columns, so the
                    // reply must contain every local column. A missing one throws, and the catch
                    // leads to RejectChanges and false.
                    foreach (DataColumn dc in paf.Tables[0].Columns)
                    {
                        paf.Tables[0].Rows[index][dc.ColumnName] = newPAF.Tables[0].Rows[0][dc.ColumnName];
                    }
                    paf.AcceptChanges();

                    //Update extention db table
                    try
                    {
                        // Extention rows from the reply are appended after the existing local
                        // ones, not merged with them. Any failure here is swallowed, including a
                        // reply without an Extention table. The main row is already committed at
                        // that point, and the method still returns true.
                        if (newPAF.Tables.Count > 1 && newPAF.Tables["Extention"].Rows.Count > 0)
                        {
                            foreach (DataRow r in newPAF.Tables["Extention"].Rows)
                            {
                                DataRow newRow = paf.Tables["Extention"].NewRow();
                                newRow.ItemArray = r.ItemArray;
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
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            // Reached on any failure: undoes rows appended or edited since the AcceptChanges at
            // the top, including a row added for an unknown user.
            paf.RejectChanges();
            return false;
        }

        /// <summary>
        /// Follows the same flow as AuthenticateUserOnDevice, but calls the remote method
        /// CreatePAFUserEntry and adds a CheckOneTimePassword value of "true". The reply's UserType
        /// is taken as sent, with no local override. A null reply again falls back to
        /// GetGroupPAFEntry.
        /// </summary>
        public bool CreatePAFUserEntry(string userID, string password)
        {
            PAF newPAF = null;
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            try
            {
                paf.AcceptChanges();
                DataRow existingUser = null;
                int index = 0;
                // Same find-or-append rule as above: index ends at the match or at Rows.Count,
                // where the new row is then placed.
                for (; index < paf.Tables[0].Rows.Count; index++)
                {
                    existingUser = paf.Tables[0].Rows[index];
                    if(existingUser["UserID"].ToString().ToLowerInvariant() == userID.ToLowerInvariant())
                    {
                        break;
                    }
                    existingUser = null;
                }
                // add the user.
                if( existingUser == null)
                {
                    existingUser = paf.Tables[0].NewRow();
                    paf.Tables[0].Rows.Add(existingUser);
                }
                
                Hashtable h = new Hashtable(5);
                h.Add("Category", "PAF");
                h.Add("DeviceID", maClient.DeviceID);
                h.Add("UserID", userID);
                h.Add("Password", password);
                h.Add("CheckOneTimePassword", "true");

                byte[] responseMsg = maClient.EmbeddedMethod("CreatePAFUserEntry", maClient.UserID, h);
                if(responseMsg != null)
                {
                    string responseXml = System.Text.Encoding.Unicode.GetString(responseMsg);
                    responseXml = XMLDateTime.transformForReading(responseXml);
                    StringReader stringReader = new StringReader(responseXml);
                    XmlTextReader xr = new XmlTextReader(stringReader);
                    xr.XmlResolver = null;
                    newPAF  = new PAF();
                    newPAF.ReadXml(xr);
                }
                else
                {
                    newPAF = new PAF();
                    GetGroupPAFEntry(maClient.DeviceID, userID, password, newPAF);
                }
                // A reply whose first table has no rows ends in RejectChanges and false. ErrorStr
                // is left unchanged unless an exception was caught.
                if(newPAF != null && newPAF.Tables.Count > 0 && newPAF.Tables[0].Rows.Count > 0)
                {
                    foreach (DataColumn dc in paf.Tables[0].Columns)
                    {
                        paf.Tables[0].Rows[index][dc.ColumnName] = newPAF.Tables[0].Rows[0][dc.ColumnName];
                    }
                    paf.AcceptChanges();

                    //Update extention db table
                    try
                    {
                        if (newPAF.Tables.Count > 1 && newPAF.Tables["Extention"].Rows.Count > 0)
                        {
                            foreach (DataRow r in newPAF.Tables["Extention"].Rows)
                            {
                                DataRow newRow = paf.Tables["Extention"].NewRow();
                                newRow.ItemArray = r.ItemArray;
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
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            paf.RejectChanges();
            return false;
        }

        /// <summary>
        /// Asks the server for an entry that ties an existing local user to a device serial number.
        /// It then overwrites that user's row with the first reply row and appends any Extention
        /// rows. It never appends a user row: an unknown userID or a null reply skips to
        /// RejectChanges and false without setting ErrorStr.
        /// </summary>
        public bool CreateX99PAFEntry(string userID, string serialNumber)
        {
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            // Serial numbers must be 1 to 50 characters, a tighter bound than the 255 used for
            // IDs.
            if(serialNumber == null || serialNumber.Length == 0 || serialNumber.Length > 50)
            {
                errorStr = "SerialNumberArgumentError";
                return false;
            }
            try
            {
                paf.AcceptChanges();
                string filter = "UserID = '"+userID.Replace("'", "''")+"'";
                // The filter is quoted with doubled apostrophes as in RemoveRecord; if several
                // rows match, only rows[0] is updated.
                DataRow[] rows = paf.Tables[0].Select(filter);
                if(rows != null && rows.Length > 0 )
                {
                    Hashtable h = new Hashtable(4);
                    h.Add("Category", "PAF");
                    h.Add("DeviceID", maClient.DeviceID);
                    h.Add("UserID", userID);
                    h.Add("SerialNumber", serialNumber);
                    
                    byte[] responseMsg = maClient.EmbeddedMethod("CreateX99PAFEntry", maClient.UserID, h);
                    if(responseMsg != null)
                    {
                        string responseXml = System.Text.Encoding.Unicode.GetString(responseMsg);
                        responseXml = XMLDateTime.transformForReading(responseXml);
                        StringReader stringReader = new StringReader(responseXml);
                        XmlTextReader xr = new XmlTextReader(stringReader);
                        xr.XmlResolver = null;
                        PAF newPAF  = new PAF();
                        newPAF.ReadXml(xr);
                        // Unlike the create paths above, the reply's first table is not checked
                        // for rows first. An empty one makes Rows[0] throw, which is caught and
                        // rolled back.
                        foreach (DataColumn dc in paf.Tables[0].Columns)
                        {
                            rows[0][dc.ColumnName] = newPAF.Tables[0].Rows[0][dc.ColumnName];
                        }
                        paf.AcceptChanges();

                        //Update extention db table
                        try
                        {
                            if (newPAF.Tables.Count > 1 && newPAF.Tables["Extention"].Rows.Count > 0)
                            {
                                foreach (DataRow r in newPAF.Tables["Extention"].Rows)
                                {
                                    DataRow newRow = paf.Tables["Extention"].NewRow();
                                    newRow.ItemArray = r.ItemArray;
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
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            paf.RejectChanges();
            return false;
        }
        
        /// <summary>
        /// Creates or refreshes the entry for userID on this device through the server method
        /// CreatePAFDomainEntry, adding a Domain parameter. It follows AuthenticateUserOnDevice but
        /// also validates the password and has no GetGroupPAFEntry fallback.
        /// </summary>
        public bool CreatePAFDomainEntry(string userID, string password, string domain)
        {
            PAF newPAF = null;
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            if(password == null || password.Length == 0 || password.Length > 255)
            {
                errorStr = "PasswordArgumentError";
                return false;
            }

            try
            {
                paf.AcceptChanges();
                DataRow existingUser = null;
                int index = 0;
                for (; index < paf.Tables[0].Rows.Count; index++)
                {
                    existingUser = paf.Tables[0].Rows[index];
                    if(existingUser["UserID"].ToString().ToLowerInvariant() == userID.ToLowerInvariant())
                    {
                        break;
                    }
                    existingUser = null;
                }
                // add the user.
                if( existingUser == null)
                {
                    existingUser = paf.Tables[0].NewRow();
                    paf.Tables[0].Rows.Add(existingUser);
                }

                Hashtable h = new Hashtable(5);
                h.Add("Category", "PAF");
                h.Add("DeviceID", maClient.DeviceID);
                h.Add("UserID", userID);
                h.Add("Password", password);
                // Null and empty domains are both sent as the empty string, so the request always
                // carries a Domain key.
                if(domain == null || domain.Length == 0)
                {
                    h.Add("Domain", "");
                }
                else
                {
                    h.Add("Domain", domain);
                }


                byte[] responseMsg = maClient.EmbeddedMethod("CreatePAFDomainEntry", maClient.UserID, h);
                if(responseMsg != null)
                {
                    string responseXml = System.Text.Encoding.Unicode.GetString(responseMsg);
                    responseXml = XMLDateTime.transformForReading(responseXml);
                    StringReader stringReader = new StringReader(responseXml);
                    XmlTextReader xr = new XmlTextReader(stringReader);
                    xr.XmlResolver = null;
                    newPAF  = new PAF();
                    newPAF.ReadXml(xr);
                }
                else
                {
                    // The client's error text is copied and newPAF stays null, so the check below
                    // fails and the call ends in RejectChanges and false.
                    errorStr = MAClient.ErrorStr;
                }
                if(newPAF != null && newPAF.Tables.Count > 0 && newPAF.Tables[0].Rows.Count > 0)
                {
                    foreach (DataColumn dc in paf.Tables[0].Columns)
                    {
                        paf.Tables[0].Rows[index][dc.ColumnName] = newPAF.Tables[0].Rows[0][dc.ColumnName];
                    }
                    paf.AcceptChanges();

                    //Update extention db table
                    try
                    {
                        if (newPAF.Tables.Count > 1 && newPAF.Tables["Extention"].Rows.Count > 0)
                        {
                            foreach (DataRow r in newPAF.Tables["Extention"].Rows)
                            {
                                DataRow newRow = paf.Tables["Extention"].NewRow();
                                newRow.ItemArray = r.ItemArray;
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
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            paf.RejectChanges();
            return false;
        }

        /// <summary>
        /// Pushes one row to the server. r's values are copied by position into the first table of
        /// a new PAF, and that one-row dataset is sent as XML in PAFEntry. Any non-null reply
        /// counts as success and its content is ignored; the local paf is not touched.
        /// </summary>
        public bool UpdateGroupPAFEntry(string deviceID, string userID, DataRow r)
        {
            PAF pafToUpdate = new PAF();

            // Here an apostrophe anywhere in userID is rejected outright instead of being escaped
            // as in the Select filters.
            if(userID == null || userID.Length == 0 || userID.Length > 255 || userID.IndexOf("'") != -1 )
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            if(deviceID == null || deviceID.Length == 0 || deviceID.Length > 255 )
            {
                errorStr = "DeviceIDArgumentError";
                return false;
            }
            if(r == null)
            {
                errorStr = "DataRowArgumentError";
                return false;
            }

            try
            {
                DataRow newRow = pafToUpdate.Tables[0].NewRow();
                newRow.ItemArray = r.ItemArray;
                pafToUpdate.Tables[0].Rows.Add(newRow);
                pafToUpdate.AcceptChanges();

                Hashtable h = new Hashtable(4);
                h.Add("Category", "PAF");
                h.Add("DeviceID", deviceID);
                h.Add("UserID", userID);
                h.Add("PAFEntry", pafToUpdate.GetXml());
                
                byte[] responseMsg = maClient.EmbeddedMethod("UpdateGroupPAFEntry", maClient.UserID, h);
                if(responseMsg != null)
                {
                    return true;
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }
        /// <summary>
        /// Fills dsPAF rather than paf. It finds or appends the row for userID, asks the server for
        /// the group entry, and copies the first reply row into it. The UserID match is exact and
        /// case-sensitive, unlike the case-insensitive search in the public methods. Its callers
        /// ignore the returned bool and check dsPAF's rows instead.
        /// </summary>
        private bool GetGroupPAFEntry(string deviceID, string userID, string password, PAF dsPAF)
        {
            if(userID == null || userID.Length == 0 || userID.Length > 255 || userID.IndexOf("'") != -1 )
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            if(deviceID == null || deviceID.Length == 0 || deviceID.Length > 255 )
            {
                errorStr = "DeviceIDArgumentError";
                return false;
            }

            if(password == null || password.Length == 0 || password.Length > 255)
            {
                errorStr = "PasswordArgumentError";
                return false;
            }

            if(dsPAF == null)
            {
                errorStr = "PAFArgumentError";
                return false;
            }

            try
            {
                DataRow existingUser = null;
                int index = 0;
                // As in the public methods, index ends at the match or at Rows.Count, and the
                // appended row then sits at Rows[index].
                for (; index < dsPAF.Tables[0].Rows.Count; index++)
                {
                    existingUser = dsPAF.Tables[0].Rows[index];
                    if(existingUser["UserID"].ToString() == userID)
                    {
                        break;
                    }
                    existingUser = null;
                }
                // add the user.
                if( existingUser == null)
                {
                    existingUser = dsPAF.Tables[0].NewRow();
                    dsPAF.Tables[0].Rows.Add(existingUser);
                }

                Hashtable h = new Hashtable(4);
                h.Add("Category", "PAF");
                h.Add("DeviceID", deviceID);
                h.Add("UserID", userID);
                h.Add("Password", password);
                
                byte[] responseMsg = maClient.EmbeddedMethod("GetGroupPAFEntry", maClient.UserID, h);
                if(responseMsg != null)
                {
                    string responseXml = System.Text.Encoding.Unicode.GetString(responseMsg);
                    responseXml = XMLDateTime.transformForReading(responseXml);
                    StringReader stringReader = new StringReader(responseXml);
                    XmlTextReader xr = new XmlTextReader(stringReader);
                    xr.XmlResolver = null;
                    PAF newPAF  = new PAF();
                    newPAF.ReadXml(xr);
                    // Column names come from the instance's own paf while values go into dsPAF, so
                    // both tables must share those column names. A name missing from either
                    // throws, and the catch rolls dsPAF back.
                    foreach (DataColumn dc in paf.Tables[0].Columns)
                    {
                        dsPAF.Tables[0].Rows[index][dc.ColumnName] = newPAF.Tables[0].Rows[0][dc.ColumnName];
                    }
                    dsPAF.AcceptChanges();
                    return true;
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            // dsPAF was not committed before the row was appended, so this drops that row and any
            // other pending edits in dsPAF.
            dsPAF.RejectChanges();
            return false;

        }
        /// <summary>
        /// Sends userID and deviceID to the server method GetPAFileForAdmin and returns the parsed
        /// reply as a new dataset, leaving paf untouched. Returns null on bad arguments, a null
        /// reply or a parse error.
        /// </summary>
        private PAF GetPAFileForAdmin(string userID, string deviceID)
        {
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            if(deviceID == null || deviceID.Length == 0 || deviceID.Length > 255 )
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
                
                byte[] responseMsg = maClient.EmbeddedMethod("GetPAFileForAdmin", maClient.UserID, h);
                if(responseMsg != null)
                {
                    string responseXml = System.Text.Encoding.Unicode.GetString(responseMsg);
                    responseXml = XMLDateTime.transformForReading(responseXml);
                    StringReader stringReader = new StringReader(responseXml);
                    XmlTextReader xr = new XmlTextReader(stringReader);
                    xr.XmlResolver = null;
                    PAF newPAF  = new PAF();
                    newPAF.ReadXml(xr);
                    return newPAF;
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return null;
        }

        /// <summary>
        /// Loads the PAF for this client's device and replaces paf with it, discarding local edits
        /// the server does not have. A null reply returns false and leaves both paf and ErrorStr as
        /// they were. Because paf is replaced before ReadXml runs, a parse error leaves paf as the
        /// new, partly filled dataset.
        /// </summary>
        public bool GetPAFileForClient()
        {
            try
            {
                Hashtable h = new Hashtable(2);
                h.Add("Category", "PAF");
                h.Add("DeviceID", maClient.DeviceID);
                byte[] responseMsg = maClient.EmbeddedMethod("GetPAFileForDevice", maClient.UserID, h);
                if(responseMsg != null)
                {
                    string responseXml = System.Text.Encoding.Unicode.GetString(responseMsg);
                    responseXml = XMLDateTime.transformForReading(responseXml);
                    StringReader stringReader = new StringReader(responseXml);
                    XmlTextReader xr = new XmlTextReader(stringReader);
                    xr.XmlResolver = null;
                    paf  = new PAF();
                    paf.ReadXml(xr);
                    return true;
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }
        /// <summary>
        /// Makes the same remote call as GetPAFileForClient but for any deviceID, and returns the
        /// result instead of storing it. It also makes sure the first table has a row whose UserID
        /// equals deviceID, adding one with placeholder values when none exists.
        /// </summary>
        private PAF GetPAFileForDevice(string deviceID)
        {
            if(deviceID == null || deviceID.Length == 0 || deviceID.Length > 255 )
            {
                errorStr = "DeviceIDArgumentError";
                return null;
            }

            try
            {
                Hashtable h = new Hashtable(2);
                h.Add("Category", "PAF");
                h.Add("DeviceID", deviceID);
                
                byte[] responseMsg = maClient.EmbeddedMethod("GetPAFileForDevice", maClient.UserID, h);
                if(responseMsg != null)
                {
                    string responseXml = System.Text.Encoding.Unicode.GetString(responseMsg);
                    responseXml = XMLDateTime.transformForReading(responseXml);
                    StringReader stringReader = new StringReader(responseXml);
                    XmlTextReader xr = new XmlTextReader(stringReader);
                    xr.XmlResolver = null;
                    PAF newPAF  = new PAF();
                    newPAF.ReadXml(xr);
                    //Verify whether device entity exists. If not create one.
                    DataRow existingRow = null;
                    // The UserID match against deviceID is exact and case-sensitive.
                    for(int i =0; i < newPAF.Tables[0].Rows.Count; i++)
                    {
                        existingRow = newPAF.Tables[0].Rows[i];
                        if(existingRow["UserID"].ToString() == deviceID)
                        {
                            break;
                        }
                        existingRow = null;
                    }
                    // The added row gets one-byte arrays in the key columns, empty strings for the
                    // challenges, the current local time for the timestamps, and UserType 2. It is
                    // added without AcceptChanges, so it stays in the Added state in the returned
                    // dataset.
                    if(existingRow == null)
                    {
                        existingRow = newPAF.Tables[0].NewRow();
                        existingRow["UserID"] = deviceID;
                        existingRow["EDSecretKey"] = new byte[1];
                        existingRow["PasswordTimeout"] = System.DateTime.Now;
                        existingRow["TableSpecialValue"] = new byte[1];
                        existingRow["LoginTimeStamp"] = System.DateTime.Now;
                        existingRow["UserType"] = 2;
                        existingRow["EX9dot9DESKey"]= new byte[1];
                        existingRow["NextX9Dot9Challenge"] = "";
                        existingRow["EDResetKey"] = new byte[1];
                        existingRow["ResetChallenge"] = "";
                        existingRow["ResetDESKey"] = new byte[1];
                        existingRow["UserFileFolderKey"] = new byte[1];
                        existingRow["GroupFileFolderKey"] = new byte[1];
                        existingRow["ModTimeStamp"] = System.DateTime.Now;
                        newPAF.Tables[0].Rows.Add(existingRow);
                    }
                    return newPAF;
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return null;
        }

        /// <summary>
        /// Unwraps the data encryption key stored in row r. The key-encryption key is Hash(UTF-8
        /// userID followed by UTF-8 password) and decrypts EDSecretKey. The result then decrypts
        /// TableSpecialValue, which must begin with Hash of ASCII "Success". Only when every byte
        /// of that hash matches is the key returned; otherwise the result is null with a code in
        /// ErrorStr. It reads r and never changes it.
        /// </summary>
        public byte[] RetrieveDEKFromPAF(string userID, string password, DataRow r)
        {


            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();

            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            if(password == null || password.Length == 0 || password.Length > 255)
            {
                errorStr = "PasswordArgumentError";
                return null;
            }
            if(r == null)
            {
                errorStr = "DataRowArgumentError";
                return null;
            }

            try
            {
                CydaNiaCrypto mc = new CydaNiaCrypto(maClient);
                byte[] userIDbytes = utf8.GetBytes(userID);
                byte[] passwordbytes = utf8.GetBytes(password);
                // The two byte arrays are joined with no separator: userID "ab" and password "cd"
                // give the four bytes of "abcd". Splitting the same text differently, such as "a"
                // and "bcd", therefore yields the same key.
                byte[] buffer2encrypt = new byte[userIDbytes.Length+passwordbytes.Length];
                Array.Copy(userIDbytes, 0, buffer2encrypt, 0, userIDbytes.Length);
                Array.Copy(passwordbytes, 0, buffer2encrypt, userIDbytes.Length, passwordbytes.Length);
                mc.Key = mc.Hash(buffer2encrypt);
                mc.EncryptedData = (byte[])r["EDSecretKey"];
                byte[] encryptionKey = mc.Decrypt();
                if(encryptionKey == null || encryptionKey.Length == 0)
                {
                    errorStr = "DEKError";
                    return null;
                }
                mc.EncryptedData = (byte[])r["TableSpecialValue"];
                mc.Key = encryptionKey;
                byte[] decryptedSpecialValue = mc.Decrypt();
                byte[] computedSpecialValue = mc.Hash(System.Text.Encoding.ASCII.GetBytes("Success"));
                // The loop runs over the computed hash's length. A shorter or null decrypted value
                // throws, and the catch stores the exception text in ErrorStr instead of
                // "SpecialValueMismatch".
                for(int i =0;i< computedSpecialValue.Length; i++)
                {
                    if(computedSpecialValue[i]!= decryptedSpecialValue[i])
                    {
                        errorStr = "SpecialValueMismatch";
                        return null;
                    }
                }
                return encryptionKey;
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return null;
        }


        /// <summary>
        /// Wraps dekKey under Hash(userID bytes followed by password bytes), the same derivation
        /// RetrieveDEKFromPAF uses. It stores the result as the matching row's EDSecretKey,
        /// commits, and pushes the row with UpdateGroupPAFEntry. TableSpecialValue is left as is,
        /// so dekKey must be the key that encrypted it or later unwraps fail the check. Returns
        /// false when no row matches.
        /// </summary>
        public bool EncryptDEK(string userID, string password, byte[] dekKey)
        {
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            if(password == null || password.Length == 0 || password.Length > 255)
            {
                errorStr = "PasswordArgumentError";
                return false;
            }

            if(dekKey == null || dekKey.Length == 0)
            {
                errorStr = "DEKArgumentError";
                return false;
            }

            try
            {
                CydaNiaCrypto mc = new CydaNiaCrypto(maClient);
                mc.Data = dekKey;
                byte[] userIDbytes = utf8.GetBytes(userID);
                byte[] passwordbytes = utf8.GetBytes(password);
                byte[] buffer2encrypt = new byte[userIDbytes.Length+passwordbytes.Length];
                Array.Copy(userIDbytes, 0, buffer2encrypt, 0, userIDbytes.Length);
                Array.Copy(passwordbytes, 0, buffer2encrypt, userIDbytes.Length, passwordbytes.Length);
                mc.Key = mc.Hash(buffer2encrypt);
                byte[] encryptedDEK = mc.Encrypt();
                string filter = "UserID = '"+userID.Replace("'", "''")+"'";
                DataRow[] rows = paf.Tables[0].Select(filter);
                if(rows != null && rows.Length > 0)
                {
                    //update the dekKey with the corresponding row; ready for write()
                    rows[0]["EDSecretKey"] = encryptedDEK;
                    paf.AcceptChanges();
                    // Runs after AcceptChanges and its result is not checked, so the local change
                    // stands and true is returned even when the push fails.
                    UpdateGroupPAFEntry(maClient.DeviceID, userID, rows[0]);
                    return true;

                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }
        /// <summary>
        /// Asks the server to check userID and password against domain; no device ID is sent.
        /// Success requires the reply to decode as UTF-16 to exactly "Success". Any other text or a
        /// null reply gives false, with ErrorStr set only when an exception is caught.
        /// </summary>
        public bool IsDomainAuthenticated(string userID, string password, string domain)
        {
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return false;
            }

            if(password == null || password.Length == 0 || password.Length > 255)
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
                if(domain == null)
                { 
                    h.Add("Domain", "");
                }
                else
                {
                    h.Add("Domain", domain);
                }

                byte[] responseMsg = maClient.EmbeddedMethod("IsDomainAuthenticated", maClient.UserID, h);
                if(responseMsg != null && System.Text.Encoding.Unicode.GetString(responseMsg)=="Success")
                {
                    return true;
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }
            
        /// <summary>
        /// Local password login with no server call. It looks up userID in paf and unwraps the data
        /// key with RetrieveDEKFromPAF. On success it stamps ModTimeStamp and commits. It returns
        /// the data key, or null with the reason left in ErrorStr by the lookup or by
        /// RetrieveDEKFromPAF.
        /// </summary>
        public byte[] IsAuthenticated(string userID, string password)
        {
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            if(password == null || password.Length == 0 || password.Length > 255)
            {
                errorStr = "PasswordArgumentError";
                return null;
            }

            try
            {
                string filter = "UserID = '"+userID.Replace("'", "''")+"'";
                DataRow[] rows = paf.Tables[0].Select(filter);
                if(rows != null && rows.Length > 0 )
                {
                    byte[] k;
                    k = RetrieveDEKFromPAF(userID, password, rows[0]);
                    if (k == null)
                    {                        
                        return null;
                    }

                    // Stamped only after a successful unwrap, so failed attempts leave
                    // ModTimeStamp unchanged.
                    rows[0]["ModTimeStamp"] = System.DateTime.Now;;
                    paf.AcceptChanges();
                    return k;                    
                }
                else
                {
                    errorStr = "NoSuchUser";
                }
                // Reached only when no row matched, so this call has nothing to undo. Pending
                // edits made elsewhere since the last AcceptChanges are discarded as well.
                paf.RejectChanges();
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return null;
        }

        /// <summary>
        /// One-time response login. The typed response is normalised, joined to userID and hashed
        /// into the key that unwraps EDSecretKey, and the data key is checked against
        /// TableSpecialValue. The key is then rotated: a new challenge is drawn, its expected
        /// response is computed from EX9dot9DESKey, and the data key is re-wrapped under
        /// Hash(userID + that response). The next login must answer the challenge stored in
        /// NextX9Dot9Challenge.
        /// </summary>
        public byte[] IsX99Authenticated(string userID, string response)
        {
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            if(response == null || response.Length == 0)
            {
                errorStr = "ResponseArgumentError";
                return null;
            }

            try
            {
                string filter = "UserID = '"+userID.Replace("'", "''")+"'";
                DataRow[] rows = paf.Tables[0].Select(filter);
                if(rows != null && rows.Length > 0)
                {
                    // The response is upper-cased, then P becomes D and H becomes B, so "ap1h" is
                    // hashed as "AD1B".
                    response = response.ToUpperInvariant().Replace("P", "D").Replace("H", "B");
                    byte[] responsebytes = utf8.GetBytes(response);
                    // The crypto helper is built from this MAPAF instance here, while
                    // RetrieveDEKFromPAF and EncryptDEK pass maClient.
                    CydaNiaCrypto mc = new CydaNiaCrypto(this);
                    byte[] userIDbytes = utf8.GetBytes(userID);
                    byte[] buffer2encrypt = new byte[userIDbytes.Length+responsebytes.Length];
                    Array.Copy(userIDbytes, 0, buffer2encrypt, 0, userIDbytes.Length);
                    Array.Copy(responsebytes, 0, buffer2encrypt, userIDbytes.Length, responsebytes.Length);
                    mc.Key = mc.Hash(buffer2encrypt);
                    mc.EncryptedData = (byte[])rows[0]["EDSecretKey"];
                    byte[] k = mc.Decrypt();
                    // A failed first unwrap is reported as "PasswordArgumentError". A failed
                    // special-value check below returns null without setting ErrorStr, and no row
                    // edit has happened yet.
                    if(k == null || k.Length == 0)
                    {
                        errorStr = "PasswordArgumentError";
                        return null;
                    }
                    mc.EncryptedData = (byte[])rows[0]["TableSpecialValue"];
                    mc.Key = k;
                    byte[] decryptedSpecialValue = mc.Decrypt();
                    byte[] computedSpecialValue = mc.Hash(System.Text.Encoding.ASCII.GetBytes("Success"));
                    for(int i =0;i< computedSpecialValue.Length; i++)
                    {
                        if(computedSpecialValue[i]!= decryptedSpecialValue[i])
                        {
                            // the password doesn't decrypt the table Special Value.
                            return null;
                        }
                    }
                    // mc.Key still holds the data key k, so EX9dot9DESKey is decrypted with it.
                    // That key material and the fresh challenge produce the response the next
                    // login must present.
                    mc.EncryptedData = (byte[])rows[0]["EX9dot9DESKey"];
                    byte[] decryptedX9Dot9DESKeyData = mc.Decrypt();
                    byte[] challenge = X9Dot9Class.GetChallenge();
                    responsebytes = X9Dot9Class.GetResponse(decryptedX9Dot9DESKeyData, challenge);
                    mc.Data = k;
                    userIDbytes = utf8.GetBytes(userID);
                    buffer2encrypt = new byte[userIDbytes.Length+responsebytes.Length];
                    Array.Copy(userIDbytes, 0, buffer2encrypt, 0, userIDbytes.Length);
                    Array.Copy(responsebytes, 0, buffer2encrypt, userIDbytes.Length, responsebytes.Length);
                    mc.Key = mc.Hash(buffer2encrypt);
                    // EDSecretKey now holds k wrapped for the new challenge's response instead of
                    // the one just used, and NextX9Dot9Challenge gets the challenge's display
                    // form.
                    rows[0]["EDSecretKey"] = mc.Encrypt();
                    rows[0]["NextX9Dot9Challenge"] = X9Dot9Class.GetDisplayChallenge(challenge);
                    rows[0]["ModTimeStamp"] = System.DateTime.Now;
                    paf.AcceptChanges();
                    // The rotated row is committed locally first and pushed only while the client
                    // is connected, so a disconnected device keeps the rotation only locally. The
                    // push result is not checked.
                    if(maClient.Connected)
                    {
                        UpdateGroupPAFEntry(maClient.DeviceID, userID, rows[0]);
                    }
                    return k;
                    
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            // Reached when no row matches or a step throws. It discards row edits made before the
            // exception, such as an EDSecretKey already replaced.
            paf.RejectChanges();
            return null;
        }

        /// <summary>
        /// Performs the same rotation as IsX99Authenticated, but on the reset columns. The response
        /// unwraps EDResetKey, the next response is derived from ResetDESKey, and the new challenge
        /// goes into ResetChallenge. The data key k is re-wrapped into EDResetKey, and ResetDESKey
        /// is re-encrypted with k. The row is pushed only when maClient is set and connected.
        /// </summary>
        public byte[] IsResetAuthenticated(string userID, string response)
        {
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            if(response == null || response.Length == 0)
            {
                errorStr = "ResponseArgumentError";
                return null;
            }

            try
            {
                string filter = "UserID = '"+userID.Replace("'", "''")+"'";
                DataRow[] rows = paf.Tables[0].Select(filter);
                if(rows != null && rows.Length > 0)
                {
                    response = response.ToUpperInvariant().Replace("P", "D").Replace("H", "B");
                    byte[] responsebytes = utf8.GetBytes(response);
                    CydaNiaCrypto mc = new CydaNiaCrypto(this);
                    byte[] userIDbytes = utf8.GetBytes(userID);
                    byte[] buffer2encrypt = new byte[userIDbytes.Length+responsebytes.Length];
                    Array.Copy(userIDbytes, 0, buffer2encrypt, 0, userIDbytes.Length);
                    Array.Copy(responsebytes, 0, buffer2encrypt, userIDbytes.Length, responsebytes.Length);
                    mc.Key = mc.Hash(buffer2encrypt);
                    mc.EncryptedData = (byte[])rows[0]["EDResetKey"];
                    byte[] k = mc.Decrypt();
                    if(k == null || k.Length == 0)
                    {
                        errorStr = "PasswordArgumentError";
                        return null;
                    }
                    mc.Key = k;
                    mc.EncryptedData = (byte[])rows[0]["TableSpecialValue"];
                    byte[] decryptedSpecialValue = mc.Decrypt();
                    byte[] computedSpecialValue = mc.Hash(System.Text.Encoding.ASCII.GetBytes("Success"));
                    for(int i =0;i< computedSpecialValue.Length; i++)
                    {
                        if(computedSpecialValue[i]!= decryptedSpecialValue[i])
                        {
                            // the password doesn't decrypt the table Special Value.
                            return null;
                        }
                    }
                    mc.EncryptedData = (byte[])rows[0]["ResetDESKey"];
                    byte[] decryptedDESKeyData = mc.Decrypt();
                    byte[] challenge = X9Dot9Class.GetChallenge();
                    responsebytes = X9Dot9Class.GetResponse(decryptedDESKeyData, challenge);
                    mc.Data = k;
                    userIDbytes = utf8.GetBytes(userID);
                    buffer2encrypt = new byte[userIDbytes.Length+responsebytes.Length];
                    Array.Copy(userIDbytes, 0, buffer2encrypt, 0, userIDbytes.Length);
                    Array.Copy(responsebytes, 0, buffer2encrypt, userIDbytes.Length, responsebytes.Length);
                    mc.Key = mc.Hash(buffer2encrypt);
                    rows[0]["EDResetKey"] = mc.Encrypt();
                    rows[0]["ResetChallenge"] = X9Dot9Class.GetDisplayChallenge(challenge);
                    // Both mc.Data and mc.Key are reassigned because the previous Encrypt left
                    // them holding k and the response-derived key; ResetDESKey must be encrypted
                    // under k.
                    mc.Data = decryptedDESKeyData;
                    mc.Key = k;
                    rows[0]["ResetDESKey"] = mc.Encrypt();
                    rows[0]["ModTimeStamp"] = System.DateTime.Now;
                    paf.AcceptChanges();
                    if(maClient != null && maClient.Connected)
                    {
                        UpdateGroupPAFEntry(maClient.DeviceID, userID, rows[0]);
                    }
                    return k;
                    
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            paf.RejectChanges();
            return null;
        }

        /// <summary>
        /// Sends userID and this device's ID to the server. Any non-null reply returns true
        /// whatever its content. A null reply returns false without setting ErrorStr.
        /// </summary>
        public bool IsOneTimePasswordAvailable(string userID)
        {
            if(userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return false;
            }
            try
            {
                Hashtable h = new Hashtable(4);
                h.Add("Category", "PAF");
                h.Add("DeviceID", maClient.DeviceID);
                h.Add("UserID", userID);
                
                byte[] responseMsg = maClient.EmbeddedMethod("IsOneTimePasswordAvailable", maClient.UserID, h);
                if(responseMsg != null)
                {
                    return true;
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Asks the server to change userID's domain password. Only userID is validated, so null or
        /// empty passwords are sent as given. Returns true only when the reply decodes to
        /// "Success". A null reply copies MAClient.ErrorStr, while other reply text returns false
        /// and leaves ErrorStr unchanged.
        /// </summary>
        public bool UpdateDomainPassword(string userID, string oldPassword, string newPassword)
        {
            if(userID == null || userID.Length == 0 || userID.Length > 255)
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

                byte[] responseMsg = maClient.EmbeddedMethod("UpdateDomainPassword", maClient.UserID, h);
                if(responseMsg != null)
                {
                    if(System.Text.Encoding.Unicode.GetString(responseMsg) == "Success")
                    {
                        return true;
                    }
                }
                else
                {
                    errorStr = MAClient.ErrorStr;
                }
            }
            catch(Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }

        /// <summary>
        /// Sends the current paf as XML, after XMLDateTime.transformForWriting, and replaces paf
        /// with the dataset the server returns. A null reply only writes a console message and
        /// still returns true. False comes only from an exception; since paf is assigned after
        /// ReadXml, a parse error keeps the old dataset.
        /// </summary>
        public bool PAFVerify()
        {
            try
            {
                Hashtable h = new Hashtable(3);
                h.Add("Category", "PAF");
                h.Add("OldPAF", XMLDateTime.transformForWriting(paf.GetXml()));
                h.Add("DeviceID", maClient.DeviceID);

                byte[] responseMsg = maClient.EmbeddedMethod("PAFVerify", maClient.UserID, h);
                if (responseMsg != null)
                {
                    string responseXml = System.Text.Encoding.Unicode.GetString(responseMsg);
                    responseXml = XMLDateTime.transformForReading(responseXml);
                    StringReader stringReader = new StringReader(responseXml);
                    XmlTextReader xr = new XmlTextReader(stringReader);
                    xr.XmlResolver = null;
                    PAF newPAF = new PAF();
                    newPAF.ReadXml(xr);
                    paf = newPAF;
                }
                else
                {
                    Console.WriteLine("PAFVerify returned null with errorstr: " + MAClient.ErrorStr);
                }
                return true;
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }
            return false;
        }
        /// <summary>
        /// Public and assignable after construction. Every server call and the DeviceID property
        /// read it at call time.
        /// </summary>
        public MAClient maClient;

        /// <summary>
        /// Backing text for ErrorStr, overwritten by whichever method last recorded a failure.
        /// </summary>
        string errorStr;
        /// <summary>
        /// Local dataset whose first table holds user rows looked up by UserID, alongside an
        /// Extention table. GetPAFileForClient, PAFVerify and CurrentPAF replace it wholesale.
        /// </summary>
        PAF paf;
    }
}
