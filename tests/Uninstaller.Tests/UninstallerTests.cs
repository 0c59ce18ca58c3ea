/*
 * Exercises the uninstaller window end to end through Host. It covers start-up and single-instance
 * behavior of Program.Main, served versus offline settings, and usage events in the
 * data-collection log. It also covers the question page, the uninstall run with its finished
 * panel, the recommend page, and the upgrade page driven by window messages. Most tests open a
 * fresh UninstallForm, pick an answer and click buttons. They then wait on control state or on
 * text that the recording scripts and the data library write. Open rereads the command line into
 * AppConsts each time, and the test that changes Language3 sets it back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using PublicUtils;
using Uninstaller;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;
using WUL.Win;
using Xunit;
using static Tests.Host;

namespace Tests
{
    public class StartTests
    {
        /// <summary>
        /// Program.Main is non-public, so it is fetched by reflection from the uninstaller
        /// assembly.
        /// </summary>
        static readonly MethodInfo Main = typeof(UninstallForm).Assembly.GetType("Uninstaller.Program")
            .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);

        [Fact]
        public void WithoutArgumentsTheProgramExitsWithoutAWindow()
        {
            // Without arguments the program must end on its own within 20 seconds with code 0.
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "Uninstaller.exe") + "\"") { UseShellExecute = false });
            Assert.True(process.WaitForExit(20000));
            Assert.Equal(0, process.ExitCode);
        }

        /// <summary>
        /// Program.Main on its own thread, started from another folder with no language loaded yet
        /// (as a new process): the texts come from the languages beside the exe; a second start
        /// exits at once while the window is open, and after the window closes collection stops,
        /// a running ProductUpdate.exe is ended and the mutex is held 3 seconds.
        /// </summary>
        [Fact]
        public void OneInstanceRunsAndAfterTheWindowClosesCollectionStopsAndTheMutexIsHeld()
        {
            // Told to sleep 30 seconds, the recording ProductUpdate.exe is still running when the
            // window closes, so its exit within the later 5-second wait must come from the
            // uninstaller ending it.
            var update = Process.Start(new ProcessStartInfo(Path.Combine(Bin, "ProductUpdate.exe"))
                { UseShellExecute = false, EnvironmentVariables = { ["RUN_SECONDS"] = "30" } });
            ((System.Collections.IDictionary)typeof(ML).GetField("files", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            typeof(ML).GetField("texts", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Collections.Generic.Dictionary<string, string>());
            // This folder has no language files, so the texts must come from beside the exe.
            Environment.CurrentDirectory = Work;
            var first = new Thread(() => Main.Invoke(null, new object[] { Args("config.json") }));
            first.Start();
            UninstallForm form = null;
            // Polls up to 20 seconds for the window that Main creates on its own thread.
            Assert.True(SpinWait.SpinUntil(() => (form = Application.OpenForms.OfType<UninstallForm>().FirstOrDefault()) != null, 20000));
            // Restored at once, so later tests find their files through the current folder.
            Environment.CurrentDirectory = Bin;
            // "Continue" appears only once the language texts are loaded.
            Assert.True(SpinWait.SpinUntil(() => Find<GButton>(form, "btnContinue").Text == "Continue", 5000));

            var second = new Thread(() => Main.Invoke(null, new object[] { Args("config.json") }));
            second.Start();
            // The second Main must return within 5 seconds and leave one UninstallForm, so it met
            // the running instance and quit.
            Assert.True(second.Join(5000));
            Assert.Single(Application.OpenForms.OfType<UninstallForm>());

            var closed = Stopwatch.StartNew();
            // The form belongs to the first thread, so Close is marshalled there through Invoke.
            form.Invoke(new Action(form.Close));
            // Main must still be running 2.5 seconds after the close and be done within 10 more
            // seconds; with the 3000 ms minimum, this shows the mutex is held for 3 seconds after
            // the window closes.
            Assert.False(first.Join(2500));
            Assert.True(first.Join(10000));
            Assert.True(closed.ElapsedMilliseconds >= 3000);
            Assert.True(update.WaitForExit(5000));
            // Quit must be logged and collection stopped before the program ends.
            Assert.True(Logged(DataLog, "event\tUser_State\tQuit"));
            Assert.True(Logged(DataLog, "stop"));
        }
    }

    public class SettingsTests
    {
        /// <summary>
        /// Answer texts in on-screen order, top to bottom.
        /// </summary>
        static string[] Answers(Form form) =>
            form.Controls.Find("wPageQuestion", true).Single().Controls.OfType<GRadioButton>().OrderBy(r => r.Top).Select(r => r.Text).ToArray();

        [Fact]
        public void ServedSettingsGiveTheirQuestionsAndBannersAndNoServerOrBadJsonTheOfflineOnes()
        {
            var form = Open();
            // These four come from the served config.json.
            Assert.Equal(new[] { "I found a better program", "The price is too high", "My version is too old", "Other reason" }, Answers(form));
            var configs = Field<RemoteConfigs>(form, "serverConfig");
            string banner = ServerUrl + "img/banner.png";
            // The banner is fetched to a local file; QueryImageFile gives the path it is stored
            // at, and the test waits until that file exists.
            Assert.True(Pump(() => File.Exists(configs.QueryImageFile(banner))));
            Answer(form, "Other reason");
            Assert.NotNull(Find<GImage>(form, "ImageHint").Image);
            form.Close();

            string[] offline = { "The program crashes or freezes", "The price is too high", "It does not do what I need", "Other reason" };
            // Truncated JSON and a 404 both fall back to the same built-in list.
            foreach (string config in new[] { "bad.json", "missing.json" })
            {
                form = Open(config);
                Assert.Equal(offline, Answers(form));
                form.Close();
            }
        }

        /// <summary>As in a new process (the library stopped, no log): init comes first, then the base info and start.</summary>
        [Fact]
        public void UsageEventsGoToTheDataCollectionLibraryBesideTheExe()
        {
            // Stopping the library and deleting its log make the next start look like a first
            // start in a new process.
            ZALRELIN.UI.DataCollectUtil.SparrowApi.data_stop();
            File.Delete(DataLog);
            Open().Close();
            Assert.True(Logged(DataLog, "event\tDoUninstall\tUninstallPopUp"));
            Assert.True(Logged(DataLog, "event\tdefault\tstart"));
            string log = Read(DataLog);
            // IndexOf gives -1 for a missing line, and -1 would sort ahead of 0 and fail the order
            // check. So every line must be present, with init at the very start and the rest in
            // this order.
            int[] at = new[] { "init\tsyromex", "base_info\tsparrow-syromex\t1001\t1.0.0", "base_ext\tkv\tTrial", "event\tdefault\tstart" }
                .Select(line => log.IndexOf(line)).ToArray();
            Assert.Equal(0, at[0]);
            Assert.Equal(at.OrderBy(i => i), at);

            // Another brand's base info goes under that brand's tracking id.
            string brandLog = "/usr/share/dormetia/TestApp/DataTrack/data_api.log";
            File.Delete(brandLog);
            AppConsts.ReadCmdLine(Args("config.json"));
            // Brand is changed after ReadCmdLine, so only the brand differs from the default
            // arguments.
            AppConsts.Brand = "dormetia";
            // Constructing the form without showing it is enough to report the base info.
            new UninstallForm().Close();
            Assert.True(Logged(brandLog, "base_info\t"));
            // The tracking id follows the brand: sparrow-syromex before, sparrow-dormetia here,
            // with the same product id.
            Assert.Contains("base_info\tsparrow-dormetia\t1001", Read(brandLog));
        }

        /// <summary>Beside the exe a library without data_event (another version): events are lost, the program runs on.</summary>
        [Fact]
        public void ALibraryWhoseEventCallFailsDoesNotEndTheProgram()
        {
            // A private copy of the program, its libraries and the English language file, so a
            // different data_api.dll can sit beside this exe.
            string app = Path.Combine(Work, "app");
            Directory.CreateDirectory(Path.Combine(app, "UninstallerLanguages"));
            foreach (string file in new[] { "Uninstaller.exe", "WUL.dll", "Newtonsoft.Json.dll", "UninstallerLanguages/ENU.dat" })
                File.Copy(Path.Combine(Bin, file), Path.Combine(app, file), true);
            // The define renames data_event in the compiled C source, so the built library lacks
            // that export; the source path is relative to the test binaries.
            using (var gcc = Process.Start("gcc", "-shared -fPIC -Ddata_event=data_event_gone -o " + app + "/data_api.dll " + Path.Combine(Bin, "../../../../stubs/data_api/data_api.c") + " -lpthread"))
            {
                gcc.WaitForExit();
                // A failed build leaves no library to test, so the test fails here.
                Assert.Equal(0, gcc.ExitCode);
            }
            // Each argument is quoted for the mono command line, so the empty ones survive as "".
            string args = string.Join(" ", Args("config.json").Select(a => "\"" + a + "\""));
            using (var run = Process.Start(new ProcessStartInfo("mono", "\"" + app + "/Uninstaller.exe\" " + args) { UseShellExecute = false }))
            {
                // The program must still be running after 8 seconds, showing that the failing
                // event calls did not end it; then it is killed.
                Assert.False(run.WaitForExit(8000));
                run.Kill();
            }
        }
    }

    public class QuestionPageTests
    {
        [Fact]
        public void PickingAnAnswerShowsItsHintAndAReasonBoxOnlyForFeedbackAndSubmit()
        {
            var form = Open();
            // This answer shows the reason box with its own placeholder, plus a feedback hint and
            // button.
            Answer(form, "I found a better program");
            Assert.True(Find<GTextBox>(form, "textBoxReason").Visible);
            Assert.Equal("What does it do better?", Find<GTextBox>(form, "textBoxReason").PlaceHolderText);
            Assert.Equal("Tell us what it does better", Find<GLabel>(form, "lblHint").Text);
            Assert.Equal("Send feedback", Find<GButton>(form, "btnHint").Text);
            Assert.True(Find<GButton>(form, "btnContinue").Enabled);

            Answer(form, "My version is too old");
            // This answer hides the reason box and is reported with the upgrade action in JSON.
            Assert.False(Find<GTextBox>(form, "textBoxReason").Visible);
            Assert.True(Logged(DataLog, "\"RetainActionName\": \"upgrade\""));
            form.Close();
        }

        [Fact]
        public void HintButtonOpensCouponAndFeedbackPagesWithTheProductIdAndReportsEveryClick()
        {
            var form = Open();
            Answer(form, "The price is too high");
            Find<GButton>(form, "btnHint").PerformClick();
            // The price answer's link carries m=ck and the feedback link m=do, both with the
            // product id from the command line.
            Assert.True(Logged(OpenedLog, "pid=1001&m=ck"));
            Answer(form, "I found a better program");
            Find<GButton>(form, "btnHint").PerformClick();
            Assert.True(Logged(OpenedLog, "pid=1001&m=do"));
            // The hint clicks are also reported to the data log.
            Assert.True(Logged(DataLog, "RetainClick"));
            form.Close();
        }

        [Fact]
        public void CancelReportsTheAnswerAndTypedReasonThenCloses()
        {
            var form = Open();
            Answer(form, "Other reason");
            string reason = "reason " + Guid.NewGuid().ToString("N");
            // A unique reason makes its place in the shared log unambiguous.
            Find<GTextBox>(form, "textBoxReason").Text = reason;
            Find<GButton>(form, "btnCancel").PerformClick();
            Assert.True(Pump(() => form.IsDisposed));
            Assert.True(Logged(DataLog, reason));
            // Cuts the log at the reason's first occurrence and takes the last line before the cut
            // that starts with event; when the reason sits on an event line, that is its own line,
            // which must name UninstallCancel.
            Assert.Contains("UninstallCancel", Read(DataLog).Split(new[] { reason }, StringSplitOptions.None)[0].Split('\n').Last(l => l.StartsWith("event")));
        }
    }

    public class UninstallTests
    {
        /// <summary>Answers, continues, picks op in the question dialog, and waits for the finished panel.</summary>
        internal static UninstallForm Finish(int exitCode, string config = "config.json", int seconds = 10)
        {
            // Each exit code gets its own script, which records its arguments in uninstall.args
            // and exits with that code.
            string uninstaller = Script(Path.Combine(Work, "uninstall" + exitCode + ".sh"), "echo \"$@\" > " + Work + "/uninstall.args\nexit " + exitCode);
            var form = Open(config, uninstaller);
            Answer(form, "The price is too high");
            // Registered before Continue, because the question dialog is modal and blocks
            // PerformClick until it closes.
            WhenShown<QuestionForm>(q => Find<GButton>(q, "btnRemove").PerformClick());
            Find<GButton>(form, "btnContinue").PerformClick();
            // PerformClick returns only after the dialog closed through Remove, so the uninstall
            // page is already showing.
            Assert.True(Find<Control>(form, "wPageUninstall").Visible);
            // The countdown can outlast Pump's 10-second default, so callers pass a longer wait.
            Assert.True(Pump(() => Find<Control>(form, "PnlUninstalled").Visible, seconds));
            // The uninstaller must receive /VERYSILENT as its only argument.
            Assert.Equal("/VERYSILENT", Read(Work + "/uninstall.args").Trim());
            return form;
        }

        /// <summary>Offline: the finished page's close button is in front at the top right, and closes the window.</summary>
        [Fact]
        public void RemoveRunsTheUninstallerAndAfterTheCountdownShowsTheFinishedPanel()
        {
            var started = DateTime.Now;
            // Offline settings, with 45 seconds allowed for the countdown.
            var form = Finish(0, "missing.json", seconds: 45);
            // The finished panel must not appear before about 29 seconds have passed.
            Assert.True((DateTime.Now - started).TotalSeconds >= 29);
            Assert.Equal("Successfully uninstalled.", Find<GLabel>(form, "lblUninstallFinished").Text);
            // The bar is full when the panel shows.
            Assert.Equal(Find<GProgressBar>(form, "ProgressBar").Maximum, Find<GProgressBar>(form, "ProgressBar").Value);
            var page = Find<Control>(form, "wPageUninstall");
            // The child 20 pixels in from the page's top right corner must be the close button, so
            // no other control covers it.
            Assert.Same(Find<GButton>(form, "btnClose"), page.GetChildAtPoint(new System.Drawing.Point(page.Width - 20, 20)));
            Find<GButton>(form, "btnClose").PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void CancelInTheQuestionStaysAndAFailingUninstallerShowsTheFailurePanel()
        {
            var form = Open();
            Answer(form, "The price is too high");
            // Cancel in the dialog returns to the question page instead of starting removal.
            WhenShown<QuestionForm>(q => Find<GButton>(q, "btnCancel").PerformClick());
            Find<GButton>(form, "btnContinue").PerformClick();
            Assert.True(Find<Control>(form, "wPageQuestion").Visible);
            form.Close();

            form = Finish(1);
            // Exit code 1 gives the failure text, and the mail box stays hidden.
            Assert.Equal("Uninstall failed", Find<GLabel>(form, "lblUninstallFinished").Text);
            Assert.False(Find<GTextBox>(form, "editMail").Visible);
            form.Close();
        }
    }

    public class FinishedPanelTests
    {
        [Fact]
        public void MailIsCheckedOnLeavingTheBoxAndChineseAlsoTakesAMobileNumber()
        {
            var form = UninstallTests.Finish(1);
            var mail = Find<GTextBox>(form, "editMail");
            var error = Find<GLabel>(form, "lblErrorMail");
            mail.Text = "not a mail";
            // Validation runs on leaving the box, so OnLeave is raised by hand after each change.
            Raise(mail, "OnLeave");
            Assert.True(error.Visible);
            mail.Text = "someone@example.com";
            Raise(mail, "OnLeave");
            Assert.False(error.Visible);
            // A mobile number is rejected while the language is ENU and accepted once it is CHS.
            mail.Text = "13800138000";
            Raise(mail, "OnLeave");
            Assert.True(error.Visible);
            AppConsts.Language3 = "CHS";
            Raise(mail, "OnLeave");
            Assert.False(error.Visible);
            // Language3 is shared static state, so it is set back for the following tests.
            AppConsts.Language3 = "ENU";
            form.Close();
        }

        [Fact]
        public void MoreProductsOpensTheRecommendPageWhoseKindButtonsFilterTheCards()
        {
            var form = UninstallTests.Finish(1);
            Find<GTextBox>(form, "editMail").Text = "someone@example.com";
            // lblMoreProduct is a label, so Host.Click raises its OnClick.
            Click(Find<GLabel>(form, "lblMoreProduct"));
            Assert.True(Find<Control>(form, "wPageRecommend").Visible);
            Assert.True(Logged(DataLog, "Click_more"));
            var kinds = Find<GPanel>(form, "pnlLeft").Controls.OfType<GButton>().ToList();
            // Sorted before comparing, so the order of the buttons on the panel does not matter.
            Assert.Equal(new[] { "All", "Creativity", "Utilities" }, kinds.Select(k => k.Text).OrderBy(t => t).ToArray());
            var cards = Find<GPhotoListView>(form, "listView2");
            // The unfiltered view holds three cards; Utilities narrows it to one.
            Assert.Equal(3, cards.Items.Count);
            kinds.Single(k => k.Text == "Utilities").PerformClick();
            Assert.Equal(new[] { "File Finder" }, cards.Items.Select(c => Find<GLabel>(c, "lblProduct").Text).ToArray());
            form.Close();

            form = UninstallTests.Finish(1);
            Find<GTextBox>(form, "editMail").Text = "someone@example.com";
            // Subscribing with a valid address closes the window and reports the address as JSON.
            Find<GButton>(form, "btnSubscribe").PerformClick();
            Assert.True(Pump(() => form.IsDisposed));
            Assert.True(Logged(DataLog, "\"email\": \"someone@example.com\""));
        }

        [Fact]
        public void ProductCardShowsItsOpenButtonOnHoverAndAClickOpensAndReportsIt()
        {
            var form = UninstallTests.Finish(1);
            var card = Find<GPhotoListView>(form, "listView").Items.Single();
            // Hovering swaps the description for the open button.
            Raise(card, "OnMouseEnter");
            Assert.True(Find<GButton>(card, "btnOpenUrl").Visible);
            Assert.False(Find<GLabel>(card, "lblDescription").Visible);
            Find<GButton>(card, "btnOpenUrl").PerformClick();
            // The card's link is opened through xdg-open and reported with ReCommend.
            Assert.True(Logged(OpenedLog, "products/photo-studio"));
            Assert.True(Logged(DataLog, "ReCommend"));
            Raise(card, "OnMouseLeave");
            Assert.False(Find<GButton>(card, "btnOpenUrl").Visible);
            form.Close();
        }
    }

    public class UpgradeTests
    {
        /// <summary>
        /// SendMessage returns only after the window has handled the message, so the asserts that
        /// follow see its effects.
        /// </summary>
        static IntPtr Send(Form form, int msg, int wParam) =>
            Win32NativeMethods.SendMessage(new HandleRef(null, form.Handle), msg, wParam, 0);

        static int Result(string json)
        {
            // Picks an id from 100000 to 999998 and writes the JSON to that id's .cfg file in the
            // temp folder; the message carries only the id.
            int id = new Random().Next(100000, 999999);
            File.WriteAllText(Path.Combine(Path.GetTempPath(), id + ".cfg"), json);
            return id;
        }

        static UninstallForm OpenUpgradePage()
        {
            var form = Open();
            Answer(form, "My version is too old");
            // With this answer the hint button opens the upgrade page and starts ProductUpdate.exe
            // with the product id.
            Find<GButton>(form, "btnHint").PerformClick();
            Assert.True(Find<Control>(form, "wPageUpgrade").Visible);
            Assert.True(Logged(UpdateLog, "/pid 1001"));
            return form;
        }

        [Fact]
        public void UpgradeMessagesMoveThePageThroughProgressToACompletedInstall()
        {
            var form = OpenUpgradePage();
            Send(form, 2025, 50);
            Assert.Equal("50%", Find<GLabel>(form, "lblProgress").Text);
            Send(form, 2025, 120);
            // A value of 120 leaves the bar at 95, not past it.
            Assert.Equal(95, Find<GProgressBar>(form, "ProgressBarDownload").Value);

            string package = Path.Combine(Work, "package.bin");
            File.WriteAllText(package, "");
            string content = Path.Combine(Work, "content.cfg");
            File.WriteAllText(content, "{\"ok_path\": \"" + package + "\", \"version\": \"2.0\"}");
            // A result saying an upgrade is needed makes the page start ProductUpdate.exe again
            // with the content file path.
            Send(form, 2024, Result("{\"errcode\": \"0\", \"errmsg\": \"\", \"result\": {\"needupgrade\": \"1\", \"forceupgrade\": \"0\", \"upgradeVersion\": \"2.0\", \"packageSize\": \"1\", \"path\": \"" + content + "\"}}"));
            Assert.True(Logged(UpdateLog, "/cgfPath " + content));

            Directory.CreateDirectory(Path.Combine(Work, "UpdateHelper"));
            // The helper script exits 0, so starting it succeeds.
            Script(Path.Combine(Work, "UpdateHelper", "Syromex Uniconverter Update.exe"), "exit 0");
            Send(form, 2026, Result("{\"errcode\": \"0\", \"errmsg\": \"\", \"result\": {\"version\": \"2.0\", \"downloaded\": \"1\", \"path\": \"" + content + "\"}}"));
            // Polled, because the page switches to Launch only after the helper has run.
            Assert.True(Pump(() => Find<GButton>(form, "btnCancelUpgrade").Enabled && Find<GButton>(form, "btnCancelUpgrade").Text == "Launch"));
            Assert.Equal("Upgrade completed", Find<GLabel>(form, "lblMessage").Text);
            Assert.True(Find<GImage>(form, "ImageInstallFinished").Visible);
            form.Close();
        }

        [Fact]
        public void AFailedDownloadShowsItsMessageAndCancelBothReturnToTheQuestions()
        {
            var form = OpenUpgradePage();
            string shown = null;
            // WhenShown reads the message text and closes the box, so the modal box does not keep
            // SendMessage waiting.
            WhenShown<MessageForm>(m => { shown = m.Controls.OfType<Label>().Single().Text; m.Close(); });
            // errcode 1 counts as a failed download.
            Send(form, 2026, Result("{\"errcode\": \"1\", \"errmsg\": \"network\"}"));
            Assert.Equal("Upgrade failed", shown);
            Assert.True(Find<Control>(form, "wPageQuestion").Visible);

            // Downloaded, but the update helper cannot be started (as when elevation is declined).
            string package = Path.Combine(Work, "package.bin");
            File.WriteAllText(package, "");
            string content = Path.Combine(Work, "content.cfg");
            File.WriteAllText(content, "{\"ok_path\": \"" + package + "\", \"version\": \"2.0\"}");
            Directory.CreateDirectory(Path.Combine(Work, "UpdateHelper"));
            string helper = Script(Path.Combine(Work, "UpdateHelper", "Syromex Uniconverter Update.exe"), "exit 0");
            // Removing the execute bit makes starting the helper fail.
            Process.Start("chmod", "-x \"" + helper + "\"").WaitForExit();
            // Back to the upgrade page before the next result is sent.
            Find<GButton>(form, "btnHint").PerformClick();
            shown = null;
            WhenShown<MessageForm>(m => { shown = m.Controls.OfType<Label>().Single().Text; m.Close(); });
            Send(form, 2026, Result("{\"errcode\": \"0\", \"errmsg\": \"\", \"result\": {\"version\": \"2.0\", \"downloaded\": \"1\", \"path\": \"" + content + "\"}}"));
            // Polled, since here the box may show only after SendMessage returns.
            Assert.True(Pump(() => shown != null));
            Assert.Equal("Upgrade failed", shown);
            Assert.True(Find<Control>(form, "wPageQuestion").Visible);

            Find<GButton>(form, "btnHint").PerformClick();
            Assert.True(Find<Control>(form, "wPageUpgrade").Visible);
            // Cancel on the upgrade page also returns to the questions.
            Find<GButton>(form, "btnCancelUpgrade").PerformClick();
            Assert.True(Find<Control>(form, "wPageQuestion").Visible);
            form.Close();
        }

        [Fact]
        public void CheckAppUpdateShowsTheCheckWindowWhichAsksForACheckAndShowsTheResult()
        {
            var owner = new Form();
            owner.Show();
            // Fills AppConsts from the standard arguments before the check reads them.
            AppConsts.ReadCmdLine(Args("config.json"));
            // Opens the check window and starts ProductUpdate.exe with the given mail address.
            UpgradeHelper.CheckAppUpdate(owner, "1001", "1.0.0", "someone@example.com");
            var check = Application.OpenForms.OfType<CheckUpdateForm>().Single();
            Assert.True(check.Visible);
            Assert.True(Logged(UpdateLog, "/email someone@example.com"));
            string shown = null;
            WhenShown<MessageForm>(m => { shown = m.Controls.OfType<Label>().Single().Text; m.Close(); });
            // needupgrade 0 gives the up-to-date message, and the check window then closes itself.
            Send(check, 2024, Result("{\"errcode\": \"0\", \"errmsg\": \"\", \"result\": {\"needupgrade\": \"0\", \"forceupgrade\": \"0\", \"upgradeVersion\": \"\", \"packageSize\": \"0\"}}"));
            Assert.Equal("You already have the latest version.", shown);
            Assert.True(check.IsDisposed);
            owner.Close();
        }
    }
}
