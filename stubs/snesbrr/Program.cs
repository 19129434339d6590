// Replacement for the external converter snesbrr.exe, which can't be had here. It does the three
// jobs that SMWS asks of it: WAV to BRR (-e), WAV to looped BRR (-e -l start) and BRR to WAV at a
// pitch (-d -p hex). See the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SnesBrr
{
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                if (args.Length == 3 && args[1] == "-e")
                    File.WriteAllBytes(args[2], Encode(ReadWav(args[0]), -1));
                else if (args.Length == 5 && args[1] == "-e" && args[2] == "-l")
                    File.WriteAllBytes(args[4], Encode(ReadWav(args[0]), int.Parse(args[3])));
                else if (args.Length == 5 && args[1] == "-d" && args[2] == "-p")
                    WriteWav(args[4], Decode(File.ReadAllBytes(args[0])), Convert.ToInt32(args[3], 16) * 32000 / 0x1000);
                else
                {
                    Console.Error.WriteLine("usage: snesbrr in.wav -e [-l loopstart] out.brr | snesbrr in.brr -d -p pitch out.wav");
                    return 2;
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("snesbrr: " + e.Message);
                return 1;
            }
        }

        /// <summary>
        /// Reads a PCM WAV of 8 or 16 bits as 16-bit mono samples, mixing the channels down.
        /// </summary>
        static short[] ReadWav(string path)
        {
            using (BinaryReader br = new BinaryReader(File.OpenRead(path)))
            {
                string Id() => Encoding.ASCII.GetString(br.ReadBytes(4));
                bool riff = Id() == "RIFF";
                br.ReadInt32();
                if (!riff || Id() != "WAVE")
                    throw new InvalidDataException(path + " is not a WAV file");
                int channels = 0, bits = 0;
                while (true)
                {
                    string id = Id();
                    int size = br.ReadInt32();
                    byte[] chunk = br.ReadBytes(size + (size & 1));
                    if (id == "fmt ")
                    {
                        channels = BitConverter.ToInt16(chunk, 2);
                        bits = BitConverter.ToInt16(chunk, 14);
                        if (BitConverter.ToInt16(chunk, 0) != 1 || channels < 1 || channels > 2 || (bits != 8 && bits != 16))
                            throw new InvalidDataException(path + " is not 8- or 16-bit PCM, mono or stereo");
                    }
                    else if (id == "data")
                    {
                        if (channels == 0)
                            throw new InvalidDataException(path + " has no format chunk");
                        int width = bits / 8, count = size / (width * channels);
                        short[] samples = new short[count];
                        for (int i = 0; i < count; i++)
                        {
                            int sum = 0;
                            for (int c = 0; c < channels; c++)
                            {
                                int at = (i * channels + c) * width;
                                sum += bits == 8 ? (chunk[at] - 128) << 8 : BitConverter.ToInt16(chunk, at);
                            }
                            samples[i] = (short)(sum / channels);
                        }
                        return samples;
                    }
                }
            }
        }

        static void WriteWav(string path, short[] samples, int rate)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write("RIFF".ToCharArray());
            bw.Write(36 + samples.Length * 2);
            bw.Write("WAVEfmt ".ToCharArray());
            bw.Write(16);
            bw.Write((short)1);
            bw.Write((short)1);
            bw.Write(rate);
            bw.Write(rate * 2);
            bw.Write((short)2);
            bw.Write((short)16);
            bw.Write("data".ToCharArray());
            bw.Write(samples.Length * 2);
            foreach (short s in samples)
                bw.Write(s);
            File.WriteAllBytes(path, ms.ToArray());
        }

        /// <summary>
        /// One BRR sample from its nibble, the block's shift and filter and the two previous
        /// outputs, clamped to 16 bits.
        /// </summary>
        static int DecodeNibble(int nibble, int shift, int filter, int p1, int p2)
        {
            int s = (nibble << shift) >> 1;
            if (filter == 1)
                s += (p1 * 15) >> 4;
            else if (filter == 2)
                s += ((p1 * 61) >> 5) - ((p2 * 15) >> 4);
            else if (filter == 3)
                s += ((p1 * 115) >> 6) - ((p2 * 13) >> 4);
            return Math.Max(short.MinValue, Math.Min(short.MaxValue, s));
        }

        static short[] Decode(byte[] brr)
        {
            List<short> output = new List<short>();
            int p1 = 0, p2 = 0;
            for (int block = 0; block + 9 <= brr.Length; block += 9)
            {
                int shift = brr[block] >> 4, filter = (brr[block] >> 2) & 3;
                for (int i = 0; i < 16; i++)
                {
                    int nibble = (sbyte)(brr[block + 1 + i / 2] << (i % 2 * 4)) >> 4;
                    int s = DecodeNibble(nibble, shift, filter, p1, p2);
                    output.Add((short)s);
                    p2 = p1;
                    p1 = s;
                }
                if ((brr[block] & 1) != 0)
                    break;
            }
            return output.ToArray();
        }

        /// <summary>
        /// Encodes 16-sample blocks, each with the filter and shift that give the least squared
        /// error (filter 0 for the first). With a loop start, silence is put in front so that the
        /// loop starts on block ceil(loopstart/16), and every block carries the loop flag.
        /// </summary>
        static byte[] Encode(short[] samples, int loopstart)
        {
            int pad = loopstart < 0 ? 0 : (loopstart + 15) / 16 * 16 - loopstart;
            int blocks = Math.Max(1, (pad + samples.Length + 15) / 16);
            int[] input = new int[blocks * 16];
            for (int i = 0; i < samples.Length; i++)
                input[pad + i] = samples[i];

            byte[] brr = new byte[blocks * 9];
            int p1 = 0, p2 = 0;
            for (int b = 0; b < blocks; b++)
            {
                long besterror = long.MaxValue;
                int bestshift = 0, bestfilter = 0;
                for (int filter = 0; filter < (b == 0 ? 1 : 4); filter++)
                    for (int shift = 0; shift <= 12; shift++)
                    {
                        int q1 = p1, q2 = p2;
                        long error = EncodeBlock(input, b * 16, shift, filter, ref q1, ref q2, null);
                        if (error < besterror)
                        {
                            besterror = error;
                            bestshift = shift;
                            bestfilter = filter;
                        }
                    }
                byte[] nibbles = new byte[16];
                EncodeBlock(input, b * 16, bestshift, bestfilter, ref p1, ref p2, nibbles);
                brr[b * 9] = (byte)(bestshift << 4 | bestfilter << 2 | (loopstart < 0 ? 0 : 2) | (b == blocks - 1 ? 1 : 0));
                for (int i = 0; i < 8; i++)
                    brr[b * 9 + 1 + i] = (byte)(nibbles[i * 2] << 4 | nibbles[i * 2 + 1]);
            }
            return brr;
        }

        /// <summary>
        /// Picks the nibble closest to each sample for one block and returns the squared error of
        /// what decodes from them, leaving the last two outputs in p1 and p2; the nibbles go into
        /// output when it is given.
        /// </summary>
        static long EncodeBlock(int[] input, int start, int shift, int filter, ref int p1, ref int p2, byte[] output)
        {
            long error = 0;
            for (int i = 0; i < 16; i++)
            {
                int best = 0, bestvalue = 0;
                long bestdiff = long.MaxValue;
                for (int nibble = -8; nibble < 8; nibble++)
                {
                    int s = DecodeNibble(nibble, shift, filter, p1, p2);
                    long diff = (long)(s - input[start + i]) * (s - input[start + i]);
                    if (diff < bestdiff)
                    {
                        bestdiff = diff;
                        best = nibble;
                        bestvalue = s;
                    }
                }
                error += bestdiff;
                if (output != null)
                    output[i] = (byte)(best & 0xF);
                p2 = p1;
                p1 = bestvalue;
            }
            return error;
        }
    }
}
