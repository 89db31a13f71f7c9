using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia.UI.CrossOS;
using CydaNia.Policy;

namespace RecoveryUI
{
    /// <summary>
    /// Widget of a policy whose value is a number (PolicyDataType "Number").
    /// </summary>
    public class PolicyInt : PolicyControl
    {
        private PolicyValueInt _policy;
        private GroupBox groupBox1;
        private Label labelPolicyName;
        private NumericUpDown editor;
        private LinkLabel linkLabel1;

        /// <summary>
        /// The policy with the value shown in this widget.
        /// </summary>
        public PolicyValueInt Policy
        {
            get
            {
                _policy.Value = (int)editor.Value;
                return _policy;
            }
        }

        public PolicyInt(PolicyValueInt policy)
        {
            if (policy == null)
                throw new ArgumentNullException();
            _policy = policy;

            this.groupBox1 = new GroupBox();
            this.labelPolicyName = new Label();
            this.editor = new NumericUpDown();
            this.linkLabel1 = new LinkLabel();
            InitLayout(groupBox1, labelPolicyName, editor, linkLabel1, 20);
            editor.Minimum = Math.Min(0, policy.Value);
            editor.Maximum = Int32.MaxValue;
            editor.Value = policy.Value;
            InitControls(policy, groupBox1, labelPolicyName);

            //disable context menu of this control
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }

        protected override void OnDescriptionClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MAMessageBox.Show(GetPolicyDesc(_policy));
        }
    }
}
