using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia.Policy;

namespace RecoveryUI
{
    /// <summary>
    /// Widget of a policy whose value is one of the choices its range names (PolicyDataType "MultipleChoice").
    /// </summary>
    public class PolicyMultiChoice : PolicyControl
    {
        private PolicyValueString _policy;
        private ComboBox editor;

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

            this.editor = new ComboBox();
            InitLayout(policy, editor, 21);
            editor.DropDownStyle = ComboBoxStyle.DropDownList;
            editor.Items.AddRange(GetPolicyChoices(policy));
            if (!String.IsNullOrEmpty(policy.Value) && !editor.Items.Contains(policy.Value))
                editor.Items.Add(policy.Value);
            editor.SelectedItem = policy.Value;

            //disable context menu of this control
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }
    }
}
