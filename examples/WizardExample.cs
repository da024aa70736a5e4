using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;
using VsAutomation;

namespace Examples
{
    /// <summary>
    /// Does Visual Studio's part for the project wizard: extracts the sample template into a folder
    /// of its own, creates the wizard by its class name and calls it as Visual Studio would, with
    /// stand-in automation objects.
    /// </summary>
    internal static class WizardExample
    {
        public static void Run()
        {
            // The wizard joins paths with backslashes, as on Windows: the extracted files get
            // names that begin with one, and the template is given as "<folder>/\Sample.vstemplate".
            string folder = Path.Combine(Path.GetTempPath(), "wizard-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "template")))
            {
                File.Copy(file, Path.Combine(folder, "\\" + Path.GetFileName(file)));
            }

            IWizard wizard = (IWizard)Assembly.Load("OpcdanetWizardDialog").CreateInstance("OpcdanetWizardDialog.WizardImplementation");
            List<string> calls = new List<string>();
            Dictionary<string, string> replacements = new Dictionary<string, string>();
            wizard.RunStarted(new VsObject(typeof(_DTE), "DTE", calls).As<_DTE>(), replacements, WizardRunKind.AsNewProject,
                new object[] { folder + "/\\Sample.vstemplate" });
            foreach (KeyValuePair<string, string> r in replacements)
            {
                Console.WriteLine(r.Key + ":");
                Console.Write(r.Value);
            }
            if (replacements.Count == 0)
            {
                Console.WriteLine("No code was rendered (the dialog was cancelled).");
                return;
            }

            VsObject references = new VsObject(typeof(VSLangProj.References), "References", calls);
            VsObject vsProject = new VsObject(typeof(VSLangProj80.VSProject2), "VSProject2", calls).Set("get_References", references.As<VSLangProj.References>());
            string[] names = { "Form1.cs", "Items.config.xml", "Program.cs" };
            VsObject items = new VsObject(typeof(ProjectItems), "ProjectItems", calls).Set("get_Count", names.Length);
            items.Set("Item", args => new VsObject(typeof(ProjectItem), names[(int)args[0] - 1], calls).Set("get_Name", names[(int)args[0] - 1]).As<ProjectItem>());
            VsObject project = new VsObject(typeof(Project), "Project", calls).Set("get_ProjectItems", items.As<ProjectItems>()).Set("get_Object", vsProject.As<object>());
            calls.Clear();
            wizard.ProjectFinishedGenerating(project.As<Project>());
            foreach (string call in calls)
            {
                if (call.Contains(".Delete(") || call.StartsWith("References.Add("))
                {
                    Console.WriteLine(call);
                }
            }
            wizard.RunFinished();
        }
    }
}
