/*
 * Wraps the advapi32 service control manager calls for installing, removing, starting and stopping
 * a service on the local or a named machine. Each public call opens the manager with full access,
 * then creates or opens the service, and closes each handle it obtained before it returns.
 * WithService holds that open, run, close pattern for the three calls that act on an existing
 * service; each passes its step as a lambda that returns the Win32 BOOL result.
 */
using System;
using System.Runtime.InteropServices;

namespace ServiceManager
{
    /// <summary>
    /// Installs, removes, starts and stops Windows services through the service control manager.
    /// Each method returns 0, or the Win32 error code of the step that failed.
    /// </summary>
    public class scm
    {
        /// <summary>
        /// These are the Win32 values for the access rights, service type, start types, error
        /// control and stop control code that the calls below pass.
        /// </summary>
        private const int SC_MANAGER_ALL_ACCESS = 0xF003F;
        private const int SERVICE_ALL_ACCESS = 0xF01FF;
        private const int SERVICE_WIN32_OWN_PROCESS = 0x10;
        private const int SERVICE_AUTO_START = 2;
        private const int SERVICE_DEMAND_START = 3;
        private const int SERVICE_ERROR_NORMAL = 1;
        private const int SERVICE_CONTROL_STOP = 1;

        /// <summary>
        /// Mirrors the native structure of seven DWORDs in order, so ControlService can fill it
        /// through the ref parameter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SERVICE_STATUS
        {
            public int dwServiceType;
            public int dwCurrentState;
            public int dwControlsAccepted;
            public int dwWin32ExitCode;
            public int dwServiceSpecificExitCode;
            public int dwCheckPoint;
            public int dwWaitHint;
        }

        /// <summary>
        /// SetLastError = true makes the marshaller save the thread's error code after the call,
        /// which Marshal.GetLastWin32Error then reads.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenSCManager(string machineName, string databaseName, int desiredAccess);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateService(IntPtr hSCManager, string serviceName, string displayName, int desiredAccess, int serviceType,
            int startType, int errorControl, string binaryPathName, string loadOrderGroup, IntPtr tagId, string dependencies, string serviceStartName, string password);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenService(IntPtr hSCManager, string serviceName, int desiredAccess);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DeleteService(IntPtr hService);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool StartService(IntPtr hService, int numServiceArgs, string[] serviceArgVectors);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ControlService(IntPtr hService, int control, ref SERVICE_STATUS status);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool CloseServiceHandle(IntPtr hSCObject);

        public static int InstallService(string machine, string path, string name, string displayName, bool autoStart)
        {
            return InstallService(machine, path, name, displayName, autoStart, null, null);
        }

        /// <summary>
        /// A null account runs the service as LocalSystem.
        /// </summary>
        public static int InstallService(string machine, string path, string name, string displayName, bool autoStart, string account, string password)
        {
            // A null machine name opens the manager of the local computer; the null database name
            // selects the active service database.
            IntPtr sc = OpenSCManager(machine, null, SC_MANAGER_ALL_ACCESS);
            if (sc == IntPtr.Zero)
                return Marshal.GetLastWin32Error();
            int rc = 0;
            // autoStart picks SERVICE_AUTO_START (2), and otherwise SERVICE_DEMAND_START (3). The
            // new handle is closed at once, because only the success of the creation is reported.
            IntPtr service = CreateService(sc, name, displayName, SERVICE_ALL_ACCESS, SERVICE_WIN32_OWN_PROCESS,
                autoStart ? SERVICE_AUTO_START : SERVICE_DEMAND_START, SERVICE_ERROR_NORMAL, path, null, IntPtr.Zero, null, account, password);
            // The error is read before any CloseServiceHandle call, because that import also sets
            // the saved error and would replace the code of the failed step.
            if (service == IntPtr.Zero)
                rc = Marshal.GetLastWin32Error();
            else
                CloseServiceHandle(service);
            // The manager handle is closed on both the success path and the failure path.
            CloseServiceHandle(sc);
            return rc;
        }

        public static int UnInstallService(string machine, string name)
        {
            return WithService(machine, name, service => DeleteService(service));
        }

        public static int ServiceStart(string machine, string name)
        {
            // Starts the service with no arguments: a count of 0 and a null vector.
            return WithService(machine, name, service => StartService(service, 0, null));
        }

        public static int ServiceStop(string machine, string name)
        {
            return WithService(machine, name, service =>
            {
                // ControlService writes the service's latest status into this structure; the
                // method reads only the BOOL result.
                SERVICE_STATUS status = new SERVICE_STATUS();
                return ControlService(service, SERVICE_CONTROL_STOP, ref status);
            });
        }

        /// <summary>
        /// Opens the named service, runs the step on it and closes both handles.
        /// </summary>
        private static int WithService(string machine, string name, Func<IntPtr, bool> step)
        {
            IntPtr sc = OpenSCManager(machine, null, SC_MANAGER_ALL_ACCESS);
            if (sc == IntPtr.Zero)
                return Marshal.GetLastWin32Error();
            // rc stays 0 only when both the open and the step succeed. For example, an unknown
            // name makes OpenService fail, and its code, such as 1060 (service does not exist), is
            // returned.
            int rc = 0;
            IntPtr service = OpenService(sc, name, SERVICE_ALL_ACCESS);
            if (service == IntPtr.Zero)
                rc = Marshal.GetLastWin32Error();
            else
            {
                // As in InstallService, the step's error is read before the service handle is
                // closed, so the close cannot overwrite it.
                if (!step(service))
                    rc = Marshal.GetLastWin32Error();
                CloseServiceHandle(service);
            }
            CloseServiceHandle(sc);
            return rc;
        }
    }
}
