/*
 * Shows the instruments stored in a loaded .spc file and copies one into an SPC bank. The caller
 * must set SPCData, SPCObject and SampleNumber before the form loads. Load copies the 64 KB RAM
 * image and finds the sample directory. Each change of selection reads that sample's directory
 * entry, measures its BRR data, and enables only the buttons that fit it. The insert buttons copy
 * the bytes into SPCObject at SampleNumber and close the form. Play passes them to the external
 * decoder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SMWS
{
    public partial class SPCBrowser : Form
    {
        /// <summary>
        /// In the .spc layout, RAM starts at file offset 100h, and the byte at 1015Dh holds the
        /// directory's page number.
        /// </summary>
        const int diroffset = 0x1015D;
        const int spcmemoffset = 256;

        /// <summary>
        /// A private copy of the full 64 KB RAM image, indexed by SPC address.
        /// </summary>
        byte[] spcmem = new byte[0x10000];
        byte[] spcdata;
        SPC spc;
        int sampleid;
        int spcdirptr;

        public byte[] SPCData
        {
            set { spcdata = value; }
        }

        public SPC SPCObject
        {
            set { spc = value; }
        }

        public int SampleNumber
        {
            set { sampleid = value; }
        }

        public SPCBrowser()
        {
            InitializeComponent();
        }

        private void SPCBrowser_Load(object sender, EventArgs e)
        {
            // Page number shifted left 8 gives the directory address, e.g. 3Ch becomes 3C00h.
            spcdirptr = spcdata[diroffset] << 8;
            Array.Copy(spcdata, spcmemoffset, spcmem, 0, 0x10000);
            // Offers 256 slots, listed 0 to FF in hex; each is 4 bytes, so they span 400h bytes of
            // directory.
            string[] samplenumbers = new string[spcmemoffset];
            for (int i = 0; i < spcmemoffset; i++)
            {
                samplenumbers[i] = Convert.ToString(i, 16).ToUpper();
            }
            SampleCombo.Items.AddRange(samplenumbers);
            SampleCombo.SelectedIndex = 0;
            PlayPitchText.Text = "800";
        }

        private void SampleCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSampleInfo();
        }

        private void UpdateSampleInfo()
        {
            SampleStartLabel.Text = Convert.ToString(GetSampleStart(SampleCombo.SelectedIndex), 16).ToUpper() + "h";
            SampleLoopLabel.Text = Convert.ToString(GetSampleLoop(SampleCombo.SelectedIndex), 16).ToUpper() + "h";
            SampleSizeLabel.Text = Convert.ToString(GetSampleSize(SampleCombo.SelectedIndex), 16).ToUpper() + "h";

            // A sample is unusable when its BRR data runs past memory or its loop precedes its
            // start; all three action buttons are then disabled.
            if (GetSampleSize(SampleCombo.SelectedIndex) < 0 || GetSampleStart(SampleCombo.SelectedIndex) > GetSampleLoop(SampleCombo.SelectedIndex))
            {
                SampleSizeLabel.Text = "Invalid";
                InsertButton.Enabled = false;
                InsertLoopedButton.Enabled = false;
                PlayButton.Enabled = false;
                return;
            }
            PlayButton.Enabled = true;
            // A loop address different from the start means a looped sample, so only the looped
            // insert is enabled; otherwise only the plain one.
            if (GetSampleStart(SampleCombo.SelectedIndex) != GetSampleLoop(SampleCombo.SelectedIndex))
            {
                InsertLoopedButton.Enabled = true;
                InsertButton.Enabled = false;
            }
            else
            {
                InsertLoopedButton.Enabled = false;
                InsertButton.Enabled = true;
            }
        }

        private int GetSampleStart(int sample)
        {
            // Each directory entry is 4 bytes: a little-endian start address, then a little-endian
            // loop address. A directory near the top of memory wraps around to 0000h.
            return spcmem[(spcdirptr + sample * 4) & 0xFFFF] | spcmem[(spcdirptr + sample * 4 + 1) & 0xFFFF] << 8;
        }

        private int GetSampleLoop(int sample)
        {
            return spcmem[(spcdirptr + sample * 4 + 2) & 0xFFFF] | spcmem[(spcdirptr + sample * 4 + 3) & 0xFFFF] << 8;
        }

        /// <summary>
        /// BRR data is 9-byte blocks, and bit 0 of a block's first byte marks the last block.
        /// Example: the flag first set in the third block gives 27. It returns -1 when no room is
        /// left for a block or the scan runs off the array.
        /// </summary>
        private int GetSampleSize(int sample)
        {
            int startptr = GetSampleStart(sample);
            int samplesize = 0;
            if (startptr + 9 >= 0x10000)
                return -1;
            for (int i = 0; ; i++)
            {
                try
                {
                    if ((spcmem[startptr + i * 9] & 0x1) == 0x1)
                    {
                        samplesize += 9;
                        break;
                    }
                    else
                        samplesize += 9;
                }
                catch (IndexOutOfRangeException)
                {
                    return -1;
                }
            }

            // The last block must end within memory too.
            if (startptr + samplesize > 0x10000)
                return -1;
            return samplesize;
        }

        private void InsertButton_Click(object sender, EventArgs e)
        {
            // InsertSample reports lack of space itself, so the form closes only on success.
            byte[] brrdata = new byte[GetSampleSize(SampleCombo.SelectedIndex)];

            Array.Copy(spcmem, GetSampleStart(SampleCombo.SelectedIndex), brrdata, 0, GetSampleSize(SampleCombo.SelectedIndex));

            if (spc.InsertSample(sampleid, brrdata))
                Close();
        }

        private void InsertLoopedButton_Click(object sender, EventArgs e)
        {
            byte[] brrdata = new byte[GetSampleSize(SampleCombo.SelectedIndex)];

            Array.Copy(spcmem, GetSampleStart(SampleCombo.SelectedIndex), brrdata, 0, GetSampleSize(SampleCombo.SelectedIndex));

            // Checked here because InsertSampleLP does not check free space itself.
            if (GetSampleSize(SampleCombo.SelectedIndex) > spc.FreeSpace)
            {
                MessageBox.Show("Not enough free space" + "\nSample size: " + Convert.ToString(brrdata.Length, 16).ToUpper() + "h\nFree space: " + Convert.ToString(spc.FreeSpace, 16).ToUpper() + "h", "Can't insert looped sample", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Loop offset relative to the start, e.g. start 2000h and loop 2090h give 90h.
            spc.InsertSampleLP(sampleid, brrdata, GetSampleLoop(SampleCombo.SelectedIndex) - GetSampleStart(SampleCombo.SelectedIndex));
            Close();
        }

        private void PlayButton_Click(object sender, EventArgs e)
        {
            try
            {
                Convert.ToInt32(PlayPitchText.Text, 16);
            }
            catch
            {
                MessageBox.Show("Invalid pitch input", "Can't play sample", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Pitch is hex text; the box allows 4 digits, and values must be 1 to 3FFFh.
            int inputpitch = Convert.ToInt32(PlayPitchText.Text, 16);

            if (inputpitch == 0)
            {
                MessageBox.Show("Pitch can't be zero", "Can't play sample", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (inputpitch < 0 || inputpitch > 0x3FFF)
            {
                MessageBox.Show("Pitch must be within 0-3FFFh", "Can't play sample", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The selected sample's BRR bytes are copied out and decoded and played by
            // snesbrr.PlaySample.
            int sample = SampleCombo.SelectedIndex;
            byte[] brrdata = new byte[GetSampleSize(sample)];
            Array.Copy(spcmem, GetSampleStart(sample), brrdata, 0, GetSampleSize(sample));
            snesbrr.PlaySample(sample, inputpitch, brrdata);
        }
    }
}
