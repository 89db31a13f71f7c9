using System.Windows.Forms;

namespace LoginUI
{
    /// <summary>
    /// Base of the sign-in controls.
    /// </summary>
    public class MyUserControl : UserControl
    {
        /// <summary>
        /// Raised when the user has entered the credentials.
        /// </summary>
        public delegate void Login();
    }
}
