/*
 * Edits, in one Windows Forms window, which sample bank each of the 0x200 levels in a loaded ROM
 * image uses and which samples sit inside each bank. Opening a ROM loads its bytes into fROM and
 * can patch the hack in first. hack then reads the level-to-bank table, and the form builds
 * banklist, the banks found in the ROM, which backs both bank combo boxes by index. Choosing a
 * bank to edit builds an SPC object from it, and sample insert, delete and playback act on that
 * object. Combo box selection events trigger one another, so refresh order matters, and only
 * FileSave_Click calls fROM.SaveROM.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace SMWS
{
	public class Main : Form
	{
		/// <summary>
		/// Shown in the About box title through Convert.ToString.
		/// </summary>
		private const double smwsversion = 0.52;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem MainFile;
		private System.Windows.Forms.ToolStripMenuItem FileOpen;
		private System.Windows.Forms.ToolStripMenuItem FileSave;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem FileExit;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox LevelBankCombo;
		private System.Windows.Forms.ComboBox AvailableBankCombo;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox SampleCombo;
		private System.Windows.Forms.Label SampleLoopLabel;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label SampleStartLabel;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label SampleSizeLabel;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox BankEditCombo;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button NewBankButton;
		private System.Windows.Forms.TextBox NewBankText;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button SampleDeleteButton;
		private System.Windows.Forms.Button SampleInsertLPButton;
		private System.Windows.Forms.Button SampleInsertButton;
		private System.Windows.Forms.Button BankDeleteButton;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button PlayButton;
		private System.Windows.Forms.TextBox PlayPitchText;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label FreeSpaceLabel;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Button BankSaveButton;
		private System.Windows.Forms.Button ImportBankButton;
		private System.Windows.Forms.Button ExportBankButton;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Button SampleSPCButton;

		/// <summary>
		/// Holds the bank chosen in BankEditCombo; it is replaced each time a bank other than F is
		/// selected and left as it was when F is selected.
		/// </summary>
		private SPC spc;

		/// <summary>
		/// Write-only. FileOpen_Click presets the backing field to -1 before the install dialog and
		/// treats any other value afterwards as an accepted offset.
		/// </summary>
		public int InputOffset
		{
			set
			{
				inputoffset = value;
			}
		}

		private int inputoffset;
		/// <summary>
		/// Bank numbers in the same order as the AvailableBankCombo and BankEditCombo items, so a
		/// combo index maps straight to a bank. Entry 0 is 0xF, the default bank, and the array is
		/// null until a ROM has been opened.
		/// </summary>
		private int[] banklist;

		private FileROM fROM = new FileROM();
		private Hack hack = new Hack();

		/// <summary>
		/// Only builds the controls; Main_Load then disables them until File &gt; Open succeeds.
		/// </summary>
		public Main()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Lays out a File/About menu, a level bank group, a bank editor group and a playback
		/// group, and wires each button and combo to the handlers below. NewBankText takes at most
		/// two characters and PlayPitchText four, which caps their hex values at FF and FFFF.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.MainFile = new System.Windows.Forms.ToolStripMenuItem();
			this.FileOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.FileSave = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.FileExit = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.ImportBankButton = new System.Windows.Forms.Button();
			this.NewBankButton = new System.Windows.Forms.Button();
			this.NewBankText = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.AvailableBankCombo = new System.Windows.Forms.ComboBox();
			this.LevelBankCombo = new System.Windows.Forms.ComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.ExportBankButton = new System.Windows.Forms.Button();
			this.BankSaveButton = new System.Windows.Forms.Button();
			this.FreeSpaceLabel = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.BankDeleteButton = new System.Windows.Forms.Button();
			this.SampleDeleteButton = new System.Windows.Forms.Button();
			this.SampleInsertLPButton = new System.Windows.Forms.Button();
			this.SampleInsertButton = new System.Windows.Forms.Button();
			this.BankEditCombo = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.SampleLoopLabel = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.SampleStartLabel = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.SampleSizeLabel = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.SampleCombo = new System.Windows.Forms.ComboBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label10 = new System.Windows.Forms.Label();
			this.PlayButton = new System.Windows.Forms.Button();
			this.PlayPitchText = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.SampleSPCButton = new System.Windows.Forms.Button();
			this.menuStrip1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MainFile,
				this.aboutToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(491, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// MainFile
			// 
			this.MainFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.FileOpen,
				this.FileSave,
				this.toolStripSeparator1,
				this.FileExit});
			this.MainFile.Name = "MainFile";
			this.MainFile.Size = new System.Drawing.Size(35, 20);
			this.MainFile.Text = "&File";
			// 
			// FileOpen
			// 
			this.FileOpen.Name = "FileOpen";
			this.FileOpen.Size = new System.Drawing.Size(111, 22);
			this.FileOpen.Text = "&Open";
			this.FileOpen.Click += new System.EventHandler(this.FileOpen_Click);
			// 
			// FileSave
			// 
			this.FileSave.Name = "FileSave";
			this.FileSave.Size = new System.Drawing.Size(111, 22);
			this.FileSave.Text = "&Save";
			this.FileSave.Click += new System.EventHandler(this.FileSave_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(108, 6);
			// 
			// FileExit
			// 
			this.FileExit.Name = "FileExit";
			this.FileExit.Size = new System.Drawing.Size(111, 22);
			this.FileExit.Text = "&Exit";
			this.FileExit.Click += new System.EventHandler(this.FileExit_Click);
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
			this.aboutToolStripMenuItem.Text = "&About";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.ImportBankButton);
			this.groupBox1.Controls.Add(this.NewBankButton);
			this.groupBox1.Controls.Add(this.NewBankText);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.BankDeleteButton);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.AvailableBankCombo);
			this.groupBox1.Controls.Add(this.LevelBankCombo);
			this.groupBox1.Location = new System.Drawing.Point(12, 27);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(252, 124);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Level bank";
			// 
			// ImportBankButton
			// 
			this.ImportBankButton.Location = new System.Drawing.Point(139, 97);
			this.ImportBankButton.Name = "ImportBankButton";
			this.ImportBankButton.Size = new System.Drawing.Size(107, 23);
			this.ImportBankButton.TabIndex = 6;
			this.ImportBankButton.Text = "Import bank";
			this.ImportBankButton.UseVisualStyleBackColor = true;
			this.ImportBankButton.Click += new System.EventHandler(this.ImportBankButton_Click);
			// 
			// NewBankButton
			// 
			this.NewBankButton.Location = new System.Drawing.Point(139, 70);
			this.NewBankButton.Name = "NewBankButton";
			this.NewBankButton.Size = new System.Drawing.Size(107, 23);
			this.NewBankButton.TabIndex = 5;
			this.NewBankButton.Text = "Add bank";
			this.NewBankButton.UseVisualStyleBackColor = true;
			this.NewBankButton.Click += new System.EventHandler(this.NewBankButton_Click);
			// 
			// NewBankText
			// 
			this.NewBankText.Location = new System.Drawing.Point(91, 72);
			this.NewBankText.MaxLength = 2;
			this.NewBankText.Name = "NewBankText";
			this.NewBankText.Size = new System.Drawing.Size(42, 20);
			this.NewBankText.TabIndex = 4;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(6, 75);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(79, 13);
			this.label8.TabIndex = 3;
			this.label8.Text = "Add new bank:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(85, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Available banks:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 21);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(68, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Level banks:";
			// 
			// AvailableBankCombo
			// 
			this.AvailableBankCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.AvailableBankCombo.FormattingEnabled = true;
			this.AvailableBankCombo.Location = new System.Drawing.Point(91, 45);
			this.AvailableBankCombo.Name = "AvailableBankCombo";
			this.AvailableBankCombo.Size = new System.Drawing.Size(155, 21);
			this.AvailableBankCombo.TabIndex = 0;
			this.AvailableBankCombo.SelectedIndexChanged += new System.EventHandler(this.AvailableBankCombo_SelectedIndexChanged);
			// 
			// LevelBankCombo
			// 
			this.LevelBankCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.LevelBankCombo.FormattingEnabled = true;
			this.LevelBankCombo.Location = new System.Drawing.Point(91, 18);
			this.LevelBankCombo.MaxDropDownItems = 16;
			this.LevelBankCombo.Name = "LevelBankCombo";
			this.LevelBankCombo.Size = new System.Drawing.Size(155, 21);
			this.LevelBankCombo.TabIndex = 0;
			this.LevelBankCombo.SelectedIndexChanged += new System.EventHandler(this.LevelBankCombo_SelectedIndexChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.SampleSPCButton);
			this.groupBox2.Controls.Add(this.ExportBankButton);
			this.groupBox2.Controls.Add(this.BankSaveButton);
			this.groupBox2.Controls.Add(this.FreeSpaceLabel);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.SampleDeleteButton);
			this.groupBox2.Controls.Add(this.SampleInsertLPButton);
			this.groupBox2.Controls.Add(this.SampleInsertButton);
			this.groupBox2.Controls.Add(this.BankEditCombo);
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Controls.Add(this.SampleLoopLabel);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.SampleStartLabel);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.SampleSizeLabel);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.SampleCombo);
			this.groupBox2.Location = new System.Drawing.Point(270, 27);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(208, 211);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Bank editor";
			// 
			// ExportBankButton
			// 
			this.ExportBankButton.Location = new System.Drawing.Point(9, 182);
			this.ExportBankButton.Name = "ExportBankButton";
			this.ExportBankButton.Size = new System.Drawing.Size(93, 23);
			this.ExportBankButton.TabIndex = 17;
			this.ExportBankButton.Text = "Export bank";
			this.ExportBankButton.UseVisualStyleBackColor = true;
			this.ExportBankButton.Click += new System.EventHandler(this.ExportBankButton_Click);
			// 
			// BankSaveButton
			// 
			this.BankSaveButton.Location = new System.Drawing.Point(108, 182);
			this.BankSaveButton.Name = "BankSaveButton";
			this.BankSaveButton.Size = new System.Drawing.Size(90, 23);
			this.BankSaveButton.TabIndex = 16;
			this.BankSaveButton.Text = "Save bank";
			this.BankSaveButton.UseVisualStyleBackColor = true;
			this.BankSaveButton.Click += new System.EventHandler(this.BankSaveButton_Click);
			// 
			// FreeSpaceLabel
			// 
			this.FreeSpaceLabel.AutoSize = true;
			this.FreeSpaceLabel.Location = new System.Drawing.Point(157, 97);
			this.FreeSpaceLabel.Name = "FreeSpaceLabel";
			this.FreeSpaceLabel.Size = new System.Drawing.Size(16, 13);
			this.FreeSpaceLabel.TabIndex = 15;
			this.FreeSpaceLabel.Text = "...";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(88, 97);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(63, 13);
			this.label11.TabIndex = 14;
			this.label11.Text = "Free space:";
			// 
			// BankDeleteButton
			// 
			this.BankDeleteButton.Location = new System.Drawing.Point(43, 97);
			this.BankDeleteButton.Name = "BankDeleteButton";
			this.BankDeleteButton.Size = new System.Drawing.Size(90, 23);
			this.BankDeleteButton.TabIndex = 13;
			this.BankDeleteButton.Text = "Delete bank";
			this.BankDeleteButton.UseVisualStyleBackColor = true;
			this.BankDeleteButton.Click += new System.EventHandler(this.BankDeleteButton_Click);
			// 
			// SampleDeleteButton
			// 
			this.SampleDeleteButton.Location = new System.Drawing.Point(108, 153);
			this.SampleDeleteButton.Name = "SampleDeleteButton";
			this.SampleDeleteButton.Size = new System.Drawing.Size(90, 23);
			this.SampleDeleteButton.TabIndex = 12;
			this.SampleDeleteButton.Text = "Delete Sample";
			this.SampleDeleteButton.UseVisualStyleBackColor = true;
			this.SampleDeleteButton.Click += new System.EventHandler(this.SampleDeleteButton_Click);
			// 
			// SampleInsertLPButton
			// 
			this.SampleInsertLPButton.Location = new System.Drawing.Point(108, 124);
			this.SampleInsertLPButton.Name = "SampleInsertLPButton";
			this.SampleInsertLPButton.Size = new System.Drawing.Size(90, 23);
			this.SampleInsertLPButton.TabIndex = 11;
			this.SampleInsertLPButton.Text = "Insert Looped";
			this.SampleInsertLPButton.UseVisualStyleBackColor = true;
			this.SampleInsertLPButton.Click += new System.EventHandler(this.SampleInsertLPButton_Click);
			// 
			// SampleInsertButton
			// 
			this.SampleInsertButton.Location = new System.Drawing.Point(9, 124);
			this.SampleInsertButton.Name = "SampleInsertButton";
			this.SampleInsertButton.Size = new System.Drawing.Size(90, 23);
			this.SampleInsertButton.TabIndex = 10;
			this.SampleInsertButton.Text = "Insert";
			this.SampleInsertButton.UseVisualStyleBackColor = true;
			this.SampleInsertButton.Click += new System.EventHandler(this.SampleInsertButton_Click);
			// 
			// BankEditCombo
			// 
			this.BankEditCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.BankEditCombo.FormattingEnabled = true;
			this.BankEditCombo.Location = new System.Drawing.Point(79, 16);
			this.BankEditCombo.Name = "BankEditCombo";
			this.BankEditCombo.Size = new System.Drawing.Size(119, 21);
			this.BankEditCombo.TabIndex = 9;
			this.BankEditCombo.SelectedIndexChanged += new System.EventHandler(this.BankEditCombo_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 21);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(67, 13);
			this.label7.TabIndex = 8;
			this.label7.Text = "Bank to edit:";
			// 
			// SampleLoopLabel
			// 
			this.SampleLoopLabel.AutoSize = true;
			this.SampleLoopLabel.Location = new System.Drawing.Point(157, 75);
			this.SampleLoopLabel.Name = "SampleLoopLabel";
			this.SampleLoopLabel.Size = new System.Drawing.Size(16, 13);
			this.SampleLoopLabel.TabIndex = 7;
			this.SampleLoopLabel.Text = "...";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(88, 75);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(34, 13);
			this.label6.TabIndex = 6;
			this.label6.Text = "Loop:";
			// 
			// SampleStartLabel
			// 
			this.SampleStartLabel.AutoSize = true;
			this.SampleStartLabel.Location = new System.Drawing.Point(44, 75);
			this.SampleStartLabel.Name = "SampleStartLabel";
			this.SampleStartLabel.Size = new System.Drawing.Size(16, 13);
			this.SampleStartLabel.TabIndex = 5;
			this.SampleStartLabel.Text = "...";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 75);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(32, 13);
			this.label5.TabIndex = 4;
			this.label5.Text = "Start:";
			// 
			// SampleSizeLabel
			// 
			this.SampleSizeLabel.AutoSize = true;
			this.SampleSizeLabel.Location = new System.Drawing.Point(44, 97);
			this.SampleSizeLabel.Name = "SampleSizeLabel";
			this.SampleSizeLabel.Size = new System.Drawing.Size(16, 13);
			this.SampleSizeLabel.TabIndex = 3;
			this.SampleSizeLabel.Text = "...";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 97);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(30, 13);
			this.label4.TabIndex = 2;
			this.label4.Text = "Size:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 48);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(45, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "Sample:";
			// 
			// SampleCombo
			// 
			this.SampleCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SampleCombo.FormattingEnabled = true;
			this.SampleCombo.Location = new System.Drawing.Point(79, 45);
			this.SampleCombo.Name = "SampleCombo";
			this.SampleCombo.Size = new System.Drawing.Size(119, 21);
			this.SampleCombo.TabIndex = 0;
			this.SampleCombo.SelectedIndexChanged += new System.EventHandler(this.SampleCombo_SelectedIndexChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label10);
			this.groupBox3.Controls.Add(this.PlayButton);
			this.groupBox3.Controls.Add(this.PlayPitchText);
			this.groupBox3.Controls.Add(this.label9);
			this.groupBox3.Location = new System.Drawing.Point(14, 157);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(250, 81);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Playback";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(3, 23);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(240, 18);
			this.label10.TabIndex = 3;
			this.label10.Text = "Playback works poorly for looped samples.";
			// 
			// PlayButton
			// 
			this.PlayButton.Location = new System.Drawing.Point(134, 46);
			this.PlayButton.Name = "PlayButton";
			this.PlayButton.Size = new System.Drawing.Size(107, 23);
			this.PlayButton.TabIndex = 2;
			this.PlayButton.Text = "Play";
			this.PlayButton.UseVisualStyleBackColor = true;
			this.PlayButton.Click += new System.EventHandler(this.PlayButton_Click);
			// 
			// PlayPitchText
			// 
			this.PlayPitchText.Location = new System.Drawing.Point(86, 49);
			this.PlayPitchText.MaxLength = 4;
			this.PlayPitchText.Name = "PlayPitchText";
			this.PlayPitchText.Size = new System.Drawing.Size(42, 20);
			this.PlayPitchText.TabIndex = 1;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(3, 52);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(80, 13);
			this.label9.TabIndex = 0;
			this.label9.Text = "Playback pitch:";
			// 
			// SampleSPCButton
			// 
			this.SampleSPCButton.Location = new System.Drawing.Point(9, 153);
			this.SampleSPCButton.Name = "SampleSPCButton";
			this.SampleSPCButton.Size = new System.Drawing.Size(90, 23);
			this.SampleSPCButton.TabIndex = 18;
			this.SampleSPCButton.Text = "Insert SPC";
			this.SampleSPCButton.UseVisualStyleBackColor = true;
			this.SampleSPCButton.Click += new System.EventHandler(this.SampleSPCButton_Click);
			// 
			// Main
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(491, 249);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.menuStrip1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.MaximizeBox = false;
			this.Name = "Main";
			this.Text = "SMWS";
			this.Load += new System.EventHandler(this.Main_Load);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void FileExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Canceling the file dialog returns before anything changes, so a ROM that was already
		/// open stays in use.
		/// </summary>
		private void FileOpen_Click(object sender, System.EventArgs e)
		{
			int dataOffset = fROM.OpenROM();
			InstallInput installDlg;

			if(dataOffset == -2) // User canceled
			{
				return;
			}

			if(fROM.FileLoaded)
			{
				if(dataOffset == -1) // Not installed yet
				{
					inputoffset = -1; // If the user cancels, inputoffset is left at -1

					installDlg = new InstallInput();
					installDlg.ShowDialog( this );

					if(inputoffset != -1)
					{
						// If we continue, the user chose an offset and wanted to install
						byte[] newStorage = fROM.FileStorage;
						// PatchROM takes the array by ref, so the possibly replaced array is
						// written back through the FileStorage setter; FileSave, BankSave and
						// BankDelete repeat this pattern. Installing at 70000h, for example, gives
						// a data offset of 70008h below.
						hack.PatchROM(inputoffset , ref newStorage);
						fROM.FileStorage = newStorage;

						// Grab actual hack data position after we installed the hack
						dataOffset = inputoffset + 0x8;
					}
					else
					{
						// They canceled their install, so we can't open the SMW patch
						EnableControls(false);
						return;
					}
				}

				// By here, we found a hack installed in the ROM file, either from opening it
				// or from installing it during this session
				hack.LoadHackData(fROM.FileStorage , dataOffset);

				// Order matters: the bank lists need the level table from LoadHackData, and
				// UpdateSampleBankLoaded runs after EnableControls(true) so that it can disable
				// the sample controls again when bank F ends up selected.
				FillBankCombo();
				EnableControls(true);
				UpdateSampleBankLoaded();
				// Sets the sample buttons for the selected slot again, after both calls above
				// enabled them all.
				UpdateSampleCombo(0);
				// PlayButton_Click parses this as hex, 800h = 2048, inside the 1 to 3FFFh range it
				// accepts.
				PlayPitchText.Text = "800";
			}
			else
			{
				EnableControls(false);
			}
		}

		/// <summary>
		/// Builds the level list first, selecting level 105h, then builds the bank lists and
		/// selects that level's current bank in both bank combos.
		/// </summary>
		private void FillBankCombo()
		{
			UpdateLevelBank(0x105);
			UpdateAvaliableBank(hack.LevelBanks[0x105]);
		}

		/// <summary>
		/// For bank F no SPC is built and every bank and sample control is disabled. For any other
		/// bank a new SPC is read from that bank of the ROM array and all are enabled, leaving
		/// UpdateSampleControls to narrow them per slot.
		/// </summary>
		private void UpdateSampleBankLoaded()
		{
			bool enable;

			if(banklist[BankEditCombo.SelectedIndex] == 0xF)
			{
				enable = false;
			}
			else
			{
				spc = new SPC(banklist[BankEditCombo.SelectedIndex] , fROM.FileStorage);
				enable = true;
			}

			SampleCombo.Enabled = enable;
			SampleInsertButton.Enabled = enable;
			SampleInsertLPButton.Enabled = enable;
			SampleDeleteButton.Enabled = enable;
			SampleSPCButton.Enabled = enable;
			BankDeleteButton.Enabled = enable;
			BankSaveButton.Enabled = enable;
			ExportBankButton.Enabled = enable;
			PlayButton.Enabled = enable;
			PlayPitchText.Enabled = enable;
		}

		/// <summary>
		/// Rebuilds all 0x200 level entries from hack.LevelBanks, so level 1A using bank 3 reads
		/// "Level 1A Bank 3", then reselects newindex so the list keeps its position.
		/// </summary>
		private void UpdateLevelBank(int newindex)
		{
			LevelBankCombo.Items.Clear();
			
			string[] stringBanks = new string[0x200];
			string hexString;

			for(int i = 0 ; i < 0x200 ; i++)
			{
				if(hack.LevelBanks[i] == 0xF)
				{
					hexString = "F (Default)";
				}
				else
				{
					hexString = Convert.ToString( hack.LevelBanks[i] , 16 ).ToUpper();
				}

				stringBanks[i] = "Level " + Convert.ToString( i , 16 ).ToUpper() + " Bank " + hexString;
			}
			LevelBankCombo.Items.AddRange(stringBanks);
			// Reselecting can fire LevelBankCombo_SelectedIndexChanged, which only points
			// AvailableBankCombo at the bank already stored for that level, so a chain started
			// from AvailableBankCombo_SelectedIndexChanged settles instead of looping.
			LevelBankCombo.SelectedIndex = newindex;
		}

		private void UpdateAvaliableBank(int newbank)
		{
			string[] avaliblebanks;
			string[] hexString;

			AvailableBankCombo.Items.Clear();
			BankEditCombo.Items.Clear();

			// Count the banks, starting with just our default one
			banklist = new int[1];
			banklist[0] = 0xF;

			// Each 32768-byte block of the ROM is a candidate bank; a 100000h-byte image checks
			// banks 0 to 1F. Banks that pass are appended after the default entry in ascending
			// order.
			int len = fROM.FileStorage.Length / 32768;
			for(int i=0 ; i < len ; i++)
			{
				if(hack.CheckBankExistance(i , fROM.FileStorage))
				{
					Array.Resize(ref banklist , banklist.Length + 1);
					banklist[banklist.Length - 1] = i;
				}
			}

			// banklist contains the values, avaliblebanks are what goes in the value box
			avaliblebanks = new string[banklist.Length];
			hexString = new string[banklist.Length];

			for(int i = 0 ; i < banklist.Length ; i++)
			{
				if(banklist[i] == 0xF)
				{
					hexString[i] = "F (Default)";
				}
				else
				{
					hexString[i] = Convert.ToString( banklist[i] , 16 ).ToUpper();
				}

				avaliblebanks[i] = "Bank " + hexString[i];
			}
			AvailableBankCombo.Items.AddRange(avaliblebanks);
			BankEditCombo.Items.AddRange(avaliblebanks);

			// Array.IndexOf gives -1 when newbank is absent, which clears this selection;
			// AvailableBankCombo_SelectedIndexChanged ignores -1.
			AvailableBankCombo.SelectedIndex = Array.IndexOf( banklist , newbank );

			// Setting this fires BankEditCombo_SelectedIndexChanged, which loads the bank's SPC
			// data and refills the sample list. A bank that is not in banklist falls back to
			// bank F at entry 0.
			BankEditCombo.SelectedIndex = Math.Max( Array.IndexOf( banklist , newbank ) , 0 );
		}

		private void Main_Load(object sender, System.EventArgs e)
		{
			EnableControls(false);
		}

		/// <summary>
		/// Toggles every control that needs loaded ROM data; File &gt; Open, Exit and About stay
		/// usable.
		/// </summary>
		private void EnableControls(bool value)
		{
			this.FileSave.Enabled = value;
			this.LevelBankCombo.Enabled = value;
			this.AvailableBankCombo.Enabled = value;
			this.BankEditCombo.Enabled = value;
			this.SampleCombo.Enabled = value;
			this.NewBankButton.Enabled = value;
			this.NewBankText.Enabled = value;
			
			this.SampleCombo.Enabled = value;
			this.SampleInsertButton.Enabled = value;
			this.SampleInsertLPButton.Enabled = value;
			this.SampleDeleteButton.Enabled = value;
			this.SampleSPCButton.Enabled = value;
			this.BankDeleteButton.Enabled = value;
			this.BankSaveButton.Enabled = value;
			this.ImportBankButton.Enabled = value;
			this.ExportBankButton.Enabled = value;
			this.PlayButton.Enabled = value;
			this.PlayPitchText.Enabled = value;
		}

		/// <summary>
		/// The Count check skips the first fill from FillBankCombo, where the level list is built
		/// before banklist and the bank combos. IndexOf gives -1 when the level's bank is not in
		/// banklist, leaving no bank selected.
		/// </summary>
		private void LevelBankCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(AvailableBankCombo.Items.Count > 0)
			{
				AvailableBankCombo.SelectedIndex = Array.IndexOf( banklist , hack.LevelBanks[LevelBankCombo.SelectedIndex]);
			}
		}

		/// <summary>
		/// Also runs for the selection made at the end of UpdateAvaliableBank, so every rebuild of
		/// the bank lists reloads the edited bank.
		/// </summary>
		private void BankEditCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateSampleBankLoaded();
			UpdateSampleCombo(0);
		}

		/// <summary>
		/// Lists the 64 sample slots of the current bank, marking a slot Used when its start is
		/// above zero, e.g. "1A: Unused". For bank F nothing is rebuilt and the old entries stay,
		/// disabled. Callers pass the current slot as newindex so the same slot stays selected
		/// after an insert or delete.
		/// </summary>
		private void UpdateSampleCombo(int newindex)
		{
			if(banklist[BankEditCombo.SelectedIndex] != 0xF)
			{
				SampleCombo.Items.Clear();

				string[] stringSamples = new string[64];

				for(int i = 0 ; i < 64 ; i++)
				{
					if(spc.GetSampleStart(i) > 0)
					{
						stringSamples[i] = Convert.ToString( i , 16 ).ToUpper() + ": Used";
					}
					else
					{
						stringSamples[i] = Convert.ToString( i , 16 ).ToUpper() + ": Unused";
					}
				}
				SampleCombo.Items.AddRange(stringSamples);
				SampleCombo.SelectedIndex = newindex;
			}
		}

		private void NewBankButton_Click(object sender, System.EventArgs e)
		{
			InsertBank(false);
		}

		/// <summary>
		/// The text is parsed as hex, so "1F" means bank 1Fh, and the bare catch turns any parse
		/// failure into the message box. A bank already in banklist, F included, is refused. Only a
		/// true result from hack.NewBank rebuilds the lists with the new bank selected; isimported
		/// is passed straight through.
		/// </summary>
		private void InsertBank(bool isimported)
		{
			try
			{
				Convert.ToInt32( NewBankText.Text , 16 );
			}
			catch
			{
				MessageBox.Show("Invalid characters in text box" , "Input Error" , MessageBoxButtons.OK , MessageBoxIcon.Hand);
				return;
			}

			if (Array.IndexOf( banklist , Convert.ToInt32( NewBankText.Text , 16 ) ) == -1) 
			{
				if(isimported)
				{
					if(hack.NewBank( Convert.ToInt32( NewBankText.Text , 16 ) , fROM.FileStorage , true ))
					{
						UpdateAvaliableBank( Convert.ToInt32( NewBankText.Text , 16 ) );
					}
				}
				else
				{
					if(hack.NewBank( Convert.ToInt32( NewBankText.Text , 16 ) , fROM.FileStorage , false ))
					{
						UpdateAvaliableBank( Convert.ToInt32( NewBankText.Text , 16 ) );
					}
				}
			}
			else
			{
				MessageBox.Show("Bank has already been allocated for samples" , "Can't add new bank" , MessageBoxButtons.OK , MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// BankSaveButton_Click does not call SaveROM, so this handler is the one that writes the
		/// ROM array, level table included, to the file.
		/// </summary>
		private void FileSave_Click(object sender, System.EventArgs e)
		{
			byte[] newStorage = fROM.FileStorage;
			hack.SaveLevelBanks( ref newStorage ); // Puts level banks into ROM array
			fROM.FileStorage = newStorage;

			fROM.SaveROM();
		}

		/// <summary>
		/// Fires whenever UpdateSampleCombo reselects a slot, so the labels and buttons follow the
		/// selection.
		/// </summary>
		private void SampleCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateSampleInfo();
			UpdateSampleControls();
		}

		/// <summary>
		/// A nonzero start marks the slot as filled: playing and deleting are allowed and every
		/// kind of insert is not. An empty slot gets the reverse.
		/// </summary>
		private void UpdateSampleControls()
		{
			if(spc.GetSampleStart(SampleCombo.SelectedIndex) != 0)
			{
				PlayButton.Enabled = true;
				SampleDeleteButton.Enabled = true;
				SampleInsertButton.Enabled = false;
				SampleInsertLPButton.Enabled = false;
				SampleSPCButton.Enabled = false;
			}
			else
			{
				PlayButton.Enabled = false;
				SampleDeleteButton.Enabled = false;
				SampleInsertButton.Enabled = true;
				SampleInsertLPButton.Enabled = true;
				SampleSPCButton.Enabled = true;
			}
		}

		/// <summary>
		/// Shows the slot's start, loop and size and the bank's free space in hex with an h suffix,
		/// e.g. "8400h".
		/// </summary>
		private void UpdateSampleInfo()
		{
			SampleStartLabel.Text = Convert.ToString( spc.GetSampleStart( SampleCombo.SelectedIndex ) , 16 ).ToUpper() + "h";
			SampleLoopLabel.Text = Convert.ToString( spc.GetSampleLoop( SampleCombo.SelectedIndex ) , 16 ).ToUpper() + "h";
			SampleSizeLabel.Text = Convert.ToString( spc.GetSampleSize( SampleCombo.SelectedIndex ) , 16 ).ToUpper() + "h";
			FreeSpaceLabel.Text = Convert.ToString( this.spc.FreeSpace , 16 ).ToUpper() + "h";
		}

		/// <summary>
		/// The text is parsed once to catch bad input and again for the value. Zero gets its own
		/// message before the range check, so "0" and "4000" fail with different messages.
		/// </summary>
		private void PlayButton_Click(object sender, System.EventArgs e)
		{
			int pitch;

			try{
				Convert.ToInt32( PlayPitchText.Text , 16 );
			}
			catch
			{
				MessageBox.Show("Invalid pitch input" , "Can't play sample" , MessageBoxButtons.OK , MessageBoxIcon.Hand);
				return;
			}

			pitch = Convert.ToInt32( PlayPitchText.Text , 16 );

			if(pitch == 0)
			{
				MessageBox.Show("Pitch can't be zero" , "Can't play sample" , MessageBoxButtons.OK , MessageBoxIcon.Hand);
				return;
			}

			if(pitch < 0 || pitch > 0x3FFF)
			{
				MessageBox.Show("Pitch must be within 0-3FFFh" , "Can't play sample" , MessageBoxButtons.OK , MessageBoxIcon.Hand);
				return;
			}

			int num = SampleCombo.SelectedIndex;
			// A sample's start address sits 8000h above its index in SPCMem, so a start of 8400h
			// with size 90h copies SPCMem[400h] through SPCMem[48Fh].
			byte[] sampleWave = new byte[spc.GetSampleSize(num)];

			Array.Copy( spc.SPCMem , ( spc.GetSampleStart(num) - 0x8000) , sampleWave , 0 , spc.GetSampleSize(num) );

			snesbrr.PlaySample(num , pitch , sampleWave);
		}

		/// <summary>
		/// The slot is relabelled first, then its labels and buttons are refreshed for the now
		/// empty slot.
		/// </summary>
		private void SampleDeleteButton_Click(object sender, System.EventArgs e)
		{
			spc.DeleteSample( SampleCombo.SelectedIndex );
			UpdateSampleCombo(SampleCombo.SelectedIndex);
			UpdateSampleInfo();
			UpdateSampleControls();
		}

		/// <summary>
		/// An empty path means no file was chosen, and a null from CreateBRR stops before the bank
		/// is touched.
		/// </summary>
		private void SampleInsertButton_Click(object sender, System.EventArgs e)
		{
			string chosenFile = SampleIO.WAVIn();
			if(chosenFile != "")
			{
				byte[] brrData = snesbrr.CreateBRR(chosenFile);
				if(brrData == null)
					return;

				spc.InsertSample(SampleCombo.SelectedIndex , brrData );
				
				UpdateSampleCombo(SampleCombo.SelectedIndex);
				UpdateSampleControls();
				UpdateSampleInfo();
			}
		}

		private void AvailableBankCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// -1 means no level is selected, which can happen while the level list is being
			// rebuilt, or no bank, when the level's bank is not in banklist.
			if(LevelBankCombo.SelectedIndex != -1 && AvailableBankCombo.SelectedIndex != -1)
			{
				// The chosen bank goes into the level table, and UpdateLevelBank refreshes that
				// level's text.
				hack.LevelBanks[ LevelBankCombo.SelectedIndex ] = (byte) banklist[ AvailableBankCombo.SelectedIndex ];
				UpdateLevelBank(LevelBankCombo.SelectedIndex);
			}
		}

		private void BankSaveButton_Click(object sender, System.EventArgs e)
		{
			// Create a temp array to copy the ROM data to
			byte[] newStorage = this.fROM.FileStorage;

			// Writes the edited bank into the ROM array at this bank's block; the file itself is
			// written only by File > Save.
			spc.SaveBank(banklist[ BankEditCombo.SelectedIndex] , ref newStorage);

			fROM.FileStorage = newStorage;
		}

		/// <summary>
		/// After deleting, the lists are rebuilt from the ROM and bank F is selected, which leaves
		/// the sample controls disabled.
		/// </summary>
		private void BankDeleteButton_Click(object sender, System.EventArgs e)
		{
			byte[] newStorage = fROM.FileStorage;

			hack.DeleteBank( banklist[ BankEditCombo.SelectedIndex ] , ref newStorage );

			fROM.FileStorage = newStorage;
			
			UpdateAvaliableBank(0xF);
		}

		/// <summary>
		/// Copies the raw 32768-byte block at bank times 32768, so bank 10h starts at 80000h. The
		/// button is disabled while bank F is selected.
		/// </summary>
		private void ExportBankButton_Click(object sender, System.EventArgs e)
		{
			byte[] outputBank = new byte[32768];
			Array.Copy( fROM.FileStorage , banklist[ BankEditCombo.SelectedIndex ] * 32768 , outputBank , 0 , 32768);
			SampleIO.OutputSampleBank( outputBank );
		}

		private void ImportBankButton_Click(object sender, System.EventArgs e)
		{
			InsertBank(true);
		}

		private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("2008 garvonex, thanks Helper Person for snesbrr" , "SMWS " + Convert.ToString(smwsversion) , MessageBoxButtons.OK , MessageBoxIcon.Information);
		}

		/// <summary>
		/// Checks the unlooped BRR size against free space before the loop dialog opens, since
		/// looping only grows the data. This method inserts nothing itself: it hands the dialog the
		/// WAV path, the SPC and the slot, then refreshes the lists after the dialog closes,
		/// whatever it did.
		/// </summary>
		private void SampleInsertLPButton_Click(object sender, System.EventArgs e)
		{
			string chosenFile = SampleIO.WAVIn();

			if(chosenFile != "")
			{
				byte[] brrData = snesbrr.CreateBRR(chosenFile);
				if(brrData == null)
					return;

				// Make sure BRR looped sample fits
				if(brrData.Length > spc.FreeSpace)
				{
					MessageBox.Show("Unlooped size does not fit into current freespace, looping can only increase input size\nSample size: " + Convert.ToString(brrData.Length,16).ToUpper() + "h\nFree space: " + Convert.ToString(spc.FreeSpace,16).ToUpper() + "h" , "Can't insert looped sample" , MessageBoxButtons.OK , MessageBoxIcon.Hand);
					return;
				}

				LoopAddInput loopAddDlg = new LoopAddInput();
				loopAddDlg.WavePath = chosenFile;
				loopAddDlg.SPCObject = spc;
				loopAddDlg.SampleNumber = SampleCombo.SelectedIndex;
				loopAddDlg.ShowDialog( this );
				UpdateSampleCombo(SampleCombo.SelectedIndex);
				UpdateSampleControls();
				UpdateSampleInfo();
			}
		}

		/// <summary>
		/// A null from InputSPC skips everything. Otherwise the raw SPC file bytes, the bank's SPC
		/// and the slot go to SPCBrowser, and the lists are refreshed after it closes.
		/// </summary>
		private void SampleSPCButton_Click(object sender, System.EventArgs e)
		{
			byte[] inputData = SampleIO.InputSPC();
			if(inputData != null)
			{
				SPCBrowser loadSPCdlg = new SPCBrowser();
				loadSPCdlg.SPCData = inputData;
				loadSPCdlg.SPCObject = spc;
				loadSPCdlg.SampleNumber = SampleCombo.SelectedIndex;
				
				loadSPCdlg.ShowDialog( this );

				UpdateSampleCombo(SampleCombo.SelectedIndex);
				UpdateSampleControls();
				UpdateSampleInfo();
			}
		}
	}
}
