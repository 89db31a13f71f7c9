/*
 * Shows the server's users in a list box, fills the edit fields from the selected entry, and turns
 * the page's Save, Add User, Delete User and Cancel buttons into calls on RecoveryUI.serverComm.
 * Setting UserList drops a CydaNiaUser entry, refreshes the list box, selects the first entry and
 * populates the fields. PopulateUserInfo matches the list box text against UserID, so the list box
 * items and _userList must stay in step. Saving either modifies the user whose trimmed name the
 * server already knows or adds a new one, while the RequirePasswordComplexity entry in the shared
 * policy collection is held at true and then put back. Removing a user reloads the whole list from
 * the server, and a successful add merges the new user into _userList and raises Save.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CydaNia;
using CydaNia.Credentials;
using CydaNia.Cryptography;
using CydaNia.Policy;
using CydaNia.UI.CrossOS;
using CydaNia.Authentication;

using User = CydaNia.Credentials.User;
using RecoveryUI.Properties;

namespace RecoveryUI
{
    public partial class ManageUsers : OptionPageBase
    {
        /// <summary>
        /// Raised only from CancelClicked; with no subscriber, Cancel does nothing.
        /// </summary>
        public delegate void CancelDelegate();
        public event CancelDelegate Cancel;

        /// <summary>
        /// Raised after a successful add with the whole local array, not just the added user.
        /// </summary>
        public delegate void SaveDelegate(User[] users);
        public event SaveDelegate Save;
        
        public ManageUsers()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the form's controls already exist when the form is
            // passed in.
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }

        /// <summary>
        /// Backing array for UserList; after the setter runs it no longer holds the CydaNiaUser
        /// entry that the setter removes.
        /// </summary>
        private CydaNia.Credentials.User[] _userList;
        public User[] UserList
        {
            get { return _userList; }
            set
            {
                // A null value is ignored, so the previous list and the fields stay as they were.
                if (value == null) return;
                // The loop keeps overwriting this, so when several entries are CydaNiaUser only
                // the last one is removed; for types [User, CydaNiaUser, Administrator] it ends as
                // 1.
                int indexOfMA = -1;
                _userList = value;
                for (int i = 0; i < _userList.Length; i++)
                {
                    if (_userList[i].GetUserType() == UserType.CydaNiaUser)
                        indexOfMA = i;
                }
                if (indexOfMA != -1)
                {
                    int j = 0;

                    // Builds an array one entry shorter and copies every entry except indexOfMA;
                    // with three users and indexOfMA 1, tempList holds entries 0 and 2.
                    User[] tempList = new User[_userList.Length - 1];
                    for (int i = 0; i < _userList.Length; i++)
                    {
                        if (i != indexOfMA)
                        {
                            tempList[j] = _userList[i];
                            j++;
                        }
                    }
                    _userList = tempList;
                }

                UpdateUserList();
                // Selects the first entry so the fields show a user straight away;
                // PopulateUserInfo reads this selection.
                listBoxUsers.SelectedIndex = 0;
                PopulateUserInfo();
            }
        }

        private void UpdateUserList()
        {
            listBoxUsers.Items.Clear();
            // Items were cleared first, so a null or empty list leaves the list box empty.
            if (_userList == null || _userList.Length == 0) return;
            foreach (User u in _userList)
            {
                // Only the UserID string is stored; other handlers cast SelectedItem back to
                // string and find users by that ID.
                listBoxUsers.Items.Add(u.UserID);
            }
        }

        private void ClearForm()
        {
            textBoxUserName.Text = "";
            textBoxPassword.Text = "";
            textBoxPasswordConfirm.Text = "";
            // The picker always holds a date, so it resets to the current time rather than to an
            // empty value.
            dateTimePicker1.Value = DateTime.Now;
            radioButtonAdmin.Checked = false;
            radioButtonAuth.Checked = false;
            radioButtonUser.Checked = false;
        }

        /// <summary>
        /// Only clears the fields and the selection; onSaveClicked decides between add and modify
        /// by asking the server about the typed name, not from this state.
        /// </summary>
        private void addUserClick(object sender, EventArgs e)
        {
            ClearForm();
            listBoxUsers.ClearSelected();
            textBoxUserName.Focus();
        }

        private void removeUserClick(object sender, EventArgs e)
        {
            if (listBoxUsers.SelectedItem == null)
            {
                MAMessageBox.Show(Resources.ManageUsers_removeUserClick_You_must_select_a_user_to_remove_, Resources.ManageUsers_removeUserClick_FDE);
                return;
            }
            // Counts the local list after filtering, so with one remaining entry removal is
            // refused.
            if (_userList.Length < 2)
            {
                MAMessageBox.Show(Resources.ManageUsers_removeUserClick_You_cannot_remove_your_last_user_, Resources.ManageUsers_removeUserClick_FDE);
                return;
            }
            DialogResult result = MAMessageBox.Show(string.Format(Resources.ManageUsers_removeUserClick_Do_you_really_wish_to_remove_the_user__0__, (string)listBoxUsers.SelectedItem),
                Resources.ManageUsers_removeUserClick_FDE, MessageBoxButtons.YesNo);

            if (result == DialogResult.Yes)
            {
                try {
                    // A failed lookup or removal is only written to the console; the list is still
                    // reloaded from the server below.
                    User user = RecoveryUI.serverComm.GetUser((string)listBoxUsers.SelectedItem);
                    RecoveryUI.serverComm.RemoveUser(user);
                } catch (Exception ex) {
                    Console.WriteLine(ex.ToString());
                }
                     
                // Copies the server's IList into an array because the UserList setter takes an
                // array; the setter then filters, refreshes and reselects.
                IList<User> updatelist = RecoveryUI.serverComm.GetAllUsers();
                User[] arrayUpdateUserList = new User[updatelist.Count];
                for (int i = 0; i < updatelist.Count; i++)
                {
                    arrayUpdateUserList[i] = updatelist[i];
                }
                this.UserList = arrayUpdateUserList;
            }
        }

        private void UpdateUserFromUI()
        {

        }

        /// <summary>
        /// Clears the fields, then fills them from the first user whose UserID equals the selected
        /// text; with no selection or no match the fields stay cleared.
        /// </summary>
        private void PopulateUserInfo()
        {
            ClearForm();
            string userName = (string) listBoxUsers.SelectedItem;
            for (int i = 0; i < UserList.Length; i++)
            {
                if (UserList[i].UserID == userName)
                {
                    textBoxUserName.Text = UserList[i].UserID;
                    dateTimePicker1.Value = UserList[i].PasswordTimeout;
                    switch (UserList[i].GetUserType())
                    {
                        case UserType.Administrator:
                            radioButtonAdmin.Checked = true;
                            break;
                        case UserType.Authenticator:
                            radioButtonAuth.Checked = true;
                            break;
                        // A CydaNiaUser leaves all three radio buttons unchecked.
                        case UserType.CydaNiaUser:
                            break;
                        case UserType.User:
                        // Any type not listed above is shown as a plain User.
                        default:
                            radioButtonUser.Checked = true;
                            break;
                    }
                    return;
                }
            }
        }

        private void UserClick(object sender, EventArgs e)
        {
            PopulateUserInfo();
        }


        private void CancelClicked(object sender, EventArgs e)
        {
            if (Cancel != null)
                Cancel();
        }

        private void onSaveClicked(object sender, EventArgs e)
        {
            // Only an empty name is rejected here; the server lookup and AddNewUser below use the
            // trimmed text.
            if (String.IsNullOrEmpty(textBoxUserName.Text))
            {
                MAMessageBox.Show(Resources.ManageUsers_onSaveClicked_You_must_enter_a_user_name_, Resources.ManageUsers_removeUserClick_FDE);
                return;
            }
            User isEditUser = RecoveryUI.serverComm.GetUser(textBoxUserName.Text.Trim());
            // When the server already knows the name, empty password boxes are accepted; they then
            // match each other below and the empty text is what goes to ModifyUser.
            if (isEditUser == null) // if we are editing user, do not need passwords
            {
                if (String.IsNullOrEmpty(textBoxPassword.Text))
                {
                    MAMessageBox.Show(Resources.ManageUsers_onSaveClicked_You_must_enter_a_password_, Resources.ManageUsers_removeUserClick_FDE);
                    return;
                }
                if (String.IsNullOrEmpty(textBoxPasswordConfirm.Text))
                {
                    MAMessageBox.Show(Resources.ManageUsers_onSaveClicked_You_must_enter_a_conformation_password_, Resources.ManageUsers_removeUserClick_FDE);
                    return;
                }

            }
            // The match check applies to both adding and modifying.
            if (textBoxPasswordConfirm.Text != textBoxPassword.Text)
            {
                MAMessageBox.Show(Resources.ManageUsers_onSaveClicked_Passwords_do_not_match_, Resources.ManageUsers_removeUserClick_FDE);
                return;
            }
            if (radioButtonAdmin.Checked == false && radioButtonAuth.Checked == false && radioButtonUser.Checked == false)
            {
                MAMessageBox.Show(Resources.ManageUsers_onSaveClicked_You_must_select_a_user_type_, Resources.ManageUsers_removeUserClick_FDE);
                return;
            }
            // Save the current state of the passcode complexity check
            // before overriding it
            PasscodeChangeStatus status;
            // Remembers the current RequirePasswordComplexity value and then sets the entry at
            // that policy's index in the server data's collection to true; each return below puts
            // tempPasscodeComplexityValue back.
            PolicyValueBool  skipPasscodeComplexityChange = (PolicyValueBool)RecoveryUI.serverComm.GetPolicy(PolicyIndex.RequirePasswordComplexity);
            bool tempPasscodeComplexityValue = skipPasscodeComplexityChange.Value;
            ((PolicyValueBool)RecoveryUI.serverComm.GetServerData.PolicyCollection[skipPasscodeComplexityChange.Index]).Value = true;
            
            // Validation above guarantees one radio button is checked, so the fallback User
            // corresponds to radioButtonUser.
            UserType userType;
            if (radioButtonAdmin.Checked) userType = UserType.Administrator;
            else if (radioButtonAuth.Checked) userType = UserType.Authenticator;
            else userType = UserType.User;
            TMSecureString passwordToUse = new TMSecureString(textBoxPassword.Text);
            // The password text is cleared from its box once it has been copied into the
            // TMSecureString.
            textBoxPassword.Text = null;
            if (isEditUser != null)
            {
                // The fields are cleared only on success, so a failed modify keeps the input for
                // another try.
                status = RecoveryUI.serverComm.ModifyUser(isEditUser, userType, dateTimePicker1.Value, passwordToUse, RecoveryUI.authStatus);
                
                if (!status.Success)
                    MAMessageBox.Show(Resources.ManageUsers_onSaveClicked_Unable_to_modify_user__ + status.Reason, Resources.ManageUsers_removeUserClick_FDE);
                else
                {
                    ClearForm();
                    MAMessageBox.Show(Resources.ManageUsers_onSaveClicked_Sucessfuly_modifed_user_ + isEditUser.UserID, Resources.ManageUsers_removeUserClick_FDE);

                }
                ((PolicyValueBool)RecoveryUI.serverComm.GetServerData.PolicyCollection[skipPasscodeComplexityChange.Index]).Value = tempPasscodeComplexityValue;
                return;
            }
            User userAdded;
            try
            {
                AesKey k;
                // Prefers the key already held by RecoveryUI and otherwise gets one from the
                // authenticated user using the DEK.
                if (RecoveryUI.LegacyGroupOrEnterpriseFileFolderKey != null)
                    k = RecoveryUI.LegacyGroupOrEnterpriseFileFolderKey;
                else
                    k = RecoveryUI.authStatus.User.GetLegacyGroupOrEnterpriseFileFolderKey(RecoveryUI.authStatus.DEK);
                // Failures come back through status; an exception goes to the catch, which
                // restores the policy value and shows the exception message.
                userAdded = RecoveryUI.serverComm.AddNewUser(textBoxUserName.Text.Trim(), userType, passwordToUse, dateTimePicker1.Value, AuthTypes.FixedPassword, RecoveryUI.authStatus.DEK, out status, k);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                ((PolicyValueBool)RecoveryUI.serverComm.GetServerData.PolicyCollection[skipPasscodeComplexityChange.Index]).Value = tempPasscodeComplexityValue;
                MAMessageBox.Show(Resources.ManageUsers_onSaveClicked_Unable_to_create_user__ + ex.Message, Resources.ManageUsers_removeUserClick_FDE);
                return;
            }
            // Drops the password reference and forces a collection; the policy value is restored
            // before the status check so success and failure both leave it restored.
            passwordToUse = null;
            GC.Collect();
            ((PolicyValueBool)RecoveryUI.serverComm.GetServerData.PolicyCollection[skipPasscodeComplexityChange.Index]).Value = tempPasscodeComplexityValue;


            if (!status.Success)
            {
                MAMessageBox.Show(Resources.ManageUsers_onSaveClicked_Unable_to_create_user__ + status.Reason);
                return;
            }
            // Merge step: an entry with the same UserID is replaced in place and userAdded is set
            // to null to mark it merged; otherwise it is appended, so [a, b] plus new c gives [a,
            // b, c].
            string addedUserID = userAdded.UserID;
            for (int i = 0; i < _userList.Length; i++)
            {
                if (_userList[i].UserID == addedUserID)
                {
                    _userList[i] = userAdded;
                    userAdded = null;
                }
            }
            if (userAdded != null)
            {
                List<User> addToArray = new List<User>();
                foreach (User u in _userList)
                {
                    addToArray.Add(u);
                }
                addToArray.Add(userAdded);
                _userList = addToArray.ToArray();
            }
            // Refreshes the list box without restoring a selection, then hands the merged array to
            // Save subscribers.
            UpdateUserList();
            if (Save != null)
                Save(_userList);

            ClearForm();


            MAMessageBox.Show(string.Format(Resources.ManageUsers_onSaveClicked_User___0___created_sucessfuly_, addedUserID), Resources.ManageUsers_removeUserClick_FDE);
        }


        public override OptionPageBase.ActiveInfo GetActiveInfo()
        {
            // Declares the page's four buttons in order Save, Add User, Delete User, Cancel, each
            // bound to its handler in this class.
            OptionPageBase.ActiveInfo activeInfo = new OptionPageBase.ActiveInfo(
                ActiveInfo.MainMenuButtonSet.One,
                new ActiveInfo.ButtonInfo(
                    Resources.MainMenu_Button_Save,
                    new EventHandler(this.onSaveClicked),
                    null),
                new ActiveInfo.ButtonInfo(
                    Resources.MainMenu_Button_AddUser,
                    new EventHandler(this.addUserClick),
                    null),
                new ActiveInfo.ButtonInfo(
                    Resources.MainMenu_Button_DeleteUser,
                    new EventHandler(this.removeUserClick),
                    null),
                new ActiveInfo.ButtonInfo(
                    Resources.MainMenu_Button_Cancel,
                    new EventHandler(this.CancelClicked),
                    null));
            return activeInfo;
        }

        private void dateTimePicker1_DropDown(object sender, EventArgs e)
        {

        }




    }
}
