namespace ServiceManager
{
    public partial class Mainfrm
    {
        private System.ComponentModel.IContainer components;

        internal System.Windows.Forms.ListView ServiceList;
        internal System.Windows.Forms.ColumnHeader ServiceName;
        internal System.Windows.Forms.ColumnHeader Status;
        internal System.Windows.Forms.Button GetServices;
        internal System.Windows.Forms.Button NewService;
        internal System.Windows.Forms.Button btnUninstall;
        internal System.Windows.Forms.Button btnStop;
        internal System.Windows.Forms.Button btnStart;
        internal System.Windows.Forms.GroupBox GroupBox1;
        internal System.Windows.Forms.MainMenu MainMenu1;
        internal System.Windows.Forms.MenuItem MenuItem1;
        internal System.Windows.Forms.MenuItem MenuItem2;
        internal System.Windows.Forms.TextBox tbSelServiceDir;
        internal System.Windows.Forms.ColumnHeader DisplayName;
        internal System.Windows.Forms.Label Label30;
        internal System.Windows.Forms.Label Label31;
        internal System.Windows.Forms.TextBox tbSelSrvDescr;
        internal System.Windows.Forms.OpenFileDialog OpenFileDialog1;
        internal System.Windows.Forms.SaveFileDialog SaveFileDialog1;
        internal System.Windows.Forms.MenuItem MenuItem7;
        internal System.Windows.Forms.MenuItem menuLoad;
        internal System.Windows.Forms.MenuItem menuSave;
        internal System.Windows.Forms.MenuItem menuSaveAs;
        internal System.Windows.Forms.Button btnDone;
        internal System.Windows.Forms.Button btnSetDescription;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.TextBox tbNameFilter;
        internal System.Windows.Forms.MenuItem MenuAbout;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mainfrm));
            this.ServiceList = new System.Windows.Forms.ListView();
            this.ServiceName = new System.Windows.Forms.ColumnHeader();
            this.DisplayName = new System.Windows.Forms.ColumnHeader();
            this.Status = new System.Windows.Forms.ColumnHeader();
            this.GetServices = new System.Windows.Forms.Button();
            this.NewService = new System.Windows.Forms.Button();
            this.btnUninstall = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSetDescription = new System.Windows.Forms.Button();
            this.btnDone = new System.Windows.Forms.Button();
            this.tbSelSrvDescr = new System.Windows.Forms.TextBox();
            this.Label31 = new System.Windows.Forms.Label();
            this.Label30 = new System.Windows.Forms.Label();
            this.tbSelServiceDir = new System.Windows.Forms.TextBox();
            this.MainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.MenuItem1 = new System.Windows.Forms.MenuItem();
            this.menuLoad = new System.Windows.Forms.MenuItem();
            this.MenuItem7 = new System.Windows.Forms.MenuItem();
            this.menuSave = new System.Windows.Forms.MenuItem();
            this.menuSaveAs = new System.Windows.Forms.MenuItem();
            this.MenuItem2 = new System.Windows.Forms.MenuItem();
            this.MenuAbout = new System.Windows.Forms.MenuItem();
            this.OpenFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SaveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.Label1 = new System.Windows.Forms.Label();
            this.tbNameFilter = new System.Windows.Forms.TextBox();
            this.GroupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // ServiceList
            //
            this.ServiceList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.ServiceName,
                this.DisplayName,
                this.Status});
            this.ServiceList.FullRowSelect = true;
            this.ServiceList.GridLines = true;
            this.ServiceList.Location = new System.Drawing.Point(13, 12);
            this.ServiceList.MultiSelect = false;
            this.ServiceList.Name = "ServiceList";
            this.ServiceList.Size = new System.Drawing.Size(1200, 400);
            this.ServiceList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.ServiceList.TabIndex = 1;
            this.ServiceList.UseCompatibleStateImageBehavior = false;
            this.ServiceList.View = System.Windows.Forms.View.Details;
            this.ServiceList.SelectedIndexChanged += new System.EventHandler(this.ServiceList_SelectedIndexChanged);
            //
            // ServiceName
            //
            this.ServiceName.Text = "Service Name";
            this.ServiceName.Width = 180;
            //
            // DisplayName
            //
            this.DisplayName.Text = "Display Name";
            this.DisplayName.Width = 460;
            //
            // Status
            //
            this.Status.Text = "Status";
            this.Status.Width = 100;
            //
            // GetServices
            //
            this.GetServices.Location = new System.Drawing.Point(730, 433);
            this.GetServices.Name = "GetServices";
            this.GetServices.Size = new System.Drawing.Size(224, 41);
            this.GetServices.TabIndex = 2;
            this.GetServices.Text = "Refresh";
            this.GetServices.Click += new System.EventHandler(this.GetServices_Click);
            //
            // NewService
            //
            this.NewService.Location = new System.Drawing.Point(986, 433);
            this.NewService.Name = "NewService";
            this.NewService.Size = new System.Drawing.Size(224, 41);
            this.NewService.TabIndex = 3;
            this.NewService.Text = "Create New Service";
            this.NewService.Click += new System.EventHandler(this.NewService_Click);
            //
            // btnUninstall
            //
            this.btnUninstall.Enabled = false;
            this.btnUninstall.Location = new System.Drawing.Point(998, 187);
            this.btnUninstall.Name = "btnUninstall";
            this.btnUninstall.Size = new System.Drawing.Size(192, 41);
            this.btnUninstall.TabIndex = 4;
            this.btnUninstall.Text = "Uninstall Service";
            this.btnUninstall.Click += new System.EventHandler(this.btnUninstall_Click);
            //
            // btnStop
            //
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(768, 187);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(192, 41);
            this.btnStop.TabIndex = 5;
            this.btnStop.Text = "Stop Service";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            //
            // btnStart
            //
            this.btnStart.Enabled = false;
            this.btnStart.Location = new System.Drawing.Point(525, 187);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(192, 41);
            this.btnStart.TabIndex = 6;
            this.btnStart.Text = "Start Service";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            //
            // GroupBox1
            //
            this.GroupBox1.Controls.Add(this.btnSetDescription);
            this.GroupBox1.Controls.Add(this.btnDone);
            this.GroupBox1.Controls.Add(this.tbSelSrvDescr);
            this.GroupBox1.Controls.Add(this.Label31);
            this.GroupBox1.Controls.Add(this.Label30);
            this.GroupBox1.Controls.Add(this.btnStart);
            this.GroupBox1.Controls.Add(this.btnStop);
            this.GroupBox1.Controls.Add(this.btnUninstall);
            this.GroupBox1.Controls.Add(this.tbSelServiceDir);
            this.GroupBox1.Location = new System.Drawing.Point(13, 479);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(1203, 244);
            this.GroupBox1.TabIndex = 7;
            this.GroupBox1.TabStop = false;
            this.GroupBox1.Text = "Selected  Service";
            //
            // btnSetDescription
            //
            this.btnSetDescription.Enabled = false;
            this.btnSetDescription.Location = new System.Drawing.Point(30, 94);
            this.btnSetDescription.Name = "btnSetDescription";
            this.btnSetDescription.Size = new System.Drawing.Size(80, 35);
            this.btnSetDescription.TabIndex = 14;
            this.btnSetDescription.Text = "Set";
            this.btnSetDescription.Click += new System.EventHandler(this.btnSetDescription_Click);
            //
            // btnDone
            //
            this.btnDone.Location = new System.Drawing.Point(205, 187);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(128, 41);
            this.btnDone.TabIndex = 13;
            this.btnDone.Text = "Done";
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            //
            // tbSelSrvDescr
            //
            this.tbSelSrvDescr.Location = new System.Drawing.Point(205, 72);
            this.tbSelSrvDescr.Multiline = true;
            this.tbSelSrvDescr.Name = "tbSelSrvDescr";
            this.tbSelSrvDescr.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbSelSrvDescr.Size = new System.Drawing.Size(985, 103);
            this.tbSelSrvDescr.TabIndex = 12;
            //
            // Label31
            //
            this.Label31.Location = new System.Drawing.Point(26, 70);
            this.Label31.Name = "Label31";
            this.Label31.Size = new System.Drawing.Size(107, 19);
            this.Label31.TabIndex = 11;
            this.Label31.Text = "Description:";
            //
            // Label30
            //
            this.Label30.Location = new System.Drawing.Point(26, 31);
            this.Label30.Name = "Label30";
            this.Label30.Size = new System.Drawing.Size(166, 20);
            this.Label30.TabIndex = 10;
            this.Label30.Text = "Path to executable:";
            //
            // tbSelServiceDir
            //
            this.tbSelServiceDir.Location = new System.Drawing.Point(205, 31);
            this.tbSelServiceDir.Name = "tbSelServiceDir";
            this.tbSelServiceDir.ReadOnly = true;
            this.tbSelServiceDir.Size = new System.Drawing.Size(985, 26);
            this.tbSelServiceDir.TabIndex = 8;
            //
            // MainMenu1
            //
            this.MainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.MenuItem1,
                this.MenuItem2});
            //
            // MenuItem1
            //
            this.MenuItem1.Index = 0;
            this.MenuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuLoad,
                this.MenuItem7,
                this.menuSave,
                this.menuSaveAs});
            this.MenuItem1.Text = "File";
            //
            // menuLoad
            //
            this.menuLoad.Index = 0;
            this.menuLoad.Text = "Load XML Configuration File";
            this.menuLoad.Click += new System.EventHandler(this.menuLoad_Click);
            //
            // MenuItem7
            //
            this.MenuItem7.Index = 1;
            this.MenuItem7.Text = "-";
            //
            // menuSave
            //
            this.menuSave.Index = 2;
            this.menuSave.Text = "Save XML Configuration File";
            this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
            //
            // menuSaveAs
            //
            this.menuSaveAs.Index = 3;
            this.menuSaveAs.Text = "Save XML Configuration File As ...";
            this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
            //
            // MenuItem2
            //
            this.MenuItem2.Index = 1;
            this.MenuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.MenuAbout});
            this.MenuItem2.Text = "Help";
            //
            // MenuAbout
            //
            this.MenuAbout.Index = 0;
            this.MenuAbout.Text = "About";
            this.MenuAbout.Click += new System.EventHandler(this.MenuAbout_Click);
            //
            // Label1
            //
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(12, 421);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(90, 20);
            this.Label1.TabIndex = 8;
            this.Label1.Text = "Name Filter";
            //
            // tbNameFilter
            //
            this.tbNameFilter.Location = new System.Drawing.Point(108, 418);
            this.tbNameFilter.Name = "tbNameFilter";
            this.tbNameFilter.Size = new System.Drawing.Size(110, 26);
            this.tbNameFilter.TabIndex = 9;
            //
            // Mainfrm
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
            this.ClientSize = new System.Drawing.Size(1217, 721);
            this.Controls.Add(this.tbNameFilter);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.NewService);
            this.Controls.Add(this.GetServices);
            this.Controls.Add(this.ServiceList);
            this.Controls.Add(this.GroupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.Menu = this.MainMenu1;
            this.Name = "Mainfrm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Windows Services Manager";
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
