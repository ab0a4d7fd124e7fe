/*
 * Keeps one monmon per .dat file in the data folder and serves a Data view over the months chosen
 * by setMonth. The constructor takes the password from the first file found. setMonth picks months
 * counting back from a yyyyMM value, reads them and builds the view. end folds months that view
 * created back into the full list, then writes every month with pawd. getData, delete, setData and
 * getList go through the view, so setMonth must run before any of them.
 */
using System;
using System.Collections;

namespace Braderen
{
    public class clsData
    {
        /// <summary>
        /// Every month known here, read or not; end writes each one.
        /// </summary>
        ArrayList DataList = new ArrayList();
        /// <summary>
        /// View over the months picked by the last setMonth; null until setMonth runs.
        /// </summary>
        Data dda;
        string strDir = util.GetAppPath("data");
        clsLink clsL = new clsLink();
        public string pawd;

        public string getPassword()
        {
            return pawd;
        }

        /// <summary>
        /// Every month is read before pawd changes, so all of them are in memory when end writes
        /// them again with the new password.
        /// </summary>
        public void SetPassword(string str)
        {
            for (int i = 0; i < DataList.Count; i++)
            {
                monmon ddd = (monmon)DataList[i];
                ddd.read(strDir);
                ddd.states = 2;
            }
            pawd = str;
        }


        public clsData()
        {
            ArrayList ary = util.GetFileList(strDir);
            for (int i = 0; i < ary.Count; i++)
            {
                string tmp = (string)ary[i];
                if (tmp.EndsWith(".dat"))
                {
                    monmon ddd = new monmon(tmp);
                    // Only the first .dat file supplies the password; later files reuse it.
                    if (pawd == null)
                    {
                        pawd = ddd.getPassword(strDir);
                    }
                    DataList.Add(ddd);
                }
            }
        }

        public void setMonth(string str, int cnt)
        {
            // Moves months created by the previous view into DataList before that view is replaced
            // below.
            setMonth();

            string[] str2 = this.getDates(str, cnt);

            ArrayList DataList2 = new ArrayList();

            for (int i = 0; i < DataList.Count; i++)
            {
                monmon ddd = (monmon)DataList[i];
                // When cnt is 0, getDates returns null and IsContain accepts every month, so all
                // files are read.
                if (this.IsContain(ddd.name, str2))
                {
                    ddd.read(strDir);
                    DataList2.Add(ddd);
                }
            }
            dda = new Data(DataList2);
        }

        private void setMonth()
        {
            if (dda != null)
            {
                ArrayList ary = dda.getNew();
                for (int i = 0; i < ary.Count; i++)
                {
                    DataList.Add(ary[i]);
                }
            }
        }

        public void end()
        {
            setMonth();

            for (int i = 0; i < DataList.Count; i++)
            {
                monmon ddd = (monmon)DataList[i];
                ddd.write(strDir, pawd);
            }
        }

        public string getData(string str)
        {
            return dda.getData(str);
        }

        public void delete(string str)
        {
            dda.Delete(str);
        }

        public void setData(string str, string str1)
        {
            dda.setData(str, str1);
        }

        public ArrayList getList(string str)
        {
            return dda.getList(str);
        }

        public ArrayList getList2(string str)
        {
            int now = int.Parse(str);
            // Dropping the last two digits gives the month, e.g. 20200315 becomes 202003, whose
            // neighbours 202004 and 202002 are searched.
            now /= 100;

            string nextMon = this.getNextMon(now, 1).ToString();
            string befrMon = this.getNextMon(now, -1).ToString();

            ArrayList aryRet = new ArrayList();
            for (int i = 0; i < DataList.Count; i++)
            {
                monmon ddd = (monmon)DataList[i];
                if (ddd.name == nextMon || ddd.name == befrMon)
                {
                    // Only months whose arywk is still null are read and contribute entries; a
                    // month already holding arywk adds nothing.
                    if (ddd.arywk == null)
                    {
                        ddd.read2(strDir);

                        if (ddd.arywk != null)
                        {
                            for (int k = 0; k < ddd.arywk.Count; k++)
                            {
                                aryRet.Add(ddd.arywk[k]);
                            }
                        }
                    }
                }
            }
            return aryRet;
        }

        private int getNextMon(int from, int ad)
        {
            int ret = from + ad;
            // Year wrap by 88: 202012 + 1 = 202013 becomes 202101, and 202101 - 1 = 202100 becomes
            // 202012.
            if (ret % 100 == 0)
            {
                ret -= 88;
            }
            else if (ret % 100 == 13)
            {
                ret += 88;
            }
            return ret;
        }


        private bool IsContain(string str1, string[] str2)
        {
            if (str2 == null)
            {
                return true;
            }

            for (int i = 0; i < str2.Length; i++)
            {
                if (str1 == str2[i])
                {
                    return true;
                }
            }
            return false;
        }

        private string[] getDates(string now, int cnt)
        {
            if (cnt == 0)
            {
                return null;
            }

            string[] ary = new string[cnt];
            int nowInt = int.Parse(now);

            // Counts back cnt months, e.g. "202002" with 3 gives 202002, 202001 and 201912.
            for (int i = 0; i < cnt; i++)
            {
                ary[i] = nowInt.ToString();
                nowInt--;
                if (nowInt % 100 == 0)
                {
                    nowInt -= 88;
                }
            }
            return ary;
        }
    }
}
