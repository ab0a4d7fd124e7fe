/*
 * Represents one month of records, named by the first six characters of a key. It is saved as
 * <name>.dat, which holds the full records, and <name>.dt, which holds the distinct yyyyMMdd days.
 * states controls loading and saving. read loads only from state 0, and write saves only in state
 * 2.
 */
using System;
using System.IO;
using System.Collections;
using System.Net.Sockets;
using System.IO.Compression;
using System.Security;


namespace Braderen
{
    public class monmon
    {
        public ArrayList ary;
        public ArrayList arywk;
        public string name;
        public int states;

        /// <summary>
        /// str must be at least six characters long. ary stays null until read, getPassword or
        /// Data.setData fills it.
        /// </summary>
        public monmon(string str)
        {
            name = str.Substring(0, 6);
            states = 0;
            ary = null;
            arywk = null;
        }
        /// <summary>
        /// Loads ary and returns the stored password without changing states, so a later read would
        /// load the file again.
        /// </summary>
        public string getPassword(string str)
        {
            string pawd;
            ary = clsFile.read(Path.Combine(str, name + ".dat"), out pawd);
            return pawd;
        }
        //STATES_NORMAL 0
        //STATES_LOADED 1
        //STATES_CHANGED 2
        public void read(string str)
        {
            //monmonを読み込む
            if (states == 0)
            {
                // Setting states to 1 makes later calls no-ops. A month that Data.setData created
                // already has state 2, so it is never loaded from disk.
                states = 1;
                string pawd;
                ary = clsFile.read(Path.Combine(str, name + ".dat"), out pawd);
            }
        }
        public void read2(string str)
        {
            //monmonを読み込む
            if (arywk == null)
            {
                string pawd;
                // arywk holds the day keys from the .dt file and is loaded only once.
                arywk = clsFile.read(Path.Combine(str, name + ".dt"), out pawd);

            }
        }
        public void write(string str, string pawd)
        {
            if (states == 2)
            {
                clsFile.Write(Path.Combine(str, name + ".dat"), pawd, ary);
                ArrayList ary2 = new ArrayList();
                for (int i = 0; i < ary.Count; i++)
                {
                    // Characters 1-8 are the record's yyyyMMdd. The Contains check keeps each day
                    // once, in the order it first appears.
                    string sss = ((string)ary[i]).Substring(1, 8);
                    if (!ary2.Contains(sss))
                        ary2.Add(sss);
                }
                clsFile.Write(Path.Combine(str, name + ".dt"), pawd, ary2);
            }
        }

    }
}
