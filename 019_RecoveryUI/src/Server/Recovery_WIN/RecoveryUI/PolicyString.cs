using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia.Policy;

namespace RecoveryUI
{
    /// <summary>
    /// Widget of a policy whose value is a text (PolicyDataType "String").
    /// </summary>
    public class PolicyString : PolicyControl
    {
        private PolicyValueString _policy;
        private TextBox editor;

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

            this.editor = new TextBox();
            InitLayout(policy, editor, 20);
            editor.Text = policy.Value;

            //disable context menu of this control
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }
    }
}
