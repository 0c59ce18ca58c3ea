/*
 * Drives a borderless uninstall wizard that asks why the user is leaving, runs the real
 * uninstaller, and can offer an in-place upgrade instead. The form opens on a loading page. A
 * one-shot timer records whether the RemoteConfigs download succeeded, and that flag decides
 * whether the questions, hint banner and product recommendations come from the server or from four
 * built-in reasons. Continuing runs the uninstaller silently on a background thread that sets
 * uninstallFinished and uninstallSuccess; a one-second UI timer polls those flags and animates
 * progress for at least 30 seconds. The upgrade path gives an update program this form's window
 * handle, and it answers with custom window messages whose payloads are JSON files in the temp
 * folder. WndProc chains check, download and install from these, and most user actions are
 * reported as one-line JSON whose source field follows upgradePath.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;
using WUL.Win;
using Newtonsoft.Json;
using ZALRELIN.UI.DataCollectUtil;
using Newtonsoft.Json.Linq;
using PublicUtils;

namespace Uninstaller
{
    public partial class UninstallForm : WUL.Ctrls.GHostForm
    {
        /// <summary>
        /// Custom window message numbers handled by WndProc. The update program receives
        /// this.Handle through RunProductUpdate and posts the first four back. The installer worker
        /// thread in RunInstaller sends MSG_FOR_INSTALLER_COMPLETE itself.
        /// </summary>
        private const int MSG_FOR_CHECK_UPGRADE_COMPLETE = 2024;
        private const int MSG_FOR_DOWNLOAD_UPGRADE_PROCESS_CHANGED = 2025;
        private const int MSG_FOR_DOWNLOAD_UPGRADE_COMPLETE = 2026;
        private const int MSG_FOR_SET_PROCESS_HANDLE = 2029;
        private const int MSG_FOR_INSTALLER_COMPLETE = 2030;

        /// <summary>
        /// The item behind the radio button last clicked, set only by btnQuestionItem_Click.
        /// btnCancel_Click treats a value equal to default(QuestionItem) as "nothing chosen yet".
        /// </summary>
        private QuestionItem currentQuestionItem;
        private string currentQuestionText;
        /// <summary>
        /// Question radio buttons in display order. SortQuestionItems re-lays them out in exactly
        /// this order, so insertion order is the on-screen order.
        /// </summary>
        private List<GRadioButton> questionItemList = new List<GRadioButton>();
        /// <summary>
        /// Category buttons on the recommend page; index 0 is always the "all products" button
        /// created first by InitRecommendPage.
        /// </summary>
        private List<GButton> kindButtonList = new List<GButton>();

        /// <summary>
        /// Built in the constructor from AppConsts.ConfigUrl; its ConfigIsOK, QuestionList,
        /// RecommendList and AppKindList feed every server-driven page.
        /// </summary>
        private RemoteConfigs serverConfig;
        /// <summary>
        /// Written once, in downloadConfigTimer_Tick. When false, the question page uses
        /// CreateNoNetQuestions, the hint label stays hidden and the recommendation controls are
        /// hidden or disabled.
        /// </summary>
        private bool configDownloaded;
        /// <summary>
        /// Minimum number of seconds the uninstall progress is shown; fakeProcessTimer_Tick counts
        /// down from it and UpdateLanguages puts it into the initial remaining-time text.
        /// </summary>
        private int minShowUninstallTimeLen = 30;
        /// <summary>
        /// Ticks once a second, with interval and handler set in downloadConfigTimer_Tick.
        /// StartUninstallProcess starts it and fakeProcessTimer_Tick stops it.
        /// </summary>
        private System.Windows.Forms.Timer fakeProcessTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Replaced by a fresh instance in DownloadServerConfigs before it is started, so the
        /// instance created here never ticks.
        /// </summary>
        private System.Windows.Forms.Timer downloadConfigTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// DateTime.MinValue marks that the progress animation has not had its first tick yet;
        /// fakeProcessTimer_Tick stamps the real start time on that tick.
        /// </summary>
        private DateTime startUninstallTime = DateTime.MinValue;

        /// <summary>
        /// Sent as the "source" value in every feedback record. It changes to "upgrade_cancel" or
        /// "upgrade_failure" when the upgrade is abandoned, so later answers carry that outcome.
        /// </summary>
        private string upgradePath = "uninstall_action";

        /// <summary>
        /// Set to true by the uninstall worker thread, or at once when the uninstaller file is
        /// missing; read by fakeProcessTimer_Tick on the UI thread.
        /// </summary>
        private bool uninstallFinished;

        /// <summary>
        /// Config path returned with the downloaded package and passed to the installer as /CFGPATH
        /// in RunInstaller.
        /// </summary>
        private string cgfPath;
        private string newVersion;
        private IntPtr productUpdateMsgHandle;
        /// <summary>
        /// True only after the installer exited with code 0. It turns btnCancelUpgrade into a
        /// launch button in btnCancelUpgrade_Click.
        /// </summary>
        bool upgradeSuccess = false;
        /// <summary>
        /// Captured on the UI thread just before the installer thread starts, so that thread reads
        /// a plain field instead of the form's Handle property.
        /// </summary>
        private IntPtr messageHandle;
        /// <summary>
        /// Key handed to AppConsts.GetProductKind when AppPhotoItems are built; ClickTypeButton
        /// replaces it with the chosen category's Key.
        /// </summary>
        private string clickUrlSource = "uninstallprocess";
        /// <summary>
        /// Skin name shown in ImageHint when a question has no banner or its banner image cannot be
        /// loaded.
        /// </summary>
        private string imgQuestionDefaultLeftPic = "imgQuestionDefault";

        /// <summary>
        /// Last check result parsed in WndProc. DownloadUpdate reads its CgfPath, so it must be set
        /// before the download is requested.
        /// </summary>
        private ProductUpdate.CheckUpgradeResults checkUpgradeResults;
        private DateTime appStartTime = DateTime.Now;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Order matters. The controls must exist before the loading page is activated.
        /// DownloadServerConfigs only arms a timer, so the config check runs after the message loop
        /// starts. A "UninstallPopUp" record is sent as soon as the form is built.
        /// </summary>
        public UninstallForm()
        {
            InitializeComponent();

            this.Text = PublicUtils.AppConsts.ProductName;
            this.WizardControl.ActivePage = this.wPageLoading;
            this.CancelButton = this.btnCancel;
            this.serverConfig = new RemoteConfigs(PublicUtils.AppConsts.ConfigUrl);
            this.DownloadServerConfigs();
            this.ResetFonts();

            UserDataCollectHelper.Instance.Init();

            var jsonData = new JObject();
            jsonData["source"] = "uninstall_action";


            // JObject.ToString() produces indented JSON; removing CRLF pairs turns it into a
            // single line before it is reported.
            var text = jsonData.ToString().Replace("\r\n", "");
            UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "UninstallPopUp", text, 0);
        }

        /// <summary>
        /// Texts and thumbnail sizes are applied here rather than in the constructor, after the
        /// base class has finished loading the form.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.UpdateLanguages();
            this.InitPhotoView();
        }

        /// <summary>
        /// Meaningful only once uninstallFinished is true; set by the worker thread from the
        /// uninstaller's exit code (0 means success).
        /// </summary>
        private bool uninstallSuccess;
        /// <summary>
        /// The radio button whose item has ButtonType "coupon"; InitQuestionPage simulates a click
        /// on it so it starts out selected.
        /// </summary>
        private GRadioButton chkCoupon;
        /// <summary>
        /// Doubles as a state marker: lblMoreProduct_Click ignores clicks on lblMoreProduct while
        /// its ForeColor equals this colour.
        /// </summary>
        private Color disableColor = Color.FromArgb(172, 208, 247);
        private Color normalColor = Color.FromArgb(0, 123, 255);

        /// <summary>
        /// The base handler runs first, then the custom messages are dispatched. For check and
        /// download results, WParam names a JSON file "&lt;WParam&gt;.cfg" in the temp folder, so
        /// WParam 1234 reads %TEMP%\1234.cfg.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            switch (m.Msg)
            {
                // Only stored; the shown code does not read productUpdateMsgHandle again.
                case MSG_FOR_SET_PROCESS_HANDLE:

                    productUpdateMsgHandle = m.WParam;
                    break;
                case MSG_FOR_CHECK_UPGRADE_COMPLETE:
                    {
                        var filePath = Path.Combine(Path.GetTempPath(), $"{m.WParam}.cfg");
                        string jsonContent;
                        if (File.Exists(filePath))
                        {
                            jsonContent = File.ReadAllText(filePath);
                            var productUpdateResult = new ProductUpdate.CheckUpgradeResults(jsonContent);

                            checkUpgradeResults = productUpdateResult;
                        }

                        // When the file is missing, checkUpgradeResults keeps its previous value,
                        // which is null before the first check. CheckUpgradeComplete then reports
                        // that no upgrade is needed.
                        CheckUpgradeComplete(checkUpgradeResults);

                    }

                    break;
                case MSG_FOR_DOWNLOAD_UPGRADE_PROCESS_CHANGED:
                    {
                        // WParam is narrowed to int and reinterpreted as uint, so a negative value
                        // such as -1 becomes 4294967295 and is then clamped to 95 by
                        // DownloadProgressChanged.
                        this.DownloadProgressChanged((uint)(int)m.WParam);

                        var mess = ML.GetText("INF_UNINS_Downloading", "Upgrading, please waiting...");
                        // Assigns the text only when it differs, so repeated progress messages do
                        // not reset the label each time.
                        if (mess != lblMessage.Text)
                        {
                            lblMessage.Text = mess;
                        }
                    }
                    break;
                case MSG_FOR_DOWNLOAD_UPGRADE_COMPLETE:
                    {
                        var filePath = Path.Combine(Path.GetTempPath(), $"{m.WParam}.cfg");
                        ProductUpdate.DownloadPackageResult downloadUpdateResult = null;


                        string jsonContent;

                        if (File.Exists(filePath))
                        {
                            jsonContent = File.ReadAllText(filePath);
                            downloadUpdateResult = new ProductUpdate.DownloadPackageResult(jsonContent);

                        }
                        // A missing result file leaves downloadUpdateResult null, which
                        // DownloadFileComplete handles as a failed upgrade.
                        this.DownloadFileComplete(downloadUpdateResult);


                    }
                    break;

                case MSG_FOR_INSTALLER_COMPLETE:
                    {
                        // Only reached after the helper thread has seen the installer process
                        // exit; WParam is its exit code, 0 for success. A failed install takes the
                        // failed-upgrade path of DownloadFileComplete.
                        upgradeSuccess = m.WParam == IntPtr.Zero;
                        if (upgradeSuccess)
                            InstallCompleted();
                        else
                            DownloadFileComplete(null);
                        break;

                    }

            }
        }

        /// <summary>
        /// CheckUpgradeComplete
        /// </summary>
        /// <param name="sender"></param>

        private void CheckUpgradeComplete(object sender)
        {
            // An upgrade proceeds only when errcode is "0" and needupgrade or forceupgrade is "1".
            // A null result, any other errcode, no upgrade or an exception all fall through to the
            // "already latest" message and the return to the question page.
            var showMessage = false;
            try
            {
                var result = sender as ProductUpdate.CheckUpgradeResults;
                if (result != null)
                {
                    var needupgrade = result.needupgrade == "1";
                    var forceupgrade = result.forceupgrade == "1";

                    if (result.errcode == "0")
                    {
                        if (needupgrade || forceupgrade)
                        {
                            showMessage = true;

                            this.DownloadUpdate();

                        }
                    }

                }


            }

            catch { }

            if (!showMessage)
            {
                // The message box is shown with the form's SkinName temporarily set to
                // "SkinFormOld" and restored once the modal box closes.
                this.SkinName = "SkinFormOld";
                MessageForm.ShowText(this, ML.GetText("INF_UNINS_Already_lastver", "您已經是最新版本！"));
                this.SkinName = "SkinForm";

                BackToMainPage();

            }

            return;
        }

        /// <summary>
        /// Ends any running "ProductUpdate" process before returning to the question page, so an
        /// abandoned check or download does not keep posting messages to this form.
        /// </summary>
        private void BackToMainPage()
        {

            PublicUtils.CommonFunction.KillProcess("ProductUpdate", false);
            WizardControl.ActivePage = wPageQuestion;


        }


        /// <summary>
        /// Two roles. After a successful install it launches the product executable (if present)
        /// and exits the application. Otherwise it cancels, marks upgradePath as "upgrade_cancel"
        /// and returns to the questions.
        /// </summary>
        private void btnCancelUpgrade_Click(object sender, EventArgs e)
        {

            PublicUtils.CommonFunction.KillProcess("ProductUpdate", false);


            if (upgradeSuccess)
            {

                UserDataCollectHelper.Instance.CollectUserExpData("DoRetain", "UpgradeSuccess_launchclick", "", 0);

                if ((File.Exists(PublicUtils.AppConsts.ExeFilePath)))
                {
                    Process.Start(PublicUtils.AppConsts.ExeFilePath);
                }

                Application.Exit();
            }
            else
            {
                upgradePath = "upgrade_cancel";
                BackToMainPage();

                UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "UninstallPopUp", "upgrade_cancel", 0);
            }

        }

        /// <summary>
        /// Close button of the upgrade page; it also ends the update process so it does not outlive
        /// the form.
        /// </summary>
        private void btnClose2_Click(object sender, EventArgs e)
        {
            PublicUtils.CommonFunction.KillProcess("ProductUpdate", false);
            this.Close();
        }

        /// <summary>
        /// Download progress arrives as a percentage. It is capped at 95 so the bar never looks
        /// finished while the installer still has to run; DownloadFileComplete moves it to Maximum
        /// - 5 and only InstallCompleted hides it.
        /// </summary>
        private void DownloadProgressChanged(uint process)
        {
            try
            {
                ProgressBarDownload.Visible = true;
                ProgressBarDownload.Style = ProgressBarStyle.Blocks;
                process = Math.Min(process, 95);
                ProgressBarDownload.Value = (int)process;

                this.UpdateRoundProgress(ImageProgress2, ProgressBarDownload, (int)process);

                lblProgress.Text = string.Format("{0}%", process);

            }
            catch
            {

            }

        }

        /// <summary>
        /// Entry point for both outcomes of the download. Also called with null by RunInstaller
        /// when the helper is missing and by WndProc for a nonzero installer exit code. Failure
        /// needs a null result, an errcode other than "0", or a missing ok_path file.
        /// </summary>
        private void DownloadFileComplete(object sender)
        {
            try
            {
                ProductUpdate.DownloadPackageResult result = sender as ProductUpdate.DownloadPackageResult;

                if (result == null || result.errcode != "0" || !File.Exists(result.updateContent.ok_path))
                {
                    this.SkinName = "SkinFormOld";
                    MessageForm.ShowText(this, ML.GetText("INF_UNINS_DownloadFail", "升级失败"));
                    this.SkinName = "SkinForm";

                    upgradePath = "upgrade_failure";
                    BackToMainPage();

                    UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "UninstallPopUp", "upgrade_failure", 0);

                }
                else
                {
                    // With a Maximum of 100 this leaves the bar at 95, matching the cap kept
                    // during the download.
                    ProgressBarDownload.Value = ProgressBarDownload.Maximum - 5;
                    this.UpdateRoundProgress(ImageProgress2, ProgressBarDownload, ProgressBarDownload.Maximum - 5);
                    lblProgress.Text = string.Format("{0}%", ProgressBarDownload.Value);

                    // Cancel is disabled while the installer runs. InstallCompleted re-enables it
                    // as the launch button; after a failed install ShowUpgradePage enables it.
                    btnCancelUpgrade.Enabled = false;

                    // Both values are stored for RunInstaller, which builds the installer command
                    // line from them.
                    this.cgfPath = result.CgfPath;
                    this.newVersion = result.updateContent.version;
                    this.RunInstaller();
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Runs the update helper under AppConsts.ConfigFilePath with the downloaded package's
        /// config and version. It waits on a background thread, so the UI stays responsive, and the
        /// result returns as MSG_FOR_INSTALLER_COMPLETE.
        /// </summary>
        private void RunInstaller()
        {

            var sUpdateAppPath = Path.Combine(PublicUtils.AppConsts.ConfigFilePath, "UpdateHelper\\Syromex Uniconverter Update.exe");



            if (File.Exists(sUpdateAppPath))
            {

                // Three language ids are renamed for the helper: ESN becomes ESP, ARA becomes ARG
                // and BAR becomes PTG. Every other id is passed through unchanged.
                string product_languageCode = ML.ActiveLanguageId;
                if (product_languageCode == "ESN")
                {
                    product_languageCode = "ESP";
                }

                if (product_languageCode == "ARA")
                {
                    product_languageCode = "ARG";
                }
                if (product_languageCode == "BAR")
                {
                    product_languageCode = "PTG";
                }

                // Every value is quoted. /AUTOSTART=false is always passed, so starting the new
                // version is left to the launch button set up by InstallCompleted.
                string installparams_NoUpdate =
            "/CURVER=\"{0}\"  /NEWVER=\"{1}\"  /CFGPATH=\"{2}\"  /PRODUCTNAME=\"{3}\" /LANG=\"{4}\" /INSTALLPATH=\"{5}\" /AUTOSTART=false";

                // Argument order must match the placeholders: current version, new version, config
                // path, the "INF_ProductFullName" text, the helper language code, then the install
                // path.
                var sParams = string.Format(installparams_NoUpdate, Application.ProductVersion, this.newVersion, cgfPath,
                    ML.GetText("INF_ProductFullName", "UniConverter"),
                    product_languageCode,
                    PublicUtils.AppConsts.InstallPath);


                messageHandle = this.Handle;


                var installerStartThread = new Thread(() =>
                {
                    var p = new ProcessStartInfo(sUpdateAppPath);
                    p.Arguments = sParams;
                    p.UseShellExecute = true;
                    p.WindowStyle = ProcessWindowStyle.Normal;

                    // An installer that cannot be started (elevation declined, no process)
                    // counts as failed, with -1.
                    int exitCode = -1;
                    try
                    {
                        var proc = Process.Start(p);

                        proc.WaitForExit();
                        exitCode = proc.ExitCode;
                    }
                    catch (Exception) { }
                    // SendMessage blocks the worker until the UI thread has handled
                    // MSG_FOR_INSTALLER_COMPLETE. That handler marks the upgrade successful only
                    // for exit code 0.
                    Win32NativeMethods.SendMessage(new HandleRef(null, messageHandle), MSG_FOR_INSTALLER_COMPLETE, exitCode, 0);


                });

                // A background thread does not keep the process alive, so Application.Exit or
                // closing the form is not held up by a running installer wait.
                installerStartThread.IsBackground = true;
                installerStartThread.Start();

            }
            else
            {
                // Without the update helper the package cannot be installed: the upgrade failed.
                DownloadFileComplete(null);
            }

        }
        /// <summary>
        /// CheckUpdate
        /// </summary>
        private void CheckUpdate()
        {
            // Starts a check only; the empty last argument is the config path that DownloadUpdate
            // fills in to request the package. The result comes back as
            // MSG_FOR_CHECK_UPGRADE_COMPLETE.
            PublicUtils.UpgradeHelper.RunProductUpdate(PublicUtils.AppConsts.PID.ToString(), PublicUtils.AppConsts.AppVer, PublicUtils.AppConsts.Brand, PublicUtils.AppConsts.ShortProductName, "", "", this.Handle, "win_x64", "");
        }


        /// <summary>
        /// DownloadUpdate 升级
        /// </summary>
        private void DownloadUpdate()
        {
            // Same call as CheckUpdate but with the CgfPath from the last check result, which
            // makes the update program download instead of check. Progress and completion arrive
            // as MSG_FOR_DOWNLOAD_UPGRADE_PROCESS_CHANGED and MSG_FOR_DOWNLOAD_UPGRADE_COMPLETE.
            PublicUtils.UpgradeHelper.RunProductUpdate(PublicUtils.AppConsts.PID.ToString(), PublicUtils.AppConsts.AppVer, PublicUtils.AppConsts.Brand, PublicUtils.AppConsts.ShortProductName, "", "", this.Handle, "win_x64",
                 checkUpgradeResults.CgfPath
                );

        }


        /// <summary>
        /// Switches the upgrade page to its finished state. The progress visuals are hidden, and
        /// both the close button and btnCancelUpgrade (now labelled for launching) are enabled.
        /// With upgradeSuccess true, btnCancelUpgrade_Click starts the product and exits.
        /// </summary>
        private void InstallCompleted()
        {
            this.ImageShow.Hide();

            ImageInstallFinished.SkinName = "imgUpgradeOK";
            ImageInstallFinished.Show();



            btnCancelUpgrade.Text = ML.GetText("INF_UNINS_Launch");
            lblMessage.Text = ML.GetText("INF_UNINS_UpgradeOK", "Upgrade completed");
            lblProgress.Text = ML.GetText("INF_UNINS_UpgradeNB", "The new version is stable and faster!");


            ProgressBarDownload.Hide();
            ImageProgress2.Hide();


            btnClose2.Enabled = btnCancelUpgrade.Enabled = true;


            UserDataCollectHelper.Instance.CollectUserExpData("DoRetain", "UpgradeCompleted", "", 0);
        }

        private void ResetFonts()
        {
            // Each container's fonts are reset for AppConsts.Language3, including the two panels
            // nested inside wPageUninstall.
            PublicUtils.CommonFunction.ResetContainerFont(wPageQuestion, PublicUtils.AppConsts.Language3);
            PublicUtils.CommonFunction.ResetContainerFont(wPageRecommend, PublicUtils.AppConsts.Language3);
            PublicUtils.CommonFunction.ResetContainerFont(wPageUninstall, PublicUtils.AppConsts.Language3);
            PublicUtils.CommonFunction.ResetContainerFont(PnlUninstalling, PublicUtils.AppConsts.Language3);
            PublicUtils.CommonFunction.ResetContainerFont(PnlUninstalled, PublicUtils.AppConsts.Language3);
            PublicUtils.CommonFunction.ResetContainerFont(wPageUpgrade, PublicUtils.AppConsts.Language3);
        }

        /// <summary>
        /// Uses a WinForms timer so the config check runs on the UI thread once the message loop is
        /// going. The tick stops the timer first, so it fires only once.
        /// </summary>
        private void DownloadServerConfigs()
        {
            this.downloadConfigTimer = new System.Windows.Forms.Timer();
            this.downloadConfigTimer.Tick += downloadConfigTimer_Tick;
            this.downloadConfigTimer.Start();
        }
        private void downloadConfigTimer_Tick(object sender, EventArgs e)
        {
            this.downloadConfigTimer.Stop();
            // The assignment inside the condition stores ConfigIsOK in configDownloaded. The
            // one-second pause, which blocks the UI thread, happens only when the config is
            // usable.
            if (this.configDownloaded = serverConfig.ConfigIsOK)
            {
                Thread.Sleep(1000);
            }

            this.WizardControl.ActivePage = this.wPageQuestion;

            // The progress timer is configured here, on this one-time tick, so its handler is
            // attached exactly once; StartUninstallProcess starts it later.
            this.fakeProcessTimer.Interval = 1000;
            this.fakeProcessTimer.Tick += new EventHandler(fakeProcessTimer_Tick);

            this.InitQuestionPage();
        }
        /// <summary>
        /// Thumbnails are 180 x 160 before scaling, for both the uninstall-page list and the
        /// recommend-page list.
        /// </summary>
        private void InitPhotoView()
        {
            int thumbWidth = PublicUtils.CommonFunction.Scale(180);
            int thumbHeight = PublicUtils.CommonFunction.Scale(160);

            this.listView.ImageSize = new Size(thumbWidth, thumbHeight);
            this.listView2.ImageSize = new Size(thumbWidth, thumbHeight);
        }
        /// <summary>
        /// Builds the category column: an "all" button (Name and Key "0") and then one button per
        /// server category that has displayable products, stacked top to bottom. The first button
        /// is selected only when at least one real category was added; otherwise listView2 stays
        /// empty.
        /// </summary>
        private void InitRecommendPage()
        {
            //All productType
            GControl ctlBase = null;
            {
                var item = new AppKindItem() { Name = "0", Key = "0" };
                var btn = CreateProductKindButton(ctlBase, item);
                kindButtonList.Add(btn);
                ctlBase = btn;
            }
            //product type
            foreach (var kindItem in serverConfig.AppKindList)
            {
                if (this.GetProductCountByKind(kindItem) != 0)
                {
                    var btn = CreateProductKindButton(ctlBase, kindItem);
                    ctlBase = btn;
                    kindButtonList.Add(btn);
                }

            }

            // For example, two categories with products give three buttons; button 0 is checked
            // and ClickTypeButton fills listView2 with the products of both.
            if (this.kindButtonList.Count > 1)
            {
                this.kindButtonList[0].Checked = true;
                this.ClickTypeButton(this.kindButtonList[0]);
            }

        }
        /// <summary>
        /// Stacks the subscribe controls under lblSubscribe and the progress under the thanks text,
        /// then centres the visible panel. Without config it swaps in the no-network background,
        /// hides the recommendation controls and disables btnClose. Otherwise it lists the server's
        /// recommended products that have a description.
        /// </summary>
        private void InitUninstallPage()
        {
            this.lblMoreProduct.ForeColor = disableColor;

            // The image used as the bar's fill is moved onto the bar's parent at the bar's
            // position with zero width; UpdateRoundProgress widens it as progress grows.
            this.ImageProgress.Parent = this.ProgressBar.Parent;
            this.ImageProgress.Location = this.ProgressBar.Location;
            this.ImageProgress.Width = 0;

            this.editMail.Top = this.lblSubscribe.Bounds.Bottom + PublicUtils.CommonFunction.Scale(8);
            this.lblErrorMail.Top = this.editMail.Bounds.Bottom + PublicUtils.CommonFunction.Scale(4);
            this.btnSubscribe.Top = this.editMail.Bounds.Bottom + PublicUtils.CommonFunction.Scale(38);
            this.lblErrorMail.Hide();

            this.lblRemainTime.Top = this.lblThankFeedback.Bounds.Bottom + PublicUtils.CommonFunction.Scale(8);
            this.ProgressBar.Top = this.lblRemainTime.Bounds.Bottom + PublicUtils.CommonFunction.Scale(16);

            this.SetUninstallUIVCenter();

            if (!this.configDownloaded)
            {

                this.pnlUninstallingRight.BackgroundSkin = "pnlNoNet";
                this.btnMoreProduct.Visible = lblMoreProduct.Visible = this.lblMoreApps.Visible = this.listView.Visible = btnClose.Enabled = false;
                this.btnClose.Parent = this.wPageUninstall;
                return;
            }

            foreach (var product in this.serverConfig.RecommendList)
            {
                // Products without a description are skipped here, as they are in ClickTypeButton
                // and GetProductCountByKind.
                if (string.IsNullOrEmpty(product.Description)) continue;
                AppPhotoItem item = new AppPhotoItem(product, this.serverConfig, PublicUtils.AppConsts.GetProductKind(this.clickUrlSource));
                this.listView.Items.Add(item);
            }





        }
        /// <summary>
        /// Creates one radio button per server question, each placed below the previous one,
        /// starting under lblAskUninstall. Without config the four built-in reasons are used
        /// instead, and the button repositioning and coupon preselection below are skipped.
        /// </summary>
        private void InitQuestionPage()
        {
            if (!this.configDownloaded)
            {
                this.CreateNoNetQuestions();

                return;
            }

            GControl ctlBase = lblAskUninstall;
            foreach (var item in serverConfig.QuestionList)
            {
                var radioButton = CreateQuestionItem(ctlBase, item);
                ctlBase = radioButton;
                questionItemList.Add(radioButton);

            }


            //右下角，取消和确认按钮的初始位置
            btnCancel.Location = new Point(this.wPageQuestion.Width - this.btnCancel.Width - PublicUtils.CommonFunction.Scale(24), this.wPageQuestion.Height - this.btnCancel.Height - PublicUtils.CommonFunction.Scale(24));
            // Cancel sits 24 (scaled) from the bottom-right corner of the page and Continue 8 to
            // its left, on the same row.
            this.btnContinue.Location = new Point(this.btnCancel.Left - this.btnContinue.Width - PublicUtils.CommonFunction.Scale(8), this.btnCancel.Top);


            // Simulating the click runs the same banner, layout and telemetry steps as a real
            // click, which also enables btnContinue.
            if (this.chkCoupon != null)
            {
                btnQuestionItem_Click(chkCoupon, null);
            }
        }

        /// <summary>
        /// Reuses the finished panel for failure by rewriting its texts and hiding the mail box.
        /// btnSubscribe becomes a close button: its Tag is set and uninstallSuccess is false, so
        /// lblMoreProduct_Click closes the form.
        /// </summary>
        private void InitUninstallFailUI()
        {
            this.lblUninstallFinished.Text = ML.GetText("INF_UNINS_U_FAIL", "卸载失败");
            this.lblSubscribe.Text = ML.GetText("INF_UNINS_U_FAILMSG", "卸载出现错误");
            this.btnSubscribe.Text = ML.GetText("INF_UNINS_CLOSE", "关闭");
            this.lblSubscribe.Top = this.lblUninstallFinished.Bounds.Bottom + PublicUtils.CommonFunction.Scale(24);

            this.btnSubscribe.Top = this.lblSubscribe.Bounds.Bottom + PublicUtils.CommonFunction.Scale(24);

            this.btnSubscribe.Enabled = true;

            this.editMail.Hide();

            SetUninstallUIVCenter();
        }

        /// <summary>
        /// Centres the visible panel's content vertically in the form. It measures the span of all
        /// non-panel controls and moves every control so the span starts at (ClientSize.Height -
        /// span) / 2. The shift is taken from the control tagged "base", which must exist. Example:
        /// span 151..302 in a 480 client gives top 164; base at 151 gives offset -13, so everything
        /// moves down 13.
        /// </summary>
        private void SetUninstallUIVCenter()
        {
            var panel = this.PnlUninstalled.Visible ? this.PnlUninstalled : this.PnlUninstalling;

            GControl baseCtrl = null;
            int minTop = panel.Bottom;
            int maxBottom = 0;

            foreach (GControl ctrl in panel.GControls)
            {
                if (ctrl is GPanel) continue;
                if (ctrl.Tag != null && (string)ctrl.Tag == "base") baseCtrl = ctrl;

                minTop = Math.Min(minTop, ctrl.Top);
                maxBottom = Math.Max(maxBottom, ctrl.Bottom);
            }

            var scope = maxBottom - minTop;

            var top = (this.ClientSize.Height - scope) / 2;
            var offset = baseCtrl.Top - top;

            foreach (GControl ctrl in panel.GControls)
            {
                ctrl.Top -= offset;
            }
        }


        /// <summary>
        /// Centres the hint label and hint button inside a band 168 high that starts 64 from the
        /// top (both scaled). Example: label 102 high plus button 40 and gap 16 is 158, so the
        /// label goes to 64 + (168 - 158) / 2 = 69.
        /// </summary>
        private void SetQuestionHintVCenter()
        {
            var height = 0;
            var top = 0;

            if (this.lblHint.Visible) height += this.lblHint.Height;


            if (this.btnHint.Visible) height += this.btnHint.Height + PublicUtils.CommonFunction.Scale(16);


            top = PublicUtils.CommonFunction.Scale(64) + (PublicUtils.CommonFunction.Scale(168) - height) / 2;

            if (this.lblHint.Visible)
            {
                this.lblHint.Top = top;
            }

            if (this.btnHint.Visible)
            {

                // Placed relative to lblHint.Bottom even when lblHint is hidden.
                this.btnHint.Top = this.lblHint.Bottom + PublicUtils.CommonFunction.Scale(16);
            }

        }
        /// <summary>
        /// Resets the upgrade page to 0% with an active cancel button before it becomes visible.
        /// UpdateRoundProgress ignores values below 3, so the fill image stays at zero width until
        /// real progress arrives.
        /// </summary>
        private void ShowUpgradePage()
        {
            lblProgress.Text = "0%";
            ProgressBarDownload.Value = 0;

            ImageProgress2.Location = ProgressBarDownload.Location;
            ImageProgress2.Width = 0;

            UpdateRoundProgress(ImageProgress2, ProgressBarDownload, 0);

            btnCancelUpgrade.Text = ML.GetText("INF_UNINS_Cancel");
            btnCancelUpgrade.Enabled = true;

            lblMessage.Text = ML.GetText("INF_UNINS_Downloading", "Upgrading, please waiting...");

            this.WizardControl.ActivePage = wPageUpgrade;

            // Message, percentage, bar and button are stacked downward from ImageShow in that
            // order, each relative to the one above.
            lblMessage.Top = this.ImageShow.Bounds.Bottom + PublicUtils.CommonFunction.Scale(24);

            lblProgress.Top = this.lblMessage.Bounds.Bottom + PublicUtils.CommonFunction.Scale(8);

            ProgressBarDownload.Top = lblProgress.Bounds.Bottom + PublicUtils.CommonFunction.Scale(16);

            btnCancelUpgrade.Top = ProgressBarDownload.Bounds.Bottom + PublicUtils.CommonFunction.Scale(24);


        }
        /// <summary>
        /// Runs the real uninstaller with /VERYSILENT on a background thread and starts the
        /// progress timer in every case. Success means exit code 0. A launch exception counts as
        /// failure. A missing uninstaller marks the run finished with uninstallSuccess still false,
        /// so the first timer tick shows the failure view.
        /// </summary>
        private bool StartUninstallProcess()
        {
            var uninstallFile = PublicUtils.AppConsts.TrueUninstallFileName;

            if (File.Exists(uninstallFile))
            {
                var info = new ProcessStartInfo(uninstallFile);
                info.Arguments = "/VERYSILENT";
                info.CreateNoWindow = true;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                info.UseShellExecute = true;
                var uninstallThread = new Thread(() =>
                {
                    try
                    {
                        var process = Process.Start(info);
                        process.WaitForExit();
                        this.uninstallSuccess = process.ExitCode == 0;
                        this.uninstallFinished = true;
                    }
                    catch
                    {
                        this.uninstallSuccess = false;
                        this.uninstallFinished = true;
                    }
                });

                uninstallThread.IsBackground = true;
                uninstallThread.Start();
            }
            else
            {
                this.uninstallFinished = true;
            }

            this.fakeProcessTimer.Start();

            return true;

        }



        /// <summary>
        /// The remaining-time text is a format string; its first placeholder receives the number of
        /// seconds, starting at minShowUninstallTimeLen.
        /// </summary>
        private void UpdateLanguages()
        {
            this.lblAskUninstall.Text = ML.GetText("INF_UNINS_Why_Uninstall");
            this.btnContinue.Text = ML.GetText("INF_UNINS_ContinueUN");
            this.btnCancel.Text = ML.GetText("INF_UNINS_CancelUN");
            this.textBoxReason.PlaceHolderText = ML.GetText("INF_UNINS_Tell_Problem");

            this.lblThankFeedback.Text = ML.GetText("INF_UNINS_UNINS");
            this.lblRemainTime.Text = string.Format(ML.GetText("INF_UNINS_Left_Time"), this.minShowUninstallTimeLen);

            this.lblMoreApps2.Text = this.lblMoreApps.Text = ML.GetText("INF_UNINS_Maybe_Like");
            this.lblMoreProduct.Text = ML.GetText("INF_UNINS_More_product");


            this.lblUninstallFinished.Text = ML.GetText("INF_UNINS_UNIN_Finish");
            this.lblSubscribe.Text = ML.GetText("INF_UNINS_Input_mail");
            this.editMail.PlaceHolderText = ML.GetText("INF_UNINS_Mail_Tel");
            this.btnSubscribe.Text = ML.GetText("INF_UNINS_OK");

            this.lblErrorMail.Text = ML.GetText("INF_UNINS_WRONG_MAIL");
            this.lblSubscribe.Top = this.lblUninstallFinished.Bounds.Bottom + PublicUtils.CommonFunction.Scale(8);
            this.editMail.Top = this.lblSubscribe.Bounds.Bottom + PublicUtils.CommonFunction.Scale(16);
        }

        /// <summary>
        /// Fallback reasons used when the server config is unavailable: values 1 to 4, all with the
        /// same banner skin. The second one starts checked. The last has ButtonType "submit", so
        /// choosing it shows the free-text box in SortQuestionItems.
        /// </summary>
        private void CreateNoNetQuestions()
        {
            GControl ctrlBase = lblAskUninstall;

            var item = new QuestionItem() { Title = ML.GetText("INF_UNINS_App_Crash"), ButtonType = "", ButtonName = "", BannerUrl = "imgQuestionNonetDefault", BannerTitle = "", Type = "radio", Value = 1 };
            var radioButton = CreateQuestionItem(ctrlBase, item);
            ctrlBase = radioButton;
            questionItemList.Add(radioButton);

            item = new QuestionItem() { Title = ML.GetText("INF_UNINS_High_Price"), ButtonType = "", ButtonName = "", BannerUrl = "imgQuestionNonetDefault", BannerTitle = "", Type = "radio", Value = 2 };
            radioButton = CreateQuestionItem(ctrlBase, item);
            radioButton.Checked = true;
            ctrlBase = radioButton;
            questionItemList.Add(radioButton);

            item = new QuestionItem() { Title = ML.GetText("INF_UNINS_Not_Good"), ButtonType = "", ButtonName = "", BannerUrl = "imgQuestionNonetDefault", BannerTitle = "", Type = "radio", Value = 3 };
            radioButton = CreateQuestionItem(ctrlBase, item);
            ctrlBase = radioButton;
            questionItemList.Add(radioButton);

            item = new QuestionItem() { Title = ML.GetText("INF_UNINS_Other"), ButtonType = "submit", ButtonName = "", BannerUrl = "imgQuestionNonetDefault", BannerTitle = "", Type = "textarea", Value = 4 };
            radioButton = CreateQuestionItem(ctrlBase, item);
            ctrlBase = radioButton;
            questionItemList.Add(radioButton);
        }

        /// <summary>
        /// Sizes a word-wrapped radio button to its text. The text is put into a GRichTextBox
        /// placed far outside the visible area (ten form widths to the right), with the button's
        /// font and its width minus 25 scaled pixels. The height is that box's line count times one
        /// measured text line. Example: two lines at 18 px give 36.
        /// </summary>
        private void SetRadioButtonAutoHeight(GRadioButton button)
        {
            GRichTextBox box = new GRichTextBox();
            box.Left = this.Width * 10;
            box.Size = new System.Drawing.Size(button.Width - PublicUtils.CommonFunction.Scale(25), 500);
            box.Font = button.Font;
            box.Parent = button.Parent;

            // A trailing CR or LF would count as an extra line, so the text is trimmed in that
            // case.
            if (button.Text.EndsWith("\r") || button.Text.EndsWith("\n"))
            {
                box.Text = button.Text.Trim();
            }
            else
            {
                box.Text = button.Text;
            }

            button.AutoSize = false;

            button.WordWrap = true;
            Size lineSize = TextRenderer.MeasureText("testtextWWHHII", button.Font);


            button.Height = box.LineCount * lineSize.Height;

        }

        /// <summary>
        /// Creates one question radio button below baseControl: 31 scaled pixels under the heading,
        /// 18 under a previous answer, 372 wide. Coupon items start checked and are remembered in
        /// chkCoupon; with several coupon items the last one wins.
        /// </summary>
        private GRadioButton CreateQuestionItem(GControl baseControl, QuestionItem item)
        {
            int space;
            if (baseControl == lblAskUninstall)
            {
                space = PublicUtils.CommonFunction.Scale(31);
            }
            else
            {
                space = PublicUtils.CommonFunction.Scale(18);
            }

            GRadioButton gRadioButton = new GRadioButton();
            gRadioButton.Parent = this.wPageQuestion;
            gRadioButton.ContentLayout = ContentAlignment.TopLeft;
            gRadioButton.SkinName = "RadioButton";
            gRadioButton.Location = new System.Drawing.Point(lblAskUninstall.Left + PublicUtils.CommonFunction.Scale(4), baseControl.Bottom + space);
            try
            {
                // If a font for the configured language cannot be created, the button falls back
                // to Tahoma at the same size.
                gRadioButton.Font = new Font(PublicUtils.CommonFunction.GetFontName(PublicUtils.AppConsts.Language3), 11f, FontStyle.Regular);
            }
            catch
            {
                gRadioButton.Font = new Font("Tahoma", 11f, FontStyle.Regular);
            }
            gRadioButton.ForeColor = System.Drawing.Color.FromArgb(183, 0, 0, 0);
            gRadioButton.Text = item.Title;
            gRadioButton.Checked = item.ButtonType == "coupon";
            gRadioButton.AutoSize = false;
            gRadioButton.Width = PublicUtils.CommonFunction.Scale(372);
            gRadioButton.Tag = item;
            if (gRadioButton.Checked)
            {
                this.chkCoupon = gRadioButton;
            }

            this.SetRadioButtonAutoHeight(gRadioButton);

            // Removing the handler before adding it guarantees a single subscription.
            gRadioButton.Click -= btnQuestionItem_Click;
            gRadioButton.Click += btnQuestionItem_Click;

            return gRadioButton;
        }

        /// <summary>
        /// Creates one category button in pnlLeft: the first one at (16, 40), each later one 16
        /// below the previous (scaled). A Name of "0" marks the "all" button and gets the
        /// "INF_UNINS_All_App" text.
        /// </summary>
        private GButton CreateProductKindButton(GControl baseControl, AppKindItem item)
        {
            GButton button = new GButton();
            button.Parent = this.pnlLeft;
            button.BackgroundSkin = "btnKind";

            try
            {
                button.Font = new Font(PublicUtils.CommonFunction.GetFontName(PublicUtils.AppConsts.Language3), 11f, FontStyle.Regular);
            }
            catch
            {
                button.Font = new Font("Tahoma", 11f, FontStyle.Regular);
            }
            button.Text = item.Name == "0" ? ML.GetText("INF_UNINS_All_App") : item.Name;
            button.AutoCheck = true;


            if (baseControl == null)
            {
                button.Location = new Point(PublicUtils.CommonFunction.Scale(16), PublicUtils.CommonFunction.Scale(40));
            }
            else
            {
                button.Location = new Point(baseControl.Left, baseControl.Bottom + PublicUtils.CommonFunction.Scale(16));
            }

            button.Size = new Size(PublicUtils.CommonFunction.Scale(104), PublicUtils.CommonFunction.Scale(32));
            button.Tag = item;
            button.Click += (sender, e) =>
            {
                ClickTypeButton(sender);
            };

            return button;

        }

        /// <summary>
        /// Selects a category and rebuilds listView2. The "0" category collects products from every
        /// category. A named category stops after its first matching entry, so only the first
        /// category with that name is shown. BeginUpdate/EndUpdate in finally keeps the list from
        /// repainting per item, even if building fails.
        /// </summary>
        private void ClickTypeButton(object sender)
        {
            var item = (AppKindItem)(sender as GControl).Tag;
            // Set before the items are built, because each AppPhotoItem receives the product kind
            // derived from it.
            this.clickUrlSource = item.Key;
            (sender as GButton).Checked = true;
            this.listView2.BeginUpdate();
            try
            {
                this.listView2.Items.Clear();
                foreach (var kindItem in this.serverConfig.AppKindList)
                {
                    if (kindItem.Name == item.Name || item.Name == "0")
                    {
                        foreach (var product in kindItem.AppList)
                        {
                            if (string.IsNullOrEmpty(product.Description)) continue;
                            var photoItem = new AppPhotoItem(product, this.serverConfig, PublicUtils.AppConsts.GetProductKind(this.clickUrlSource));
                            this.listView2.Items.Add(photoItem);
                        }
                        if (kindItem.Name == item.Name)
                        {
                            break;
                        }
                    }
                }
            }
            finally
            {
                this.listView2.EndUpdate();
            }
        }

        /// <summary>
        /// Counts the products ClickTypeButton would list for this category, using the same skip
        /// rule and early break. Example: categories A (3 products, one without description) and B
        /// (2) give 4 for "0" and 2 for A.
        /// </summary>
        private int GetProductCountByKind(AppKindItem kind)
        {
            int result = 0;
            foreach (var item in this.serverConfig.AppKindList)
            {
                if (item.Name == kind.Name || kind.Name == "0")
                {
                    foreach (var product in item.AppList)
                    {
                        if (string.IsNullOrEmpty(product.Description)) continue;
                        var photoItem = new AppPhotoItem(product, this.serverConfig, PublicUtils.AppConsts.GetProductKind(this.clickUrlSource));
                        result++;
                    }
                    if (item.Name == kind.Name)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Re-lays out the answers after a click. The heading moves right of ImageHint, and each
        /// answer is stacked under the previous one. When the clicked answer is a "submit" or
        /// "feedback" item, the reason box is inserted right under it and later answers move down.
        /// The box is hidden for every other answer.
        /// </summary>
        private void SortQuestionItems(GRadioButton clickButton)
        {
            GControl baseControl = lblAskUninstall;

            this.lblAskUninstall.Left = this.ImageHint.Bounds.Right + PublicUtils.CommonFunction.Scale(28);

            QuestionItem item;

            bool showTextBox = false;
            for (int i = 0; i < questionItemList.Count; i++)
            {
                int space = (baseControl == lblAskUninstall) ? PublicUtils.CommonFunction.Scale(31) : PublicUtils.CommonFunction.Scale(18);

                this.questionItemList[i].Location = new System.Drawing.Point(lblAskUninstall.Left + PublicUtils.CommonFunction.Scale(4), baseControl.Bottom + space);
                item = (QuestionItem)questionItemList[i].Tag;
                baseControl = questionItemList[i];

                if (clickButton == questionItemList[i])
                {
                    if (item.ButtonType == "submit" || item.ButtonType == "feedback")
                    {
                        showTextBox = true;

                        // The item's own TextHint is the placeholder when present, otherwise the
                        // "INF_UNINS_Tell_Problem" text.
                        this.textBoxReason.PlaceHolderText = string.IsNullOrEmpty(item.TextHint) ? ML.GetText("INF_UNINS_Tell_Problem") : item.TextHint;
                        this.textBoxReason.Location = new Point(lblAskUninstall.Left + PublicUtils.CommonFunction.Scale(30), baseControl.Bottom + PublicUtils.CommonFunction.Scale(12));
                        // The box is cleared and focused only when it can take focus, so earlier
                        // text stays when it cannot.
                        if (this.textBoxReason.CanFocus)
                        {
                            this.textBoxReason.Clear();
                            this.textBoxReason.Focus();

                        }
                        baseControl = this.textBoxReason;
                    }
                }
            }
            this.textBoxReason.Visible = showTextBox;

        }

        /// <summary>
        /// 设置问题的提示信息
        /// </summary>
        private void AdjustAnswerUI()
        {
            // The banner title is always copied but shown only with server config. The hint button
            // is shown only when both ButtonName and ButtonType are non-blank, so both must be
            // non-null here.
            this.lblHint.Text = currentQuestionItem.BannerTitle;
            this.lblHint.Visible = this.configDownloaded;
            this.btnHint.Visible = !string.IsNullOrEmpty(currentQuestionItem.ButtonName.Trim()) && !string.IsNullOrEmpty(currentQuestionItem.ButtonType.Trim());

            if (this.btnHint.Visible)
            {
                this.btnHint.Text = currentQuestionItem.ButtonName;
            }
            this.SetQuestionHintVCenter();
        }



        /// <summary>
        /// CheckUpdate
        /// </summary>
        /// <param name="productId"></param>
        private void CheckUpdate(string productId)
        {
            // Same call as the parameterless CheckUpdate; productId is not used.
            PublicUtils.UpgradeHelper.RunProductUpdate(PublicUtils.AppConsts.PID.ToString(), PublicUtils.AppConsts.AppVer, PublicUtils.AppConsts.Brand, PublicUtils.AppConsts.ShortProductName, "", "", this.Handle, "win_x64", "");
        }

        /// <summary>
        /// Draws the progress fill by widening an image over the bar: width = bar.Width * value /
        /// 100 + 3, so value is treated as a percentage. Example: a 256-wide bar at 50 gives 131.
        /// Values below 3 change nothing, which leaves the image as it was.
        /// </summary>
        private void UpdateRoundProgress(GImage img, GProgressBar bar, int value)
        {
            if (value < 3) return;

            img.Visible = true;
            img.Location = bar.Location;
            img.BringToFront();
            img.Width = bar.Width * value / 100 + 3;

        }

        #region
        /// <summary>
        /// Handles every answer click, real or simulated. It records the chosen text and item,
        /// swaps the banner image only when the URL changed, re-lays out the answers and hint, and
        /// enables Continue. Coupon and upgrade answers also send a "PopUp_FeedbackClick" record.
        /// </summary>
        private void btnQuestionItem_Click(object sender, EventArgs e)
        {
            this.currentQuestionText = (sender as GRadioButton).Text;

            this.currentQuestionItem = (QuestionItem)(sender as GRadioButton).Tag;

            // ImageHint.Tag keeps the banner URL last shown, so clicking answers that share a
            // banner does not reload the image.
            if (string.IsNullOrEmpty((string)ImageHint.Tag) || !ImageHint.Tag.ToString().Equals(currentQuestionItem.BannerUrl))
            {
                // A banner that does not start with "HTTP" (any case, so https too) is a skin
                // name, and an empty one selects the default skin. Web banners are loaded from the
                // file QueryImageFile returns when it exists, otherwise from the URL itself. Any
                // load error falls back to the default skin.
                if (!currentQuestionItem.BannerUrl.ToUpper().StartsWith("HTTP"))
                {
                    if (string.IsNullOrEmpty(currentQuestionItem.BannerUrl))
                    {
                        this.ImageHint.SkinName = this.imgQuestionDefaultLeftPic;
                    }
                    else
                    {
                        this.ImageHint.SkinName = this.currentQuestionItem.BannerUrl;
                    }


                }
                else
                {
                    var filePath = this.serverConfig.QueryImageFile(currentQuestionItem.BannerUrl);
                    try
                    {
                        if (File.Exists(filePath))
                        {
                            ImageHint.Load(filePath);
                            // Clearing SkinName after loading a file keeps a previously set skin
                            // from taking over the loaded picture.
                            ImageHint.SkinName = "";
                        }
                        else
                        {
                            ImageHint.Load(currentQuestionItem.BannerUrl);
                        }
                    }

                    catch
                    {
                        ImageHint.SkinName = this.imgQuestionDefaultLeftPic;
                    }


                }
                ImageHint.Tag = currentQuestionItem.BannerUrl;

            }

            this.SortQuestionItems(sender as GRadioButton);
            this.AdjustAnswerUI();
            this.btnContinue.Enabled = true;

            if ((currentQuestionItem.ButtonType == "coupon") || (currentQuestionItem.ButtonType == "upgrade"))
            {
                var jsonData = new JObject();
                jsonData["MsgCode"] = currentQuestionItem.Value.ToString();
                jsonData["MsgDetail"] = "";
                jsonData["isoption"] = "1";
                jsonData["source"] = upgradePath;
                jsonData["RetainActionName"] = currentQuestionItem.ButtonType;
                var text = jsonData.ToString().Replace("\r\n", "");

                UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "PopUp_FeedbackClick", text, 0);
            }
        }

        /// <summary>
        /// Sends a "RetainClick" record for the current answer before the button acts, so each
        /// button type, including types with no action, is counted.
        /// </summary>
        private void btnHint_Click(object sender, EventArgs e)
        {
            var jsonData = new JObject();
            jsonData["MsgCode"] = currentQuestionItem.Value.ToString();
            jsonData["MsgDetail"] = "";
            jsonData["isoption"] = "1";
            jsonData["source"] = upgradePath;
            jsonData["RetainActionName"] = currentQuestionItem.ButtonType;
            var text = jsonData.ToString().Replace("\r\n", "");
            UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "RetainClick", text,
                0);

            string url;

            // Coupon and feedback buttons open a page, and an upgrade button opens the upgrade page
            // and asks the update program for a check. Other button types only report the click.
            switch (currentQuestionItem.ButtonType)
            {
                case "coupon":
                    url = "http://go.example/go.php?pid={0}&m=ck&num=52";
                    PublicUtils.CommonFunction.OpenUrl(string.Format(url, PublicUtils.AppConsts.PID), false);
                    break;
                case "feedback":
                    url = "http://go.example/go.php?pid={0}&m=do";
                    PublicUtils.CommonFunction.OpenUrl(string.Format(url, PublicUtils.AppConsts.PID), false);
                    break;
                case "upgrade":
                    this.ShowUpgradePage();
                    this.CheckUpdate();
                    break;
            }
        }

        /// <summary>
        /// Polled every second. Branch order matters: a finished run with a full bar is final
        /// (record and stop); a finished failed run shows the failure view at once; otherwise the
        /// bar is animated. For a failure, UninstallFinished fills the bar, so the next tick takes
        /// the first branch and stops the timer.
        /// </summary>
        private void fakeProcessTimer_Tick(object sender, EventArgs e)
        {
            if (uninstallFinished && fakeProcessTimer.Enabled && ProgressBar.Value == ProgressBar.Maximum)
            {
                UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "UninstallCompleted", "", 0);
                fakeProcessTimer.Stop();


            }
            else if (uninstallFinished && !uninstallSuccess)
            {
                this.UninstallFinished();
                this.InitUninstallFailUI();
            }
            else
            {
                // First tick: the start time is stamped and the bar begins at 1.
                if (startUninstallTime == DateTime.MinValue)
                {
                    startUninstallTime = DateTime.Now;
                    ProgressBar.Value = 1;

                    this.UpdateRoundProgress(ImageProgress, ProgressBar, 1);
                }

                var seconds = (int)(DateTime.Now - startUninstallTime).TotalSeconds;

                // During the first 30 seconds each tick adds 3 while the bar is below Maximum - 3.
                // With a Maximum of 100 this gives 4 after the first tick and about 91 after 30.
                // After that the bar waits until uninstallFinished is true, even when the
                // uninstaller ended earlier.
                if (seconds < minShowUninstallTimeLen)
                {
                    lblRemainTime.Text = string.Format(ML.GetText("INF_UNINS_Left_Time"), (minShowUninstallTimeLen - seconds));
                    if (ProgressBar.Value < ProgressBar.Maximum - 3)
                    {
                        ProgressBar.Value += 3;
                        this.UpdateRoundProgress(ImageProgress, ProgressBar, ProgressBar.Value + 3);
                    }
                }
                else if (uninstallFinished)
                {
                    UninstallFinished();
                    if (!uninstallSuccess)
                    {
                        this.InitUninstallFailUI();
                    }
                    else
                    {
                        this.SetUninstallUIVCenter();
                    }
                }
            }
        }

        /// <summary>
        /// Opens AppConsts.UninstallJumpUrl; this is the only OpenUrl call here that passes true as
        /// the second argument.
        /// </summary>
        private static void OpenUninstallPage()
        {
            PublicUtils.CommonFunction.OpenUrl(PublicUtils.AppConsts.UninstallJumpUrl, true);
        }

        /// <summary>
        /// Fills the bar and pumps pending messages so the full bar is painted before the finished
        /// panel is docked over the progress. The more-product link and button are shown and
        /// enabled only with server config, and the link colour follows.
        /// </summary>
        private void UninstallFinished()
        {
            ProgressBar.Value = ProgressBar.Maximum;
            this.UpdateRoundProgress(ImageProgress, ProgressBar, ProgressBar.Maximum);
            btnClose.Enabled = true;
            Application.DoEvents();
            PnlUninstalled.Dock = DockStyle.Fill;
            PnlUninstalled.Visible = true;
            lblMoreProduct.Visible
                = btnMoreProduct.Visible
                = btnMoreProduct.Enabled = this.configDownloaded;

            this.lblThankFeedback.Visible = this.lblRemainTime.Visible = this.ProgressBar.Visible = this.ImageProgress.Visible = false;

            this.lblMoreProduct.ForeColor = this.configDownloaded ? this.normalColor : this.disableColor;
        }

        #endregion

        /// <summary>
        /// Every page, panel and most labels call this on mouse down, so the borderless form can be
        /// dragged from almost anywhere.
        /// </summary>
        private void UninstallForm_MouseDown(object sender, MouseEventArgs e)
        {
            PublicUtils.CommonFunction.MoveForm((sender as GControl).ContainerHandle);
        }

        /// <summary>
        /// Also reached through the Escape key, since the constructor makes btnCancel the form's
        /// CancelButton. With no answer chosen it closes without a record. Otherwise it sends
        /// "UninstallCancel" with the answer, and the typed text only when the reason box is
        /// visible; isoption is "1" only for upgrade answers.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (currentQuestionItem.Equals(default(QuestionItem)))
            {
                this.Close();
                return;
            }

            this.currentQuestionText = this.textBoxReason.Text.Trim();

            var retainActionName = currentQuestionItem.ButtonType;

            var isOption = currentQuestionItem.ButtonType == "upgrade" ? "1" : "0";

            var jsonData = new JObject();
            jsonData["MsgCode"] = currentQuestionItem.Value.ToString();
            jsonData["MsgDetail"] = string.IsNullOrEmpty(this.currentQuestionText) || !this.textBoxReason.Visible ? "" : this.currentQuestionText;
            jsonData["isoption"] = isOption;
            jsonData["source"] = upgradePath;
            jsonData["RetainActionName"] = retainActionName;
            var text = jsonData.ToString().Replace("\r\n", "");
            UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "UninstallCancel", text, 0);
            this.Close();
        }

        /// <summary>
        /// Reachable only after an answer click, since btnContinue starts disabled. It reports
        /// "UninstallContinue" the same way btnCancel_Click reports a cancel, then asks for
        /// confirmation through QuestionForm.
        /// </summary>
        private void btnContinue_Click(object sender, EventArgs e)
        {
            this.currentQuestionText = this.textBoxReason.Text.Trim();

            var retainActionName = currentQuestionItem.ButtonType;

            var isOption = currentQuestionItem.ButtonType == "upgrade" ? "1" : "0";

            var jsonData = new JObject();
            jsonData["MsgCode"] = currentQuestionItem.Value.ToString();
            jsonData["MsgDetail"] = string.IsNullOrEmpty(this.currentQuestionText) || !this.textBoxReason.Visible ? "" : this.currentQuestionText;
            jsonData["isoption"] = isOption;
            jsonData["source"] = upgradePath;
            jsonData["RetainActionName"] = retainActionName;
            var text = jsonData.ToString().Replace("\r\n", "");
            UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "UninstallContinue", text, 0);


            var result = QuestionForm.ShowIt(this);

            switch (result)
            {
                case QuestionForm.RemoveOp.None:
                    break;
                case QuestionForm.RemoveOp.Remove:
                // Remove and Delete are handled alike here. The uninstall page is laid out before
                // the uninstaller and timer start, and only then shown. None and Cancel leave the
                // user on the question page.
                case QuestionForm.RemoveOp.Delete:
                    this.InitUninstallPage();
                    this.StartUninstallProcess();
                    this.WizardControl.ActivePage = wPageUninstall;
                    break;
                case QuestionForm.RemoveOp.Cancel:
                    break;
            }
        }

        /// <summary>
        /// Shared by lblMoreProduct, btnMoreProduct and btnSubscribe; btnSubscribe is the only one
        /// with a Tag. Clicks on the greyed-out label are ignored. An entered address is reported
        /// only when non-empty; for btnSubscribe it must pass the mail check (or, for CHS, the mail
        /// or mobile check), otherwise the click does nothing.
        /// </summary>
        private void lblMoreProduct_Click(object sender, EventArgs e)
        {
            if ((sender as GControl).Name == "lblMoreProduct" && (sender as GControl).ForeColor == this.disableColor)
            {
                return;
            }

            var emailValue = this.editMail.Text.Trim();

            if (emailValue.Length > 0)
            {

                var jsonData = new JObject();
                if ((sender as GControl).Tag != null)
                {
                    jsonData["ButtonClick"] = "Subscribe";
                    jsonData["email"] = emailValue;

                    if (PublicUtils.AppConsts.Language3 == "CHS")
                    {
                        if (!PublicUtils.CommonFunction.CheckMailRule(emailValue) && !PublicUtils.CommonFunction.CheckMobileRule(emailValue))
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (!PublicUtils.CommonFunction.CheckMailRule(emailValue))
                            return;
                    }
                }
                else
                {
                    jsonData["ButtonClick"] = "Click_more";
                }
                var text = jsonData.ToString().Replace("\r\n", "");
                UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "UninstallCompleted", text, 0);

            }


            // && binds tighter than ||. The form closes when btnSubscribe is clicked after a
            // failed uninstall, or whenever there is no server config. Every other click opens the
            // recommend page.
            if (!this.uninstallSuccess && (sender as GControl).Tag != null || !this.configDownloaded)
            {
                this.Close();
            }
            else
            {
                this.InitRecommendPage();
                this.WizardControl.ActivePage = wPageRecommend;
            }





        }

        /// <summary>
        /// Reports "Click_exit" before closing. "pagesource" is added only when the clicked control
        /// carries a Tag, so otherwise the record is an empty JSON object.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            var jsonData = new JObject();

            if ((sender as GControl).Tag != null)
            {
                jsonData["pagesource"] = "moreproducts";
            }

            var text = jsonData.ToString().Replace("\r\n", "");
            UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "Click_exit", text, 0);

            this.Close();
        }

        private void editMail_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Validates on leaving the box using the same rules as lblMoreProduct_Click. An empty box
        /// returns without touching lblErrorMail, so an earlier error stays visible.
        /// </summary>
        private void editMail_Leave(object sender, EventArgs e)
        {
            var emailValue = this.editMail.Text.Trim();

            if (emailValue.Length == 0)
                return;


            var checkMailPass = true;
            if (PublicUtils.AppConsts.Language3 == "CHS")
            {
                if (!PublicUtils.CommonFunction.CheckMailRule(emailValue) && !PublicUtils.CommonFunction.CheckMobileRule(emailValue))
                {
                    checkMailPass = false;
                }
            }
            else
            {
                if (!PublicUtils.CommonFunction.CheckMailRule(emailValue))
                    checkMailPass = false;
            }

            this.lblErrorMail.Visible = !checkMailPass;
        }

        private void wPageQuestion_Paint(object sender, SkinPaintEventArgs e)
        {
        }

        /// <summary>
        /// Disposes the components container when present, then lets the base form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the five wizard pages and their controls in 96-DPI pixels, scaled by
        /// AutoScaleMode.Dpi. The form is borderless, top-most and centred. The designer's active
        /// page (wPageUninstall) is replaced by the loading page in the constructor, and
        /// placeholder texts are overwritten by UpdateLanguages.
        /// </summary>
        private void InitializeComponent()
        {
            WizardControl = new WUL.Ctrls.GWizardControl();
            wPageQuestion = new WUL.Ctrls.GWizardPage();
            ImageHint = new WUL.Ctrls.GImage();
            btnHint = new WUL.Ctrls.GButton();
            lblHint = new WUL.Ctrls.GLabel();
            lblAskUninstall = new WUL.Ctrls.GLabel();
            textBoxReason = new WUL.Ctrls.GTextBox();
            btnContinue = new WUL.Ctrls.GButton();
            btnCancel = new WUL.Ctrls.GButton();
            wPageUninstall = new WUL.Ctrls.GWizardPage();
            pnlUninstallingRight = new WUL.Ctrls.GPanel();
            btnClose3 = new WUL.Ctrls.GButton();
            PnlUninstalling = new WUL.Ctrls.GPanel();
            lblThankFeedback = new WUL.Ctrls.GLabel();
            lblRemainTime = new WUL.Ctrls.GLabel();
            PnlUninstalled = new WUL.Ctrls.GPanel();
            lblSubscribe = new WUL.Ctrls.GLabel();
            lblUninstallFinished = new WUL.Ctrls.GLabel();
            editMail = new WUL.Ctrls.GTextBox();
            btnSubscribe = new WUL.Ctrls.GButton();
            lblErrorMail = new WUL.Ctrls.GLabel();
            ProgressBar = new WUL.Ctrls.GProgressBar();
            ImageProgress = new WUL.Ctrls.GImage();
            btnMoreProduct = new WUL.Ctrls.GButton();
            lblMoreApps = new WUL.Ctrls.GLabel();
            listView = new WUL.Ctrls.GPhotoListView();
            lblMoreProduct = new WUL.Ctrls.GLabel();
            wPageRecommend = new WUL.Ctrls.GWizardPage();
            PanelBK = new WUL.Ctrls.GPanel();
            btnClose = new WUL.Ctrls.GButton();
            listView2 = new WUL.Ctrls.GPhotoListView();
            lblMoreApps2 = new WUL.Ctrls.GLabel();
            pnlLeft = new WUL.Ctrls.GPanel();
            ImageCompany = new WUL.Ctrls.GImage();
            wPageUpgrade = new WUL.Ctrls.GWizardPage();
            ImageInstallFinished = new WUL.Ctrls.GImage();
            btnClose2 = new WUL.Ctrls.GButton();
            ImageLogo = new WUL.Ctrls.GImage();
            btnCancelUpgrade = new WUL.Ctrls.GButton();
            ProgressBarDownload = new WUL.Ctrls.GProgressBar();
            lblProgress = new WUL.Ctrls.GLabel();
            lblMessage = new WUL.Ctrls.GLabel();
            ImageShow = new WUL.Ctrls.GImage();
            ImageProgress2 = new WUL.Ctrls.GImage();
            wPageLoading = new WUL.Ctrls.GWizardPage();
            ImageLoading = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)WizardControl).BeginInit();
            WizardControl.SuspendLayout();
            wPageQuestion.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ImageHint).BeginInit();
            wPageUninstall.SuspendLayout();
            pnlUninstallingRight.SuspendLayout();
            PnlUninstalling.SuspendLayout();
            PnlUninstalled.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ImageProgress).BeginInit();
            wPageRecommend.SuspendLayout();
            pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ImageCompany).BeginInit();
            wPageUpgrade.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ImageInstallFinished).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ImageLogo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ImageShow).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ImageProgress2).BeginInit();
            wPageLoading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ImageLoading).BeginInit();
            SuspendLayout();
            WizardControl.ActivePage = wPageUninstall;
            WizardControl.Dock = DockStyle.Fill;
            WizardControl.Location = new Point(0, 0);
            WizardControl.Name = "WizardControl";
            WizardControl.Pages.Add(wPageQuestion);
            WizardControl.Pages.Add(wPageUninstall);
            WizardControl.Pages.Add(wPageRecommend);
            WizardControl.Pages.Add(wPageUpgrade);
            WizardControl.Pages.Add(wPageLoading);
            WizardControl.Size = new Size(720, 480);
            WizardControl.TabStop = true;
            wPageQuestion.GControls.Add(ImageHint);
            wPageQuestion.GControls.Add(btnHint);
            wPageQuestion.GControls.Add(lblHint);
            wPageQuestion.GControls.Add(lblAskUninstall);
            wPageQuestion.GControls.Add(textBoxReason);
            wPageQuestion.GControls.Add(btnContinue);
            wPageQuestion.GControls.Add(btnCancel);
            wPageQuestion.Location = new Point(0, 0);
            wPageQuestion.Name = "wPageQuestion";
            wPageQuestion.Size = new Size(720, 480);
            wPageQuestion.TabStop = false;
            wPageQuestion.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            wPageQuestion.Paint += new WUL.Forms.SkinPaintEventHandler(wPageQuestion_Paint);
            ImageHint.Location = new Point(0, 0);
            ImageHint.Name = "ImageHint";
            ImageHint.Size = new Size(272, 480);
            ImageHint.SizeMode = PictureBoxSizeMode.StretchImage;
            ImageHint.SkinName = "imgQuestionDefault";
            ImageHint.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            btnHint.BackgroundSkin = "ButtonBlue";
            btnHint.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnHint.ForeColor = Color.Black;
            btnHint.Location = new Point(64, 173);
            btnHint.Name = "btnHint";
            btnHint.Size = new Size(144, 40);
            btnHint.Text = "gButton1";
            btnHint.Visible = false;
            btnHint.Click += new EventHandler(btnHint_Click);
            lblHint.AutoEllipsis = true;
            lblHint.AutoHeight = true;
            lblHint.Font = new Font("Tahoma", 15F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblHint.ForeColor = Color.White;
            lblHint.Location = new Point(24, 64);
            lblHint.MaximumSize = new Size(0, 120);
            lblHint.Name = "lblHint";
            lblHint.Size = new Size(224, 102);
            lblHint.Text = "1111111111111112222222222222222222222223333333333333334444444444444444455555555555555555";
            lblHint.TextAlign = ContentAlignment.TopCenter;
            lblHint.Visible = false;
            lblHint.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            lblAskUninstall.AutoHeight = true;
            lblAskUninstall.Font = new Font("Tahoma", 15F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblAskUninstall.Location = new Point(300, 48);
            lblAskUninstall.Name = "lblAskUninstall";
            lblAskUninstall.Size = new Size(404, 48);
            lblAskUninstall.Text = "Can you tell me why you want to uninstall? Can you tell me why you want to uninstall?";
            lblAskUninstall.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            textBoxReason.AutoSize = false;
            textBoxReason.BackColor = Color.Transparent;
            textBoxReason.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            textBoxReason.Location = new Point(304, 185);
            textBoxReason.MaxLength = 1024;
            textBoxReason.Multiline = true;
            textBoxReason.Name = "textBoxReason";
            textBoxReason.Padding = new Padding(6, 0, 0, 0);
            textBoxReason.ScrollBars = RichTextBoxScrollBars.Vertical;
            textBoxReason.Size = new Size(366, 52);
            textBoxReason.TabStop = true;
            textBoxReason.Visible = false;
            btnContinue.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnContinue.BackgroundSkin = "btnContinue";
            btnContinue.Enabled = false;
            btnContinue.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnContinue.Location = new Point(468, 419);
            btnContinue.Name = "btnContinue";
            btnContinue.Size = new Size(120, 40);
            btnContinue.Text = "Continue";
            btnContinue.Click += new EventHandler(btnContinue_Click);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.BackgroundSkin = "btnCancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnCancel.Location = new Point(594, 419);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(120, 40);
            btnCancel.Text = "Cancel";
            btnCancel.Click += new EventHandler(btnCancel_Click);
            wPageUninstall.GControls.Add(pnlUninstallingRight);
            wPageUninstall.GControls.Add(PnlUninstalling);
            wPageUninstall.GControls.Add(btnMoreProduct);
            wPageUninstall.GControls.Add(lblMoreApps);
            wPageUninstall.GControls.Add(listView);
            wPageUninstall.GControls.Add(lblMoreProduct);
            wPageUninstall.Location = new Point(0, 0);
            wPageUninstall.Name = "wPageUninstall";
            wPageUninstall.Size = new Size(720, 480);
            wPageUninstall.TabStop = false;
            wPageUninstall.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            pnlUninstallingRight.BackColor = Color.Transparent;
            pnlUninstallingRight.BackgroundSkin = "pnlRight";
            pnlUninstallingRight.Dock = DockStyle.Fill;
            pnlUninstallingRight.GControls.Add(btnClose3);
            pnlUninstallingRight.Location = new Point(320, 0);
            pnlUninstallingRight.Name = "pnlUninstallingRight";
            pnlUninstallingRight.Size = new Size(400, 480);
            pnlUninstallingRight.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            btnClose3.BackgroundSkin = "btnSysClose";
            btnClose3.Enabled = false;
            btnClose3.Location = new Point(357, 8);
            btnClose3.Name = "btnClose3";
            btnClose3.Size = new Size(32, 32);
            PnlUninstalling.Dock = DockStyle.Left;
            PnlUninstalling.GControls.Add(lblThankFeedback);
            PnlUninstalling.GControls.Add(lblRemainTime);
            PnlUninstalling.GControls.Add(PnlUninstalled);
            PnlUninstalling.GControls.Add(ProgressBar);
            PnlUninstalling.GControls.Add(ImageProgress);
            PnlUninstalling.Location = new Point(0, 0);
            PnlUninstalling.Name = "PnlUninstalling";
            PnlUninstalling.Size = new Size(320, 480);
            PnlUninstalling.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            lblThankFeedback.AutoHeight = true;
            lblThankFeedback.Font = new Font("Tahoma", 15F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblThankFeedback.Location = new Point(36, 151);
            lblThankFeedback.Name = "lblThankFeedback";
            lblThankFeedback.Size = new Size(256, 24);
            lblThankFeedback.Tag = "base";
            lblThankFeedback.Text = "Thanks for your feedback!";
            lblThankFeedback.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            lblRemainTime.AutoHeight = true;
            lblRemainTime.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblRemainTime.Location = new Point(38, 197);
            lblRemainTime.Name = "lblRemainTime";
            lblRemainTime.Size = new Size(256, 18);
            lblRemainTime.Text = "About 30 seconds";
            lblRemainTime.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            PnlUninstalled.GControls.Add(lblSubscribe);
            PnlUninstalled.GControls.Add(lblUninstallFinished);
            PnlUninstalled.GControls.Add(editMail);
            PnlUninstalled.GControls.Add(btnSubscribe);
            PnlUninstalled.GControls.Add(lblErrorMail);
            PnlUninstalled.Location = new Point(0, 170);
            PnlUninstalled.Name = "PnlUninstalled";
            PnlUninstalled.Size = new Size(320, 480);
            PnlUninstalled.Visible = false;
            PnlUninstalled.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            lblSubscribe.AutoHeight = true;
            lblSubscribe.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblSubscribe.Location = new Point(38, 183);
            lblSubscribe.Name = "lblSubscribe";
            lblSubscribe.Size = new Size(256, 36);
            lblSubscribe.Text = "Enter your email to get the latest news";
            lblSubscribe.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            lblUninstallFinished.AutoHeight = true;
            lblUninstallFinished.Font = new Font("Tahoma", 15F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblUninstallFinished.Location = new Point(36, 151);
            lblUninstallFinished.Name = "lblUninstallFinished";
            lblUninstallFinished.Size = new Size(256, 24);
            lblUninstallFinished.Tag = "base";
            lblUninstallFinished.Text = "Successfully uninstalled.";
            lblUninstallFinished.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            editMail.AutoSize = false;
            editMail.BackColor = Color.Transparent;
            editMail.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            editMail.Location = new Point(40, 218);
            editMail.Name = "editMail";
            editMail.Padding = new Padding(8, 4, 0, 0);
            editMail.Size = new Size(256, 34);
            editMail.TabStop = true;
            editMail.TextChanged += new EventHandler(editMail_TextChanged);
            editMail.Leave += new EventHandler(editMail_Leave);
            btnSubscribe.BackgroundSkin = "btnCancel";
            btnSubscribe.Font = new Font("Tahoma", 11F);
            btnSubscribe.Location = new Point(40, 262);
            btnSubscribe.Name = "btnSubscribe";
            btnSubscribe.Size = new Size(104, 40);
            btnSubscribe.Tag = "Subscribe";
            btnSubscribe.Text = "Subscribe";
            btnSubscribe.Click += new EventHandler(lblMoreProduct_Click);
            lblErrorMail.AutoHeight = true;
            lblErrorMail.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblErrorMail.ForeColor = Color.FromArgb(234, 91, 51);
            lblErrorMail.Location = new Point(40, 258);
            lblErrorMail.Name = "lblErrorMail";
            lblErrorMail.Size = new Size(256, 14);
            lblErrorMail.Text = "Enter your email to get the latest news";
            ProgressBar.Location = new Point(40, 233);
            ProgressBar.Name = "ProgressBar";
            ProgressBar.ShowPercent = false;
            ProgressBar.Size = new Size(256, 8);
            ProgressBar.TabStop = false;
            ProgressBar.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            ImageProgress.Location = new Point(160, 221);
            ImageProgress.Name = "ImageProgress";
            ImageProgress.Size = new Size(50, 8);
            ImageProgress.SkinName = "imgprogress";
            btnMoreProduct.BackgroundSkin = "btnNext";
            btnMoreProduct.Cursor = Cursors.Hand;
            btnMoreProduct.Enabled = false;
            btnMoreProduct.Location = new Point(682, 444);
            btnMoreProduct.Name = "btnMoreProduct";
            btnMoreProduct.Size = new Size(24, 24);
            btnMoreProduct.Click += new EventHandler(lblMoreProduct_Click);
            lblMoreApps.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblMoreApps.Location = new Point(343, 16);
            lblMoreApps.Name = "lblMoreApps";
            lblMoreApps.Size = new Size(320, 52);
            lblMoreApps.Text = "More Apps You Might Like";
            lblMoreApps.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            listView.BackColor = Color.FromArgb(244, 244, 244);
            listView.BorderColor = Color.FromArgb(244, 244, 244);
            listView.BorderStyle = BorderStyle.None;
            listView.ForeColor = Color.FromArgb(177, 177, 177);
            listView.HideLabels = true;
            listView.IconSpacing = new Size(1, 1);
            listView.ImageSize = new Size(80, 80);
            listView.Location = new Point(321, 96);
            listView.Name = "listView";
            listView.OutlineColor = Color.Transparent;
            listView.Padding = new Padding(15, 0, 0, 0);
            listView.ScrollBarSize = new Size(8, 0);
            listView.SelectionMode = SelectionMode.None;
            listView.Size = new Size(400, 330);
            listView.TabStop = true;
            listView.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            lblMoreProduct.AutoSize = true;
            lblMoreProduct.Cursor = Cursors.Hand;
            lblMoreProduct.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblMoreProduct.ForeColor = Color.FromArgb(0, 123, 255);
            lblMoreProduct.Location = new Point(576, 446);
            lblMoreProduct.Name = "lblMoreProduct";
            lblMoreProduct.Size = new Size(103, 19);
            lblMoreProduct.Text = "More Product";
            lblMoreProduct.TextAlign = ContentAlignment.MiddleRight;
            lblMoreProduct.Click += new EventHandler(lblMoreProduct_Click);
            wPageRecommend.BackColor = Color.Transparent;
            wPageRecommend.GControls.Add(PanelBK);
            wPageRecommend.GControls.Add(btnClose);
            wPageRecommend.GControls.Add(listView2);
            wPageRecommend.GControls.Add(lblMoreApps2);
            wPageRecommend.GControls.Add(pnlLeft);
            wPageRecommend.Location = new Point(0, 0);
            wPageRecommend.Name = "wPageRecommend";
            wPageRecommend.Size = new Size(720, 480);
            wPageRecommend.TabStop = false;
            wPageRecommend.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            PanelBK.BackColor = Color.Transparent;
            PanelBK.BackgroundSkin = "pnlRight";
            PanelBK.Dock = DockStyle.Fill;
            PanelBK.Location = new Point(136, 0);
            PanelBK.Name = "PanelBK";
            PanelBK.Size = new Size(584, 480);
            PanelBK.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            btnClose.BackgroundSkin = "btnSysClose";
            btnClose.Location = new Point(678, 8);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(32, 32);
            btnClose.Click += new EventHandler(btnClose_Click);
            listView2.BackColor = Color.FromArgb(244, 244, 244);
            listView2.BorderColor = Color.FromArgb(244, 244, 244);
            listView2.BorderStyle = BorderStyle.None;
            listView2.FloatScrollBar = true;
            listView2.ForeColor = Color.FromArgb(177, 177, 177);
            listView2.FrameSelectionBorderColor = Color.FromArgb(192, 0, 0);
            listView2.FrameSelectionFillColor = Color.Fuchsia;
            listView2.HideLabels = true;
            listView2.HighlightBackColor = Color.Red;
            listView2.HighlightForeColor = SystemColors.Desktop;
            listView2.HighlightNoFocusBackColor = Color.Yellow;
            listView2.HighlightNoFocusForeColor = Color.Blue;
            listView2.IconSpacing = new Size(0, 0);
            listView2.ImageSize = new Size(80, 80);
            listView2.Location = new Point(136, 56);
            listView2.Margin = new Padding(0);
            listView2.Name = "listView2";
            listView2.OutlineColor = Color.Transparent;
            listView2.Padding = new Padding(12, 0, 0, 0);
            listView2.ScrollBarSize = new Size(8, 0);
            listView2.SelectionMode = SelectionMode.None;
            listView2.Size = new Size(584, 418);
            listView2.TabStop = true;
            listView2.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            lblMoreApps2.AutoSize = true;
            lblMoreApps2.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblMoreApps2.Location = new Point(160, 16);
            lblMoreApps2.Name = "lblMoreApps2";
            lblMoreApps2.Size = new Size(221, 19);
            lblMoreApps2.Text = "More Apps You Might Like";
            lblMoreApps2.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            pnlLeft.BackColor = Color.Transparent;
            pnlLeft.Dock = DockStyle.Left;
            pnlLeft.GControls.Add(ImageCompany);
            pnlLeft.Location = new Point(0, 0);
            pnlLeft.Name = "pnlLeft";
            pnlLeft.Size = new Size(136, 480);
            pnlLeft.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            ImageCompany.Anchor = AnchorStyles.Bottom;
            ImageCompany.Location = new Point(16, 391);
            ImageCompany.Name = "ImageCompany";
            ImageCompany.Size = new Size(104, 64);
            ImageCompany.SkinName = "imgCompany";
            ImageCompany.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            wPageUpgrade.GControls.Add(ImageInstallFinished);
            wPageUpgrade.GControls.Add(btnClose2);
            wPageUpgrade.GControls.Add(ImageLogo);
            wPageUpgrade.GControls.Add(btnCancelUpgrade);
            wPageUpgrade.GControls.Add(ProgressBarDownload);
            wPageUpgrade.GControls.Add(lblProgress);
            wPageUpgrade.GControls.Add(lblMessage);
            wPageUpgrade.GControls.Add(ImageShow);
            wPageUpgrade.GControls.Add(ImageProgress2);
            wPageUpgrade.Location = new Point(0, 0);
            wPageUpgrade.Name = "wPageUpgrade";
            wPageUpgrade.Size = new Size(720, 480);
            wPageUpgrade.TabStop = false;
            wPageUpgrade.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            ImageInstallFinished.Location = new Point(312, 108);
            ImageInstallFinished.Name = "ImageInstallFinished";
            ImageInstallFinished.Size = new Size(96, 96);
            ImageInstallFinished.SkinName = "imgUpgradeOK";
            ImageInstallFinished.Visible = false;
            ImageInstallFinished.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            btnClose2.BackgroundSkin = "btnSysClose";
            btnClose2.Enabled = false;
            btnClose2.Location = new Point(676, 8);
            btnClose2.Name = "btnClose2";
            btnClose2.Size = new Size(32, 32);
            btnClose2.Click += new EventHandler(btnClose2_Click);
            ImageLogo.Location = new Point(16, 16);
            ImageLogo.Name = "ImageLogo";
            ImageLogo.Size = new Size(109, 32);
            ImageLogo.SkinName = "imgLogo";
            ImageLogo.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            btnCancelUpgrade.BackgroundSkin = "btnCancel";
            btnCancelUpgrade.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnCancelUpgrade.Location = new Point(300, 384);
            btnCancelUpgrade.Name = "btnCancelUpgrade";
            btnCancelUpgrade.Size = new Size(120, 40);
            btnCancelUpgrade.Text = "取消";
            btnCancelUpgrade.Click += new EventHandler(btnCancelUpgrade_Click);
            ProgressBarDownload.Location = new Point(232, 352);
            ProgressBarDownload.Name = "ProgressBarDownload";
            ProgressBarDownload.ShowPercent = false;
            ProgressBarDownload.Size = new Size(256, 8);
            ProgressBarDownload.TabStop = false;
            ProgressBarDownload.Value = 50;
            ProgressBarDownload.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            lblProgress.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblProgress.Location = new Point(66, 316);
            lblProgress.Name = "lblProgress";
            lblProgress.Size = new Size(580, 20);
            lblProgress.Text = "0%";
            lblProgress.TextAlign = ContentAlignment.TopCenter;
            lblProgress.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            lblMessage.Font = new Font("Tahoma", 15F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblMessage.Location = new Point(66, 280);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(580, 28);
            lblMessage.Text = "升级中，请等待...";
            lblMessage.TextAlign = ContentAlignment.TopCenter;
            lblMessage.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            ImageShow.Location = new Point(264, 64);
            ImageShow.Name = "ImageShow";
            ImageShow.Size = new Size(192, 192);
            ImageShow.SkinName = "imgUpgrade";
            ImageShow.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            ImageProgress2.Location = new Point(232, 364);
            ImageProgress2.Name = "ImageProgress2";
            ImageProgress2.Size = new Size(50, 8);
            ImageProgress2.SkinName = "imgprogress";
            ImageProgress2.Visible = false;
            ImageProgress2.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            wPageLoading.GControls.Add(ImageLoading);
            wPageLoading.Location = new Point(0, 0);
            wPageLoading.Name = "wPageLoading";
            wPageLoading.Size = new Size(720, 480);
            wPageLoading.TabStop = false;
            wPageLoading.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            ImageLoading.Anchor = AnchorStyles.None;
            ImageLoading.Location = new Point(340, 220);
            ImageLoading.Name = "ImageLoading";
            ImageLoading.Size = new Size(40, 40);
            ImageLoading.SkinName = "imgLoading";
            ImageLoading.MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(720, 480);
            DoubleBuffered = true;
            Font = new Font("Tahoma", 8F);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            FullSkin = true;
            GControls.Add(WizardControl);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UninstallForm";
            SizeGripStyle = SizeGripStyle.Hide;
            SkinName = "SkinForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = " ";
            TopMost = true;
            MouseDown += new MouseEventHandler(UninstallForm_MouseDown);
            ((System.ComponentModel.ISupportInitialize)WizardControl).EndInit();
            WizardControl.ResumeLayout(false);
            wPageQuestion.ResumeLayout(false);
            wPageQuestion.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)ImageHint).EndInit();
            wPageUninstall.ResumeLayout(false);
            wPageUninstall.PerformLayout();
            pnlUninstallingRight.ResumeLayout(false);
            PnlUninstalling.ResumeLayout(false);
            PnlUninstalling.PerformLayout();
            PnlUninstalled.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ImageProgress).EndInit();
            wPageRecommend.ResumeLayout(false);
            wPageRecommend.PerformLayout();
            pnlLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ImageCompany).EndInit();
            wPageUpgrade.ResumeLayout(false);
            wPageUpgrade.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)ImageInstallFinished).EndInit();
            ((System.ComponentModel.ISupportInitialize)ImageLogo).EndInit();
            ((System.ComponentModel.ISupportInitialize)ImageShow).EndInit();
            ((System.ComponentModel.ISupportInitialize)ImageProgress2).EndInit();
            wPageLoading.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ImageLoading).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Control fields created in InitializeComponent; all code above assumes they exist, so the
        /// constructor calls InitializeComponent before anything else.
        /// </summary>
        GPhotoListView listView;
        GPhotoListView listView2;
        private GWizardControl WizardControl;
        private GWizardPage wPageQuestion;
        private GWizardPage wPageUninstall;
        private GTextBox textBoxReason;
        private GButton btnContinue;
        private GButton btnCancel;
        private GButton btnSubscribe;
        private GLabel lblRemainTime;
        private GLabel lblMoreApps;
        private GButton btnHint;
        private GImage ImageHint;
        private GLabel lblHint;
        private GLabel lblAskUninstall;
        private GProgressBar ProgressBar;
        private GLabel lblThankFeedback;
        private GLabel lblSubscribe;
        private GLabel lblUninstallFinished;
        private GTextBox editMail;
        private GPanel pnlLeft;
        private GWizardPage wPageRecommend;
        private GLabel lblMoreApps2;
        private GButton btnClose;
        private GImage ImageCompany;
        private GPanel pnlUninstallingRight;
        private GButton btnMoreProduct;
        private GImage ImageProgress;
        private GLabel lblMoreProduct;
        private GPanel PnlUninstalling;
        private GPanel PnlUninstalled;
        private GPanel PanelBK;
        private GWizardPage wPageUpgrade;
        private GImage ImageInstallFinished;
        private GButton btnClose2;
        private GImage ImageLogo;
        private GButton btnCancelUpgrade;
        private GProgressBar ProgressBarDownload;
        private GLabel lblProgress;
        private GLabel lblMessage;
        private GImage ImageShow;
        private GWizardPage wPageLoading;
        private GLabel lblErrorMail;
        private GImage ImageLoading;
        private GImage ImageProgress2;
        private GButton btnClose3;
    }
}
