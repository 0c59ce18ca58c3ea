/*
 * Starts built programs under mono in chosen working folders, captures their exit code and
 * standard output, and polls for effects they leave on disk; NewFolder gives each run its own
 * empty folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
    /// <summary>Runs a built program under mono, as a user starts it, and waits on what it leaves.</summary>
    static class Run
    {
        /// <summary>
        /// Built programs sit next to the test assembly, so they are looked up in its base
        /// directory.
        /// </summary>
        public static string Bin(string exe) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe);

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "t" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static (int code, string output) Mono(string exe, string args, string workDir, string display = null)
        {
            // The exe path is quoted for spaces; args is appended as given.
            var info = new ProcessStartInfo("mono", "\"" + Bin(exe) + "\" " + args)
            {
                WorkingDirectory = workDir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // Null keeps the inherited DISPLAY; any other value, empty included, replaces it.
            if (display != null)
                info.EnvironmentVariables["DISPLAY"] = display;
            using (Process p = Process.Start(info))
            {
                // Reading all output before WaitForExit keeps a full pipe from blocking the child
                // while the parent waits.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode, output);
            }
        }

        public static bool WaitFor(Func<bool> done, int seconds = 30)
        {
            // Polls every 100 ms, so the default 30 seconds allows 300 checks; the final call
            // decides the result.
            for (int i = 0; i < seconds * 10 && !done(); i++)
                Thread.Sleep(100);
            return done();
        }
    }
}
