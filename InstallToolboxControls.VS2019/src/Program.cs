/*
 * Adds a .NET control assembly to the Visual Studio 2019 toolbox, or removes its tab when given an
 * uninstall switch, by driving Visual Studio through its DTE automation COM object. Main parses
 * the arguments into static fields, registers a Program instance as the thread's COM message
 * filter, runs InstallControl or UninstallControl, then revokes the filter. Installing opens a
 * throwaway C# Windows application project, retargets it to a framework version, recreates the
 * tab, adds the assembly, then closes and deletes the project. Install failures print a message
 * and set waitForResponse, which keeps the console open until Enter is pressed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using System.IO;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;

namespace InstallToolboxControls {
    /// <summary>
    /// PreserveSig makes each method hand its int straight back to COM as the result, instead of
    /// the runtime turning it into an exception.
    /// </summary>
    [ComImport, Guid("00000016-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOleMessageFilter {
        [PreserveSig]
        int HandleInComingCall(int dwCallType, System.IntPtr hTaskCaller, int dwTickCount, System.IntPtr
   lpInterfaceInfo);
        [PreserveSig]
        int RetryRejectedCall(System.IntPtr hTaskCallee, int dwTickCount, int dwRejectType);
        [PreserveSig]
        int MessagePending(System.IntPtr hTaskCallee, int dwTickCount, int dwPendingType);
    }

    /// <summary>
    /// Program implements the filter itself so that Register can install the instance; COM then
    /// calls RetryRejectedCall whenever Visual Studio rejects a call because it is busy.
    /// </summary>
    class Program : IOleMessageFilter
    {
        /// <summary>
        /// Full path of the assembly to install, built in Main from the executable's folder and
        /// fn4.
        /// </summary>
        private static string ctrlPath4;

        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter
   oldFilter);

        static bool doUninstall = false;
        static string ToolboxTabname4 = "OPCDA.NET Net4";
        static string fn4 = "OpcDaNet.Net4.dll";

        /// <summary>
        /// Set by the failure paths in Main and InstallControl; when true, Main waits for Enter
        /// before exiting so the messages stay visible.
        /// </summary>
        static bool waitForResponse = false;

        /// <summary>
        /// COM message filters only take effect on single-threaded apartment threads, so Main must
        /// run in an STA for Register to matter.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            FileInfo currentExeFile = new FileInfo(Process.GetCurrentProcess().MainModule.FileName);
            string currentExeDir = currentExeFile.DirectoryName;

            // A switch starting with / or - is compared case-insensitively after its first
            // character, so "-Uninstall" and "/UNINSTALL" both set doUninstall, and other switches
            // are ignored. Any other argument replaces the assembly name, and the last one wins.
            foreach (string arg in args)
            {
                if (arg.StartsWith("/") || arg.StartsWith("-"))
                {
                    if (arg.ToLower().Substring(1) == "uninstall")
                    {
                        doUninstall = true;
                    }
                }
                else
                {
                    fn4 = arg;
                }
            }
            // The name is appended to the executable's folder rather than the working directory,
            // so "My.dll" becomes "<exe folder>\My.dll".
            ctrlPath4 = currentExeDir + "\\" + fn4;
            waitForResponse = false;

            if (doUninstall)
            {
                Program Prog = new Program();
                Prog.Register();
                // The result is null if Visual Studio 2019 is not registered; both
                // UninstallControl and InstallControl then return at once without printing
                // anything.
                Type dteVST2019 = Type.GetTypeFromProgID("VisualStudio.DTE.16.0");
                Prog.UninstallControl(dteVST2019, "2019", ToolboxTabname4);
                Prog.Revoke();
            } else
            if (!File.Exists(ctrlPath4))
            {
                Console.WriteLine("The file '" + ctrlPath4 + "' cannot be found.");
                Console.WriteLine("Controls cannot be loaded into  the VS2019 toolbox.");
                waitForResponse = true;
            }
            else
            {
                Program Prog = new Program();
                Prog.Register();
                Type dteVST2019 = Type.GetTypeFromProgID("VisualStudio.DTE.16.0");
                Prog.InstallControl(dteVST2019, "2019", ToolboxTabname4, ctrlPath4, 4);
                Prog.Revoke();
            }

            if (waitForResponse)
            {
                Console.WriteLine("Press <Enter> to exit.");
            }

            // Forcing a collection and running pending finalizers releases the COM wrappers still
            // held for the toolbox, tab and solution objects before the process ends.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            if (waitForResponse)
            {
                Console.ReadLine();
            }
        }

        private void InstallControl(Type type, string vinfo, string ToolboxTabname, string dllPath, int tfw)
        {
            if (type == null) return;

            Console.WriteLine(ToolboxTabname + " controls are being installed into Visual Studio " + vinfo);
            Console.WriteLine("   This may take a while...");

            //create a dynamically created project
            try
            {
                //create an instance of the DTE object in an STA context
                DTE dte = (DTE)Activator.CreateInstance(type, true);

                // create a project
                string tempFileName = Path.GetTempFileName();
                File.Delete(tempFileName);
                string tempSolutionName = Path.GetFileNameWithoutExtension(tempFileName);
                // The temp file name is reused only for its unique base name, and the file is
                // deleted; the project goes into a folder of that name under the temp path.
                string tempSolutionFile = String.Format("{0}{1}", Path.GetTempPath(), tempSolutionName);

                Solution2 soln = dte.Solution as Solution2;
                // Looks up the C# Windows application template, which AddFromTemplate uses to
                // create a project named dummyproj in the temp folder.
                string projectTemplateFile = soln.GetProjectTemplate("WindowsApplication.zip", "CSharp");

                soln.AddFromTemplate(projectTemplateFile, tempSolutionFile, "dummyproj", false); // creates a new project

                // With tfw = 4 the project is retargeted to ".NETFramework,Version=v4.0" before
                // the toolbox tab is rebuilt.
                setFrameworkVersion(soln, tfw);

                //get the toolbox window -- this is the same regardless of C# or VB
                ToolBox tlbx = (ToolBox)dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox).Object;

                // create the toolbox tab
                ToolBoxTab tlbxTab;
                // Any existing tab with the same name is deleted so a reinstall doesn't leave a
                // duplicate; Item throws when the tab is missing, and the empty catch turns that
                // into a no-op.
                try
                {
                    tlbxTab = tlbx.ToolBoxTabs.Item(ToolboxTabname);
                    if (tlbxTab != null)
                    {
                        tlbxTab.Activate();
                        tlbxTab.Delete();
                    }
                }
                catch (Exception)
                {
                }
 
                tlbxTab = tlbx.ToolBoxTabs.Add(ToolboxTabname);

                tlbxTab.Activate();

                //add the custom control to the toolbox
                tlbxTab.ToolBoxItems.Add(ToolboxTabname, dllPath, EnvDTE.vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);


                //close the project  ------------------------------------
                dte.Solution.Close(false);
                // Removing the temp project folder is best effort; a locked or missing folder is
                // ignored.
                try
                {
                    Directory.Delete(tempSolutionFile, true);
                }
                catch (Exception)
                {
                }

                // Looks the tab up again as a check; if that throws, the error is reported and
                // waitForResponse is set, but the success line below is still printed.
                try
                {
                    tlbxTab = tlbx.ToolBoxTabs.Item(ToolboxTabname);
                }
                catch (Exception e)
                {
                    Console.WriteLine("     Checking the toolbox items failed with exception " + e.Message);
                    waitForResponse = true;
                }

                // release the interface
                Marshal.ReleaseComObject(dte);

                Console.WriteLine("     Installed into Visual Studio " + vinfo);
            }
            catch (Exception e)
            {
                // Reached if creating the DTE, building the project or changing the toolbox
                // throws; the message is printed and the console is kept open.
                Console.WriteLine("     Managing the toolbox failed with exception " + e.Message);
                waitForResponse = true;
            }
        }

        private void UninstallControl(Type type, string vinfo, string ToolboxTabname)
        { 
            if (type == null) return;

            Console.WriteLine("Controls are being removed from Visual Studio " + vinfo);

            // If the tab does not exist, Item throws and the bare catch ends the method silently,
            // with no message and waitForResponse left unchanged.
            try
            {
                //create an instance of the DTE object in an STA context
                DTE dte = (DTE)Activator.CreateInstance(type, true);

                //get the toolbox window -- this is the same regardless of C# or VB
                ToolBox tlbx = (ToolBox)dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox).Object;
                
                ToolBoxTab tlbxTab;

                tlbxTab = tlbx.ToolBoxTabs.Item(ToolboxTabname);
                tlbxTab.Activate();
                tlbxTab.Delete();

                Marshal.ReleaseComObject(dte);

                Console.WriteLine("     Controls uninstalled from Visual Studio " + vinfo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes this object the COM message filter for the calling thread; the previous filter
        /// returned in oldFilter is not kept.
        /// </summary>
        private void Register()
        {
            IOleMessageFilter newFilter = this;
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        /// <summary>
        /// Registering null removes the current filter, so COM goes back to its default handling of
        /// rejected calls.
        /// </summary>
        private void Revoke()
        {
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(null, out oldFilter);
        }

        private void setFrameworkVersion(Solution2 sol, int fwv)
        {
            Project p = sol.Projects.Item(1);
            // For fwv = 4 this yields ".NETFramework,Version=v4.0", the form the
            // TargetFrameworkMoniker property holds.
            string fwName = new System.Runtime.Versioning.FrameworkName(".NETFramework", new Version(fwv, 0)).FullName;

            string tmoniker = (string)p.Properties.Item("TargetFrameworkMoniker").Value;

            List<string> projProps = new List<string>();
            foreach (Property prop in p.Properties)
            {
                projProps.Add(prop.Name);
            }

            // The properties are written only when the project's current moniker differs from the
            // wanted one.
            if (tmoniker != fwName)
            {
                //calculate an integer value for the target framework version
                //uses the Major version and makes (Mj * 65536) + mn * 256 + 0
                //4.0 is 262144(4*65536)
                //4.5 is 262400 (4*65536 + 5*256)

                object test = p.Properties.Item("TargetFramework").Value;
                // Only the major version is encoded, so the minor part is always zero here: 4
                // gives 262144.
                uint tfint = (uint)(fwv * 65536);
                p.Properties.Item("TargetFramework").Value = tfint;

                //new project
                p = sol.Projects.Item(1);
                // The moniker is also written on the fetched project so it matches fwName as well
                // as the numeric TargetFramework value.
                p.Properties.Item("TargetFrameworkMoniker").Value = fwName;
                test = p.Properties.Item("TargetFramework").Value;
                test = (string)p.Properties.Item("TargetFrameworkMoniker").Value;
            }
        }

        /// <summary>
        /// Returning 0 accepts every incoming call, whatever its type or caller.
        /// </summary>
        public int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr
       lpInterfaceInfo)
        {
            return 0;
        }

        public int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // dwTickCount is never checked, so while Visual Studio keeps answering "retry later"
            // the call is retried every 200 ms with no time limit; any other reject type cancels
            // at once and shows up as a failed call.
            if (dwRejectType == 2)
// flag = SERVERCALL_RETRYLATER.
            {
                // Retry the call after 200 milliseconds.
                return 200;
            }
            // Too busy; cancel call.
            return -1;
        }

        public int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            return 2;
            // Continue with modal message loop.
        }

    }
}
