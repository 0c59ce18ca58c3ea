/*
 * Starts one of two executables. If a text file in a fixed folder under the common application
 * data folder names an existing file, the program creates an empty marker file in that same folder
 * and launches that path. Otherwise it launches RemoveHelper.exe from the current directory. Both
 * launches use the shell, run in the target's own folder, and are not waited on.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace VirtualLocationHelper
{
    class Program
    {
        static void Main(string[] args)
        {
            // 环境路径：C:\ProgramData\Syromex\VirtualLocation
            string folder_path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Syromex"),"VirtualLocation");
            string install_path_txt = Path.Combine(folder_path, "installPath.txt");
            // This flag stays false when the text file is missing or names no existing file, which
            // sends control to the fallback launch below.
            bool call_main = false;
            var installPath = "";
            //读取 installPath.txt
            if (File.Exists(install_path_txt))
            {
                installPath = File.ReadAllText(install_path_txt);
                //去掉换行符以及空格
                installPath = installPath.Replace(Environment.NewLine, "").Trim();
                if (File.Exists(installPath))
                {
                    call_main = true;

                    //创建标记文件 FromTookit.txt，用于表明从Taoolkit启动
                    var fromtookit = Path.Combine(folder_path, "FromTookit.txt");
                    if (!File.Exists(fromtookit)) 
                    {
                        // File.Create returns an open stream, so disposing it releases the handle
                        // and leaves an empty file. An existing marker is left as it is.
                        File.Create(fromtookit).Dispose();
                    }

                    ProcessStartInfo info = new ProcessStartInfo(installPath)
                    {
                        WorkingDirectory = Path.GetDirectoryName(installPath),
                        UseShellExecute = true
                    };
                    Process.Start(info);
                }
            }

            if (call_main == false)
            {
                //正常启动
                var filepath = Path.Combine(Environment.CurrentDirectory, "RemoveHelper.exe");
                ProcessStartInfo info = new ProcessStartInfo(filepath)
                {
                    WorkingDirectory = Path.GetDirectoryName(filepath),
                    UseShellExecute = true
                };
                Process.Start(info);
            }
        }
    }
}
