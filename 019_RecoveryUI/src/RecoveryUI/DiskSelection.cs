/*
 * Shows a decryption page whose drop-down list switches between a summary grid of all detected
 * disks and a progress view for a single disk. Item 0 of the list is the summary, and item n+1 is
 * disk n; the disk items are added once an encryption-status array arrives. Callers first hand in
 * the detected and known disk lists, then push whole status arrays through UpdateDisksStatus or
 * single entries through UpdateSpecificDiskStatus. Both store the data and redraw whichever page
 * is showing. The summary grid's status column and the progress control are rebuilt from the
 * stored array, found by disk name or by each detected disk's DiskIndex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RecoveryUI.Properties;

namespace RecoveryUI
{
    public partial class DiskSelection : OptionPageBase
    {
        #region Fields

        /// <summary>
        /// Handler given to the Decrypt button that GetActiveInfo builds.
        /// </summary>
        public System.EventHandler ClickedEventHandler { get; set; }
        /// <summary>
        /// Indexed by each detected disk's DiskIndex, not by its position in the detected list. It
        /// is replaced whole by UpdateDisksStatus, and one entry at a time by
        /// UpdateSpecificDiskStatus.
        /// </summary>
        private CydaNia.LanraLio.DiskEncryptionStatus[] _disksEncryptionStatus = null;
        private List<CydaNia.LanraLio.DiskProperty> _detectedDiskList;
        /// <summary>
        /// Disks whose DiskID appears here count as the user's own; disks not listed here are
        /// reported as owned by others.
        /// </summary>
        private List<CydaNia.LanraLio.DiskProperty> _knownDiskList;
        /// <summary>
        /// Combo box layout: item 0 is the summary page and disk n sits at item n + 1, so
        /// subtracting FIRST_DISK_STATUS_INTEM_INDEX turns a combo index into a disk index.
        /// </summary>
        const int SUMMARY_ITEM_INDEX = 0;
        const int FIRST_DISK_STATUS_INTEM_INDEX = 1;
        public const int NO_DISK_IS_SELECTED = -1;
        /// <summary>
        /// While false, the combo box and summary panel stay visible and the page opens on the
        /// summary. When true, both are hidden and UpdateDisksStatus jumps straight to the first
        /// disk page.
        /// </summary>
        private bool Show_Patch2_UI = false;

        #endregion

        #region Properties

        public List<CydaNia.LanraLio.DiskProperty> DetectedDiskList
        {
            get { return _detectedDiskList; }
        }

        public List<CydaNia.LanraLio.DiskProperty> KnownDiskList
        {
            get { return _knownDiskList; }
        }

        public CydaNia.LanraLio.DiskEncryptionStatus[] DisksEncryptionStatus
        {
            get { return _disksEncryptionStatus; }
        }
        #endregion

        #region Constructor & Destructor

        public DiskSelection()
        {
            InitializeComponent();

            if (Show_Patch2_UI)
            {
                panel_summary.Visible = false;
                comboBox_diskPage.Visible = false;
            }
            else
            {
                // Setting the index raises SelectedIndexChanged, which shows the summary panel.
                // With no disk data yet, the grid is left empty.
                comboBox_diskPage.SelectedIndex = SUMMARY_ITEM_INDEX;
            }

            // Lets the hosting menu re-read this page's button set after the initial page is
            // chosen.
            this.NotifyPageInfoUpdated();            
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Test current page is summary information page or not
        /// </summary>
        /// <returns>
        /// Return true: summary page is selected
        /// Return false: summary page is not selected
        /// </returns>
        public bool IsSummaryPageSelected()
        {
            // A combo index of -1 (nothing selected) is not the summary, so IsDiskPageSelected
            // reports true in that case.
            if (comboBox_diskPage.SelectedIndex == SUMMARY_ITEM_INDEX)
            {
                return true;
            }

            return false;
        }

        public bool IsDiskPageSelected()
        {
            return !(IsSummaryPageSelected());
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Initialize combo box ui.
        /// </summary>
        /// <param name="diskEncryptionStatus">The encryption status of the detected disks.</param>
        private void InitComboBox(CydaNia.LanraLio.DiskEncryptionStatus[] diskEncryptionStatus)
        {
            // Labels start at 1, so the first status entry becomes item 1, right after the summary
            // item.
            for (int loop = 1; loop <= diskEncryptionStatus.Length; loop++)
            {
                comboBox_diskPage.Items.Add(string.Format(Resources.DiskSelection_DiskTag, loop));
            }
        }

        /// <summary>
        /// Get disk size string of DiskEncryptionStatus from disk name.
        /// </summary>
        /// <param name="diskName">Specified disk name.</param>
        /// <returns>DiskSize value of DiskEncryptionStatus from disk name.</returns>
        private string GetDiskSizeString(string diskName)
        {            
			// first convert DiskSize's unit to GB, then to string format

			CydaNia.LanraLio.DiskEncryptionStatus status =
				CydaNia.LanraLio.DiskPropertyUtil.GetDiskStatusByDiskName(diskName, this.DisksEncryptionStatus);
			// No status entry with this disk name gives an empty size cell instead of "0 GB".
			if (status == null)
				return String.Empty;

			ulong gb = 0;
			double gbDouble = 0;
			try
			{
				// Converts bytes to GiB and rounds halves up. For example, 2684354560 bytes is
				// exactly 2.5 and becomes 3, and 500107862016 bytes (about 465.76) becomes 466.
				gbDouble = Math.Round(status.DiskSize / 1024f / 1024f / 1024f, MidpointRounding.AwayFromZero);
				gb = (ulong)gbDouble;
			}
			catch(Exception ec)
			{
				// If the conversion throws, the failure is logged and gb keeps its initial 0, so
				// the row still shows a size.
				CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LEVEL_DETAILED, "Status.DiskSize: " + status.DiskSize + " convert to GB: " + gbDouble);
				CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LEVEL_DETAILED, "GetDiskSizeString exception: " + ec.ToString());
			}

            return string.Format(Resources.DiskSelection_DiskSize_UnitGB, gb);
        }

        private string GetEncryptionStatusString(CydaNia.LanraLio.DiskEncryptionStatus status)
        { 
			// Fraction of the disk already encrypted; for example, 250 of 1000 units gives 0.25,
			// shown as "25.00%".
			double percent = ((double)status.EncryptedSize / (double)status.DiskSize);
            // A disk reported as fully encrypted always shows 100.00%, and any ratio above 1 is
            // capped there too.
            if (status.Encrypting == CydaNia.EncryptionStatus.Encrypted
                ||
                percent > 1)
            {
                percent = 1;
            }

            // The result is the text from DiskProgress for this state, followed by the percentage
            // with two decimals in parentheses.
            return string.Format("{0} ({1})",
                EncryptionProcess.DiskProgress.GetEncryptStatusString(status),
                string.Format("{0:0.00}%", 100 * percent));
        }
        /// <summary>
        /// Generate the array of summary information.
        /// </summary>
        /// <param name="diskIndex">Index of array must equal with diskIndex. Do not arbitrarly use index of array.</param>
        /// <param name="diskProperty">The disk property.</param>
        /// <returns>The array of summary information.</returns>
        private string[] GenerateRowInfo(int diskIndex, CydaNia.LanraLio.DiskProperty diskProperty)
        {
            // Cell order must match the grid columns diskNumber, diskSize and actionStatus.
            // UpdateSummaryGridView rewrites only index 2. The number is 1-based and two digits,
            // so index 0 shows "01" and index 11 shows "12".
            string[] rowInfo = new string[]{
                                                string.Format("{0:D2}", diskIndex+1),
                                                GetDiskSizeString(diskProperty.DiskName),
                                                GetActionStatusString(diskProperty)
                                            };
            return rowInfo;
        }
        #endregion

        #region Disk summary information

        private string GetActionStatusString(CydaNia.LanraLio.DiskProperty diskProperty)
        {
            CydaNia.LanraLio.DiskProperty diskPropertyTmp = diskProperty;

            CydaNia.LanraLio.DiskEncryptionStatus status =
                   CydaNia.LanraLio.DiskPropertyUtil.GetDiskStatusByDiskName(diskPropertyTmp.DiskName, this.DisksEncryptionStatus);
            // A disk without a status entry gets an empty status cell.
            if (status == null)
                return String.Empty;
            string strActionStatus = string.Empty;
            // Orphan is checked first and wins whoever owns the disk. A known disk that is not in
            // state None shows progress. Hardware encryption shows as finished at 100%, software
            // shows the live percentage, and any other encryption kind leaves the cell empty.
            // Every other disk is labelled as belonging to others.
            if (status.Encrypting == CydaNia.EncryptionStatus.Orphan)
            {
                strActionStatus = Resources.DiskSelection_DiskOwner_Orphan;
            }
            else if (CydaNia.LanraLio.DiskPropertyUtil.IsMineByDiskID(diskPropertyTmp.DiskID, _knownDiskList)
                && status.Encrypting != CydaNia.EncryptionStatus.None)
            {
                if (diskPropertyTmp.Encryption == CydaNia.LanraLio.DiskEncryption.Hardware)
                {
                    strActionStatus = Resources.DiskProgress_UpdateDisk_Finished_encryption_ + "(100%)";
                }
                else if (diskPropertyTmp.Encryption == CydaNia.LanraLio.DiskEncryption.Software)
                {
                    strActionStatus = GetEncryptionStatusString(status);
                }

            }
            else
            {
                strActionStatus = Resources.DiskSelection_DiskOwner_Others;
            }

            return strActionStatus;
        }

        /// <summary>
        /// Only stores the list reference; nothing on screen changes until the next status update
        /// or page change.
        /// </summary>
        public void UpdateDetectedDisksList(List<CydaNia.LanraLio.DiskProperty> detectedDiskList)
        {
            _detectedDiskList = detectedDiskList;
        }

        public void UpdateKnownDisksList(List<CydaNia.LanraLio.DiskProperty> knownDiskList)
        {
            _knownDiskList = knownDiskList;
        }

        /// <summary>
        /// Initialize summary table
        /// </summary>
        private void InitSummaryGridView()
        {
            // The grid is built only once all three data sets are present and non-empty. Otherwise
            // it stays empty, and later callers retry because they test for zero rows.
            if (DisksEncryptionStatus == null || 
                DisksEncryptionStatus.Length == 0 ||
                DetectedDiskList == null ||
                DetectedDiskList.Count == 0 ||
                KnownDiskList == null ||
                KnownDiskList.Count == 0)
            {
                return;
            }

            dataGridView_summary.ReadOnly = true;

            // One row per detected disk, in list order, which is the order UpdateSummaryGridView
            // relies on when it writes back by row index.
            for (int i = 0; i < DetectedDiskList.Count; i++)
            {
                dataGridView_summary.Rows.Add(GenerateRowInfo(i, DetectedDiskList[i]));
            }
        }
 
        /// <summary>
        /// Refresh the disk status of specific index.
        /// </summary>
        /// <param name="diskIndex">Disk index.</param>
        /// <param name="diskStatus">The disk status about specific index.</param>
        /// <returns>Is refresh successful.</returns>
        public Boolean UpdateSpecificDiskStatus(int diskIndex, CydaNia.LanraLio.DiskEncryptionStatus diskStatus)
        {
            // we use _disksStatus array to keep encryption status
            if (_disksEncryptionStatus == null || diskIndex >= _disksEncryptionStatus.Length || diskStatus == null)
            {
                return false;
            }

            // The stored array is updated even when the page showing belongs to another disk. That
            // disk's view picks up the change when the user selects it.
            _disksEncryptionStatus[diskIndex] = diskStatus;

            // Redraws the page currently selected, which may be a different disk from diskIndex.
            if (IsDiskPageSelected())
            {
                UpdateSpecificDiskStatus(comboBox_diskPage.SelectedIndex - FIRST_DISK_STATUS_INTEM_INDEX);
            }
            else
            {
                UpdateSummaryGridView();
            }

            return true;
        }

        private Boolean UpdateSpecificDiskStatus(int diskIndex)
        {
            // diskIndex is a position in the detected list, matching the combo order. The detected
            // disk's own DiskIndex then picks its entry in the status array, so the two indexes
            // can differ.
            CydaNia.LanraLio.DiskProperty detectedDisk = _detectedDiskList[diskIndex];

            // find the disk-index in DiskEncryptionStatus of detection 
            int encryptingDiskIndex = Convert.ToInt32(detectedDisk.DiskIndex);

            // get Disk Encryption Status structure by the index returned above
            CydaNia.LanraLio.DiskEncryptionStatus diskStatus = _disksEncryptionStatus[encryptingDiskIndex];

            // Live progress is shown only for a known disk that is being handled, using software
            // encryption and not in disk-wipe mode. Hardware and disk-wipe disks show only their
            // caption.
            if (CydaNia.LanraLio.DiskPropertyUtil.IsMineByDiskID(detectedDisk.DiskID, _knownDiskList)
                && diskStatus.Encrypting != CydaNia.EncryptionStatus.None)
            {
                if (diskStatus.IsHardware || diskStatus.EncryptionMode == CydaNia.EncryptionType.eODE_DISKWIPE)
                {
                    diskProgress.OnlyShowDiskCaption(diskStatus);
                }
                else
                {
                    diskProgress.UpdateDisk(diskStatus);
                }
            }
            else
            {
				// Disks that are not known, or whose state is None, show only their caption with
				// no progress.
				diskProgress.OnlyShowDiskCaption(diskStatus);
            }

            return true;
        }

        /// <summary>
        /// Refresh the whole disk status in the grid of summary.
        /// </summary>
        /// <returns>Is refresh successful.</returns>
        private Boolean UpdateSummaryGridView()
        {
            // Returning false leaves the existing cells unchanged.
            if (DisksEncryptionStatus == null ||
                DisksEncryptionStatus.Length <= 0 ||
                DetectedDiskList.Count == 0 ||
                KnownDiskList.Count == 0)
            {
                return false;
            }

            MethodInvoker invoker = null;
            CydaNia.LanraLio.DiskProperty diskProperty = null;

            for (int i = 0; i < DetectedDiskList.Count; i++)
            {
                diskProperty = DetectedDiskList[i];
                // Rows are rewritten only where they already exist; disks beyond the current row
                // count are skipped until the grid is rebuilt.
                if (i < dataGridView_summary.Rows.Count)
                {
                    if (this.InvokeRequired)
                    {
                        if (invoker == null)
                        {                            
                            // The single delegate captures the variables i and diskProperty, not
                            // their values. Because Invoke blocks until the UI thread has run it,
                            // each call sees the current loop values.
                            invoker = delegate
                            {
                                dataGridView_summary.Rows[i].Cells[2].Value = GetActionStatusString(diskProperty);
                            };
                        }
                        // Marshals the cell write to the UI thread when the update arrives from
                        // another thread.
                        this.Invoke(invoker);
                    }
                    else
                    {
                        dataGridView_summary.Rows[i].Cells[2].Value = GetActionStatusString(diskProperty);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Update the internal DiskStatus container _disksStatus. 
        /// Notice: Just update the internal DiskStatus container, 
        ///         not really visible UI.
        /// </summary>
        /// <param name="diskEncryptionStatus">new DiskStatus list.</param>
        public void UpdateDisksStatus(CydaNia.LanraLio.DiskEncryptionStatus[] diskEncryptionStatus)
        {
            // must be excepiton safe, or it may crash the Decrypt UI...
            try
            {
                // The data is stored before the visibility check, so a hidden page still has
                // current data when it is later shown or queried.
                _disksEncryptionStatus = diskEncryptionStatus;

                // Do nothing for UI if this form is not visible 
                if (!this.Visible)
                {
                    return;
                }

                if (diskEncryptionStatus != null)
                {
                    // A count of 1 or less means only the summary item exists, so the disk items
                    // are added once, on the first status array that arrives while the page is
                    // visible.
                    if (comboBox_diskPage.Items.Count <= 1)
                    {
                        InitComboBox(_disksEncryptionStatus);

                        if (Show_Patch2_UI && diskEncryptionStatus.Length > 0)
                        {
                            comboBox_diskPage.SelectedIndex = FIRST_DISK_STATUS_INTEM_INDEX;
                        }
                    }

                    // Builds the grid on the first call that has every list filled in. Later calls
                    // only refresh the status column.
                    if (dataGridView_summary.Rows.Count == 0)
                    {
                        InitSummaryGridView();
                    }

                    if (IsDiskPageSelected())
                    {
						UpdateSpecificDiskStatus(comboBox_diskPage.SelectedIndex - FIRST_DISK_STATUS_INTEM_INDEX);
                    }
                    else
                    {
                        UpdateSummaryGridView();
                    }
                }
            }
            catch (Exception ec)
            {
                // Exceptions are logged and swallowed so that a bad status update leaves the page
                // running.
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LEVEL_SUMMARY, "LanraLio: UpdateDiskStatus: " + ec.ToString());
                return;
            }
        }

        /// <summary>
        /// Execute when disk page combo box select changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void comboBox_diskPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Switching pages toggles which of the two views is visible, then fills that view
                // from the stored data.
                if (IsSummaryPageSelected())
                {
                    // Show summary grid view.
                    panel_summary.Visible = true;
                    diskProgress.Visible = false;

                    if (dataGridView_summary.Rows.Count == 0)
                    {
                        InitSummaryGridView();
                    }
                    // Runs right after a possible rebuild, so a freshly built grid gets its status
                    // column refreshed straight away.
                    UpdateSummaryGridView();
                }
                else
                {
                    // Show a disk information page.
                    panel_summary.Visible = false;
                    diskProgress.Visible = true;

                    UpdateSpecificDiskStatus(comboBox_diskPage.SelectedIndex - FIRST_DISK_STATUS_INTEM_INDEX);
                }

                // The host is told again after every switch so it can refresh its buttons for the
                // page now showing.
                this.NotifyPageInfoUpdated();
            }
            catch (Exception ec)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.LEVEL_SUMMARY, "LanraLio: comboBox_diskPage_SelectedIndexChanged: " + ec.ToString());
            }
        }

        /// <summary>
        /// Execute when selection in summary grid changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void dataGridView_summary_SelectionChanged(object sender, EventArgs e)
        {
            // Clearing every selection keeps any row from looking highlighted, so the grid stays
            // display-only.
            dataGridView_summary.ClearSelection();
        }

        /// <summary>
        /// Get index of selected disk.
        /// </summary>
        /// <returns>NO_DISK_IS_SELECTED if current page is summary page.
        ///         Otherwise, the index of selected disk is returned.</returns>
        public int SelectedDiskIndex()
        {
            // NO_DISK_IS_SELECTED stands for "summary page is selected.".
            if (comboBox_diskPage.SelectedIndex == SUMMARY_ITEM_INDEX)
                return NO_DISK_IS_SELECTED;

            // For example, combo item 3 maps to disk index 2.
            return comboBox_diskPage.SelectedIndex - FIRST_DISK_STATUS_INTEM_INDEX;
        }
        #endregion

        #region IOptionPage Members

        public override OptionPageBase.ActiveInfo GetActiveInfo()
        {
            OptionPageBase.ActiveInfo.MainMenuButtonSet buttonSet = OptionPageBase.ActiveInfo.MainMenuButtonSet.decrypt_cancle;
            // Only the first slot is a real button, Decrypt, which calls ClickedEventHandler. The
            // other three are default-constructed entries that fill the fixed size of four.
            OptionPageBase.ActiveInfo.ButtonInfo[] buttonInfoList = new OptionPageBase.ActiveInfo.ButtonInfo[4];
            buttonInfoList[0] = new OptionPageBase.ActiveInfo.ButtonInfo(Resources.MainMenu_Button_Decrypt, ClickedEventHandler, null);
            buttonInfoList[1] = new OptionPageBase.ActiveInfo.ButtonInfo();
            buttonInfoList[2] = new OptionPageBase.ActiveInfo.ButtonInfo();
            buttonInfoList[3] = new OptionPageBase.ActiveInfo.ButtonInfo();

            return new OptionPageBase.ActiveInfo(buttonSet, buttonInfoList);
        }

        /// <summary>
        /// Enables or disables the combo box, which locks or unlocks switching between the summary
        /// and the disk pages.
        /// </summary>
        public bool EnableDiskPageSelection
        {
            set { this.comboBox_diskPage.Enabled = value; }
            get { return this.comboBox_diskPage.Enabled; }
        }

        #endregion
    }
}
