/*
 * Manages the .dat month files in the data folder as monmon objects and serves one Data view,
 * built with the clsIni settings, over the months last selected. setMonth folds months created by
 * the previous view into the master list, picks month names counting back from a yyyyMM value,
 * reads those files and makes a new view. end does the same folding and writes every month with
 * pawd. getData, delete, setData and getList need setMonth first; setData with a DateTime selects
 * its own month.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.IO.Compression;
using System.Security;


namespace Braderen
{
    public class clsData
    {
        private Data dda;
        private clsIni clsI;

        private ArrayList DataList = new ArrayList();
        private string strDir = util.GetAppPath("data");

        public string pawd = null;
        public string getPassword()
        {
            return pawd;
        }
        public void SetPassword(string str)
        {
            //password変更時は 全files　loadして、再保存
            for (int i = 0; i < DataList.Count; i++)
            {
                monmon mo = (monmon)DataList[i];
                mo.read(strDir);
                mo.states = 2;
            }
            // The new password only takes effect at end, after every month has been read with the
            // old one.
            pawd = str;
        }
        public clsData(clsIni ci)
        {
            clsI = ci;
            ArrayList ary = util.GetFileList(strDir);
            for (int i = 0; i < ary.Count; i++)
            {
                string str = (string)ary[i];
                if (str.EndsWith(".dat"))
                {
                    monmon aa = new monmon(str);
                    if (pawd == null)
                    {
                        // The first .dat file found supplies the password for all of them.
                        pawd = aa.getPassword(strDir);
                    }
                    DataList.Add(aa);
                }
            }
        }
        public void setMonth(string  str, int cnt)
        {
            setMonth();
            string[] ary = getDates(str, cnt);
            ArrayList ary2 = new ArrayList();
            for (int i = 0; i < DataList.Count; i++)
            {
                monmon mo = (monmon)DataList[i];
                // With cnt 0, getDates returns null and every month is read into the view.
                if (IsContain(mo.name, ary))
                {
                    mo.read(strDir);
                    ary2.Add(mo);
                }
            }
            dda = new Data(ary2, clsI);
        }
        private void setMonth()
        {
            if (dda != null)
            {
                // Months created by the view join DataList so end writes them.
                ArrayList ary = dda.getNew();
                for (int i = 0; i < ary.Count; i++)
                    DataList.Add(ary[i]);
            }
        }
        public void end()
        {
            setMonth();
            for (int i = 0; i < DataList.Count; i++)
            {
                monmon mo = (monmon)DataList[i];
                mo.write(strDir, pawd);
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
        public void setData(DateTime dt, string str1)
        {
            // Replaces the view with one holding only the month of dt, so later calls see just
            // that month.
            setMonth(dt.ToString("yyyyMM"),1);
            setData(dt.ToString("yyyy/MM/dd HH:mm:ss"), str1);

        }
        public ArrayList getList(string st2, string str)
        {
            return dda.getList(st2, str);
        }
        public ArrayList getList2(string str)
        {
            int cd = int.Parse(str);
            // Dropping the last two digits gives the month, e.g. 20200315 becomes 202003, whose
            // neighbours 202004 and 202002 are searched.
            cd = cd / 100;
            string m0 = getNextMon(cd, 1).ToString();
            string m1 = getNextMon(cd, -1).ToString();
            ArrayList ary = new ArrayList();
            for (int i = 0; i < DataList.Count; i++)
            {
                monmon mo = (monmon)DataList[i];
                if (mo.name == m0
                    || mo.name == m1)
                {
                    // Only months whose arywk is still null are read and added; a month already
                    // loaded contributes nothing.
                    if (mo.arywk == null)
                    {
                        mo.read2(strDir);
                        if (mo.arywk != null)
                        {
                            for (int cnt = 0; cnt < mo.arywk.Count; cnt++)
                            {
                                ary.Add(mo.arywk[cnt]);
                            }
                        }
                    }
                }
            }
            return ary;

        }
        private int getNextMon(int from, int ad)
        {
            int ret = from + ad;
            // Year wrap by 88: 202012 + 1 = 202013 becomes 202101, and 202101 - 1 = 202100 becomes
            // 202012.
            if (ret % 100 == 0)
            {
                ret = ret - 88;
            }
            else if (ret % 100 == 13)
            {
                ret = ret + 88;
            }
            return ret;
        }
        private bool IsContain(string str1, string[] str2)
        {
            if (str2 == null) return true;
            for (int i = 0; i < str2.Length; i++)
            {
                if (str1 == str2[i])
                    return true;
            }
            return false;
        }

        private string[] getDates(string now, int cnt)
        {
            if (cnt == 0) return null;

            int ii = int.Parse(now);
            // 101 selects only the given month; 100 selects three months ending one month later,
            // e.g. 202012 gives 202101, 202012 and 202011.
            if (cnt == 101)
            {
                //indata
                cnt = 1;
            }
            else if (cnt == 100)
            {
                //skip
                cnt = 3;
                ii++;
                if (ii % 100 == 13)
                {
                    // Month 13 becomes month 1 of the next year, the same as adding 88.
                    ii = ii + 100;
                    ii = ii - 12;
                }
            }
            string[] ary = new string[cnt];
            // Counts back cnt months, e.g. "202002" with 3 gives 202002, 202001 and 201912.
            for (int i = 0; i < cnt; i++)
            {
                ary[i] = ii.ToString();
                ii--;
                // Dropping below month 1 moves to month 12 of the previous year.
                if (ii % 100 == 0)
                {
                    ii = ii - 88;
                }
            }
            return ary;
        }

    }
}
