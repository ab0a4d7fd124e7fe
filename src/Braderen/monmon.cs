/*
 * Keeps one record's name, the first six characters of the given string, and loads or saves
 * name.dat and name.dt in a folder through clsFile, using a password. The states field orders the
 * steps. read loads .dat only while states is 0, then sets it to 1. chgpass sets 2 around its own
 * call to write, which does nothing in any other state, and then resets states to 0 so the next
 * read loads again.
 */
using System;
using System.IO;
using System.Timers;
using System.Collections;
using System.Net.Sockets;
using Microsoft.VisualBasic;


namespace Braderen
{
    public class monmon
    {
        public ArrayList ary_dat;
        public ArrayList ary_dt_calendar;
        public string name;
        public int states;
        public monmon(string str)
        {
            name = str.Substring(0, 6);
            states = 0;
            ary_dat = null;
            ary_dt_calendar = null;
        }
        public string getPassword(string str)
        {
            string pass = null;
            this.ary_dat = clsFile.read(Path.Combine(str, name + ".dat"), ref pass);
            return pass;
        }
        public void read(string str, string pawd)
        {
            if (states == 0)
            {
                states = 1;
                this.ary_dat = clsFile.read(Path.Combine(str, name + ".dat"), ref pawd);
            }
        }
        public void chgpass(string str, string newpass, string oldpass)
        {
            string pass = null;
            this.ary_dat = clsFile.read(Path.Combine(str, name + ".dat"), ref pass);
            // The stored password that clsFile.read returns must equal oldpass; otherwise nothing
            // is written.
            if (pass.Equals(oldpass))
            {
                states = 2;
                this.write(str, newpass);
                states = 0;
            }
        }
        public void read_dt(string str, string pawd)
        {
            if (ary_dt_calendar == null)
            {
                this.ary_dt_calendar = clsFile.read(Path.Combine(str, name + ".dt"), ref pawd);
            }
        }
        public void write(string str, string pawd)
        {
            if (states == 2)
            {
                clsFile.Write(Path.Combine(str, name + ".dat"), pawd, this.ary_dat, true);
                ArrayList newlist = new ArrayList();
                int i;
                for (i = 0; i < this.ary_dat.Count; i++)
                {
                    // .dt receives the distinct characters 1–8 of each .dat entry, in first-seen
                    // order, e.g. "220150319..." gives "20150319".
                    string ddd = ((string)this.ary_dat[i]).Substring(1, 8);
                    if (!newlist.Contains(ddd))
                        newlist.Add(ddd);
                }
                clsFile.Write(Path.Combine(str, name + ".dt"), pawd, newlist, true);
            }
        }
    }
}
