/*
 * Stores links between pairs of 19-character timestamps, each with a message, in three parallel
 * lists where one index ties a start, an end and its text together. read loads them from link.ln,
 * and end writes them back in list order under the password read settled on. getData and the
 * two-argument delete match a pair in either direction, while AddData only matches the stored
 * direction. isAri fills i_ary with matching indexes, and getStr relies on that to return each
 * linked partner.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace Braderen
{
    public class clsLink
    {
        ArrayList FromDate;
        ArrayList ToDate;
        /// <summary>
        /// Indexes found by the last isAri; getStr reads it right after calling isAri.
        /// </summary>
        ArrayList i_ary;
        ArrayList strString;
        string pawd;

        public clsLink()
        {
            strString = new ArrayList();
            FromDate = new ArrayList();
            ToDate = new ArrayList();
            i_ary = new ArrayList();
        }

        public bool isAri(string str)
        {
            i_ary.Clear();

            // Start matches are collected before end matches, so a link whose two ends both equal
            // str appears twice.
            for (int i = 0; i < FromDate.Count; i++)
            {
                if (str.Equals(FromDate[i]))
                {
                    i_ary.Add(i);
                }
            }

            for (int i = 0; i < ToDate.Count; i++)
            {
                if (str.Equals(ToDate[i]))
                {
                    i_ary.Add(i);
                }
            }

            return i_ary.Count > 0;
        }

        public void delete(string str1)
        {
            for (int i = 0; i < FromDate.Count; i++)
            {
                if (str1.Equals(FromDate[i]) ||
                    str1.Equals(ToDate[i]))
                {
                    FromDate.RemoveAt(i);
                    ToDate.RemoveAt(i);
                    strString.RemoveAt(i);
                    // Steps back so the entry shifted into position i is checked too.
                    i--;
                }
            }
        }

        public void delete(string str1, string str2)
        {
            for (int i = 0; i < FromDate.Count; i++)
            {
                if (str1.Equals(FromDate[i]) && 
                    str2.Equals(ToDate[i]) ||
                    str2.Equals(FromDate[i]) &&
                    str1.Equals(ToDate[i]))
                {
                    FromDate.RemoveAt(i);
                    ToDate.RemoveAt(i);
                    strString.RemoveAt(i);
                    i--;
                }
            }
        }

        public void AddData(string str1, string str2, string str3)
        {
            for (int i = 0; i < FromDate.Count; i++)
            {
                // Only the stored direction counts here; a pair given in reverse is appended as a
                // new link.
                if (str1.Equals(FromDate[i]) &&
                    str2.Equals(ToDate[i]))
                {
                    // Inserting after i and then removing i replaces the message in place, keeping
                    // the three lists aligned.
                    strString.Insert(i + 1, str3);
                    strString.RemoveAt(i);
                    return;
                }
            }
            FromDate.Add(str1);
            ToDate.Add(str2);
            strString.Add(str3);
        }

        public string[] getStr(string str)
        {
            isAri(str);
            string[] ret = new string[i_ary.Count];

            for (int i = 0; i < i_ary.Count; i++)
            {
                // Returns the opposite end: the end time when str is the start, otherwise the
                // start time.
                if (str.Equals(FromDate[(int)i_ary[i]]))
                {
                    ret[i] = ToDate[(int)i_ary[i]].ToString();
                }
                else
                {
                    ret[i] = FromDate[(int)i_ary[i]].ToString();
                }
            }

            return ret;
        }

        public string getData(string str1, string str2)
        {
            for (int i = 0; i < FromDate.Count; i++)
            {
                if (str1.Equals(FromDate[i]) &&
                    str2.Equals(ToDate[i]) ||
                    str2.Equals(FromDate[i]) &&
                    str1.Equals(ToDate[i]))
                {
                    return strString[i].ToString();
                }
            }
            return "";
        }

        public int isMessege()
        {
            DateTime dt = DateTime.Now;

            for (int i = 0; i < FromDate.Count; i++)
            {
                // Picks the first link with a non-empty message whose end time, parsed as
                // yyyy/MM/dd HH:mm:ss, is already past; -1 when there is none.
                if (strString[i].ToString().Length > 0 &&
                    dt > DateTime.ParseExact(ToDate[i].ToString(), "yyyy/MM/dd HH:mm:ss", null))
                {
                    return i;
                }
            }

            return -1;
        }

        public string getDelString(int i)
        {
            string ret = strString[i].ToString();
            // Blanking the message means isMessege no longer returns this link.
            strString.Insert(i + 1, "");
            strString.RemoveAt(i);

            ret = "> " + ret + "\r\n\r\n" + FromDate[i];
            // Prefixes every line with "> ", e.g. message "a\r\nb" and start S give the lines ">
            // a", "> b", "> " and "> S".
            ret = Regex.Replace(ret, "\r\n", "\r\n> ");

            return ret;
        }

        public void setLink(int i, string str)
        {
            // Replaces the end time of link i in place.
            ToDate.Insert(i + 1, str);
            ToDate.RemoveAt(i);
        }

        public void read(string inp)
        {
            // pawd takes the password reported by the file, but inp replaces it whether or not the
            // read succeeds.
            ArrayList ary = clsFile.read(Path.Combine(util.GetAppPath("data"), "link.ln"), out this.pawd);
            if (ary == null)
            {
                this.pawd = inp;
                return;
            }

            // Records are appended to the lists without clearing them first.
            for (int i = 0; i < ary.Count; i++)
            {
                string tmp = ary[i].ToString();
                // Each record holds a 19-character start, a 19-character end, then the message
                // from offset 38.
                strString.Add(tmp.Substring(38));
                FromDate.Add(tmp.Substring(0, 19));
                ToDate.Add(tmp.Substring(19, 19));
            }
            this.pawd = inp;
        }

        public void end()
        {
            ArrayList ary = new ArrayList();
            string tmp;
            for (int i = 0; i < FromDate.Count; i++)
            {
                // Start, end and message are joined in the layout read expects.
                tmp = FromDate[i].ToString() + ToDate[i].ToString() + strString[i].ToString();
                ary.Add(tmp);
            }
            
            clsFile.Write(Path.Combine(util.GetAppPath("data"), "link.ln"), pawd, ary);
        }
    }
}
