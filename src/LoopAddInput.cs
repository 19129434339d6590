/*
 * Dialog that inserts a WAV file as a looped BRR sample into an SPC object at a given sample
 * number. WavePath, SPCObject and SampleNumber must be set before it is shown, since Load encodes
 * the file to report its length and Insert uses all three. With Range enabled it encodes the
 * sample at every start point around the typed loop start and keeps the smallest result; otherwise
 * it encodes at the typed start. Either way the encoded data must fit in the SPC's free space
 * before InsertSampleLP is called.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SMWS
{
	public class LoopAddInput : System.Windows.Forms.Form
	{
		// external variables
		string wavpath;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox LoopText;
		private System.Windows.Forms.Button InsertButton;
		private System.Windows.Forms.CheckBox RangeCheck;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox RangeText;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label SizeLabel;
		SPC spc;
		int sampleid;
		
		public string WavePath
		{
			set {wavpath = value;}
		}

		public SPC SPCObject
		{
			set {spc = value;}
		}

		public int SampleNumber
		{
			set {sampleid = value;}
		}
		
		public LoopAddInput()
		{
			InitializeComponent();
		}

		private void LoopAddInput_Load(object sender, System.EventArgs e)
		{		
			byte[] b = snesbrr.CreateBRR(wavpath);
			// Example: a 90-byte result is ten 9-byte blocks; 90-10 leaves 80 data bytes, which
			// gives 160 samples.
			int length = b.Length - b.Length/9; //compensate for end blocks
			length *= 2; //BRR blocks 16 samples long
			SizeLabel.Text = Convert.ToString(length) + " samples long";
		}

		private void RangeCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			RangeText.Enabled = RangeCheck.Checked;
		}

		private void InsertButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				Convert.ToInt32(LoopText.Text);
			}
			catch (SystemException)
			{
				MessageBox.Show("Invalid characters in input","Can't insert",MessageBoxButtons.OK,MessageBoxIcon.Hand);
				return;
			}
			// The loop start is read as decimal and counted in samples.
			int loopval = Convert.ToInt32(LoopText.Text);
			if (RangeCheck.Checked)
			{
				try
				{
					Convert.ToInt32(RangeText.Text);
				}
				catch (SystemException)
				{
					MessageBox.Show("Invalid characters in range","Can't insert",MessageBoxButtons.OK,MessageBoxIcon.Hand);
					return;
				}
				int range = Convert.ToInt32(RangeText.Text);

				int lowest_offset = 0;
				// 65536 stands for no result yet; with range 0 the loop doesn't run, so offset 0
				// and this size go to the free-space test.
				int lowest_size = 65536;
				int currsize;
				int currblock;

				// Tries the 2*range start points from loopval-range to loopval+range-1. The
				// strict test keeps the earliest start point on a tie.
				for (int i = 0; i < (range*2); i++)
				{
					currblock = loopval-range+i;
					currsize = snesbrr.CreateLPBRR(wavpath,currblock).Length;
					// True only when currsize is strictly smaller than the best so far.
					if (Math.Min(currsize,lowest_size) != lowest_size)
					{//new lower offset
						lowest_offset = currblock;
						lowest_size = currsize;
					}
				}
				if (lowest_size > spc.FreeSpace)
				{
					MessageBox.Show("Smallest loop in range was still too large","Can't insert",MessageBoxButtons.OK,MessageBoxIcon.Hand);
					return;
				}
				MessageBox.Show("Smallest offset in range: "+lowest_offset.ToString(),"Success",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				// Turns a sample offset into the byte offset of a 9-byte BRR block, rounding up to
				// a 16-sample boundary: offset 20 gives 35/16=2 blocks, so 18 bytes.
				loopval = (lowest_offset+15)/16*9; //roundup
				spc.InsertSampleLP(sampleid,snesbrr.CreateLPBRR(wavpath,lowest_offset),loopval);
				Close();
			}
			else
			{
				byte[] b = snesbrr.CreateLPBRR(wavpath,loopval);
				if (b.Length > spc.FreeSpace)
				{
					MessageBox.Show("Looped sample too large\nSize: "+Convert.ToString(b.Length,16).ToUpper()+"h\nFree space: "+Convert.ToString(spc.FreeSpace,16).ToUpper()+"h","Can't insert",MessageBoxButtons.OK,MessageBoxIcon.Hand);
					return;
				}
				loopval = (loopval+15)/16*9; //roundup
				spc.InsertSampleLP(sampleid,b,loopval);
				Close();
			}			
		}

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoopAddInput));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.LoopText = new System.Windows.Forms.TextBox();
			this.InsertButton = new System.Windows.Forms.Button();
			this.RangeCheck = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.RangeText = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.SizeLabel = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.label1.Location = new System.Drawing.Point(12, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(251, 117);
			this.label1.TabIndex = 0;
			this.label1.Text = resources.GetString("label1.Text");
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 21);
			this.label2.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(57, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Loop start:";
			// 
			// LoopText
			// 
			this.LoopText.Location = new System.Drawing.Point(69, 18);
			this.LoopText.Name = "LoopText";
			this.LoopText.Size = new System.Drawing.Size(45, 20);
			this.LoopText.TabIndex = 2;
			// 
			// InsertButton
			// 
			this.InsertButton.Location = new System.Drawing.Point(6, 42);
			this.InsertButton.Name = "InsertButton";
			this.InsertButton.Size = new System.Drawing.Size(108, 24);
			this.InsertButton.TabIndex = 3;
			this.InsertButton.Text = "Insert";
			this.InsertButton.UseVisualStyleBackColor = true;
			this.InsertButton.Click += new System.EventHandler(this.InsertButton_Click);
			// 
			// RangeCheck
			// 
			this.RangeCheck.AutoSize = true;
			this.RangeCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.RangeCheck.Location = new System.Drawing.Point(6, 21);
			this.RangeCheck.Name = "RangeCheck";
			this.RangeCheck.Size = new System.Drawing.Size(93, 17);
			this.RangeCheck.TabIndex = 4;
			this.RangeCheck.Text = "Range enable";
			this.RangeCheck.UseVisualStyleBackColor = true;
			this.RangeCheck.CheckedChanged += new System.EventHandler(this.RangeCheck_CheckedChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 45);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(42, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Range:";
			// 
			// RangeText
			// 
			this.RangeText.Enabled = false;
			this.RangeText.Location = new System.Drawing.Point(54, 42);
			this.RangeText.Name = "RangeText";
			this.RangeText.Size = new System.Drawing.Size(45, 20);
			this.RangeText.TabIndex = 6;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.LoopText);
			this.groupBox1.Controls.Add(this.InsertButton);
			this.groupBox1.Location = new System.Drawing.Point(12, 164);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(121, 76);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Insertion";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.groupBox2.Controls.Add(this.RangeText);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.RangeCheck);
			this.groupBox2.Location = new System.Drawing.Point(139, 164);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(121, 76);
			this.groupBox2.TabIndex = 8;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Range";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(12, 148);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(66, 13);
			this.label4.TabIndex = 9;
			this.label4.Text = "Sample size:";
			// 
			// SizeLabel
			// 
			this.SizeLabel.AutoSize = true;
			this.SizeLabel.Location = new System.Drawing.Point(78, 148);
			this.SizeLabel.Name = "SizeLabel";
			this.SizeLabel.Size = new System.Drawing.Size(16, 13);
			this.SizeLabel.TabIndex = 10;
			this.SizeLabel.Text = "...";
			// 
			// LoopAddInput
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(275, 252);
			this.Controls.Add(this.SizeLabel);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "LoopAddInput";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Loop address";
			this.Load += new System.EventHandler(this.LoopAddInput_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
