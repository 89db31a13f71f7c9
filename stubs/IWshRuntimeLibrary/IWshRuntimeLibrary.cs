// Stand-in for the COM interop assembly Interop.IWshRuntimeLibrary (Windows Script Host, wshom.ocx), of which the
// installer uses the desktop shortcut: WshShell.CreateShortcut(path) and IWshShortcut.Save(). There is no COM here:
// Save() writes the shortcut as a desktop entry file (target, arguments, working folder, description) at its path.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string Arguments { get; set; }
        string Description { get; set; }
        string FullName { get; }
        string TargetPath { get; set; }
        int WindowStyle { get; set; }
        string WorkingDirectory { get; set; }
        void Save();
    }

    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string _path;

        public WshShortcut(string path)
        {
            _path = path;
        }

        public string Arguments { get; set; }
        public string Description { get; set; }
        public string FullName { get { return _path; } }
        public string TargetPath { get; set; }
        public int WindowStyle { get; set; }
        public string WorkingDirectory { get; set; }

        public void Save()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("[Desktop Entry]");
            sb.AppendLine("Type=Application");
            sb.AppendLine("Name=" + Path.GetFileNameWithoutExtension(_path));
            sb.AppendLine("Comment=" + Description);
            sb.AppendLine("Exec=" + TargetPath + (string.IsNullOrEmpty(Arguments) ? "" : " " + Arguments));
            sb.AppendLine("Path=" + WorkingDirectory);
            sb.AppendLine("X-WindowStyle=" + WindowStyle);
            File.WriteAllText(_path, sb.ToString());
        }
    }
}
