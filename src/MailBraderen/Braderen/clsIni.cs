/*
 * Holds the program settings, read from Braderen.ini in the application directory with one value
 * per line. The constructor assigns lines by position, and any missing trailing lines take the
 * given defaults. end() writes the same fields back in the same order, so the two sequences must
 * stay in step. The POP3 password is kept on disk in split-character form and is restored on load.
 */
using System;
using System.IO;
using System.Collections;
using System.Net.Sockets;
using System.IO.Compression;
using System.Security;

namespace Braderen
{
    public class clsIni
    {
        public int Day = 0;
        public int Time = 0;
        public int Data = 0;
        public int Width = 0;
        public int Height = 0;
        public int FHeight = 0;
        public int FWidth = 0;
        /// <summary>
        /// Data.getList treats 100 as week mode and 101 as single-day mode. Other values turn off
        /// date filtering.
        /// </summary>
        public int YearCnt = 0;
        /// <summary>
        /// Not read from or written to the ini file, so it stays false unless code sets it.
        /// </summary>
        public bool isDetail = false;

        public int DT_From = 0;
        public int DT_To = 0;
        /// <summary>
        /// Indexed by DayOfWeek, with Sunday as 0. A nonzero entry hides that weekday in getList
        /// when isDetail is set.
        /// </summary>
        public int[] w_0 = new int[7];

        public string pop3Server = null;
        public string pop3User = null;
        public string pop3Pass = null;
        public string pop3Title = null;

        private ArrayList aryData = new ArrayList();
        /// <summary>
        /// Field initializers run before the constructor body, so the path is already set when
        /// util.read uses it.
        /// </summary>
        private string file = Path.Combine(util.GetAppPath(), "Braderen.ini");

        public clsIni()
        {
            // util.read catches its own errors, so a missing file leaves aryData empty and every
            // field takes its default.
            util.read(aryData, file);
            int cnt = 0;
            Day = getInt(cnt++,72);
            Time = getInt(cnt++, 55);
            Data = getInt(cnt++, 85);
            Height = getInt(cnt++,80);
            Width = getInt(cnt++, 80);
            FHeight = getInt(cnt++,100);
            FWidth = getInt(cnt++, 100);
            YearCnt = getInt(cnt++,0);
            DT_From = getInt(cnt++, 0);
            DT_To = getInt(cnt++, 23);
            w_0[0] = getInt(cnt++, 0);
            w_0[1] = getInt(cnt++, 0);
            w_0[2] = getInt(cnt++, 0);
            w_0[3] = getInt(cnt++, 0);
            w_0[4] = getInt(cnt++, 0);
            w_0[5] = getInt(cnt++, 0);
            w_0[6] = getInt(cnt++, 0);
            pop3Server =  getStr(cnt++, "");
            pop3User = getStr(cnt++, "");
            pop3Pass = getStr(cnt++, "");
            pop3Title = getStr(cnt++, "");
            // Reverses savePass. An empty default stays empty.
            pop3Pass = loadPass(pop3Pass);
        }

        public void end()
        {
            aryData.Clear();
            aryData.Add(Day.ToString());
            aryData.Add(Time.ToString());
            aryData.Add(Data.ToString());
            aryData.Add(Height.ToString());
            aryData.Add(Width.ToString());
            aryData.Add(FHeight.ToString());
            aryData.Add(FWidth.ToString());
            aryData.Add(YearCnt.ToString());
            aryData.Add(DT_From.ToString());
            aryData.Add(DT_To.ToString());
            aryData.Add(w_0[0].ToString());
            aryData.Add(w_0[1].ToString());
            aryData.Add(w_0[2].ToString());
            aryData.Add(w_0[3].ToString());
            aryData.Add(w_0[4].ToString());
            aryData.Add(w_0[5].ToString());
            aryData.Add(w_0[6].ToString());

            aryData.Add(pop3Server);
            aryData.Add(pop3User);
            // The password is split again at every save, so the file never holds it in the form
            // used by pop3.
            aryData.Add(savePass(pop3Pass));
            aryData.Add(pop3Title);
            
            util.write(file,aryData);
        }

        private int getInt(int cnt, int ret)
        {
            if (cnt < aryData.Count)
            {
                // Throws FormatException when the line at that position is not an integer,
                // including when it is blank.
                return int.Parse((string)aryData[cnt]);
            }
            else
            {
                return ret;
            }
        }

        /// <summary>
        /// Splits each character c into c/2 and c-c/2. For example, 'A' (65) becomes 32 and 33. The
        /// output is twice as long as the input.
        /// </summary>
        private string savePass(string str)
        {
            char[] ch = str.ToCharArray();
            char[] ch2 = new char[ch.Length * 2];

            for (int i = 0; i < ch.Length; i++)
            {
                int ch0 = ch[i] / 2;
                int ch1 = ch[i] - ch0;
                ch2[i * 2] = (char)ch0; ch2[i * 2 + 1] = (char)ch1;
            }
            return new string(ch2);
        }

        /// <summary>
        /// Adds each pair back together, so 32+33 gives 65 ('A'). With an odd-length input, the
        /// last character is dropped by the integer division.
        /// </summary>
        private string loadPass(string str)
        {
            char[] ch = str.ToCharArray();
            char[] ch2 = new char[ch.Length / 2];

            for (int i = 0; i < ch2.Length; i++)
            {
                ch2[i] = (char)(ch[i * 2] + ch[i * 2 + 1]);
            }

            return new string(ch2);
        }


        private string getStr(int cnt, string ret)
        {
            if (cnt < aryData.Count)
            {
                return (string)aryData[cnt];
            }
            else
            {
                return ret;
            }
        }
    }
}
