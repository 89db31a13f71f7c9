/*
 * Flat, borderless button whose foreground image tracks the mouse: static at rest, hover while the
 * pointer is over it, compressed while pressed. The background image stays the static picture
 * throughout, and Image stays unset until the first mouse event.
 */
using System.Windows.Forms;

namespace LanraLio
{
    public sealed class ArmorButton : Button
    {

        #region Constructs

        /// <summary>
        /// Constructor
        /// </summary>
        public ArmorButton()
        {
            MouseLeave += button_MouseLeave;
            MouseDown += button_MouseDown;
            MouseUp += button_MouseUp;
            MouseEnter += button_MouseEnter;
            
            BackgroundImage = Properties.Resources.btn_sml_static;
            BackgroundImageLayout = ImageLayout.Center;

            FlatAppearance.BorderSize = 0;
            FlatStyle = FlatStyle.Flat;
            UseVisualStyleBackColor = true;
        }

        #endregion

        #region Events

        private void button_MouseLeave(object sender, System.EventArgs e)
        {
            ((Button)sender).Image = Properties.Resources.btn_sml_static;
        }

        private void button_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ((Button)sender).Image = Properties.Resources.btn_sml_compressed;
        }

        /// <summary>
        /// Release restores the static image, not the hover one, even though the pointer is still
        /// over the button; the hover image returns only on the next MouseEnter.
        /// </summary>
        private void button_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ((Button)sender).Image = Properties.Resources.btn_sml_static;
        }

        private void button_MouseEnter(object sender, System.EventArgs e)
        {
            ((Button)sender).Image = Properties.Resources.btn_sml_hover;
        }

        #endregion

    }
}
