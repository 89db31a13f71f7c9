/*
 * Builds a scrollable page of editing controls from a dictionary of policy values keyed by integer
 * index, then hands the edited dictionary back through an event. UpdatePolices runs each key
 * through three index lists and the policy's Enforcer, and picks a control class by the policy's
 * DataType string. It stacks the controls vertically in panel1, records them in
 * policyWidgetCollection, and then appends three string-array policies if the input lacked them.
 * GetActiveInfo wires onSave and onCancel to the page buttons. onSave copies each control's Policy
 * back into PolicyCollection before raising Save, so UpdatePolices must run first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia;
using CydaNia.Policy;

namespace RecoveryUI
{
    public partial class PolicyEditor :  OptionPageBase
    {
        /// <summary>
        /// Raised with no arguments by onCancel, which reads none of the controls.
        /// </summary>
        public delegate void CancelPolicyEdit();
        /// <summary>
        /// Receives the same dictionary object passed to UpdatePolices, with each shown policy
        /// stored back under its index and any added default policies included.
        /// </summary>
        public delegate void SavePolicyEdit(Dictionary<int, PolicyValue> policyCollection);

        /// <summary>
        /// Both events are raised only when a handler is attached; with no Save handler, pressing
        /// Save writes nothing back from the controls.
        /// </summary>
        public event CancelPolicyEdit Cancel;
        public event SavePolicyEdit Save;

        /// <summary>
        /// Set by UpdatePolices to the caller's dictionary reference itself, so additions and
        /// write-backs made here are visible to the caller.
        /// </summary>
        public Dictionary<int, PolicyValue> PolicyCollection { get; set; }
        /// <summary>
        /// Controls created by the latest UpdatePolices call, in display order. onSave walks this
        /// list to collect edited values, so it is cleared and filled together with panel1.
        /// </summary>
        private List<Control> policyWidgetCollection = new List<Control>();
        
        /// <summary>
        /// This is a list of polices that are user editable on the DR.
        /// </summary>
        PolicyIndex[] PolicesThatCanBeChanged = new PolicyIndex[] {
            PolicyIndex.SelfHelpPass3,
            PolicyIndex.DisplayLog2,
            PolicyIndex.BootMediaProductName,
            PolicyIndex.Token,
            PolicyIndex.BootMediaCustomPostLockOutOption,
            PolicyIndex.MaxPreBootUsers,
            PolicyIndex.ProtectedClientPath,
            PolicyIndex.SelfHelp_HealthExpirationCustomMessage,
            PolicyIndex.MaxConsecutiveLoginFailures,
            PolicyIndex.BootMediaCustomPostLockOutConditionsList,
            PolicyIndex.SelfHelp_L2C1CustomMessage,
            PolicyIndex.PasswordAuthenticationEnabled,
            PolicyIndex.LockoutTimeMinutes,
            PolicyIndex.BootMediaConditionsList,
            PolicyIndex.LockOutScreenCustomTextConditionsList,
            PolicyIndex.EmergencyKey,
            PolicyIndex.PasswordlessHelpDeskEnabled,
            PolicyIndex.AlternateAdminKey,
            PolicyIndex.SelfHelp_HealthLockOutCustomMessage,
            PolicyIndex.SelfHelp_HealthFirstUnhealthyCustomMessage,
            PolicyIndex.BootMediaCustomPostLockOutLanguage,
            PolicyIndex.BootMediaCustomPostLockOutEnabled,
            PolicyIndex.HealthStatusIsUsedForLockOutDecision,
            PolicyIndex.BootMediaIfLockOut,
            PolicyIndex.OnBoardSelfHelpPass3,
            PolicyIndex.BootMediaLogoFile,
            PolicyIndex.BootMediaCustomPostLockOutLogo,
            PolicyIndex.TimeToLockOut,
            PolicyIndex.SelfHelp_L2LastChanceCustomMessage,
            PolicyIndex.OutOfBandDataGatheringPassword,
            PolicyIndex.OutOfBandDataGatheringPasswordEnabled,
            PolicyIndex.SingleSignOnMaxLogonAttempts,
            PolicyIndex.SingleSignOnEnabledWithEmergencyKey,
            PolicyIndex.SingleSignOnTurnOffPasswordRequest,
            PolicyIndex.SocIp,
            PolicyIndex.SocPort,
            PolicyIndex.SocUseProxy,
            PolicyIndex.SocProxyIp,
            PolicyIndex.SocProxyPort,
            PolicyIndex.BootMediaGatherHardware,
            PolicyIndex.BootMediaGatherNetwork,
            PolicyIndex.BootMediaGatherRegistry,
            PolicyIndex.BootMediaGatherSystemEvent,
            PolicyIndex.BootMediaGatherSystemSoftware,
            PolicyIndex.SelfHelp_AllowClientCompleteHealthySync,
            PolicyIndex.SelfHelp_HealthText,
            PolicyIndex.SelfHelpMaxFailedCount,
            PolicyIndex.SelfHelp_HealthExpirationWarningCount,
            PolicyIndex.SelfHelp_HealthAllowClosedWarningDays,
            PolicyIndex.SelfHelp_HealthExpirationInitialWarningDays,
            PolicyIndex.SelfHelp_HealthExpirationRepeatWarningDays,
            PolicyIndex.SelfHelp_HealthUnhealthyMessageDelayMinutes,
            PolicyIndex.BootMediaSupportInfo,
            PolicyIndex.DataLossPrevention,
            PolicyIndex.SelfHelp_HealthUnhealthyMessageMaxOccurances,
            PolicyIndex.MultipleSign_On,
            PolicyIndex.BootMediaTimeoutInSeconds,

            PolicyIndex.CommonSectionStart,
            PolicyIndex.AuthenticationSectionStart,
            PolicyIndex.RemoteHelpSectionStart,
            PolicyIndex.AuthenticationMaxFailedAttempts,
            PolicyIndex.AuthenticationLockOutAction,
            PolicyIndex.AuthenticationLockOutDurationMinutes,
            PolicyIndex.AuthenticationRemoteWipe,
            PolicyIndex.AuthenticationDeviceLockedMessage,
            PolicyIndex.AuthenticationErasedDeviceMessage,
            PolicyIndex.AuthenticationFailedAttemptsBeforeDelay,
            PolicyIndex.AuthenticationTimeDelayMinutes,
            PolicyIndex.AuthenticationMethodsAllowed,
            PolicyIndex.AuthenticationDefaultMethod,
            PolicyIndex.AuthenticationPreBootBypass,
            PolicyIndex.SelfHelpSectionStart,
            PolicyIndex.SelfHelpNumberOfQuestions,
            PolicyIndex.SelfHelp_L2L3CustomPromptList,
            PolicyIndex.PasswordMinLength,
            PolicyIndex.PasswordMaxLength,
            PolicyIndex.PasswordMinUpperCase,
            PolicyIndex.PasswordMinLowerCase,
            PolicyIndex.PasswordMinNumeric,
            PolicyIndex.PasswordMinSpecial,
            PolicyIndex.PasswordMaxConsecutiveChars,
            PolicyIndex.PasswordHistoryCount,
            PolicyIndex.PasswordChangeDays,
            PolicyIndex.PasswordExpirationWarningDays,
            PolicyIndex.PasswordAllowSameAsUserName,
            PolicyIndex.RemoteHelpEnabled,
            PolicyIndex.RemoteHelpDeviceKeyLength,
            PolicyIndex.RemoteHelpResponseLength,
            PolicyIndex.RemoteHelpMaxAttempts,
            PolicyIndex.RemoteHelpLockOutMinutes,
            PolicyIndex.RemoteHelpRequireDeviceKey,
            PolicyIndex.SmartCardSectionStart,
            PolicyIndex.PasswordMinAlphabetic,
            PolicyIndex.AuthenticationSyncInterval,
            PolicyIndex.AuthenticationSyncEnabled,
            PolicyIndex.AuthenticationDisplayLastUser,
        };

        /// <summary>
        /// The List of Polices that will not by edited in standalone
        /// </summary>
        PolicyIndex[] PolicesNotToEditedInStandalone = new PolicyIndex[] {
            PolicyIndex.BootMediaProductName,
            PolicyIndex.DisplayLog2,
        };
        
        /// <summary>
        /// The list of polices that will be removed in the oss version, even the ENS has it.
        /// </summary>
        PolicyIndex[] PolicesToAlwaysSkip = new PolicyIndex[] {
            PolicyIndex.MultipleSign_On,
            PolicyIndex.Run_Silently,
            PolicyIndex.BootMediaCustomPostLockOutText,
            PolicyIndex.Token,
            PolicyIndex.ProtectedClientPath,
            PolicyIndex.BootMediaLogoFile,
            PolicyIndex.BootMediaCustomPostLockOutLogo,
        };

        public PolicyEditor()
        {
            // Creates panel1, which stays empty until UpdatePolices is called.
            InitializeComponent();
        }
        
        /// <summary>
        /// Check if the specified policyIndex is a valid policy to be edited by EVDABEX.
        /// </summary>
        /// <param name="policyIndex"></param>
        /// <returns></returns>
        bool IsAValidPolicyToBeEdited(int policyIndex)
        {
           // Linear scan of the allow list, comparing enum values as int. A key is editable only
           // if it appears in PolicesThatCanBeChanged, so an index that is not listed returns
           // false.
           foreach(PolicyIndex index in PolicesThatCanBeChanged)
            {
                if (((int)index) == policyIndex)
                {
                    return true;
                }
            }
           return false;
        }

        /// <summary>
        /// Update the PolicyCollection to be showed in the Policy Editor Dialog
        /// </summary>
        /// <param name="policyCollection"></param>
        public void UpdatePolices(Dictionary<int, PolicyValue> policyCollection)
        {
            // These flags record whether each of the three string-array policies was shown from
            // the input, which decides below whether a default is created for it.
            bool havePersonalChallenge = false;
            bool haveLockOutInfo = false;
            bool haveSupportInfo = false;
            // Width kept free on the right of each control so it does not sit under the panel's
            // vertical scroll bar; with panel1 400 pixels wide, each control is 372 wide.
            int VScrollBarWidth = 28;

            // Running y position: each control is placed at it, and then it grows by that
            // control's height. For example, heights 40 then 60 put controls at 5 and 45 and leave
            // top at 105.
            int top = 5;

            // A null dictionary is rejected before any state changes, so the controls already on
            // the page stay in place.
            if (policyCollection == null)
                throw new ArgumentNullException();

            // Stores the reference, not a copy, so the defaults added below go into the caller's
            // dictionary.
            this.PolicyCollection = policyCollection;
        

            if (policyWidgetCollection != null)
                policyWidgetCollection.Clear();

            // Clearing panel1 and the list together keeps the shown controls and the ones onSave
            // reads in step.
            panel1.Controls.Clear();

            // Each key is decided on its own. Any exception for one key is printed and the loop
            // moves on, so one bad policy does not stop the page from being built.
            foreach (int policyIndex in PolicyCollection.Keys)
            {
                // skip ends true when the key is on the standalone exclusion list, is missing from
                // the allow list, or is on the always-skip list. The result does not depend on the
                // order of the checks.
                bool skip = false;
                try
                {
                    foreach (PolicyIndex index in PolicesNotToEditedInStandalone)
                    {
                        if (policyIndex == (int)index)
                        {
                            skip = true;
                        }
                    }

                    if (IsAValidPolicyToBeEdited(policyIndex) == false)
                    {
                        skip = true;
                    }

                    //EVDABEX/OSS version does not allow some polices to be enforced because the client is offline
                    if (skip == false)//not in the PolicesNotToEditedInStandalone list
                    {
                        // Only runs while skip is still false, since a match here could only set a
                        // flag that is already true.
                        foreach (PolicyIndex index in PolicesToAlwaysSkip)
                        {
                            if (policyIndex == (int)index)
                            {
                                skip = true;
                            }
                        }
                    }

                    if (skip == false)
                    {
                        // A key taken from Keys is always present; the value itself may be null,
                        // and is then ignored.
                        PolicyValue pol = PolicyCollection[policyIndex];
                        if (pol != null)
                        {
                            // Policies whose Enforcer is neither of these exact, case-sensitive
                            // strings get no control and no entry in policyWidgetCollection.
                            if (pol.Enforcer == "All" || pol.Enforcer == "Client")
                            {
                                // DataType selects the control class, and each case casts pol to
                                // the value type that control takes. A failed cast throws
                                // InvalidCastException, which the catch below turns into skipping
                                // this key.
                                switch (pol.DataType)
                                {
                                    case "Boolean":
                                        {
                                            // Every branch follows the same pattern: add the
                                            // control to the list and to panel1, then position it
                                            // at top and widen it.
                                            PolicyBool p = new PolicyBool((PolicyValueBool)pol);
                                            policyWidgetCollection.Add(p);
                                            panel1.Controls.Add(p);

                                            p.Location = new System.Drawing.Point(2, top);
                                            // Only the width is changed; the control keeps the
                                            // height it was created with, and that height is what
                                            // advances top.
                                            p.Size = new System.Drawing.Size(panel1.Size.Width - VScrollBarWidth, p.Size.Height);
                                            top += p.Size.Height;
                                        }
                                        break;
                                    case "Number":
                                        {
                                            PolicyInt p = new PolicyInt((PolicyValueInt)pol);

                                            policyWidgetCollection.Add(p);
                                            panel1.Controls.Add(p);

                                            p.Location = new System.Drawing.Point(2, top);
                                            p.Size = new System.Drawing.Size(panel1.Size.Width - VScrollBarWidth, p.Size.Height);
                                            top += p.Size.Height;
                                        }
                                        break;

                                    case "MultipleSelect":
                                        {
                                            PolicyMultiSelect p = new PolicyMultiSelect((PolicyValueMultipleSelect)pol);

                                            policyWidgetCollection.Add(p);
                                            panel1.Controls.Add(p);

                                            p.Location = new System.Drawing.Point(2, top);
                                            p.Size = new System.Drawing.Size(panel1.Size.Width - VScrollBarWidth, p.Size.Height);
                                            top += p.Size.Height;
                                        }
                                        break;

                                    case "String":
                                        // Can be a PolicyValueString or a PolicyValueStringArray
                                        if (pol is PolicyValueString)
                                        {
                                            PolicyString p = new PolicyString((PolicyValueString)pol);

                                            policyWidgetCollection.Add(p);
                                            panel1.Controls.Add(p);

                                            p.Location = new System.Drawing.Point(2, top);
                                            p.Size = new System.Drawing.Size(panel1.Size.Width - VScrollBarWidth, p.Size.Height);
                                            top += p.Size.Height;
                                        }
                                        else if (pol is PolicyValueStringArray)
                                        {
                                            // Only string-array policies that reach this point set
                                            // their flag. One that was filtered out earlier leaves
                                            // its flag false, so a default is attempted for it
                                            // below.
                                            if (pol.Index == (int)PolicyIndex.SelfHelp_L2L3CustomPromptList)
                                                havePersonalChallenge = true;
                                            else if (pol.Index == (int)PolicyIndex.BootMediaIfLockOut)
                                                haveLockOutInfo = true;
                                            else if (pol.Index == (int)PolicyIndex.BootMediaSupportInfo)
                                                haveSupportInfo = true;

                                            PolicyStringArray p = new PolicyStringArray((PolicyValueStringArray)pol);

                                            policyWidgetCollection.Add(p);
                                            panel1.Controls.Add(p);

                                            p.Location = new System.Drawing.Point(2, top);
                                            p.Size = new System.Drawing.Size(panel1.Size.Width - VScrollBarWidth, p.Size.Height);
                                            top += p.Size.Height;
                                        }
                                        break;

                                    case "MultipleChoice":
                                        {
                                            // MultipleChoice values are cast to PolicyValueString
                                            // and shown by PolicyMultiChoice.
                                            PolicyMultiChoice p = new PolicyMultiChoice((PolicyValueString)pol);

                                            policyWidgetCollection.Add(p);
                                            panel1.Controls.Add(p);

                                            p.Location = new System.Drawing.Point(2, top);
                                            p.Size = new System.Drawing.Size(panel1.Size.Width - VScrollBarWidth, p.Size.Height);
                                            top += p.Size.Height;
                                        }
                                        break;

                                    case "Complex":
                                        // Of the Complex policies, only DataLossPrevention gets a
                                        // control, which is shown as a Boolean; any other Complex
                                        // policy adds nothing.
                                        if (pol.Index == (int)PolicyIndex.DataLossPrevention)
                                        {
                                            PolicyBool p = new PolicyBool((PolicyValueBool)pol);

                                            policyWidgetCollection.Add(p);
                                            panel1.Controls.Add(p);

                                            p.Location = new System.Drawing.Point(2, top);
                                            p.Size = new System.Drawing.Size(panel1.Size.Width - VScrollBarWidth, p.Size.Height);
                                            top += p.Size.Height;
                                        }
                                        break;
                                    default:
                                        {
                                            //Not implemented. 
                                            System.Console.WriteLine("My policy type is " + pol.DataType);
                                            // An unrecognised DataType is printed to the console
                                            // and produces no control.
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is printed and the key is dropped; controls already added for
                    // earlier keys stay on the page.
                    System.Console.WriteLine(ex);
                    // Just eating the exception for now.
                    continue;
                }
            }

            // Runs after the loop so the defaults appear below all shown policies. A single try
            // covers all three defaults, so an exception in one (for example, Dictionary.Add
            // finding the key already present) also skips the defaults after it.
            try
            {
                if (haveLockOutInfo == false)
                {
                    // Builds a lock-out information policy from fixed arguments, whose order must
                    // match the PolicyValueStringArray constructor. Its enforcer is All and its
                    // section is the lock-out message section.
                    PolicyValueStringArray p =
                            new PolicyValueStringArray(
                                (int)PolicyIndex.BootMediaIfLockOut,
                                "IFFound",
                                1,
                                "Specify information to be displayed on the device during the device lock out.",
                                "String", "All",
                                (int)PolicyIndex.LockOutMessageSectionStart,
                                true,
                                Product.FullName,
                                "AUTHENTICATION",
                                "1",
                                "Login",
                                253, 1, 1, 39, true, 1, true, new Guid(), DateTime.UtcNow, "GroupPolicy", "");
                    // The six slots match the six text boxes of PolicyStringArray. They hold null,
                    // so the boxes start empty, and saving keeps only the lines the user typed.
                    p.Value = new string[6];
                    // The entry is added before its control exists, so onSave can overwrite it by
                    // index. The caller's dictionary keeps this key even if the user cancels.
                    PolicyCollection.Add((int)p.Index, p);

                    PolicyStringArray ctrlString = new PolicyStringArray(p);

                    policyWidgetCollection.Add(ctrlString);
                    panel1.Controls.Add(ctrlString);

                    ctrlString.Location = new System.Drawing.Point(2, top);
                    ctrlString.Size = new System.Drawing.Size(panel1.Size.Width - VScrollBarWidth, ctrlString.Size.Height);
                    top += ctrlString.Size.Height;
                }

                if (havePersonalChallenge == false)
                {
                    // The personal challenge default uses enforcer Client and the self-help
                    // section, unlike the other two defaults, which use All and the lock-out
                    // message section.
                    PolicyValueStringArray p =
                            new PolicyValueStringArray(
                                (int)PolicyIndex.SelfHelp_L2L3CustomPromptList, 
                                "PersonalChallenge", 
                                11, 
                                "Specify the personal challenge question(s) used for Self Help.",
                                "String", "Client",
                                (int)PolicyIndex.SelfHelpSectionStart,
                                true,
                                "Common",
                                "COMMON",
                                "1",
                                "SelfHelp",
                                259, 1, 3, 230, true, 1, true, new Guid(), DateTime.UtcNow, "GroupPolicy", "");
                    p.Value = new string[6];
                    PolicyCollection.Add((int)p.Index, p);

                    PolicyStringArray ctrlString = new PolicyStringArray(p);

                    policyWidgetCollection.Add(ctrlString);
                    panel1.Controls.Add(ctrlString);

                    ctrlString.Location = new System.Drawing.Point(2, top);
                    ctrlString.Size = new System.Drawing.Size(panel1.Size.Width - VScrollBarWidth, ctrlString.Size.Height);
                    top += ctrlString.Size.Height;
                }

                if (haveSupportInfo == false)
                {//Allow the administrator add this policy. it was lost
                    // Same pattern as the lock-out default, but with the support information
                    // index, in the same lock-out message section.
                    PolicyValueStringArray p =
                        new PolicyValueStringArray(
                            (int)PolicyIndex.BootMediaSupportInfo,
                            "SupportInfo",
                            1,
                            "Display help desk information or administrator contact information.",
                            "String", "All",
                            (int)PolicyIndex.LockOutMessageSectionStart,
                            true,
                            Product.FullName,
                            "AUTHENTICATION",
                            "1",
                            "Login",
                            256, 1, 1, 39, true, 1, true, new Guid(), DateTime.UtcNow, "GroupPolicy", "");
                    p.Value = new string[6];
                    PolicyCollection.Add((int)p.Index, p);

                    PolicyStringArray ctrlString = new PolicyStringArray(p);

                    policyWidgetCollection.Add(ctrlString);
                    panel1.Controls.Add(ctrlString);

                    ctrlString.Location = new System.Drawing.Point(2, top);
                    ctrlString.Size = new System.Drawing.Size(panel1.Size.Width - VScrollBarWidth, ctrlString.Size.Height);
                    top += ctrlString.Size.Height;
                }
            }
            catch (Exception ex)
            {
                // Failures while adding defaults are only printed; the page keeps whatever
                // controls were added up to that point.
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Bound to the Cancel button in GetActiveInfo; edits in the controls are not copied into
        /// PolicyCollection.
        /// </summary>
        private void onCancel(object sender, EventArgs e)
        {
            if (this.Cancel != null)
            {
                this.Cancel();
            }
        }

        private void onSave(object sender, EventArgs e)
        {
            if (this.Save != null)
            {
                // The foreach casts each stored Control to PolicyControl. Each is then matched by
                // concrete type, and its Policy is stored under that policy's own Index, replacing
                // the entry read in UpdatePolices.
                foreach (PolicyControl c in policyWidgetCollection)
                {
                    if (c is PolicyString)
                    {
                        PolicyString a = (PolicyString)c;
                        PolicyCollection[a.Policy.Index] = a.Policy;
                    }
                    else if (c is PolicyStringArray)
                    {
                        // Reading Policy on a string-array control rebuilds the value from its
                        // non-empty text boxes, so blank lines are dropped.
                        PolicyStringArray p = (PolicyStringArray)c;
                        PolicyCollection[p.Policy.Index] = p.Policy;
                    }
                    else if (c is PolicyInt)
                    {
                        PolicyInt a = (PolicyInt)c;
                        PolicyCollection[a.Policy.Index] = a.Policy;
                    }
                    else if (c is PolicyMultiSelect)
                    {
                        PolicyMultiSelect a = (PolicyMultiSelect)c;
                        PolicyCollection[a.Policy.Index] = a.Policy;
                    }
                    else if (c is PolicyMultiChoice)
                    {
                        PolicyMultiChoice a = (PolicyMultiChoice)c;
                        PolicyCollection[a.Policy.Index] = a.Policy;
                    }
                    else if (c is PolicyBool)
                    {
                        // This branch also collects the DataLossPrevention control, since it was
                        // built as a PolicyBool.
                        PolicyBool a = (PolicyBool)c;
                        PolicyCollection[a.Policy.Index] = a.Policy;
                    }
                }

                // Passes the same dictionary object the caller gave to UpdatePolices, now holding
                // the edited values.
                this.Save(this.PolicyCollection);
            }
        }
        /// <summary>
        /// Sets up the main menu for this page: the ONLY_BACK button set, Save in the first slot,
        /// two empty slots, and Cancel in the last. This is how onSave and onCancel get called.
        /// </summary>
        override public ActiveInfo GetActiveInfo()
        {
            return new ActiveInfo(ActiveInfo.MainMenuButtonSet.ONLY_BACK,
                                new ActiveInfo.ButtonInfo(global::RecoveryUI.Properties.Resources.MainMenu_Button_Save, onSave, null),
                                new ActiveInfo.ButtonInfo(),
                                new ActiveInfo.ButtonInfo(),
                                new ActiveInfo.ButtonInfo(global::RecoveryUI.Properties.Resources.MainMenu_Button_Cancel, onCancel, null));
        }
   


    }
}
