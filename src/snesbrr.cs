/*
 * Drives the external snesbrr.exe from the program folder, which runs with a hidden window.
 * Decoding writes temp.brr, runs the tool and waits for it, then plays the resulting temp.wav
 * through the WinMM PlaySound call. Encoding runs the tool on a WAV file and reads back the
 * temp.brr it produced. Each call waits for the tool to exit before touching its output.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;

namespace SMWS
{
    public class snesbrr
    {
        const int SND_ASYNC = 0x0001;
        const int SND_FILENAME = 0x00020000;
        const int SND_PURGE = 0x0040;

        /// <summary>
        /// Thin wrapper over WinMM's PlaySound; StopPlay purges any sound currently playing.
        /// </summary>
        private class WSounds
        {
            [DllImport("WinMM.dll", EntryPoint = "PlaySound")]
            static public extern bool PlaySound(string fname, int Mod, int flag);

            public void Play(string fname, int SoundFlags)
            {
                PlaySound(fname, 0, SoundFlags);
            }

            public void StopPlay()
            {
                PlaySound(null, 0, SND_PURGE);
            }
        }

        public static void PlaySample(int sample, int pitch, byte[] data)
        {
            SampleIO.OutputSample(data);
            Process snesbrr = CreateBaseProcess();
            // Pitch is passed in hex to -p; -d decodes temp.brr into temp.wav.
            snesbrr.StartInfo.Arguments = "\"" + Application.StartupPath + @"\temp.brr"" -d -p " + Convert.ToString(pitch, 16) + " \"" + Application.StartupPath + @"\temp.wav""";
            snesbrr.Start();
            snesbrr.WaitForExit();
            snesbrr.Dispose();
            WSounds Sound = new WSounds();
            // Plays the file the converter wrote. SND_ASYNC returns at once while the sound plays.
            Sound.Play(Application.StartupPath + @"\temp.wav", SND_FILENAME | SND_ASYNC);
        }

        public static byte[] CreateBRR(string wavpath)
        {
            Process snesbrr = CreateBaseProcess();
            // -e encodes the WAV into temp.brr, which is read back only after the converter exits.
            // A failed conversion leaves temp.brr as it was, so null is returned instead.
            snesbrr.StartInfo.Arguments = "\"" + wavpath + "\" -e \"" + Application.StartupPath + @"\temp.brr""";
            snesbrr.Start();
            snesbrr.WaitForExit();
            int exitcode = snesbrr.ExitCode;
            snesbrr.Dispose();
            if (exitcode != 0)
            {
                MessageBox.Show("snesbrr couldn't convert this file, is it a valid .wav?", "Can't convert sample", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            return SampleIO.InputSample();
        }

        private static Process CreateBaseProcess()
        {
            Process snesbrr = new Process();
            snesbrr.StartInfo.FileName = Application.StartupPath + @"\snesbrr.exe";
            snesbrr.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            return snesbrr;
        }

        public static byte[] CreateLPBRR(string wavpath, int lpstart)
        {
            Process snesbrr = CreateBaseProcess();
            // The loop start is passed to -l in decimal; the exit code is not checked here, unlike
            // CreateBRR.
            snesbrr.StartInfo.Arguments = "\"" + wavpath + "\" -e -l " + lpstart.ToString() + " \"" + Application.StartupPath + @"\temp.brr""";
            snesbrr.Start();
            snesbrr.WaitForExit();
            snesbrr.Dispose();
            return SampleIO.InputSample();
        }        
    }
}
