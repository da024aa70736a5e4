/*
 * Lists the installed Windows services in a sortable view, filtered by a case-insensitive prefix
 * of the service name, and lets the user start, stop, uninstall or create a service and change its
 * description. Selecting a row reads the service's executable path and description from the
 * registry and enables the action buttons. Start, stop and uninstall rebuild the list, then clear
 * the boxes and disable the buttons again. Given a ".exe" argument, the window first opens the
 * new-service dialog and, with "/silent", closes once it returns. A File menu loads and saves an
 * XML configuration whose tags live in TagDefs, with CfgFile remembering the target for Save.
 */
using System;
using System.IO;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.ServiceProcess;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace ServiceManager
{
    public partial class Mainfrm : Form
    {
        /// <summary>
        /// Configuration last loaded; stays null until a load succeeds or SaveConfig creates an
        /// empty one.
        /// </summary>
        private Config CurrCfg;
        private Transfer CurrTag;
        /// <summary>
        /// Holds Transfer objects: LoadConfig fills it with clones of the file's tags, and
        /// SaveConfig copies it back into CurrCfg.Tags as an array.
        /// </summary>
        private ArrayList TagDefs;

        /// <summary>
        /// Working directory at load time, ending in a backslash, used as the starting folder of
        /// both file dialogs.
        /// </summary>
        private string MyDir;
        /// <summary>
        /// Path of the last file loaded or saved successfully; while null, Save falls through to
        /// Save As.
        /// </summary>
        private string CfgFile;

        [STAThread]
        static public void Main() {
            Application.Run(ServiceManager.My.MyProject.Forms.Mainfrm);
        }

        public Mainfrm()
        {
            // Command-line handling runs in the Load handler, so it sees controls already built by
            // InitializeComponent.
            Load += new EventHandler(Mainfrm_Load);
            CurrCfg = null;
            CurrTag = null;
            TagDefs = new ArrayList();
            InitializeComponent();
        }

        private void Mainfrm_Load(object sender, System.EventArgs e)
        {
            MyDir = Directory.GetCurrentDirectory() + "\\";
            // With no arguments the window just lists every service that passes the name filter.
            if (ServiceManager.My.MyProject.Application.CommandLineArgs.Count == 0) {
                ShowServices();
            }
            else {
                string arg;
                string serviceDescription = "";
                // Stays null unless some argument names an executable, in which case the
                // new-service dialog opens before any listing.
                string serviceExe = null;
                bool silent = false;
                foreach (string s in ServiceManager.My.MyProject.Application.CommandLineArgs) {
                    // Switches are matched after trimming. "/silent" must match exactly and is
                    // case-sensitive. "/description" is matched case-insensitively and its value
                    // starts at index 13, just past the 12-character switch and one separator:
                    // "/description:Disk watcher" gives "Disk watcher"; with nothing after the
                    // separator it is empty. Any other non-switch argument ending in
                    // ".exe" becomes the executable, and the last one wins.
                    arg = s.Trim();
                    if (arg == "/silent")
                        silent = true;
                    else if (arg.ToLower().StartsWith("/description"))
                        serviceDescription = arg.Length > 13 ? arg.Substring(13) : "";
                    else if (!arg.StartsWith("/") && arg.ToLower().EndsWith(".exe"))
                        serviceExe = arg;

                }
                if (serviceExe != null) {
                    NewServiceDlg nsdlg = new NewServiceDlg(null, serviceDescription);
                    // Relative paths resolve against the current directory: "svc.exe" started in
                    // C:\tools becomes C:\tools\svc.exe.
                    System.IO.FileInfo fi = new FileInfo(serviceExe);
                    nsdlg.ServiceExe = fi.FullName;
                    nsdlg.Silent = silent;
                    // The dialog is modal even when silent; the Silent flag is passed to it.
                    DialogResult result =  nsdlg.ShowDialog();
                    // In silent mode the window closes whatever the dialog returned, without
                    // listing services.
                    if (silent)
                        Close();
                    else if (result == DialogResult.OK && nsdlg.ServiceName != null) {
                        // The one-second pause here and in the other handlers blocks the UI
                        // thread; the list is only read afterwards.
                        Thread.Sleep(1000);
                        // Reselects the newly created service in the refreshed list.
                        ShowServices(nsdlg.ServiceName);
                    }
                    else {
                        Thread.Sleep(1000);
                        ShowServices();
                    }
                }
                else
                    ShowServices();
            }
        }
        private void MenuAbout_Click(object sender, System.EventArgs e)
        {
            About about = new About();
            about.ShowDialog();
        }
        private void tpServiceMgr_Validated(object sender, System.EventArgs e)
        {
            btnStop.Enabled = false;
            btnStart.Enabled = false;
            btnUninstall.Enabled = false;
            btnSetDescription.Enabled = false;
        }
        private void GetServices_Click(object sender, System.EventArgs e)
        {
            ShowServices();
        }
        private void ShowServices()
        {
            ShowServices(null);
        }
        private void ShowServices(string serviceName)
        {
            // Clearing and repainting first leaves an empty list on screen while the service
            // enumeration runs.
            ServiceList.Items.Clear();
            this.Update();
            ListViewItem item;
            System.ServiceProcess.ServiceController[] services;
            services = System.ServiceProcess.ServiceController.GetServices();
            foreach (ServiceController service in services) {
                // Only the service name is tested, not the display name: filter "win" keeps
                // "WinRM" and "Winmgmt". The filter takes effect only on the next refresh.
                if (tbNameFilter.Text == "" || service.ServiceName.ToLower().StartsWith(tbNameFilter.Text.ToLower())) {
                    item = new ListViewItem(service.ServiceName);
                    // The controller is kept on the item so btnUninstall can read its status.
                    item.Tag = service;
                    item.SubItems.Add(service.DisplayName);
                    // Status text as of this refresh; it does not update on its own.
                    item.SubItems.Add(service.Status.ToString());
                    ServiceList.Items.Add(item);
                }
            }
            if (serviceName != null) {
                // Only the item whose service name is the whole name matches, not one whose name
                // or display name merely begins with it.
                ListViewItem li = ServiceList.FindItemWithText(serviceName, false, 0, false);
                if (li != null) {
                    // Scrolls so the reselected service is the first visible row.
                    ServiceList.TopItem = li;
                    li.Selected = true;
                }
            }
        }
        private void NewService_Click(object sender, System.EventArgs e)
        {
            NewServiceDlg dlg = new NewServiceDlg(null, null);
            DialogResult result = dlg.ShowDialog();
            Thread.Sleep(1000);
            ShowServices();
        }
        private void btnUninstall_Click(object sender, System.EventArgs e)
        {
            // MultiSelect is off in the designer, so at most one item is selected.
            if (ServiceList.SelectedItems.Count > 0) {
                var item = ServiceList.SelectedItems[0];
                ServiceController srvc = (ServiceController)item.Tag;
                if (srvc.Status != ServiceControllerStatus.Stopped) {
                    MessageBox.Show("Please stop " + item.Text + " service before uninstall. ", "Uninstall Service", MessageBoxButtons.OK,
                    MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    return;
                }
                // Button2 ("No") is the default, so pressing Enter does not uninstall.
                DialogResult result = MessageBox.Show
                ("Do you want to uninstall " + item.Text + " service?",
                "Uninstall Service", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes) {
                    // Zero means success; any other value is treated as an error code and turned
                    // into text by Win32Errors.GetText.
                    int rc = scm.UnInstallService(null, item.Text);
                    // On failure the list is not rebuilt, but the boxes are cleared and the
                    // buttons disabled.
                    if (rc != 0) {
                        MessageBox.Show("Error: " + Win32Errors.GetText(rc), "Uninstall Service");
                        tbSelServiceDir.Text = "";
                        tbSelSrvDescr.Text = "";
                        btnStop.Enabled = false;
                        btnStart.Enabled = false;
                        btnUninstall.Enabled = false;
                        btnSetDescription.Enabled = false;
                        return;
                    }
                    Thread.Sleep(1000);
                    srvc.Dispose();
                    srvc.Refresh();
                    ShowServices();
                    tbSelServiceDir.Text = "";
                    tbSelSrvDescr.Text = "";
                    btnStop.Enabled = false;
                    btnStart.Enabled = false;
                    btnUninstall.Enabled = false;
                    btnSetDescription.Enabled = false;
                }
            }
        }
        private void btnStop_Click(object sender, System.EventArgs e)
        {
            if (ServiceList.SelectedItems.Count > 0) {
                var item = ServiceList.SelectedItems[0];
                // Stop asks for confirmation, with "No" as the default; Start does not ask.
                DialogResult result = MessageBox.Show
                       ("Do you want to stop " + item.Text + " service?",
                       "Stop Service", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes) {
                    int rc = scm.ServiceStop(null, item.Text);
                    if (rc != 0) {
                        MessageBox.Show("Error: " + Win32Errors.GetText(rc), "Stop Service");
                    }
                    // The list is rebuilt even after an error, so the shown status reflects what
                    // actually happened.
                    Thread.Sleep(1000);
                    ShowServices(item.Text);
                    tbSelServiceDir.Text = "";
                    tbSelSrvDescr.Text = "";
                    btnStop.Enabled = false;
                    btnStart.Enabled = false;
                    btnUninstall.Enabled = false;
                    btnSetDescription.Enabled = false;
                }
            }
        }
        private void btnSetDescription_Click(object sender, System.EventArgs e)
        {
            if (ServiceList.SelectedItems.Count > 0) {
                try {
                    var item = ServiceList.SelectedItems[0];
                    // The dialog is never shown; it is created only to call SetServiceDescription,
                    // and any exception from it appears in the message box.
                    NewServiceDlg dlg = new NewServiceDlg(null, null);
                    dlg.SetServiceDescription(item.Text, tbSelSrvDescr.Text);
                    // Reselecting the service lets the selection handler reread the stored
                    // description from the registry.
                    ShowServices(item.Text);
                }
                catch (Exception ex) {
                    MessageBox.Show(ex.Message, "Change Service Description");
                };
            }
        }
        private void btnStart_Click(object sender, System.EventArgs e)
        {
            if (ServiceList.SelectedItems.Count > 0) {
                var item = ServiceList.SelectedItems[0];
                // Starts without confirmation and reports a nonzero return the same way Stop does.
                int rc = scm.ServiceStart(null, item.Text);
                if (rc != 0) {
                    MessageBox.Show("Error: " + Win32Errors.GetText(rc), "Start Service");
                }
                Thread.Sleep(1000);
                ShowServices(item.Text);
                tbSelServiceDir.Text = "";
                tbSelSrvDescr.Text = "";
                btnStop.Enabled = false;
                btnStart.Enabled = false;
                btnUninstall.Enabled = false;
                btnSetDescription.Enabled = false;
            }
        }
        private void ServiceList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (ServiceList.SelectedItems.Count > 0) {
                ListViewItem item = ServiceList.SelectedItems[0];
                // Both boxes are read from the service's registry key, not from the
                // ServiceController.
                tbSelServiceDir.Text  = GetServiceDir(item.Text);
                tbSelSrvDescr.Text = GetServiceDescription(item.Text);
                btnStop.Enabled = true;
                btnStart.Enabled = true;
                btnUninstall.Enabled = true;
                btnSetDescription.Enabled = true;
            }
            else {
                tbSelServiceDir.Text = "";
                tbSelSrvDescr.Text = "";
                btnStop.Enabled = false;
                btnStart.Enabled = false;
                btnUninstall.Enabled = false;
                btnSetDescription.Enabled = false;
            }
        }
        private string GetServiceDir(string name)
        {
            string text;
            RegistryKey reg;
            RegistryKey skey, skey2;
            reg = Registry.LocalMachine;
            // Paths and descriptions are read from the active control set. A service with no key
            // there shows an empty box.
            skey = reg.OpenSubKey("System\\CurrentControlSet\\Services");
            // The parent key is closed as soon as the child is opened; the child key stays usable
            // on its own.
            skey2 = skey.OpenSubKey(name);
            skey.Close();
            // A service with no key under Services gives an empty path.
            if (skey2 == null)
                return "";
            // ImagePath holds the whole stored command line, arguments included; GetValue expands
            // environment names in an expandable string by default.
            text = Conversions.ToString(skey2.GetValue("ImagePath"));
            skey2.Close();
            return text;
        }
        private string GetServiceDescription(string name)
        {
            string text;
            RegistryKey reg;
            RegistryKey skey, skey2;
            reg = Registry.LocalMachine;
            skey = reg.OpenSubKey("System\\CurrentControlSet\\Services");
            skey2 = skey.OpenSubKey(name);
            skey.Close();
            if (skey2 == null)
                return "";
            text = Conversions.ToString(skey2.GetValue("Description"));
            skey2.Close();
            // A missing Description value shows as an empty box.
            if (text == null)
                text = "";
            return text;
        }

        private void menuLoad_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog1.InitialDirectory = MyDir;
            OpenFileDialog1.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
                LoadConfig(OpenFileDialog1.FileName);
        }
        /// <summary>
        /// Loads the file into CurrCfg and puts clones of its tags into TagDefs; a file that
        /// doesn't load leaves both as they were.
        /// </summary>
        private void LoadConfig(string fileName)
        {
            try {
                Config cfg = XmlConfig.LoadXmlFile(fileName);
                CurrCfg = cfg;
                TagDefs.Clear();
                // A file without tags leaves TagDefs empty.
                if (cfg.Tags != null) {
                    foreach (Transfer tag in cfg.Tags)
                        TagDefs.Add(tag.Clone());
                }
                // CfgFile changes only after a successful load, so a failed load keeps Save
                // pointing at the previous file.
                CfgFile = fileName;
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, "Load XML Configuration File");
            }
        }
        private void menuSave_Click(object sender, System.EventArgs e)
        {
            // The first Save with no known file asks for a name.
            if (CfgFile == null)
                menuSaveAs_Click(sender, e);
            else
                SaveConfig(CfgFile);
        }
        private void menuSaveAs_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog1.InitialDirectory = MyDir;
            SaveFileDialog1.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            if (SaveFileDialog1.ShowDialog() == DialogResult.OK)
                SaveConfig(SaveFileDialog1.FileName);
        }
        /// <summary>
        /// Writes CurrCfg, with TagDefs as its tags, to the file.
        /// </summary>
        private void SaveConfig(string fileName)
        {
            try {
                // Saving before any load writes a new Config holding only the tags in TagDefs.
                if (CurrCfg == null)
                    CurrCfg = new Config();
                // ToArray(typeof(Transfer)) builds a typed array; an element that is not a
                // Transfer makes it throw, and the catch below reports it.
                CurrCfg.Tags = (Transfer[])TagDefs.ToArray(typeof(Transfer));
                XmlConfig.WriteXmlFile(fileName, CurrCfg);
                // After Save As, later Saves go to the newly chosen file.
                CfgFile = fileName;
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, "Save XML Configuration File");
            }
        }

        private void btnDone_Click(object sender, System.EventArgs e)
        {
            // Closing this form, the one passed to Application.Run, ends the program.
            Close();
        }
    }
}
