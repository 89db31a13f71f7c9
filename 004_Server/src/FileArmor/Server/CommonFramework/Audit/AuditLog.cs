using System;
using System.Data;
using CydaNia.Communications;

namespace CydaNia.Audit
{
    /// <summary>
    /// Audit log of a server session. Events are kept in the table "ErrorLog" of the DataSet "EventLog" of the saved
    /// data (one row per event: DeviceID, UserID, ModuleName, MessageID, Category, Severity, Other, ModTimeStamp) until
    /// they are sent to the server.
    /// </summary>
    public class AuditLog
    {
        private const string EventLogName = "EventLog";
        private const string EventTableName = "ErrorLog";
        private static readonly string[] EventColumns = { "DeviceID", "UserID", "ModuleName", "MessageID", "Category", "Severity", "Other", "ModTimeStamp" };

        private readonly ServerCommunications _serverComm;

        internal AuditLog(ServerCommunications serverComm)
        {
            _serverComm = serverComm;
        }

        /// <summary>
        /// Records an event of the last signed-in user on this device.
        /// </summary>
        public void AddAudit(AuditMessage message)
        {
            AddAudit(message, AuditSeverity.LogOnly, AuditCategory.LogMessage, _serverComm.LastLoggedinUser(), _serverComm.DeviceID, _serverComm.ApplicationNameFriendly, string.Empty);
        }

        public void AddAudit(AuditMessage message, AuditSeverity severity, AuditCategory category, string user, string deviceId, string application)
        {
            AddAudit(message, severity, category, user, deviceId, application, string.Empty);
        }

        public void AddAudit(AuditMessage message, AuditSeverity severity, AuditCategory category, string user, string deviceId, string application, string details)
        {
            DataSet eventLog = GetEventLog();
            lock (eventLog)
            {
                DataTable table = eventLog.Tables[EventTableName];
                DataRow row = table.NewRow();
                row["DeviceID"] = deviceId ?? string.Empty;
                row["UserID"] = user ?? string.Empty;
                row["ModuleName"] = application ?? string.Empty;
                row["MessageID"] = ((int)message).ToString();
                row["Category"] = ((int)category).ToString();
                row["Severity"] = ((int)severity).ToString();
                row["Other"] = details ?? string.Empty;
                row["ModTimeStamp"] = DateTime.UtcNow.ToString("u");
                table.Rows.Add(row);
                eventLog.AcceptChanges();
            }
        }

        /// <summary>
        /// Adds the events of another log (e.g. one a client sent over IPC) to this one, column by column name.
        /// </summary>
        public void MergeAuditLogs(DataSet logs)
        {
            if (logs == null)
            {
                return;
            }

            DataSet eventLog = GetEventLog();
            lock (eventLog)
            {
                DataTable table = eventLog.Tables[EventTableName];
                foreach (DataTable source in logs.Tables)
                {
                    foreach (DataRow sourceRow in source.Rows)
                    {
                        if (sourceRow.RowState == DataRowState.Deleted)
                        {
                            continue;
                        }
                        DataRow row = table.NewRow();
                        foreach (DataColumn column in table.Columns)
                        {
                            if (source.Columns.Contains(column.ColumnName))
                            {
                                row[column.ColumnName] = sourceRow[column.ColumnName];
                            }
                        }
                        table.Rows.Add(row);
                    }
                }
                eventLog.AcceptChanges();
            }
        }

        /// <summary>
        /// Sends the recorded events to the server and removes those it took.
        /// </summary>
        internal bool SendToServer(IServerComm server)
        {
            DataSet eventLog = GetEventLog();
            DataSet events;
            int count;
            lock (eventLog)
            {
                count = eventLog.Tables[EventTableName].Rows.Count;
                if (count == 0)
                {
                    return true;
                }
                events = eventLog.Copy();
            }

            if (!server.WriteEventLog(events))
            {
                return false;
            }

            // Events recorded meanwhile were added after the ones sent.
            lock (eventLog)
            {
                DataTable table = eventLog.Tables[EventTableName];
                for (int i = 0; i < count && table.Rows.Count > 0; i++)
                {
                    table.Rows.RemoveAt(0);
                }
                eventLog.AcceptChanges();
            }
            return true;
        }

        private DataSet GetEventLog()
        {
            ServerCommunicationsData data = _serverComm.GetServerData;
            lock (data)
            {
                DataSet eventLog = data.Access(EventLogName);
                if (eventLog == null)
                {
                    eventLog = new DataSet(EventLogName);
                    data.Add(eventLog);
                }
                lock (eventLog)
                {
                    if (!eventLog.Tables.Contains(EventTableName))
                    {
                        eventLog.Tables.Add(EventTableName);
                    }
                    DataTable table = eventLog.Tables[EventTableName];
                    foreach (string column in EventColumns)
                    {
                        if (!table.Columns.Contains(column))
                        {
                            table.Columns.Add(column, typeof(string));
                        }
                    }
                }
                return eventLog;
            }
        }
    }
}
