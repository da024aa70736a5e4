using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace WizardInstallW
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

        /// <summary>
        /// Command line arguments. One way is to access them directly in Main via args, or here by string CLargs.
        /// </summary>
        static String[] CLargs;

        /// <summary>
        /// A list that collects all VS16 istances installed on this machine. 
        /// </summary>
        List<string> VS16versions = new List<string>();

        bool verbose = true;

        private string ownDir;
        private Microsoft.Win32.RegistryKey vs;



        public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(466, 108);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "Form1";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Install the VS2017 wizard extensions";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
		static int Main(string[] args) 
		{
            CLargs = args;         // Parameters can also be accessed by string CLargs.
			Application.Run(new Form1());
			return 0;
		}



		private void Form1_Load(object sender, System.EventArgs e)
		{
			string	file = "";

			try 
			{
                string filename = Application.ExecutablePath;
                // Hinter ExecutablePath beginnt der Pfad und die Datei (Hinweis: StackOverFlow sei Dank!)
                int lslash = filename.LastIndexOf('\\');
                // Keeps the trailing backslash, so ownDir is the folder holding this executable.
                ownDir = filename.Substring(0, lslash + 1);

                EventLog.WriteEntry("OPCDA.NET-UA", "Wizard extension installer started in " + ownDir,
                        EventLogEntryType.Information);

                GetVS16CompilerInfo();

                // Every DLL in that folder is copied, not only specific names.
                String[] files_to_copy = Directory.GetFiles(ownDir, "*.dll");

                if (files_to_copy.Length == 0)
				{
                    EventLog.WriteEntry("OPCDA.NET-UA", "Setup failed to copy the VS2019 wizard extension. No DLL file found.",
                            EventLogEntryType.Error);
                }
				else 
				{
                    foreach (string s in VS16versions)
                    {
                        String public_assemblies = s + "\\" + @"PublicAssemblies\";
                        foreach (string sFile in files_to_copy)
                        {
                            // Remembered so the catch block can name the file that failed; it
                            // stays empty if the failure happens before any copy.
                            file = sFile;
                            int lastslash = sFile.LastIndexOf(@"\");
                            string fileName = sFile.Substring(lastslash + 1);
                            // Overwriting lets a rerun replace libraries copied earlier.
                            File.Copy(sFile, public_assemblies + fileName, true); // true == overwrite existing file at destination

                            EventLog.WriteEntry("OPCDA.NET-UA", "Setup copied the wizard extension " + file + " into folder " + public_assemblies,
                                    EventLogEntryType.Information);
                        }

                        /// Execute after the new wizard extension has been installed:
                        /// devenv.exe /installvstemplates
                        System.Diagnostics.ProcessStartInfo psi = new ProcessStartInfo(s + @"\devenv.com", @"/installvstemplates");
                        Process p = Process.Start(psi);
                        // Waits at most 5 seconds; if devenv is still running, no result is
                        // checked and the next instance starts.
                        p.WaitForExit(5000);
                        if (p.HasExited && p.ExitCode != 0)
                        {
                            /// Report the failure of the template installation.
                            EventLog.WriteEntry("OPCDA.NET-UA Setup", @"Executing  devenv.com /installvstemplates failed");
                        }
                        p.Dispose();
                    }
                }
            }
			catch (Exception e2) 
			{
                // Any exception stops copying for all remaining instances and files.
                EventLog.WriteEntry("OPCDA.NET-UA",
                        "Setup failed to copy the VS2017 wizard extension " + file + ".  " + e2.Message,
                        EventLogEntryType.Error);
            }
            // Closes the form as soon as the work is done, so the window needs no user input.
            Application.Exit();
		}

        void GetVS16CompilerInfo()
        {
            try
            {
                /// Find the Visual Studio 2019 installation directories.
                /// Determine the directory in which this install is located and use the vswhere found there.

                Process p = Process.GetCurrentProcess();
                // vswhere.exe is expected beside this executable; if it is missing, the exception
                // is logged and the list stays empty.
                FileInfo fi = new FileInfo(p.MainModule.FileName);
                string directory = fi.DirectoryName;
                // Version range 16.x selects only 2019 instances; productPath makes vswhere print
                // one full devenv.exe path per line, which is why each line is stripped to its
                // folder below.
                ProcessStartInfo psi = new ProcessStartInfo(directory + @"\vswhere.exe", @"-nologo -property productPath -version [16.0,16.99]");
                psi.WorkingDirectory = directory;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.CreateNoWindow = false;
                Process vswhere = Process.Start(psi);
                // Reading output until the stream ends keeps vswhere from blocking on a full pipe
                // before it can exit.
                while (!vswhere.StandardOutput.EndOfStream)
                {
                    /// The returned product path includes a filename at the end; strip it off.
                    string s = vswhere.StandardOutput.ReadLine();
                    // For example, "C:\X\devenv.exe" yields "C:\X".
                    FileInfo strip = new FileInfo(s);
                    VS16versions.Add(strip.DirectoryName);
                }
                // vswhere may close its output before it exits, so its exit is waited for before
                // the exit code is checked.
                vswhere.WaitForExit();
                if (vswhere.HasExited && vswhere.ExitCode != 0)
                {
                    EventLog.WriteEntry("OPCDA.NET Setup",
                            @"Executing vswhere.exe failed with exit code  " + vswhere.ExitCode.ToString());
                }
                vswhere.Dispose();
                if (VS16versions.Count == 0)
                {
                    EventLog.WriteEntry("OPCDA.NET Setup",
                            @"No Visual Studio 2019 product path was found.");
                }
            }
            catch (Exception e)
            {
                EventLog.WriteEntry("Melbenor",
                        "Setup failed to determine the Visual Studio 2019 installation directory.   " + e.Message);
            }
        }
    }
}
