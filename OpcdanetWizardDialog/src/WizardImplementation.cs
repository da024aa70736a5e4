/*
 * Runs as a Visual Studio template wizard that asks the user which features to include and builds
 * the form code from line-based text templates. RunStarted reads the template folder from the
 * first custom parameter, shows UserDialog and records each checked option by name in
 * UserSelections. It then picks C# or Visual Basic template text from the folder's .vstemplate
 * file and passes it through RenderTemplate, whose [!if], [!else] and [!endif] lines test those
 * names through GetConditionState. The rendered text fills the $AllCode$ and $AllDesignerCode$
 * replacements. After generation, the project and item callbacks remove items.config.xml when XML
 * items were not chosen, and add two assembly references from a folder found in the registry,
 * reading inputForm, which RunStarted creates.
 */
namespace OpcdanetWizardDialog
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using EnvDTE;
    using Microsoft.VisualStudio.TemplateWizard;
    using System.Collections;

    using Microsoft.Win32;

    /// <summary>
    /// Keeps per-run state in fields: RunStarted fills them and the later IWizard callbacks read
    /// them.
    /// </summary>
    class WizardImplementation : IWizard
    {
        /// <summary>
        /// Names of the options checked in the dialog, added in a fixed order; GetConditionState
        /// compares a condition's variable name against these with exact, case-sensitive string
        /// equality.
        /// </summary>
        private ArrayList UserSelections = new ArrayList();

        /// <summary>
        /// Text built up by PrintAllProjectProperties; it is never reset, so each call appends to
        /// the output of earlier ones.
        /// </summary>
        string allProp = "";
        #region IWizard Members

        /// <summary>
        /// Set from the application object in RunStarted; ProjectItemFinishedGenerating reads it
        /// through DTE.
        /// </summary>
        private _DTE dte;

        private _DTE DTE
        {
            get
            {
                return this.dte;
            }
        }

        /// <summary>
        /// Created in RunStarted right after the DTE cast and before the Form1 check, so the
        /// finished callbacks see its default selItemsFromXML value even when the dialog is never
        /// shown.
        /// </summary>
        private UserDialog inputForm;

        /// <summary>
        /// Full template path from customParams[0]; ZipPath is everything before its last backslash
        /// and TemplateName everything after.
        /// </summary>
        private string TemplatePath;

        private string ZipPath;

        private string TemplateName;

        void IWizard.RunStarted(
            object application,
            Dictionary<string, string> replacementsDictionary,
            WizardRunKind runKind,
            object[] customParams)
        {
            try
            {
                TemplatePath = (string)customParams[0];
                // For C:\T\Proj\App.vstemplate the last backslash is at index 9, giving ZipPath
                // C:\T\Proj and TemplateName App.vstemplate; with no backslash the index is -1,
                // Substring throws and the catch below reports it.
                int index = TemplatePath.LastIndexOf("\\");
                ZipPath = TemplatePath.Substring(0, index);
                TemplateName = TemplatePath.Substring(index + 1);

                // Display a form to the user. The form collects 
                // the features to include in the generated code.
                this.dte = (_DTE)application;
                inputForm = new UserDialog();

                // GetFiles returns full paths, so the \Form1. test matches any file here whose
                // name starts with Form1.; without one the wizard returns before showing the
                // dialog and adds no replacements.
                string[] files = Directory.GetFiles(ZipPath);
                bool found = false;
                foreach (string f in files)
                {
                    if (f.Contains("\\Form1."))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return;
                }

                // Any result other than OK leaves UserSelections empty and skips rendering, so
                // neither replacement key is added.
                DialogResult result = inputForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // Each checked option adds its name once; these strings are the variable names
                    // that template conditions must spell exactly.
                    if (inputForm.selBrowseNetwork) { UserSelections.Add("BrowseNetwork"); }
                    if (inputForm.selBrowseOSrv) { UserSelections.Add("BrowseOSrv"); }
                    if (inputForm.selBrowseV23Srv) { UserSelections.Add("BrowseV23Srv"); }
                    if (inputForm.selBrowseV2Srv) { UserSelections.Add("BrowseV2Srv"); }
                    if (inputForm.selBrowseV3Srv) { UserSelections.Add("BrowseV3Srv"); }

                    if (inputForm.selBrowseItems) { UserSelections.Add("BrowseItems"); }
                    if (inputForm.selBrowseItemsTLV) { UserSelections.Add("BrowseItemsTLV"); }
                    if (inputForm.selBrowseItemsTV) { UserSelections.Add("BrowseItemsTV"); }
                    if (inputForm.selBrowseItemsInMem) { UserSelections.Add("BrowseItemsInMem"); }
                    if (inputForm.selConnectLocal) { UserSelections.Add("ConnectLocal"); }
                    if (inputForm.selConnectRemote) { UserSelections.Add("ConnectRemote"); }
                    if (inputForm.selConnectUserPW) { UserSelections.Add("ConnectUserPW"); }
                    if (inputForm.selSimpleUseIO) { UserSelections.Add("SimpleUseIO"); }
                    if (inputForm.selV2QuickRW) { UserSelections.Add("V2QuickRW"); }
                    if (inputForm.selOPCV3RW) { UserSelections.Add("OPCV3RW"); }
                    if (inputForm.selOPCEACC) { UserSelections.Add("OPCEACC"); }

                    if (inputForm.selGroupIOV2) { UserSelections.Add("GroupIOV2"); }
                    if (inputForm.selV2SyncRead) { UserSelections.Add("V2SyncRead"); }
                    if (inputForm.selV2AsyncRead) { UserSelections.Add("V2AsyncRead"); }
                    if (inputForm.selV2DataChange) { UserSelections.Add("V2DataChange"); }
                    if (inputForm.selV2SyncWrite) { UserSelections.Add("V2SyncWrite"); }
                    if (inputForm.selV2AsyncWrite) { UserSelections.Add("V2AsyncWrite"); }

                    if (inputForm.selGroupIOV3) { UserSelections.Add("GroupIOV3"); }
                    if (inputForm.selV3SyncRead) { UserSelections.Add("V3SyncRead"); }
                    if (inputForm.selV3AsyncRead) { UserSelections.Add("V3AsyncRead"); }
                    if (inputForm.selV3DataChange) { UserSelections.Add("V3DataChange"); }
                    if (inputForm.selV3SyncWrite) { UserSelections.Add("V3SyncWrite"); }
                    if (inputForm.selV3AsyncWrite) { UserSelections.Add("V3AsyncWrite"); }

                    if (inputForm.selIProperties) { UserSelections.Add("IProperties"); }
                    if (inputForm.selIPropertiesV2) { UserSelections.Add("IPropertiesV2"); }
                    if (inputForm.selIPropertiesV3) { UserSelections.Add("IPropertiesV3"); }
                    if (inputForm.selV3Async) { UserSelections.Add("V3Async"); }
                    if (inputForm.selV2Async) { UserSelections.Add("V2Async"); }
                    if (inputForm.selAsyncRead) { UserSelections.Add("AsyncRead"); }
                    if (inputForm.selAsyncWrite) { UserSelections.Add("AsyncWrite"); }
                    if (inputForm.selDataChange) { UserSelections.Add("DataChange"); }
                    if (inputForm.selCallBacks) { UserSelections.Add("CallBacks"); }
                    if (inputForm.selItemDefString) { UserSelections.Add("ItemDefString"); }
                    if (inputForm.selGroupIO) { UserSelections.Add("GroupIO"); }
                    if (inputForm.selGetIList) { UserSelections.Add("GetIList"); }
                    if (inputForm.selItemsFromXML) { UserSelections.Add("ItemsFromXML"); }
                    if (inputForm.selItemsFromBrowseItems) { UserSelections.Add("ItemsFromBrowseItems"); }

                    // Defaults to the C# template; only the first .vstemplate file found decides,
                    // and the .vb template is used only when that file's first <ProjectType> tag,
                    // found at an index above zero, starts with VisualBasic.
                    string path = ZipPath + "\\Form1.cs.txt";
                    foreach (String f in files)
                    {
                        if (f.EndsWith(".vstemplate"))
                        {
                            string templateText = System.IO.File.ReadAllText(f);
                            int projectType = templateText.IndexOf("<ProjectType>");
                            if (projectType > 0 && templateText.Substring(projectType).StartsWith("<ProjectType>VisualBasic"))
                            {
                                path = ZipPath + "\\Form1.vb.txt";
                            }
                            break;
                        }
                    }
                    // The file is read whole, so no handle stays open if rendering throws.
                    TextReader template = new StringReader(File.ReadAllText(path));
                    string CodePart = this.RenderTemplate(template);
                    // Dictionary.Add throws if the key already exists, which would land in the
                    // catch below.
                    replacementsDictionary.Add("$AllCode$", CodePart);
                    template.Close();

                    // Same language choice as above, repeated for the designer template.
                    path = ZipPath + "\\Form1.Designer.cs.txt";
                    foreach (String f in files)
                    {
                        if (f.EndsWith(".vstemplate"))
                        {
                            string templateText = System.IO.File.ReadAllText(f);
                            int projectType = templateText.IndexOf("<ProjectType>");
                            if (projectType > 0 && templateText.Substring(projectType).StartsWith("<ProjectType>VisualBasic"))
                            {
                                path = ZipPath + "\\Form1.Designer.vb.txt";
                            }
                            break;
                        }
                    }
                    template = new StringReader(File.ReadAllText(path));
                    CodePart = this.RenderTemplate(template);
                    replacementsDictionary.Add("$AllDesignerCode$", CodePart);
                    template.Close();
                }
            }
            catch (Exception e)
            {
                // Any failure here, such as a missing template file, is shown as the full
                // exception text, and the wizard goes on without the replacements not yet added.
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Copies each non-directive line, indentation kept and followed by \r\n, while renderText
        /// is true; directive lines are never output. An [!if] met while rendering pushes the
        /// current state onto saved and takes the condition's state.
        /// </summary>
        private string RenderTemplate(TextReader template)
        {
            string finalText = "";

            bool renderText = true;
            ArrayList saved = new ArrayList();
            string line;
            // Counts [!if] lines met while not rendering; their [!else] and [!endif] lines are
            // ignored until this is back at zero, so a skipped block stays skipped however deeply
            // it nests.
            int recursive = 0;
            while (true)
            {
                line = template.ReadLine();
                if (line == null)
                {
                    break;
                }

                string trimmedLine = line.Trim();
                // Directive keywords are matched case-insensitively on the trimmed line, so
                // indented directives work; a [! line with any other keyword is dropped without
                // changing state.
                if (trimmedLine.StartsWith("[!"))
                {
                    if (trimmedLine.ToLower().StartsWith("[!if"))
                    {
                        if (renderText)
                        {
                            saved.Add(renderText);
                            renderText = this.GetConditionState(trimmedLine);
                        }
                        else
                        {
                            recursive++;
                        }
                    }
                    else if (trimmedLine.ToLower().StartsWith("[!else"))
                    {
                        // At depth zero else simply flips the state; the parent needs no check,
                        // because [!if] only pushes while rendering, so every saved entry is true.
                        if (recursive == 0)
                        {
                            renderText = !renderText;
                        }
                    }
                    else if (trimmedLine.ToLower().StartsWith("[!endif"))
                    {
                        // Example: [!if A] with A unset, [!if B], [!else], [!endif], [!endif]. A
                        // pushes true and sets false, B raises recursive to 1, the inner else is
                        // skipped, the first endif lowers it to 0, the second pops true.
                        if (recursive > 0)
                        {
                            recursive--;
                        }
                        else if (saved.Count > 0)
                        {
                            renderText = (bool)saved[saved.Count - 1];
                            saved.RemoveAt(saved.Count - 1);
                        }
                        else
                        {
                            // An unmatched [!endif] resets to rendering instead of failing.
                            renderText = true;
                        }
                    }
                }
                else
                {
                    if (renderText)
                    {
                        // Lines join with \r\n, so the result ends with a line break whenever any
                        // line was kept; an empty template gives an empty string.
                        finalText += line + "\r\n";
                    }                
                }
            }
            return finalText;
        }

        private bool GetConditionState(string line)
        {
            string[] sections = line.Split(' ');
            // first is [!if, second variable name , then "==" if exists, followed by the value

            string varName = sections[1].Trim();
            string value = "";
            // For [!if BrowseItems==true], varName is BrowseItems==true and the == at index 11
            // splits it into BrowseItems and true].
            int indexOf = varName.IndexOf("==");
            if (indexOf > 0)
            {
                value = varName.Substring(indexOf + 2).Trim();
                varName = varName.Substring(0, indexOf).Trim();
            }
            else
            {
                value = sections[2];
            }

            if (value.EndsWith("]"))
            {
                value.Remove(value.Length - 1);
            }

            // The result is true only when varName exactly matches one of the recorded selections;
            // with no selections every condition is false.
            bool result = false;
            foreach (string s in UserSelections)
            {
                if (s == varName)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// When the XML items option is off, the first top-level item named items.config.xml,
        /// compared case-insensitively, is deleted; the loop stops right after, since Delete
        /// changes the 1-based ProjectItems collection being indexed.
        /// </summary>
        void IWizard.ProjectFinishedGenerating(Project project)
        {
            if (inputForm.selItemsFromXML == false)
            {
                int piCount = project.ProjectItems.Count;
                for (int i = 1; i <= piCount; i++)
                {

                    ProjectItem pi = project.ProjectItems.Item(i);
                    if (pi.Name.ToLower().Equals("items.config.xml"))
                    {
                        pi.Delete();
                        break;
                    }
                }
            }

            // Default folder, kept when none of the registry keys below exists or the found key's
            // Location value is missing or empty.
            string OpcdanetProLocation = "c:\\Program Files\\Melbenor\\OPCDA.NET Client Component Professional\\";
            // Keys are tried in a fixed order, the native view then the Wow6432Node view, first
            // for the full edition and then for the evaluation one; the first key that opens wins.
            RegistryKey subkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Melbenor\\OPCDA.NET");
            if (subkey == null)
            {
                subkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Melbenor\\OPCDA.NET");
            }
            if (subkey == null)
            {
                subkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Melbenor\\OPCDA.NET.Evaluation");
            }
            if (subkey == null)
            {
                subkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Melbenor\\OPCDA.NET.Evaluation");
            }
            if (subkey != null)
            {
                string location = (string)subkey.GetValue("Location");
                if (location != null && location != "")
                {
                    OpcdanetProLocation = location;
                }
                subkey.Close();
            }

            VSLangProj80.VSProject2 refs = (VSLangProj80.VSProject2) project.Object;
            // Reference adding goes through VSProject2; a null Object skips it.
            if (refs != null)
            {
                try
                {
                    // Ensures one separator between folder and file name, so D:\Lib becomes
                    // D:\Lib\OpcDaNetB.Net4.Dll.
                    if (!OpcdanetProLocation.EndsWith("\\"))
                    {
                        OpcdanetProLocation += "\\";
                    }
                    // If the first Add throws, the second is not attempted; the empty catch lets
                    // project creation continue without the references.
                    refs.References.Add(OpcdanetProLocation + "OpcDaNetB.Net4.Dll");
                    refs.References.Add(OpcdanetProLocation + "OpcNetBase.Net4.Dll");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Nothing to finish here: the work happens in RunStarted and the generation callbacks.
        /// </summary>
        void IWizard.RunFinished()
        {
        }

        void IWizard.BeforeOpeningFile(ProjectItem projectItem)
        {
        }

        /// <summary>
        /// Runs for each generated item, so the registry lookup and both reference additions happen
        /// once per item as well as once in ProjectFinishedGenerating.
        /// </summary>
        void IWizard.ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
            EnvDTE.Solution solution = DTE.Solution;
            // Works on the project that owns projectItem. It repeats the same removal and
            // reference steps for each generated item.
            EnvDTE.Project prj = projectItem.ContainingProject;

            // Same deletion rule as in ProjectFinishedGenerating; once the file is gone, later
            // calls find nothing to delete.
            if (inputForm.selItemsFromXML == false)
            {
                int piCount = prj.ProjectItems.Count;
                for (int i = 1; i <= piCount; i++)
                {

                    ProjectItem pi = prj.ProjectItems.Item(i);
                    if (pi.Name.ToLower().Equals("items.config.xml"))
                    {
                        pi.Delete();
                        break;
                    }
                }
            }

            // Same default folder and registry lookup order as in ProjectFinishedGenerating.
            string OpcdanetProLocation = "c:\\Program Files\\Melbenor\\OPCDA.NET Client Component Professional\\";
            RegistryKey subkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Melbenor\\OPCDA.NET");
            if (subkey == null)
            {
                subkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Melbenor\\OPCDA.NET");
            }
            if (subkey == null)
            {
                subkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Melbenor\\OPCDA.NET.Evaluation");
            }
            if (subkey == null)
            {
                subkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Melbenor\\OPCDA.NET.Evaluation");
            }
            if (subkey != null)
            {
                string location = (string)subkey.GetValue("Location");
                if (location != null && location != "")
                {
                    OpcdanetProLocation = location;
                }
                subkey.Close();
            }

            VSLangProj80.VSProject2 refs = (VSLangProj80.VSProject2)prj.Object;
            if (refs != null)
            {
                try
                {
                    if (!OpcdanetProLocation.EndsWith("\\"))
                    {
                        OpcdanetProLocation += "\\";
                    }
                    refs.References.Add(OpcdanetProLocation + "OpcDaNetB.Net4.Dll");
                    refs.References.Add(OpcdanetProLocation + "OpcNetBase.Net4.Dll");
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Returning true keeps every file listed in the template, including items.config.xml,
        /// which the generation callbacks may delete afterwards.
        /// </summary>
        bool IWizard.ShouldAddProjectItem(string filePath)
        {
            return true;
        }

        /// <summary>
        /// Appends a name and value line for every project property to the allProp field, with five
        /// spaces between; a property whose Value is null or throws keeps only its name.
        /// </summary>
        private void PrintAllProjectProperties(Project prj)
        {
            EnvDTE.Properties prp = prj.Properties;
            for (int i = 1; i <= prp.Count; i++)
            {
                Property pr = prp.Item(i);
                allProp += pr.Name + "     ";
                try
                {
                    allProp += pr.Value.ToString();
                }
                catch
                {
                }
                allProp += "\r\n";
            }
        }

        /// <summary>
        /// Same listing for a project item, but built in a local string that hides the field, so
        /// each call starts fresh.
        /// </summary>
        private string GetAllPIProperties(ProjectItem pi)
        {
            EnvDTE.Properties prp = pi.Properties;
            string allProp = "";
            for (int i = 1; i <= prp.Count; i++)
            {
                Property pr = prp.Item(i);
                allProp += pr.Name + "     ";
                try
                {
                    allProp += pr.Value.ToString();
                }
                catch
                {
                }
                allProp += "\r\n";
            }
            return allProp;
        }

        /// <summary>
        /// Returns the value of the first property named exactly ProjectType, or null when the
        /// collection has none.
        /// </summary>
        private object GetProjectType(EnvDTE.Properties p)
        {
            for (int i = 1; i <= p.Count; ++i)
            {
                Property pr = p.Item(i);
                if (pr.Name == "ProjectType")
                {
                    return pr.Value;
                }
            }
            return null;
        }

        #endregion
    }
}
