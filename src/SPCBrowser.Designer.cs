namespace SMWS
{
    partial class SPCBrowser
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SPCBrowser));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SampleCombo = new System.Windows.Forms.ComboBox();
            this.SampleLoopLabel = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SampleStartLabel = new System.Windows.Forms.Label();
            this.SampleSizeLabel = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.InsertLoopedButton = new System.Windows.Forms.Button();
            this.InsertButton = new System.Windows.Forms.Button();
            this.groupbox3 = new System.Windows.Forms.GroupBox();
            this.PlayButton = new System.Windows.Forms.Button();
            this.PlayPitchText = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupbox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.SampleCombo);
            this.groupBox1.Controls.Add(this.SampleLoopLabel);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.SampleStartLabel);
            this.groupBox1.Controls.Add(this.SampleSizeLabel);
            this.groupBox1.Location = new System.Drawing.Point(9, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(199, 71);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Sample info";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Sample:";
            // 
            // SampleCombo
            // 
            this.SampleCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SampleCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SampleCombo.FormattingEnabled = true;
            this.SampleCombo.Location = new System.Drawing.Point(57, 19);
            this.SampleCombo.Name = "SampleCombo";
            this.SampleCombo.Size = new System.Drawing.Size(44, 21);
            this.SampleCombo.TabIndex = 0;
            this.SampleCombo.SelectedIndexChanged += new System.EventHandler(this.SampleCombo_SelectedIndexChanged);
            // 
            // SampleLoopLabel
            // 
            this.SampleLoopLabel.AutoSize = true;
            this.SampleLoopLabel.Location = new System.Drawing.Point(147, 48);
            this.SampleLoopLabel.Name = "SampleLoopLabel";
            this.SampleLoopLabel.Size = new System.Drawing.Size(16, 13);
            this.SampleLoopLabel.TabIndex = 21;
            this.SampleLoopLabel.Text = "...";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 48);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(32, 13);
            this.label5.TabIndex = 18;
            this.label5.Text = "Start:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(107, 48);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(34, 13);
            this.label6.TabIndex = 20;
            this.label6.Text = "Loop:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(107, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(30, 13);
            this.label4.TabIndex = 16;
            this.label4.Text = "Size:";
            // 
            // SampleStartLabel
            // 
            this.SampleStartLabel.AutoSize = true;
            this.SampleStartLabel.Location = new System.Drawing.Point(54, 48);
            this.SampleStartLabel.Name = "SampleStartLabel";
            this.SampleStartLabel.Size = new System.Drawing.Size(16, 13);
            this.SampleStartLabel.TabIndex = 19;
            this.SampleStartLabel.Text = "...";
            // 
            // SampleSizeLabel
            // 
            this.SampleSizeLabel.AutoSize = true;
            this.SampleSizeLabel.Location = new System.Drawing.Point(147, 22);
            this.SampleSizeLabel.Name = "SampleSizeLabel";
            this.SampleSizeLabel.Size = new System.Drawing.Size(16, 13);
            this.SampleSizeLabel.TabIndex = 17;
            this.SampleSizeLabel.Text = "...";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.InsertButton);
            this.groupBox2.Controls.Add(this.InsertLoopedButton);
            this.groupBox2.Location = new System.Drawing.Point(9, 84);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(199, 48);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Insertion";
            // 
            // InsertLoopedButton
            // 
            this.InsertLoopedButton.Location = new System.Drawing.Point(105, 16);
            this.InsertLoopedButton.Name = "InsertLoopedButton";
            this.InsertLoopedButton.Size = new System.Drawing.Size(85, 23);
            this.InsertLoopedButton.TabIndex = 0;
            this.InsertLoopedButton.Text = "Insert looped";
            this.InsertLoopedButton.UseVisualStyleBackColor = true;
            this.InsertLoopedButton.Click += new System.EventHandler(this.InsertLoopedButton_Click);
            // 
            // InsertButton
            // 
            this.InsertButton.Location = new System.Drawing.Point(9, 16);
            this.InsertButton.Name = "InsertButton";
            this.InsertButton.Size = new System.Drawing.Size(85, 23);
            this.InsertButton.TabIndex = 1;
            this.InsertButton.Text = "Insert";
            this.InsertButton.UseVisualStyleBackColor = true;
            this.InsertButton.Click += new System.EventHandler(this.InsertButton_Click);
            // 
            // groupbox3
            // 
            this.groupbox3.Controls.Add(this.PlayButton);
            this.groupbox3.Controls.Add(this.PlayPitchText);
            this.groupbox3.Controls.Add(this.label9);
            this.groupbox3.Location = new System.Drawing.Point(9, 138);
            this.groupbox3.Name = "groupbox3";
            this.groupbox3.Size = new System.Drawing.Size(199, 45);
            this.groupbox3.TabIndex = 2;
            this.groupbox3.TabStop = false;
            this.groupbox3.Text = "Play review";
            // 
            // PlayButton
            // 
            this.PlayButton.Location = new System.Drawing.Point(89, 15);
            this.PlayButton.Name = "PlayButton";
            this.PlayButton.Size = new System.Drawing.Size(98, 23);
            this.PlayButton.TabIndex = 5;
            this.PlayButton.Text = "Play";
            this.PlayButton.UseVisualStyleBackColor = true;
            this.PlayButton.Click += new System.EventHandler(this.PlayButton_Click);
            // 
            // PlayPitchText
            // 
            this.PlayPitchText.Location = new System.Drawing.Point(46, 17);
            this.PlayPitchText.MaxLength = 4;
            this.PlayPitchText.Name = "PlayPitchText";
            this.PlayPitchText.Size = new System.Drawing.Size(37, 20);
            this.PlayPitchText.TabIndex = 4;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 20);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(34, 13);
            this.label9.TabIndex = 3;
            this.label9.Text = "Pitch:";
            // 
            // SPCBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(217, 195);
            this.Controls.Add(this.groupbox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "SPCBrowser";
            this.Text = "SPC Browser";
            this.Load += new System.EventHandler(this.SPCBrowser_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupbox3.ResumeLayout(false);
            this.groupbox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox SampleCombo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label SampleLoopLabel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label SampleStartLabel;
        private System.Windows.Forms.Label SampleSizeLabel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button InsertButton;
        private System.Windows.Forms.Button InsertLoopedButton;
        private System.Windows.Forms.GroupBox groupbox3;
        private System.Windows.Forms.Button PlayButton;
        private System.Windows.Forms.TextBox PlayPitchText;
        private System.Windows.Forms.Label label9;
    }
}
