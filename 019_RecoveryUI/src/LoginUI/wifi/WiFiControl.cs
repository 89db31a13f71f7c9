/*
 * Provides a Windows Forms user control base and a static helper that runs an external program
 * without a window and returns its standard output, one call at a time.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace LoginUI.wifi
{
    /// <summary>
    /// Generic WiFi control
    /// </summary>
    public class WiFiControl : UserControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Static, so one lock covers every instance and every caller of ExecuteProcess.
        /// </summary>
        private static object LockingObject = new object();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        public WiFiControl()
        {
            InitializeComponent();
        }
        public static string ExecuteProcess(string program, string argument)
        {
            lock (LockingObject)
            {
                
                Process p = new Process();
                var psi = new ProcessStartInfo();
                psi.CreateNoWindow = true;
                psi.UseShellExecute = false;
                psi.FileName = program;
                
                psi.Arguments = argument;
                psi.RedirectStandardError = true;
                psi.RedirectStandardOutput = true;
                p.StartInfo = psi;
                p.Start();
                // Reading standard error asynchronously keeps the child from blocking on a full
                // error pipe while standard output is read below.
                p.BeginErrorReadLine();
                // Reading to end before WaitForExit keeps the child from stalling on a full output
                // pipe while this thread waits.
                string result = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return result;
            }
        }
    }
}
