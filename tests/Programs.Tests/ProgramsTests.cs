/*
 * Runs the built launcher, .NET check and removal helper programs under mono through Run, and
 * judges them by the files and output they leave. RemoveHelper deletes DraveBexVirtualLocation.exe
 * from its working folder. The launcher tests reuse it as the started product, so a vanished
 * target file shows which folder a process was started in. The launcher tests share state under
 * /usr/share/Syromex: one creates and removes it, and the other clears it first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    // Both launcher tests touch the one installPath.txt, so they share a class and never run at once.
    public class LauncherTests
    {
        /// <summary>
        /// Fixed folder where the launcher looks for installPath.txt; the first test creates it and
        /// deletes its parent afterwards.
        /// </summary>
        static readonly string ProductFolder = "/usr/share/Syromex/VirtualLocation";

        [Fact]
        public void InstalledProductIsStartedInItsOwnFolderAndMarked()
        {
            string installed = Run.NewFolder();
            string target = Path.Combine(installed, "DraveBexVirtualLocation.exe");
            File.WriteAllText(target, "");
            // The product is a copy of RemoveHelper, so the target in installed disappears only if
            // the launcher starts it with installed as its working folder.
            File.Copy(Run.Bin("RemoveHelper.exe"), Path.Combine(installed, "Product.exe"));
            Directory.CreateDirectory(ProductFolder);
            string mark = Path.Combine(ProductFolder, "FromTookit.txt");
            // A mark left by an earlier run would let the assertion below pass without the
            // launcher writing it.
            File.Delete(mark);
            // The file holds the full path of the product exe, ending in a newline.
            File.WriteAllText(Path.Combine(ProductFolder, "installPath.txt"), Path.Combine(installed, "Product.exe") + Environment.NewLine);
            try
            {
                // The launcher runs from a fresh empty folder, so a deletion in installed cannot
                // come from its current folder.
                Run.Mono("VirtualLocationHelper.exe", "", Run.NewFolder());
                Assert.True(File.Exists(mark));
                // The deletion may happen after the launcher itself returns, so it is polled for
                // up to 30 seconds.
                Assert.True(Run.WaitFor(() => !File.Exists(target)));
            }
            finally
            {
                // Removes the whole tree, including installPath.txt, so the other launcher test
                // finds no install path.
                Directory.Delete("/usr/share/Syromex", true);
            }
        }

        [Fact]
        public void WithoutInstallPathRemoveHelperIsStartedFromTheCurrentFolder()
        {
            // With no installPath.txt the launcher falls back to RemoveHelper.exe in its current
            // folder, which is work here.
            if (Directory.Exists("/usr/share/Syromex"))
                Directory.Delete("/usr/share/Syromex", true);
            string work = Run.NewFolder();
            File.Copy(Run.Bin("RemoveHelper.exe"), Path.Combine(work, "RemoveHelper.exe"));
            string target = Path.Combine(work, "DraveBexVirtualLocation.exe");
            File.WriteAllText(target, "");
            Run.Mono("VirtualLocationHelper.exe", "", work);
            Assert.True(Run.WaitFor(() => !File.Exists(target)));
        }
    }

    public class DotNetCheckTests
    {
        [Fact]
        public void EveryLibraryReportsWellAndReflectionOnlyOnItsExactSwitch()
        {
            var plain = Run.Mono("NFW4CHk.exe", "", Run.NewFolder());
            Assert.Equal(0, plain.code);
            // Splitting on " is well." gives one more piece than there are matches, so 21 pieces
            // mean 20 reported libraries.
            Assert.Equal(20, plain.output.Split(new[] { " is well." }, StringSplitOptions.None).Length - 1);
            Assert.DoesNotContain("Reflaction", plain.output);

            // The lowercase switch adds the reflection line and the mixed-case one does not, so
            // the switch is matched case-sensitively.
            Assert.Contains(".Net Framework 2.0 System.Reflaction is well.", Run.Mono("NFW4CHk.exe", "-checkreflation", Run.NewFolder()).output);
            Assert.DoesNotContain("Reflaction", Run.Mono("NFW4CHk.exe", "-CheckReflation", Run.NewFolder()).output);
        }

        [Fact]
        public void FirstFailureStopsWithTheErrorLine()
        {
            // An empty DISPLAY leaves the check no X display to open.
            var run = Run.Mono("NFW4CHk.exe", "", Run.NewFolder(), display: "");
            Assert.Equal(255, run.code);
            Assert.Contains("Check .Net Framework 2.0 Error:", run.output);
            // No later success line may follow the first error.
            Assert.DoesNotContain("System.Windows.Forms is well.", run.output);
        }
    }

    public class RemoveHelperTests
    {
        [Fact]
        public void DeletesTheFileInTheCurrentFolder()
        {
            string work = Run.NewFolder();
            string target = Path.Combine(work, "DraveBexVirtualLocation.exe");
            File.WriteAllText(target, "");
            // RemoveHelper acts on its working folder, so work is passed as the folder to run in.
            var run = Run.Mono("RemoveHelper.exe", "", work);
            Assert.Equal(0, run.code);
            Assert.False(File.Exists(target));
        }

        [Fact]
        public void WaitsQuietlyForALockedFileAndDeletesItOnceReleased()
        {
            string work = Run.NewFolder();
            string target = Path.Combine(work, "DraveBexVirtualLocation.exe");
            File.WriteAllText(target, "");
            // chattr +i makes the file immutable, so the helper cannot delete it until the flag is
            // cleared below.
            Process.Start("chattr", "+i " + target).WaitForExit();
            using (Process helper = Process.Start(new ProcessStartInfo("mono", Run.Bin("RemoveHelper.exe")) { WorkingDirectory = work, UseShellExecute = false }))
            {
                // Three seconds with the file locked, after which the helper's spent CPU is
                // sampled.
                Thread.Sleep(3000);
                // utime + stime, in ticks of 1/100 s (Mono gives no CPU time for another process)
                string[] stat = File.ReadAllText("/proc/" + helper.Id + "/stat").Split(')')[1].Split(' ');
                int cpu = int.Parse(stat[12]) + int.Parse(stat[13]);
                Process.Start("chattr", "-i " + target).WaitForExit();
                Assert.True(helper.WaitForExit(5000));
                Assert.Equal(0, helper.ExitCode);
                Assert.False(File.Exists(target));
                // 100 ticks is one second of CPU over about three seconds of waiting; the limit
                // catches a helper that spins instead of pausing between attempts.
                Assert.True(cpu < 100, "busy for " + cpu + " ticks");
            }
        }
    }
}
