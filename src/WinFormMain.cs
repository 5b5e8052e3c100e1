/*
 * Runs the installer's main window and its command-line entry point. Main reads the arguments, may
 * ask for a folder, and then opens either this form or MultiInstallForm. It keeps the arguments in
 * a static field that Initialize later reads to choose a mode: install mode for one non-archive
 * argument, browse mode for none. In install mode an S2Sims2Pack fills the file list and the
 * Install button hands it to one of its install methods. In browse mode an S2CINPackageDirectory
 * fills the list from a chosen folder, and the context menu moves, renames, removes, enables or
 * disables files. Every check change passes through filesList_ItemCheck, which reads the shared
 * Config.updatingFilelist flag to tell changes made by code from user clicks.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Security.Cryptography;
using System.Threading;
using S = S2.Sims2Directories;
using Sims2Pack_Installer.Properties;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// The winform Sims2PackInstaller.
	/// </summary>
	internal class WinFormMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// The arguments this software took when launched.
		/// </summary>
		private static string[] _arguments = new string[0];
		/// <summary>
		/// The mode of this software.
		/// True - it is in install mode.
		/// False - it is in browser mode.
		/// </summary>
		private static bool installMode			= true;
		/// <summary>
		/// Is this software updating itself?
		/// </summary>
		private static bool updating		= false;
		/// <summary>
		/// the url to a downloads web page or something.
		/// </summary>
		private string		url;
		/// <summary>
		/// The email address of the creator of downloads (used when showing a certain downloads info).
		/// </summary>
		private string		email;
		/// <summary>
		/// Author name read from the devMode file.
		/// </summary>
		private string		devauthor;
		/// <summary>
		/// Email address read from the devMode file.
		/// </summary>
		private string		devemail;
		/// <summary>
		/// Url read from the devMode file.
		/// </summary>
		private string		devurl;
		/// <summary>
		/// The form for previewing things, images and such.
		/// </summary>
		private FormPreview previewForm		= null;
		/// <summary>
		/// Remembers the last browse path.
		/// </summary>
		private string currentBrowsePath	= "";
		/// <summary>
		/// The Sims2Folder chosen.
		/// </summary>
		private S2CINPackageDirectory	fS2Folder	=null;
		/// <summary>
		/// A sorter of lists.
		/// </summary>
		private ListViewColumnSorter	lvwColumnSorter;
		/// <summary>
		/// The Sims2Pack this install form is operating on.
		/// </summary>
		private S2Sims2Pack				fS2Pack			= null;
		/// <summary>
		/// The handler for selection changes in the file list.
		/// </summary>
		private EventHandler			listHandler;
		/// <summary>
		/// The handler for the move-to menu items.
		/// </summary>
		private EventHandler			moveHandler;
		/// <summary>
		/// Icon that enables only lot packages.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBoxLot;
		/// <summary>
		/// Icon that enables lot, family and person packages.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBoxLotFamily;
		/// <summary>
		/// Icon that enables all packages that aren't overwriting.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBoxAllNoHacks;
		/// <summary>
		/// Icon that enables all packages.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBoxAll;
		private System.Windows.Forms.ColumnHeader columnHeaderDateTime;
		private System.Windows.Forms.MenuItem menuItemRename;
		private System.Windows.Forms.MenuItem menuItemMoveToDownloads;
		private System.Windows.Forms.MenuItem menuItemMoveToBrowse;
		private System.Windows.Forms.MenuItem menuItemMoveTo;
		private System.Windows.Forms.MenuItem menuItemMoveToDownloadsRoot;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.MenuItem menuItemDisable;
		private System.Windows.Forms.MenuItem menuItemEnable;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItemMoveToNewDownloads;
		private System.Windows.Forms.SaveFileDialog saveSims2PackDialog;
		private System.Windows.Forms.CheckBox checkBoxRemoveFurniture;
		private System.Windows.Forms.Panel panelIcons;
		private System.Windows.Forms.Label labelNumItems;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ComboBox comboBoxDir;
		private System.Windows.Forms.Label labelChooseDir;
		private System.Windows.Forms.CheckBox checkBoxRecursive;
		private System.Windows.Forms.CheckBox checkBoxPreview;
		private System.Windows.Forms.ContextMenu contextMenuDevInstallMode;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.ColumnHeader columnHeaderSubfolder;
		private System.Windows.Forms.ListView filesList;
		private System.Windows.Forms.ColumnHeader columnHeaderCheckBox;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ColumnHeader columnHeaderMD5;
		private System.Windows.Forms.ColumnHeader columnHeaderFileName;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.MenuItem menuItemAddToDB;
		private System.Windows.Forms.Panel panel8;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Label labelPackName;
		private System.Windows.Forms.RichTextBox richTextBoxDescription;
		private System.Windows.Forms.Button buttonUpdate;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ContextMenu contextMenuFilesList;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonInstall;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.MenuItem menuItemRemove;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.Label labelEmail;
		private System.Windows.Forms.Label labelGoToWebsite;

		/// <summary>
		/// Constructor.
		/// </summary>
		public WinFormMain()
		{
			//
			// Required for Windows Form Designer support
			//

			InitializeComponent();
			// Initialize runs after InitializeComponent because it reads and rewires the
			// designer-created controls. It also depends on Main having already stored the
			// command-line arguments in _arguments.
			Initialize();
		}

		/// <summary>
		/// Protected method Dispose
		/// </summary>
		/// <param name="disposing">Whether this form should be disposed.</param>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose call releases the designer container. A finalizer-driven
			// call (disposing false) passes straight to the base class.
			if( disposing )
			{
				if (components != null)
				{
					// The container holds components registered with it, such as toolTip1, so
					// disposing it releases them together with the form.
					components.Dispose();
				}
			}
			// The base Form disposal runs in both cases, after the container has been released.
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinFormMain));
			this.panel4 = new System.Windows.Forms.Panel();
			this.checkBoxRemoveFurniture = new System.Windows.Forms.CheckBox();
			this.labelNumItems = new System.Windows.Forms.Label();
			this.panelIcons = new System.Windows.Forms.Panel();
			this.pictureBoxAll = new System.Windows.Forms.PictureBox();
			this.pictureBoxAllNoHacks = new System.Windows.Forms.PictureBox();
			this.pictureBoxLotFamily = new System.Windows.Forms.PictureBox();
			this.pictureBoxLot = new System.Windows.Forms.PictureBox();
			this.checkBoxPreview = new System.Windows.Forms.CheckBox();
			this.checkBoxRecursive = new System.Windows.Forms.CheckBox();
			this.labelChooseDir = new System.Windows.Forms.Label();
			this.comboBoxDir = new System.Windows.Forms.ComboBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelType = new System.Windows.Forms.Label();
			this.labelPackName = new System.Windows.Forms.Label();
			this.contextMenuFilesList = new System.Windows.Forms.ContextMenu();
			this.menuItemDisable = new System.Windows.Forms.MenuItem();
			this.menuItemEnable = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemRemove = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemRename = new System.Windows.Forms.MenuItem();
			this.menuItemMoveTo = new System.Windows.Forms.MenuItem();
			this.menuItemMoveToDownloads = new System.Windows.Forms.MenuItem();
			this.menuItemMoveToDownloadsRoot = new System.Windows.Forms.MenuItem();
			this.menuItemMoveToNewDownloads = new System.Windows.Forms.MenuItem();
			this.menuItemMoveToBrowse = new System.Windows.Forms.MenuItem();
			this.menuItemAddToDB = new System.Windows.Forms.MenuItem();
			this.contextMenuDevInstallMode = new System.Windows.Forms.ContextMenu();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.saveSims2PackDialog = new System.Windows.Forms.SaveFileDialog();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.richTextBoxDescription = new System.Windows.Forms.RichTextBox();
			this.panel7 = new System.Windows.Forms.Panel();
			this.labelEmail = new System.Windows.Forms.Label();
			this.labelGoToWebsite = new System.Windows.Forms.Label();
			this.labelAuthor = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonUpdate = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonInstall = new System.Windows.Forms.Button();
			this.panel8 = new System.Windows.Forms.Panel();
			this.filesList = new System.Windows.Forms.ListView();
			this.columnHeaderCheckBox = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSubfolder = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderMD5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderFileName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDateTime = new System.Windows.Forms.ColumnHeader();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel4.SuspendLayout();
			this.panelIcons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAll)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAllNoHacks)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLotFamily)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLot)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panel3.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel7.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel8.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.Color.White;
			this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel4.Controls.Add(this.checkBoxRemoveFurniture);
			this.panel4.Controls.Add(this.labelNumItems);
			this.panel4.Controls.Add(this.panelIcons);
			this.panel4.Controls.Add(this.checkBoxPreview);
			this.panel4.Controls.Add(this.checkBoxRecursive);
			this.panel4.Controls.Add(this.labelChooseDir);
			this.panel4.Controls.Add(this.comboBoxDir);
			this.panel4.Controls.Add(this.pictureBox1);
			this.panel4.Controls.Add(this.labelType);
			this.panel4.Controls.Add(this.labelPackName);
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Name = "panel4";
			// 
			// checkBoxRemoveFurniture
			// 
			this.checkBoxRemoveFurniture.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			resources.ApplyResources(this.checkBoxRemoveFurniture, "checkBoxRemoveFurniture");
			this.checkBoxRemoveFurniture.Name = "checkBoxRemoveFurniture";
			// 
			// labelNumItems
			// 
			resources.ApplyResources(this.labelNumItems, "labelNumItems");
			this.labelNumItems.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			this.labelNumItems.Name = "labelNumItems";
			// 
			// panelIcons
			// 
			resources.ApplyResources(this.panelIcons, "panelIcons");
			this.panelIcons.Controls.Add(this.pictureBoxAll);
			this.panelIcons.Controls.Add(this.pictureBoxAllNoHacks);
			this.panelIcons.Controls.Add(this.pictureBoxLotFamily);
			this.panelIcons.Controls.Add(this.pictureBoxLot);
			this.panelIcons.Name = "panelIcons";
			// 
			// pictureBoxAll
			// 
			this.pictureBoxAll.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxAll.Image = global::Sims2Pack_Installer.Properties.Resources.everything;
			resources.ApplyResources(this.pictureBoxAll, "pictureBoxAll");
			this.pictureBoxAll.Name = "pictureBoxAll";
			this.pictureBoxAll.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBoxAll, resources.GetString("pictureBoxAll.ToolTip"));
			this.pictureBoxAll.Click += new System.EventHandler(this.pictureBoxAll_Click);
			// 
			// pictureBoxAllNoHacks
			// 
			this.pictureBoxAllNoHacks.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxAllNoHacks.Image = global::Sims2Pack_Installer.Properties.Resources.everything_except_hacks;
			resources.ApplyResources(this.pictureBoxAllNoHacks, "pictureBoxAllNoHacks");
			this.pictureBoxAllNoHacks.Name = "pictureBoxAllNoHacks";
			this.pictureBoxAllNoHacks.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBoxAllNoHacks, resources.GetString("pictureBoxAllNoHacks.ToolTip"));
			this.pictureBoxAllNoHacks.Click += new System.EventHandler(this.pictureBoxAllNoHacks_Click);
			// 
			// pictureBoxLotFamily
			// 
			this.pictureBoxLotFamily.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxLotFamily.Image = global::Sims2Pack_Installer.Properties.Resources.house_family;
			resources.ApplyResources(this.pictureBoxLotFamily, "pictureBoxLotFamily");
			this.pictureBoxLotFamily.Name = "pictureBoxLotFamily";
			this.pictureBoxLotFamily.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBoxLotFamily, resources.GetString("pictureBoxLotFamily.ToolTip"));
			this.pictureBoxLotFamily.Click += new System.EventHandler(this.pictureBoxLotFamily_Click);
			// 
			// pictureBoxLot
			// 
			this.pictureBoxLot.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxLot.Image = global::Sims2Pack_Installer.Properties.Resources.house;
			resources.ApplyResources(this.pictureBoxLot, "pictureBoxLot");
			this.pictureBoxLot.Name = "pictureBoxLot";
			this.pictureBoxLot.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBoxLot, resources.GetString("pictureBoxLot.ToolTip"));
			this.pictureBoxLot.Click += new System.EventHandler(this.pictureBoxLot_Click);
			// 
			// checkBoxPreview
			// 
			this.checkBoxPreview.Checked = true;
			this.checkBoxPreview.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxPreview.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			resources.ApplyResources(this.checkBoxPreview, "checkBoxPreview");
			this.checkBoxPreview.Name = "checkBoxPreview";
			// 
			// checkBoxRecursive
			// 
			resources.ApplyResources(this.checkBoxRecursive, "checkBoxRecursive");
			this.checkBoxRecursive.Checked = true;
			this.checkBoxRecursive.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxRecursive.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			this.checkBoxRecursive.Name = "checkBoxRecursive";
			// 
			// labelChooseDir
			// 
			resources.ApplyResources(this.labelChooseDir, "labelChooseDir");
			this.labelChooseDir.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			this.labelChooseDir.Name = "labelChooseDir";
			// 
			// comboBoxDir
			// 
			resources.ApplyResources(this.comboBoxDir, "comboBoxDir");
			this.comboBoxDir.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDir.Name = "comboBoxDir";
			this.comboBoxDir.SelectedIndexChanged += new System.EventHandler(this.comboBoxDir_SelectedIndexChanged);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox1.Image = global::Sims2Pack_Installer.Properties.Resources.MTS;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
			// 
			// labelType
			// 
			resources.ApplyResources(this.labelType, "labelType");
			this.labelType.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			this.labelType.Name = "labelType";
			// 
			// labelPackName
			// 
			this.labelPackName.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.labelPackName, "labelPackName");
			this.labelPackName.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			this.labelPackName.Name = "labelPackName";
			// 
			// contextMenuFilesList
			// 
			this.contextMenuFilesList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemDisable,
            this.menuItemEnable,
            this.menuItem6,
            this.menuItemRemove,
            this.menuItem2,
            this.menuItemRename,
            this.menuItemMoveTo,
            this.menuItemAddToDB});
			// 
			// menuItemDisable
			// 
			resources.ApplyResources(this.menuItemDisable, "menuItemDisable");
			this.menuItemDisable.Index = 0;
			this.menuItemDisable.Click += new System.EventHandler(this.menuItemDisable_Click);
			// 
			// menuItemEnable
			// 
			resources.ApplyResources(this.menuItemEnable, "menuItemEnable");
			this.menuItemEnable.Index = 1;
			this.menuItemEnable.Click += new System.EventHandler(this.menuItemEnable_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 2;
			resources.ApplyResources(this.menuItem6, "menuItem6");
			// 
			// menuItemRemove
			// 
			resources.ApplyResources(this.menuItemRemove, "menuItemRemove");
			this.menuItemRemove.Index = 3;
			this.menuItemRemove.Click += new System.EventHandler(this.menuItemRemove_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 4;
			resources.ApplyResources(this.menuItem2, "menuItem2");
			// 
			// menuItemRename
			// 
			resources.ApplyResources(this.menuItemRename, "menuItemRename");
			this.menuItemRename.Index = 5;
			this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
			// 
			// menuItemMoveTo
			// 
			resources.ApplyResources(this.menuItemMoveTo, "menuItemMoveTo");
			this.menuItemMoveTo.Index = 6;
			this.menuItemMoveTo.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemMoveToDownloads,
            this.menuItemMoveToNewDownloads,
            this.menuItemMoveToBrowse});
			// 
			// menuItemMoveToDownloads
			// 
			this.menuItemMoveToDownloads.Index = 0;
			this.menuItemMoveToDownloads.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemMoveToDownloadsRoot});
			resources.ApplyResources(this.menuItemMoveToDownloads, "menuItemMoveToDownloads");
			// 
			// menuItemMoveToDownloadsRoot
			// 
			this.menuItemMoveToDownloadsRoot.Index = 0;
			resources.ApplyResources(this.menuItemMoveToDownloadsRoot, "menuItemMoveToDownloadsRoot");
			// 
			// menuItemMoveToNewDownloads
			// 
			this.menuItemMoveToNewDownloads.Index = 1;
			resources.ApplyResources(this.menuItemMoveToNewDownloads, "menuItemMoveToNewDownloads");
			// 
			// menuItemMoveToBrowse
			// 
			this.menuItemMoveToBrowse.Index = 2;
			resources.ApplyResources(this.menuItemMoveToBrowse, "menuItemMoveToBrowse");
			// 
			// menuItemAddToDB
			// 
			resources.ApplyResources(this.menuItemAddToDB, "menuItemAddToDB");
			this.menuItemAddToDB.Index = 7;
			this.menuItemAddToDB.Click += new System.EventHandler(this.menuItemAddToDB_Click);
			// 
			// contextMenuDevInstallMode
			// 
			this.contextMenuDevInstallMode.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem3});
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			resources.ApplyResources(this.menuItem3, "menuItem3");
			this.menuItem3.Click += new System.EventHandler(this.menuItemAddToDB_Click);
			// 
			// saveSims2PackDialog
			// 
			this.saveSims2PackDialog.DefaultExt = "Sims2Pack";
			resources.ApplyResources(this.saveSims2PackDialog, "saveSims2PackDialog");
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.panel5);
			this.panel3.Controls.Add(this.panel2);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// panel5
			// 
			this.panel5.BackColor = System.Drawing.SystemColors.Window;
			this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel5.Controls.Add(this.panel1);
			this.panel5.Controls.Add(this.panel7);
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Name = "panel5";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.richTextBoxDescription);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// richTextBoxDescription
			// 
			this.richTextBoxDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.richTextBoxDescription, "richTextBoxDescription");
			this.richTextBoxDescription.Name = "richTextBoxDescription";
			this.richTextBoxDescription.ReadOnly = true;
			// 
			// panel7
			// 
			this.panel7.BackColor = System.Drawing.SystemColors.Window;
			this.panel7.Controls.Add(this.labelEmail);
			this.panel7.Controls.Add(this.labelGoToWebsite);
			this.panel7.Controls.Add(this.labelAuthor);
			this.panel7.Controls.Add(this.labelVersion);
			this.panel7.Controls.Add(this.label2);
			this.panel7.Controls.Add(this.label1);
			resources.ApplyResources(this.panel7, "panel7");
			this.panel7.Name = "panel7";
			// 
			// labelEmail
			// 
			this.labelEmail.BackColor = System.Drawing.Color.Transparent;
			this.labelEmail.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelEmail.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			resources.ApplyResources(this.labelEmail, "labelEmail");
			this.labelEmail.Name = "labelEmail";
			this.labelEmail.Tag = "";
			this.labelEmail.Click += new System.EventHandler(this.labelEmail_Click);
			// 
			// labelGoToWebsite
			// 
			this.labelGoToWebsite.BackColor = System.Drawing.Color.Transparent;
			this.labelGoToWebsite.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelGoToWebsite.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			resources.ApplyResources(this.labelGoToWebsite, "labelGoToWebsite");
			this.labelGoToWebsite.Name = "labelGoToWebsite";
			this.labelGoToWebsite.Tag = "";
			this.labelGoToWebsite.Click += new System.EventHandler(this.labelGoToWebsite_Click);
			// 
			// labelAuthor
			// 
			this.labelAuthor.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelAuthor, "labelAuthor");
			this.labelAuthor.Name = "labelAuthor";
			// 
			// labelVersion
			// 
			this.labelVersion.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelVersion, "labelVersion");
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.UseMnemonic = false;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(117)), ((System.Byte)(195)));
			this.label1.Name = "label1";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel6);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// panel6
			// 
			this.panel6.BackColor = System.Drawing.SystemColors.Window;
			this.panel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel6.Controls.Add(this.buttonSave);
			this.panel6.Controls.Add(this.buttonUpdate);
			this.panel6.Controls.Add(this.buttonCancel);
			this.panel6.Controls.Add(this.buttonInstall);
			resources.ApplyResources(this.panel6, "panel6");
			this.panel6.Name = "panel6";
			// 
			// buttonSave
			// 
			resources.ApplyResources(this.buttonSave, "buttonSave");
			this.buttonSave.BackColor = System.Drawing.Color.LightSteelBlue;
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.UseVisualStyleBackColor = false;
			this.buttonSave.EnabledChanged += new System.EventHandler(this.buttonSave_EnabledChanged);
			// 
			// buttonUpdate
			// 
			this.buttonUpdate.BackColor = System.Drawing.Color.LightSteelBlue;
			resources.ApplyResources(this.buttonUpdate, "buttonUpdate");
			this.buttonUpdate.Name = "buttonUpdate";
			this.buttonUpdate.UseVisualStyleBackColor = false;
			this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackColor = System.Drawing.Color.LightSteelBlue;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = false;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonInstall
			// 
			resources.ApplyResources(this.buttonInstall, "buttonInstall");
			this.buttonInstall.BackColor = System.Drawing.Color.LightSteelBlue;
			this.buttonInstall.Name = "buttonInstall";
			this.buttonInstall.UseVisualStyleBackColor = false;
			this.buttonInstall.Click += new System.EventHandler(this.buttonInstall_Click);
			this.buttonInstall.EnabledChanged += new System.EventHandler(this.buttonInstall_EnabledChanged);
			// 
			// panel8
			// 
			this.panel8.Controls.Add(this.filesList);
			resources.ApplyResources(this.panel8, "panel8");
			this.panel8.Name = "panel8";
			// 
			// filesList
			// 
			this.filesList.AllowColumnReorder = true;
			this.filesList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.filesList.CheckBoxes = true;
			this.filesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCheckBox,
            this.columnHeaderName,
            this.columnHeaderType,
            this.columnHeaderMD5,
            this.columnHeaderFileName,
            this.columnHeaderSubfolder,
            this.columnHeaderDateTime});
			resources.ApplyResources(this.filesList, "filesList");
			this.filesList.FullRowSelect = true;
			this.filesList.HideSelection = false;
			this.filesList.Name = "filesList";
			this.filesList.UseCompatibleStateImageBehavior = false;
			this.filesList.View = System.Windows.Forms.View.Details;
			this.filesList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.filesList_ItemCheck);
			this.filesList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filesList_KeyDown);
			this.filesList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.filesList_ColumnClick);
			// 
			// columnHeaderCheckBox
			// 
			resources.ApplyResources(this.columnHeaderCheckBox, "columnHeaderCheckBox");
			// 
			// columnHeaderName
			// 
			resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
			// 
			// columnHeaderType
			// 
			resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
			// 
			// columnHeaderMD5
			// 
			resources.ApplyResources(this.columnHeaderMD5, "columnHeaderMD5");
			// 
			// columnHeaderFileName
			// 
			resources.ApplyResources(this.columnHeaderFileName, "columnHeaderFileName");
			// 
			// columnHeaderSubfolder
			// 
			resources.ApplyResources(this.columnHeaderSubfolder, "columnHeaderSubfolder");
			// 
			// columnHeaderDateTime
			// 
			resources.ApplyResources(this.columnHeaderDateTime, "columnHeaderDateTime");
			// 
			// toolTip1
			// 
			resources.ApplyResources(this.toolTip1, "toolTip1");
			// 
			// WinFormMain
			// 
			this.AcceptButton = this.buttonInstall;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.panel8);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel4);
			this.Name = "WinFormMain";
			this.panel4.ResumeLayout(false);
			this.panelIcons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAll)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAllNoHacks)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLotFamily)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLot)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panel3.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			this.panel7.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel8.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Program entry point, starts Sims2PackInstaller.
		/// </summary>
		/// <param name="args">The paramters supplied to this software.</param>
		[STAThread]
		private static void Main(string[] args)
		{
			// The arguments are stored before any form is constructed, because Initialize chooses
			// the mode from _arguments.
			_arguments = args;

			// A lone "-f" means "ask for the folder". After the dialog, the array is rewritten
			// into one of the shapes handled below.
			if ((_arguments.Length == 1) && (_arguments[0] == "-f"))
			{
				FolderBrowserDialogEx foldBrowser;
				foldBrowser = new FolderBrowserDialogEx();
				foldBrowser.Description 			= "Select a folder.  The Sims2Pack Clean Installer " +
					"will install everything within this folder and its subfolders.";
				// The folder dialog opens at S.UserFolder.
				foldBrowser.SelectedPath			= S.UserFolder;
				foldBrowser.ShowNewFolderButton		= false;
				foldBrowser.ShowFullPathInEditBox	= true;
				if (foldBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// On OK the arguments become { "-f", chosenPath }, which the two-argument
					// branch below sends to MultiInstallForm.
					_arguments = new string[2];
					_arguments[0] = "-f";
					_arguments[1] = foldBrowser.SelectedPath;
				}
				else
				{
					// Cancelling clears the arguments, so the program falls back to opening the
					// browse window instead of exiting.
					_arguments = new string[0];
				}
			}

			// No arguments opens this form, and Initialize then puts it in browse mode.
			if (_arguments.Length == 0)
			{
				Application.Run(new WinFormMain());
			}
			else if ((_arguments.Length == 1) && (_arguments[0] != "-?") && (_arguments[0] != "/?"))
			{
				// One argument that is not a help switch is treated as a file path. For example,
				// "pack.rar" or "PACK.ZIP" (the comparison ignores case) goes to MultiInstallForm.
				// Any other extension, such as "x.Sims2Pack", opens this form in install mode.
				string extension = Path.GetExtension(_arguments[0]);
				if ((string.Compare(extension, ".zip", true) == 0) || (string.Compare(extension, ".rar", true) == 0))
				{
					Application.Run(new MultiInstallForm(_arguments[0]));
				}
				else
				{
					// A file that is not a Sims2Pack still reaches this form. Initialize reports
					// it when no list entries were produced for it.
					Application.Run(new WinFormMain());
				}
			}
			else if ((_arguments.Length == 2) && (_arguments[0] == "-f"))
			{
				// Only the exact shape { "-f", path } reaches this branch, so path is always taken
				// from the second argument.
				string path ="";
				if (_arguments.Length == 2)
				{
					path = _arguments[1];
				}

				// MultiInstallForm receives the folder path chosen above or given on the command
				// line.
				Application.Run(new MultiInstallForm(path));
			}
			else
			{
				// Every other argument shape shows this usage text and then returns without
				// opening a window. That includes "-?", "/?", three or more arguments, and two
				// arguments not starting with "-f".
				MessageBox.Show(
					"Sims2Pack Clean Installer takes the following parameters:\n\n" +
					"<no parameters>\n" +
					"- Browse all packages in a folder.\n\n" +
					"<filename>.Sims2Pack\n" +
					"- Install a Sims2Pack.\n\n" +
					"<filename>.zip\n<filename>.rar\n" +
					"- Install all Sims2Pack and package files within the specified ZIP or RAR file.\n\n" +
					"-f <path>\n" +
					"- Install all Sims2Pack and package files within a folder and its subfolders.\n\n",
					"Sims2Pack Clean Installer Command Line Parameters");
			}
		}

		/// <summary>
		/// General initialization of this form.
		/// </summary>
		private void Initialize()
		{
			// The handler is kept in a field so that filesList_KeyDown can detach it and reattach
			// it around Ctrl+A.
			listHandler = new EventHandler(filesList_SelectedIndexChanged);
			filesList.SelectedIndexChanged += listHandler;

			// A single delegate serves the static move-to items and the per-subfolder items that
			// AddSubfoldersToMenus creates. It must exist before AddSubfoldersToMenus runs further
			// down.
			moveHandler = new EventHandler(menuItemMoveToDownloads_Click);
			menuItemMoveToDownloads.Click += moveHandler;
			// The menu-item text tells menuItemMoveToDownloads_Click which target folder was
			// picked.
			menuItemMoveToDownloadsRoot.Click += moveHandler;
			menuItemMoveToNewDownloads.Click += moveHandler;
			menuItemMoveToBrowse.Click += moveHandler;

			// The sorter is installed here. comboBoxDir_SelectedIndexChanged removes it and
			// restores it again while it refills the list.
			lvwColumnSorter = new ListViewColumnSorter();
			filesList.ListViewItemSorter = lvwColumnSorter;

			//捕获未处理的异常
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
			// Configuration is loaded before Config.exePath is used for the devMode path and
			// before any Config.packageDescription data is needed.
			Config.LoadConfig();

			// One preview window is created up front and reused for every selection.
			previewForm = new FormPreview();
			Text = "Sims2Pack Clean Installer "+Application.ProductVersion;

			// Browse mode: there is no package to install, so the list starts empty until a folder
			// is picked in comboBoxDir.
			if (_arguments.Length == 0)
			{
				installMode = false;
			
				// The quick-select icons apply only to a Sims2Pack being installed, so they are
				// hidden here. The folder chooser is shown in their place.
				panelIcons.Visible = false;
				labelChooseDir.Visible = true;
				comboBoxDir.Visible = true;

				buttonCancel.Text = "OK";
				labelPackName.Text = "Browsing local folder :";
				labelType.Text = "";

				// In browse mode filesList_ItemCheck reverts user check clicks unless
				// Config.updatingFilelist is raised. Enable and disable go through the context
				// menu instead.
				filesList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.filesList_ItemCheck);
				filesList.ContextMenu	= contextMenuFilesList;
				buttonInstall.Visible = false;
				// In this mode the Save button is relabelled and wired to buttonNew_Click. It
				// stays disabled until filesList_SelectedIndexChanged sees a selection.
				buttonSave.Text = "New...";
				buttonSave.Click += new System.EventHandler(this.buttonNew_Click);
				buttonSave.Enabled = false;
				// Fills the folder combo box and the Move To > Downloads submenu. This relies on
				// moveHandler having been created above.
				AddSubfoldersToMenus();
			}
			else if (_arguments.Length == 1)
			{
				// Install mode: the single argument is the Sims2Pack to install, and Save writes
				// it back through buttonSave_Click.
				installMode = true;
				buttonSave.Click += new System.EventHandler(this.buttonSave_Click);

				// The S2Sims2Pack constructor receives filesList and populates it with one item
				// per contained package.
				fS2Pack = new S2Sims2Pack(_arguments[0],filesList);

				// Only lot packs offer the remove-furniture option, and its value is later passed
				// to the lot install calls.
				if (fS2Pack.type == "Lot")
				{
					checkBoxRemoveFurniture.Visible = true;
				}
				labelType.Text = fS2Pack.type;
				labelPackName.Text = System.IO.Path.GetFileNameWithoutExtension(_arguments[0]);
				checkBoxRecursive.Visible = false;

				// An empty list after loading means nothing can be installed. The extension
				// decides which explanation is shown.
				if (filesList.Items.Count == 0)
				{
					string filename = Path.GetFileName(_arguments[0]);
					string error;
					// A ".Sims2Pack" file (any case) that produced no entries is reported as
					// empty. Any other extension is reported as unsupported.
					if (string.Compare(Path.GetExtension(_arguments[0]), ".Sims2Pack", true) == 0)
					{
						error = filename + "\n\nSims2Pack is empty.\nThere is nothing to install.";
					}
					else
					{
						error = filename + "\n\nThe Sims2Pack Clean Installer can only install Sims2Pack files.";
					}
					MessageBox.Show(error, "Sims2Pack Clean Installer Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// Save and Install are disabled, and Cancel becomes the default button, so
					// pressing Enter closes the window.
					buttonSave.Enabled = false;
					buttonInstall.Enabled = false;
					AcceptButton = buttonCancel;					
				}
		
				// A width of 4 pixels all but hides the subfolder and date columns, which matter
				// only when browsing folders.
				columnHeaderSubfolder.Width = 4;
				columnHeaderDateTime.Width = 4;
			}

			// The email and website links stay hidden until a selected package supplies a
			// non-empty address.
			labelEmail.Visible = false;
			labelGoToWebsite.Visible = false;

			// An optional devMode file next to the executable enables developer features.
			string devMode = Config.exePath + Path.DirectorySeparatorChar + "devMode";
			if (File.Exists(devMode))
			{
				using (StreamReader sr = new StreamReader(devMode))
				{
					// The first line is a key. The value "db" turns on the add-to-database menu
					// item. In install mode it also replaces the list's context menu with
					// contextMenuDevInstallMode, whose single item runs the same handler.
					string key = sr.ReadLine();
					if (key == "db")
					{
						if (installMode)
						{
							filesList.ContextMenu = contextMenuDevInstallMode;
						}
						menuItemAddToDB.Visible = true;
					}

					// The next three lines give author, email and url. At the end of the file
					// ReadLine returns null, so a short file leaves the later fields null, and
					// menuItemAddToDB_Click then skips them.
					try
					{
						devauthor	= sr.ReadLine();
						devemail	= sr.ReadLine();
						devurl		= sr.ReadLine();
					}
					catch
					{
						//do nothing
					}
				}
			}
			// Item tooltips are switched on after the list has been filled.
			filesList.ShowItemToolTips = true;
			toolTip1.Active = true;
		}

		/// <summary>
		/// Add subfolders to the menus.
		/// </summary>
		private void AddSubfoldersToMenus()
		{
			// Both the combo box and the Downloads submenu are rebuilt from scratch. This lets the
			// method be called again after a new subfolder is created.
			comboBoxDir.Items.Clear();
			menuItemMoveToDownloads.MenuItems.Clear();
			// Clearing the submenu also removes the fixed Root item, so it is put back first.
			menuItemMoveToDownloads.MenuItems.Add(menuItemMoveToDownloadsRoot);

			// An empty S.UserFolder means the game folder is unknown. The combo box then offers
			// only Browse....
			if (S.UserFolder != "")
			{
				// Downloads is created if it is missing, so the GetDirectories call below does not
				// fail on it.
				if (!Directory.Exists(S.Downloads))
				{
					Directory.CreateDirectory(S.Downloads);
				}

				// Combo order is: Downloads, then each subfolder sorted by full path with a " - "
				// prefix, then LotCatalog, SavedSims and Teleport. Browse... always comes last.
				comboBoxDir.Items.Add(new ComboBoxDirObject(S.Downloads,"Downloads"));

				string[] dirs = Directory.GetDirectories(S.Downloads);
				Array.Sort(dirs);
				foreach (string dir in dirs)
				{
					// Each subfolder becomes a submenu entry whose text is the folder name.
					// menuItemMoveToDownloads_Click rebuilds the target path from that text.
					menuItemMoveToDownloads.MenuItems.Add(new MenuItem(Util.getFolderName(dir), moveHandler));

					ComboBoxDirObject cbItem = new ComboBoxDirObject(dir," - " + Util.getFolderName(dir));					
					comboBoxDir.Items.Add(cbItem);
				}
				comboBoxDir.Items.Add(new ComboBoxDirObject(S.LotCatalog,"LotCatalog"));
				comboBoxDir.Items.Add(new ComboBoxDirObject(S.SavedSims,"SavedSims"));
				comboBoxDir.Items.Add(new ComboBoxDirObject(S.Teleport,"Teleport"));
			}

			// An empty path marks the Browse... entry. comboBoxDir_SelectedIndexChanged treats ""
			// as the signal to open a folder dialog.
			comboBoxDir.Items.Add(new ComboBoxDirObject("","Browse..."));
		}

		/// <summary>
		/// An action handler taking care of updating the filelist.
		/// </summary>
		/// <param name="sender">The filelist.</param>
		/// <param name="e">Event arguments.</param>
		private void filesList_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			// Save and the bulk actions need at least one selected row, so each of them follows
			// whether the selection is empty.
			if (filesList.SelectedItems.Count > 0)
			{
				buttonSave.Enabled = true;
				menuItemDisable.Enabled = true;
				menuItemEnable.Enabled = true;
				menuItemRemove.Enabled = true;
				menuItemMoveTo.Enabled = true;
				menuItemAddToDB.Enabled = true;
			}
			else
			{
				buttonSave.Enabled = false;
				menuItemDisable.Enabled = false;
				menuItemEnable.Enabled = false;
				menuItemRemove.Enabled = false;
				menuItemMoveTo.Enabled = false;
				menuItemAddToDB.Enabled = false;
			}

			// Details, rename and the preview apply only to exactly one selected row.
			if (filesList.SelectedItems.Count == 1)
			{
				menuItemRename.Enabled = true;

				// A row without a package Tag leaves the previous details on screen.
				if (filesList.SelectedItems[0].Tag == null)
				{
					return;
				}

				S2CPackage fS2PFile = (S2CPackage) filesList.SelectedItems[0].Tag;

				labelVersion.Text	= fS2PFile.info.version;
				labelAuthor.Text	= fS2PFile.info.author;
				url					= fS2PFile.info.url;
				// Each link label shows only when its field is non-null and non-empty.
				// labelGoToWebsite_Click and labelEmail_Click read url and email from these
				// fields.
				labelGoToWebsite.Visible = ((url != null) && (url != ""));
				email				= fS2PFile.info.email;
				labelEmail.Visible	= ((email != null) && (email != ""));
				richTextBoxDescription.Text = fS2PFile.info.description;

				// The preview window is filled only if the package has images or textures and the
				// Preview box is ticked. Otherwise it is cleared, so an earlier package's images
				// do not linger.
				if (((fS2PFile.textures.Count>0) ||
					(fS2PFile.images.Count>0)) &&
					(checkBoxPreview.Checked == true) )
				{
					previewForm.Preview(fS2PFile.images, fS2PFile.textures);
					// Focus returns to this form after the preview is shown, so the arrow keys
					// keep reaching filesList_KeyDown.
					Focus();
				}
				else
				{
					previewForm.Clear();
				}
			}
			else
			{
				// Two or more selected rows leave the details of the last single selection
				// showing; only Rename is disabled.
				menuItemRename.Enabled = false;
			}
		}

		/// <summary>
		/// Updates the enabled state of a package when its entry is checked or unchecked.
		/// </summary>
		/// <param name="sender">The filelist.</param>
		/// <param name="e">Event arguments, such as what entry.</param>
		private void filesList_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// In browse mode a user's click on a checkbox is undone by restoring CurrentValue.
			// Changes made by code pass through only while Config.updatingFilelist is true.
			if (!installMode && !Config.updatingFilelist)
			{
				e.NewValue = e.CurrentValue;
			}
			else
			{
				int index = e.Index;
				// Rows without a package Tag accept the new check state without updating anything.
				if (filesList.Items[index].Tag == null)
				{
					return;
				}

				S2CPackage fS2PFile = (S2CPackage) filesList.Items[index].Tag;
				if (installMode)
				{
					// Install mode writes the enabled member, which the install calls read. Browse
					// mode instead sets the Enabled property, the same one the Enable and Disable
					// menu items set.
					fS2PFile.enabled = (e.NewValue == CheckState.Checked);
				}
				else
				{
					fS2PFile.Enabled = (e.NewValue == CheckState.Checked);
				}
			}
		}
	
		/// <summary>
		/// Keyboard shortcuts for controlling the filelist.
		/// </summary>
		/// <param name="sender">The filelist.</param>
		/// <param name="e">Event arguments, such as what key and control modifiers were pressed.</param>
		private void filesList_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+A selects every row.
			if ((e.KeyCode == Keys.A) && (e.Control))
			{
				// The selection handler is detached while all items are selected, and runs once
				// afterwards. Otherwise it would refresh details and preview once for every item.
				filesList.SelectedIndexChanged -= listHandler;	
				for (int i = 0; i < filesList.Items.Count; i++)
				{
					filesList.Items[i].Selected = true;
				}
				filesList.SelectedIndexChanged += listHandler;
				listHandler(filesList, EventArgs.Empty);
			}

			// Left and Right step through the preview images. Marking the key handled stops the
			// list from also moving its own selection.
			if (e.KeyCode == Keys.Left)
			{
				previewForm.Previous();
				e.Handled = true;
			}

			if (e.KeyCode == Keys.Right)
			{
				previewForm.Next();
				e.Handled = true;
			}

			// Delete runs the same removal as the context menu, including its confirmation prompt.
			if (e.KeyCode == Keys.Delete)
			{
				menuItemRemove_Click(null,null);
			}
		}
	
		/// <summary>
		/// Configures columns and their behaviour.
		/// </summary>
		/// <param name="sender">The filelist.</param>
		/// <param name="e">Event arguments, such as which column caused the action</param>
		private void filesList_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			//set the column id
			if (e.Column == lvwColumnSorter.SortColumn)
			{
				//toggle the sort direction
				if (lvwColumnSorter.Order == SortOrder.Ascending)
				{
					// Clicking the current sort column again flips its direction.
					lvwColumnSorter.Order = SortOrder.Descending;
				}
				else
				{
					lvwColumnSorter.Order = SortOrder.Ascending;
				}
			}
			else
			{
				// A different column starts a new ascending sort.
				lvwColumnSorter.SortColumn = e.Column;
				lvwColumnSorter.Order = SortOrder.Ascending;
			}

			// The sort uses whatever column and order lvwColumnSorter now holds.
			filesList.Sort();
		}

		/// <summary>
		/// Handler for the add-to-database menu items. Each selected package is recorded in
		/// localpackages.txt with the author, email and url of the devMode file.
		/// </summary>
		/// <param name="sender">The menu item clicked.</param>
		/// <param name="e">Event arguments.</param>
		private void menuItemAddToDB_Click(object sender, System.EventArgs e)
		{
			// Rows whose Tag is not a package are skipped.
			foreach (ListViewItem item in filesList.SelectedItems)
			{
				S2CPackage package = item.Tag as S2CPackage;
				if (package == null) continue;

				// Each devMode value replaces the package's own info only when that line was
				// present in the file.
				if (devauthor != null) package.info.author = devauthor;
				if (devemail != null) package.info.email = devemail;
				if (devurl != null) package.info.url = devurl;
				// The record is keyed by the package's md5 in Config.packageDescription.
				Config.packageDescription.Add(package.md5, package.info);
			}
		}
	
		/// <summary>
		/// Remove a package.
		/// </summary>
		/// <param name="sender">The menu requesting the removal of a package.</param>
		/// <param name="e">Event arguments.</param>
		private void menuItemRemove_Click(object sender, System.EventArgs e)
		{
			// The selection is copied to an array first, because item.Remove below changes
			// filesList.SelectedItems.
			ListViewItem[] items = new ListViewItem[filesList.SelectedItems.Count];
			filesList.SelectedItems.CopyTo(items,0);

			// Nothing is deleted unless the user answers Yes.
			if (DialogResult.Yes == MessageBox.Show("Are you sure you want to delete package(s) \nyou cannot undo this operation", 
				"Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
			{
				foreach (ListViewItem item in items)
				{
					S2CPackage package = item.Tag as S2CPackage;
					package.Remove();
					// Each package is removed through S2CPackage.Remove before its row is taken
					// off the list.
					item.Remove();
				}
			}
		}

		/// <summary>
		/// Disable the installation of the selected packages.
		/// </summary>
		/// <param name="sender">The menu requesting disabled installation of packages.</param>
		/// <param name="e">Event arguments.</param>
		private void menuItemDisable_Click(object sender, System.EventArgs e)
		{
			// The flag is raised so that check changes caused by setting Enabled pass through
			// filesList_ItemCheck instead of being reverted in browse mode.
			Config.updatingFilelist = true;

			if (filesList.SelectedIndices.Count == 0) return;

			// Every selected package is disabled, and the loop casts each Tag to S2CPackage.
			for (int i = 0; i < filesList.SelectedItems.Count; i++)
			{
				S2CPackage pkg = (S2CPackage) filesList.SelectedItems[i].Tag;
				pkg.Enabled = false;
			}

			Config.updatingFilelist = false;
		}
	
		/// <summary>
		/// Enable the installation of the selected packages.
		/// </summary>
		/// <param name="sender">The menu requesting enabled installation of packages.</param>
		/// <param name="e">Event arguments.</param>
		private void menuItemEnable_Click(object sender, System.EventArgs e)
		{
			// The flag plays the same role as in menuItemDisable_Click.
			Config.updatingFilelist = true;

			if (filesList.SelectedIndices.Count == 0) return;

			// Each selected row is first unchecked, and then its package's Enabled property is set
			// to true.
			for (int i = 0; i < filesList.SelectedItems.Count; i++)
			{
				filesList.SelectedItems[i].Checked = false;
				S2CPackage pkg = (S2CPackage) filesList.SelectedItems[i].Tag;
				pkg.Enabled = true;
			}

			Config.updatingFilelist = false;
		}
	
		/// <summary>
		/// Move packages to a new subfolder of Downloads.
		/// </summary>
		/// <param name="sender">The menu requesting movement, the download subfolder being moved to is in the senders menu text.</param>
		/// <param name="e">Event arguments.</param>
		private void menuItemMoveToDownloads_Click(object sender, System.EventArgs e)
		{
			// The clicked item's text chooses the target. "Root" means Downloads itself, "New..."
			// asks for a new subfolder name, and "Browse..." opens a folder dialog. Any other text
			// is taken as a subfolder name inside Downloads.
			MenuItem menuItem = sender as MenuItem;
			string path = "";

			if (menuItem.Text == "Root")
			{
				path = S.Downloads;
			}
			else if (menuItem.Text == "New...")
			{
				InputDialog fInput = new InputDialog();
				// Cancelling the name dialog aborts the move.
				if (DialogResult.OK != fInput.ShowDialog()) return;
				path = S.Downloads + fInput.InputString;
				// The new folder is created, and the menus are rebuilt so that it appears as a
				// move target and in the combo box.
				Directory.CreateDirectory(path);
				AddSubfoldersToMenus();
			}
			else if (menuItem.Text == "Browse...")
			{
				FolderBrowserDialogEx fFolderBrowser = new FolderBrowserDialogEx();
				fFolderBrowser.Description			= "Select the directory to move file to";
				fFolderBrowser.SelectedPath			= currentBrowsePath;
				fFolderBrowser.ShowNewFolderButton	= true;
				fFolderBrowser.ShowFullPathInEditBox = true;
				// Cancelling the folder dialog aborts the move. The dialog starts at the folder
				// currently being browsed.
				if (DialogResult.OK != fFolderBrowser.ShowDialog(this)) return;
				path = fFolderBrowser.SelectedPath;
			}
			else 
			{
				path = S.Downloads + menuItem.Text;
			}
	
			// Row changes are batched inside BeginUpdate/EndUpdate. The flag stays raised while
			// rows are removed and re-added.
			Config.updatingFilelist = true;
			filesList.BeginUpdate();
			foreach (ListViewItem item in filesList.SelectedItems)
			{
				S2CPackage fS2PFile = item.Tag as S2CPackage;

				// Each row is removed and its file moved. The row is re-added only when the target
				// path contains currentBrowsePath. For example, while Downloads is being browsed,
				// a move into one of its subfolders keeps the row; a move to an unrelated folder
				// drops it.
				item.Remove();
				fS2PFile.MoveTo(path);

				if (path.Contains(currentBrowsePath))
				{
					filesList.Items.Add(fS2PFile.GetItem());
				}
			}
			filesList.EndUpdate();
			Config.updatingFilelist = false;
		}
	
		/// <summary>
		/// Rename a package.
		/// </summary>
		/// <param name="sender">The menu requesting the renaming.</param>
		/// <param name="e">Event arguments.</param>
		private void menuItemRename_Click(object sender, System.EventArgs e)
		{
			// Rename needs exactly one selected row that carries a package.
			if (filesList.SelectedItems.Count != 1) return;

			if (filesList.SelectedItems[0].Tag == null)
			{
				return;
			}
			
			ListViewItem item = filesList.SelectedItems[0];
			S2CPackage fS2PFile = (S2CPackage) item.Tag;

			InputDialog fInput = new InputDialog();
			// The prompt also names the package only when its display name differs from its file
			// name.
			if (System.IO.Path.GetFileNameWithoutExtension(fS2PFile.fileName) == fS2PFile.info.name)
			{
				fInput.Description = "Enter new filename:";
			}
			else
			{
				fInput.Description = "Enter new filename for: " + fS2PFile.info.name;
			}
			// The dialog is prefilled with the current name without extension. The old extension
			// is added back, so the user cannot change it.
			fInput.InputString = Path.GetFileNameWithoutExtension(fS2PFile.fileName);
			if (DialogResult.OK != fInput.ShowDialog()) return;

			string filename = fInput.InputString + Path.GetExtension(fS2PFile.fileName);

			// The row is replaced rather than edited in place. The old row is removed, the file
			// renamed, and a fresh row built by GetItem is added.
			Config.updatingFilelist = true;
			filesList.BeginUpdate();
			item.Remove();
			fS2PFile.Rename(filename);
			filesList.Items.Add(fS2PFile.GetItem());

			filesList.EndUpdate();
			Config.updatingFilelist = false;
		}

		/// <summary>
		/// Save the Sims2Pack being shown under a chosen file name and reload it.
		/// </summary>
		/// <param name="sender">The button being clicked.</param>
		/// <param name="e">Event arguments.</param>
		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			// Saving is available only when a Sims2Pack was opened in install mode.
			if (fS2Pack == null) return;

			if (saveSims2PackDialog.ShowDialog(this) == DialogResult.OK)
			{
				string name = saveSims2PackDialog.FileName;
				string temp = name;
				// When the target already exists, the pack is written to a fresh temporary path
				// first. GetTempFileName creates an empty file, which is deleted so that SaveAs
				// starts from nothing.
				if (File.Exists(temp))
				{
					temp = Path.GetTempFileName();
					File.Delete(temp);
				}
				fS2Pack.SaveAs(temp);
				if (temp != name)
				{
					// The old target is then moved to a ".bkp" file and the temporary file is
					// moved into place. A leftover .bkp is deleted first because File.Move refuses
					// an existing destination. For example, saving over "pack.Sims2Pack" leaves
					// the previous contents in "pack.bkp".
					string backFile = Path.ChangeExtension(name, ".bkp");
					if (File.Exists(backFile))
					{
						File.Delete(backFile);
					}
					File.Move(name, backFile);
					File.Move(temp, name);
				}
				
				// The list is cleared and rebuilt from the saved file, so the rows reflect what
				// was actually written.
				filesList.Items.Clear();
				fS2Pack = new S2Sims2Pack(name, filesList);

				labelPackName.Text = Path.GetFileNameWithoutExtension(name);

				// The description box shows the first entry's description from the reloaded pack.
				richTextBoxDescription.Text = fS2Pack[0].description;
			}
		}
	
		/// <summary>
		/// Saving from the preview has changed enabled status.
		/// </summary>
		/// <param name="sender">The senders enabled status changed.</param>
		/// <param name="e">Event arguments.</param>
		private void buttonSave_EnabledChanged(object sender, System.EventArgs e)
		{
			// The colour follows the enabled state: steel blue when usable, silver when disabled.
			if (this.buttonSave.Enabled)
			{
				buttonSave.BackColor = System.Drawing.Color.LightSteelBlue;
			}
			else
			{
				buttonSave.BackColor = System.Drawing.Color.Silver;
			}
		}

		/// <summary>
		/// Install the files from the Sims2Pack.
		/// </summary>
		/// <param name="sender">The form of this software.</param>
		/// <param name="e">Event arguments.</param>
		private void buttonInstall_Click(object sender, System.EventArgs e)
		{
			// Installing applies only to a Sims2Pack opened in install mode.
			if (!installMode) return;

			// Without a known game folder, the SaveGamePath value from the ini file is tried
			// first. Failing that, the user is asked for the folder, and the choice is written
			// back to the ini file for later runs.
			if ("" == S.UserFolder)
			{				
				aejw.cIni iniFile = new aejw.cIni(Config.iniPath);
				string ini = "";
				ini = iniFile.ReadValue("CONFIG", "SaveGamePath");

				if (ini != "")
				{
					S.UserFolder = ini;
				}
				else
				{
					FolderBrowserDialogEx foldBrowser = new FolderBrowserDialogEx();
					foldBrowser.Description			  = "Unable to find the save game folder.\nPlease select the correct 'EA Games\\The Sims 2' folder.";
					foldBrowser.ShowNewFolderButton	  = false;
					foldBrowser.ShowFullPathInEditBox = true;
					foldBrowser.SelectedPath		  = "My Documents\\EA Games\\The Sims 2";
					if (foldBrowser.ShowDialog() == DialogResult.OK) 
					{
						S.UserFolder = foldBrowser.SelectedPath;
						iniFile.WriteValue("CONFIG", "SaveGamePath",foldBrowser.SelectedPath);
					}
					else
					{
						// Cancelling the folder dialog aborts the install.
						return;
					}
				}
			}

			// FormInstall receives the pack type and returns the user's choices in defaultInstall,
			// installDir, extension and generateImport.
			FormInstall fInstall = new FormInstall(fS2Pack.type);

			if (fInstall.ShowDialog(this) == DialogResult.OK)
			{
				bool success = false;
				// With the default choice, lot packs go through InstallLotPackage with the
				// remove-furniture option. Every other type goes to InstallNormalPackage with the
				// chosen directory.
				if (fInstall.defaultInstall)
				{
					if (fS2Pack.type == "Lot") // To Save Game.
					{
						success = fS2Pack.InstallLotPackage(checkBoxRemoveFurniture.Checked);
					}
					else // Not to a Save Game (GameData).
					{
						success = fS2Pack.InstallNormalPackage(fInstall.installDir, true);
					}
				}
				else
				{
					// A custom install passes every option from FormInstall, plus the
					// remove-furniture checkbox, to InstallPackage.
					success = fS2Pack.InstallPackage(fInstall.defaultInstall, fInstall.installDir, fInstall.extension, fInstall.generateImport, checkBoxRemoveFurniture.Checked);
				}
				// The success message appears only when the install call returned true.
				if (success)
				{
					MessageBox.Show("Files succesfully installed", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				// Whatever the outcome, Cancel becomes the default "OK" button once the install
				// dialog was confirmed.
				buttonCancel.Text = "OK";
				AcceptButton = buttonCancel;
				buttonCancel.Focus();
			}
		}
	
		/// <summary>
		/// Installation has changed enabled status.
		/// </summary>
		/// <param name="sender">The senders enabled status changed.</param>
		/// <param name="e">Event arguments.</param>
		private void buttonInstall_EnabledChanged(object sender, System.EventArgs e)
		{
			// The colour follows the enabled state in the same way as buttonSave_EnabledChanged.
			if (this.buttonInstall.Enabled)
			{
				buttonInstall.BackColor = System.Drawing.Color.LightSteelBlue;
			}
			else
			{
				buttonInstall.BackColor = System.Drawing.Color.Silver;
			}
		}
	
		/// <summary>
		/// Check For Updates button in the corner, requesting update from website.
		/// </summary>
		/// <param name="sender">The button being clicked.</param>
		/// <param name="e">Event arguments.</param>
		private void buttonUpdate_Click(object sender, System.EventArgs e)
		{
			// The static flag blocks a second update check while one is still running.
			if (updating) return;
			updating = true;
			UpdateForm myUpdate = new UpdateForm();

			string version= Application.ProductVersion;
			// The last update recorded in Config.packageDescription and the product version are
			// handed to UpdateForm.
			myUpdate.StartWebUpdate(Config.packageDescription.lastUpdate, version);
			updating=false;
		}
	
		/// <summary>
		/// Cancel this installer.
		/// </summary>
		/// <param name="sender">The button being clicked.</param>
		/// <param name="e">Event arguments.</param>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Exits the application rather than only closing this form.
			Application.Exit();
		}

		/// <summary>
		/// Visit modthesims info a resource for downloads.
		/// </summary>
		/// <param name="sender">The picture box clicked.</param>
		/// <param name="e">Event arguments.</param>
		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
			Process.Start("http://www.modthesims.info");
		}
	
		/// <summary>
		/// Visit the url linked to by the senders linklabel.
		/// </summary>
		/// <param name="sender">The label being clicked.</param>
		/// <param name="e">Event arguments.</param>
		private void labelGoToWebsite_Click(object sender, System.EventArgs e)
		{
			// Nothing opens when url is null or empty.
			if (!string.IsNullOrEmpty(url))
			{
				string address = url.Contains("://") ? url : "http://" + url;
				Uri link;
				if (Uri.TryCreate(address, UriKind.Absolute, out link) &&
					((link.Scheme == Uri.UriSchemeHttp) || (link.Scheme == Uri.UriSchemeHttps)))
				{
					Process.Start(link.AbsoluteUri);
				}
			}
		}
	
		/// <summary>
		/// Start an email program with the senders email address entered.
		/// </summary>
		/// <param name="sender">The label being clicked.</param>
		/// <param name="e">Event arguments.</param>
		private void labelEmail_Click(object sender, System.EventArgs e)
		{
			if (!string.IsNullOrEmpty(email))
			{
				// A "mailto:" prefix (any case) is added when missing. The address is handed to
				// the shell only if it parses as an absolute mailto URI.
				string address = email.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? email : "mailto:" + email;
				Uri link;
				if (Uri.TryCreate(address, UriKind.Absolute, out link) && (link.Scheme == Uri.UriSchemeMailto))
				{
					Process.Start(link.AbsoluteUri);
				}
			}
		}
	
		/// <summary>
		/// Updates files list by letting folders through to the installer and browser.
		/// </summary>
		/// <param name="sender">The combo box being updated.</param>
		/// <param name="e">Event arguments.</param>
		private void comboBoxDir_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The sorter is detached while the directory is loaded and reattached afterwards. The
			// combo box is disabled for the same span.
			filesList.ListViewItemSorter = null;// Optimization
			comboBoxDir.Enabled = false;
			ComboBoxDirObject cbItem = comboBoxDir.Items[comboBoxDir.SelectedIndex] as ComboBoxDirObject;
			string path = cbItem.path;
			// An empty path is the Browse... entry. It opens a folder dialog, and cancelling
			// leaves the path empty, so the current list is kept.
			if (path == "")
			{
				FolderBrowserDialogEx foldBrowser = new FolderBrowserDialogEx();
				foldBrowser.Description			= "Select the directory to browse";
				foldBrowser.SelectedPath		= currentBrowsePath;
				foldBrowser.ShowNewFolderButton	= false;
				foldBrowser.ShowFullPathInEditBox = true;
				if (foldBrowser.ShowDialog(this) == DialogResult.OK)
				{
					path = foldBrowser.SelectedPath;
				}
			}

			if (path != "")
			{
				// The backward search for a separator starts one character before the end, so a
				// trailing separator is skipped. For "C:\Games\Downloads\" (length 19) the search
				// starts at index 17 and finds index 8. The label then shows "\Downloads\" with
				// its separators removed, i.e. "Downloads". Without a trailing separator the
				// result is the same.
				int index = path.LastIndexOf(Path.DirectorySeparatorChar, path.Length-2);
				if (index < 0)
				{
					index = 0;
				}
				string dir = path.Substring(index);
				labelType.Text = dir.Replace(Path.DirectorySeparatorChar.ToString(), "");
				// The directory object fills filesList from the path, searching subfolders as well
				// when Recursive is ticked. Its nFiles value gives the count shown next.
				fS2Folder = new S2CINPackageDirectory(path, filesList, checkBoxRecursive.Checked);
	
				labelNumItems.Text = "Number of packages: " + fS2Folder.nFiles;
				// currentBrowsePath changes only after a successful load. The move and browse
				// dialogs start from it.
				currentBrowsePath = path;
			}
			comboBoxDir.Enabled = true;
			filesList.ListViewItemSorter = lvwColumnSorter;// Optimization

			
			// Save is disabled when nothing is selected. The list actions are always disabled
			// until filesList_SelectedIndexChanged turns them on again.
			if (filesList.SelectedItems.Count == 0)
			{
				buttonSave.Enabled = false;
			}
			menuItemDisable.Enabled = false;
			menuItemEnable.Enabled = false;
			menuItemRemove.Enabled = false;
			menuItemRename.Enabled = false;
			menuItemMoveTo.Enabled = false;
			menuItemAddToDB.Enabled = false;
		}

		/// <summary>
		/// Create a New sims2pack.
		/// </summary>
		/// <param name="sender">The button being clicked.</param>
		/// <param name="e">Event arguments.</param>
		private void buttonNew_Click(object sender, System.EventArgs e)
		{
			// Creating a new pack works only in browse mode and needs a selection.
			if (installMode) return;
			if (filesList.SelectedIndices.Count == 0) return;

			if (saveSims2PackDialog.ShowDialog(this) == DialogResult.OK)
			{
				string name = saveSims2PackDialog.FileName;
				// An existing target is moved to ".bkp" before the description dialog is shown. A
				// leftover backup is deleted first because File.Move will not overwrite.
				if (File.Exists(name))
				{
					string backFile = Path.ChangeExtension(name, ".bkp");
					if (File.Exists(backFile))
					{
						File.Delete(backFile);
					}
					File.Move(name, backFile);
				}
				FormNew fNew = new FormNew();

				if (fNew.ShowDialog() == DialogResult.OK)
				{			
					// The new pack is built from the file names of the selected packages, the
					// description from FormNew, and the chosen path.
					ArrayList files = new ArrayList();

					for (int i = 0; i < filesList.SelectedItems.Count; i++)
					{
						files.Add(((S2CPackage)filesList.SelectedItems[i].Tag).fileName);
					}

					new S2Sims2Pack(files, fNew.description, name);
				}
			}
		}

		/// <summary>
		/// Event handler for unhandled exceptions.
		/// </summary>
		/// <param name="sender">The application being executed.</param>
		/// <param name="e">Event arguments.</param>
		private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			// Exceptions on the UI thread are shown in a message box instead of ending the
			// application with the default error dialog.
			MessageBox.Show(e.Exception.ToString());
		}

		/// <summary>
		/// Performed when the pictureBoxLot image is clicked.
		/// </summary>
		/// <param name="sender">The image clicked.</param>
		/// <param name="e">Event arguments.</param>
		private void pictureBoxLot_Click(object sender, EventArgs e)
		{
			// The flag lets these item.Checked changes through filesList_ItemCheck. In install
			// mode that handler also writes enabled from the new check state.
			Config.updatingFilelist = true;
			foreach (ListViewItem item in this.filesList.Items)
			{
				// Rows whose Tag is not a package keep their state.
				if (item.Tag is S2CPackage)
				{
					S2CPackage package = item.Tag as S2CPackage;
					// Only packages of type "Lot" end up checked; every other package is
					// unchecked.
					if (package.type == "Lot")
					{
						package.enabled = true;
						item.Checked = true;
					}
					else
					{
						package.enabled = false;
						item.Checked = false;
					}
				}
			}
			Config.updatingFilelist = false;
		}

		/// <summary>
		/// Performed when the pictureBoxLotFamily image is clicked.
		/// </summary>
		private void pictureBoxLotFamily_Click(object sender, EventArgs e)
		{
			Config.updatingFilelist = true;
			foreach (ListViewItem item in this.filesList.Items)
			{
				if (item.Tag is S2CPackage)
				{
					S2CPackage package = item.Tag as S2CPackage;
					switch(package.type)
					{
						// Lot, Family and Person packages are checked; every other type is
						// unchecked.
						case "Lot":
						case "Family":
						case "Person":
							package.enabled = true;
							item.Checked = true;
							break;
						default:
							package.enabled = false;
							item.Checked = false;
							break;
					}
				}
			}
			Config.updatingFilelist = false;		
		}

		/// <summary>
		/// Performed when the pictureBoxAllNoHacks is clicked.
		/// </summary>
		private void pictureBoxAllNoHacks_Click(object sender, EventArgs e)
		{
			Config.updatingFilelist = true;
			foreach (ListViewItem item in this.filesList.Items)
			{
				if (item.Tag is S2CPackage)
				{
					S2CPackage package = item.Tag as S2CPackage;
					// A package is checked only when its info is not marked as overwriting;
					// overwriting packages are unchecked.
					if (!package.info.overwriting)
					{
						package.enabled = true;
						item.Checked = true;
					}
					else
					{
						package.enabled = false;
						item.Checked = false;
					}
				}
			}
			Config.updatingFilelist = false;		
		}

		/// <summary>
		/// Performed when the pictureBoxAll is clicked.
		/// </summary>
		private void pictureBoxAll_Click(object sender, EventArgs e)
		{
			// Every package row is checked and enabled, whatever its type.
			Config.updatingFilelist = true;
			foreach (ListViewItem item in this.filesList.Items)
			{
				if (item.Tag is S2CPackage)
				{
					S2CPackage package = item.Tag as S2CPackage;

					package.enabled = true;
					item.Checked = true;
				}
			}
			Config.updatingFilelist = false;
		}
	}
}
