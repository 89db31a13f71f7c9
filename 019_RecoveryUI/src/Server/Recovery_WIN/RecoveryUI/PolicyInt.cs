using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia.Policy;

namespace RecoveryUI
{
    /// <summary>
    /// Widget of a policy whose value is a number (PolicyDataType "Number").
    /// </summary>
    public class PolicyInt : PolicyControl
    {
        private PolicyValueInt _policy;
        private NumericUpDown editor;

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

            this.editor = new NumericUpDown();
            InitLayout(policy, editor, 20);
            editor.Minimum = Math.Min(0, policy.Value);
            editor.Maximum = Int32.MaxValue;
            editor.Value = policy.Value;

            //disable context menu of this control
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }
    }
}
