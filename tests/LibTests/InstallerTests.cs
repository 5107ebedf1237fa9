/*
 * Runs the uninstall step of InstallLib.Installer1 under Mono's installutil in a child process
 * whose HOME points at a fresh temp directory. That way the registry it edits is a file tree the
 * test builds and then reads back. The Run key is seeded with two values beforehand, and
 * afterwards only the NRBackgroundSoft entry must be gone.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace LibTests
{
    public class InstallerTests
    {
        // Mono keeps HKEY_CURRENT_USER under $HOME/.mono/registry, one values.xml per key.
        private const string RunKey = ".mono/registry/CurrentUser/software/microsoft/windows/currentversion/run/values.xml";

        [Fact]
        public void Uninstall_RemovesAutoStartValueOnly_WhenNRBackgroundSoftKeyIsAbsent()
        {
            // A Guid keeps each run's home directory separate.
            string home = Path.Combine(Path.GetTempPath(), "installhome-" + Guid.NewGuid());
            string values = Path.Combine(home, RunKey);
            Directory.CreateDirectory(Path.GetDirectoryName(values));
            // The values file holds two string values in the form Mono stores them, with
            // NRBackgroundSoft as the value to remove and Other as the one to keep.
            File.WriteAllText(values,
                "<values>\n<value name=\"NRBackgroundSoft\"\ntype=\"string\">C:\\NR\\NRBackgroundSoft.exe</value>\n" +
                "<value name=\"Other\"\ntype=\"string\">other.exe</value>\n</values>\n");

            string dll = typeof(InstallLib.Installer1).Assembly.Location;
            var psi = new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe /u \"" + dll + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetDirectoryName(dll),
            };
            // With HOME redirected, Mono resolves CurrentUser under the temporary home instead of
            // the user running the tests.
            psi.EnvironmentVariables["HOME"] = home;
            using (var p = Process.Start(psi))
            {
                // Standard output is read to the end before WaitForExit, so a full pipe cannot
                // stall the child.
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
            }

            string after = File.ReadAllText(values);
            Assert.DoesNotContain("NRBackgroundSoft", after);
            Assert.Contains("other.exe", after);
            // The software/nrbackgroundsoft key was never created and must still be absent;
            // uninstall has to succeed without it.
            Assert.False(Directory.Exists(Path.Combine(home, ".mono/registry/CurrentUser/software/nrbackgroundsoft")));
            Directory.Delete(home, true);
        }
    }
}
