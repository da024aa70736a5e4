namespace OpcdanetWizardDialog
{
    partial class UserDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ckbBrowseNetwork = new System.Windows.Forms.CheckBox();
            this.ckbBrowseServers = new System.Windows.Forms.CheckBox();
            this.ckbBrowseDA2 = new System.Windows.Forms.CheckBox();
            this.ckbBrowseDA3 = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbTree = new System.Windows.Forms.RadioButton();
            this.rbTreeList = new System.Windows.Forms.RadioButton();
            this.rbTreeNodes = new System.Windows.Forms.RadioButton();
            this.ckbBrowseItems = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rbUserPW = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.rbRemote = new System.Windows.Forms.RadioButton();
            this.rbLocal = new System.Windows.Forms.RadioButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.rbSUDB = new System.Windows.Forms.RadioButton();
            this.rbSUV3 = new System.Windows.Forms.RadioButton();
            this.rbSUV2 = new System.Windows.Forms.RadioButton();
            this.panel6 = new System.Windows.Forms.Panel();
            this.ckbG2DCHnd = new System.Windows.Forms.CheckBox();
            this.ckbG2AsyncWrite = new System.Windows.Forms.CheckBox();
            this.ckbG2AsyncRead = new System.Windows.Forms.CheckBox();
            this.ckbG2SyncWrite = new System.Windows.Forms.CheckBox();
            this.ckbG2SyncRead = new System.Windows.Forms.CheckBox();
            this.rbSimpleUse = new System.Windows.Forms.RadioButton();
            this.rbGroupV2 = new System.Windows.Forms.RadioButton();
            this.rbGroupV3 = new System.Windows.Forms.RadioButton();
            this.panel7 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.rbFromXML = new System.Windows.Forms.RadioButton();
            this.rbFromBrowse = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel9 = new System.Windows.Forms.Panel();
            this.ckbG3DCHnd = new System.Windows.Forms.CheckBox();
            this.ckbG3AsyncWrite = new System.Windows.Forms.CheckBox();
            this.ckbG3AsyncRead = new System.Windows.Forms.CheckBox();
            this.ckbG3SyncWrite = new System.Windows.Forms.CheckBox();
            this.ckbG3SyncRead = new System.Windows.Forms.CheckBox();
            this.panel8 = new System.Windows.Forms.Panel();
            this.ckbProperties = new System.Windows.Forms.CheckBox();
            this.rbPropertiesV3 = new System.Windows.Forms.RadioButton();
            this.rbPropertiesV2 = new System.Windows.Forms.RadioButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnFinish = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel8.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(328, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Welcome to the OPCDA.NET Client Delevopment Wizard ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 74);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(452, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "This Wizard creates a new client application project with sample code according " +
    "the selections.";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::OpcdanetWizardDialog.Properties.Resources.wizard;
            this.pictureBox1.Location = new System.Drawing.Point(539, 14);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(70, 73);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // ckbBrowseNetwork
            // 
            this.ckbBrowseNetwork.AutoSize = true;
            this.ckbBrowseNetwork.Location = new System.Drawing.Point(11, 8);
            this.ckbBrowseNetwork.Name = "ckbBrowseNetwork";
            this.ckbBrowseNetwork.Size = new System.Drawing.Size(179, 17);
            this.ckbBrowseNetwork.TabIndex = 3;
            this.ckbBrowseNetwork.Text = "Browse machines on the network";
            // 
            // ckbBrowseServers
            // 
            this.ckbBrowseServers.AutoSize = true;
            this.ckbBrowseServers.Checked = true;
            this.ckbBrowseServers.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbBrowseServers.Location = new System.Drawing.Point(10, 8);
            this.ckbBrowseServers.Name = "ckbBrowseServers";
            this.ckbBrowseServers.Size = new System.Drawing.Size(121, 17);
            this.ckbBrowseServers.TabIndex = 4;
            this.ckbBrowseServers.Text = "Browse OPC Servers";
            this.ckbBrowseServers.CheckedChanged += new System.EventHandler(this.ckbBrowseServers_CheckedChanged);
            // 
            // ckbBrowseDA2
            // 
            this.ckbBrowseDA2.AutoSize = true;
            this.ckbBrowseDA2.Checked = true;
            this.ckbBrowseDA2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbBrowseDA2.Location = new System.Drawing.Point(184, 8);
            this.ckbBrowseDA2.Name = "ckbBrowseDA2";
            this.ckbBrowseDA2.Size = new System.Drawing.Size(92, 17);
            this.ckbBrowseDA2.TabIndex = 5;
            this.ckbBrowseDA2.Text = "DA V2 Servers";
            // 
            // ckbBrowseDA3
            // 
            this.ckbBrowseDA3.AutoSize = true;
            this.ckbBrowseDA3.Checked = true;
            this.ckbBrowseDA3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbBrowseDA3.Location = new System.Drawing.Point(316, 8);
            this.ckbBrowseDA3.Name = "ckbBrowseDA3";
            this.ckbBrowseDA3.Size = new System.Drawing.Size(92, 17);
            this.ckbBrowseDA3.TabIndex = 6;
            this.ckbBrowseDA3.Text = "DA V3 Servers";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Info;
            this.panel1.Controls.Add(this.rbTree);
            this.panel1.Controls.Add(this.rbTreeList);
            this.panel1.Controls.Add(this.rbTreeNodes);
            this.panel1.Controls.Add(this.ckbBrowseItems);
            this.panel1.Location = new System.Drawing.Point(2, 171);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(621, 28);
            this.panel1.TabIndex = 7;
            // 
            // rbTree
            // 
            this.rbTree.AutoSize = true;
            this.rbTree.Location = new System.Drawing.Point(316, 7);
            this.rbTree.Name = "rbTree";
            this.rbTree.Size = new System.Drawing.Size(130, 17);
            this.rbTree.TabIndex = 9;
            this.rbTree.TabStop = false;
            this.rbTree.Text = "Branch/Item Treeview ";
            // 
            // rbTreeList
            // 
            this.rbTreeList.AutoSize = true;
            this.rbTreeList.Checked = true;
            this.rbTreeList.Location = new System.Drawing.Point(184, 7);
            this.rbTreeList.Name = "rbTreeList";
            this.rbTreeList.Size = new System.Drawing.Size(109, 17);
            this.rbTreeList.TabIndex = 8;
            this.rbTreeList.Text = "TreeView/Listview";
            // 
            // rbTreeNodes
            // 
            this.rbTreeNodes.AutoSize = true;
            this.rbTreeNodes.Location = new System.Drawing.Point(466, 7);
            this.rbTreeNodes.Name = "rbTreeNodes";
            this.rbTreeNodes.Size = new System.Drawing.Size(127, 17);
            this.rbTreeNodes.TabIndex = 7;
            this.rbTreeNodes.Text = "In Memory TreeNodes";
            // 
            // ckbBrowseItems
            // 
            this.ckbBrowseItems.AutoSize = true;
            this.ckbBrowseItems.Location = new System.Drawing.Point(10, 8);
            this.ckbBrowseItems.Name = "ckbBrowseItems";
            this.ckbBrowseItems.Size = new System.Drawing.Size(85, 17);
            this.ckbBrowseItems.TabIndex = 6;
            this.ckbBrowseItems.Text = "Browse Items";
            this.ckbBrowseItems.CheckedChanged += new System.EventHandler(this.ckbBrowseItems_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Info;
            this.panel2.Controls.Add(this.rbUserPW);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.rbRemote);
            this.panel2.Controls.Add(this.rbLocal);
            this.panel2.Location = new System.Drawing.Point(2, 205);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(621, 28);
            this.panel2.TabIndex = 8;
            // 
            // rbUserPW
            // 
            this.rbUserPW.AutoSize = true;
            this.rbUserPW.Location = new System.Drawing.Point(346, 4);
            this.rbUserPW.Name = "rbUserPW";
            this.rbUserPW.Size = new System.Drawing.Size(116, 17);
            this.rbUserPW.TabIndex = 11;
            this.rbUserPW.TabStop = false;
            this.rbUserPW.Text = "with User/Password";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Connect to OPC server";
            // 
            // rbRemote
            // 
            this.rbRemote.AutoSize = true;
            this.rbRemote.Checked = true;
            this.rbRemote.Location = new System.Drawing.Point(266, 4);
            this.rbRemote.Name = "rbRemote";
            this.rbRemote.Size = new System.Drawing.Size(58, 17);
            this.rbRemote.TabIndex = 9;
            this.rbRemote.Text = "Remote";
            // 
            // rbLocal
            // 
            this.rbLocal.AutoSize = true;
            this.rbLocal.Location = new System.Drawing.Point(184, 4);
            this.rbLocal.Name = "rbLocal";
            this.rbLocal.Size = new System.Drawing.Size(47, 17);
            this.rbLocal.TabIndex = 8;
            this.rbLocal.TabStop = false;
            this.rbLocal.Text = "Local";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.Info;
            this.panel3.Controls.Add(this.ckbBrowseDA2);
            this.panel3.Controls.Add(this.ckbBrowseServers);
            this.panel3.Controls.Add(this.ckbBrowseDA3);
            this.panel3.Location = new System.Drawing.Point(2, 137);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(621, 28);
            this.panel3.TabIndex = 9;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.SystemColors.Info;
            this.panel4.Controls.Add(this.ckbBrowseNetwork);
            this.panel4.Location = new System.Drawing.Point(2, 103);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(621, 28);
            this.panel4.TabIndex = 10;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.SystemColors.Info;
            this.panel5.Controls.Add(this.rbSUDB);
            this.panel5.Controls.Add(this.rbSUV3);
            this.panel5.Controls.Add(this.rbSUV2);
            this.panel5.Location = new System.Drawing.Point(174, 13);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(399, 33);
            this.panel5.TabIndex = 11;
            // 
            // rbSUDB
            // 
            this.rbSUDB.AutoSize = true;
            this.rbSUDB.Checked = true;
            this.rbSUDB.Location = new System.Drawing.Point(277, 6);
            this.rbSUDB.Name = "rbSUDB";
            this.rbSUDB.Size = new System.Drawing.Size(65, 17);
            this.rbSUDB.TabIndex = 11;
            this.rbSUDB.Text = "DataBind";
            // 
            // rbSUV3
            // 
            this.rbSUV3.AutoSize = true;
            this.rbSUV3.Location = new System.Drawing.Point(142, 6);
            this.rbSUV3.Name = "rbSUV3";
            this.rbSUV3.Size = new System.Drawing.Size(93, 17);
            this.rbSUV3.TabIndex = 10;
            this.rbSUV3.TabStop = false;
            this.rbSUV3.Text = "OPC V3 ItemIO";
            // 
            // rbSUV2
            // 
            this.rbSUV2.AutoSize = true;
            this.rbSUV2.Location = new System.Drawing.Point(10, 6);
            this.rbSUV2.Name = "rbSUV2";
            this.rbSUV2.Size = new System.Drawing.Size(100, 17);
            this.rbSUV2.TabIndex = 9;
            this.rbSUV2.TabStop = false;
            this.rbSUV2.Text = "OPC V2 SyncIO ";
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.SystemColors.Info;
            this.panel6.Controls.Add(this.ckbG2DCHnd);
            this.panel6.Controls.Add(this.ckbG2AsyncWrite);
            this.panel6.Controls.Add(this.ckbG2AsyncRead);
            this.panel6.Controls.Add(this.ckbG2SyncWrite);
            this.panel6.Controls.Add(this.ckbG2SyncRead);
            this.panel6.Location = new System.Drawing.Point(174, 42);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(441, 62);
            this.panel6.TabIndex = 11;
            // 
            // ckbG2DCHnd
            // 
            this.ckbG2DCHnd.AutoSize = true;
            this.ckbG2DCHnd.Enabled = false;
            this.ckbG2DCHnd.Location = new System.Drawing.Point(277, 15);
            this.ckbG2DCHnd.Name = "ckbG2DCHnd";
            this.ckbG2DCHnd.Size = new System.Drawing.Size(125, 17);
            this.ckbG2DCHnd.TabIndex = 10;
            this.ckbG2DCHnd.Text = "Data Change Handler";
            // 
            // ckbG2AsyncWrite
            // 
            this.ckbG2AsyncWrite.AutoSize = true;
            this.ckbG2AsyncWrite.Enabled = false;
            this.ckbG2AsyncWrite.Location = new System.Drawing.Point(142, 38);
            this.ckbG2AsyncWrite.Name = "ckbG2AsyncWrite";
            this.ckbG2AsyncWrite.Size = new System.Drawing.Size(79, 17);
            this.ckbG2AsyncWrite.TabIndex = 9;
            this.ckbG2AsyncWrite.Text = "Async Write";
            // 
            // ckbG2AsyncRead
            // 
            this.ckbG2AsyncRead.AutoSize = true;
            this.ckbG2AsyncRead.Enabled = false;
            this.ckbG2AsyncRead.Location = new System.Drawing.Point(142, 14);
            this.ckbG2AsyncRead.Name = "ckbG2AsyncRead";
            this.ckbG2AsyncRead.Size = new System.Drawing.Size(80, 17);
            this.ckbG2AsyncRead.TabIndex = 8;
            this.ckbG2AsyncRead.Text = "Async Read";
            // 
            // ckbG2SyncWrite
            // 
            this.ckbG2SyncWrite.AutoSize = true;
            this.ckbG2SyncWrite.Checked = true;
            this.ckbG2SyncWrite.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbG2SyncWrite.Enabled = false;
            this.ckbG2SyncWrite.Location = new System.Drawing.Point(10, 38);
            this.ckbG2SyncWrite.Name = "ckbG2SyncWrite";
            this.ckbG2SyncWrite.Size = new System.Drawing.Size(74, 17);
            this.ckbG2SyncWrite.TabIndex = 7;
            this.ckbG2SyncWrite.Text = "Sync Write";
            // 
            // ckbG2SyncRead
            // 
            this.ckbG2SyncRead.AutoSize = true;
            this.ckbG2SyncRead.Checked = true;
            this.ckbG2SyncRead.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbG2SyncRead.Enabled = false;
            this.ckbG2SyncRead.Location = new System.Drawing.Point(10, 15);
            this.ckbG2SyncRead.Name = "ckbG2SyncRead";
            this.ckbG2SyncRead.Size = new System.Drawing.Size(75, 17);
            this.ckbG2SyncRead.TabIndex = 6;
            this.ckbG2SyncRead.Text = "Sync Read";
            // 
            // rbSimpleUse
            // 
            this.rbSimpleUse.AutoSize = true;
            this.rbSimpleUse.Checked = true;
            this.rbSimpleUse.Location = new System.Drawing.Point(10, 19);
            this.rbSimpleUse.Name = "rbSimpleUse";
            this.rbSimpleUse.Size = new System.Drawing.Size(74, 17);
            this.rbSimpleUse.TabIndex = 10;
            this.rbSimpleUse.Text = "Simple Use";
            this.rbSimpleUse.CheckedChanged += new System.EventHandler(this.rbSimpleUse_CheckedChanged);
            // 
            // rbGroupV2
            // 
            this.rbGroupV2.AutoSize = true;
            this.rbGroupV2.Location = new System.Drawing.Point(10, 57);
            this.rbGroupV2.Name = "rbGroupV2";
            this.rbGroupV2.Size = new System.Drawing.Size(105, 17);
            this.rbGroupV2.TabIndex = 11;
            this.rbGroupV2.TabStop = false;
            this.rbGroupV2.Text = "OPC V2 Group IO";
            this.rbGroupV2.CheckedChanged += new System.EventHandler(this.rbGroupV2_CheckedChanged);
            // 
            // rbGroupV3
            // 
            this.rbGroupV3.AutoSize = true;
            this.rbGroupV3.Location = new System.Drawing.Point(10, 118);
            this.rbGroupV3.Name = "rbGroupV3";
            this.rbGroupV3.Size = new System.Drawing.Size(105, 17);
            this.rbGroupV3.TabIndex = 12;
            this.rbGroupV3.TabStop = false;
            this.rbGroupV3.Text = "OPC V3 Group IO";
            this.rbGroupV3.CheckedChanged += new System.EventHandler(this.rbGroupV3_CheckedChanged);
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.SystemColors.Info;
            this.panel7.Controls.Add(this.label4);
            this.panel7.Controls.Add(this.rbFromXML);
            this.panel7.Controls.Add(this.rbFromBrowse);
            this.panel7.Location = new System.Drawing.Point(2, 239);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(621, 28);
            this.panel7.TabIndex = 12;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(107, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Item Definition Source";
            // 
            // rbFromXML
            // 
            this.rbFromXML.AutoSize = true;
            this.rbFromXML.Location = new System.Drawing.Point(346, 4);
            this.rbFromXML.Name = "rbFromXML";
            this.rbFromXML.Size = new System.Drawing.Size(113, 17);
            this.rbFromXML.TabIndex = 9;
            this.rbFromXML.TabStop = false;
            this.rbFromXML.Text = "Items from XML File";
            // 
            // rbFromBrowse
            // 
            this.rbFromBrowse.AutoSize = true;
            this.rbFromBrowse.Checked = true;
            this.rbFromBrowse.Location = new System.Drawing.Point(184, 4);
            this.rbFromBrowse.Name = "rbFromBrowse";
            this.rbFromBrowse.Size = new System.Drawing.Size(146, 17);
            this.rbFromBrowse.TabIndex = 8;
            this.rbFromBrowse.Text = "Items from Browse Control ";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Info;
            this.groupBox1.Controls.Add(this.panel9);
            this.groupBox1.Controls.Add(this.rbGroupV3);
            this.groupBox1.Controls.Add(this.rbSimpleUse);
            this.groupBox1.Controls.Add(this.panel6);
            this.groupBox1.Controls.Add(this.rbGroupV2);
            this.groupBox1.Controls.Add(this.panel5);
            this.groupBox1.Location = new System.Drawing.Point(2, 273);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(621, 171);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Item Access";
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.SystemColors.Info;
            this.panel9.Controls.Add(this.ckbG3DCHnd);
            this.panel9.Controls.Add(this.ckbG3AsyncWrite);
            this.panel9.Controls.Add(this.ckbG3AsyncRead);
            this.panel9.Controls.Add(this.ckbG3SyncWrite);
            this.panel9.Controls.Add(this.ckbG3SyncRead);
            this.panel9.Location = new System.Drawing.Point(174, 103);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(441, 62);
            this.panel9.TabIndex = 13;
            // 
            // ckbG3DCHnd
            // 
            this.ckbG3DCHnd.AutoSize = true;
            this.ckbG3DCHnd.Enabled = false;
            this.ckbG3DCHnd.Location = new System.Drawing.Point(277, 15);
            this.ckbG3DCHnd.Name = "ckbG3DCHnd";
            this.ckbG3DCHnd.Size = new System.Drawing.Size(125, 17);
            this.ckbG3DCHnd.TabIndex = 10;
            this.ckbG3DCHnd.Text = "Data Change Handler";
            // 
            // ckbG3AsyncWrite
            // 
            this.ckbG3AsyncWrite.AutoSize = true;
            this.ckbG3AsyncWrite.Enabled = false;
            this.ckbG3AsyncWrite.Location = new System.Drawing.Point(142, 38);
            this.ckbG3AsyncWrite.Name = "ckbG3AsyncWrite";
            this.ckbG3AsyncWrite.Size = new System.Drawing.Size(79, 17);
            this.ckbG3AsyncWrite.TabIndex = 9;
            this.ckbG3AsyncWrite.Text = "Async Write";
            // 
            // ckbG3AsyncRead
            // 
            this.ckbG3AsyncRead.AutoSize = true;
            this.ckbG3AsyncRead.Enabled = false;
            this.ckbG3AsyncRead.Location = new System.Drawing.Point(142, 14);
            this.ckbG3AsyncRead.Name = "ckbG3AsyncRead";
            this.ckbG3AsyncRead.Size = new System.Drawing.Size(80, 17);
            this.ckbG3AsyncRead.TabIndex = 8;
            this.ckbG3AsyncRead.Text = "Async Read";
            // 
            // ckbG3SyncWrite
            // 
            this.ckbG3SyncWrite.AutoSize = true;
            this.ckbG3SyncWrite.Checked = true;
            this.ckbG3SyncWrite.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbG3SyncWrite.Enabled = false;
            this.ckbG3SyncWrite.Location = new System.Drawing.Point(10, 38);
            this.ckbG3SyncWrite.Name = "ckbG3SyncWrite";
            this.ckbG3SyncWrite.Size = new System.Drawing.Size(74, 17);
            this.ckbG3SyncWrite.TabIndex = 7;
            this.ckbG3SyncWrite.Text = "Sync Write";
            // 
            // ckbG3SyncRead
            // 
            this.ckbG3SyncRead.AutoSize = true;
            this.ckbG3SyncRead.Checked = true;
            this.ckbG3SyncRead.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbG3SyncRead.Enabled = false;
            this.ckbG3SyncRead.Location = new System.Drawing.Point(10, 15);
            this.ckbG3SyncRead.Name = "ckbG3SyncRead";
            this.ckbG3SyncRead.Size = new System.Drawing.Size(75, 17);
            this.ckbG3SyncRead.TabIndex = 6;
            this.ckbG3SyncRead.Text = "Sync Read";
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.SystemColors.Info;
            this.panel8.Controls.Add(this.ckbProperties);
            this.panel8.Controls.Add(this.rbPropertiesV3);
            this.panel8.Controls.Add(this.rbPropertiesV2);
            this.panel8.Location = new System.Drawing.Point(2, 450);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(621, 28);
            this.panel8.TabIndex = 14;
            // 
            // ckbProperties
            // 
            this.ckbProperties.AutoSize = true;
            this.ckbProperties.Location = new System.Drawing.Point(11, 5);
            this.ckbProperties.Name = "ckbProperties";
            this.ckbProperties.Size = new System.Drawing.Size(92, 17);
            this.ckbProperties.TabIndex = 10;
            this.ckbProperties.Text = "Item Properties";
            this.ckbProperties.CheckedChanged += new System.EventHandler(this.ckbProperties_CheckedChanged);
            // 
            // rbPropertiesV3
            // 
            this.rbPropertiesV3.AutoSize = true;
            this.rbPropertiesV3.Enabled = false;
            this.rbPropertiesV3.Location = new System.Drawing.Point(316, 5);
            this.rbPropertiesV3.Name = "rbPropertiesV3";
            this.rbPropertiesV3.Size = new System.Drawing.Size(59, 17);
            this.rbPropertiesV3.TabIndex = 9;
            this.rbPropertiesV3.TabStop = false;
            this.rbPropertiesV3.Text = "OPC V3";
            // 
            // rbPropertiesV2
            // 
            this.rbPropertiesV2.AutoSize = true;
            this.rbPropertiesV2.Checked = true;
            this.rbPropertiesV2.Enabled = false;
            this.rbPropertiesV2.Location = new System.Drawing.Point(184, 4);
            this.rbPropertiesV2.Name = "rbPropertiesV2";
            this.rbPropertiesV2.Size = new System.Drawing.Size(59, 17);
            this.rbPropertiesV2.TabIndex = 8;
            this.rbPropertiesV2.Text = "OPC V2";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(533, 494);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 22);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnFinish
            // 
            this.btnFinish.Location = new System.Drawing.Point(433, 494);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(75, 22);
            this.btnFinish.TabIndex = 16;
            this.btnFinish.Text = "Finish";
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // UserDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(621, 525);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserDialog";
            this.Text = "OPCDA.NET Sample Code Selection";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.CheckBox ckbBrowseNetwork;
        private System.Windows.Forms.CheckBox ckbBrowseServers;
        private System.Windows.Forms.CheckBox ckbBrowseDA2;
        private System.Windows.Forms.CheckBox ckbBrowseDA3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rbTree;
        private System.Windows.Forms.RadioButton rbTreeList;
        private System.Windows.Forms.RadioButton rbTreeNodes;
        private System.Windows.Forms.CheckBox ckbBrowseItems;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton rbUserPW;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton rbRemote;
        private System.Windows.Forms.RadioButton rbLocal;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.RadioButton rbGroupV3;
        private System.Windows.Forms.RadioButton rbGroupV2;
        private System.Windows.Forms.RadioButton rbSimpleUse;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rbFromXML;
        private System.Windows.Forms.RadioButton rbFromBrowse;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbSUDB;
        private System.Windows.Forms.RadioButton rbSUV3;
        private System.Windows.Forms.RadioButton rbSUV2;
        private System.Windows.Forms.CheckBox ckbG2DCHnd;
        private System.Windows.Forms.CheckBox ckbG2AsyncWrite;
        private System.Windows.Forms.CheckBox ckbG2AsyncRead;
        private System.Windows.Forms.CheckBox ckbG2SyncWrite;
        private System.Windows.Forms.CheckBox ckbG2SyncRead;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.CheckBox ckbProperties;
        private System.Windows.Forms.RadioButton rbPropertiesV3;
        private System.Windows.Forms.RadioButton rbPropertiesV2;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.CheckBox ckbG3DCHnd;
        private System.Windows.Forms.CheckBox ckbG3AsyncWrite;
        private System.Windows.Forms.CheckBox ckbG3AsyncRead;
        private System.Windows.Forms.CheckBox ckbG3SyncWrite;
        private System.Windows.Forms.CheckBox ckbG3SyncRead;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnFinish;
    }
}
