using System;
using System.Data;
using System.Windows.Forms;
using RecoveryUI.Properties;

namespace RecoveryUI
{
    /// <summary>
    /// Option page that lists the audit events kept in the server data (the DataSet "EventLog").
    /// </summary>
    public class ViewLogs : OptionPageBase
    {
        public delegate void CancelLogView();
        public event CancelLogView Cancel;

        private static readonly string[] LogColumns = { "ModTimeStamp", "UserID", "DeviceID", "ModuleName", "MessageID", "Category", "Severity", "Other" };

        private DataSet _logs;
        private DataGridView dataGridViewLogs;

        public ViewLogs()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The event log to show; each row of its first table is an event.
        /// </summary>
        public DataSet Logs
        {
            get { return _logs; }
            set
            {
                _logs = value;
                ShowLogs();
            }
        }

        private void InitializeComponent()
        {
            this.dataGridViewLogs = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLogs)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewLogs
            // 
            this.dataGridViewLogs.AllowUserToAddRows = false;
            this.dataGridViewLogs.AllowUserToDeleteRows = false;
            this.dataGridViewLogs.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewLogs.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewLogs.Name = "dataGridViewLogs";
            this.dataGridViewLogs.ReadOnly = true;
            this.dataGridViewLogs.RowHeadersVisible = false;
            this.dataGridViewLogs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewLogs.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.OnLogsBound);
            // 
            // ViewLogs
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.dataGridViewLogs);
            this.Name = "ViewLogs";
            this.Size = new System.Drawing.Size(560, 330);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLogs)).EndInit();
            this.ResumeLayout(false);
        }

        private static string Caption(string column)
        {
            switch (column)
            {
                case "ModTimeStamp": return Resources.ViewLog_Caption_TimeStamp;
                case "UserID": return Resources.ViewLog_Caption_UserID;
                case "DeviceID": return Resources.ViewLog_Caption_DeviceID;
                case "ModuleName": return Resources.ViewLog_Caption_ModuleName;
                case "MessageID": return Resources.ViewLog_Caption_MessageID;
                case "Category": return Resources.ViewLog_Caption_Category;
                case "Severity": return Resources.ViewLog_Caption_Severity;
                default: return Resources.ViewLog_Caption_Other;
            }
        }

        /// <summary>
        /// The name of an audit code kept as its number, or the value as it is.
        /// </summary>
        private static string CodeName(Type codes, object value)
        {
            int code;
            if (value != null && Int32.TryParse(value.ToString(), out code) && Enum.IsDefined(codes, code))
            {
                return Enum.GetName(codes, code);
            }
            return value == null ? String.Empty : value.ToString();
        }

        private void ShowLogs()
        {
            DataTable view = new DataTable("Logs");
            foreach (string column in LogColumns)
            {
                view.Columns.Add(Caption(column), typeof(string));
            }

            if (_logs != null && _logs.Tables.Count > 0)
            {
                DataTable events = _logs.Tables[0];
                foreach (DataRow row in events.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    DataRow line = view.NewRow();
                    for (int i = 0; i < LogColumns.Length; i++)
                    {
                        object value = events.Columns.Contains(LogColumns[i]) ? row[LogColumns[i]] : null;
                        if (LogColumns[i] == "MessageID")
                            line[i] = CodeName(typeof(CydaNia.Audit.AuditMessage), value);
                        else if (LogColumns[i] == "Category")
                            line[i] = CodeName(typeof(CydaNia.Audit.AuditCategory), value);
                        else if (LogColumns[i] == "Severity")
                            line[i] = CodeName(typeof(CydaNia.Audit.AuditSeverity), value);
                        else
                            line[i] = value == null ? String.Empty : value.ToString();
                    }
                    view.Rows.Add(line);
                }
            }
            dataGridViewLogs.DataSource = view;
        }

        private void OnLogsBound(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            dataGridViewLogs.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        private void onCloseClick(object sender, EventArgs e)
        {
            if (Cancel != null)
            {
                Cancel();
            }
        }

        public override ActiveInfo GetActiveInfo()
        {
            return new ActiveInfo(ActiveInfo.MainMenuButtonSet.One,
                new ActiveInfo.ButtonInfo(Resources.MainMenu_Button_Close, onCloseClick, null),
                new ActiveInfo.ButtonInfo(),
                new ActiveInfo.ButtonInfo(),
                new ActiveInfo.ButtonInfo());
        }
    }
}
