/*
 * A borderless, always-on-top popup with a background image and two transparent labels; the
 * constructor builds it from the form's resources, and UpdateText later replaces both label texts.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxveNix
{
	/// <summary>
	/// Shows a detail popup form.
	/// </summary>
	public class PopupForm : Form
	{		
		#region Private Variables
		private System.ComponentModel.IContainer components = null;
		private Label labelTitle;
		private Label labelDetail;
		#endregion
		#region Private Methods
		protected override void Dispose(bool disposing)
		{
			// Components are released only on an explicit Dispose, not during finalization, and
			// only if the designer created any.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PopupForm));
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelDetail = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			// 
			// labelDetail
			// 
			this.labelDetail.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelDetail, "labelDetail");
			this.labelDetail.Name = "labelDetail";
			// 
			// PopupForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = global::LanraLioInstall.Properties.Resources.bg_popupmsg;
			this.ControlBox = false;
			this.Controls.Add(this.labelDetail);
			this.Controls.Add(this.labelTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PopupForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Prepare the popup form.
		/// </summary>
		public PopupForm()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Changes the title and detailed texts of the popup control.
		/// </summary>
		/// <param name="title">The title text.</param>
		/// <param name="details">The details text.</param>
		public void UpdateText(string title, string details)
		{
			this.labelDetail.Text = details;
			this.labelTitle.Text = title;
		}
		#endregion
	}
}
