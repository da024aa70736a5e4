/*
 * Each test lays out a template in a temporary folder, calls RunStarted and lets a Windows Forms
 * timer find the wizard's dialog, change its controls and click a button, then checks the
 * replacements the wizard filled in and flags read from its dialog by reflection. The project
 * tests then hand the same wizard objects built with VsObject, which log the calls made on them
 * into a shared list, and compare the deletions and reference additions. The timer is started
 * before RunStarted because the dialog appears during that call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.Win32;
using Microsoft.VisualStudio.TemplateWizard;
using VsAutomation;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The project wizard through its IWizard members, as Visual Studio calls them.
    /// </summary>
    public class WizardTests
    {
        private static IWizard NewWizard()
        {
            // The wizard is created by type name from its assembly, so no compile-time reference
            // to its class is needed.
            return (IWizard)Assembly.Load("OpcdanetWizardDialog").CreateInstance("OpcdanetWizardDialog.WizardImplementation");
        }

        /// <summary>
        /// Lays the template files out as Visual Studio extracts them (names that begin with a
        /// backslash) and gives the template path the wizard is handed.
        /// </summary>
        private static string Template(string projectType, Dictionary<string, string> files)
        {
            string folder = Run.TempDir();
            // ProjectType decides which texts are used: CSharp takes the .cs.txt files,
            // VisualBasic the .vb.txt ones.
            File.WriteAllText(Path.Combine(folder, "\\x.vstemplate"), "<VSTemplate>\n<ProjectType>" + projectType + "</ProjectType>\n</VSTemplate>\n");
            foreach (KeyValuePair<string, string> f in files)
                File.WriteAllText(Path.Combine(folder, "\\" + f.Key), f.Value);
            // On Unix a leading backslash is an ordinary character, so Path.Combine puts these
            // files inside the folder and the path returned names the same template file.
            return folder + "/\\x.vstemplate";
        }

        private static Dictionary<string, string> Files(string code, string designer)
        {
            return new Dictionary<string, string> { { "Form1.cs.txt", code }, { "Form1.Designer.cs.txt", designer } };
        }

        /// <summary>
        /// Runs the wizard; while its dialog is shown, setUp changes its controls and then the
        /// button named is clicked.
        /// </summary>
        private static Dictionary<string, string> RunStarted(IWizard wizard, string templatePath, string button = "btnFinish", Action<Form> setUp = null)
        {
            Dictionary<string, string> replacements = new Dictionary<string, string>();
            // A Windows Forms timer raises Tick from this thread's message loop, so it fires only
            // while something pumps messages, here the wizard's dialog.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    // The dialog is matched by its type name and must be visible, so other open
                    // forms are passed over.
                    if (form.GetType().Name == "UserDialog" && form.Visible)
                    {
                        // Stopping first keeps the click from repeating every 100 ms while the
                        // dialog closes.
                        timer.Stop();
                        if (setUp != null) setUp(form);
                        Control<Button>(form, button).PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
            // This DTE gets a list of its own that no test reads; the template path is the first
            // custom parameter.
            wizard.RunStarted(new VsObject(typeof(_DTE), "DTE", new List<string>()).As<_DTE>(), replacements, WizardRunKind.AsNewProject, new object[] { templatePath });
            // Stopped again for runs where no dialog appears, so the timer does not fire later.
            timer.Stop();
            return replacements;
        }

        private static T Control<T>(Form form, string name)
        {
            // Controls are private fields read by name; a wrong name makes GetField return null
            // and the call throw.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static bool Flag(IWizard wizard, string name)
        {
            object dialog = wizard.GetType().GetField("inputForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);
            // The dialog sits in the wizard's private inputForm field, while its flags are public
            // fields, found by GetField without binding flags.
            return (bool)dialog.GetType().GetField(name).GetValue(dialog);
        }

        [Fact]
        public void FinishRendersTheSampleTemplateWithTheDefaultSelections()
        {
            string folder = Run.TempDir();
            foreach (string file in Directory.GetFiles(Path.Combine(Run.Dir, "template")))
                File.Copy(file, Path.Combine(folder, "\\" + Path.GetFileName(file)));
            Dictionary<string, string> r = RunStarted(NewWizard(), folder + "/\\Sample.vstemplate");
            Assert.Equal(
                "        private void Form1_Load(object sender, EventArgs e)\r\n" +
                "        {\r\n" +
                "            Connect(tbServerHost.Text, tbServerName.Text);\r\n" +
                "            BrowseServers();\r\n" +
                "            // DA 2 and DA 3 servers\r\n" +
                "            ReadItems();\r\n" +
                "        }\r\n", r["$AllCode$"]);
            Assert.Contains("tbServerHost", r["$AllDesignerCode$"]);
            // The default choices leave the tvItems parts out of the designer code.
            Assert.DoesNotContain("tvItems", r["$AllDesignerCode$"]);
        }

        [Fact]
        public void RendererNestsElsesAndToleratesAStrayEndif()
        {
            string code = string.Join("\n", new[] {
                "[!if BrowseItems == true]", "a", "[!if ConnectRemote == true]", "b", "[!else]", "c", "[!endif]", "d", "[!else]", "e", "[!endif]",
                "[!endif]", "f", "[!if ConnectRemote==true]", "g", "[!endif]", "[!if GroupIO==true]", "h", "[!else]", "i", "[!endif]" });
            Dictionary<string, string> r = RunStarted(NewWizard(), Template("CSharp", Files(code, "x")));
            // With the default choices BrowseItems and GroupIO count as false and ConnectRemote as
            // true: the first block yields only e, its nested if and else skipped whole; the stray
            // [!endif] is dropped; "ConnectRemote==true" without spaces still keeps g; GroupIO's
            // else gives i. Every kept line ends in \r\n though the input used \n.
            Assert.Equal("e\r\nf\r\ng\r\ni\r\n", r["$AllCode$"]);
        }

        [Fact]
        public void VisualBasicTemplatePicksTheVbTexts()
        {
            Dictionary<string, string> files = Files("cs", "csd");
            files["Form1.vb.txt"] = "vb";
            files["Form1.Designer.vb.txt"] = "vbd";
            Dictionary<string, string> r = RunStarted(NewWizard(), Template("VisualBasic", files));
            // Form1.cs.txt is ignored for a VisualBasic template.
            Assert.Equal("vb\r\n", r["$AllCode$"]);
            Assert.Equal("vbd\r\n", r["$AllDesignerCode$"]);
        }

        [Fact]
        public void NoForm1FileOrCancelGivesNoKeys()
        {
            bool shown = false;
            // Without Form1.cs.txt the dialog never appears, so setUp never runs and no keys are
            // added.
            Dictionary<string, string> r = RunStarted(NewWizard(), Template("CSharp", new Dictionary<string, string> { { "Other.cs.txt", "x" } }), "btnFinish", f => shown = true);
            Assert.Empty(r);
            Assert.False(shown);
            // Cancel also leaves the dictionary empty.
            Assert.Empty(RunStarted(NewWizard(), Template("CSharp", Files("a", "b")), "btnCancel"));
        }

        [Fact]
        public void FinishDerivesFlagsFromTheChoices()
        {
            IWizard wizard = NewWizard();
            // Group V2 with only asynchronous read checked makes GetIList true, so the template
            // line is kept.
            Dictionary<string, string> r = RunStarted(wizard, Template("CSharp", Files("[!if GetIList == true]\nlist\n[!endif]", "x")), "btnFinish", form =>
            {
                Control<RadioButton>(form, "rbGroupV2").Checked = true;
                Control<CheckBox>(form, "ckbG2SyncRead").Checked = false;
                Control<CheckBox>(form, "ckbG2SyncWrite").Checked = false;
                Control<CheckBox>(form, "ckbG2AsyncRead").Checked = true;
            });
            Assert.Equal("list\r\n", r["$AllCode$"]);
            // Flags such as selV2Async and selCallBacks have no control of their own; they follow
            // from the group version and the checked boxes.
            foreach (string set in new[] { "selV2Async", "selAsyncRead", "selCallBacks", "selGroupIO", "selGetIList" })
                Assert.True(Flag(wizard, set), set);
            foreach (string clear in new[] { "selItemDefString", "selSimpleUseIO", "selAsyncWrite", "selV3Async" })
                Assert.False(Flag(wizard, clear), clear);

            // Simple Use with DataBind (the default) drops the item properties.
            wizard = NewWizard();
            RunStarted(wizard, Template("CSharp", Files("a", "b")), "btnFinish", form => Control<CheckBox>(form, "ckbProperties").Checked = true);
            Assert.True(Flag(wizard, "selOPCEACC"));
            Assert.False(Flag(wizard, "selIProperties"));
            Assert.False(Flag(wizard, "selIPropertiesV2"));
        }

        /// <summary>
        /// A project with Items.config.xml among its items; gives the calls made on it.
        /// </summary>
        private static List<string> Generate(Action<IWizard, List<string>, Project> generate, bool itemsFromXml)
        {
            IWizard wizard = NewWizard();
            // rbFromXML keeps Items.config.xml in the project and rbFromBrowse has it deleted, as
            // the expected calls show.
            RunStarted(wizard, Template("CSharp", Files("a", "b")), "btnFinish", form => Control<RadioButton>(form, itemsFromXml ? "rbFromXML" : "rbFromBrowse").Checked = true);
            List<string> calls = new List<string>();
            string[] names = { "Form1.cs", "Items.config.xml", "Program.cs" };
            // Count is 3 and Item is 1-based, as in EnvDTE collections: Item(1) is Form1.cs and
            // Item(2) Items.config.xml.
            VsObject items = new VsObject(typeof(ProjectItems), "ProjectItems", calls).Set("get_Count", names.Length);
            items.Set("Item", args => new VsObject(typeof(ProjectItem), names[(int)args[0] - 1], calls).Set("get_Name", names[(int)args[0] - 1]).As<ProjectItem>());
            VsObject references = new VsObject(typeof(VSLangProj.References), "References", calls);
            VsObject vsProject = new VsObject(typeof(VSLangProj80.VSProject2), "VSProject2", calls).Set("get_References", references.As<VSLangProj.References>());
            // Project.Object gives a VSProject2 whose References object logs every Add into the
            // same list.
            Project project = new VsObject(typeof(Project), "Project", calls).Set("get_ProjectItems", items.As<ProjectItems>()).Set("get_Object", vsProject.As<object>()).As<Project>();
            generate(wizard, calls, project);
            // Only deletions and reference additions are kept, in the order they were made.
            return calls.FindAll(c => c.Contains(".Delete(") || c.StartsWith("References.Add("));
        }

        /// <summary>
        /// The folder expected when the registry has no Location value.
        /// </summary>
        private const string DefaultFolder = "c:\\Program Files\\Melbenor\\OPCDA.NET Client Component Professional\\";

        [Fact]
        public void ProjectFinishedGeneratingDeletesItemsConfigAndAddsReferences()
        {
            Action<IWizard, List<string>, Project> finished = (w, calls, p) => w.ProjectFinishedGenerating(p);
            // Browsing deletes Items.config.xml before the two references are added; names and the
            // Dll casing are matched exactly.
            Assert.Equal(new[] { "Items.config.xml.Delete()", "References.Add(" + DefaultFolder + "OpcDaNetB.Net4.Dll)", "References.Add(" + DefaultFolder + "OpcNetBase.Net4.Dll)" },
                Generate(finished, false));
            Assert.Equal(new[] { "References.Add(" + DefaultFolder + "OpcDaNetB.Net4.Dll)", "References.Add(" + DefaultFolder + "OpcNetBase.Net4.Dll)" },
                Generate(finished, true));
        }

        [Fact]
        public void ProjectItemFinishedGeneratingUsesTheRegistryLocation()
        {
            // The item's project is the second of the solution, not the first one.
            Action<IWizard, List<string>, Project> itemFinished = (w, calls, p) =>
            {
                Project other = new VsObject(typeof(Project), "Other", new List<string>()).As<Project>();
                VsObject projects = new VsObject(typeof(Projects), "Projects", calls).Set("Item", args => (int)args[0] == 1 ? other : p);
                VsObject solution = new VsObject(typeof(Solution), "Solution", calls).Set("get_Projects", projects.As<Projects>());
                _DTE dte = new VsObject(typeof(_DTE), "DTE", calls).Set("get_Solution", solution.As<Solution>()).As<_DTE>();
                // ProjectItemFinishedGenerating gets no DTE, so the private dte field set by
                // RunStarted is replaced with one whose solution holds both projects.
                w.GetType().GetField("dte", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(w, dte);
                w.ProjectItemFinishedGenerating(new VsObject(typeof(ProjectItem), "Item", calls).Set("get_ContainingProject", p).As<ProjectItem>());
            };
            // Both spellings give the same paths: a Location with or without a trailing backslash
            // yields /opt/opcda\OpcDaNetB.Net4.Dll, with one separator.
            foreach (string location in new[] { "/opt/opcda", "/opt/opcda\\" })
            {
                RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Melbenor\\OPCDA.NET");
                try
                {
                    key.SetValue("Location", location);
                    Assert.Equal(new[] { "Items.config.xml.Delete()", "References.Add(/opt/opcda\\OpcDaNetB.Net4.Dll)", "References.Add(/opt/opcda\\OpcNetBase.Net4.Dll)" },
                        Generate(itemFinished, false));
                }
                finally
                {
                    key.Close();
                    // Deleting the whole tree after each pass leaves no Location value, so the
                    // next pass sets its own and the last check falls back to DefaultFolder.
                    Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Melbenor");
                }
            }
            Assert.Equal(new[] { "References.Add(" + DefaultFolder + "OpcDaNetB.Net4.Dll)", "References.Add(" + DefaultFolder + "OpcNetBase.Net4.Dll)" },
                Generate(itemFinished, true));
        }
    }
}
