/*
 * Each test lays out an installer under a fresh temporary root, runs it through Mono with HOME and
 * the event log redirected into that root, and then reads back the log entries and the copied
 * DLLs. The installers differ in how they find Visual Studio: VS2015 through an HKCU value written
 * as Mono's registry files, VS2017 through an HKLM value set only for the run, and VS2019 through
 * a vswhere.exe script beside a copied mono binary. InstallerDir and any devenv.com script must be
 * in place before RunInstaller starts the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs each wizard installer under mono in a layout of its own: its own HOME (and so its own
    /// HKCU), an event log folder, the installer with two DLLs in a folder whose name ends in a
    /// backslash, and stand-in Visual Studio folders, devenv.com and vswhere.exe scripts.
    /// </summary>
    public class WizardInstallerTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own root.
        /// </summary>
        private readonly string root = Run.TempDir();

        private string InstallerDir(string exe, bool withDlls)
        {
            // On Unix the trailing backslash is part of the folder name, and RunInstaller builds
            // the same name, so the two must stay in step.
            string dir = Path.Combine(root, "inst\\");
            Directory.CreateDirectory(dir);
            // File.Copy throws if the target exists, so a test calls InstallerDir only once.
            File.Copy(Path.Combine(Run.Dir, exe), Path.Combine(dir, exe));
            if (withDlls)
            {
                File.WriteAllText(Path.Combine(dir, "Wiz.dll"), "wizard");
                File.WriteAllText(Path.Combine(dir, "Wiz2.dll"), "wizard 2");
            }
            return dir;
        }

        private void Script(string path, string body)
        {
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            // The shebang and the executable bit let the script be started as a program;
            // WaitForExit makes sure chmod is done before that happens.
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }

        /// <summary>
        /// A devenv.com that writes its arguments beside itself and exits with the code given.
        /// Mono starts a program at the path given with its backslashes turned into slashes, so
        /// the script stands there.
        /// </summary>
        private string Devenv(string path, int exitCode)
        {
            path = path.Replace('\\', '/');
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // $0 is the script's own path, so the arguments land in "<path>.args", the file
            // returned; the exit code lets a test make devenv fail.
            Script(path, "echo \"$@\" > \"$0.args\"\nexit " + exitCode);
            return path + ".args";
        }

        private string[] RunInstaller(string exe, string monoBinary = "mono")
        {
            string log = Path.Combine(root, "log");
            string output;
            // No arguments and no input are given; the callback swaps the binary that runs the
            // installer and points HOME, where Mono keeps the HKCU registry, and the event log
            // into the root.
            int rc = Run.Mono(Path.Combine(root, "inst\\", exe), "", "", out output, psi =>
            {
                psi.FileName = monoBinary;
                psi.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
                psi.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + log;
            });
            // The installer's output is the failure message, so a non-zero exit shows what it
            // printed.
            Assert.True(rc == 0, output);
            string dir = Path.Combine(log, "Application");
            // Entries are numbered files sorted by number, not by name: with ten entries a name
            // sort would put 10.log before 2.log. A file name that is not a number makes int.Parse
            // throw.
            return Directory.GetFiles(dir, "*.log").OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f)))
                .Select(f => File.ReadAllText(f)).ToArray();
        }

        private static void AssertCopied(string publicAssemblies, string[] log)
        {
            Assert.Equal("wizard", File.ReadAllText(publicAssemblies + "/Wiz.dll"));
            Assert.Equal("wizard 2", File.ReadAllText(publicAssemblies + "/Wiz2.dll"));
            // Each DLL needs its own copy message; "Wiz2.dll" does not contain "Wiz.dll", so the
            // two checks cannot match the same entry.
            Assert.Contains(log, e => e.Contains("Setup copied the wizard extension") && e.Contains("Wiz.dll"));
            Assert.Contains(log, e => e.Contains("Setup copied the wizard extension") && e.Contains("Wiz2.dll"));
        }

        private void Hkcu(string key, string name, string value)
        {
            // The key path is lower-cased and split into folders:
            // SOFTWARE\Microsoft\VisualStudio\14.0_Config becomes
            // software/microsoft/visualstudio/14.0_config under CurrentUser.
            string dir = Path.Combine(root, "home", ".mono", "registry", "CurrentUser", key.ToLower().Replace('\\', '/'));
            Directory.CreateDirectory(dir);
            // Each key folder holds one string value, and a second call on the same key replaces
            // it; Escape keeps a path with & or < valid XML.
            File.WriteAllText(Path.Combine(dir, "values.xml"),
                "<values>\n<value name=\"" + name + "\"\ntype=\"string\">" + System.Security.SecurityElement.Escape(value) + "</value>\n</values>\n");
        }

        [Fact]
        public void Vs2015InstallerCopiesIntoTheInstallDirFromHkcu()
        {
            InstallerDir("WizardInstallW.VS2015.exe", true);
            string vs = Path.Combine(root, "vs14\\");
            Directory.CreateDirectory(vs + "PublicAssemblies\\");
            Hkcu("SOFTWARE\\Microsoft\\VisualStudio\\14.0_Config", "InstallDir", vs);
            string[] log = RunInstaller("WizardInstallW.VS2015.exe");
            // The entry with the lowest number is the start message, and it carries the event
            // source.
            Assert.Contains("Wizard extension installer started in", log[0]);
            Assert.Contains("Source: Melbenor", log[0]);
            AssertCopied(vs + "PublicAssemblies\\", log);
        }

        [Fact]
        public void Vs2015InstallerWithoutDllsLogsTheError()
        {
            InstallerDir("WizardInstallW.VS2015.exe", false);
            string vs = Path.Combine(root, "vs14\\");
            Directory.CreateDirectory(vs + "PublicAssemblies\\");
            Hkcu("SOFTWARE\\Microsoft\\VisualStudio\\14.0_Config", "InstallDir", vs);
            string[] log = RunInstaller("WizardInstallW.VS2015.exe");
            // EntryType 1 is EventLogEntryType.Error, so the missing DLLs must be logged as an
            // error.
            Assert.Contains(log, e => e.Contains("EntryType: 1") && e.Contains("No DLL file found"));
        }

        private string Vs2017(int devenvExit)
        {
            InstallerDir("WizardInstallW.VS2017.exe", true);
            string vs = Path.Combine(root, "vs15\\");
            Directory.CreateDirectory(vs + "Common7\\IDE\\PublicAssemblies\\");
            return Devenv(vs + "Common7\\IDE\\devenv.com", devenvExit);
        }

        private string[] RunVs2017()
        {
            // HKLM is shared by the whole run, so the value exists only around the installer and
            // is removed in the finally block even when the run fails.
            RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\VisualStudio\\SxS\\VS7");
            try
            {
                key.SetValue("15.0", Path.Combine(root, "vs15\\"));
                // Flush pushes the value to storage before the separate installer process reads
                // it.
                key.Flush();
                return RunInstaller("WizardInstallW.VS2017.exe");
            }
            finally
            {
                key.DeleteValue("15.0");
                key.Close();
            }
        }

        [Fact]
        public void Vs2017InstallerCopiesIntoTheHklmFolderAndInstallsTemplates()
        {
            string args = Vs2017(0);
            string[] log = RunVs2017();
            AssertCopied(Path.Combine(root, "vs15\\") + "Common7\\IDE\\PublicAssemblies\\", log);
            Assert.Equal("/installvstemplates", File.ReadAllText(args).Trim());
            Assert.DoesNotContain(log, e => e.Contains("failed"));
        }

        [Fact]
        public void Vs2017InstallerLogsAFailingDevenv()
        {
            Vs2017(1);
            string[] log = RunVs2017();
            Assert.Contains(log, e => e.Contains("Executing  devenv.com /installvstemplates failed"));
        }

        /// <summary>
        /// The VS2019 installer looks for vswhere.exe beside its process's main module, under Mono the mono binary:
        /// a copy of it in the run's own folder makes that folder the one searched.
        /// </summary>
        private string Vs2019Mono(string vswhereOutput)
        {
            InstallerDir("WizardInstallW.VS2019.exe", true);
            string monoDir = Path.Combine(root, "mono");
            Directory.CreateDirectory(monoDir);
            string mono = Path.Combine(monoDir, "mono-sgen");
            // The test needs mono-sgen at /usr/bin; the copy is made executable before it becomes
            // the process's FileName.
            File.Copy("/usr/bin/mono-sgen", mono);
            Process.Start("chmod", "+x \"" + mono + "\"").WaitForExit();
            // vswhere.exe is started as "<folder>\vswhere.exe", which Mono turns into a path in
            // the folder.
            Script(Path.Combine(monoDir, "vswhere.exe"), vswhereOutput);
            return mono;
        }

        [Fact]
        public void Vs2019InstallerAsksVswhereAndInstallsTemplates()
        {
            string vs = Path.Combine(root, "vs16");
            Directory.CreateDirectory(vs + "\\PublicAssemblies\\");
            string args = Devenv(vs + "\\devenv.com", 0);
            // The vswhere script prints the path of devenv.exe in the vs16 folder, the one holding
            // devenv.com and PublicAssemblies.
            string[] log = RunInstaller("WizardInstallW.VS2019.exe", Vs2019Mono("echo \"" + vs + "/devenv.exe\""));
            AssertCopied(vs + "\\PublicAssemblies\\", log);
            Assert.Equal("/installvstemplates", File.ReadAllText(args).Trim());
        }

        [Fact]
        public void Vs2019InstallerWithoutVisualStudioCopiesNothing()
        {
            // A vswhere that prints nothing and exits with 0 must end in the no-product message
            // and no copies.
            string[] log = RunInstaller("WizardInstallW.VS2019.exe", Vs2019Mono("exit 0"));
            Assert.Contains(log, e => e.Contains("No Visual Studio 2019 product path was found."));
            Assert.DoesNotContain(log, e => e.Contains("Setup copied"));
        }
    }
}
