// Stand-in for WUL's skin engine, localization, message box and Win32 helpers (see Ctrls.cs).
// There is no art: a skin name draws as a plain colour made from the name.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WUL.Engine
{
    public static class SkinEngine
    {
        public static string ActiveSkin { get; private set; }

        public static void ChangeSkin(string name)
        {
            ActiveSkin = name;
        }

        /// <summary>The plain colour a skin name draws as: light for panels and pictures, darker for buttons.</summary>
        public static Color ColorOf(string skinName, bool button = false)
        {
            int hash = 0;
            foreach (char c in skinName ?? string.Empty)
                hash = hash * 31 + c;
            int hue = (hash & 0x7fffffff) % 360;
            double light = button ? 0.55 : 0.88;
            return FromHsl(hue, 0.55, light);
        }

        private static Color FromHsl(double h, double s, double l)
        {
            double c = (1 - Math.Abs(2 * l - 1)) * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), m = l - c / 2;
            double r = 0, g = 0, b = 0;
            if (h < 60) { r = c; g = x; } else if (h < 120) { r = x; g = c; } else if (h < 180) { g = c; b = x; }
            else if (h < 240) { g = x; b = c; } else if (h < 300) { r = x; b = c; } else { r = c; b = x; }
            return Color.FromArgb((int)((r + m) * 255), (int)((g + m) * 255), (int)((b + m) * 255));
        }
    }
}

namespace WUL.Localization
{
    /// <summary>
    /// Language texts. A language file (this stand-in's own format) is named by its language id, e.g.
    /// ENU.dat, and holds one "KEY=text" per line; "\n" in a text stands for a line break.
    /// </summary>
    public static class ML
    {
        private static readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, string> texts = new Dictionary<string, string>();

        public static string ActiveLanguageId { get; private set; }

        public static void LoadLanguages(string folder, string pattern)
        {
            if (!Directory.Exists(folder))
                return;
            foreach (string file in Directory.GetFiles(folder, pattern))
                files[Path.GetFileNameWithoutExtension(file)] = file;
        }

        /// <summary>Makes the language active; an unknown id falls back to ENU.</summary>
        public static bool LoadLangResById(string id)
        {
            string file;
            if (id == null || !files.TryGetValue(id, out file))
            {
                id = "ENU";
                if (!files.TryGetValue(id, out file))
                    return false;
            }
            var loaded = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.StartsWith("#"))
                    loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            texts = loaded;
            ActiveLanguageId = id.ToUpperInvariant();
            return true;
        }

        public static string GetText(string key)
        {
            return GetText(key, null);
        }

        /// <summary>The loaded text, else the default, else the key.</summary>
        public static string GetText(string key, string defaultText)
        {
            string text;
            if (key != null && texts.TryGetValue(key, out text))
                return text;
            return defaultText ?? key;
        }
    }
}

namespace WUL.Forms
{
    public class SkinPaintEventArgs : PaintEventArgs
    {
        public SkinPaintEventArgs(Graphics graphics, Rectangle clipRect) : base(graphics, clipRect)
        {
        }
    }

    public delegate void SkinPaintEventHandler(object sender, SkinPaintEventArgs e);

    /// <summary>A modal message with an OK button.</summary>
    public class MessageForm : Form
    {
        public MessageForm(string text)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 140);
            Text = Application.ProductName;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(88, 28), Location = new Point(260, 100) };
            Controls.Add(new Label { Text = text, Location = new Point(16, 16), Size = new Size(328, 72) });
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public static DialogResult ShowText(IWin32Window owner, string text)
        {
            using (var form = new MessageForm(text))
            {
                return form.ShowDialog(owner);
            }
        }
    }
}

namespace WUL.Win
{
    public static class Win32NativeMethods
    {
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTCAPTION = 2;
        private static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Delivers the message to the WndProc of this process's window that owns the handle, on its
        /// UI thread, and returns its result once handled (Mono has no user32). A caption press
        /// (WM_NCLBUTTONDOWN, HTCAPTION) moves the window with the mouse until the button is released,
        /// as the system does.
        /// </summary>
        public static IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, int lParam)
        {
            Control target = Control.FromHandle(hWnd.Handle);
            if (target == null)
                return IntPtr.Zero;
            if (target.InvokeRequired)
                return (IntPtr)target.Invoke(new Func<IntPtr>(() => SendMessage(hWnd, msg, wParam, lParam)));
            if (msg == WM_NCLBUTTONDOWN && wParam == HTCAPTION)
            {
                Form form = target.FindForm() ?? target as Form;
                Point start = Cursor.Position, origin = form.Location;
                while (Control.MouseButtons == MouseButtons.Left && !form.IsDisposed)
                {
                    form.Location = new Point(origin.X + Cursor.Position.X - start.X, origin.Y + Cursor.Position.Y - start.Y);
                    Application.DoEvents();
                }
                return IntPtr.Zero;
            }
            object[] args = { Message.Create(hWnd.Handle, msg, (IntPtr)wParam, (IntPtr)lParam) };
            wndProc.Invoke(target, args);
            return ((Message)args[0]).Result;
        }
    }
}
