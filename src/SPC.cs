/*
 * Edits one 8000h-byte sample bank taken from a larger byte array. The bank's data area is mapped
 * to SPC addresses 8000h-FFFFh, so array index = address - 8000h. Its first 64 four-byte entries
 * form a directory of start and loop addresses. Free space is the tail of the area: it begins at
 * address 10000h - FreeSpace. Inserting a sample writes it there and shrinks FreeSpace. Deleting a
 * sample closes the gap and enlarges FreeSpace. SaveBank writes the edited area and counter back
 * into the array.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace SMWS
{
    public class SPC
    {
        /// <summary>
        /// Bank layout: 8 + 4 + 32750 + 4 + 2 = 32768 = 8000h bytes, ending with the two-byte
        /// free-space counter.
        /// </summary>
        const int datasize = 32750;
        const int RATSsize = 8;
        const int headersize = 4;
        const int headertermsize = 4;
        const int freesizesize = 2;

        int freespace;

        byte[] spcmem = new byte[0x8000];

        public byte[] SPCMem
        {
            get { return spcmem; }
        }

        public int FreeSpace
        {
            get { return freespace; }
        }

        public SPC(int bank, byte[] file)
        {
            // Skips the 8-byte and 4-byte lead-in, then reads the free-space counter after the 4
            // terminator bytes; BitConverter reads it in machine byte order.
            Array.Copy(file, (bank * 0x8000) + RATSsize + headersize, spcmem, 0, datasize);
            freespace = BitConverter.ToUInt16(file, (bank * 0x8000) + RATSsize + headersize + datasize + headertermsize);
        }

        public int GetSampleStart(int sample)
        {
            // Entry n occupies bytes 4n..4n+3: a little-endian start address, then a little-endian
            // loop address.
            return spcmem[sample * 4] | spcmem[sample * 4 + 1] << 8;
        }

        public int GetSampleLoop(int sample)
        {
            return spcmem[sample * 4 + 2] | spcmem[sample * 4 + 3] << 8;
        }

        /// <summary>
        /// Size is the distance to the nearest higher nonzero start; a start of 0 means an empty
        /// slot. For the highest sample, the sample runs up to the free space. Example: start F000h
        /// with FreeSpace 200h gives 10000h - F000h - 200h = E00h.
        /// </summary>
        public int GetSampleSize(int sample)
        {
            if (GetSampleStart(sample) == 0)
                return 0;
            int nextsample = 0xFFFF;
            for (int i = 0; i < 64; i++)
            {
                if (GetSampleStart(sample) < GetSampleStart(i) && GetSampleStart(i) != 0)
                    nextsample = Math.Min(nextsample, GetSampleStart(i));
            }
            if (nextsample == 0xFFFF)
                return 0x10000 - GetSampleStart(sample) - freespace;
            return nextsample - GetSampleStart(sample);
        }

        public void DeleteSample(int delsample)
        {
            int samplestart = GetSampleStart(delsample);
            int samplesize = GetSampleSize(delsample);

            // Moves everything from the end of the sample up to the end of the buffer down by its
            // size. Example: start 9000h, size 100h copies index 1100h..7FFFh to 1000h. Later
            // samples' pointers are then reduced by the same amount.
            Array.Copy(spcmem, samplestart + samplesize - 0x8000, spcmem, samplestart - 0x8000, 0x10000 - samplestart - samplesize);
            for (int i = 0; i < 64; i++)
            {
                if (GetSampleStart(i) > samplestart)
                {
                    SetSampleStart(i, GetSampleStart(i) - samplesize);
                    SetSampleLoop(i, GetSampleLoop(i) - samplesize);
                }
            }
            SetSampleStart(delsample, 0);
            SetSampleLoop(delsample, 0);
            freespace += samplesize;
        }

        private void SetSampleStart(int sample, int newptr)
        {
            spcmem[sample * 4] = (byte)(newptr & 0xFF);
            spcmem[sample * 4 + 1] = (byte)(newptr >> 8);
        }

        private void SetSampleLoop(int sample, int newptr)
        {
            spcmem[sample * 4 + 2] = (byte)(newptr & 0xFF);
            spcmem[sample * 4 + 3] = (byte)(newptr >> 8);
        }

        public bool InsertSample(int sample, byte[] brrdata)
        {
            // A sample exactly as large as the free space still fits.
            if (brrdata.Length <= freespace)
            {
                // The sample goes at the first free address, and start and loop both point to it.
                Array.Copy(brrdata, 0, spcmem, 0x8000 - freespace, brrdata.Length);
                SetSampleStart(sample, 0x10000 - freespace);
                SetSampleLoop(sample, 0x10000 - freespace);
                freespace -= brrdata.Length;
                return true;
            }
            MessageBox.Show("Not enough free space" + "\nSample size: " + Convert.ToString(brrdata.Length, 16).ToUpper() + "h\nFree space: " + Convert.ToString(freespace, 16).ToUpper() + "h", "Can't add sample", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Performs no free-space check, so callers must compare against FreeSpace first; lpstart
        /// is an offset from the sample's start.
        /// </summary>
        public void InsertSampleLP(int sample, byte[] brrdata, int lpstart)
        {
            Array.Copy(brrdata, 0, spcmem, 0x8000 - freespace, brrdata.Length);
            SetSampleStart(sample, 0x10000 - freespace);
            SetSampleLoop(sample, 0x10000 - freespace + lpstart);
            freespace -= brrdata.Length;
        }

        public void SaveBank(int bank, ref byte[] file)
        {
            Array.Copy(spcmem, 0, file, bank * 0x8000 + RATSsize + headersize, datasize);
            Array.Copy(BitConverter.GetBytes(freespace), 0, file, bank * 0x8000 + RATSsize + headersize + datasize + headertermsize, freesizesize);

            // The four bytes between the data and the counter are zeroed on every save.
            file[bank * 0x8000 + RATSsize + headersize + datasize] = 0;
            file[bank * 0x8000 + RATSsize + headersize + datasize + 1] = 0;
            file[bank * 0x8000 + RATSsize + headersize + datasize + 2] = 0;
            file[bank * 0x8000 + RATSsize + headersize + datasize + 3] = 0;
        }
    }
}
