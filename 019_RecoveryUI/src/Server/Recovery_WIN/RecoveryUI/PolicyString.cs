using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia.UI.CrossOS;
using CydaNia.Policy;

namespace RecoveryUI
{
    /// <summary>
    /// Widget of a policy whose value is a text (PolicyDataType "String").
    /// </summary>
    public class PolicyString : PolicyControl
    {
        private PolicyValueString _policy;
        private GroupBox groupBox1;
        private Label labelPolicyName;
        private TextBox editor;
        private LinkLabel linkLabel1;

        /// <summary>
        /// The policy with the value shown in this widget.
        /// </summary>
        public PolicyValueString Policy
        {
            get
            {
                _policy.Value = editor.Text;
                return _policy;
            }
        }

        public PolicyString(PolicyValueString policy)
        {
            if (policy == null)
                throw new ArgumentNullException();
            _policy = policy;

            this.groupBox1 = new GroupBox();
            this.labelPolicyName = new Label();
            this.editor = new TextBox();
            this.linkLabel1 = new LinkLabel();
            InitLayout(groupBox1, labelPolicyName, editor, linkLabel1, 20);
            editor.Text = policy.Value;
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
