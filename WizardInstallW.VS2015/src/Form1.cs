/*
 * Copies the DLL files that sit next to the running executable into a PublicAssemblies subfolder
 * of each install directory found in the registry, overwriting existing copies. Everything happens
 * in the form's load handler, which first fills the directory list from registry keys under
 * HKEY_CURRENT_USER and then runs the copy loop over that list. Progress and errors go to the
 * Windows event log instead of the screen. The handler ends by calling Application.Exit, so the
 * form closes as soon as it has loaded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;

namespace WizardInstallW
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		#region Class data
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private static string[] CLargs;
		/// <summary>
		/// Folder of the running executable, including its trailing backslash, so file names can be
		/// appended directly; set in Form1_Load.
		/// </summary>
		private string ownDir;
		private RegistryKey vs;
		/// <summary>
		/// Install directory strings in the order found; each is joined directly with
		/// PublicAssemblies\, so it must already end in a backslash.
		/// </summary>
		private System.Collections.ArrayList VS14versions = new System.Collections.ArrayList();
		/// <summary>
		/// When true, the registry lookup logs every key or value it fails to find; nothing shown
		/// sets it to false.
		/// </summary>
		private bool verbose = true;
		#endregion

		#region Constructor etc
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
            this.Text = "Install the VS2015 wizard extensions";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
		}
		#endregion
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static int Main(string [] args)
		{
			CLargs=args;

			// Run blocks until the load handler calls Application.Exit, and Main then returns 0
			// whether or not any copy succeeded.
			Application.Run(new Form1());
            return 0;
		}

        private void Form1_Load(object sender, EventArgs e)
        {
            string sourceFile = "";
			try
			{
				string sSource=Application.ExecutablePath;
				// For C:\Setup\Inst.exe the last backslash is at index 8, so the substring of
				// length 9 gives C:\Setup\ with the separator kept.
				int index=sSource.LastIndexOf('\\');
				ownDir=sSource.Substring(0,index+1);
                EventLog.WriteEntry("Melbenor", "Wizard extension installer started in " + ownDir, EventLogEntryType.Information);

                // Must run before the copy loop, which only reads the list this call fills.
                GetVS14CompilerInfo();

				string [] files = Directory.GetFiles(ownDir, "*.dll");
				if (files.Length == 0)
				{
					EventLog.WriteEntry("Melbenor", "Setup failed to copy the VS2015 wizard extension. No DLL file found.", EventLogEntryType.Error);
				}
				else
				{
					// With two directories and three DLLs this makes six copies; an empty list
					// copies nothing and logs no error here.
					foreach(string version in VS14versions)
					{
						foreach (string file in files)
						{
							// Kept outside the loop so the catch can name the file being copied;
							// one failure stops all remaining copies.
							sourceFile = file;
							int lastSlash = file.LastIndexOf("\\");
							string fileName = file.Substring(lastSlash + 1);
							// If PublicAssemblies does not exist, File.Copy throws and the catch
							// below logs it.
							File.Copy(file, version + "PublicAssemblies\\" + fileName, true);
							EventLog.WriteEntry("Melbenor", "Setup copied the wizard extension " + sourceFile + " into folder " + version + "PublicAssemblies", EventLogEntryType.Information);
						}
					}
				}
			}
			catch(Exception ex)
			{
				EventLog.WriteEntry("Melbenor", "Setup failed to copy the VS2015 wizard extension " + sourceFile + ".  " +ex.Message, EventLogEntryType.Error);
			}
			Application.Exit ();
		}
		/// <summary>
		/// Populates the VS14versions array with Visual Studio 2015 locations from the registry
		/// </summary>
		private void GetVS14CompilerInfo()
		{
			// VS 14
			try 
			{
				RegistryKey currentUser=Registry.CurrentUser; // HKEY_CURRENT_USER
				RegistryKey software=currentUser.OpenSubKey("SOFTWARE");
				RegistryKey microsoft=software.OpenSubKey("Microsoft");

				vs=microsoft.OpenSubKey("VisualStudio\\14.0_Config");
				string path=null;
				if (vs!=null)
				{
					path=(string)vs.GetValue("InstallDir");
					if (path!=null)
					{
						VS14versions.Add(path);
					}
				}
				// The Wow6432Node branch is tried only when the first probe yielded no InstallDir.
				if (path==null)
				{
					RegistryKey wow=software.OpenSubKey("Wow6432Node");
					if (wow!=null)
					{
						RegistryKey microsoft2=wow.OpenSubKey("Microsoft");
						vs=microsoft2.OpenSubKey("VisualStudio\\14.0_Config");
						if (vs!=null)
						{
							path=(string)vs.GetValue("InstallDir");
							if (path!=null)
							{
								VS14versions.Add(path);
							}
						}
					}
				}
				//VS14 express instances
				path = null;
				// path was reset just above, so the fallback test below depends only on this
				// probe.
				RegistryKey express = microsoft.OpenSubKey("VisualStudio\\14.0Exp_Config");
				if (express != null)
				{
					path = (string)express.GetValue("InstallDir");
					if (path != null)
					{
						VS14versions.Add(path);
						if (verbose)
						{
							EventLog.WriteEntry("Melbenor", "VS2015 Express added");
						}
					}
					else
					{
						if (verbose)
						{
							EventLog.WriteEntry("Melbenor", "Value InstallDir not found in VisualStudio\\14.0Exp_Config key");
						}
					}
				}
				else
				{
					if (verbose)
					{
						EventLog.WriteEntry("Melbenor", "VisualStudio\\14.0Exp_Config key not found");
					}
				}
				if (path == null)
				{
					RegistryKey wow = software.OpenSubKey("Wow6432Node");
					if (wow != null)
					{
						RegistryKey microsoft2 = wow.OpenSubKey("Microsoft");
						// This fallback reads a differently named key from the one probed above.
						vs = microsoft2.OpenSubKey("VSWinExpress\\14.0Exp_Config");
						if (vs != null)
						{
							path = (string)vs.GetValue("InstallDir");
							if (path != null)
							{
								VS14versions.Add(path);
							}
						}
					}
					else
					{
						if (verbose)
						{
							EventLog.WriteEntry("Melbenor", "Wow6432Node not found");
						}
					}
				}

				// Only logged; Form1_Load still runs its copy loop, which then does nothing.
				if (VS14versions.Count == 0)
				{
					if (verbose)
					{
						EventLog.WriteEntry("Melbenor", "Visual Studio 2015 not found");
					}
				}
			}
			catch(Exception ex)
			{
				// Directories added before the exception stay in the list, and Form1_Load still
				// copies into them.
				EventLog.WriteEntry("Melbenor", "Setup failed to read the Visual Studio 2015 installation directories from the Registry.   " + ex.Message);
                return;
            }
		}    
	}
}
