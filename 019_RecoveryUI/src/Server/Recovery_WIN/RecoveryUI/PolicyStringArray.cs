/*
 * Shows one string-array policy as up to six text boxes and rebuilds the policy's value from them
 * when read. The constructor copies the first six entries of the value into the boxes. The Policy
 * getter collects the non-empty boxes in order, writes them into the same policy object and
 * returns it. The policy editor reads Policy on Save to store the result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Resources = RecoveryUI.Properties.Resources;
using CydaNia.UI.CrossOS;
using CydaNia.Policy;

namespace RecoveryUI
{
    public partial class PolicyStringArray : PolicyControl
    {
        /// <summary>
        /// The policy object given to the constructor; the getter changes and returns this same
        /// instance rather than a new one.
        /// </summary>
        private PolicyValueStringArray pvsa = null;

        /// <summary>
        /// Return a PolicyValueStringArray object that is modified by the content in this widget.
        /// </summary>
        public PolicyValueStringArray Policy
        {
            get {
                // Empty boxes are skipped, so gaps close up: boxes holding a, nothing and c give a
                // value of two entries, a and c.
                List<string> ls = new List<string>();
                if (!String.IsNullOrEmpty(textBoxString0.Text))
                {
                    ls.Add(textBoxString0.Text);
                }
                if (!String.IsNullOrEmpty(textBoxString1.Text))
                {
                    ls.Add(textBoxString1.Text);
                }
                if (!String.IsNullOrEmpty(textBoxString2.Text))
                {
                    ls.Add(textBoxString2.Text);
                }
                if (!String.IsNullOrEmpty(textBoxString3.Text))
                {
                    ls.Add(textBoxString3.Text);
                }
                if (!String.IsNullOrEmpty(textBoxString4.Text))
                {
                    ls.Add(textBoxString4.Text);
                }
                if (!String.IsNullOrEmpty(textBoxString5.Text))
                {
                    ls.Add(textBoxString5.Text);
                }

                // Overwrites the stored value each time Policy is read, including when the
                // description link is clicked.
                pvsa.Value = ls.ToArray();

                return pvsa;
            }

            set {
                pvsa = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="policy">initial value of this string widget</param>

        public PolicyStringArray(PolicyValueStringArray policy)
        {
            Policy = policy;

            if (policy == null)
                throw new ArgumentNullException();

            InitializeComponent();

            // Entries beyond the sixth are not shown, and they do not survive either, because the
            // next read of Policy replaces the value with the box contents.
            if (policy.Value.Length > 0)
            {
                textBoxString0.Text = policy.Value[0];
            }
            if (policy.Value.Length > 1)
            {
                textBoxString1.Text = policy.Value[1];
            }
            if (policy.Value.Length > 2)
            {
                textBoxString2.Text = policy.Value[2];
            }
            if (policy.Value.Length > 3)
            {
                textBoxString3.Text = policy.Value[3];
            }
            if (policy.Value.Length > 4)
            {
                textBoxString4.Text = policy.Value[4];
            }
            if (policy.Value.Length > 5)
            {
                textBoxString5.Text = policy.Value[5];
            }
            
            // Runs after the boxes are filled, passing the group box and name label for setup from
            // the policy.
            InitControls(policy, groupBox1, labelPolicyName);

            //disable context menu of this control
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }

        private void DescriptionClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Reading Policy here first refreshes the value from the text boxes, and then the
            // description is looked up and shown.
            MAMessageBox.Show(GetPolicyDesc(Policy));
        }
    }
}

namespace CydaNia
{
    /// <summary>
    /// Hold product strings
    /// </summary>
    class Product
    {
        /// <summary>
        /// The policy editor passes FullName as an argument to the default lock-out and
        /// support-information policies it creates.
        /// </summary>
        public const String FullName = "Contoso Full Disk Encryption";
        public const String ShortName = "Full Disk Encryption";
        public const String Acronym = "EVDABEX";
        /// <summary>
        /// A verbatim string, so each backslash in the named-pipe path stays literal.
        /// </summary>
        public const String LogNamePipe = @"\\.\pipe\TMFDELOG_NamedPipe";
    }
}
