using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia.UI.CrossOS;
using CydaNia.Policy;

namespace RecoveryUI
{
    /// <summary>
    /// Widget of a policy whose value is one of the choices its range names (PolicyDataType "MultipleChoice").
    /// </summary>
    public class PolicyMultiChoice : PolicyControl
    {
        private PolicyValueString _policy;
        private GroupBox groupBox1;
        private Label labelPolicyName;
        private ComboBox editor;
        private LinkLabel linkLabel1;

        /// <summary>
        /// The policy with the value shown in this widget.
        /// </summary>
        public PolicyValueString Policy
        {
            get
            {
                if (editor.SelectedItem != null)
                    _policy.Value = (string)editor.SelectedItem;
                return _policy;
            }
        }

        public PolicyMultiChoice(PolicyValueString policy)
        {
            if (policy == null)
                throw new ArgumentNullException();
            _policy = policy;

            this.groupBox1 = new GroupBox();
            this.labelPolicyName = new Label();
            this.editor = new ComboBox();
            this.linkLabel1 = new LinkLabel();
            InitLayout(groupBox1, labelPolicyName, editor, linkLabel1, 21);
            editor.DropDownStyle = ComboBoxStyle.DropDownList;
            editor.Items.AddRange(GetPolicyChoices(policy));
            if (!String.IsNullOrEmpty(policy.Value) && !editor.Items.Contains(policy.Value))
                editor.Items.Add(policy.Value);
            editor.SelectedItem = policy.Value;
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
