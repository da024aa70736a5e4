/*
 * Installs add-in DLLs into Visual Studio 2017 with no user input; all work runs from the form's
 * Load handler, and the form then exits. At startup it reads the install directory from the
 * registry into VS15versions, checking the 64-bit redirected hive only if the native lookup finds
 * nothing. Every DLL beside the executable is then copied into each found directory's
 * PublicAssemblies folder, and devenv.com /installvstemplates is run. Progress and failures are
 * reported only through the Windows event log.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

namespace WizardInstallW
{
    public class Form1 : System.Windows.Forms.Form
    {
        private System.ComponentModel.Container components;
        private static string[] CLargs;
        /// <summary>
        /// Folder of the running executable, with its trailing backslash, set in Form1_Load before
        /// any file lookup.
        /// </summary>
        private string ownDir;
        private Microsoft.Win32.RegistryKey vs;
        /// <summary>
        /// Install directories from the registry "15.0" value; GetVS15CompilerInfo adds at most
        /// one, since the 64-bit lookup runs only when the first finds none.
        /// </summary>
        private ArrayList VS15versions = new ArrayList();
        private bool verbose = true;

        public Form1()
        {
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


        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(466, 108);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "Form1";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Install the VS2017 wizard extensions";
            this.Load += new EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // The arguments are stored but not read by any shown code; the exit code returned is
            // always 0.
            CLargs = args;
            Application.Run(new Form1());
            return 0;
        }

        private void Form1_Load(object sender, EventArgs e)
        {            
            string curFile ="";
            try
            {                
                string exePath = Application.ExecutablePath;
                int index = exePath.LastIndexOf('\\');
                // Keeps the backslash, so "C:\Setup\inst.exe" (last backslash at index 8) gives
                // "C:\Setup\", ready for direct concatenation.
                ownDir = exePath.Substring(0, index+1);
                EventLog.WriteEntry("Melbenor", "Wizard extension installer started in " + ownDir, EventLogEntryType.Information);
            
                //look for VS directories
                GetVS15CompilerInfo();

                //Look for wizard extension dll files in the current folder
                string[] fileNames = Directory.GetFiles(ownDir, "*.dll");
                // With no DLLs, nothing is copied and devenv is not run, even when an install was
                // found.
                if (fileNames.Length == 0)
                {
                    EventLog.WriteEntry("Melbenor", "Setup failed to copy the VS2017 wizard extension. No DLL file found.", EventLogEntryType.Error);
                }
                else
                {
                    //copy dll files to VS directories
                    //and update the wizard dialogs in VS
                    foreach (string dir in VS15versions)
                    {
                        // The registry path is concatenated without a separator, so it must
                        // already end with a backslash.
                        string destination = dir + @"Common7\IDE\PublicAssemblies\";
                        foreach (string fileName in fileNames)
                        {
                            curFile = fileName;
                            int lastSlash = fileName.LastIndexOf("\\");
                            string baseName = fileName.Substring(lastSlash+1);
                            // Overwrites any existing copy. A failure jumps to the outer catch,
                            // skipping the remaining files and directories.
                            File.Copy(fileName, destination + baseName, true);
                            EventLog.WriteEntry("Melbenor", "Setup copied the wizard extension " + curFile + " into folder " + destination, EventLogEntryType.Information);
                        }
                                            
                        // Makes Visual Studio reload its template cache so the copied wizard DLLs
                        // are picked up.
                        ProcessStartInfo psi = new ProcessStartInfo(dir + @"Common7\IDE\devenv.com", "/installvstemplates");
                        Process p = Process.Start(psi);
                        // Waits at most 5 seconds. ExitCode may be read only after exit, so a
                        // still-running process is left running and nothing is logged.
                        p.WaitForExit(5000);
                        if (p.HasExited && p.ExitCode != 0)
                        {
                            EventLog.WriteEntry("OPCDA.NET Setup", "Executing  devenv.com /installvstemplates failed");
                        }                    
                    }
                }
            }
            catch (Exception e2)
            {
                // curFile names the last DLL started, or stays empty if the failure came before
                // any copy.
                EventLog.WriteEntry("Melbenor", "Setup failed to copy the VS2017 wizard extension " + curFile + ".  " + e2.Message, EventLogEntryType.Error);
            }
            // Closes the application as soon as loading finishes, so the form is never used
            // interactively.
            Application.Exit();           
        }
        

        /// <summary>
        /// Fills VS15versions from the SxS\VS7 registry key; any exception is logged, leaving the
        /// list empty or partly filled.
        /// </summary>
        private void GetVS15CompilerInfo()
        {
            try
            {
                string versionandpath = null;
                //look under HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\VisualStudio\SxS\VS7
                Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
                // Opened from HKEY_LOCAL_MACHINE under the process's registry view; the
                // Wow6432Node branch below covers a 32-bit view missing the entry.
                Microsoft.Win32.RegistryKey software = localMachine.OpenSubKey("SOFTWARE");
                Microsoft.Win32.RegistryKey microsoft = software.OpenSubKey("Microsoft");
                
                vs = microsoft.OpenSubKey(@"VisualStudio\\" + @"SxS\VS7");
                if (vs != null)
                {
                    // A missing "15.0" value returns null, which also triggers the Wow6432Node
                    // lookup.
                    versionandpath = (string)vs.GetValue("15.0");
                    if (versionandpath != null)
                    {
                        VS15versions.Add(versionandpath);
                    }
                }
                //check for 64 bit window machines
                if (versionandpath == null)
                {                   
                    Microsoft.Win32.RegistryKey wow = software.OpenSubKey("Wow6432Node");
                    if (wow != null)
                    {                       
                        Microsoft.Win32.RegistryKey microsoft2 = wow.OpenSubKey("Microsoft");
                        vs = microsoft2.OpenSubKey(@"VisualStudio\\" + @"SxS\VS7");
                        if (vs != null)
                        {
                            versionandpath = (string)vs.GetValue("15.0");
                            if (versionandpath != null)
                            {
                                VS15versions.Add(versionandpath);
                            }
                        }
                    }
                }

                // Reached with an empty list when neither location holds the value; Form1_Load
                // then copies nothing.
                if (VS15versions.Count == 0)
                {
                    if (verbose)
                    {
                        EventLog.WriteEntry("Melbenor", "Visual Studio 2017 not found");
                    }
                }
            }
            catch (Exception e2)
            {
                EventLog.WriteEntry("Melbenor", "Setup failed to read the Visual Studio 2017 installation directories from the Registry.   " + e2.Message);
            }
        }     
    }
}
