// Stand-in for the third-party control FilesBrowser.FilesListBox (an owner-drawn list box that browses a folder),
// which no package registry serves. Setting SelectedPath lists that folder: ".." (unless the folder is the top
// level), its sub-folders, then its files. Double-clicking a folder or ".." enters it. Only the members the
// callers use are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FilesBrowser
{
    public enum IconSize
    {
        Small
    }

    public class FilesListBox : ListBox
    {
        private const string ParentItem = "..";

        /// <summary>The folder above which the list box does not go.</summary>
        public string _topLevel;

        private string _selectedPath;
        private IconSize _fileIconSize = IconSize.Small;

        public IconSize FileIconSize
        {
            get { return _fileIconSize; }
            set { _fileIconSize = value; ItemHeight = 18; Invalidate(); }
        }

        /// <summary>The folder listed; setting it lists that folder.</summary>
        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                _selectedPath = value;
                PopulatingItems();
            }
        }

        /// <summary>The full path of the selected item when it is a folder, otherwise an empty string.</summary>
        public string SelectedDirectory
        {
            get
            {
                string path = SelectedItemPath(SelectedItem);
                return (path != null && Directory.Exists(path)) ? path : string.Empty;
            }
        }

        /// <summary>The full path of the selected item when it is a file, otherwise an empty string.</summary>
        public string SelectedFile
        {
            get
            {
                string path = SelectedItemPath(SelectedItem);
                return (path != null && File.Exists(path)) ? path : string.Empty;
            }
        }

        /// <summary>The full paths of the selected files.</summary>
        public string[] SelectedFiles
        {
            get
            {
                List<string> files = new List<string>();
                foreach (object item in SelectedItems)
                {
                    string path = SelectedItemPath(item);
                    if (path != null && File.Exists(path))
                        files.Add(path);
                }
                return files.ToArray();
            }
        }

        private string SelectedItemPath(object item)
        {
            string name = item as string;
            if (string.IsNullOrEmpty(name) || name == ParentItem || string.IsNullOrEmpty(_selectedPath))
                return null;
            return Path.Combine(_selectedPath, name);
        }

        private bool IsTopLevel()
        {
            if (string.IsNullOrEmpty(_topLevel))
                return Directory.GetParent(Path.GetFullPath(_selectedPath)) == null;
            return Path.GetFullPath(_selectedPath).TrimEnd('/') == Path.GetFullPath(_topLevel).TrimEnd('/');
        }

        /// <summary>Lists the folder SelectedPath names.</summary>
        public void PopulatingItems()
        {
            BeginUpdate();
            Items.Clear();
            try
            {
                if (!string.IsNullOrEmpty(_selectedPath) && Directory.Exists(_selectedPath))
                {
                    if (!IsTopLevel())
                        Items.Add(ParentItem);
                    List<string> names = new List<string>();
                    foreach (string dir in Directory.GetDirectories(_selectedPath))
                        names.Add(Path.GetFileName(dir));
                    names.Sort(StringComparer.OrdinalIgnoreCase);
                    Items.AddRange(names.ToArray());
                    names.Clear();
                    foreach (string file in Directory.GetFiles(_selectedPath))
                        names.Add(Path.GetFileName(file));
                    names.Sort(StringComparer.OrdinalIgnoreCase);
                    Items.AddRange(names.ToArray());
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            finally
            {
                EndUpdate();
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            string name = SelectedItem as string;
            base.OnDoubleClick(e);
            if (name == null || string.IsNullOrEmpty(_selectedPath))
                return;
            string target = name == ParentItem ? Path.GetDirectoryName(Path.GetFullPath(_selectedPath).TrimEnd('/')) : Path.Combine(_selectedPath, name);
            if (target != null && Directory.Exists(target))
                SelectedPath = target;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            string name = Items[e.Index] as string ?? Items[e.Index].ToString();
            string path = SelectedItemPath(name);
            bool isFolder = name == ParentItem || (path != null && Directory.Exists(path));

            Rectangle icon = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 14, Math.Max(4, e.Bounds.Height - 5));
            if (isFolder)
            {
                e.Graphics.FillRectangle(Brushes.Goldenrod, icon.X, icon.Y, icon.Width / 2, 3);
                e.Graphics.FillRectangle(Brushes.Gold, icon.X, icon.Y + 2, icon.Width, icon.Height - 2);
                e.Graphics.DrawRectangle(Pens.DarkGoldenrod, icon.X, icon.Y + 2, icon.Width, icon.Height - 2);
            }
            else
            {
                e.Graphics.FillRectangle(Brushes.White, icon.X + 2, icon.Y, icon.Width - 4, icon.Height);
                e.Graphics.DrawRectangle(Pens.Gray, icon.X + 2, icon.Y, icon.Width - 4, icon.Height);
            }
            using (Brush text = new SolidBrush(e.ForeColor))
                e.Graphics.DrawString(name, e.Font, text, e.Bounds.X + 20, e.Bounds.Y + 1);
            e.DrawFocusRectangle();
        }
    }
}
