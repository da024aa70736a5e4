/*
 * Collects an executable path, service name, display name, description, start mode and optional
 * logon account, installs a Windows service from them through scm.InstallService, and then records
 * the description under the service's registry key. Control reaches createTheService either from
 * the Create button or, when a caller has set ServiceExe, from the Load handler, which also calls
 * it when Silent is set. On success createTheService sets ServiceName and DialogResult and closes
 * the form. ServiceExe and Silent are inputs set after construction and before showing;
 * ServiceName is the output read after closing. Each control is reached through a same-named
 * property, and the button setters attach Click handlers when InitializeComponent assigns them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ServiceManager
{
    /// <summary>
    /// Dialog that installs a Windows service through scm.InstallService and then stores its
    /// description in the registry. It can run interactively or, with Silent and ServiceExe set,
    /// without user input.
    /// </summary>
    public class NewServiceDlg : Form
    {
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it
        /// unless other code fills it.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The attribute ties this field to the property named in it; each control below follows
        /// the same field-plus-property pairing, and code outside the property setters reads and
        /// writes the controls through the properties.
        /// </summary>
        [AccessedThroughProperty("OpenFileDialog1")]
        private OpenFileDialog _OpenFileDialog1;

        [AccessedThroughProperty("SaveFileDialog1")]
        private SaveFileDialog _SaveFileDialog1;

        [AccessedThroughProperty("btnCreateService")]
        private Button _btnCreateService;

        [AccessedThroughProperty("btnDone")]
        private Button _btnDone;

        [AccessedThroughProperty("FolderBrowserDialog1")]
        private FolderBrowserDialog _FolderBrowserDialog1;

        [AccessedThroughProperty("ckbStartAuto")]
        private CheckBox _ckbStartAuto;

        [AccessedThroughProperty("Label32")]
        private Label _Label32;

        [AccessedThroughProperty("Label34")]
        private Label _Label34;

        [AccessedThroughProperty("Label33")]
        private Label _Label33;

        [AccessedThroughProperty("tbServiceName")]
        private TextBox _tbServiceName;

        [AccessedThroughProperty("tbServiceDisplayName")]
        private TextBox _tbServiceDisplayName;

        [AccessedThroughProperty("Label1")]
        private Label _Label1;

        [AccessedThroughProperty("Label2")]
        private Label _Label2;

        [AccessedThroughProperty("tbLogonPassword")]
        private TextBox _tbLogonPassword;

        [AccessedThroughProperty("tbLogonName")]
        private TextBox _tbLogonName;

        [AccessedThroughProperty("tbServicePath")]
        private TextBox _tbServicePath;

        [AccessedThroughProperty("Label3")]
        private Label _Label3;

        [AccessedThroughProperty("btnBrowse")]
        private Button _btnBrowse;

        [AccessedThroughProperty("tbServiceDescription")]
        private TextBox _tbServiceDescription;

        /// <summary>
        /// Input path. When non-null at Load, it fills the path box and is the source for the
        /// derived service and display names.
        /// </summary>
        public string ServiceExe;

        /// <summary>
        /// Output. It stays null until an install returns 0, then holds the service name that was
        /// installed.
        /// </summary>
        public string ServiceName;

        /// <summary>
        /// Input. It hides every message box in createTheService and, together with a non-null
        /// ServiceExe, makes Load install and close without waiting for the user.
        /// </summary>
        public bool Silent;

        /// <summary>
        /// descr prefills the description box and can be edited before creating the service.
        /// </summary>
        public NewServiceDlg(string copyDir, string descr)
        {
            // Load is wired here, but its handler reads ServiceExe and Silent only when the form
            // is first shown, which leaves the caller time to set them.
            this.Load += new EventHandler(this.NewServiceDlg_Load);
            this.ServiceExe = null;
            this.ServiceName = null;
            this.Silent = false;
            // Must run before the description is set, because it creates the text box.
            this.InitializeComponent();
            this.tbServiceDescription.Text = descr;
        }

        protected override void Dispose(bool disposing)
        {
            // The disposing flag is true only for an explicit Dispose call, so the finalizer path
            // skips managed components and goes straight to the base class.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Plain properties like this one only store the control. The Synchronized setter takes a
        /// lock on the form instance, and the getter takes none.
        /// </summary>
        internal virtual OpenFileDialog OpenFileDialog1
        {
            get
            {
                return this._OpenFileDialog1;
            }
            // Synchronized locks on this form instance for the setter.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._OpenFileDialog1 = value;
            }
        }

        internal virtual SaveFileDialog SaveFileDialog1
        {
            get
            {
                return this._SaveFileDialog1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._SaveFileDialog1 = value;
            }
        }

        internal virtual Button btnCreateService
        {
            get
            {
                return this._btnCreateService;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
            // Reassigning the button moves the Click handler from the old instance to the new one.
            // Removal works because delegates to the same method on the same instance compare
            // equal.
            EventHandler value2 = new EventHandler(this.btnCreateService_Click);
            if (this._btnCreateService != null)
            {
                this._btnCreateService.Click -= value2;
            }
            this._btnCreateService = value;
            if (this._btnCreateService != null)
            {
                this._btnCreateService.Click += value2;
            }
            }
        }

        /// <summary>
        /// Same rewiring pattern as btnCreateService, here for btnDone_Click, so assigning a new
        /// button moves the close behaviour with it.
        /// </summary>
        internal virtual Button btnDone
        {
            get
            {
                return this._btnDone;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
            EventHandler value2 = new EventHandler(this.btnDone_Click);
            if (this._btnDone != null)
            {
                this._btnDone.Click -= value2;
            }
            this._btnDone = value;
            if (this._btnDone != null)
            {
                this._btnDone.Click += value2;
            }
            }
        }

        internal virtual FolderBrowserDialog FolderBrowserDialog1
        {
            get
            {
                return this._FolderBrowserDialog1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._FolderBrowserDialog1 = value;
            }
        }

        internal virtual CheckBox ckbStartAuto
        {
            get
            {
                return this._ckbStartAuto;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ckbStartAuto = value;
            }
        }

        internal virtual Label Label32
        {
            get
            {
                return this._Label32;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label32 = value;
            }
        }

        internal virtual Label Label34
        {
            get
            {
                return this._Label34;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label34 = value;
            }
        }

        internal virtual Label Label33
        {
            get
            {
                return this._Label33;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label33 = value;
            }
        }

        internal virtual TextBox tbServiceName
        {
            get
            {
                return this._tbServiceName;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._tbServiceName = value;
            }
        }

        internal virtual TextBox tbServiceDisplayName
        {
            get
            {
                return this._tbServiceDisplayName;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._tbServiceDisplayName = value;
            }
        }

        internal virtual Label Label1
        {
            get
            {
                return this._Label1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label1 = value;
            }
        }

        internal virtual Label Label2
        {
            get
            {
                return this._Label2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label2 = value;
            }
        }

        internal virtual TextBox tbLogonPassword
        {
            get
            {
                return this._tbLogonPassword;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._tbLogonPassword = value;
            }
        }

        internal virtual TextBox tbLogonName
        {
            get
            {
                return this._tbLogonName;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._tbLogonName = value;
            }
        }

        internal virtual TextBox tbServicePath
        {
            get
            {
                return this._tbServicePath;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._tbServicePath = value;
            }
        }

        internal virtual Label Label3
        {
            get
            {
                return this._Label3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Label3 = value;
            }
        }

        /// <summary>
        /// Same rewiring pattern, wiring btnBrowse_Click. Assigning null removes the handler from
        /// the old button and attaches nothing.
        /// </summary>
        internal virtual Button btnBrowse
        {
            get
            {
                return this._btnBrowse;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
            EventHandler value2 = new EventHandler(this.btnBrowse_Click);
            if (this._btnBrowse != null)
            {
                this._btnBrowse.Click -= value2;
            }
            this._btnBrowse = value;
            if (this._btnBrowse != null)
            {
                this._btnBrowse.Click += value2;
            }
            }
        }

        internal virtual TextBox tbServiceDescription
        {
            get
            {
                return this._tbServiceDescription;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._tbServiceDescription = value;
            }
        }

        /// <summary>
        /// Creates every control through its property, so the three button setters run and attach
        /// their Click handlers here. ckbStartAuto starts checked, so automatic start is the
        /// default. The password box masks input with '*'. The form's icon comes from the
        /// "$this.Icon" resource, and layout is suspended while positions are set, then resumed.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(NewServiceDlg));
            this.OpenFileDialog1 = new OpenFileDialog();
            this.SaveFileDialog1 = new SaveFileDialog();
            this.btnCreateService = new Button();
            this.btnDone = new Button();
            this.FolderBrowserDialog1 = new FolderBrowserDialog();
            this.Label2 = new Label();
            this.Label1 = new Label();
            this.tbLogonPassword = new TextBox();
            this.tbLogonName = new TextBox();
            this.ckbStartAuto = new CheckBox();
            this.Label32 = new Label();
            this.Label34 = new Label();
            this.Label33 = new Label();
            this.tbServiceName = new TextBox();
            this.tbServiceDisplayName = new TextBox();
            this.tbServiceDescription = new TextBox();
            this.tbServicePath = new TextBox();
            this.Label3 = new Label();
            this.btnBrowse = new Button();
            this.SuspendLayout();
            this.btnCreateService.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnCreateService.Location = new Point(496, 176);
            this.btnCreateService.Name = "btnCreateService";
            this.btnCreateService.Size = new Size(128, 28);
            this.btnCreateService.TabIndex = 6;
            this.btnCreateService.Text = "Create New Service";
            this.btnDone.Location = new Point(496, 248);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new Size(128, 28);
            this.btnDone.TabIndex = 8;
            this.btnDone.Text = "Cancel";
            this.Label2.Location = new Point(8, 256);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(86, 14);
            this.Label2.TabIndex = 22;
            this.Label2.Text = "Password:";
            this.Label1.Location = new Point(8, 232);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(86, 14);
            this.Label1.TabIndex = 21;
            this.Label1.Text = "Log on as:";
            this.tbLogonPassword.Location = new Point(104, 256);
            this.tbLogonPassword.Name = "tbLogonPassword";
            this.tbLogonPassword.PasswordChar = '*';
            this.tbLogonPassword.Size = new Size(320, 20);
            this.tbLogonPassword.TabIndex = 20;
            this.tbLogonName.Location = new Point(104, 232);
            this.tbLogonName.Name = "tbLogonName";
            this.tbLogonName.Size = new Size(320, 20);
            this.tbLogonName.TabIndex = 19;
            this.ckbStartAuto.Checked = true;
            this.ckbStartAuto.CheckState = CheckState.Checked;
            this.ckbStartAuto.Location = new Point(496, 80);
            this.ckbStartAuto.Name = "ckbStartAuto";
            this.ckbStartAuto.Size = new Size(120, 16);
            this.ckbStartAuto.TabIndex = 18;
            this.ckbStartAuto.Text = "Start Automatically";
            this.Label32.Location = new Point(8, 80);
            this.Label32.Name = "Label32";
            this.Label32.Size = new Size(88, 14);
            this.Label32.TabIndex = 12;
            this.Label32.Text = "Service Name:";
            this.Label34.Location = new Point(8, 104);
            this.Label34.Name = "Label34";
            this.Label34.Size = new Size(86, 13);
            this.Label34.TabIndex = 16;
            this.Label34.Text = "Display Name:";
            this.Label33.Location = new Point(8, 128);
            this.Label33.Name = "Label33";
            this.Label33.Size = new Size(86, 14);
            this.Label33.TabIndex = 17;
            this.Label33.Text = "Description:";
            this.tbServiceName.Location = new Point(104, 80);
            this.tbServiceName.Name = "tbServiceName";
            this.tbServiceName.Size = new Size(320, 20);
            this.tbServiceName.TabIndex = 0;
            this.tbServiceDisplayName.Location = new Point(104, 104);
            this.tbServiceDisplayName.Name = "tbServiceDisplayName";
            this.tbServiceDisplayName.Size = new Size(320, 20);
            this.tbServiceDisplayName.TabIndex = 1;
            this.tbServiceDescription.Location = new Point(104, 128);
            this.tbServiceDescription.Multiline = true;
            this.tbServiceDescription.Name = "tbServiceDescription";
            this.tbServiceDescription.ScrollBars = ScrollBars.Vertical;
            this.tbServiceDescription.Size = new Size(320, 96);
            this.tbServiceDescription.TabIndex = 2;
            this.tbServicePath.Location = new Point(104, 24);
            this.tbServicePath.Name = "tbServicePath";
            this.tbServicePath.Size = new Size(520, 20);
            this.tbServicePath.TabIndex = 15;
            this.Label3.Location = new Point(8, 24);
            this.Label3.Name = "Label3";
            this.Label3.Size = new Size(88, 14);
            this.Label3.TabIndex = 16;
            this.Label3.Text = "Service Path";
            this.btnBrowse.Location = new Point(104, 48);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(56, 24);
            this.btnBrowse.TabIndex = 17;
            this.btnBrowse.Text = "Browse";
            this.AutoScaleBaseSize = new Size(5, 13);
            base.ClientSize = new Size(634, 284);
            base.Controls.Add(this.btnBrowse);
            base.Controls.Add(this.Label3);
            base.Controls.Add(this.tbServicePath);
            base.Controls.Add(this.btnDone);
            base.Controls.Add(this.btnCreateService);
            base.Controls.Add(this.Label2);
            base.Controls.Add(this.Label1);
            base.Controls.Add(this.tbLogonPassword);
            base.Controls.Add(this.tbLogonName);
            base.Controls.Add(this.ckbStartAuto);
            base.Controls.Add(this.Label32);
            base.Controls.Add(this.Label34);
            base.Controls.Add(this.Label33);
            base.Controls.Add(this.tbServiceName);
            base.Controls.Add(this.tbServiceDisplayName);
            base.Controls.Add(this.tbServiceDescription);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            this.MaximizeBox = false;
            base.Name = "NewServiceDlg";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Create New Service";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void NewServiceDlg_Load(object sender, EventArgs e)
        {
            // With ServiceExe null, Load does nothing. A Silent flag without ServiceExe therefore
            // leaves an ordinary interactive dialog.
            if (this.ServiceExe != null)
            {
                this.tbServicePath.Text   = this.ServiceExe;
                // FileInfo.Name is the last segment of the path, so only the file name, not the
                // folder, feeds the derived service name.
                FileInfo fileInfo         = new FileInfo(this.ServiceExe);
                // Drops the last four characters, assuming a ".exe" extension: "Agent.exe" gives
                // "Agent". A file name shorter than four characters makes Substring throw, and
                // this handler has no try block.
                this.tbServiceName.Text   = fileInfo.Name.Substring(0, fileInfo.Name.Length - 4);
                // The display name starts equal to the derived service name; in interactive mode
                // the user can change either before creating.
                this.tbServiceDisplayName.Text = this.tbServiceName.Text;
                // In silent mode the service is created and the form closed as soon as it loads.
                // ServiceExe and Silent must be set before the form is shown, because Load reads
                // them.
                if (this.Silent)
                {
                    this.createTheService();
                    // Close runs whether or not the install succeeded. After a silent failure the
                    // form is closed with ServiceName still null, and that null is the caller's
                    // only sign of the failure.
                    base.Close();
                }
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            DialogResult dialogResult;
            // The file dialog starts in the parent of the current working directory, not the
            // executable's folder.
            string path = Environment.CurrentDirectory + "\\..\\";
            // DefaultExt is added when the user types a file name without an extension.
            this.OpenFileDialog1.DefaultExt          = "Exe";
            this.OpenFileDialog1.InitialDirectory    = path;
            // Each filter entry is a description|pattern pair, so this offers two choices,
            // executables first.
            this.OpenFileDialog1.Filter              = "Executable files (*.exe)|*.exe|All files (*.*)|*.*";
            dialogResult = this.OpenFileDialog1.ShowDialog();
            // Cancelling the file dialog leaves the current path text unchanged.
            if (dialogResult == DialogResult.OK)
            {
                this.tbServicePath.Text = this.OpenFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Thin wrapper so the button and silent mode share one install path, including its error
        /// handling.
        /// </summary>
        private void btnCreateService_Click(object sender, EventArgs e)
        {
            this.createTheService();
        }

        /// <summary>
        /// Shared by the Create button and silent mode. Exceptions are caught here and shown only
        /// when not silent.
        /// </summary>
        private void createTheService()
        {
            // The outer try covers the whole install, including exceptions thrown from inside
            // scm.InstallService. The inner try around the description is separate, so a registry
            // failure does not reach this catch.
            try
            {
                // With an empty path or service name nothing happens and no message is shown.
                if (this.tbServicePath.Text.Length > 0 && this.tbServiceName.Text.Length > 0)
                {
                    // Empty display name and description default to the service name. They are
                    // written back into the boxes so that SetServiceDescription gets the filled
                    // value.
                    if (this.tbServiceDisplayName.Text.Length == 0)
                    {
                        this.tbServiceDisplayName.Text = this.tbServiceName.Text;
                    }
                    if (this.tbServiceDescription.Text.Length == 0)
                    {
                        this.tbServiceDescription.Text = this.tbServiceName.Text;
                    }
                    // rc receives the result of whichever InstallService overload is chosen below;
                    // 0 means success.
                    int rc;
                    // Both fields must be non-empty to run under an account. If only one is
                    // filled, the overload without account and password is used.
                    if (this.tbLogonName.Text.Length > 0 && this.tbLogonPassword.Text.Length > 0)
                    {
                        // Only the account name is trimmed; the password is passed exactly as
                        // typed, including any spaces.
                        string name = this.tbLogonName.Text.Trim();
                        // An account without a domain part gets the local machine name: "svc" on
                        // machine HOST becomes "HOST\svc"; "svc@domain" is kept as it is.
                        if (name.IndexOf("\\") < 0 && name.IndexOf("@") < 0){
                            name = Environment.MachineName + "\\" + name;
                        }
                        // Passes the start mode straight from the checkbox along with the
                        // qualified account name and the password.
                        rc = ServiceManager.scm.InstallService(null, this.tbServicePath.Text, this.tbServiceName.Text, this.tbServiceDisplayName.Text, this.ckbStartAuto.Checked, name, this.tbLogonPassword.Text);
                    }
                    else
                    {
                        // No account or password is given to this overload; the service is
                        // installed with whatever account scm.InstallService uses by default.
                        rc = ServiceManager.scm.InstallService(null, this.tbServicePath.Text,this.tbServiceName.Text, this.tbServiceDisplayName.Text,this.ckbStartAuto.Checked);
                    }
                    // A non-zero result is a Win32 error code. Like an exception, it is shown only
                    // when Silent is not set.
                    if (rc != 0)
                    {
                        // The message shows the text Win32Errors.GetText returns for rc. The form
                        // stays open, so the user can correct the fields and try again.
                        if (!this.Silent)
                            MessageBox.Show(Win32Errors.GetText(rc), "InstallService Win32 error");
                    }
                    else
                    {
                        // The description is written only after a successful install, since it
                        // goes under the service's own key. A failure there is not an install
                        // failure: the service exists, so the dialog still ends with OK.
                        try
                        {
                            this.SetServiceDescription(this.tbServiceName.Text, this.tbServiceDescription.Text);
                        }
                        catch (Exception ex)
                        {
                            if (!this.Silent)
                                MessageBox.Show(ex.Message, "Change Service Description");
                        }
                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                        // ServiceName stays null unless the install succeeded, so a caller can
                        // tell the outcome from it as well as from DialogResult.
                        this.ServiceName = this.tbServiceName.Text;
                        base.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // In silent mode the exception is swallowed entirely. The caller can tell only
                // from ServiceName, which stays null when the failure came before it was set.
                if (!this.Silent)
                {
                    MessageBox.Show(ex.Message, "InstallService Exception");
                }
            }
        }

        /// <summary>
        /// Writes the "Description" value under HKLM\System\CurrentControlSet\Services\&lt;name&gt;.
        /// Only the last key is opened for writing, which needs administrator rights. If any key on
        /// the path is missing, registryKey is null and SetValue throws. When called from
        /// createTheService, that exception is caught and shown as a description failure.
        /// </summary>
        public void SetServiceDescription(string name, string descr)
        {
            // The LocalMachine root is never closed here; only the subkeys opened below are.
            RegistryKey localMachine = Registry.LocalMachine;
            // The parent keys are opened read-only; each OpenSubKey returns null rather than
            // throwing when the key is absent, which is why the chain checks for null at every
            // step.
            RegistryKey systemKey = localMachine.OpenSubKey("System");
            RegistryKey controlSetKey = (systemKey != null) ? systemKey.OpenSubKey("CurrentControlSet") : null;
            RegistryKey servicesKey = (controlSetKey != null) ? controlSetKey.OpenSubKey("Services") : null;
            // Opened writable because SetValue is called on this key.
            RegistryKey registryKey = (servicesKey != null) ? servicesKey.OpenSubKey(name, true): null;
            registryKey.SetValue("Description", descr);
            // The keys are closed from the innermost outward once the value is written. None of
            // these closes runs if SetValue throws.
            registryKey.Close();
            servicesKey.Close();
            controlSetKey.Close();
            systemKey.Close();
        }

        /// <summary>
        /// Closes without setting DialogResult and without installing anything, so ServiceName
        /// stays null for the caller.
        /// </summary>
        private void btnDone_Click(object sender, EventArgs e)
        {
            base.Close();
        }
    }
}
