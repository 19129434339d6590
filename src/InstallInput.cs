/*
 * Dialog that reads a hexadecimal, headerless PC address, rejects text that doesn't parse or lies
 * below 80000h, and hands an accepted value to the owning Main form's InputOffset before closing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SMWS
{
	public class InstallInput : Form
	{
		private System.ComponentModel.IContainer components;
		private Label label1;
		private TextBox InputAddrText;
		private Button InputOK;
		private Label label2;
		
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallInput));
			this.label1 = new System.Windows.Forms.Label();
			this.InputAddrText = new System.Windows.Forms.TextBox();
			this.InputOK = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(9, 9);
			this.label1.Margin = new System.Windows.Forms.Padding(0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(258, 59);
			this.label1.TabIndex = 0;
			this.label1.Text = "Point to 1KB of free space to allow the program to install a hack.  A RATS tag is automatically generated and you will only be prompted for this once.  Input a headerless PC address in hex.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// InputAddrText
			// 
			this.InputAddrText.Location = new System.Drawing.Point(66, 74);
			this.InputAddrText.MaxLength = 6;
			this.InputAddrText.Name = "InputAddrText";
			this.InputAddrText.Size = new System.Drawing.Size(100, 20);
			this.InputAddrText.TabIndex = 1;
			// 
			// InputOK
			// 
			this.InputOK.Location = new System.Drawing.Point(172, 72);
			this.InputOK.Name = "InputOK";
			this.InputOK.Size = new System.Drawing.Size(95, 23);
			this.InputOK.TabIndex = 2;
			this.InputOK.Text = "OK";
			this.InputOK.UseVisualStyleBackColor = true;
			this.InputOK.Click += new System.EventHandler(this.InputOK_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 77);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Address:";
			// 
			// InstallInput
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(276, 106);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.InputOK);
			this.Controls.Add(this.InputAddrText);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "InstallInput";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Unpatched ROM";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		public InstallInput()
		{
			InitializeComponent();
		}

		private void InputOK_Click(object sender, EventArgs e)
		{
			try
			{
				Convert.ToInt32(InputAddrText.Text,16);
			}
			catch
			{
				MessageBox.Show("Invalid hex input","Unacceptable address",MessageBoxButtons.OK,MessageBoxIcon.Hand);
				return;
			}

			if (Convert.ToInt32(InputAddrText.Text,16) < 0x80000)
			{
				MessageBox.Show("Only addresses 80000h onwards are valid.  Can't use non-expansion area.","Can't install here",MessageBoxButtons.OK,MessageBoxIcon.Hand);
				return;
			}
			// Owner must be the Main form; closing the dialog without pressing OK leaves
			// InputOffset untouched.
			Main m = (Main)this.Owner;
			m.InputOffset = Convert.ToInt32(InputAddrText.Text,16);
			Close();
			return;
		}
	}
}
