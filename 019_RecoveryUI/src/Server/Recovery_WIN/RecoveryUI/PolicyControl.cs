using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CydaNia.Policy;
using CydaNia.UI.CrossOS;

namespace RecoveryUI
{
    /// <summary>
    /// Base of the policy widgets of the policy editor: one widget shows and edits one policy.
    /// </summary>
    public class PolicyControl : UserControl
    {
        /// <summary>
        /// Shows the policy's name on the widget, with its description as tool tip.
        /// </summary>
        protected void InitControls(PolicyValue policy, GroupBox groupBox, Label labelName)
        {
            labelName.Text = policy.PolicyName;
            groupBox.Text = String.Empty;
            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(labelName, GetPolicyDesc(policy));
        }

        /// <summary>
        /// The description of the policy, with the values it allows when it names them.
        /// </summary>
        protected string GetPolicyDesc(PolicyValue policy)
        {
            if (String.IsNullOrEmpty(policy.PolicyRange))
            {
                return policy.Description;
            }
            return policy.Description + Environment.NewLine + "(" + policy.PolicyRange + ")";
        }

        /// <summary>
        /// The choices a policy's range names ("a,b,c"; ';' and '|' also separate).
        /// </summary>
        protected static string[] GetPolicyChoices(PolicyValue policy)
        {
            List<string> choices = new List<string>();
            if (!String.IsNullOrEmpty(policy.PolicyRange))
            {
                foreach (string choice in policy.PolicyRange.Split(new char[] { ',', ';', '|' }))
                {
                    if (choice.Trim().Length > 0)
                    {
                        choices.Add(choice.Trim());
                    }
                }
            }
            return choices.ToArray();
        }

        /// <summary>
        /// Lays out the common parts of a widget: a group box with the policy's name on the left, the editor on the right
        /// and, under the editor, the link that shows the policy's description.
        /// </summary>
        protected void InitLayout(PolicyValue policy, Control editor, int editorHeight)
        {
            GroupBox groupBox = new GroupBox();
            Label labelName = new Label();
            LinkLabel linkDescription = new LinkLabel();
            this.SuspendLayout();
            groupBox.Dock = DockStyle.Fill;
            groupBox.Controls.Add(labelName);
            groupBox.Controls.Add(editor);
            groupBox.Controls.Add(linkDescription);
            labelName.Location = new System.Drawing.Point(8, 16);
            labelName.Size = new System.Drawing.Size(230, 30);
            labelName.AutoEllipsis = true;
            editor.Location = new System.Drawing.Point(245, 14);
            editor.Size = new System.Drawing.Size(250, editorHeight);
            linkDescription.AutoSize = true;
            linkDescription.Location = new System.Drawing.Point(8, 16 + Math.Max(30, editorHeight));
            linkDescription.Text = "Description";
            linkDescription.LinkClicked += (sender, e) => MAMessageBox.Show(GetPolicyDesc(policy));
            this.Controls.Add(groupBox);
            this.Size = new System.Drawing.Size(520, 40 + Math.Max(30, editorHeight) + 6);
            this.ResumeLayout(false);
            InitControls(policy, groupBox, labelName);
        }
    }
}
