using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using WUL.Win;

namespace PublicUtils
{
    public static class CommonFunction
    {
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTCAPTION = 2;

        /// <summary>
        /// Ends every process of that name (without ".exe"), and on Unix every process whose command
        /// line starts the program name.exe (under Mono a managed exe's process is named after mono, a
        /// script's after its interpreter); with waitForExit, returns once they are gone.
        /// </summary>
        public static void KillProcess(string name, bool waitForExit)
        {
            var processes = Process.GetProcessesByName(name).AsEnumerable();
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                processes = processes.Concat(Process.GetProcesses().Where(p => StartsProgram(p.Id, name + ".exe")));
            foreach (Process process in processes)
            {
                try
                {
                    process.Kill();
                    if (waitForExit)
                        process.WaitForExit();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Whether the process's command line (/proc/pid/cmdline) starts that program: the file name is
        /// its first word, or the first word after an interpreter and the interpreter's options.
        /// </summary>
        private static bool StartsProgram(int pid, string fileName)
        {
            try
            {
                return File.ReadAllText("/proc/" + pid + "/cmdline").Split('\0').Where((word, i) => i == 0 || !word.StartsWith("-")).Take(2)
                    .Any(word => string.Equals(Path.GetFileName(word), fileName, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the URL in the default browser (through xdg-open on Unix, where Mono's shell has no
        /// URL handler); with newThread the browser is started off the calling thread. Failures are
        /// only traced.
        /// </summary>
        public static void OpenUrl(string url, bool newThread)
        {
            ThreadStart open = () =>
            {
                try
                {
                    Process.Start(Environment.OSVersion.Platform == PlatformID.Unix
                        ? new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false }
                        : new ProcessStartInfo(url) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            };
            if (newThread)
                new Thread(open) { IsBackground = true }.Start();
            else
                open();
        }

        /// <summary>The font family that shows the language's script.</summary>
        public static string GetFontName(string language3)
        {
            switch (language3)
            {
                case "CHS": return "Microsoft YaHei";
                case "CHT": return "Microsoft JhengHei";
                case "JPN": return "Meiryo";
                case "KOR": return "Malgun Gothic";
                default: return "Tahoma";
            }
        }

        /// <summary>Gives the control and all its children the language's font family, keeping size and style.</summary>
        public static void ResetContainerFont(Control control, string language3)
        {
            string family = GetFontName(language3);
            control.Font = new Font(family, control.Font.Size, control.Font.Style);
            foreach (Control child in control.Controls)
                ResetContainerFont(child, language3);
        }

        /// <summary>A length at 96 DPI as pixels on this screen.</summary>
        public static int Scale(int value)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bitmap))
            {
                return (int)Math.Round(value * g.DpiX / 96f);
            }
        }

        public static bool CheckMailRule(string text)
        {
            return Regex.IsMatch(text ?? "", @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
        }

        /// <summary>A mainland China mobile number: 11 digits starting 13 to 19.</summary>
        public static bool CheckMobileRule(string text)
        {
            return Regex.IsMatch(text ?? "", @"^1[3-9]\d{9}$");
        }

        /// <summary>Lets the user drag the window by a press on any of its controls.</summary>
        public static void MoveForm(IntPtr handle)
        {
            Win32NativeMethods.SendMessage(new HandleRef(null, handle), WM_NCLBUTTONDOWN, HTCAPTION, 0);
        }

        /// <summary>The folder (made if missing) under the common application data folder.</summary>
        public static string CommonAppDataFolder(string sub)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                sub.Replace('\\', Path.DirectorySeparatorChar));
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            return path;
        }

        public static string GetLocalIP()
        {
            try
            {
                IPAddress address = Dns.GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                if (address != null)
                    return address.ToString();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            return "127.0.0.1";
        }

        public static string GetMacAddress()
        {
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
            return nic == null ? "" : string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        }

        /// <summary>The local time zone's offset from UTC in whole hours.</summary>
        public static int GetTimeZone()
        {
            return (int)TimeZoneInfo.Local.BaseUtcOffset.TotalHours;
        }
    }
}
