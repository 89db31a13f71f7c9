using System;
using System.Xml;
using System.Data;
using System.IO;
using System.Collections;
using System.Text;
using CydaNia;

namespace CydaNia
{
	// MAFileTransfer class performs:
	// 1) upload a file to the CydaNia Policy Server
	// 2) downoad a file from the CydaNia Policy Server

	public class MAFileTransfer
	{
		private string errorStr;
		private MAClient mc;
		/// <summary>
		/// The default is 65536 bytes. At that size a 150000-byte file goes up as blocks of 65536,
		/// 65536 and 18928 bytes, each base64-encoded.
		/// </summary>
		private int blockSize=65536;
		private TimeSpan ts;

		/// <summary>
		/// Throws if the client is not connected. A null mc throws on the Connected check.
		/// </summary>
		public MAFileTransfer(MAClient mc)
		{
			this.mc=mc; 
			ts=new TimeSpan(0);
			if (mc.Connected==false)
			{
				throw new Exception("MAClient is not connected.");
			}
		}

		public MAFileTransfer(MAClient mc,int blockSize)
		{
			this.mc=mc; 
			this.blockSize=blockSize;
			ts=new TimeSpan(0);
			if (mc.Connected==false)
			{
				throw new Exception("MAClient is not connected.");
			}
		}

		/// <summary>
		/// The same value sets the read size on upload and the BlockSize requested per download
		/// call.
		/// </summary>
		public int BlockSize
		{
			get{return blockSize;}
			set{blockSize=value;}
		}

		// the number of ticks between upload start time and completion time
		public TimeSpan DownloadUploadTime
		{
			// Set only when a transfer completes. A failed transfer leaves the value from the last
			// success, or zero if none has succeeded.
			get{return ts;}
		}

		/// <summary>
		///  Returns an error description of the most recent error.
		/// </summary>
		public string ErrorStr
		{
			get{return errorStr;}
		}

		//Upload a file to the Enterprise Directory
		//Parameter valueIndex: get from the CurrentPAF in the MAPAF class.
		//return: FileIndex if success
		public int UploadEnterpriseFileToServer(int valueIndex, string fileName)
		{
			errorStr=string.Empty;

			try
			{
				if (File.Exists(fileName))
				{
					long startTicks=DateTime.UtcNow.Ticks;
					
					// FileShare.ReadWrite lets other processes keep the file open, even for
					// writing, while it is read.
					using (FileStream fs=new FileStream(fileName,FileMode.Open,FileAccess.Read,FileShare.ReadWrite))
					{
						// Convert.ToInt32 throws OverflowException for files over int.MaxValue
						// bytes. The outer catch turns that into -1.
						int fileIndex=AddEnterprisePolicyFile(valueIndex,Path.GetFileName(fileName),Convert.ToInt32(fs.Length));
						if (fileIndex>-1)
						{
							int blockOffset=0;

							using (BinaryReader r=new BinaryReader(fs))
							{
								bool uploadOK=false;
								try
								{
									while (true)
									{
										// ReadBytes returns a short array for the last block and
										// an empty array at end of stream, which ends the loop as
										// a success. An empty file sends no blocks.
										byte[] block=r.ReadBytes(blockSize);
										if (block==null || block.Length==0)
										{
											uploadOK=true;
											break;
										}
										else 
											if (AddEnterpriseFileBlock(fileIndex,blockOffset,Convert.ToBase64String(block))==false)
											break;
										// The offset counts raw file bytes, not base64 characters:
										// after two 65536-byte blocks it is 131072.
										blockOffset+=block.Length;
									}
								}
								catch {} //consume all exceptions

								// If the block loop threw an exception, uploadOK is still false,
								// so no status update is sent and -1 is returned. No request
								// removes the header or blocks already added.
								if (uploadOK==true)
								{ //all file block read and send to the policy server
									// The file is marked "Available" only after every block was
									// accepted, and only then is the elapsed time recorded.
									if (UpdateEnterpriseFileStatus(fileIndex,"Available")==true)
									{ //update the file's availibity status
											long endTicks=DateTime.UtcNow.Ticks;
											ts=new TimeSpan(endTicks-startTicks);
											return fileIndex;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return -1;
		}

		//Upload a file from user system to the Policy Server, 
		//the file will be saved under the group directory
		//Parameter valueIndex: ValueIndex of the group file
		//Parameter fileName: full path file name
		public int UploadGroupFileToServer(int valueIndex,string fileName)
		{
			errorStr=string.Empty;
			
			try
			{
				if (File.Exists(fileName))
				{
					long startTicks=DateTime.UtcNow.Ticks;
					
					using (FileStream fs=new FileStream(fileName,FileMode.Open,FileAccess.Read,FileShare.ReadWrite))
					{
						int fileIndex=AddGroupPolicyFile(valueIndex,Path.GetFileName(fileName),Convert.ToInt32(fs.Length));
						if (fileIndex>-1)
						{
							int blockOffset=0;

							using (BinaryReader r=new BinaryReader(fs))
							{
								bool uploadOK=false;
								try
								{
									while (true)
									{
										byte[] block=r.ReadBytes(blockSize);
										if (block==null || block.Length==0)
										{
											uploadOK=true;
											break;
										}
										else 
											if (AddGroupFileBlock(fileIndex,blockOffset,Convert.ToBase64String(block))==false)
											break;
										blockOffset+=block.Length;
									}
								}
								catch {} //consume all exceptions

								if (uploadOK==true)
								{ //all file block read and send to the policy server
									if (UpdateGroupFileStatus(fileIndex,"Available")==true)
									{ //update the file's availibity status
										long endTicks=DateTime.UtcNow.Ticks;
										ts=new TimeSpan(endTicks-startTicks);
										return fileIndex;
									}
								}
							}
						}
					}
				}
				else
					errorStr="File does not exist.";
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return -1;
		}

		//download the file from the enterprise directory of the policy server
		//Parameter valueIndex: ValueIndex
		//Parameter destination: location on the client system to save the file
		public bool DownloadEnterpriseFileFromServer(int valueIndex,string destination)
		{
			errorStr=string.Empty;

			try
			{
				DataSet ds=GetEnterprisePolicyFileHeader(valueIndex);
				if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
				{ 
					string dest=destination;

					long startTicks=DateTime.UtcNow.Ticks;

					using (FileStream fs=new FileStream(dest,FileMode.Create,FileAccess.Write,FileShare.ReadWrite))
					{
						using (BinaryWriter bw=new BinaryWriter(fs))
						{
							// int.Parse throws if FileIndex or FileSize is missing or not numeric.
							// The outer catch turns that into false.
							int fileIndex=int.Parse(ds.Tables[0].Rows[0]["FileIndex"].ToString());
							int fileSize=int.Parse(ds.Tables[0].Rows[0]["FileSize"].ToString());
							int blockOffset=0;
							while (true)
							{
								byte[] block=GetEnterprisePolicyFileBlock(fileIndex,blockOffset,blockSize);
								// A null block is returned both at the end of data and when a
								// fetch fails. The download fails only if fewer than FileSize
								// bytes arrived. For FileSize 100000 with 65536-byte blocks,
								// fetches run at offsets 0 and 65536, then at 100000 an empty
								// block ends the loop. A FileSize of 0 succeeds with no data.
								if (block==null || block.Length==0)
								{
									if (blockOffset<fileSize)
										return false;
									break;
								}
								bw.Write(block);
								blockOffset+=block.Length;
							}
						}
					}
					long endTicks=DateTime.UtcNow.Ticks;
					ts=new TimeSpan(endTicks-startTicks);
						
					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}

			return false;
		}

		//download the file from the group directory of the policy server
		//Parameter valueIndex: ValueIndex
		//Parameter destination: location on the client system to save the file
		public bool DownloadGroupFileFromServer(int valueIndex,string destination)
		{
			errorStr=string.Empty;

			try
			{
				DataSet ds=GetGroupPolicyFileHeader(valueIndex);
				if (ds!=null && ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
				{ 
					string dest=destination;

					long startTicks=DateTime.UtcNow.Ticks;

					using (FileStream fs=new FileStream(dest,FileMode.Create,FileAccess.Write,FileShare.ReadWrite))
					{
						using (BinaryWriter bw=new BinaryWriter(fs))
						{
							int fileIndex=int.Parse(ds.Tables[0].Rows[0]["FileIndex"].ToString());
							int fileSize=int.Parse(ds.Tables[0].Rows[0]["FileSize"].ToString());
							int blockOffset=0;
							while (true)
							{
								byte[] block=GetGroupPolicyFileBlock(fileIndex,blockOffset,blockSize);
								if (block==null || block.Length==0)
								{
									if (blockOffset<fileSize)
										return false;
									break;
								}
								bw.Write(block);
								blockOffset+=block.Length;
							}
						}
					}
					long endTicks=DateTime.UtcNow.Ticks;
					ts=new TimeSpan(endTicks-startTicks);

					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}

			return false;
		}

		//Retrieve a  group file header by valueIndex
		//Return: 
		//  FileIndex: primary key of the files table
		//  GroupIndex: group index value from the groups table
		//  FileName: file name
		//  FileSize: file size
		//  Status: file status (e.g. "Available")
		//  LastModified: last modified time of the file
		// if rows.Count == 0, it means file does not exist in the Policy Server
		public DataSet GetGroupPolicyFileHeader(int valueIndex)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(2);
				ht.Add("ValueIndex",valueIndex.ToString());
				ht.Add("Category","Policy");

				// A null response means the request failed and null is returned. Otherwise the
				// bytes are UTF-16 XML text.
				byte[] bytes=mc.EmbeddedMethod("GetGroupPolicyFileHeader",mc.UserID,ht);
				if (bytes!=null)
				{
					StringReader sr=
						new StringReader(Encoding.Unicode.GetString(bytes));
					XmlTextReader xr=new XmlTextReader(sr);
					// With no resolver, external DTDs and entities in the response are not
					// fetched.
					xr.XmlResolver=null;

					DataSet ds=new DataSet();
					ds.ReadXml(xr);
					return ds;
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return null;
		}

		//Retrieve an enterprise file header by valueIndex
		//Return: 
		//  FileIndex: primary key of the files table
		//  GroupIndex: group index value from the groups table
		//  FileName: file name
		//  FileSize: file size
		//  Status: file status (e.g. "Available")
		//  LastModified: last modified time of the file
		// if rows.Count == 0, it means file does not exist in the Policy Server
		public DataSet GetEnterprisePolicyFileHeader(int valueIndex)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(2);
				ht.Add("Category","Policy");
				ht.Add("ValueIndex",valueIndex.ToString());

				byte[] bytes=mc.EmbeddedMethod("GetEnterprisePolicyFileHeader",mc.UserID,ht);
				if (bytes!=null)
				{
					StringReader sr=
						new StringReader(Encoding.Unicode.GetString(bytes));
					XmlTextReader xr=new XmlTextReader(sr);
					xr.XmlResolver=null;

					DataSet ds=new DataSet();
					ds.ReadXml(xr);
					return ds;
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return null;
		}

		//Retrieve a group file header by fileIndex
		//Return: 
		//  FileIndex: primary key of the files table
		//  GroupIndex: group index value from the groups table
		//  FileName: file name
		//  FileSize: file size
		//  Status: file status (e.g. "Available")
		//  LastModified: last modified time of the file
		// if rows.Count == 0, it means file does not exist in the Policy Server
		private DataSet GetGroupFileHeader(int fileIndex)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(2);
				ht.Add("Category","Policy");
				ht.Add("FileIndex",fileIndex.ToString());

				byte[] bytes=mc.EmbeddedMethod("GetGroupFileHeader",mc.UserID,ht);
				if (bytes!=null)
				{
					StringReader sr=
						new StringReader(Encoding.Unicode.GetString(bytes));
					XmlTextReader xr=new XmlTextReader(sr);
					xr.XmlResolver=null;

					DataSet ds=new DataSet();
					ds.ReadXml(xr);
					return ds;
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return null;
		}

		//Retrieve an enterprise file header by fileIndex
		//Return: 
		//  FileIndex: primary key of the files table
		//  GroupIndex: group index value from the groups table
		//  FileName: file name
		//  FileSize: file size
		//  Status: file status (e.g. "Available")
		//  LastModified: last modified time of the file
		// if rows.Count == 0, it means file does not exist in the Policy Server
		private DataSet GetEnterpriseFileHeader(int fileIndex)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(2);
				ht.Add("Category","Policy");
				ht.Add("FileIndex",fileIndex.ToString());

				byte[] bytes=mc.EmbeddedMethod("GetEnterpriseFileHeader",mc.UserID,ht);
				if (bytes!=null)
				{
					StringReader sr=
						new StringReader(Encoding.Unicode.GetString(bytes));
					XmlTextReader xr=new XmlTextReader(sr);
					xr.XmlResolver=null;

					DataSet ds=new DataSet();
					ds.ReadXml(xr);
					return ds;
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return null;
		}

		/// <summary>
		/// Any non-null response counts as success; its content is not checked.
		/// </summary>
		private bool UpdateGroupFileStatus(int fileIndex,string status)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(2);
				ht.Add("Category","Policy");
				ht.Add("FileIndex",fileIndex.ToString());
				ht.Add("Status",status);

				byte[] bytes=mc.EmbeddedMethod("UpdateGroupFileStatus",mc.UserID,ht);
				if (bytes!=null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return false;
		}

		private bool UpdateEnterpriseFileStatus(int fileIndex,string status)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(2);
				ht.Add("Category","Policy");
				ht.Add("FileIndex",fileIndex.ToString());
				ht.Add("Status",status);

				byte[] bytes=mc.EmbeddedMethod("UpdateEnterpriseFileStatus",mc.UserID,ht);
				if (bytes!=null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return false;
		}

		//Add a new file header to the database
		//return the fileIndex, -1 on failure
		//fileIndex used by the AddGroupFileBlock method
		private int AddGroupPolicyFile(int valueIndex,string fileName,int fileSize)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","Policy");
				ht.Add("ValueIndex",valueIndex.ToString());
				ht.Add("FileName",fileName);
				ht.Add("FileSize",fileSize.ToString());

				byte[] bytes=mc.EmbeddedMethod("AddGroupPolicyFile",mc.UserID,ht);
				if (bytes!=null)
				{
					return int.Parse(Encoding.Unicode.GetString(bytes));
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return -1;
		}

		//Add a new file header to the database
		//return the fileIndex, -1 on failure
		private int AddEnterprisePolicyFile(int valueIndex,string fileName,int fileSize)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","Policy");
				ht.Add("ValueIndex",valueIndex.ToString());
				ht.Add("FileName",fileName);
				ht.Add("FileSize",fileSize.ToString());

				byte[] bytes=mc.EmbeddedMethod("AddEnterprisePolicyFile",mc.UserID,ht);
				if (bytes!=null)
				{
					return int.Parse(Encoding.Unicode.GetString(bytes));
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return -1;
		}

		//Add a block to the group file specified by fileIndex
		//Return: whether sucessful
		private bool AddGroupFileBlock(int fileIndex,int blockOffset,string block)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","Policy");
				ht.Add("FileIndex",fileIndex.ToString());
				ht.Add("BlockOffset",blockOffset.ToString());
				ht.Add("Block",block);

				byte[] bytes=mc.EmbeddedMethod("AddGroupFileBlock",mc.UserID,ht);
				if (bytes!=null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return false;
		}

		//Add a block to the enterprise file specified by fileIndex
		//Return: whether sucessful
		private bool AddEnterpriseFileBlock(int fileIndex,int blockOffset,string block)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","Policy");
				ht.Add("FileIndex",fileIndex.ToString());
				ht.Add("BlockOffset",blockOffset.ToString());
				ht.Add("Block",block);

				byte[] bytes=mc.EmbeddedMethod("AddEnterpriseFileBlock",mc.UserID,ht);
				if (bytes!=null)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return false;
		}

		//Retrieve a block of a Enterprise file
		//Return: a block of binary bytes (decoded from base64)
		private byte[] GetEnterprisePolicyFileBlock(int fileIndex,int blockOffset,int blockSize)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","Policy");
				ht.Add("FileIndex",fileIndex.ToString());
				ht.Add("BlockOffset",blockOffset.ToString());
				ht.Add("BlockSize",blockSize.ToString());

				byte[] bytes=mc.EmbeddedMethod("GetEnterprisePolicyFileBlock",mc.UserID,ht);
				if (bytes!=null)
				{
					return Convert.FromBase64String(Encoding.Unicode.GetString(bytes));
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return null;
		}

		//Retrieve a block of a group file
		//Return: a block of binary bytes (decoded from base64)
		private byte[] GetGroupPolicyFileBlock(int fileIndex,int blockOffset,int blockSize)
		{
			errorStr=string.Empty;

			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","Policy");
				ht.Add("FileIndex",fileIndex.ToString());
				ht.Add("BlockOffset",blockOffset.ToString());
				ht.Add("BlockSize",blockSize.ToString());

				byte[] bytes=mc.EmbeddedMethod("GetGroupPolicyFileBlock",mc.UserID,ht);
				if (bytes!=null)
				{
					return Convert.FromBase64String(Encoding.Unicode.GetString(bytes));
				}
			}
			catch (Exception ex)
			{
				errorStr=ex.ToString();
			}
			return null;
		}
	}
}
