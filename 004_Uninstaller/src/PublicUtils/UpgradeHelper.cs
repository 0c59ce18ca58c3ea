/*
 * Starts the external ProductUpdate.exe that sits beside this executable, and opens the in-app
 * update check form. RunProductUpdate first calls CommonFunction.KillProcess for ProductUpdate,
 * then builds the command line. Each value goes through EscapeArg so it stays a single quoted
 * argument. CheckAppUpdate keeps one static form reference and replaces it on every call.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace PublicUtils
{
    /// <summary>
    /// 控制升级程序的相关类
    /// </summary>
    public static class UpgradeHelper
    {
        #region 使用ProductUpdate进行软件升级

        private static Uninstaller.CheckUpdateForm updateForm = null;
        /// <summary>
        /// 调用新的升级程序产品
        /// </summary>
        public static void RunProductUpdate(string pid, string version, string brand, string name, string wsid, string email, IntPtr msgHandle, string platform = "win_x64", string cfgPath = "")
        {
            CommonFunction.KillProcess("ProductUpdate", false);

            string appPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "ProductUpdate.exe");
            // If ProductUpdate.exe is missing, the method returns without starting anything and
            // without reporting it.
            if (File.Exists(appPath))
            {
                string cmdLine = "/pid \"{0}\"  /version \"{1}\"  /brand \"{2}\"  /name \"{3}\" /wsid \"{4}\" /email \"{5}\" /msgHanle \"{6}\" /platform \"{7}\" /cgfPath \"{8}\"";
                // msgHandle is formatted through Convert.ToString, so the window handle is passed
                // as its decimal value.
                string commandLine = string.Format(cmdLine, EscapeArg(pid), EscapeArg(version), EscapeArg(brand), EscapeArg(name), EscapeArg(wsid), EscapeArg(email), EscapeArg(msgHandle), EscapeArg(platform), EscapeArg(cfgPath));
                Process.Start(appPath, commandLine);
            }
        }

        /// <summary>
        /// Makes a value fit inside a quoted Windows command-line argument. Double quotes are
        /// removed, and the trailing backslashes are doubled so they cannot escape the closing
        /// quote. Example: C:\Temp\ has one trailing backslash and becomes C:\Temp\\, which the
        /// receiving program reads back as C:\Temp\. Null or empty input gives an empty string.
        /// </summary>
        private static string EscapeArg(object value)
        {
            string text = Convert.ToString(value);
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            text = text.Replace("\"", string.Empty);
            int trailing = text.Length - text.TrimEnd('\\').Length;
            return text + new string('\\', trailing);
        }

        /// <summary>
        /// 使用新的升级程序ProductUpdate
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="productId"></param>
        /// <param name="version"></param>
        /// <param name="email"></param>
        public static void CheckAppUpdate(IWin32Window owner, string productId, string version, string email)
        {
            try
            {
                if (updateForm != null)
                {
                    updateForm = null;
                    GC.Collect();
                }

                updateForm = new Uninstaller.CheckUpdateForm(owner);

                updateForm.StartPosition = FormStartPosition.CenterParent;

                updateForm.CheckUpdate(productId, version, email);
            }
            catch (Exception ex)
            {
                // Any exception from creating the form or from the check is written to trace
                // output and is not passed to the caller.
                Trace.WriteLine(ex.Message);
            }
        }

        #endregion
    }
}
