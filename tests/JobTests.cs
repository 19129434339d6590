/*
 * Exercises the main window end to end, driving each job through the window's controls and
 * checking labels, combo text and the ROM bytes. Most tests open a blank headered ROM, install the
 * patch at 80000h and add bank 11 before the job runs. Helpers build the inputs: NewRom the ROM,
 * Wav a sine-wave WAV and Spc a song file with three directory entries. Storage reads the window's
 * ROM bytes without the 200h header, so a saved file holds the same data 200h further on, as the
 * save test shows. Most tests end by checking the collected messages, usually that there are none.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace SMWS.Tests
{
    /// <summary>
    /// One test a job of the main window, driven through its own menus, buttons and dialogs.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// An expanded, headered ROM of 20h banks with nothing in it.
        /// </summary>
        internal static string NewRom()
        {
            // 20h banks of 8000h bytes make 100000h, and the extra 200h is the header; RuleTests
            // shows a bare 100000h file refused for lacking a header and an 80200h one refused as
            // not expanded.
            return Ui.TempFile("game.smc", new byte[0x20 * 0x8000 + 0x200]);
        }

        internal static Main Open(Ui ui, string rom, params Action<Form>[] answers)
        {
            Main main = new Main();
            main.Show();
            // The ROM path takes the first slot of the answer array, ahead of the caller's
            // answers, which keep their order after it.
            Action<Form>[] all = new Action<Form>[answers.Length + 1];
            all[0] = Ui.File(rom);
            answers.CopyTo(all, 1);
            ui.Click(main, "FileOpen", all);
            return main;
        }

        /// <summary>
        /// Opens a new ROM, installs the patch at 80000h and adds bank 11, which level 105 then uses.
        /// </summary>
        internal static Main WithBank(Ui ui, string rom)
        {
            Main main = Open(ui, rom, Ui.Fill("InputOK", "InputAddrText=80000"));
            Ui.Set(main, "NewBankText", "11");
            ui.Click(main, "NewBankButton");
            return main;
        }

        /// <summary>
        /// These bytes carry no header: the patch's STAR is found here at 80000h, but in the saved
        /// file the level table is read 200h past its offset here.
        /// </summary>
        internal static byte[] Storage(Main main)
        {
            return Ui.Get<FileROM>(main, "fROM").FileStorage;
        }

        /// <summary>
        /// A 16-bit mono WAV of a sine wave.
        /// </summary>
        internal static string Wav(int samples)
        {
            // The 44-byte header declares 16-bit mono PCM at 32000 Hz; the byte rate 64000 is
            // 32000 times the 2-byte block align, and the RIFF size is 36 plus the data bytes.
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(Encoding.ASCII.GetBytes("RIFF"));
            bw.Write(36 + samples * 2);
            bw.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            bw.Write(16);
            bw.Write((short)1);
            bw.Write((short)1);
            bw.Write(32000);
            bw.Write(64000);
            bw.Write((short)2);
            bw.Write((short)16);
            bw.Write(Encoding.ASCII.GetBytes("data"));
            bw.Write(samples * 2);
            // Each sample is 12000 times sin(i·π/25), a sine with a period of 50 samples that
            // stays well inside the range of a short.
            for (int i = 0; i < samples; i++)
                bw.Write((short)(12000 * Math.Sin(i * Math.PI / 25)));
            return Ui.TempFile("sound.wav", ms.ToArray());
        }

        /// <summary>
        /// An .spc file whose directory (page 2) has entry 0, a plain sample of two blocks at 1000h,
        /// entry 1, a looped one at 1100h with its loop on the second block, and entry 2, whose
        /// loop lies before its start.
        /// </summary>
        internal static string Spc()
        {
            // 10200h bytes hold a 100h header, 10000h bytes of RAM from 100h and a last 100h from
            // 10100h, so RAM address a sits at file offset 100h + a.
            byte[] f = new byte[0x10200];
            Encoding.ASCII.GetBytes("SNES-SPC700 Sound File Data").CopyTo(f, 0);
            // Byte 1015Dh sets the directory page to 2, so the entries begin at RAM 200h, which is
            // file offset 300h.
            f[0x1015D] = 0x02;
            // Pairs of start and loop address: 1000h/1000h, 1100h/1109h and 2000h/1000h, the last
            // with its loop below its start.
            int[] entries = { 0x1000, 0x1000, 0x1100, 0x1109, 0x2000, 0x1000 };
            for (int i = 0; i < entries.Length; i++)
                BitConverter.GetBytes((ushort)entries[i]).CopyTo(f, 0x100 + 0x200 + i * 2);
            // The header bytes use the layout that the snesbrr stub's Encode writes: shift in the
            // high nibble, filter in bits 2 and 3, bit 1 loop, bit 0 end. B0h is shift Bh with no
            // flags, and B1h, 9 bytes on, ends entry 0 after two blocks, 12h bytes.
            f[0x100 + 0x1000] = 0xB0;
            f[0x100 + 0x1001] = 0x17;
            f[0x100 + 0x1009] = 0xB1;
            // B2h sets the loop bit on entry 1's first block and B3h sets loop and end on its
            // second, at 1109h, where the directory puts its loop; entry 2's bytes at 2000h stay
            // zero.
            f[0x100 + 0x1100] = 0xB2;
            f[0x100 + 0x1109] = 0xB3;
            return Ui.TempFile("song.spc", f);
        }

        [Fact]
        public void OpenInstallsThePatchAndShowsTheLevelTable()
        {
            // Before any ROM is open, the save item and the level combo are both disabled.
            Ui.Run(ui =>
            {
                Main main = new Main();
                main.Show();
                Assert.False(Ui.Get<ToolStripItem>(main, "FileSave").Enabled);
                Assert.False(Ui.Get<Control>(main, "LevelBankCombo").Enabled);

                ui.Click(main, "FileOpen", Ui.File(NewRom()), Ui.Fill("InputOK", "InputAddrText=80000"));

                Assert.Equal("Level 105 Bank F (Default)", Ui.Text(main, "LevelBankCombo"));
                Assert.Equal("Bank F (Default)", Ui.Text(main, "AvailableBankCombo"));
                Assert.True(Ui.Get<Control>(main, "NewBankButton").Enabled);
                Assert.False(Ui.Get<Control>(main, "SampleInsertButton").Enabled);
                byte[] rom = Storage(main);
                // The STAR tag lands on the install address itself, 80000h, which is 108000h in
                // LoROM; the JSL target 10823Ah is 23Ah past it, the same offset that 1082FFh is
                // past 1080C5h in RuleTests.
                Assert.Equal("STAR", Encoding.ASCII.GetString(rom, 0x80000, 4));
                // JSL 10823Ah, the first routine of the patch installed at 108000h.
                Assert.Equal(new byte[] { 0x22, 0x3A, 0x82, 0x10, 0xEA }, Slice(rom, 0x2D8E6, 5));
                Assert.Empty(ui.Messages);
            });
        }

        [Fact]
        public void AddBankListsItWithEmptySlots()
        {
            Ui.Run(ui =>
            {
                Main main = WithBank(ui, NewRom());

                Assert.Equal("Bank 11", Ui.Text(main, "AvailableBankCombo"));
                Assert.Equal("Bank 11", Ui.Text(main, "BankEditCombo"));
                Assert.Equal("Level 105 Bank 11", Ui.Text(main, "LevelBankCombo"));
                ComboBox samples = Ui.Get<ComboBox>(main, "SampleCombo");
                // Bank 11 offers 64 sample slots, each listed as its number followed by Unused.
                Assert.Equal(64, samples.Items.Count);
                Assert.All(samples.Items.Cast<string>(), s => Assert.EndsWith(": Unused", s));
                // FDAh is the free space of an empty bank; later tests subtract their samples from
                // it, such as 12h leaving FC8h.
                Assert.Equal("FDAh", Ui.Text(main, "FreeSpaceLabel"));
                // The new bank's tag sits at 88000h, 11h times 8000h: STAR followed by the words
                // 7FF4h and 800Bh, which sum to FFFFh, then 7FEEh and 8000h.
                Assert.Equal(new byte[] { 0x53, 0x54, 0x41, 0x52, 0xF4, 0x7F, 0x0B, 0x80, 0xEE, 0x7F, 0x00, 0x80 }, Slice(Storage(main), 0x88000, 12));
                Assert.Empty(ui.Messages);
            });
        }

        [Fact]
        public void FileSaveKeepsLevelTableAndSavedBankAndReopensWithoutAsking()
        {
            Ui.Run(ui =>
            {
                string rom = NewRom();
                Main main = WithBank(ui, rom);
                // The combo index is the level number read as hex, 262 being 106h and 261 being
                // 105h; AvailableBankCombo index 1 is bank 11, after bank F at index 0, so level
                // 106 gets bank 11.
                Ui.Set(main, "LevelBankCombo", "262");
                Ui.Set(main, "AvailableBankCombo", "1");
                // Entry 0 of the song file, a plain 12h-byte sample, goes into slot 0 before the
                // bank and then the ROM are saved.
                ui.Click(main, "SampleSPCButton", Ui.File(Spc()), Ui.Fill("InsertButton"));
                ui.Click(main, "BankSaveButton");
                ui.Click(main, "FileSave");

                byte[] file = Ui.Read(rom);
                Assert.Equal(0x20 * 0x8000 + 0x200, file.Length);
                // A file offset, so 200h is added for the header; the byte 106h past the table
                // base belongs to level 106h and holds bank 11h.
                Assert.Equal(0x11, file[0x200 + 0x80008 + 50 + 0x106]);
                // The ROM opened in between leaves a bank list without bank 11.
                ui.Click(main, "FileOpen", Ui.File(NewRom()), Ui.Fill("InputOK", "InputAddrText=80000"));
                ui.Click(main, "FileOpen", Ui.File(rom));

                Assert.Equal("Level 105 Bank 11", Ui.Text(main, "LevelBankCombo"));
                Assert.Equal("Bank 11", Ui.Text(main, "AvailableBankCombo"));
                Assert.False(Ui.Get<Control>(main, "SampleInsertButton").Enabled);
                Assert.True(Ui.Get<Control>(main, "SampleDeleteButton").Enabled);
                Ui.Set(main, "LevelBankCombo", "262");
                Assert.Equal("Level 106 Bank 11", Ui.Text(main, "LevelBankCombo"));
                Assert.Equal("0: Used", Ui.Text(main, "SampleCombo"));
                // FDAh less the 12h sample inserted before saving.
                Assert.Equal("FC8h", Ui.Text(main, "FreeSpaceLabel"));

                // A level table that names a bank the ROM no longer holds opens with bank F to edit.
                byte[] untagged = Ui.Read(rom);
                // Clears the 8 tag bytes of bank 11, at 88000h in storage and 200h further on in
                // the file.
                Array.Clear(untagged, 0x200 + 0x88000, 8);
                ui.Click(main, "FileOpen", Ui.File(Ui.TempFile("untagged.smc", untagged)));
                Assert.Equal("", Ui.Text(main, "AvailableBankCombo"));
                Assert.Equal("Bank F (Default)", Ui.Text(main, "BankEditCombo"));
                Assert.Empty(ui.Messages);
            });
        }

        [Fact]
        public void ExportedBankImportsUnderAnotherNumber()
        {
            Ui.Run(ui =>
            {
                Main main = WithBank(ui, NewRom());
                ui.Click(main, "SampleSPCButton", Ui.File(Spc()), Ui.Fill("InsertButton"));
                ui.Click(main, "BankSaveButton");
                string bank = Ui.TempFile("bank.bnk", null);
                ui.Click(main, "ExportBankButton", Ui.File(bank));
                // The exported file is exactly the 8000h bytes of bank 11 from 88000h.
                Assert.Equal(Slice(Storage(main), 0x88000, 0x8000), File.ReadAllBytes(bank));

                Ui.Set(main, "NewBankText", "12");
                // Bank 12h starts at 90000h, 12h times 8000h, and afterwards holds a byte-for-byte
                // copy, so slot 0 reads Used as in bank 11.
                ui.Click(main, "ImportBankButton", Ui.File(bank));

                Assert.Equal("Bank 12", Ui.Text(main, "BankEditCombo"));
                Assert.Equal("0: Used", Ui.Text(main, "SampleCombo"));
                Assert.Equal(Slice(Storage(main), 0x88000, 0x8000), Slice(Storage(main), 0x90000, 0x8000));
                // The program no longer holds the bank file open.
                new FileStream(bank, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                Assert.Empty(ui.Messages);
            });
        }

        [Fact]
        public void DeleteBankSendsEveryLevelThatUsedItBackToF()
        {
            Ui.Run(ui =>
            {
                Main main = WithBank(ui, NewRom());
                // Level 106 gets bank 11 and level 105 already has it from WithBank, so the delete
                // has two levels to send back to F.
                Ui.Set(main, "LevelBankCombo", "262");
                Ui.Set(main, "AvailableBankCombo", "1");
                Ui.Set(main, "LevelBankCombo", "261");

                ui.Click(main, "BankDeleteButton");

                Assert.Equal("Bank F (Default)", Ui.Text(main, "BankEditCombo"));
                Assert.Single(Ui.Get<ComboBox>(main, "AvailableBankCombo").Items);
                Assert.Equal("Level 105 Bank F (Default)", Ui.Text(main, "LevelBankCombo"));
                Ui.Set(main, "LevelBankCombo", "262");
                Assert.Equal("Level 106 Bank F (Default)", Ui.Text(main, "LevelBankCombo"));
                // All 8000h bytes of the bank at 88000h, its tag included, end up zero.
                Assert.Equal(new byte[0x8000], Slice(Storage(main), 0x88000, 0x8000));
                Assert.Empty(ui.Messages);
            });
        }

        [Fact]
        public void InsertFromSpcThenDeleteMovesTheNextSampleDown()
        {
            Ui.Run(ui =>
            {
                Main main = WithBank(ui, NewRom());
                ui.Click(main, "SampleSPCButton", Ui.File(Spc()), Ui.Fill("InsertButton"));
                Assert.Equal("0: Used", Ui.Text(main, "SampleCombo"));
                // In an empty bank the first sample starts at F026h, and entry 0 of the song file
                // is two 9-byte blocks.
                Assert.Equal("F026h", Ui.Text(main, "SampleStartLabel"));
                Assert.Equal("12h", Ui.Text(main, "SampleSizeLabel"));
                Ui.Set(main, "SampleCombo", "1");
                // Entry 1, the looped one, goes into slot 1, chosen in the browser by its own
                // SampleCombo.
                ui.Click(main, "SampleSPCButton", Ui.File(Spc()), Ui.Fill("InsertLoopedButton", "SampleCombo=1"));
                // F038h is F026h plus the 12h of slot 0; the loop at F041h is one 9-byte block in,
                // as 1109h is to 1100h in the directory.
                Assert.Equal("F038h", Ui.Text(main, "SampleStartLabel"));
                Assert.Equal("F041h", Ui.Text(main, "SampleLoopLabel"));

                Ui.Set(main, "SampleCombo", "0");
                ui.Click(main, "SampleDeleteButton");

                // Deleting slot 0 moves slot 1's sample down to F026h with its loop still one
                // block in, at F02Fh, and the bank then uses only those 12h bytes.
                Assert.Equal("0: Unused", Ui.Text(main, "SampleCombo"));
                Ui.Set(main, "SampleCombo", "1");
                Assert.Equal("F026h", Ui.Text(main, "SampleStartLabel"));
                Assert.Equal("F02Fh", Ui.Text(main, "SampleLoopLabel"));
                Assert.Equal("12h", Ui.Text(main, "SampleSizeLabel"));
                Assert.Equal("FC8h", Ui.Text(main, "FreeSpaceLabel"));
                Assert.Empty(ui.Messages);
            });
        }

        [Fact]
        public void InsertConvertsAWav()
        {
            Ui.Run(ui =>
            {
                Main main = WithBank(ui, NewRom());
                ui.Click(main, "SampleInsertButton", Ui.File(Wav(1000)));

                Assert.Equal("0: Used", Ui.Text(main, "SampleCombo"));
                Assert.Equal("F026h", Ui.Text(main, "SampleStartLabel"));
                // 1000 samples take 63 blocks of 9 bytes.
                Assert.Equal("237h", Ui.Text(main, "SampleSizeLabel"));
                Assert.Equal("DA3h", Ui.Text(main, "FreeSpaceLabel"));
                Assert.Empty(ui.Messages);

                // A file the converter refuses inserts nothing, not the last sample it converted.
                Ui.Set(main, "SampleCombo", "1");
                // Its first four bytes are not RIFF, so the stub's ReadWav throws and the stub
                // exits with 1; slot 1 must stay unused and the free space unchanged.
                ui.Click(main, "SampleInsertButton", Ui.File(Ui.TempFile("text.wav", Encoding.ASCII.GetBytes("not a sound"))));
                Assert.Equal("1: Unused", Ui.Text(main, "SampleCombo"));
                Assert.Equal("DA3h", Ui.Text(main, "FreeSpaceLabel"));
                Assert.Equal(new[] { "Can't convert sample: snesbrr couldn't convert this file, is it a valid .wav?" }, ui.Messages);
            });
        }

        [Fact]
        public void InsertLoopedPutsTheLoopOnTheRoundedUpBlock()
        {
            Ui.Run(ui =>
            {
                Main main = WithBank(ui, NewRom());
                string length = null;
                // The loop form's SizeLabel is read before the form is filled; it counts the WAV's
                // 1008 samples.
                ui.Click(main, "SampleInsertLPButton", Ui.File(Wav(1008)), form =>
                {
                    length = Ui.Text(form, "SizeLabel");
                    Ui.Fill("InsertButton", "LoopText=20")(form);
                });

                Assert.Equal("1008 samples long", length);
                Assert.Equal("F026h", Ui.Text(main, "SampleStartLabel"));
                // Loop start 20 rounds up to block 2, 18 bytes or 12h past F026h.
                Assert.Equal("F038h", Ui.Text(main, "SampleLoopLabel"));
                // 12 samples of silence in front give 1020 samples, 64 blocks.
                Assert.Equal("240h", Ui.Text(main, "SampleSizeLabel"));
                Assert.Empty(ui.Messages);
            });
        }

        [Fact]
        public void InsertLoopedWithRangeTakesTheStartThatGivesTheSmallestSample()
        {
            Ui.Run(ui =>
            {
                Main main = WithBank(ui, NewRom());
                // Loop 32 is a multiple of 16, so no silence is padded in front and 1008 samples
                // fill 63 blocks exactly, 237h bytes; a start of 33 would pad 15 samples and need
                // 64 blocks.
                ui.Click(main, "SampleInsertLPButton", Ui.File(Wav(1008)), Ui.Fill("InsertButton", "LoopText=32", "RangeCheck=True", "RangeText=2"));

                Assert.Equal(new[] { "Success: Smallest offset in range: 32" }, ui.Messages);
                // Block 2 again, 32 divided by 16.
                Assert.Equal("F038h", Ui.Text(main, "SampleLoopLabel"));
                Assert.Equal("237h", Ui.Text(main, "SampleSizeLabel"));
            });
        }

        [Fact]
        public void PlayDecodesTheSampleAtItsPitch()
        {
            Ui.Run(ui =>
            {
                Main main = WithBank(ui, NewRom());
                ui.Click(main, "SampleInsertButton", Ui.File(Wav(1000)));
                string wav = Path.Combine(Application.StartupPath, "temp.wav");
                // The old temp.wav is deleted first, so the bytes read after the click can only
                // come from this play.
                File.Delete(wav);

                ui.Click(main, "PlayButton");

                byte[] played = File.ReadAllBytes(wav);
                // Offset 24 of the WAV header is the rate; the stub computes pitch times 32000
                // over 1000h, so 16000 means the play passed pitch 800h.
                Assert.Equal(16000, BitConverter.ToInt32(played, 24));
                // Offset 40 is the data size: decoding stops at the end flag of block 63, giving
                // 63 blocks of 16 two-byte samples, 2016 bytes.
                Assert.Equal(63 * 16 * 2, BitConverter.ToInt32(played, 40));
                Assert.Empty(ui.Messages);
            });
        }

        [Fact]
        public void AboutThenExit()
        {
            Ui.Run(ui =>
            {
                Main main = new Main();
                main.Show();
                // The About item adds exactly one message, and FileExit leaves the window
                // disposed.
                ui.Click(main, "aboutToolStripMenuItem");
                ui.Click(main, "FileExit");

                Assert.Equal(new[] { "SMWS 0.52: 2008 garvonex, thanks Helper Person for snesbrr" }, ui.Messages);
                Assert.True(main.IsDisposed);
            });
        }

        /// <summary>
        /// Copies length bytes from start into a new array, so that ranges of the ROM compare with
        /// Assert.Equal; Array.Copy throws if the range runs past the data.
        /// </summary>
        internal static byte[] Slice(byte[] data, int start, int length)
        {
            byte[] part = new byte[length];
            Array.Copy(data, start, part, 0, length);
            return part;
        }
    }
}
