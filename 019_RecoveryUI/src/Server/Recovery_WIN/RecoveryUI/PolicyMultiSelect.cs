using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia.Policy;

namespace RecoveryUI
{
    /// <summary>
    /// Widget of a policy whose value is the set of choices selected among those its range names (PolicyDataType "MultipleSelect").
    /// </summary>
    public class PolicyMultiSelect : PolicyControl
    {
        private PolicyValueMultipleSelect _policy;
        private CheckedListBox editor;

        /// <summary>
        /// The policy with the value shown in this widget.
        /// </summary>
        public PolicyValueMultipleSelect Policy
        {
            get
            {
                List<string> selected = new List<string>();
                foreach (object item in editor.CheckedItems)
                    selected.Add((string)item);
                _policy.Value = selected.ToArray();
                return _policy;
            }
        }

        public PolicyMultiSelect(PolicyValueMultipleSelect policy)
        {
            if (policy == null)
                throw new ArgumentNullException();
            _policy = policy;

            this.editor = new CheckedListBox();
            InitLayout(policy, editor, 64);
            editor.CheckOnClick = true;
            editor.Items.AddRange(GetPolicyChoices(policy));
            if (policy.Value != null)
            {
                foreach (string selected in policy.Value)
                {
                    if (!editor.Items.Contains(selected))
                        editor.Items.Add(selected);
                    editor.SetItemChecked(editor.Items.IndexOf(selected), true);
                }
            }

            //disable context menu of this control
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }
    }
}
