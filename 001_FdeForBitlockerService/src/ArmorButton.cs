/*
 * A flat, borderless WinForms button that gives press and hover feedback by swapping its Image
 * among three resource bitmaps as the mouse enters, presses, releases and leaves. The static
 * bitmap is also set once, centered, as its BackgroundImage.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FDEForBitlocker{
    public sealed class ArmorButton : Button {
        public ArmorButton() {
            MouseLeave += new  EventHandler (button_MouseLeave);
            MouseDown += new MouseEventHandler (button_MouseDown);
            MouseUp += new MouseEventHandler (button_MouseUp);
            MouseEnter += new EventHandler (button_MouseEnter);
            this.BackgroundImage = Properties.Resources.btn_sml_static;
            this.BackgroundImageLayout = ImageLayout.Center;
            this.FlatAppearance.BorderSize = 0;
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UseVisualStyleBackColor = true;
        }

        void button_MouseLeave(Object sender, EventArgs e) {
            ((Button)sender).Image = Properties.Resources.btn_sml_static;
        }

        void button_MouseDown(object sender, MouseEventArgs e) {
            ((Button)sender).Image = Properties.Resources.btn_sml_compressed;
        }

        /// <summary>
        /// Release goes back to the static bitmap, not the hover one, even while the pointer is
        /// still over the button; the hover look returns only on the next MouseEnter.
        /// </summary>
        void button_MouseUp(object sender, MouseEventArgs e) {
            ((Button)sender).Image = Properties.Resources.btn_sml_static;
        }

        void button_MouseEnter(Object sender, EventArgs e) {
            ((Button)sender).Image = Properties.Resources.btn_sml_hover;
        }
    }
}
