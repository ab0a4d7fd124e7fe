/*
 * Keeps one monmon per .dat file in the data folder and rebuilds a Data view over a chosen set of
 * months whenever a month is requested. The constructor lists the folder and takes the password
 * from the first .dat file whose read yields one. setMonth selects month keys through getDates,
 * loads each matching monmon once, and replaces dda; most other calls then read or change dda.
 * Folder ranks go through clsRank, and image calls set the current password on clsImage before
 * each call. end writes the months back and needs setMonth to have run first, because it reads
 * dda.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace BraderenViewer
{
    public class clsData
    {
        /// <summary>
        /// Null until setMonth runs; replaced on every setMonth, so it only sees the months chosen
        /// last.
        /// </summary>
        Data dda;
        /// <summary>
        /// Built by getMonth for link lookups, so those lookups never replace dda.
        /// </summary>
        Data dda_for_link;
        clsImage clsImg;
        ArrayList DataList = new ArrayList();
        string Data_Dir = util.GetAppPath("data");
        /// <summary>
        /// Listing taken once in the constructor; SetPassword re-keys the .img files named here.
        /// </summary>
        ArrayList FileList;
        public string getPassword()
        {
            return pawd;
        }

        string pawd = null;
        clsIni clsI;
        clsRank clsR;
        /// <summary>
        /// Each monmon rewrites its file only when the stored password equals oldPass. Every .img
        /// name in FileList is passed to clsImg with both passwords.
        /// </summary>
        public void SetPassword(string newPass, string oldPass)
        {
            for (int i = 0; i < DataList.Count; i++)
            {
                monmon newLoad = (monmon)DataList[i];
                newLoad.chgpass(Data_Dir, newPass, oldPass);
            }
            for (int i = 0; i < FileList.Count; i++)
            {
                string filePath = (string)FileList[i];
                if (filePath.EndsWith(".img"))
                {
                    clsImg.chgpass(filePath, newPass, oldPass);
                }
            }
            pawd = newPass;
        }

        public clsData(clsIni ci, clsRank cR)
        {
            clsI = ci;
            clsR = cR;

            clsImg = new clsImage(Data_Dir);

            monmon newLoad;
            FileList = util.GetFileList(Data_Dir);
            for (int i = 0; i < FileList.Count; i++)
            {
                string info = (string)FileList[i];
                if (info.EndsWith(".dat"))
                {
                    newLoad = new monmon(info);
                    // Later files are not asked once a password is found.
                    if (pawd == null) pawd = newLoad.getPassword(Data_Dir);
                    DataList.Add(newLoad);
                }
            }
        }
        /// <summary>
        /// Months that the previous dda reports as new are first added to DataList, so they stay
        /// known after dda is replaced.
        /// </summary>
        public void setMonth(string str, int cnt)
        {
            ArrayList newList;
            int i;
            if (dda != null)
            {
                newList = dda.getNew();
                for (i = 0; i < newList.Count; i++)
                {
                    if (!DataList.Contains(newList[i]))
                    {
                        DataList.Add(newList[i]);
                    }
                }
            }

            string[] filter;
            filter = getDates(str, cnt);

            ArrayList newLoadList = new ArrayList();
            monmon newLoad;

            for (i = 0; i < DataList.Count; i++)
            {
                newLoad = (monmon)DataList[i];
                // A null filter from getDates matches every month; monmon.read loads a file only
                // on its first call.
                if (IsContain(newLoad.name, filter))
                {
                    newLoad.read(Data_Dir, pawd);
                    newLoadList.Add(newLoad);
                }
            }

            dda = new Data(newLoadList, clsI);
        }
        public void getMonth(string str)
        {
            string[] filter=getDates(str,1);

            ArrayList newLoadList = new ArrayList();
            monmon newLoad;

            for (int i = 0; i < DataList.Count; i++)
            {
                newLoad = (monmon)DataList[i];
                if (IsContain(newLoad.name, filter))
                {
                    newLoad.read(Data_Dir, pawd);
                    newLoadList.Add(newLoad);
                }
            }

            dda_for_link = new Data(newLoadList, clsI);
        }
        /// <summary>
        /// monmon.write saves only months whose state is 2, so unchanged months are not written.
        /// </summary>
        public void end()
        {
            for (int i = 0; i < DataList.Count; i++)
            {
                monmon newLoad = (monmon)DataList[i];
                newLoad.write(Data_Dir, pawd);
            }
            ArrayList newList = dda.getNew();
            for (int i = 0; i < newList.Count; i++)
            {
                monmon newLoad = (monmon)newList[i];
                newLoad.write(Data_Dir, pawd);
            }
        }
        public string getData(string str)
        {
            bool isImage;
            return dda.getData(str,out isImage);
        }

        public int getRank(string str, ref string ret, ref string hee)
        {
            // Accepts "yyyyMMddHHmmss" or the slashed form; "2015/03/01 12:30:45" gives "201503".
            if (str.Length == 14)
            {
                setMonth(str.Substring(0, 6), clsI.YearCnt);
            }
            else
            {
                setMonth(str.Substring(0, 4) + str.Substring(5, 2), clsI.YearCnt);
            }

            string newRank2 = dda.getRank(str);
            // The first two characters are the point value. A prefix of "00" or a string of two
            // characters or fewer gives "Point".
            if (newRank2 != null && newRank2.Length > 2 && !newRank2.StartsWith("00"))
            {
                hee = newRank2.Substring(0, 2);
            }
            else
            {
                hee = "Point";
            }
            // An empty rank string means the entry is in no folder.
            if (newRank2.Length == 0)
            {
                ret = "";
                return 1;
            }
            // The stored rank drops the first two digits of the six-digit folder key, so "00"
            // restores them: stored "050012" gives key "000012".
            return clsR.getRank(str, "00" + newRank2.Substring(2), ref ret);
        }
        public string getData_for_link(string ymdhms)
        {
            bool isImage;
            return getData_for_link(ymdhms,out isImage);
        }
        /// <summary>
        /// Loads a single month into dda_for_link, so dda keeps its months.
        /// </summary>
        public string getData_for_link(string ymdhms , out bool isImage)
        {
            if (ymdhms.Length == 14)
            {
                getMonth(ymdhms.Substring(0, 6));
            }
            else
            {
                getMonth(ymdhms.Substring(0, 4) + ymdhms.Substring(5, 2));
            }
            return dda_for_link.getData(ymdhms,out isImage);
        }
        public void delete(string str)
        {
            dda.Delete(str);
            DeleteImg(str, -1);
        }

        public void setData(string str, string str1, string ch, string rank1, string rank2, string hee)
        {
            // Blank or non-numeric rank2 and hee parse to 0.
            int ri = 0;
            int hi;
            try
            {
                ri = int.Parse(rank2);
            }
            catch { }
            hi = 0;
            try
            {
                hi = int.Parse(hee);
            }
            catch { }

            string newRank = clsR.setRank(str, ri, rank1);
            // A folder key or a nonzero point adds a prefix, and ch 0 or 1 becomes 2 or 3 to mark
            // that the text carries it.
            if (newRank.Length > 0 || hi != 0)
            {
                // Six spaces, so Substring(2) keeps four spaces in place of the key digits.
                if (newRank.Length == 0) newRank = "      ";
                if (ch == "0") ch = "2";
                if (ch == "1") ch = "3";
                // Point 5 with key "000012" stores "05" + "0012" + text.
                dda.setData(str, hi.ToString("00") + newRank.Substring(2) + str1, ch);
            }
            else
            {
                dda.setData(str, str1, ch);
            }
        }
        /// <summary>
        /// Import lines are one type character, a 14-character date, then the text.
        /// </summary>
        public void setDataImp(string str)
        {
            setData(str.Substring(1, 14), str.Substring(15), str.Substring(0, 1), "", "", "");
        }

        public void setData_date(DateTime dt, string str1, string ch)
        {
            // Loads that month first so dda holds it when setData runs.
            setMonth(dt.ToString("yyyyMM"), 1);
            setData(dt.ToString("yyyy/MM/dd HH:mm:ss"), str1, ch, "", "", "");
        }

        public ArrayList getList(string st2, string str, string str3, string str4)
        {
            return dda.getList(st2, str, str3, str4);
        }
        public ArrayList getList(DateTime st2, string str, string str3, string str4)
        {
            return dda.getList(st2.ToString("yyyyMMdd"), str, str3, str4);
        }

        public string[] getDtList()
        {
            string[] ret = new string[DataList.Count];

            for (int i = 0; i < DataList.Count; i++)
            {
                monmon newLoad = (monmon)DataList[i];
                ret[i] = newLoad.name;
            }
            return ret;
        }
        /// <summary>
        /// "20150315" / 100 gives 201503; only 201504 and 201502 are collected, not 201503 itself.
        /// </summary>
        public ArrayList getList2(string str)
        {
            int f = int.Parse(str);
            f /= 100;
            string filter1 = getNextMon(f, 1).ToString();
            string filter2 = getNextMon(f, -1).ToString();
            ArrayList tmp = new ArrayList();
            for (int i = 0; i < DataList.Count; i++)
            {
                monmon newLoad = (monmon)DataList[i];
                if (newLoad.name == filter1 || newLoad.name == filter2)
                {
                    // A month whose calendar is already loaded adds nothing here.
                    if (newLoad.ary_dt_calendar == null)
                    {
                        newLoad.read_dt(Data_Dir, pawd);
                        if (newLoad.ary_dt_calendar != null)
                        {
                            for (int j = 0; j < newLoad.ary_dt_calendar.Count; j++)
                            {
                                tmp.Add(newLoad.ary_dt_calendar[j]);
                            }
                        }
                    }
                }
            }
            return tmp;
        }
        /// <summary>
        /// Steps across years: 201512 + 1 = 201513 becomes 201601, and 201501 − 1 = 201500 becomes
        /// 201412.
        /// </summary>
        private int getNextMon(int from, int ad)
        {
            int i = from + ad;
            if (i % 100 == 0)
            {
                i -= 88;
            }
            else if (i % 100 == 13)
            {
                i += 88;
            }
            return i;
        }
        private bool IsContain(string str1, string[] str2)
        {
            if (str2 == null) return true;

            for (int i = 0; i < str2.Length; i++)
            {
                if (str1 == str2[i]) return true;
            }
            return false;
        }
        /// <summary>
        /// Returns cnt month keys counting back from now; cnt 0 gives null, meaning every month.
        /// </summary>
        private string[] getDates(string now,int cnt)
        {
            if (cnt == 0) return null;

            int intinfo = int.Parse(now);
            // 101 means only the given month. 100 means three months, starting one month ahead.
            if (cnt == 101) cnt = 1;
            else if (cnt == 100)
            {
                cnt = 3;
                intinfo++;
                // 201512 + 1 = 201513 becomes 201601.
                if (intinfo % 100 == 13)
                {
                    intinfo += 100;
                    intinfo -= 12;
                }
            }
            string[] tmp = new string[cnt];
            for (int i = 0; i < cnt; i++)
            {
                tmp[i] = intinfo.ToString();
                intinfo--;
                // For "201601" with cnt 3 the loop gives 201601, 201512 and 201511.
                if (intinfo % 100 == 0)
                {
                    intinfo -= 88;
                }
            }
            return tmp;
        }

        public ArrayList getImgList(string st2)
        {
            // The password is set again before each image call, because SetPassword can change
            // pawd.
            clsImg.setPass(pawd);
            return clsImg.getImgListSlash(st2);
        }
        public void SaveImgFile(string imgpath, string dt)
        {
            clsImg.setPass(pawd);
            clsImg.saveSlash(imgpath, dt);
        }
        /// <summary>
        /// delete passes −1 as dt; changeImg passes 0 and a target name through the same
        /// deleteSlash call.
        /// </summary>
        public void DeleteImg(string file, int dt)
        {
            clsImg.setPass(pawd);
            clsImg.deleteSlash(file, dt, null);
        }
        public void changeImg(string from,string to)
        {
            clsImg.setPass(pawd);
            clsImg.deleteSlash(from, 0, to);
        }
        public void ImgInit()
        {
            clsImg.ImgInit();
        }
    }
}
