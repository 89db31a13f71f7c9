/*
 * A flat, borderless WinForms button that shows its state through background images. It uses the
 * plain image normally, the hover image on mouse enter or focus, and the pressed image on mouse or
 * key down, going back to hover on release. Callers subscribe to its own Clicked event, which
 * fires for clicks on the button or its inner label and for Enter key presses. The inner label
 * mirrors Text with a trailing space but is hidden by the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CydaNia.UI.CrossOS.Properties;

namespace CydaNia.UI.CrossOS
{
	public class button : System.Windows.Forms.Button
	{

		public delegate void MouseClicked(object sender, EventArgs e);

		#region private members and controls inside button

		private MouseClicked clickedHandlers;
		private IContainer components;
		private Label labelButtonText;

		#endregion

		/// <summary>
		/// Add and remove swap the handler list with a compare-and-swap loop. If another thread
		/// changed clickedHandlers between the read and the exchange, the loop retries with the new
		/// value, so a concurrent subscription is not lost.
		/// </summary>
		public event MouseClicked Clicked
		{
			add
			{
				MouseClicked mouseClicked = this.clickedHandlers;
				MouseClicked comparand;
				do
				{
					comparand = mouseClicked;
					MouseClicked value2 = (MouseClicked)System.Delegate.Combine(comparand, value);
					mouseClicked = System.Threading.Interlocked.CompareExchange<MouseClicked>(ref this.clickedHandlers, value2, comparand);
				} while (mouseClicked != comparand);
			}
			remove
			{
				MouseClicked mouseClicked = this.clickedHandlers;
				MouseClicked comparand;
				do
				{
					comparand = mouseClicked;
					MouseClicked value2 = (MouseClicked)System.Delegate.Remove(comparand, value);
					mouseClicked = System.Threading.Interlocked.CompareExchange<MouseClicked>(ref this.clickedHandlers, value2, comparand);
				} while (mouseClicked != comparand);
			}
		}

		#region Public members and functions to save button 

		public button()
		{
			InitializeComponent();
			this.FlatStyle = FlatStyle.Flat;
			this.FlatAppearance.BorderSize = 0;
			// A hidden label receives no mouse events, so its click and hover handlers stay idle
			// while it is hidden.
			labelButtonText.Visible = false;
		}

		#endregion

		#region Mouse / Focus events and functions

		private void OnMouseEnter(object sender, EventArgs e)
		{
			this.BackgroundImage = Resources.button_hover;
		}

		private void OnMouseLeave(object sender, EventArgs e)
		{
			this.BackgroundImage = Resources.button;
		}

		#endregion

		#region Public Text Interfaces
		public override string Text
		{
			get { return base.Text; }
			set
			{
				// Only the label gets the trailing space. Setting "OK" makes the label "OK " while
				// Text still returns "OK".
				labelButtonText.Text = value + " ";
				base.Text = value;
			}
		}
		#endregion

		#region private functions and events for controls on button
		/// <summary>
		/// The label's click is forwarded with the label as sender, not the button.
		/// </summary>
		private void onLabelClick(object sender, EventArgs e)
		{
			if (clickedHandlers != null)
			{
				clickedHandlers(sender, e);
			}
		}

		private void onFocus(object sender, EventArgs e)
		{
			OnMouseEnter(sender, e);
		}

		private void onFocusLeave(object sender, EventArgs e)
		{
			OnMouseLeave(sender, e);
		}

		private void OnClicked(object sender, EventArgs e)
		{
			if (clickedHandlers != null)
			{
				clickedHandlers(sender, e);
			}
		}

		/// <summary>
		/// Enter arrives here as '\r'. It raises Clicked with a null sender and null args, so
		/// handlers must not dereference either.
		/// </summary>
		private void myKeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				OnClicked(null, null);
			}
		}

		private void onFocusEnter(object sender, EventArgs e)
		{
			OnMouseEnter(null, null);
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			ButtonDown();
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			ButtonDown();
		}

		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			ButtonUp();
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			ButtonUp();
		}

		private void ButtonDown()
		{
			this.BackgroundImage = Resources.button_press;
		}

		/// <summary>
		/// Release restores the hover image, not the plain one. Only MouseLeave or Leave brings
		/// back the plain image.
		/// </summary>
		private void ButtonUp()
		{
			this.BackgroundImage = Resources.button_hover;
		}

		#endregion

		#region setup buttion and resources
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Wires the same hover, press and focus handlers to both the button and the label, so
		/// either surface drives the image changes.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelButtonText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelButtonText
			// 
			this.labelButtonText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.labelButtonText.AutoSize = true;
			this.labelButtonText.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelButtonText.Location = new System.Drawing.Point(26, 5);
			this.labelButtonText.Name = "labelButtonText";
			this.labelButtonText.Size = new System.Drawing.Size(29, 14);
			this.labelButtonText.TabIndex = 0;
			this.labelButtonText.Text = "label";
			this.labelButtonText.Click += new System.EventHandler(this.onLabelClick);
			this.labelButtonText.Enter += new System.EventHandler(this.onFocus);
			this.labelButtonText.Leave += new System.EventHandler(this.onFocusLeave);
			this.labelButtonText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.labelButtonText.MouseEnter += new System.EventHandler(this.OnMouseEnter);
			this.labelButtonText.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			this.labelButtonText.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			// 
			// button
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.BackgroundImage = Resources.button;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Controls.Add(this.labelButtonText);
			this.ForeColor = System.Drawing.Color.White;
			this.Name = "button";
			this.Size = new System.Drawing.Size(82, 24);
			this.Click += new System.EventHandler(this.OnClicked);
			this.Enter += new System.EventHandler(this.onFocusEnter);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.myKeyPress);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
			this.Leave += new System.EventHandler(this.onFocusLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.MouseEnter += new System.EventHandler(this.OnMouseEnter);
			this.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		#endregion
	}
}
