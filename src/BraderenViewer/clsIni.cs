/*
 * Holds the viewer's settings as public fields, loaded from BraderenView.ini beside the
 * application and saved back by end(). util.read fills aryData with one string per setting, and
 * the constructor takes each value by its position, so the order in the constructor and in end()
 * must stay identical. Positions missing from a shorter file fall back to the defaults given to
 * getInt and getStr. The POP3 password and the tab-joined hanko list pass through two-way text
 * transforms on save and load.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Windows.Forms;

namespace BraderenViewer
{
    public class clsIni
    {
        /// <summary>
        /// One value per DayOfWeek, 0 for Sunday; a nonzero value makes Data.getList skip that
        /// weekday while isDetail is set.
        /// </summary>
        public int[] w_0 = new int[7];
        /// <summary>
        /// The non-blank items of strHanko, split on tabs.
        /// </summary>
        public ArrayList aryHanko = new ArrayList();
        public int Day;
        public int Time;
        public int Nikki;
        public int Data;
        public int Width;
        public int Height;
        public int FHeight;
        public int FWidth;
        public int FHeight2;
        public int FWidth2;
        public int spWidth3;
        public int imgX2 = 300;
        public int imgY2 = 400;

        /// <summary>
        /// 100 and 101 select week and single-day views in Data.getList; other values apply no date
        /// limit.
        /// </summary>
        public int YearCnt;
        /// <summary>
        /// Enables the DT_From..DT_To hour window and the w_0 mask in getList; it is neither read
        /// from nor written to the file here.
        /// </summary>
        public bool isDetail;
        public int DT_From;
        public int DT_To;

        public string pop3Server;
        public string pop3User;
        public string pop3Pass;
        public string pop3Title;
        public string htmlTitle;
        public string htmlBack;
        public int sortMessage = 0;

        public int FX;
        public int FY;
        public int spWidth;
        public int spWidth2;

        public string strHanko;
        public string strHanko2;
        public string strHanko3;
        public string strTool;
        public string strColor;

        public int imgX;
        public int imgY;

        /// <summary>
        /// Used by getList only when NOSAVE_PERIOD is nonzero, as inclusive yyyyMMdd bounds; none
        /// of the three is read from or written to the file here.
        /// </summary>
        public int NOSAVE_FROM = 0;
        public int NOSAVE_TO = 0;
        public int NOSAVE_PERIOD = 0;
        public string strImport;

        /// <summary>
        /// A yyyyMMdd stamp; end() saves today's date in it.
        /// </summary>
        public string nowdt = "";

        public int RHeight;
        public int RWidth;
        public int RX;
        public int RY;

        private ArrayList aryData = new ArrayList();
        private string file = Path.Combine(util.GetAppPath(), "BraderenView.ini");

        public clsIni()
        {
            // cnt advances one per setting, so positions 0 to 46 hold the 47 values in this order.
            util.read(aryData, file);
            int cnt = 0;
            Day = getInt(cnt++, -1);
            Time = getInt(cnt++, -1);
            Data = getInt(cnt++, -1);
            Height = getInt(cnt++, -1);
            Width = getInt(cnt++, -1);
            FHeight = getInt(cnt++, 0);
            FWidth = getInt(cnt++, 0);
            YearCnt = getInt(cnt++, 0);
            DT_From = getInt(cnt++, 0);
            DT_To = getInt(cnt++, 23);

            w_0[0] = getInt(cnt++, 0);
            w_0[1] = getInt(cnt++, 0);
            w_0[2] = getInt(cnt++, 0);
            w_0[3] = getInt(cnt++, 0);
            w_0[4] = getInt(cnt++, 0);
            w_0[5] = getInt(cnt++, 0);
            w_0[6] = getInt(cnt++, 0);

            pop3Server = getStr(cnt++, "");
            pop3User = getStr(cnt++, "");
            // The stored form has two chars per real char, and loadPass sums each pair.
            pop3Pass = loadPass(getStr(cnt++, ""));

            pop3Title = getStr(cnt++, "");

            FX = getInt(cnt++, 800);
            FY = getInt(cnt++, 600);

            spWidth = getInt(cnt++, 232);

            sortMessage = getInt(cnt++, 0);

            htmlTitle = getStr(cnt++, "");
            htmlBack = getStr(cnt++, "");

            // Items that are empty or whitespace-only, such as the piece after the final tab, are
            // not added to aryHanko.
            strHanko = loadPass2(getStr(cnt++, ""));
            string[] arystrHanko = strHanko.Split("\t".ToCharArray());
            for (int i = 0; i < arystrHanko.Length; i++)
            {
                if (arystrHanko[i].Trim().Length > 0)
                {
                    aryHanko.Add(arystrHanko[i]);
                }
            }

            // end() writes empty strings at these two positions, so after a save both load as
            // empty.
            strHanko2 = loadPass2(getStr(cnt++, ""));
            strHanko3 = loadPass2(getStr(cnt++, ""));

            strTool = getStr(cnt++, "mspaint");
            strColor = getStr(cnt++, "White");

            imgX = getInt(cnt++, 600);
            imgY = getInt(cnt++, 400);

            spWidth2 = getInt(cnt++, 97);
            strImport = getStr(cnt++, util.GetAppPath("import"));

            FWidth2 = getInt(cnt++, 0);
            FHeight2 = getInt(cnt++, 0);
            spWidth3 = getInt(cnt++, 0);

            imgX2 = getInt(cnt++, 300);
            imgY2 = getInt(cnt++, 400);

            nowdt = getStr(cnt++, "");
            Nikki = getInt(cnt++, 200);
            RHeight = getInt(cnt++, 0);
            RWidth = getInt(cnt++, 0);
            RX = getInt(cnt++, 0);
            RY = getInt(cnt++, 0);
        }
        public void end()
        {
            // The list read at startup is rebuilt from the fields in the order the constructor
            // reads it.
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
            aryData.Add(savePass(pop3Pass));

            aryData.Add(pop3Title);

            aryData.Add(FX.ToString());
            aryData.Add(FY.ToString());

            aryData.Add(spWidth.ToString());

            aryData.Add(sortMessage.ToString());

            aryData.Add(htmlTitle);
            aryData.Add(htmlBack);

            // Items are joined with a tab after each, so A and B give "A\tB\t".
            strHanko = "";
            for (int i = 0; i < aryHanko.Count; i++)
            {
                strHanko += aryHanko[i] + "\t";
            }
            aryData.Add(savePass2(strHanko));
            aryData.Add("");
            aryData.Add("");

            aryData.Add(strTool);
            aryData.Add(strColor);

            aryData.Add(imgX.ToString());
            aryData.Add(imgY.ToString());

            aryData.Add(spWidth2.ToString());
            aryData.Add(strImport);

            aryData.Add(FWidth2.ToString());
            aryData.Add(FHeight2.ToString());
            aryData.Add(spWidth3.ToString());

            aryData.Add(imgX2.ToString());
            aryData.Add(imgY2.ToString());

            // Whatever nowdt held, the saved value is today's yyyyMMdd.
            if (!DateTime.Now.ToString("yyyyMMdd").Equals(nowdt))
            {
                nowdt = DateTime.Now.ToString("yyyyMMdd");
            }
            aryData.Add(nowdt);
            aryData.Add(Nikki.ToString());
            aryData.Add(RHeight.ToString());
            aryData.Add(RWidth.ToString());
            aryData.Add(RX.ToString());
            aryData.Add(RY.ToString());

            util.write(file, aryData);
        }
        /// <summary>
        /// Returns the value at position cnt, or ret when the file has fewer entries; a non-numeric
        /// entry makes int.Parse throw.
        /// </summary>
        private int getInt(int cnt, int ret)
        {
            if (cnt < aryData.Count)
            {
                return int.Parse((string)aryData[cnt]);
            }
            return ret;
        }
        /// <summary>
        /// Splits each char c into c/2 and c - c/2, doubling the length: 'A' (65) becomes chars 32
        /// and 33.
        /// </summary>
        private string savePass(string str)
        {
            char[] bt1 = str.ToCharArray();
            char[] bt2 = new char[bt1.Length * 2];
            int i1 = bt1.Length;

            for (int i = 0; i < bt1.Length; i++)
            {
                int b1 = bt1[i] / 2;
                int b2 = bt1[i] - b1;
                bt2[i * 2] = (char)b1;
                bt2[i * 2 + 1] = (char)b2;

            }
            return new string(bt2);
        }
        /// <summary>
        /// Sums each pair back into one char, so 32 and 33 give 65; an odd trailing char is
        /// dropped.
        /// </summary>
        private string loadPass(string str)
        {
            char[] bt1 = str.ToCharArray();
            char[] bt2 = new char[bt1.Length / 2];
            int i1 = bt1.Length;

            for (int i = 0; i < bt2.Length; i++)
            {
                bt2[i] = (char)(bt1[i * 2] + bt1[i * 2 + 1]);

            }
            return new string(bt2);
        }
        /// <summary>
        /// The same split as savePass, applied to the UTF-8 bytes of str, so a tab byte 9 becomes 4
        /// and 5; the byte pairs are then read back as UTF-8 text.
        /// </summary>
        private string savePass2(string str)
        {
            Encoding enc = Encoding.UTF8;
            byte[] bt1 = enc.GetBytes(str);
            byte[] bt2 = new byte[bt1.Length * 2];
            int i1 = bt1.Length;

            for (int i = 0; i < bt1.Length; i++)
            {
                int b1 = bt1[i] / 2;
                int b2 = bt1[i] - b1;
                bt2[i * 2] = (byte)b1;
                bt2[i * 2 + 1] = (byte)b2;

            }
            return enc.GetString(bt2);
        }
        /// <summary>
        /// Re-encodes str as UTF-8 and sums each byte pair, reversing savePass2 for the stored
        /// hanko strings.
        /// </summary>
        private string loadPass2(string str)
        {
            Encoding enc = Encoding.UTF8;
            byte[] bt1 = enc.GetBytes(str);
            byte[] bt2 = new byte[bt1.Length / 2];
            int i1 = bt1.Length;

            for (int i = 0; i < bt2.Length; i++)
            {
                bt2[i] = (byte)(bt1[i * 2] + bt1[i * 2 + 1]);
            }
            return enc.GetString(bt2);
        }
        
        /// <summary>
        /// Like getInt, returns the raw entry at position cnt or the default ret.
        /// </summary>
        private string getStr(int cnt,string ret)
        {
            if (cnt < aryData.Count)
            {
                return (string)aryData[cnt];
            }
            return ret;
        }
        
    }
}
