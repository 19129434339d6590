/*
 * Checks the refusals and limits that the window's jobs rest on, mostly by the exact messages
 * collected in order, and then by checking that nothing changed afterwards. Most tests open a ROM
 * through JobTests' helpers and drive the window's controls.
 * PatchRelocatesItsHijacksAndPointersToTheLoRomAddress and
 * SampleMayFillTheFreeSpaceExactlyButNoMore instead call Hack and SPC directly on a headerless
 * 100000h byte array, with no window.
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
    /// The rules and refusals that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// The answer that installs the patch at 80000h, given to JobTests.Open when a test needs
        /// an installed ROM.
        /// </summary>
        static readonly Action<Form> Install = Ui.Fill("InputOK", "InputAddrText=80000");

        [Fact]
        public void OpenRefusesRomsWithoutHeaderOrExpansionAndAnUnchosenAddress()
        {
            Ui.Run(ui =>
            {
                // 100000h bytes with no extra 200h are refused for lacking a header, and 80200h, a
                // header plus 80000h, is refused as unexpanded.
                Main main = JobTests.Open(ui, Ui.TempFile("plain.smc", new byte[0x100000]));
                ui.Click(main, "FileOpen", Ui.File(Ui.TempFile("small.smc", new byte[0x80200])));
                // Hex zz and then 7FFFF, one below 80000h, are each refused; the form is then
                // closed with no install, so save and new bank stay disabled.
                ui.Click(main, "FileOpen", Ui.File(JobTests.NewRom()), form =>
                {
                    Ui.Fill("InputOK", "InputAddrText=zz")(form);
                    Ui.Fill("InputOK", "InputAddrText=7FFFF")(form);
                    form.Close();
                });

                Assert.Equal(new[]
                {
                    "Can't open ROM: ROM does not seem to have header",
                    "Can't open ROM: ROM has not been expanded (4MBit)",
                    "Unacceptable address: Invalid hex input",
                    "Can't install here: Only addresses 80000h onwards are valid.  Can't use non-expansion area.",
                }, ui.Messages);
                Assert.False(Ui.Get<ToolStripItem>(main, "FileSave").Enabled);
                Assert.False(Ui.Get<Control>(main, "NewBankButton").Enabled);
            });
        }

        [Fact]
        public void BanksNeedTheirTagAndNewOnesAFreeSliceInsideTheRom()
        {
            Ui.Run(ui =>
            {
                byte[] rom = new byte[0x20 * 0x8000 + 0x200];
                // File offsets include the 200h header: STAR sits at 97FFCh, the last four bytes
                // of bank 12, and tags head bank 13 at 98000h and bank 14 at A0000h.
                Encoding.ASCII.GetBytes("STAR").CopyTo(rom, 0x200 + 0x97FFC);
                new byte[] { 0x53, 0x54, 0x41, 0x52, 0xF4, 0x7F, 0x0B, 0x80 }.CopyTo(rom, 0x200 + 0x98000);
                new byte[] { 0x53, 0x54, 0x41, 0x52, 0xF3, 0x7F, 0x0C, 0x80 }.CopyTo(rom, 0x200 + 0xA0000);
                Main main = JobTests.Open(ui, Ui.TempFile("game.smc", rom), Install);
                ComboBox banks = Ui.Get<ComboBox>(main, "AvailableBankCombo");
                // Bank 13's tag matches the one NewBank writes in AddBankListsItWithEmptySlots and
                // is listed; bank 14's, with 7FF3h and 800Ch in its place, is not.
                Assert.Equal(new[] { "Bank F (Default)", "Bank 13" }, banks.Items.Cast<string>());

                // Each attempt is refused in turn: zz is not hex, F and 13 are taken, 5 lies in
                // banks 0 to F, 20 starts at 20h times 8000h, 100000h, the ROM's size, and 12 and
                // 14 hold a STAR tag.
                foreach (string bank in new[] { "zz", "F", "13", "5", "20", "12", "14" })
                {
                    Ui.Set(main, "NewBankText", bank);
                    ui.Click(main, "NewBankButton");
                }
                Ui.Set(main, "NewBankText", "15");
                // A 100h-byte bank file is refused for not being 8000h bytes, and opening it
                // afterwards with FileShare.None fails if the import still holds it open.
                string shortbank = Ui.TempFile("short.bnk", new byte[0x100]);
                ui.Click(main, "ImportBankButton", Ui.File(shortbank));
                new FileStream(shortbank, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();

                Assert.Equal(new[]
                {
                    "Input Error: Invalid characters in text box",
                    "Can't add new bank: Bank has already been allocated for samples",
                    "Can't add new bank: Bank has already been allocated for samples",
                    "Can't add new bank: Requested bank is not within free space\nBanks 00h-0Fh are within the original 512kb for SMW",
                    "Can't add new bank: Requested bank lies outside of ROM size\nStart address: 100000h\nROM size: 100000h",
                    "Can't add new bank: RATS tag exists within requested bank\nOffset: 97FFCh",
                    "Can't add new bank: RATS tag exists within requested bank\nOffset: A0000h",
                    "Can't import: Invalid size, banks are always 32kb / 8000h bytes in size",
                }, ui.Messages);
                // Only bank F and bank 13 remain after all eight refusals.
                Assert.Equal(2, banks.Items.Count);
            });
        }

        [Fact]
        public void PatchRelocatesItsHijacksAndPointersToTheLoRomAddress()
        {
            byte[] rom = new byte[0x100000];
            // The array has no header, so 800C5h is an offset into it with nothing added.
            new Hack().PatchROM(0x800C5, ref rom);

            // 800C5h is 1080C5h in LoROM; its routines are at 1082FFh and 108393h.
            Assert.Equal(new byte[] { 0x22, 0xFF, 0x82, 0x10, 0xEA }, JobTests.Slice(rom, 0x2D8E6, 5));
            Assert.Equal(new byte[] { 0x22, 0x93, 0x83, 0x10 }, JobTests.Slice(rom, 0x20B9, 4));
            Assert.Equal(0x80, rom[0x2855F]);
            byte[] patch = Properties.Resources.hack;
            // The 32-bit values at these patch offsets gain 1080C5h when placed, and only the low
            // 24 bits are compared.
            foreach (int pointer in new[] { 598, 632, 693, 700, 758 })
                Assert.Equal(BitConverter.ToInt32(patch, pointer) + 0x1080C5, BitConverter.ToInt32(rom, 0x800C5 + pointer) & 0xFFFFFF);
            // A byte away from those pointers is copied unchanged.
            Assert.Equal(patch[100], rom[0x800C5 + 100]);
        }

        [Fact]
        public void SampleMayFillTheFreeSpaceExactlyButNoMore()
        {
            Ui.Run(ui =>
            {
                byte[] rom = new byte[0x20 * 0x8000];
                Assert.True(new Hack().NewBank(0x11, rom, false));
                SPC spc = new SPC(0x11, rom);

                // FDAh is all the free space of an empty bank, so slot 5 takes it exactly and not
                // even one 9-byte block fits after it.
                Assert.True(spc.InsertSample(5, new byte[0xFDA]));
                Assert.False(spc.InsertSample(6, new byte[9]));

                Assert.Equal(0, spc.FreeSpace);
                Assert.Equal(0xFDA, spc.GetSampleSize(5));
                // The refused slot keeps start 0.
                Assert.Equal(0, spc.GetSampleStart(6));
                Assert.Equal(new[] { "Can't add sample: Not enough free space\nSample size: 9h\nFree space: 0h" }, ui.Messages);
            });
        }

        [Fact]
        public void PlayRefusesPitchesOutsideOneTo3FFF()
        {
            Ui.Run(ui =>
            {
                Main main = JobTests.WithBank(ui, JobTests.NewRom());
                ui.Click(main, "SampleSPCButton", Ui.File(JobTests.Spc()), Ui.Fill("InsertButton"));
                // zz is not hex, 0 is refused on its own, and 4000h is one past the 3FFFh limit.
                foreach (string pitch in new[] { "zz", "0", "4000" })
                {
                    Ui.Set(main, "PlayPitchText", pitch);
                    ui.Click(main, "PlayButton");
                }

                Assert.Equal(new[]
                {
                    "Can't play sample: Invalid pitch input",
                    "Can't play sample: Pitch can't be zero",
                    "Can't play sample: Pitch must be within 0-3FFFh",
                }, ui.Messages);
            });
        }

        [Fact]
        public void SpcBrowserOffersTheInsertThatFitsEachEntryAndRefusesOtherFiles()
        {
            Ui.Run(ui =>
            {
                Main main = JobTests.WithBank(ui, JobTests.NewRom());
                string[] seen = new string[3];
                ui.Click(main, "SampleSPCButton", Ui.File(JobTests.Spc()), form =>
                {
                    // Selects each directory entry in turn and records its size label and the
                    // three button states: entry 0 can go in plain, entry 1 only looped, and entry
                    // 2, whose loop lies before its start, not at all.
                    for (int i = 0; i < 3; i++)
                    {
                        Ui.Set(form, "SampleCombo", i.ToString());
                        seen[i] = Ui.Text(form, "SampleSizeLabel") + " " + Ui.Get<Button>(form, "InsertButton").Enabled + " " + Ui.Get<Button>(form, "InsertLoopedButton").Enabled + " " + Ui.Get<Button>(form, "PlayButton").Enabled;
                    }
                    form.Close();
                });
                // A zero-filled file of the right size lacks the header text and is refused,
                // leaving slot 0 unused.
                ui.Click(main, "SampleSPCButton", Ui.File(Ui.TempFile("song.spc", new byte[0x10200])));

                Assert.Equal(new[] { "12h True False True", "12h False True True", "Invalid False False False" }, seen);
                Assert.Equal(new[] { "Can't open: This isn't a valid .spc file" }, ui.Messages);
                Assert.Equal("0: Unused", Ui.Text(main, "SampleCombo"));
            });
        }

        [Fact]
        public void LoopedInsertRefusesBadInputAndSamplesThatDoNotFit()
        {
            Ui.Run(ui =>
            {
                Main main = JobTests.WithBank(ui, JobTests.NewRom());
                File.Delete(Path.Combine(Application.StartupPath, "temp.brr"));
                // A null file answer adds no message; the list below starts with the next attempt.
                ui.Click(main, "SampleInsertLPButton", Ui.File(null));
                // 7300 samples take 457 blocks, 4113 or 1011h bytes, already over FDAh before any
                // loop padding.
                ui.Click(main, "SampleInsertLPButton", Ui.File(JobTests.Wav(7300)));
                // 7200 samples take 450 blocks, FD2h bytes; only a loop on a block boundary fits.
                ui.Click(main, "SampleInsertLPButton", Ui.File(JobTests.Wav(7200)), form =>
                {
                    Ui.Fill("InsertButton", "LoopText=x")(form);
                    // Loop 20 pads 12 samples, so 7212 samples take 451 blocks, FDBh bytes, one
                    // past FDAh.
                    Ui.Fill("InsertButton", "LoopText=20")(form);
                    Ui.Fill("InsertButton", "RangeCheck=True", "RangeText=y")(form);
                    // The block boundaries nearest 20 are 16 and 32, both more than 2 away, so no
                    // start in the range fits.
                    Ui.Fill("InsertButton", "RangeText=2")(form);
                    form.Close();
                });

                Assert.Equal(new[]
                {
                    "Can't insert looped sample: Unlooped size does not fit into current freespace, looping can only increase input size\nSample size: 1011h\nFree space: FDAh",
                    "Can't insert: Invalid characters in input",
                    "Can't insert: Looped sample too large\nSize: FDBh\nFree space: FDAh",
                    "Can't insert: Invalid characters in range",
                    "Can't insert: Smallest loop in range was still too large",
                }, ui.Messages);
                // None of the refusals left a sample in slot 0.
                Assert.Equal("0: Unused", Ui.Text(main, "SampleCombo"));
            });
        }
    }
}
