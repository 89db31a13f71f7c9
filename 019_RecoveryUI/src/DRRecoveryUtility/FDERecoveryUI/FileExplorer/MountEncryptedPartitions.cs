/*
 * Presents a two-pane file browser over a source folder and a destination folder, mounts the
 * encrypted disks and partitions under the current selections, and copies files between the panes.
 * A click in either list recomputes both selected partition folders, releases any loop or ed
 * device no longer under a selection, and then mounts for the source and then the destination
 * through a shell script. Two ed slots and two loop slots keep their state in fields across
 * clicks. A context menu shared by both lists records the entries it was opened on for copy,
 * paste, rename, delete, view and unmount. SetDir sets the roots of both lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Management;
using System.Text;
using LanraLio;
using CydaNia.UI.CrossOS;
using CydaNia;
using RecoveryUI.Properties;


namespace RecoveryUI
{
    public class MountEncryptedPartitions : OptionPageBase
    {
        /// <summary>
        /// Raised by the Close button from GetActiveInfo; onCloseClick does nothing when no handler
        /// is attached.
        /// </summary>
        public delegate void CancelMount();
        public event CancelMount Cancel;

        /// <summary>
        /// The copy button starts disabled and is enabled only by a single click in the source
        /// list.
        /// </summary>
        public MountEncryptedPartitions()
        {
            InitializeComponent();
            this.buttonCopy.Enabled = false;
        }

        void onCloseClick(object sender, EventArgs e)
        {
            if (Cancel != null)
            {
                Cancel();
            }
        }

        private IContainer components;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem renameToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem viewEditToolStripMenuItem;
        private FilesBrowser.FilesListBox filesListBoxSrc;
        private FilesBrowser.FilesListBox filesListBoxDest;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem unmountToolStripMenuItem;
        private Label label1;
        private Label label2;
        private Button buttonCopy;

        // The last context menu invocation, for copy
        private string[] LastConextSelection = null;
        /// <summary>
        /// Set by the Copy menu item to the array held in LastConextSelection; paste is enabled
        /// only while this is non-empty.
        /// </summary>
        private string[] FiletoBeCopied = null;
        /// <summary>
        /// Set when the context menu opens on a directory that matches isUnMountableDirectory, and
        /// cleared otherwise; unmountClicked returns at once while it is null or empty.
        /// </summary>
        private string DirtoBeUmounted = null;
        /// <summary>
        /// The folder joined from the list's SelectedPath and the item under the context menu when
        /// no files were selected; onPasteClick copies into it.
        /// </summary>
        private string DestnationOfCopy = null;

        /// <summary>
        /// Disposes the designer container, which owns the context menu, before the base control is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and takes their texts, list items and layout from resources. The
        /// single context menu is attached to both file lists, so its handlers use SourceControl to
        /// tell which list opened it. Both lists start in single selection, and each list's Click
        /// and DoubleClick are wired to the handlers that mount and switch the selection mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MountEncryptedPartitions));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unmountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filesListBoxSrc = new global::FilesBrowser.FilesListBox();
            this.filesListBoxDest = new global::FilesBrowser.FilesListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonCopy = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.viewEditToolStripMenuItem,
            this.unmountToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.ContextOpening);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.CopyClick);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.onPasteClick);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            resources.ApplyResources(this.renameToolStripMenuItem, "renameToolStripMenuItem");
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.RenameClicked);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteClicked);
            // 
            // viewEditToolStripMenuItem
            // 
            this.viewEditToolStripMenuItem.Name = "viewEditToolStripMenuItem";
            resources.ApplyResources(this.viewEditToolStripMenuItem, "viewEditToolStripMenuItem");
            this.viewEditToolStripMenuItem.Click += new System.EventHandler(this.ViewEditClick);
            // 
            // unmountToolStripMenuItem
            // 
            this.unmountToolStripMenuItem.Name = "unmountToolStripMenuItem";
            resources.ApplyResources(this.unmountToolStripMenuItem, "unmountToolStripMenuItem");
            this.unmountToolStripMenuItem.Click += new System.EventHandler(this.unmountClicked);
            // 
            // filesListBoxSrc
            // 
            this.filesListBoxSrc.DoubleClick += new EventHandler(this.OnFileListSrcDoubleClick);
            this.filesListBoxSrc.Click += new EventHandler(this.OnFileListSrcClick);
            this.filesListBoxSrc.ContextMenuStrip = this.contextMenuStrip1;
            this.filesListBoxSrc.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.filesListBoxSrc.FileIconSize = global::FilesBrowser.IconSize.Small;
            this.filesListBoxSrc.FormattingEnabled = true;
            resources.ApplyResources(this.filesListBoxSrc, "filesListBoxSrc");
            filesListBoxSrc.Items.AddRange(new object[] {
            resources.GetString("filesListBoxSrc.Items"),
            resources.GetString("filesListBoxSrc.Items1"),
            resources.GetString("filesListBoxSrc.Items2"),
            resources.GetString("filesListBoxSrc.Items3"),
            resources.GetString("filesListBoxSrc.Items4"),
            resources.GetString("filesListBoxSrc.Items5"),
            resources.GetString("filesListBoxSrc.Items6"),
            resources.GetString("filesListBoxSrc.Items7"),
            resources.GetString("filesListBoxSrc.Items8"),
            resources.GetString("filesListBoxSrc.Items9"),
            resources.GetString("filesListBoxSrc.Items10"),
            resources.GetString("filesListBoxSrc.Items11"),
            resources.GetString("filesListBoxSrc.Items12")});
            this.filesListBoxSrc.Name = "filesListBoxSrc";
            this.filesListBoxSrc.SelectionMode = System.Windows.Forms.SelectionMode.One;
            // 
            // filesListBoxDest
            // 
            this.filesListBoxDest.ContextMenuStrip = this.contextMenuStrip1;
            this.filesListBoxDest.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.filesListBoxDest.FileIconSize = global::FilesBrowser.IconSize.Small;
            this.filesListBoxDest.FormattingEnabled = true;
            resources.ApplyResources(this.filesListBoxDest, "filesListBoxDest");
            filesListBoxDest.Items.AddRange(new object[] {
            resources.GetString("filesListBoxDest.Items"),
            resources.GetString("filesListBoxDest.Items1"),
            resources.GetString("filesListBoxDest.Items2"),
            resources.GetString("filesListBoxDest.Items3"),
            resources.GetString("filesListBoxDest.Items4"),
            resources.GetString("filesListBoxDest.Items5"),
            resources.GetString("filesListBoxDest.Items6"),
            resources.GetString("filesListBoxDest.Items7"),
            resources.GetString("filesListBoxDest.Items8"),
            resources.GetString("filesListBoxDest.Items9"),
            resources.GetString("filesListBoxDest.Items10"),
            resources.GetString("filesListBoxDest.Items11"),
            resources.GetString("filesListBoxDest.Items12")});
            this.filesListBoxDest.Name = "filesListBoxDest";
            this.filesListBoxDest.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.filesListBoxDest.DoubleClick += new EventHandler(this.OnFileListDestDoubleClick);
            this.filesListBoxDest.Click += new EventHandler(this.OnFileListDestClick);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // buttonCopy
            // 
            resources.ApplyResources(this.buttonCopy, "buttonCopy");
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Click += new EventHandler(this.OnButtonCopyClick);
            // 
            // MountEncryptedPartitions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.filesListBoxDest);
            this.Controls.Add(this.filesListBoxSrc);
            this.Name = "MountEncryptedPartitions";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Builds a node for StartingDir with its files first and then its subdirectories. Each
        /// subdirectory gets one empty child node, so a TreeView draws an expand marker without
        /// reading that level yet. Returns null when the directory does not exist or listing it
        /// throws; the exception is written to the console.
        /// </summary>
        private TreeNode BuildTree(string StartingDir)
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(StartingDir);
                if (directory.Exists)
                {
                    List<TreeNode> FileLevelNodes = new List<TreeNode>();
                    DirectoryInfo[] subdir = directory.GetDirectories();
                    FileInfo[] files = directory.GetFiles();

                    foreach (FileInfo file in files)
                    {
                        FileLevelNodes.Add(new TreeNode(file.Name));
                    }

                    foreach (DirectoryInfo dir in subdir)
                    {
                        if (dir.Exists)
                        {
                            FileLevelNodes.Add(new TreeNode(dir.Name, new TreeNode[] { new TreeNode() }));
                        }
                    }

                    // A directory with no entries gets a node without children, so no expand
                    // marker is drawn for it.
                    if (FileLevelNodes.Count > 0)
                    {
                        return (new TreeNode(directory.Name, FileLevelNodes.ToArray()));
                    }
                    else
                    {
                        return (new TreeNode(directory.Name));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Must run before the lists are used. It stores both roots and points each list's
        /// SelectedPath and _topLevel at its root.
        /// </summary>
        public void SetDir(string SourceDir, string DestDir)
        {
            SourceRoot = SourceDir;
            DestRoot = DestDir;

            this.filesListBoxDest.SelectedPath = DestRoot;
            filesListBoxDest._topLevel = DestRoot;
            this.filesListBoxSrc.SelectedPath = SourceRoot;
            filesListBoxSrc._topLevel = SourceRoot;
        }

        /// <summary>
        /// Reduces the list's current location to at most four path levels. For example,
        /// "/mnt/harddisk/disk1/partition1/docs" splits into "", "mnt", "harddisk", "disk1",
        /// "partition1" and "docs", and indexes 1 to 4 rebuild "/mnt/harddisk/disk1/partition1".
        /// "/mnt/harddisk/disk1" comes back unchanged. Any path outside that prefix yields an empty
        /// string, and UpdateMountingTableAccordingToSelectedPath then treats it as selecting
        /// nothing.
        /// </summary>
        private string getSelectedPartitionFolder(FilesBrowser.FilesListBox fileListBox)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
               "Selected directory is: " + fileListBox.SelectedDirectory);

            string path = fileListBox.SelectedDirectory;
            // A selected directory takes priority; when there is none, the folder the list is
            // showing is used.
            if (path == null || path.Length == 0)
            {
                path = fileListBox.SelectedPath;
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
               "No selecteddirectlry, use SelectedPath instead: " + fileListBox.SelectedPath);
            }

            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
               "Selected path is: " + path);

            // The prefix test is on a lower-cased copy, but the string returned keeps the original
            // casing.
            if (path.ToLower().StartsWith("/mnt/harddisk/disk"))
            {
                string[] detailPath = path.Split("/".ToCharArray());
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                   "path detail length: " + detailPath.Length);

                if (detailPath.Length <= 2)
                {
                    return null;
                }
                else
                {
                    StringBuilder SelectedPathBuilder = new StringBuilder();
                    // Index 0 is skipped because the leading slash gives an empty first token, and
                    // the loop stops early for paths shorter than four levels.
                    for (int index = 1; index < 5; index++)
                    {
                        if (index >= detailPath.Length)
                        {
                            break;
                        }
                        else
                        {
                            SelectedPathBuilder.Append("/");
                            SelectedPathBuilder.Append(detailPath[index]);
                        }
                    }

                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                        "SelectedPathBuilder: " + SelectedPathBuilder);
                    return SelectedPathBuilder.ToString();
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Mounts what Path needs and reports what it did: 0 when nothing new was mounted (empty
        /// path, no matching disk, another group's disk, or all already mounted), 1 when only a
        /// disk-level ed mount was made, and 2 when a loop mount was made. A 2 replaces a 1 set
        /// earlier in the same call. The ed and loop slots are filled in order, slot 1 first.
        /// </summary>
        private int MountPath(string Path)
        {
            int retCode = 0;

            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "[MountPath] Path is: " + Path);

            if (String.IsNullOrEmpty(Path))
            {
                return retCode;
            }
            bool bLoopMount = false;
            // Only paths that name a partition, in any letter case, go on to the loop mount; a
            // bare disk path stops after the ed step.
            if (Path.ToLower().Contains("partition"))
            {
                bLoopMount = true;
            }

            //get the corresponding disk of the given path
            CydaNia.LanraLio.DiskInfo aDisk = null;
            // Receives the 36-byte group id read for "/dev/FDE"; IsNotSameGroup compares each
            // disk's id against it.
            byte[] sysGroupId = new byte[36];
            int groupIdLength = sysGroupId.Length;

            ScratchSpaceLib.GetGroupGUID(sysGroupId, groupIdLength, "/dev/FDE");

            // Takes the first disk whose mounting path, minus its last character, occurs in Path.
            // For example, a mounting path of "/mnt/harddisk/disk1/" is matched as
            // "/mnt/harddisk/disk1". If the path lies on a disk of another group, a message is
            // shown and the search stops with aDisk still null.
            foreach (CydaNia.LanraLio.DiskInfo tmpDiskInfo in RecoveryUI.DiskStatus)
            {
                if (IsNotSameGroup(sysGroupId, Path) == true)
                {
                    MessageBox.Show(Resources.DiskSelection_DiskOwner_Others);
                    break;
                }
                else if (Path.Contains(tmpDiskInfo.MountingPath.Substring(0, tmpDiskInfo.MountingPath.Length - 1)))
                {
                    aDisk = tmpDiskInfo;

                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                        "[MountPath] aDisk is: " + aDisk.DeviceName);
                    break;
                }
            }

            if (aDisk == null)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "Error: Cannot find corresponding disk to be mounted");
                return retCode;
            }

            // The ed mount runs only when Path is under neither slot's disk; MAed1 is filled
            // first, and otherwise the ed2 form of the script is used and MAed2 is set.
            if (MAed1 == null || !Path.Contains(MAed1.MountingPath.Substring(0, MAed1.MountingPath.Length - 1)))
            {
                if (MAed2 == null || !Path.Contains(MAed2.MountingPath.Substring(0, MAed2.MountingPath.Length-1)))
                {
                    if (MAed1 == null)
                    {
                        LanraLio.Util.ExecuteShellScriptInLinux("/bin/MountEncryptedDisk.sh", "0 ed1 dummy " + aDisk.DeviceName + " -1");
                        MAed1 = aDisk;
                    }
                    else
                    {
                        LanraLio.Util.ExecuteShellScriptInLinux("/bin/MountEncryptedDisk.sh", "0 ed2 dummy " + aDisk.DeviceName + " -1");
                        MAed2 = aDisk;
                    }

                    retCode = 1;
                }
            }


            if(bLoopMount == false)
            {
                return retCode;
            }

            // The loop mount names ed2 when the disk sits in the second ed slot; otherwise it
            // names ed1.
            int edid = 1;
            if(MAed2 != null && String.Compare(MAed2.DeviceName, aDisk.DeviceName) == 0)
            {
                edid = 2;
            }

            // Loop slots are compared against the whole partition path, so selecting the same
            // partition again mounts nothing and returns the earlier code.
            if (Loop1 == null || String.Compare(Path, Loop1) != 0)
            {
                if (Loop2 == null || String.Compare(Path, Loop2) != 0)
                {
                    string[] pathTokens = Path.Split("/".ToCharArray());
                    // The partition name is the second space-separated word of the last segment.
                    // For example, "/mnt/harddisk/disk1/Partition 2" gives "2", so the last
                    // segment must contain a space.
                    string partitonName = pathTokens[pathTokens.Length - 1].Split(" ".ToCharArray())[1];

                    if (Loop1 == null)
                    {
                        LanraLio.Util.ExecuteShellScriptInLinux("/bin/MountEncryptedDisk.sh", " 1 ed" + edid + " loop1 " + aDisk.DeviceName + " " + partitonName + " " + Path);
                        Loop1 = Path;
                    }
                    else
                    {
                        LanraLio.Util.ExecuteShellScriptInLinux("/bin/MountEncryptedDisk.sh", " 1 ed" + edid + " loop2 " + aDisk.DeviceName + " " + partitonName + " " + Path);
                        Loop2 = Path;
                    }
                    retCode = 2;
                }
            }

            return retCode;
        }

        /// <summary>
        /// Mount/umout according to selected path
        /// The selected path can be: 
        /// /mnt/harddisk/disk1
        /// /mnt/harddisk/disk1/partition1
        /// /mnt/harddisk/disk2
        /// /mnt/harddisk/disk2/partition2
        /// </summary>
        private void UpdateMountingTableAccordingToSelectedPath()
        {
            // Releases happen before mounts, so a slot freed here can be reused by MountPath for
            // the new selection in the same click.
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[UpdateMountingTableAccordingToSelectedPath] in");

            // A loop is unmounted and detached unless its partition path still occurs in the
            // source or destination selection. An empty selection contains no path, so selecting
            // outside "/mnt/harddisk/disk" releases every slot.
            if (Loop1 != null)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "Loop1 is: " + Loop1);

                if (!SelectedSrcPartition.Contains(Loop1) && !SelectedDestPartition.Contains(Loop1))
                {
                    LanraLio.Util.ExecuteShellScriptInLinux("/bin/umount", "\"" + Loop1 + "\"");
                    LanraLio.Util.ExecuteShellScriptInLinux("/bin/losetup", "-d /dev/loop1");
                    Loop1 = null;
                }
            }

            if (Loop2 != null)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "Loop2 is: " + Loop2);

                if (!SelectedSrcPartition.Contains(Loop2) && !SelectedDestPartition.Contains(Loop2))
                {
                    LanraLio.Util.ExecuteShellScriptInLinux("/bin/umount", "\"" + Loop2 + "\"");
                    LanraLio.Util.ExecuteShellScriptInLinux("/bin/losetup", "-d /dev/loop2");
                    Loop2 = null;
                }
            }

            // The ed devices are released after the loop devices, the reverse of the order in
            // which MountPath sets them up. The same trimmed mounting path used in MountPath
            // decides whether a disk is still selected.
            if (MAed1 != null)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "path of MAed1 is: " + MAed1.MountingPath);
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "selectedsrcpath is: " + SelectedSrcPartition);

                if (!SelectedSrcPartition.Contains(MAed1.MountingPath.Substring(0, MAed1.MountingPath.Length - 1))
                    && !SelectedDestPartition.Contains(MAed1.MountingPath.Substring(0, MAed1.MountingPath.Length - 1)))
                {
                    LanraLio.Util.ExecuteShellScriptInLinux("/bin/losetup", "-d /dev/ed1");
                    MAed1 = null;
                }
            }

            if (MAed2 != null)
            {
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "path of MAed2 is: " + MAed2.MountingPath);

                if (!SelectedSrcPartition.Contains(MAed2.MountingPath.Substring(0, MAed2.MountingPath.Length - 1))
                    && !SelectedDestPartition.Contains(MAed2.MountingPath.Substring(0, MAed2.MountingPath.Length - 1)))
                {
                    LanraLio.Util.ExecuteShellScriptInLinux("/bin/losetup", "-d /dev/ed2");
                    MAed2 = null;
                }
            }

           
            //mount src path and dest path sequentially
            if (SelectedSrcPartition != null)
            {
                MountPath(SelectedSrcPartition);
            }

            if (SelectedDestPartition != null)
            {
                MountPath(SelectedDestPartition);
            }

            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[UpdateMountingTableAccordingToSelectedPath] out");
        }

        /// <summary>
        /// SourceRoot and DestRoot hold the roots given to SetDir.
        /// </summary>
        private string SourceRoot;
        private string DestRoot;
        /// <summary>
        /// The partition folders last derived by getSelectedPartitionFolder for each list; an empty
        /// string means nothing under the hard disk mount is selected.
        /// </summary>
        private string SelectedSrcPartition = null;
        private string SelectedDestPartition = null;
        /// <summary>
        /// MAed1 and MAed2 are the disks mounted through the ed1 and ed2 forms of the script, and
        /// null when a slot is free.
        /// </summary>
        private CydaNia.LanraLio.DiskInfo MAed1 = null;
        private CydaNia.LanraLio.DiskInfo MAed2 = null;
        /// <summary>
        /// Loop1 and Loop2 hold the full partition path mounted on /dev/loop1 and /dev/loop2, and
        /// null when a slot is free.
        /// </summary>
        private string Loop1 = null;
        private string Loop2 = null;
        

        /// <summary>
        /// Runs when a directory, or a non-file item, is entered. The source list then allows
        /// several selected items only below the disk level. For example, "/mnt/harddisk/disk1"
        /// splits into 4 tokens and keeps single selection, while "/mnt/harddisk/disk1/partition1"
        /// gives 5 tokens and allows extended selection.
        /// </summary>
        private void OnFileListSrcDoubleClick(object sender, EventArgs args)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnFileListSrcDoubleClick] in");
            if (!string.IsNullOrEmpty(filesListBoxSrc.SelectedDirectory)
                    || (string.IsNullOrEmpty(filesListBoxSrc.SelectedFile) && filesListBoxSrc.SelectedItem != null))
            {
                var fullPath = Path.GetFullPath(Path.Combine(filesListBoxSrc.SelectedPath, (string)filesListBoxSrc.SelectedItem));
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "Enter directory " + fullPath);
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "Disable buttonCopy");
                // A double-click also raises Click first, which enables the button, so it is
                // turned off again here after entering a folder.
                buttonCopy.Enabled = false;

                string[] detailPath = fullPath.Split("/".ToCharArray());
                if(detailPath.Length <= 4)
                {
                    filesListBoxSrc.SelectionMode = SelectionMode.One;
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                        "SelectionMode change to One");
                }
                else 
                {
                    filesListBoxSrc.SelectionMode = SelectionMode.MultiExtended;
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                        "SelectionMode change to MultiExtended");
                }

            }
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnFileListSrcDoubleClick] out");
        }

        /// <summary>
        /// Same depth rule as the source list, but the copy button is left alone because only
        /// source clicks control it.
        /// </summary>
        private void OnFileListDestDoubleClick(object sender, EventArgs args)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnFileListDestDoubleClick] in");
            if (!string.IsNullOrEmpty(filesListBoxDest.SelectedDirectory)
                   || (string.IsNullOrEmpty(filesListBoxDest.SelectedFile) && filesListBoxDest.SelectedItem != null))
            {
                var fullPath = Path.GetFullPath(Path.Combine(filesListBoxDest.SelectedPath, (string)filesListBoxDest.SelectedItem));
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "Enter directory " + fullPath);

                string[] detailPath = fullPath.Split("/".ToCharArray());
                if(detailPath.Length <= 4)
                {
                    filesListBoxDest.SelectionMode = SelectionMode.One;
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                        "SelectionMode change to One");
                }
                else 
                {
                    filesListBoxDest.SelectionMode = SelectionMode.MultiExtended;
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                        "SelectionMode change to MultiExtended");
                }
            }
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnFileListDestDoubleClick] out");
        }

        /// <summary>
        /// Whichever list was clicked, both selections are recomputed, so the mount table always
        /// reflects the source and the destination together.
        /// </summary>
        private void OnTreeViewClick(object sender, EventArgs args)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnTreeViewClick] in");
            SelectedSrcPartition = getSelectedPartitionFolder(filesListBoxSrc);
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "SelectedSrcPartition is " + SelectedSrcPartition);
            SelectedDestPartition = getSelectedPartitionFolder(filesListBoxDest);
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "SelectedDestPartition is " + SelectedDestPartition);

            UpdateMountingTableAccordingToSelectedPath();
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnTreeViewClick] out");
        }

        private void OnFileListSrcClick(object sender, EventArgs args)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnFileListSrcClick] in");
            // Enabled on any source click; OnButtonCopyClick itself returns when no files are
            // selected.
            buttonCopy.Enabled = true;
            OnTreeViewClick(sender, args);
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnFileListSrcClick] out");
        }

        private void OnFileListDestClick(object sender, EventArgs args)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnFileListDestClick] in");
            OnTreeViewClick(sender, args);
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnFileListDestClick] out");
        }

        void CopyClick(object sender, EventArgs e)
        {
            // Only the array held in LastConextSelection is kept, so paste later copies whatever
            // the menu last recorded.
            FiletoBeCopied = LastConextSelection;
        }

        void RenameClicked(object sender, EventArgs e)
        {
            if (LastConextSelection != null && LastConextSelection.Length > 0)
            {
                // Passing the element by ref lets the dialog write the new name back into
                // LastConextSelection[0].
                RenameDialog.Show(LastConextSelection[0], ref LastConextSelection[0]);
            }
        }

        /// <summary>
        /// After a Yes confirmation it deletes only the first recorded entry, even when several
        /// were selected, and then reloads both lists.
        /// </summary>
        void DeleteClicked(object sender, EventArgs e)
        {
            if (LastConextSelection != null && LastConextSelection.Length > 0)
            {
                DialogResult ret = MAMessageBox.Show(Resources.MountEncryptedPartitions_DeleteClicked_Are_you_sure_you_wish_to_delete_this_file_, Resources.ManageUsers_removeUserClick_FDE, MessageBoxButtons.YesNo);
                if (ret == DialogResult.Yes)
                {
                    try
                    {
                        System.IO.File.Delete(LastConextSelection[0]);
                        this.filesListBoxDest.PopulatingItems();
                        this.filesListBoxSrc.PopulatingItems();
                    }
                    catch (Exception)
                    {
                        MAMessageBox.Show(Resources.MountEncryptedPartitions_DeleteClicked_Unable_to_delete_the_file_);
                    }
                }
            }
        }

        void ViewEditClick(object sender, EventArgs e)
        {
            if (LastConextSelection != null && LastConextSelection.Length > 0)
            {
                ViewEditFile.Show(LastConextSelection[0]);
            }
        }

        /// <summary>
        /// Answering No leaves retCode at 0, so the source list is still reloaded. Negative codes
        /// from -1 to -3 show their own messages, and any other code shows the fatal message.
        /// </summary>
        void unmountClicked(object sender, EventArgs e)
        {
            int retCode = 0;
            if (DirtoBeUmounted != null && DirtoBeUmounted.Length > 0)
            {
                DialogResult ret = MAMessageBox.Show(Resources.Umount_Dialog_Are_you_sure_you_wish_to_Unmount_a_device, Resources.ManageUsers_removeUserClick_FDE, MessageBoxButtons.YesNo);
                if (ret == DialogResult.Yes)
                {
                    try
                    {
                        retCode = 0;
                    }
                    catch (Exception)
                    {
                        retCode = -10;
                    }
                }
            }
            else
            {
                return;
            }

            switch (retCode)
            {
                case 0:
                    this.filesListBoxSrc.PopulatingItems();
                    break;
                case -1:
                    MAMessageBox.Show(Resources.Umount_error_1);
                    break;
                case -2:
                    MAMessageBox.Show(Resources.Umount_error_2);
                    break;
                case -3:
                    MAMessageBox.Show(Resources.Umount_error_3);
                    break;
                default:
                    MAMessageBox.Show(Resources.Umount_error_fatal);
                    break;
            }
        }

        /// <summary>
        /// Matches only a single level directly under "/mnt/usb/" made of word characters and
        /// spaces. For example, "/mnt/usb/stick 1" matches, while "/mnt/usb/stick/docs" and
        /// "/mnt/usb/" do not.
        /// </summary>
        private bool isUnMountableDirectory(string targetDirectory)
        {
            string pattern = @"^\/mnt\/usb\/[\w\s]+$";
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(pattern);
            if (r.IsMatch(targetDirectory))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records what the menu acts on before it is shown. Selected files replace
        /// LastConextSelection; a non-file item becomes DestnationOfCopy and leaves the earlier
        /// selection in place. With nothing selected, or when any step throws, the menu is
        /// cancelled. Opened from a control that is not a FilesListBox, the cast gives null and the
        /// dereference throws, which cancels the menu.
        /// </summary>
        void ContextOpening(object sender, CancelEventArgs e)
        {
            try
            {
                ContextMenuStrip ctx = (ContextMenuStrip)sender;

                FilesBrowser.FilesListBox filesListBox = ctx.SourceControl as FilesBrowser.FilesListBox;
                if (filesListBox.SelectedDirectory != null && filesListBox.SelectedDirectory.Length > 0)
                {
                    if (isUnMountableDirectory(filesListBox.SelectedDirectory))
                    {
                        DirtoBeUmounted = filesListBox.SelectedDirectory;
                        this.unmountToolStripMenuItem.Enabled = true;
                    }
                    else
                    {
                        DirtoBeUmounted = null;
                        this.unmountToolStripMenuItem.Enabled = false;
                    }
                }
                else
                {
                    DirtoBeUmounted = null;
                    this.unmountToolStripMenuItem.Enabled = false;
                }

                // copy from selection box
                if (filesListBox.SelectedFiles != null && filesListBox.SelectedFiles.Length > 0)
                {
                    LastConextSelection = filesListBox.SelectedFiles;
                }
                else if (filesListBox.SelectedItem == null)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    DestnationOfCopy = Path.Combine(filesListBox.SelectedPath, (string)filesListBox.SelectedItem);
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
                return;
            }

            // Paste is offered only after Copy has stored a non-empty selection.
            if (FiletoBeCopied == null || FiletoBeCopied.Length == 0)
            {
                this.pasteToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.pasteToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Copies each stored file into DestnationOfCopy under its own name, overwriting any
        /// existing file. A failing file shows its error and the loop goes on to the rest. The
        /// non-empty check is on LastConextSelection, while the files come from FiletoBeCopied,
        /// which the menu only enables when non-empty.
        /// </summary>
        void onPasteClick(object sender, EventArgs e)
        {
            if (LastConextSelection != null && LastConextSelection.Length > 0)
            {
                // copy from selection box
                // copy the file to the destination
                CopyForm cf = new CopyForm();
                cf.Show();

                cf.TotalFiles = FiletoBeCopied.Length;

                foreach (string file in FiletoBeCopied)
                {
                    string destinationPath = DestnationOfCopy;

                    // build the destination path
                    DirectoryInfo dir = new DirectoryInfo(destinationPath);
                    destinationPath = dir.FullName;
                    FileInfo Fileinfo = new FileInfo(file);
                    destinationPath = Path.Combine(destinationPath, Fileinfo.Name);

                    cf.CurrentFile = Fileinfo.Name;
                    cf.StepFile();

                    try
                    {
                        File.Copy(file, destinationPath, true);
                    }
                    catch (Exception ex)
                    {
                        MAMessageBox.Show(ex.Message);
                    }
                }

                cf.Close();
            }
        }


        /// <summary>
        /// Fills the main-menu strip with one Close button wired to onCloseClick and three empty
        /// button entries, four slots in all.
        /// </summary>
        public override ActiveInfo GetActiveInfo()
        {
            //   Specify the type of Main Menu Image and mappings to use
            //
            ActiveInfo.MainMenuButtonSet buttonSet = ActiveInfo.MainMenuButtonSet.Image;

            ActiveInfo.ButtonInfo[] imageButtons = new ActiveInfo.ButtonInfo[] 
            { 
               new ActiveInfo.ButtonInfo( Resources.MainMenu_Button_Close, new EventHandler(onCloseClick), null ),
               new ActiveInfo.ButtonInfo(),
               new ActiveInfo.ButtonInfo(),
               new ActiveInfo.ButtonInfo(),
               };

            return new ActiveInfo(buttonSet, imageButtons);
        }

        /// <summary>
        /// Copies the files selected in the source list into a destination folder chosen from the
        /// destination list, overwriting existing files. A source selection that is a directory or
        /// nothing ends the call without copying.
        /// </summary>
        private void OnButtonCopyClick(object sender, EventArgs e)
        {
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnButtonCopyClick] in");
            string[] selectedFile = null;

            if (filesListBoxSrc.SelectedFiles != null && filesListBoxSrc.SelectedFiles.Length > 0)
            {
                selectedFile = filesListBoxSrc.SelectedFiles;
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "[OnButtonCopyClick][Src] Selected file is: " + String.Join(",", selectedFile));
            }
            else
            {
                if (filesListBoxSrc.SelectedItem != null)
                {
                    var fullPath = Path.GetFullPath(Path.Combine(filesListBoxSrc.SelectedPath, (string)filesListBoxSrc.SelectedItem));
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                        "[OnButtonCopyClick][Src] Select dir: " + fullPath + ", no support so exit");
                    return;
                }
                else
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                     "[OnButtonCopyClick][Src] no Selected so exit");
                    return;
                }
            }

            string destinationPath = null;
            // With no files selected, a selected item is treated as the target folder, and with no
            // item the folder being shown is used. When files are selected in the destination,
            // their folder is used instead.
            if (filesListBoxDest.SelectedFiles == null || filesListBoxDest.SelectedFiles.Length <= 0)
            {
                if (filesListBoxDest.SelectedItem == null)
                {
                    destinationPath = filesListBoxDest.SelectedPath;
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                    "[OnButtonCopyClick][Dest] Current dir as dest dir: " + destinationPath);
                }
                else
                {
                    var fullPath = Path.Combine(filesListBoxDest.SelectedPath, (string)filesListBoxDest.SelectedItem);
                    destinationPath = fullPath;
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                        "[OnButtonCopyClick][Dest] Selected dir as dest dir: " + destinationPath);
                }
            }
            else
            {
                destinationPath = filesListBoxDest.SelectedPath;
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                       "[OnButtonCopyClick][Dest] Current dir as dest dir: " + destinationPath);
            }


            // copy the file to the destination
            CopyForm cf = new CopyForm();
            cf.Show();
            cf.Refresh();
            // The progress form counts each file before its copy, so it has already stepped for a
            // file whose copy then fails.
            cf.TotalFiles = selectedFile.Length;

            foreach (string file in selectedFile)
            {
                // build the destination path
                DirectoryInfo dir = new DirectoryInfo(destinationPath);
                string targetPath = dir.FullName;
                FileInfo Fileinfo = new FileInfo(file);
                targetPath = Path.Combine(targetPath, Fileinfo.Name);

                cf.CurrentFile = Fileinfo.Name;
                cf.StepFile();

                try
                {
                    File.Copy(file, targetPath, true);
                }
                catch (Exception ex)
                {
                    MAMessageBox.Show(ex.Message);
                }
            }
            cf.Close();
            // Assigning the same value goes through the SelectedPath setter again after the copy.
            filesListBoxDest.SelectedPath = filesListBoxDest.SelectedPath;
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow, "[OnButtonCopyClick] out");
        }

        /// <summary>
        /// True only for arrays of equal length whose bytes all match. The loop breaks at the first
        /// difference, so i reaches the length only when none was found. Two empty arrays compare
        /// equal.
        /// </summary>
        private bool ByteArrayCompare(byte[] byteArr1, byte[] byteArr2)
        {
            if(byteArr1.Length == byteArr2.Length)
            {
                int i;
                for(i = 0; i < byteArr1.Length; ++i)
                {
                    if (byteArr1[i] != byteArr2[i])
                    {
                        break;
                    }
                }

                if(i == byteArr1.Length)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any disk whose trimmed mounting path occurs in dir has a 36-byte
        /// group id, read from "/dev/" plus its device name, that differs from sysGroupGUID. A path
        /// on no known disk returns false.
        /// </summary>
        private bool IsNotSameGroup(byte[] sysGroupGUID, string dir)
        {
            foreach (CydaNia.LanraLio.DiskInfo tmpDiskInfo in RecoveryUI.DiskStatus)
            {
                if (dir.Contains(tmpDiskInfo.MountingPath.Substring(0, tmpDiskInfo.MountingPath.Length - 1)))
                {                    
                    byte[] sourDiskGroupId = new byte[36];
                    int len = sourDiskGroupId.Length;
                    ScratchSpaceLib.GetGroupGUID(sourDiskGroupId, len, "/dev/" + tmpDiskInfo.DeviceName);

                    if (!ByteArrayCompare(sysGroupGUID, sourDiskGroupId))
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Flow,
                            string.Format("[IsNotSameGroup] Disk {0} does not belong to this grourp.", tmpDiskInfo.DeviceName));
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
