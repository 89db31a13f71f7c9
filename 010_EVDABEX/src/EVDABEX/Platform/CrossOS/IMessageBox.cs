/*
 * Wraps the WinForms MessageBox so that, after each dialog closes, a callback registered through
 * IFocusUI runs, letting the application return focus to a window of its choice. The callback
 * lives in one static slot, and each assignment replaces the previous one. Until a callback is
 * set, the wrappers just show the dialog and return its result.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace CydaNia.UI.CrossOS
{
	public delegate void SetFocus();
		
	public class IFocusUI
	{
		private static SetFocus _FocusUI;
		
		/// <summary>
		/// Write-only. Assigning null clears the slot, after which FocusOnActiveUI does nothing.
		/// </summary>
		public static SetFocus OnFocusUI
		{
			set { _FocusUI = value; }
		}
		public static void FocusOnActiveUI()
		{	
			if (_FocusUI != null)
			{
				_FocusUI();
			}
		}	
	}
	
	public class MAMessageBox
	{

		#region Public Functions
		public static DialogResult Show(string msg)
		{
			DialogResult res = MessageBox.Show( msg);
			SetFocusOnActiveUI();
			return res;
		}

		public static DialogResult Show(string msg, string caption)
		{
			DialogResult res = MessageBox.Show(msg, caption);
			SetFocusOnActiveUI();
			return res;
		}

		public static DialogResult Show(string msg, string caption, MessageBoxButtons buttons)
		{
			DialogResult res = MessageBox.Show(msg, caption, buttons);
			SetFocusOnActiveUI();
			return res;
		}
		#endregion
		#region private fucntion to get focused window
		
		private static void SetFocusOnActiveUI()
		{
			IFocusUI.FocusOnActiveUI();
		}
		#endregion
	}
}
