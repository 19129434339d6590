/*
 * Edits a ROM image held as a byte array in 32 KB (8000h) banks, plus a 200h-byte bank table
 * stored 50 bytes past a hack offset in the same file. LoadHackData must run first: it fills the
 * table and records the offset that SaveLevelBanks writes it back to, so DeleteBank's table edits
 * reach the file only after a save. NewBank fills a bank with a tagged block or an imported bank,
 * and PatchROM writes jumps into fixed offsets and copies relocated embedded code.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace SMWS
{
    class Hack
    {
        private int hackptr;
        private int hackoffset;
        /// <summary>
        /// origfreespace is written into the last two bytes of each new bank; idlength is the
        /// distance from the hack offset to the bank table.
        /// </summary>
        const int origfreespace = 0xFDA, idlength = 50;
        byte[] levelbanks = new byte[0x200];

        public int HackPointer
        {
            set { hackptr = value; }
        }

        public byte[] LevelBanks
        {
            get { return levelbanks; }
            // SaveLevelBanks copies the array's full length, so a replacement of another size
            // changes how many bytes are written.
            set { levelbanks = value; }
        }
       
        public void LoadHackData(byte[] file, int hackoffsetin)
        {
            Array.Copy(file, hackoffsetin + idlength, levelbanks, 0, levelbanks.Length);
            hackoffset = hackoffsetin;
        }

        public bool NewBank(int bank, byte[] file, bool isimported)
        {
            if (bank <= 0x0F)
            {
                System.Windows.Forms.MessageBox.Show("Requested bank is not within free space\nBanks 00h-0Fh are within the original 512kb for SMW", "Can't add new bank", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // A bank spans bank*8000h to (bank+1)*8000h, so bank 10h needs a file of at least
            // 88000h bytes.
            if ((bank + 1) * 0x8000 > file.Length)
            {
                System.Windows.Forms.MessageBox.Show("Requested bank lies outside of ROM size\nStart address: " + Convert.ToString(bank * 0x8000, 16).ToUpper() + "h\nROM size: " + Convert.ToString(file.Length, 16).ToUpper() + "h", "Can't add new bank", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            if (isimported)
            {
                // An imported bank is written as is, with no tag check or tag creation; a null
                // result leaves the file unchanged and returns false.
                byte[] newbank = SampleIO.InputSampleBank();
                if (newbank != null)
                {
                    Array.Copy(newbank, 0, file, bank * 0x8000, 0x8000);
                    return true;
                }
                return false;
            }
            byte[] banktemp = new byte[0x8000];
            Array.Copy(file, bank * 0x8000, banktemp, 0, 0x8000);
            int index = General.StringSearch("STAR", banktemp);
            if (index != -1)
            {
                System.Windows.Forms.MessageBox.Show("RATS tag exists within requested bank\nOffset: " + Convert.ToString(bank * 0x8000 + index, 16).ToUpper() + "h", "Can't add new bank", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            Array.Clear(banktemp, 0, banktemp.Length);
            // The bank is laid out as an 8-byte tag, sample data at 8h-7FF9h, zeros, then
            // origfreespace (0FDAh) little-endian in the last two bytes.
            // CheckBankExistance looks for this exact tag.
            CreateRATS(0, 0x7FF4, ref banktemp);
            Array.Copy(Properties.Resources.smwsampleoriginal, 0, banktemp, 0x8, 0x7FF2);
            banktemp[0x7FFE] = (byte)(origfreespace & 0xFF);
            banktemp[0x7FFF] = (byte)(origfreespace >> 8);
            Array.Copy(banktemp, 0, file, bank * 0x8000, 0x8000);
            return true;
        }

        void CreateRATS(int offset, int size, ref byte[] data)
        {
            byte[] ratsstr;
            ASCIIEncoding encoding = new ASCIIEncoding();

            ratsstr = encoding.GetBytes("STAR");
            Array.Copy(ratsstr, 0, data, offset, ratsstr.Length);
            // The size and then its bitwise complement follow in little-endian, 16 bits each; for
            // 7FF4h the bytes are F4 7F 0B 80.
            data[offset + 0x4] = (byte)(size & 0x00FF);
            data[offset + 0x5] = (byte)((size & 0xFF00) >> 8);
            data[offset + 0x6] = (byte)((~size & 0x00FF));
            data[offset + 0x7] = (byte)((~size & 0xFF00) >> 8);
        }

        public bool CheckBankExistance(int bank, byte[] data)
        {
            byte[] banktemp = new byte[0x8000];
            Array.Copy(data, bank*0x8000, banktemp, 0, 0x8000);
            int index = General.StringSearch("STAR", banktemp);
            // The tag must start at the bank's first byte, and the four bytes checked next are the
            // ones CreateRATS writes for size 7FF4h.
            if (index != 0)
                return false;
            if (banktemp[0x4] != 0xF4 || banktemp[0x5] != 0x7F || banktemp[0x6] != 0x0B || banktemp[0x7] != 0x80)
                return false;
            return true;
        }

        public void SaveLevelBanks(ref byte[] file)
        {
            Array.Copy(levelbanks, 0, file, hackoffset + idlength, levelbanks.Length);
        }

        public void DeleteBank(int bank, ref byte[] filetemp)
        {
            // Only the ROM copy is cleared here; the table change below persists only through
            // SaveLevelBanks.
            Array.Clear(filetemp, bank * 0x8000, 0x8000);
            // Every level that used the deleted bank falls back to bank F.
            for (int i = 0; i < levelbanks.Length; i++)
                if (levelbanks[i] == bank)
                    levelbanks[i] = 0x0F;
        }

        public void PatchROM(int inputoffset, ref byte[] file)
        {
            int[]ptrs = new int[] {598,632,693,700,758};
            int hijackptr = PC2LoROM(inputoffset);

            file[0x2D8E6]=0x22;
            // The target hijackptr+570 is split into low, middle and bank bytes, low byte first.
            file[0x2D8E7]=(byte)((hijackptr+570)%0x100);
            file[0x2D8E8]=(byte)(((hijackptr+570)&0xFF00)/0x100);
            file[0x2D8E9]=(byte)((hijackptr+570)/0x10000);
            file[0x2D8EA]=0xEA;

            file[0x20B9]=0x22;
            file[0x20BA]=(byte)((hijackptr+718)%0x100);
            file[0x20BB]=(byte)(((hijackptr+718)&0xFF00)/0x100);
            file[0x20BC]=(byte)((hijackptr+718)/0x10000);

            file[0x2855F]=0x80;

            byte[] embeddata = Properties.Resources.hack;
            // Each listed offset in the embedded code holds a 24-bit value relative to the code's
            // start; adding hijackptr makes it absolute. Only three bytes are written back, so the
            // fourth byte read by ToInt32 stays unchanged.
            for (int i = 0; i < ptrs.Length; i++)
            {
                int read = BitConverter.ToInt32(embeddata, ptrs[i]);
                read += hijackptr;
                Array.Copy(BitConverter.GetBytes(read), 0, embeddata, ptrs[i], 3);
            }

            Array.Copy(embeddata,0,file,inputoffset,embeddata.Length);
        }

        int PC2LoROM(int pcadd)
        {
            // Each 64 KB of PC space is two 32 KB banks, so the bank number doubles and the offset
            // is moved into the bank's upper half. Example: 88000h becomes 108000h, then +10000h
            // gives 118000h; 80000h becomes 100000h, then +8000h gives 108000h.
            pcadd = ((pcadd / 0x10000) * 2 * 0x10000) + (pcadd & 0xFFFF);
            if ((pcadd & 0xFFFF) >= 0x8000)
                pcadd += 0x10000;
            else
                pcadd += 0x8000;

            return ((pcadd / 0x10000) * 0x10000) + (pcadd & 0xFFFF);
        } 
    }
}
