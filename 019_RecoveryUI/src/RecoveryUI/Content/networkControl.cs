/*
 * Provides a WinForms option page for editing per-adapter IPv4 and IPv6 settings, showing the
 * policy server and enterprise, and showing WiFi status when that tab is present. The AllConfigs
 * setter deep-copies the incoming NetworkConfig array, fills both adapter combo boxes and loads
 * the first adapter with a MAC into the controls. Switching adapters writes the controls back into
 * the current entry before loading the next one. Reading AllConfigs writes the current controls
 * back and returns the edited copy. _currentIndex is the shared cursor into that copy, and
 * _comboConfigIndex maps combo positions onto it. GetActiveInfo supplies the host menu buttons for
 * the selected tab, and search domain and WiFi data are upserted into the server data's OtherItems
 * and pushed through the scratch space.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;
using System.Threading;
using System.Windows.Forms;

using LanraLioLogin.WiFi;
using LoginUI.wifi;
using CydaNia;
using CydaNia.LanraLio;
using CydaNia.UI.CrossOS;
using NetworkControl;
using RecoveryUI.Properties;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;

namespace RecoveryUI
{
	public class networkControl : OptionPageBase
	{
		/// <summary>
		/// Key under which the search domain is stored in the server data's OtherItems;
		/// ReadSearchDomain, UpdateSrhDomToScratch and GetSrhDomFromScratch all use this same
		/// entry.
		/// </summary>
		private const string KeySearchDomain = "SearchDomain";
		/// <summary>
		/// Raised by cancelClicked so the owner can discard the edited copy.
		/// </summary>
		public delegate void CancelNetworkEdit();
		private CancelNetworkEdit cancelHandler;
		public event CancelNetworkEdit Cancel
		{
			// Lock-free subscribe: read the current delegate, build the combined one, and swap it
			// in only if the field still holds what was read; if another thread changed it in
			// between, CompareExchange returns the newer value and the loop retries with it.
			add
			{
				CancelNetworkEdit cancelNetworkEdit = cancelHandler;
				CancelNetworkEdit cancelNetworkEdit2;
				do
				{
					cancelNetworkEdit2 = cancelNetworkEdit;
					cancelNetworkEdit = Interlocked.CompareExchange(ref cancelHandler, (CancelNetworkEdit)Delegate.Combine(cancelNetworkEdit2, value), cancelNetworkEdit);
				}
				while ((object)cancelNetworkEdit != cancelNetworkEdit2);
			}
			// Same compare-and-swap retry as add, using Delegate.Remove; removing a handler that
			// is not subscribed leaves the list unchanged.
			remove
			{
				CancelNetworkEdit cancelNetworkEdit = cancelHandler;
				CancelNetworkEdit cancelNetworkEdit2;
				do
				{
					cancelNetworkEdit2 = cancelNetworkEdit;
					cancelNetworkEdit = Interlocked.CompareExchange(ref cancelHandler, (CancelNetworkEdit)Delegate.Remove(cancelNetworkEdit2, value), cancelNetworkEdit);
				}
				while ((object)cancelNetworkEdit != cancelNetworkEdit2);
			}
		}
		/// <summary>
		/// Raised by onSaveClick; the owner is expected to read AllConfigs at that point to collect
		/// the edits.
		/// </summary>
		public delegate void SaveNetworkEdit();
		private SaveNetworkEdit saveHandler;
		/// <summary>
		/// Uses the same compare-and-swap subscription loop as the Cancel event.
		/// </summary>
		public event SaveNetworkEdit Save
		{
			add
			{
				SaveNetworkEdit saveNetworkEdit = saveHandler;
				SaveNetworkEdit saveNetworkEdit2;
				do
				{
					saveNetworkEdit2 = saveNetworkEdit;
					saveNetworkEdit = Interlocked.CompareExchange(ref saveHandler, (SaveNetworkEdit)Delegate.Combine(saveNetworkEdit2, value), saveNetworkEdit);
				}
				while ((object)saveNetworkEdit != saveNetworkEdit2);
			}
			remove
			{
				SaveNetworkEdit saveNetworkEdit = saveHandler;
				SaveNetworkEdit saveNetworkEdit2;
				do
				{
					saveNetworkEdit2 = saveNetworkEdit;
					saveNetworkEdit = Interlocked.CompareExchange(ref saveHandler, (SaveNetworkEdit)Delegate.Remove(saveNetworkEdit2, value), saveNetworkEdit);
				}
				while ((object)saveNetworkEdit != saveNetworkEdit2);
			}
		}
		/// <summary>
		/// Index into _allConfigs, not into the combo boxes; it selects the entry that
		/// PopulateConfFromUI writes to and PopulateUIFromConfig reads from.
		/// </summary>
		private int _currentIndex;
		/// <summary>
		/// WiFi dialog whose state feeds the WiFi tab labels and whose connect/disconnect calls the
		/// WiFi buttons drive; every use other than WifiDisconnectDone and OnKeyboardStateChanged
		/// dereferences it directly.
		/// </summary>
		private LoginUI.wifi.WiFi wifiForm;
		/// <summary>
		/// Scratch space whose ServerData is read before WiFi requests and reassigned after each
		/// OtherItems update.
		/// </summary>
		private LanraLio.LanraLioScratchSpace _scratchspace;
		/// <summary>
		/// Server data last read from the scratch space; it is handed to each new WiFi helper.
		/// </summary>
		private CydaNia.ServerCommunicationsData da;
		private Thread updateWifiStatusThread;

		public networkControl()
		{
			this.InitializeComponent();
			txtBoxSearchDomain.Hide();
			txtBoxSearchDomain_ipv6.Hide();
			labelSrh.Hide();
			label26.Hide();
			HideWiFiTab();
			LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
		}
		/// <summary>
		/// Returns the search domain, preferring a non-empty value already stored in the server
		/// data and otherwise reading /etc/resolv.conf. In the file, every line that starts with
		/// "search" (case-insensitive) overwrites the result, so the last one wins, and the text
		/// after the first space is kept. For example, "search corp.example lab.example" yields
		/// "corp.example lab.example". A line with no space gives IndexOf -1, so Substring(0)
		/// returns the whole line. Read errors are logged and leave whatever had been found so far.
		/// </summary>
		private string ReadSearchDomain()
		{
			string strSearchDomain = string.Empty;
			// A stored value that is empty falls through to the file lookup instead of being
			// returned.
			if ((RecoveryUI.serverComm != null) && (RecoveryUI.serverComm.GetServerData.OtherItems.ContainsKey(KeySearchDomain)))
			{
				strSearchDomain = (string)RecoveryUI.serverComm.GetServerData.OtherItems[KeySearchDomain];
				if (!string.IsNullOrEmpty(strSearchDomain))
				{
					MATrace.WriteLine(MATrace.LogLevel.U, "ReadSearchDomain() Read Search domain from Scratchspace: " + strSearchDomain);
					return strSearchDomain;
				}
			}
			try
			{
				if (File.Exists(@"/etc/resolv.conf"))
				{
					using (StreamReader sr = new StreamReader(@"/etc/resolv.conf"))
					{
						string content = sr.ReadToEnd();
						// Splitting on '\n' alone keeps any trailing '\r' from CRLF files inside
						// the extracted value.
						foreach (string str in content.Split('\n'))
						{
							if (str.ToLowerInvariant().StartsWith("search"))
							{
								strSearchDomain = str.Substring(str.IndexOf(' ') + 1);
							}
						}
					}
					MATrace.WriteLine(MATrace.LogLevel.U, "ReadSearchDomain() Read Search domain from resolv.conf: " + strSearchDomain);
				}
				else
				{
					MATrace.WriteLine(MATrace.LogLevel.U, "ReadSearchDomain() Read Search domain from resolv.conf: File not exist");
				}
			}
			catch (Exception e)
			{
				MATrace.WriteLine(MATrace.LogLevel.X, "ReadSearchDomain() Read Search domain from resolv.conf excaption: " + e.ToString());
			}
			return strSearchDomain;
		}

		private Uri _policyServerAddress;
		private string _enterprise;
		/// <summary>
		/// Working deep copy of the configs handed to the AllConfigs setter; edits stay here until
		/// the getter returns it.
		/// </summary>
		private NetworkControl.NetworkConfig[] _allConfigs;
		/// <summary>
		/// Maps a combo box position to its index in _allConfigs, because entries that are null or
		/// lack a MAC are left out of the combos.
		/// </summary>
		private List<int> _comboConfigIndex = new List<int>();

		/// <summary>
		/// Translates a combo position into an _allConfigs index. Example: configs [A, null, B]
		/// give _comboConfigIndex [0, 2], so combo position 1 maps to config 2. A position outside
		/// the list, such as -1 when nothing is selected, is returned unchanged.
		/// </summary>
		private int ConfigIndexOf(int comboIndex)
		{
			if ((comboIndex >= 0) && (comboIndex < _comboConfigIndex.Count))
				return _comboConfigIndex[comboIndex];
			return comboIndex;
		}

		public Uri PolicyServerAddress
		{
			get
			{
				return _policyServerAddress;
			}
			set
			{
				MethodInvoker method = null;
				if (value == null)
					return;

				_policyServerAddress = value;
				// When called from a worker thread, the control updates are marshalled through
				// Invoke, which blocks until the UI thread has run them.
				if (InvokeRequired)
				{
					if (method == null)
					{
						method = delegate
						{
							textBoxEnterprise.Enabled = false;
							textBoxPolicyServer.Enabled = false;
							if (_policyServerAddress.Host.ToLowerInvariant() == "localhost")
							{
								textBoxEnterprise.Enabled = false;
								textBoxPolicyServer.Enabled = false;
							}
							else
							{
								textBoxEnterprise.Enabled = true;
								textBoxPolicyServer.Enabled = true;
							}
							textBoxPolicyServer.Text = _policyServerAddress.ToString();
						};
					}
					base.Invoke(method);
				}
				else
				{
					textBoxEnterprise.Enabled = false;
					textBoxPolicyServer.Enabled = false;
					if (_policyServerAddress.Host.ToLowerInvariant() == "localhost")
					{
						textBoxEnterprise.Enabled = false;
						textBoxPolicyServer.Enabled = false;
					}
					else
					{
						textBoxEnterprise.Enabled = true;
						textBoxPolicyServer.Enabled = true;
					}
					textBoxPolicyServer.Text = _policyServerAddress.ToString();
				}
			}
		}

		/// <summary>
		/// Unlike PolicyServerAddress, a null value is accepted and written to the text box as is;
		/// the update is marshalled to the UI thread when needed.
		/// </summary>
		public string Enterprise
		{
			get
			{
				return _enterprise;
			}
			set
			{
				MethodInvoker method = null;
				_enterprise = value;
				if (InvokeRequired)
				{
					if (method == null)
					{
						method = delegate
						{
							textBoxEnterprise.Text = _enterprise;
						};
					}
					base.Invoke(method);
				}
				else
				{
					textBoxEnterprise.Text = _enterprise;
				}
			}
		}

		/// <summary>
		/// Reading this property has side effects. It first writes the visible controls into the
		/// current adapter's entry and pushes the IPv4 search domain text into the server data, and
		/// only then returns the edited copy. Callers should read it only when the edits are meant
		/// to be kept, as onSaveClick's subscribers do.
		/// </summary>
		public NetworkConfig[] AllConfigs
		{
			get
			{
				PopulateConfFromUI();
				//Configure Search Domain
				UpdateSrhDomToScratch(txtBoxSearchDomain.Text);
				return _allConfigs;
			}
			// Null is ignored and keeps the previous configs. Otherwise the array is cloned, both
			// combo boxes are rebuilt from entries that have a MAC, the cursor is set to the first
			// such entry, and that entry is shown.
			set
			{
				if (value == null)
					return;

				// edit a copy: only Save (the getter) hands the edits back, Cancel drops them
				using (MemoryStream copy = new MemoryStream())
				{
					BinaryFormatter formatter = new BinaryFormatter();
					// Round-tripping through BinaryFormatter produces a deep copy, so edits never
					// touch the caller's array; this requires NetworkConfig and everything it
					// holds to be serializable.
					formatter.Serialize(copy, value);
					copy.Position = 0;
					_allConfigs = (NetworkConfig[])formatter.Deserialize(copy);
				}
				// If no entry qualifies for the combos, the cursor stays at 0 and entry 0 is still
				// used below.
				_currentIndex = 0;

				comboBoxIPv4Adaptor.Items.Clear();
				comboBoxIPv6Adaptor.Items.Clear();
				_comboConfigIndex.Clear();
				// Both combos receive the same items in the same order, which is what lets the two
				// SelectedIndexChanged handlers mirror each other's index.
				for (int i = 0; i < _allConfigs.Length; i++)
				{
					if ((_allConfigs[i] == null) || (_allConfigs[i].MAC == null))
					{
						MATrace.WriteLine(MATrace.LogLevel.U, "_allConfigs[" + i + "].MAC=null");
						continue;
					}
					comboBoxIPv4Adaptor.Items.Add(_allConfigs[i].MAC);
					comboBoxIPv6Adaptor.Items.Add(_allConfigs[i].MAC);
					_comboConfigIndex.Add(i);
				}
				if (_comboConfigIndex.Count > 0)
					_currentIndex = _comboConfigIndex[0];
				// Selecting by MAC picks the first matching item, so duplicate MACs always land on
				// the earliest one. The selection change fires onAdaptorChange; because the cursor
				// already equals the new index, nothing is written back before the load.
				comboBoxIPv4Adaptor.SelectedItem = _allConfigs[_currentIndex].MAC;
				comboBoxIPv6Adaptor.SelectedItem = _allConfigs[_currentIndex].MAC;

				PopulateUIFromConfig();
			}
		}

		/// <summary>
		/// Byte-swaps, in place, every IPv6 address, DNS server and gateway in all configs using
		/// convertForPreboot. The swap is its own inverse, so calling this twice restores the
		/// original values. Every config and each of its three IPv6 lists must be non-null, or a
		/// NullReferenceException is thrown.
		/// </summary>
		private void swapIPv6BytesForPreboot()
		{
			for (int i = 0; i < _allConfigs.Length; i++)
			{
				for (int j = 0; j < _allConfigs[i].IPv6Addresses.Count; j++)
				{
					_allConfigs[i].IPv6Addresses[j] = convertForPreboot(_allConfigs[i].IPv6Addresses[j]);
				}
				for (int j = 0; j < _allConfigs[i].IPv6DNS.Count; j++)
				{
					_allConfigs[i].IPv6DNS[j] = convertForPreboot(_allConfigs[i].IPv6DNS[j]);
				}
				for (int j = 0; j < _allConfigs[i].IPv6Gateway.Count; j++)
				{
					_allConfigs[i].IPv6Gateway[j] = convertForPreboot(_allConfigs[i].IPv6Gateway[j]);
				}
			}
		}

		/// <summary>
		/// Swaps each adjacent pair of address bytes. For example, 2001:db8::1 (bytes 20 01 0d b8
		/// ... 00 01) becomes 01 20 b8 0d ... 01 00, which prints as 120:b80d::100. Addresses with
		/// an empty or odd byte count are returned untouched, which also keeps the i+1 write inside
		/// the array. A scope suffix such as %9 is re-attached by reparsing the text, because
		/// constructing an address from raw bytes carries no scope.
		/// </summary>
		private IPAddress convertForPreboot(IPAddress ipAddress)
		{
			byte[] addr = ipAddress.GetAddressBytes();
			if ((addr.Length == 0) || (addr.Length % 2 == 1))
				return ipAddress;
			
			byte[] addrconv = new byte[addr.Length];
			for (int i = 0; i < addr.Length; i++)
			{
				if (i % 2 == 0)
				{
					addrconv[i + 1] = addr[i];
				}
				else
				{
					addrconv[i - 1] = addr[i];
				}
			}
			IPAddress conv = new IPAddress(addrconv);

			int indexOfPercent = ipAddress.ToString().IndexOf("%"); // if address contains percent sign, e.g. fe80::2c46:9d25:54fc:f7f3%9, account for it
			if (indexOfPercent != -1)
			{
				conv = IPAddress.Parse(String.Format("{0}%{1}", conv.ToString(), ipAddress.ToString().Substring(indexOfPercent+1)));
			}

			return conv;
		}

		private void PopulateConfFromUI()
		{
			_allConfigs[_currentIndex].IPv4SettingsFromWindows = checkBoxIPv4GetWindowsConfig.Checked;
			_allConfigs[_currentIndex].IPv4AutoDNS = checkBoxIPv4DNSFromDHCP.Checked;
			_allConfigs[_currentIndex].IPv4AutoGateway = checkBoxIPv4DHCPGateway.Checked;

			_allConfigs[_currentIndex].IPv6SettingsFromWindows = checkBoxIPv6GetWindowsConfig.Checked;
			_allConfigs[_currentIndex].IPv6AutoDNS = checkBoxIPv6AutomatticDNS.Checked;
			_allConfigs[_currentIndex].IPv6AutoGateway = checkBoxIPv6Gateway.Checked;

			if (!_allConfigs[_currentIndex].IPv4SettingsFromWindows)
			{
				_allConfigs[_currentIndex].IPv4DHCP = radioButtonDHCP.Checked;
				if (_allConfigs[_currentIndex].IPv4DHCP)
				{
					// When DNS comes from DHCP, the previously stored DNS list is left as it was
					// rather than cleared.
					if (!checkBoxIPv4DNSFromDHCP.Checked)
					{
						try
						{
							_allConfigs[_currentIndex].IPv4DNS = new List<IPAddress>();
							_allConfigs[_currentIndex].IPv4DNS.Add(IPAddress.Parse(textBoxIPv4DHCPDns1.Text));
							_allConfigs[_currentIndex].IPv4DNS.Add(IPAddress.Parse(textBoxIPv4DHCPDns2.Text));
						}
						catch
						{ }
					}
					if (!checkBoxIPv4DHCPGateway.Checked)
					{
						try
						{
							_allConfigs[_currentIndex].IPv4Gateway = new List<IPAddress>();
							_allConfigs[_currentIndex].IPv4Gateway.Add(IPAddress.Parse(textBoxIPv4DHCPGateway.Text));
						}
						catch
						{ }
					}
				}
				else
				{
					try
					{
						// All three required static values are parsed before any list is replaced,
						// so a bad address, subnet or gateway keeps the old lists intact. A bad
						// optional DNS entry only stops further DNS additions.
						IPAddress staticAddress = IPAddress.Parse(textBoxIPv4StaticAddress.Text);
						IPAddress staticSubnet = IPAddress.Parse(textBoxIPv4StaticSubnet.Text);
						IPAddress staticGateway = IPAddress.Parse(textBoxIPv4StaticGateway.Text);
						_allConfigs[_currentIndex].IPv4DNS = new List<IPAddress>();
						_allConfigs[_currentIndex].IPv4Gateway = new List<IPAddress>();
						_allConfigs[_currentIndex].IPv4Subnet = new List<IPAddress>();
						_allConfigs[_currentIndex].IPv4Addresses = new List<IPAddress>();
						_allConfigs[_currentIndex].IPv4Addresses.Add(staticAddress);
						_allConfigs[_currentIndex].IPv4Subnet.Add(staticSubnet);
						_allConfigs[_currentIndex].IPv4Gateway.Add(staticGateway);
						if (textBoxIPv4StaticDNS1.Text != "")
						{
							_allConfigs[_currentIndex].IPv4DNS.Add(IPAddress.Parse(textBoxIPv4StaticDNS1.Text));
						}

						if (textBoxIPv4StaticDNS2.Text != "")
						{
							_allConfigs[_currentIndex].IPv4DNS.Add(IPAddress.Parse(textBoxIPv4StaticDNS2.Text));
						}
					}
					catch
					{ }
				}
			}
			if (!_allConfigs[_currentIndex].IPv6SettingsFromWindows)
			{
				if (radioButtonIPv6Static.Checked)
				{
					// Here the lists are reset before parsing, so a non-numeric prefix in
					// Convert.ToInt32 leaves the entry with empty lists and its old prefix. An
					// empty address box likewise leaves an empty address list.
					try
					{
						_allConfigs[_currentIndex].IPv6Automatic = false;
						_allConfigs[_currentIndex].IPv6Addresses = new List<IPAddress>();
						_allConfigs[_currentIndex].IPv6DNS = new List<IPAddress>();
						_allConfigs[_currentIndex].IPv6Gateway = new List<IPAddress>();
						_allConfigs[_currentIndex].IPv6SubnetPrefix = Convert.ToInt32(textBoxIPv6StaticSubnet.Text);
						_allConfigs[_currentIndex].IPv6Addresses.Add(IPAddress.Parse(textBoxIPv6StaticIPAddress.Text));
						if (textBoxIPv6StaticGateway.Text != "")
						{
							_allConfigs[_currentIndex].IPv6Gateway.Add(IPAddress.Parse(textBoxIPv6StaticGateway.Text));
						}
						if (textBoxIPv6StaticDNS1.Text != "")
						{
							_allConfigs[_currentIndex].IPv6DNS.Add(IPAddress.Parse(textBoxIPv6StaticDNS1.Text));
						}
						if (textBoxIPv6StaticDNS2.Text != "")
						{
							_allConfigs[_currentIndex].IPv6DNS.Add(IPAddress.Parse(textBoxIPv6StaticDNS2.Text));
						}
					}
					catch
					{ }
				}
				else
				{
					_allConfigs[_currentIndex].IPv6Automatic = true;
					if (!checkBoxIPv6AutomatticDNS.Checked)
					{
						try
						{
							_allConfigs[_currentIndex].IPv6DNS = new List<IPAddress>();
							_allConfigs[_currentIndex].IPv6DNS.Add(IPAddress.Parse(textBoxIPv6AutomaticDNS1.Text));
							_allConfigs[_currentIndex].IPv6DNS.Add(IPAddress.Parse(textBoxIPv6AutomaticDNS2.Text));
						}
						catch
						{ }
					}
					if (!checkBoxIPv6Gateway.Checked)
					{
						try
						{
							_allConfigs[_currentIndex].IPv6Gateway = new List<IPAddress>();
							_allConfigs[_currentIndex].IPv6Gateway.Add(IPAddress.Parse(textBoxIPv6AutomaticGateway.Text));
						}
						catch
						{ }
					}
				}
			}

			Refresh();
		}

		/// <summary>
		/// Loads the current entry into the controls. All text boxes are cleared first so values
		/// from the previously shown adapter do not linger. Each field is filled in its own try
		/// block, so a missing list or short list leaves just that box empty. For example, a
		/// one-entry DNS list fills DNS1, while DNS2's index 1 throws and is skipped.
		/// </summary>
		private void PopulateUIFromConfig()
		{
			textBoxIPv4DHCPDns1.Text = textBoxIPv4DHCPDns2.Text = textBoxIPv4DHCPGateway.Text = string.Empty;
			textBoxIPv4StaticAddress.Text = textBoxIPv4StaticDNS1.Text = textBoxIPv4StaticDNS2.Text = textBoxIPv4StaticGateway.Text = textBoxIPv4StaticSubnet.Text = string.Empty;
			textBoxIPv6AutomaticDNS1.Text = textBoxIPv6AutomaticDNS2.Text = textBoxIPv6AutomaticGateway.Text = string.Empty;
			textBoxIPv6StaticIPAddress.Text = textBoxIPv6StaticDNS1.Text = textBoxIPv6StaticDNS2.Text = textBoxIPv6StaticGateway.Text = textBoxIPv6StaticSubnet.Text = string.Empty;
			checkBoxIPv4GetWindowsConfig.Checked = _allConfigs[_currentIndex].IPv4SettingsFromWindows;
			checkBoxIPv4DNSFromDHCP.Checked = _allConfigs[_currentIndex].IPv4AutoDNS;
			checkBoxIPv4DHCPGateway.Checked = _allConfigs[_currentIndex].IPv4AutoGateway;

			checkBoxIPv6GetWindowsConfig.Checked = _allConfigs[_currentIndex].IPv6SettingsFromWindows;
			checkBoxIPv6AutomatticDNS.Checked = _allConfigs[_currentIndex].IPv6AutoDNS;
			checkBoxIPv6Gateway.Checked = _allConfigs[_currentIndex].IPv6AutoGateway;

			// Called directly because assigning a checkbox its current value raises no
			// CheckedChanged, and the enabled state must still match the loaded entry.
			IPv4GetWindowsSettings(null, null);
			IPv6GetWindowsSettingsChecked(null, null);

			if (_allConfigs[_currentIndex].IPv4DHCP)
			{
				radioButtonDHCP.Checked = true;
				if ((_allConfigs[_currentIndex].IPv4DNS != null) && (_allConfigs[_currentIndex].IPv4DNS.Count > 0))
				{
					try
					{
						textBoxIPv4DHCPDns1.Text = _allConfigs[_currentIndex].IPv4DNS[0].ToString();
					}
					catch
					{ }

					try
					{
						textBoxIPv4DHCPDns2.Text = _allConfigs[_currentIndex].IPv4DNS[1].ToString();
					}
					catch
					{ }


				}
				if ((_allConfigs[_currentIndex].IPv4Gateway != null) && (_allConfigs[_currentIndex].IPv4Gateway.Count > 0))
				{
					try
					{
						textBoxIPv4DHCPGateway.Text = _allConfigs[_currentIndex].IPv4Gateway[0].ToString();
					}
					catch
					{ }
				}
			}
			else
			{
				radioButtonStatic.Checked = true;
				try
				{
					textBoxIPv4StaticAddress.Text = _allConfigs[_currentIndex].IPv4Addresses[0].ToString();
				}
				catch
				{ }

				try
				{
					textBoxIPv4StaticDNS1.Text = _allConfigs[_currentIndex].IPv4DNS[0].ToString();
				}
				catch
				{ }

				try
				{
					textBoxIPv4StaticDNS2.Text = _allConfigs[_currentIndex].IPv4DNS[1].ToString();
				}
				catch
				{ }

				try
				{
					textBoxIPv4StaticGateway.Text = _allConfigs[_currentIndex].IPv4Gateway[0].ToString();
				}
				catch
				{ }

				try
				{
					textBoxIPv4StaticSubnet.Text = _allConfigs[_currentIndex].IPv4Subnet[0].ToString();
				}
				catch
				{ }
			}

			// For IPv6 automatic mode, the DNS and gateway checkboxes are re-derived from whether
			// the lists are non-empty, overriding the IPv6AutoDNS and IPv6AutoGateway values
			// assigned above.
			if (_allConfigs[_currentIndex].IPv6Automatic)
			{
				radioButtonIPv6AutomaticAddress.Checked = true;
				radioButtonIPv6Static.Checked = false;
				if ((_allConfigs[_currentIndex].IPv6DNS != null) && (_allConfigs[_currentIndex].IPv6DNS.Count > 0))
				{
					checkBoxIPv6AutomatticDNS.Checked = false;
					try
					{
						textBoxIPv6AutomaticDNS1.Text = _allConfigs[_currentIndex].IPv6DNS[0].ToString();
					}
					catch
					{ }

					try
					{
						textBoxIPv6AutomaticDNS2.Text = _allConfigs[_currentIndex].IPv6DNS[1].ToString();
					}
					catch
					{ }
				}
				else
				{
					checkBoxIPv6AutomatticDNS.Checked = true;
				}
				if ((_allConfigs[_currentIndex].IPv6Gateway != null) && (_allConfigs[_currentIndex].IPv6Gateway.Count > 0))
				{
					checkBoxIPv6Gateway.Checked = false;
					try
					{
						textBoxIPv6AutomaticGateway.Text = _allConfigs[_currentIndex].IPv6Gateway[0].ToString();
					}
					catch
					{ }
				}
				else
				{
					checkBoxIPv6Gateway.Checked = true;
				}
			}
			else
			{
				radioButtonIPv6AutomaticAddress.Checked = false;
				radioButtonIPv6Static.Checked = true;
				try
				{
					textBoxIPv6StaticIPAddress.Text = _allConfigs[_currentIndex].IPv6Addresses[0].ToString();
				}
				catch
				{ }

				try
				{
					textBoxIPv6StaticDNS1.Text = _allConfigs[_currentIndex].IPv6DNS[0].ToString();
				}
				catch
				{ }

				try
				{
					textBoxIPv6StaticDNS2.Text = _allConfigs[_currentIndex].IPv6DNS[1].ToString();
				}
				catch
				{ }

				try
				{
					textBoxIPv6StaticGateway.Text = _allConfigs[_currentIndex].IPv6Gateway[0].ToString();
				}
				catch
				{ }

				try
				{
					textBoxIPv6StaticSubnet.Text = Convert.ToString(_allConfigs[_currentIndex].IPv6SubnetPrefix);
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Wired only to radioButtonStatic's CheckedChanged; since the DHCP and static radios
		/// toggle each other, it still runs on every switch in either direction. It shows one group
		/// and hides the other. For DHCP, it re-applies the checkbox-driven disabling of the DNS
		/// and gateway boxes that IPv4GetWindowsSettings may have just enabled.
		/// </summary>
		private void IPv4DHCPStaticRadio(object sender, EventArgs e)
		{
			if (radioButtonDHCP.Checked)
			{
				comboBoxIPv4Adaptor.Enabled = true;
				groupBoxIPv4DHCP.Enabled = true;
				groupBoxIPv4DHCP.BringToFront();
				groupBoxIPv4DHCP.Visible = true;
				groupBoxIPv4StaticIP.Enabled = false;
				groupBoxIPv4StaticIP.Visible = false;
				groupBoxIPv4StaticIP.SendToBack();

				IPv4DHCPDnsChecked(null, null);
				IPv4DHCPGatewayChecked(null, null);
			}
			if (radioButtonStatic.Checked)
			{
				comboBoxIPv4Adaptor.Enabled = true;
				groupBoxIPv4DHCP.Enabled = false;
				groupBoxIPv4DHCP.SendToBack();
				groupBoxIPv4DHCP.Visible = false;
				groupBoxIPv4StaticIP.Enabled = true;
				groupBoxIPv4StaticIP.BringToFront();
				groupBoxIPv4StaticIP.Visible = true;
			}
		}


		/// <summary>
		/// DNS boxes are editable only when DNS is not taken from DHCP.
		/// </summary>
		private void IPv4DHCPDnsChecked(object sender, EventArgs e)
		{
			if (checkBoxIPv4DNSFromDHCP.Checked)
			{
				textBoxIPv4DHCPDns1.Enabled = false;
				textBoxIPv4DHCPDns2.Enabled = false;
			}
			else
			{
				textBoxIPv4DHCPDns1.Enabled = true;
				textBoxIPv4DHCPDns2.Enabled = true;
			}
		}

		private void IPv4DHCPGatewayChecked(object sender, EventArgs e)
		{
			textBoxIPv4DHCPGateway.Enabled = !checkBoxIPv4DHCPGateway.Checked;
		}

		/// <summary>
		/// Checked: disables every IPv4 input, the adapter combo and the search domain box.
		/// Unchecked: enables all inputs, then calls IPv4DHCPStaticRadio so the hidden group and
		/// the DHCP checkbox rules are re-applied. That order matters, because the blanket enable
		/// would otherwise leave DHCP DNS and gateway boxes editable while their checkboxes are
		/// ticked.
		/// </summary>
		private void IPv4GetWindowsSettings(object sender, EventArgs e)
		{
			if (checkBoxIPv4GetWindowsConfig.Checked)
			{
				//Use windows networking configuration - disable all the settings
				radioButtonDHCP.Enabled = false;
				radioButtonStatic.Enabled = false;
				groupBoxIPv4StaticIP.Enabled = false;
				groupBoxIPv4DHCP.Enabled = false;
				textBoxIPv4DHCPDns1.Enabled = false;
				textBoxIPv4DHCPDns2.Enabled = false;
				textBoxIPv4DHCPGateway.Enabled = false;
				textBoxIPv4StaticAddress.Enabled = false;
				textBoxIPv4StaticDNS1.Enabled = false;
				textBoxIPv4StaticDNS2.Enabled = false;
				textBoxIPv4StaticGateway.Enabled = false;
				textBoxIPv4StaticSubnet.Enabled = false;
				comboBoxIPv4Adaptor.Enabled = false;
                txtBoxSearchDomain.Enabled = false;
                              
			}
			else
			{
				//Enable all the settings again
				comboBoxIPv4Adaptor.Enabled = true;
				radioButtonDHCP.Enabled = true;
				radioButtonStatic.Enabled = true;
				//Bring back dhcp settings
				textBoxIPv4DHCPDns1.Enabled = true;
				textBoxIPv4DHCPDns2.Enabled = true;
				textBoxIPv4DHCPGateway.Enabled = true;
				//Bring back the static settings
				textBoxIPv4StaticAddress.Enabled = true;
				textBoxIPv4StaticDNS1.Enabled = true;
				textBoxIPv4StaticDNS2.Enabled = true;
				textBoxIPv4StaticGateway.Enabled = true;
				textBoxIPv4StaticSubnet.Enabled = true;
				IPv4DHCPStaticRadio(null, null);
                txtBoxSearchDomain.Enabled = true;
			}
		}

		/// <summary>
		/// Checked: disables every IPv6 input, the adapter combo and the IPv6 search domain box.
		/// Unchecked: re-enables all IPv6 inputs in both groups, including the automatic DNS and
		/// gateway boxes, whatever their checkboxes say.
		/// </summary>
		private void IPv6GetWindowsSettingsChecked(object sender, EventArgs e)
		{
			if (checkBoxIPv6GetWindowsConfig.Checked)
			{
				radioButtonIPv6Static.Enabled = false;
				radioButtonIPv6AutomaticAddress.Enabled = false;
				groupBoxIPv6Automatic.Enabled = false;
				groupBoxIPv6Static.Enabled = false;
				textBoxIPv6AutomaticDNS1.Enabled = false;
				textBoxIPv6AutomaticDNS2.Enabled = false;
				textBoxIPv6AutomaticGateway.Enabled = false;
				textBoxIPv6StaticDNS1.Enabled = false;
				textBoxIPv6StaticDNS2.Enabled = false;
				textBoxIPv6StaticGateway.Enabled = false;
				textBoxIPv6StaticIPAddress.Enabled = false;
				textBoxIPv6StaticSubnet.Enabled = false;
				comboBoxIPv6Adaptor.Enabled = false;
                txtBoxSearchDomain_ipv6.Enabled = false;
			}
			else
			{
				comboBoxIPv6Adaptor.Enabled = true;
				radioButtonIPv6Static.Enabled = true;
				radioButtonIPv6AutomaticAddress.Enabled = true;
				groupBoxIPv6Automatic.Enabled = true;

				//bring back IPv6 Static
				groupBoxIPv6Static.Enabled = true;
				textBoxIPv6AutomaticDNS1.Enabled = true;
				textBoxIPv6AutomaticDNS2.Enabled = true;
				textBoxIPv6AutomaticGateway.Enabled = true;
				textBoxIPv6StaticDNS1.Enabled = true;
				textBoxIPv6StaticDNS2.Enabled = true;
				textBoxIPv6StaticGateway.Enabled = true;
				textBoxIPv6StaticIPAddress.Enabled = true;
				textBoxIPv6StaticSubnet.Enabled = true;
                txtBoxSearchDomain_ipv6.Enabled = true;
			}
		}

		/// <summary>
		/// Counterpart of IPv6StaticChecked; both fire on a mode switch, and each brings its own
		/// group to the front while hiding the other, so the final state is the same.
		/// </summary>
		private void IPv6AutomaticAddress(object sender, EventArgs e)
		{
			if (radioButtonIPv6AutomaticAddress.Checked)
			{
				groupBoxIPv6Static.Enabled = false;
				groupBoxIPv6Static.SendToBack();
				groupBoxIPv6Static.Visible = false;

				groupBoxIPv6Automatic.BringToFront();
				groupBoxIPv6Automatic.Enabled = true;
				groupBoxIPv6Automatic.Visible = true;
			}
			else
			{
				groupBoxIPv6Static.Enabled = true;
				groupBoxIPv6Static.BringToFront();
				groupBoxIPv6Static.Visible = true;

				groupBoxIPv6Automatic.SendToBack();
				groupBoxIPv6Automatic.Enabled = false;
				groupBoxIPv6Automatic.Visible = false;
			}
		}

		/// <summary>
		/// When static is cleared, the automatic group is shown and its DNS and gateway checkbox
		/// rules are re-applied to the text boxes.
		/// </summary>
		private void IPv6StaticChecked(object sender, EventArgs e)
		{
			if (radioButtonIPv6Static.Checked)
			{
				groupBoxIPv6Static.Enabled = true;
				groupBoxIPv6Static.BringToFront();
				groupBoxIPv6Static.Visible = true;

				groupBoxIPv6Automatic.SendToBack();
				groupBoxIPv6Automatic.Enabled = false;
				groupBoxIPv6Automatic.Visible = false;
			}
			else
			{
				groupBoxIPv6Static.Enabled = false;
				groupBoxIPv6Static.SendToBack();
				groupBoxIPv6Static.Visible = false;

				groupBoxIPv6Automatic.BringToFront();
				groupBoxIPv6Automatic.Enabled = true;
				groupBoxIPv6Automatic.Visible = true;

				IPv6AutomaicDNSChecked(null, null);
				IPv6AutomaticGatewayChecked(null, null);
			}
		}

		private void IPv6AutomaicDNSChecked(object sender, EventArgs e)
		{
			if (checkBoxIPv6AutomatticDNS.Checked)
			{
				textBoxIPv6AutomaticDNS1.Enabled = false;
				textBoxIPv6AutomaticDNS2.Enabled = false;
			}
			else
			{
				textBoxIPv6AutomaticDNS1.Enabled = true;
				textBoxIPv6AutomaticDNS2.Enabled = true;
			}
		}

		private void IPv6AutomaticGatewayChecked(object sender, EventArgs e)
		{
			textBoxIPv6AutomaticGateway.Enabled = !checkBoxIPv6Gateway.Checked;
		}

		private void cancelClicked(object sender, EventArgs e)
		{
			if (this.cancelHandler != null)
			{
				this.cancelHandler();
			}
		}

		private bool ValidIPv6Address(string input)
		{
			bool valid = false;
			try
			{
				IPAddress address;
				valid = IPAddress.TryParse(input, out address);
				if ((valid) && (address.AddressFamily != AddressFamily.InterNetworkV6))
					valid = false;
			}
			catch (Exception x)
			{
				valid = false;
				Console.WriteLine(x.ToString());
			}
			return valid;
		}

		/// <summary>
		/// True only for text that parses to an IPv4 address, so "::1" is rejected.
		/// IPAddress.TryParse also accepts shortened forms such as "10.1", which therefore pass.
		/// </summary>
		private bool ValidIPv4Address(string input)
		{
			bool valid = false;
			try
			{
				IPAddress address;
				valid = IPAddress.TryParse(input, out address);
				if ((valid) && (address.AddressFamily != AddressFamily.InterNetwork))
					valid = false;
			}
			catch (Exception x)
			{
				valid = false;
				Console.WriteLine(x.ToString());
			}
			return valid;
		}

		/// <summary>
		/// Accepts any text int.TryParse accepts, including values such as "-5" or "200".
		/// </summary>
		private bool ValidInt(string input)
		{
			bool valid = false;
			try
			{
				int number;
				valid = int.TryParse(input, out number);
			}
			catch (Exception x)
			{
				valid = false;
				Console.WriteLine(x.ToString());
			}
			return valid;
		}

		/// <summary>
		/// Validation handler for the IPv6 tab's Save button. It shows a message and focuses the
		/// first offending field, checking in order: required fields, then address syntax. With the
		/// Windows settings option ticked, nothing is checked. For the automatic DNS boxes, an
		/// empty DNS1 with a filled DNS2 fails the DNS1 syntax check rather than the "must specify"
		/// check.
		/// </summary>
		private void IPv6SaveClick(object sender, EventArgs e)
		{
			if (checkBoxIPv6GetWindowsConfig.Checked)
			{
				return;
			}
			else
			{
				if (radioButtonIPv6AutomaticAddress.Checked)
				{
					if (!checkBoxIPv6AutomatticDNS.Checked)
					{
						if (string.IsNullOrEmpty(textBoxIPv6AutomaticDNS1.Text)
							&& string.IsNullOrEmpty(textBoxIPv6AutomaticDNS2.Text))
						{
							MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_You_must_specify_a_DNS_server_address_, Resources.ManageUsers_removeUserClick_FDE);
							textBoxIPv6AutomaticDNS1.Focus();
							return;
						}
						if (!ValidIPv6Address(textBoxIPv6AutomaticDNS1.Text))
						{
							MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_Please_enter_a_valid_IPv6_address_, Resources.ManageUsers_removeUserClick_FDE);
							textBoxIPv6AutomaticDNS1.Focus();
							return;
						}
						if (!string.IsNullOrEmpty(textBoxIPv6AutomaticDNS2.Text) && !ValidIPv6Address(textBoxIPv6AutomaticDNS2.Text))
						{
							MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_Please_enter_a_valid_IPv6_address_, Resources.ManageUsers_removeUserClick_FDE);
							textBoxIPv6AutomaticDNS2.Focus();
							return;
						}
					}
					if (!checkBoxIPv6Gateway.Checked)
					{
						if (string.IsNullOrEmpty(textBoxIPv6AutomaticGateway.Text))
						{
							MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_You_must_specify_a_default_gateway_address_, Resources.ManageUsers_removeUserClick_FDE);
							textBoxIPv6AutomaticGateway.Focus();
							return;
						}
						if (!ValidIPv6Address(textBoxIPv6AutomaticGateway.Text))
						{
							MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_Please_enter_a_valid_IPv6_address_, Resources.ManageUsers_removeUserClick_FDE);
							textBoxIPv6AutomaticGateway.Focus();
							return;
						}
					}
				}
				else if (radioButtonIPv6Static.Checked)
				{
					if (string.IsNullOrEmpty(textBoxIPv6StaticIPAddress.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_You_must_specify_an_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv6StaticIPAddress.Focus();
						return;
					}
					if (string.IsNullOrEmpty(textBoxIPv6StaticSubnet.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_You_must_specify_a_subnet_prefix_length_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv6StaticSubnet.Focus();
						return;
					}
					if (!ValidIPv6Address(textBoxIPv6StaticIPAddress.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_Please_enter_a_valid_IPv6_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv6StaticIPAddress.Focus();
						return;
					}
					if (!ValidInt(textBoxIPv6StaticSubnet.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_Please_enter_a_valid_subnet_prefix_length_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv6StaticSubnet.Focus();
						return;
					}
					if (!string.IsNullOrEmpty(textBoxIPv6StaticGateway.Text) && !ValidIPv6Address(textBoxIPv6StaticGateway.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_Please_enter_a_valid_IPv6_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv6StaticGateway.Focus();
						return;
					}
					if (!string.IsNullOrEmpty(textBoxIPv6StaticDNS1.Text) && !ValidIPv6Address(textBoxIPv6StaticDNS1.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_Please_enter_a_valid_IPv6_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv6StaticDNS1.Focus();
						return;
					}
					if (!string.IsNullOrEmpty(textBoxIPv6StaticDNS2.Text) && !ValidIPv6Address(textBoxIPv6StaticDNS2.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_Please_enter_a_valid_IPv6_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv6StaticDNS2.Focus();
						return;
					}
				}
			}
		}

		/// <summary>
		/// Validation handler for the IPv4 tab's Save button, using the same first-failure-wins
		/// pattern. The static subnet has no separate empty check: an empty subnet fails
		/// ValidIPv4Address and reports an invalid address. Static DNS fields are optional and
		/// checked only when filled.
		/// </summary>
		private void IPv4SaveClicked(object sender, EventArgs e)
		{
			if (checkBoxIPv4GetWindowsConfig.Checked)
			{
				return;
			}
			else
			{
				if (radioButtonDHCP.Checked)
				{
					if (!checkBoxIPv4DNSFromDHCP.Checked)
					{
						if (string.IsNullOrEmpty(textBoxIPv4DHCPDns1.Text))
						{
							MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_You_must_specify_an_address_, Resources.ManageUsers_removeUserClick_FDE);
							textBoxIPv4DHCPDns1.Focus();
							return;
						}
						if (!ValidIPv4Address(textBoxIPv4DHCPDns1.Text))
						{
							MAMessageBox.Show(Resources.networkControl_IPv4SaveClicked_Please_enter_a_valid_IPv4_address_, Resources.ManageUsers_removeUserClick_FDE);
							textBoxIPv4DHCPDns1.Focus();
							return;
						}
						if (!string.IsNullOrEmpty(textBoxIPv4DHCPDns2.Text) && !ValidIPv4Address(textBoxIPv4DHCPDns2.Text))
						{
							MAMessageBox.Show(Resources.networkControl_IPv4SaveClicked_Please_enter_a_valid_IPv4_address_, Resources.ManageUsers_removeUserClick_FDE);
							textBoxIPv4DHCPDns2.Focus();
							return;
						}
					}
					if (!checkBoxIPv4DHCPGateway.Checked)
					{
						if (string.IsNullOrEmpty(textBoxIPv4DHCPGateway.Text))
						{
							MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_You_must_specify_an_address_, Resources.ManageUsers_removeUserClick_FDE);
							textBoxIPv4DHCPGateway.Focus();
							return;
						}
						if (!ValidIPv4Address(textBoxIPv4DHCPGateway.Text))
						{
							MAMessageBox.Show(Resources.networkControl_IPv4SaveClicked_Please_enter_a_valid_IPv4_address_, Resources.ManageUsers_removeUserClick_FDE);
							textBoxIPv4DHCPGateway.Focus();
							return;
						}
					}
				}
				if (radioButtonStatic.Checked)
				{
					if (string.IsNullOrEmpty(textBoxIPv4StaticAddress.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_You_must_specify_an_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv4StaticAddress.Focus();
						return;
					}
					if (!ValidIPv4Address(textBoxIPv4StaticAddress.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv4SaveClicked_Please_enter_a_valid_IPv4_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv4StaticAddress.Focus();
						return;
					}
					if (string.IsNullOrEmpty(textBoxIPv4StaticGateway.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv6SaveClick_You_must_specify_an_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv4StaticGateway.Focus();
						return;
					}
					if (!ValidIPv4Address(textBoxIPv4StaticGateway.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv4SaveClicked_Please_enter_a_valid_IPv4_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv4StaticGateway.Focus();
						return;
					}
					if (!ValidIPv4Address(textBoxIPv4StaticSubnet.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv4SaveClicked_Please_enter_a_valid_IPv4_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv4StaticSubnet.Focus();
						return;
					}
					if (!string.IsNullOrEmpty(textBoxIPv4StaticDNS1.Text) && !ValidIPv4Address(textBoxIPv4StaticDNS1.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv4SaveClicked_Please_enter_a_valid_IPv4_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv4StaticDNS1.Focus();
						return;
					}
					if (!string.IsNullOrEmpty(textBoxIPv4StaticDNS2.Text) && !ValidIPv4Address(textBoxIPv4StaticDNS2.Text))
					{
						MAMessageBox.Show(Resources.networkControl_IPv4SaveClicked_Please_enter_a_valid_IPv4_address_, Resources.ManageUsers_removeUserClick_FDE);
						textBoxIPv4StaticDNS2.Focus();
						return;
					}
				}
			}

		}

		/// <summary>
		/// After a Yes confirmation, shows the ChangeServer dialog on the UI thread. It then polls
		/// every 250 ms until the dialog's worker thread finishes, which holds the UI thread for
		/// that time. Only if the dialog reports a change are the displayed address and
		/// serverComm.ServerAddress updated.
		/// </summary>
		private void ChangeServerClicked(object sender, EventArgs e)
		{

			DialogResult res = MAMessageBox.Show
						(Resources.networkControl_ChangeServerClicked_,
						Resources.ManageUsers_removeUserClick_FDE,
						MessageBoxButtons.YesNo);

			if (res == DialogResult.No)
			{
				return;
			}
			Invoke((MethodInvoker)delegate
			{
				ChangeServer server = new ChangeServer();
				server.PolicyServerAddress = _policyServerAddress;
				try
				{
					server.ShowDialog();
					IFocusUI.FocusOnActiveUI();
				}
				catch (Exception x)
				{
					Console.WriteLine(x.ToString());
				}
				while (server.t != null && (server.t.IsAlive))
				{
					Thread.Sleep(250);
				}
				// Assigning the property also re-applies the localhost rule to the enterprise and
				// server boxes.
				if (server.Modifed)
				{
					this.PolicyServerAddress = server.PolicyServerAddress;
					RecoveryUI.serverComm.ServerAddress = server.PolicyServerAddress.ToString();
				}
				server = null;
			});
		}


		private void onSaveClick(object sender, EventArgs e)
		{
			if (saveHandler != null)
			{
				saveHandler();
			}
		}

		/// <summary>
		/// After a Yes confirmation, runs the ChangeEnterprise dialog and waits for its worker
		/// thread as ChangeServerClicked does. It then refreshes both policy text boxes from
		/// serverComm unconditionally, since this dialog reports no change flag.
		/// </summary>
		private void onChangeEnterpriseClick(object sender, EventArgs e)
		{
			DialogResult res = MAMessageBox.Show
						(Resources.networkControl_onChangeEnterpriseClick_Changing_your_enterprise_can_cause_perminit_data_loss_if_done_improperly__Are_you_sure_you_want_to_change_your_enterprise_,
						Resources.MainMenu_FDE_,
						MessageBoxButtons.YesNo);

			if (res == DialogResult.No)
			{
				return;
			}
			Invoke((MethodInvoker)delegate
			{
				ChangeEnterprise change = new ChangeEnterprise();
				try
				{
					change.ShowDialog();
					IFocusUI.FocusOnActiveUI();
				}
				catch (Exception x)
				{
					Console.WriteLine(x.ToString());
				}
				while (change.t !=null && (change.t.IsAlive))
				{
					Thread.Sleep(250);
				}

				textBoxEnterprise.Text = RecoveryUI.serverComm.GetServerData.Enterprise;
				textBoxPolicyServer.Text = RecoveryUI.serverComm.ServerAddress;
				change = null;
				Refresh();
			});
		}

		/// <summary>
		/// Chooses the host menu buttons from the selected tab's position: 1 is IPv6 Save/Cancel, 2
		/// is the policy server change buttons, 3 is the WiFi buttons, and anything else gets IPv4
		/// Save/Cancel. Positions shift when HideWiFiTab or HidePolicyServerTab removes a page, and
		/// the constructor already removes the WiFi page. Save pairs a tab-specific validator with
		/// onSaveClick.
		/// </summary>
		public override ActiveInfo GetActiveInfo()
		{
			int selected = tabControl1.SelectedIndex;
			if (selected == 1)
			{
				// IPv6 tab
				return new ActiveInfo(ActiveInfo.MainMenuButtonSet.One,
					new ActiveInfo.ButtonInfo(Resources.MainMenu_Button_Save, IPv6SaveClick, onSaveClick),
					default(ActiveInfo.ButtonInfo),
					default(ActiveInfo.ButtonInfo),
					new ActiveInfo.ButtonInfo(Resources.MainMenu_Button_Cancel, cancelClicked, null));
			}
			else if (selected == 2)
			{
				// Policy tab
				return new ActiveInfo(ActiveInfo.MainMenuButtonSet.Two, new ActiveInfo.ButtonInfo(Resources.MainMenu_Button_Change_Server, ChangeServerClicked, null),
					new ActiveInfo.ButtonInfo(Resources.MainMenu_Button_Change_Enterprise, onChangeEnterpriseClick, null));
			}
			else if (selected == 3)
			{
				//WiFi Tab
				return new ActiveInfo(ActiveInfo.MainMenuButtonSet.Two, new ActiveInfo.ButtonInfo(Resources.MainMenu_Button_Configure_WiFi, btnConfigure_Click, null),
					new ActiveInfo.ButtonInfo(Resources.MainMenu_Button_Disconnect_WiFi, btnDisconnect_Click, null));
			}
			else
			{
				// default tab
				return new ActiveInfo(ActiveInfo.MainMenuButtonSet.One,
					new ActiveInfo.ButtonInfo(Resources.MainMenu_Button_Save, IPv4SaveClicked, onSaveClick),
					default(ActiveInfo.ButtonInfo),
					default(ActiveInfo.ButtonInfo),
					new ActiveInfo.ButtonInfo(Resources.MainMenu_Button_Cancel, cancelClicked, null));
			}
		}

		/// <summary>
		/// Tab positions decide GetActiveInfo's button set, so the page info is re-announced on
		/// every switch.
		/// </summary>
		private void OnTabChanged(object sender, EventArgs e)
		{
			// notify change
			NotifyPageInfoUpdated();
		}

		/// <summary>
		/// Handles an IPv4 adapter selection. The outgoing entry is written back only when moving
		/// to a different valid index, and that must happen before the cursor moves. The IPv6 combo
		/// is then set to the same position. Its handler finds the cursor already equal and writes
		/// nothing back, and the echoed assignment back to this combo does not change its index.
		/// </summary>
		private void onAdaptorChange(object sender, EventArgs e)
		{
			int newIndex = ConfigIndexOf(comboBoxIPv4Adaptor.SelectedIndex);
			if ((newIndex != _currentIndex) && (newIndex >= 0) && (_currentIndex >= 0))
				PopulateConfFromUI();
			_currentIndex = newIndex;
			comboBoxIPv6Adaptor.SelectedIndex = comboBoxIPv4Adaptor.SelectedIndex;
			PopulateUIFromConfig();
		}

		/// <summary>
		/// Mirror of onAdaptorChange for the IPv6 combo, with the same write-back-then-load order.
		/// </summary>
		private void AdaptorIndexChangeIPv6(object sender, EventArgs e)
		{
			int newIndex = ConfigIndexOf(comboBoxIPv6Adaptor.SelectedIndex);
			if ((newIndex != _currentIndex) && (newIndex >= 0) && (_currentIndex >= 0))
				PopulateConfFromUI();
			_currentIndex = newIndex;
			comboBoxIPv4Adaptor.SelectedIndex = comboBoxIPv6Adaptor.SelectedIndex;
			PopulateUIFromConfig();
		}

		/// <summary>
		/// Reads the current server data from the scratch space, abandoning the request if that
		/// fails. A new WiFi helper is built on that data and subscribed to scratch updates and
		/// disconnect completion before connecting. Connection errors are logged, not rethrown.
		/// </summary>
		private void WiFiConnectRequest(CydaNia.LanraLio.EncryptionInformation ei, bool bTryOtherAPs)
		{
			MATrace.WriteLine(MATrace.LogLevel.U, "[WiFiConnectRequest]] >>>");
			try
			{
				da = _scratchspace.ServerData;
			}
			catch (Exception)
			{
				MATrace.WriteLine(MATrace.LogLevel.U, "[WiFiConnectRequest] assign scratchspace.ServerData failed");
				da = null;
				return;
			}
			try
			{
				LanraLioLogin.WiFi.WiFi wf = new LanraLioLogin.WiFi.WiFi(da);
				wf.updateScratch += WifiOnUpdateScratch;
				wf.disconnectDone += WifiDisconnectDone;
				wf.ConnectToAP(ei, bTryOtherAPs);
			}
			catch (Exception e)
			{
				MATrace.WriteLine(MATrace.LogLevel.U, "[WiFiConnectRequest] failed" + e.Message);
			}
			MATrace.WriteLine(MATrace.LogLevel.U, "[WiFiConnectRequest] <<<");
		}

		/// <summary>
		/// Unlike the connect path, a failed server data read does not stop the request; the helper
		/// is created with null data.
		/// </summary>
		private void WiFiDisconnectRequest(CydaNia.LanraLio.EncryptionInformation ei)
		{
			MATrace.WriteLine(MATrace.LogLevel.U, "[WiFiDisconnectRequest] >>>");
			try
			{
				da = _scratchspace.ServerData;
			}
			catch (Exception)
			{
				MATrace.WriteLine(MATrace.LogLevel.U, "[WiFiDisconnectRequest] assign scratchspace.ServerData failed");
				da = null;
			}
			try
			{
				LanraLioLogin.WiFi.WiFi wf = new LanraLioLogin.WiFi.WiFi(da);
				wf.updateScratch += WifiOnUpdateScratch;
				wf.disconnectDone += WifiDisconnectDone;
				wf.DisconnectAP(ei);
			}
			catch (Exception e)
			{
				MATrace.WriteLine(MATrace.LogLevel.U, "[WiFiDisconnectRequest] failed" + e.Message);
			}
			MATrace.WriteLine(MATrace.LogLevel.U, "[WiFiDisconnectRequest] <<<");
		}

		/// <summary>
		/// Must run on the UI thread; it reads the state and the address, bssid, ssid and
		/// ip_address values from the WiFi dialog into the WiFi tab labels.
		/// </summary>
		private void UpdateWifiStatusUI()
		{
			labelStatus.Text = wifiForm.getWifiState();
			labelMacAddress.Text = wifiForm.getWifiValue("address");
			labelAPmacAddress.Text = wifiForm.getWifiValue("bssid");
			labelSSID.Text = wifiForm.getWifiValue("ssid");
			labelIPAddress.Text = wifiForm.getWifiValue("ip_address");
		}

		/// <summary>
		/// Endless polling loop meant for a background thread: every 3 seconds it refreshes the
		/// WiFi labels, marshalling through Invoke when called off the UI thread. Exceptions,
		/// including those from Invoke, are logged and the loop continues.
		/// </summary>
		private void UpdateWiFiStatus()
		{
			MethodInvoker method = null;
			while (true)
			{
				try
				{
					if (InvokeRequired)
					{
						if (method == null)
						{
							method = delegate
							{
								UpdateWifiStatusUI();
							};
						}
						Invoke(method);
					}
					else
					{
						UpdateWifiStatusUI();
					}
				}
				catch (Exception ex)
				{
					MATrace.WriteLine(MATrace.LogLevel.U, "[UpdateWiFiStatus] Exception => " + ex.Message.ToString());
				}
				Thread.Sleep(3000);
			}
		}

        /// <summary>
        /// Resets the WiFi dialog before showing it modally.
        /// </summary>
        private void btnConfigure_Click(object sender, EventArgs e)
		{

			wifiForm.Reset();
			wifiForm.ShowDialog();
			wifiForm.Refresh();
		}

		/// <summary>
		/// Acts only when a connection exists; the disconnect request carries just the connected
		/// SSID, and the dialog is then shown modally.
		/// </summary>
		private void btnDisconnect_Click(object sender, EventArgs e)
		{
			if (wifiForm.checkConnection() == true)
			{
				EncryptionInformation encrypt = new EncryptionInformation();
				encrypt.ssid = wifiForm.ConnectedSSID;
				wifiForm.DisconnectFromAP(encrypt);
				wifiForm.ShowDialog();
			}
		}


		/// <summary>
		/// Serializes the known networks to JSON and upserts them under "WiFi" in OtherItems. The
		/// whole server data is then reassigned to the scratch space so it receives the change.
		/// Failures are logged only.
		/// </summary>
		private void WifiOnUpdateScratch(List<EncryptionInformation> knownWiFi)
		{
			MATrace.WriteLine(MATrace.LogLevel.U, "[WifiOnUpdateScratch] >>> ");
			try
			{
				string serializedWiFi = WiFiScratchSpace.ConvertToJson(knownWiFi);
				if (RecoveryUI.serverComm.GetServerData.OtherItems.ContainsKey("WiFi"))
				{
					RecoveryUI.serverComm.GetServerData.OtherItems["WiFi"] = serializedWiFi;
				}
				else
				{
					RecoveryUI.serverComm.GetServerData.OtherItems.Add("WiFi", serializedWiFi);
				}
				_scratchspace.ServerData = RecoveryUI.serverComm.GetServerData;
			}
			catch (Exception ex)
			{
				MATrace.WriteLine(MATrace.LogLevel.U, "[WifiOnUpdateScratch] Exception => " + ex.Message.ToString());
			}
			MATrace.WriteLine(MATrace.LogLevel.U, "[WifiOnUpdateScratch] <<< ");
		}

		/// <summary>
		/// Forwards disconnect completion to the WiFi dialog when one exists.
		/// </summary>
		public void WifiDisconnectDone()
		{
			if (wifiForm != null)
				wifiForm.DisconnectDone();
		}

		/// <summary>
		/// Removes the page from the tab control, so pages after it move down one position, which
		/// changes GetActiveInfo's mapping.
		/// </summary>
		public void HideWiFiTab()
		{
			tabPageWifi.Enabled = false;
			tabPageWifi.Visible = false;
			tabControl1.TabPages.Remove(tabPageWifi);
		}

		/// <summary>
		/// Removing this page shifts any later page, such as WiFi, down one position.
		/// </summary>
		public void HidePolicyServerTab()
		{
			tabPagePolicyServer.Enabled = false;
			tabPagePolicyServer.Visible = false;
			tabControl1.TabPages.Remove(tabPagePolicyServer);
		}

		//Update search domain info to Scratch
		private void UpdateSrhDomToScratch(string strSearchDomain)
		{
			MATrace.WriteLine(MATrace.LogLevel.U, "[UpdateSrhDomToScratch] >>> ");
			try
			{
				if (RecoveryUI.serverComm.GetServerData.OtherItems.ContainsKey(KeySearchDomain))
				{
					RecoveryUI.serverComm.GetServerData.OtherItems[KeySearchDomain] = strSearchDomain;
				}
				else
				{
					RecoveryUI.serverComm.GetServerData.OtherItems.Add(KeySearchDomain, strSearchDomain);
				}
				_scratchspace.ServerData = RecoveryUI.serverComm.GetServerData;
			}
			catch (Exception ex)
			{
				MATrace.WriteLine(MATrace.LogLevel.U, "[UpdateSrhDomToScratch] Exception => " + ex.Message.ToString());
			}
			MATrace.WriteLine(MATrace.LogLevel.U, "[UpdateSrhDomToScratch] <<< ");
		}

		//Get search domain info from Scratch
		private string GetSrhDomFromScratch()
		{
			MATrace.WriteLine(MATrace.LogLevel.U, "[GetSrhDomFromScratch] >>> ");
			string strSearchDomain = string.Empty;
			try
			{
				if (RecoveryUI.serverComm.GetServerData.OtherItems.ContainsKey(KeySearchDomain))
				{
					strSearchDomain = (string)RecoveryUI.serverComm.GetServerData.OtherItems[KeySearchDomain];
				}
			}
			catch (Exception ex)
			{
				MATrace.WriteLine(MATrace.LogLevel.U, "[GetSrhDomFromScratch] Exception => " + ex.Message.ToString());
			}
			MATrace.WriteLine(MATrace.LogLevel.U, "[GetSrhDomFromScratch] <<< ");
			return strSearchDomain;
		}

        /// <summary>
        /// Returns the IPv4 box, which the Leave handlers keep in step with the IPv6 box.
        /// </summary>
        public string GetSrhDomString()
        {
            return txtBoxSearchDomain.Text;
        }

		/// <summary>
		/// The two search domain boxes are synchronised only when focus leaves one of them, so text
		/// still being typed has not yet reached the other box.
		/// </summary>
		private void txtBoxSearchDomain_ipv6_Leave(object sender, EventArgs e)
		{
			txtBoxSearchDomain.Text = txtBoxSearchDomain_ipv6.Text;
		}

		private void txtBoxSearchDomain_Leave(object sender, EventArgs e)
		{
			txtBoxSearchDomain_ipv6.Text = txtBoxSearchDomain.Text;
		}

		/// <summary>
		/// Forwards Num Lock and Caps Lock state to the WiFi dialog when it exists; exceptions are
		/// logged to the trace and the console.
		/// </summary>
		public void OnKeyboardStateChanged(int num, int caps)
		{
			MATrace.WriteLine(MATrace.LogLevel.U, "[networkControl]KeyboardState() in, num=" + num + " caps=" + caps);
			try
			{
				if (wifiForm != null)
					wifiForm.ShowMessageForKeyBoardState(num, caps);
			}
			catch (Exception ex)
			{
				MATrace.WriteLine(MATrace.LogLevel.X, "networkControl.OnKeyboardStateChanged() encounter exception" + ex.ToString());
				Console.WriteLine("networkControl.OnKeyboardStateChanged() encounter exception" + ex.ToString());
			}
		}

		/// <summary>
		/// Container that Dispose releases when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageIPv4;
		private System.Windows.Forms.TabPage tabPageIPv6;
		private System.Windows.Forms.RadioButton radioButtonStatic;
		private System.Windows.Forms.RadioButton radioButtonDHCP;
		private System.Windows.Forms.GroupBox groupBoxIPv4StaticIP;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textBoxIPv4StaticDNS2;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox textBoxIPv4StaticDNS1;
		private System.Windows.Forms.TextBox textBoxIPv4StaticGateway;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBoxIPv4StaticSubnet;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxIPv4StaticAddress;
		private System.Windows.Forms.GroupBox groupBoxIPv4DHCP;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox textBoxIPv4DHCPGateway;
		private System.Windows.Forms.CheckBox checkBoxIPv4DHCPGateway;
		private System.Windows.Forms.CheckBox checkBoxIPv4DNSFromDHCP;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxIPv4DHCPDns2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxIPv4DHCPDns1;
		private System.Windows.Forms.TabPage tabPagePolicyServer;
		private System.Windows.Forms.CheckBox checkBoxIPv4GetWindowsConfig;
		private System.Windows.Forms.CheckBox checkBoxIPv6GetWindowsConfig;
		private System.Windows.Forms.RadioButton radioButtonIPv6Static;
		private System.Windows.Forms.RadioButton radioButtonIPv6AutomaticAddress;
		private System.Windows.Forms.GroupBox groupBoxIPv6Automatic;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox textBoxIPv6AutomaticGateway;
		private System.Windows.Forms.CheckBox checkBoxIPv6Gateway;
		private System.Windows.Forms.CheckBox checkBoxIPv6AutomatticDNS;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox textBoxIPv6AutomaticDNS2;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox textBoxIPv6AutomaticDNS1;
		private System.Windows.Forms.GroupBox groupBoxIPv6Static;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox textBoxIPv6StaticDNS2;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox textBoxIPv6StaticDNS1;
		private System.Windows.Forms.TextBox textBoxIPv6StaticGateway;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox textBoxIPv6StaticSubnet;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox textBoxIPv6StaticIPAddress;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.TextBox textBoxEnterprise;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.TextBox textBoxPolicyServer;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.ComboBox comboBoxIPv4Adaptor;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.ComboBox comboBoxIPv6Adaptor;
		private System.Windows.Forms.TabPage tabPageWifi;
		private System.Windows.Forms.Label labelIPAddress;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label labelMacAddress;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label labelAPmacAddress;
		private System.Windows.Forms.Label labelSSID;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.TextBox txtBoxSearchDomain;
		private System.Windows.Forms.Label labelSrh;
		private System.Windows.Forms.TextBox txtBoxSearchDomain_ipv6;
		private System.Windows.Forms.Label label26;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the four tab pages in the order IPv4, IPv6, policy server, WiFi, which fixes the
		/// positions GetActiveInfo relies on. It wires the change handlers and applies localized
		/// layout from resources. The defaults are DHCP and IPv6 automatic selected, with the DHCP
		/// and automatic DNS and gateway checkboxes ticked. Only radioButtonStatic, not
		/// radioButtonDHCP, has a CheckedChanged handler, and the policy text boxes are read-only.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(networkControl));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageIPv4 = new System.Windows.Forms.TabPage();
			this.txtBoxSearchDomain = new System.Windows.Forms.TextBox();
			this.labelSrh = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.comboBoxIPv4Adaptor = new System.Windows.Forms.ComboBox();
			this.checkBoxIPv4GetWindowsConfig = new System.Windows.Forms.CheckBox();
			this.radioButtonStatic = new System.Windows.Forms.RadioButton();
			this.radioButtonDHCP = new System.Windows.Forms.RadioButton();
			this.groupBoxIPv4DHCP = new System.Windows.Forms.GroupBox();
			this.label9 = new System.Windows.Forms.Label();
			this.textBoxIPv4DHCPGateway = new System.Windows.Forms.TextBox();
			this.checkBoxIPv4DHCPGateway = new System.Windows.Forms.CheckBox();
			this.checkBoxIPv4DNSFromDHCP = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxIPv4DHCPDns2 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxIPv4DHCPDns1 = new System.Windows.Forms.TextBox();
			this.groupBoxIPv4StaticIP = new System.Windows.Forms.GroupBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textBoxIPv4StaticDNS2 = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.textBoxIPv4StaticDNS1 = new System.Windows.Forms.TextBox();
			this.textBoxIPv4StaticGateway = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.textBoxIPv4StaticSubnet = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxIPv4StaticAddress = new System.Windows.Forms.TextBox();
			this.tabPageIPv6 = new System.Windows.Forms.TabPage();
			this.txtBoxSearchDomain_ipv6 = new System.Windows.Forms.TextBox();
			this.label26 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.comboBoxIPv6Adaptor = new System.Windows.Forms.ComboBox();
			this.checkBoxIPv6GetWindowsConfig = new System.Windows.Forms.CheckBox();
			this.radioButtonIPv6Static = new System.Windows.Forms.RadioButton();
			this.radioButtonIPv6AutomaticAddress = new System.Windows.Forms.RadioButton();
			this.groupBoxIPv6Automatic = new System.Windows.Forms.GroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this.textBoxIPv6AutomaticGateway = new System.Windows.Forms.TextBox();
			this.checkBoxIPv6Gateway = new System.Windows.Forms.CheckBox();
			this.checkBoxIPv6AutomatticDNS = new System.Windows.Forms.CheckBox();
			this.label10 = new System.Windows.Forms.Label();
			this.textBoxIPv6AutomaticDNS2 = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.textBoxIPv6AutomaticDNS1 = new System.Windows.Forms.TextBox();
			this.groupBoxIPv6Static = new System.Windows.Forms.GroupBox();
			this.label12 = new System.Windows.Forms.Label();
			this.textBoxIPv6StaticDNS2 = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.textBoxIPv6StaticDNS1 = new System.Windows.Forms.TextBox();
			this.textBoxIPv6StaticGateway = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.textBoxIPv6StaticSubnet = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.textBoxIPv6StaticIPAddress = new System.Windows.Forms.TextBox();
			this.tabPagePolicyServer = new System.Windows.Forms.TabPage();
			this.label18 = new System.Windows.Forms.Label();
			this.textBoxEnterprise = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.textBoxPolicyServer = new System.Windows.Forms.TextBox();
			this.tabPageWifi = new System.Windows.Forms.TabPage();
			this.labelIPAddress = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.labelMacAddress = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.labelAPmacAddress = new System.Windows.Forms.Label();
			this.labelSSID = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.label24 = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tabPageIPv4.SuspendLayout();
			this.groupBoxIPv4DHCP.SuspendLayout();
			this.groupBoxIPv4StaticIP.SuspendLayout();
			this.tabPageIPv6.SuspendLayout();
			this.groupBoxIPv6Automatic.SuspendLayout();
			this.groupBoxIPv6Static.SuspendLayout();
			this.tabPagePolicyServer.SuspendLayout();
			this.tabPageWifi.SuspendLayout();
			this.SuspendLayout();

			this.tabControl1.Controls.Add(this.tabPageIPv4);
			this.tabControl1.Controls.Add(this.tabPageIPv6);
			this.tabControl1.Controls.Add(this.tabPagePolicyServer);
			this.tabControl1.Controls.Add(this.tabPageWifi);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.OnTabChanged);

			this.tabPageIPv4.BackColor = System.Drawing.Color.White;
			this.tabPageIPv4.Controls.Add(this.txtBoxSearchDomain);
			this.tabPageIPv4.Controls.Add(this.labelSrh);
			this.tabPageIPv4.Controls.Add(this.label19);
			this.tabPageIPv4.Controls.Add(this.comboBoxIPv4Adaptor);
			this.tabPageIPv4.Controls.Add(this.checkBoxIPv4GetWindowsConfig);
			this.tabPageIPv4.Controls.Add(this.radioButtonStatic);
			this.tabPageIPv4.Controls.Add(this.radioButtonDHCP);
			this.tabPageIPv4.Controls.Add(this.groupBoxIPv4DHCP);
			this.tabPageIPv4.Controls.Add(this.groupBoxIPv4StaticIP);
			resources.ApplyResources(this.tabPageIPv4, "tabPageIPv4");
			this.tabPageIPv4.Name = "tabPageIPv4";

			resources.ApplyResources(this.txtBoxSearchDomain, "txtBoxSearchDomain");
			this.txtBoxSearchDomain.Name = "txtBoxSearchDomain";
			this.txtBoxSearchDomain.Leave += new System.EventHandler(this.txtBoxSearchDomain_Leave);

			resources.ApplyResources(this.labelSrh, "labelSrh");
			this.labelSrh.Name = "labelSrh";

			resources.ApplyResources(this.label19, "label19");
			this.label19.Name = "label19";

			resources.ApplyResources(this.comboBoxIPv4Adaptor, "comboBoxIPv4Adaptor");
			this.comboBoxIPv4Adaptor.FormattingEnabled = true;
			this.comboBoxIPv4Adaptor.Name = "comboBoxIPv4Adaptor";
			this.comboBoxIPv4Adaptor.SelectedIndexChanged += new System.EventHandler(this.onAdaptorChange);

			resources.ApplyResources(this.checkBoxIPv4GetWindowsConfig, "checkBoxIPv4GetWindowsConfig");
			this.checkBoxIPv4GetWindowsConfig.Name = "checkBoxIPv4GetWindowsConfig";
			this.checkBoxIPv4GetWindowsConfig.UseVisualStyleBackColor = true;
			this.checkBoxIPv4GetWindowsConfig.CheckedChanged += new System.EventHandler(this.IPv4GetWindowsSettings);

			resources.ApplyResources(this.radioButtonStatic, "radioButtonStatic");
			this.radioButtonStatic.Name = "radioButtonStatic";
			this.radioButtonStatic.UseVisualStyleBackColor = true;
			this.radioButtonStatic.CheckedChanged += new System.EventHandler(this.IPv4DHCPStaticRadio);

			resources.ApplyResources(this.radioButtonDHCP, "radioButtonDHCP");
			this.radioButtonDHCP.Checked = true;
			this.radioButtonDHCP.Name = "radioButtonDHCP";
			this.radioButtonDHCP.TabStop = true;
			this.radioButtonDHCP.UseVisualStyleBackColor = true;

			this.groupBoxIPv4DHCP.Controls.Add(this.label9);
			this.groupBoxIPv4DHCP.Controls.Add(this.textBoxIPv4DHCPGateway);
			this.groupBoxIPv4DHCP.Controls.Add(this.checkBoxIPv4DHCPGateway);
			this.groupBoxIPv4DHCP.Controls.Add(this.checkBoxIPv4DNSFromDHCP);
			this.groupBoxIPv4DHCP.Controls.Add(this.label2);
			this.groupBoxIPv4DHCP.Controls.Add(this.textBoxIPv4DHCPDns2);
			this.groupBoxIPv4DHCP.Controls.Add(this.label1);
			this.groupBoxIPv4DHCP.Controls.Add(this.textBoxIPv4DHCPDns1);
			resources.ApplyResources(this.groupBoxIPv4DHCP, "groupBoxIPv4DHCP");
			this.groupBoxIPv4DHCP.Name = "groupBoxIPv4DHCP";
			this.groupBoxIPv4DHCP.TabStop = false;

			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";

			resources.ApplyResources(this.textBoxIPv4DHCPGateway, "textBoxIPv4DHCPGateway");
			this.textBoxIPv4DHCPGateway.Name = "textBoxIPv4DHCPGateway";

			resources.ApplyResources(this.checkBoxIPv4DHCPGateway, "checkBoxIPv4DHCPGateway");
			this.checkBoxIPv4DHCPGateway.Checked = true;
			this.checkBoxIPv4DHCPGateway.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxIPv4DHCPGateway.Name = "checkBoxIPv4DHCPGateway";
			this.checkBoxIPv4DHCPGateway.UseVisualStyleBackColor = true;
			this.checkBoxIPv4DHCPGateway.CheckedChanged += new System.EventHandler(this.IPv4DHCPGatewayChecked);

			resources.ApplyResources(this.checkBoxIPv4DNSFromDHCP, "checkBoxIPv4DNSFromDHCP");
			this.checkBoxIPv4DNSFromDHCP.Checked = true;
			this.checkBoxIPv4DNSFromDHCP.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxIPv4DNSFromDHCP.Name = "checkBoxIPv4DNSFromDHCP";
			this.checkBoxIPv4DNSFromDHCP.UseVisualStyleBackColor = true;
			this.checkBoxIPv4DNSFromDHCP.CheckedChanged += new System.EventHandler(this.IPv4DHCPDnsChecked);

			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";

			resources.ApplyResources(this.textBoxIPv4DHCPDns2, "textBoxIPv4DHCPDns2");
			this.textBoxIPv4DHCPDns2.Name = "textBoxIPv4DHCPDns2";

			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";

			resources.ApplyResources(this.textBoxIPv4DHCPDns1, "textBoxIPv4DHCPDns1");
			this.textBoxIPv4DHCPDns1.Name = "textBoxIPv4DHCPDns1";

			this.groupBoxIPv4StaticIP.Controls.Add(this.label6);
			this.groupBoxIPv4StaticIP.Controls.Add(this.textBoxIPv4StaticDNS2);
			this.groupBoxIPv4StaticIP.Controls.Add(this.label7);
			this.groupBoxIPv4StaticIP.Controls.Add(this.textBoxIPv4StaticDNS1);
			this.groupBoxIPv4StaticIP.Controls.Add(this.textBoxIPv4StaticGateway);
			this.groupBoxIPv4StaticIP.Controls.Add(this.label5);
			this.groupBoxIPv4StaticIP.Controls.Add(this.textBoxIPv4StaticSubnet);
			this.groupBoxIPv4StaticIP.Controls.Add(this.label4);
			this.groupBoxIPv4StaticIP.Controls.Add(this.label3);
			this.groupBoxIPv4StaticIP.Controls.Add(this.textBoxIPv4StaticAddress);
			resources.ApplyResources(this.groupBoxIPv4StaticIP, "groupBoxIPv4StaticIP");
			this.groupBoxIPv4StaticIP.Name = "groupBoxIPv4StaticIP";
			this.groupBoxIPv4StaticIP.TabStop = false;

			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";

			resources.ApplyResources(this.textBoxIPv4StaticDNS2, "textBoxIPv4StaticDNS2");
			this.textBoxIPv4StaticDNS2.Name = "textBoxIPv4StaticDNS2";

			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";

			resources.ApplyResources(this.textBoxIPv4StaticDNS1, "textBoxIPv4StaticDNS1");
			this.textBoxIPv4StaticDNS1.Name = "textBoxIPv4StaticDNS1";

			resources.ApplyResources(this.textBoxIPv4StaticGateway, "textBoxIPv4StaticGateway");
			this.textBoxIPv4StaticGateway.Name = "textBoxIPv4StaticGateway";

			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";

			resources.ApplyResources(this.textBoxIPv4StaticSubnet, "textBoxIPv4StaticSubnet");
			this.textBoxIPv4StaticSubnet.Name = "textBoxIPv4StaticSubnet";

			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";

			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";

			resources.ApplyResources(this.textBoxIPv4StaticAddress, "textBoxIPv4StaticAddress");
			this.textBoxIPv4StaticAddress.Name = "textBoxIPv4StaticAddress";

			this.tabPageIPv6.BackColor = System.Drawing.Color.White;
			this.tabPageIPv6.Controls.Add(this.txtBoxSearchDomain_ipv6);
			this.tabPageIPv6.Controls.Add(this.label26);
			this.tabPageIPv6.Controls.Add(this.label20);
			this.tabPageIPv6.Controls.Add(this.comboBoxIPv6Adaptor);
			this.tabPageIPv6.Controls.Add(this.checkBoxIPv6GetWindowsConfig);
			this.tabPageIPv6.Controls.Add(this.radioButtonIPv6Static);
			this.tabPageIPv6.Controls.Add(this.radioButtonIPv6AutomaticAddress);
			this.tabPageIPv6.Controls.Add(this.groupBoxIPv6Automatic);
			this.tabPageIPv6.Controls.Add(this.groupBoxIPv6Static);
			resources.ApplyResources(this.tabPageIPv6, "tabPageIPv6");
			this.tabPageIPv6.Name = "tabPageIPv6";

			resources.ApplyResources(this.txtBoxSearchDomain_ipv6, "txtBoxSearchDomain_ipv6");
			this.txtBoxSearchDomain_ipv6.Name = "txtBoxSearchDomain_ipv6";
			this.txtBoxSearchDomain_ipv6.Leave += new System.EventHandler(this.txtBoxSearchDomain_ipv6_Leave);

			resources.ApplyResources(this.label26, "label26");
			this.label26.Name = "label26";

			resources.ApplyResources(this.label20, "label20");
			this.label20.Name = "label20";

			resources.ApplyResources(this.comboBoxIPv6Adaptor, "comboBoxIPv6Adaptor");
			this.comboBoxIPv6Adaptor.FormattingEnabled = true;
			this.comboBoxIPv6Adaptor.Name = "comboBoxIPv6Adaptor";
			this.comboBoxIPv6Adaptor.SelectedIndexChanged += new System.EventHandler(this.AdaptorIndexChangeIPv6);

			resources.ApplyResources(this.checkBoxIPv6GetWindowsConfig, "checkBoxIPv6GetWindowsConfig");
			this.checkBoxIPv6GetWindowsConfig.Name = "checkBoxIPv6GetWindowsConfig";
			this.checkBoxIPv6GetWindowsConfig.UseVisualStyleBackColor = true;
			this.checkBoxIPv6GetWindowsConfig.CheckedChanged += new System.EventHandler(this.IPv6GetWindowsSettingsChecked);

			resources.ApplyResources(this.radioButtonIPv6Static, "radioButtonIPv6Static");
			this.radioButtonIPv6Static.Name = "radioButtonIPv6Static";
			this.radioButtonIPv6Static.UseVisualStyleBackColor = true;
			this.radioButtonIPv6Static.CheckedChanged += new System.EventHandler(this.IPv6StaticChecked);

			resources.ApplyResources(this.radioButtonIPv6AutomaticAddress, "radioButtonIPv6AutomaticAddress");
			this.radioButtonIPv6AutomaticAddress.Checked = true;
			this.radioButtonIPv6AutomaticAddress.Name = "radioButtonIPv6AutomaticAddress";
			this.radioButtonIPv6AutomaticAddress.TabStop = true;
			this.radioButtonIPv6AutomaticAddress.UseVisualStyleBackColor = true;
			this.radioButtonIPv6AutomaticAddress.CheckedChanged += new System.EventHandler(this.IPv6AutomaticAddress);

			this.groupBoxIPv6Automatic.Controls.Add(this.label8);
			this.groupBoxIPv6Automatic.Controls.Add(this.textBoxIPv6AutomaticGateway);
			this.groupBoxIPv6Automatic.Controls.Add(this.checkBoxIPv6Gateway);
			this.groupBoxIPv6Automatic.Controls.Add(this.checkBoxIPv6AutomatticDNS);
			this.groupBoxIPv6Automatic.Controls.Add(this.label10);
			this.groupBoxIPv6Automatic.Controls.Add(this.textBoxIPv6AutomaticDNS2);
			this.groupBoxIPv6Automatic.Controls.Add(this.label11);
			this.groupBoxIPv6Automatic.Controls.Add(this.textBoxIPv6AutomaticDNS1);
			resources.ApplyResources(this.groupBoxIPv6Automatic, "groupBoxIPv6Automatic");
			this.groupBoxIPv6Automatic.Name = "groupBoxIPv6Automatic";
			this.groupBoxIPv6Automatic.TabStop = false;

			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";

			resources.ApplyResources(this.textBoxIPv6AutomaticGateway, "textBoxIPv6AutomaticGateway");
			this.textBoxIPv6AutomaticGateway.Name = "textBoxIPv6AutomaticGateway";

			resources.ApplyResources(this.checkBoxIPv6Gateway, "checkBoxIPv6Gateway");
			this.checkBoxIPv6Gateway.Checked = true;
			this.checkBoxIPv6Gateway.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxIPv6Gateway.Name = "checkBoxIPv6Gateway";
			this.checkBoxIPv6Gateway.UseVisualStyleBackColor = true;
			this.checkBoxIPv6Gateway.CheckedChanged += new System.EventHandler(this.IPv6AutomaticGatewayChecked);

			resources.ApplyResources(this.checkBoxIPv6AutomatticDNS, "checkBoxIPv6AutomatticDNS");
			this.checkBoxIPv6AutomatticDNS.Checked = true;
			this.checkBoxIPv6AutomatticDNS.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxIPv6AutomatticDNS.Name = "checkBoxIPv6AutomatticDNS";
			this.checkBoxIPv6AutomatticDNS.UseVisualStyleBackColor = true;
			this.checkBoxIPv6AutomatticDNS.CheckedChanged += new System.EventHandler(this.IPv6AutomaicDNSChecked);

			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";

			resources.ApplyResources(this.textBoxIPv6AutomaticDNS2, "textBoxIPv6AutomaticDNS2");
			this.textBoxIPv6AutomaticDNS2.Name = "textBoxIPv6AutomaticDNS2";

			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";

			resources.ApplyResources(this.textBoxIPv6AutomaticDNS1, "textBoxIPv6AutomaticDNS1");
			this.textBoxIPv6AutomaticDNS1.Name = "textBoxIPv6AutomaticDNS1";

			this.groupBoxIPv6Static.Controls.Add(this.label12);
			this.groupBoxIPv6Static.Controls.Add(this.textBoxIPv6StaticDNS2);
			this.groupBoxIPv6Static.Controls.Add(this.label13);
			this.groupBoxIPv6Static.Controls.Add(this.textBoxIPv6StaticDNS1);
			this.groupBoxIPv6Static.Controls.Add(this.textBoxIPv6StaticGateway);
			this.groupBoxIPv6Static.Controls.Add(this.label14);
			this.groupBoxIPv6Static.Controls.Add(this.textBoxIPv6StaticSubnet);
			this.groupBoxIPv6Static.Controls.Add(this.label15);
			this.groupBoxIPv6Static.Controls.Add(this.label16);
			this.groupBoxIPv6Static.Controls.Add(this.textBoxIPv6StaticIPAddress);
			resources.ApplyResources(this.groupBoxIPv6Static, "groupBoxIPv6Static");
			this.groupBoxIPv6Static.Name = "groupBoxIPv6Static";
			this.groupBoxIPv6Static.TabStop = false;

			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";

			resources.ApplyResources(this.textBoxIPv6StaticDNS2, "textBoxIPv6StaticDNS2");
			this.textBoxIPv6StaticDNS2.Name = "textBoxIPv6StaticDNS2";

			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";

			resources.ApplyResources(this.textBoxIPv6StaticDNS1, "textBoxIPv6StaticDNS1");
			this.textBoxIPv6StaticDNS1.Name = "textBoxIPv6StaticDNS1";

			resources.ApplyResources(this.textBoxIPv6StaticGateway, "textBoxIPv6StaticGateway");
			this.textBoxIPv6StaticGateway.Name = "textBoxIPv6StaticGateway";

			resources.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";

			resources.ApplyResources(this.textBoxIPv6StaticSubnet, "textBoxIPv6StaticSubnet");
			this.textBoxIPv6StaticSubnet.Name = "textBoxIPv6StaticSubnet";

			resources.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";

			resources.ApplyResources(this.label16, "label16");
			this.label16.Name = "label16";

			resources.ApplyResources(this.textBoxIPv6StaticIPAddress, "textBoxIPv6StaticIPAddress");
			this.textBoxIPv6StaticIPAddress.Name = "textBoxIPv6StaticIPAddress";

			this.tabPagePolicyServer.BackColor = System.Drawing.Color.White;
			this.tabPagePolicyServer.Controls.Add(this.label18);
			this.tabPagePolicyServer.Controls.Add(this.textBoxEnterprise);
			this.tabPagePolicyServer.Controls.Add(this.label17);
			this.tabPagePolicyServer.Controls.Add(this.textBoxPolicyServer);
			resources.ApplyResources(this.tabPagePolicyServer, "tabPagePolicyServer");
			this.tabPagePolicyServer.Name = "tabPagePolicyServer";

			resources.ApplyResources(this.label18, "label18");
			this.label18.Name = "label18";

			resources.ApplyResources(this.textBoxEnterprise, "textBoxEnterprise");
			this.textBoxEnterprise.Name = "textBoxEnterprise";
			this.textBoxEnterprise.ReadOnly = true;

			resources.ApplyResources(this.label17, "label17");
			this.label17.Name = "label17";

			resources.ApplyResources(this.textBoxPolicyServer, "textBoxPolicyServer");
			this.textBoxPolicyServer.Name = "textBoxPolicyServer";
			this.textBoxPolicyServer.ReadOnly = true;

			this.tabPageWifi.BackColor = System.Drawing.Color.White;
			this.tabPageWifi.Controls.Add(this.labelIPAddress);
			this.tabPageWifi.Controls.Add(this.label21);
			this.tabPageWifi.Controls.Add(this.labelMacAddress);
			this.tabPageWifi.Controls.Add(this.label22);
			this.tabPageWifi.Controls.Add(this.labelAPmacAddress);
			this.tabPageWifi.Controls.Add(this.labelSSID);
			this.tabPageWifi.Controls.Add(this.labelStatus);
			this.tabPageWifi.Controls.Add(this.label23);
			this.tabPageWifi.Controls.Add(this.label24);
			this.tabPageWifi.Controls.Add(this.label25);
			resources.ApplyResources(this.tabPageWifi, "tabPageWifi");
			this.tabPageWifi.Name = "tabPageWifi";

			resources.ApplyResources(this.labelIPAddress, "labelIPAddress");
			this.labelIPAddress.Name = "labelIPAddress";

			resources.ApplyResources(this.label21, "label21");
			this.label21.Name = "label21";

			resources.ApplyResources(this.labelMacAddress, "labelMacAddress");
			this.labelMacAddress.Name = "labelMacAddress";

			resources.ApplyResources(this.label22, "label22");
			this.label22.Name = "label22";

			resources.ApplyResources(this.labelAPmacAddress, "labelAPmacAddress");
			this.labelAPmacAddress.Name = "labelAPmacAddress";

			resources.ApplyResources(this.labelSSID, "labelSSID");
			this.labelSSID.Name = "labelSSID";

			resources.ApplyResources(this.labelStatus, "labelStatus");
			this.labelStatus.Name = "labelStatus";

			resources.ApplyResources(this.label23, "label23");
			this.label23.Name = "label23";

			resources.ApplyResources(this.label24, "label24");
			this.label24.Name = "label24";

			resources.ApplyResources(this.label25, "label25");
			this.label25.Name = "label25";

			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.tabControl1);
			this.Name = "networkControl";
			this.tabControl1.ResumeLayout(false);
			this.tabPageIPv4.ResumeLayout(false);
			this.tabPageIPv4.PerformLayout();
			this.groupBoxIPv4DHCP.ResumeLayout(false);
			this.groupBoxIPv4DHCP.PerformLayout();
			this.groupBoxIPv4StaticIP.ResumeLayout(false);
			this.groupBoxIPv4StaticIP.PerformLayout();
			this.tabPageIPv6.ResumeLayout(false);
			this.tabPageIPv6.PerformLayout();
			this.groupBoxIPv6Automatic.ResumeLayout(false);
			this.groupBoxIPv6Automatic.PerformLayout();
			this.groupBoxIPv6Static.ResumeLayout(false);
			this.groupBoxIPv6Static.PerformLayout();
			this.tabPagePolicyServer.ResumeLayout(false);
			this.tabPagePolicyServer.PerformLayout();
			this.tabPageWifi.ResumeLayout(false);
			this.tabPageWifi.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
