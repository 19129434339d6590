/*
 * Loads a headered SNES ROM chosen in a file dialog into FileStorage and later writes it back
 * through the same open stream. OpenROM accepts only files whose length leaves 200h bytes over a
 * multiple of 8000h and that are larger than 80200h. It then copies everything after the 512-byte
 * header into memory. SaveROM must follow a successful OpenROM, because it relies on the stream
 * and buffer that OpenROM leaves in place.
 */
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;

namespace SMWS
{
    class FileROM
    {
        const string romfilter = "SNES ROMs (*.smc, *.fig, *.bin) | *.smc;*.fig;*.bin| All Files (*.*)|*.*";

        /// <summary>
        /// Left open after a successful load so SaveROM can write into the same file; fpath holds
        /// that file's name so reopening it closes the old stream first.
        /// </summary>
        FileStream fstream;
        byte[] fstorage;
        bool floaded = false;
        string fpath;

        public byte[] FileStorage
        {
            get { return fstorage; }
            set { fstorage = value; }
        }

        public bool FileLoaded
        {
            get { return floaded; }
        }

        /// <summary>
        /// Returns -2 when the dialog gives no file name, 0 when a size check fails, and otherwise
        /// CheckROM's result.
        /// </summary>
        public int OpenROM()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = romfilter;
            ofd.ShowDialog();

            if (ofd.FileName == "")
                return -2;

            if (floaded)
                fstream.Close();
            floaded = false;
            if (ofd.FileName == fpath)
                fstream.Close();
            fstream = new FileStream(ofd.FileName, FileMode.Open);

            // Example: a 100200h-byte file gives 100200h % 8000h = 200h and is larger than 80200h,
            // so it passes both checks.
            if (fstream.Length % 0x8000L != 0x200)
            {
                MessageBox.Show("ROM does not seem to have header", "Can't open ROM", MessageBoxButtons.OK, MessageBoxIcon.Error);
                fstream.Close();
                return 0;
            }

            if (fstream.Length <= 0x80200)
            {
                MessageBox.Show("ROM has not been expanded (4MBit)", "Can't open ROM", MessageBoxButtons.OK, MessageBoxIcon.Error);
                fstream.Close();
                return 0;
            }

            BinaryReader br = new BinaryReader(fstream);

            fstream.Seek(0x200, SeekOrigin.Begin);
            // The buffer excludes the 200h header, so index 0 of FileStorage is file offset 200h.
            fstorage = br.ReadBytes((int)fstream.Length - 0x200);
            int output = CheckROM();

            floaded = true;
            fpath = ofd.FileName;

            return output;
        }

        /// <summary>
        /// Writes the buffer starting at offset 200h, so the header stays untouched and the file
        /// keeps its length unless FileStorage was replaced with a longer array.
        /// </summary>
        public void SaveROM()
        {
            fstream.Seek(0x200, SeekOrigin.Begin);
            fstream.Write(fstorage, 0, fstorage.Length);
        }

        /// <summary>
        /// Returns the offset of the last occurrence of the marker text in the loaded data, or -1
        /// when it is absent.
        /// </summary>
        private int CheckROM()
        {
            return General.StringSearch("Super Mario World Sample Utility", fstorage);
        }
    }
}
