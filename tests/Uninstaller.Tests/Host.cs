/*
 * Serves as the shared fixture for the uninstaller tests. Its static constructor prepares a temp
 * work folder, puts a recording xdg-open first on PATH, writes a recording ProductUpdate.exe
 * beside the executable, and serves the remote-config files over HTTP on a free local port. The
 * helpers open an UninstallForm with a fixed command line, find controls by name, raise protected
 * handlers through reflection, and pump the message loop while waiting on conditions or log text.
 * All of this state is static and shared by every test that uses Host.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PublicUtils;
using Uninstaller;
using WUL.Engine;
using WUL.Localization;

namespace Tests
{
    /// <summary>
    /// Sets the Uninstaller up as Program.Main does, against the remote-config stand-in served on
    /// 127.0.0.1, with a recording browser on PATH and a recording ProductUpdate.exe beside the exe
    /// (which then runs on for RUN_SECONDS).
    /// </summary>
    static class Host
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// One work folder per test process, named with a GUID; the logs and scripts below live in
        /// it.
        /// </summary>
        public static readonly string Work = Path.Combine(Path.GetTempPath(), "uninstaller" + Guid.NewGuid().ToString("N"));
        public static readonly string OpenedLog = Path.Combine(Work, "opened.log");
        public static readonly string UpdateLog = Path.Combine(Work, "update.log");
        /// <summary>
        /// Absolute path built from the brand and short product name that Args passes; the
        /// data-collection library appends its calls here.
        /// </summary>
        public static readonly string DataLog = "/usr/share/syromex/TestApp/DataTrack/data_api.log";
        public static readonly string ServerUrl;

        static Host()
        {
            Directory.CreateDirectory(Path.Combine(Work, "bin"));
            // Appends each call's arguments as one line to opened.log, so tests can look for the
            // URLs that were opened.
            Script(Path.Combine(Work, "bin", "xdg-open"), "echo \"$@\" >> " + OpenedLog);
            // ProductUpdate.exe is looked for beside the running executable; this script logs its
            // arguments, then sleeps RUN_SECONDS (default 0), so a test can keep it alive.
            Script(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "ProductUpdate.exe"), "echo \"$@\" >> " + UpdateLog + "\nsleep ${RUN_SECONDS:-0}");
            // Prepending puts the recording xdg-open ahead of any system one.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Work, "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            // Open reads the language files relative to the current folder, so it must be the test
            // binaries' folder.
            Environment.CurrentDirectory = Bin;

            // Binding port 0 lets the system choose a free port, which is read back and released
            // for the HTTP listener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ServerUrl = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(ServerUrl);
            listener.Start();
            // A background thread, so the endless serving loop does not keep the test process
            // alive.
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    // Request paths map onto files under remote-config beside the test binaries.
                    string file = Path.Combine(Bin, "remote-config", context.Request.Url.AbsolutePath.TrimStart('/'));
                    byte[] body = context.Request.Url.AbsolutePath == "/bad.json" ? Encoding.UTF8.GetBytes("{ \"pid\": ")
                        : !File.Exists(file) ? new byte[0]
                        : file.EndsWith(".json") ? Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("127.0.0.1:8765", "127.0.0.1:" + port))
                        : File.ReadAllBytes(file);
                    // 404 only when there is neither a file nor a body, so /bad.json still answers
                    // 200.
                    context.Response.StatusCode = File.Exists(file) || body.Length > 0 ? 200 : 404;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public static string Script(string path, string body)
        {
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            // Made executable, so the scripts can be started directly like programs.
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        public static string[] Args(string config, string uninstaller = "")
        {
            // Name/value pairs; the config URL points at the local server, and both the config
            // file path and the install path are the work folder.
            return new[] { "/PID", "1001", "/AppVer", "1.0.0", "/Brand", "syromex", "/ProductName", "Test App",
                "/ShortProductName", "TestApp", "/Language3", "ENU", "/ConfigUrl", ServerUrl + config,
                "/TrueUninstallFileName", uninstaller, "/ConfigFilePath", Work, "/ExeFilePath", "", "/InstallPath", Work };
        }

        /// <summary>Opens the window as Program.Main does and waits for the question page.</summary>
        public static UninstallForm Open(string config = "config.json", string uninstaller = "")
        {
            // Gives this thread its message queue first, as the program's own thread has one: Mono
            // drops a window timer started on a thread without a queue.
            Application.DoEvents();
            // The command line is read and the languages are loaded before the form is created.
            AppConsts.ReadCmdLine(Args(config, uninstaller));
            ML.LoadLanguages(Path.Combine(Environment.CurrentDirectory, "UninstallerLanguages"), "*.dat");
            ML.LoadLangResById(AppConsts.Language3);
            SkinEngine.ChangeSkin("Uninstaller");
            var form = new UninstallForm();
            form.Show();
            // Fails the test if the question page is not visible within Pump's 10 seconds.
            Xunit.Assert.True(Pump(() => Find<Control>(form, "wPageQuestion").Visible), "question page");
            return form;
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            // Searches all descendants; Single throws when the name matches no control or several.
            return (T)form.Controls.Find(name, true).Single();
        }

        public static T Field<T>(object form, string name)
        {
            // Reads a private instance field of the form's runtime type by name.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>Runs the window's messages until done() or the time is up; gives done().</summary>
        public static bool Pump(Func<bool> done, int seconds = 10)
        {
            // Deadline-based, and each round pumps messages, so the window keeps working while the
            // test waits.
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        public static void Click(Control control)
        {
            // OnClick is protected, so reflection calls it with empty event arguments; DoEvents
            // then runs messages the click posted.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        public static void Raise(Control control, string method)
        {
            // The method is looked up on the control's runtime type and must take exactly one
            // EventArgs parameter.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Picks the answer with that title, as a click on it does.</summary>
        public static void Answer(Form form, string title)
        {
            // Only radio buttons directly on the question page count, and exactly one must carry
            // the title.
            Click(form.Controls.Find("wPageQuestion", true).Single().Controls.OfType<WUL.Ctrls.GRadioButton>().Single(r => r.Text == title));
        }

        /// <summary>Acts on the next modal dialog of type T as soon as it shows.</summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            // Must be set up before the call that shows the dialog, because a modal dialog blocks
            // that call; this UI-thread timer still ticks inside the dialog's own message loop.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                // Disposed before act runs, so act is called once even if the dialog stays open.
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        public static string Read(string path)
        {
            // A missing file reads as empty text, so a Contains check stays false until the file
            // appears.
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        /// <summary>Waits for the text to reach the file (events are written from other threads).</summary>
        public static bool Logged(string path, string text)
        {
            return Pump(() => Read(path).Contains(text));
        }
    }
}
