/*
 * Runs the toolbox installers as separate processes and through reflection, checking what they
 * print when a control file is missing or an install fails, and how the installer's Program object
 * answers the COM message-filter calls.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests
{
    public class ToolboxInstallerTests
    {
        [Theory]
        [InlineData("InstallToolboxControls.VS2015.exe", "VS2015")]
        [InlineData("InstallToolboxControls.VS2019.exe", "VS2019")]
        public void MissingControlFileIsReportedAndEnterEnds(string exe, string toolbox)
        {
            string output;
            // The installer gets a DLL name that does not exist and a lone newline as input, which
            // answers the Enter prompt so the process can end with exit code 0.
            int rc = Run.Mono(Path.Combine(Run.Dir, exe), "NoSuchControls.dll", "\n", out output);
            // Carriage returns are dropped first so that output with either line ending splits
            // into the same lines.
            string[] lines = output.Replace("\r", "").Split('\n');
            Assert.Equal(0, rc);
            Assert.StartsWith("The file '", lines[0]);
            Assert.EndsWith("NoSuchControls.dll' cannot be found.", lines[0]);
            // The two spaces before "the" are matched exactly.
            Assert.Equal("Controls cannot be loaded into  the " + toolbox + " toolbox.", lines[1]);
            Assert.Equal("Press <Enter> to exit.", lines[2]);
        }

        [Fact]
        public void FailedInstallIsReportedAndWaitsForEnter()
        {
            Type type = Assembly.Load("InstallToolboxControls.VS2015").GetType("InstallToolboxControls.Program");
            StringWriter output = new StringWriter();
            // Console output is captured to read the failure message, and the finally block puts
            // the real writer back even if Invoke throws.
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                // An object that is no DTE: the install fails as it starts the IDE.
                type.GetMethod("InstallControl", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Activator.CreateInstance(type, true), new object[] { typeof(object), "2015", "OPCDA.NET Net4", "OpcDaNet.Net4.dll", 4 });
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("failed with exception", output.ToString());
            // isError is a static field, so it is read with a null target.
            Assert.True((bool)type.GetField("isError", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        }

        [Fact]
        public void MessageFilterRetriesOnlyABusyCallee()
        {
            Type type = Assembly.Load("InstallToolboxControls.VS2015").GetType("InstallToolboxControls.Program");
            object filter = Activator.CreateInstance(type, true);
            // GetMethod without binding flags finds only public methods, so these three must be
            // public on Program.
            Func<string, object[], object> call = (name, args) => type.GetMethod(name).Invoke(filter, args);
            // Only reject type 2, the busy case the test name refers to, is answered with a retry
            // delay of 200; type 1 gets -1.
            Assert.Equal(200, call("RetryRejectedCall", new object[] { IntPtr.Zero, 0, 2 }));
            Assert.Equal(-1, call("RetryRejectedCall", new object[] { IntPtr.Zero, 0, 1 }));
            Assert.Equal(2, call("MessagePending", new object[] { IntPtr.Zero, 0, 0 }));
            Assert.Equal(0, call("HandleInComingCall", new object[] { 0, IntPtr.Zero, 0, IntPtr.Zero }));
        }
    }
}
