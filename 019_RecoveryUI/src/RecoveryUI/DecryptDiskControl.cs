using System;
using System.Windows.Forms;
using CydaNia.LanraLio;

namespace RecoveryUI
{
    /// <summary>
    /// Base of the handlers that drive the action button of the disk page (decrypt, provision, unprovision).
    /// The handler takes over the first button of the main menu for the disk page and follows the disk the
    /// user selects there.
    /// </summary>
    public abstract class DecryptDiskControl
    {
        protected DiskSelection diskSelection;
        protected MenuStrip leftMenuStrip;
        protected CydaNia.UI.CrossOS.button actionButton;

        /// <summary>Index of the disk being provisioned, -1 when none is.</summary>
        protected int isProvisionDisk = -1;

        /// <summary>Set when the preboot of the system disk was removed; the console then reboots on leaving.</summary>
        public bool bIsUninstallPreboot = false;

        public bool IsMagicUserAutoLoginAndRunDecyptingDisk;

        protected DecryptDiskControl(DiskSelection diskSelectionForm, MenuStrip leftMenu, CydaNia.UI.CrossOS.button decryptBtn)
        {
            diskSelection = diskSelectionForm;
            leftMenuStrip = leftMenu;
            actionButton = decryptBtn;

            diskSelection.ClickedEventHandler = OnActionButtonClicked;
            diskSelection.PageInfoUpdated += DiskPage_SelectedIndexChanged;
        }

        protected abstract void DiskPage_SelectedIndexChanged(OptionPageBase page);

        public abstract void OnActionButtonClicked(object sender, EventArgs e);

        internal abstract void SetActionButtonAccordingToCurrentState();

        private DiskProperty SelectedDisk()
        {
            if (!diskSelection.IsDiskPageSelected() || diskSelection.DetectedDiskList == null)
            {
                return null;
            }
            int selectedDiskIndex = diskSelection.SelectedDiskIndex();
            if (selectedDiskIndex < 0 || selectedDiskIndex >= diskSelection.DetectedDiskList.Count)
            {
                return null;
            }
            return diskSelection.DetectedDiskList[selectedDiskIndex];
        }

        /// <summary>
        /// The disk page shows a disk of this device (known) that is encrypted.
        /// </summary>
        protected bool IsMyFDEDiskSelected()
        {
            DiskProperty aDisk = SelectedDisk();
            return aDisk != null
                && DiskPropertyUtil.IsMineByDiskID(aDisk.DiskID, diskSelection.KnownDiskList)
                && aDisk.Encryption != DiskEncryption.None;
        }

        /// <summary>
        /// The disk page shows a plain disk: not encrypted and not known to this device.
        /// </summary>
        protected bool IsPlaintDiskSelected()
        {
            DiskProperty aDisk = SelectedDisk();
            return aDisk != null
                && aDisk.Encryption == DiskEncryption.None
                && !DiskPropertyUtil.IsMineByDiskID(aDisk.DiskID, diskSelection.KnownDiskList);
        }
    }
}
