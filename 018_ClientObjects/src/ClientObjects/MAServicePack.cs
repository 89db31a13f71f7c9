using System;
using System.Collections;
using System.Threading;
using System.Data;
using System.IO;
using System.Xml;
using System.Text;

namespace CydaNia
{
	/// <summary>
	/// This object is used for obtaining service pack information from the CydaNia.
	/// </summary>
	public class MAServicePack
	{
		private MAClient maClient;
		private string errorStr;
		private FileStream fs = null;
		private BinaryWriter writerFS = null;
		private Thread fileRetrieveThread = null;
		private int blockCounter;
		private int servicePackIndex;



		#region Constructor and finalizer

		/// <summary>
		/// The default constructor.
		/// </summary>
		public MAServicePack(MAClient maClient)
		{
			this.maClient = maClient;

			errorStr = string.Empty;
		}


		/// <summary>
		/// The finalizer.
		/// </summary>
		~MAServicePack()
		{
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
				if (fs !=null)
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

		#endregion
		#region Public properties



		/// <summary>
		/// Returns the last error encountered by the object.
		/// </summary>
		public string ErrorStr
		{
			get
			{
				return errorStr;
			}
		}

		/// <summary>
		/// Returns the ID of the device that is currently connected to CydaNia.
		/// </summary>
		public string DeviceID
		{
			get
			{
				return maClient.DeviceID;
			}
		}


		#endregion
		#region Public methods

		/// <summary>
		/// This method is called with a string array of MIS file versions that are 
		/// already applied to the machine. MAC in turn identifies the next version of the
		/// MIS file that should be applied.
		/// </summary>
		/// <param name="appliedVersions">String array of versions like {"7.0.0.0", "7.1.0.1"}. The [0] element must
		/// contain "0" to indicate that no version has been installed. Pass null or string.Empty if no version
		/// has been installed.</param>
		/// <returns>Returns a DataRow on success.</returns>
		public DataRow FindNextVersion(string[] appliedVersions, int groupIndex)
		{
			try
			{
				// Prepare the arguments for embedded method call.
				//

				string appliedVersionsString = string.Empty;
				if( appliedVersions==null || appliedVersions.Length==0 || 
					appliedVersions[0]==null)
				{
					appliedVersionsString = "0|";
				}
				else
				{
					appliedVersionsString = appliedVersions.Length.ToString() + "|";

					// Walk the string array
					//
					for(int x = 0; x<appliedVersions.Length; x++)
					{
						if( appliedVersions[x]!=null && 
							appliedVersions[x].Length>0 )
						{
							appliedVersionsString += appliedVersions[x] + "|" ;
						}
					}
				}

				Hashtable ht = new Hashtable(5);
				ht.Add("Category", "ServicePack");
				ht.Add("Versions", appliedVersionsString);
				ht.Add("TargetSystem", "DataArmor for PC");
				ht.Add("GroupIndex", groupIndex.ToString());
				ht.Add("ClientTimestamp", DateTime.UtcNow.ToString("u"));

				byte[] buffer = maClient.EmbeddedMethod("FindNextVersion", maClient.UserID, ht);
				if(buffer != null)
				{
					StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(buffer));
					XmlTextReader xr = new XmlTextReader(sr);

					DataSet versionDS = new DataSet();
					versionDS.ReadXml(xr);

					// Return next MIS file to apply
					//
					if( versionDS.Tables.Count>0 && versionDS.Tables[0].Rows.Count>0 )
					{
						return versionDS.Tables[0].Rows[0];
					}
				}
					
			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();
			}

			// Failure
			return null;

		}

		/// <summary>
		/// This method is called to perform a synchronous upload of the service pack file.
		/// </summary>
		/// <param name="servicePackRow">The service pack row returned by the FindNextVersion method.</param>
		/// <param name="path">The complete file path where the file should be uploaded.</param>
		/// <returns></returns>
		public bool UploadServicePackSync(DataRow servicePackRow, string path)
		{
			try
			{
				if (path == null || path.Length == 0)
				{
					errorStr = "PathArgumentError";
					return false;
				}

				bool closeFS = false;

				try
				{
					if (Directory.Exists(path) == false)
					{
						errorStr = "PathNotFound";
					}
					else
					{
						blockCounter = 0;
						servicePackIndex = int.Parse(servicePackRow["ServicePackIndex"].ToString());

						// Prepare the arguments for embedded method call.
						//
				
						Hashtable ht = new Hashtable(3);
						ht.Add("Category", "ServicePack");
						ht.Add("ServicePackIndex", servicePackIndex.ToString());
						ht.Add("BlockCounter", blockCounter.ToString());
				
						byte[] buffer = maClient.EmbeddedMethod("GetServicePackFileBlock", maClient.UserID, ht);
						if(buffer != null)
						{
							StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(buffer));
							XmlTextReader xr = new XmlTextReader(sr);

							DataSet blockDS = new DataSet("Block");
							blockDS.ReadXml(xr);

							// Create a disk file
							//
							string fileName = string.Empty;
							if (path[path.Length-1] == '\\')
							{
								fileName = path + servicePackRow["Name"].ToString()+".exe";
							}
							else
							{
								fileName = path + @"\" + servicePackRow["Name"].ToString()+".exe";
							}

							if (File.Exists(fileName))
							{
								File.Delete(fileName);
							}

							fs = new FileStream(fileName, FileMode.Create);
							writerFS = new BinaryWriter(fs);

							if( writerFS == null )
							{
								errorStr = "FileCreationError";
							}
							else
							{
								byte[] plainFileBlockBuf = Convert.FromBase64String(blockDS.Tables[0].Rows[0]["Block"].ToString());
								writerFS.Write(plainFileBlockBuf);

								errorStr = string.Empty;
								RetrieveFileThread();

								return errorStr.Length == 0 || errorStr == "BlockNotFoundError";
							}


						}

					}
				}
				catch (Exception exc)
				{
					errorStr = exc.ToString();

					// Notify parent
					//
					if(UploadFailed != null)
					{
						UploadFailed(errorStr);
					}
				}
				finally
				{
					if( closeFS == false )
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
			catch (Exception exc)
			{
				errorStr = exc.ToString();
			}

			// Failure
			return false;
		}

		/// <summary>
		/// This event is raised when the download is complete.
		/// </summary>
		public event UploadCompleteHandler UploadComplete;

		/// <summary>
		/// This event is raised when each MIS block was successfully uploaded.
		/// </summary>
		public event UploadPendingHandler UploadPending;

		/// <summary>
		/// This event is raised when there was an error trying to upload the MIS file.
		/// </summary>
		public event UploadFailedHandler UploadFailed;

		/// <summary>
		/// This method is called to upload the MIS file.
		/// </summary>
		/// <param name="servicePackRow">The service pack row returned by the FindNextVersion method.</param>
		/// <param name="path">The path where the file should be upload.</param>
		/// <returns>Returns true on success.</returns>
		public bool UploadServicePack(DataRow servicePackRow, string path)
		{
			bool closeFS = false;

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
				}
				else
				{
					blockCounter = 0;
					servicePackIndex = int.Parse(servicePackRow["ServicePackIndex"].ToString());

					// Prepare the arguments for embedded method call.
					//
				
					Hashtable ht = new Hashtable(3);
					ht.Add("Category", "ServicePack");
					ht.Add("ServicePackIndex", servicePackIndex.ToString());
					ht.Add("BlockCounter", blockCounter.ToString());
				
					byte[] buffer = maClient.EmbeddedMethod("GetServicePackFileBlock", maClient.UserID, ht);
					if(buffer != null)
					{
						StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(buffer));
						XmlTextReader xr = new XmlTextReader(sr);

						DataSet blockDS = new DataSet("User");
						blockDS.ReadXml(xr);

						// Create a disk file
						//
						string fileName = string.Empty;
						if (path[path.Length-1] == '\\')
						{
							fileName = path + servicePackRow["Name"].ToString()+".exe";
						}
						else
						{
							fileName = path + @"\" + servicePackRow["Name"].ToString()+".exe";
						}

						if (File.Exists(fileName))
						{
							File.Delete(fileName);
						}

						fs = new FileStream(fileName, FileMode.Create);
						writerFS = new BinaryWriter(fs);

						if( writerFS == null )
						{
							errorStr = "FileCreationError";
						}
						else
						{
							byte[] plainFileBlockBuf = Convert.FromBase64String(blockDS.Tables[0].Rows[0]["Block"].ToString());
							writerFS.Write(plainFileBlockBuf);
						
							fileRetrieveThread = new Thread(new ThreadStart(RetrieveFileThread));
							fileRetrieveThread.Start();

							closeFS = true;
						}


					}

				}
			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();

				// Notify parent
				//
				if(UploadFailed != null)
				{
					UploadFailed(errorStr);
				}
			}
			finally
			{
				if( closeFS == false )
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

			return closeFS;
		}

		/// <summary>
		/// This method is called to terminate the upload.
		/// </summary>
		public void StopUpload()
		{
			try
			{
				fileRetrieveThread.Abort();
				fileRetrieveThread.Join(1000);
			}
			catch(Exception exc)
			{
				exc.ToString();
			}
		}
		#endregion


		#region Private methods

		/// <summary>
		/// This method operates in a thread created in the UploadServicePack method. It downloads
		/// the file in a block by block fashion and stores it on the disk. As each block is downloaded
		/// it raises an UploadPending event.
		/// </summary>
		private void RetrieveFileThread()
		{
			try
			{
				while(true)
				{
					blockCounter ++;

					// Prepare the arguments for embedded method call.
					//
				
					Hashtable ht = new Hashtable(3);
					ht.Add("Category", "ServicePack");
					ht.Add("ServicePackIndex", servicePackIndex.ToString());
					ht.Add("BlockCounter", blockCounter.ToString());
				
					DataSet blockDS;
					byte[] buffer = maClient.EmbeddedMethod("GetServicePackFileBlock", maClient.UserID, ht);
					if(buffer != null)
					{
						StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(buffer));
						XmlTextReader xr = new XmlTextReader(sr);

						blockDS = new DataSet("User");
						blockDS.ReadXml(xr);
					}
					else
					{
						// Exited loop. Notify parent
						//
						errorStr = MAClient.ErrorStr;
						if(errorStr== "BlockNotFoundError")
						{
							if (UploadComplete!=null)
							{
								UploadComplete();
							}
						}
						else
						{
							if (UploadFailed!=null)
							{
								UploadFailed(errorStr);
							}
						}
						break;
					}


					byte[] plainFileBlockBuf = Convert.FromBase64String(blockDS.Tables[0].Rows[0]["Block"].ToString());
					writerFS.Write(plainFileBlockBuf);

					// Notify parent
					//
					if(UploadPending != null)
					{
						UploadPending(blockCounter);
					}
				}

			}
			catch(ThreadAbortException exc)
			{
				errorStr = exc.ToString();
			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();
				if(UploadFailed!=null)
				{
					UploadFailed(errorStr);
				}
			}
			
			// Cleanup
			//
			try
			{
				if( fs!=null )
				{
					fs.Close();
				}
				if ( writerFS != null)
				{
					writerFS.Close();
				}
				fs = null;
				writerFS = null;
			}
			catch{}
		}

		#endregion
		#region Delegates

		/// <summary>
		/// This delegate is called when the process of uploading MIS file is complete.
		/// </summary>
		public delegate void UploadCompleteHandler();

		/// <summary>
		/// This delegate is called after a single block of data was downloaded.
		/// </summary>
		/// <param name="blockCount">The block count that was downloaded.</param>
		public delegate void UploadPendingHandler(int blockCount);

		/// <summary>
		/// This delegate is called when there was an error trying to upload the block.
		/// </summary>
		/// <param name="failureString">The failure code.</param>
		public delegate void UploadFailedHandler(string failureString);


		#endregion

	}
}
