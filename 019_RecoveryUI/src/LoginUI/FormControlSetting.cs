using System.Windows.Forms;

namespace LoginUI
{
    /// <summary>
    /// Settings applied to all controls of a form.
    /// </summary>
    public static class FormControlSetting
    {
        /// <summary>
        /// Gives every text box under the control an empty context menu, so that no cut/copy/paste menu is offered.
        /// </summary>
        public static void DisableAllTextboxContextmenu(Control control)
        {
            if (control == null)
            {
                return;
            }
            if (control is TextBoxBase)
            {
                control.ContextMenu = new ContextMenu();
            }
            foreach (Control child in control.Controls)
            {
                DisableAllTextboxContextmenu(child);
            }
        }
    }
}
