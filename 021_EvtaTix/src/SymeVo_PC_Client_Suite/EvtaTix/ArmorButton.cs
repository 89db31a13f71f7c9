/*
 * A flat, borderless button that shows a small button picture and swaps its Image between static,
 * hover and pressed pictures as the mouse enters, presses, releases and leaves. Each handler casts
 * sender to Button and sets Image, while BackgroundImage keeps the static picture set in the
 * constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvtaTix.Properties;

namespace FDEForBitlocker
{
    public sealed class ArmorButton : Button
    {
        public ArmorButton()
        {
            this.MouseLeave += button_MouseLeave;
            this.MouseDown += button_MouseDown;
            this.MouseUp += button_MouseUp;
            this.MouseEnter += button_MouseEnter;
            this.BackgroundImage = Resources.btn_sml_static;
            this.BackgroundImageLayout = ImageLayout.Center;
            this.FlatAppearance.BorderSize = 0;
            this.FlatStyle = FlatStyle.Flat;
            this.UseVisualStyleBackColor = true;
        }
        private void button_MouseLeave(object sender, EventArgs e)
        {
            ((Button)sender).Image = Resources.btn_sml_static;
        }

        private void button_MouseDown(object sender, MouseEventArgs e)
        {
            ((Button)sender).Image = Resources.btn_sml_compressed;
        }

        /// <summary>
        /// Releasing the mouse goes back to the static picture even while the pointer is still over
        /// the button. The hover picture shows again only on the next MouseEnter.
        /// </summary>
        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            ((Button)sender).Image = Resources.btn_sml_static;
        }

        private void button_MouseEnter(object sender, EventArgs e)
        {
            ((Button)sender).Image = Resources.btn_sml_hover;
        }
    }
}
