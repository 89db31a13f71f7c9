/*
 * Sends event log records to the server through MAClient.EmbeddedMethod, with Category "Logs" and
 * the XML under "XMLLogs". LogEvent builds a one-row data set and passes its XML to the string
 * overload of WriteEventLogs. The DataTable overload first wraps a caller's table in a data set.
 * Failures show up as a false result and a message in ErrorStr.
 */
using System;
using System.Collections;
using System.Data;

namespace CydaNia
{
	public class MALogs
	{
		private MAClient maClient;
		private string errorStr;

		public MALogs(MAClient maClient)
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
				return(maClient.DeviceID);
			}
		}

		/// <summary>
		/// The DataSet is named "LogEvent", which becomes the XML root. The message goes in the
		/// Other column, and DeviceID comes from the client, not from a parameter. Exceptions are
		/// swallowed and the send result is ignored, so a failed send shows only in ErrorStr.
		/// </summary>
		public void LogEvent(string userID, string moduleName, string messageID, string category, string severity, string message)
		{
			try
			{
				DataSet logs = new DataSet("LogEvent");
				logs.Tables.Add("Log");
				logs.Tables[0].Columns.Add("DeviceID", System.Type.GetType("System.String"));
				logs.Tables[0].Columns.Add("UserID", System.Type.GetType("System.String"));
				logs.Tables[0].Columns.Add("ModuleName", System.Type.GetType("System.String"));
				logs.Tables[0].Columns.Add("MessageID", System.Type.GetType("System.String"));
				logs.Tables[0].Columns.Add("Category", System.Type.GetType("System.String"));
				logs.Tables[0].Columns.Add("Severity", System.Type.GetType("System.String"));
				logs.Tables[0].Columns.Add("Other", System.Type.GetType("System.String"));
				logs.Tables[0].Columns.Add("ModTimeStamp", System.Type.GetType("System.String"));
						
				DataRow dr = logs.Tables[0].NewRow();
				dr["DeviceID"] = maClient.DeviceID;
				dr["UserID"] = userID;
				dr["ModuleName"] = moduleName;
				dr["MessageID"] = messageID;
				dr["Category"] = category;
				dr["Severity"] = severity;
				dr["Other"] = message;
				// The "u" format gives sortable UTC text shaped like yyyy-MM-dd HH:mm:ssZ.
				dr["ModTimeStamp"] = String.Format("{0:u}", DateTime.UtcNow);
				logs.Tables[0].Rows.Add(dr);

				WriteEventLogs(logs.GetXml());
			}
			catch(System.Exception err)
			{
				err.ToString();
			}
		}

		public bool WriteEventLogs(string XMLData)
		{
			// A null reply later returns false without setting ErrorStr, so an older message may
			// remain.
			if (XMLData == null || XMLData.Length == 0)
			{
				errorStr = "ArgumentError";
				return (false);
			}

			try
			{			
				Hashtable eventLogs = new Hashtable(2);
				eventLogs.Add("Category", "Logs");
				eventLogs.Add("XMLLogs", XMLData);
				byte[] dataBuf = maClient.EmbeddedMethod("WriteEventLogs", maClient.UserID, eventLogs);                
				if (dataBuf != null)
				{
					return(true);
				}
			}
			catch(System.Exception err)
			{
				errorStr = err.ToString();
			}

			return(false);
		}

		public bool WriteEventLogs(DataTable tableLog)
		{
			if (tableLog == null || (tableLog != null && tableLog.Rows.Count == 0))
			{
				errorStr = "DataTableArgumentError";
				return (false);
			}

			try
			{			
				// Naming the DataSet "EventLog" makes that the XML root, unlike the "LogEvent"
				// root that LogEvent sends.
				DataSet logs = new DataSet("EventLog");
				logs.Merge(tableLog);
				logs.AcceptChanges();

				Hashtable eventLogs = new Hashtable(2);
				eventLogs.Add("Category", "Logs");
				eventLogs.Add("XMLLogs", logs.GetXml());
				byte[] dataBuf = maClient.EmbeddedMethod("WriteEventLogs", maClient.UserID, eventLogs);                
				if (dataBuf != null)
				{
					return(true);
				}
			}
			catch(System.Exception err)
			{
				errorStr = err.ToString();
			}

			return(false);
		}

	} //class MALogs

} //namespace CydaNia
