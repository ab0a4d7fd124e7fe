/*
 * Keeps an in-memory index of records grouped by month in monmon objects. Each record string is a
 * one-character flag, a 14-digit yyyyMMddHHmmss key, and then the payload. getInt finds a record
 * by key, and setData, getData and Delete all go through it; the writing calls set the month's
 * states to 2 so that the month is saved later. Months created by setData are also collected in
 * newList. getList filters records by text and by the date, hour and weekday settings in clsIni. A
 * month's ary must already be loaded, because these methods index it without a null check.
 */
using System;
using System.Collections;
using System.Text;
using System.Net.Sockets;
using System.IO.Compression;
using System.Security;


namespace Braderen
{
    public class Data
    {
        private ArrayList mainList;
        /// <summary>
        /// Collects only the months that setData creates, so the caller can tell new month files
        /// apart from existing ones.
        /// </summary>
        private ArrayList newList = new ArrayList();
        private clsIni clsI;

        public Data(ArrayList ary, clsIni ci)
        {
            clsI = ci;
            mainList = ary;
            newList.Clear();
        }
        public ArrayList getNew()
        {
            return newList;
        }

        /// <summary>
        /// Substring(15) drops the flag character and the 14-digit key, leaving only the payload.
        /// Returns null both when the month is missing and when the key is not found in it.
        /// </summary>
        public string getData(string inDt)
        {
            int iii;
            int ii = getInt(ref inDt, out iii);
            if (ii == -1) return null;
            return ((string)((monmon)mainList[iii]).ary[ii]).Substring(15);
        }
        
        /// <summary>
        /// date is "yyyyMMdd". When YearCnt is 100, records must fall in the Sunday-to-Saturday
        /// week that contains date. When it is 101, the record's day must equal date. Any other
        /// value applies no date filter. Returned strings have the flag character removed.
        /// </summary>
        public ArrayList getList(string date,string filter)
        {
            ArrayList ary0 = new ArrayList();
            long date_from = 0,date_to = 0;
            if(clsI.YearCnt == 100)
            {
                DateTime dt = DateTime.ParseExact(date, "yyyyMMdd", null);
                // DayOfWeek counts Sunday as 0. For a Wednesday (3), date_from is 3 days earlier
                // (Sunday) and date_to is 6-3=3 days later (Saturday).
                DateTime dt2 = dt.AddDays(-(int)dt.DayOfWeek);
                date_from = long.Parse(dt2.ToString("yyyyMMdd"));
                dt2 = dt.AddDays(6 - (int)dt.DayOfWeek);
                date_to = long.Parse(dt2.ToString("yyyyMMdd"));
            }
            for (int i = 0; i < mainList.Count; i++)
            {
                monmon mo = (monmon)mainList[i];
                for (int j = 0; j < mo.ary.Count; j++)
                {
                    string str = (string)mo.ary[j];
                    if (filter.Length == 0 || str.IndexOf(filter) >= 0)
                    {
                        if (clsI.YearCnt == 100)
                        {
                            // Characters 1-8 are the yyyyMMdd part of the key, and as numbers they
                            // sort in the same order as the dates.
                            long curr = long.Parse(str.Substring(1, 8));
                            if (curr < date_from || curr > date_to) continue;
                        }
                        if (clsI.YearCnt != 101 || str.Substring(1, 8) == date)
                        {
                            if (clsI.isDetail)
                            {
                                // Characters 9-10 are the hour, because index 0 holds the flag and
                                // 1-8 hold the date.
                                int hh = int.Parse(str.Substring(9, 2));

                                // Both bounds are inclusive. With the defaults 0 and 23, every
                                // hour passes.
                                if (clsI.DT_From <= hh && hh <= clsI.DT_To)
                                {
                                    StringBuilder sb = new StringBuilder();
                                    sb.Append(str.Substring(1, 4));
                                    sb.Append("/");
                                    sb.Append(str.Substring(5, 2));
                                    sb.Append("/");
                                    sb.Append(str.Substring(7, 2));
                                    DateTime curr = DateTime.ParseExact(sb.ToString(),"yyyy/MM/dd",null);
                                    // A zero in w_0 for the record's weekday keeps the record. Any
                                    // nonzero value excludes that weekday.
                                    if(clsI.w_0[(int)curr.DayOfWeek] == 0)
                                         ary0.Add(str.Substring(1));
                                }
                            }
                            else
                            {
                                ary0.Add(str.Substring(1));
                            }
                        }
                    }
                }
            }

            return ary0;
        }
        /// <summary>
        /// Removes the record and marks the month as changed. Nothing happens when the key is not
        /// found.
        /// </summary>
        public void Delete(string inDt)
        {
            int j;
            int ii = getInt(ref inDt, out j);
            if (ii != -1)
            {
                monmon mo = (monmon)mainList[j];
                mo.ary.Remove(mo.ary[ii]);
                mo.states = 2;
            }
        }

        /// <summary>
        /// getInt rewrites inDt by ref, so the stored key is always the 14-digit form. If the month
        /// is missing, a new monmon is named from inDt's first six characters and added to both
        /// mainList and newList. An existing key has its record replaced; otherwise a new record is
        /// inserted at index 0. The flag is always "0".
        /// </summary>
        public void setData(string inDt, string data)
        {
            int j;
            int ii = getInt(ref inDt, out j);
            monmon newmo = null;
            if (j == -1)
            {
                newmo = new monmon(inDt);
                newmo.ary = new ArrayList();
                newmo.states = 2;
                mainList.Add(newmo);
                newList.Add(newmo);
            }
            else
            {
                newmo = (monmon)mainList[j];
                newmo.states = 2;
            }

            if (ii == -1)
            {
                newmo.ary.Insert(0, "0" + inDt + data);
            }
            else
            {
                newmo.ary[ii] = "0" + inDt + data;
            }

        }

        /// <summary>
        /// Returns the record index, and passes the month index out through retJ. retJ of -1 means
        /// no month matched. A return of -1 with retJ of 0 or more means the month exists but the
        /// key does not. A 19-character "yyyy/MM/dd HH:mm:ss" value is first reduced to 14 digits
        /// by dropping its separators.
        /// </summary>
        private int getInt(ref string inDt, out int retJ)
        {
            retJ = -1;
            if (inDt.Length == 19)
            {
                inDt = inDt.Substring(0, 4) + inDt.Substring(5, 2) + inDt.Substring(8, 2) + inDt.Substring(11, 2) + inDt.Substring(14, 2) + inDt.Substring(17, 2);
            }
            for (int i = 0; i < mainList.Count; i++)
            {
                monmon mo=(monmon)mainList[i];
                if(mo.name == inDt.Substring(0,6))
                {
                    retJ = i;
                    for (int j = 0; j < mo.ary.Count; j++)
                    {
                        // IndexOf == 1 means inDt starts right after the flag character. This is a
                        // prefix match, so a shorter key such as just yyyyMMdd matches the first
                        // record of that day.
                        if (((string)mo.ary[j]).IndexOf(inDt) == 1)
                        {
                            return j;
                        }
                    }
                    // The search stops at the first month whose name matches, even when the key is
                    // not found in it.
                    break;
                }
            }
            return -1;
        }
    }
}
