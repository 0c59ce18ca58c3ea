using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;
using PublicUtils;

namespace Uninstaller
{
    /// <summary>
    /// Shows that an update check is running, asks the update program for it with this window's
    /// handle, and on its check-complete message shows the result and closes.
    /// </summary>
    public class CheckUpdateForm : GHostForm
    {
        private readonly IWin32Window owner;
        private readonly GLabel lblMessage = new GLabel();

        public CheckUpdateForm(IWin32Window owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(CommonFunction.Scale(360), CommonFunction.Scale(100));
            SkinName = "SkinForm";
            Text = AppConsts.ProductName;
            lblMessage.Dock = DockStyle.Fill;
            lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            lblMessage.Text = ML.GetText("INF_UNINS_Checking", "Checking for updates...");
            GControls.Add(lblMessage);
        }

        public void CheckUpdate(string productId, string version, string email)
        {
            // Shows the window first so the "checking" text is visible while the update program
            // works. Its handle then receives the completion message.
            Show(owner);
            UpgradeHelper.RunProductUpdate(productId, version, AppConsts.Brand, AppConsts.ShortProductName, "", email, Handle, "win_x64", "");
        }

        protected override void WndProc(ref Message m)
        {
            // The base call runs first so every other message is still handled normally.
            base.WndProc(ref m);
            if (m.Msg != ProductUpdate.UpdateDataConst.CM_CheckUpdateComplete)
                return;
            // WParam names the result file that the update program wrote to the temp folder.
            ProductUpdate.CheckUpgradeResults result = null;
            string filePath = Path.Combine(Path.GetTempPath(), $"{m.WParam}.cfg");
            // A missing, unreadable or malformed result file leaves result null. The user is then
            // shown the up-to-date text.
            try
            {
                if (File.Exists(filePath))
                    result = new ProductUpdate.CheckUpgradeResults(File.ReadAllText(filePath));
            }
            catch (Exception)
            {
            }
            string text;
            // A new version is offered only when errcode is "0" and either upgrade flag is "1".
            // Every other case falls through to the up-to-date text.
            if (result != null && result.errcode == "0" && (result.needupgrade == "1" || result.forceupgrade == "1"))
                text = string.Format(ML.GetText("INF_UNINS_NewVersion", "Version {0} is available."), result.upgradeVersion);
            else
                text = ML.GetText("INF_UNINS_Already_lastver", "您已經是最新版本！");
            // The label is updated, then the message is shown, then the form closes.
            lblMessage.Text = text;
            MessageForm.ShowText(this, text);
            Close();
        }
    }
}
