/*
 * Performs the file input and output the editor needs. It exchanges BRR data with the external
 * converter through the fixed file temp.brr in the program folder. Sample banks are read and
 * written as .bnk files. It also loads .spc files and checks their opening text. The dialog-based
 * methods return null, or just return, when no file name is chosen.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;

namespace SMWS
{
    class SampleIO
    {
        public static void OutputSample(byte[] brrdata)
        {
            // FileMode.Create replaces any earlier temp.brr, so only the most recent sample is
            // kept there.
            FileStream fstream = new FileStream(Application.StartupPath + @"\temp.brr", FileMode.Create);
            fstream.Write(brrdata, 0, brrdata.Length);
            fstream.Close();
        }

        /// <summary>
        /// Returns the chosen path, or an empty string when the dialog is cancelled.
        /// </summary>
        public static string WAVIn()
        {
            const string wavfilter = ".WAV files (*.wav) | *.wav| All Files (*.*)|*.*";

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = wavfilter;
            ofd.ShowDialog();

            return ofd.FileName;
        }

        public static byte[] InputSample()
        {
            FileStream fstream = new FileStream(Application.StartupPath + @"\temp.brr", FileMode.Open);
            BinaryReader br = new BinaryReader(fstream);

            // Reads the whole of temp.brr, whatever its length, as produced by the converter.
            byte[] brrdata = br.ReadBytes((int)fstream.Length);
            fstream.Close();

            return brrdata;
        }

        public static void OutputSampleBank(byte[] bank)
        {
            const string bankfilter = ".BNK files (*.bnk) | *.bnk| All Files (*.*)|*.*";

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = bankfilter;
            sfd.OverwritePrompt = true;
            sfd.ShowDialog();

            // An empty name means the dialog was cancelled and nothing is written.
            if (sfd.FileName == "")
                return;
            
            FileStream fstream;
            // Only an UnauthorizedAccessException is caught and reported; other I/O errors
            // propagate to the caller.
            try
            {
                fstream = new FileStream(sfd.FileName, FileMode.Create);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("Can't access file, is it read-only?", "Can't output bank", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            fstream.Write(bank, 0, bank.Length);
            fstream.Close();
        }

        public static byte[] InputSampleBank()
        {
            const string bankfilter = ".BNK files (*.bnk) | *.bnk| All Files (*.*)|*.*";
            byte[] sbank;
            
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = bankfilter;
            ofd.ShowDialog();

            if (ofd.FileName == "")
                return null;

            FileStream fstream = new FileStream(ofd.FileName, FileMode.Open);

            // Only files of exactly 8000h bytes, the size of one bank in the ROM layout, are
            // accepted.
            if (fstream.Length != 0x8000)
            {
                MessageBox.Show("Invalid size, banks are always 32kb / 8000h bytes in size", "Can't import", MessageBoxButtons.OK, MessageBoxIcon.Error);
                fstream.Close();
                return null;
            }

            BinaryReader br = new BinaryReader(fstream);

            sbank = br.ReadBytes((int)fstream.Length);
            fstream.Close();

            return sbank;
        }

        public static byte[] InputSPC()
        {
            const string spcfilter = ".SPC files (*.sp*) | *.sp*| All Files (*.*)|*.*";
            const string magicstring = "SNES-SPC700 Sound File Data";

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = spcfilter;
            ofd.ShowDialog();

            if (ofd.FileName == "")
                return null;

            FileStream fstream = new FileStream(ofd.FileName, FileMode.Open);
            BinaryReader br = new BinaryReader(fstream);

            byte[] file = br.ReadBytes((int)fstream.Length);
            fstream.Close();

            // StringSearch returns the last match, so the file is accepted only when that match
            // sits at offset 0.
            if (General.StringSearch(magicstring, file) != 0)
            {
                MessageBox.Show("This isn't a valid .spc file", "Can't open", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            return file;
        }
    }
}
