using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia.UI.CrossOS;
using CydaNia.Policy;

namespace RecoveryUI
{
    /// <summary>
    /// Widget of a policy that is on or off (PolicyDataType "Boolean").
    /// </summary>
    public class PolicyBool : PolicyControl
    {
        private PolicyValueBool _policy;
        private GroupBox groupBox1;
        private Label labelPolicyName;
        private CheckBox editor;
        private LinkLabel linkLabel1;

        /// <summary>
        /// The policy with the value shown in this widget.
        /// </summary>
        public PolicyValueBool Policy
        {
            get
            {
                _policy.Value = editor.Checked;
                return _policy;
            }
        }

        public PolicyBool(PolicyValueBool policy)
        {
            if (policy == null)
                throw new ArgumentNullException();
            _policy = policy;

            this.groupBox1 = new GroupBox();
            this.labelPolicyName = new Label();
            this.editor = new CheckBox();
            this.linkLabel1 = new LinkLabel();
            InitLayout(groupBox1, labelPolicyName, editor, linkLabel1, 24);
            editor.Text = String.Empty;
            editor.Checked = policy.Value;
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
