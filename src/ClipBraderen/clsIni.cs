/*
 * Loads eight integer settings from Braderen.ini in the application folder. There is one per line,
 * in the fixed order Day, Time, Data, Height, Width, FHeight, FWidth, YearCnt. Trailing lines that
 * are missing take the defaults given here. end writes all eight back in that same order.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections;

namespace Braderen
{
    public class clsIni
    {
        private ArrayList aryData = new ArrayList();
        private string file = Path.Combine(util.GetAppPath(), "Braderen.ini");
        public int Day;
        public int Time;
        public int Data;
        public int Width;
        public int Height;
        public int FHeight;
        public int FWidth;
        public int YearCnt;

        public clsIni()
        {
            util.read(aryData, file);

            int cnt = 0;
            this.Day = getInt(cnt++, 72);
            this.Time = getInt(cnt++, 55);
            this.Data = getInt(cnt++, 85);
            this.Height = getInt(cnt++, 80);
            this.Width = getInt(cnt++, 80);
            this.FHeight = getInt(cnt++, 100);
            this.FWidth = getInt(cnt++, 100);
            this.YearCnt = getInt(cnt++,0);
        }

        public void end()
        {
            // Rewrites the file with exactly eight lines and drops any extra lines that were read.
            aryData.Clear();
            aryData.Add(this.Day.ToString());
            aryData.Add(this.Time.ToString());
            aryData.Add(this.Data.ToString());
            aryData.Add(this.Height.ToString());
            aryData.Add(this.Width.ToString());
            aryData.Add(this.FHeight.ToString());
            aryData.Add(this.FWidth.ToString());
            aryData.Add(this.YearCnt.ToString());
            util.write(file, aryData);
        }

        private int getInt(int cnt, int ret)
        {
            if (cnt < aryData.Count)
            {
                return int.Parse((string)aryData[cnt]);
            }
            else
            {
                return ret;
            }
        }
    }
}
