using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia.Policy;

namespace RecoveryUI
{
    /// <summary>
    /// Widget of a policy that is on or off (PolicyDataType "Boolean").
    /// </summary>
    public class PolicyBool : PolicyControl
    {
        private PolicyValueBool _policy;
        private CheckBox editor;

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

            this.editor = new CheckBox();
            InitLayout(policy, editor, 24);
            editor.Text = String.Empty;
            editor.Checked = policy.Value;

            //disable context menu of this control
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }
    }
}
