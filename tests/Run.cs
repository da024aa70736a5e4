using System;
using System.Diagnostics;
using System.IO;

// Windows Forms under Mono is not meant for forms on several threads at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs a program of the suite under mono as its own process.
    /// </summary>
    internal static class Run
    {
        public static string Dir { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "opctools-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Starts mono with the program and its arguments, writes input to its standard input and
        /// waits at most 60 seconds; gives the exit code and what it printed.
        /// </summary>
        public static int Mono(string exe, string arguments, string input, out string output, Action<ProcessStartInfo> setUp = null)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments);
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            if (setUp != null) setUp(psi);
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.Write(input);
                p.StandardInput.Close();
                string error = "";
                p.ErrorDataReceived += (s, e) => { if (e.Data != null) error += e.Data + "\n"; };
                p.BeginErrorReadLine();
                output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(60000))
                {
                    p.Kill();
                    throw new TimeoutException(exe + " did not end");
                }
                output += error;
                return p.ExitCode;
            }
        }
    }
}
