/*
 * Keeps a list of month groups (monmon), each holding diary entry strings, and reads, filters,
 * edits and deletes those entries in place. An entry string is one type character, a 14-digit
 * yyyyMMddHHmmss timestamp, a six-character rank for types '2' and '3', then the text. getInt
 * turns a timestamp into a month index and an entry index, and getData, getRank, Delete and
 * setData all go through it. getList scans every month and applies text, rank, date, period, hour
 * and weekday filters taken from the shared clsIni.
 */
using System;
using System.Collections;
using System.Text;

namespace BraderenViewer
{
    public class Data
    {
        /// <summary>
        /// The caller's list, kept by reference rather than copied, so every add, insert and
        /// removal here changes the caller's data.
        /// </summary>
        ArrayList mainList;
        /// <summary>
        /// Settings read by getList for the view mode, period range, hour window and weekday mask.
        /// </summary>
        clsIni clsI;
        /// <summary>
        /// Returns the live list of months created by setData, not a copy.
        /// </summary>
        public ArrayList getNew()
        {
            return newList;
        }

        /// <summary>
        /// Gains a month each time setData finds no month for a timestamp; mainList gets the same
        /// object.
        /// </summary>
        ArrayList newList = new ArrayList();

        public Data(ArrayList ary,clsIni ci)
        {
            clsI = ci;
            mainList = ary;
            newList.Clear();
        }
        
        //日記データを取得----------------------------
        public string getData(string inDt, out bool isImage)
        {
            int i3;
            // i3 receives the month index and i2 the entry index; i2 is -1 whenever the entry is
            // missing, even if its month exists.
            int i2 = getInt(ref inDt, out i3);
            isImage = false;
            // A missing entry yields a fixed message in place of entry text, with isImage left
            // false.
            if (i2 == -1) return "データがありません";
            monmon m = (monmon)mainList[i3];
            string s1 = (string)m.ary_dat[i2];
            if (s1[0] == '1' || s1[0] == '3') isImage = true;

            // Types '0' and '1' have their text at index 15, after the type and timestamp; other
            // types also skip the six rank characters, so "2" + 14 digits + "050000" + "hello"
            // returns "hello".
            if (s1.StartsWith("0") || s1.StartsWith("1"))
            {
                //通常データ
                return s1.Substring(1 + 14);
            }
            else
            {
                //ランクデータ
                return s1.Substring(1 + 14 + 6);
            }
        }

        //日記データのランクを取得----------------------------
        public string getRank( string inDt)
        {
            int i3;
            int i2 = getInt(ref inDt, out i3);
            if (i2 == -1) return "データがありません";
            monmon m = (monmon)mainList[i3];
            string s1 = (string)m.ary_dat[i2];

            // Unranked types give an empty string; ranked ones give the six characters at index
            // 15, right after the timestamp.
            if (s1.StartsWith("0") || s1.StartsWith("1"))
            {
                //通常データ
                return "";
            }
            else
            {
                //ランクデータ
                return s1.Substring(1 + 14,6);
            }

        }

        //-----月単位で日記項目を取得----------------------------
        public ArrayList getList(string date, string filterO, string filterX, string filterP)
        {
            // Returns matching entry strings in month order and, within a month, in list order;
            // date is read only when YearCnt is 100 or 101, and other values apply no date limit.
            ArrayList ret = new ArrayList();

            long from = 0;
            long to = 0;
            // YearCnt 100 selects the Sunday-to-Saturday week that holds date: for a Wednesday
            // (DayOfWeek 3), from is date minus 3 days and to is date plus 3 days, both as
            // yyyyMMdd numbers so that plain comparison orders them.
            if (clsI.YearCnt == 100)
            {
                DateTime info2 = DateTime.ParseExact(date, "yyyyMMdd", null);
                DateTime info3 = info2.AddDays(-(int)info2.DayOfWeek);
                string info4 = info3.ToString("yyyyMMdd");
                from = long.Parse(info4);
                info4 = info2.AddDays(6 - (int)info2.DayOfWeek).ToString("yyyyMMdd");
                to = long.Parse(info4);
            }

            int filterP_i = 0;

            for (int j2 = 0; j2 < mainList.Count; j2++)
            {
                monmon m = (monmon)mainList[j2];
                try
                {
                    // A filterP that is not an integer leaves filterP_i at 0, which turns the rank
                    // filter off.
                    filterP_i = int.Parse(filterP);
                }
                catch { }


                for (int j = 0; j < m.ary_dat.Count; j++)
                {
                    string info = (string)m.ary_dat[j];
                    // filterO is a required substring and filterX a forbidden one; an empty filter
                    // drops its test, so with both empty every entry passes, and with both set an
                    // entry must contain filterO and lack filterX.
                    if ((filterO.Length == 0 && filterX.Length == 0) ||
                        (filterX.Length == 0 && info.IndexOf(filterO) >= 0) ||
                        (filterO.Length == 0 && info.IndexOf(filterX) < 0) ||
                        (info.IndexOf(filterO) >= 0 && info.IndexOf(filterX) < 0)
                        )
                    {
                        // && binds tighter than ||, so a nonzero filterP_i keeps only types '2'
                        // and '3' whose first two rank digits are at least filterP_i; filterP "3"
                        // keeps rank "05..." but not "02...".
                        if (filterP_i == 0 || (info.StartsWith("2") || info.StartsWith("3"))
                            && filterP_i <= int.Parse(info.Substring(15, 2)))
                        {
                            if (clsI.YearCnt == 100)
                            {
                                // Characters 1 to 8 are the entry's yyyyMMdd, compared as a number
                                // with the week bounds; continue moves on to the next entry.
                                long infoL = long.Parse(info.Substring(1, 8));
                                if (infoL < from) continue;
                                if (to < infoL) continue;
                            }
                            else if (clsI.YearCnt == 101)
                            {
                                // YearCnt 101 keeps only entries from the exact day given in date.
                                if (info.Substring(1, 8) != date) continue;
                            }

                            // With NOSAVE_PERIOD nonzero, only entries whose yyyyMMdd lies between
                            // NOSAVE_FROM and NOSAVE_TO inclusive are kept.
                            if (clsI.NOSAVE_PERIOD != 0)
                            {
                                int iFrom = int.Parse(info.Substring(1, 8));
                                if (iFrom < clsI.NOSAVE_FROM || clsI.NOSAVE_TO < iFrom)
                                    continue;
                            }


                            // With isDetail set, the hour (characters 9 and 10) must fall in the
                            // DT_From..DT_To window and the weekday must have 0 in w_0; otherwise
                            // the entry is added as is.
                            if (clsI.isDetail)
                            {
                                int time = int.Parse(info.Substring(9, 2));
                                // An ordered window is inclusive: 9 to 17 keeps hours 9 through
                                // 17.
                                if (clsI.DT_From <= clsI.DT_To)
                                {
                                    if (clsI.DT_From <= time && time <= clsI.DT_To)
                                    {
                                        StringBuilder sb2 = new StringBuilder();
                                        sb2.Append(info.Substring(1, 4));
                                        sb2.Append("/");
                                        sb2.Append(info.Substring(5, 2));
                                        sb2.Append("/");
                                        sb2.Append(info.Substring(7, 2));
                                        string tmp_info2 = sb2.ToString();
                                        // The yyyy/MM/dd string is built only to get the weekday,
                                        // which indexes w_0 from 0 for Sunday.
                                        DateTime dt = DateTime.ParseExact(tmp_info2, "yyyy/MM/dd", null);
                                        if (clsI.w_0[(int)dt.DayOfWeek] == 0)
                                        {
                                            ret.Add(info);
                                        }
                                    }
                                }
                                else
                                {
                                    // A reversed window wraps past midnight: DT_From 22 with DT_To
                                    // 5 keeps hours 22, 23 and 0 through 5.
                                    if (clsI.DT_From <= time || time <= clsI.DT_To)
                                    {
                                        StringBuilder sb2 = new StringBuilder();
                                        sb2.Append(info.Substring(1, 4));
                                        sb2.Append("/");
                                        sb2.Append(info.Substring(5, 2));
                                        sb2.Append("/");
                                        sb2.Append(info.Substring(7, 2));
                                        string tmp_info2 = sb2.ToString();
                                        DateTime dt = DateTime.ParseExact(tmp_info2, "yyyy/MM/dd", null);
                                        if (clsI.w_0[(int)dt.DayOfWeek] == 0)
                                        {
                                            ret.Add(info);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ret.Add(info);
                            }


                        }
                    }
                }
            }
            return ret;
        }

        //日記を削除----------------------------
        public void Delete(string inDt)
        {
            int i3;
            int i2 = getInt(ref inDt, out i3);
            // A timestamp with no matching entry changes nothing.
            if (i2 != -1)
            {
                monmon m = (monmon)mainList[i3];
                // Remove takes the first string equal to the found one, and getInt returned the
                // first match, so the found entry is the one removed.
                m.ary_dat.Remove(m.ary_dat[i2]);
                // states is set to 2 on each change here and in setData.
                m.states = 2;
            }
        }

        //日記を登録
        public void setData(string inDt, string data, string ch)
        {
            int i3;
            // getInt rewrites a 19-character inDt by ref to 14 digits, and that form is what goes
            // into the new month and the entry string.
            int i2 = getInt(ref inDt, out i3);
            monmon m = null;
            // When no month matches the yyyyMM prefix, a new monmon with an empty entry list is
            // added to both mainList and newList.
            if (i3 == -1)
            {
                m = new monmon(inDt);
                m.ary_dat = new ArrayList();
                m.states = 2;
                mainList.Add(m);
                newList.Add(m);
            }
            else
            {
                m = (monmon)mainList[i3];
                m.states = 2;
            }
            // A new timestamp goes to the front of its month, and an existing one is overwritten,
            // so setData never makes a second entry for one timestamp; the layout ch + timestamp +
            // data is what getData and getRank read.
            if (i2 == -1)
            {
                m.ary_dat.Insert(0, ch + inDt + data);
            }
            else
            {
                m.ary_dat[i2] = ch + inDt + data;
            }
            return;
        }

        //---日記項目へのindexを返すの巻----------------------------
        private int getInt(ref string inDt, out int retJ)
        {
            // Returns the entry index within its month, or -1; retJ gets the month index and stays
            // -1 only when no month matches.
            retJ = -1;
            // A 19-character input such as "yyyy/MM/dd HH:mm:ss" is cut to its 14 digits by taking
            // the fields at 0, 5, 8, 11, 14 and 17; other lengths pass through unchanged.
            if (inDt.Length == 19)
            {
                inDt = String.Concat(inDt.Substring(0, 4), inDt.Substring(5, 2),
                    inDt.Substring(8, 2), inDt.Substring(11, 2),
                    inDt.Substring(14, 2), inDt.Substring(17, 2));
            }
            for (int i = 0; i < mainList.Count; i++)
            {
                monmon m = (monmon)mainList[i];
                // Months match by name against the first six characters, so inDt must be at least
                // six long.
                if (m.name == inDt.Substring(0, 6))
                {
                    retJ = i;
                    for (int j = 0; j < m.ary_dat.Count; j++)
                    {
                        string info = (string)m.ary_dat[j];
                        // IndexOf == 1 means the timestamp starts right after the type character;
                        // a shorter inDt matches the first entry that begins with it.
                        if (info.IndexOf(inDt) == 1)
                        {
                            return j;
                        }
                    }
                    // Only the first month with that name is searched.
                    break;
                }
            }
            return -1;
        }
    }
}
