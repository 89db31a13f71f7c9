using System;
using System.Web;
using System.IO;
using System.Collections;
using CydaNia;


namespace CydaNia
{
	/// <summary>
	/// This object is provided to allow download of files
	/// using a simple calling sequence as opposed to directly
	/// calling the PolicyServer WebService and having to handle
	/// all of the marshaling and such.
	/// </summary>
	public class DownloadFiles
	{
	    private readonly MAClient _maclient;
		private readonly string _application;

		/// <summary>
		/// Creates the object given an already configured MAClient object
		/// and an application for the downloads.
		/// </summary>
		public DownloadFiles(MAClient mc, string applicationName)
		{
			if (mc==null)
			{
				throw (new System.ArgumentNullException());
			}

			if (string.IsNullOrEmpty(applicationName))
			{
				throw (new System.ArgumentException("requires an application name"));
			}

			_application = applicationName;
			_maclient = mc;
		}

		/// <summary>
		/// Deleting first means a failed download cannot leave an older file that is then read as
		/// fresh. The enterprise download runs only when the group download returns false. The
		/// original exception survives only as its message.
		/// </summary>
		private void DownloadPolicyServerFile(int index, string fileName)
		{
			try
			{
				MAFileTransfer mtf = new MAFileTransfer(_maclient);

				// First delete any file with the same name
				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}

				if ((mtf.DownloadGroupFileFromServer(index, fileName) == false) && (mtf.DownloadEnterpriseFileFromServer(index, fileName) == false))
				{
					throw (new Exception("DownloadFileFromServer returned false for index " + index + "."));
				}
			}
			catch(Exception ex)
			{
				throw (new Exception("Failed to download file " + fileName + " with index " + index + " from PolicyServer. " + ex.Message));
			}
		}

		/// <summary>
		/// Returns null when no definition has data type File, when no value row matches one, or
		/// when any step throws. A missing or non-string PolicyDataType throws and so ends in null.
		/// Indices are compared as text so that differing column types still match.
		/// </summary>
		private int[] GetFileIndices(System.Data.DataSet polices)
		{
		    try
			{
				ArrayList psf = new ArrayList();
				ArrayList fileIndex = new ArrayList();

				foreach (System.Data.DataRow pDef in polices.Tables["PolicyDefinitions"].Rows)
				{
					if (((string)pDef["PolicyDataType"]) == "File")
					{
						psf.Add(pDef["PolicyIndex"]);
					}
				}

				if (psf.Count==0)
				{
					return null;
				}

				foreach (System.Data.DataRow pVal in polices.Tables["PolicyValues"].Rows)
				{
					for (int i=0;i<psf.Count;i++)
					{
						if (pVal["PolicyIndex"].ToString()==psf[i].ToString())
						{
							fileIndex.Add(pVal["ValueIndex"]);
						}
					}
				}

				if (fileIndex.Count==0)
				{
					return null;
				}

				// Create the int[] to return to the caller.
				int[] InxA = new int[fileIndex.Count];

				for (int i=0;i<fileIndex.Count;i++)
				{
					InxA[i] = Int32.Parse(fileIndex[i].ToString());

				}

				return InxA;
			}
			catch (Exception ex)
			{
				MATrace.WriteLine(MATrace.LogLevel.Engineering, ex.ToString());
			}

			return null;
		}

		/// <summary>
		/// Downloads all of the files defined by the Policy download provided
		/// from the PolicyServer.
		/// </summary>
		/// <param name="policies">A reference to the DataSet to check for the indices to use.</param>
		/// <returns>A DataSet containing the file data and TimeStamps</returns>
		public System.Data.DataSet GetPolicyServerFiles(System.Data.DataSet policies)
		{
			System.Data.DataSet fileset = new System.Data.DataSet("PFiles");
			fileset.Prefix = "";
			fileset.Namespace = "http://tempuri.org/XMLSchema.xsd";
			fileset.CaseSensitive = false;
			fileset.EnforceConstraints = true;

			System.Data.DataTable FileTable = new System.Data.DataTable("Files");
			FileTable.Columns.Add(new System.Data.DataColumn("Index", typeof(string), null, System.Data.MappingType.Element));
			FileTable.Columns.Add(new System.Data.DataColumn("Data", typeof(string), null, System.Data.MappingType.Element));
			FileTable.Columns.Add(new System.Data.DataColumn("TimeStamp", typeof(string), null, System.Data.MappingType.Element));
			fileset.Tables.Add(FileTable);

			fileset.AcceptChanges();

			try
			{
				try
				{
					// Get all of the index values from the dataset using GetFileIndices
					// and download each file from the PolicyServer and put it into the
					// file set.
					foreach (int i in GetFileIndices(policies))
					{

						try
						{
							// Every index reuses the same relative path in the working directory,
							// so each file is read back before the next download overwrites it.
							DownloadPolicyServerFile(i, "tmp-policy-server-file.txt");
							byte[] fileData = File.ReadAllBytes("tmp-policy-server-file.txt");
							string strFileData = Convert.ToBase64String(fileData);

							// Now put the data into the data set
							fileset.Tables["Files"].Rows.Add(new object[] {i, strFileData, DateTime.UtcNow.ToString("u")});
							fileset.AcceptChanges();
						}
						catch (Exception ex)
						{
							MATrace.WriteLine(MATrace.LogLevel.Engineering, ex.ToString());
						}
					}
				}
				catch (Exception ex)
				{
					MATrace.WriteLine(MATrace.LogLevel.Engineering, ex.ToString());
				}

				try
				{
					// Clean up any left over files
					if (File.Exists("tmp-policy-server-file.txt"))
					{
						File.Delete("tmp-policy-server-file.txt");
					}
				}
				catch
				{}
			}
			catch (Exception ex)
			{
				throw (new Exception("Failed to download policy server files. " + ex.Message));
			}

			return fileset;
		}
	}
}
