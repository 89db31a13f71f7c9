/*
 * Downloads a service pack from the server through MAClient.EmbeddedMethod: FindNextVersion asks
 * which pack follows the versions already applied, and an upload method then fetches that pack as
 * numbered base64 blocks and writes them to Name.exe in a given folder. Block 0 is fetched and
 * written on the caller's thread. RetrieveFileThread then requests blocks 1, 2 and onward until
 * the server returns nothing; UploadServicePackSync runs it inline and UploadServicePack runs it
 * on a new thread. The blockCounter, servicePackIndex, fs and writerFS fields carry state from the
 * start method into that loop, and errorStr and the three events report the outcome.
 */
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using System;
using System.Xml;

namespace CydaNia
{
	public class MAServicePack
	{
		public delegate void UploadCompleteHandler();
		public delegate void UploadPendingHandler(int blockCount);
		public delegate void UploadFailedHandler(string failureString);

		private MAClient maClient;
		/// <summary>
		/// Last error text: exception text, a code such as PathNotFound, or MAClient.ErrorStr
		/// copied by the download loop.
		/// </summary>
		private string errorStr;
		private FileStream fs;
		private BinaryWriter writerFS;
		private System.Threading.Thread fileRetrieveThread;
		/// <summary>
		/// Number of the last block requested; set to 0 when an upload starts and incremented by
		/// RetrieveFileThread before each further request.
		/// </summary>
		private int blockCounter;
		private int servicePackIndex;

		/// <summary>
		/// Raised when the server reports BlockNotFoundError, which marks the end of the file.
		/// </summary>
		public event UploadCompleteHandler UploadComplete;
		/// <summary>
		/// Receives blockCounter after each block from 1 on is written, so block 0 is never
		/// reported.
		/// </summary>
		public event UploadPendingHandler UploadPending;
		/// <summary>
		/// Receives the exception text or MAClient's error string when a download cannot continue.
		/// </summary>
		public event UploadFailedHandler UploadFailed;

		// ------------------

		public MAServicePack(MAClient maClient)
		{
			this.maClient = maClient;
			errorStr = string.Empty;
		}

		// ------------------

		~MAServicePack()
		{
			// The finalizer tries to stop a running download thread and close the streams,
			// ignoring any error from each step.
			try
			{
				if (fileRetrieveThread != null)
				{
					fileRetrieveThread.Abort();
					fileRetrieveThread.Join(10000);
				}
			}
			catch
			{
			}

			try
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
			catch
			{
			}

			try
			{
				if (writerFS != null)
				{
					writerFS.Close();
				}
			}
			catch
			{
			}
		}

		// ------------------

		public string ErrorStr
		{
			get
			{
				return errorStr;
			}
		}

		// ------------------

		public string DeviceID
		{
			get
			{
				return maClient.DeviceID;
			}
		}

		// ------------------

		public DataRow FindNextVersion(string[] appliedVersions, int groupIndex)
		{
			try
			{
				DataSet ds;
				XmlTextReader xtr;

				string strApplied = string.Empty;
				// A null or empty array, or one whose first entry is null, is sent as a zero
				// count.
				if (appliedVersions == null || appliedVersions.Length == 0 || appliedVersions[0] == null)
				{
					strApplied = "0|";
				}
				else
				{
					// The count is the array length, including entries skipped below, so {"1.0",
					// "", "1.2"} becomes "3|1.0|1.2|".
					strApplied = appliedVersions.Length + "|";
					for (int x = 0; x < appliedVersions.Length; x++)
					{
						if (appliedVersions[x] != null && appliedVersions[x].Length > 0)
						{
							strApplied = strApplied + appliedVersions[x] + "|";
						}
					}
				}

				Hashtable h = new Hashtable(5);
				h.Add("Category", "ServicePack");
				h.Add("Versions", strApplied);
				h.Add("TargetSystem", "AlmeZo Full Disk Encryption for Windows");
				h.Add("GroupIndex", groupIndex.ToString());
				h.Add("ClientTimestamp", System.DateTime.Now.ToString());

				// The reply is Unicode XML text; it is read into a DataSet and only the first row
				// of the first table is returned.
				byte[] output = maClient.EmbeddedMethod("FindNextVersion", maClient.UserID, h);
				if (output != null)
				{
					StringReader sr = new StringReader(XMLDateTime.transformForReading(System.Text.Encoding.Unicode.GetString(output)));
					xtr = new XmlTextReader(sr);
					xtr.XmlResolver = null;
					ds = new DataSet();
					ds.ReadXml(xtr);
					if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
					{
						return ds.Tables[0].Rows[0];
					}
				}
				return null;
			}
			catch(Exception ex)
			{
				// Any failure, including a malformed reply, gives a null result with the exception
				// text kept in ErrorStr.
				errorStr = ex.ToString();
				return null;
			}
		}

		// ------------------

		public bool UploadServicePackSync(DataRow servicePackRow, string path)
		{
			// Never set to true here, so the finally block below closes and clears any open
			// streams once the download loop has run.
			bool started = false;

			try
			{
				if (path == null || path.Length == 0)
				{
					errorStr = "PathArgumentError";
					return false;
				}

				try
				{
					if (System.IO.Directory.Exists(path) == false)
					{
						errorStr = "PathNotFound";
						return false;
					}

					blockCounter = 0;
					// Throws if the row lacks a numeric ServicePackIndex; the exception is caught
					// below and reported through UploadFailed.
					servicePackIndex = Int32.Parse(servicePackRow["ServicePackIndex"].ToString());

					Hashtable h = new Hashtable(3);
					h.Add("Category", "ServicePack");
					h.Add("ServicePackIndex", servicePackIndex.ToString());
					h.Add("BlockCounter", blockCounter.ToString());

					// Block 0 is fetched before the output file is created, so a null reply leaves
					// no file and ends in return false.
					byte[] output = maClient.EmbeddedMethod("GetServicePackFileBlock", maClient.UserID, h);
					if (output != null)
					{
						StringReader sr = new StringReader(XMLDateTime.transformForReading(System.Text.Encoding.Unicode.GetString(output)));
						XmlTextReader xtr = new XmlTextReader(sr);
						xtr.XmlResolver = null;
						DataSet ds = new DataSet("Block");
						ds.ReadXml(xtr);

						string file = string.Empty;
						if (path[path.Length - 1] == '\\')
						{
							file = path + servicePackRow["Name"].ToString() + ".exe";
						}
						else
						{
							file = path + "\\" + servicePackRow["Name"].ToString() + ".exe";
						}

						// The pack name comes from the server row; the file must land directly in
						// path, as checked by IsInsideFolder.
						if (!IsInsideFolder(path, file))
						{
							errorStr = "FileCreationError";
							return true;
						}

						// delete existing file, if there is one
						if (System.IO.File.Exists(file))
						{
							System.IO.File.Delete(file);
						}

						fs = new FileStream(file, FileMode.Create);
						writerFS = new BinaryWriter(fs);                        

						if (writerFS == null)
						{
							errorStr = "FileCreationError";
							return true;
						}
					
						byte[] nextBlock = Convert.FromBase64String(ds.Tables[0].Rows[0]["Block"].ToString());
						writerFS.Write(nextBlock);

						errorStr = string.Empty;
						// Runs the block loop on this thread, so the call returns only when the
						// download has ended.
						RetrieveFileThread();
						// The loop ends by copying MAClient.ErrorStr, and BlockNotFoundError is
						// how the server signals that no block follows, so it counts as success.
						return errorStr.Length == 0 || errorStr == "BlockNotFoundError";
					}
				}
				catch (Exception ex)
				{
					errorStr = ex.ToString();
					if (UploadFailed != null)
					{
						UploadFailed(errorStr);
					}
					return false;
				}
				finally
				{
					if(started == false)
					{
						if (fs != null)
						{
							fs.Close();
						}
						if (writerFS != null)
						{
							writerFS.Close();
						}
						
						fs = null;
						writerFS = null;
					}
				}
				return false;
			}
			catch (Exception ex)
			{
				// Catches anything the inner finally block throws.
				errorStr = ex.ToString();
			}

			return false;
		}

		// ------------------

		public bool UploadServicePack(DataRow servicePackRow, string path)
		{
			// Set only after the thread starts; until then every exit closes the streams in the
			// finally block, and afterwards the thread owns and closes them.
			bool started = false;

			if (path == null || path.Length == 0)
			{
				errorStr = "PathArgumentError";
				return false;
			}

			try
			{
				if (Directory.Exists(path) == false)
				{
					errorStr = "PathNotFound";
					return false;
				}

				blockCounter = 0;
				servicePackIndex = Int32.Parse(servicePackRow["ServicePackIndex"].ToString());

				Hashtable h = new Hashtable(3);
				h.Add("Category", "ServicePack");
				h.Add("ServicePackIndex", servicePackIndex.ToString());
				h.Add("BlockCounter", blockCounter.ToString());

				byte[] output = maClient.EmbeddedMethod("GetServicePackFileBlock", maClient.UserID, h);
				if (output != null)
				{
					StringReader sr = new StringReader(XMLDateTime.transformForReading(System.Text.Encoding.Unicode.GetString(output)));
					XmlTextReader xtr = new XmlTextReader(sr);
					xtr.XmlResolver = null;
					DataSet ds = new DataSet("User");
					ds.ReadXml(xtr);

					string file = string.Empty;
					if (path[path.Length - 1] == '\\')
					{
						file = path + servicePackRow["Name"].ToString() + ".exe";
					}
					else
					{
						file = path + "\\" + servicePackRow["Name"].ToString() + ".exe";
					}

					if (!IsInsideFolder(path, file))
					{
						errorStr = "FileCreationError";
						return false;
					}

					// delete existing file, if there is one
					if (File.Exists(file))
					{
						File.Delete(file);
					}

					fs = new FileStream(file, FileMode.Create);
					writerFS = new BinaryWriter(fs);                        

					if (writerFS == null)
					{
						errorStr = "FileCreationError";
					}
					else
					{					
						byte[] nextBlock = Convert.FromBase64String(ds.Tables[0].Rows[0]["Block"].ToString());
						writerFS.Write(nextBlock);

						// The thread continues from block 1 using the blockCounter,
						// servicePackIndex and writerFS values set above.
						fileRetrieveThread = new Thread(new ThreadStart(RetrieveFileThread));
						fileRetrieveThread.Start();

						started = true;
					}
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
				if (UploadFailed != null)
				{
					UploadFailed(errorStr);
				}
			}
			finally
			{
				if(started == false)
				{
					if (fs != null)
					{
						fs.Close();
					}
					if (writerFS != null)
					{
						writerFS.Close();
					}
					
					fs = null;
					writerFS = null;
				}
			}
			// True means the download is running, not finished; completion or failure arrives
			// through the events.
			return started;
		}

		// ------------------

		private static bool IsInsideFolder(string folder, string file)
		{
			// Accepts only a file directly inside folder, after resolving relative parts. With
			// folder C:\sp, the path C:\sp\..\x.exe resolves to C:\x.exe and fails the prefix
			// test, while C:\sp\sub\x.exe passes it but fails the directory test.
			string baseDir = Path.GetFullPath(folder);
			// The trailing separator keeps C:\sp from matching C:\spare.
			if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				baseDir += Path.DirectorySeparatorChar;
			}
			string fullFile = Path.GetFullPath(file);
			return fullFile.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)
				&& string.Compare(Path.GetDirectoryName(fullFile) + Path.DirectorySeparatorChar, baseDir, StringComparison.OrdinalIgnoreCase) == 0;
		}

		// ------------------

		public void StopUpload() 
		{
			// Aborts the download thread and waits up to one second; errors, including a
			// NullReferenceException when no thread was started, are discarded.
			try
			{
				fileRetrieveThread.Abort();
				fileRetrieveThread.Join(1000);
			}
			catch (Exception ex)
			{
				ex.ToString();
			}
		}

		// ------------------

		private void RetrieveFileThread()
		{
			try
			{
				while (true)
				{
					// Incremented before the request, so the first pass asks for block 1 after the
					// start method has written block 0.
					blockCounter++;

					Hashtable h = new Hashtable(3);
					h.Add("Category", "ServicePack");
					h.Add("ServicePackIndex", servicePackIndex.ToString());
					h.Add("BlockCounter", blockCounter.ToString());

					DataSet ds;
					byte[] output = maClient.EmbeddedMethod("GetServicePackFileBlock", maClient.UserID, h);
					if (output != null)
					{
						StringReader sr = new StringReader(XMLDateTime.transformForReading(System.Text.Encoding.Unicode.GetString(output)));
						XmlTextReader xtr = new XmlTextReader(sr);
						xtr.XmlResolver = null;
						ds = new DataSet("User");
						ds.ReadXml(xtr);
					}
					else
					{
						// A null reply is the only way out of the loop other than an exception;
						// MAClient's static ErrorStr tells the end of the file apart from a
						// failure.
						errorStr = MAClient.ErrorStr;
						if (errorStr == "BlockNotFoundError")
						{
							if (UploadComplete != null)
							{
								UploadComplete();
							}
						}
						else
						{
							if (UploadFailed != null)
							{
								UploadFailed(errorStr);
							}
						}
						break;
					}

					// Blocks are appended in request order; a reply without a first row or a Block
					// column throws and ends the loop through UploadFailed.
					byte[] nextBlock = Convert.FromBase64String(ds.Tables[0].Rows[0]["Block"].ToString());
					writerFS.Write(nextBlock);

					if (UploadPending != null)
					{
						UploadPending(blockCounter);
					}
				}
			}
			catch (ThreadAbortException ex)
			{
				// An abort from StopUpload or the finalizer records its text but raises no event.
				errorStr = ex.ToString();
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();

				if (UploadFailed != null)
				{
					UploadFailed(errorStr);
				}
			}

			try
			{
				// After the loop ends, the shared streams are closed and cleared so a later upload
				// starts with none open.
				if (fs != null)
				{
					fs.Close();
				}
				if (writerFS != null)
				{
					writerFS.Close();
				}
				
				fs = null;
				writerFS = null;
			}
			catch
			{
			}
		}
	}
}
