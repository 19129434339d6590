using System.Text;

namespace SMWS
{
    class General
    {
        /// <summary>
        /// Returns the offset of the last match, or -1. A match may end on the last byte of the file.
        /// </summary>
        public static int StringSearch(string str, byte[] file)
        {
            byte[] strbytes;
            System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
            strbytes = ascii.GetBytes(str);
            int match = -1;

            for (int i = 0; i <= file.Length - strbytes.Length; i++)
            {
                for (int j = 0; j < strbytes.Length; j++)
                {
                    if (file[i + j] != strbytes[j])
                        break;
                    if (j == strbytes.Length - 1)
                        match = i;
                }
            }

            return match;
        }
    }
}
