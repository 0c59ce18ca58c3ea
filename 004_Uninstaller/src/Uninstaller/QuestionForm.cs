using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using PublicUtils;

namespace Uninstaller
{
    /// <summary>
    /// Asks how to uninstall: remove the program, delete it with its data, or cancel.
    /// </summary>
    public class QuestionForm : GHostForm
    {
        public enum RemoveOp
        {
            None,
            Remove,
            Delete,
            Cancel
        }

        /// <summary>
        /// Stays None when the window closes without any button being clicked.
        /// </summary>
        private RemoveOp result = RemoveOp.None;

        public QuestionForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            SkinName = "SkinForm";
            ClientSize = new Size(CommonFunction.Scale(400), CommonFunction.Scale(160));
            var lblQuestion = new GLabel
            {
                Name = "lblQuestion",
                Text = ML.GetText("INF_UNINS_Q_Title", "Remove the program only, or delete it with its files?"),
                Location = new Point(CommonFunction.Scale(24), CommonFunction.Scale(24)),
                Size = new Size(CommonFunction.Scale(352), CommonFunction.Scale(60)),
                ForeColor = Color.Black,
            };
            GControls.Add(lblQuestion);
            AddButton("btnRemove", ML.GetText("INF_UNINS_Q_Remove", "Remove"), RemoveOp.Remove, 0);
            AddButton("btnDelete", ML.GetText("INF_UNINS_Q_Delete", "Delete"), RemoveOp.Delete, 1);
            AddButton("btnCancel", ML.GetText("INF_UNINS_CancelUN", "Cancel"), RemoveOp.Cancel, 2);
            CommonFunction.ResetContainerFont(this, AppConsts.Language3);
        }

        private void AddButton(string name, string text, RemoveOp op, int slot)
        {
            var button = new GButton
            {
                Name = name,
                Text = text,
                BackgroundSkin = "btnCancel",
                Size = new Size(CommonFunction.Scale(104), CommonFunction.Scale(32)),
            };
            // Slots 0 to 2 right-align the buttons, with slot 2 rightmost. At scale 1 (width 400,
            // button 104, gap 8, margin 16) the x positions are 48, 160 and 272. Every button has
            // y = 160 - 32 - 24 = 104.
            button.Location = new Point(ClientSize.Width - (3 - slot) * (button.Width + CommonFunction.Scale(8)) - CommonFunction.Scale(16),
                ClientSize.Height - button.Height - CommonFunction.Scale(24));
            // Each lambda captures its own op. The result is set before Close so ShowIt can read
            // it once ShowDialog returns.
            button.Click += (sender, e) =>
            {
                result = op;
                Close();
            };
            GControls.Add(button);
            // Escape is routed to the Cancel button.
            if (op == RemoveOp.Cancel)
                CancelButton = button;
        }

        /// <summary>Shows the question over owner and returns the choice; closing it otherwise gives None.</summary>
        public static RemoveOp ShowIt(IWin32Window owner)
        {
            // A form shown with ShowDialog is not disposed when it closes, so the using block
            // disposes it.
            using (var form = new QuestionForm())
            {
                form.ShowDialog(owner);
                return form.result;
            }
        }
    }
}
