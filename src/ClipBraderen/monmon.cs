/*
 * A monmon is one month bucket, named by the first six characters of the constructor string. Its
 * entries live in ary, loaded via clsFile from name.dat in a given folder. A per-day index lives
 * in arywk, loaded from name.dt. states is 0 before loading, 1 after read, and 2 once modified.
 * write saves only in state 2, and it does not reset states afterwards.
 */
using System;
using System.IO;
using System.Collections;

namespace Braderen
{
    public class monmon
    {
        public ArrayList ary;
        public ArrayList arywk;

        public monmon(string str)
        {
            name = str.Substring(0, 6);
            states = 0;
            ary = null;
            arywk = null;
        }

        public string name;

        /// <summary>
        /// Loads ary whatever states holds and returns the stored password, leaving states
        /// unchanged.
        /// </summary>
        public string getPassword(string str)
        {
            string pawd = null;
            ary = clsFile.read(Path.Combine(str, name + ".dat"), out pawd);
            return pawd;
        }

        public int states;

        public void read(string str)
        {
            // Loads at most once. states becomes 1 even when the file is missing and ary stays
            // null.
            if (states == 0)
            {
                states = 1;
                string pawd = null;
                ary = clsFile.read(Path.Combine(str, name + ".dat"), out pawd);
            }
        }

        public void read2(string str)
        {
            if (arywk == null)
            {
                string pawd = null;
                arywk = clsFile.read(Path.Combine(str, name + ".dt"), out pawd);
            }
        }

        public void write(string str, string pawd)
        {
            if (states == 2)
            {
                clsFile.Write(Path.Combine(str, name + ".dat"), pawd, ary);
            
                ArrayList aryTmp = new ArrayList();
                for (int i = 0; i < ary.Count; i++)
                {
                    // Skips the marker and keeps the first eight timestamp digits, so
                    // "0yyyyMMddHHmmss…" gives "yyyyMMdd". The .dt file then lists each day once,
                    // in first-seen order.
                    string a = ((string)ary[i]).Substring(1,8);
                    if (!aryTmp.Contains(a))
                    {
                        aryTmp.Add(a);
                    }
                }
                clsFile.Write(Path.Combine(str, name + ".dt"), pawd, aryTmp);
            }
        }
    }
}
