/*
 * Implements a Windows Forms panel that collects a wireless network's name, security type, user
 * name and password, checks them, and passes them on through events. Picking a type in the
 * drop-down fires selectionChanged, which shows, hides and moves the user name and password
 * fields. The host can preselect a type from scan flags with SetType and fix the name with
 * KnownSSID. Pressing Connect clears old error labels and runs checkUserInput, then raises setSSID
 * and Connect with an EncryptionInformation built from the fields; connectAPs builds the same
 * object without any checks. A Num Lock or Caps Lock warning shares the space under the password
 * box with the password error label, and the last keyboard state is kept in m_num and m_caps so
 * each layout change, click or key press can redraw it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;

using LoginUI;
using CydaNia;

namespace LoginUI.wifi
{
    public class WiFiEncryption : WiFiControl
    {
        #region delegates
        /// <summary>
        /// Signature for the back event, raised with no data when the Back button is clicked.
        /// </summary>
        public delegate void encryptionBack();
        /// <summary>
        /// Signature for the Connect event; the flag is true when raised from connectAPs and false
        /// when raised from the Connect button.
        /// </summary>
        public delegate void connect(CydaNia.LanraLio.EncryptionInformation ei, bool bTryOtherAPs);
        /// <summary>
        /// Signature for the setSSID event, which carries the network name just before Connect is
        /// raised by the button.
        /// </summary>
        public delegate void setInputSSID(string SSID);
        #endregion

        #region event
        /// <summary>
        /// Each event is checked for null before it is raised, so a host that subscribes to none of
        /// them gets no calls and no exception.
        /// </summary>
        public event encryptionBack back;
        public event connect Connect;
        public event setInputSSID setSSID;
        #endregion

        #region constructor
        public WiFiEncryption()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            //Initialize record parameter
            labelPasswordLocation = labelPassword.Location;
            // These positions are read right after InitializeComponent, before any type is chosen,
            // so they hold the designer layout that selectionChanged restores for the None and
            // Enterprise types.
            maskedTextBoxPasswordLocation = maskedTextBoxPassword.Location;
            // The password error label's designer position is also restored by selectionChanged.
            labelErrorPasswordLocation = labelErrorPassword.Location;

            // Initialize labelErrorLocation
            labelErrorLocation = new System.Drawing.Point(20, 296);

            // Load display strings
            labelTitle.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Title;
            // Every display string comes from the resource table and replaces the English text set
            // by the designer.
            labelDescription.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Description;
            labelAPName.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_SSID;
            label1.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Type;
            labelUserName.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_User_Name;
            labelPassword.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Password;

            labelErrorSSID.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Error_SSID;
            labelErrorType.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Error_Type;
            labelErrorUser.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Error_Username;
            labelErrorPassword.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Error_Password;

            buttonConnect.Text = RecoveryUI.Properties.Resources.Wifi_Button_Connect;
            buttonBack.Text = RecoveryUI.Properties.Resources.Wifi_Button_Back;
            buttonCancel.Text = RecoveryUI.Properties.Resources.Wifi_Button_Cancel;



            // Init keyboard state into Off
            m_num = 0;
            // Both counters at zero mean neither Num Lock nor Caps Lock is on, so the warning
            // starts hidden.
            m_caps = 0;
            ShowMessageForKeyBoardState(m_num, m_caps);
        }
        #endregion


        #region User defined functions
        /// <summary>
        /// Last Num Lock state passed to ShowMessageForKeyBoardState; any value above zero counts
        /// as on, and it is replayed whenever the layout or focus changes.
        /// </summary>
        private int m_num;
        /// <summary>
        /// Last Caps Lock state, kept and replayed the same way as m_num.
        /// </summary>
        private int m_caps;


        /******************************************************************************
   * function: KnownSSID
   * Parameter: (1)string ssid : AP's name
   *            
   * 
   *       
   * 
   *       
   * 
   * 
   * 
   * description: For change text of AP's name image
   ******************************************************************************/
        public void KnownSSID(string ssid)
        {
            // A non-empty name locks the field so the user cannot edit it. Null or empty only sets
            // the text and leaves the Enabled state as it was, so an earlier lock stays until
            // Reset.
            textBoxAPName.Text = ssid;
            if (!String.IsNullOrEmpty(ssid))
            {
                textBoxAPName.Enabled = false;
            }
        }


        private void selectionChanged(Object sender, EventArgs e)
        {
            /******************************************************************************
            * function:  selectionChanged
            * Parameter:  when Security type selection change the
            *             function of this change will be called
            *            
            * 
            *       
            * 
            *       
            * 
            * 
            * 
            * description : it is use for the selection of Security type
            *               and let user see different texts/buttons/label
            *               on the RecoverTool -> Network -> AP name -> Encryption
            ******************************************************************************/
            // Turn off error labels here
            turnOffErrorLabel();

            // SelectedItem is an object, so == compares references here. It matches because the
            // items are the same string literals added in InitializeComponent; items added as
            // other string instances would not match.
            if (comboBoxEncryptionType.SelectedItem == "None")
            {
                // With no security, both credential fields are hidden, and checkUserInput skips
                // them because it only checks visible controls.
                labelPassword.Visible = false;
                labelUserName.Visible = false;
                textBoxUsername.Visible = false;
                maskedTextBoxPassword.Visible = false;
                //restore the location of label and textbox to default
                labelPassword.Location = labelPasswordLocation;
                maskedTextBoxPassword.Location = maskedTextBoxPasswordLocation;
                labelErrorPassword.Location = labelErrorPasswordLocation;
                // Called on each branch because hiding or moving the password box changes where
                // UpdateKeyBoardPosistion puts the warning. For None it moves up under the
                // drop-down.
                ShowMessageForKeyBoardState(m_num, m_caps);
                return;
            }

            // The four password-only types move the password label and box up into the user name
            // slot so no gap is left where the hidden user name fields were.
            if ((comboBoxEncryptionType.SelectedItem == "WEP Open") || (comboBoxEncryptionType.SelectedItem == "WEP Shared") || (comboBoxEncryptionType.SelectedItem == "WPA Personal") || (comboBoxEncryptionType.SelectedItem == "WPA2 Personal"))
            {
                labelPassword.Visible = true;
                labelUserName.Visible = false;
                textBoxUsername.Visible = false;
                maskedTextBoxPassword.Visible = true;

                labelPassword.Location = labelUserName.Location;
                maskedTextBoxPassword.Location = textBoxUsername.Location;
                // labelErrorLocation is (20, 296), set in the constructor.
                labelErrorPassword.Location = labelErrorLocation;
                ShowMessageForKeyBoardState(m_num, m_caps);
                return;
            }

            // The Enterprise types show both fields at their designer positions. If SelectedItem
            // matches none of the names, for example when it is null, no branch runs and the
            // layout stays as it was.
            if ((comboBoxEncryptionType.SelectedItem == "WPA Enterprise") || (comboBoxEncryptionType.SelectedItem == "WPA2 Enterprise"))
            {
                labelPassword.Visible = true;
                labelUserName.Visible = true;
                textBoxUsername.Visible = true;
                maskedTextBoxPassword.Visible = true;
                labelPassword.Location = labelPasswordLocation;
                maskedTextBoxPassword.Location = maskedTextBoxPasswordLocation;
                labelErrorPassword.Location = labelErrorPasswordLocation;
                ShowMessageForKeyBoardState(m_num, m_caps);
            }
        }


        /******************************************************************************
         * function:     buttonBack_Click
         * Parameter:    when button "back" is be click
         *               the function of button will be called
         *       
         * 
         *       
         * 
         *       
         * 
         * 
         * 
         * description : it is use when button "back" is be click
         *               raises the back event
         ******************************************************************************/
        private void buttonBack_Click(object sender, EventArgs e)
        {
            // Only the event is raised; this control does not hide itself or change pages when
            // Back is clicked.
            if (null != back)
            {
                back();
            }
        }


        public void Reset()
        {
            // Clearing the name and enabling it again undoes any lock set by KnownSSID.
            textBoxAPName.Clear();
            textBoxAPName.Enabled = true;
            textBoxUsername.Text = string.Empty;
            maskedTextBoxPassword.Text = string.Empty;
            // Setting index 0 (None) fires selectionChanged only if the index actually changes. If
            // it is already 0, the None layout is already in place.
            comboBoxEncryptionType.SelectedIndex = 0;
            // Redraws the warning with the cached state, since the password box may just have been
            // hidden.
            ShowMessageForKeyBoardState(m_num, m_caps);
        }


        /******************************************************************************
         * function:     SetType to setup encryption type in case  
         * Parameter:    (1)string flag which consist securit type setup
         *       
         * 
         *       
         * 
         *       
         * 
         * 
         * 
         * description : automatic detect EncrpytionType and select Combobox item
         ******************************************************************************/

        public void SetType(string flags)
        {
            // With null or empty flags nothing is selected and focus does not move.
            if (string.IsNullOrEmpty(flags))
            {
                return;
            }

            // The tests run in a fixed order, so flags listing several methods pick the first
            // match here. For example, "WPA-PSK WPA2-PSK" selects index 4. Any PSK or WEP flag
            // wins over EAP.
            if (flags.Contains("WPA2-PSK"))
            {
                // Setting SelectedIndex fires selectionChanged, so the fields are already laid out
                // for the chosen type before focus is set. The indexes follow the item order in
                // InitializeComponent.
                comboBoxEncryptionType.SelectedIndex = 4; // WPA2 Personal
                maskedTextBoxPassword.Focus();
            }
            else if (flags.Contains("WPA-PSK"))
            {
                comboBoxEncryptionType.SelectedIndex = 3; // WPA Personal
                maskedTextBoxPassword.Focus();
            }
            else if (flags.Contains("WEP"))
            {
                // Any WEP flag selects WEP Open (index 1). WEP Shared is never chosen here.
                comboBoxEncryptionType.SelectedIndex = 1; // WEP Open
                maskedTextBoxPassword.Focus();
            }
            else if (flags.Contains("WPA2-EAP"))
            {
                comboBoxEncryptionType.SelectedIndex = 6; // WPA2 Enterprise
                // The credential boxes are enabled explicitly before focus, because Focus has no
                // effect on a disabled control.
                textBoxUsername.Enabled = true;
                maskedTextBoxPassword.Enabled = true;
                textBoxUsername.Focus();
            }
            else if (flags.Contains("WPA-EAP"))
            {
                comboBoxEncryptionType.SelectedIndex = 5; // WPA Enterprise
                textBoxUsername.Enabled = true;
                maskedTextBoxPassword.Enabled = true;
                textBoxUsername.Select();
                textBoxUsername.Focus();
            }
            else if (textBoxAPName.Enabled)
            {
                // If no known flag matched, the type stays as it was, and focus goes to the first
                // editable text field.
                textBoxAPName.Focus();
            }
            else if (textBoxUsername.Enabled)
            {
                textBoxUsername.Focus();
            }
        }


        /******************************************************************************
         * function:     turnOffErrorLabel
         * Parameter:    nuoe
         * 
         *       
         * 
         *       
         * 
         * 
         * 
         * 
         * description : switch off all error label after click button "connect"
         ******************************************************************************/
        private void turnOffErrorLabel()
        {
            // Hides every error label so only the failure found by the next check is shown.
            // selectionChanged also calls this so old errors do not remain after the type changes.
            labelErrorSSID.Visible = false;
            labelErrorType.Visible = false;
            labelErrorUser.Visible = false;
            labelErrorPassword.Visible = false;
        }


        /******************************************************************************
         * function:     checkUserInput
         * Parameter:    none
         * 
         *       
         * 
         *       
         * 
         * 
         * 
         * 
         * description : checking User Input Data after click button "connect"
         ******************************************************************************/
        private bool checkUserInput()
        {
            //Check textBoxAPName
            if (textBoxAPName.Visible)
            {
                // The checks run top to bottom and stop at the first failure. Each failure shows
                // one error label, focuses that field and returns false, so at most one error is
                // shown at a time.
                if (string.IsNullOrEmpty(textBoxAPName.Text) || InvalidAPName(textBoxAPName.Text))
                {
                    labelErrorSSID.Visible = true;
                    textBoxAPName.Focus();
                    return false;
                }
            }

            //Check comboBoxEncryptionType
            if (comboBoxEncryptionType.Visible)
            {
                // The designer sets no starting selection, so SelectedItem stays null until Reset,
                // SetType or the user picks an item.
                if (comboBoxEncryptionType.SelectedItem == null)
                {
                    labelErrorType.Visible = true;
                    comboBoxEncryptionType.Focus();
                    return false;
                }
            }

            //Check textBoxUsername
            if (textBoxUsername.Visible)
            {
                // Only the Enterprise types show this field, so the user name is checked only for
                // them.
                if (string.IsNullOrEmpty(textBoxUsername.Text) || InvalidUsername(textBoxUsername.Text))
                {
                    labelErrorUser.Visible = true;
                    textBoxUsername.Focus();
                    return false;
                }
            }

            //Check maskedTextBoxPassword for WEP
            if (maskedTextBoxPassword.Visible)
            {

                // Which password rule applies depends on the selected type, and the error text is
                // swapped to name the rule that failed.
                if (comboBoxEncryptionType.SelectedItem == "WEP Open" || comboBoxEncryptionType.SelectedItem == "WEP Shared")
                {
                    if (string.IsNullOrEmpty(maskedTextBoxPassword.Text) || InvalidWEPPassword(maskedTextBoxPassword.Text))
                    {
                        labelErrorPassword.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Error_Password_WEP;
                        labelErrorPassword.Visible = true;
                        maskedTextBoxPassword.Focus();

                        // The keyboard warning is hidden because it sits in the same area as the
                        // password error label. ShowMessageForKeyBoardState does the reverse and
                        // hides the error when it shows the warning.
                        labelKeyboardState.Visible = false;
                        pictureBoxWarning.Visible = false;

                        return false;
                    }
                }
            }

            //Check maskedTextBoxPassword for WPA Personal
            if (maskedTextBoxPassword.Visible && comboBoxEncryptionType.SelectedItem == "WPA Personal")
            {                               
                // Personal WPA and WPA2 use the same rule (InvalidWPAPassword) but show different
                // error strings.
                if (string.IsNullOrEmpty(maskedTextBoxPassword.Text) || InvalidWPAPassword(maskedTextBoxPassword.Text))
                {
                    labelErrorPassword.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Error_Password_WPA;
                    labelErrorPassword.Visible = true;
                    maskedTextBoxPassword.Focus();

                    labelKeyboardState.Visible = false;
                    pictureBoxWarning.Visible = false;

                    return false;
                }
            }

            //Check maskedTextBoxPassword for WPA2 Personal
            if (maskedTextBoxPassword.Visible && comboBoxEncryptionType.SelectedItem == "WPA2 Personal")
            {
                
                if (string.IsNullOrEmpty(maskedTextBoxPassword.Text) || InvalidWPAPassword(maskedTextBoxPassword.Text))
                {
                    labelErrorPassword.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Error_Password_WPA2;
                    labelErrorPassword.Visible = true;
                    maskedTextBoxPassword.Focus();

                    labelKeyboardState.Visible = false;
                    pictureBoxWarning.Visible = false;

                    return false;
                }
            }

            //Check maskedTextBoxPassword for WPA Enterprise and WPA2 Enterprise
            if (maskedTextBoxPassword.Visible)
            {
                if (comboBoxEncryptionType.SelectedItem == "WPA Enterprise" || comboBoxEncryptionType.SelectedItem == "WPA2 Enterprise")
                {
                    // Enterprise passwords only need to be non-empty and at most 128 characters.
                    if (string.IsNullOrEmpty(maskedTextBoxPassword.Text) || InvalidEnterprisePassword(maskedTextBoxPassword.Text))
                    {
                        labelErrorPassword.Text = RecoveryUI.Properties.Resources.Wifi_Encryption_Error_Password;
                        labelErrorPassword.Visible = true;
                        maskedTextBoxPassword.Focus();

                        labelKeyboardState.Visible = false;
                        pictureBoxWarning.Visible = false;

                        return false;
                    }

                }
            }

            // With None selected only the name and type are checked, so any non-empty name of up
            // to 128 characters passes.
            return true;
        }
        #endregion
        #region Check Input Function
        /******************************************************************************
         * function:     InvalidAPName
         * Parameter:    AP name user input
         *   
         * 
         *       
         * 
         *       
         * 
         * 
         * 
         * 
         * description : check the AP name user input please referce 
         * http://msdn.microsoft.com/en-us/library/windows/desktop/ms707322(v=vs.85).aspx
         ******************************************************************************/
        private bool InvalidAPName(string APName)
        {
            // Returns true when the name is invalid. The only rule is length: 1 to 128 characters
            // pass. Empty is rejected earlier by the caller.
            if (APName.Length <= 128)
                return false;
            else
                return true;
        }


        /******************************************************************************
         * function:     InvalidUsername
         * Parameter:    user name user input
         *   
         * 
         *       
         * 
         *       
         * 
         * 
         * 
         * 
         * description : check the user namet user input please referce 
         * http://msdn.microsoft.com/en-us/library/windows/desktop/ms707322(v=vs.85).aspx
         ******************************************************************************/
        private bool InvalidUsername(string username)
        {
            // Same length rule as InvalidAPName. The caller rejects empty names first.
            if (username.Length <= 128)
                return false;
            else
                return true;
        }


        /******************************************************************************
         * function:     InvalidWEPPassword
         * Parameter:    WEP password user input
         *  
         * 
         *       
         * 
         *       
         * 
         * 
         * 
         * 
         * description : check the WEP password user input please referce 
         * http://msdn.microsoft.com/en-us/library/windows/desktop/ms707322(v=vs.85).aspx
         ******************************************************************************/
        private bool InvalidWEPPassword(string password)
        {
            // Lengths 5 and 13 accept any characters. Lengths 10 and 26 must be all hex digits.
            // Every other length is invalid.
            if (password.Length == 5)
                return false;
            if (password.Length == 13)
                return false;

            if (password.Length == 10)
            {
                // The pattern is not anchored, but the length is already exactly 10, so a match
                // means every character is hex. For example, "abcdef0123" passes and "abcdefg123"
                // fails.
                Regex re = new Regex("[a-fA-F0-9]{10}", RegexOptions.CultureInvariant);
                if (re.IsMatch(password))
                    return false;
            }
            if (password.Length == 26)
            {
                Regex re = new Regex("[a-fA-F0-9]{26}", RegexOptions.CultureInvariant);
                if (re.IsMatch(password))
                    return false;
            }
            return true;
        }


        /******************************************************************************
         * function:     InvalidWPAPassword
         * Parameter:    WPA password user input
         *  
         * 
         *       
         * 
         *       
         * 
         * 
         * 
         * 
         * description : check the WPA password user input please referce 
         * http://linux.die.net/man/5/wpa_supplicant.conf
         * 
         ******************************************************************************/
        private bool InvalidWPAPassword(string password)
        {
            // Any 8 to 63 characters pass. A length of 64 must be all hex digits. So "1234567" (7
            // characters) fails and "12345678" passes.
            if (password.Length >= 8 && password.Length <= 63)
                return false;

            if (password.Length == 64)
            {
                // As in the WEP check, the length test plus this pattern means all 64 characters
                // must be hex.
                Regex re = new Regex("[a-fA-F0-9]{64}", RegexOptions.CultureInvariant);
                if (re.IsMatch(password))
                    return false;
            }
            return true;
        }


        /******************************************************************************
         * function:     InvalidEnterprisePassword
         * Parameter:    WPA enterprise password user input
         *  
         * 
         *       
         * 
         *       
         * 
         * 
         * 
         * 
         * description : check the WPA enterprise password user input please referce 
         * http://msdn.microsoft.com/en-us/library/windows/desktop/ms707322(v=vs.85).aspx
         ******************************************************************************/
        private bool InvalidEnterprisePassword(string password)
        {
            // Returns false (valid) for up to 128 characters. Empty is rejected earlier by the
            // caller.
            if (password.Length <= 128)
                return false;
            else
                return true;
        }
        #endregion

        /// <summary>
        /// Builds the same EncryptionInformation as the Connect button but skips checkUserInput and
        /// setSSID, and raises Connect with true instead of false.
        /// </summary>
        public void connectAPs()
        {
            CydaNia.LanraLio.EncryptionInformation ei = new CydaNia.LanraLio.EncryptionInformation();

            // The combo index is cast directly to the encryption type, so the item order in
            // InitializeComponent decides the type sent. With nothing selected the index is -1 and
            // is cast as is.
            ei.encryption = (CydaNia.LanraLio.WiFiEncryptionType)comboBoxEncryptionType.SelectedIndex;
            ei.password = maskedTextBoxPassword.Text;
            ei.username = textBoxUsername.Text;
            ei.ssid = textBoxAPName.Text;

            if (null != Connect)
            {
                Connect(ei, true);
            }       
        }

        /******************************************************************************
         * function:     buttonConnect_Click
         * Parameter:    when button " Connect button" is be click
         *               the function of button will be called
         *  
         * 
         *       
         * 
         *       
         * 
         * 
         * 
         * 
         * description : when " Connect button" is be click
         *               trun off all error label first and then check user input data is correct or not
         *               if correct then raise the Connect event and all the data will
         *               be pass to RecoveryTool, else let error label show and the textbox need to rewrite
         *               will be loction at the most top of it
         ******************************************************************************/

        public void buttonConnect_Click(object sender, EventArgs e)
        {

            // Turn off error labels here
            turnOffErrorLabel();

            //Check user input
            if (checkUserInput())
            {
                // setSSID is raised before Connect, so a handler of setSSID sees the name before
                // the connection request arrives.
                if (null != setSSID)
                {
                    setSSID(textBoxAPName.Text);
                }

                CydaNia.LanraLio.EncryptionInformation ei = new CydaNia.LanraLio.EncryptionInformation();

                ei.encryption = (CydaNia.LanraLio.WiFiEncryptionType)comboBoxEncryptionType.SelectedIndex;
                ei.password = maskedTextBoxPassword.Text;
                ei.username = textBoxUsername.Text;
                ei.ssid = textBoxAPName.Text;

                if (null != Connect)
                {
                    // The only path from the button: reached only after all visible fields pass,
                    // with false as the second argument.
                    Connect(ei, false);
                }
                               
            }
        }

        private void onClickedCancel(object sender, EventArgs e)
        {
            /******************************************************************************
            * function:     onClickedCancel
            * Parameter:    when button cancel is be click
            *               the function of button wifi connection will be called
            *  
            * 
            *       
            * 
            *       
            * 
            * 
            * 
            * 
            * description : closes the parent form.
            *
            ******************************************************************************/

            if (this.ParentForm != null)
            {
                // Closes the whole parent form, not just this panel. Nothing happens if the
                // control is not yet placed on a form.
                this.ParentForm.Close();
            }
        }


        /// <summary>
        /// Each argument counts as on when above zero. Four cases cover off/off, Num only, Caps
        /// only and both. Negative values match none of them, so only the stored state and the
        /// position change.
        /// </summary>
        public void ShowMessageForKeyBoardState(int num, int caps)
        {
            // Stored so selectionChanged, Reset, clicks and key presses can replay the same state
            // after the layout moves.
            m_num = num;
            m_caps = caps;

            //Changing Keyboard state postion before updating state
            UpdateKeyBoardPosistion();

            if (num == 0 && caps == 0)
            {
                // Both off: the warning is cleared and hidden. The password error label is left as
                // it is, so a validation error stays visible.
                labelKeyboardState.Text = "";

                labelKeyboardState.SendToBack();
                labelKeyboardState.Visible = false;
                labelKeyboardState.Hide();
                pictureBoxWarning.SendToBack();
                pictureBoxWarning.Visible = false;
                pictureBoxWarning.Hide();

                pictureBoxWarning.Refresh();

            }
            else if (num > 0 && caps == 0)
            {
                labelKeyboardState.Text = RecoveryUI.Properties.Resources.KeyboardState_NumLock_On;

                labelKeyboardState.BringToFront();
                labelKeyboardState.Visible = true;
                labelKeyboardState.Show();
                pictureBoxWarning.BringToFront();
                pictureBoxWarning.Visible = true;
                pictureBoxWarning.Show();
                pictureBoxWarning.Refresh();


                // Any lock on: the warning takes the shared slot and the password error label is
                // hidden.
                labelErrorPassword.Visible = false;

            }
            else if (num == 0 && caps > 0)
            {
                labelKeyboardState.Text = RecoveryUI.Properties.Resources.KeyboardState_CapsLock_On;

                labelKeyboardState.BringToFront();
                labelKeyboardState.Visible = true;
                labelKeyboardState.Show();
                pictureBoxWarning.BringToFront();
                pictureBoxWarning.Visible = true;
                pictureBoxWarning.Show();
                pictureBoxWarning.Refresh();

                labelErrorPassword.Visible = false;

            }
            else if (num > 0 && caps > 0)
            {
                labelKeyboardState.Text = RecoveryUI.Properties.Resources.KeyboardState_Both_On;

                labelKeyboardState.BringToFront();
                labelKeyboardState.Visible = true;
                labelKeyboardState.Show();
                pictureBoxWarning.BringToFront();
                pictureBoxWarning.Visible = true;
                pictureBoxWarning.Show();


                labelErrorPassword.Visible = false;

            }

            // Final repaint for every branch; the both-on branch relies on it because it has no
            // Refresh of its own.
            labelKeyboardState.Refresh();
            pictureBoxWarning.Refresh();

        }


        public void UpdateKeyBoardPosistion()
        {
            // With both credential fields hidden (the None type), the warning goes under the
            // drop-down. With the combo at Y 187, the label moves to Y 215 and the icon to Y 218.
            if (!(textBoxUsername.Visible) && !(maskedTextBoxPassword.Visible))
            {
                labelKeyboardState.Location = new Point(labelKeyboardState.Location.X, comboBoxEncryptionType.Location.Y + 28);
                pictureBoxWarning.Location = new Point(pictureBoxWarning.Location.X, comboBoxEncryptionType.Location.Y + 31);
            }
            else
            {
                // Otherwise the warning follows the password box. With the box at its designer Y
                // of 271, this gives 299 and 302, the designer positions. After a password-only
                // layout moves the box to 229, it gives 257 and 260.
                labelKeyboardState.Location = new Point(labelKeyboardState.Location.X, maskedTextBoxPassword.Location.Y + 28);
                pictureBoxWarning.Location = new Point(pictureBoxWarning.Location.X, maskedTextBoxPassword.Location.Y + 31);
            }

            labelKeyboardState.Refresh();
            pictureBoxWarning.Refresh();

        }


        private void onMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Replays the cached state on a click in any text field so the warning is placed and
            // shown again.
            ShowMessageForKeyBoardState(m_num, m_caps);
        }

        private void onKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            
            // Only wired to the password box. It does not read the key pressed, so Num and Caps
            // changes only appear once the host calls ShowMessageForKeyBoardState with new values.
            ShowMessageForKeyBoardState(m_num, m_caps);
        }








        #region Designer generated code
        /// <summary>
        /// Designer positions saved in the constructor and restored by selectionChanged.
        /// </summary>
        private System.Drawing.Point labelPasswordLocation;
        private System.Drawing.Point maskedTextBoxPasswordLocation;
        private System.Drawing.Point labelErrorPasswordLocation;
        /// <summary>
        /// Fixed spot for the password error label when the password box is moved up to the user
        /// name row.
        /// </summary>
        private System.Drawing.Point labelErrorLocation;
        
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer component container only when called from Dispose, then lets the
        /// base class release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and their layout. The drop-down item order set here defines the
        /// indexes used by SetType and the cast in connectAPs and buttonConnect_Click, and its
        /// SelectedIndexChanged handler is selectionChanged.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WiFiEncryption));
            this.comboBoxEncryptionType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.maskedTextBoxPassword = new System.Windows.Forms.MaskedTextBox();
            this.textBoxAPName = new System.Windows.Forms.TextBox();
            this.labelAPName = new System.Windows.Forms.Label();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            
            this.labelErrorSSID = new System.Windows.Forms.Label();
            this.labelErrorUser = new System.Windows.Forms.Label();
            this.labelErrorPassword = new System.Windows.Forms.Label();
            this.labelErrorType = new System.Windows.Forms.Label();
            this.labelKeyboardState = new System.Windows.Forms.Label();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();

            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();

            this.SuspendLayout();

            this.comboBoxEncryptionType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxEncryptionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEncryptionType.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxEncryptionType.FormattingEnabled = true;
            this.comboBoxEncryptionType.Items.AddRange(new object[] {
            "None",
            "WEP Open",
            "WEP Shared",
            "WPA Personal",
            "WPA2 Personal",
            "WPA Enterprise",
            "WPA2 Enterprise"});
            this.comboBoxEncryptionType.Location = new System.Drawing.Point(175, 187);
            this.comboBoxEncryptionType.Name = "comboBoxEncryptionType";
            this.comboBoxEncryptionType.Size = new System.Drawing.Size(309, 24);
            this.comboBoxEncryptionType.TabIndex = 0;
            this.comboBoxEncryptionType.SelectedIndexChanged += new System.EventHandler(this.selectionChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(20, 190);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Security type:";
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUserName.Location = new System.Drawing.Point(20, 232);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(75, 16);
            this.labelUserName.TabIndex = 2;
            this.labelUserName.Text = "User name:";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPassword.Location = new System.Drawing.Point(20, 274);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(69, 16);
            this.labelPassword.TabIndex = 3;
            this.labelPassword.Text = "Password:";
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxUsername.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxUsername.Location = new System.Drawing.Point(175, 229);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(309, 22);
            this.textBoxUsername.TabIndex = 4;
            this.textBoxUsername.MouseClick += new System.Windows.Forms.MouseEventHandler(this.onMouseClick);
            // 
            // maskedTextBoxPassword
            // 
            this.maskedTextBoxPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.maskedTextBoxPassword.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.maskedTextBoxPassword.Location = new System.Drawing.Point(175, 271);
            this.maskedTextBoxPassword.Name = "maskedTextBoxPassword";
            this.maskedTextBoxPassword.Size = new System.Drawing.Size(309, 22);
            this.maskedTextBoxPassword.TabIndex = 5;
            this.maskedTextBoxPassword.UseSystemPasswordChar = true;
            this.maskedTextBoxPassword.MouseClick += new System.Windows.Forms.MouseEventHandler(this.onMouseClick);
            this.maskedTextBoxPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.onKeyDown);
            // 
            // textBoxAPName
            // 
            this.textBoxAPName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxAPName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxAPName.Location = new System.Drawing.Point(175, 145);
            this.textBoxAPName.Name = "textBoxAPName";
            this.textBoxAPName.Size = new System.Drawing.Size(309, 22);
            this.textBoxAPName.TabIndex = 9;
            this.textBoxAPName.MouseClick += new System.Windows.Forms.MouseEventHandler(this.onMouseClick);
            // 
            // labelAPName
            // 
            this.labelAPName.AutoSize = true;
            this.labelAPName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAPName.Location = new System.Drawing.Point(20, 148);
            this.labelAPName.Name = "labelAPName";
            this.labelAPName.Size = new System.Drawing.Size(137, 16);
            this.labelAPName.TabIndex = 8;
            this.labelAPName.Text = "Network name (SSID):";
            // 
            // buttonBack
            // 
            this.buttonBack.BackColor = System.Drawing.SystemColors.Control;
            this.buttonBack.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonBack.FlatAppearance.BorderSize = 0;
            this.buttonBack.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBack.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonBack.Location = new System.Drawing.Point(23, 325);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(82, 24);
            this.buttonBack.TabIndex = 7;
            this.buttonBack.Text = "Back";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonConnect
            // 
            this.buttonConnect.BackColor = System.Drawing.SystemColors.Control;
            this.buttonConnect.FlatAppearance.BorderSize = 0;
            this.buttonConnect.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonConnect.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonConnect.Location = new System.Drawing.Point(301, 325);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(82, 24);
            this.buttonConnect.TabIndex = 6;
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCancel.FlatAppearance.BorderSize = 0;
            this.buttonCancel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonCancel.Location = new System.Drawing.Point(402, 325);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(82, 24);
            this.buttonCancel.TabIndex = 10;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.onClickedCancel);
            // 
            // labelDescription
            // 
            this.labelDescription.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDescription.Location = new System.Drawing.Point(20, 109);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(439, 35);
            this.labelDescription.TabIndex = 12;
            this.labelDescription.Text = "Confirm the selected network settings or specify a network connection.";
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(20, 34);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(343, 25);
            this.labelTitle.TabIndex = 11;
            this.labelTitle.Text = "Wireless Network Configuration";
            
            // 
            // labelErrorSSID
            // 
            this.labelErrorSSID.AutoSize = true;
            this.labelErrorSSID.ForeColor = System.Drawing.Color.Red;
            this.labelErrorSSID.Location = new System.Drawing.Point(175, 171);
            this.labelErrorSSID.Name = "labelErrorSSID";
            this.labelErrorSSID.Size = new System.Drawing.Size(112, 13);
            this.labelErrorSSID.TabIndex = 13;
            this.labelErrorSSID.Text = "Please enter the SSID";
            this.labelErrorSSID.Visible = false;
            // 
            // labelErrorUser
            // 
            this.labelErrorUser.AutoSize = true;
            this.labelErrorUser.ForeColor = System.Drawing.Color.Red;
            this.labelErrorUser.Location = new System.Drawing.Point(175, 254);
            this.labelErrorUser.Name = "labelErrorUser";
            this.labelErrorUser.Size = new System.Drawing.Size(136, 13);
            this.labelErrorUser.TabIndex = 14;
            this.labelErrorUser.Text = "Please enter the user name";
            this.labelErrorUser.Visible = false;
            // 
            // labelErrorPassword
            // 
            this.labelErrorPassword.AutoSize = true;
            this.labelErrorPassword.ForeColor = System.Drawing.Color.Red;
            this.labelErrorPassword.Location = new System.Drawing.Point(20, 296);
            this.labelErrorPassword.Name = "labelErrorPassword";
            this.labelErrorPassword.Size = new System.Drawing.Size(123, 13);
            this.labelErrorPassword.TabIndex = 15;
            this.labelErrorPassword.Text = "Please enter a password";
            this.labelErrorPassword.Visible = false;
            // 
            // labelErrorType
            // 
            this.labelErrorType.AutoSize = true;
            this.labelErrorType.ForeColor = System.Drawing.Color.Red;
            this.labelErrorType.Location = new System.Drawing.Point(175, 213);
            this.labelErrorType.Name = "labelErrorType";
            this.labelErrorType.Size = new System.Drawing.Size(141, 13);
            this.labelErrorType.TabIndex = 16;
            this.labelErrorType.Text = "Please select a security type";
            this.labelErrorType.Visible = false;
            // 
            // labelKeyboardState
            //
            this.labelKeyboardState.BackColor = System.Drawing.Color.Transparent;
            this.labelKeyboardState.Font = new System.Drawing.Font("Arial", 9.75F);
            this.labelKeyboardState.ForeColor = System.Drawing.Color.FromArgb(234, 134, 43);
            this.labelKeyboardState.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelKeyboardState.Location = new System.Drawing.Point(197, 299);
            this.labelKeyboardState.Name = "labelKeyboardState";
            this.labelKeyboardState.Size = new System.Drawing.Size(249, 23);
            this.labelKeyboardState.TabIndex = 17;
            this.labelKeyboardState.Text = "State";
            // 
            // pictureBoxWarning
            //
            this.pictureBoxWarning.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxWarning.Image")));
            this.pictureBoxWarning.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBoxWarning.Location = new System.Drawing.Point(175, 302);
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxWarning.TabIndex = 18;
            this.pictureBoxWarning.TabStop = false;
            
            // 
            // WiFiEncryption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.labelKeyboardState);
            this.Controls.Add(this.pictureBoxWarning);
            this.Controls.Add(this.labelErrorType);
            this.Controls.Add(this.labelErrorPassword);
            this.Controls.Add(this.labelErrorUser);
            this.Controls.Add(this.labelErrorSSID);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxAPName);
            this.Controls.Add(this.labelAPName);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.maskedTextBoxPassword);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxEncryptionType);
            this.Name = "WiFiEncryption";
            this.Size = new System.Drawing.Size(504, 363);
            
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();

            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion




        #region Designer variables

        /// <summary>
        /// Holds the seven security types in fixed order. Its DropDownList style blocks typed text,
        /// so SelectedItem is always one of those items or null.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxEncryptionType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxUsername;
        /// <summary>
        /// Masks the typed characters, and its Text is sent unchanged as the password in
        /// EncryptionInformation.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox maskedTextBoxPassword;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.TextBox textBoxAPName;
        private System.Windows.Forms.Label labelAPName;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelTitle;
        
        private System.Windows.Forms.Label labelErrorSSID;
        private System.Windows.Forms.Label labelErrorUser;
        /// <summary>
        /// Shared by all password checks. Its text is replaced by the rule that failed, and the
        /// keyboard warning hides it.
        /// </summary>
        private System.Windows.Forms.Label labelErrorPassword;
        private System.Windows.Forms.Label labelErrorType;
        /// <summary>
        /// Shows the Num or Caps Lock message and is moved by UpdateKeyBoardPosistion together with
        /// pictureBoxWarning, which sits 3 pixels lower.
        /// </summary>
        private System.Windows.Forms.Label labelKeyboardState;
        private System.Windows.Forms.PictureBox pictureBoxWarning;

        #endregion
    }
}
