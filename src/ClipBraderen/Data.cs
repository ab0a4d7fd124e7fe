/*
 * Data keeps a list of monmon month buckets. Each entry in a bucket is one string: a single marker
 * character, a 14-digit timestamp and then the text. getInt turns a key into that 14-digit form,
 * then finds the bucket whose name equals the key's first six characters and the entry whose
 * timestamp starts at position 1. setData and Delete set the touched bucket's states to 2. Buckets
 * that setData creates are also collected in newList, which getNew returns.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Braderen
{
    public class Data
    {
        /// <summary>
        /// Holds the caller's ArrayList itself, so buckets added here also appear in the caller's
        /// list.
        /// </summary>
        private ArrayList mainList;
        private ArrayList newList = new ArrayList();

        public Data(ArrayList ary)
        {
            mainList = ary;
            newList.Clear();
        }

        public ArrayList getNew()
        {
            return newList;
        }

        public string getData(string inDt)
        {
            int retI;
            // getInt returns the entry index and writes the bucket index to its out parameter.
            // Either is -1 when it is not found.
            int retJ = getInt(ref inDt, out retI);

            if (retJ == -1)
            {
                return null;
            }
            monmon dda = (monmon)mainList[retI];
            string str = (string)dda.ary[retJ];
            // Skips the marker and the 14-digit timestamp, so "0" plus 14 digits plus "abc" gives
            // "abc".
            return str.Substring(15);
        }

        public ArrayList getList(string filter)
        {
            ArrayList aryRet = new ArrayList();
            for (int i = 0; i < mainList.Count; i++)
            {
                monmon dda = (monmon)mainList[i];
                for (int j = 0; j < dda.ary.Count; j++)
                {
                    string str = (string)dda.ary[j];
                    // An empty filter matches every entry. The match runs on the whole stored
                    // string, so the filter can also hit timestamp digits.
                    if (filter.Length == 0 || str.IndexOf(filter) >= 0)
                    {
                        // Keeps the timestamp and the text and drops only the marker. Results come
                        // bucket by bucket in stored order.
                        aryRet.Add(str.Substring(1));
                    }
                }
            }
            return aryRet;
        }

        public void Delete(string inDt)
        {
            int retI;
            int retJ = getInt(ref inDt, out retI);

            if (retJ != -1)
            {
                monmon dda = (monmon)mainList[retI];
                dda.ary.Remove(dda.ary[retJ]);
                // Marks the bucket so that monmon.write saves it again.
                dda.states = 2;
            }
        }

        public void setData(string inDt, string data)
        {
            int retI;
            int retJ = getInt(ref inDt, out retI);

            monmon dda = null;
            // No bucket for this month yet: a new one is built from the normalized key with an
            // empty ary, so no file read is needed.
            if (retI == -1)
            {
                dda = new monmon(inDt);
                dda.ary = new ArrayList();
                dda.states = 2;
                mainList.Add(dda);
                newList.Add(dda);
            }
            else
            {
                dda = (monmon)mainList[retI];
                dda.states = 2;
            }

            if (retJ == -1)
            {
                // New entries go to the front, so setData keeps each bucket newest-first. An
                // existing timestamp is overwritten in place instead.
                dda.ary.Insert(0, "0" + inDt + data);
            }
            else
            {
                dda.ary[retJ] = "0" + inDt + data;
            }
        }

        private int getInt(ref string inDt, out int retJ)
        {
            retJ = -1;

            // A 19-character key keeps only the digit pairs, so "yyyy/MM/dd HH:mm:ss" becomes
            // "yyyyMMddHHmmss". Because inDt is passed by ref, callers such as setData then store
            // the 14-digit form.
            if (inDt.Length == 19)
            {
                inDt = inDt.Substring(0, 4)
                        + inDt.Substring(5, 2)
                        + inDt.Substring(8, 2)
                        + inDt.Substring(11, 2)
                        + inDt.Substring(14, 2)
                        + inDt.Substring(17, 2);
            }

            for (int i = 0; i < mainList.Count; i++)
            {
                monmon dda = (monmon)mainList[i];
                if (dda.name == inDt.Substring(0, 6))
                {
                    retJ = i;
                    for (int j = 0; j < dda.ary.Count; j++)
                    {
                        string str = (string)dda.ary[j];
                        // Position 1 means the key begins right after the marker. A key shorter
                        // than 14 characters matches the first entry whose timestamp begins with
                        // it.
                        if (str.IndexOf(inDt) == 1)
                        {
                            return j;
                        }
                    }
                    // Only the first bucket with a matching name is searched. When that bucket has
                    // no matching entry, -1 is returned but the out index still points at the
                    // bucket, which lets setData reuse it.
                    break;
                }
            }
            return -1;
        }
    }
}
