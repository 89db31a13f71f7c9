/*
 * A Windows Forms control that lists nearby wireless access points, one row per SSID, sorted by
 * name, and reports the user's choice through events. The constructor starts a background thread
 * that keeps calling UpdateAP with the current list, moving the call onto the UI thread when
 * needed. That thread checks every second until the list first shows a row, then every 20 seconds.
 * The APs setter and UpdateAP both lock on the list object, and the tree view is locked while it
 * is rebuilt or read. OK raises connectToAP with the selected SSID, Other Network raises hidden,
 * and Cancel closes the hosting form.
 */
namespace LoginUI.wifi
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Configuration;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;
	using global::WiFi;

	public class WiFiPicker : WiFiControl
	{
		private Thread update;

		private List<AP> _aps = new List<AP>();

		private IContainer components = null;

		private Button buttonOK;

		private Button buttonOther;

		private Button buttonCancel;

		private TreeView treeView1;

		private ImageList imageList1;

		private Label labelTitle;

		private Label labelDescription;

		/// <summary>
		/// Added to a connected network's row text; onClickConnect removes it again by searching
		/// for this same string, so both must stay identical.
		/// </summary>
		private string connectedString = "  (" + RecoveryUI.Properties.Resources.Wifi_Picker_Connected + ")";

		/// <summary>
		/// Becomes true once the tree has at least one row, which moves polling from 1 second to 20
		/// seconds; nothing here sets it back to false.
		/// </summary>
		private bool updateTreeViewDone;

		public event WiFiPicker.SelectHidden hidden;

		public event WiFiPicker.Connect connectToAP;

		/// <summary>Gets or sets the access points.</summary>
		public List<AP> APs
		{
			get
			{
				return this._aps;
			}
			set
			{
				List<AP> result;
				// The lock is taken on the list being replaced, so the swap waits for any UpdateAP
				// still holding that list.
				Monitor.Enter(result = this._aps);
				try
				{
					this._aps = value;
				}
				finally
				{
					Monitor.Exit(result);
				}
			}
		}

		public WiFiPicker()
		{
			this.InitializeComponent();
			this.buttonOK.Text = RecoveryUI.Properties.Resources.Wifi_Button_OK;
			this.buttonOther.Text = RecoveryUI.Properties.Resources.Wifi_Button_Other_Network;
			this.buttonCancel.Text = RecoveryUI.Properties.Resources.Wifi_Button_Cancel;
			this.labelTitle.Text = RecoveryUI.Properties.Resources.Wifi_Picker_Title;
			this.labelDescription.Text = RecoveryUI.Properties.Resources.Wifi_Picker_Description;
			this.updateTreeViewDone = false;
			this.update = new Thread(new ThreadStart(this.updateUI));
			this.update.IsBackground = true;
			this.update.Start();
		}

		private void updateUI()
		{
			MethodInvoker invoker = null;
			Console.WriteLine("updateUI thread start");
			while (true)
			{
				try
				{
					if (this.Visible && this.IsHandleCreated)
					{
						Console.WriteLine("In picker control");
						if (this.InvokeRequired)
						{
							Console.WriteLine("InvokeRequired is true and UpdateAP()");
							if (invoker == null)
							{
								// Built only once, but the lambda reads this._aps each time it
								// runs, so a list assigned through APs later is still used.
								invoker = new MethodInvoker(() => this.UpdateAP(this._aps));
							}
							this.Invoke(invoker);
						}
						else
						{
							Console.WriteLine("InvokeRequired is false and UpdateAP()");
							this.UpdateAP(this._aps);
						}
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.ToString());
					Console.WriteLine("updateUI thread error: " + ex.ToString());
				}

				// Visibility is read again after the update, so a control hidden meanwhile falls
				// back to the 1 second wait.
				if (this.Visible)
				{
					if (!this.updateTreeViewDone)
					{
						Console.WriteLine("Visible, not update tree view yet, sleep 1 sec");
						Thread.Sleep(1000);
					}
					else
					{
						Console.WriteLine("Visible, has updated tree view, sleep 20 secs");
						Thread.Sleep(20000);
					}
				}
				else
				{
					Console.WriteLine("Not visible and sleep 1 sec");
					Thread.Sleep(1000);
				}
			}
		}

		/// <summary>
		/// Maps a signal value to an image index from 0 to 4 by its absolute value; for example -70
		/// becomes 70, which is not under 65 but is under 85, so the result is 2.
		/// </summary>
		public int WiFiSignleInt(int DBs)
		{
			if (DBs < 0)
			{
				DBs = -DBs;
			}
			if (DBs < 45)
			{
				return 0;
			}
			if (DBs < 65)
			{
				return 1;
			}
			if (DBs < 85)
			{
				return 2;
			}
			if (DBs < 120)
			{
				return 3;
			}
			return 4;
		}

		/// <summary>
		/// Uses the same thresholds as WiFiSignleInt but returns a label instead of an index.
		/// </summary>
		private string WiFiSignle(int DBs)
		{
			if (DBs < 0)
			{
				DBs = -DBs;
			}
			if (DBs < 45)
			{
				return "Excellent";
			}
			if (DBs < 65)
			{
				return "Good";
			}
			if (DBs < 85)
			{
				return "Poor";
			}
			if (DBs < 120)
			{
				return "Weak";
			}
			return "Very Weak";
		}

		public void UpdateAP(List<AP> APs)
		{
			try
			{
				lock (APs)
				{
					List<AP> sorted = new List<AP>();
					List<bool> handled = new List<bool>(APs.Count);
					// Capacity equals APs.Count here, so there is one false flag per entry.
					for (int i = 0; i < handled.Capacity; i++)
					{
						handled.Add(false);
					}

					for (int current = 0; current < APs.Count; current++)
					{
						if (handled[current])
						{
							continue;
						}

						// Starts with the entry at current; a later entry with the same SSID
						// replaces it when its SingleStrength is greater than that entry's, and
						// every same-SSID entry is flagged so it is not listed again.
						AP strongest = APs[current];
						for (int other = current + 1; other < APs.Count; other++)
						{
							if (APs[current].SSID == APs[other].SSID)
							{
								if (APs[other].SingleStrength > APs[current].SingleStrength)
								{
									strongest = APs[other];
								}
								handled[other] = true;
							}
						}
						handled[current] = true;

						bool inserted = false;
						// Insertion sort by SSID, ordinal and ignoring case; for example "Beta"
						// goes between "alpha" and "Cafe", and an equal name goes after the
						// existing one.
						for (int index = 0; index < sorted.Count; index++)
						{
							if (string.Compare(strongest.SSID, sorted[index].SSID, StringComparison.OrdinalIgnoreCase) < 0)
							{
								inserted = true;
								sorted.Insert(index, strongest);
								break;
							}
						}
						if (!inserted)
						{
							sorted.Add(strongest);
						}
					}

					lock (this.treeView1)
					{
						string selectedText = string.Empty;
						// The selection is remembered by full row text, connected suffix included,
						// so it can be restored after the rows are rebuilt.
						if (this.treeView1.SelectedNode != null && !string.IsNullOrEmpty(this.treeView1.SelectedNode.Text))
						{
							selectedText = this.treeView1.SelectedNode.Text;
						}

						this.treeView1.Nodes.Clear();
						foreach (AP ap in sorted)
						{
							// Entries with no SSID get no row.
							if (string.IsNullOrEmpty(ap.SSID))
							{
								continue;
							}

							string text = ap.SSID;
							bool regularFont = true;
							if (ap.IsConnected)
							{
								text += this.connectedString;
								regularFont = false;
							}

							int imageIndex = this.WiFiSignleInt(ap.SingleStrength);
							TreeNode node = new TreeNode(text, imageIndex, imageIndex);
							// The tree's own font is bold, so only the connected row stays bold.
							if (regularFont)
							{
								node.NodeFont = new Font(this.treeView1.Font, FontStyle.Regular);
							}
							this.treeView1.Nodes.Add(node);
							if (text == selectedText)
							{
								this.treeView1.SelectedNode = node;
							}
						}

						if (this.treeView1.Nodes.Count != 0)
						{
							this.updateTreeViewDone = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Clears the selection under the same lock used for rebuilding, so a later OK sends an
		/// empty SSID.
		/// </summary>
		public void Reset()
		{
			lock (this.treeView1)
			{
				this.treeView1.SelectedNode = null;
			}
		}

		private void onClickConnect(object sender, EventArgs e)
		{
			if (this.connectToAP != null)
			{
				string ssid = string.Empty;
				lock (this.treeView1)
				{
					if (this.treeView1.SelectedNode != null && !string.IsNullOrEmpty(this.treeView1.SelectedNode.Text))
					{
						ssid = this.treeView1.SelectedNode.Text;
						// Removes the connected suffix so that only the SSID is passed on.
						int index = ssid.IndexOf(this.connectedString);
						if (index != -1)
						{
							ssid = ssid.Substring(0, index);
						}
					}
					else
					{
						Console.WriteLine("No selected AP");
					}
				}
				// Raised even when nothing is selected, in which case the SSID is an empty string.
				this.connectToAP(ssid);
			}
		}

		private void onClickOtherNetwork(object sender, EventArgs e)
		{
			if (this.hidden != null)
			{
				this.hidden();
			}
		}

		private void onClickCancel(object sender, EventArgs e)
		{
			Form form = this.FindForm();
			if (form != null)
			{
				form.Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WiFiPicker));
			this.imageList1 = new ImageList(this.components);
			this.labelDescription = new Label();
			this.labelTitle = new Label();
			this.treeView1 = new TreeView();
			this.buttonCancel = new Button();
			this.buttonOther = new Button();
			this.buttonOK = new Button();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
			this.imageList1.TransparentColor = Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "Wireless_5.png");
			this.imageList1.Images.SetKeyName(1, "Wireless_4.png");
			this.imageList1.Images.SetKeyName(2, "Wireless_3.png");
			this.imageList1.Images.SetKeyName(3, "Wireless_2.png");
			this.imageList1.Images.SetKeyName(4, "Wireless_1.png");
			this.imageList1.Images.SetKeyName(5, "Wireless_0.png");
			// 
			// labelDescription
			// 
			this.labelDescription.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.labelDescription.Location = new Point(31, 109);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new Size(439, 22);
			this.labelDescription.TabIndex = 7;
			this.labelDescription.Text = "Select an available wireless network.";
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.AutoSize = true;
			this.labelTitle.Location = new Point(29, 34);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new Size(343, 25);
			this.labelTitle.TabIndex = 6;
			this.labelTitle.Text = "Wireless Network Configuration";
			// 
			// treeView1
			// 
			this.treeView1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.treeView1.Font = new Font("Arial", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.treeView1.FullRowSelect = true;
			this.treeView1.ImageIndex = 0;
			this.treeView1.ImageList = this.imageList1;
			this.treeView1.Location = new Point(34, 132);
			this.treeView1.Name = "treeView1";
			this.treeView1.PathSeparator = "";
			this.treeView1.SelectedImageIndex = 0;
			this.treeView1.ShowLines = false;
			this.treeView1.ShowPlusMinus = false;
			this.treeView1.Size = new Size(436, 170);
			this.treeView1.TabIndex = 5;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = SystemColors.Control;
			this.buttonCancel.FlatAppearance.BorderSize = 0;
			this.buttonCancel.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.buttonCancel.ForeColor = SystemColors.ControlText;
			this.buttonCancel.Location = new Point(388, 325);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(82, 24);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler(this.onClickCancel);
			// 
			// buttonOther
			// 
			this.buttonOther.BackColor = SystemColors.Control;
			this.buttonOther.FlatAppearance.BorderSize = 0;
			this.buttonOther.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.buttonOther.ForeColor = SystemColors.ControlText;
			this.buttonOther.Location = new Point(34, 325);
			this.buttonOther.Name = "buttonOther";
			this.buttonOther.Size = new Size(103, 24);
			this.buttonOther.TabIndex = 2;
			this.buttonOther.Text = "Other Network";
			this.buttonOther.UseVisualStyleBackColor = true;
			this.buttonOther.Click += new EventHandler(this.onClickOtherNetwork);
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = SystemColors.Control;
			this.buttonOK.FlatAppearance.BorderSize = 0;
			this.buttonOK.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.buttonOK.ForeColor = SystemColors.ControlText;
			this.buttonOK.Location = new Point(290, 325);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(82, 24);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = false;
			this.buttonOK.Click += new EventHandler(this.onClickConnect);
			// 
			// WiFiPicker
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Transparent;
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOther);
			this.Controls.Add(this.buttonOK);
			this.Name = "WiFiPicker";
			this.Size = new Size(504, 363);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public delegate void Connect(string ssid);

		public delegate void SelectHidden();
	}
}
