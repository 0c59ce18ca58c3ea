/*
 * Entry point: allows one uninstaller instance per company and product name, and exits at once
 * when given no arguments. After parsing the arguments it loads language files from beside the
 * executable, applies the skin and runs UninstallForm. When the form closes it stops data
 * collection, calls KillProcess for ProductUpdate and waits three seconds before closing the
 * mutex.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.UI.DataCollectUtil;
using WUL.Engine;
using WUL.Localization;
using PublicUtils;

namespace Uninstaller
{
    static class Program
    {
        private static Mutex appMutex;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool isAppRunning;
            // The out value is true only when this call created the mutex, so the early return
            // below happens when another instance already holds it.
            appMutex = new Mutex(true, string.Format("{0} {1}", Application.CompanyName, Application.ProductName), out isAppRunning);

            if (!isAppRunning)
            {
                return;
            }

            if (args.Length == 0)
            {
                return;
            }

            #region 根据启动参数获取卸载程序的相关参数

            // Runs before anything below that reads AppConsts, such as Language3.
            AppConsts.ReadCmdLine(args);

            #endregion

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // 加载语言资源 (beside the exe, whatever the working directory)
            ML.LoadLanguages(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "UninstallerLanguages"), "*.dat");
            ML.LoadLangResById(AppConsts.Language3);

            // 加载皮肤
            SkinEngine.ChangeSkin("Uninstaller");

            // 启动卸载界面
            Application.Run(new UninstallForm());

            UserDataCollectHelper.Instance.Stop();
            CommonFunction.KillProcess("ProductUpdate", false);
            // Stop starts its exit events on a new thread, so this pause comes after that thread
            // starts and before the mutex is released.
            Thread.Sleep(3000);
            appMutex.Close();
        }
    }
}
