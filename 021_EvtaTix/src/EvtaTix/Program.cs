/*
 * Runs the application as one instance per session: if another copy is already running, it
 * restores that copy's window and exits. Otherwise it retries the IPC client setup once a second,
 * up to 300 failures, then shows the about window whether or not a connection was made.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using FDEForBitlocker.ZenroDex;
using CydaNia;
using CydaNia.LanraLio;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace EvtaTix
{
  static class Program
  {
    // Set the unique identifier for this software, 
    // so the other components either can get to the futher location, or auto-detect it.
    public static string ProgramName;

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      try
      {
        var versionInfo = System.Reflection.Assembly.GetEntryAssembly();
        ProgramName = (versionInfo.GetName().FullName);
        // FullName has the form "Name, Version=..., ..."; the part before the first comma is the
        // simple name used to find other copies.
        ProgramName = ProgramName.Split(',')[0];
      }
      catch (Exception ignored)
      {
        ProgramName = "EvtaTix";
      }

      var pMe = Process.GetCurrentProcess();

      pMe.PriorityClass = ProcessPriorityClass.High;
      // Matches other processes with the same name in the same logon session, excluding this one.
      var procs = (from p in Process.GetProcessesByName(ProgramName) where
                     p.Id != pMe.Id && p.ProcessName == pMe.ProcessName && p.SessionId == pMe.SessionId select p);
      foreach (var p in procs)
      {
        // it's open - bring it back
        native.SendMessage(p.MainWindowHandle, native.WM_SYSCOMMAND, native.SC_RESTORE, 0);
        // Only the first match is restored before returning.
        return;
      }
      
      // release the priority of the first process
      pMe.PriorityClass = ProcessPriorityClass.Normal;

      var ipcChannelTries = false;
      // z grows only on a failed attempt, so there are at most 300 tries about one second apart,
      // roughly five minutes, before continuing.
      for (int z = 0; z < 300;)
      {
        if (!(ipcChannelTries = IPC.Setup()))
        {
          MATrace.WriteLine(MATrace.LogLevel.LvVerbose,
            "Failed to setup IPC @ " + ++z);
          Thread.Sleep(1000);
          continue;
        }
        break;
      }

      Application.EnableVisualStyles();
      var mainWindow = new AboutEvtaTix();
      Application.Run(mainWindow);
    }

    class native
    {
      public const int WM_SYSCOMMAND = 0x0112;
      public const int SC_MAXIMIZE = 0xF030;
      public const int SC_RESTORE = 0xF120;
      public const string test = "user32.dll";
      [DllImport(test, SetLastError = false)]
      public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
    }

  }

}
