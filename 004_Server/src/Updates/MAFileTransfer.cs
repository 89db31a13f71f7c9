/*
 * Moves policy files between the local disk and the server through MAClient.EmbeddedMethod. There
 * is an enterprise and a group variant of each step, and they differ only in the remote method
 * names. An upload registers the file name and size to get a server file index, sends the content
 * as Base64 blocks of BlockSize bytes tagged with their byte offset, and then marks the file
 * "Available". A download reads a header DataSet for the file index and size, then pulls blocks by
 * offset until an empty reply arrives. Every call resets and may fill ErrorStr, and successful
 * transfers store their elapsed time in DownloadUploadTime.
 */
using System.Collections;
using System.Data;
using System.IO;
using System;
using System.Xml;

namespace CydaNia
{
	/// <summary>
	/// Summary description for MAFileTransfer.
	/// </summary>
	public class MAFileTransfer
	{
		/// <summary>
		/// Cleared at the start of every public and private call and set to the exception text on
		/// failure, so after nested calls it reflects only the latest step that ran.
		/// </summary>
		private string errorStr;

		/// <summary>
		/// Bytes per block, 65536 by default; uploads read this many bytes per block and downloads
		/// ask the server for this many per request.
		/// </summary>
		private int blockSize = 65536;
		private MAClient mc;
		/// <summary>
		/// Elapsed wall-clock time of the last successful upload or download; it stays zero until
		/// one completes.
		/// </summary>
		private TimeSpan ts;

		/// <summary>
		/// Throws when the client is not connected, so a constructed instance always starts with a
		/// connected MAClient.
		/// </summary>
		public MAFileTransfer(MAClient mc)
		{
			this.mc = mc;
			this.ts = new TimeSpan();

			if (!this.mc.Connected)
			{
				throw new Exception("MAClient is not connected.");
			}
		}

		/// <summary>
		/// Same as the other constructor but with a chosen block size; nothing here checks that the
		/// size is positive.
		/// </summary>
		public MAFileTransfer(MAClient mc, int blockSize)
		{
			this.mc = mc;
			this.blockSize = blockSize;
			this.ts = new TimeSpan();

			if (!this.mc.Connected)
			{
				throw new Exception("MAClient is not connected.");
			}
		}

		/// <summary>
		/// Can be changed between transfers; the next block read or request uses the new value.
		/// </summary>
		public int BlockSize
		{
			get
			{
				return this.blockSize;
			}
			set
			{
				this.blockSize = value;
			}
		}

		public TimeSpan DownloadUploadTime
		{
			get
			{
				return ts;
			}
		}

		public string ErrorStr
		{
			get
			{
				return errorStr;
			}
		}

		/// <summary>
		/// Returns the server file index, or -1 when the file is missing, registration fails, a
		/// block fails or the final status update fails. Example with a 150000-byte file and block
		/// size 65536: blocks go at offsets 0, 65536 and 131072 with lengths 65536, 65536 and
		/// 18928, and a fourth read returns an empty array that ends the loop.
		/// </summary>
		public int UploadEnterpriseFileToServer(int valueIndex, string fileName)
		{
			errorStr = string.Empty;

			try
			{
				// A missing file falls through to -1 with ErrorStr left empty, unlike the group
				// upload.
				if (File.Exists(fileName))
				{
					long startTime = System.DateTime.Now.Ticks;

					// FileShare.ReadWrite lets the file be opened even while other processes hold
					// it open for writing.
					using(FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						// Convert.ToInt32 throws OverflowException for files larger than
						// Int32.MaxValue bytes, and the outer catch turns that into -1.
						int fileIndex = AddEnterprisePolicyFile(valueIndex, System.IO.Path.GetFileName(fileName), Convert.ToInt32(fs.Length));
						if (fileIndex > -1)
						{
							int blockOffset = 0;

							using (BinaryReader sr = new BinaryReader(fs))
							{
								bool completed = false;
								// Ends on an empty read (success), on a rejected block, or on any
								// exception, which is swallowed here so ErrorStr keeps what the
								// block call stored.
								while(true)
								{
									try
									{
										byte[] nextBlock = sr.ReadBytes(this.blockSize);
										if (nextBlock == null || nextBlock.Length == 0)
										{
											completed = true;
											break;
										}

										if (AddEnterpriseFileBlock(fileIndex, blockOffset, Convert.ToBase64String(nextBlock)) == false)
										{
											break;
										}
										// Advances by the bytes actually read, so a short last
										// block still gets the right offset.
										blockOffset += nextBlock.Length;
									}
									catch
									{
										break;
									}
								}

								// The Available status is sent only after every block was
								// accepted; a partial upload never sends it and returns -1.
								if (completed && UpdateEnterpriseFileStatus(fileIndex, "Available"))
								{
									// Timing starts before the file is opened and ends after the
									// status update, so registration and status calls are
									// included.
									long endTime = System.DateTime.Now.Ticks;
									this.ts = new TimeSpan(endTime - startTime);
								
									return fileIndex;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return -1;
		}

		/// <summary>
		/// Same flow as UploadEnterpriseFileToServer but through the group remote methods; a
		/// missing local file sets ErrorStr to "File does not exist.".
		/// </summary>
		public int UploadGroupFileToServer(int valueIndex, string fileName)
		{
			errorStr = string.Empty;

			try
			{
				if (File.Exists(fileName))
				{
					long startTime = System.DateTime.Now.Ticks;

					using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						int fileIndex = AddGroupPolicyFile(valueIndex, System.IO.Path.GetFileName(fileName), Convert.ToInt32(fs.Length));
						if (fileIndex > -1)
						{
							int blockOffset = 0;

							using (BinaryReader sr = new BinaryReader(fs))
							{
								bool completed = false;
								while(true)
								{
									try
									{
										byte[] nextBlock = sr.ReadBytes(this.blockSize);
										if (nextBlock == null || nextBlock.Length == 0)
										{
											completed = true;
											break;
										}

										if (AddGroupFileBlock(fileIndex, blockOffset, Convert.ToBase64String(nextBlock)) == false)
										{
											break;
										}
										blockOffset += nextBlock.Length;
									}
									catch
									{
										break;
									}
								}

								if (completed && UpdateGroupFileStatus(fileIndex, "Available"))
								{
									long endTime = System.DateTime.Now.Ticks;
									this.ts = new TimeSpan(endTime - startTime);
								
									return fileIndex;
								}
							}
						}
					}
				}
				else
				{
					errorStr = "File does not exist.";
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return -1;
		}

		/// <summary>
		/// Returns true once the file is written. It returns false when the header is null or
		/// empty, when blocks run out before FileSize bytes arrived, or on any exception. The
		/// destination is created or truncated before the first block is fetched, so a failure can
		/// leave a partial file.
		/// </summary>
		public bool DownloadEnterpriseFileFromServer(int valueIndex, string destination)
		{
			errorStr = string.Empty;

			try
			{
				DataSet fileInfo = GetEnterprisePolicyFileHeader(valueIndex);

				if (fileInfo != null && fileInfo.Tables.Count > 0 && fileInfo.Tables[0].Rows.Count > 0)
				{
					string tempFile = destination;

					long startTime = System.DateTime.Now.Ticks;

					using (FileStream fs = new FileStream(tempFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
					{
						using (BinaryWriter sr = new BinaryWriter(fs))
						{
							// Both values are parsed from the first row's text; a missing column
							// or a non-numeric value throws and is caught below.
							int fileIndex = int.Parse(fileInfo.Tables[0].Rows[0]["FileIndex"].ToString());
							int fileSize = int.Parse(fileInfo.Tables[0].Rows[0]["FileSize"].ToString());

							int blockOffset = 0;
							while(true)
							{
								byte[] nextBlock = this.GetEnterprisePolicyFileBlock(fileIndex, blockOffset, this.blockSize);
								// GetEnterprisePolicyFileBlock also returns null when it catches
								// an error, so the end is told apart only by comparing the offset
								// with FileSize. Example: with FileSize 100000 and blocks of
								// 65536, the offsets are 0 and 65536, and an empty reply at 100000
								// is not below FileSize, so the loop ends normally.
								if (nextBlock == null || nextBlock.Length == 0)
								{
									// Returning here leaves the using blocks, which close the
									// partial file; DownloadUploadTime is not updated.
									if (blockOffset < fileSize) return false;
									break;
								}
								sr.Write(nextBlock);									
								blockOffset += nextBlock.Length;
							}
						}
					}
					long endTime = System.DateTime.Now.Ticks;
					this.ts = new TimeSpan(endTime - startTime);

					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return false;
		}

		/// <summary>
		/// Mirror of DownloadEnterpriseFileFromServer using the group header and block methods.
		/// </summary>
		public bool DownloadGroupFileFromServer(int valueIndex, string destination)
		{
			errorStr = string.Empty;

			try
			{
				DataSet fileInfo = GetGroupPolicyFileHeader(valueIndex);

				if (fileInfo != null && fileInfo.Tables.Count > 0 && fileInfo.Tables[0].Rows.Count > 0)
				{
					string tempFile = destination;

					long startTime = System.DateTime.Now.Ticks;

					using (FileStream fs = new FileStream(tempFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
					{
						using (BinaryWriter sr = new BinaryWriter(fs))
						{
							int fileIndex = int.Parse(fileInfo.Tables[0].Rows[0]["FileIndex"].ToString());
							int fileSize = int.Parse(fileInfo.Tables[0].Rows[0]["FileSize"].ToString());

							int blockOffset = 0;
							while(true)
							{
								byte[] nextBlock = this.GetGroupPolicyFileBlock(fileIndex, blockOffset, this.blockSize);
								if (nextBlock == null || nextBlock.Length == 0)
								{
									if (blockOffset < fileSize) return false;
									break;
								}
								sr.Write(nextBlock);									
								blockOffset += nextBlock.Length;
							}
						}
					}
					long endTime = System.DateTime.Now.Ticks;
					this.ts = new TimeSpan(endTime - startTime);

					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return false;
		}

		/// <summary>
		/// Asks for the header of the group policy file tied to valueIndex and returns it as a
		/// DataSet; returns null on a null reply or any exception. The download methods read
		/// FileIndex and FileSize from its first row.
		/// </summary>
		public DataSet GetGroupPolicyFileHeader(int valueIndex)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(2);
				h.Add("ValueIndex", valueIndex.ToString());
				h.Add("Category", "Policy");

				byte[] output = mc.EmbeddedMethod("GetGroupPolicyFileHeader", mc.UserID, h);
				if (output != null)
				{
					// The reply is decoded as UTF-16 and passed through
					// XMLDateTime.transformForReading before it is parsed as XML.
					StringReader sr = new StringReader(XMLDateTime.transformForReading(System.Text.Encoding.Unicode.GetString(output)));
					XmlTextReader xtr = new XmlTextReader(sr);
					// With no resolver, the reader does not fetch external resources that the
					// reply refers to.
					xtr.XmlResolver = null;
					DataSet ds = new DataSet();
					ds.ReadXml(xtr);
					return ds;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return null;
		}

		/// <summary>
		/// Enterprise counterpart of GetGroupPolicyFileHeader; entry order in the Hashtable does
		/// not affect key lookups.
		/// </summary>
		public DataSet GetEnterprisePolicyFileHeader(int valueIndex)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(2);
				h.Add("Category", "Policy");
				h.Add("ValueIndex", valueIndex.ToString());

				byte[] output = mc.EmbeddedMethod("GetEnterprisePolicyFileHeader", mc.UserID, h);
				if (output != null)
				{
					StringReader sr = new StringReader(XMLDateTime.transformForReading(System.Text.Encoding.Unicode.GetString(output)));
					XmlTextReader xtr = new XmlTextReader(sr);
					xtr.XmlResolver = null;
					DataSet ds = new DataSet();
					ds.ReadXml(xtr);
					return ds;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return null;
		}

		/// <summary>
		/// Looks the header up by file index instead of value index, with the same parsing and
		/// null-on-failure rules as the public header methods.
		/// </summary>
		private DataSet GetGroupFileHeader(int fileIndex)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(2);
				h.Add("Category", "Policy");
				h.Add("FileIndex", fileIndex.ToString());

				byte[] output = mc.EmbeddedMethod("GetGroupFileHeader", mc.UserID, h);

				if (output != null)
				{
					StringReader sr = new StringReader(XMLDateTime.transformForReading(System.Text.Encoding.Unicode.GetString(output)));
					XmlTextReader xtr = new XmlTextReader(sr);
					xtr.XmlResolver = null;
					DataSet ds = new DataSet();
					ds.ReadXml(xtr);
					return ds;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return null;
		}

		private DataSet GetEnterpriseFileHeader(int fileIndex)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(2);
				h.Add("Category", "Policy");
				h.Add("FileIndex", fileIndex.ToString());

				byte[] output = mc.EmbeddedMethod("GetEnterpriseFileHeader", mc.UserID, h);
				if (output != null)
				{
					StringReader sr = new StringReader(XMLDateTime.transformForReading(System.Text.Encoding.Unicode.GetString(output)));
					XmlTextReader xtr = new XmlTextReader(sr);
					xtr.XmlResolver = null;
					DataSet ds = new DataSet();
					ds.ReadXml(xtr);
					return ds;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return null;
		}

		/// <summary>
		/// Returns true for any non-null reply; the reply content is not inspected.
		/// </summary>
		private bool UpdateGroupFileStatus(int fileIndex, string status)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(2);
				h.Add("Category", "Policy");
				h.Add("FileIndex", fileIndex.ToString());
				h.Add("Status", status);

				// The Hashtable was created with capacity 2 and grows to hold the third entry.
				byte[] output = mc.EmbeddedMethod("UpdateGroupFileStatus", mc.UserID, h);
				if (output != null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return false;
		}

		private bool UpdateEnterpriseFileStatus(int fileIndex, string status)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(2);
				h.Add("Category", "Policy");
				h.Add("FileIndex", fileIndex.ToString());
				h.Add("Status", status);

				byte[] output = mc.EmbeddedMethod("UpdateEnterpriseFileStatus", mc.UserID, h);
				if (output != null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return false;
		}

		/// <summary>
		/// Registers a new upload and returns the file index the server sends back as a UTF-16
		/// decimal string. It returns -1 on a null reply, a parse error or an exception, and the
		/// upload callers treat -1 as failure.
		/// </summary>
		private int AddGroupPolicyFile(int valueIndex, string fileName, int fileSize)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(3);
				h.Add("Category", "Policy");
				h.Add("ValueIndex", valueIndex.ToString());
				h.Add("FileName", fileName);
				h.Add("FileSize", fileSize.ToString());

				byte[] output = mc.EmbeddedMethod("AddGroupPolicyFile", mc.UserID, h);
				if (output != null)
				{
					return int.Parse(System.Text.Encoding.Unicode.GetString(output));
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return -1;
		}

		private int AddEnterprisePolicyFile(int valueIndex, string fileName, int fileSize)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(3);
				h.Add("Category", "Policy");
				h.Add("ValueIndex", valueIndex.ToString());
				h.Add("FileName", fileName);
				h.Add("FileSize", fileSize.ToString());

				byte[] output = mc.EmbeddedMethod("AddEnterprisePolicyFile", mc.UserID, h);

				if (output != null)
				{
					return int.Parse(System.Text.Encoding.Unicode.GetString(output));
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}
			return -1;
		}

		/// <summary>
		/// The block argument is already Base64 text; a non-null reply is the only sign of success.
		/// </summary>
		private bool AddGroupFileBlock(int fileIndex, int blockOffset, string block)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(3);
				h.Add("Category", "Policy");
				h.Add("FileIndex", fileIndex.ToString());
				h.Add("BlockOffset", blockOffset.ToString());
				h.Add("Block", block);

				byte[] output = mc.EmbeddedMethod("AddGroupFileBlock", mc.UserID, h);
				if (output != null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}

			return false;
		}

		private bool AddEnterpriseFileBlock(int fileIndex, int blockOffset, string block)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(3);
				h.Add("Category", "Policy");
				h.Add("FileIndex", fileIndex.ToString());
				h.Add("BlockOffset", blockOffset.ToString());
				h.Add("Block", block);

				byte[] output = mc.EmbeddedMethod("AddEnterpriseFileBlock", mc.UserID, h);
				if (output != null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}

			return false;
		}

		/// <summary>
		/// Requests up to blockSize bytes at blockOffset and decodes the Base64 reply. The download
		/// loops take an empty array as the end of the file; null means a null reply or a caught
		/// exception.
		/// </summary>
		private byte[] GetEnterprisePolicyFileBlock(int fileIndex, int blockOffset, int blockSize)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(3);
				h.Add("Category", "Policy");
				h.Add("FileIndex", fileIndex.ToString());
				h.Add("BlockOffset", blockOffset.ToString());
				h.Add("BlockSize", blockSize.ToString());

				byte[] output = mc.EmbeddedMethod("GetEnterprisePolicyFileBlock", mc.UserID, h);
				if (output != null)
				{
					return Convert.FromBase64String(System.Text.Encoding.Unicode.GetString(output));
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}

			return null;
		}

		private byte[] GetGroupPolicyFileBlock(int fileIndex, int blockOffset, int blockSize)
		{
			errorStr = string.Empty;

			try
			{
				Hashtable h = new Hashtable(3);
				h.Add("Category", "Policy");
				h.Add("FileIndex", fileIndex.ToString());
				h.Add("BlockOffset", blockOffset.ToString());
				h.Add("BlockSize", blockSize.ToString());

				byte[] output = mc.EmbeddedMethod("GetGroupPolicyFileBlock", mc.UserID, h);

				if (output != null)
				{
					return Convert.FromBase64String(System.Text.Encoding.Unicode.GetString(output));
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.ToString();
			}

			return null;
		}
	}
}
