/*
 * Installs or removes a toolbox tab of .NET components in Visual Studio 2015 by automating a new
 * DTE instance over COM. Main parses the arguments into static fields. It then either uninstalls
 * the tab or, when the control assembly exists beside the executable, installs it. Each path
 * registers this class as the thread's OLE message filter before creating the DTE object and
 * revokes it afterwards, so calls the busy IDE rejects are retried rather than failing. Errors set
 * a shared flag that makes Main wait for Enter before exiting.
 */
namespace InstallToolboxControls
{
    using EnvDTE;
    using EnvDTE80;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Process = System.Diagnostics.Process;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;

    /// <summary>
    /// Serves both as the entry point and as the message filter object handed to COM; its callbacks
    /// run on the STA main thread while DTE calls are pending.
    /// </summary>
    internal class Program : IOleMessageFilter
    {
        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        [STAThread]
        private static void Main(string[] args)
        {
            // The control assembly is looked for in the folder of the running executable, not in
            // the current directory.
            FileInfo module = new FileInfo(Process.GetCurrentProcess().MainModule.FileName);
            string directoryName = module.DirectoryName;
            foreach (string arg in args)
            {
                // Options start with / or - and are matched case-insensitively, and unknown
                // options are ignored. Any other argument replaces the default assembly file name,
                // so with several such arguments the last one wins.
                if (arg.StartsWith("/") || arg.StartsWith("-"))
                {
                    string option = arg.ToLower();
                    if (option.Substring(1) == "uninstall")
                    {
                        doUninstall = true;
                    }
                }
                else
                {
                    fn4 = arg;
                }
            }
            ctrlPath2 = directoryName + @"\" + fn2;
            ctrlPath4 = directoryName + @"\" + fn4;
            if (doUninstall)
            {
                Program program = new Program();
                program.Register();
                // Type.GetTypeFromProgID returns null when this ProgID is not registered, in which
                // case UninstallControl does nothing.
                Type typeFromProgID = Type.GetTypeFromProgID("VisualStudio.DTE.14.0");
                program.UninstallControl(typeFromProgID, "2015", ToolboxTabname4);
                program.Revoke();
            }
            else if (!File.Exists(ctrlPath4))
            {
                Console.WriteLine("The file '" + ctrlPath4 + "' cannot be found.");
                Console.WriteLine("Controls cannot be loaded into  the VS2015 toolbox.");
                isError = true;
            }
            else
            {
                Program program = new Program();
                program.Register();
                Type type = Type.GetTypeFromProgID("VisualStudio.DTE.14.0");
                program.InstallControl(type, "2015", ToolboxTabname4, ctrlPath4, 4);
                program.Revoke();
            }
            if (isError)
            {
                Console.WriteLine("Press <Enter> to exit.");
            }
            // Forces a collection and runs pending finalizers so COM wrappers still held are
            // released before the process ends.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The console is kept open only on error.
            if (isError)
            {
                Console.ReadLine();
            }
        }

        /// <summary>
        /// Starts a DTE instance of the given type and opens a throwaway C# Windows application
        /// project targeting .NET Framework tfw. It then replaces the tab named ToolboxTabname with
        /// a new one and adds dllPath to it as a .NET component. A null type skips everything
        /// silently, while any exception is reported and sets isError.
        /// </summary>
        private void InstallControl(Type type, string vinfo, string ToolboxTabname, string dllPath, int tfw)
        {
            if (type != null)
            {
                Console.WriteLine(ToolboxTabname + " controls are being installed into Visual Studio " + vinfo);
                try
                {
                    ToolBoxTab tab;
                    DTE dte = (DTE)Activator.CreateInstance(type, true);
                    // Takes only the name part of a fresh temp file to build a unique folder for
                    // the throwaway project; the file itself is not needed.
                    string tempFileName = Path.GetTempFileName();
                    File.Delete(tempFileName);
                    string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(tempFileName);
                    string dirPath = string.Format("{0}{1}", Path.GetTempPath(), fileNameWithoutExtension);
                    Solution2 solution = dte.Solution as Solution2;
                    string projectTemplate = solution.GetProjectTemplate("WindowsApplication.zip", "CSharp");
                    // The project, named dummyproj, is created in the unique temp folder and stays
                    // open while the tab and item are added.
                    solution.AddFromTemplate(projectTemplate, dirPath, "dummyproj", false);
                    this.setFrameworkVersion(solution, tfw);
                    ToolBox toolBox = (ToolBox)dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox).Object;
                    try
                    {
                        // Item throws when no tab of that name exists; the empty catch treats that
                        // like a null tab, so an install always starts from a newly created tab.
                        tab = toolBox.ToolBoxTabs.Item(ToolboxTabname);
                        if (tab != null)
                        {
                            tab.Activate();
                            tab.Delete();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    tab = toolBox.ToolBoxTabs.Add(ToolboxTabname);
                    tab.Activate();
                    // The tab name doubles as the name of the item.
                    tab.ToolBoxItems.Add(ToolboxTabname, dllPath, vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);
                    // Closed without saving; the project folder is then deleted from the temp
                    // directory.
                    dte.Solution.Close(false);
                    try
                    {
                        // A failure to remove the temp folder is ignored and does not mark the
                        // install as failed.
                        Directory.Delete(dirPath, true);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        tab = toolBox.ToolBoxTabs.Item(ToolboxTabname);
                    }
                    catch (Exception)
                    {
                    }
                    // Releases the DTE wrapper at once rather than waiting for the forced
                    // collection in Main.
                    Marshal.ReleaseComObject(dte);
                    Console.WriteLine("     Installed into Visual Studio " + vinfo);
                }
                catch (Exception e)
                {
                    Console.WriteLine("     Managing the toolbox failed with exception " + e.Message);
                    isError = true;
                }
            }
        }

        /// <summary>
        /// Message filters take effect only on an STA thread, which the STAThread attribute on Main
        /// provides. The previous filter is discarded, and Revoke later installs none instead of
        /// restoring it.
        /// </summary>
        private void Register()
        {
            IOleMessageFilter filter;
            CoRegisterMessageFilter(this, out filter);
        }

        private void Revoke()
        {
            IOleMessageFilter filter;
            CoRegisterMessageFilter(null, out filter);
        }

        /// <summary>
        /// Switches the first project to .NET Framework fwv when its moniker differs. For fwv 4 the
        /// moniker becomes ".NETFramework,Version=v4.0". The numeric TargetFramework becomes 4 *
        /// 0x10000 = 0x40000, which puts the major version in the high 16 bits.
        /// </summary>
        private void setFrameworkVersion(Solution2 sol, int fwv)
        {
            // Projects.Item is 1-based, so this is the first project, the one just added from the
            // template.
            Project project = sol.Projects.Item(1);
            FrameworkName name = new FrameworkName(".NETFramework", new Version(fwv, 0));
            string fullName = name.FullName;
            string currentMoniker = (string)project.Properties.Item("TargetFrameworkMoniker").Value;
            List<string> list = new List<string>();
            foreach (Property property in project.Properties)
            {
                list.Add(property.Name);
            }
            if (currentMoniker != fullName)
            {
                object value = project.Properties.Item("TargetFramework").Value;
                uint frameworkValue = (uint)(fwv * 0x10000);
                project.Properties.Item("TargetFramework").Value = frameworkValue;
                // The project is fetched from the solution again before the moniker is set,
                // instead of reusing the reference taken before the TargetFramework change.
                project = sol.Projects.Item(1);
                project.Properties.Item("TargetFrameworkMoniker").Value = fullName;
                value = project.Properties.Item("TargetFramework").Value;
                value = (string)project.Properties.Item("TargetFrameworkMoniker").Value;
            }
        }

        /// <summary>
        /// Returning 0 (SERVERCALL_ISHANDLED) accepts every incoming call.
        /// </summary>
        public int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return 0;
        }

        /// <summary>
        /// 2 is PENDINGMSG_WAITDEFPROCESS: window messages that arrive during an outgoing call get
        /// default handling while the call keeps waiting.
        /// </summary>
        public int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            return 2;
        }

        /// <summary>
        /// A reject type of 2 (SERVERCALL_RETRYLATER) asks COM to retry after 200 ms, again each
        /// time it is rejected. Any other rejection returns -1, which cancels the call so it fails
        /// in the caller.
        /// </summary>
        public int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            if (dwRejectType == 2)
            {
                return 200;
            }
            return -1;
        }

        /// <summary>
        /// Removes the named tab through a new DTE instance without opening any project. A null
        /// type does nothing, and every exception, a missing tab included, is swallowed with no
        /// output and without setting isError.
        /// </summary>
        private void UninstallControl(Type type, string vinfo, string ToolboxTabname)
        {
            if (type != null)
            {
                Console.WriteLine("Controls are being removed from Visual Studio " + vinfo);
                try
                {
                    DTE dte = (DTE)Activator.CreateInstance(type, true);
                    ToolBox toolBox = (ToolBox)dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox).Object;
                    ToolBoxTab tab = toolBox.ToolBoxTabs.Item(ToolboxTabname);
                    tab.Activate();
                    tab.Delete();
                    Marshal.ReleaseComObject(dte);
                    Console.WriteLine("     Controls uninstalled from Visual Studio " + vinfo);
                }
                catch
                {
                }
            }
        }

        private static bool doUninstall = false;
        /// <summary>
        /// Set by any failure; Main then prompts and waits for Enter.
        /// </summary>
        private static bool isError = false;
        private static string fn2 = "OpcDaNet.dll";
        private static string fn4 = "OpcDaNet.Net4.dll";
        private static string ToolboxTabname2 = "OPCDA.NET Net2";
        /// <summary>
        /// Used both as the toolbox tab name and as the name of the single item added to it.
        /// </summary>
        private static string ToolboxTabname4 = "OPCDA.NET Net4";
        private static string ctrlPath2;
        private static string ctrlPath4;
    }
}
